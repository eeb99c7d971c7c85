/*
 * Runs a ground enemy that paces left and right, turns at walls and ledges, rests, and at
 * intervals stops to fire a burst of six projectiles. Only the owning client runs the AI in
 * FixedUpdate. The other clients receive position, animation state, facing and HP through
 * OnPhotonSerializeView. Every client picks its animation from AnimState and mirrors the model by
 * Dir. The attack is sent as an RPC with a shared random seed, so each client builds the same
 * spray of projectiles.
 */
using UnityEngine;

public class Fatty : MonoBehaviour
{
    //Components
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    Transform _Animation_Transform;
    public Renderer FrontColl;

    public float _HP = 1;
    public float _AttackSpeed = 1;
    public Transform PukePivot;
    public AudioSource Audio_Puke;

    MyCharController _MyCharController;

    //Raycast
    RaycastHit hit;

    //Stats
    int AnimState = 0;
        //0 = Walk, 1 = Idle, 2 = Puke
    int State = 0;
        //0 = Walk, 1 = TurnAround
    int Dir = -1;


    //Timer
    float Timer = 1;

    float AttackTimer = 0;

    bool DoAttack = true;
    bool SetDir = true;

    // Use this for initialization
    void Start()
    {
        //Components
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        // _HP is a multiplier on a base of 24, so the default of 1 gives 24 HP.
        _EnemyVars.HP = 24 * _HP;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 0.6f;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Animation_Transform = _Animation.transform;

        _MyCharController = GetComponent<MyCharController>();

        // The front probe renderer is hidden. Only its bounds are used, as the box that checks
        // ahead for walls and ledges.
        FrontColl.enabled = false;
        PukePivot.GetComponent<Renderer>().enabled = false;

        // The first attack waits between 0.6 and 2.4 seconds of timer time.
        AttackTimer = Random.Range(1.0f, 4.0f) * 0.6f;

        //Components

        //Stats
        AnimState = 1;

        //Animations
        _Animation["walk"].speed = 6;
        _Animation["idle"].speed = 6;
        _Animation["puke"].speed = 2;
        // A random starting phase keeps several of these enemies from idling in step.
        _Animation["idle"].normalizedTime = Random.value;

        _Renderer.material.SetVector("_Position", new Vector4(0,0,1+Random.value*0.5f,0));

        // Snaps the enemy onto ground found within 1 unit below its spawn point, 0.01 above the
        // hit point.
        if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1, LayerMask.GetMask("Default")))
        {
            _Transform.position = new Vector3(_Transform.position.x, hit.point.y + 0.01f, _Transform.position.z);
        }
    }

    void FixedUpdate()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            // The attack countdown runs at full speed when the focused player is within 20 units
            // in x/y, or once the attack phase has begun (timer at or below 0). Otherwise it runs
            // at a tenth of the rate, so a 2.4 second wait takes 24 seconds while the player is
            // far away.
            if(Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 20 || AttackTimer <= 0)
            {
                AttackTimer -= Time.deltaTime;
            }
            else
            {
                AttackTimer -= 0.1f * Time.deltaTime;
            }

            //WalkAround
            if(AttackTimer > 0)
            {
                Timer -= Time.deltaTime;

                // Re-arms the one-shot flags so the next attack phase can aim and fire again.
                DoAttack = true;
                SetDir = true;

                if (State == 0)
                {
                    //Movement
                    AnimState = 0;

                    //Side Coll Check
                    FrontColl.transform.localPosition = new Vector3(5.66f * Dir, 5.07f, 0);

                    Vector3 Vel = Vector3.zero;

                    // Turns when the probe box overlaps Default geometry (a wall), or when no
                    // ground lies within 1.1 units below the probe's x (a ledge).
                    if(Physics.CheckBox(FrontColl.bounds.center, FrontColl.bounds.extents, Quaternion.identity, LayerMask.GetMask("Default")) 
                        || !Physics.Raycast(new Vector3(FrontColl.bounds.center.x, _Transform.position.y + 0.5f, _Transform.position.z), Vector3.down, out hit, 1.1f, LayerMask.GetMask("Default")))
                    {
                        Dir = Dir * -1;
                        // The rest lasts between 1.2 and 3.2 seconds.
                        Timer = 1 + Random.Range(0.2f, 2.2f);
                        State = 1;
                    }

                    // Because Dir was just flipped on a turn, this frame's 4 units/s step moves
                    // away from the obstacle.
                    Vel.x = 4 * Dir * Time.deltaTime;
                       
                    _MyCharController.Move(Vel);


                    if (State == 1)
                    {
                        // Flips Dir back, so the enemy keeps facing the obstacle while it rests.
                        // The real turn happens when the rest timer ends.
                        Dir = Dir * -1;
                    }
                }

                if (State == 1)
                {
                    AnimState = 1;

                    if(Timer <= 0)
                    {
                        State = 0;
                        Dir = Dir * -1;
                    }
                }
            }
            else

            //Attack
            {
                AnimState = 2;

                // The enemy aims only on the first frame of an attack, and only if the player is
                // within 15 units. After that SetDir locks the facing.
                if (SetDir && Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15)
                {
                    if (_EnemyVars.FocusedPlayer.position.x > _Transform.position.x)
                    {
                        Dir = 1;
                    }
                    else
                    {
                        Dir = -1;
                    }
                }
                SetDir = false;

                // Mirrors the spawn point of the projectiles to the facing side.
                PukePivot.localPosition = new Vector3(0.94f*Dir, 6.08f, 0);

                // Fires once, 0.6 seconds into the attack phase. DoAttack stops it from firing
                // again until walking resets the flag.
                if (AttackTimer <= -0.6f && DoAttack)
                {
                    DoAttack = false;
                    // Sends to all clients, including this one. The spawn position, the facing and
                    // a millisecond time seed go with it, so every client makes the same random
                    // spread.
                    _PhotonView.RPC("DoPuke", PhotonTargets.All, PukePivot.position, Dir, Mathf.RoundToInt(Time.time * 1000));
                }


                if (AttackTimer <= -2)
                {
                    // The attack phase ends 2 seconds after it starts. The next wait is 1.2 to 4.2
                    // seconds, scaled by _AttackSpeed.
                    AttackTimer = Random.Range(2.0f, 7.0f) * 0.6f * _AttackSpeed;
                }
            }
        }

        //Animations
        if (AnimState == 0)
        {
            _Animation.CrossFade("walk", 0.3f);
        }

        if (AnimState == 1)
        {
            _Animation.CrossFade("idle", 0.2f);
        }

        if (AnimState == 2)
        {
            _Animation.CrossFade("puke", 0.2f);
        }

        // The x scale takes the size of y and the sign of -Dir. Dir -1 gives a positive x scale
        // and Dir 1 gives a mirrored one.
        _Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * Dir * -1, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);
        //Animations
    }

    [PunRPC]
    void DoPuke(Vector3 start, int dir, int rnd)
    {
        //Audio
        Audio_Puke.pitch = Random.Range(0.8f, 1.0f);
        // The pitch is picked before the shared seed is set, so it varies between clients.
        Audio_Puke.Play();

        // Seeding with the sender's value makes every client draw the same random numbers for the
        // six projectiles below.
        Random.InitState(rnd);
        for (int i = 0; i < 6; i++)
        {
            GameObject obj =
             Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity)
             as GameObject;

            NewProjectile _NewProjectile =
                obj.GetComponent<NewProjectile>();

            _NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
            // The y component runs from 0 to 1 against an x of plus or minus 1. After normalizing,
            // each shot rises between 0 and 45 degrees in the facing direction.
            _NewProjectile.Dir = new Vector3(1 * dir, Random.value, 0).normalized;
            _NewProjectile.Speed = Random.Range(4.0f, 9.0f) * 1.3f;
            _NewProjectile.Gravity = Random.Range(8.0f, 12.0f);
            _NewProjectile.GravitySpeed = -15;
            _NewProjectile.Size = Random.Range(1.4f, 2.0f);
            _NewProjectile.GrowSpeed = 4;
            // Staggers the shots about 0.15 seconds apart, plus up to 0.1 seconds of jitter.
            _NewProjectile.Delay = i * 0.15f + Random.value * 0.1f;
            _NewProjectile.RotateSpeed = Random.Range(20.0f, 220.0f);
            _NewProjectile.DestroyTime = Random.Range(2.0f, 3.0f);
            _NewProjectile.DestroyBeforeDelayIfEnemyDead = true;

            _NewProjectile.Enemy = gameObject;
        }
        // Reseeds from the current time, so later Random use doesn't repeat the shared sequence.
        Random.InitState(Mathf.RoundToInt(Time.time * 1000));
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            // The reader pulls values in the same order and types that the writer sends them, so
            // the two branches must change together.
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
