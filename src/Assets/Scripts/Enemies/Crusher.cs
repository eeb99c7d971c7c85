/*
 * Drives a networked enemy that waits in place, notices a player in clear line of sight who is
 * lined up with it horizontally or vertically, shakes briefly and then charges in that direction
 * until it hits geometry or lava, or leaves the ground. Only the Photon owner runs the logic, and
 * only while EnemyVars marks it active. The DoMove timer works as its state: zero or below means
 * idle and cooling down, and above zero means winding up, then charging. Position, AnimState,
 * MoveDir and HP are streamed, so every client plays the animation and grows the spike that faces
 * the charge.
 */
using UnityEngine;

public class Crusher : MonoBehaviour
{
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    Transform _Animation_Transform;
    MyCharController _MyCharController;
    public Renderer SizeIdent_Rend;
    float SizeIdent;
    public AudioSource Audio_Notice;
    public AudioSource Audio_Go;
    bool PlayAudioGo;

    public Transform SpikeUp;
    public Transform SpikeDown;
    public Transform SpikeLeft;
    public Transform SpikeRight;

    Vector2 MoveDir = Vector2.zero;
    Vector3 StartPos = Vector3.zero;

    int AnimState;
    float DoMove;
    bool MoveBack;
    RaycastHit hit;

    void Start ()
    {
        // The enemy gets its health holder at runtime, starting at 20 HP.
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 20.0f;
        _EnemyVars._Renderer = new Renderer[1] { _Renderer };
        _EnemyVars.DeathSoundPitch = 1.0f;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Animation_Transform = _Animation.transform;
        _MyCharController = GetComponent<MyCharController>();
        _Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 30.0f;

        // The marker's vertical offset from the root serves as the crusher's half size, both for
        // the line-up bands and for the look-ahead box. The marker is hidden once it is measured.
        SizeIdent = Mathf.Abs(SizeIdent_Rend.transform.position.y - _Transform.position.y);
        SizeIdent_Rend.enabled = false;

        StartPos = _Transform.position;

        _Animation["idle"].speed = 2.0f;
        _Animation["shaking"].speed = 12.0f;
    }

    void LateUpdate ()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            //If not moving
            if (DoMove <= 0.0f)
            {
                // After a charge ends, DoMove runs below zero, so it must fall to -0.7 (0.7
                // seconds of idle) before the crusher can return or detect again.
                AnimState = 1;
                DoMove -= Time.deltaTime;

                //Detect players
                if (DoMove <= -0.7f)
                {
                    //Move back to start pos if moved
                    if (MoveBack == true)
                    {
                        // Returning moves toward StartPos at 20 units per second and stops once
                        // within 10 units in x/y. It does not land exactly on StartPos.
                        _MyCharController.Move((StartPos - _Transform.position).normalized * 20.0f * Time.deltaTime);

                        if (Vector2.Distance(_Transform.position, StartPos) < 10.0f)
                        {
                            MoveBack = false;
                        }
                    }

                    //Detect players
                    foreach (MyFunctions.PlayerComponents PlayerWeapons in MainNetwork.PlayersComponents)
                    {
                        // A player counts only within 30 units in x/y and if a Default-layer ray
                        // from the crusher toward the player hits nothing before reaching them.
                        if (Vector2.Distance( PlayerWeapons._Transform.position, _Transform.position) < 30.0f)
                        {
                            //Check if player not blocked by walls
                            if (Physics.Raycast(_Transform.position, PlayerWeapons._Transform.position - _Transform.position, out hit, Vector3.Distance(_Transform.position, PlayerWeapons._Transform.position), LayerMask.GetMask("Default")) == false)
                            {
                                MoveDir = Vector2.zero;

                                // The band is 1.5 half sizes wide: with SizeIdent 4, a player
                                // within 6 units vertically is charged horizontally. The vertical
                                // check comes second, so when a player is inside both bands the
                                // vertical direction wins.
                                if (PlayerWeapons._Transform.position.y < _Transform.position.y + SizeIdent * 1.5f && PlayerWeapons._Transform.position.y > _Transform.position.y - SizeIdent * 1.5f)
                                {
                                    if (PlayerWeapons._Transform.position.x < _Transform.position.x)
                                    {
                                        MoveDir = Vector2.left;
                                    }
                                    else
                                    {
                                        MoveDir = Vector2.right;
                                    }
                                }

                                if (PlayerWeapons._Transform.position.x < _Transform.position.x + SizeIdent * 1.5f && PlayerWeapons._Transform.position.x > _Transform.position.x - SizeIdent * 1.5f)
                                {
                                    if (PlayerWeapons._Transform.position.y < _Transform.position.y)
                                    {
                                        MoveDir = Vector2.down;
                                    }
                                    else
                                    {
                                        MoveDir = Vector2.up;
                                    }
                                }
                                    

                                // The first player who yields a direction triggers the charge.
                                // Players in range but not lined up leave MoveDir at zero and the
                                // loop goes on.
                                if (MoveDir != Vector2.zero)
                                {
                                    DoMove = 1.75f;
                                    MoveBack = false;
                                    _PhotonView.RPC("DoSound", PhotonTargets.All, new object[]{0});
                                    PlayAudioGo = true;

                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (DoMove > 0.0f)
            {
                DoMove -= Time.deltaTime;
                AnimState = 2;

                // DoMove falls from 1.75 to 1.5 over 0.25 seconds of shaking before any movement.
                // After that it is held at 1.5, so the charge lasts until a stop below sets DoMove
                // to zero.
                if (DoMove <= 1.5f)
                {
                    DoMove = 1.5f;

                    // The go sound is sent once per charge; the flag is set only when a charge is
                    // triggered.
                    if (PlayAudioGo == true)
                    {
                        _PhotonView.RPC("DoSound", PhotonTargets.All, new object[]{1});
                        PlayAudioGo = false;
                    }

                    _MyCharController.Move((Vector3)MoveDir * 50.0f * Time.deltaTime);

                    //If not on ground stop
                    if (Physics.CheckBox(_Transform.position, Vector3.one * 30.0f, Quaternion.identity, LayerMask.GetMask("Default")) == false)
                    {
                        MoveBack = true;
                        DoMove = 0.0f;
                    }
                    else if (Physics.CheckBox(_Transform.position + (Vector3)MoveDir * SizeIdent, Vector3.one * 1.0f, Quaternion.identity, LayerMask.GetMask("Default", "Lava")) == true)
                    {
                        DoMove = 0.0f;
                    }
                }
            }
        }

        //Anim
        if (AnimState == 1)
        {
            _Animation.CrossFade("idle", 0.3f);

            if (Audio_Go.isPlaying == true)
            {
                Audio_Go.Stop();
            }
        }

        // All spikes are reset to the small size each frame, so only the spike facing the current
        // charge is full size during state 2.
        SpikeUp.localScale = Vector3.one * 0.6f;
        SpikeDown.localScale = Vector3.one * 0.6f;
        SpikeLeft.localScale = Vector3.one * 0.6f;
        SpikeRight.localScale = Vector3.one * 0.6f;

        if (AnimState == 2)
        {
            _Animation.CrossFade("shaking", 0.1f);

            if (MoveDir == Vector2.up) SpikeUp.localScale = Vector3.one;
            if (MoveDir == Vector2.down) SpikeDown.localScale = Vector3.one;
            if (MoveDir == Vector2.left) SpikeLeft.localScale = Vector3.one;
            if (MoveDir == Vector2.right) SpikeRight.localScale = Vector3.one;
        }
    }

    [PunRPC] void DoSound(int sound)
    {
        // 0 is the notice sound played when a charge is triggered; 1 is the go sound played when
        // movement starts.
        if (sound == 0) Audio_Notice.Play();
        if (sound == 1) Audio_Go.Play();
    }

    void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
    {
        // Values are read back in the same order they are written: position, AnimState, MoveDir,
        // then HP.
        if (_Transform != null) //There is a : try of throw "Unity Exception: Transform is not accessible from OnPhotonSerializeView (stream) or OnPhotonSerializeView (info) -- use transform instead." -> on frist join, disconnect, rejoin, maje other player join
        {
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);
                stream.SendNext(MoveDir);
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3) stream.ReceiveNext();
                AnimState = (int) stream.ReceiveNext();
                MoveDir = (Vector2) stream.ReceiveNext();
                _EnemyVars.HP = (float) stream.ReceiveNext();
            }
        }
    }
}
