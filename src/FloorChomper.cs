/*
 * A ground enemy that idles until damaged, then charges back and forth, turning at walls and
 * ledges. It keeps charging for 4 seconds after its last hit. The owning client runs the behaviour
 * and syncs position, AnimState, Dir and HP through OnPhotonSerializeView. Every client turns
 * AnimState into the idle or attack animation and sound and mirrors the model by Dir.
 */
using UnityEngine;

public class FloorChomper : MonoBehaviour
{
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;

    public Renderer _Renderer;
    public Animation _Animation;
    Transform _Animation_Transform;
    public Renderer FrontColl;

    public AudioSource Audio_Attack;

    int AnimState;
    RaycastHit hit;
    int DoAttack;
    int Dir = -1;
    float Timer = 1;
    float OldHP = 999;
    float MoveSpeed = 1;

    void Start()
    {
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 10;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 0.89f;
        // Starting OldHP at full HP means only real damage triggers an attack.
        OldHP = _EnemyVars.HP;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;

        _Animation_Transform = _Animation.transform;
        FrontColl.enabled = false;

        _Animation["idle"].speed = 2;
        _Animation["attack"].speed = 8;

        // A random idle phase keeps several chompers out of step.
        _Animation["idle"].normalizedTime = Random.value;

        Dir = -1;
        if (Random.value <= 0.5f) { Dir = 1; }
        // Random facing of -1 or 1 and a charge speed of 25 to 40 units per second.
        MoveSpeed = Random.Range(25f, 40f);

        // Snaps to 0.3 above ground found within 10 units below; otherwise it stays where spawned.
        if (Physics.Raycast(_Transform.position, -Vector3.up, out hit, 10, LayerMask.GetMask("Default")))
        {
            _Transform.position = new Vector3(_Transform.position.x, hit.point.y + 0.3f, _Transform.position.z);
        }
    }

    void Update()
    {

        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            if (DoAttack == 0)
            {
                AnimState = 0;

                // Any HP drop starts an attack with a 4 second timer.
                if (_EnemyVars.HP < OldHP)
                {
                    OldHP = _EnemyVars.HP;
                    DoAttack = 1;
                    Timer = 4;
                }
            }

            if (DoAttack == 1)
            {
                AnimState = 1;

                // Each further hit restarts the 4 seconds, so the chomper stops only 4 seconds
                // after the last damage.
                if (_EnemyVars.HP < OldHP)
                {
                    OldHP = _EnemyVars.HP;
                    Timer = 4;
                }
                Timer -= Time.deltaTime;
                if (Timer <= 0) { DoAttack = 0; }

                // Moves the probe box 2.55 units to the facing side.
                FrontColl.transform.localPosition = new Vector3(2.55f * Dir, 3.12f, 0);

                // Turns back if the probe overlaps Default geometry, or if no ground lies within
                // 1.1 units below the probe's x. That ray starts 0.5 above the feet, so it finds
                // ledges.
                if (Physics.CheckBox(FrontColl.bounds.center, FrontColl.bounds.extents, Quaternion.identity, LayerMask.GetMask("Default")) || (!Physics.Raycast(new Vector3(FrontColl.bounds.center.x, _Transform.position.y + 0.5f, _Transform.position.z), -Vector3.up, out hit, 1.1f, LayerMask.GetMask("Default"))))
                {
                    Dir = Dir * -1;
                }

                _Transform.position += Vector3.right * MoveSpeed * Dir * Time.deltaTime;
            }
        }


        // A negative x scale mirrors the model toward Dir; all three axes use the root's x scale.
        _Animation_Transform.localScale = new Vector3(_Transform.localScale.x * Dir, _Transform.localScale.x, _Transform.localScale.x);


        if (AnimState == 0)
        {
            _Animation.CrossFade("idle", 0.3f);

            if (Audio_Attack.isPlaying) { Audio_Attack.Stop(); }
        }

        if (AnimState == 1)
        {
            _Animation.CrossFade("attack", 0.3f);

            if (!Audio_Attack.isPlaying) { Audio_Attack.Play(); }
        }
    }

    /// <summary>
    /// Reads must match writes in order and type: position, AnimState, Dir, HP.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);

                stream.SendNext(AnimState);
                stream.SendNext(Dir);
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();

                AnimState = (int)stream.ReceiveNext();
                Dir = (int)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
