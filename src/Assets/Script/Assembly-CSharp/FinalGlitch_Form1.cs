/*
 * Runs the first form of the final boss. The owning client drives a numbered state machine in
 * LateUpdate. State 0 waits for DoStartFight. The spawn and idle states lead into a fighting state
 * that paces between the level's left and right borders. Hitting 0 HP leads to death explosions
 * and the defeated animation. Later, DoStartForm2 swaps this object for a second form. State,
 * animation, speed and HP reach the other clients through OnPhotonSerializeView. Every client then
 * sets hitboxes, scale, particles, animation and walk sound from the shared values.
 */
using UnityEngine;

public class FinalGlitch_Form1 : MonoBehaviour
{
    //Components
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;

    //Stats
    int AnimState = 0;
    int State = 0;

    //Level
    Vector3 LevelLeftBorder = Vector3.zero;
    Vector3 LevelRightBorder = Vector3.zero;
    LevelSettings _LevelSettings;

    Vector3 StartScale = Vector3.zero;

    //Timer
    float Timer = 0;

    int WalkDir = 1;
    int AttackType = 0;

    float AttackTimer = 0;
    float WalkSpeed = 1;

    float ProjTimer = 0;

    bool StartFight = false;

    //Hit
    public ParticleSystem GlitchParticles1;
    public ParticleSystem GlitchParticles2;
    public ParticleSystem GlitchParticles3;

    float BossExploTimer = 0;

    public AudioSource Audio_Walk;
    public AudioSource Audio_Hit;

    // Use this for initialization
    void Start()
    {
        //Components
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 1500;
        // HPMax is kept so the code can scale speed, size, particles and pitch by the fraction of
        // HP left.
        _EnemyVars.HPMax = _EnemyVars.HP;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 0.2f;
        _EnemyVars.IsBoss = true;
        _EnemyVars.BossName = "Snag";
        _EnemyVars.BombsInstakill = false;
        _EnemyVars.FocusPlayerTimerScale = 0.3f;
        _EnemyVars.DontDestroyOnDeath = true;
        _EnemyVars.IsFinalGlitch = true;
        _EnemyVars.DisableDeathEffect = true;

        _PhotonView = GetComponent<PhotonView>();

        _Transform = transform;

        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100];

        // Borders come from the level's "left" and "right" entities, with z forced to the level's
        // Zpos. If an entity is missing, that border stays at zero.
        foreach (MyFunctions.Entity _entity in _LevelSettings._LevelData._Entities)
        {
            if (_entity.type == "left")
            {
                LevelLeftBorder = _entity.pos;
                LevelLeftBorder.z = _LevelSettings.Zpos;
            }
            if (_entity.type == "right")
            {
                LevelRightBorder = _entity.pos;
                LevelRightBorder.z = _LevelSettings.Zpos;
            }
        }

        //Animations
        _Animation["edit"].speed = 4;
        _Animation["spawn"].speed = 3;
        _Animation["idle"].speed = 7;
        _Animation["walk"].speed = 6;
        _Animation["init"].speed = 6;

        _Transform.position -= Vector3.right * 0.5f;

        // DoScale uses the starting scale as the base of its 1.6x pop.
        StartScale = _Transform.localScale;

        _Animation.transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 6;
    }

    void LateUpdate()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            if (State == 0)
            {
                AnimState = 0;

                if (StartFight)
                {
                    State = 1;
                    Timer = 1.5f;
                }
            }

            if (State == 1)
            {
                AnimState = 1;

                // While spawning, the boss is held 0.5 below the height of the left border.
                _Transform.position = new Vector3(_Transform.position.x, LevelLeftBorder.y - 0.5f, _Transform.position.z);

                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    // The spawn timer is already spent here, so states 10 and 20 are both entered
                    // on this same frame. On entry, state 20 flips WalkDir to -1 and picks a new
                    // walk timer.
                    State = 10;
                }
            }

            if (State == 10)
            {
                AnimState = 2;

                Timer -= Time.deltaTime;
                if(Timer <= 0)
                {
                    State = 20;
                }
            }

            if(State == 20)
            {
                AnimState = 2;

                // Every 3 seconds a coin flip picks the walk animation (type 0) or projectile
                // firing (type 1). Movement below happens with either type.
                AttackTimer -= Time.deltaTime;
                if(AttackTimer <= 0)
                {
                    AttackTimer = 3;

                    if(Random.value <= 0.5f)
                    {
                        AttackType = 1;
                    }
                    else
                    {
                        AttackType = 0;
                    }
                }

                if(AttackType == 0)
                {
                    AnimState = 3;
                }
                else
                {
                    AnimState = 4;

                    ProjTimer -= Time.deltaTime;
                    if(ProjTimer <= 0)
                    {
                        // Fires one projectile every 0.8 seconds while type 1 lasts.
                        ProjTimer = 0.8f;

                        // Aims at a random x between -1 and 1 and a rise between 0.2 and 0.6,
                        // normalized to length 20. It fires from 2 units above the model. A time
                        // seed goes with it so all clients give the projectile the same color.
                        _PhotonView.RPC("DoAttackProjectile", PhotonTargets.All, _Animation.transform.position + Vector3.up * 2, new Vector3(Random.Range(-1.0f,1.0f), Random.Range(0.2f, 0.6f), 0).normalized * 20, Mathf.RoundToInt(Time.time * 1000));
                    }
                }

                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    // Besides turning at the borders, the boss also turns on its own every 2 to 8
                    // seconds.
                    Timer = Random.Range(2.0f, 8.0f);

                    WalkDir = WalkDir * -1;
                }

                // Speed is 20 at full HP and 25 at zero HP, times WalkSpeed. At half HP with a
                // WalkSpeed of 1.2, that is 22.5 × 1.2 = 27 units/s.
                _Transform.position += Vector3.right * WalkDir * (20 + (1-(_EnemyVars.HP/_EnemyVars.HPMax)) * 5) * WalkSpeed * Time.deltaTime;
                // Turns 3 units short of each border and picks a new speed multiplier between 1
                // and 1.5.
                if (_Transform.position.x >= (LevelRightBorder.x - 3))
                {
                    WalkDir = -1;
                    WalkSpeed = Random.Range(1.0f, 1.5f);
                }
                if (_Transform.position.x <= (LevelLeftBorder.x + 3))
                {
                    WalkDir = 1;
                    WalkSpeed = Random.Range(1.0f, 1.5f);
                }
            }

            // The State < 100 check starts the death sequence only once. It also leaves the later
            // states alone.
            if(_EnemyVars.HP <= 0 && State < 100)
            {
                State = 100;
                Timer = 3;
            }

            if (State == 100)
            {
                AnimState = 100;

                BossExploTimer -= Time.deltaTime;
                if(BossExploTimer <= 0)
                {
                    // About 15 explosions go off over the 3-second death state.
                    BossExploTimer = 0.2f;

                    // Builds one box around all hitbox colliders, starting from the first one, so
                    // HitBox_List must hold at least one entry.
                    Bounds _bb = _EnemyVars.HitBox_List[0].GetComponent<Collider>().bounds;
                    foreach(Transform _Transform in _EnemyVars.HitBox_List)
                    {
                        _bb.Encapsulate(_Transform.GetComponent<Collider>().bounds);
                    }

                    // Each explosion is placed at a random point up to 1.6 times the box's extents
                    // from its center, with z set to -8. It is sent through the local player's
                    // view.
                    MainNetwork.MyPlayerPhotonView.RPC("DoBomb", PhotonTargets.All, _bb.center + new Vector3(_bb.extents.x * Random.Range(-1.0f, 1.0f), _bb.extents.y * Random.Range(-1.0f, 1.0f), -5) * 1.6f, Random.Range(0.3f, 0.8f), Random.Range(0.5f, 0.7f));
                }

                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    State = 110;

                    Timer = 2;
                }
            }

            if (State == 110)
            {
                AnimState = 110;

                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    State = 111;

                    Timer = 2;

                    // Spawns a "VillainAnim" scene object 9999 units to the right, with
                    // instantiation data 2.
                    PhotonNetwork.InstantiateSceneObject("VillainAnim", transform.position + Vector3.right * 9999, Quaternion.identity, 0, new object[] { 2 });
                }
            }

            // Holds on the defeated animation until DoStartForm2 sets State to 120.
            if(State == 111)
            {
                AnimState = 110;
            }

            if (State == 120)
            {
                AnimState = 120;

                // State 120 runs for a single frame to start the 3-second timer, then moves to
                // 121.
                Timer = 3;

                State = 121;
            }

            if (State == 121)
            {
                AnimState = 120;

                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    PhotonNetwork.InstantiateSceneObject("FinalGlitch_Form2", transform.position + Vector3.up * 4, Quaternion.identity, 0, null);
                    // Destroying this object triggers OnDestroy, which detaches the glitch
                    // particles.
                    PhotonNetwork.Destroy(gameObject);
                }
            }
        }

        if(_EnemyVars.Hitbox_Main != null)
        {
            // Hitboxes are active only after the fight starts and while HP is above 0. The main
            // hitbox's active flag is checked so the list is only toggled when the state changes.
            if (!StartFight || _EnemyVars.HP <= 0)
            {
                if (_EnemyVars.Hitbox_Main.gameObject.activeSelf)
                {
                    foreach (Transform _Transform in _EnemyVars.HitBox_List)
                    {
                        _Transform.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (!_EnemyVars.Hitbox_Main.gameObject.activeSelf)
                {
                    foreach (Transform _Transform in _EnemyVars.HitBox_List)
                    {
                        _Transform.gameObject.SetActive(true);
                    }
                }
            }
        }

        // The model eases toward a size between 0.57 at zero HP and 0.76 at full HP. This also
        // pulls a DoScale pop back down.
        _Animation.transform.localScale = Vector3.Lerp(_Animation.transform.localScale, Vector3.Lerp(Vector3.one * 0.57f, Vector3.one * 0.76f, _EnemyVars.HP / _EnemyVars.HPMax), 7 * Time.deltaTime);

        //Particles
        ParticleSystem.EmissionModule _EmissionModule = GlitchParticles1.emission;
        // Emission is zero at half HP or more and climbs as HP drops. At a quarter HP, t is 0.5,
        // giving 26.5 for this system and 5 for the next.
        _EmissionModule.rate = Mathf.Lerp(53, 0, _EnemyVars.HP / _EnemyVars.HPMax * 2);

        _EmissionModule = GlitchParticles2.emission;
        _EmissionModule.rate = Mathf.Lerp(10, 0, _EnemyVars.HP / _EnemyVars.HPMax * 2);
        //Particles

        //Animations
        if (AnimState == 0)
        {
            _Animation.CrossFade("edit", 0.3f);

            _Renderer.materials[0].SetVector("_Position", new Vector3(0, 0, -29.33f));
            _Renderer.materials[1].SetFloat("_ASEOutlineZ", -28.8f);
        }
        else
        {
            _Renderer.materials[0].SetVector("_Position", new Vector3(0, 0, -1));
            _Renderer.materials[1].SetFloat("_ASEOutlineZ", -0.5f);
        }

        if(AnimState == 1)
        {
            _Animation.CrossFade("spawn", 0.3f);
        }

        if(AnimState == 2)
        {
            _Animation.CrossFade("idle", 0.3f);
        }

        if (AnimState == 3)
        {
            // The walk animation speeds up with WalkSpeed, so a faster stride looks faster.
            _Animation["walk"].speed = 8 * WalkSpeed;
            _Animation.CrossFade("walk", 0.3f);
        }

        if (AnimState == 4)
        {
            _Animation["attack"].speed = 8 * WalkSpeed;
            _Animation.CrossFade("attack", 0.3f);
        }

        if (AnimState == 3 || AnimState == 4)
        {
            // The pitch rises by up to 0.5 as HP falls and by 0.6 per unit of WalkSpeed above 1.
            // At half HP with WalkSpeed 1.5, that gives 1 + 0.25 + 0.3 = 1.55.
            Audio_Walk.pitch = 1 + (1 - (_EnemyVars.HP / _EnemyVars.HPMax))*0.5f + (WalkSpeed-1) * 0.6f;
            if (!Audio_Walk.isPlaying)
            {
                Audio_Walk.Play();
            }
        }
        else
        {
            if (Audio_Walk.isPlaying)
            {
                Audio_Walk.Stop();
            }
        }

        if (AnimState == 100)
        {
            _Animation.CrossFade("edit", 0.3f);
        }

        if (AnimState == 110)
        {
            _Animation.CrossFade("defeated", 0.3f);
        }

        if (AnimState == 120)
        {
            _Animation.CrossFade("init", 0.3f);

            if (!GlitchParticles3.isPlaying)
            {
                GlitchParticles3.Play();
            }
        }
        //Animations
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
                stream.SendNext(State);

                stream.SendNext(WalkSpeed);

                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();

                AnimState = (int)stream.ReceiveNext();
                State = (int)stream.ReceiveNext();

                WalkSpeed = (float)stream.ReceiveNext();

                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }

    [PunRPC]
    void DoStartFight()
    {
        StartFight = true;

        IngameGui.VillainOverrideGui = 0;
    }

    [PunRPC]
    void DoStartForm2()
    {
        State = 120;
    }

    [PunRPC]
    void DoScale()
    {
        // A 1.6x pop that the scale easing in LateUpdate shrinks back.
        _Animation.transform.localScale = StartScale * 1.6f;

        Audio_Hit.pitch = Random.Range(1.5f, 2.0f);
        Audio_Hit.Play();
    }

    /// <summary>
    /// The particle systems are detached and stopped, then destroyed 10 seconds later. This lets
    /// their particles fade out after the boss is gone.
    /// </summary>
    void OnDestroy()
    {
        GlitchParticles1.Stop();
        GlitchParticles1.transform.parent = null;
        Destroy(GlitchParticles1.gameObject, 10);

        GlitchParticles2.Stop();
        GlitchParticles2.transform.parent = null;
        Destroy(GlitchParticles2.gameObject, 10);

        GlitchParticles3.Stop();
        GlitchParticles3.transform.parent = null;
        Destroy(GlitchParticles3.gameObject, 10);
    }

    [PunRPC]
    void DoAttackProjectile(Vector3 start, Vector3 dir, int rnd)
    {
        // The shared seed gives every client the same random color.
        Random.InitState(rnd);

        GameObject obj =
             Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity)
             as GameObject;

        NewProjectile _NewProjectile =
            obj.GetComponent<NewProjectile>();

        _NewProjectile._Color = Color.HSVToRGB(Random.value, 1, 0.5f + Random.value * 0.5f);
        _NewProjectile.Dir = dir.normalized;
        _NewProjectile.Speed = 5;
        _NewProjectile.Size = 3.5f;
        _NewProjectile.GrowSpeed = 7;
        _NewProjectile.Gravity = 5;
        _NewProjectile.GravitySpeed = -10;
        _NewProjectile.DestroyTime = 90;
        _NewProjectile.CollideWithWorld = false;

        // Reseeds from the current time, so later Random use doesn't repeat the shared sequence.
        Random.InitState(Mathf.RoundToInt(Time.time * 1000));
    }
}
