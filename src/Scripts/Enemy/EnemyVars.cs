/*
 * Keeps the state of one networked enemy and runs its life from spawn to death. Awake reads
 * "Key:value" strings from the PhotonView instantiation data and links the enemy to the level
 * whose z position matches its own, and Start depends on that link when it builds colors,
 * outlines, particles, the HP bar and the per-renderer edge lists used by the death effect. Each
 * frame Update runs timers for spawn delay, golden, slow, freeze, plop and hit flash, all writing
 * the one shared material color in a fixed order so the last write wins. Damage is split:
 * DealDamage adds to a local total, Update sends it to the master client through the SendDmg RPC,
 * and the master lowers HP and destroys the enemy. OnDestroy then does the bookkeeping, death
 * visuals, pickup drops and the players' on-kill item effects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using MyFunctions;

/// <summary>
/// Awake reads the PhotonView on this object with no null check, so the component must share its
/// object with a PhotonView.
/// </summary>
public class EnemyVars : MonoBehaviour
{
	/// <summary>
	/// Lowered only by SendDmg and raised by DoHeal. Start replaces it with SetHP when that is
	/// positive and then doubles it for a StrongerEnemy.
	/// </summary>
	public float HP = 100;
	/// <summary>
	/// A value of -1 means DoHeal applies no cap. The boss bar divides HP by this value, so at -1
	/// the ratio is negative and clamps to 0.
	/// </summary>
	public float HPMax = -1;
    /// <summary>
    /// Damage dealt on this client that has not yet been sent to the master client. Update sends it
    /// and then resets it to 0.
    /// </summary>
    public float LocalDmg;
    /// <summary>
    /// Update lowers this by 4 per second, so a batch goes out about every 0.25 s. Setting it to 0
    /// forces a send on the next frame.
    /// </summary>
    private float LocalDmgSendTimer = 1;
    /// <summary>
    /// Stays at -1 unless the instantiation data holds an HP entry. Start copies it into HP only
    /// when it is above 0.
    /// </summary>
    private float SetHP = -1;
    /// <summary>
    /// Client-side estimate of the remaining HP. DealDamage lowers it at once, Update clamps it
    /// down to HP each frame, and DoHeal resets it to 99999 so the next clamp takes the healed HP.
    /// </summary>
    public float LocalGuessedHP = 99999;
    /// <summary>
    /// Within this class it only decides whether the IceCube freeze in Start can apply.
    /// </summary>
    public bool BombsInstakill = true;
    /// <summary>
    /// Shown on the boss HP bar. The values "Glitch" and "Snag Mutated" change the death timing and
    /// the drop counts in Update.
    /// </summary>
    public string BossName = "";
    /// <summary>
    /// When true, neither SendDmg nor the boss death sequence in Update destroys the object once HP
    /// reaches 0.
    /// </summary>
    public bool DontDestroyOnDeath;
    /// <summary>
    /// Seconds of shaking and explosions after a boss reaches 0 HP before the master destroys it.
    /// The "Glitch" boss zeroes it at once.
    /// </summary>
    private float BossDeathDelay = 2;
    public bool DoEnemyHP = true;
    public bool DoTrailDustParticles = true;
    public bool DoPositionIndicator = true;
    /// <summary>
    /// An extra spawn cannot roll the KillsHeal, ExtraHearts or ExtraBombs rewards in OnDestroy.
    /// </summary>
    public bool IsExtraSpawn = false;
    /// <summary>
    /// The level's entry for this EnemyID. Awake writes this object into its "GameObject" key, and
    /// OnDestroy reads "TriggerNextWave" and "Pickups". It stays an empty table when no entry
    /// matches.
    /// </summary>
    public Hashtable EnemyHash = new Hashtable();
    /// <summary>
    /// Parsed from the "EnemyID" instantiation string. If none is given it stays -1 and is compared
    /// against the level entries as -1.
    /// </summary>
    private int EnemyID = -1;
    /// <summary>
    /// One list per renderer, in _Renderer order, so index i belongs to _Renderer[i]. Each
    /// DeathCubePoint holds the two vertex indices of one chosen triangle edge.
    /// </summary>
    public List<List<DeathCubePoint>> DeathCubePoints = new List<List<DeathCubePoint>>();
    /// <summary>
    /// Multiplies the random 0.5 to 1.5 s interval between target reselections in Update.
    /// </summary>
    public float FocusPlayerTimerScale = 1;
    /// <summary>
    /// Update sets this to true and then clears it while paused, during spawn delay or freeze,
    /// during a boss death, or when no player is focused. Awake clears it so it stays false until
    /// the first Update.
    /// </summary>
    public bool IsActive = true;
	public float DeathSoundPitch = 1;
    public List<Transform> HitBox_List = new List<Transform>();
    public bool AddToEnemyList = true;
    /// <summary>
    /// A y below -9000 marks "no position recorded yet", so the first slowed frame only records the
    /// position and does not pull the enemy back.
    /// </summary>
    public Vector3 Slow_LastPos = Vector3.down * 9999;
    /// <summary>
    /// Set from the "SizeScale" instantiation string. Start multiplies the root scale, and the
    /// animated object's scale, by it.
    /// </summary>
    public float SizeScale = 1;
    public bool IsBoss;
    /// <summary>
    /// Guards the one-time collection of joint transforms during the boss death wiggle.
    /// </summary>
    private bool BossSetJoints;
    /// <summary>
    /// Counts down to the next random joint offset, which happens every 0.15 s.
    /// </summary>
    private float BossJointsWiggleTimer;
    /// <summary>
    /// Parallel to BossJointsStartPos: index i of each list refers to the same joint.
    /// </summary>
    private List<Transform> BossJoints;
    private List<Vector3> BossJointsStartPos;
    /// <summary>
    /// Counts down to the next death explosion. The "Glitch" boss sets it to 99 so no explosion
    /// fires before it is destroyed.
    /// </summary>
    private float BossExploTimer;
    private Vector3[] BossExploMeshVerts;
    /// <summary>
    /// Passed on to the spawned EnemyHP component as OnlyMainHitbox.
    /// </summary>
    public bool EnemyHPOnlyMainHitbox;
    private EnemyHP _EnemyHPScript;
    public LevelSettings _LevelSettings;
    public PhotonView _PhotonView;
    private Vector3 StartPos;
    private bool HasMovedSoUpdatePositionToNewPlayers;
    /// <summary>
    /// Chosen only on the client that owns the PhotonView. It may be a living player or, when every
    /// player is dead, a ghost.
    /// </summary>
    public Transform FocusedPlayer;
    private float FocusedPlayer_Timer;
    /// <summary>
    /// The enemy's z rounded to the nearest 100, for example 312 becomes 300 and 351 becomes 400.
    /// It is matched against level z positions and used for the "same layer" checks.
    /// </summary>
    public float Zpos;
    private Transform TempNullEnemy;
    /// <summary>
    /// The first renderer's material instance is shared by all the others in Start, so one color
    /// write tints the whole enemy.
    /// </summary>
    public Renderer[] _Renderer;
    public Material _Renderer_SharedMaterial;
    /// <summary>
    /// Random 1.3 to 1.5 blink rate. At 1.4 a full PingPong cycle of 2 units takes about 1.43 s.
    /// </summary>
    private float ColorBlink_Speed;
    public GameObject _MoveInterpolate_Object;
    public MoveInterpolate _MoveInterpolate_Script;
    private Transform _Transform;
    /// <summary>
    /// Holds the mask for the "Default" and "Platform" layers, built in Start.
    /// </summary>
    public int WorldLayerMask;
    public bool DisableDeathEffect;
    /// <summary>
    /// When set, damage numbers spawn here instead of at the first hitbox.
    /// </summary>
    public Transform Hitbox_Main;
    private float FlashTime;
    /// <summary>
    /// The base tint. Every color effect in Update and OnDestroy is computed from it.
    /// </summary>
    public Color _Renderer_DefaultColor;
    private Color Rnd_Color;
    /// <summary>
    /// The full spawn delay. Dividing the remaining time by it gives the 1-to-0 alpha cutoff.
    /// </summary>
    private float SpawnDelay_TimerMax;
    /// <summary>
    /// While above 0 the enemy is inactive, fades in through the alpha cutoff and has its hitbox
    /// colliders disabled.
    /// </summary>
    public float SpawnDelay_Timer;
    /// <summary>
    /// Set by DoFreeze to an absolute time; it is not read in this class.
    /// </summary>
    public float FreezeTimer;
    /// <summary>
    /// Seconds of freeze left, counted down in Update.
    /// </summary>
    public float Freeze;
    /// <summary>
    /// Seconds of slow left. While above 0 the owner pulls the enemy back toward last frame's
    /// position.
    /// </summary>
    public float Slow;
    /// <summary>
    /// Seconds of golden state left. If it is still above 0 at death, the master asks for a coin
    /// drop.
    /// </summary>
    public float GoldenAmulet_Timer;
    private Animation _Animation;
    /// <summary>
    /// Random phase offset in [0,1] so that enemies sharing a color effect do not pulse in step.
    /// </summary>
    private float rnd;
    public bool StrongerEnemy;
    /// <summary>
    /// One-shot flag. The glitch particles spawn once, as the spawn delay falls to 0.5 s or below.
    /// </summary>
    private bool Glitch_DoParticles;
    public bool PloppingEnemy;
    /// <summary>
    /// -9999 is a sentinel meaning "no countdown running". Real countdowns come from
    /// SetPloppingTimer with 4 to 8 s.
    /// </summary>
    private float PloppingTimer;
    private float PloppingTimerMax;
    /// <summary>
    /// Runs from 1 down to 0 and then wraps to 1. The enemy shows black while it is at or below
    /// 0.3.
    /// </summary>
    private float PloppingBlink;
    private List<ParticleSystem> PlopParticles;
    /// <summary>
    /// Re-armed whenever the blink leaves its black phase, so the plop particles fire once per
    /// black phase.
    /// </summary>
    private bool DoPlopParticles;
    private bool TwitchEnemy;
    public bool IsFinalGlitch;
    public bool IsBossAsGlitchedVariant;
    public VillainBoss IsVillainBoss;

    private void Awake()
    {
        // Rounds to the nearest 100 because the level z positions are compared as multiples of
        // 100.
        Zpos = Mathf.Round(transform.position.z / 100) * 100;
        // Kept false until Update runs.
        IsActive = false;
        // Registers the object in the level's object list, which OnDestroy later scans for other
        // enemies to remove.
        LevelMaster.LevelObjects.Add(gameObject);
        // Only direct children are searched, and the first one with a MoveInterpolate wins.
        foreach (Transform tr in transform)
        {
            if (tr.GetComponent<MoveInterpolate>())
            {
                _MoveInterpolate_Object = tr.gameObject;
                _MoveInterpolate_Script = tr.GetComponent<MoveInterpolate>();
                break;
            }
        }
        _PhotonView = GetComponent<PhotonView>();
        if (_PhotonView.instantiationData != null)
        {
            if (_PhotonView.instantiationData.Length > 0)
            {
                // Each string entry has the form "Key:value", and the value is the text after the
                // first colon, for example "SpawnDelay:10" gives 10. Flag entries such as
                // "StrongerEnemy" need no value. Matching uses Contains, so one string can satisfy
                // more than one check.
                foreach (object obj in _PhotonView.instantiationData)
                {
                    if (obj.GetType().ToString() == "System.String")
                    {
                        if (((string)obj).Contains("EnemyID"))
                        {
                            // Parsed with int.Parse. The float values below use the invariant
                            // culture so that "0.5" parses the same on any locale.
                            EnemyID = int.Parse(((string)obj).Split(':')[1]);
                        }
                        if (((string)obj).Contains("SpawnDelay"))
                        {
                            SpawnDelay_TimerMax = float.Parse(((string)obj).Split(':')[1], CultureInfo.InvariantCulture);
                            // The countdown starts at full length, so the first alpha cutoff in
                            // Start is 1.
                            SpawnDelay_Timer = SpawnDelay_TimerMax;
                        }
                        if (((string)obj).Contains("HP"))
                        {
                            SetHP = float.Parse(((string)obj).Split(':')[1], CultureInfo.InvariantCulture);
                        }
                        if (((string)obj).Contains("GoldenAmulet_Timer"))
                        {
                            GoldenAmulet_Timer = float.Parse(((string)obj).Split(':')[1], CultureInfo.InvariantCulture);
                        }
                        if (((string)obj).Contains("StrongerEnemy"))
                        {
                            StrongerEnemy = true;
                            // Both the stronger and the plopping variants spawn glitch particles
                            // once, in Update.
                            Glitch_DoParticles = true;
                        }
                        if (((string)obj).Contains("PloppingEnemy"))
                        {
                            PloppingEnemy = true;
                            Glitch_DoParticles = true;
                        }
                        if (((string)obj).Contains("TwitchEnemy"))
                        {
                            TwitchEnemy = true;
                        }
                        if (((string)obj).Contains("IsExtraSpawn"))
                        {
                            IsExtraSpawn = true;
                        }
                        if (((string)obj).Contains("IsBossAsGlitchedVariant"))
                        {
                            IsBossAsGlitchedVariant = true;
                            // The glitched boss variant also takes the cycling rainbow color of
                            // the final glitch.
                            IsFinalGlitch = true;
                        }
                        if (((string)obj).Contains("SizeScale"))
                        {
                            SizeScale = float.Parse(((string)obj).Split(':')[1], CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }
        // Picks the first level whose rounded z equals Zpos. Start relies on _LevelSettings being
        // found here.
        foreach (Transform LevelTransform in MainNetwork._Level_Transform)
        {
            if (Mathf.Round(LevelTransform.position.z) == Zpos)
            {
                _LevelSettings = LevelTransform.GetComponent<LevelSettings>();
                if (_LevelSettings.EnemyList != null)
                {
                    foreach (List<Hashtable> HashList in _LevelSettings.EnemyList)
                    {
                        // The inner break leaves only this inner list, so the other lists are
                        // still scanned and a later match would replace EnemyHash.
                        foreach (Hashtable hash in HashList)
                        {
                            if ((int)hash["EnemyID"] == EnemyID)
                            {
                                EnemyHash = hash;
                                // Stores a back-reference to this enemy in the level's shared
                                // table.
                                EnemyHash["GameObject"] = gameObject;
                                break;
                            }
                        }
                    }
                }
                break;
            }
        }
    }

	// Use this for initialization
	private void Start()
	{
        // Paired with the decrement in OnDestroy, so the level's count tracks the live enemies
        // that opted in.
        if (AddToEnemyList)
        {
            _LevelSettings.EnemyCount += 1;
        }
        // Appends the view ID to the name. Later name checks such as "Mimic" and "GlitchBoss" use
        // Contains, so they still match.
        gameObject.name += "/" + _PhotonView.viewID.ToString();
        _Transform = transform;
        StartPos = transform.position;
        WorldLayerMask = LayerMask.GetMask("Default", "Platform");
        TempNullEnemy = GameObject.Find("MainNetwork/TempNullEnemy").transform;
        rnd = Random.value;
        // Reading .material gives this renderer its own material instance, so the color changes
        // below do not alter the shared asset.
        _Renderer_DefaultColor = _Renderer[0].material.color;
        // Simple colors start from the hue of the inverted camera color. If that hue is within
        // 0.15 of the block hue it moves by 0.4, and if it then falls in 0.48 to 0.74 it moves by
        // 0.3. For example, hues of 0.55 against blocks at 0.6 become 0.95, and 0.95 is outside
        // the band. The hue then gets ±0.03 jitter and full saturation, and the result is 95% of
        // the way from white.
        if (MainNetwork.SimpleEnemyColors && !IsBoss && !gameObject.name.Contains("Mimic") && !gameObject.name.Contains("ShopOwner") && _LevelSettings.Event != "Boss")
        {
            float H1; float S1; float V1;
            Color.RGBToHSV(Color.white - _LevelSettings.Cam_Color, out H1, out S1, out V1);
            float H2; float S2; float V2;
            Color.RGBToHSV(_LevelSettings.Blocks_Color, out H2, out S2, out V2);
            if (Mathf.Abs(H1 - H2) <= 0.15f)
            {
                H1 = Mathf.Repeat(H1 + 0.4f, 1);
            }
            if (H1 >= 0.48f && H1 <= 0.74f)
            {
                H1 = Mathf.Repeat(H1 + 0.3f, 1);
            }
            _Renderer_DefaultColor = Color.Lerp(Color.white, Color.HSVToRGB(Mathf.Repeat(H1 + Random.Range(-0.03f, 0.03f), 1), 1, 1), 0.95f);
        }
        if (TwitchEnemy)
        {
            // Twitch enemies override any color above with one fixed color.
            _Renderer_DefaultColor = new Color(132F/255, 67F/255, 255F/255);
            GameObject go = (GameObject)Instantiate(Resources.Load("EnemyTwitchParticles"), _Transform.position, Quaternion.identity);
            go.GetComponent<ParticleSystem>().Play();
            Destroy(go, 8);
        }
        ColorBlink_Speed = Random.Range(1.3f, 1.5f);
        Rnd_Color = Color.HSVToRGB(Random.value, 1, 1);
        // Order matters: HP defaults to 100, "HP:40" gives 40, and a stronger enemy doubles that
        // to 80. HPMax is not changed here.
        if (SetHP > 0)
        {
            HP = SetHP;
        }
        if (StrongerEnemy)
        {
            HP *= 2;
        }
        // Starting at the sentinel means the owner's first plop pass only requests a new countdown
        // and fires no projectiles.
        PloppingTimer = -9999;
        if (PloppingEnemy)
        {
            PlopParticles = new List<ParticleSystem>();
            // One particle system per hitbox, parented and centered on it, so the plop bursts
            // follow the hitboxes.
            foreach (Transform tr in HitBox_List)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("EnemyPlopParticles"), tr.position, Quaternion.identity);
                go.transform.parent = tr;
                go.transform.localPosition = Vector3.zero;
                PlopParticles.Add(go.GetComponent<ParticleSystem>());
            }
        }
        // Looks for an Animation on each renderer's parent and then its grandparent, and stops at
        // the first one found.
        foreach (Renderer r in _Renderer)
        {
            if (r.transform.parent.GetComponent<Animation>() != null)
            {
                _Animation = r.transform.parent.GetComponent<Animation>();
                break;
            }
            // A null parent converts to false, which prevents a null access in the check below.
            if ((bool)r.transform.parent.parent)
            {
                if (r.transform.parent.parent.GetComponent<Animation>() != null)
                {
                    _Animation = r.transform.parent.parent.GetComponent<Animation>();
                    break;
                }
            }
        }
        // Renderers whose names contain "Wire" get no dust. Each dust system emits from its
        // renderer's mesh; when an object has both a skinned mesh and a MeshFilter, the MeshFilter
        // mesh is the one kept.
        if (DoTrailDustParticles)
        {
            foreach (Renderer r in _Renderer)
            {
                if (!r.gameObject.name.Contains("Wire"))
                {
                    GameObject go = (GameObject)Instantiate(Resources.Load("TrailDustParticles2"), r.transform.position, Quaternion.identity);
                    go.transform.parent = r.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    go.transform.localEulerAngles = Vector3.zero;
                    var shape = go.GetComponent<ParticleSystem>().shape;
                    if (r.GetComponent<SkinnedMeshRenderer>() != null)
                    {
                        shape.mesh = r.GetComponent<SkinnedMeshRenderer>().sharedMesh;
                    }
                    if (r.GetComponent<MeshFilter>() != null)
                    {
                        shape.mesh = r.GetComponent<MeshFilter>().sharedMesh;
                    }
                    go.GetComponent<ParticleSystem>().startColor = _Renderer_DefaultColor;
                    var main = go.GetComponent<ParticleSystem>().main;
                    go.GetComponent<ParticleSystem>().Play();
                }
            }
        }
        if (DoEnemyHP)
        {
            // The HP bar gets the hitbox list and this component. The instantiation position is
            // 9999 units above the enemy.
            GameObject go = (GameObject)Instantiate(Resources.Load("EnemyHP"), transform.position + Vector3.up * 9999, Quaternion.identity);
            _EnemyHPScript = go.GetComponent<EnemyHP>();
            _EnemyHPScript.HitBox_List = HitBox_List;
            _EnemyHPScript._EnemyVars = this;
            _EnemyHPScript.OnlyMainHitbox = EnemyHPOnlyMainHitbox;
            // The glitched bar is used on levels whose Glitch is "EnemyHPGlitch", or with a 20%
            // chance per enemy when the room has the "GlitchesOnly" property.
            if (_LevelSettings.Glitch == "EnemyHPGlitch" || (PhotonNetwork.room.CustomProperties.ContainsKey("GlitchesOnly") && Random.value <= 0.2f))
            {
                _EnemyHPScript.DoGlitchHP = true;
            }
        }
        if (DoPositionIndicator)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("PositionIndicator"), transform.position, Quaternion.identity);
            go.GetComponent<PositionIndicator>()._Parent = transform;
            go.GetComponent<PositionIndicator>()._Color = _Renderer_DefaultColor;
        }
        // Renderer 0 keeps its own material instance and every other renderer is given that same
        // instance. The rest of the class then edits one material.
        for (int i = 0; i < _Renderer.Length; i++)
        {
            if (i == 0)
            {
                // The self-assignment goes through .material, which ensures renderer 0 holds an
                // instance before it is shared.
                _Renderer[i].material.color = _Renderer[i].material.color;
                _Renderer_SharedMaterial = _Renderer[i].material;
            }
            else
            {
                _Renderer[i].material = _Renderer_SharedMaterial;
            }
            Mesh _mesh = null;
            if (_Renderer[i].GetComponent<SkinnedMeshRenderer>() != null)
            {
                _mesh = _Renderer[i].GetComponent<SkinnedMeshRenderer>().sharedMesh;
            }
            else
            {
                _mesh = _Renderer[i].GetComponent<MeshFilter>().sharedMesh;
            }
            // For each triangle one edge is chosen by comparing xy distances (Vector2 drops z).
            // Edge 1-2 is chosen if it is longer than 0-1, else edge 0-2 if it is longer than 0-1,
            // else edge 0-1. With 0-1 = 3, 1-2 = 2 and 0-2 = 4 the result is 0-2.
            Vector3[] vertices = _mesh.vertices;
            int[] triangles = _mesh.triangles;
            DeathCubePoints.Add(new List<DeathCubePoint>());
            // The list was just added, so Count - 1 is its index, which equals i.
            int TempListID = DeathCubePoints.Count;
            HashSet<Vector3> tempHash = new HashSet<Vector3>();
            Vector3 middle = Vector3.zero;
            float Dist = 0;
            int index1 = 0;
            int index2 = 0;
            for (int i2 = 0; i2 < triangles.Length; i2 += 3)
            {
                Dist = Vector2.Distance(vertices[triangles[i2]], vertices[triangles[i2 + 1]]);
                if (Dist < Vector2.Distance(vertices[triangles[i2 + 1]], vertices[triangles[i2 + 2]]))
                {
                    middle = Vector2.Lerp(vertices[triangles[i2 + 1]], vertices[triangles[i2 + 2]], 0.5f);
                    index1 = triangles[i2 + 1];
                    index2 = triangles[i2 + 2];
                }
                else if (Dist < Vector2.Distance(vertices[triangles[i2]], vertices[triangles[i2 + 2]]))
                {
                    middle = Vector2.Lerp(vertices[triangles[i2]], vertices[triangles[i2 + 2]], 0.5f);
                    index1 = triangles[i2];
                    index2 = triangles[i2 + 2];
                }
                else
                {
                    middle = Vector2.Lerp(vertices[triangles[i2]], vertices[triangles[i2 + 1]], 0.5f);
                    index1 = triangles[i2];
                    index2 = triangles[i2 + 1];
                }
                // The midpoint is used only as a hash-set key, so two triangles that choose the
                // same edge add it once.
                middle *= _Transform.localScale.x;
                if (!tempHash.Contains(middle))
                {
                    tempHash.Add(middle);
                    DeathCubePoints[TempListID - 1].Add(new DeathCubePoint(index1, index2));
                }
            }
        }
        // Each renderer gets an outline in the default color. The code then edits the last entry
        // of sharedMaterials as the outline just added.
        for (int i3 = 0; i3 < _Renderer.Length; i3++)
        {
            MyFunctions.MyFunctions.AddOutlines(_Renderer[i3], _Renderer_DefaultColor);
            // Twitch enemies turn the first outline black and add a second outline in the default
            // color with a fixed depth and width.
            if (TwitchEnemy)
            {
                _Renderer[i3].sharedMaterials[_Renderer[i3].sharedMaterials.Length - 1].SetColor("_ASEOutlineColor", Color.black);
                MyFunctions.MyFunctions.AddOutlines(_Renderer[i3], Color.white);
                _Renderer[i3].sharedMaterials[_Renderer[i3].sharedMaterials.Length - 1].SetFloat("_ASEOutlineZ", 0.22f);
                _Renderer[i3].sharedMaterials[_Renderer[i3].sharedMaterials.Length - 1].SetFloat("_ASEOutlineWidth", 0.49f);
                _Renderer[i3].sharedMaterials[_Renderer[i3].sharedMaterials.Length - 1].SetColor("_ASEOutlineColor", _Renderer_DefaultColor);
            }
            else
            {
                // The optional extra outline is 65% of the way from the default color to white.
                if (MainNetwork.ExtraEnemyOutline)
                {
                    MyFunctions.MyFunctions.AddOutlines(_Renderer[i3], Color.white);
                    _Renderer[i3].sharedMaterials[_Renderer[i3].sharedMaterials.Length - 1].SetFloat("_ASEOutlineZ", 0.22f);
                    _Renderer[i3].sharedMaterials[_Renderer[i3].sharedMaterials.Length - 1].SetColor("_ASEOutlineColor", Color.Lerp(_Renderer_DefaultColor, Color.white, 0.65f));
                    _Renderer[i3].sharedMaterials[_Renderer[i3].sharedMaterials.Length - 1].SetFloat("_ASEOutlineWidth", 0.49f);
                }
            }
        }
        // With no spawn delay the hitboxes are enabled at once. Otherwise the alpha texture is
        // applied with cutoff 1 (remaining/full) and the colliders stay off until Update finishes
        // the countdown. For "SpawnDelay:10" the cutoff is 0.6 after 4 s.
        if (SpawnDelay_Timer <= 0)
        {
            foreach (Transform tr in HitBox_List)
            {
                tr.GetComponent<Collider>().enabled = true;
            }
        }
        else
        {
            _Renderer_SharedMaterial.SetTexture("_AlphaTex", (Texture)Resources.Load("SpawnDelay_AlphaTex2"));
            _Renderer_SharedMaterial.SetFloat("_Cutoff", SpawnDelay_Timer / SpawnDelay_TimerMax);
            foreach (Transform tr in HitBox_List)
            {
                tr.GetComponent<Collider>().enabled = false;
            }
        }
        if (IsBossAsGlitchedVariant)
        {
            // Five rounds of glitch particles per hitbox, each at a random point within the
            // collider's x/y extents and 10 units toward -z.
            for (int i4 = 5; i4 > 0; i4--)
            {
                Bounds _Bounds;
                foreach (Transform tr in HitBox_List)
                {
                    _Bounds = tr.GetComponent<Collider>().bounds;
                    GameObject go = (GameObject)Instantiate(Resources.Load("EnemyGlitchParticles"), tr.position - Vector3.forward * 10 + new Vector3(_Bounds.extents.x * Random.Range(-1f, 1f), _Bounds.extents.y * Random.Range(-1f, 1f), 0), Quaternion.identity);
                    go.transform.parent = tr;
                }
            }
        }
        // Applied after the edge lists are built, so the scale-multiplied midpoints above use the
        // unscaled localScale.x.
        if (SizeScale != 1)
        {
            _Transform.localScale *= SizeScale;
            if (_Animation != null)
            {
                _Animation.transform.localScale *= SizeScale;
            }
        }
        if (!IsBoss && !IsBossAsGlitchedVariant)
        {
            // Normal, non-boss enemies start frozen for 5 s when any player has IceCube. The break
            // stops after the first such player, so it happens at most once. Ice cubes are removed
            // after 7 s.
            if (BombsInstakill && _LevelSettings.Event != "Boss" && !_LevelSettings.Event.Contains("Final"))
            {
                foreach (PlayerComponents PlayerComps in MainNetwork.PlayersComponents)
                {
                    if (PlayerComps._Player._PlayerStats.IceCube)
                    {
                        Freeze = 5;
                        Bounds _Bounds;
                        foreach (Transform tr in HitBox_List)
                        {
                            _Bounds = tr.GetComponent<Collider>().bounds;
                            GameObject go = (GameObject)Instantiate(Resources.Load("NewIceCube"), tr.position - Vector3.forward * 10 + new Vector3(_Bounds.extents.x * Random.Range(-1f, 1f), _Bounds.extents.y * Random.Range(-1f, 1f), 0), Quaternion.identity);
                            go.transform.parent = tr;
                            Destroy(go, 7);
                        }
                        break;
                    }
                }
            }
        }
	}

	// Update is called once per frame
	private void Update()
	{
        // Assumed active first. Each blocking condition below clears it again for this frame.
        IsActive = true;
        if (MainNetwork.GamePaused)
        {
            IsActive = false;
            return;
        }
		// The writes to the shared color come in this order: blink, final glitch, spawn delay,
		// golden, slow, freeze, stronger, plop black, hit flash, so a later effect overrides an
		// earlier one. A frozen stronger enemy therefore shows the stronger colors.
		_Renderer_SharedMaterial.color = Color.Lerp(_Renderer_DefaultColor, _Renderer_DefaultColor * 0.8f, Mathf.PingPong(Time.time * ColorBlink_Speed, 1));
        if (IsFinalGlitch)
        {
            // The hue cycles once per second offset by rnd, while the brightness climbs from 0.5
            // to 1 over 5 s and then resets.
            _Renderer_SharedMaterial.color = Color.HSVToRGB(Mathf.Repeat(Time.time + rnd, 1), 1, 0.5f + Mathf.Repeat(Time.time * 0.2f, 1) * 0.5f);
        }
        // The cutoff falls from 1 to 0 as the delay runs out. On the frame it crosses 0 the alpha
        // texture is removed, the cutoff is set to 0.5 and the hitboxes become hittable.
        if (SpawnDelay_Timer > 0)
        {
            SpawnDelay_Timer -= Time.deltaTime;
            IsActive = false;
            _Renderer_SharedMaterial.SetFloat("_Cutoff", SpawnDelay_Timer / SpawnDelay_TimerMax);
            _Renderer_SharedMaterial.color = Color.Lerp(Color.Lerp(Color.white, _Renderer_DefaultColor, 0.5f), Color.white * 0.2f, Mathf.PingPong(Time.time * ColorBlink_Speed * 3, 1));
            if (SpawnDelay_Timer <= 0)
            {
                _Renderer_SharedMaterial.SetTexture("_AlphaTex", null);
                _Renderer_SharedMaterial.SetFloat("_Cutoff", 0.5f);
                foreach (Transform tr in HitBox_List)
                {
                    tr.GetComponent<Collider>().enabled = true;
                }
            }
        }
        if (GoldenAmulet_Timer > 0)
        {
            GoldenAmulet_Timer -= Time.deltaTime;
            // The lerp t runs from -0.3 to 0.7, and Color.Lerp clamps it, so the color holds at
            // gold for part of each half cycle.
            _Renderer_SharedMaterial.color = Color.Lerp(new Color(0.85f, 0.6f, 0), Color.white, -0.3f + Mathf.PingPong(Time.time * 1, 1) * 1);
            if (_EnemyHPScript != null)
            {
                // The timer is shown to one decimal, for example 3.27 gives "Golden: 3.3". It is
                // cleared on the frame it reaches 0.
                _EnemyHPScript._AdditionalText = "Golden: " + (Mathf.Round(GoldenAmulet_Timer * 10) / 10).ToString();
                if (GoldenAmulet_Timer <= 0)
                {
                    _EnemyHPScript._AdditionalText = "";
                }
            }
        }
        if (Slow > 0)
        {
            Slow -= Time.deltaTime;
            // Only the owner moves the enemy. Placing it 55% of the way from last frame's position
            // to the current one keeps 55% of each frame's movement, so 1 unit becomes 0.55.
            if (_PhotonView.isMine && Slow_LastPos.y > -9000)
            {
                _Transform.position = Vector3.Lerp(Slow_LastPos, _Transform.position, 0.55f);
            }
            Slow_LastPos = _Transform.position;
            _Renderer_SharedMaterial.color = Color.Lerp(_Renderer_DefaultColor, Color.Lerp(Color.white, Color.blue, 0.4f), (0.2f + Mathf.PingPong(Time.time * 2, 1) * 0.8f));
        }
        else
        {
            // Resets the marker so the next slow does not pull toward a stale position.
            Slow_LastPos.y = -9999;
        }
        if (Freeze > 0)
        {
            Freeze -= Time.deltaTime;
            IsActive = false;
            _Renderer_SharedMaterial.color = Color.Lerp(Color.white, Color.black, 0.3f + Mathf.PingPong(Time.time * 2, 1) * 0.2f);
            if (_Animation != null)
            {
                // Called every frozen frame. Nothing in this class restarts the animation.
                _Animation.Stop();
            }
        }
        if (StrongerEnemy)
        {
            _Renderer_SharedMaterial.color = Color.Lerp(_Renderer_DefaultColor * 0.3f, Color.black, Mathf.PingPong(Time.time * 2.5f + rnd, 1));
            // The flash to the fixed hue rnd lasts 10% of each cycle, and the cycle speed is rnd
            // clamped to at least 0.1.
            if (Mathf.Repeat(Time.time * Mathf.Clamp(rnd, 0.1f, 1) + rnd, 1) < 0.1f)
            {
                _Renderer_SharedMaterial.color = Color.HSVToRGB(rnd, 1, 0.6f);
            }
            if (_MoveInterpolate_Object != null)
            {
                // The moving child is set to 1.5 times the root scale while keeping its own sign
                // on x and y. With a root x of 2 and a child x of -3, the child x becomes -3.
                Vector3 _s = _MoveInterpolate_Object.transform.localScale;
                if (_s.x < 0)
                {
                    _s.x = _Transform.localScale.x * (-1.5f);
                }
                else
                {
                    _s.x = _Transform.localScale.x * 1.5f;
                }
                if (_s.y < 0)
                {
                    _s.y = _Transform.localScale.y * (-1.5f);
                }
                else
                {
                    _s.y = _Transform.localScale.y * 1.5f;
                }
                _s.z = _Transform.localScale.z * 1.5f;
                _MoveInterpolate_Object.transform.localScale = _s;
            }
        }
        if (PloppingEnemy)
        {
            // Plopping waits until the spawn delay is over.
            if (SpawnDelay_Timer <= 0)
            {
                PloppingTimer -= Time.deltaTime;
                if (PloppingTimer > -9000)
                {
                    // The blink speeds up as the countdown runs: rate = 7 × (1 − remaining/max).
                    // With max 6 and 3 s left the rate is 3.5 per second, so one blink cycle lasts
                    // about 0.29 s.
                    PloppingBlink -= 7 * Mathf.Clamp01(1 - PloppingTimer / PloppingTimerMax) * Time.deltaTime;
                    if (PloppingBlink <= 0)
                    {
                        PloppingBlink = 1;
                    }
                    if (PloppingBlink <= 0.3f)
                    {
                        _Renderer_SharedMaterial.color = Color.black;
                        if (DoPlopParticles)
                        {
                            DoPlopParticles = false;
                            foreach (ParticleSystem ps in PlopParticles)
                            {
                                ps.startColor = _Renderer_DefaultColor;
                                ps.Play();
                            }
                        }
                    }
                    else
                    {
                        DoPlopParticles = true;
                    }
                }
                // Only the owner acts on the end of the countdown. A real countdown (above -9000)
                // first triggers the plop RPC, with a seed taken from the time in milliseconds,
                // and sets the sentinel. A new 4 to 8 s countdown is then requested either way.
                if (PloppingTimer <= 0 && _PhotonView.isMine)
                {
                    if (PloppingTimer > -9000)
                    {
                        _PhotonView.RPC("DoPlopProj", PhotonTargets.All, Mathf.RoundToInt(Time.time * 1000));
                        PloppingTimer = -9999;
                    }
                    _PhotonView.RPC("SetPloppingTimer", PhotonTargets.All, Random.Range(4f, 8f));
                }
            }
        }
        if (Glitch_DoParticles)
        {
            // The particles appear when 0.5 s or less of spawn delay remains, or on the first
            // frame if there is no delay.
            if (SpawnDelay_Timer <= 0.5f)
            {
                Glitch_DoParticles = false;
                foreach (Transform tr in HitBox_List)
                {
                    GameObject go = (GameObject)Instantiate(Resources.Load("EnemyGlitchParticles"), tr.position - Vector3.forward * 10, Quaternion.identity);
                    go.transform.parent = tr;
                }
            }
        }
        // The estimate may only go down to the confirmed HP, never above it.
        if (LocalGuessedHP > HP)
        {
            LocalGuessedHP = HP;
        }
        if (LocalDmg > 0)
        {
            LocalDmgSendTimer -= Time.deltaTime * 4;
            // Damage is sent in batches about every 0.25 s, or at once when the local total would
            // kill. With HP 10, hits of 3 and 3 wait, and a further hit of 5 (total 11) is sent
            // that frame. Only the master client receives it.
            if (LocalDmgSendTimer <= 0 || HP - LocalDmg <= 0)
            {
                LocalDmgSendTimer = 1;
                _PhotonView.RPC("SendDmg", PhotonTargets.MasterClient, LocalDmg);
                LocalDmg = 0;
            }
        }
        if (FlashTime > 0)
        {
            // The flash decays from 1 to 0 in about 0.22 s.
            FlashTime -= Time.deltaTime * 4.5f;
            if (FlashTime <= 0)
            {
                FlashTime = 0;
            }
            // Slow and freeze colors take priority. Otherwise the color moves toward the inverse
            // of the default color, up to 80%. The final glitch darkens its current color instead.
            if (Slow <= 0 && Freeze <= 0)
            {
                if (!IsFinalGlitch)
                {
                    _Renderer_SharedMaterial.color = Color.Lerp(_Renderer_DefaultColor, Color.white - _Renderer_DefaultColor, FlashTime * 0.8f);
                }
                else
                {
                    _Renderer_SharedMaterial.color = Color.Lerp(_Renderer_SharedMaterial.color, _Renderer_SharedMaterial.color * 0.2f, FlashTime * 0.8f);
                }
            }
            _Renderer_SharedMaterial.SetFloat("_GlitchEff", 0.74f * FlashTime);
        }
        if (IsBoss)
        {
            // The bar is shown while the local player is within 30 z of the boss; the glitched
            // variant never shows it.
            if (Mathf.Abs(MainNetwork.MyPlayer.position.z - _Transform.position.z) < 30 && !IsBossAsGlitchedVariant)
            {
                IngameGui.ShowBossHP = true;
                IngameGui.BossHP = Mathf.Clamp01(HP / HPMax);
                IngameGui.BossName = BossName;
            }
            if (HP <= 0)
            {
                if (!DontDestroyOnDeath)
                {
                    // Runs each frame while HP is at or below 0: the countdown, camera shake,
                    // disabled hitboxes, joint wiggle and explosions continue until the master
                    // destroys the boss.
                    BossDeathDelay -= Time.deltaTime;
                    Cam.Shake_Timer = 0.4f;
                    Cam.Shake_Intensity = 0.25f;
                    if (BossName == "Glitch")
                    {
                        BossDeathDelay = 0;
                        Cam.Shake_Timer = 0;
                        BossExploTimer = 99;
                    }
                    IsActive = false;
                    if (_Animation != null)
                    {
                        _Animation.Stop();
                    }
                    _Renderer_SharedMaterial.color = Color.Lerp(_Renderer_DefaultColor, Color.white - _Renderer_DefaultColor * 0.5f, Mathf.PingPong(Time.time * 8, 1));
                    foreach (Transform tr in HitBox_List)
                    {
                        tr.GetComponent<Collider>().enabled = false;
                    }
                    if (_Animation != null)
                    {
                        // Joint transforms are gathered once, by names containing "joint",
                        // together with their world start positions. Every 0.15 s each is moved to
                        // a random offset of up to 1 unit in x and y from its start.
                        if (!BossSetJoints)
                        {
                            BossSetJoints = true;
                            BossJoints = new List<Transform>();
                            BossJointsStartPos = new List<Vector3>();
                            Transform[] Transforms = _Animation.transform.GetComponentsInChildren<Transform>();
                            foreach (Transform tr in Transforms)
                            {
                                if (tr.gameObject.name.Contains("joint"))
                                {
                                    BossJoints.Add(tr);
                                    BossJointsStartPos.Add(tr.position);
                                }
                            }
                        }
                        BossJointsWiggleTimer -= Time.deltaTime;
                        if (BossJointsWiggleTimer <= 0)
                        {
                            BossJointsWiggleTimer = 0.15f;
                            for (int i = 0; i < BossJoints.Count; i++)
                            {
                                BossJoints[i].position = BossJointsStartPos[i] + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * 1.0f;
                            }
                        }
                        BossExploTimer -= Time.deltaTime;
                        if (BossExploTimer <= 0)
                        {
                            BossExploTimer = 0.2f;
                            // Every 0.2 s a bomb is placed at a random point within 1.1 times the
                            // combined hitbox bounds. Only the master sends it, through the local
                            // player's view.
                            Bounds _Bounds = HitBox_List[0].GetComponent<Collider>().bounds;
                            foreach (Transform tr in HitBox_List)
                            {
                                _Bounds.Encapsulate(tr.GetComponent<Collider>().bounds);
                            }
                            if (PhotonNetwork.isMasterClient)
                            {
                                MainNetwork.MyPlayerPhotonView.RPC("DoBomb", PhotonTargets.All, _Bounds.center + new Vector3(_Bounds.extents.x * Random.Range(-1f, 1f), _Bounds.extents.y * Random.Range(-1f, 1f), 0) * 1.1f, Random.Range(0.3f, 0.8f), Random.Range(0.5f, 0.7f));
                            }
                        }
                    }
                    if (BossDeathDelay <= 0)
                    {
                        if (PhotonNetwork.isMasterClient)
                        {
                            // If nothing is found near the boss, the search starts again from a
                            // downward ray cast from 1000 units above the boss portal or level
                            // center, using the level found by rounded Zpos.
                            Vector3[] NearbySpawns = MyFunctions.MyFunctions.GetNearbyPositions(_Transform.position);
                            if (NearbySpawns.Length <= 0)
                            {
                                LevelSettings _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(Zpos / 100) * 100];
                                Vector3 HeartSpawnPos = _LevelSettings.LevelBounds.center;
                                if (_LevelSettings.Portal_Boss != null)
                                {
                                    HeartSpawnPos = _LevelSettings.Portal_Boss.position;
                                }
                                HeartSpawnPos.z = Mathf.RoundToInt(Zpos / 100) * 100;
                                RaycastHit _raycastHit;
                                if (Physics.Raycast(HeartSpawnPos + Vector3.up * 1000, Vector3.down, out _raycastHit, 3999, LayerMask.GetMask("Default")))
                                {
                                    NearbySpawns = MyFunctions.MyFunctions.GetNearbyPositions(_raycastHit.point);
                                }
                            }
                            if (NearbySpawns.Length > 0)
                            {
                                // Heart count: level 1 gives 1 to 4, level 2 and up gives 1 to 3,
                                // level 6 gives 0, the glitched variant gives 0, and the two named
                                // bosses give 6. Later checks override earlier ones.
                                int HeartAmount = 0;
                                if ((int)PhotonNetwork.room.CustomProperties["LevelIndex"] == 1)
                                {
                                    HeartAmount = UnityEngine.Random.Range(1, 5);
                                }
                                if ((int)PhotonNetwork.room.CustomProperties["LevelIndex"] >= 2)
                                {
                                    HeartAmount = UnityEngine.Random.Range(1, 4);
                                }
                                if ((int)PhotonNetwork.room.CustomProperties["LevelIndex"] == 6)
                                {
                                    HeartAmount = 0;
                                }
                                if (IsBossAsGlitchedVariant)
                                {
                                    HeartAmount = 0;
                                }
                                if (BossName == "Snag Mutated" || BossName == "Glitch")
                                {
                                    HeartAmount = 6;
                                }
                                for (; HeartAmount > 0; HeartAmount--)
                                {
                                    // Each heart gets one random nearby position as instantiation
                                    // data.
                                    GameObject go = PhotonNetwork.InstantiateSceneObject("Heart", _Transform.position, Quaternion.identity, 0, new object[] { NearbySpawns[UnityEngine.Random.Range(0, NearbySpawns.Length)] });
                                }
                            }
                            // The set counts each network owner once, even when one owner has
                            // several player components. Inactive owners get nothing.
                            HashSet<int> IDs = new HashSet<int>();
                            foreach (PlayerComponents PlayerComps in MainNetwork.PlayersComponents)
                            {
                                if (!IDs.Contains(PlayerComps._PhotonView.owner.ID))
                                {
                                    IDs.Add(PlayerComps._PhotonView.owner.ID);
                                    if ((PlayerComps._PhotonView.owner.IsInactive == false))
                                    {
                                        int MalbyteAmount = 0;
                                        // Per-player count: level 1 gives 1 to 2, level 2 gives 1
                                        // to 3, level 3 gives 3 to 4, level 4 and up gives 5 to 7,
                                        // level 6 gives 0, and the two named bosses give 3.
                                        if ((int)PhotonNetwork.room.CustomProperties["LevelIndex"] == 1)
                                        {
                                            MalbyteAmount = UnityEngine.Random.Range(1, 3);
                                        }
                                        if ((int)PhotonNetwork.room.CustomProperties["LevelIndex"] == 2)
                                        {
                                            MalbyteAmount = UnityEngine.Random.Range(1, 4);
                                        }
                                        if ((int)PhotonNetwork.room.CustomProperties["LevelIndex"] == 3)
                                        {
                                            MalbyteAmount = UnityEngine.Random.Range(3, 5);
                                        }
                                        if ((int)PhotonNetwork.room.CustomProperties["LevelIndex"] >= 4)
                                        {
                                            MalbyteAmount = UnityEngine.Random.Range(5, 8);
                                        }
                                        if ((int)PhotonNetwork.room.CustomProperties["LevelIndex"] == 6)
                                        {
                                            MalbyteAmount = 0;
                                        }
                                        if (BossName == "Snag Mutated" || BossName == "Glitch")
                                        {
                                            MalbyteAmount = 3;
                                        }
                                        for (; MalbyteAmount > 0; MalbyteAmount--)
                                        {
                                            List<object> list = new List<object>();
                                            list.Add("ItemID:" + ItemList.ItemNameToID("Malbyte").ToString());
                                            // Tags each drop with this player's view ID under
                                            // "OnlyForPlayerID".
                                            list.Add("OnlyForPlayerID:" + PlayerComps._PhotonView.viewID.ToString());
                                            if (!gameObject.name.Contains("GlitchBoss"))
                                            {
                                                GameObject go = PhotonNetwork.InstantiateSceneObject("ItemNew", _Transform.position + Vector3.right * (-1 + UnityEngine.Random.value * 2) + Vector3.up * 5, Quaternion.identity, 0, list.ToArray());
                                            }
                                            else
                                            {
                                                // Objects named "GlitchBoss" drop at the ground
                                                // below the level center. If that ray hits nothing,
                                                // no item is dropped.
                                                Vector3 MalbytePos = _LevelSettings.LevelBounds.center;
                                                MalbytePos.z = Mathf.RoundToInt(Zpos / 100) * 100;
                                                RaycastHit hit;
                                                if (Physics.Raycast(MalbytePos + Vector3.up * 1000, Vector3.down, out hit, 3999, LayerMask.GetMask("Default")))
                                                {
                                                    GameObject go = PhotonNetwork.InstantiateSceneObject("ItemNew", hit.point + Vector3.right * (-1 + UnityEngine.Random.value * 2) + Vector3.up * 5, Quaternion.identity, 0, list.ToArray());
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (!gameObject.name.Contains("GlitchBoss"))
                            {
                                // Removes at most one object whose name contains "evilbat" and
                                // which is more than 25 units of z away from the boss.
                                foreach (GameObject gob in LevelMaster.LevelObjects)
                                {
                                    if (gob != null)
                                    {
                                        if (gob.name.ToLower().Contains("evilbat"))
                                        {
                                            if (Mathf.Abs(gob.transform.position.z - _Transform.position.z) > 25)
                                            {
                                                PhotonNetwork.Destroy(gob);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            PhotonNetwork.Destroy(gameObject);
                        }
                    }
                }
            }
        }
        if (_PhotonView.isMine)
        {
            // On the owner the target is reselected every 0.5 to 1.5 s times the scale, or at once
            // if the target is gone or more than 50 z from Zpos.
            FocusedPlayer_Timer -= Time.deltaTime;
            if (FocusedPlayer_Timer <= 0 || FocusedPlayer == null || Mathf.Abs(FocusedPlayer.position.z - Zpos) > 50)
            {
                FocusedPlayer_Timer = (0.5f + Random.value * 1) * FocusPlayerTimerScale;
                FocusedPlayer = null;
                List<Transform> NearestPlayers = new List<Transform>();
                foreach (PlayerComponents PlayerComps in MainNetwork.PlayersComponents)
                {
                    // Living players count when they are within 10 z and above -9999 in y. The
                    // nearest one in xy becomes the target, and those within 15 units join the
                    // random pool. The continue stops a counted player from also being checked as
                    // a ghost.
                    if (Mathf.Abs(PlayerComps._Transform.position.z - _Transform.position.z) < 10)
                    {
                        if (PlayerComps._Transform.position.y > -9999)
                        {
                            if (Vector2.Distance(_Transform.position, PlayerComps._Transform.position) < 15)
                            {
                                NearestPlayers.Add(PlayerComps._Transform);
                            }
                            if (FocusedPlayer == null)
                            {
                                FocusedPlayer = PlayerComps._Transform;
                            }
                            if (Vector2.Distance(_Transform.position, PlayerComps._Transform.position) < Vector2.Distance(_Transform.position, FocusedPlayer.position))
                            {
                                FocusedPlayer = PlayerComps._Transform;
                            }
                            continue;
                        }
                    }
                    // Ghosts are candidates only when every player is dead.
                    if (MainNetwork.AllPlayersDead)
                    {
                        if (PlayerComps._Transform.position.y <= -9999)
                        {
                            if (PlayerComps._Player.GhostPlayer != null)
                            {
                                if (Mathf.Abs(PlayerComps._Player.GhostPlayer.position.z - _Transform.position.z) < 10)
                                {
                                    if (Vector2.Distance(_Transform.position, PlayerComps._Player.GhostPlayer.position) < 15)
                                    {
                                        NearestPlayers.Add(PlayerComps._Player.GhostPlayer);
                                    }
                                    if (FocusedPlayer == null)
                                    {
                                        FocusedPlayer = PlayerComps._Player.GhostPlayer;
                                    }
                                    if (Vector2.Distance(_Transform.position, PlayerComps._Player.GhostPlayer.position) < Vector2.Distance(_Transform.position, FocusedPlayer.position))
                                    {
                                        FocusedPlayer = PlayerComps._Player.GhostPlayer;
                                    }
                                }
                            }
                        }
                    }
                }
                // There is a 25% chance to pick a random nearby player instead of the nearest.
                if (UnityEngine.Random.value < 0.25f)
                {
                    if (NearestPlayers.Count > 0)
                    {
                        FocusedPlayer = NearestPlayers[UnityEngine.Random.Range(0, NearestPlayers.Count)];
                    }
                }
                if (FocusedPlayer == null)
                {
                    // With no target found, the enemy stays inactive until a later reselection
                    // finds one.
                    IsActive = false;
                }
            }
        }
	}

    private void OnDestroy()
    {
        if (AddToEnemyList)
        {
            // Matches the increment in Start.
            _LevelSettings.EnemyCount -= 1;
        }
        if (IsBoss)
        {
            IngameGui.ShowBossHP = false;
        }
        if (PhotonNetwork.isMasterClient)
        {
            // The master sets the wave trigger only when DoSpawnNextWave is still 0, and requests
            // the level's enemy spawn pass on every death.
            if ((bool)EnemyHash.ContainsKey("TriggerNextWave") && (bool)EnemyHash["TriggerNextWave"])
            {
                if (_LevelSettings.DoSpawnNextWave == 0)
                {
                    _LevelSettings.DoSpawnNextWave = 1;
                }
            }
            MainNetwork.Do_SpawnLevelEnemys = true;
        }
        if (PhotonNetwork.isMasterClient)
        {
            // On tutorial level 0 the master respawns a dummy after a 10 s spawn delay. Types 1
            // and 2 use "Dummy2" and "Dummy3", and any other value uses "Dummy". This path expects
            // a Dummy component on the object.
            if (_LevelSettings.IsTutorial && (int)PhotonNetwork.room.CustomProperties["LevelIndex"] == 0)
            {
                List<object> list = new List<object>();
                list.Add("SpawnDelay:10");
                string prefab = "Dummy";
                if (GetComponent<Dummy>()._Type == 1)
                {
                    prefab = "Dummy2";
                }
                if (GetComponent<Dummy>()._Type == 2)
                {
                    prefab = "Dummy3";
                }
                PhotonNetwork.InstantiateSceneObject(prefab, transform.position + Vector3.up * 0.5f, Quaternion.identity, 0, list.ToArray());
            }
        }
        // The defeat counts once, for the local player, when that player is within 5 z and the
        // level is not a tutorial.
        foreach (PlayerComponents PlayerComps in MainNetwork.PlayersComponents)
        {
            if (PlayerComps._PhotonView.isMine)
            {
                if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                {
                    if (!_LevelSettings.IsTutorial)
                    {
                        MainNetwork.GameOverStats("EnemiesDefeated", 1);
                    }
                    break;
                }
            }
        }
        // Any player within 5 z enables the death visuals and the detachment of the trail dust.
        bool NearPlayer = false;
        foreach (Transform t in MainNetwork._Players)
        {
            if (Mathf.Abs(t.position.z - Zpos) < 5)
            {
                NearPlayer = true;
            }
        }
        if (!DisableDeathEffect)
        {
            if (DeathCubePoints.Count > 0)
            {
                if (NearPlayer)
                {
                    Bounds _Bounds = _Renderer[0].bounds;
                    foreach (Renderer r in _Renderer)
                    {
                        _Bounds.Encapsulate(r.bounds);
                    }
                    // Splash count = area/7 plus 0 to 3, clamped to 2 to 10 and rounded. Bounds of
                    // 4 by 3 give 1.71 plus 2, which is 3.71 and rounds to 4.
                    for (int i = Mathf.RoundToInt(Mathf.Clamp(_Bounds.size.x * _Bounds.size.y / 7 + Random.Range(0, 4), 2, 10)); i > 0; i--)
                    {
                        int k = Random.Range(0, _Renderer.Length);
                        GameObject go = (GameObject)Instantiate(Resources.Load("SplashDecal"), _Renderer[k].bounds.center, Quaternion.identity);
                        SplashDecal _s = go.GetComponent<SplashDecal>();
                        _s._Color = _Renderer_DefaultColor;
                        _s.Dir = Quaternion.Euler(0, 0, Random.value * 360) * Vector3.right;
                        _s.Speed = 10;
                        _s.GravitySpeed = -40;
                    }
                    for (int i = 0; i < _Renderer.Length; i++)
                    {
                        GameObject go = (GameObject)Instantiate(Resources.Load("DeathEffect"), new Vector3(_Renderer[i].transform.position.x, _Renderer[i].transform.position.y, Zpos), Quaternion.identity);
                        DeathEffect _d = go.GetComponent<DeathEffect>();
                        Mesh _mesh = null;
                        if (_Renderer[i].GetComponent<SkinnedMeshRenderer>() != null)
                        {
							// Skinned renderers are baked into a new mesh so that the effect uses
							// the current pose.
							_mesh = new Mesh();
							_Renderer[i].GetComponent<SkinnedMeshRenderer>().BakeMesh(_mesh);
                        }
                        else
                        {
                            _mesh = _Renderer[i].GetComponent<MeshFilter>().sharedMesh;
                        }
                        _d._Mesh = _mesh;
                        // Index i links this renderer to the edge list built for it in Start.
                        // Clearing it for the glitched variant empties that same stored list.
                        _d.DeathCubePoints = DeathCubePoints[i];
                        if (IsBossAsGlitchedVariant)
                        {
                            _d.DeathCubePoints.Clear();
                        }
                        _d._Color = _Renderer_DefaultColor;
                        _d._BGColor = _LevelSettings.Cam_Color;
                        _d.IsBoss = IsBoss;
                        _d._localScale = _Renderer[i].transform.lossyScale;
                        // Both axes take the smaller absolute scale. A lossy scale of (2, -3)
                        // becomes (2, 2), and (-4, 3) becomes (3, 3).
                        if (Mathf.Abs(_d._localScale.x) > Mathf.Abs(_d._localScale.y))
                        {
                            _d._localScale.x = Mathf.Abs(_d._localScale.y);
                        }
                        else
                        {
                            _d._localScale.y = Mathf.Abs(_d._localScale.x);
                        }
                        _d._localScale.x = Mathf.Abs(_d._localScale.x);
                        _d._localScale.y = Mathf.Abs(_d._localScale.y);
                        if (gameObject.name.Contains("MimicChest"))
                        {
                            _d._localScaleRescale = 0.05f;
                        }
                        _d._rotation = _Renderer[i].transform.rotation;
                        // The explosion size is the larger of the renderer's x and y bounds.
                        _d.DeathExplo_size = _Renderer[i].bounds.size.x;
                        if (_d.DeathExplo_size < _Renderer[i].bounds.size.y)
                        {
                            _d.DeathExplo_size = _Renderer[i].bounds.size.y;
                        }
                        _d.DeathExplo_center = _Renderer[i].bounds.center;
                    }
                    GameObject Audio_EnemyDeath = (GameObject)Instantiate(Resources.Load("Audio/Audio_EnemyDeath"), _Transform.position, Quaternion.identity);
                    Destroy(Audio_EnemyDeath, 10);
                    // The pitch varies by ±0.05 around DeathSoundPitch, and the sound object is
                    // removed after 10 s.
                    Audio_EnemyDeath.GetComponent<AudioSource>().pitch = DeathSoundPitch + UnityEngine.Random.Range(-0.05f, 0.05f);
                    Audio_EnemyDeath.GetComponent<AudioSource>().Play();
                }
            }
        }
		if (PhotonNetwork.isMasterClient)
		{
            // A missing "Pickups" key returns null from the Hashtable, so enemies without pickups
            // skip this block.
            if (EnemyHash["Pickups"] != null)
            {
                Vector3[] NearbySpawns = MyFunctions.MyFunctions.GetNearbyPositions(_Transform.position);
				bool sd = false;
				RaycastHit pfg;
				Vector3 uiod;
				// Drops need an open line from the enemy to at least one spawn point. Each ray
				// runs in the xy plane toward the point at the level's z and can be blocked only
				// by the Default layer.
				foreach (Vector2 v in _LevelSettings.EnemySpawnPoints)
				{
					uiod = (Vector3)v + Vector3.forward * _LevelSettings.Zpos - _Transform.position;
					uiod.z = 0;
					if(!Physics.Raycast(_Transform.position, uiod, out pfg, Vector2.Distance(_Transform.position, v), LayerMask.GetMask("Default"))){
						sd = true;
						break;
					}
				}
				if(!sd)
				{
					// With no open line, every pickup falls to the carry-over table below.
					NearbySpawns = new Vector3[0];
				}
                foreach (string item in ((Hashtable)EnemyHash["Pickups"]).Keys)
                {
                    int ItemAmount = (int)((Hashtable)EnemyHash["Pickups"])[item];
                    // Each pickup's count is spawned, each unit at a random nearby position.
                    // Otherwise the amount is added to the shared carry-over table.
                    if (NearbySpawns.Length > 0 && !DisableDeathEffect && sd)
                    {
                        for (; ItemAmount > 0; ItemAmount--)
                        {
                            PhotonNetwork.InstantiateSceneObject(item, _Transform.position, Quaternion.identity, 0, new object[] { NearbySpawns[UnityEngine.Random.Range(0, NearbySpawns.Length)] });
                        }
                    }
                    else
                    {
                        if (!MainNetwork.PickupsThatCouldNotBeDropped.ContainsKey(item))
                        {
                            MainNetwork.PickupsThatCouldNotBeDropped.Add(item, 0);
                        }
                        MainNetwork.PickupsThatCouldNotBeDropped[item] = (int)MainNetwork.PickupsThatCouldNotBeDropped[item] + ItemAmount;
                        print("Could not spawn Pickup: " + item + " " + MainNetwork.PickupsThatCouldNotBeDropped[item].ToString());
                    }
                }
                if (NearbySpawns.Length > 0 && !DisableDeathEffect)
                {
                    // When drops are possible, the first carried-over item with a positive count
                    // is spawned in full and reset to 0, and the loop stops there. Items whose
                    // count is zero are passed over.
                    foreach (string item in MainNetwork.PickupsThatCouldNotBeDropped.Keys)
                    {
                        for (int i = (int)MainNetwork.PickupsThatCouldNotBeDropped[item]; i > 0; i--)
                        {
                            PhotonNetwork.InstantiateSceneObject(item, _Transform.position, Quaternion.identity, 0, new object[] { NearbySpawns[UnityEngine.Random.Range(0, NearbySpawns.Length)] });
                        }
                        if ((int)MainNetwork.PickupsThatCouldNotBeDropped[item] > 0)
                        {
                            print("Spawning Pickup that could not be spawned before: " + item + " " + MainNetwork.PickupsThatCouldNotBeDropped[item].ToString());
                            MainNetwork.PickupsThatCouldNotBeDropped[item] = 0;
                            break;
                        }
                    }
                }
            }
		}
        if (_MoveInterpolate_Object != null)
        {
            Destroy(_MoveInterpolate_Object);
        }
        // Only the first child is checked. Dust found there is unparented so its particles can
        // finish, and it is destroyed 30 s later.
        if (NearPlayer)
        {
            foreach (Renderer r in _Renderer)
            {
                if (r.transform.childCount > 0)
                {
                    if (r.transform.GetChild(0).gameObject.name.Contains("TrailDustParticles"))
                    {
                        Transform tr = r.transform.GetChild(0);
                        tr.GetComponent<ParticleSystem>().Stop();
                        tr.parent = null;
                        Destroy(tr.gameObject, 30f);
                    }
                }
            }
        }
        if (PhotonNetwork.isMasterClient)
        {
            if (!DisableDeathEffect)
            {
                // A kill during the golden state drops 2 to 10 coins (an int Range excludes 11).
                // They drop at the enemy when a spawn point is in view and no Default collider
                // lies on a 20-unit z ray through it.
                if (GoldenAmulet_Timer > 0)
                {
                    bool sd = false;
                    RaycastHit pfg;
                    Vector3 uiod;
                    foreach (Vector2 v in _LevelSettings.EnemySpawnPoints)
                    {
                        uiod = (Vector3)v + Vector3.forward * _LevelSettings.Zpos - _Transform.position;
                        uiod.z = 0;
                        if (!Physics.Raycast(_Transform.position, uiod, out pfg, Vector2.Distance(_Transform.position, v), LayerMask.GetMask("Default")))
                        {
                            sd = true;
                            break;
                        }
                    }
                    if (sd && !Physics.Raycast(_Transform.position - Vector3.forward * 10, Vector3.forward, out pfg, 20, LayerMask.GetMask("Default")))
                    {
                        MainNetwork._PhotonView.RPC("DropCoins", PhotonTargets.MasterClient, _Transform.position, Random.Range(2, 11));
                    }
                    else
                    {
                        // The fallback starts far away, so the first spawn point replaces it. The
                        // nearest point in xy then wins, and on a tie the later one wins.
                        Vector3 InFrontOfWall = Vector3.up * 99999;
                        foreach (Vector2 v in _LevelSettings.EnemySpawnPoints)
                        {
                            if (Vector2.Distance(v, _Transform.position) <= Vector2.Distance(InFrontOfWall, _Transform.position))
                            {
                                InFrontOfWall = (Vector3)v + Vector3.forward * _LevelSettings.Zpos;
                            }
                        }
                        MainNetwork._PhotonView.RPC("DropCoins", PhotonTargets.MasterClient, InFrontOfWall, Random.Range(2, 11));
                    }
                }
            }
        }
        if (!DisableDeathEffect)
        {
            foreach (PlayerComponents PlayerComps in MainNetwork.PlayersComponents)
            {
                if (PlayerComps._PhotonView.isMine)
                {
                    // Each local player with Drone_101 has a 30% chance when within 25 units on
                    // the same layer. The target is a random hitbox position jittered by up to 1
                    // unit.
                    if (PlayerComps._Player._PlayerStats.Drone_101)
                    {
                        if (Random.value < 0.3f)
                        {
                            if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                            {
                                if (Vector2.Distance(PlayerComps._Transform.position, _Transform.position) < 25)
                                {
                                    PlayerComps._PhotonView.RPC("DoDrone_101", PhotonTargets.All, HitBox_List[UnityEngine.Random.Range(0, HitBox_List.Count)].position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0));
                                }
                            }
                        }
                    }
                }
                if (!IsExtraSpawn)
                {
                    if (PlayerComps._PhotonView.isMine)
                    {
                        if (PlayerComps._Player._PlayerStats.KillsHeal)
                        {
                            // Chance = 1% plus 1% per extra stack beyond the first, capped at 5
                            // extra: 1 stack gives 1%, 3 give 3%, 6 or more give 6%. The heal adds
                            // 1 to the room's Health property and needs health below max and the
                            // player alive.
                            if (Random.value < 0.01f + 0.01f * Mathf.Clamp((PlayerComps._Player._PlayerStats.AbilitiesCount["KillsHeal"] - 1), 0, 5))
                            {
                                if ((int)PhotonNetwork.room.CustomProperties[PlayerComps._PhotonView.viewID.ToString() + "Health"] < (int)PhotonNetwork.room.CustomProperties[PlayerComps._PhotonView.viewID.ToString() + "HealthMax"])
                                {
                                    if (!PlayerComps._Player.isDead)
                                    {
                                        if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                                        {
                                            if (Vector2.Distance(PlayerComps._Transform.position, _Transform.position) < 25)
                                            {
                                                ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
                                                hash.Add(PlayerComps._PhotonView.viewID.ToString() + "Health", (int)PhotonNetwork.room.CustomProperties[PlayerComps._PhotonView.viewID.ToString() + "Health"] + 1);
                                                PhotonNetwork.room.SetCustomProperties(hash);
                                                PlayerComps._PhotonView.RPC("DoKillsHeal", PhotonTargets.All, _Transform.position);
                                                MainNetwork.GameOverStats("HeartsRegained", 1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (!IsExtraSpawn)
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        if (PlayerComps._Player._PlayerStats.ExtraHearts)
                        {
                            // The master rolls for every player with ExtraHearts: 1% plus 0.6% per
                            // extra stack, up to 4% at 6 stacks. A heart spawns only if a nearby
                            // position exists.
                            if (Random.value < 0.01f + 0.006f * Mathf.Clamp((PlayerComps._Player._PlayerStats.AbilitiesCount["ExtraHearts"] - 1), 0, 5))
                            {
                                if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                                {
                                    Vector3[] NearbySpawns = MyFunctions.MyFunctions.GetNearbyPositions(_Transform.position);
                                    if (NearbySpawns.Length > 0)
                                    {
                                        GameObject go = PhotonNetwork.InstantiateSceneObject("Heart", _Transform.position, Quaternion.identity, 0, new object[] { NearbySpawns[UnityEngine.Random.Range(0, NearbySpawns.Length)] });
                                        PlayerComps._PhotonView.RPC("DoExtraHearts", PhotonTargets.All, _Transform.position);
                                    }
                                }
                            }
                        }
                    }
                }
                if (!IsExtraSpawn)
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        if (PlayerComps._Player._PlayerStats.ExtraBombs)
                        {
                            // Same odds and conditions as ExtraHearts, but a bomb is spawned.
                            if (Random.value < 0.01f + 0.006f * Mathf.Clamp((PlayerComps._Player._PlayerStats.AbilitiesCount["ExtraBombs"] - 1), 0, 5))
                            {
                                if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                                {
                                    Vector3[] NearbySpawns = MyFunctions.MyFunctions.GetNearbyPositions(_Transform.position);
                                    if (NearbySpawns.Length > 0)
                                    {
                                        GameObject go = PhotonNetwork.InstantiateSceneObject("Bomb", _Transform.position, Quaternion.identity, 0, new object[] { NearbySpawns[UnityEngine.Random.Range(0, NearbySpawns.Length)] });
                                        PlayerComps._PhotonView.RPC("DoExtraBombs", PhotonTargets.All, _Transform.position);
                                    }
                                }
                            }
                        }
                    }
                }
                if (PlayerComps._PhotonView.isMine)
                {
                    if (PlayerComps._Player._PlayerStats.ExplodeOnKill)
                    {
                        if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                        {
                            if (Vector2.Distance(PlayerComps._Transform.position, _Transform.position) < 25)
                            {
                                // A 50% chance per qualifying kill. The explosion sits at the
                                // center of the combined renderer bounds at Zpos and takes the hue
                                // of the default color.
                                if (Random.value <= 0.5f)
                                {
                                    Bounds _Bounds = _Renderer[0].bounds;
                                    foreach (Renderer r in _Renderer)
                                    {
                                        _Bounds.Encapsulate(r.bounds);
                                    }
                                    Vector3 pos = _Bounds.center;
                                    pos.z = Zpos;
                                    float H1;
                                    float S1;
                                    float V1;
                                    Color.RGBToHSV(_Renderer_DefaultColor, out H1, out S1, out V1);
                                    MainNetwork._PhotonView.RPC("ExplodeOnKill", PhotonTargets.All, pos, H1, PlayerComps._PhotonView.viewID);
                                }
                            }
                        }
                    }
                }
                if (PlayerComps._PhotonView.isMine)
                {
                    if (PlayerComps._Player._PlayerStats.DeterminedShots)
                    {
                        if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                        {
                            if (Vector2.Distance(PlayerComps._Transform.position, _Transform.position) < 35)
                            {
                                // Arms 3 determined shots for the local player within 35 units.
                                PlayerComps._Player.DoDeterminedShots = 3;
                            }
                        }
                    }
                }
                if (PlayerComps._PhotonView.isMine)
                {
                    if (PlayerComps._Player._PlayerStats.ViralInfection)
                    {
                        if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                        {
                            if (Vector2.Distance(PlayerComps._Transform.position, _Transform.position) < 35)
                            {
                                Bounds _Bounds = _Renderer[0].bounds;
                                foreach (Renderer r in _Renderer)
                                {
                                    _Bounds.Encapsulate(r.bounds);
                                }
                                Vector3 pos = _Bounds.center;
                                pos.z = Zpos;
                                // Gathers enemy hitboxes within 50 units and removes this enemy's
                                // own. Three targets are then picked at random, so the same enemy
                                // can be chosen more than once.
                                List<Collider> list = new List<Collider>(Physics.OverlapSphere(pos, 50, LayerMask.GetMask("EnemyHitBox")));
                                for (int i = 0; i < list.Count; i++)
                                {
                                    if (list[i].transform.GetComponent<HitBox>().Enemy == _Transform)
                                    {
                                        list.RemoveAt(i);
                                        i--;
                                    }
                                }
                                if (list.Count > 0)
                                {
                                    MainNetwork._PhotonView.RPC("DoDarkMissiles", PhotonTargets.All, pos, new int[] {
                                        list[UnityEngine.Random.Range(0, list.Count)].transform.GetComponent<HitBox>().Enemy.GetComponent<PhotonView>().viewID,
                                        list[UnityEngine.Random.Range(0, list.Count)].transform.GetComponent<HitBox>().Enemy.GetComponent<PhotonView>().viewID,
                                        list[UnityEngine.Random.Range(0, list.Count)].transform.GetComponent<HitBox>().Enemy.GetComponent<PhotonView>().viewID
                                    },
                                    UnityEngine.Random.Range(0, 99999));
                                }
                            }
                        }
                    }
                }
                if (PlayerComps._PhotonView.isMine)
                {
                    if (PlayerComps._Player._PlayerStats.BabyMissiles)
                    {
                        if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                        {
                            if (Vector2.Distance(PlayerComps._Transform.position, _Transform.position) < 25)
                            {
                                // Gathers enemy hitboxes within 30 units, minus this enemy's own,
                                // and launches 1 to 3 missiles, each aimed at a random remaining
                                // enemy.
                                List<Collider> list = new List<Collider>(Physics.OverlapSphere(_Transform.position, 30, LayerMask.GetMask("EnemyHitBox")));
                                for (int i = 0; i < list.Count; i++)
                                {
                                    if (list[i].transform.GetComponent<HitBox>().Enemy == _Transform)
                                    {
                                        list.RemoveAt(i);
                                        i--;
                                    }
                                }
                                if (list.Count > 0)
                                {
                                    for (int i = UnityEngine.Random.Range(1, 4); i > 0; i--)
                                    {
                                        List<object> dataList = new List<object>();
                                        dataList.Add("EnemyID:" + list[UnityEngine.Random.Range(0, list.Count)].transform.GetComponent<HitBox>().Enemy.GetComponent<PhotonView>().viewID.ToString());
                                        // The missile color is the player's value shifted by a
                                        // fixed offset and wrapped into 0 to 1.
                                        dataList.Add("Color:" + Mathf.Repeat(PlayerComps._Player._HSV_Value + 0.7152f, 1).ToString());
                                        dataList.Add("PlayerID:" + PlayerComps._PhotonView.viewID.ToString());
                                        if (PlayerComps._Player._PlayerStats.MissileMadness)
                                        {
                                            dataList.Add("MissileMadness");
                                        }
                                        PhotonNetwork.Instantiate("BabyMissile", PlayerComps._Transform.position, Quaternion.Euler(0, 0, 360 * Random.value), 0, dataList.ToArray());
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs for every player, not only the local one, so each client keeps the stacks
                // in step: plus 1 per kill up to 6, with a 6 s timer. Only the local player
                // refreshes stats and shows the effect.
                if (PlayerComps._Player._PlayerStats.Furious)
                {
                    if (Mathf.Abs(PlayerComps._Transform.position.z - Zpos) < 5)
                    {
                        if (Vector2.Distance(PlayerComps._Transform.position, _Transform.position) < 25)
                        {
                            PlayerComps._Player.FuriousStacks += 1;
                            if (PlayerComps._Player.FuriousStacks > 6)
                            {
                                PlayerComps._Player.FuriousStacks = 6;
                            }
                            PlayerComps._Player.FuriousTimer = 6;
                            if (PlayerComps._PhotonView.isMine)
                            {
                                PlayerComps._Player._PlayerStats.SetStats(false);
                                PlayerComps._Player.DoShowStackingItemEff(ItemList.ItemNameToID("Furious"), PlayerComps._Player.FuriousStacks);
                            }
                        }
                    }
                }
            }
        }
		if (LevelMaster.LevelIndex > 0)
		{
			// Counts toward the challenge only outside level 0 and when the local player is within
			// 5 z.
			if(Mathf.Abs(MainNetwork.MyPlayer.position.z - Zpos) < 5)
			{
				ChallengesManager.SetKill1000Challenge();
			}
		}
    }

    private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // When someone joins, the master sends this enemy's current position and rotation to
            // the other clients.
            MainNetwork._PhotonView.RPC("UpdateEnemyPositionToNewPlayers", PhotonTargets.Others, _PhotonView.viewID, transform.position, transform.rotation);
        }
    }
    [PunRPC]
    void SendDmg(float Dmg)
    {
        // Runs on the master client, which receives the batched damage. Paused games, NaN and
        // non-positive amounts are ignored. A normal enemy at 10 HP taking 12 is destroyed over
        // the network; bosses wait for the death sequence in Update.
        if (MainNetwork.GamePaused)
        {
            return;
        }
        if (float.IsNaN(Dmg) || Dmg <= 0)
        {
            return;
        }
        HP -= Dmg;
        if (HP <= 0)
        {
            if (!IsBoss)
            {
                if (!DontDestroyOnDeath)
                {
                    PhotonNetwork.Destroy(gameObject);
                }
            }
        }
    }
    [PunRPC]
    void DoFreeze(float _Freeze)
    {
        // The freeze length is counted down in Update. FreezeTimer stores the absolute time of
        // freeze end plus 4 s, or plus 10 s for bosses.
        Freeze = _Freeze;
        FreezeTimer = Time.time + Freeze + 4;
        if (IsBoss)
        {
            FreezeTimer = Time.time + Freeze + 10;
        }
    }
    public void DealDamage(float Dmg)
    {
        if (MainNetwork.GamePaused)
        {
            return;
        }
        // Only adds to the local batch; HP changes once the master handles SendDmg. A lethal total
        // zeroes the send timer so it goes out on the next Update.
        LocalDmg += Dmg;
        if (HP - LocalDmg <= 0)
        {
            LocalDmgSendTimer = 0;
        }
        LocalGuessedHP -= Dmg;
		// Damage is recorded in hundredths, so 2.5 becomes 250.
		MainNetwork.GameOverStats("DamageDealt", Mathf.RoundToInt(Dmg * 100));
        // There is a 12% chance per hit of a splash at the center of a random renderer.
        if (UnityEngine.Random.value <= 0.12f)
        {
            Bounds _Bounds = _Renderer[0].bounds;
            foreach (Renderer r in _Renderer)
            {
                _Bounds.Encapsulate(r.bounds);
            }
            int k = UnityEngine.Random.Range(0, _Renderer.Length);
            GameObject go = (GameObject)Instantiate(Resources.Load("SplashDecal"), _Renderer[k].bounds.center, Quaternion.identity);
            SplashDecal _s = go.GetComponent<SplashDecal>();
            _s._Color = _Renderer_DefaultColor;
            _s.Dir = Quaternion.Euler(0, 0, Random.value * 360) * Vector3.right;
            _s.Speed = 10;
            _s.GravitySpeed = -40;
        }
		if(MainNetwork.DmgNumbers)
        {
            GameObject go = null;
            if (Hitbox_Main == null) {
                // The number spawns at the main hitbox, or at the first hitbox when none is set.
                go = (GameObject)Instantiate(Resources.Load("DmgNumber"), HitBox_List[0].position, Quaternion.identity);
            }
            else
            {
                go = (GameObject)Instantiate(Resources.Load("DmgNumber"), Hitbox_Main.position, Quaternion.identity);
            }
            DmgNumber _d = go.GetComponent<DmgNumber>();
            _d.HitEnemy = gameObject.name;
            _d._TextMesh.text = Dmg.ToString();
            _d._TextMesh.color = Color.red;
		}
    }
    [PunRPC]
    void DoHeal(float _Heal)
    {
        // Resetting the estimate lets the next Update clamp it to the healed HP.
        LocalGuessedHP = 99999;
        HP += _Heal;
        // The heal is capped at HPMax unless HPMax is -1, which means no cap.
        if (HPMax != -1) {
            if (HP >= HPMax) {
                HP = HPMax;
            }
        }
        foreach (Transform tr in HitBox_List)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("EnemyHealEff"), tr.position, Quaternion.identity);
            Destroy(go, 1.5f);
        }
    }
    public void DoHitEffect()
    {
        // The flash fades out in Update. Villain bosses also get their own hit effect.
        FlashTime = 1;
        if (IsVillainBoss != null)
        {
            IsVillainBoss.DoHitEffect();
        }
    }
    [PunRPC]
    void SetPloppingTimer(float _PloppingTimer)
    {
        // Both the start and the maximum are set so the blink rate starts slow, and the blink
        // restarts at 1.
        PloppingTimer = _PloppingTimer;
        PloppingTimerMax = _PloppingTimer;
        PloppingBlink = 1;
    }
    [PunRPC]
    void DoPlopProj(int rnd)
    {
        GameObject Audio_PloppingEnemy = (GameObject)Instantiate(Resources.Load("Audio/Audio_PloppingEnemy"), _Transform.position, Quaternion.identity);
        Destroy(Audio_PloppingEnemy, 3);
        Audio_PloppingEnemy.GetComponent<AudioSource>().pitch = Random.Range(0.7f, 0.9f);
        // About 20 projectiles are split across the hitboxes: 3 hitboxes give 7 each, 21 in total.
        int Amount = Mathf.RoundToInt(20f / HitBox_List.Count);
        // Every client seeds Unity's random generator with the same value, so the projectile
        // positions, directions and sizes match on all clients. The pitch above is drawn before
        // the seed and can differ.
        Random.InitState(rnd);
        foreach (Transform tr in HitBox_List)
        {
            for (int i = 0; i < Amount; i++)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("NewProjectile"), tr.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0).normalized * 1.5f, Quaternion.identity);
                NewProjectile np = go.GetComponent<NewProjectile>();
                np._Color = Color.Lerp(_Renderer_DefaultColor, Color.white, 0.5f);
                np.Dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-0.5f, 1f), 0).normalized;
                np.Speed = Random.Range(4f, 8f) * 1.8f;
                np.Gravity = 7;
                np.GravitySpeed = -20;
                np.Size = Random.Range(1, 2.9f) * 0.8f;
                np.GrowSpeed = 17;
                np.RotateSpeed = Random.Range(-220f, 220f);
                np.DestroyTime = 1.6f;
            }
        }
        // Reseeds from real time so that later random calls on this client do not repeat the
        // shared sequence.
        Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10000));
    }
}
