/*
 * Draws the in-game HUD with Unity's immediate-mode GUI while the client is joined to a Photon
 * room and a level is loaded. It shows the room map with room-type icons and an animated player
 * marker, the stats panel with the active-item cooldown, chat, the boss bar or run timer, the item
 * and coin drop selectors, and the game-over or ending screens. Update advances the timers and
 * fades that OnGUI reads, and eases MapPosLerped toward _MapPos, which OnGUI writes while drawing
 * the current room. The map comes from the static LevelArray collections filled by other code;
 * SetVisitedLevels turns them into the MinBotLeft/MaxTopRight bounds that anchor the map. Start
 * must run first, because OnGUI indexes CharacterList and MapPlayerAnim when it draws the marker.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class IngameGui : MonoBehaviour
{
	/// <summary>
	/// User HUD scale. OnGUI multiplies it by 0.8 and by the villain override factor, so the
	/// default of 1 draws at 0.8 of the 1080-line reference size.
	/// </summary>
	public static float GuiScale = 1f;
	public static bool ShowFps = false;
	/// <summary>
	/// Fps_Timer is the Time.time at which the current one-second sample ends, Fps_Count counts
	/// frames inside that sample, and Fps holds the last finished count that OnGUI prints.
	/// </summary>
	private float Fps_Timer;
	private int Fps_Count;
	private int Fps;
	public float bla;
	public float blaB;
	public Color bla3;
	public Vector2 bla2 = Vector2.zero;
	/// <summary>
	/// Grid positions of every room in the level. OnGUI reads LevelArray_Event,
	/// LevelArray_SomeSecret and LevelArray_LevelSettings with the same index, so these four lists
	/// must keep the same length and order.
	/// </summary>
	public static List<Vector2> LevelArray_Used = new List<Vector2>();
	public static HashSet<Vector2> LevelArray_Used_Hash = new HashSet<Vector2>();
	/// <summary>
	/// Connections sit halfway between the two rooms they join and have one half coordinate, e.g.
	/// (2.5, 3) joins (2, 3) and (3, 3). The _Hash sets hold the same positions for constant-time
	/// Contains checks.
	/// </summary>
	public static List<Vector2> LevelArray_Connections = new List<Vector2>();
	public static HashSet<Vector2> LevelArray_Connections_Hash = new HashSet<Vector2>();
	public static List<MyFunctions.RoomEvent> LevelArray_Event = new List<MyFunctions.RoomEvent>();
	public static List<int> LevelArray_SomeSecret = new List<int>();
	/// <summary>
	/// Rooms whose secret was already collected; OnGUI hides their question-mark marker.
	/// </summary>
	public static HashSet<Vector2> LevelArray_SomeSecretTaken_Hash = new HashSet<Vector2>();
	public static HashSet<Vector2> LevelArray_Visited_Hash = new HashSet<Vector2>();
	public static List<LevelSettings> LevelArray_LevelSettings = new List<LevelSettings>();
	/// <summary>
	/// Bounds set by SetVisitedLevels. The small map anchors MaxTopRight to the top-right corner,
	/// and the big map centres on the midpoint of the two.
	/// </summary>
	public static Vector2 MaxTopRight;
	public static Vector2 MinBotLeft;
	public static string PlayerStats = string.Empty;
	public static List<string> PlayerStats_Skills = new List<string>();
	public static string PlayerStats_New = string.Empty;
	public static float ShowNewStatsTimer = 0f;
	/// <summary>
	/// True while a local player holds the show-stats input. It makes SetStats(true) run once on
	/// the press and SetStats(false) once on the release, instead of on every OnGUI call.
	/// </summary>
	private bool DoSetFullPlayerStats;
	/// <summary>
	/// A negative width is the signal to remeasure: OnGUI then recomputes width and height from the
	/// stats text. x and y are rewritten on every OnGUI call.
	/// </summary>
	public static Rect PlayerStats_Rect = new Rect(50f, 30f, -1f, 200f);
	/// <summary>
	/// Index into MainNetwork.PlayersComponents of the player whose stats panel is drawn.
	/// </summary>
	public static int PlayerStatsToShow = 0;
	public static bool ShowBossHP = false;
	/// <summary>
	/// Boss health as a fraction of 1; it scales a 400-unit-wide bar, so 0.25 fills 100 units.
	/// </summary>
	public static float BossHP = 0f;
	public static string BossName = string.Empty;
	/// <summary>
	/// Eases toward ItemToDrop so the drop carousel slides rather than jumps.
	/// </summary>
	private float ItemToDrop_lerp;
	/// <summary>
	/// One-shot step requests set in Update from horizontal input and cleared by OnGUI once it
	/// applies them.
	/// </summary>
	private bool ItemToDrop_Left;
	private bool ItemToDrop_Right;
	/// <summary>
	/// Repeat delay for held input, so a held stick steps about once every 0.1 seconds.
	/// </summary>
	private float ItemToDrop_InputDelay;
	/// <summary>
	/// Selected slot in the item carousel, or, in coin mode, the number of coins to drop minus one.
	/// </summary>
	public static int ItemToDrop = 0;
	public static string FullChat = string.Empty;
	public static string ChatMsg = string.Empty;
	/// <summary>
	/// Seconds of chat visibility left. Alpha equals this value, so chat is fully opaque until the
	/// last second and then fades out.
	/// </summary>
	public static float ChatFade = 1f;
	/// <summary>
	/// Remembers that the main menu was open, so chat can be hidden at once when the menu closes.
	/// </summary>
	private bool ChatFade_MenuClosed;
	/// <summary>
	/// Full-screen overlay colour. It is drawn only while alpha is above zero, and alpha is driven
	/// by LevelLoadFade.
	/// </summary>
	public static Color ScreenFadeColor = new Color(0f, 0f, 0f, 0f);
	public static float LevelLoadFade = 0f;
	public static float ShowVolume = 0f;
	private bool ShowBigMap;
	/// <summary>
	/// Counts down one unit per second. While it is positive the big map stays open, and the
	/// destination arrows are withheld.
	/// </summary>
	public static float ShowBigMap_StillShowWhenEnterLevelWithEnemies = 0f;
	/// <summary>
	/// Dimming factor from 0 to 1 behind the big map. It moves 5 units per second, so a full fade
	/// takes 0.2 seconds.
	/// </summary>
	private float ShowBigMapBlackBG;
	private bool BigMapArrow_Up;
	private bool BigMapArrow_Down;
	private bool BigMapArrow_Left;
	private bool BigMapArrow_Right;
	public Font _Font;
	public Font _FontGamepad;
	public Texture ScreenBlendTex;
	public Texture GameOverTex;
	public Texture GameOverGlitchTex;
	public Texture GameOverGlitchQuestionTex;
	public Texture GameOverAboveTex;
	public Texture GameOverStatsBgTex;
	public Texture ThankYouForPlayingTex;
	public Texture PlayerVisibilityHelper;
	private bool ShowPlayerVisibilityHelper;
	/// <summary>
	/// Grows by 0.5 per second while every player is dead. Above 0 the red tint shows, from 1 to 2
	/// (2 to 4 seconds) the title and stats fade in, and above 2 the restart prompt fades in.
	/// </summary>
	public static float GameOverFade = 0f;
	/// <summary>
	/// Names of the children under the Player prefab's animation pivot, in order. Each position
	/// matches a player's _Character index and the matching frame array in MapPlayerAnim.
	/// </summary>
	private List<string> CharacterList;
	private List<Texture[]> MapPlayerAnim;
	private float MapPlayerAnimTimer;
	private float MapPlayerAnimPosY;
	private int MapPlayerAnimPosYState;
	/// <summary>
	/// Marker animation step. 0 resets, 1 squashes for 0.2 s, 2 stretches and hops for 0.4 s, 3
	/// squashes for 0.2 s, and 4 settles back to normal size. Writing 0 from elsewhere replays the
	/// sequence.
	/// </summary>
	public static int MapPlayerAnimState = 0;
	private float MapPlayerAnimScaleX = 1f;
	private float MapPlayerAnimScaleY = 1f;
	public Texture whitePixel;
	public Texture MapIcon;
	public Texture MapIcon_BG;
	public Texture MapIcon_Focus;
	public Texture NewArrow_Up;
	public Texture NewArrow_Down;
	public Texture NewArrow_Left;
	public Texture NewArrow_Right;
	public Texture MapIcon_Cleared;
	public Texture ConnectionLR;
	public Texture PlayerIcon;
	public Texture BossIcon;
	public Texture StartIcon;
	public Texture QuestionIcon;
	public Texture ShopIcon;
	public Texture HospitalIcon;
	public Texture ItemIcon;
	public Texture TreasureChestIcon;
	public Texture ChallengeIcon;
	public Texture ReviveIcon;
	public Texture Coin_WithOutline;
	public Texture Heart_WithOutline;
	public Texture Arrow;
	public Texture ActiveItemBG;
	public Texture ActiveItemLoadingBar;
	public Texture SlotMachine;
	public Texture LifeEater;
	public Texture CorruptPickupsDude;
	public Texture SkullDeal;
	public Texture ItemMachine;
	public Texture MapPlayerAnimShadow;
	/// <summary>
	/// GUI position of the current room's icon, assigned while that icon is drawn. It starts at (0,
	/// 9999) until the first map pass finds the room.
	/// </summary>
	private Vector2 _MapPos = Vector2.up * 9999f;
	private Vector2 MapPosLerped = Vector2.zero;
	/// <summary>
	/// Screen position of the local player; Unity's screen origin is at the bottom-left, so OnGUI
	/// flips y before drawing.
	/// </summary>
	private Vector3 PlayerScreenPos = Vector3.zero;
	public Texture VillainBlackFade;
	/// <summary>
	/// Alpha of a full-screen black overlay drawn near the top of the HUD, so later HUD elements
	/// paint over it.
	/// </summary>
	public static float VillainBlackFadeAlpha = 0f;
	/// <summary>
	/// At 1 this shrinks the HUD scale factor to the 1E-05 floor, so the HUD draws almost invisibly
	/// small. The floor keeps guiScale above zero, because OnGUI divides 1 by it.
	/// </summary>
	public static float VillainOverrideGui = 0f;
	public static float EndingBlackFade = 0f;

	/// <summary>
	/// Builds the marker animation tables. For each character name under the prefab's pivot, it
	/// loads every texture in Resources/MapPlayerAnim/&lt;name&gt;. A name with no textures gets an
	/// empty array, and OnGUI skips drawing the marker for it.
	/// </summary>
	private void Start()
	{
		this.MapPlayerAnim = new List<Texture[]>();
		this.CharacterList = new List<string>();
		GameObject playerPrefab = (GameObject)Resources.Load("Player");
		foreach (Transform transform in playerPrefab.GetComponent<Player>()._Animation_Pivot)
		{
			this.CharacterList.Add(transform.gameObject.name);
		}
		for (int i = 0; i < this.CharacterList.Count; i++)
		{
			UnityEngine.Object[] assets = Resources.LoadAll("MapPlayerAnim/" + this.CharacterList[i], typeof(Texture));
			Texture[] textures = new Texture[assets.Length];
			for (int j = 0; j < assets.Length; j++)
			{
				textures[j] = (Texture)assets[j];
			}
			this.MapPlayerAnim.Add(textures);
		}
	}

	private void Update()
	{
		// The fade only advances while the client is joined; leaving the room or any revived
		// player resets it to zero.
		if (PhotonNetwork.connectionStateDetailed == ClientState.Joined)
		{
			if (MainNetwork.AllPlayersDead)
			{
				IngameGui.GameOverFade += 0.5f * Time.deltaTime;
			}
			else
			{
				IngameGui.GameOverFade = 0f;
			}
		}
		else
		{
			IngameGui.GameOverFade = 0f;
		}
		if (IngameGui.ShowNewStatsTimer > 0f)
		{
			IngameGui.ShowNewStatsTimer -= Time.deltaTime;
			if (IngameGui.ShowNewStatsTimer <= 0f)
			{
				IngameGui.ShowNewStatsTimer = 0f;
			}
		}
		// The screen projection is needed only while the visibility helper is drawn.
		if (MainNetwork.MyPlayer != null && this.ShowPlayerVisibilityHelper)
		{
			this.PlayerScreenPos = Cam._Camera.WorldToScreenPoint(MainNetwork.MyPlayer.position);
		}
		// DoDropItem above zero means a drop selector is open. Both step flags are cleared first,
		// so a request lasts one Update unless OnGUI has already consumed it.
		if (MainNetwork.MyPlayer != null && MainNetwork.DoDropItem > 0)
		{
			this.ItemToDrop_Left = false;
			this.ItemToDrop_Right = false;
			if (MyInputManager.Input_MoveDir[0].x > 0f && this.ItemToDrop_InputDelay <= 0f)
			{
				this.ItemToDrop_Right = true;
				this.ItemToDrop_InputDelay = 0.1f;
			}
			if (MyInputManager.Input_MoveDir[0].x < 0f && this.ItemToDrop_InputDelay <= 0f)
			{
				this.ItemToDrop_Left = true;
				this.ItemToDrop_InputDelay = 0.1f;
			}
			this.ItemToDrop_InputDelay -= Time.deltaTime;
			if (this.ItemToDrop_InputDelay <= 0f)
			{
				this.ItemToDrop_InputDelay = 0f;
			}
			// Lerp with t = 7·dt. At 60 frames per second t ≈ 0.117, so the carousel closes about
			// 12% of the remaining gap each frame.
			this.ItemToDrop_lerp = Mathf.Lerp(this.ItemToDrop_lerp, (float)IngameGui.ItemToDrop, Time.deltaTime * 7f);
		}
		if (IngameGui.ChatFade > 0f)
		{
			IngameGui.ChatFade -= Time.deltaTime;
			if (IngameGui.ChatFade <= 0f)
			{
				IngameGui.ChatFade = 0f;
			}
		}
		// While the menu is open, chat is held at 6.5 s so it stays fully visible. The first frame
		// after closing drops it to 0, hiding chat at once instead of fading.
		if (MainMenu.Open)
		{
			IngameGui.ChatFade = 6.5f;
			this.ChatFade_MenuClosed = true;
		}
		else if (this.ChatFade_MenuClosed)
		{
			this.ChatFade_MenuClosed = false;
			IngameGui.ChatFade = 0f;
		}
		// The decrement comes before the copy, so the last frame writes a value at or below zero
		// and the OnGUI overlay check stops drawing.
		if (IngameGui.LevelLoadFade > 0f)
		{
			IngameGui.LevelLoadFade -= Time.deltaTime;
			IngameGui.ScreenFadeColor.a = IngameGui.LevelLoadFade;
		}
		if (IngameGui.ShowVolume > 0f)
		{
			IngameGui.ShowVolume -= Time.deltaTime;
		}
		// Frames are counted until Fps_Timer passes; then the count is published, reset, and a new
		// one-second window begins.
		if (IngameGui.ShowFps)
		{
			if (Time.time >= this.Fps_Timer)
			{
				this.Fps = this.Fps_Count;
				this.Fps_Count = 0;
				this.Fps_Timer = Time.time + 1f;
			}
			else
			{
				this.Fps_Count++;
			}
		}
		if (this.ShowBigMap)
		{
			this.ShowBigMapBlackBG = Mathf.Clamp01(this.ShowBigMapBlackBG + Time.deltaTime * 5f);
		}
		else
		{
			this.ShowBigMapBlackBG = Mathf.Clamp01(this.ShowBigMapBlackBG - Time.deltaTime * 5f);
		}
		IngameGui.ShowBigMap_StillShowWhenEnterLevelWithEnemies = Mathf.Clamp01(IngameGui.ShowBigMap_StillShowWhenEnterLevelWithEnemies - Time.deltaTime);
		// Eases the drawn marker toward the current room icon at 8·dt per frame. OnGUI snaps it
		// when the gap exceeds 100 units.
		this.MapPosLerped = Vector2.Lerp(this.MapPosLerped, this._MapPos, 8f * Time.deltaTime);
		// State 0 resets the marker to neutral scale and height and starts state 1 with a 0.2 s
		// timer.
		if (IngameGui.MapPlayerAnimState == 0)
		{
			this.MapPlayerAnimScaleX = 1f;
			this.MapPlayerAnimScaleY = 1f;
			this.MapPlayerAnimPosY = 0f;
			this.MapPlayerAnimPosYState = 0;
			this.MapPlayerAnimTimer = 0.2f;
			IngameGui.MapPlayerAnimState = 1;
		}
		if (IngameGui.MapPlayerAnimState == 1)
		{
			this.MapPlayerAnimTimer -= Time.deltaTime;
			if (this.MapPlayerAnimTimer <= 0f)
			{
				this.MapPlayerAnimTimer = 0.4f;
				IngameGui.MapPlayerAnimState = 2;
			}
			// Squash pose: width eases toward 1.2 and height toward 0.8.
			this.MapPlayerAnimScaleX = Mathf.Lerp(this.MapPlayerAnimScaleX, 1.2f, 10f * Time.deltaTime);
			this.MapPlayerAnimScaleY = Mathf.Lerp(this.MapPlayerAnimScaleY, 0.8f, 10f * Time.deltaTime);
		}
		if (IngameGui.MapPlayerAnimState == 2)
		{
			this.MapPlayerAnimTimer -= Time.deltaTime;
			if (this.MapPlayerAnimTimer <= 0f)
			{
				this.MapPlayerAnimTimer = 0.2f;
				IngameGui.MapPlayerAnimState = 3;
				this.MapPlayerAnimPosY = 0f;
			}
			// Hop: the height rises 5 units per second to 1 (about 0.2 s), then falls back and is
			// held at 0. OnGUI multiplies it by 20, giving a peak of 20 units.
			if (this.MapPlayerAnimPosYState == 0)
			{
				this.MapPlayerAnimPosY += 5f * Time.deltaTime;
				if (this.MapPlayerAnimPosY >= 1f)
				{
					this.MapPlayerAnimPosYState = 1;
				}
			}
			if (this.MapPlayerAnimPosYState == 1)
			{
				this.MapPlayerAnimPosY -= 5f * Time.deltaTime;
				if (this.MapPlayerAnimPosY <= 0f)
				{
					this.MapPlayerAnimPosY = 0f;
				}
			}
			// Stretch pose during the hop: width eases toward 0.8 and height toward 1.3.
			this.MapPlayerAnimScaleX = Mathf.Lerp(this.MapPlayerAnimScaleX, 0.8f, 10f * Time.deltaTime);
			this.MapPlayerAnimScaleY = Mathf.Lerp(this.MapPlayerAnimScaleY, 1.3f, 10f * Time.deltaTime);
		}
		if (IngameGui.MapPlayerAnimState == 3)
		{
			this.MapPlayerAnimTimer -= Time.deltaTime;
			if (this.MapPlayerAnimTimer <= 0f)
			{
				this.MapPlayerAnimTimer = 0f;
				IngameGui.MapPlayerAnimState = 4;
			}
			this.MapPlayerAnimScaleX = Mathf.Lerp(this.MapPlayerAnimScaleX, 1.2f, 10f * Time.deltaTime);
			this.MapPlayerAnimScaleY = Mathf.Lerp(this.MapPlayerAnimScaleY, 0.8f, 10f * Time.deltaTime);
		}
		// Final state with no timer: the scale eases back to 1 at 4·dt and stays there until the
		// state is reset.
		if (IngameGui.MapPlayerAnimState == 4)
		{
			this.MapPlayerAnimScaleX = Mathf.Lerp(this.MapPlayerAnimScaleX, 1f, 4f * Time.deltaTime);
			this.MapPlayerAnimScaleY = Mathf.Lerp(this.MapPlayerAnimScaleY, 1f, 4f * Time.deltaTime);
		}
	}

	/// <summary>
	/// Runs several times per frame, once per GUI event. It draws in two passes with different
	/// GUI.matrix scales: first the map at its own zoom, then the rest of the HUD at the normal
	/// scale.
	/// </summary>
	public void OnGUI()
	{
		// Level_ID of -1 means no level is loaded; nothing is drawn then, and SetVisitedLevels
		// bounds are not used.
		if (PhotonNetwork.connectionStateDetailed != ClientState.Joined || LevelMaster.Level_ID == -1)
		{
			return;
		}
		// Snaps the marker when its target jumps far, e.g. when the map recentres or switches
		// between small and big views, instead of sliding it across the screen.
		if (Vector2.Distance(this.MapPosLerped, this._MapPos) > 100f)
		{
			this.MapPosLerped = this._MapPos;
		}
		if (this.ShowPlayerVisibilityHelper)
		{
			GUI.color = Color.Lerp(MainNetwork.MyPlayerScript._Color, Color.white, 0.5f) - new Color(0f, 0f, 0f, 0.1f);
			// A square 200/700 of the screen height on a side, centred on the player. For a
			// 1400-pixel-tall screen it is 400 pixels wide and offset 200 left and up. The y is
			// flipped from bottom-left to top-left origin.
			GUI.DrawTexture(new Rect(this.PlayerScreenPos.x - (float)Screen.height / 700f * 100f, (float)Screen.height - this.PlayerScreenPos.y - (float)Screen.height / 700f * 100f, (float)Screen.height / 700f * 200f, (float)Screen.height / 700f * 200f), this.PlayerVisibilityHelper, ScaleMode.StretchToFill);
		}
		if (IngameGui.VillainBlackFadeAlpha > 0f)
		{
			GUI.color = new Color(0f, 0f, 0f, IngameGui.VillainBlackFadeAlpha);
			GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), this.VillainBlackFade, ScaleMode.StretchToFill);
		}
		if (IngameGui.ScreenFadeColor.a > 0f)
		{
			GUI.color = IngameGui.ScreenFadeColor;
			GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), this.ScreenBlendTex, ScaleMode.StretchToFill);
		}
		// The big map shows while the player is porting or while the post-entry countdown is still
		// running.
		this.ShowBigMap = false;
		if (Portal.PlayerIsPorting || IngameGui.ShowBigMap_StillShowWhenEnterLevelWithEnemies > 0f)
		{
			this.ShowBigMap = true;
		}
		// Always drawn; with ShowBigMapBlackBG at 0 its alpha is 0, and at full fade it is 0.4
		// black.
		GUI.color = new Color(0f, 0f, 0f, this.ShowBigMapBlackBG * 0.4f);
		GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), this.whitePixel, ScaleMode.StretchToFill);
		if (MainNetwork.IsEndingScene && !MainNetwork.AllPlayersDead)
		{
			IngameGui.VillainOverrideGui = 1f;
		}
		// Worked example: GuiScale 1 and no override gives guiScale 0.8, zoom 1.25 and scale =
		// Screen.height/1080·0.8. On 1920×1080 that is 0.8, so the virtual width is 2400. The big
		// map forces zoom 0.4, giving scale 2.5 and a virtual width of 768.
		float guiScale = IngameGui.GuiScale * Mathf.Clamp(1f - IngameGui.VillainOverrideGui, 1E-05f, 1f);
		guiScale *= 0.8f;
		float zoom = 1f / guiScale;
		if (this.ShowBigMap)
		{
			zoom = 0.4f;
		}
		float scale = (float)Screen.height / 1080f / zoom;
		float screenWidth = (float)Screen.width * (1f / scale);
		float screenHeight = (float)Screen.height * (1f / scale);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f * scale, 1f * scale, 1f));
		// Unrotated base matrix, restored after each RotateAroundPivot so a rotation does not leak
		// into later icons.
		Matrix4x4 matrix = GUI.matrix;
		GUI.skin.font = this._Font;
		this.BigMapArrow_Up = false;
		this.BigMapArrow_Down = false;
		this.BigMapArrow_Left = false;
		this.BigMapArrow_Right = false;
		// Small map: MaxTopRight maps to the right screen edge and the top. Big map: the midpoint
		// of the bounds maps to the screen centre.
		Vector2 mapCenter = Vector2.zero;
		mapCenter = IngameGui.MaxTopRight;
		if (this.ShowBigMap)
		{
			mapCenter = Vector2.Lerp(IngameGui.MinBotLeft, IngameGui.MaxTopRight, 0.5f);
		}
		// Smallest y among big-map icons, used to place the hint text just above the map.
		float topMostIconY = 9999f;
		// Map cell size 52×39. Grid units are multiplied by it, with y negated because grid y
		// points up and GUI y points down.
		Vector2 iconSize = new Vector2(40f, 30f) * 1.3f;
		Vector2 connectionFrom = Vector2.zero;
		bool fromVisible = false;
		Vector2 connectionTo = Vector2.zero;
		bool toVisible = false;
		int connectionCount = IngameGui.LevelArray_Connections.Count;
		int connectionIndex = 0;
		// Connectors are drawn first so room icons paint over them. On levels with LevelIndex 0 no
		// map is drawn.
		while (connectionIndex < connectionCount && LevelMaster.LevelIndex > 0)
		{
			// Recovers both rooms from the half coordinate. Floor(v − 0.1) equals Floor(v) only
			// for a fractional part of at least 0.1, i.e. a .5 axis. (2.5, 3) gives from (2, 3)
			// and to (3, 3); for the whole axis, Floor(2.9) is 2, not 3, so 3 stays unchanged.
			connectionFrom = IngameGui.LevelArray_Connections[connectionIndex];
			if (Mathf.Floor(connectionFrom.x - 0.1f) == Mathf.Floor(connectionFrom.x))
			{
				connectionFrom.x = Mathf.Floor(connectionFrom.x);
			}
			if (Mathf.Floor(connectionFrom.y - 0.1f) == Mathf.Floor(connectionFrom.y))
			{
				connectionFrom.y = Mathf.Floor(connectionFrom.y);
			}
			connectionTo = IngameGui.LevelArray_Connections[connectionIndex];
			if (Mathf.Floor(connectionTo.x - 0.1f) == Mathf.Floor(connectionTo.x))
			{
				connectionTo.x = Mathf.Floor(connectionTo.x + 1f);
			}
			if (Mathf.Floor(connectionTo.y - 0.1f) == Mathf.Floor(connectionTo.y))
			{
				connectionTo.y = Mathf.Floor(connectionTo.y + 1f);
			}
			// An end counts as shown if it was visited, or if it sits next to a visited room
			// through a connection. This is the same rule that reveals room icons, and both ends
			// must pass.
			fromVisible = false;
			toVisible = false;
			if (IngameGui.LevelArray_Visited_Hash.Contains(connectionFrom))
			{
				fromVisible = true;
			}
			else if (IngameGui.LevelArray_Visited_Hash.Contains(connectionFrom + Vector2.right) && IngameGui.LevelArray_Connections_Hash.Contains(connectionFrom + Vector2.right * 0.5f))
			{
				fromVisible = true;
			}
			else if (IngameGui.LevelArray_Visited_Hash.Contains(connectionFrom + Vector2.left) && IngameGui.LevelArray_Connections_Hash.Contains(connectionFrom + Vector2.left * 0.5f))
			{
				fromVisible = true;
			}
			else if (IngameGui.LevelArray_Visited_Hash.Contains(connectionFrom + Vector2.up) && IngameGui.LevelArray_Connections_Hash.Contains(connectionFrom + Vector2.up * 0.5f))
			{
				fromVisible = true;
			}
			else if (IngameGui.LevelArray_Visited_Hash.Contains(connectionFrom + Vector2.down) && IngameGui.LevelArray_Connections_Hash.Contains(connectionFrom + Vector2.down * 0.5f))
			{
				fromVisible = true;
			}
			if (IngameGui.LevelArray_Visited_Hash.Contains(connectionTo))
			{
				toVisible = true;
			}
			else if (IngameGui.LevelArray_Visited_Hash.Contains(connectionTo + Vector2.right) && IngameGui.LevelArray_Connections_Hash.Contains(connectionTo + Vector2.right * 0.5f))
			{
				toVisible = true;
			}
			else if (IngameGui.LevelArray_Visited_Hash.Contains(connectionTo + Vector2.left) && IngameGui.LevelArray_Connections_Hash.Contains(connectionTo + Vector2.left * 0.5f))
			{
				toVisible = true;
			}
			else if (IngameGui.LevelArray_Visited_Hash.Contains(connectionTo + Vector2.up) && IngameGui.LevelArray_Connections_Hash.Contains(connectionTo + Vector2.up * 0.5f))
			{
				toVisible = true;
			}
			else if (IngameGui.LevelArray_Visited_Hash.Contains(connectionTo + Vector2.down) && IngameGui.LevelArray_Connections_Hash.Contains(connectionTo + Vector2.down * 0.5f))
			{
				toVisible = true;
			}
			if (fromVisible && toVisible)
			{
				Vector2 connectionPos = new Vector2(screenWidth + (IngameGui.LevelArray_Connections[connectionIndex].x - mapCenter.x) * iconSize.x, -(IngameGui.LevelArray_Connections[connectionIndex].y - mapCenter.y) * iconSize.y);
				// Small map: inset 4% from the right and 3% from the top. Big map: shifted by half
				// the screen so the bounds midpoint lands at the centre.
				if (!this.ShowBigMap)
				{
					connectionPos.x -= screenWidth * 0.04f;
					connectionPos.y += screenHeight * 0.03f;
				}
				else
				{
					connectionPos.x -= screenWidth * 0.5f;
					connectionPos.y += screenHeight * 0.5f;
				}
				float connectionScale = 1f;
				GUI.color = new Color(0.4f, 0.4f, 0.4f, 0.8f);
				// The 44×33 connector is centred on a cell placed at the half position, so it sits
				// between the two room icons.
				GUI.DrawTexture(new Rect(connectionPos.x + iconSize.x * 0.5f - 44f * connectionScale * 0.5f, connectionPos.y + iconSize.y * 0.5f - 33f * connectionScale * 0.5f, 44f * connectionScale, 33f * connectionScale), this.ConnectionLR, ScaleMode.StretchToFill);
			}
			connectionIndex++;
		}
		// Brightness rule: 1 for visited rooms, 0.3 for unvisited rooms linked to a visited
		// neighbour, and 0 (hidden) otherwise. Secret-type rooms stay hidden even when adjacent.
		float iconBrightness = 1f;
		int roomCount = IngameGui.LevelArray_Used.Count;
		int roomIndex = 0;
		while (roomIndex < roomCount && LevelMaster.LevelIndex > 0)
		{
			if (IngameGui.LevelArray_Visited_Hash.Contains(IngameGui.LevelArray_Used[roomIndex]))
			{
				iconBrightness = 1f;
			}
			else
			{
				bool neighbourVisited = false;
				if (IngameGui.LevelArray_Connections_Hash.Contains(IngameGui.LevelArray_Used[roomIndex] + Vector2.right * 0.5f) && IngameGui.LevelArray_Visited_Hash.Contains(IngameGui.LevelArray_Used[roomIndex] + Vector2.right))
				{
					neighbourVisited = true;
				}
				else if (IngameGui.LevelArray_Connections_Hash.Contains(IngameGui.LevelArray_Used[roomIndex] + Vector2.left * 0.5f) && IngameGui.LevelArray_Visited_Hash.Contains(IngameGui.LevelArray_Used[roomIndex] + Vector2.left))
				{
					neighbourVisited = true;
				}
				else if (IngameGui.LevelArray_Connections_Hash.Contains(IngameGui.LevelArray_Used[roomIndex] + Vector2.up * 0.5f) && IngameGui.LevelArray_Visited_Hash.Contains(IngameGui.LevelArray_Used[roomIndex] + Vector2.up))
				{
					neighbourVisited = true;
				}
				else if (IngameGui.LevelArray_Connections_Hash.Contains(IngameGui.LevelArray_Used[roomIndex] + Vector2.down * 0.5f) && IngameGui.LevelArray_Visited_Hash.Contains(IngameGui.LevelArray_Used[roomIndex] + Vector2.down))
				{
					neighbourVisited = true;
				}
				if (neighbourVisited)
				{
					iconBrightness = 0.3f;
					if (IngameGui.LevelArray_Event[roomIndex].Name == "SecretRoom" || IngameGui.LevelArray_Event[roomIndex].Name == "Faily" || IngameGui.LevelArray_Event[roomIndex].Name == "Quick" || IngameGui.LevelArray_Event[roomIndex].Name == "Nibble")
					{
						iconBrightness = 0f;
					}
				}
				else
				{
					iconBrightness = 0f;
				}
				// Before LevelIndex 6, any player with the Map stat sets every unvisited room to
				// 0.3. This runs after the adjacency rule, so it also reveals unlinked and
				// secret-type rooms.
				if (LevelMaster.LevelIndex < 6)
				{
					foreach (MyFunctions.PlayerComponents components in MainNetwork.PlayersComponents)
					{
						if (components._Player._PlayerStats.Map)
						{
							iconBrightness = 0.3f;
							break;
						}
					}
				}
			}
			// Rooms with these two event names never appear on the map, whatever their visit
			// state.
			if (IngameGui.LevelArray_Event[roomIndex].Name == "Tutorial" || IngameGui.LevelArray_Event[roomIndex].Name == "Villain")
			{
				iconBrightness = 0f;
			}
			if (iconBrightness > 0f)
			{
				Vector2 iconPos = new Vector2(screenWidth + (IngameGui.LevelArray_Used[roomIndex].x - mapCenter.x) * iconSize.x, -(IngameGui.LevelArray_Used[roomIndex].y - mapCenter.y) * iconSize.y);
				if (!this.ShowBigMap)
				{
					iconPos.x -= screenWidth * 0.04f;
					iconPos.y += screenHeight * 0.03f;
				}
				else
				{
					iconPos.x -= screenWidth * 0.5f;
					iconPos.y += screenHeight * 0.5f;
					// Big-map icons are 0.15 brighter. Visited rooms reach 1.15 and neighbours
					// 0.45, so the brightness ≥ 1 check below still selects only visited rooms.
					iconBrightness += 0.15f;
				}
				if (this.ShowBigMap)
				{
					GUI.color = new Color(0f, 0f, 0f, 1f);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon_BG, ScaleMode.StretchToFill);
					if (topMostIconY > iconPos.y)
					{
						topMostIconY = iconPos.y;
					}
				}
				// Base tint is half the brightness in grey, e.g. a big-map neighbour at 0.45 draws
				// at 0.225 grey.
				GUI.color = new Color(0.5f * iconBrightness, 0.5f * iconBrightness, 0.5f * iconBrightness, 1f);
				GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
				// The room property "<viewID>CurrentLevel" holds the local player's room position.
				// The match records _MapPos and overlays a highlight that pulses between 0.7 and
				// 0.85 strength.
				if ((Vector2)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "CurrentLevel"] == IngameGui.LevelArray_Used[roomIndex])
				{
					this._MapPos = iconPos;
					GUI.color = new Color(1f, 1f, 1f, 0.6f) * (0.7f + Mathf.PingPong(Time.time * 0.3f, 0.15f));
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
				}
				// Each event type tints the cell, then draws a glyph whose alpha follows the
				// room's brightness, so dim neighbours show faint glyphs.
				if (IngameGui.LevelArray_Event[roomIndex].Name == "Start")
				{
					GUI.color = new Color(0.3f, 0.3f, 0.3f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 19.25f, iconPos.y + 1f, 38.5f, 32.4f), this.StartIcon, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "Boss")
				{
					GUI.color = new Color(0.65f, 0.25f, 0.25f, 0.5f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0.8f, 0f, 0f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 15.75f, iconPos.y + 7f, 31.5f, 26.4f), this.BossIcon, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "Shop")
				{
					GUI.color = new Color(0.25f, 0.45f, 0.65f, 0.5f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0f, 0.65f, 1f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 15.75f, iconPos.y + 7f, 31.5f, 26.4f), this.ShopIcon, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "ItemMachine")
				{
					GUI.color = new Color(0.25f, 0.5f, 0.65f, 0.5f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0f, 0.85f, 1f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 15.5f, iconPos.y + 13f - 6f, 31f, 26f), this.ItemMachine, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "Hospital")
				{
					GUI.color = new Color(0.6f, 0f, 0.4f, 0.5f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0.8f, 0f, 0.743529439f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 15.75f, iconPos.y + 6f, 31.5f, 27f), this.HospitalIcon, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "SkullDeal")
				{
					GUI.color = new Color(0.6f, 0f, 0.4f, 0.5f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0.9f, 0f, 0.8364706f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 11f, iconPos.y + 12.5f - 5f, 22f, 25f), this.SkullDeal, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "SecretRoom" || IngameGui.LevelArray_Event[roomIndex].Name == "Faily" || IngameGui.LevelArray_Event[roomIndex].Name == "Quick" || IngameGui.LevelArray_Event[roomIndex].Name == "Nibble")
				{
					GUI.color = new Color(0.3f, 0f, 0.8f, 0.5f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					// The arrow points from this room toward the position in the event's Option. x
					// is negated and 90 degrees are subtracted before rotating; 57.29578 converts
					// radians to degrees. The pivot is multiplied by scale because the rotation is
					// applied on top of the scaling matrix.
					Vector2 arrowDir = ((Vector2)IngameGui.LevelArray_Event[roomIndex].Option - IngameGui.LevelArray_Used[roomIndex]).normalized;
					arrowDir.x *= -1f;
					GUI.color = new Color(0.6f, 0.2f, 1f, 0.8f * iconBrightness);
					GUIUtility.RotateAroundPivot(Mathf.Atan2(arrowDir.y, arrowDir.x) * 57.29578f - 90f, new Vector2(iconPos.x + iconSize.x * 0.5f - 21f + 21f, iconPos.y + 21f) * scale);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 21f, iconPos.y - 13f, 42f, 42f), this.Arrow, ScaleMode.StretchToFill);
					GUI.matrix = matrix;
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "ItemRoom" || IngameGui.LevelArray_Event[roomIndex].Name == "3ItemsRoom")
				{
					GUI.color = new Color(0.7f, 0.55f, 0f, 0.9f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0.3f, 0.2f, 0f, 0.2f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 26.25f, iconPos.y - 5f, 52.5f, 45f), this.TreasureChestIcon, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "CorruptRoom")
				{
					GUI.color = new Color(0.25f, 0f, 1f, 0.9f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0.3f, 0.2f, 0f, 0.2f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 26.25f, iconPos.y - 5f, 52.5f, 45f), this.TreasureChestIcon, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "ChallengeItemRoom")
				{
					GUI.color = new Color(0.2f, 0.2f, 0.2f, 0.7f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.3f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 26.25f, iconPos.y - 5f, 52.5f, 45f), this.TreasureChestIcon, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "TimedChallenge")
				{
					GUI.color = new Color(0.65f, 0.45f, 0.25f, 0.5f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0.8f, 0.5f, 0f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 12.5f, iconPos.y + 6f, 25f, 28.8f), this.ChallengeIcon, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "SlotMachine")
				{
					GUI.color = new Color(0.2f, 0.45f, 0.2f, 0.9f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(0.372f, 0.744f, 0.372f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 10.575f, iconPos.y - 5f + 12f, 21.15f, 24.675f), this.SlotMachine, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "LifeEater")
				{
					GUI.color = new Color(0.7137255f, 0f, 0.34117648f, 0.9f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(1f, 0.1f, 0.1f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 14f, iconPos.y - 15f + 19f, 28f, 30f), this.LifeEater, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Event[roomIndex].Name == "CorruptPickups")
				{
					GUI.color = new Color(0.65882355f, 0f, 0.8f, 0.9f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x, iconPos.y, iconSize.x, iconSize.y), this.MapIcon, ScaleMode.StretchToFill);
					GUI.color = new Color(1f, 0f, 0.6431373f, 0.8f * iconBrightness);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 14f, iconPos.y - 13.5f + 20f, 28f, 27f), this.CorruptPickupsDude, ScaleMode.StretchToFill);
				}
				// Only one marker is drawn: an untaken secret question mark first, else an item
				// marker (skipped in shops), else a treasure chest. Each wobbles between −10 and
				// +10 degrees, from (−0.5 + smoothstep) · 20.
				if (IngameGui.LevelArray_SomeSecret[roomIndex] == 1 && !IngameGui.LevelArray_SomeSecretTaken_Hash.Contains(IngameGui.LevelArray_Used[roomIndex]))
				{
					GUI.color = new Color(0.8f, 0.8f, 0.8f, 1f);
					GUIUtility.RotateAroundPivot((-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 1.3f, 1f))) * 20f, new Vector2(iconPos.x + iconSize.x * 0.5f - 21f + 21f, iconPos.y + 1f + 17.4f) * scale);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 21f, iconPos.y + 1f, 42f, 34.8f), this.QuestionIcon, ScaleMode.StretchToFill);
					GUI.matrix = matrix;
				}
				else if (IngameGui.LevelArray_LevelSettings[roomIndex].ItemsCount > 0 && IngameGui.LevelArray_Event[roomIndex].Name != "Shop")
				{
					GUI.color = new Color(1f, 0.807843149f, 0f, 0.8f * iconBrightness);
					GUIUtility.RotateAroundPivot((-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 2f + 0.5f, 1f))) * 20f, new Vector2(iconPos.x + iconSize.x * 0.5f - 21f + 21f, iconPos.y + 1f + 17.4f) * scale);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 21f, iconPos.y + 1f, 42f, 34.8f), this.ItemIcon, ScaleMode.StretchToFill);
					GUI.matrix = matrix;
				}
				else if (IngameGui.LevelArray_LevelSettings[roomIndex].TreasureChestsCount > 0)
				{
					GUI.color = new Color(1f, 0.807843149f, 0f, 0.8f * iconBrightness);
					GUIUtility.RotateAroundPivot((-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 2f + 0.5f, 1f))) * 20f, new Vector2(iconPos.x + iconSize.x * 0.5f - 21f + 21f, iconPos.y + 1f + 17.4f) * scale);
					GUI.DrawTexture(new Rect(iconPos.x + iconSize.x * 0.5f - 21f, iconPos.y + 1f, 42f, 34.8f), this.TreasureChestIcon, ScaleMode.StretchToFill);
					GUI.matrix = matrix;
				}
				// Heart and coin badges appear only on visited rooms, the only ones whose
				// brightness reaches 1.
				if (iconBrightness >= 1f)
				{
					if (IngameGui.LevelArray_LevelSettings[roomIndex].HeartsCount > 0)
					{
						GUI.color = Color.Lerp(Color.HSVToRGB(Mathf.PingPong(Time.time * 0.5f, 1f), 1f, 1f), new Color(1f, 1f, 0f), 0.5f);
						GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f * iconBrightness);
						GUI.DrawTexture(new Rect(iconPos.x + 4f, iconPos.y + 4f, 15.15f, 12.9f), this.Heart_WithOutline, ScaleMode.StretchToFill);
					}
					if (IngameGui.LevelArray_LevelSettings[roomIndex].CoinsCount > 0)
					{
						GUI.color = Color.Lerp(Color.HSVToRGB(Mathf.PingPong(Time.time * 0.5f + 0.5f, 1f), 1f, 1f), new Color(1f, 1f, 0f), 0.5f);
						GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f * iconBrightness);
						GUI.DrawTexture(new Rect(iconPos.x + iconSize.x - 4f - 11f, iconPos.y + 4f, 10.8f, 12f), this.Coin_WithOutline, ScaleMode.StretchToFill);
					}
				}
			}
			roomIndex++;
		}
		if (MainNetwork.MyPlayer != null && LevelMaster.LevelIndex > 0)
		{
			// Destination arrows are drawn only on the big map after the post-entry countdown
			// ends. One arrow is drawn for each connection leading out of the current room,
			// bobbing outward.
			if (this.ShowBigMap && IngameGui.ShowBigMap_StillShowWhenEnterLevelWithEnemies <= 0f)
			{
				GUI.color = Color.Lerp(MainNetwork.MasterClientPlayerScript._Color, Color.white * 0.97f, Mathf.PingPong(Time.time * 3.5f, 1f));
				float arrowScale = 0.95f + Mathf.PingPong(Time.time * 3f, 1f) * 0.1f;
				float arrowOffset = 0.2f + Mathf.PingPong(Time.time * 2f, 1f) * 0.3f;
				if (IngameGui.LevelArray_Connections_Hash.Contains((Vector2)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "CurrentLevel"] + Vector2.up * 0.5f))
				{
					GUI.DrawTexture(new Rect(this._MapPos.x + 26f - 15f, this._MapPos.y + 17f - 30f * arrowScale * 0.5f - 19f - 8f * arrowOffset, 30f, 30f * arrowScale), this.NewArrow_Up, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Connections_Hash.Contains((Vector2)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "CurrentLevel"] + Vector2.down * 0.5f))
				{
					GUI.DrawTexture(new Rect(this._MapPos.x + 26f - 15f, this._MapPos.y + 17f - 30f * arrowScale * 0.5f + 24f + 8f * arrowOffset, 30f, 30f * arrowScale), this.NewArrow_Down, ScaleMode.StretchToFill);
				}
				// Horizontal arrows bob half a cycle out of phase with the vertical ones.
				arrowOffset = 0.2f + Mathf.PingPong(Time.time * 2f + 0.5f, 1f) * 0.3f;
				if (IngameGui.LevelArray_Connections_Hash.Contains((Vector2)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "CurrentLevel"] + Vector2.left * 0.5f))
				{
					GUI.DrawTexture(new Rect(this._MapPos.x + 26f - 30f * arrowScale * 0.5f - 26f - 8f * arrowOffset, this._MapPos.y + 17f - 15f + 2f, 30f * arrowScale, 30f), this.NewArrow_Left, ScaleMode.StretchToFill);
				}
				if (IngameGui.LevelArray_Connections_Hash.Contains((Vector2)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "CurrentLevel"] + Vector2.right * 0.5f))
				{
					GUI.DrawTexture(new Rect(this._MapPos.x + 26f - 30f * arrowScale * 0.5f + 26f + 8f * arrowOffset, this._MapPos.y + 17f - 15f + 2f, 30f * arrowScale, 30f), this.NewArrow_Right, ScaleMode.StretchToFill);
				}
			}
			// The marker follows MapPosLerped, not _MapPos, so it glides between rooms. It uses
			// the master client's character and colour, so every client shows the host's marker.
			float playerIconSize = 42f;
			GUI.color = new Color(0f, 0f, 0f, 0.4f);
			GUI.DrawTexture(new Rect(this.MapPosLerped.x + 26f - playerIconSize * 0.5f, this.MapPosLerped.y + 17f - playerIconSize * 0.5f, playerIconSize, playerIconSize), this.MapPlayerAnimShadow, ScaleMode.StretchToFill);
			int playerIconOffsetY = 0;
			// Per-character vertical nudges in GUI units, added to the marker's y so differently
			// shaped frames sit alike on the cell.
			if (this.CharacterList[MainNetwork.MasterClientPlayerScript._Character] == "Baby")
			{
				playerIconOffsetY = -3;
			}
			if (this.CharacterList[MainNetwork.MasterClientPlayerScript._Character] == "Quick")
			{
				playerIconOffsetY = -1;
			}
			if (this.CharacterList[MainNetwork.MasterClientPlayerScript._Character] == "Croc")
			{
				playerIconOffsetY = -2;
			}
			if (this.CharacterList[MainNetwork.MasterClientPlayerScript._Character] == "Igor")
			{
				playerIconOffsetY = -2;
			}
			if (this.CharacterList[MainNetwork.MasterClientPlayerScript._Character] == "Faily")
			{
				playerIconOffsetY = -6;
			}
			if (this.CharacterList[MainNetwork.MasterClientPlayerScript._Character] == "Luna")
			{
				playerIconOffsetY = -3;
			}
			float animSpeed = 1f;
			GUI.color = MainNetwork.MasterClientPlayerScript._Color - new Color(0f, 0f, 0f, 0.1f);
			if (this.MapPlayerAnim[MainNetwork.MasterClientPlayerScript._Character].Length > 0)
			{
				// The frame index is round(Repeat(t·23, n − 1)), about 23 frames per second. With
				// 8 frames the value sweeps [0, 7), and rounding gives indices 0 to 7, where 0 and
				// 7 each last half as long.
				GUI.DrawTexture(new Rect(this.MapPosLerped.x + 26f - playerIconSize * this.MapPlayerAnimScaleX * 0.5f, this.MapPosLerped.y + 17f - playerIconSize * this.MapPlayerAnimScaleY * 0.5f - this.MapPlayerAnimPosY * 20f + (float)playerIconOffsetY, playerIconSize * this.MapPlayerAnimScaleX, playerIconSize * this.MapPlayerAnimScaleY), this.MapPlayerAnim[MainNetwork.MasterClientPlayerScript._Character][Mathf.RoundToInt(Mathf.Repeat(Time.time * 23f * animSpeed, (float)(this.MapPlayerAnim[MainNetwork.MasterClientPlayerScript._Character].Length - 1)))], ScaleMode.StretchToFill);
			}
		}
		// The hint is placed 130 units plus a cell height above the highest big-map icon.
		if (this.ShowBigMap)
		{
			GUI.skin.label.alignment = TextAnchor.LowerCenter;
			GUI.skin.label.fontSize = 20;
			string hintText = string.Empty;
			// Only the host picks the destination. Its binding is found by reflecting
			// MyInputManager's public fields and reading the first string in the array named for
			// the active input type: 0 for keyboard, 1 for gamepad.
			if (PhotonNetwork.isMasterClient)
			{
				MyInputManager inputManager = GameObject.Find("MainNetwork/InputManager").GetComponent<MyInputManager>();
				FieldInfo[] inputFields = inputManager.GetComponent<MyInputManager>().GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
				hintText = "Choose your destination!\nPress ";
				string keyName = string.Empty;
				foreach (FieldInfo field in inputFields)
				{
					if ((MyInputManager.PlayerInputType[0] == 0 && field.Name == "Input_Keyboard_Confirm") || (MyInputManager.PlayerInputType[0] == 1 && field.Name == "Input_Gamepad_Confirm"))
					{
						string[] keys = (string[])field.GetValue(inputManager.GetComponent<MyInputManager>());
						keyName = keys[0];
						break;
					}
				}
				if (keyName != string.Empty)
				{
					hintText += "<size=30>";
					// Gamepad names are turned into icon glyphs by MainMenu.GamepadInputToIcon and
					// enlarged to size 50. Keyboard names are shown as text.
					if (MyInputManager.PlayerInputType[0] == 1)
					{
						hintText = string.Concat(new string[]
						{
							hintText,
							"(<size=50>",
							MainMenu.GamepadInputToIcon(keyName),
							"</size>)"
						});
					}
					else
					{
						hintText = hintText + "(" + keyName + ")";
					}
					hintText += "</size>";
				}
				// Gamepad players also get their jump binding as a second way to leave.
				if (MyInputManager.PlayerInputType[0] == 1)
				{
					hintText += " or ";
					keyName = string.Empty;
					foreach (FieldInfo field in inputFields)
					{
						if (MyInputManager.PlayerInputType[0] == 1 && field.Name == "Input_Gamepad_Jump")
						{
							string[] keys = (string[])field.GetValue(inputManager.GetComponent<MyInputManager>());
							keyName = keys[0];
							break;
						}
					}
					if (keyName != string.Empty)
					{
						hintText += "<size=30>";
						hintText = string.Concat(new string[]
						{
							hintText,
							"(<size=50>",
							MainMenu.GamepadInputToIcon(keyName),
							"</size>)"
						});
						hintText += "</size>";
					}
				}
				hintText += " to exit the portal.";
			}
			else
			{
				hintText = "Wait for the Host Player\nto lead the way...";
			}
			GUI.skin.font = this._FontGamepad;
			// Four black copies offset by one unit diagonally form an outline before the main text
			// is drawn on top.
			GUI.color = new Color(0f, 0f, 0f, 1f);
			GUI.Label(new Rect(-1f, topMostIconY - iconSize.y - 130f - 1f, screenWidth, 150f), hintText);
			GUI.Label(new Rect(1f, topMostIconY - iconSize.y - 130f - 1f, screenWidth, 150f), hintText);
			GUI.Label(new Rect(-1f, topMostIconY - iconSize.y - 130f + 1f, screenWidth, 150f), hintText);
			GUI.Label(new Rect(1f, topMostIconY - iconSize.y - 130f + 1f, screenWidth, 150f), hintText);
			if (PhotonNetwork.isMasterClient)
			{
				// The host's hint pulses between white and translucent grey; other clients see a
				// steady dim grey.
				GUI.color = Color.Lerp(Color.white, new Color(0.8f, 0.8f, 0.8f, 0.8f), Mathf.PingPong(Time.time, 1f));
			}
			else
			{
				GUI.color = new Color(0.8f, 0.8f, 0.8f, 0.6f);
			}
			GUI.Label(new Rect(0f, topMostIconY - iconSize.y - 130f, screenWidth, 150f), hintText);
			GUI.skin.font = this._Font;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}
		// Second pass: scale = Screen.height/1080·guiScale, independent of the big-map zoom, and
		// the virtual screen size is recomputed to match.
		scale = (float)Screen.height / 1080f / (1f / guiScale);
		screenWidth = (float)Screen.width * (1f / scale);
		screenHeight = (float)Screen.height * (1f / scale);
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f * scale, 1f * scale, 1f));
		// When a locally owned player first holds show-stats, that player's full stats are built
		// and selected. On release, the short stats of local player 0 return. Each change sets
		// width to −1 so the panel is remeasured.
		bool showStatsHeld = false;
		foreach (MyFunctions.PlayerComponents components in MainNetwork.PlayersComponents)
		{
			if (components._PhotonView.isMine && MyInputManager.Input_ShowStats[components._Player.LocalPlayer])
			{
				showStatsHeld = true;
				if (!this.DoSetFullPlayerStats)
				{
					this.DoSetFullPlayerStats = true;
					IngameGui.PlayerStats_Rect.width = -1f;
					components._Player._PlayerStats.SetStats(true);
					IngameGui.PlayerStatsToShow = Array.IndexOf<MyFunctions.PlayerComponents>(MainNetwork.PlayersComponents, components);
				}
			}
		}
		if (!showStatsHeld && this.DoSetFullPlayerStats)
		{
			this.DoSetFullPlayerStats = false;
			foreach (MyFunctions.PlayerComponents components in MainNetwork.PlayersComponents)
			{
				if (components._PhotonView.isMine && components._Player.LocalPlayer == 0)
				{
					components._Player._PlayerStats.SetStats(false);
					IngameGui.PlayerStatsToShow = Array.IndexOf<MyFunctions.PlayerComponents>(MainNetwork.PlayersComponents, components);
					IngameGui.PlayerStats_Rect.width = -1f;
				}
			}
		}
		// Three corrections run every call: fall back to local player 0 when the selection is a
		// remote player, rebuild stats whose text is empty, and show full stats for the player
		// being customised in the hub.
		if (MainNetwork.PlayersComponents.Length > 0)
		{
			if (!MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._PhotonView.isMine)
			{
				foreach (MyFunctions.PlayerComponents components in MainNetwork.PlayersComponents)
				{
					if (components._PhotonView.isMine && components._Player.LocalPlayer == 0)
					{
						IngameGui.PlayerStatsToShow = Array.IndexOf<MyFunctions.PlayerComponents>(MainNetwork.PlayersComponents, components);
						IngameGui.PlayerStats_Rect.width = -1f;
					}
				}
			}
			if (MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.FullPlayerStats == string.Empty)
			{
				IngameGui.PlayerStats_Rect.width = -1f;
				MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.SetStats(false);
			}
			if (MainNetwork.DoCustomize != null && (MainNetwork.DoCustomizeWhat == "Hub_Character" || MainNetwork.DoCustomizeWhat == "Hub_Upgrade"))
			{
				foreach (MyFunctions.PlayerComponents components in MainNetwork.PlayersComponents)
				{
					if (components._PhotonView.isMine && components._Transform == MainNetwork.DoCustomize)
					{
						components._Player._PlayerStats.SetStats(true);
						IngameGui.PlayerStatsToShow = Array.IndexOf<MyFunctions.PlayerComponents>(MainNetwork.PlayersComponents, components);
						IngameGui.PlayerStats_Rect.width = -1f;
						break;
					}
				}
			}
			GUI.skin.label.fontSize = 0;
			GUI.color = new Color(1f, 1f, 1f, 1f);
			// The size is measured from FullPlayerStats_New while the width is negative, and the
			// result is kept until the next reset.
			if ((double)IngameGui.PlayerStats_Rect.width < 0.0)
			{
				IngameGui.PlayerStats_Rect.width = GUI.skin.label.CalcSize(new GUIContent(MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.FullPlayerStats_New)).x;
				IngameGui.PlayerStats_Rect.height = GUI.skin.label.CalcSize(new GUIContent(MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.FullPlayerStats_New)).y;
			}
			IngameGui.PlayerStats_Rect.x = screenWidth * 0.04f;
			IngameGui.PlayerStats_Rect.y = screenHeight * 0.03f;
			// The "new" text is shown for 5.5 seconds after ShowNewStatsTime, then the regular
			// text.
			if (Time.time - 5.5f < (float)MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.ShowNewStatsTime)
			{
				GUI.Label(IngameGui.PlayerStats_Rect, MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.FullPlayerStats_New);
			}
			else
			{
				GUI.Label(IngameGui.PlayerStats_Rect, MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.FullPlayerStats);
			}
			// The item box is 56·aspect + 14 wide with the icon inset 7 units. The cooldown bar to
			// its right has one 30-wide segment per charge, spaced 36 apart.
			if (MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.ActiveItemTex != null)
			{
				float itemAspect = (float)MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.ActiveItemTex.width / (float)MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.ActiveItemTex.height;
				GUI.color = new Color(1f, 1f, 1f, 0.33f);
				if (MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldown >= MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldownMax)
				{
					GUI.color = Color.Lerp(new Color(1f, 1f, 1f, 0.33f), new Color(1f, 1f, 1f, 0.5f), Mathf.PingPong(Time.time * 2f - 0.3f, 1f));
				}
				GUI.DrawTexture(new Rect(screenWidth * 0.04f, screenHeight * 0.03f + 30f, 56f * itemAspect + 7f + 7f, 70f), this.whitePixel, ScaleMode.StretchToFill);
				GUI.color = new Color(0.09f, 0.09f, 0.09f, 1f);
				GUI.DrawTexture(new Rect(screenWidth * 0.04f + 3f, screenHeight * 0.03f + 30f + 3f, 56f * itemAspect + 7f + 7f - 6f, 64f), this.whitePixel, ScaleMode.StretchToFill);
				GUI.color = new Color(0.84705883f, 0.4392157f, 0f, 1f);
				GUI.DrawTexture(new Rect(screenWidth * 0.04f + 7f, screenHeight * 0.03f + 30f + 7f, 56f * itemAspect, 56f), MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player._PlayerStats.ActiveItemTex_Filtered, ScaleMode.StretchToFill);
				GUI.color = new Color(1f, 1f, 1f, 0.33f);
				if (MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldown >= MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldownMax)
				{
					GUI.color = Color.Lerp(new Color(1f, 1f, 1f, 0.33f), new Color(1f, 1f, 1f, 0.5f), Mathf.PingPong(Time.time * 2f - 0.3f, 1f));
				}
				GUI.DrawTexture(new Rect(screenWidth * 0.04f + (56f * itemAspect + 7f + 7f) + 7f, screenHeight * 0.03f + 30f, (float)(MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldownMax * 36 + 7), 70f), this.whitePixel, ScaleMode.StretchToFill);
				GUI.color = new Color(0.09f, 0.09f, 0.09f, 1f);
				GUI.DrawTexture(new Rect(screenWidth * 0.04f + 3f + (56f * itemAspect + 7f + 7f) + 7f, screenHeight * 0.03f + 30f + 3f, (float)(MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldownMax * 36), 64f), this.whitePixel, ScaleMode.StretchToFill);
				GUI.color = new Color(0.6f, 0.6f, 0.6f, 1f);
				if (MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldown >= MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldownMax)
				{
					GUI.color = Color.Lerp(new Color(0.6f, 0.6f, 0.6f, 0.8f), Color.Lerp(new Color(0.84705883f, 0.4392157f, 0f, 0.8f), Color.white, 0.3f), Mathf.PingPong(Time.time * 2f, 1f));
				}
				// Segments beyond the current cooldown turn grey, and the grey colour carries to
				// later slots. With a max of 4 and a cooldown of 2.5, slots 0 and 1 stay lit and
				// slots 2 and 3 are grey.
				for (int slot = 0; slot < MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldownMax; slot++)
				{
					if ((float)(slot + 1) > MainNetwork.PlayersComponents[IngameGui.PlayerStatsToShow]._Player.ActiveItemCooldown)
					{
						GUI.color = new Color(0.3f, 0.3f, 0.3f, 0.9f);
					}
					GUI.DrawTexture(new Rect(screenWidth * 0.04f + 3f + (56f * itemAspect + 7f + 7f) + 7f + 4f + (float)slot * 36f, screenHeight * 0.03f + 30f + 3f + 4f, 30f, 56f), this.whitePixel, ScaleMode.StretchToFill);
				}
			}
			else
			{
				GUI.color = new Color(1f, 1f, 1f, 0.33f);
				GUI.DrawTexture(new Rect(screenWidth * 0.04f, screenHeight * 0.03f + 30f, 70f, 70f), this.whitePixel, ScaleMode.StretchToFill);
				GUI.color = new Color(0.09f, 0.09f, 0.09f, 1f);
				GUI.DrawTexture(new Rect(screenWidth * 0.04f + 3f, screenHeight * 0.03f + 30f + 3f, 64f, 64f), this.whitePixel, ScaleMode.StretchToFill);
				GUI.skin.label.fontSize = 30;
				GUI.color = new Color(0.4f, 0.4f, 0.4f, 1f);
				GUI.Label(new Rect(screenWidth * 0.04f + 3f + 56f + 7f + 7f + 8f, screenHeight * 0.03f + 32f, 400f, 200f), "No active item\nequipped");
			}
		}
		if (IngameGui.ShowFps)
		{
			GUI.skin.label.fontSize = 35;
			GUI.skin.label.alignment = TextAnchor.LowerRight;
			GUI.color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
			GUI.Label(new Rect(screenWidth - screenWidth * 0.04f - 300f, screenHeight - screenHeight * 0.03f - 60f, 300f, 60f), "FPS: " + this.Fps.ToString());
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}
		// The talk input opens the chat box by setting DoChat to 1.
		if (PhotonNetwork.connectionStateDetailed == ClientState.Joined && MainNetwork.MyPlayer != null && MyInputManager.Input_TalkUp[0])
		{
			MainNetwork.DoChat = 1;
		}
		GUI.skin.label.fontSize = 25;
		GUI.skin.label.alignment = TextAnchor.LowerLeft;
		// With the menu open, the backdrop is sized to the chat text, clamped to 500 wide and 300
		// high. Its negative height makes it grow upward from the bottom margin.
		if (MainMenu.Open && IngameGui.FullChat != string.Empty)
		{
			GUI.color = new Color(0.1f, 0.1f, 0.1f, 0.4f);
			GUI.DrawTexture(new Rect(new Rect(screenWidth * 0.04f - 20f - 2f, screenHeight - screenHeight * 0.03f - 2f, Mathf.Clamp(GUI.skin.label.CalcSize(new GUIContent(IngameGui.FullChat)).x, 0f, 500f) + 40f + 4f, -Mathf.Clamp(GUI.skin.label.CalcHeight(new GUIContent(IngameGui.FullChat), 500f), 0f, 300f) + 4f)), this.whitePixel, ScaleMode.StretchToFill);
			GUI.color = new Color(0.2f, 0.2f, 0.2f, 0.4f);
			GUI.DrawTexture(new Rect(new Rect(screenWidth * 0.04f - 20f, screenHeight - screenHeight * 0.03f, Mathf.Clamp(GUI.skin.label.CalcSize(new GUIContent(IngameGui.FullChat)).x, 0f, 500f) + 40f, -Mathf.Clamp(GUI.skin.label.CalcHeight(new GUIContent(IngameGui.FullChat), 500f), 0f, 300f))), this.whitePixel, ScaleMode.StretchToFill);
		}
		// RGB is 0.7·clamp(ChatFade − 6, 1, 99), so at 6.5 it is 0.7 grey; the alpha follows
		// ChatFade.
		GUI.color = new Color(0.7f * Mathf.Clamp(IngameGui.ChatFade - 6f, 1f, 99f), 0.7f * Mathf.Clamp(IngameGui.ChatFade - 6f, 1f, 99f), 0.7f * Mathf.Clamp(IngameGui.ChatFade - 6f, 1f, 99f), 1f * IngameGui.ChatFade);
		GUI.Label(new Rect(screenWidth * 0.04f, screenHeight - screenHeight * 0.03f - 300f, 500f, 300f), IngameGui.FullChat);
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		if (MainNetwork.MyPlayer != null && MainNetwork.DoChat > 0)
		{
			// For the first nine calls after opening, DoChat counts up and the message is cleared,
			// discarding any text that arrives in those calls.
			if (MainNetwork.DoChat < 10)
			{
				MainNetwork.DoChat++;
				IngameGui.ChatMsg = string.Empty;
			}
			GUI.skin.label.alignment = TextAnchor.LowerCenter;
			GUI.skin.label.fontSize = 32;
			GUI.color = new Color(0.7f, 0.7f, 0.7f, 1f);
			GUI.Label(new Rect(0f, screenHeight * 0.5f - 30f - 100f, screenWidth, 100f), "Type a Message!  " + IngameGui.ChatMsg.Length.ToString() + "/" + 100.ToString());
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.skin.textField.fontSize = 50;
			GUI.skin.label.fontSize = 50;
			GUI.skin.textField.alignment = TextAnchor.MiddleCenter;
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.SetNextControlName("Chat");
			// The field is as wide as the text plus 50, clamped to 80% of the screen, and holds at
			// most 100 characters. Focus is forced every call so typing always goes to it.
			IngameGui.ChatMsg = GUI.TextField(new Rect(screenWidth * 0.5f - Mathf.Clamp(GUI.skin.label.CalcSize(new GUIContent(IngameGui.ChatMsg)).x + 50f, 0f, screenWidth * 0.8f) * 0.5f, screenHeight * 0.5f - 30f, Mathf.Clamp(GUI.skin.label.CalcSize(new GUIContent(IngameGui.ChatMsg)).x + 50f, 0f, screenWidth * 0.8f), 60f), IngameGui.ChatMsg, 100);
			GUI.FocusControl("Chat");
			GUI.skin.textField.alignment = TextAnchor.UpperLeft;
			// Escape closes the box without sending. Return sends the text to all players, plus a
			// DoSqueeze RPC on the local player, only if it contains something other than spaces.
			if (Event.current.keyCode == KeyCode.Escape)
			{
				MainNetwork.DoChat = 0;
				GUI.UnfocusWindow();
			}
			else if (Event.current.keyCode == KeyCode.Return)
			{
				if (IngameGui.ChatMsg.Replace(" ", string.Empty) != string.Empty)
				{
					MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, new object[]
					{
						MainNetwork.MyPlayerPhotonView.viewID,
						IngameGui.ChatMsg,
						1f,
						true
					});
					MainNetwork.MyPlayerPhotonView.RPC("DoSqueeze", PhotonTargets.All, new object[]
					{
						2f
					});
				}
				MainNetwork.DoChat = 0;
				GUI.UnfocusWindow();
			}
		}
		if (IngameGui.ShowBossHP)
		{
			GUI.skin.label.fontSize = 40;
			GUI.color = new Color(1f, 0.3f, 0.3f, 1f);
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.Label(new Rect(screenWidth * 0.5f - 500f, 20f, 1000f, 50f), IngameGui.BossName);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			GUI.color = new Color(0f, 0f, 0f, 1f);
			// The black frame is 408×43 around a 400×35 dim red track. The fill width is
			// 400·BossHP, and its colour pulses toward white.
			GUI.DrawTexture(new Rect(screenWidth * 0.5f - 200f - 4f, 59f, 408f, 43f), this.whitePixel, ScaleMode.StretchToFill);
			GUI.color = new Color(1f, 0f, 0f, 0.3f);
			GUI.DrawTexture(new Rect(screenWidth * 0.5f - 200f, 63f, 400f, 35f), this.whitePixel, ScaleMode.StretchToFill);
			GUI.color = Color.Lerp(new Color(1f, 0f, 0f, 1f), Color.white, (-0.5f + Mathf.PingPong(-Time.time * 1.4f, 1f)) * 1.2f);
			GUI.DrawTexture(new Rect(screenWidth * 0.5f - 200f, 63f, 400f * IngameGui.BossHP, 35f), this.whitePixel, ScaleMode.StretchToFill);
		}
		else if (LevelMaster.LevelIndex > 0)
		{
			GUI.skin.label.fontSize = 40;
			// Multiplying the colour gives (0.55, 0.55, 0.55, 1.1), a grey timer.
			GUI.color = new Color(1f, 1f, 1f, 2f) * 0.55f;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.Label(new Rect(0f, 20f, screenWidth, 50f), "Time: " + MainNetwork.WorldTimer);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}
		if (MainNetwork.MyPlayer != null && MainNetwork.DoDropItem == 1)
		{
			// Item mode reads the player's owned items from the room property "<viewID>ItemList".
			// An empty list closes the selector, and ItemToDrop is reset when it points past the
			// end.
			short[] itemList = (short[])PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "ItemList"];
			if (itemList.Length == 0)
			{
				MainNetwork.DoDropItem = 0;
			}
			if (itemList.Length > 0)
			{
				if (IngameGui.ItemToDrop > itemList.Length - 1)
				{
					IngameGui.ItemToDrop = 0;
				}
				if (this.ItemToDrop_Left)
				{
					IngameGui.ItemToDrop = Mathf.Clamp(IngameGui.ItemToDrop - 1, 0, itemList.Length - 1);
					this.ItemToDrop_Left = false;
				}
				if (this.ItemToDrop_Right)
				{
					IngameGui.ItemToDrop = Mathf.Clamp(IngameGui.ItemToDrop + 1, 0, itemList.Length - 1);
					this.ItemToDrop_Right = false;
				}
				Texture icon = null;
				// Each icon sits 180·(item − ItemToDrop_lerp) from the centre, so the selection
				// slides to the middle. Eight dark copies offset by 8 units form an outline, then
				// a rainbow-tinted copy is drawn, 0.65 more transparent when unselected.
				for (int item = 0; item < itemList.Length; item++)
				{
					icon = (Texture)ItemList.Items[(int)itemList[item]]["IconTex"];
					GUI.color = new Color(0.3f, 0.3f, 0.3f, 1f);
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 8f - 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)) * 0.5f + 180f * (float)item - 180f * this.ItemToDrop_lerp, screenHeight * 0.5f - 8f - 75f, 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)), 150f), icon, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(screenWidth * 0.5f + 8f - 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)) * 0.5f + 180f * (float)item - 180f * this.ItemToDrop_lerp, screenHeight * 0.5f + 8f - 75f, 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)), 150f), icon, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 8f - 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)) * 0.5f + 180f * (float)item - 180f * this.ItemToDrop_lerp, screenHeight * 0.5f + 8f - 75f, 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)), 150f), icon, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(screenWidth * 0.5f + 8f - 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)) * 0.5f + 180f * (float)item - 180f * this.ItemToDrop_lerp, screenHeight * 0.5f - 8f - 75f, 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)), 150f), icon, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)) * 0.5f + 180f * (float)item - 180f * this.ItemToDrop_lerp, screenHeight * 0.5f + 8f - 75f, 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)), 150f), icon, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)) * 0.5f + 180f * (float)item - 180f * this.ItemToDrop_lerp, screenHeight * 0.5f - 8f - 75f, 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)), 150f), icon, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 8f - 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)) * 0.5f + 180f * (float)item - 180f * this.ItemToDrop_lerp, screenHeight * 0.5f - 75f, 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)), 150f), icon, ScaleMode.StretchToFill);
					GUI.DrawTexture(new Rect(screenWidth * 0.5f + 8f - 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)) * 0.5f + 180f * (float)item - 180f * this.ItemToDrop_lerp, screenHeight * 0.5f - 75f, 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)), 150f), icon, ScaleMode.StretchToFill);
					GUI.color = Color.HSVToRGB(Mathf.PingPong(Time.time * 0.1f + (float)item * 0.1f, 1f), 1f, 1f);
					if (item != IngameGui.ItemToDrop)
					{
						GUI.color -= new Color(0f, 0f, 0f, 0.65f);
					}
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)) * 0.5f + 180f * (float)item - 180f * this.ItemToDrop_lerp, screenHeight * 0.5f - 75f, 150f * ((float)icon.width * 1f / ((float)icon.height * 1f)), 150f), icon, ScaleMode.StretchToFill);
				}
				GUI.skin.label.fontSize = 1;
				GUI.skin.label.alignment = TextAnchor.LowerCenter;
				GUI.color = new Color(1f, 1f, 1f, 1f);
				GUI.Label(new Rect(0f, screenHeight * 0.5f - 75f - 600f, screenWidth, 550f), ItemList.GetStatText(itemList[IngameGui.ItemToDrop], 1.5f, 0f));
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
			}
		}
		if (MainNetwork.MyPlayer != null && MainNetwork.DoDropItem == 2)
		{
			// Coin mode reads the coin count from the room property "<viewID>Coins". ItemToDrop is
			// clamped to 0 through count − 1, and zero coins closes the selector.
			int coinCount = (int)PhotonNetwork.room.CustomProperties[MainNetwork.MyPlayerPhotonView.viewID.ToString() + "Coins"];
			if (coinCount == 0)
			{
				MainNetwork.DoDropItem = 0;
			}
			if (this.ItemToDrop_Left)
			{
				IngameGui.ItemToDrop = Mathf.Clamp(IngameGui.ItemToDrop - 1, 0, coinCount - 1);
				this.ItemToDrop_Left = false;
			}
			if (this.ItemToDrop_Right)
			{
				IngameGui.ItemToDrop = Mathf.Clamp(IngameGui.ItemToDrop + 1, 0, coinCount - 1);
				this.ItemToDrop_Right = false;
			}
			// The scatter is reseeded with a fixed value so coin positions stay identical on every
			// call, with no jitter. A seed drawn beforehand restores randomness for other code
			// afterwards.
			int randomSeed = UnityEngine.Random.Range(0, 99999);
			UnityEngine.Random.InitState(29);
			float coinScale = 1f;
			float coinSpread = 20f;
			// Pile k has k + 1 coins. Scale drops 0.025 per pile down to 0.7, and spread grows 2
			// per pile with a floor of 40. Random points are drawn for every pile but only the
			// selected pile is painted, so each pile's layout is independent of the selection.
			for (int coin = 0; coin < coinCount; coin++)
			{
				coinScale -= 0.025f;
				if (coinScale <= 0.7f)
				{
					coinScale = 0.7f;
				}
				coinSpread += 2f;
				for (int piece = 0; piece < coin + 1; piece++)
				{
					Vector2 insideUnitCircle = UnityEngine.Random.insideUnitCircle;
					insideUnitCircle *= Mathf.Clamp(coinSpread, 40f, 999f);
					if (coin == IngameGui.ItemToDrop)
					{
						GUI.color = Color.Lerp(Color.HSVToRGB(Mathf.PingPong(Time.time * 0.5f + (float)coin * 0.1f + (float)piece * 0.03f, 1f), 1f, 1f), new Color(1f, 1f, 0f), 0.5f);
						if (coin != IngameGui.ItemToDrop)
						{
							GUI.color -= new Color(0f, 0f, 0f, 0.65f);
						}
						GUI.DrawTexture(new Rect(screenWidth * 0.5f - 90f * coinScale * 0.5f + insideUnitCircle.x + 180f * (float)coin - 180f * IngameGui.ItemToDrop, screenHeight * 0.5f - 100f * coinScale * 0.5f + insideUnitCircle.y, 90f * coinScale, 100f * coinScale), this.Coin_WithOutline, ScaleMode.StretchToFill);
					}
				}
			}
			GUI.skin.label.alignment = TextAnchor.LowerCenter;
			GUI.skin.label.fontSize = 32;
			GUI.color = new Color(0.7f, 0.7f, 0.7f, 1f);
			GUI.Label(new Rect(0f, screenHeight * 0.5f - 75f - 300f - 70f, screenWidth, 550f), "Coins to drop:");
			GUI.skin.label.fontSize = 100;
			GUI.color = new Color(0.85f, 0.85f, 0.85f, 1f);
			// Shows the number of coins, one more than the zero-based ItemToDrop.
			GUI.Label(new Rect(0f, screenHeight * 0.5f - 75f - 300f, screenWidth, 550f), (IngameGui.ItemToDrop + 1).ToString());
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			UnityEngine.Random.InitState(randomSeed);
		}
		if (IngameGui.EndingBlackFade > 0f)
		{
			GUI.color = new Color(0f, 0f, 0f, IngameGui.EndingBlackFade);
			GUI.DrawTexture(new Rect(0f, 0f, screenWidth, screenHeight), this.whitePixel, ScaleMode.StretchToFill);
		}
		if (IngameGui.GameOverFade > 0f && LevelMaster.Level_ID != -1)
		{
			GUI.color = new Color(0.4f, 0f, 0f, Mathf.Clamp01(IngameGui.GameOverFade) * 0.4f);
			GUI.DrawTexture(new Rect(0f, 0f, screenWidth, screenHeight), this.whitePixel, ScaleMode.StretchToFill);
			// The title and stats are hidden while the main menu object is active. They fade in as
			// GameOverFade goes from 1 to 2, and the title wobbles ±1.5 degrees and pulses between
			// 0.99 and 1.01 in size.
			if (!MainNetwork._MainMenu.activeSelf)
			{
				GUI.color = new Color(1f, 1f, 1f, Mathf.Clamp01(IngameGui.GameOverFade - 1f));
				GUIUtility.RotateAroundPivot((-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 1f + 0.5f, 1f))) * 3f, new Vector2(screenWidth * 0.5f, screenHeight * 0.5f - 180f) * scale);
				float titleScale = 1f;
				titleScale = 0.99f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 0.51f, 1f)) * 0.02f;
				// The ending scene shows a rainbow thank-you title, the villain scene a glitch
				// title with a rainbow overlay, and otherwise the game-over title. The matrix is
				// restored before the texture above the title, so that texture is not rotated.
				if (MainNetwork.IsEndingScene)
				{
					Color color = Color.HSVToRGB(Mathf.Repeat(Time.time, 1f), 1f, 1f);
					color.a = Mathf.Clamp01(IngameGui.GameOverFade - 1f);
					GUI.color = color;
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 645.05005f * titleScale, screenHeight * 0.5f - 176.89f * titleScale - 284f, 1290.1001f * titleScale, 353.78f * titleScale), this.ThankYouForPlayingTex, ScaleMode.StretchToFill);
				}
				else if (MainNetwork.IsVillainScene)
				{
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 776f * titleScale, screenHeight * 0.5f - 112f * titleScale - 180f, 1552f * titleScale, 224f * titleScale), this.GameOverGlitchTex, ScaleMode.StretchToFill);
					Color color2 = Color.HSVToRGB(Mathf.Repeat(Time.time, 1f), 1f, 1f);
					color2.a = Mathf.Clamp01(IngameGui.GameOverFade - 1f);
					GUI.color = color2;
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 776f * titleScale, screenHeight * 0.5f - 112f * titleScale - 180f, 1552f * titleScale, 224f * titleScale), this.GameOverGlitchQuestionTex, ScaleMode.StretchToFill);
				}
				else
				{
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 776f * titleScale, screenHeight * 0.5f - 112f * titleScale - 180f, 1552f * titleScale, 224f * titleScale), this.GameOverTex, ScaleMode.StretchToFill);
					GUI.matrix = matrix;
					GUI.DrawTexture(new Rect(screenWidth * 0.5f - 251.2f, screenHeight * 0.5f - 20f - 250f, 502.4f, 40f), this.GameOverAboveTex, ScaleMode.StretchToFill);
				}
				GUI.matrix = matrix;
				// StartTime and DeathTime are stored as six comma-separated integers, passed in
				// order to DateTime(year, month, day, hour, minute, second). The playtime is their
				// difference plus Continue_TimeInterval.
				DateTime startTime = new DateTime(int.Parse(PlayerPrefs.GetString("StartTime").Split(new char[]
				{
					","[0]
				})[0]), int.Parse(PlayerPrefs.GetString("StartTime").Split(new char[]
				{
					","[0]
				})[1]), int.Parse(PlayerPrefs.GetString("StartTime").Split(new char[]
				{
					","[0]
				})[2]), int.Parse(PlayerPrefs.GetString("StartTime").Split(new char[]
				{
					","[0]
				})[3]), int.Parse(PlayerPrefs.GetString("StartTime").Split(new char[]
				{
					","[0]
				})[4]), int.Parse(PlayerPrefs.GetString("StartTime").Split(new char[]
				{
					","[0]
				})[5]));
				DateTime deathTime = new DateTime(int.Parse(PlayerPrefs.GetString("DeathTime").Split(new char[]
				{
					","[0]
				})[0]), int.Parse(PlayerPrefs.GetString("DeathTime").Split(new char[]
				{
					","[0]
				})[1]), int.Parse(PlayerPrefs.GetString("DeathTime").Split(new char[]
				{
					","[0]
				})[2]), int.Parse(PlayerPrefs.GetString("DeathTime").Split(new char[]
				{
					","[0]
				})[3]), int.Parse(PlayerPrefs.GetString("DeathTime").Split(new char[]
				{
					","[0]
				})[4]), int.Parse(PlayerPrefs.GetString("DeathTime").Split(new char[]
				{
					","[0]
				})[5]));
				TimeSpan playtime = deathTime - startTime;
				playtime += MainNetwork.Continue_TimeInterval;
				// Levels advanced is LevelIndex − 1. DamageDealt is stored as hundredths, so 12345
				// prints as 123.45.
				string statsText = string.Concat(new string[]
				{
					"Playtime: ",
					string.Format("{0:D2}:{1:D2}:{2:D2}", playtime.Hours, playtime.Minutes, playtime.Seconds),
					"\nLevels Advanced: ",
					(LevelMaster.LevelIndex - 1).ToString(),
					"\nEnemies Defeated: ",
					PlayerPrefs.GetInt("EnemiesDefeated").ToString(),
					"\nItems Aquired: ",
					PlayerPrefs.GetInt("ItemsAquired").ToString(),
					"\nCoins Collected: ",
					PlayerPrefs.GetInt("CoinsCollected").ToString(),
					"\nHearts Regained: ",
					PlayerPrefs.GetInt("HeartsRegained").ToString(),
					"\nBombs Used: ",
					PlayerPrefs.GetInt("BombsUsed").ToString(),
					"\nTimes Revived: ",
					PlayerPrefs.GetInt("TimesRevived").ToString(),
					"\nJumps: ",
					PlayerPrefs.GetInt("Jumps").ToString(),
					"\nShots Fired: ",
					PlayerPrefs.GetInt("ShotsFired").ToString(),
					"\nDamage Dealt: ",
					((float)PlayerPrefs.GetInt("DamageDealt") * 1f / 100f).ToString()
				});
				GUI.skin.label.alignment = TextAnchor.UpperCenter;
				GUI.skin.label.fontSize = 34;
				GUI.color = new Color(0f, 0f, 0f, Mathf.Clamp01(IngameGui.GameOverFade - 1f));
				// The backdrop is the measured text size plus 22 wide and plus 250 tall, centred
				// on the stats.
				GUI.DrawTexture(new Rect(screenWidth * 0.5f - (GUI.skin.label.CalcSize(new GUIContent(statsText)).x + 22f) * 0.5f, screenHeight * 0.5f - 110f - 2f, GUI.skin.label.CalcSize(new GUIContent(statsText)).x + 22f, GUI.skin.label.CalcSize(new GUIContent(statsText)).y + 250f), this.GameOverStatsBgTex, ScaleMode.StretchToFill);
				GUI.color = new Color(0f, 0f, 0f, Mathf.Clamp01(IngameGui.GameOverFade - 1f));
				// A black copy offset by 2 units gives the stats a drop shadow.
				GUI.Label(new Rect(2f, screenHeight * 0.5f - 110f + 2f, screenWidth, 1000f), statsText);
				GUI.color = new Color(0.5803922f, 0.33333334f, 0.30588236f, Mathf.Clamp01(IngameGui.GameOverFade - 1f));
				GUI.Label(new Rect(0f, screenHeight * 0.5f - 110f, screenWidth, 1000f), statsText);
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
			}
			// The restart prompt fades in once GameOverFade passes 2, about four seconds after
			// everyone dies. Only the host sees the key, found by the same reflection lookup as
			// the portal hint.
			if (IngameGui.GameOverFade > 2f)
			{
				GUI.color = Color.Lerp(Color.black, Color.white, 0.5f + Mathf.PingPong(Time.time, 1f) * 0.3f);
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.g, Mathf.Clamp01(IngameGui.GameOverFade - 2f));
				GUI.skin.font = this._FontGamepad;
				GUI.skin.label.fontSize = 40;
				if (PhotonNetwork.isMasterClient)
				{
					FieldInfo[] restartFields = GameObject.Find("MainNetwork/InputManager").GetComponent<MyInputManager>().GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
					string confirmKey = string.Empty;
					foreach (FieldInfo field in restartFields)
					{
						if ((MyInputManager.PlayerInputType[0] == 0 && field.Name == "Input_Keyboard_Confirm") || (MyInputManager.PlayerInputType[0] == 1 && field.Name == "Input_Gamepad_Confirm"))
						{
							string[] keys = (string[])field.GetValue(GameObject.Find("MainNetwork/InputManager").GetComponent<MyInputManager>());
							confirmKey = keys[0];
							break;
						}
					}
					GUI.color = Color.black;
					if (MyInputManager.PlayerInputType[0] == 1)
					{
						GUI.Label(new Rect(10f, screenHeight - 40f - 40f + 2f, screenWidth, 100f), "Press '<size=110>" + MainMenu.GamepadInputToIcon(confirmKey) + "</size>' to restart the game!");
					}
					else
					{
						GUI.Label(new Rect(10f, screenHeight - 40f + 2f, screenWidth, 100f), "Press '" + confirmKey + "' to restart the game!");
					}
					GUI.color = Color.Lerp(Color.black, Color.white, 0.5f + Mathf.PingPong(Time.time, 1f) * 0.3f);
					GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.g, Mathf.Clamp01(IngameGui.GameOverFade - 2f));
					if (MyInputManager.PlayerInputType[0] == 1)
					{
						GUI.Label(new Rect(10f, screenHeight - 40f - 40f, screenWidth, 100f), "Press '<size=110>" + MainMenu.GamepadInputToIcon(confirmKey) + "</size>' to restart the game!");
					}
					else
					{
						GUI.Label(new Rect(10f, screenHeight - 40f, screenWidth, 100f), "Press '" + confirmKey + "' to restart the game!");
					}
				}
				else
				{
					GUI.Label(new Rect(10f, screenHeight - 40f, screenWidth, 100f), "Wait for the host to restart the game.");
				}
			}
		}
	}

	/// <summary>
	/// Recomputes the map bounds from the rooms the map would reveal: visited rooms, and rooms
	/// linked by a connection to a visited neighbour. The bounds only change when this runs, so it
	/// must follow any change to the visited or connection sets.
	/// </summary>
	public static void SetVisitedLevels()
	{
		// The ±9999 starting values are replaced by the first qualifying room. If no room
		// qualifies they stay unchanged, apart from the x increment below.
		IngameGui.MaxTopRight = new Vector2(-9999f, -9999f);
		IngameGui.MinBotLeft = new Vector2(9999f, 9999f);
		int visibleCount = 0;
		foreach (Vector2 level in IngameGui.LevelArray_Used)
		{
			if (IngameGui.LevelArray_Visited_Hash.Contains(level) || (IngameGui.LevelArray_Connections_Hash.Contains(level + Vector2.left * 0.5f) && IngameGui.LevelArray_Visited_Hash.Contains(level + Vector2.left)) || (IngameGui.LevelArray_Connections_Hash.Contains(level + Vector2.right * 0.5f) && IngameGui.LevelArray_Visited_Hash.Contains(level + Vector2.right)) || (IngameGui.LevelArray_Connections_Hash.Contains(level + Vector2.up * 0.5f) && IngameGui.LevelArray_Visited_Hash.Contains(level + Vector2.up)) || (IngameGui.LevelArray_Connections_Hash.Contains(level + Vector2.down * 0.5f) && IngameGui.LevelArray_Visited_Hash.Contains(level + Vector2.down)))
			{
				if (level.x > IngameGui.MaxTopRight.x)
				{
					IngameGui.MaxTopRight.x = level.x;
				}
				if (level.y > IngameGui.MaxTopRight.y)
				{
					IngameGui.MaxTopRight.y = level.y;
				}
				if (level.x < IngameGui.MinBotLeft.x)
				{
					IngameGui.MinBotLeft.x = level.x;
				}
				if (level.y < IngameGui.MinBotLeft.y)
				{
					IngameGui.MinBotLeft.y = level.y;
				}
				visibleCount++;
			}
		}
		// Adds one column on the right. With visible x from 0 to 3, MaxTopRight.x is 4, so the
		// small map ends room 3's 52-wide icon at the right inset. On the big map the centre
		// becomes 2, so rooms 0 to 3 span the screen middle evenly.
		IngameGui.MaxTopRight.x = IngameGui.MaxTopRight.x + 1f;
		IngameGui.MaxTopRight.y = IngameGui.MaxTopRight.y;
	}
}
