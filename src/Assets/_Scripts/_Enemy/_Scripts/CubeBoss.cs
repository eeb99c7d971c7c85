/*
 * Drives a two-phase boss: the owning client runs an integer state machine in LateUpdate, and
 * every client renders from the synced AnimState. Start measures the floor span by raycasting. The
 * cube phase hops between random points on that span and grows the model as HP falls. At zero HP
 * it transforms, resets HP to 400 through SetHP and becomes a walker that randomly idles, fires a
 * burst or spawns jumpers. Remote copies receive position, states, blend weight, direction and HP
 * through OnPhotonSerializeView, and sounds and seeded projectile bursts reach all clients by RPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CubeBoss : MonoBehaviour
{
    PhotonView _PhotonView;
    EnemyVars _EnemyVars;

    Transform _Transform;
    public Renderer _Renderer;
    SkinnedMeshRenderer _SkinnedMeshRenderer;

    public Animation _Animation;
    Transform _Animation_Transform;


    public Renderer AttackPivot;
    public GameObject Hitbox_Cube, Hitbox_Main;

    public AudioSource Audio_Attack;
    public AudioSource Audio_SpawnJumpy;
    public AudioSource Audio_CubeJump;
    public AudioSource Audio_Transfom;

    LevelSettings _LevelSettings;

    /// <summary>
    /// Visual state sent to remote clients; the second half of LateUpdate picks animation, scale
    /// and colliders from it alone, so every logic state must set it.
    /// </summary>
    int AnimState = 0;
    /// <summary>
    /// Logic state, advanced only on the owner: 0 cube waiting, 1 cube jumping, 50 transforming,
    /// 100 walking, 200 idle, 300 attack windup, 310 attack follow-through, 400 spawning jumpers.
    /// </summary>
    int State = 0;

    Vector3 JumpStart = Vector3.zero;
    Vector3 JumpEnd = Vector3.zero;
    /// <summary>
    /// Facing and walking direction, +1 right or -1 left; also sent as projectile and spawn data.
    /// </summary>
    int Dir = 1;

    /// <summary>
    /// Countdown whose meaning depends on State; in State 1 it instead counts up from 0 to 1 as
    /// jump progress.
    /// </summary>
    float Timer = 0;
    /// <summary>
    /// Walking-phase countdown until the next forced turn.
    /// </summary>
    float TimerB;
    float BlendShapeWeight = 0;
    float JumpHeight;

    /// <summary>
    /// Scales jump distance and height; starts at 0.2 and grows 0.1 per second up to 1, so the
    /// first hops are short and later ones reach full range.
    /// </summary>
    float SmallJumpsDelay = 0.2f;

    /// <summary>
    /// Walk speed factor from 0 to 1, multiplied by 16 units per second.
    /// </summary>
    float MoveSpeed = 0;
    RaycastHit hit;
    /// <summary>
    /// Floor height and horizontal extent of the platform, found in Start; jump targets and walking
    /// are confined to FloorLeft..FloorRight.
    /// </summary>
    public float FloorY = 0;
    public float FloorLeft = 0;
    public float FloorRight = 0;


    void Start()
    {
        // EnemyVars is added at runtime, so every field below must be set here before other code
        // reads it.
        _EnemyVars = (EnemyVars)gameObject.AddComponent(typeof(EnemyVars));
        _EnemyVars.HP = 80;
        _EnemyVars.HPMax = _EnemyVars.HP;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 0.4f;
        _EnemyVars.IsBoss = true;
        _EnemyVars.BossName = "Omega Cube";
        _EnemyVars.BombsInstakill = false;
        _EnemyVars.FocusPlayerTimerScale = 0.3f;
        // Keeps the object alive at zero HP so the cube phase can transform instead of dying.
        _EnemyVars.DontDestroyOnDeath = true;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Animation_Transform = _Animation.transform;
        _SkinnedMeshRenderer = _Renderer.GetComponent<SkinnedMeshRenderer>();
        // Blend shape 0 at 100 shows the cube form; the transformation drives it down to 0.
        _SkinnedMeshRenderer.SetBlendShapeWeight(0, 100);
        BlendShapeWeight = 100;
        AttackPivot.enabled = false;

        // Level settings are keyed by the z position rounded to the nearest 100, e.g. z 340 gives
        // 3.4, rounded to 3, key 300.
        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z/100)*100];


        _Animation["cubeLand"].speed = 5.5f;
        _Animation["cubeJumping"].speed = 20;
        _Animation["appear"].speed = 10;
        _Animation["walk"].speed = 10;
        _Animation["idle"].speed = 6;
        _Animation["attack1"].speed = 6.5f;
        _Animation["attack1_Loop"].speed = 4;


        // Snaps the boss onto the first Default-layer surface within 10 units below; without a hit
        // FloorY keeps its inspector value.
        if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 10, LayerMask.GetMask("Default")))
        {
            FloorY = hit.point.y;
            _Transform.position = new Vector3(_Transform.position.x, hit.point.y, _Transform.position.z);
        }


        // Steps left 1 unit at a time, casting a 1-unit ray down from just above floor height,
        // until a step finds no floor; FloorLeft ends on that first empty step, one past the last
        // floored one.
        bool HasFloorSet = false;
        FloorLeft = _Transform.position.x;
        while(!HasFloorSet)
        {
            if (!Physics.Raycast(new Vector3(FloorLeft, _Transform.position.y, _Transform.position.z) + Vector3.up * 0.1f, Vector3.down, out hit, 1, LayerMask.GetMask("Default")))
            {
                HasFloorSet = true;
            }

            if(!HasFloorSet)
            {
                FloorLeft -= 1;
            }
        }


        // Same scan to the right for FloorRight.
        HasFloorSet = false;
        FloorRight = _Transform.position.x;
        while (!HasFloorSet)
        {
            if (!Physics.Raycast(new Vector3(FloorRight, _Transform.position.y, _Transform.position.z) + Vector3.up * 0.1f, Vector3.down, out hit, 1, LayerMask.GetMask("Default")))
            {
                HasFloorSet = true;
            }

            if (!HasFloorSet)
            {
                FloorRight += 1;
            }
        }


        // The glitched variant skips the cube phase and starts walking at full size with the blend
        // shape cleared.
        if(_EnemyVars.IsBossAsGlitchedVariant)
        {
            State = 100;
            Timer = 1;
            BlendShapeWeight = 0;
            _SkinnedMeshRenderer.SetBlendShapeWeight(0, 0);
            _Animation_Transform.localScale = _Transform.localScale * 3;
        }
    }


    void LateUpdate()
    {
        // Only the owning client advances the state machine; others get State, AnimState and
        // position from the stream and run only the visual part below.
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            if (State <= 10)
            {
                // Runs in both cube states, so the jump scale keeps growing while airborne.
                SmallJumpsDelay = Mathf.Clamp01(SmallJumpsDelay + 0.1f * Time.deltaTime);

                if (State == 0)
                {
                    AnimState = 0;

                    // Death is noticed only while landed, so a boss killed mid-jump finishes the
                    // hop first.
                    if (_EnemyVars.HP > 0)
                    {
                        Timer -= Time.deltaTime;
                        if (Timer <= 0)
                        {
                            State = 1;
                            Timer = 0;

                            JumpStart = _Transform.position;
                            JumpEnd = _Transform.position;
                            // Rerolls a target anywhere on the floor span until its distance from
                            // the start is between 5 and 20 units.
                            while (Vector2.Distance(JumpStart, JumpEnd) < 5 || Vector2.Distance(JumpStart, JumpEnd) > 20)
                            {
                                JumpEnd = new Vector3(Random.Range(FloorLeft, FloorRight), FloorY, _Transform.position.z);
                            }
                            // The target is pulled toward the start by SmallJumpsDelay: at 0.2 a
                            // 10-unit jump becomes 2 units, and a JumpHeight of 14 to 18 becomes
                            // 2.8 to 3.6.
                            JumpEnd = Vector3.Lerp(JumpStart, JumpEnd, SmallJumpsDelay);

                            JumpHeight = Random.Range(14f, 18f)*SmallJumpsDelay;

                            // Sound 1 is the jump sound, played on every client with pitch set
                            // from HP.
                            _PhotonView.RPC("DoSound", PhotonTargets.All, new object[] { 1 });
                        }
                    }
                    else
                    {
                        State = 50;
                        Timer = 4;
                    }
                }


                if (State == 1)
                {
                    AnimState = 1;

                    // Jump progress rises at 1 per second at full HP, 1.25 at half HP and 1.5 at
                    // zero, so a hurt cube jumps faster.
                    Timer += (1 + (1 - _EnemyVars.HP / _EnemyVars.HPMax) * 0.5f) * Time.deltaTime;
                    // Horizontal and base vertical position move linearly from JumpStart to
                    // JumpEnd; the arc below adds height on top.
                    _Transform.position = Vector3.Lerp(JumpStart, JumpEnd, Timer);
                    // The first half rises on a sine ease and the second falls on a cosine,
                    // reaching full height at Timer 0.5 and none at the ends; e.g. Timer 0.25
                    // gives sin(pi/4), about 0.71 of JumpHeight.
                    if (Timer <= 0.5f)
                    {
                        _Transform.position = Vector3.Lerp(_Transform.position, _Transform.position + Vector3.up * JumpHeight, Mathf.Sin((Timer * 2) * Mathf.PI * 0.5f));
                    }
                    else
                    {
                        _Transform.position = Vector3.Lerp(_Transform.position, _Transform.position + Vector3.up * JumpHeight, 1 - (1 - Mathf.Cos(((Timer * 2) - 1) * Mathf.PI * 0.5f)));
                    }
                    if (Timer >= 1)
                    {
                        State = 0;
                        // Landing snaps exactly to JumpEnd and waits 0.5 seconds in State 0 before
                        // the next jump.
                        Timer = 0.5f;
                        _Transform.position = JumpEnd;
                    }
                }
            }



            // The transformation lasts 4 seconds: the first 2 show the cube idle animation, the
            // last 2 the appear animation, while the blend shape shrinks from 100 to 0, e.g. Timer
            // 3 gives 75.
            if (State == 50)
            {
                Timer -= Time.deltaTime;
                AnimState = 50;
                if(Timer <= 2)
                {
                    AnimState = 51;
                }
                if (Timer <= 0)
                {
                    State = 100;
                    TimerB = 2;
                    Timer = 2;
                    Dir = 1;
                    if (Random.value <= 0.5f) { Dir = -1; }

                    // SetHP runs on all clients so each sets HP and HPMax to 400 together,
                    // restarting every HP ratio; from here on death destroys the boss.
                    _PhotonView.RPC("SetHP", PhotonTargets.All, new object[] { 400 });
                    _EnemyVars.DontDestroyOnDeath = false;
                }

                BlendShapeWeight = Mathf.Clamp01(Timer / 4) * 100;
            }


            if (State == 100)
            {
                AnimState = 100;
                // The walking form stays pinned to floor height.
                _Transform.position = new Vector3(_Transform.position.x, FloorY, _Transform.position.z);
                _EnemyVars.DontDestroyOnDeath = false;

                MoveSpeed = Mathf.Clamp01(MoveSpeed + 1.5f * Time.deltaTime);

                // TimerB forces a turn every 1.5 to 4 seconds, and each turn drops MoveSpeed to
                // 0.2 so the walk eases back up at 1.5 per second.
                TimerB -= Time.deltaTime;
                if(TimerB <= 0)
                {
                    TimerB = Random.Range(1.5f, 4);
                    Dir *= -1;
                    MoveSpeed = 0.2f;
                }
                _Transform.position += Vector3.right * Dir * 16 * MoveSpeed * Time.deltaTime;
                // Within 5 units of either edge the boss turns inward regardless of TimerB.
                if(_Transform.position.x >= FloorRight - 5)
                {
                    Dir = -1;
                    MoveSpeed = 0.2f;
                }
                if (_Transform.position.x <= FloorLeft + 5)
                {
                    Dir = 1;
                    MoveSpeed = 0.2f;
                }

                // A zero or negative Timer on entry, such as the -1 set when an action ends, draws
                // a fresh 1.2 to 5 second wait before the next action.
                if(Timer <= 0)
                {
                    Timer = Random.Range(1.2f, 5);
                }


                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    // Below 0.1 idles, below 0.55 attacks, otherwise spawns jumpers only while the
                    // level has at most 10 enemies; if that check fails, Timer stays at or below
                    // zero and a new wait is drawn next frame.
                    float RND = Random.value;
                    MoveSpeed = 0.2f;

                    if (RND < 0.1f) //Idle
                    {
                        State = 200;
                        Timer = 1.5f;
                    }
                    else if(RND < 0.55f) //Attack
                    {
                        State = 300;
                        Timer = 0.65f;
                        // Faces the focused player before the windup so the burst flies toward
                        // them.
                        if(_EnemyVars.FocusedPlayer.position.x > _Transform.position.x)
                        {
                            Dir = 1;
                        }
                        else
                        {
                            Dir = -1;
                        }
                    }
                    else if(_LevelSettings.EnemyCount <= 10) //Spawn Jumpy
                    {
                        State = 400;
                        Timer = 0.65f;
                    }
                }
            }


            if (State == 200) //Idle Stop
            {
                AnimState = 200;

                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    State = 100;
                    // -1 makes State 100 draw a new action wait on the next frame.
                    Timer = -1;
                }
            }


            if (State == 300)
            {
                AnimState = 300;

                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    State = 310;
                    Timer = 1f;

                    // The millisecond timestamp is the shared random seed, so every client builds
                    // the same burst from the same pivot position and direction.
                    _PhotonView.RPC("DoAttack1Projectiles", PhotonTargets.All, new object[] { AttackPivot.transform.position, Dir, Mathf.RoundToInt(Time.time * 1000) });
                }
            }
            if (State == 310)
            {
                AnimState = 310;

                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    State = 100;
                    Timer = -1;
                }
            }


            if (State == 400)
            {
                // Reuses the attack animation for the spawn windup.
                AnimState = 300;

                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    // Points the jumpers away from an edge closer than 10 units; if both edges are
                    // that close the left-edge check runs last and Dir ends as 1.
                    if(Mathf.Abs(_Transform.position.x - FloorRight) < 10)
                    {
                        Dir = -1;
                    }
                    if (Mathf.Abs(_Transform.position.x - FloorLeft) < 10)
                    {
                        Dir = 1;
                    }

                    _PhotonView.RPC("DoSound", PhotonTargets.All, new object[] { 0 });
                    // Integer Random.Range excludes the top value, so 1 to 3 jumpers spawn, each
                    // given Dir as instantiation data.
                    int SpawnAmount = Random.Range(1, 4);
                    for (int i=SpawnAmount; i>0; i--)
                    {
                        PhotonNetwork.InstantiateSceneObject("CubeBoss_Jumpy", AttackPivot.transform.position, Quaternion.identity, 0, new object[] { Dir });
                    }

                    State = 100;
                    Timer = -1;
                }
            }


            // Final clamp keeps the boss inside the measured floor span whatever the state did.
            if (_Transform.position.x >= FloorRight)
            {
                _Transform.position = new Vector3(FloorRight, _Transform.position.y, _Transform.position.z);
            }
            if (_Transform.position.x <= FloorLeft)
            {
                _Transform.position = new Vector3(FloorLeft, _Transform.position.y, _Transform.position.z);
            }
        }


        // In the cube phase the model grows from 1x to 3x the root scale as HP drops, e.g. 40 of
        // 80 HP gives 2x.
        if (AnimState < 100)
        {
            _Animation_Transform.localScale = Vector3.Lerp(_Transform.localScale, _Transform.localScale * 3, 1 - _EnemyVars.HP / _EnemyVars.HPMax);
        }
        else
        {
            _Animation_Transform.localScale = _Transform.localScale * 3;
            // Keeps the walking form from ever showing the cube blend shape.
            if(_SkinnedMeshRenderer.GetBlendShapeWeight(0) > 0)
            {
                _SkinnedMeshRenderer.SetBlendShapeWeight(0, 0);
            }
        }


        if (AnimState == 0)
        {
            _Animation.CrossFade("cubeLand", 0.3f);
        }
        if (AnimState == 1)
        {
            _Animation.CrossFade("cubeJumping", 0.3f);
        }
        if (AnimState == 50)
        {
            _Animation.CrossFade("cubeIdle", 0.3f);
            if(!Audio_Transfom.isPlaying)
            {
                Audio_Transfom.Play();
            }
        }
        if(AnimState == 51)
        {
            _Animation.CrossFade("appear", 0.5f);
            if (!Audio_Transfom.isPlaying)
            {
                Audio_Transfom.Play();
            }
        }
        // During the transformation the blend weight, camera shake and a white flash at 8 cycles
        // per second are applied every frame on every client.
        if (AnimState == 50 || AnimState == 51)
        {
            _SkinnedMeshRenderer.SetBlendShapeWeight(0, BlendShapeWeight);
            Cam.Shake_Timer = 0.3f;
            Cam.Shake_Intensity = 0.2f;
            _EnemyVars._Renderer_SharedMaterial.color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, Mathf.PingPong(Time.time * 8, 1));
        }


        if (AnimState >= 100)
        {
            // Mirrors the model by setting the x scale to the y scale times -Dir, so Dir 1 gives a
            // negative x scale; reading y keeps the magnitude right after earlier flips.
            _Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * Dir * -1, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);
            // Hitboxes follow the form and are reapplied every frame.
            SetColliders("Main");
            if(Audio_Transfom.isPlaying)
            {
                Audio_Transfom.Stop();
            }
        }
        else
        {
            SetColliders("Cube");
        }
        if (AnimState == 100)
        {
            _Animation.CrossFade("walk", 0.3f);
        }
        if (AnimState == 200)
        {
            _Animation.CrossFade("idle", 0.3f);
        }
        if (AnimState == 300)
        {
            _Animation.CrossFade("attack1", 0.3f);
        }
        if (AnimState == 310)
        {
            _Animation.CrossFade("attack1_Loop", 0.1f);
        }
    }


    /// <summary>
    /// Enables HitBox_Cube only for "Cube" and every other hitbox only for "Main"; any other type
    /// string disables them all. Nothing changes while the enemy is inactive.
    /// </summary>
    void SetColliders(string type)
    {
        if (_EnemyVars.IsActive)
        {
            foreach (Transform c in _EnemyVars.HitBox_List)
            {
                if (c.gameObject.name == "HitBox_Cube" && type == "Cube")
                {
                    c.gameObject.SetActive(true);
                }
                else if (c.gameObject.name != "HitBox_Cube" && type == "Main")
                {
                    c.gameObject.SetActive(true);
                }
                else
                {
                    c.gameObject.SetActive(false);
                }
            }
        }
    }



    /// <summary>
    /// Sound 0 is the jumper spawn and 1 the cube jump, whose pitch falls from 1.0 at full HP to
    /// 0.6 at zero, e.g. 0.8 at half.
    /// </summary>
    [PunRPC]
    void DoSound(int sound)
    {
        if (sound == 0)
        {
            Audio_SpawnJumpy.Play();
        }
        if (sound == 1)
        {
            Audio_CubeJump.pitch = 0.6f + _EnemyVars.HP / _EnemyVars.HPMax * 0.4f;
            Audio_CubeJump.Play();
        }
    }


    /// <summary>
    /// Spawns about 30 local projectiles 0.03 seconds apart around start, flying along dir; each
    /// client seeds Random with rnd plus the projectile index, so offsets, gravity, size, spin and
    /// lifetime match across clients.
    /// </summary>
    [PunRPC]
    IEnumerator DoAttack1Projectiles(Vector3 start, int dir, int rnd)
    {
        Audio_Attack.pitch = 0.9f;
        Audio_Attack.Play();

        float Speed = 0.03f;

        int numb = 0;
        float _Timer = 0.9f;
        while (_Timer > 0)
        {
            _Timer -= Speed;

            Random.InitState(rnd + numb);
            numb++;

            // insideUnitCircle gives an offset in the XY plane, scaled by up to 3 units.
            GameObject _NewProjectile = (GameObject)Instantiate(Resources.Load("NewProjectile"), start + ((Vector3)Random.insideUnitCircle * Random.Range(0f, 3f)), Quaternion.identity);
            NewProjectile _NewProjectileScript = _NewProjectile.GetComponent<NewProjectile>();
            _NewProjectileScript._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
            _NewProjectileScript.Dir = new Vector3(dir, 0, 0).normalized;
            _NewProjectileScript.Speed = 66.5f;
            _NewProjectileScript.Gravity = Random.Range(4f, 10f);
            _NewProjectileScript.GravitySpeed = -22;
            _NewProjectileScript.Size = Random.Range(1.4f, 2.5f);
            _NewProjectileScript.GrowSpeed = 30;
            _NewProjectileScript.RotateSpeed = Random.Range(20f, 220f);
            _NewProjectileScript.DestroyTime = Random.Range(2f, 3f);

            // Reseeds from the clock so other Random use is not left on the shared seed.
            Random.InitState(Mathf.RoundToInt(Time.time * 10000));


            yield return new WaitForSeconds(Speed);

            // Ends the burst early once the boss has no HP.
            if (_EnemyVars.HP <= 0)
            {
                _Timer = 0;
            }
        }
        yield return new WaitForEndOfFrame();
    }


    /// <summary>
    /// Setting HPMax along with HP restarts the HP ratio used for model scale, jump speed and jump
    /// pitch.
    /// </summary>
    [PunRPC]
    void SetHP(int _HP)
    {
        _EnemyVars.HP = _HP;
        _EnemyVars.HPMax = _EnemyVars.HP;
        _EnemyVars.DontDestroyOnDeath = false;
        _EnemyVars.LocalGuessedHP = 99999;
    }



    /// <summary>
    /// Write and read order must match exactly: position, AnimState, BlendShapeWeight, Dir, State,
    /// HP, with HP read back as a float.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);
                stream.SendNext(BlendShapeWeight);
                stream.SendNext(Dir);
                stream.SendNext(State);
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();
                AnimState = (int)stream.ReceiveNext();
                BlendShapeWeight = (float)stream.ReceiveNext();
                Dir = (int)stream.ReceiveNext();
                State = (int)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
