/*
 * Runs a boss enemy that patrols a strip of ground, idles, and picks one of three attacks when the
 * focused player is within 25 units on x. Only the PhotonView owner runs the state machine: 0
 * walk, 1 idle, 10 bite, 11 forward spit, 12 upward spit. It streams position, AnimState, LookDir
 * and HP, from which every client picks the animation and mirrors the model. Bite and spit effects
 * go to all clients as RPCs, and the spit RPCs carry a seed so each client spawns the same seven
 * projectiles locally.
 */
using UnityEngine;

public class BigPlant : MonoBehaviour
{
    //Refs
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;
    public Animation _Animation;
    Transform _Animation_Transform;
    public Renderer _Renderer;
    public Transform PukePivot;
    public AudioSource Audio_Bite;
    bool PlayAudio;
    public AudioSource Audio_Spit;

    //Timer
    int AnimState;
    int State;
    float RunTimer;
    float RunSpeed;
    float IdleTimer;
    float AttackTimer;
    bool DoPuke;

    /// <summary>
    /// 1 faces right and -1 left; it also sets the walk direction and the spit direction.
    /// </summary>
    int LookDir = -1;

    // Use this for initialization
    RaycastHit hit;
    float MaxPosR;
    float MaxPosL;
    void Start()
    {
        //Add component
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 250f;
        _EnemyVars.HPMax = _EnemyVars.HP;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 0.3f;
        _EnemyVars.IsBoss = true;
        _EnemyVars.BossName = "Mega Piranha";
        // Bombs damage this boss rather than deleting it.
        _EnemyVars.BombsInstakill = false;

        //Refs
        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Animation_Transform = _Animation.transform;
        PukePivot.GetComponent<Renderer>().enabled = false;
        LevelMaster.LevelObjects.Add(gameObject);

        //Setup
        _Renderer.material.SetVector("_Position", new Vector4(0f, 0f, -1f, 0f));
        _Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 4f;
        _Animation["idle"].speed = 3f;
        _Animation["walk"].speed = 7f;
        _Animation["bite"].speed = 1.9f;
        _Animation["spitUp"].speed = 2f;
        _Animation["spit"].speed = 1.6f;
        State = 1; //Idle

        IdleTimer = 2f;
        AttackTimer = 3f;

        //Raycast
        int i = 0;
        // Steps right one unit at a time while ground lies within 2 units below a point one unit
        // up. For example, ground reaching 4.5 units right gives hits for steps 0 to 4 and a miss
        // at 5, so MaxPosR is x + 5. The left scan mirrors this with negative steps.
        while (Physics.Raycast(_Transform.position + Vector3.up + Vector3.right * i, Vector3.down, out hit, 2f, 1 << LayerMask.NameToLayer("Default"))) { i = i + 1; }
        MaxPosR = _Transform.position.x + i;
        i = 0;
        while (Physics.Raycast(_Transform.position + Vector3.up + Vector3.right * i, Vector3.down, out hit, 2f, 1 << LayerMask.NameToLayer("Default"))) { i = i - 1; }
        MaxPosL = _Transform.position.x + i;
        // Then settles onto Default ground up to one unit below.
        if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1f, 1 << LayerMask.NameToLayer("Default")))
        {
            _Transform.position = new Vector3(_Transform.position.x, hit.point.y, _Transform.position.z);
        }

        //Glitched version
        if (_EnemyVars.IsBossAsGlitchedVariant)
        {
            // The glitched variant skips the opening idle and attacks sooner.
            State = 0; //Act
            AttackTimer = 1f;
            IdleTimer = 1f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            //Behavior
            if (State == 0)
            {
                AnimState = 1; //Walk
                // Re-armed on every walking frame, so each attack fires its projectiles or bite
                // sound exactly once.
                DoPuke = true;
                PlayAudio = true;

                if (Mathf.Abs(_EnemyVars.FocusedPlayer.position.x - _Transform.position.x) < 25f)
                {
                    // The attack countdown only runs while the player is within 25 units on x;
                    // outside that range it holds.
                    AttackTimer -= Time.deltaTime;
                    if (AttackTimer <= 0f)
                    {
                        // Faces the player before the attack is chosen.
                        if (_EnemyVars.FocusedPlayer.position.x > _Transform.position.x) {
                            LookDir = 1;
                        }
                        else {
                            LookDir = -1;
                        }
                        // Each attack has about a one-third chance; the value set is its duration.
                        float rnd = Random.value;
                        if (rnd <= 0.333f) {
                            State = 10; //Attack 1
                            AttackTimer = 1.6f;
                        }
                        else if (rnd <= 0.666f) {
                            State = 11; //Attack 2
                            AttackTimer = 1.3f;
                        }
                        else {
                            State = 12; //Attack 3
                            AttackTimer = 1.6f;
                        }

                    }
                }

                // When the walk time runs out, the boss idles for 1.5 seconds.
                IdleTimer -= Time.deltaTime;
                if (IdleTimer <= 0f)
                {
                    State = 1;
                    IdleTimer = 1.5f;
                }

                RunTimer -= Time.deltaTime;
                // Every 2.5 seconds a new direction is chosen at random; speed drops to zero only
                // if it actually changes.
                if (RunTimer <= 0f) {
                    RunTimer = 2.5f;

                    int previousDir = LookDir;
                    LookDir = 1;
                    if (Random.value <= 0.5f) {
                        LookDir = -1;
                    }

                    if (LookDir != previousDir) {
                        RunSpeed = 0f;
                    }
                }
                // Speed ramps to full in half a second, for a top speed of 16.5 units per second.
                RunSpeed = Mathf.Clamp01(RunSpeed + 2f*Time.deltaTime);
                _Transform.position += Vector3.right * LookDir * 16.5f * RunSpeed * Time.deltaTime;

                // Keeps 3 units inside the measured strip and turns around at either end.
                if (_Transform.position.x >= MaxPosR-3f) {
                    _Transform.position = new Vector3(MaxPosR - 3f, _Transform.position.y, _Transform.position.z);
                    LookDir *= -1;
                }
                if (_Transform.position.x <= MaxPosL+3f) {
                    _Transform.position = new Vector3(MaxPosL+3f, _Transform.position.y, _Transform.position.z);
                    LookDir *= -1;
                }
            }
            else {
                // Zeroed outside walking so the next walk starts from standstill.
                RunSpeed = 0f;
            }

            //Idle
            if (State == 1)
            {
                AnimState = 0;

                IdleTimer -= Time.deltaTime;
                if (IdleTimer <= 0f)
                {
                    State = 0;
                    // Walks 1 to 8 seconds before the next idle.
                    IdleTimer = Random.Range(1f, 8f);
                }
            }

            //Attack 1
            if (State == 10)
            {
                AnimState = 2;
                // The timer runs 1.3 times as fast, so the bite lasts about 1.23 seconds and its
                // sound fires about 0.54 seconds in, once 0.7 has been consumed.
                AttackTimer -= 1.3f * Time.deltaTime;

                if (AttackTimer <= 0.9f && PlayAudio) {
                    _PhotonView.RPC("DoAudio", PhotonTargets.All, 0);
                    PlayAudio = false;
                }

                if (AttackTimer <= 0f)
                {
                    State = 0;
                    // The next attack can come 0.5 to 1.4 seconds later if the player stays in
                    // range.
                    AttackTimer = Random.Range(0.5f, 1.4f);
                }
            }

            //Attack 2
            if (State == 11)
            {
                AnimState = 3;
                AttackTimer -= Time.deltaTime;

                // Fires about 0.74 seconds into the 1.3-second spit.
                if (AttackTimer <= 0.56f && DoPuke)
                {
                    DoPuke = false;
                    // The master's time in milliseconds becomes the shared seed.
                    _PhotonView.RPC("DoPuke0", PhotonTargets.All, PukePivot.position, LookDir, Mathf.RoundToInt(Time.time * 1000f));
                }

                if (AttackTimer <= 0f)
                {
                    State = 0;
                    AttackTimer = Random.Range(0.5f, 1.4f);
                }
            }

            //Attack 3
            if (State == 12)
            {
                AnimState = 4;
                AttackTimer -= Time.deltaTime;

                // Fires about 1.17 seconds into the 1.6-second upward spit.
                if (AttackTimer <= 0.43f && DoPuke)
                {
                    DoPuke = false;
                    _PhotonView.RPC("DoPuke1", PhotonTargets.All, PukePivot.position, LookDir, Mathf.RoundToInt(Time.time * 1000f));
                }

                if (AttackTimer <= 0f)
                {
                    State = 0;
                    AttackTimer = Random.Range(0.5f, 1.4f);
                }
            }

        }

        //Animation
        if (AnimState == 0) {
            _Animation.CrossFade("idle", 0.3f);
        }
        if (AnimState == 1)
        {
            _Animation.CrossFade("walk", 0.3f);
        }
        if (AnimState == 2)
        {
            _Animation.CrossFade("bite", 0.2f);
        }
        if (AnimState == 3)
        {
            _Animation.CrossFade("spit", 0.2f);
        }
        if (AnimState == 4)
        {
            _Animation.CrossFade("spitUp", 0.6f);
        }

        //Rotation
        _Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * (float)LookDir * -1f, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);
    }

    [PunRPC]
    void DoPuke0(Vector3 start, int dir, int rnd)
    {
        Audio_Spit.pitch = 1f;
        Audio_Spit.Play();

        // Seeding Unity's global Random with the master's value makes every client draw the same
        // sequence below. The projectiles therefore match without being network objects.
        Random.InitState(rnd);
        for (int i = 0; i < 7; i++) {
            // Each projectile spawns 1.5 units from the pivot in a random direction in the x-y
            // plane.
            GameObject Projectile = (GameObject)Instantiate(Resources.Load("NewProjectile"), start + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f).normalized * 1.5f, Quaternion.identity);
            NewProjectile Projectile_NewProjectile = Projectile.GetComponent<NewProjectile>();
            Projectile_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
            // Heads along the facing with an upward part from 0 to 1; for example, 1 gives 45
            // degrees up.
            Projectile_NewProjectile.Dir = new Vector3(1f * dir, Random.value, 0f).normalized;
            Projectile_NewProjectile.Speed = Random.Range(4f, 8f) * 2.5f;
            Projectile_NewProjectile.Gravity = Random.Range(8f, 12f) * 0.5f;
            Projectile_NewProjectile.GravitySpeed = -30f;
            Projectile_NewProjectile.Size = Random.Range(1.75f, 2.5f);
            Projectile_NewProjectile.GrowSpeed = 11f;
            // Staggers the seven shots 0.04 seconds apart, the last at 0.24.
            Projectile_NewProjectile.Delay = i * 0.04f;
            // Spin magnitude is 20 to 220, signed against the facing.
            Projectile_NewProjectile.RotateSpeed = Random.Range( 20f, 220f) * dir * -1f;
            Projectile_NewProjectile.ParticlesRef = (GameObject)Resources.Load("BigPlantProjectileParticles");
        }

        // Reseeds from local time so later Random calls on this client don't repeat the shared
        // sequence.
        Random.InitState(Mathf.RoundToInt(Time.time * 1000f));
    }

    [PunRPC]
    void DoPuke1(Vector3 start, int dir, int rnd)
    {
        Audio_Spit.pitch = 1.3f;
        Audio_Spit.Play();

        Random.InitState(rnd);
        for (int i = 0; i < 7; i++)
        {
            GameObject Projectile = (GameObject)Instantiate(Resources.Load("NewProjectile"), start + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f).normalized * 1.5f, Quaternion.identity);
            NewProjectile Projectile_NewProjectile = Projectile.GetComponent<NewProjectile>();
            Projectile_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
            // Sprays upward: x in -1.5 to 1.5 against a fixed 1.5 up, so up to 45 degrees either
            // side of vertical regardless of facing.
            Projectile_NewProjectile.Dir = new Vector3(Random.Range(-1f, 1f) * 1.5f, 1.5f, 0f).normalized;
            Projectile_NewProjectile.Speed = Random.Range(4f, 8f) * 2.5f;
            Projectile_NewProjectile.Gravity = 30f;
            Projectile_NewProjectile.GravitySpeed = -40f;
            Projectile_NewProjectile.Size = Random.Range(1.75f, 2.5f);
            Projectile_NewProjectile.GrowSpeed = 17f;
            Projectile_NewProjectile.Delay = i * 0.04f;
            Projectile_NewProjectile.RotateSpeed = Random.Range(-220f, 220f);
            Projectile_NewProjectile.DestroyTime = 40f;
            Projectile_NewProjectile.ParticlesRef = (GameObject)Resources.Load("BigPlantProjectileParticles");
        }

        Random.InitState(Mathf.RoundToInt(Time.time * 1000f));
    }

    [PunRPC]
    void DoAudio(int type)
    {
        // Only type 0, the bite, is handled; other values do nothing.
        if (type == 0)
        {
            Audio_Bite.Play();
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Skipped until Start has cached the transform; write and read order must match.
        if (_Transform != null) {
            if (stream.isWriting) {
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);
                stream.SendNext(LookDir);
                stream.SendNext(_EnemyVars.HP);
            }
            else {
                _Transform.position = (Vector3)stream.ReceiveNext();
                AnimState = (int)stream.ReceiveNext();
                LookDir = (int)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
