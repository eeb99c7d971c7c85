/*
 * An enemy that attaches itself to a nearby surface and fires bursts of three projectiles. On
 * start it adds and configures an EnemyVars component, then casts rays up, down, left and right
 * and snaps to the first surface hit, rotating to face away from it. Only the owner's copy runs
 * the attack timer and broadcasts each attack by RPC with a seed, so every client spawns the same
 * projectiles. AnimState and HP go to other clients through OnPhotonSerializeView, and every copy
 * cross-fades its animation from AnimState.
 */
using UnityEngine;

public class HidingDude : MonoBehaviour {
    private PhotonView _PhotonView;
    private EnemyVars _EnemyVars;
    private Transform _Transform;

    public Renderer _Renderer;
    public Animation _Animation;
    public Transform AttackPivot;
    public AudioSource Audio_Attack;
    /// <summary>
    /// 0 plays "idle" and 1 plays "look". The owner sets it each frame, and other clients receive
    /// it from the stream.
    /// </summary>
    private int AnimState = 0;

    /// <summary>
    /// Allows one shot per attack cycle. It is re-armed only while AttackTimer is above zero.
    /// </summary>
    private bool DoAttack;
    private float AttackTimer = 0.5f;

    void Start () {
        // EnemyVars is created here, so Update and OnPhotonSerializeView rely on Start having run
        // first.
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 10;
        _EnemyVars._Renderer = new Renderer[] {_Renderer};

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;

        _Animation["idle"].speed = 3.0f;
        _Animation["look"].speed = 2.3f;

        AttackPivot.GetComponent<Renderer>().enabled = false;

        RaycastHit Hit;
        // The checks run in the order up, down, left, right, so the ceiling wins when several
        // surfaces are within one unit. If none is hit, the position and rotation stay as they
        // are.
        if(Physics.Raycast(_Transform.position, Vector3.up, out Hit, 1, LayerMask.GetMask("Default"))) {
            _Transform.position = new Vector3(Hit.point.x, Hit.point.y, _Transform.position.z);
            _Transform.localEulerAngles = new Vector3(0, 0, -180);
        } else if (Physics.Raycast(_Transform.position, Vector3.down, out Hit, 1, LayerMask.GetMask("Default"))) {
            _Transform.position = new Vector3(Hit.point.x, Hit.point.y, _Transform.position.z);
            _Transform.localEulerAngles = new Vector3(0, 0, 0);
        } else if (Physics.Raycast(_Transform.position, Vector3.left, out Hit, 1, LayerMask.GetMask("Default"))) {
            _Transform.position = new Vector3(Hit.point.x, Hit.point.y, _Transform.position.z);
            _Transform.localEulerAngles = new Vector3(0, 0, -90);
        } else if (Physics.Raycast(_Transform.position, Vector3.right, out Hit, 1, LayerMask.GetMask("Default"))) {
            _Transform.position = new Vector3(Hit.point.x, Hit.point.y, _Transform.position.z);
            _Transform.localEulerAngles = new Vector3(0, 0, 90);
        }
    }

    void Update () {
        if(_PhotonView.isMine && _EnemyVars.IsActive) {
            AnimState = 0;
            
            // The countdown starts only when the focused player is within 17 units. Once it
            // reaches zero it keeps running, so a started attack finishes even if the player moves
            // away.
            if(AttackTimer <= 0 || Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 17) {
                AttackTimer -= Time.deltaTime;
            }
            if(AttackTimer <= 0) {
                AnimState = 1;

                // Example: when the timer falls to 0 the "look" animation plays. At -0.15 one
                // volley fires, and at -0.4 the timer resets to a value between 0.7 and 1.3.
                if(AttackTimer <= -0.15f && DoAttack) {
                    DoAttack = false;

                    _PhotonView.RPC("DoAttackProjectile", PhotonTargets.All, AttackPivot.position, Mathf.RoundToInt(Time.time*1000));
                }

                if(AttackTimer <= -0.4f) {
                    AttackTimer = 0.7f + Random.value*0.6f;
                }
            } else {
                DoAttack = true;
            }
        }

        if(AnimState == 0) {
            _Animation.CrossFade("idle", 0.3f);
        }
        if(AnimState == 1) {
            _Animation.CrossFade("look", 0.3f);
        }
    }

    [PunRPC]
    void DoAttackProjectile(Vector3 start, int rnd) {
        // The pitch is randomised before seeding, so it can differ between clients.
        Audio_Attack.pitch = Random.Range(0.8f, 1.2f);
        Audio_Attack.Play();
        // Seeding with the shared value makes any seeded Random use below match on every client.
        Random.InitState(rnd);

        for(int i=0; i<3; i++) {
            GameObject NewWave = (GameObject)GameObject.Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
            NewProjectile s = NewWave.GetComponent<NewProjectile>();
            s._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
            // For i = 0, 1 and 2 the direction is 0, 90 and 180 degrees from local right, which is
            // turned into world space by the enemy's surface rotation.
            s.Dir = _Transform.TransformDirection(Quaternion.Euler(0, 0, 90*i) * Vector3.right);
            s.Speed = 14;
            s.Size = 1.5f;
            s.GrowSpeed = 5;
            s.DestroyTime = 2;
        }

        // Reseeds from the clock so later Random calls do not repeat the shared sequence.
        Random.InitState(Mathf.RoundToInt(Time.time*1000));
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        // Skips streaming until Start has cached the transform.
        if(_Transform != null) {
            // The write order must match the read order: AnimState first, then HP.
            if(stream.isWriting) {
                stream.SendNext(AnimState);
                stream.SendNext(_EnemyVars.HP);
            } else {
                AnimState = (int)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
