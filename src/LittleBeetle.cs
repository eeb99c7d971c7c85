/*
 * A flying enemy that drifts between random points above its room's standable spots, then pauses
 * to throw projectiles at its focused player. The owner runs a countdown in LateUpdate: while
 * positive it flies, and below zero it attacks once. It sends an RPC with a time-based seed, so
 * every client spawns matching projectiles locally. Position, animation state and HP are
 * serialized from the owner. A "BugSpawner:angle" instantiation string makes it start invisible
 * and get launched in that direction.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class LittleBeetle : MonoBehaviour
{
    /// <summary>
    /// 0 throws one projectile and 1 throws a burst of 14; any other value never attacks.
    /// </summary>
    public int type;
    private PhotonView _PhotonView;
    private EnemyVars _EnemyVars;
    private Transform _Transform;
    public Renderer _Renderer;
    public Animation _Animation;
    private Transform _Animation_Transform;
    public AudioSource Audio_Attack;
    public Transform RootKA;
    private LevelSettings _LevelSettings;
    private MyCharController _MyCharController;

    private int AnimState;
    // 0 idle
    // 1 attack


    private float Timer;
    private Vector3 NextPoint = Vector3.zero;
    private Vector3 Dir_Lerped = Vector3.zero;
    bool DoAttack;
    float RndDirTimer;
    Vector3 RndDir = Vector3.zero;
    float rnd;
    float BugSpawnerAnimRot, BugSpawnerAnim;
    /// <summary>
    /// This multiplies the base HP of 7; for example, 1.5 gives 10.5.
    /// </summary>
    public float hp = 1;

    private void Start()
    {
        _EnemyVars = (EnemyVars)gameObject.AddComponent(typeof(EnemyVars));
        _EnemyVars.HP = 7 * hp;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 1.6f;

        _PhotonView = GetComponent<PhotonView>();
        if (_PhotonView.instantiationData != null)
        {
            if (_PhotonView.instantiationData.Length > 0)
            {
                foreach (object _IDD in _PhotonView.instantiationData)
                {
                    if (_IDD.GetType().ToString() == "System.String")
                    {
                        if (((string)_IDD).Contains("BugSpawner"))
                        {
                            if (_PhotonView.isMine)
                            {
                                // The text after the colon is an angle in degrees. It is used as
                                // Euler z = -angle on Vector3.up, so 90 pushes toward +x. Only the
                                // owner applies the push.
                                BugSpawnerAnimRot = float.Parse(((string)_IDD).Split(":"[0])[1]);
                                BugSpawnerAnim = 1;
                            }
                            // Every client shrinks the visual root to zero; LateUpdate grows it
                            // back toward the transform's scale.
                            RootKA.localScale = Vector3.zero;
                        }
                    }
                }
            }
        }
        _Transform = transform;
        _Animation_Transform = _Animation.transform;
        // The room is found by rounding z to the nearest 100. For example, z 312 becomes 3.12,
        // then 3, then 300, which is the key of room index 2.
        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100) * 100];
        _MyCharController = GetComponent<MyCharController>();

        _Animation["idle2"].speed = 14;
        // A random start time keeps beetles from flapping in step.
        _Animation["idle2"].normalizedTime = Random.value;
        _Animation["attack"].speed = 5;

        NextPoint = _Transform.position;
        rnd = Random.value * 2;
        // With int arguments this gives 3 to 7 whole seconds of flying before the first attack.
        Timer = Random.Range(3, 8);
    }

    void LateUpdate()
    {
        if (_PhotonView.isMine)
        {
            if (_EnemyVars.IsActive)
            {
                Timer -= Time.deltaTime;
                if (Timer > 0)
                {
                    AnimState = 0;
                    // Re-arming here allows exactly one shot per attack phase.
                    DoAttack = true;

                    if (Vector2.Distance(_Transform.position, NextPoint) < 7)
                    {
                        // A new target is picked within 7 units of the old one: a random standable
                        // point, shifted up to ±10 in x and 6 to 20 upward.
                        NextPoint = _LevelSettings.EnemySpawnPoints[Random.Range(0, _LevelSettings.EnemySpawnPoints.Count)];
                        NextPoint.z = _Transform.position.z;
                        NextPoint += new Vector3(Random.Range(-10f, 10f), Random.Range(3f, 10f) * 2, 0);
                    }

                    Vector3 _Vector3direction = (NextPoint - _Transform.position).normalized * 9;

                    RndDirTimer -= Time.deltaTime;
                    if (RndDirTimer <= 0)
                    {
                        RndDirTimer = Random.Range(0.5f, 2);
                        // Every 0.5 to 2 seconds a wobble of length 6 is added to the 9-unit pull
                        // toward the target. Dir_Lerped turns toward the sum at 4 units per
                        // second, so the path curves.
                        RndDir = Random.insideUnitCircle.normalized * 6;
                    }
                    Dir_Lerped = Vector3.MoveTowards(Dir_Lerped, _Vector3direction + RndDir, 4 * Time.deltaTime);
                    // The launch push starts at 20 units per second along the spawner angle and
                    // fades to nothing over about 1.1 seconds.
                    BugSpawnerAnim = Mathf.Clamp01(BugSpawnerAnim - 0.9f * Time.deltaTime);
                    _MyCharController.Move(Dir_Lerped * Time.deltaTime + Quaternion.Euler(0, 0, -BugSpawnerAnimRot) * Vector3.up * 20 * BugSpawnerAnim * Time.deltaTime);
                }
                else
                {
                    AnimState = 1;

                    // The pause ends, and a new flight of 1.5 to 6 seconds begins, after 0.75
                    // seconds, or when the focused player is over 25 away, or when a 4-unit box
                    // around the beetle touches the world layer.
                    if (Timer <= -0.75f || Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) > 25 || Physics.CheckBox(_Transform.position, Vector3.one * 2, Quaternion.identity, _EnemyVars.WorldLayerMask))
                    {
                        Timer = Random.Range(1.5f, 6);
                    }

                    // The shot fires 0.2 seconds into the pause if the pause lasts that long.
                    if (DoAttack && Timer <= -0.2f)
                    {
                        DoAttack = false;

                        if (type == 0)
                        {
                            // Owner time in milliseconds is the seed, so all clients draw the same
                            // projectile values.
                            _PhotonView.RPC("DoAttackProj", PhotonTargets.All, _Transform.position, _EnemyVars.FocusedPlayer.position, Mathf.RoundToInt(Time.time * 1000));
                        }
                        if (type == 1)
                        {
                            _PhotonView.RPC("DoAttackProj2", PhotonTargets.All, _Transform.position, _EnemyVars.FocusedPlayer.position, Mathf.RoundToInt(Time.time * 1000));
                        }
                    }
                }
            }
        }

        if (AnimState == 0)
        {
            _Animation.CrossFade("idle2", 0.3f);
        }
        if (AnimState == 1)
        {
            _Animation.CrossFade("attack", 0.3f);
        }

        _Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.x * _Animation_Transform.localScale.x, _Animation_Transform.localScale.y * _Animation_Transform.localScale.y, 1);
        // This sways between -7 and 7 degrees over a 4-second cycle, offset per beetle by rnd.
        _Animation_Transform.localEulerAngles = new Vector3(0, 0, 7 * ((-1) + Mathf.PingPong(Time.time + rnd, 2)));

        RootKA.localScale = Vector3.Lerp(RootKA.localScale, _Transform.localScale, 2 * Time.deltaTime);
    }

    [PunRPC]
    void DoAttackProj(Vector3 start, Vector3 EnemyPos, int rnd)
    {
        // The pitch is drawn before the reseed, so it differs from client to client.
        Audio_Attack.pitch = Random.Range(0.9f, 1.6f);
        Audio_Attack.Play();
        Random.InitState(rnd);
        GameObject New_Proj_GO = (GameObject)Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
        NewProjectile _NewProj = New_Proj_GO.GetComponent<NewProjectile>();
        _NewProj._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
        // The throw goes up and toward the player's side; only the sign of x is used, not the
        // target's height.
        _NewProj.Dir = new Vector3(1, 1.5f, 0);
        if (EnemyPos.x < start.x)
        {
            _NewProj.Dir = new Vector3(-1, 1.5f, 0);
        }
        _NewProj.Speed = 15;
        // Gravity comes from the seeded draw, between -10 and -26.
        _NewProj.GravitySpeed = Random.Range(-5f, -13f) * 2;
        _NewProj.Size = 1;
        _NewProj.GrowSpeed = 5;
        _NewProj.RotateSpeed = -120;
        if (EnemyPos.x < start.x)
        {
            _NewProj.RotateSpeed = 120;
        }
        _NewProj.DestroyTime = 3f;
        Random.InitState(Mathf.RoundToInt(Time.time * 10000));
    }
    [PunRPC]
    void DoAttackProj2(Vector3 start, Vector3 EnemyPos, int rnd)
    {
        Audio_Attack.pitch = Random.Range(0.9f, 1.6f);
        Audio_Attack.Play();
        Random.InitState(rnd);
        // The first projectile created gets the longest delay, 0.28 to 0.33 seconds, and the last
        // gets 0.02 to 0.07, so they leave one after another.
        for (int i = 14; i > 0; i--)
        {
            GameObject New_Proj_GO = (GameObject)Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
            NewProjectile _NewProj = New_Proj_GO.GetComponent<NewProjectile>();
            _NewProj._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
            _NewProj.Dir = new Vector3(1, 1.5f, 0);
            if (EnemyPos.x < start.x)
            {
                _NewProj.Dir = new Vector3(-1, 1.5f, 0);
            }
            _NewProj.Speed = Random.Range(14f, 20f);
            _NewProj.GravitySpeed = Random.Range(-5f, -13f) * 2;
            _NewProj.Size = Random.Range(1f, 2);
            _NewProj.GrowSpeed = 5;
            _NewProj.RotateSpeed = -120 * Random.Range(0.5f, 1.5f);
            if (EnemyPos.x < start.x)
            {
                _NewProj.RotateSpeed = 120 * Random.Range(0.5f, 1.5f);
            }
            _NewProj.DestroyTime = 2.5f;
            _NewProj.Delay = i * 0.02f + Random.value * 0.05f;
        }
        Random.InitState(Mathf.RoundToInt(Time.time * 10000));
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                // The write order here must match the read order below: position, then AnimState,
                // then HP.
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
