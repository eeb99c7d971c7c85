/*
 * An enemy that, once a player comes near, dashes between random clear points around the focused
 * player and after three dashes fires a four-way projectile cross, while backing away from any
 * focused player who gets too close. The owner runs the logic in Update, and a seen flag tracks
 * whether it is waiting, engaged or returning to its spawn after straying more than 60 units.
 * Remote clients get position, animation state and HP through OnPhotonSerializeView, and the
 * attack reaches all clients through an RPC with a shared seed. Every client tilts the model from
 * its observed horizontal movement.
 */
using UnityEngine;

public class DashGhost : MonoBehaviour
{
    /// <summary>
    /// 0 is the standard ghost; 1 has less HP, a shorter flee range, slower dashes and projectiles,
    /// and longer gaps between dashes.
    /// </summary>
    public int _Type = 0;

    PhotonView _PhotonView;
    EnemyVars _EnemyVars;

    Transform _Transform;
    public Renderer _Renderer;

    public Animation _Animation;
    Transform _Animation_Transform;

    public AudioSource Audio_Attack;

    int AnimState = 0;
    int State = 0;
    float DashTimer = 0;
    Vector3 DashPos = Vector3.zero;

    int DashAmount = 0;
    float AttackTimer = 0;

    RaycastHit hit;

    bool DoAttack = false;

    /// <summary>
    /// 0 waiting for a player within 20 units, 1 engaged, -1 returning to StartPos.
    /// </summary>
    int HasSeenAnyPlayer = 0;
    Vector3 StartPos = Vector3.zero;

    /// <summary>
    /// Every 0.1 seconds the horizontal movement since the last sample sets LocalMoveDir, which
    /// tilts the model.
    /// </summary>
    float LocalMoveDirTimer = 0;
    float LocalMoveDir = 0;
    Vector3 LocalMoveDirLastPos = Vector3.zero;


    void Start()
    {
        _EnemyVars = (EnemyVars)gameObject.AddComponent(typeof(EnemyVars));
        _EnemyVars.HP = 30;
        if(_Type == 1)
        {
            _EnemyVars.HP = 18;
        }
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 1.2f;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        _Animation_Transform = _Animation.transform;
        _Animation_Transform.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 5;

        _Animation["idle"].speed = 3;
        _Animation["attack"].speed = 3;

        // Spawn point used to leash and return the ghost.
        StartPos = _Transform.position;
    }


    void Update()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            // Flees straight away from the focused player when close: within 11 units at 40 per
            // second, or within 7 at 35 for type 1; this stacks with any dash movement below.
            if(_Type == 0)
            {
                if (Vector2.Distance(_Transform.position, _EnemyVars.FocusedPlayer.position) < 11)
                {
                    _Transform.position = _Transform.position - (_EnemyVars.FocusedPlayer.position - _Transform.position).normalized * (40 * Time.deltaTime);
                }
            }
            if(_Type == 1)
            {
                if (Vector2.Distance(_Transform.position, _EnemyVars.FocusedPlayer.position) < 7)
                {
                    _Transform.position = _Transform.position - (_EnemyVars.FocusedPlayer.position - _Transform.position).normalized * (35 * Time.deltaTime);
                }
            }


            // While not engaged the dash cycle is reset, so engaging always starts from a fresh
            // first dash.
            if (HasSeenAnyPlayer <= 0)
            {
                AnimState = 0;
                State = 0;
                DashTimer = 0;
                DashAmount = 0;
                // Returns at 20 units per second until within 2 units of the spawn, then falls
                // back to waiting.
                if (HasSeenAnyPlayer == -1 && Vector2.Distance(StartPos, _Transform.position) > 2)
                {
                    _Transform.position = _Transform.position + (StartPos - _Transform.position).normalized * (20 * Time.deltaTime);
                }
                else
                {
                    HasSeenAnyPlayer = 0;
                }

                if (HasSeenAnyPlayer == 0 && Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 20)
                {
                    HasSeenAnyPlayer = 1;
                }
            }

            if (HasSeenAnyPlayer == 1)
            {
                // Straying more than 60 units from the spawn breaks off the chase and sends the
                // ghost home.
                if (Vector2.Distance(StartPos, _Transform.position) > 60)
                {
                    HasSeenAnyPlayer = -1;
                }
                else
                {
                    if (State == 0) //Dash
                    {
                        AnimState = 1;
                        DashTimer -= Time.deltaTime;
                        // Each expiry counts one dash; DashTimer starts at 0, so the first target
                        // is picked at once. Counts 1 to 3 pick targets and count 4 tries to
                        // attack, so three dashes precede each attack.
                        if (DashTimer <= 0)
                        {
                            DashTimer = 0.6f; if(_Type == 1) { DashTimer = 0.8f; }
                            DashAmount++;
                            if (DashAmount >= 4)
                            {
                                // Attacks only if a 4-unit box around the ghost is free of world
                                // geometry; otherwise the dash count restarts.
                                if (!Physics.CheckBox(_Transform.position, Vector3.one * 2, Quaternion.identity, _EnemyVars.WorldLayerMask))
                                {
                                    State = 1;
                                    AttackTimer = 0.5f;
                                    DoAttack = true;
                                }
                                else
                                {
                                    DashAmount = 0;
                                    DashTimer = 0;
                                }
                            }
                            else
                            {
                                Vector3 _PastDashPos = _Transform.position;
                                // Up to 30 tries to find a target; a y of -9999 marks a point
                                // rejected or not yet found.
                                int _Timer = 30;
                                DashPos.y = -9999;

                                while (DashPos.y < -9000 && _Timer > 0)
                                {
                                    // Picks a random direction around the player at 8 to 15 units,
                                    // or 16 to 30 on a 30 percent chance.
                                    DashPos = _EnemyVars.FocusedPlayer.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0).normalized * Random.Range(8f, 15f);
                                    if (Random.value <= 0.3f)
                                    {
                                        DashPos = _EnemyVars.FocusedPlayer.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0).normalized * Random.Range(8f, 15f) * 2;
                                    }
                                    
                                    // Rejects points inside Default or Lava geometry, and points
                                    // hidden from the player because a Default ray from the player
                                    // toward them hits something.
                                    if (Physics.CheckBox(DashPos, Vector3.one, Quaternion.identity, LayerMask.GetMask("Default", "Lava")))
                                    {
                                        DashPos.y = -9999; //Within Something
                                    }
                                    else if (Physics.Raycast(_EnemyVars.FocusedPlayer.position, DashPos - _EnemyVars.FocusedPlayer.position, out hit, Vector3.Distance(DashPos, _EnemyVars.FocusedPlayer.position), LayerMask.GetMask("Default")))      //Behind Wall
                                    {
                                        DashPos.y = -9999;  //Behind Something
                                    }

                                    _Timer--;
                                }

                                // When the tries run out, the ghost keeps its current position as
                                // the target.
                                if (_Timer <= 0)
                                {
                                    DashPos = _PastDashPos;
                                }
                            }
                        }
                        else if (Vector2.Distance(_Transform.position, DashPos) > 1)
                        {
                            // Moves toward the target at 23 units per second, or 18 for type 1,
                            // stopping within 1 unit.
                            if (_Type == 0)
                            {
                                _Transform.position = _Transform.position + (DashPos - _Transform.position).normalized * (23 * Time.deltaTime);
                            }
                            else
                            {
                                _Transform.position = _Transform.position + (DashPos - _Transform.position).normalized * (18 * Time.deltaTime);
                            }
                        }
                    }


                    if (State == 1) //Focus Player (Attack!!!)
                    {
                        AnimState = 2;

                        AttackTimer -= Time.deltaTime;
                        // The projectile fires once, 0.1 seconds into the 0.5 second attack;
                        // DoAttack keeps it from repeating.
                        if (DoAttack && AttackTimer <= 0.4f)
                        {
                            DoAttack = false;
                            _PhotonView.RPC("DoAttackProjectile", PhotonTargets.All, new object[] { _Animation_Transform.position, Mathf.RoundToInt(Time.time * 1000) });
                        }
                        if (AttackTimer <= 0)
                        {
                            State = 0;
                            // After an attack the next dash target is picked 0.2 seconds later.
                            DashTimer = 0.2f;
                            DashAmount = 0;
                            DashPos = _Transform.position;
                        }
                    }
                }
            }
        }

        // Remote clients get AnimState from the stream, so these branches run everywhere; dashing
        // plays idle faster.
        if(AnimState == 0)
        {
            _Animation.CrossFade("idle", 0.3f);
            _Animation["idle"].speed = 3;
        }
        if(AnimState == 1)
        {
            _Animation.CrossFade("idle", 0.3f);
            _Animation["idle"].speed = 4;
        }
        if(AnimState == 2)
        {
            _Animation.CrossFade("attack", 0.2f);
        }



        LocalMoveDirTimer -= Time.deltaTime;
        if(LocalMoveDirTimer <= 0)
        {
            LocalMoveDirTimer = 0.1f;
            // 0.5 units of leftward movement since the last sample gives 0.5 and a lean toward 10
            // degrees; rightward movement leans negative, and at rest the model eases back to 0.
            LocalMoveDir = Mathf.Clamp(LocalMoveDirLastPos.x - _Transform.position.x, -1, 1);
            LocalMoveDirLastPos = _Transform.position;
        }
        _Animation_Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_Animation_Transform.localEulerAngles.z, LocalMoveDir * 20, 4 * Time.deltaTime));

    }



    /// <summary>
    /// Seeding with rnd gives every client the same start angle, so the four projectiles leave 90
    /// degrees apart on matching bearings; the pitch is rolled before seeding and differs per
    /// client.
    /// </summary>
    [PunRPC]
    void DoAttackProjectile(Vector3 start, int rnd)
    {
        Audio_Attack.pitch = Random.Range(0.9f, 1.1f);
        Audio_Attack.Play();

        Random.InitState(rnd);
        float _StartAngle = 360 * Random.value;
        for (int i = 0; i < 4; i++)
        {
            GameObject _NewProjectile = (GameObject)Instantiate(Resources.Load("NewProjectile"), start - Vector3.up * 0.6f, Quaternion.identity);
            NewProjectile _NewProjectileScript = _NewProjectile.GetComponent<NewProjectile>();
            _NewProjectileScript._Color = Color.Lerp(Color.black, Color.white, 0.5f);
            // The (1,1) base is diagonal, so a start angle of 0 sends projectiles at 45, 135, 225
            // and 315 degrees.
            _NewProjectileScript.Dir = Quaternion.Euler(0, 0, _StartAngle + 90f * i) * new Vector3(1, 1, 0).normalized;
            _NewProjectileScript.Speed = 18f;
            _NewProjectileScript.Size = 2.5f;
            _NewProjectileScript.GrowSpeed = 16f;
            _NewProjectileScript.DestroyTime = 1.5f;

            if(_Type == 1)
            {
                _NewProjectileScript.Speed = 12f;
                _NewProjectileScript.Size = 1.8f;
            }
        }

        // Reseeds from the clock so the shared seed does not carry over into other Random use.
        Random.InitState(Mathf.RoundToInt(Time.time * 1000));
    }



    /// <summary>
    /// Write and read order must match: position, AnimState, then HP read back as a float.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_Transform != null)
        {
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
