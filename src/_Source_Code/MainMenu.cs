/*
 * Runs the main menu's per-frame state around the menu drawing. Start caches scene objects and
 * character textures, finds the current screen resolution's index, sets the network player name
 * and opens the "Main" menu. Update turns gamepad or keyboard input into navigation flags, follows
 * the Photon room state between lobby menus, plays the menu-switch wobble and logo glitch, and
 * sets up the camera for the lobby or pauses inside a level. It also rebuilds the edge colliders
 * and random background props whenever the screen or camera size changes. FixedUpdate pushes those
 * props away from a moving mouse.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
public partial class MainMenu : MonoBehaviour {
	public int bla;
	Vector3 MouseLastPos = Vector3.zero;
	public static bool Open;
	public static float EnableAgainDelay;
	private float test;
	string DebugSpawn = "";
	string PlayerName = "";
	public float bla2 = 1f;
	/// <summary>
	/// Vector2.down * 9999 marks "no button selected"; Update resets CurrentButton to this value on
	/// every menu switch unless SwitchMenuDontResetCurrentButton is set.
	/// </summary>
	private Vector2 CurrentButton = Vector2.down * 9999f;
	private Rect CurrentButtonRect = new Rect (0f, 0f, 0f, 0f);
	/// <summary>
	/// Cleared at the start of each Update's button pass, so it only holds buttons gathered during
	/// the current frame.
	/// </summary>
	private List<Vector2> AllButtons = new List<Vector2>();
	string GamepadButtonRestrictToDir = "";
	string GamepadButtonFix = "";
	string FindCurrentButton = "";
	string CurrentButtonName = "";
	Vector2 LastButton = Vector2.down * 9999f;

	string CurrentMenu = "";
	string SwitchMenu = "";
	float MatrixScaleX = 1f;
	float MatrixScaleY = 1f;
	float MatrixScaleVal = 1f;
	Transform _Transform;
	Transform _OuterColl;

	Color BGColor;
	public Color BGColorB, BGColorC;

	int OldScreenWidth;
	int OldScreenHeight;
	float OldOrthoSize;
	public ParticleSystem BgParticlesDust, BgParticlesQuads, BgParticlesGlitch, SelsaTixLogoParticles;
	public float Scale = 1f;

	string Region = "";

	public GameObject MouseThingyColl;
	public Transform MenuBgFade;

	MyInputManager _MyInputManager;
	bool SetRichPresenceLobby;
	public Font _Font;
	float ry;
	bool MouseClicked;
	bool GamepadJustPressed;
	bool GamepadButtonForward;
	bool GamepadButtonBackward;
	bool GamepadButtonLeft;
	bool GamepadButtonRight;
	int FindCurrentButtonAgainFix;

	/// <summary>
	/// Reset to -1 every Update while a level is loaded (Level_ID &gt;= 0).
	/// </summary>
	public int CanContinue = -1;
	public int ShowSeed = -1;

	bool PlayerSetup_EditName;

	/// <summary>
	/// Set to 5 when Return is pressed and lowered by one each keyboard-mode Update, never below 0.
	/// It counts down frames since the last keyboard confirm.
	/// </summary>
	public static int KeyboardInput;

	float MatrixPosY;

	float MatrixScaleValStartTime;

	/// <summary>
	/// 1 means a switch is pending: the next Update adopts SwitchMenu and moves to 2. In state 2,
	/// MatrixScaleVal falls at 4 per second, so the wobble lasts 0.25 s before returning to 0.
	/// </summary>
	int SwitchMenuState;
	float SwitchMenuVal;
	int SwitchMenuDir;
	bool SwitchMenuDontResetCurrentButton;

	/// <summary>
	/// 999 is the starting value before any ping result is stored.
	/// </summary>
	int EU_Ping = 999;
	int US_Ping = 999;
	int JP_Ping = 999;
	int EU_PlayerCount;
	int US_PlayerCount;
	int JP_PlayerCount;

	bool IsPingingServers;
	bool StopPingingServers;
	bool DoResetConnection;

	bool CreateRoom_EditName;
	bool JoinRoomByName_EditName;
	string RoomName = "";
	int RoomMaxPlayers = 4;
	string SelectedRoom = "";
	public static bool RoomIsPublic;
	RoomInfo[] RoomList = new RoomInfo[0];
	float RoomError_NoNameInput;
	float RoomError_AlreadyExists;
	float RoomError_IsFull;
	float RoomError_UseReJoin;
	float RoomError_RandomFail;
	float RoomError_DoesNotExist;
	int RoomPosY;
	int MoveRoomList;

	float ConnectToServerSuccess_Timer;

	int PlayerInputToEdit;
	int SetBindings;

	Resolution[] Resolutions;
	int ResSet;
	float DoSetResolution;

	public static int CollectedItemsPlayer;
	public static bool Set_CollectedItems;
	List<int> CollectedItems = new List<int>();
	List<int> CollectedItems_Count = new List<int>();
	int ShowItemInfo = -1;
	string ShowItemInfoText = "";
	string ShowItemInfoTextBlack = "";
	Vector2 ShowItemInfoPos = Vector2.zero;
	int CollectedItems_FindCurrentButtonNumb = -1;
	int CollectedItems_ShowItemBlock = 0;
	float SetBlockXTime;
	bool Set_ChallengesDone;
	List<string> ChallengesDone = new List<string>();
	int ChallengesShowX;

	bool Set_UnlocksItems;
	List<string> CharacterList = new List<string>();
	List<Texture[]> CharacterAnim = new List<Texture[]>();
	List<int> UnlocksItems = new List<int>();
	Texture[] MapPlayerAnim;
	public float MapPlayerAnimScale = 1f;

	float LogoGlitchTimer, LogoGlitchDistTimer, LogoGlitchDist;
	Vector2 LogoGlitchDirLerped = Vector2.zero, LogoGlitchDir = Vector2.zero;
	Color LogoGlitchColor = Color.black;

	public static int BroadcastDiscordInvite;
	bool TwitchSetErrorTime;
	float TwitchErrorTime;

	public Texture whitePixel, BoxShadow,BoxShadowB, Logo,Logo_NoShadow,Line1, UnlocksNewItem, CharacterUnlockQuestionMark, CharacterUnlockWip, Lock;
	public Texture JoinDiscord, JoinDiscordHover;
	public Texture SelsaTixLogo;
	float JoinDiscordWobble, SelsaTixWobble;
	string TwitchChannel = "";

	float MenuGlitchTimer;
	bool TextUnlockUpd;
	string TextUnlock = "";

	void Start () {
		// Kept so the lobby branch of Update can restore this colour every frame after levels
		// change the camera.
		BGColor = Cam._Camera.backgroundColor;
		_Transform = transform;
		// Parent for the generated edge cubes and decorations; Update empties and refills it on
		// resize.
		_OuterColl = GameObject.Find ("MainNetwork/MainMenu/OuterColl").transform;

		// Map Player Anim
		Object[] _MapPlayerAnim = Resources.LoadAll ("MapPlayerAnimGUI", typeof(Texture));
		// Texture order follows the order Resources.LoadAll returns for the folder.
		MapPlayerAnim = new Texture[_MapPlayerAnim.Length];
		for (int i = 0; i < _MapPlayerAnim.Length; i++) {
			MapPlayerAnim [i] = (Texture)_MapPlayerAnim [i];
		}

		_MyInputManager = GameObject.Find ("InputManager").GetComponent<MyInputManager>();

		Resolutions = Screen.resolutions;

		ResSet = 0;
		bool Found = false;
		foreach (Resolution Res in Resolutions) {
			if (Res.width == Screen.currentResolution.width && Res.height == Screen.currentResolution.height && Res.refreshRate == Screen.currentResolution.refreshRate) {
				Found = true;
				break;
			}
			ResSet++;
		}

		if (!Found) {
			ResSet = Resolutions.Length - 1;
		}

		if (!Application.isEditor) {
			Scale = 0.85f;
		}
		Scale = 0.85f;

		// Character names are the child names of the Player prefab's _Animation_Pivot.
		// CharacterAnim is filled in the same order, so both lists share indices.
		foreach (Transform child in ((GameObject)Resources.Load ("Player")).GetComponent<Player>()._Animation_Pivot) {
			CharacterList.Add (child.gameObject.name);
		}

		for (int i = 0; i < CharacterList.Count; i++) {
			Object[] _CharacterAnim = Resources.LoadAll ("MapPlayerAnim/"+CharacterList[i], typeof(Texture));
			Texture[] CharacterAnimm = new Texture[_CharacterAnim.Length];
			for (int o = 0; o < _CharacterAnim.Length; o++) {
				CharacterAnimm [o] = (Texture)_CharacterAnim [o];
			}

			CharacterAnim.Add (CharacterAnimm);
		}

		// A saved name is used first; if it is empty and Steam is running, the Steam persona name
		// is saved. The branch below then sets the final value: the persona name with Steam,
		// otherwise "Player" plus a number from 0 to 9998.
		PlayerName = PlayerPrefs.GetString ("PlayerName", "");
		if (PlayerName == "" && SteamManager.Initialized) {
			PlayerName = Steamworks.SteamFriends.GetPersonaName();
			PlayerPrefs.SetString ("PlayerName", PlayerName);
		}

		if (!SteamManager.Initialized) {
			PlayerName = "Player"+Random.Range (0, 9999).ToString ();
		} else {
			PlayerName = Steamworks.SteamFriends.GetPersonaName ();
		}
		PhotonNetwork.playerName = PlayerName;


		DoSwitchMenu ("Main");
	}

	void Update () {
		// After 5 seconds without Steam in a built player, and with neither debug nor bypass flags
		// set, the Error menu opens. The CurrentMenu check keeps it from switching again every
		// frame.
		if (!SteamManager.Initialized && Time.time>5f && !Application.isEditor && !MainNetwork.AllowDebug && !MainNetwork.BypassSteamVerification && CurrentMenu != "Error") {
			DoSwitchMenu ("Error");
		}

		// Joining a room while in the menu scene (Level_ID -1) opens the lobby; losing the room
		// while the lobby is shown falls back to OnlineMenu.
		if (PhotonNetwork.connectionStateDetailed == ClientState.Joined) {
			if (LevelMaster.Level_ID == -1 && CurrentMenu != "OnlineLobby") {
				DoSwitchMenu ("OnlineLobby");
			}
		}else{
			if (CurrentMenu == "OnlineLobby") {
				DoSwitchMenu ("OnlineMenu");
			}
		}

		// Clears these "down" flags for all four input slots every frame the menu runs. JumpDown
		// is cleared only when a level is loaded.
		for (int i = 0; i < 4; i++) {
			if (LevelMaster.Level_ID >= 0) {
				MyInputManager.Input_JumpDown [i] = false;
			}
			MyInputManager.Input_BombDown [i] = false;
			MyInputManager.Input_ConfirmDown [i] = false;
			MyInputManager.Input_DropCoinsDown [i] = false;
			MyInputManager.Input_ShowStats [i] = false;
			MyInputManager.Input_ShowStatsDown [i] = false;
			MyInputManager.Input_TalkUp [i] = false;
			MyInputManager.Input_ActiveItemDown [i] = false;
		}


		GamepadButtonForward = false;
		GamepadButtonBackward = false;

		if (MyInputManager.PlayerInputType [0] == 1) { // Check if keyboard or gamepad
			if (MyInputManager.Input_MoveDir [0] == Vector2.zero) {
				GamepadJustPressed = false;

				GamepadButtonLeft = false;
				GamepadButtonRight = false;
			}


			// Up and down do not set GamepadJustPressed, so they call GamepadMoveButton on every
			// frame the stick stays past 0.5. Left and right fire once until the stick returns to
			// exactly zero.
			if (!GamepadJustPressed) {
				if (MyInputManager.Input_MoveDir [0].y > 0.5f) {
					GamepadMoveButton (Vector2.up);

				} else if (MyInputManager.Input_MoveDir[0].y<-0.5f) {
					GamepadMoveButton (Vector2.down);

				} else if (MyInputManager.Input_MoveDir[0].x<-0.5f) {
					GamepadMoveButton (Vector2.left);

					GamepadButtonLeft = true;
					GamepadJustPressed = true;

				} else if (MyInputManager.Input_MoveDir[0].x>0.5f) {
					GamepadMoveButton (Vector2.right);

					GamepadButtonRight = true;
					GamepadJustPressed = true;

				}
			}


			if (!_MyInputManager.CurrentlySettingInput) {
				// With no device bound to slot 0, any device not bound to slots 1 to 3 can confirm
				// or go back. The first device found with a press wins because of the break.
				if (_MyInputManager.Input_InControl_InputDevice [0] == null) {
					foreach (InControl.InputDevice d in InControl.InputManager.Devices) {
						if (d != _MyInputManager.Input_InControl_InputDevice [1] && d != _MyInputManager.Input_InControl_InputDevice [2] && d != _MyInputManager.Input_InControl_InputDevice [3]) {
							if (d.Action1.WasPressed) {
								GamepadButtonForward = true;
								break;
							} else if (d.Action2.WasPressed) {
								GamepadButtonBackward = true;
								break;
							}
						}
					}
				} else {
					if (_MyInputManager.Input_InControl_InputDevice [0].Action1.WasPressed) {
						GamepadButtonForward = true;
					}
					if (_MyInputManager.Input_InControl_InputDevice [0].Action2.WasPressed) {
						GamepadButtonBackward = true;
					}
				}
			}


		} else { // check if keyboard is pressed
			// Any WASD or Return press switches slot 0 to keyboard mode (input type 0). Return is
			// ignored while either Alt key is held.
			GamepadButtonLeft = false;
			GamepadButtonRight = false;

			if (Input.GetKeyDown (KeyCode.W)) {
				GamepadMoveButton (Vector2.up);
				MyInputManager.PlayerInputType [0] = 0;
			}
			if (Input.GetKeyDown (KeyCode.S)) {
				GamepadMoveButton (Vector2.down);
				MyInputManager.PlayerInputType [0] = 0;
			}
			if (Input.GetKeyDown (KeyCode.A)) {
				GamepadMoveButton (Vector2.left);

				GamepadButtonLeft = true;
				MyInputManager.PlayerInputType [0] = 0;
			}
			if (Input.GetKeyDown (KeyCode.D)) {
				GamepadMoveButton (Vector2.right);

				GamepadButtonRight = true;
				MyInputManager.PlayerInputType [0] = 0;
			}

			KeyboardInput--;
			if (KeyboardInput <= 0) {
				KeyboardInput = 0;
			}
			if (Input.GetKeyDown (KeyCode.Return) && !Input.GetKey (KeyCode.LeftAlt) && !Input.GetKey (KeyCode.RightAlt)) {
				GamepadButtonForward = true;
				KeyboardInput = 5;
				MyInputManager.PlayerInputType [0] = 0;
			}
		}

		AllButtons.Clear ();


		// Every 0.03 to 0.1 s a new random direction of length 2 is picked, with its vertical part
		// cut to 30%. The lerped value follows it at a rate of 7 per second.
		LogoGlitchTimer -= Time.deltaTime;
		if (LogoGlitchTimer <= 0) {
			LogoGlitchTimer = Random.Range(0.3f, 1f)*0.1f;
			LogoGlitchDir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized*2f;
			LogoGlitchDir.y *= 0.3f;
		}
		LogoGlitchDirLerped = Vector2.Lerp (LogoGlitchDirLerped, LogoGlitchDir, 7f*Time.deltaTime);

		LogoGlitchDistTimer -= Time.deltaTime;
		if (LogoGlitchDistTimer <= 0) {
			LogoGlitchDistTimer = Random.Range (1f, 5f);
			LogoGlitchDist = Random.Range(0.5f, 1f)*0.9f;

			LogoGlitchColor = Color.HSVToRGB (Random.value, 1f, 1f);
		}
		LogoGlitchDist = Mathf.Clamp01(Mathf.Lerp (LogoGlitchDist, -0.3f, 1.3f * Time.deltaTime));




		// Grows by 10 per second up to 1, so a reset to 0 takes 0.1 s to recover.
		MapPlayerAnimScale = Mathf.Clamp01 (MapPlayerAnimScale + 10f*Time.deltaTime);


		if (SwitchMenuState == 1) {
			SwitchMenuState = 2;
			MatrixScaleVal = 1f;
			CurrentMenu = SwitchMenu;

			if (SwitchMenuDontResetCurrentButton) {
				SwitchMenuDontResetCurrentButton = false;
			} else {
				CurrentButton = Vector2.down * 9999f;
				CurrentButtonRect.x = -1f;

			}
			MatrixScaleValStartTime = Time.time;
		}

		if (SwitchMenuState == 2) {
			MatrixScaleVal -= 4f * Time.deltaTime;
			if (MatrixScaleVal <= 0f) {
				MatrixScaleVal = 0f;
				SwitchMenuState = 0;
			}
		}


		// At MatrixScaleVal 0 both scales are 1. At 1, PingPong(t*10, 1) gives a 0.2 s cycle: Y
		// swings between 0.9 and 1.1, and X between 1 and 1.2 half a cycle out of phase. For
		// example, 0.05 s after the switch, the PingPong value for Y is 0.5 and for X is 1.
		MatrixScaleY = Mathf.Lerp (1f, 0.9f + Mathf.SmoothStep (0f, 1f, Mathf.PingPong ((Time.time - MatrixScaleValStartTime) * 10f, 1f)) * 0.2f, MatrixScaleVal);
		MatrixScaleX = Mathf.Lerp (1f, 1f + Mathf.SmoothStep (0f, 1f, Mathf.PingPong ((Time.time - MatrixScaleValStartTime) * 10f + 0.5f, 1f)) * 0.2f, MatrixScaleVal);


		// Reset every frame; inside a level the branch below sets it to true when one player or
		// fewer is listed.
		MainNetwork.GamePaused = false;
		if (LevelMaster.Level_ID == -1) { // Enter Menu Lobby
			Cam._Camera.orthographicSize = 40f; 
			Cam._Camera.backgroundColor = BGColor;
			Cam._Transform.position = -Vector3.forward*500f;
			Cam._Camera_LocalTransform.localEulerAngles = Vector3.zero;

			Cam._MyRgbSplit.Rnd_amount = 0f;
			Cam._MyRgbSplit.visibility = 1f;
			Cam._Blur.enabled = false;
			Cam.EndingGlitchAmount = 0f;
			IngameGui.EndingBlackFade = 0f;
			MainNetwork.GamePaused = false;

			MenuGlitchTimer -= Time.deltaTime;
			if (MenuGlitchTimer <= 0f) {
				// Triggers a camera glitch of 0.1 to 1 s at random intervals of 3 to 10 s while in
				// the lobby.
				MenuGlitchTimer = Random.Range (3f, 10f);
				Cam.CameraGlitchTimer = Random.Range (0.1f, 1f);
			}
				

			ShowSeed = -1;
		} else {
			CanContinue = -1;
			Cam._Blur.enabled = true;

			if (PhotonNetwork.playerList.Length <= 1) {
				MainNetwork.GamePaused = true;
			}
			else{
				MainNetwork.GamePaused = false;
			}

			if (Portal.PlayerIsPorting || IngameGui.ShowBigMap_StillShowWhenEnterLevelWithEnemies > 0f) {
				// Turns this menu object off while a portal transfer runs or the big map is still
				// showing.
				MainNetwork._MainMenu.SetActive (false); // disable mainmenu if currently porting
			}
		}



		// The colliders, particle areas and props depend on the visible world size, so they are
		// rebuilt only when the screen or the orthographic size changes.
		if (OldScreenWidth != Screen.width || OldScreenHeight != Screen.height || OldOrthoSize != Cam._Camera.orthographicSize) {
			OldScreenWidth = Screen.width;
			OldScreenHeight = Screen.height;
			OldOrthoSize = Cam._Camera.orthographicSize;


			// Offset from the view's bottom-left world point to this object. The code below
			// doubles it as a half extent of the visible area.
			Vector3 ScreenPos = transform.position - Cam._Camera.ScreenToWorldPoint (new Vector3 (0f, 0f, Cam._Camera.nearClipPlane));


			BgParticlesQuads.Stop ();
			BgParticlesQuads.transform.localScale = new Vector3 (ScreenPos.x * 2f, ScreenPos.y * 2f, 1f);
			BgParticlesQuads.Play ();

			BgParticlesGlitch.Stop ();
			BgParticlesGlitch.transform.localScale = new Vector3 (ScreenPos.x * 2f, ScreenPos.y * 2f, 1f);
			BgParticlesGlitch.Play ();

			SelsaTixLogoParticles.Stop ();
			SelsaTixLogoParticles.transform.localPosition = new Vector3 (-ScreenPos.x, -ScreenPos.y, -530);

			MenuBgFade.gameObject.SetActive (Twitch.IsActive);
			MenuBgFade.position = -Vector3.forward*500f-Vector3.forward*15f;
			MenuBgFade.localScale = new Vector3 (ScreenPos.x * 2f, -ScreenPos.y * 2f, 1f);




			// DestroyImmediate removes the old objects at once, so the OverlapBox tests below do
			// not collide with the previous layout.
			while (_OuterColl.childCount > 0) {
				DestroyImmediate (_OuterColl.GetChild (0).gameObject);
			}

			// Four 20-unit-thick cubes at z -500 are placed just outside each screen edge as
			// walls.
			GameObject OutsideBox1 = GameObject.CreatePrimitive (PrimitiveType.Cube);
			OutsideBox1.transform.parent = _OuterColl;
			OutsideBox1.transform.position = -Vector3.forward * 500 + Vector3.right * (ScreenPos.x+10f);
			OutsideBox1.transform.localScale = new Vector3 (20f, ScreenPos.y * 2f, 10);


			GameObject OutsideBox2 = GameObject.CreatePrimitive (PrimitiveType.Cube);
			OutsideBox2.transform.parent = _OuterColl;
			OutsideBox2.transform.position = -Vector3.forward * 500 + Vector3.left * (ScreenPos.x+10f);
			OutsideBox2.transform.localScale = new Vector3 (20f, ScreenPos.y * 2f, 10);

			GameObject OutsideBox3 = GameObject.CreatePrimitive (PrimitiveType.Cube);
			OutsideBox3.transform.parent = _OuterColl;
			OutsideBox3.transform.position = -Vector3.forward * 500 + Vector3.up * (ScreenPos.y+10f);
			OutsideBox3.transform.localScale = new Vector3 (ScreenPos.x * 2f, 20f, 10);

			GameObject OutsideBox4 = GameObject.CreatePrimitive (PrimitiveType.Cube);
			OutsideBox4.transform.parent = _OuterColl;
			OutsideBox4.transform.position = -Vector3.forward * 500 + Vector3.down * (ScreenPos.y+10f);
			OutsideBox4.transform.localScale = new Vector3 (ScreenPos.x * 2f, 20f, 10);


			// BG_Death1 appears twice, so it is picked half the time; the other two props each get
			// a quarter.
			List<string> PossibleDecorations = new List<string> ();
			PossibleDecorations.Add ("BG_Death1");
			PossibleDecorations.Add ("BG_Death1");
			PossibleDecorations.Add ("BG_Box4");
			PossibleDecorations.Add ("BG_Smiley1");

			// Random.Range with int arguments excludes the upper bound, so 5 to 10 props are
			// spawned.
			for (int i = Random.Range (5, 11); i > 0; i--) {
				int go = Random.Range (0, PossibleDecorations.Count);


				GameObject Decoration = (GameObject)Instantiate (Resources.Load (PossibleDecorations [go]), -Vector3.one * 1000, Quaternion.identity);
				Decoration.transform.parent = _OuterColl;
				Renderer Decoration_Renderer = Decoration.GetComponent<Renderer> ();
				Decoration_Renderer.material.color = Color.Lerp (BGColorB, BGColorC, Random.value);


				// wait until nothing is overlapping
				int Try = 100;
				// Each prop starts at -1000 on every axis; z < -600 forces at least one placement.
				// Length > 1 allows for the prop's own collider. Each try sets a scale of 0.6 to
				// 1.65 (or 1.1 to 2 with 20% chance) and a tilt of up to ±50°. After 100 failed
				// tries the prop is destroyed; Try is then 0, so the condition stops before
				// touching it again.
				while (Try > 0 && (Decoration.transform.position.z < -600 || Physics.OverlapBox (Decoration_Renderer.bounds.center, Decoration_Renderer.bounds.extents, Decoration.transform.rotation, LayerMask.GetMask(new string[]{"Default", "BGThings", "Lava"})).Length > 1)) {
					Decoration.transform.position = -Vector3.forward * 500 + new Vector3 (Random.Range (-ScreenPos.x, ScreenPos.x), Random.Range (-ScreenPos.y, ScreenPos.y), 0);
					Decoration.transform.localScale = Vector3.one * Random.Range (0.4f, 1.1f)*1.5f; 
					Decoration.transform.eulerAngles = new Vector3 (0, 0, Random.Range (-50f, 50f));
					if (Random.value < 0.2f) {
						Decoration.transform.localScale = Vector3.one * Random.Range (1.1f, 2f);
					}
					Try--;
					if (Try <= 0) {
						DestroyImmediate (Decoration); // Cant build here :d
					}
				}
			}
		}



		// Both wobbles decay at 1.3 per second, reaching 0 from 1 in about 0.77 s.
		JoinDiscordWobble = Mathf.Clamp01(JoinDiscordWobble-1.3f*Time.deltaTime);
		SelsaTixWobble = Mathf.Clamp01(SelsaTixWobble-1.3f*Time.deltaTime);

		TextUnlockUpd = false;
	}


	void FixedUpdate(){

		// Cleared every physics step, so a click is only seen until the next FixedUpdate.
		MouseClicked = false;

		if (LevelMaster.Level_ID == -1) {
			// Move Mouse Block Collider

			Vector3 MouseWorldPos = Cam._Camera.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Cam._Camera.nearClipPlane));
			// The ray starts at z -600 and runs 110 units forward to z -490, covering the props
			// placed at z -500.
			MouseWorldPos.z = -600;


		

			RaycastHit Raycast;
			if (Physics.Raycast (MouseWorldPos, Vector3.forward, out Raycast, 110, LayerMask.GetMask(new string[]{"BGThings"}))) {
				// Pushes the hit prop with force 50 along the mouse's screen movement since the
				// last step. With no movement the normalized vector is zero, so no force is added.
				Raycast.collider.transform.GetComponent<Rigidbody>().AddForce((Input.mousePosition-MouseLastPos).normalized*50);
			}


			MouseLastPos = Input.mousePosition;
		}
	}
}
