/*
 * Drives a flying enemy. The owning client chases the focused player, fires projectiles and drifts
 * home when the player is away. State is shared across the network: position, animation state and
 * HP are streamed, and each attack goes out as an RPC carrying a seed, so every client spawns the
 * same projectile. Every client plays the animations from the synced AnimState.
 */
using UnityEngine;
using PopcornFX;
public class Copter : MonoBehaviour {

    public float _HP = 1, _AttackSpeed = 1;

    private PhotonView _PhotonView;


    EnemyVars _EnemyVars;
    Transform _Transform;

    public Renderer _Renderer;
    public Animation _Animation;

    RaycastHit hit;

    public Transform AttackPivot;

    public AudioSource Audio_Attack;

    int AnimState = 0;
    MyCharController _MyCharController;
    SphereCollider _SphereCollider;
    Vector3 StartPos;

    float RndIdle = 0;

    float AttackTimer;

    void Start () {

        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        // Base HP is 10, scaled by _HP.
        _EnemyVars.HP = 10 * _HP;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _MyCharController = GetComponent<MyCharController>();
        _SphereCollider = GetComponent<SphereCollider>();


        // These speeds are overridden every frame in Update.
        _Animation["idle"].speed = 4;
        _Animation["attack"].speed = 2.5f;

        RndIdle = Random.value;


        StartPos = _Transform.position;
    }

   
    void Update () {
        
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {

            // Vector2.Distance ignores depth, so only the XY gap counts toward the 20-unit chase
            // range.
            if (Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 20)
            {
                AnimState = 1;


                // If there is ceiling within 6 units above the player, the copter aims 2 units
                // under that ceiling; otherwise it aims 6 units above the player. It moves at 2
                // units per second.
                if (Physics.Raycast(_EnemyVars.FocusedPlayer.position, Vector3.up, out hit, 6, LayerMask.GetMask("Default")))
                {
                    _MyCharController.Move((hit.point - Vector3.up * 2 - _Transform.position).normalized * (2 * Time.deltaTime));
                }
                else
                {
                    _MyCharController.Move((_EnemyVars.FocusedPlayer.position + Vector3.up * 6 - _Transform.position).normalized * (2 * Time.deltaTime));
                }

                AttackTimer -= Time.deltaTime;
                // Once the timer runs out the attack animation plays. The shot fires 0.3 s later,
                // when the timer reaches -0.3.
                if (AttackTimer <= 0)
                {
                    AnimState = 2;
                    if (AttackTimer <= -0.3f)
                    {
                        // The next cooldown is 0.525–0.975 s times _AttackSpeed, so a larger value
                        // attacks less often.
                        AttackTimer = Random.Range(0.35f, 0.65f) * 1.5f * _AttackSpeed;

                        // The millisecond timestamp serves as a shared random seed.
                        _PhotonView.RPC("DoAttackProjectile", PhotonTargets.All, AttackPivot.position, _EnemyVars.FocusedPlayer.position - AttackPivot.position, Mathf.RoundToInt(Time.time * 1000));
                    }
                }

            }
            else
            {
                AnimState = 0;
                AttackTimer = 0.5f;

                // More than 5 units from home it flies straight back. Closer in, it circles a
                // one-unit ring around StartPos, making a full turn every 10 seconds, with RndIdle
                // offsetting the phase per copter.
                if (Vector2.Distance(StartPos, _Transform.position) > 5)
                {
                    _MyCharController.Move((StartPos - _Transform.position).normalized * (2 * Time.deltaTime));
                }
                else
                {
                    _Transform.position = Vector3.Lerp(_Transform.position, StartPos + Quaternion.Euler(0, 0, 360 * Mathf.Repeat((Time.time + RndIdle) * 0.1f, 1)) * Vector3.right * 1, 2 * Time.deltaTime);

                }


            }
        }



        //ANIMATIONS//

        if (AnimState == 0)
        {
            _Animation.CrossFade("idle", 0.3f);
            _Animation["idle"].speed = 7;
        }
        if (AnimState == 1)
        {
            _Animation.CrossFade("idle", 0.3f);
            _Animation["idle"].speed = 9;
        }
        if (AnimState == 2)
        {
            _Animation.CrossFade("attack", 0.2f);
        }
    }

    [PunRPC]
    void DoAttackProjectile(Vector3 start, Vector3 dir, int rnd)
    {
        Audio_Attack.pitch = Random.Range(0.8f, 1.2f);
        Audio_Attack.Play();

        // Seeding with the shared value gives the projectile the same RotateSpeed on every client.
        // The pitch above is randomised before seeding, so it can differ between clients.
        Random.InitState(rnd);

        GameObject _b = (GameObject)GameObject.Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
        _b.GetComponent<NewProjectile>()._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
        _b.GetComponent<NewProjectile>().Dir = dir.normalized;
        _b.GetComponent<NewProjectile>().Speed = 15;
        _b.GetComponent<NewProjectile>().Size = 1.5f;
        _b.GetComponent<NewProjectile>().GrowSpeed = 4;
        _b.GetComponent<NewProjectile>().RotateSpeed = Random.Range(20f, 120f);

        // Reseeds from the clock so later Random calls don't repeat the shared sequence.
        Random.InitState(Mathf.RoundToInt((float)Time.time * 1000));
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {


            // The reader must receive in the same order the writer sends: position, AnimState,
            // then HP.
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);

                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();

                AnimState = (int)stream.ReceiveNext();

              

                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
