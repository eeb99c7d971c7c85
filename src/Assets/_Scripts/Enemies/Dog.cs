/*
 * Drives a ground enemy that patrols, spots the player and charges. The state machine in
 * FixedUpdate runs only on the owning client while the enemy is active. States 0 (idle) and 1
 * (walk) alternate on random timers until the focused player is within 15 units with a clear line
 * of sight. State 10 then pauses 0.6 s and state 11 runs until RunSpeed decays. AnimState picks
 * the animation on every client, and OnPhotonSerializeView carries position, AnimState, facing and
 * HP from the owner to the other clients.
 */
using UnityEngine;

public class Dog : MonoBehaviour
{
    private PhotonView _PhotonView;
    private EnemyVars _EnemyVars;

    private Transform _Transform;
    private Rigidbody _Rigidbody;
    private Vector3 moveDirection = Vector3.zero;
    public Renderer _Renderer;

    public Animation _Animation;
    private Transform _Animation_Transform;

    public Renderer GroundColl;
    public Renderer FrontColl;

    private RaycastHit hit;

    public AudioSource Audio_Run;

    // Start is called before the first frame update
    private void Start()
    {
        _EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
        _EnemyVars.HP = 6;
        _EnemyVars._Renderer = new Renderer[] { _Renderer };
        _EnemyVars.DeathSoundPitch = 0.8f;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        // The body is locked to the XY plane with no rotation and no gravity, so falling is
        // handled by FixedUpdate setting a downward velocity.
        _Rigidbody = gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
        _Rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        _Rigidbody.useGravity = false;
        _Rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        _Animation_Transform = _Animation.transform;

        // Both probes are hidden, but their bounds are still used as overlap boxes for the ground
        // and front checks.
        GroundColl.enabled = false;
        FrontColl.enabled = false;

        // Speeds apply only to clips with exactly these names.
        foreach (AnimationState AnimState in _Animation)
        {
            if (AnimState.name == "idle")
            {
                AnimState.speed = 3;
            }
            if (AnimState.name == "walk")
            {
                AnimState.speed = 3 * 2;
            }
            if (AnimState.name == "run")
            {
                AnimState.speed = 16;
            }
            if (AnimState.name == "pull")
            {
                AnimState.speed = 2;
            }
        }

        // Only the owner snaps to the ground: a ray reaching 1 unit down places the dog 0.1 above
        // the hit point.
        if (_PhotonView.isMine)
        {
            RaycastHit GroundRay;

            if (Physics.Raycast(_Transform.position, Vector3.down, out GroundRay, 1, LayerMask.GetMask("Default")))
            {
                _Transform.position = new Vector3(_Transform.position.x, GroundRay.point.y + 0.1f, _Transform.position.z);
            }
        }
    }

    private void FixedUpdate()
    {
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            // Z is pinned to EnemyVars.Zpos and rotation is reset every physics step, in addition
            // to the Rigidbody constraints.
            _Rigidbody.position = new Vector3(_Rigidbody.position.x, _Rigidbody.position.y, _EnemyVars.Zpos);
            _Rigidbody.rotation = Quaternion.identity;

            // Velocity is rebuilt from zero each step, so a state that sets no x leaves the dog
            // standing.
            moveDirection = Vector3.zero;

            if (!HasSeenYou)
            {
                if (state == 1)
                {
                    AnimState = 1;

                    Timer -= Time.deltaTime;
                    if (Timer <= 0)
                    {
                        Timer = 1 + Random.value * 3;
                        state = 0;
                    }

                    // Walking ends early if the front box touches world geometry or no ground lies
                    // within 1 unit below the front probe.
                    if (Physics.CheckBox(FrontColl.bounds.center, FrontColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask)
                        || !Physics.Raycast(new Vector3(FrontColl.bounds.center.x, _Transform.position.y + 0.5f, _Transform.position.z), Vector3.down, out hit, 1f, _EnemyVars.WorldLayerMask))
                    {
                        Timer = 1 + Random.value * 3;
                        state = 0;
                    }

                    // 140 * deltaTime becomes a velocity, e.g. a 0.02 s step gives 2.8 units per
                    // second.
                    moveDirection.x = idleWalk * Time.deltaTime * 140;
                }
                // This runs after the walk block in the same step, so a walk that just ended also
                // ticks the idle timer once.
                if (state == 0)
                {
                    AnimState = 0;

                    Timer -= Time.deltaTime;
                    if (Timer <= 0)
                    {
                        Timer = 1 + Random.value * 3;
                        // Each idle-to-walk switch flips direction and moves the front probe 3.7
                        // units out on the new leading side.
                        idleWalk *= -1;

                        FrontColl.transform.localPosition = new Vector3(3.7f * idleWalk, 2.17f, 0f);

                        state = 1;
                    }
                }
            }

            if (!HasSeenYou && Vector3.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) < 15f)
            {
                // Spotting needs the dog to be grounded and an unobstructed ray from 1 unit above
                // its position to the player.
                if (Physics.CheckBox(GroundColl.bounds.center, GroundColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask) &&
                    !Physics.Raycast(_Transform.position + Vector3.up, (_EnemyVars.FocusedPlayer.position - (_Transform.position + Vector3.up)), out hit, Vector3.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position + Vector3.up), _EnemyVars.WorldLayerMask))
                {
                    HasSeenYou = true;
                    state = 10;

                    Timer = 0.6f;

                    // Facing is set toward the player before the charge starts.
                    if (_EnemyVars.FocusedPlayer.position.x > _Transform.position.x)
                    {
                        idleWalk = 1;
                    }
                    else
                    {
                        idleWalk = -1;
                    }
                    FrontColl.transform.localPosition = new Vector3(3.7f * idleWalk, 2.17f, 0f);

                }
            }

            if (HasSeenYou)
            {
                if (state == 10)
                {
                    AnimState = 10;

                    Timer -= Time.deltaTime;
                    if (Timer <= 0)
                    {
                        state = 11;

                        Timer = 5 + Random.value * 3;

                        // RunSpeed starts at 700 and falls by 100 per second, but the velocity
                        // uses at least 300, so the charge stays fast until about 7 s and then
                        // stops at once.
                        RunSpeed = 700;
                    }
                }
                if (state == 11)
                {
                    AnimState = 11;

                    // While running, the dog turns at a wall, or at a ledge only when neither the
                    // front probe nor a point 1 unit lower on x finds ground.
                    if (Physics.CheckBox(FrontColl.bounds.center, FrontColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask)
                        || (!Physics.Raycast(new Vector3(FrontColl.bounds.center.x, _Transform.position.y + 0.5f, _Transform.position.z), Vector3.down, out hit, 1f, _EnemyVars.WorldLayerMask)
                        && !Physics.Raycast(new Vector3(FrontColl.bounds.center.x - 1f, _Transform.position.y + 0.5f, _Transform.position.z), Vector3.down, out hit, 1f, _EnemyVars.WorldLayerMask)))
                    {
                        idleWalk *= -1;

                        FrontColl.transform.localPosition = new Vector3(3.7f * idleWalk, 2.17f, 0f);
                    }

                    RunSpeed -= Time.deltaTime * 100;
                    if (RunSpeed <= 0)
                    {
                        state = 0;

                        Timer = 1;

                        HasSeenYou = false;
                    }

                    // At a 0.02 s step, a clamped speed of 300 gives 6 units per second and 700
                    // gives 14.
                    moveDirection.x = idleWalk * Mathf.Clamp(RunSpeed, 300, 9900) * Time.deltaTime;
                }
            }

            // With gravity off, falling happens here at 300 * deltaTime downward whenever the
            // ground box touches nothing.
            if (!Physics.CheckBox(GroundColl.bounds.center, GroundColl.bounds.extents, Quaternion.identity, _EnemyVars.WorldLayerMask))
            {
                moveDirection.y = -1 * 300 * Time.deltaTime;
            }

            _Rigidbody.velocity = moveDirection;
        }
        else
        {
            // Remote copies and inactive dogs get zero velocity; remote copies are positioned by
            // OnPhotonSerializeView instead.
            _Rigidbody.velocity = Vector3.zero;
        }

        // This block runs on every client, using the AnimState the owner computed or the one
        // received from the stream.
        if (AnimState == 0)
        {
            _Animation.CrossFade("idle", 0.3f);
        }
        if (AnimState == 1)
        {
            _Animation.CrossFade("walk", 0.3f);

            // The X scale is rebuilt from the Y scale with the sign of -idleWalk, which mirrors
            // the model toward its direction; idle keeps the last facing.
            _Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * idleWalk * -1, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);
        }

        if (AnimState == 10)
        {
            _Animation.CrossFade("pull", 0.3f);

            _Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * idleWalk * -1, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);


            if (!Audio_Run.isPlaying)
            {
                Audio_Run.Play();
            }
        }
        if (AnimState == 11)
        {
            _Animation.CrossFade("run", 0.2f);

            _Animation_Transform.localScale = new Vector3(_Animation_Transform.localScale.y * idleWalk * -1, _Animation_Transform.localScale.y, _Animation_Transform.localScale.z);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Touching spikes removes the dog, and only the owner issues the networked destroy.
        if (collision.gameObject.layer == (int)MyFunctions.LayerMaskIndex.SPIKES)
        {
            if (_PhotonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
    }

    #region VARIABLES

    /// <summary>
    /// The owner alone advances HasSeenYou, state, Timer and RunSpeed; AnimState and idleWalk are
    /// also overwritten by the stream on other clients.
    /// </summary>
    private bool HasSeenYou = false;

    private int state = 0;
    private float Timer = 0;

    private int idleWalk = -1;

    private int AnimState;
    private float RunSpeed = 0;
    #endregion VARIABLES

    #region NETWORK

    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Serialization is skipped until Start has cached _Transform.
        if (_Transform != null)
        {
            if (stream.isWriting)
            {
                // The read order must match this write order: position, AnimState, idleWalk, then
                // HP, which is read back as a float.
                stream.SendNext(_Transform.position);
                stream.SendNext(AnimState);
                stream.SendNext(idleWalk);
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                _Transform.position = (Vector3)stream.ReceiveNext();

                AnimState = (int)stream.ReceiveNext();
                idleWalk = (int)stream.ReceiveNext();

                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }

    #endregion NETWORK
}
