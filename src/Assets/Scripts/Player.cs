/*
 * Sets up one networked player character that moves with a CharacterController and syncs through a
 * PhotonView. Awake adds the player to the shared MainNetwork.PlayersComponents registry, reads
 * the spawn data for hue, name, local player index and an optional character index, and marks the
 * owner's first local player as MainNetwork.MyPlayer. Start caches components, colors the name tag
 * and particles, and picks level settings from the spawn depth. The owning client then broadcasts
 * character, skin and color by RPC, while remote copies drop the CharacterController and follow
 * interpolated positions instead.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(CharacterController))]
public partial class Player : MonoBehaviour {
	
//////////////// LOCAL VARIABLES START ////////////////	
	
	private int OwnerID = -1;
	
	private int HeartsOld = -1;
	private bool PlayLavaSound = true;
	
	public float Input_MoveDir;
	public bool IsTyping = false;
	/// <summary>
	/// Start sets this to the spawn height.
	/// </summary>
	public float LastTouchY = 0;
	
	private int LastTouchY_isFalling;
	private float LastTouchY_Yinc = 0;
	
	private Vector3 moveDirection = Vector3.zero;
	private float makeMovementSteady = 1;
	
	private float DoJumpStop = 1;
	private Vector3 DashDir = Vector3.zero;
	
	/// <summary>
	/// Comes from spawn data index 2; 0 marks the first local player on a client, and Start passes
	/// it on to the button guide.
	/// </summary>
	public int LocalPlayer;
	public Transform GhostPlayer;
	
	[HideInInspector]
	public PlayerStats _PlayerStats;
	
	[HideInInspector]
	public PlayerItems _PlayerItems;
	
	private Transform _Transform;
	private PhotonView _PhotonView;
	
	private float IsSendingData = 0;
	
	/// <summary>
	/// Start replaces this only when a settings entry exists for the spawn depth; otherwise the
	/// inspector value stays.
	/// </summary>
	public LevelSettings Current_LevelSettings;
	
	public bool Remote_PlayerIsPorting = false;
	
	public bool HasTakenDamage = false;
	
	public TextMesh PlayerName; public float PlayerNameY = 1;
	
	public TrailRenderer PlayerTrail;
	
	public ParticleSystem PlayerTrailParticles;
	
	public Transform CharLevelParticles;
	public ParticleSystem ItemPickupParticles;
	
	public GameObject HeartsEffect;
	
	public GameObject CoinDropText;
	
	/// <summary>
	/// Lives on _Animation_Parent; Start enables it only for remote copies.
	/// </summary>
	private MoveInterpolate _MoveInterpolate;
	
	/// <summary>
	/// Start sets this to the spawn position.
	/// </summary>
	private Vector3 LastPos;
	
	public int Do_Audio = 0;
	public AudioSource Audio_Jump, Audio_JumpFloorImpact, Audio_Hit, Audio_HitB, Audio_Lava, Audio_DiveImpact, Audio_Dive, Audio_Dash;
	private bool DoAudio_Dash = false;
	public AudioSource Audio_Walk; float AudioWalkTimer = 0;
	public AudioSource Audio_ShowStats;
	public AudioSource Audio_Chat;
	public AudioSource Audio_ActiveItem, Audio_ActiveItemReady, Audio_ActiveItemError;
	public AudioSource Audio_SawMassacre, Audio_SawMassacreTimer;
	
	private CharacterController _CharacterController;
	
	[HideInInspector]
	public Vector3 LastStablePos = Vector3.zero;
	private float LastStablePos_Timer;
	
	float ZPos;
	
	[HideInInspector]
	public bool isGrounded;
	
	private int DoJump = 0;
	private int DoDoubleJump = 0;
	private int DoDoubleJumpSpinReset = 0;
	
	private float jumpspeed = 0;
	private float JumpIncrease = 0;
	
	private float JumpIncreaseTime = 0;
	
	private float fallspeed;
	
	private int walltouch = 0;
	private float wallreleaseDelay = 0;
	private int walltouch_forAnim = 0;
	
	public bool isDead = false;
	private bool DoHover = false;
	
	public float DoSlow = 0;
	
	float GlitchHSVTimer;
	
	GameObject _TrailDustParticles;
	
	private float DashVal = 0;
	public ParticleSystem DashParticles;
	private ParticleSystem.EmissionModule DashParticles_EmissionModule;
	
	private bool DoDive = false;
	private bool DidDive = false;
	private int DiveBounces = 0;
	
	private float DoDiveDelay = 0;
	private int DoDive_PressedDown = 0;
	
	public ParticleSystem DiveParticles;
	private ParticleSystem.EmissionModule DiveParticles_EmissionModule;
	
	private float DoubleJumpRot = 0; float DoubleJumpDir;
	
	private int IsStandingOnPlatform_ID = -1;
	private int IsStandingOnPlatform_oldID = -1;
	private Platform IsStandingOnPlatform_Script;
	private Transform IsStandingOnPlatform_Transform;
	private Vector2 IsStandingOnPlatform_RelPos = Vector2.zero;
	
	public float CurrentlyPickingUpHeart = 0;
	public float CurrentlyPickingUpBomb = 0;
	public float CurrentlyPickingUpItem = 0;
	
	public Transform ToAttack;
	private float AttackTimer;
	
	public int DoDeterminedShots = 0;
	
	private float DoDmgBoost = 0;
	
	private float Do_SawMassacre = 0;
	public ParticleSystem SawMassacreParticles;
	private ParticleSystem.EmissionModule SawMassacreParticles_EmissionModule;
	private Vector2 SawMassacreDir = Vector2.zero, SawMassacreDirLerp = Vector2.zero;
	
	public int FuriousStacks = 0;
	public float FuriousTimer = 0;
	public int ToughCoinsStacks = 0;
	public float ToughCoinsTimer = 0;
	public float CacophonyTimer = 0;
	
	public int ActiveItemCooldown = 0;
	public int ActiveItemCooldownMax;
	private float ActiveItemCooldownTimer = 0;
	public string ActiveItemCooldownType = string.Empty;
	
	public bool SetInitialItemCD = false;
	
	private bool ShowActiveItemReady = false;
	
	public float Hit = 0; private float Hit_shakingTimer = 0; private Vector3 Hit_shakingVec = Vector3.zero;
	
	public float CritRing_Timer = 0, CritRing_FireRateScale = 0;
	
	public float Invincible = 0;
	
	public float DisableLava = 0;
	
	public RefractEffect _RefractEffect;
	
	private RaycastHit hit;
	public int AnimState = 0;
	
	public Transform _Animation_Parent;
	public Transform _Animation_Pivot;
	public Animation _Animation;
	public Transform _Animation_Transform;
	public Renderer _Animation_Renderer;
	
	private int DoXMirrorScaleDir = 1;
	
	private bool DoXMirrorScale;
	
	private float LandingSqueezeTime = 0;
	
	AnimationState runLeftState;
	AnimationState runRightState;
	
	float RunSpeed = 1; float IdleSpeed = 1;
	
	private float Skin_GlitchTimer = 0;
	private float Skin_GlitchVal = 0;
	
	private bool IsInLava = false;
	private Vector3 IsInLava_Pos = Vector3.zero;
	private float IsInLava_Timer = 0;
	
	Vector3 Rope_Pos = Vector3.zero;
	float Rope_Dist = 0;
	float Rope_Anim = 0;
	
	public bool WentThroughPortalAnim = false;
	public float WentThroughPortalAnim_Timer = 0;
	private Vector3 WentThroughPortalAnim_Pos = Vector3.zero;
	
	float BombShake = 0;
	
	private bool DoLavaParticles = true;
	
	private bool LaserCannonIsRunning = false;
	
	/// <summary>
	/// _Character is set from spawn data index 3 when that entry exists; otherwise it stays 0.
	/// </summary>
	public int _Character = 0,
				_CharLevel = 0;
	public string _CharacterName = string.Empty, __Skin = string.Empty;
	public Color _Color;
	/// <summary>
	/// _HSV_Value holds the raw hue from spawn data, and the owner rebroadcasts it through
	/// DoSetColor.
	/// </summary>
	public float _HSV_Value = 0, __SkinColor = 0, __SkinIntensity;
	
	float ShowStats_Timer = 0;
	
	int RndShotSeed = 0;
	
	int LavaBootsNumb = 0;
	float SpiderStickToCeilingDelay = 0;
	Vector3 SpiderStickToCeiling = Vector3.zero;
	bool SpiderStickToCeilingAnim = false;
	
	bool CrazyBombs = false;
	float CrazyBombsMsgTimer = 0;
	
	public string RandomUpgradeWhat = string.Empty;
	
	float PlasmaGunTimer = 0;
	
	int NibbleRnd = -1;
	
	Transform Nibble_BodypartsFolder = null;
	
	private float BoostedJumps_Val = 0;
	private bool  BoostedJumps_Active = false;
	
//////////////// LOCAL VARIABLES END ////////////////	
	
	void Awake(){
		
		_PhotonView = GetComponent<PhotonView>();
		
		MyFunctions.PlayerComponents[] arr = new MyFunctions.PlayerComponents[MainNetwork.PlayersComponents.Length];
		arr = MainNetwork.PlayersComponents;
		 
		// Copies the registry into a list so this player can be appended; writing the array back
		// means each Awake grows the registry by one entry.
		List<MyFunctions.PlayerComponents> list = new List<MyFunctions.PlayerComponents>(arr);
		 
		MyFunctions.PlayerComponents PlayerComponents = new MyFunctions.PlayerComponents(transform, _PhotonView, this);
		list.Add(PlayerComponents);
		  
		arr = list.ToArray();
		MainNetwork.PlayersComponents = arr;
		
		// Spawn data layout: [0] hue as float, [1] display name, [2] local player index, and an
		// optional [3] character index.
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0){
			
			// Full-saturation hue moved 35% toward white; hue 0 gives pure red (1,0,0), which
			// becomes (1,0.35,0.35).
			_Color = Color.Lerp(Color.HSVToRGB((float)_PhotonView.instantiationData[0], 1, 1), Color.white, 0.35f);
			_HSV_Value = (float)_PhotonView.instantiationData[0];
			
			gameObject.name = (string)_PhotonView.instantiationData[1];
			
			LocalPlayer = (int)_PhotonView.instantiationData[2];
			
			if (_PhotonView.instantiationData.Length > 3)
				_Character = (int)_PhotonView.instantiationData[3];				
		}
		
		// Only the first local player on the owning client becomes MyPlayer, so a second local
		// player on the same machine never replaces it.
		if (_PhotonView.isMine && LocalPlayer == 0){
			
			MainNetwork.MyPlayer = transform;
			MainNetwork.MyPlayerScript = GetComponent<Player>();
			MainNetwork.MyPlayerPhotonView = GetComponent<PhotonView>();
			
		}
	}
	
	void Start (){
	
		_PlayerStats = GetComponent<PlayerStats>();
		_PlayerItems = GetComponent<PlayerItems>();
		
		_Transform = transform;
		_CharacterController = GetComponent<CharacterController>();
		LastTouchY = _Transform.position.y;
		
		// _Animation must be assigned before Start, or this line fails.
		_Animation_Transform = _Animation.transform;
		
		LastPos = _Transform.position;
		
		// Every player copy, local or remote, is kept under the shared players container.
		_Transform.parent = MainNetwork._Players;
		
		// Unity Color subtraction works per channel, so a fully opaque color keeps its hue with
		// alpha 1 - 0.89 = 0.11.
		PlayerName.color = _Color - new Color(0,0,0,0.89f);
		
		PlayerName.text = gameObject.name;
		
		// The host tag is added only in a real online session when this copy's owner is the master
		// client.
		if (_PhotonView.owner.IsMasterClient && !PhotonNetwork.offlineMode){
			PlayerName.text = "<color=#7272729D><size=15>[Host]</size></color>\n" + gameObject.name;
		}
		
		DiveParticles.startColor = _Color;
		DiveParticles_EmissionModule = DiveParticles.emission;
	
		DashParticles.startColor = _Color;
		DashParticles_EmissionModule = DashParticles.emission;
	
		SawMassacreParticles.startColor = _Color;
		SawMassacreParticles_EmissionModule = SawMassacreParticles.emission;
		
		OwnerID = _PhotonView.owner.ID;
		
		_MoveInterpolate = _Animation_Parent.GetComponent<MoveInterpolate>();
		
		// The lookup key is z rounded to the nearest 100: z=240 gives 2.4, rounded to 2, key 200;
		// z=260 gives key 300.
		if (LevelMaster._LevelSettings_Hash.ContainsKey(Mathf.RoundToInt(transform.position.z/100) * 100)){
			
			Current_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z/100) * 100];
			
			// Only the owning client points the global LevelMaster._LevelSettings at this level;
			// remote copies just keep their own reference.
			if (_PhotonView.isMine)
				LevelMaster._LevelSettings = Current_LevelSettings;
			
		}
		
		HeartsEffect.SetActive(false);
		
		_PlayerItems.PlayerButtonGuide_Script.LocalPlayer = LocalPlayer;
		
		PlayerTrailParticles.startColor = Color.Lerp(_Color, Color.white, 0.2f);
		
		if (_PhotonView.isMine){
			
			if (LocalPlayer == 0){
				
				// This local string shadows the int field _Character; a saved name that is not in
				// the unlocked list falls back to "Chap".
				string _Character = PlayerPrefs.GetString("PlayerChar", "Chap");
				
				if (!ES3.Load<List<string>>("UnlockedChars_V2", MainNetwork._ES3Settings).Contains(_Character)){
					_Character = "Chap";
				}
				
				// The level key is the name plus "Level_V2", for example "ChapLevel_V2", with 0
				// when nothing is saved.
				int _CharacterLevel = ES3.Load<int>(_Character+"Level_V2", 0, MainNetwork._ES3Settings);
				
				// PhotonTargets.All also runs the RPC on this client, so local and remote copies
				// set up the character the same way.
				_PhotonView.RPC("DoSetChar", PhotonTargets.All, _Character, _CharacterLevel);
				
				_PhotonView.RPC("DoSetSkin", PhotonTargets.All, PlayerPrefs.GetString("PlayerSkin", "Default"), PlayerPrefs.GetFloat("SkinColor", 0), PlayerPrefs.GetFloat("SkinIntensity", 1));
				
			} else {
				//SECOND PLAYER CHAR
				
				int _ChapLevel = ES3.Load<int>("ChapLevel_V2", 0, MainNetwork._ES3Settings);
				// A second local player always uses Chap with Chap's saved level and the default
				// skin, whatever the saved preferences say.
				_PhotonView.RPC("DoSetChar", PhotonTargets.All, "Chap", _ChapLevel);
				
				_PhotonView.RPC("DoSetSkin", PhotonTargets.All, "Default", 0f, 1f);
			}
			
			// Sends the hue read in Awake so every copy applies the same color.
			_PhotonView.RPC("DoSetColor", PhotonTargets.All, _HSV_Value);
			
			// Runs only on the owning client, after the character and skin RPCs have been sent.
			DoSetStats(false);
			
		} else {
			
			// Remote copies take their motion from network updates, so the physics controller is
			// removed and MoveInterpolate smooths toward received positions at speed 30.
			Destroy(_CharacterController);
			_MoveInterpolate.enabled = true;
			
			_MoveInterpolate.SmoothLerpSpeed = 30;
			
			// The boosted-jump ramp is hidden on remote copies.
			_PlayerItems.BoostedJumpsRamp_Renderer.enabled = false;
		}
		
		// Each player copy spawns its own position indicator from Resources, attached to the
		// animation parent and tinted with the player color.
		GameObject _PositionIndicator = ((GameObject)Instantiate(Resources.Load("PositionIndicator"), transform.position, Quaternion.identity));
		_PositionIndicator.GetComponent<PositionIndicator>()._Parent = _Animation_Parent;
		_PositionIndicator.GetComponent<PositionIndicator>()._Color = _Color;
		_PositionIndicator.GetComponent<PositionIndicator>().IsPlayer = true;
		
		// Unlike DoSetStats above, this runs for every copy, owned or remote.
		_PlayerStats.SetStats(false);
	}
}
