/*
 * Runs a networked boss made of a floating face and two hands. The Photon owner runs an attack
 * state machine in LateUpdate, moves the face and hand pivots, and sends projectile and audio RPCs
 * to all clients. Every client then draws the boss from AnimState and the pivot rotations. Start
 * raycasts the floor once and stores centre, left and right anchor points that every attack
 * positions against. Attack states are grouped by hundreds and return to 0 (idle) when done.
 * OnPhotonSerializeView streams the pivots, AnimState, aim angles, laser timers, DeathTimer and HP
 * from the owner so other clients reproduce the same look.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits next to a PhotonView. Start adds its own EnemyVars component at runtime and points its
/// IsVillainBoss back at this instance.
/// </summary>
public class VillainBoss : MonoBehaviour
{
    public float bla = 1f;
    public float bla2 = 1f;
    public float bla3 = 1f;

    PhotonView _PhotonView;
    EnemyVars _EnemyVars;
    Transform _Transform;
    /// <summary>
    /// Anchor points computed once in Start. Their z comes from the level's Zpos rather than from
    /// the boss transform, so every pivot placed from them lies on the level's plane.
    /// </summary>
    Vector3 FloorCenterPos = Vector3.zero;
    Vector3 FloorLeftPos = Vector3.zero;
    Vector3 FloorRightPos = Vector3.zero;

    /// <summary>
    /// Seconds left in idle before an attack is picked. It starts at 4 for the first attack and is
    /// later reset to a value between 2.5 and 4.
    /// </summary>
    float IdleTimer = 4f;

    public Color StartColor;

    /// <summary>
    /// The AI moves the Pivot transforms in world space. The LocalPivot transforms are the ones
    /// rotated for finger-laser aiming, and their children named HitColl are the hand colliders
    /// switched off on death.
    /// </summary>
    public Animation Faces_Animation;
    public Animation LeftHand_Animation;
    public Animation RightHand_Animation;
    MoveInterpolate Faces_MoveInterpolate;
    public Transform Faces_Pivot;
    public Transform LeftHand_Pivot;
    public Transform RightHand_Pivot;
    public Transform LeftHand_LocalPivot;
    public Transform RightHand_LocalPivot;

    /// <summary>
    /// Both arrays are cloned per boss in Start. Index 0 receives the tint and glitch colour; index
    /// 1 of the face array only receives the glitch strength.
    /// </summary>
    public Material[] FaceMaterials;
    public Material[] HandsMaterials;
    public Renderer _LeftHandRenderer;
    public Renderer _RightHandRenderer;

    /// <summary>
    /// Either +1 or -1. With -1 the left hand sweeps rightwards in state 102; with +1 the right
    /// hand sweeps leftwards. The value also picks which swipe sound is played.
    /// </summary>
    int HandSwipeSide = 1;
    /// <summary>
    /// Rot is the networked target angle that the smooth-rotation block eases each hand toward.
    /// RotLerp is the raw aim angle, recomputed every frame of state 301.
    /// </summary>
    float LeftHand_Rot = 0f;
    float RightHand_Rot = 0f;
    float LeftHand_RotLerp = 0f;
    float RightHand_RotLerp = 0f;

    public Renderer TempRenderer;
    /// <summary>
    /// Visual mode read by the animation section. The owner sets it from State and other clients
    /// receive it from the stream. The value -100 means dying; any value of 0 or more keeps the
    /// glitch tinting running.
    /// </summary>
    int AnimState = 0;

    /// <summary>
    /// Public, but Start overwrites FloorLeft and FloorRight from raycasts. FloorY is overwritten
    /// only when the first downward cast hits.
    /// </summary>
    public float FloorY = 0f;
    public float FloorLeft = 0f;
    public float FloorRight = 0f;
    RaycastHit hit;
    LevelSettings _LevelSettings;

    Vector3 BigMouthLaserPos = Vector3.zero;
    /// <summary>
    /// Attack state machine. The hundreds digit selects the attack and the lower digits the phase.
    /// Only the owner advances it, and it is not serialized.
    /// </summary>
    int State = 0;
    /// <summary>
    /// DoHitEffect sets this to 1 and the animation section drains it at 2.5 per second. While it
    /// is above 0 the face material is darkened toward black.
    /// </summary>
    float FlashTime = 0f;

    /// <summary>
    /// Number of sweeps still to come in the current swipe attack, drawn as 2, 3 or 4.
    /// </summary>
    int HandSwipeState;
    float HandSwipeY;
    float HandSwipeAttackTimer;
    Transform HandSwipeAttackPlayer;
    /// <summary>
    /// One phase timer reused by every attack. It counts down everywhere except state 402, where it
    /// counts up.
    /// </summary>
    float AttackTimer = 0f;
    float MassProjectilesRot = 0f;
    float MassProjectilesTimer = 0f;

    /// <summary>
    /// Index of the previous attack. The picker rerolls until it gets a different index, so the
    /// same attack never runs twice in a row.
    /// </summary>
    int LastAttackRnd = -1;
    Transform LaserTarget;
    float LaserTargetTimer = 0f;
    float LaserLeftTimer = 0f;
    float LaserRightTimer = 0f;
    public Renderer LaserPointerLeft;
    public Renderer LaserPointerRight;
    Color LaserPointerColor;
    public Transform LaserStartLeft;
    public Transform LaserStartRight;
    /// <summary>
    /// Per-hand time that drives each hand's vertical ping-pong during the finger lasers. It only
    /// advances while that hand's shot timer is at 0.4 or more, so the hand holds its height for
    /// the last 0.4 s before a shot.
    /// </summary>
    float LaserLeftHandY = 0f;
    float LaserRightHandY = 0f;
    /// <summary>
    /// Shots remaining in the finger-laser attack. Both hands draw from this one shared count.
    /// </summary>
    int LaserAmount = 0;

    /// <summary>
    /// While the mouth laser is not firing, this transform is parked 99999 units above the boss.
    /// </summary>
    public Transform BigMouthLaser_Transform;
    Renderer BigMouthLaser_Renderer;
    public Transform BigMouthLaserStart;
    public ParticleSystem BigMouthLaser_ParticlesFloor;
    float BigMouthLaserFollowTimer = 0f;
    Transform BigMouthLaserFollowTransform;
    /// <summary>
    /// Mouth-laser bursts left in the current attack. It is rerolled to 1–3 every frame while State
    /// is below 400, so it is fresh when the attack starts.
    /// </summary>
    int BigMouthLaserAmount;

    public ParticleSystem DeathParticles;
    /// <summary>
    /// Seconds the death effects run before the owner spawns the outro objects and destroys the
    /// boss. It also fades the infection sound during its last second.
    /// </summary>
    float DeathTimer = 5f;

    public AudioSource Audio_GetsInfected;
    public AudioSource Audio_Projectiles;
    public AudioSource Audio_BigLaser;
    public AudioSource Audio_LaserFingerLeft;
    public AudioSource Audio_LaserFingerRight;
    public AudioSource Audio_SwipeLeft;
    public AudioSource Audio_SwipeRight;

    void Start()
    {
        // EnemyVars is created here at runtime, so any values would have to be set from this code.
        // HPMax copies the starting 5000 HP.
        _EnemyVars = (EnemyVars)gameObject.AddComponent(typeof(EnemyVars));
        _EnemyVars.HP = 5000f;
        _EnemyVars.HPMax = _EnemyVars.HP;
        _EnemyVars._Renderer = new Renderer[] { TempRenderer };
        _EnemyVars.DeathSoundPitch = 0.1f;
        _EnemyVars.IsBoss = true;
        _EnemyVars.BossName = "Glitched Malfecto";
        _EnemyVars.BombsInstakill = false;
        _EnemyVars.FocusPlayerTimerScale = 0.3f;
        _EnemyVars.DontDestroyOnDeath = true;
        _EnemyVars.IsVillainBoss = this;

        _PhotonView = GetComponent<PhotonView>();
        _Transform = transform;
        // Reading .material gives this renderer its own material instance, so the tint affects
        // only this boss.
        TempRenderer.material.color = StartColor;
        Faces_MoveInterpolate = Faces_Animation.GetComponent<MoveInterpolate>();
        BigMouthLaser_Renderer = BigMouthLaser_Transform.GetComponent<Renderer>();

        // Fist plays at twice the speed of the anim clips. Later, the death pose raises anim3 to
        // 16.
        LeftHand_Animation["anim1"].speed = 6f;
        LeftHand_Animation["anim2"].speed = 6f;
        LeftHand_Animation["anim3"].speed = 6f;
        LeftHand_Animation["anim4"].speed = 6f;
        LeftHand_Animation["fist"].speed = 12f;

        RightHand_Animation["anim1"].speed = 6f;
        RightHand_Animation["anim2"].speed = 6f;
        RightHand_Animation["anim3"].speed = 6f;
        RightHand_Animation["anim4"].speed = 6f;
        RightHand_Animation["fist"].speed = 12f;

        // Each material is instantiated so the per-frame colour and _Glitch changes below do not
        // touch the shared assets. The same cloned array is then assigned to both hands.
        for (int i = 0; i < HandsMaterials.Length; i++)
        {
            HandsMaterials[i] = (Material)Instantiate(HandsMaterials[i]);
        }
        _LeftHandRenderer.sharedMaterials = HandsMaterials;
        _RightHandRenderer.sharedMaterials = HandsMaterials;

        for (int i = 0; i < FaceMaterials.Length; i++)
        {
            FaceMaterials[i] = (Material)Instantiate(FaceMaterials[i]);
        }
        // Face renderers sit two levels below the face animation root. Every grandchild that has a
        // Renderer gets the cloned face materials and four-bone skinning, which requires that
        // grandchild to also be a SkinnedMeshRenderer.
        foreach (Transform TF in Faces_Animation.transform)
        {
            foreach (Transform InTF in TF)
            {
                if (InTF.GetComponent<Renderer>())
                {
                    InTF.GetComponent<Renderer>().sharedMaterials = FaceMaterials;
                    InTF.GetComponent<SkinnedMeshRenderer>().quality = SkinQuality.Bone4;
                }
            }
        }

        // Snaps the boss onto any Default-layer floor within 10 units below it. If the cast
        // misses, the position is left unchanged.
        if(Physics.Raycast(_Transform.position, Vector3.down, out hit, 10f, LayerMask.GetMask("Default")))
        {
            FloorY = hit.point.y;
            _Transform.position = new Vector3(_Transform.position.x, hit.point.y, _Transform.position.z);
        }
        // Steps one unit at a time outward from the boss x, casting down from 0.1 above its
        // height, until a cast misses; that first missing x becomes the edge. Example: a floor
        // spanning about -30.5 to 30.5 with the boss at x = 0 gives FloorLeft = -31 and FloorRight
        // = 31. The loop needs the floor to end on both sides.
        bool StopRay = false;
        FloorLeft = _Transform.position.x;
        while (StopRay == false)
        {
            if (!Physics.Raycast(new Vector3(FloorLeft, _Transform.position.y, _Transform.position.z) + Vector3.up * 0.1f, Vector3.down, out hit, 21f, LayerMask.GetMask("Default")))
            {
                StopRay = true;
            }
            if (StopRay == false)
            {
                FloorLeft -= 1f;
            }
        }
        StopRay = false;
        FloorRight = _Transform.position.x;
        while (StopRay == false)
        {
            if (!Physics.Raycast(new Vector3(FloorRight, _Transform.position.y, _Transform.position.z) + Vector3.up * 0.1f, Vector3.down, out hit, 21f, LayerMask.GetMask("Default")))
            {
                StopRay = true;
            }
            if (StopRay == false)
            {
                FloorRight += 1f;
            }
        }
        // Level settings are keyed by the boss z rounded to the nearest hundred. For example, z =
        // 248 gives key 200, so the boss must sit within 50 units of its level's slot.
        _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];

        // Centre x is the midpoint of the two edges; for example, -31 and 31 give 0.
        FloorCenterPos = new Vector3(Mathf.Lerp(FloorLeft, FloorRight, 0.5f), FloorY, _LevelSettings.Zpos);
        FloorLeftPos = new Vector3(FloorLeft, FloorY, _LevelSettings.Zpos);
        FloorRightPos = new Vector3(FloorRight, FloorY, _LevelSettings.Zpos);
        // Caches the pointer tint so the pre-shot flash in AnimState 300 can restore it every
        // frame.
        LaserPointerColor = LaserPointerRight.material.GetColor("_TintColor");
    }

    //***********************************************************************************
    //***********************************************************************************
    //***********************************************************************************
    #region LateUpdateAI
    void LateUpdate()
    {
        // While the game is paused nothing moves, rotates or animates, including the visuals on
        // non-owner clients.
        if (MainNetwork.GamePaused) { return; }

        // Only the Photon owner runs the AI and the death sequence. Other clients rely on the
        // streamed values and the RPCs, but they still run the rotation and animation sections
        // below.
        if (_PhotonView.isMine && _EnemyVars.IsActive)
        {
            if (_EnemyVars.HP > 0f) {

                //------------------------
                if (State < 400 || State >= 500)
                {
                    // The face-hover block skips states 400–499, because the mouth laser moves the
                    // face itself. Idle keeps the face 22 above the centre point and the hands
                    // just outside the arena edges.
                    if (State == 0)
                    {
                        AnimState = 0;

                        // The expression -1 + PingPong(t, 1) * 2 turns time into a triangle wave
                        // between -1 and 1, so the face target swings 4 units above and below.
                        // MoveTowards limits the approach to 20 units per second. The hands are
                        // placed directly, with phase offsets, so the three parts bob out of step.
                        Faces_Pivot.position = Vector3.MoveTowards(Faces_Pivot.position, FloorCenterPos + Vector3.up * 22f + Vector3.up * 4f * (-1f + Mathf.PingPong(Time.time, 1f) * 2f), 20f  * Time.deltaTime);
                        LeftHand_Pivot.position = FloorLeftPos + Vector3.left * 5f + Vector3.up * 14f + Vector3.up * 8f * (-1f + Mathf.PingPong(Time.time + 0.35f, 1f) * 2f);
                        RightHand_Pivot.position = FloorRightPos + Vector3.right * 5f + Vector3.up * 14f + Vector3.up * 8f * (-1f + Mathf.PingPong(Time.time + 0.75f, 1f) * 2f);

                        IdleTimer -= Time.deltaTime;
                        if (IdleTimer <= 0f)
                        {
                            // The next idle period lasts between 2.5 and 4 seconds.
                            IdleTimer = UnityEngine.Random.Range(0.5f, 2f) + 2f;

                            // Rerolls an index from 0 to 3 until it differs from the last one,
                            // then maps it to the entry state of that attack.
                            int Rnd = -1;
                            while (Rnd == -1 || Rnd == LastAttackRnd)
                            {
                                Rnd = UnityEngine.Random.Range(0, 4);
                            }
                            LastAttackRnd = Rnd;
                            if (Rnd == 0) { State = 100; }
                            if (Rnd == 1) { State = 200; }
                            if (Rnd == 2) { State = 300; }
                            if (Rnd == 3) { State = 400; }
                        }
                    }
                    else
                    {
                        // During attacks 100–399 the face floats 45 above the centre point. It
                        // bobs ±4 on a 2-second cycle and slides ±25 sideways on a 4-second cycle.
                        Faces_Pivot.position = Vector3.MoveTowards(Faces_Pivot.position, FloorCenterPos + Vector3.up * 45f + Vector3.up * 4f * (-1f + Mathf.PingPong(Time.time, 1f) * 2f)
                            + Vector3.right * 25f * (-1f + Mathf.PingPong(Time.time * 0.5f, 1f) * 2f), 20f * Time.deltaTime);
                    }
                }
                //Left Fist & Right Fist
                if (State == 100)
                {
                    // Swipe attack entry. It picks a random first side, 2–4 sweeps, 2 s before the
                    // first sweep and 1.5 s before the face's first shot.
                    HandSwipeSide = 1;
                    if (UnityEngine.Random.value <= 0.5f)
                    {
                        HandSwipeSide = -1;
                    }
                    HandSwipeState = UnityEngine.Random.Range(2, 5);
                    AttackTimer = 2f;
                    HandSwipeAttackTimer = 1.5f;
                    State = 101;
                }
                // Throughout the swipe attack the face fires a burst at a player every 0.8–1.3 s.
                // It keeps the same target unless none is set or a 20% chance picks a new one.
                if (State >= 100 && State <= 190)
                {
                    HandSwipeAttackTimer -= Time.deltaTime;
                    if (HandSwipeAttackTimer <= 0f)
                    {
                        HandSwipeAttackTimer = UnityEngine.Random.Range(0.8f, 1.3f);
                        if (HandSwipeAttackPlayer == null || UnityEngine.Random.value <= 0.2f)
                        {
                            HandSwipeAttackPlayer = MainNetwork.PlayersComponents[UnityEngine.Random.Range(0, MainNetwork.PlayersComponents.Length)]._Transform;
                        }
                        // The direction runs from the face to the player, so these bursts start at
                        // the face, not at the hands. The time in milliseconds is passed as the
                        // rnd argument.
                        _PhotonView.RPC("DoSwipeProjectile", PhotonTargets.All, Faces_Pivot.position, HandSwipeAttackPlayer.position - Faces_Pivot.position, Mathf.RoundToInt(Time.time * 1000f));
                    }
                }
                if (State == 101) // move to position
                {
                    AnimState = 100;

                    // Both hands wait beyond the edges. The hand about to sweep bobs fast
                    // (Time.time * 2) while the other drifts slowly. Because the side flips before
                    // the sweep, HandSwipeSide = -1 here means the right hand bobs fast and sweeps
                    // next.
                    if (HandSwipeSide == -1)
                    {
                        LeftHand_Pivot.position = FloorLeftPos + Vector3.left * 15f + Vector3.up * 7f + Vector3.up * 4f * (-1f + Mathf.PingPong(Time.time * 0.2f, 1f) * 2f);
                        RightHand_Pivot.position = FloorRightPos + Vector3.right * 15f + Vector3.up * 7f + Vector3.up * 4f * (-1f + Mathf.PingPong(Time.time * 2f + 0.5f, 1f) * 2f);
                    }
                    else
                    {
                        LeftHand_Pivot.position = FloorLeftPos + Vector3.left * 15f + Vector3.up * 7f + Vector3.up * 4f * (-1f + Mathf.PingPong(Time.time * 2f, 1f) * 2f);
                        RightHand_Pivot.position = FloorRightPos + Vector3.right * 15f + Vector3.up * 7f + Vector3.up * 4f * (-1f + Mathf.PingPong(Time.time * 0.2f + 0.5f, 1f) * 2f);
                    }

                    AttackTimer -= Time.deltaTime;
                    if (AttackTimer <= 0f)
                    {
                        // The side flips before the sweep, so consecutive sweeps alternate hands.
                        // The matching swipe sound is sent to all clients: -100 for the left hand,
                        // 100 for the right.
                        HandSwipeSide = HandSwipeSide * -1;

                        AttackTimer = 1f;
                        State = 102;

                        if (HandSwipeSide == -1)
                        {
                            _PhotonView.RPC("DoAudio", PhotonTargets.All, -100);
                        }
                        if (HandSwipeSide == 1)
                        {
                            _PhotonView.RPC("DoAudio", PhotonTargets.All, 100);
                        }
                    }
                }
                if (State == 102) // move right/left
                {
                    AnimState = 101;

                    Transform HandTF = null;
                    if (HandSwipeSide == -1)
                    {
                        HandTF = LeftHand_Pivot;
                    }
                    else
                    {
                        HandTF = RightHand_Pivot;
                    }

                    // The sweeping hand moves 260 units per second until it is 20 past the far
                    // edge. For example, the left hand stops once x > FloorRight + 20.
                    if (HandSwipeSide == -1 && HandTF.position.x > FloorRight + 20f
                        || HandSwipeSide == 1 && HandTF.position.x < FloorLeft - 20f)
                    {
                        State = 103;
                        AttackTimer = 0.5f;
                    }
                    else
                    {
                        HandTF.position += Vector3.right * (HandSwipeSide * -1f) * 260f * Time.deltaTime;
                    }
                }
                if (State == 103) // stay, wait
                {
                    AnimState = 101;

                    Transform HandTF = null;
                    if (HandSwipeSide == -1)
                    {
                        HandTF = LeftHand_Pivot;
                    }
                    else
                    {
                        HandTF = RightHand_Pivot;
                    }

                    // During the 0.5 s wait the hand drifts back toward its own side at 200 units
                    // per second, about 100 units in total. Afterwards the attack returns to 101
                    // for the next sweep, or to idle once the sweep count runs out.
                    HandTF.position += Vector3.right * HandSwipeSide * 200f * Time.deltaTime;

                    AttackTimer -= Time.deltaTime;
                    if (AttackTimer <= 0f)
                    {
                        AttackTimer = 2f;

                        State = 101;
                        HandSwipeState -= 1;
                        if (HandSwipeState <= 0)
                        {
                            State = 0;
                        }
                    }
                }
                //------------------------
                if (State == 200)
                {
                    // Projectile-ring entry. The first volley comes after 0.5 s, and the spin
                    // angle and elapsed time are reset.
                    AttackTimer = 0.5f;
                    State = 201;
                    MassProjectilesRot = 0f;
                    MassProjectilesTimer = 0f;
                }
                if (State == 201) { // do massive projectiles
                    AnimState = 200;

                    // The hands hold fixed spots 25 up and 25 to each side of the centre point,
                    // and each one is a volley origin.
                    LeftHand_Pivot.position = FloorCenterPos + Vector3.up * 25f + Vector3.left * 25f;
                    RightHand_Pivot.position = FloorCenterPos + Vector3.up * 25f + Vector3.right * 25f;

                    // The ring spins at 100 degrees per second. The current angle is sent with
                    // each volley so every client aims the same way.
                    MassProjectilesRot += 100f * Time.deltaTime;

                    AttackTimer -= Time.deltaTime;
                    if (AttackTimer <= 0f)
                    {
                        // Volleys leave both hands every 0.26–0.28 s. The elapsed attack time is
                        // sent too, and DoAlotOfProjectiles uses it to lengthen projectile life as
                        // the attack goes on.
                        AttackTimer = 0.26f + UnityEngine.Random.value * 0.02f;
                        _PhotonView.RPC("DoAlotOfProjectiles", PhotonTargets.All, LeftHand_Pivot.position, Mathf.RoundToInt(Time.time * 1000f), MassProjectilesRot, MassProjectilesTimer);
                        _PhotonView.RPC("DoAlotOfProjectiles", PhotonTargets.All, RightHand_Pivot.position, Mathf.RoundToInt(Time.time * 1000f), MassProjectilesRot, MassProjectilesTimer);
                    }

                    MassProjectilesTimer += Time.deltaTime;
                    // The ring attack ends after 15 s of firing.
                    if (MassProjectilesTimer >= 15f)
                    {
                        State = 0;
                    }
                }
                //------------------------
                if (State == 300)
                {
                    // Finger-laser entry. Each hand's first shot comes in 1.5–3 s, a target is
                    // chosen on the first frame, and Range(3, 5) doubled gives 6 or 8 shots shared
                    // between the hands.
                    LaserLeftTimer = UnityEngine.Random.Range(1.5f, 3f);
                    LaserRightTimer = UnityEngine.Random.Range(1.5f, 3f);
                    LaserTargetTimer = 0f;
                    State = 301;
                    LaserAmount = UnityEngine.Random.Range(3, 5) * 2;
                    AttackTimer = 0.7f;
                }
                if (State == 301)
                {
                    AnimState = 300;


                    if (LaserLeftTimer >= 0.4f)
                    {
                        LaserLeftHandY += Time.deltaTime;
                        LeftHand_Pivot.position = FloorLeftPos + Vector3.left * 15f + Vector3.up * 22f + Vector3.up * 20f * (-1f + Mathf.PingPong(LaserLeftHandY * 0.9f, 1f) * 2f);
                    }
                    if (LaserRightTimer >= 0.4f)
                    {
                        LaserRightHandY += Time.deltaTime;
                        RightHand_Pivot.position = FloorRightPos + Vector3.right * 15f + Vector3.up * 22f + Vector3.up * 20f * (-1f + Mathf.PingPong(LaserRightHandY * 0.9f + 0.5f, 1f) * 2f);
                    }

                    LaserTargetTimer -= Time.deltaTime;
                    if (LaserTargetTimer <= 0f || LaserTarget == null)
                    {
                        LaserTargetTimer = UnityEngine.Random.Range(1f, 2f);
                        LaserTarget = MainNetwork.PlayersComponents[UnityEngine.Random.Range(0, MainNetwork.PlayersComponents.Length)]._Transform;
                    }

                    // Aim angles toward the target are in degrees and negated to match the pivots'
                    // fixed 180-degree turn about y. The right hand adds 180 because it fires
                    // along its local right rather than its local left.
                    LeftHand_RotLerp = Mathf.Atan2((LaserTarget.position.y - LeftHand_LocalPivot.position.y), (LaserTarget.position.x - LeftHand_LocalPivot.position.x)) * Mathf.Rad2Deg * -1f;
                    RightHand_RotLerp = Mathf.Atan2((LaserTarget.position.y - RightHand_LocalPivot.position.y), (LaserTarget.position.x - RightHand_LocalPivot.position.x)) * Mathf.Rad2Deg * -1f + 180f;

                    LaserLeftTimer -= Time.deltaTime;
                    if (LaserLeftTimer >= 0.4f)
                    {
                        // Each hand turns toward its aim only until 0.4 s before firing; the left
                        // turns at rate 10 and the right at rate 6. After that the aim is frozen
                        // while the pointer flashes.
                        LeftHand_Rot = Mathf.LerpAngle(LeftHand_Rot, LeftHand_RotLerp, 10f * Time.deltaTime);
                    }
                    // A hand fires when its timer runs out and shots remain. The direction comes
                    // from the pivot's current orientation, not from the target's position. Audio
                    // code -300 selects the left-hand sound and 300 the right.
                    if (LaserAmount > 0 && LaserLeftTimer <= 0f)
                    {
                        LaserLeftTimer = UnityEngine.Random.Range(1f, 3f);
                        _PhotonView.RPC("DoLaserProjectiles", PhotonTargets.All, LaserStartLeft.position, LeftHand_LocalPivot.TransformDirection(Vector3.left), Mathf.RoundToInt(Time.time * 1000f));
                        _PhotonView.RPC("DoAudio", PhotonTargets.All, -300);
                        LaserAmount -= 1;
                    }

                    LaserRightTimer -= Time.deltaTime;
                    if (LaserRightTimer >= 0.4f)
                    {
                        RightHand_Rot = Mathf.LerpAngle(RightHand_Rot, RightHand_RotLerp, 6f * Time.deltaTime);
                    }
                    if (LaserAmount > 0 && LaserRightTimer <= 0f)
                    {
                        LaserRightTimer = UnityEngine.Random.Range(1f, 3f);
                        _PhotonView.RPC("DoLaserProjectiles", PhotonTargets.All, LaserStartRight.position, RightHand_LocalPivot.TransformDirection(Vector3.right), Mathf.RoundToInt(Time.time * 1000f));
                        _PhotonView.RPC("DoAudio", PhotonTargets.All, 300);
                        LaserAmount -= 1;
                    }

                    // Once all shots are used, the attack waits out the 0.7 s AttackTimer and then
                    // returns to idle.
                    if (LaserAmount <= 0)
                    {
                        AttackTimer -= Time.deltaTime;
                        if (AttackTimer <= 0f)
                        {
                            State = 0;
                        }
                    }
                }
                // Outside the laser attack the rotations and aims are zeroed, so the
                // smooth-rotation block eases both hands back to their rest angle.
                if (State < 300 || State >= 400)
                {
                    LeftHand_Rot = 0f;
                    RightHand_Rot = 0f;
                    LeftHand_RotLerp = 0f;
                    RightHand_RotLerp = 0f;
                }
                //------------------------
                if (State < 400)
                {
                    // Once State reaches 400 this count stops being rerolled. Each finished burst
                    // goes back through 400, which does not reset the count.
                    BigMouthLaserAmount = UnityEngine.Random.Range(1, 4);
                }
                if (State == 400)
                {
                    // Each burst starts with 2–4 s of following.
                    AttackTimer = UnityEngine.Random.Range(2f, 4f);
                    BigMouthLaserFollowTimer = 0f;
                    State = 401;
                }
                if (State == 401) // Follow player
                {
                    AnimState = 400;

                    // Every second a random player is picked, but half the time the pick is
                    // dropped. The face then either chases that player's x at 24.44 units per
                    // second or sweeps ±90 around the centre point at up to 100 units per second.
                    BigMouthLaserFollowTimer -= Time.deltaTime;
                    if (BigMouthLaserFollowTimer <= 0f)
                    {
                        BigMouthLaserFollowTimer = 1f;
                        BigMouthLaserFollowTransform = MainNetwork.PlayersComponents[UnityEngine.Random.Range(0, MainNetwork.PlayersComponents.Length)]._Transform;
                        if (UnityEngine.Random.value <= 0.5f) 
                        {
                            BigMouthLaserFollowTransform = null;
                        }
                    }
                    if (BigMouthLaserFollowTransform == null)
                    {
	                    Faces_Pivot.position = Vector3.MoveTowards(Faces_Pivot.position, FloorCenterPos + Vector3.up * 30f + Vector3.right * 90f * (-1f + Mathf.PingPong(Time.time * 3f, 1f) * 2f), 100f  * Time.deltaTime);
                    }
                    else
                    {
                        // Height 30 here is an absolute world y, not an offset from FloorY.
                        Faces_Pivot.position = Vector3.MoveTowards(Faces_Pivot.position, new Vector3(BigMouthLaserFollowTransform.position.x, 30f, Faces_Pivot.position.z), 24.44f  * Time.deltaTime);
                    }

                    LeftHand_Pivot.position = FloorLeftPos + Vector3.left + Vector3.up * 14f    + Vector3.up * 12f * (-1f + Mathf.PingPong(Time.time * 3f + 0.35f, 1f) * 2f);
                    RightHand_Pivot.position = FloorRightPos + Vector3.right + Vector3.up * 14f  + Vector3.up * 12f * (-1f + Mathf.PingPong(Time.time * 3f + 0.75f, 1f) * 2f);

                    AttackTimer -= Time.deltaTime;
                    if (AttackTimer <= 0f)
                    {
                        // The face position at the end of following fixes where the laser fires
                        // from. This position is also streamed to other clients.
                        BigMouthLaserPos = Faces_Pivot.position;
                        State = 402;

                        AttackTimer = 0f;
                    }
                }
                if (State == 402) // Lift head up !!!
                {
                    AnimState = 400;

                    // AttackTimer now rises at 1.35 per second. PingPong(AttackTimer, 0.5) lifts
                    // the face up to 15 units at 0.5 and lowers it back by 1.0, about 0.74 s in
                    // total, before the laser fires.
                    AttackTimer += 1.35f * Time.deltaTime;
                    Faces_Pivot.position = BigMouthLaserPos + Vector3.up * 30f * Mathf.PingPong(AttackTimer, 0.5f);
                    LeftHand_Pivot.position = FloorLeftPos + Vector3.left * 5f + Vector3.up * 7f + Vector3.up * 7f * (-1f + Mathf.PingPong(Time.time * 2f + 0.35f, 1f) * 2f);
                    RightHand_Pivot.position = FloorRightPos + Vector3.right * 5f + Vector3.up * 7f + Vector3.up * 7f * (-1f + Mathf.PingPong(Time.time * 2f + 0.75f, 1f) * 2f);

                    if (AttackTimer >= 1f)
                    {
                        State = 403;

                        // The laser lasts 1.5 s, and the mouth-laser sound plays on all clients.
                        AttackTimer = 1.5f;
                        _PhotonView.RPC("DoAudio", PhotonTargets.All, 400);
                    }
                }
                if (State == 403) // Fire lasers from mouth
                {
                    AnimState = 401;

                    Faces_Pivot.position = BigMouthLaserPos;
                    LeftHand_Pivot.position = FloorLeftPos + Vector3.left * 5f + Vector3.up * 7f + Vector3.up * 7f * (-1f + Mathf.PingPong(Time.time * 8f + 0.35f, 1f) * 2f);
                    RightHand_Pivot.position = FloorRightPos + Vector3.right * 5f + Vector3.up * 7f + Vector3.up * 7f * (-1f + Mathf.PingPong(Time.time * 8f + 0.75f, 1f) * 2f);

                    AttackTimer -= Time.deltaTime;
                    // After each burst the attack returns to 400, which resets the follow timer
                    // and draws a new 2–4 s wait. When no bursts remain, it returns to idle.
                    if (AttackTimer <= 0f)
                    {
                        State = 400;
                        BigMouthLaserAmount -= 1;
                        if (BigMouthLaserAmount == 0)
                        {
                            State = 0;
                        }
                    }
                }
            }
            //------------------------
            //------------------------
            //------------------------
            if (_EnemyVars.HP <= 0f)
            {
                // AnimState -100 reaches every client through the stream and drives the death
                // visuals. The face and hands are pinned in place every frame.
                AnimState = -100;
                Faces_Pivot.position = FloorCenterPos + Vector3.up * 20f;
                LeftHand_Pivot.localPosition = new Vector3(-18.9f, -6.3f, 0f);
                RightHand_Pivot.localPosition = new Vector3(18.9f, -6.3f, 0f);

                // After 5 s the owner spawns the outro scene objects 9999 units to the right of
                // the boss, plus the item drops, and then destroys the boss over the network. The
                // OnDestroy handler sets the camera glitch timer.
                DeathTimer -= Time.deltaTime;
                if (DeathTimer <= 0f)
                {
                    PhotonNetwork.InstantiateSceneObject("VillainAnim", transform.position + Vector3.right * 9999f, Quaternion.identity, 0, new object[] { 5 });
                    PhotonNetwork.InstantiateSceneObject("GlitchWorldInfection", transform.position + Vector3.right * 9999f, Quaternion.identity, 0, null);

                    // Each distinct owner that is not inactive is handled once, even when several
                    // player entries share that owner. Each one gets six drops carrying the item
                    // id and that player's view id.
                    HashSet<int> IDs = new HashSet<int>();
                    foreach (MyFunctions.PlayerComponents PC in MainNetwork.PlayersComponents) 
                    {
                        if (IDs.Contains(PC._PhotonView.owner.ID) == false && PC._PhotonView.owner.IsInactive == false)
                        {
                            IDs.Add(PC._PhotonView.owner.ID);

                            for (int i = 6; i > 0; i--) 
                            {
                                List<object> IDV = new List<object>();
                                IDV.Add("ItemID:" + ItemList.ItemNameToID("Malbyte"));
                                IDV.Add("OnlyForPlayerID:" + PC._PhotonView.viewID);

                                // Drops are placed from a cast that starts 1000 above the level
                                // bounds' centre on the level's z plane. Each lands within ±1 unit
                                // sideways of the hit and 5 above it; if the cast hits nothing, no
                                // drop is made.
                                Vector3 CenterPos = _LevelSettings.LevelBounds.center;
                                CenterPos.z = _LevelSettings.Zpos;
                                if (Physics.Raycast(CenterPos + Vector3.up * 1000f, Vector3.down, out hit, 3999f, LayerMask.GetMask("Default")))
                                {
                                    GameObject NewItem = (GameObject)PhotonNetwork.InstantiateSceneObject("ItemNew", hit.point + Vector3.right * (-1f + UnityEngine.Random.value * 2f) + Vector3.up * 5f, Quaternion.identity, 0, IDV.ToArray());
                                }
                            }
                        }
                    }

                    PhotonNetwork.Destroy(gameObject);
                }
            }
        }
        #region Smooth rotation
        // Runs on every client. It eases each local pivot's z angle toward the target angle at
        // rate 10 while keeping the fixed 180-degree y turn. On other clients the target comes
        // from the stream, so this smooths motion between updates.
        LeftHand_LocalPivot.localEulerAngles = new Vector3(0f, 180f, Mathf.LerpAngle(LeftHand_LocalPivot.localEulerAngles.z, LeftHand_Rot, 10f * Time.deltaTime));
        RightHand_LocalPivot.localEulerAngles = new Vector3(0f, 180f, Mathf.LerpAngle(RightHand_LocalPivot.localEulerAngles.z, RightHand_Rot, 10f * Time.deltaTime));
        #endregion

        #region Animation ALL
        // Any live mode keeps the glitch shader animating and the tint lightened 30% toward white.
        // A hit darkens the face in proportion to FlashTime; for example, 0.2 s after a hit it is
        // at 0.5, giving a half blend toward black.
        if(AnimState >= 0)
        {
            FlashTime = Mathf.Clamp01(FlashTime - 2.5f * Time.deltaTime);
            FaceMaterials[0].color = Color.Lerp(Color.Lerp(StartColor, Color.white, 0.3f), Color.black, FlashTime * 1f);
            HandsMaterials[0].color = Color.Lerp(StartColor, Color.white, 0.3f);

            FaceMaterials[0].SetFloat("_Glitch", 0.5f + Mathf.PingPong(Time.time * 1f, 1f) * 0.5f);
            FaceMaterials[1].SetFloat("_Glitch", 0.5f + Mathf.PingPong(Time.time * 1f, 1f) * 0.5f);
            HandsMaterials[0].SetFloat("_Glitch", 0.5f + Mathf.PingPong(Time.time * 1f, 1f) * 0.5f);
            FaceMaterials[0].SetFloat("_GlitchColor", -2.84f);
            HandsMaterials[0].SetFloat("_GlitchColor", -2.84f);
        }
            

        // Death visuals: the neutral face runs fast, the hands crossfade to a fast anim3, and the
        // camera shake is held on. Tint and glitch strength strobe about five times a second
        // (PingPong period 2 / 10.5 s).
        if (AnimState == -100)
        {
            Faces_Animation["anim"].speed = 10f;
            CurrentFace("Neutral");

            LeftHand_Animation["anim3"].speed = 16f;
            RightHand_Animation["anim3"].speed = 16f;
            LeftHand_Animation.CrossFade("anim3", 0.3f);
            RightHand_Animation.CrossFade("anim3", 0.3f);

            Cam.Shake_Timer = 0.4f;
            Cam.Shake_Intensity = 1f;

            if (DeathParticles.isPlaying == false)
            {
                DeathParticles.Play();
            }

            FaceMaterials[0].color = Color.Lerp(Color.white, StartColor, Mathf.PingPong(Time.time * 10.5f, 1f));
            HandsMaterials[0].color = Color.Lerp(Color.white, StartColor, Mathf.PingPong(Time.time * 10.5f, 1f));

            FaceMaterials[0].SetFloat("_Glitch", Mathf.Lerp(1f, 0f, Mathf.PingPong(Time.time * 10.5f, 1f)));
            FaceMaterials[1].SetFloat("_Glitch", Mathf.Lerp(1f, 0f, Mathf.PingPong(Time.time * 10.5f, 1f)));
            HandsMaterials[0].SetFloat("_Glitch", Mathf.Lerp(1f, 0f, Mathf.PingPong(Time.time * 10.5f, 1f)));

            FaceMaterials[0].SetFloat("_GlitchColor", Mathf.Lerp(-2.84f, 0f, Mathf.PingPong(Time.time * 10.5f, 1f)));
            HandsMaterials[0].SetFloat("_GlitchColor", Mathf.Lerp(-2.84f, 0f, Mathf.PingPong(Time.time * 10.5f, 1f)));

            // The registered hit boxes and every child of the hand pivots whose name contains
            // HitColl are disabled, so those colliders stop taking part in physics. This repeats
            // every dying frame.
            foreach (Transform TF in _EnemyVars.HitBox_List)
            {
                TF.GetComponent<Collider>().enabled = false;
            }
            foreach (Transform TF in LeftHand_LocalPivot)
            {
                if (TF.gameObject.name.Contains("HitColl"))
                {
                    TF.GetComponent<Collider>().enabled = false;
                }
            }
            foreach (Transform TF in RightHand_LocalPivot)
            {
                if (TF.gameObject.name.Contains("HitColl"))
                {
                    TF.GetComponent<Collider>().enabled = false;
                }
            }

            Audio_GetsInfected.transform.position = Faces_Pivot.position;
            // Volume holds at 0.5 and then fades to 0 over the last second of the streamed
            // DeathTimer.
            Audio_GetsInfected.volume = Mathf.Clamp01(DeathTimer) * 0.5f;
            if (Audio_GetsInfected.isPlaying == false)
            {
                Audio_GetsInfected.Play();
            }
        }
        if (AnimState == 0)
        {
            Faces_Animation["anim"].speed = 2f;
            CurrentFace("Neutral");

            LeftHand_Animation.CrossFade("anim1", 0.3f);
            RightHand_Animation.CrossFade("anim1", 0.3f);
        }

        // Swipe setup (100) clenches the fists; the sweep itself (101) switches to fist2 with a
        // quicker fade.
        if (AnimState == 100)
        {
            Faces_Animation["anim"].speed = 4f;
            CurrentFace("Crazy");

            LeftHand_Animation.CrossFade("fist", 0.3f);
            RightHand_Animation.CrossFade("fist", 0.3f);
        }
        if (AnimState == 101)
        {
            Faces_Animation["anim"].speed = 4f;
            CurrentFace("Crazy");

            LeftHand_Animation.CrossFade("fist2", 0.2f);
            RightHand_Animation.CrossFade("fist2", 0.2f);

            // The swipe sounds are moved with the hands throughout the sweep.
            Audio_SwipeLeft.transform.position = LeftHand_Pivot.position;
            Audio_SwipeRight.transform.position = RightHand_Pivot.position;
        }

        if (AnimState == 200)
        {
            Faces_Animation["anim"].speed = 4f;
            CurrentFace("Laughing");

            LeftHand_Animation.CrossFade("anim3", 0.3f);
            RightHand_Animation.CrossFade("anim3", 0.3f);

            Audio_Projectiles.transform.position = Faces_Pivot.position;
            Audio_Projectiles.pitch = 1.3f + Mathf.PingPong(Time.time * 4f, 1f) * 0.3f;
            if (Audio_Projectiles.isPlaying == false)
            {
                Audio_Projectiles.Play();
            }
        }
        else
        {
            // The projectile sound stops as soon as AnimState leaves 200.
            if (Audio_Projectiles.isPlaying) 
            {
                Audio_Projectiles.Stop();
            }
        }

        if (AnimState == 300)
        {
            Faces_Animation["anim"].speed = 4f;
            CurrentFace("Smiling");

            LeftHand_Animation.CrossFade("shoot", 0.3f);
            RightHand_Animation.CrossFade("shoot", 0.3f);

            LaserPointerLeft.enabled = true;
            LaserPointerRight.enabled = true;
            // The tint is restored every frame, then flashed toward white during a hand's last 0.4
            // s before firing. Other clients see the flash through the streamed laser timers.
            LaserPointerLeft.material.SetColor("_TintColor", LaserPointerColor);
            LaserPointerRight.material.SetColor("_TintColor", LaserPointerColor);

            if (LaserLeftTimer <= 0.4f)
            {
                LaserPointerLeft.material.SetColor("_TintColor", Color.Lerp(Color.white, LaserPointerColor, Mathf.PingPong(Time.time * 10f, 1f)));
            }
            if (LaserRightTimer <= 0.4f)
            {
                LaserPointerRight.material.SetColor("_TintColor", Color.Lerp(Color.white, LaserPointerColor, Mathf.PingPong(Time.time * 10f, 1f)));
            }
        }
        else
        {
            LaserPointerLeft.enabled = false;
            LaserPointerRight.enabled = false;
        }

        if (AnimState == 400)
        {
            // During following and the head lift, the face's MoveInterpolate speed is raised to
            // 40, the laser is parked far above, and the floor particles are stopped.
            Faces_MoveInterpolate.SmoothLerpSpeed = 40f;

            Faces_Animation["anim"].speed = 4f;
            CurrentFace("Angry");

            BigMouthLaser_Transform.position = _Transform.position + Vector3.up * 99999f;
            if (BigMouthLaser_ParticlesFloor.isPlaying)
            {
                BigMouthLaser_ParticlesFloor.Stop();
            }
        }
        else if (AnimState == 401)
        { // big laser
            // While firing, the laser spans from the mouth start point to the first Default hit
            // within 111 units below. It is centred halfway along, its length is the hit distance
            // plus 2.58, its width pulses between 14 and 18, and it is shifted 16.84 toward
            // negative z. With no hit, it keeps its last placement.
            Faces_Pivot.position = BigMouthLaserPos;

            Cam.Shake_Timer = 0.4f;
            Cam.Shake_Intensity = 1f;

            if (Physics.Raycast(BigMouthLaserStart.position, Vector3.down, out hit, 111f, LayerMask.GetMask("Default")))
            {
	            BigMouthLaser_Transform.position = Vector3.Lerp(BigMouthLaserStart.position, hit.point, 0.5f) - Vector3.forward * 16.84f;
	            BigMouthLaser_Transform.localScale = new Vector3(14f + Mathf.PingPong(Time.time * 10f, 1f) * 4f, hit.distance + 2.58f , 1.658958f);
	            BigMouthLaser_Transform.localEulerAngles = new Vector3(27.244f, 0f, 0f);
	            BigMouthLaser_Renderer.material.color = Color.Lerp(StartColor, Color.white, Mathf.PingPong(Time.time * 15f, 1f));
	            BigMouthLaser_ParticlesFloor.transform.position = hit.point - Vector3.forward * 30f;
	            if (BigMouthLaser_ParticlesFloor.isPlaying == false)
	            {
	                BigMouthLaser_ParticlesFloor.Play();
	            }
            }
        }
        else
        {
            // Every other mode restores face speed 4 and hides the laser.
            Faces_MoveInterpolate.SmoothLerpSpeed = 4f;

            BigMouthLaser_Transform.position = _Transform.position + Vector3.up * 99999f;
            if (BigMouthLaser_ParticlesFloor.isPlaying)
            {
                BigMouthLaser_ParticlesFloor.Stop();
            }
        }
        #endregion
    }
    #endregion
    /// <summary>
    /// Shows the child of the face root whose name matches, ignoring case. Every other child is
    /// hidden except one named HitBox, which is left as it is. If nothing matches, all faces except
    /// HitBox are hidden.
    /// </summary>
    void CurrentFace(string _FaceName)
    {
        foreach (Transform TF in Faces_Animation.transform)
        {
            if (TF.gameObject.name.ToLower() == _FaceName.ToLower())
            {
                TF.gameObject.SetActive(true);
            }
            else if (TF.gameObject.name != "HitBox")
            {
                TF.gameObject.SetActive(false);
            }
        }
    }
    public void DoHitEffect()
    {
        // Only starts the face-darkening flash; HP is not changed here.
        FlashTime = 1f;
    }
    void OnDestroy()
    {
        // Sets the camera glitch timer whenever this object is destroyed, not only after death.
        Cam.CameraGlitchTimer = 2f;
    }
    //***********************************************************************************
    //***********************************************************************************
    //***********************************************************************************
    [PunRPC]
    void DoAlotOfProjectiles(Vector3 start, int rnd, float _MassProjectilesRot, float _MassProjectilesTimer)
    {
        // Runs on every client. The origin is forced onto the level plane, and the shared
        // millisecond value seeds Unity's random generator so the skipped slot and the spins match
        // on every client.
        start.z = _LevelSettings.Zpos;
        UnityEngine.Random.InitState(rnd);

        // Range(0, 5) gives 0–4 while only slots 0–3 exist. A volley therefore has three
        // projectiles when the skipped index is 0–3 and four when it is 4.
        int ExceptionID = UnityEngine.Random.Range(0, 5);
        for (int i = 0; i < 4; i++) 
        {
            if (i != ExceptionID) 
            {
                GameObject NewProjectile = (GameObject)Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
                NewProjectile x_NewProjectile = NewProjectile.GetComponent<NewProjectile>();
                x_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
                // Slots are 90 degrees apart, starting at 45, plus the spin angle. For example, at
                // spin 30, slot 1 heads 165 degrees from up.
                x_NewProjectile.Dir = Quaternion.Euler(0f, 0f, 45f + i * 90f + _MassProjectilesRot) * Vector3.up;
                x_NewProjectile.Speed = 13f;
                x_NewProjectile.Gravity = 0f;
                x_NewProjectile.GravitySpeed = 0f;
                x_NewProjectile.Size = 2.2f;
                x_NewProjectile.GrowSpeed = 17f;
                x_NewProjectile.RotateSpeed = UnityEngine.Random.Range(-120f, 120f);
                // Projectile life grows with the attack's elapsed time, from 1 s at the start to
                // about 16 s near the end.
                x_NewProjectile.DestroyTime = _MassProjectilesTimer + 1f;
                x_NewProjectile.CollideWithWorld = false;
                x_NewProjectile.ParticlesRef = (GameObject)Resources.Load("BigPlantProjectileParticles");
            }
        }

        // Reseeds from real time afterwards so later random calls on this client stop following
        // the shared seed.
        UnityEngine.Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 20000f));
    }
    [PunRPC]
    void DoLaserProjectiles(Vector3 start, Vector3 dir, int rnd)
    {
        // The direction is flattened onto the xy plane before it is normalized. Each projectile's
        // spin comes from this client's own random state.
        dir.z = 0f;
        for (int i = 0; i < 10; i++) 
        {
            GameObject NewProjectile = (GameObject)Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
            NewProjectile x_NewProjectile = NewProjectile.GetComponent<NewProjectile>();
            x_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
            x_NewProjectile.Dir = dir.normalized;
            x_NewProjectile.Speed = 150f;
            x_NewProjectile.Size = 6.5f;
            x_NewProjectile.GrowSpeed = 160f;
            // Ten projectiles share the start point and direction; Delay grows by 0.03 each, from
            // 0 to 0.27 s.
            x_NewProjectile.Delay = 0.03f * i;
            x_NewProjectile.RotateSpeed = UnityEngine.Random.Range(-100f, 100f);
            x_NewProjectile.DestroyTime = 3f;
            x_NewProjectile.CollideWithWorld = false;
            x_NewProjectile.ParticlesRef = (GameObject)Resources.Load("BigPlantProjectileParticles");
        }
    }
    [PunRPC]
    void DoSwipeProjectile(Vector3 start, Vector3 dir, int rnd)
    {
        // Same pattern as the finger laser, but three slower and smaller projectiles aimed from
        // the face toward the player's position on the owner's frame.
        dir.z = 0f;
        for (int i = 0; i < 3; i++) 
        {
	        GameObject NewProjectile = (GameObject)Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity);
	        NewProjectile x_NewProjectile = NewProjectile.GetComponent<NewProjectile>();
	        x_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor, Color.white, 0.5f);
	        x_NewProjectile.Dir = dir.normalized;
	        x_NewProjectile.Speed = 30f;
	        x_NewProjectile.Size = 3.5f;
	        x_NewProjectile.GrowSpeed = 160f;
	        x_NewProjectile.Delay = 0.03f * i;
	        x_NewProjectile.RotateSpeed = UnityEngine.Random.Range(-100f, 100f);
	        x_NewProjectile.DestroyTime = 3f;
	        x_NewProjectile.CollideWithWorld = false;
	        x_NewProjectile.ParticlesRef = (GameObject)Resources.Load("BigPlantProjectileParticles");
        }
    }
    [PunRPC]
    void DoAudio(int _type)
    {
        // Sound codes: 400 is the mouth laser, ±300 the finger lasers and ±100 the swipes, with
        // negative values for the left hand. Finger and swipe sounds get a pitch between 1 and 1.3
        // drawn locally on each client.
        if (_type == 400) {
            Audio_BigLaser.Play();
        }
        // LASER FINGER
        if (_type == -300) { // audio left
            Audio_LaserFingerLeft.transform.position = LeftHand_Pivot.position;
            Audio_LaserFingerLeft.pitch = UnityEngine.Random.Range(1f, 1.3f);
            Audio_LaserFingerLeft.Play();
        }
        if (_type == 300) { // audio right
            Audio_LaserFingerRight.transform.position = RightHand_Pivot.position;
            Audio_LaserFingerRight.pitch = UnityEngine.Random.Range(1f, 1.3f);
            Audio_LaserFingerRight.Play();
        }
        // HAND SWIPE
        if (_type == -100)
        { // audio left
            Audio_SwipeLeft.pitch = UnityEngine.Random.Range(1f, 1.3f);
            Audio_SwipeLeft.Play();
        }
        if (_type == 100)
        { // audio right
            Audio_SwipeRight.pitch = UnityEngine.Random.Range(1f, 1.3f);
            Audio_SwipeRight.Play();
        }
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Serialization is skipped until Start has set _Transform.
        if (_Transform != null)
        {
            // Writes and reads must keep the same order and types: three positions, AnimState, two
            // rotations, two laser timers, the mouth-laser position, DeathTimer and HP. State and
            // the attack counters stay with the owner.
            if (stream.isWriting)
            {
                stream.SendNext(Faces_Pivot.position);
                stream.SendNext(LeftHand_Pivot.position);
                stream.SendNext(RightHand_Pivot.position);
                stream.SendNext(AnimState);
                stream.SendNext(LeftHand_Rot);
                stream.SendNext(RightHand_Rot);
                stream.SendNext(LaserLeftTimer);
                stream.SendNext(LaserRightTimer);
                stream.SendNext(BigMouthLaserPos);
                stream.SendNext(DeathTimer);
                stream.SendNext(_EnemyVars.HP);
            }
            else
            {
                // Other clients overwrite the pivots and HP directly. The rotation and animation
                // sections then draw from these values.
                Faces_Pivot.position = (Vector3)stream.ReceiveNext();
                LeftHand_Pivot.position = (Vector3)stream.ReceiveNext();
                RightHand_Pivot.position = (Vector3)stream.ReceiveNext();
                AnimState = (int)stream.ReceiveNext();
                LeftHand_Rot = (float)stream.ReceiveNext();
                RightHand_Rot = (float)stream.ReceiveNext();
                LaserLeftTimer = (float)stream.ReceiveNext();
                LaserRightTimer = (float)stream.ReceiveNext();
                BigMouthLaserPos = (Vector3)stream.ReceiveNext();
                DeathTimer = (float)stream.ReceiveNext();
                _EnemyVars.HP = (float)stream.ReceiveNext();
            }
        }
    }
}
