/*
 * Boots the game and runs its networked run loop on top of Photon. The object persists across
 * scenes: Awake loads preferences, scene references and the encrypted Easy Save file, Start
 * applies audio and network options, and Update drives each frame. Much of the state sits in
 * static fields that other scripts read and write, such as the local player references, scene
 * flags, the world timer and the drop picker mode. The master client owns progression:
 * GenerateLevel writes LevelIndex, Seed and Level into the room's custom properties, and each
 * property change sets Do_SpawnLevelEnemys on the master so a later Update calls SpawnLevelEnemys
 * to advance enemy waves and place rewards. Per-player values such as health, coins and item lists
 * live in room properties keyed by the player's view ID plus a suffix, and the PunRPC methods
 * replay effects like explosions, chat text and drops on each client.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Audio;

public class MainNetwork : MonoBehaviour
{
    public float bla;
    public static string GameVersion = "RogueDebug";// The version of the game - change the version whenever you build the game
    /// <summary>
    /// Passed with AES as the key of _ES3Settings in Awake; every ES3 call in this class goes
    /// through those settings, so the save file can only be read with the key it was written with.
    /// </summary>
    public static string ESKey = "SAVE_ENCRYPTION_KEY_PLACEHOLDER";// Easy Save Key
    /// <summary>
    /// Built once in Awake; GenerateLevel and the death handling in Update load and save through
    /// it, so neither may run before Awake has set it.
    /// </summary>
    public static ES3Settings _ES3Settings;
    
    /// <summary>
    /// Set in Awake to "Room-" plus a number from 0 to 9998, because Random.Range with int bounds
    /// excludes the upper bound.
    /// </summary>
    public string RoomName = string.Empty;

    public static bool GamePaused = false;// When playing offline and pause the game, GamePaused will be true

    public static int CustomSeed = -1;
    /// <summary>
    /// Read and then reset by GenerateLevel: while true, the next generated level takes LevelIndex,
    /// Level, Seed and the run state from the save's Continue_ keys instead of computing them.
    /// </summary>
    public static bool DoContinue = false;

    /// <summary>
    /// Raised by one in RoomCleared for each cleared room; nothing in this class lowers it.
    /// </summary>
    public static int RoomsCleared = 0;

    public static AudioMixer _AudioMixer;
    
    /// <summary>
    /// Awake forces this on at every launch, whatever was stored.
    /// </summary>
    public static bool AllowDebug = false;
    /// <summary>
    /// Gates the Delete-key enemy skip at the end of Update.
    /// </summary>
    public static bool Debug = false;

    public static bool DebugSuperStrong = false;

    /// <summary>
    /// Set in Awake only when a file named BypassSteamVerification.txt exists in the data folder;
    /// this class never clears it.
    /// </summary>
    public static bool BypassSteamVerification = false;

    public static bool DoRejoin = false;

    /// <summary>
    /// Only written here, reset to 0 whenever the client is online but not joined to a room.
    /// </summary>
    private float MakeRoomVisibleDelayed = 0;
    /// <summary>
    /// The PhotonView on this object, found in Awake; static so static methods such as
    /// DoUltimateCorruption's drops and other scripts can send RPCs through it.
    /// </summary>
    public static PhotonView _PhotonView;

    /// <summary>
    /// While true, the master skips reviving downed players after a room is cleared.
    /// </summary>
    public static bool IsVillainScene = false;
    /// <summary>
    /// Set by the DoEndingScene RPC; when every player is down with this flag set, Update raises
    /// the win streak instead of resetting it.
    /// </summary>
    public static bool IsEndingScene = false;
    public static bool IsEndingSceneAlsoPlayersDownTakeDmg = false;

    /// <summary>
    /// Recomputed each frame while joined to a room with a level loaded; it gates the death
    /// bookkeeping, the revive pass and the restart on confirm.
    /// </summary>
    public static bool AllPlayersDead = false;

    public static Transform DoCustomize;
    public static string DoCustomizeWhat = string.Empty;
    
    /// <summary>
    /// Whole seconds summed over every level's RoomTimer by Set_WorldTimer; Update adds the running
    /// room's timer on top for display.
    /// </summary>
    public static int WorldTimerAll = 0;
    /// <summary>
    /// Formatted "MM:SS" text of the timer, e.g. 125 seconds gives "02:05".
    /// </summary>
    public static string WorldTimer = string.Empty;

    /// <summary>
    /// Countdown that limits the master's Set_RoomCurrentTime broadcast to once per second instead
    /// of every frame.
    /// </summary>
    private float TimerToSendCurrentRoomTime;
    /// <summary>
    /// Edge flag: set while anyone is alive and consumed on the first frame everyone is down, so
    /// the death time, win streak and unlock GUI run once per wipe rather than every frame.
    /// </summary>
    private bool SetDeathTime;

    public static bool Do_SetLevelObjectsActive = false;
    /// <summary>
    /// Set by OnPhotonCustomRoomPropertiesChanged on the master and consumed by Update, which calls
    /// SpawnLevelEnemys once and clears it.
    /// </summary>
    public static bool Do_SpawnLevelEnemys = false;

    public static int PlayerMaxItems = -1;

    public Transform MainCamera_Transform;
    Camera MainCamera_Camera;
    public static Transform MyPlayer;
    public static Player MyPlayerScript;
    public static PhotonView MyPlayerPhotonView;
    public static Transform MasterClientPlayer;
    public static Player MasterClientPlayerScript;
    public static AudioSource ButtonClick;
    /// <summary>
    /// One entry per player object in the room, including other clients' players and extra local
    /// players; loops below pick entries by view ID, LocalPlayer slot or isMine.
    /// </summary>
    public static MyFunctions.PlayerComponents[] PlayersComponents = new MyFunctions.PlayerComponents[0];

    public static Transform _Players;
    /// <summary>
    /// Drop picker mode set in Update: 0 closed, 1 picks an item to drop, 2 picks a coin count.
    /// </summary>
    public static int DoDropItem = 0;
    /// <summary>
    /// Any value above 0 makes Update show the in-game mouse cursor as it does in menus.
    /// </summary>
    public static int DoChat = 0;

    public static string _Level_Name = "-0";
    /// <summary>
    /// Set in Awake to this object's child named LoadedLevels.
    /// </summary>
    public static Transform _Level_Transform;

    public Material Blocks;
    public Material BG_Blocks;
    public Material Lava_Blocks;

    LevelMaster _LevelMaster;

    public static GameObject _MainMenu;
    public static MyInputManager _MyInputManager;
    public static GameObject _MouseCursor;
    public GameObject ZoneUnlockMsg;
    public static GameObject _ZoneUnlockMsg;
    public static GameObject _ItemUnlockGui;
    public static ChallengesManager _ChallengesManager;

    public static Hashtable PickupsThatCouldNotBeDropped = new Hashtable();
    /// <summary>
    /// Local player slots 0 to 3; slot 0 is the main player, Update spawns or destroys slots 1 to 3
    /// in the hub to match, and OnJoinedRoom counts the true entries.
    /// </summary>
    public static bool[] LocalPlayersEnabled = {true, false, false, false};
    public static bool SimpleEnemyColors = false;
    public static bool ExtraEnemyOutline = true;
    public static bool ExtraPlayerOutline = false;

    public static int ImageQuality = 0;// 0 = Normal, 1 = High

    public Resolution[] Resolutions;

    public static float PlayerColor = 0.53f;// Default

    public static bool DmgNumbers = false;// Player can activate

    public static bool FreeRoam = false;


    private float LevelSlider;
    /// <summary>
    /// All assets under Resources/Levels, loaded in Awake; LevelToLoad starts as the name of the
    /// first one.
    /// </summary>
    private Object[] Levels;
    public static string LevelToLoad = string.Empty;

    /// <summary>
    /// Window size captured in Awake before any resolution change.
    /// </summary>
    private Vector2 StartScreenSize;

    public Texture whitePixel, Gamepad_Guide;
    private int PlayerInputToEdit = -1;


    /// <summary>
    /// Counted down by Update toward 0 every frame and clamped to the range 0 to 99.
    /// </summary>
    float WaitDelayBeforeGameStart = 0;

    /// <summary>
    /// Maps a room's Zpos to "Start" once enemies appear and to "End" once it is cleared, so
    /// RoomCleared runs once per room per run.
    /// </summary>
    Hashtable RoomsClearedHash = new Hashtable();

    /// <summary>
    /// Room player count while joined, reset to 0 on the master server; above 1, quitting or losing
    /// the connection records a sudden disconnect time.
    /// </summary>
    public static int SuddenRoomDisconnect_PlayerCount = 0;
    /// <summary>
    /// Restored in Awake from the SuddenRoomDisconnect preference, or set to a fixed fallback date
    /// when none was stored.
    /// </summary>
    public static System.DateTime SuddenRoomDisconnect;

    /// <summary>
    /// Reset to 60 whenever the client is online but not in a room.
    /// </summary>
    public static float PublicRoomCloseTimer = 0;


    int[] CoinDrop = new int[4];
    float[] CoinDropTime = new float[4];

    /// <summary>
    /// Raised before each DoClusterBomb RPC; receivers use it both as the random seed and as the
    /// base of the bomb object names.
    /// </summary>
    int ClusterBombID = 1;

    /// <summary>
    /// Edge flag so the NibbleAlive preference is cleared and saved once per wipe instead of every
    /// frame.
    /// </summary>
    bool NibbleSetDeath = true;

    /// <summary>
    /// Filled from the four Continue_TimeInterval_ save keys when GenerateLevel resumes a saved
    /// run; stays zero otherwise.
    /// </summary>
    public static System.TimeSpan Continue_TimeInterval = new System.TimeSpan(0, 0, 0, 0);

    /// <summary>
    /// Runs once on the persistent object and must finish before Start and Update, which rely on
    /// the mixer, scene references and save settings it sets up.
    /// </summary>
    void Awake()
    {
        MainNetwork.AllowDebug = true;

        // Only the presence of the file counts; its content is never read.
        if (System.IO.File.Exists(Application.dataPath + "/BypassSteamVerification.txt"))
        {
            MainNetwork.BypassSteamVerification = true;
        }

        // Keeps this object and its children, including the Players and LoadedLevels holders found
        // below, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        this.StartScreenSize = new Vector2(Screen.width, Screen.height);

        Resolutions = Screen.resolutions;
        // SetVolume and GetVolume write to this mixer, so Start's volume calls depend on it being
        // loaded here first.
        MainNetwork._AudioMixer = (AudioMixer)Resources.Load("Audio/GlobalMixer");

        MainNetwork._PhotonView = GetComponent<PhotonView>();
        // Each of these named objects must exist in the scene at this point, since GetComponent is
        // called straight on the result of GameObject.Find.
        _LevelMaster = GameObject.Find("LoadedLevels").GetComponent<LevelMaster>();
        MainNetwork._MainMenu = GameObject.Find("MainMenu");
        MainNetwork._MouseCursor = GameObject.Find("MouseCursor");
        MainNetwork._MyInputManager = GameObject.Find("InputManager").GetComponent<MyInputManager>();
        MainNetwork._ZoneUnlockMsg = this.ZoneUnlockMsg;
        MainNetwork._ItemUnlockGui = GameObject.Find("ItemUnlockGui");
        MainNetwork._ChallengesManager = GameObject.Find("ChallengesManager").GetComponent<ChallengesManager>();
        MainNetwork.ButtonClick = GameObject.Find("Audio_ButtonClick").GetComponent<AudioSource>();

        MainCamera_Camera = MainCamera_Transform.GetComponent<Camera>();

        // Scans only direct children; if two share a name, the later one wins.
        foreach (Transform children in transform)
        {
            if (children.gameObject.name == "Players")
            {
                _Players = children;
            }

            if (children.gameObject.name == "LoadedLevels")
            {
                _Level_Transform = children;
            }
        }

        // Levels[0] needs at least one asset under Resources/Levels, or the next line throws.
        Levels = Resources.LoadAll("Levels");
        LevelToLoad = Levels[0].name;

        // Each setting below falls back to its default when the preference has never been stored;
        // boolean options are kept as 0 or 1 ints.
        Cam.minOrthographicSize = PlayerPrefs.GetFloat("CameraZoom5", 36f);
        
        IngameGui.GuiScale = PlayerPrefs.GetFloat("GuiScale", 1f);

        // The VSync preference is used as the quality level index, and true applies expensive
        // changes such as anti-aliasing right away.
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("VSync", 0), true);
        // Frame rate cap defaults to 120 when MaxFps2 is missing.
        Application.targetFrameRate = PlayerPrefs.GetInt("MaxFps2", 120);
        IngameGui.ShowFps = PlayerPrefs.GetInt("ShowFps", 0) == 1;
        DmgNumbers = PlayerPrefs.GetInt("DmgNumbers", 0) == 1;
        SimpleEnemyColors = (PlayerPrefs.GetInt("SimpleEnemyColors", 0) == 1);
        ExtraEnemyOutline = (PlayerPrefs.GetInt("ExtraEnemyOutline", 0) == 1);
        ExtraPlayerOutline = (PlayerPrefs.GetInt("ExtraPlayerOutline", 0) == 1);
        ImageQuality = PlayerPrefs.GetInt("ImageQuality", 0);

        // MSAA stays on unless Antialiasing was stored as 0.
        GameObject.Find("MainCamera").GetComponent<Camera>().allowMSAA = (PlayerPrefs.GetInt("Antialiasing", 1) == 1) ? true : false;

        RoomName = "Room-" + Random.Range(0, 9999);
        // The stored value holds six comma-separated integers, year, month, day, hour, minute,
        // second, in that order, as written by OnApplicationQuit and OnConnectionFail; int.Parse
        // throws if any field is missing or not a number.
        if (PlayerPrefs.GetString("SuddenRoomDisconnect", string.Empty) != string.Empty)
        {
            MainNetwork.SuddenRoomDisconnect = new System.DateTime
                                                            (int.Parse(PlayerPrefs.GetString("SuddenRoomDisconnect").Split(","[0])[0]),
                                                            int.Parse(PlayerPrefs.GetString("SuddenRoomDisconnect").Split(","[0])[1]),
                                                            int.Parse(PlayerPrefs.GetString("SuddenRoomDisconnect").Split(","[0])[2]),
                                                            int.Parse(PlayerPrefs.GetString("SuddenRoomDisconnect").Split(","[0])[3]),
                                                            int.Parse(PlayerPrefs.GetString("SuddenRoomDisconnect").Split(","[0])[4]),
                                                            int.Parse(PlayerPrefs.GetString("SuddenRoomDisconnect").Split(","[0])[5]));
        }
        else
        {
            MainNetwork.SuddenRoomDisconnect = new System.DateTime(1111, 1, 1);
        }

        // Easy Save
        _ES3Settings = new ES3Settings(ES3.EncryptionType.AES, ESKey);
        // Saves go to a file, and the relative path puts it one level above the data folder.
        _ES3Settings.location = ES3.Location.File;
        _ES3Settings.directory = ES3.Directory.DataPath;
        _ES3Settings.path = "../SaveData.glitch";
        // Writes a CreateFile key on every launch, so the save file exists from here on.
        ES3.Save("CreateFile", 1, MainNetwork._ES3Settings);
        // Each default is written only when its key is missing, so existing progress survives; new
        // saves start with the character list holding "Chap" and the skin list holding "Default".
        if (!ES3.KeyExists("UnlockedItems_V2", MainNetwork._ES3Settings))
        {
            ES3.Save("UnlockedItems_V2", new List<string>(), MainNetwork._ES3Settings);
        }
        if (!ES3.KeyExists("UnlockedChars_V2", MainNetwork._ES3Settings))
        {
            ES3.Save("UnlockedChars_V2", new List<string> { "Chap" }, MainNetwork._ES3Settings);
        }
        // Progress and ProgressLevel are created together, but only Progress is checked, so a save
        // with Progress and no ProgressLevel gets no ProgressLevel here.
        if (!ES3.KeyExists("Progress", MainNetwork._ES3Settings))
        {
            ES3.Save("Progress", 0, MainNetwork._ES3Settings);
            ES3.Save("ProgressLevel", 0, MainNetwork._ES3Settings);
        }
        if (!ES3.KeyExists("UnlockedSkins", MainNetwork._ES3Settings))
        {
            ES3.Save("UnlockedSkins", new List<string> { "Default"}, MainNetwork._ES3Settings);
        }
        if (!ES3.KeyExists("UnlockedMaxDifficulty", MainNetwork._ES3Settings))
        {
            ES3.Save("UnlockedMaxDifficulty", 0, MainNetwork._ES3Settings);
        }
        if (!ES3.KeyExists("VillainProgress_0", MainNetwork._ES3Settings))
        {
            ES3.Save("VillainProgress_0", 0, MainNetwork._ES3Settings);
        }
        // Likewise the WinStreak pair is seeded only when WinStreak itself is missing.
        if (!ES3.KeyExists("WinStreak", MainNetwork._ES3Settings))
        {
            ES3.Save("WinStreak", 0, MainNetwork._ES3Settings);
            ES3.Save("WinStreak_CurrentlyInGame", false, MainNetwork._ES3Settings);
        }


        // Loads every asset under Resources up front and logs how long it took.
        float stime = Time.realtimeSinceStartup;
        Resources.LoadAll(string.Empty);
        print("PreloadResources Time: " + (Time.realtimeSinceStartup - stime));


        // Any argument containing "Twitch" (case-sensitive) turns on Twitch.IsActive; the loop
        // stops at the first match.
        string[] args = System.Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i].Contains("Twitch"))
            {
                Twitch.IsActive = true;
                break;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Volumes are stored as 0 to 1 and turned into mixer decibels by SetVolume; the _v4 keys
        // default to half master volume and full music and sound.
        MainNetwork.SetVolume("Master", PlayerPrefs.GetFloat("GlobalVolume_v4", 0.5f));
        MainNetwork.SetVolume("Music", PlayerPrefs.GetFloat("MusicVolume_v4", 1f));
        MainNetwork.SetVolume("Sound", PlayerPrefs.GetFloat("SoundVolume_v4", 1f));

        PhotonNetwork.sendRateOnSerialize = 15;// Default is 10, higher gives better rtt. Sadly cant go lower than 10 
        // Objects a leaving player created stay in the room; Update's death check skips players
        // whose owner is inactive.
        PhotonNetwork.autoCleanUpPlayerObjects = false;

        // A missing preference reads back as an empty string, so the first launch stores a random
        // ID from 0 to 9999998.
        if (PlayerPrefs.GetString("UserID") == string.Empty)
        {
            PlayerPrefs.SetString("UserID", Random.Range(0, 9999999).ToString());
        }
        // The same stored ID is sent as the Photon user ID on every launch.
        PhotonNetwork.AuthValues = new AuthenticationValues(PlayerPrefs.GetString("UserID"));
    }

    /// <summary>
    /// Runs every frame in a fixed order: input and cursor, menus, challenge tracking, hub player
    /// slots, room visibility, offline room setup, then the in-level logic below, which needs a
    /// joined room and a loaded level.
    /// </summary>
    private void Update()
    {
        // Pause can only stay on while the menu is open and this client is alone in the room.
        if (!MainMenu.Open || (PhotonNetwork.playerList.Length > 1))
        {
            MainNetwork.GamePaused = false;
        }

        // Alt+Enter toggles between full screen at the last entry of Resolutions and a window half
        // that size, e.g. 1920x1080 becomes 960x540.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.Return))
        {
            if (!Screen.fullScreen)
            {
                Screen.SetResolution(Resolutions[Resolutions.Length - 1].width, Resolutions[Resolutions.Length - 1].height, true);
            }
            else
            {
                Screen.SetResolution(Resolutions[Resolutions.Length - 1].width / 2, Resolutions[Resolutions.Length - 1].height / 2, false);
            }
        }

        // The system cursor is hidden every frame; the _MouseCursor object is shown instead where
        // needed.
        Cursor.visible = false;

        // The in-game cursor shows only when no level is loaded, chat is open or the menu is open,
        // and only while player 0 uses keyboard and mouse (input type 0).
        if ((LevelMaster.Level_ID == -1 || MainNetwork.DoChat > 0 || MainMenu.Open))
        {
            if (MyInputManager.PlayerInputType[0] == 0) // KeyboardMouse
            {
                if (!_MouseCursor.activeSelf)
                {
                    _MouseCursor.SetActive(true);
                }
            }
            else
            {
                if (_MouseCursor.activeSelf)
                {
                    _MouseCursor.SetActive(false);
                }
            }
        }
        else
        {
            if (_MouseCursor.activeSelf)
            {
                _MouseCursor.SetActive(false);
            }
        }

        // Menu
        if (Input.GetKeyDown(KeyCode.Escape) || MyInputManager.Input_Menu)
        {
            // Opening waits for EnableAgainDelay so the same key press that closed the menu cannot
            // reopen it; it is pushed 0.1 s ahead on each open.
            if (!Portal.PlayerIsPorting && MainMenu.EnableAgainDelay < Time.time && !_MainMenu.activeSelf)
            {
                MainNetwork._MainMenu.SetActive(true);
                MainMenu.EnableAgainDelay = Time.time + 0.1f;
            }
        }

        // With no level loaded the menu is forced open.
        if (LevelMaster.Level_ID == -1 && !_MainMenu.activeSelf)
        {
            _MainMenu.SetActive(true);
        }


        // Challenges
        if (LevelMaster.LevelIndex >= 1)
        {
            // Tracks this client's current room: it is marked "Start" as soon as enemies are
            // present.
            if (MyPlayerScript.Current_LevelSettings != null)
            {
                if (MyPlayerScript.Current_LevelSettings.EnemyCount > 0 && !RoomsClearedHash.Contains(MyPlayerScript.Current_LevelSettings.Zpos))
                {
                    RoomsClearedHash.Add(MyPlayerScript.Current_LevelSettings.Zpos, "Start");
                }
                // A room counts as cleared only when no enemies remain, the wave index has passed
                // the last wave and its mark is still "Start"; switching the mark to "End" stops a
                // repeat.
                if (MyPlayerScript.Current_LevelSettings.EnemyCount <= 0 && MyPlayerScript.Current_LevelSettings.EnemyWave >= MyPlayerScript.Current_LevelSettings.EnemyList.Count &&
                    RoomsClearedHash.Contains(MyPlayerScript.Current_LevelSettings.Zpos) &&
                    (string)RoomsClearedHash[MyPlayerScript.Current_LevelSettings.Zpos] == "Start")
                {
                    RoomsClearedHash[MyPlayerScript.Current_LevelSettings.Zpos] = "End";

                    // Called directly rather than as an RPC, so each client counts the clear for
                    // its own local players.
                    RoomCleared();
                }
            }
        }
        else
        {
            // Outside levels (LevelIndex below 1) the marks are dropped so the next run can reuse
            // the same Zpos keys.
            if (RoomsClearedHash.Count > 0)
            {
                RoomsClearedHash.Clear();
            }
        }

        // More players
        if (LevelMaster.LevelIndex == 0) // When in Hub
        {
            // Only slots 1 to 3 are managed here; slot 0 is the main player.
            for (int i = 1; i < 4; i++)
            {
                Transform _MyPlayer = null;
                foreach (MyFunctions.PlayerComponents comp in MainNetwork.PlayersComponents)
                {
                    if (comp._Player.LocalPlayer == i)
                    {
                        _MyPlayer = comp._Transform;
                        break;
                    }
                }

                // Spawns a missing enabled slot with instantiation data: hue, name and slot index.
                // For slot 2 with a stored PlayerColor of 0.9, Mathf.Repeat(0.9 + 0.5, 1) gives
                // hue 0.4 and the name "P3".
                if (LocalPlayersEnabled[i] && _MyPlayer == null)
                {
                    GameObject Player = PhotonNetwork.Instantiate("Player", MyPlayer.position, Quaternion.identity, 0, new object[] { Mathf.Repeat(PlayerPrefs.GetFloat("PlayerColor") + i * 0.25f, 1f),
                                                                                                                                       "P" + (i + 1).ToString(),
                                                                                                                                       i});
                    // Places the new player within 3 units left or right of the main player on
                    // every client.
                    Player.GetComponent<PhotonView>().RPC("DoTeleportTo", PhotonTargets.All, MyPlayer.position + (Vector3.right * Random.Range(-3f, 3f)));
                }
                // A slot that was switched off loses its player object.
                if (!LocalPlayersEnabled[i] && _MyPlayer != null)
                {
                    PhotonNetwork.Destroy(_MyPlayer.gameObject);
                }
            }
        }

        // Public close
        if (!PhotonNetwork.offlineMode)
        {
            if (PhotonNetwork.connectionStateDetailed == ClientState.Joined)
            {
                // Once a real level other than Hub or Tutorial is loaded, the master hides the
                // room so it no longer shows in the lobby list.
                if (LevelMaster.Level_ID != -1 && PhotonNetwork.room.IsVisible && !LevelMaster.IsCurrentlyLoadingLevel && MyPlayerScript.Current_LevelSettings != null &&
                                 MyPlayerScript.Current_LevelSettings.Event != "Hub" && MyPlayerScript.Current_LevelSettings.Event != "Tutorial")
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        PhotonNetwork.room.IsVisible = false;
                    }
                }
            }
            else
            {
                // Not in a room, so the close timer is reset for the next room.
                MakeRoomVisibleDelayed = 0;
                PublicRoomCloseTimer = 60f;
            }
        }

        // Off
        if (PhotonNetwork.offlineMode)
        {
            // Offline play still runs through a room: after reaching the master server a 4-player
            // room "Off" is created; PlayerTtl 120000 ms keeps a leaving player's slot for two
            // minutes and EmptyRoomTtl 0 closes the room once empty.
            if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster)
            {
                PhotonNetwork.CreateRoom("Off", new RoomOptions() { MaxPlayers = 4, PlayerTtl = 120000, EmptyRoomTtl = 0 }, TypedLobby.Default);
            }
            // In the offline room with no level loaded yet, the master generates the next level.
            if (PhotonNetwork.connectionStateDetailed == ClientState.Joined && LevelMaster.Level_ID == -1)
            {
                GenerateLevel(true, false);
            }
        }

        // SuddenRoomDisconnect
        if (PhotonNetwork.connectionStateDetailed == ClientState.Joined)
        {
            // Kept up to date so OnApplicationQuit and OnConnectionFail know whether others were
            // in the room.
            MainNetwork.SuddenRoomDisconnect_PlayerCount = PhotonNetwork.room.PlayerCount;
        }
        else if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster)
        {
            MainNetwork.SuddenRoomDisconnect_PlayerCount = 0;
        }


        // Counts down to 0 and is clamped to 0 to 99.
        WaitDelayBeforeGameStart = Mathf.Clamp(WaitDelayBeforeGameStart - Time.deltaTime, 0, 99);



        // For Everyone
        if (PhotonNetwork.connectionStateDetailed == ClientState.Joined && LevelMaster.Level_ID != -1)
        {
            // Get & Send Room Time
            if (MyPlayer != null && MyPlayerScript.Current_LevelSettings != null)
            {
                // Room timing is decided by the master and pushed to everyone by buffered RPCs, so
                // late joiners also receive the start and end marks.
                if (PhotonNetwork.isMasterClient)
                {
                    // The first frame with enemies in an untimed room starts its timer on all
                    // clients.
                    if (MyPlayerScript.Current_LevelSettings.EnemyCount > 0 && !MyPlayerScript.Current_LevelSettings.StartTimeSet)
                    {
                        _PhotonView.RPC("Set_RoomTimeStart", PhotonTargets.AllBuffered, MyPlayerScript.Current_LevelSettings.Zpos);
                        print("Set_RoomTime Start");
                    }
                    // If enemies show up again after the end was marked, the end mark is cleared
                    // so the timer resumes and a new end can be sent.
                    if (MyPlayerScript.Current_LevelSettings.EnemyCount > 0 && MyPlayerScript.Current_LevelSettings.StartTimeSet && MyPlayerScript.Current_LevelSettings.EndTimeSet)
                    {
                        MyPlayerScript.Current_LevelSettings.EndTimeSet = false;
                        print("EndTimeSet = false");
                    }
                    // All waves spawned and no enemies left: the final RoomTimer is sent with the
                    // end mark.
                    if (MyPlayerScript.Current_LevelSettings.EnemyCount <= 0 && MyPlayerScript.Current_LevelSettings.EnemyWave >= MyPlayerScript.Current_LevelSettings.EnemyList.Count &&
                        MyPlayerScript.Current_LevelSettings.StartTimeSet && !MyPlayerScript.Current_LevelSettings.EndTimeSet)
                    {
                        _PhotonView.RPC("Set_RoomTimeEnd", PhotonTargets.AllBuffered, MyPlayerScript.Current_LevelSettings.Zpos, MyPlayerScript.Current_LevelSettings.RoomTimer);
                        print("Set_RoomTime End");
                    }

                    // Only the master advances RoomTimer, and not while GamePaused; other clients
                    // get the value once per second from Set_RoomCurrentTime.
                    if (MyPlayerScript.Current_LevelSettings.EnemyCount > 0 && MyPlayerScript.Current_LevelSettings.StartTimeSet && !MyPlayerScript.Current_LevelSettings.EndTimeSet && !MainNetwork.GamePaused)
                    {
                        MyPlayerScript.Current_LevelSettings.RoomTimer += Time.deltaTime;

                        TimerToSendCurrentRoomTime -= Time.deltaTime;
                        if (TimerToSendCurrentRoomTime <= 0)
                        {
                            TimerToSendCurrentRoomTime = 1f;
                            _PhotonView.RPC("Set_RoomCurrentTime", PhotonTargets.All, MyPlayerScript.Current_LevelSettings.Zpos, MyPlayerScript.Current_LevelSettings.RoomTimer);
                        }
                    }
                }
                

                // Shows the world total plus the running room's seconds while the room is timed.
                // For a total of 100 and a room timer of 25.7, Seconds is 125, Minutes 2 and the
                // text "02:05".
                if (MyPlayerScript.Current_LevelSettings.StartTimeSet && !MyPlayerScript.Current_LevelSettings.EndTimeSet && MyPlayerScript.Current_LevelSettings.EnemyCount > 0)
                {
                    int Seconds = Mathf.FloorToInt(WorldTimerAll + MyPlayerScript.Current_LevelSettings.RoomTimer);
                    int Minutes = Mathf.RoundToInt(Mathf.FloorToInt(Seconds / 60f));
                    Seconds = Mathf.FloorToInt(Seconds) - (Minutes * 60);
                    WorldTimer = string.Format("{0:D2}:{1:D2}", Minutes, Seconds);
                }
            }


            if (MyPlayer != null && LevelMaster.Level_ID != -1)
            {
                // Starts as true and is cleared by the first active player whose Health room
                // property is above 0; a player whose owner is inactive or who has no Health entry
                // does not keep the run alive, and with no players it stays true.
                AllPlayersDead = true;
                foreach (MyFunctions.PlayerComponents comp in PlayersComponents)
                {
                    if (!comp._PhotonView.owner.IsInactive)
                    {
                        if (PhotonNetwork.room.CustomProperties.ContainsKey(comp._PhotonView.viewID.ToString() + "Health"))
                        {
                            if ((int)PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "Health"] > 0)
                            {
                                AllPlayersDead = false;
                                break;
                            }
                        }
                    }
                }

                // Set Time Death
                if (!AllPlayersDead)
                {
                    // Re-armed while anyone is alive so the block below fires again after the next
                    // wipe.
                    SetDeathTime = true;
                }
                if (AllPlayersDead && SetDeathTime)
                {
                    SetDeathTime = false;
                    // Same six-field comma format as the sudden disconnect time.
                    PlayerPrefs.SetString("DeathTime", System.DateTime.Now.Year.ToString() + "," + System.DateTime.Now.Month.ToString() + "," + System.DateTime.Now.Day.ToString() + "," + System.DateTime.Now.Hour.ToString() + "," + System.DateTime.Now.Minute.ToString() + "," + System.DateTime.Now.Second.ToString());
                    _ItemUnlockGui.SetActive(true);

                    // the run is over: the ending scene finishes it as a win, anything else is a game over
                    LevelMaster.WinStreak = IsEndingScene ? LevelMaster.WinStreak + 1 : 0;
                    // The streak is saved and marked as no longer in a game right away.
                    ES3.Save("WinStreak", LevelMaster.WinStreak, _ES3Settings);
                    ES3.Save("WinStreak_CurrentlyInGame", false, _ES3Settings);
                    if (PhotonNetwork.room.CustomProperties.ContainsKey("WinStreak"))
                    {
                        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
                        hash.Add("WinStreak", null);// a continued run's streak: the next levels read the save again
                        PhotonNetwork.room.SetCustomProperties(hash);
                    }
                }
            }
            else
            {
                AllPlayersDead = false;
            }

            if (!AllPlayersDead)
            {
                // The master revives downed players once the current room is cleared, except in
                // the villain scene.
                if (PhotonNetwork.isMasterClient && MyPlayer != null && MyPlayerScript.Current_LevelSettings != null && !IsVillainScene)
                {
                    if (MyPlayerScript.Current_LevelSettings.EnemyCount <= 0 && MyPlayerScript.Current_LevelSettings.EnemyWave >= MyPlayerScript.Current_LevelSettings.EnemyList.Count)
                    {
                        foreach (MyFunctions.PlayerComponents comp in PlayersComponents)
                        {
                            if ((int)PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "Health"] <= 0)
                            {
                                ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
                                // Health goes back to 1 and the player is moved to the room's
                                // portal on every client.
                                hash.Add(comp._PhotonView.viewID.ToString() + "Health", 1);
                                PhotonNetwork.room.SetCustomProperties(hash);
                                comp._PhotonView.RPC("DoTeleportTo", PhotonTargets.All, MyPlayerScript.Current_LevelSettings.Portal.position);
                            }
                        }
                    }
                }
            }

            // After a wipe, once the game-over fade has passed 2, the master restarts when player
            // 0 presses confirm; GenerateLevel(false, true) sends Level -1 and Seed 0 and leaves
            // LevelIndex as it was.
            if (AllPlayersDead && IngameGui.GameOverFade > 2f && PhotonNetwork.isMasterClient && MyInputManager.Input_ConfirmDown[0])
            {
                GenerateLevel(false, true);
            }
            if (AllPlayersDead)
            {
                if (NibbleSetDeath)
                {
                    NibbleSetDeath = false;
                    // Saved immediately so the value is on disk even if the game closes during the
                    // game-over screen.
                    PlayerPrefs.SetInt("NibbleAlive", 0);
                    PlayerPrefs.Save();
                }
            }
            else
            {
                NibbleSetDeath = true;
            }

            // The flag is cleared on every client, but only the master spawns.
            if (MainNetwork.Do_SpawnLevelEnemys)
            {
                MainNetwork.Do_SpawnLevelEnemys = false;
                if (PhotonNetwork.isMasterClient)
                {
                    SpawnLevelEnemys();
                }
            }


            // Teleport
            if (!FreeRoam)
            {
                // Unless FreeRoam is on, a non-master client follows the master: a z gap above 5
                // means the two are in different rooms, since rooms sit 100 apart in z.
                if (!PhotonNetwork.isMasterClient && MyPlayer != null && MasterClientPlayer != null && !LevelMaster.IsCurrentlyLoadingLevel)
                {
                    if (Mathf.Abs(MyPlayer.position.z - MasterClientPlayer.position.z) > 5 && !Portal.PlayerIsPorting_Fade)
                    {

                        // Room lookup key is z rounded to the nearest 100, e.g. z 198 gives 1.98,
                        // rounds to 2 and keys 200.
                        LevelSettings Level_Start = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(MyPlayer.position.z / 100) * 100];
                        LevelSettings Level_End = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(MasterClientPlayer.position.z / 100) * 100];

                        // With both rooms and the target portal known, the camera fades toward the
                        // master with a direction from the old room to the new one; with only the
                        // target room and its portal it fades to the portal, and with only the
                        // target room to the master, both without a direction.
                        if (Level_Start != null && Level_End != null && Level_End.Portal != null)
                        {
                            // The flag is set before the fade starts so later frames do not start
                            // another fade until it is cleared.
                            Portal.PlayerIsPorting_Fade = true;
                            Cam._Cam_Script.StartCoroutine(Cam._Cam_Script.CamFade(MasterClientPlayer.position, Level_End.Cam_Color, (Level_End.Level_Pos - Level_Start.Level_Pos).normalized));
                        }
                        else if (Level_End != null && Level_End.Portal != null)
                        {
                            Portal.PlayerIsPorting_Fade = true;
                            Cam._Cam_Script.StartCoroutine(Cam._Cam_Script.CamFade(Level_End.Portal.position, Level_End.Cam_Color, Vector2.zero));
                        }
                        else if (Level_End != null)
                        {
                            Portal.PlayerIsPorting_Fade = true;
                            Cam._Cam_Script.StartCoroutine(Cam._Cam_Script.CamFade(MasterClientPlayer.position, Level_End.Cam_Color, Vector2.zero));
                        }
                    }
                }
            }



            if (MyPlayer != null)
            {
                // Drop pickers (IngameGui): the drop key with the stats shown picks an item, with a direction a coin count; confirm drops, the drop key again closes
                if (MyInputManager.Input_DropCoinsDown[0] && (DoDropItem > 0 || MyInputManager.Input_ShowStats[0] || MyInputManager.Input_MoveDir[0].x != 0))
                {
                    // The key closes an open picker; otherwise it opens the item picker (1) if the
                    // stats view is held, else the coin picker (2). The selection restarts at 0
                    // each time.
                    DoDropItem = (DoDropItem > 0) ? 0 : (MyInputManager.Input_ShowStats[0] ? 1 : 2);
                    IngameGui.ItemToDrop = 0;
                    // Consuming the press keeps the quick coin drop below from also firing on the
                    // same frame.
                    MyInputManager.Input_DropCoinsDown[0] = false;
                }
                if (DoDropItem > 0 && MyInputManager.Input_ConfirmDown[0])
                {
                    ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
                    if (DoDropItem == 1)
                    {
                        // Item drop: the list in the room is copied, the master is asked to spawn
                        // the chosen item, and the shortened list is written back, so ItemToDrop
                        // must index a valid entry.
                        List<short> ListItems = new List<short>((short[])PhotonNetwork.room.CustomProperties[MyPlayerPhotonView.viewID.ToString() + "ItemList"]);
                        _PhotonView.RPC("DropItem", PhotonTargets.MasterClient, MyPlayerPhotonView.viewID, (int)ListItems[IngameGui.ItemToDrop], string.Empty);
                        ListItems.RemoveAt(IngameGui.ItemToDrop);
                        hash.Add(MyPlayerPhotonView.viewID.ToString() + "ItemList", ListItems.ToArray());
                    }
                    else
                    {
                        // Coin drop: ItemToDrop 0 drops 1 coin, so ItemToDrop 2 drops 3 coins and
                        // removes 3 from the Coins property.
                        _PhotonView.RPC("DropCoinsB", PhotonTargets.MasterClient, MyPlayerPhotonView.viewID, MyPlayer.position, IngameGui.ItemToDrop + 1);
                        hash.Add(MyPlayerPhotonView.viewID.ToString() + "Coins", (int)PhotonNetwork.room.CustomProperties[MyPlayerPhotonView.viewID.ToString() + "Coins"] - (IngameGui.ItemToDrop + 1));
                    }
                    PhotonNetwork.room.SetCustomProperties(hash);
                    DoDropItem = 0;
                    MyInputManager.Input_ConfirmDown[0] = false;
                }

                // Quick drop: a drop press with no horizontal direction drops one coin for each
                // enabled local slot, handled by that slot's own living player.
                for (int pi = 0; pi < 4; pi++)
                {
                    if (MyInputManager.Input_DropCoinsDown[pi] && MainNetwork.LocalPlayersEnabled[pi] && MyInputManager.Input_MoveDir[pi].x == 0)
                    {
                        foreach (MyFunctions.PlayerComponents comp in PlayersComponents)
                        {
                            if (comp._PhotonView.isMine && comp._Player.LocalPlayer == pi && !comp._Player.isDead)
                            {
                                if ((int)PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "Coins"] > 0)
                                {
                                    // Looks for nearby coin piles in a 20 by 30 by 20 box (half
                                    // extents 10, 15, 10) on the ItemPushColl layer.
                                    Collider[] cols = Physics.OverlapBox(comp._Transform.position, new Vector3(10, 15, 10), Quaternion.identity, LayerMask.GetMask("ItemPushColl"));

                                    Transform Coins = null;
                                    foreach (Collider col in cols)
                                    {
                                        // Only a pile this player dropped and that is not yet
                                        // picked up can take more coins.
                                        if (col.gameObject.name.Contains("MultCoins") && col.GetComponent<MultCoins>().DroppedByPlayerID == comp._PhotonView.viewID && !col.GetComponent<MultCoins>().IsPickedUp)
                                        {
                                            Coins = col.transform;
                                            break;
                                        }
                                    }

                                    if (Coins == null)
                                    {
                                        // No pile nearby, so the master is asked to create a new
                                        // pile of 1 coin tagged with this player's view ID, which
                                        // lets the next press find it.
                                        _PhotonView.RPC("DropCoinsB", PhotonTargets.MasterClient, comp._PhotonView.viewID, comp._Transform.position, 1);

                                        comp._PhotonView.RPC("DoSqueeze", PhotonTargets.All, 2f);

                                        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
                                        hash.Add(comp._PhotonView.viewID.ToString() + "Coins", ((int)PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "Coins"] - 1));
                                        PhotonNetwork.room.SetCustomProperties(hash);
                                    }
                                    else
                                    {
                                        // A pile exists, so one coin is added to it on every
                                        // client and the drop animation flies from the player to
                                        // the pile.
                                        Coins.GetComponent<PhotonView>().RPC("AddCoins", PhotonTargets.All, 1);

                                        comp._PhotonView.RPC("DoSqueeze", PhotonTargets.All, 2f);

                                        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
                                        hash.Add(comp._PhotonView.viewID.ToString() + "Coins", ((int)PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "Coins"] - 1));
                                        PhotonNetwork.room.SetCustomProperties(hash);

                                        _PhotonView.RPC("MultCoins_DropAnim", PhotonTargets.All, comp._Transform.position, Coins.position);
                                    }
                                }
                                else
                                {
                                    // With no coins the player gets a short floating "no coins!"
                                    // text instead.
                                    _PhotonView.RPC("SendMsg", PhotonTargets.All, comp._PhotonView.viewID, "no coins!", 1f, false);
                                }
                                // Only the first matching player per slot is handled.
                                break;
                            }
                        }
                    }
                }
            }
            


            // Debug Keys

            if (MainNetwork.Debug)
            {
                // Skip Enemies
                if (Input.GetKeyDown(KeyCode.Delete) && PhotonNetwork.isMasterClient)
                {
                    // Debug skip: the master destroys every enemy within 5 units of its own room's
                    // z.
                    foreach (GameObject enemy in LevelMaster.LevelObjects)
                    {
                        if (enemy != null && enemy.GetComponent<EnemyVars>())
                        {
                            if (Mathf.Abs(enemy.transform.position.z - MyPlayer.position.z) < 5)
                            {
                                PhotonNetwork.Destroy(enemy);
                            }
                        }
                    }

                    LevelSettings _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(MyPlayer.position.z / 100) * 100];
                    // Setting the wave index to the list length marks all waves as spawned, so the
                    // room clears once the enemy count reaches 0.
                    _LevelSettings.EnemyWave = _LevelSettings.EnemyList.Count;
                }
            }
        }
    }

    /// <summary>
    /// Master only: resets the game, stores the new seed in the room, then builds the next level.
    /// The order matters, since the reset writes Seed 0, which would overwrite _Seed if it were
    /// stored first.
    /// </summary>
    public static void ChangeSeed(int _Seed)
    {
        if (PhotonNetwork.isMasterClient)
        {
            GenerateLevel(true, true);

            ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
            hash.Add("Seed", _Seed);
            PhotonNetwork.room.SetCustomProperties(hash);

            GenerateLevel(true, false);
        }
    }

    /// <summary>
    /// Master only: builds one room property update with LevelIndex, Seed and Level and sends it at
    /// the end, which then triggers OnPhotonCustomRoomPropertiesChanged on the master.
    /// </summary>
    public static void GenerateLevel(bool LoadNextLevel, bool ResetGame)
    {
        if (PhotonNetwork.isMasterClient)
        {
            ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
            
            if (LoadNextLevel)
            {
                // The first call in a room starts at LevelIndex 0 and sums every client's
                // LocalPlayerCount into PlayerCount, e.g. two clients with 2 and 1 local players
                // give 3; later calls add 1 to the stored index.
                if (!PhotonNetwork.room.CustomProperties.ContainsKey("LevelIndex"))
                {
                    hash.Add("LevelIndex", 0);
                    int LocalPlayerCount = 0;
                    foreach (PhotonPlayer player in PhotonNetwork.playerList)
                    {
                        // Each client must have published its LocalPlayerCount from OnJoinedRoom
                        // before this runs, or the cast of the missing value fails.
                        LocalPlayerCount += (int)PhotonNetwork.room.CustomProperties[player.ID.ToString() + "LocalPlayerCount"];
                    }
                    hash.Add("PlayerCount", LocalPlayerCount);
                }
                else
                {
                    hash.Add("LevelIndex", (int)PhotonNetwork.room.CustomProperties["LevelIndex"] + 1);
                }
            }
            // 0 = New, -1 = keep
            if (!ResetGame)
            {
                // This branch reads LevelIndex back from the update being built, so it relies on
                // LoadNextLevel having put it there.
                if ((int)hash["LevelIndex"] == 0)
                {
                    // A nonzero Seed already in the room, such as one set by ChangeSeed, is kept;
                    // otherwise a new seed mixes a random number with the time since startup in
                    // hundredths.
                    if (PhotonNetwork.room.CustomProperties.ContainsKey("Seed") && (int)PhotonNetwork.room.CustomProperties["Seed"] != 0)
                    {
                        hash.Add("Seed", (int)PhotonNetwork.room.CustomProperties["Seed"]);
                        // Level is the seed plus the index, e.g. Seed 5000 and LevelIndex 0 give
                        // Level 5000, and the next call gives 5001.
                        hash.Add("Level", (int)PhotonNetwork.room.CustomProperties["Seed"] + (int)hash["LevelIndex"]);
                    }
                    else
                    {
                        hash.Add("Seed", Random.Range(0, 99999) + Mathf.RoundToInt(Time.realtimeSinceStartup * 100));
                        hash.Add("Level", (int)hash["Seed"] + (int)hash["LevelIndex"]);
                    }
                }
                else
                {
                    // Later levels reuse the room's stored Seed with the new index.
                    hash.Add("Level", (int)PhotonNetwork.room.CustomProperties["Seed"] + (int)hash["LevelIndex"]);
                }
            }
            else
            {
                hash.Add("Level", -1);
                hash.Add("Seed", 0);
            }

            if (MainNetwork.DoContinue)
            {
                // Resuming replaces the index, level and seed just computed with the saved ones
                // and copies the saved run state into room properties.
                hash.Add("Continue", true);

                hash["LevelIndex"] = ES3.Load<int>("Continue_LevelIndex", 0, _ES3Settings);
                hash["Level"] = ES3.Load<int>("Continue_Level", 0, _ES3Settings);
                hash["Seed"] = ES3.Load<int>("Continue_Seed", 0, _ES3Settings);
                hash.Add("WinStreak", ES3.Load<int>("Continue_WinStreak", 0, _ES3Settings));
                if (ES3.Load<bool>("Continue_RandomEnemies2", false, _ES3Settings))
                {
                    hash.Add("RandomEnemies", true);
                }
                if (ES3.Load<bool>("Continue_GlitchesOnly2", false, _ES3Settings))
                {
                    hash.Add("GlitchesOnly", true);
                }
                if (ES3.Load<bool>("Continue_YourFavoriteEnemy2", false, _ES3Settings))
                {
                    hash.Add("YourFavoriteEnemy", true);
                }
                hash.Add("Continue_ItemList", ES3.Load<short[]>("Continue_ItemList", new short[0], _ES3Settings));
                // Each CorruptData slot is sent only when its saved value is 0 or more; the -1
                // default keeps the key out of the room.
                if (ES3.Load<int>("Continue_CorruptData_1", -1, _ES3Settings) >= 0)
                {
                    hash.Add("CorruptData_1", ES3.Load<int>("Continue_CorruptData_1", -1, _ES3Settings));
                }
                if (ES3.Load<int>("Continue_CorruptData_2", -1, _ES3Settings) >= 0)
                {
                    hash.Add("CorruptData_2", ES3.Load<int>("Continue_CorruptData_2", -1, _ES3Settings));
                }
                if (ES3.Load<int>("Continue_CorruptData_3", -1, _ES3Settings) >= 0)
                {
                    hash.Add("CorruptData_3", ES3.Load<int>("Continue_CorruptData_3", -1, _ES3Settings));
                }

                hash.Add("Continue_Health", ES3.Load<int>("Continue_Health", 0, _ES3Settings));
                hash.Add("Continue_HealthMax", ES3.Load<int>("Continue_HealthMax", 0, _ES3Settings));
                hash.Add("Continue_Coins", ES3.Load<int>("Continue_Coins", 0, _ES3Settings));
                hash.Add("Continue_Bombs", ES3.Load<int>("Continue_Bombs", 0, _ES3Settings));
                hash.Add("Continue_CorruptPickupList", ES3.Load<string[]>("Continue_CorruptPickupList", new string[0], _ES3Settings));
                // Days, hours, minutes and seconds of the saved run time are read as four separate
                // keys.
                Continue_TimeInterval = new System.TimeSpan(ES3.Load<int>("Continue_TimeInterval_Days", 0, _ES3Settings),
                                                            ES3.Load<int>("Continue_TimeInterval_Hours", 0, _ES3Settings),
                                                            ES3.Load<int>("Continue_TimeInterval_Minutes", 0, _ES3Settings),
                                                            ES3.Load<int>("Continue_TimeInterval_Seconds", 0, _ES3Settings));
            }
            // The continue request is used at most once, and the Continue2 key is written as 0 on
            // every master call.
            MainNetwork.DoContinue = false;
            ES3.Save("Continue2", 0, _ES3Settings);

            PhotonNetwork.room.SetCustomProperties(hash);
        }
    }

    /// <summary>
    /// Adds val to a running PlayerPrefs counter, starting from 0 when the key is new.
    /// </summary>
    public static void GameOverStats(string stat, int val)
    {
        PlayerPrefs.SetInt(stat, PlayerPrefs.GetInt(stat, 0) + val);
    }
    /// <summary>
    /// Starts a fresh stats sheet: StartTime in the six-field comma format, DeathTime equal to it
    /// until Update writes the real one, and every counter at 0.
    /// </summary>
    public static void ResetGameOverStats()
    {
        PlayerPrefs.SetString("StartTime", System.DateTime.Now.Year.ToString() + "," + System.DateTime.Now.Month.ToString() + "," + System.DateTime.Now.Day.ToString() + "," + System.DateTime.Now.Hour.ToString() + "," + System.DateTime.Now.Minute.ToString() + "," + System.DateTime.Now.Second.ToString());
        PlayerPrefs.SetString("DeathTime", PlayerPrefs.GetString("StartTime"));
        PlayerPrefs.SetInt("LevelsAdvanced", 0);
        PlayerPrefs.SetInt("EnemiesDefeated", 0);
        PlayerPrefs.SetInt("ItemsAquired", 0);
        PlayerPrefs.SetInt("CoinsCollected", 0);
        PlayerPrefs.SetInt("HeartsRegained", 0);
        PlayerPrefs.SetInt("BombsUsed", 0);
        PlayerPrefs.SetInt("Jumps", 0);
        PlayerPrefs.SetInt("LavaBaths", 0);
        PlayerPrefs.SetInt("TimesRevived", 0);
        PlayerPrefs.SetInt("ShotsFired", 0);
        PlayerPrefs.SetInt("DamageDealt", 0);
    }
    
    /// <summary>
    /// Publishes how many local slots this client has enabled under its actor ID, e.g. slots 0 and
    /// 2 on gives 2; GenerateLevel sums these into PlayerCount.
    /// </summary>
    void OnJoinedRoom()
    {
        int LocalPlayerCount = 0;
        foreach (bool enabled in LocalPlayersEnabled)
        {
            if (enabled)
            {
                LocalPlayerCount++;
            }
        }

        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash.Add(PhotonNetwork.player.ID.ToString() + "LocalPlayerCount", LocalPlayerCount);
        PhotonNetwork.room.SetCustomProperties(hash);

        // The joined room's name is stored and cleared again by OnLeftRoom.
        PlayerPrefs.SetString("ConnectedRoom", PhotonNetwork.room.Name);
    }

    void OnLeftRoom()
    {
        PlayerPrefs.SetString("ConnectedRoom", string.Empty);
    }






    /// <summary>
    /// Records the quit time only when other players were in the room, so Awake can read it back on
    /// the next launch.
    /// </summary>
    void OnApplicationQuit()
    {
        if (MainNetwork.SuddenRoomDisconnect_PlayerCount > 1)
        {
            PlayerPrefs.SetString("SuddenRoomDisconnect", System.DateTime.Now.Year.ToString() + "," + System.DateTime.Now.Month.ToString() + "," + System.DateTime.Now.Day.ToString() + "," + System.DateTime.Now.Hour.ToString() + "," + System.DateTime.Now.Minute.ToString() + "," + System.DateTime.Now.Second.ToString());
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Same record as on quit, for a lost connection.
    /// </summary>
    void OnConnectionFail()
    {
        if (MainNetwork.SuddenRoomDisconnect_PlayerCount > 1)
        {
            PlayerPrefs.SetString("SuddenRoomDisconnect", System.DateTime.Now.Year.ToString() + "," + System.DateTime.Now.Month.ToString() + "," + System.DateTime.Now.Day.ToString() + "," + System.DateTime.Now.Hour.ToString() + "," + System.DateTime.Now.Minute.ToString() + "," + System.DateTime.Now.Second.ToString());
            PlayerPrefs.Save();
        }
    }


    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {

    }

    /// <summary>
    /// Any room property change on the master queues a spawn pass; SpawnLevelEnemys' own checks on
    /// waves and rewards decide whether anything is created.
    /// </summary>
    void OnPhotonCustomRoomPropertiesChanged()
    {
        if (PhotonNetwork.isMasterClient)
        {
            MainNetwork.Do_SpawnLevelEnemys = true;
        }
    }

    /// <summary>
    /// Maps a 0 to 1 volume to decibels with (1 - sqrt(v)) * -80, e.g. 1 gives 0 dB, 0.25 gives -40
    /// dB and 0 gives -80 dB.
    /// </summary>
    public static void SetVolume(string _group, float _vol)
    {
        _vol = (1f - Mathf.Sqrt(_vol)) * -80f;
        _AudioMixer.SetFloat(_group, _vol);
    }
    /// <summary>
    /// Inverse of SetVolume rounded to two decimals: -40 dB gives -40 / -80 = 0.5, minus 1 is -0.5,
    /// negated 0.5, squared 0.25.
    /// </summary>
    public static float GetVolume(string _group)
    {
        float _vol = 0;
        _AudioMixer.GetFloat(_group, out _vol);
        _vol = Mathf.Pow(-(_vol / -80f - 1), 2);
        _vol = Mathf.Round(_vol * 100) / 100;
        return _vol;
    }



    /// <summary>
    /// Activates the local level objects in the player's room and deactivates all others, pruning
    /// destroyed entries on the way.
    /// </summary>
    public static void SetLevelObjectsActive()
    {
        int Count = LevelMaster.LocalLevelObjects.Count;
        float PlayerZ = MyPlayer.transform.position.z;
        for (int o = 0; o < Count; o++)
        {
            if (LevelMaster.LocalLevelObjects[o] != null)
            {
                // Each object's z is rounded to its room, e.g. 103 to 100, and compared with the
                // unrounded player z; at player z 100 the difference is 3, so the object is
                // active.
                if (Mathf.Abs((Mathf.Round(LevelMaster.LocalLevelObjects[o].transform.position.z / 100f) * 100) - PlayerZ) < 5)
                {
                    LevelMaster.LocalLevelObjects[o].SetActive(true);
                }
                else
                {
                    LevelMaster.LocalLevelObjects[o].SetActive(false);
                }
            }
            else
            {
                // Removing a null shifts the next entry into index o, so Count and o both step
                // back to avoid skipping it.
                LevelMaster.LocalLevelObjects.RemoveAt(o);
                Count--;
                o--;
            }
        }
    }



    /// <summary>
    /// Master only, run from Update after a property change. For each room where a player stands it
    /// advances enemy waves, and once a room is cleared it places chests and coin piles or the boss
    /// reward, marking progress on all clients with buffered RPCs.
    /// </summary>
    void SpawnLevelEnemys()
    {
        bool MoreRewards = false;
        List<Vector2> PlayerLevels = new List<Vector2>();

        foreach (MyFunctions.PlayerComponents comp in PlayersComponents)
        {
            if (PhotonNetwork.room.CustomProperties.ContainsKey(comp._PhotonView.viewID.ToString() + "CurrentLevel"))
            {
                // Each room is listed once; the GoldenAmulet check runs only for the first player
                // found in a room, so a second player in an already listed room does not set
                // MoreRewards.
                if (!PlayerLevels.Contains((Vector2)PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "CurrentLevel"]))
                {
                    PlayerLevels.Add((Vector2)PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "CurrentLevel"]);

                    if (comp._Player._PlayerStats.GoldenAmulet)
                    {
                        MoreRewards = true;
                    }
                }
            }
        }

        // Every loaded room is checked, but only rooms with a player and without
        // DontAutoSpawnEnemies are handled.
        foreach (Transform Level in LevelMaster._Transform)
        {
            LevelSettings _LevelSettings = Level.GetComponent<LevelSettings>();
            
            if (PlayerLevels.Contains(_LevelSettings.Level_Pos) && !_LevelSettings.DontAutoSpawnEnemies)
            {
                bool LevelHasEnemies = false;
                // A wave still counts as alive while any of its enemies' GameObjects exists.
                if (_LevelSettings.EnemyWave >= 0 && _LevelSettings.EnemyWave < _LevelSettings.EnemyList.Count)
                {
                    foreach (Hashtable _Enemy in _LevelSettings.EnemyList[_LevelSettings.EnemyWave])
                    {
                        if ((GameObject)_Enemy["GameObject"] != null)
                        {
                            LevelHasEnemies = true;
                        }
                    }
                }

                // EnemyWave starts at -1, so the first pass moves it to 0 and spawns the first
                // wave.
                if (_LevelSettings.EnemyWave < _LevelSettings.EnemyList.Count || _LevelSettings.EnemyWave == -1)
                {
                    // The next wave starts when the current one is gone or when DoSpawnNextWave is
                    // 1, which is then set to 2 so the request is used only once.
                    if (!LevelHasEnemies || _LevelSettings.DoSpawnNextWave == 1)
                    {
                        if (_LevelSettings.DoSpawnNextWave == 1)
                        {
                            _LevelSettings.DoSpawnNextWave = 2;
                        }
                        _LevelSettings.EnemyWave++;

                        if (_LevelSettings.EnemyWave < _LevelSettings.EnemyList.Count)
                        {
                            foreach (Hashtable _Enemy in _LevelSettings.EnemyList[_LevelSettings.EnemyWave])
                            {
                                List<object> Options = new List<object>();

                                Options.Add("EnemyID:" + _Enemy["EnemyID"].ToString());
                                // The first wave appears after 2.1 s and later waves after 3 s.
                                if (_LevelSettings.EnemyWave == 0)
                                {
                                    Options.Add("SpawnDelay:2.1");
                                }
                                else
                                {
                                    Options.Add("SpawnDelay:3");
                                }

                                // With a GoldenAmulet player each enemy has a 1% chance of the
                                // amulet timer, except lavabeast and snake; the name check is
                                // case-insensitive here.
                                if (MoreRewards && Random.value <= 0.01f && ((string)_Enemy["Name"]).ToLower() != "lavabeast" && ((string)_Enemy["Name"]).ToLower() != "snake")
                                {
                                    Options.Add("GoldenAmulet_Timer:16");
                                }

                                // StrongerEnemies and PloppingEnemies each give an enemy a 50%
                                // roll, as does GlitchesOnly in the room; the names
                                // runningbombdude and worm are compared case-sensitively and never
                                // become stronger.
                                if (_LevelSettings.Glitch == "StrongerEnemies" || PhotonNetwork.room.CustomProperties.ContainsKey("GlitchesOnly"))
                                {
                                    if (Random.value <= 0.5f && (string)_Enemy["Name"] != "runningbombdude" && (string)_Enemy["Name"] != "worm")
                                    {
                                        Options.Add("StrongerEnemy");
                                    }
                                }
                                if (_LevelSettings.Glitch == "PloppingEnemies" || PhotonNetwork.room.CustomProperties.ContainsKey("GlitchesOnly"))
                                {
                                    if (Random.value <= 0.5f)
                                    {
                                        Options.Add("PloppingEnemy");
                                    }
                                }
                                

                                // Wave 0 always spawns; later enemies spawn only when their spot
                                // is over 15 units, measured in x and y only, from both the master
                                // player's position and its last stable position.
                                if (_LevelSettings.EnemyWave == 0 || Vector2.Distance(MyPlayer.position, (Vector3)_Enemy["Pos"]) > 15 && Vector2.Distance(MyPlayerScript.LastStablePos, (Vector3)_Enemy["Pos"]) > 15)
                                {
                                    PhotonNetwork.InstantiateSceneObject((string)_Enemy["Name"], (Vector3)_Enemy["Pos"], Quaternion.identity, 0, Options.ToArray());
                                }
                            }
                        }

                        // The ExtraEnemyWave glitch shows its effect for each wave after the
                        // first.
                        if (_LevelSettings.Glitch == "ExtraEnemyWave" && _LevelSettings.EnemyWave > 0 && _LevelSettings.EnemyWave < _LevelSettings.EnemyList.Count)
                        {
                            _PhotonView.RPC("DoExtraEnemyWaveParticles", PhotonTargets.All, Mathf.RoundToInt(Level.position.z));
                        }



                        // Buffered so late joiners receive the wave index too.
                        _PhotonView.RPC("SpawnLevelEnemys_SetEnemyWave", PhotonTargets.AllBuffered, Mathf.RoundToInt(Level.position.z), _LevelSettings.EnemyWave);


                        // Twitch
                        if (Twitch.IsActive && _LevelSettings.EnemyWave == 0 && _LevelSettings.EnemyWave < _LevelSettings.EnemyList.Count)
                        {
                            Twitch.AddMoreEnemies(_LevelSettings.Zpos);
                        }
                    }
                }
                // Rewards come once per room, after every wave has spawned and no enemies remain.
                if (_LevelSettings.EnemyWave >= _LevelSettings.EnemyList.Count && _LevelSettings.EnemyCount <= 0 && !_LevelSettings.RewardsSpawned)
                {
                    if (!_LevelSettings.IsSpecialRoom)
                    {
                        // Make sure chests and stuff are on safe ground
                        List<Vector2> UsedSpawnPos = new List<Vector2>();

                        // Chest
                        foreach (Hashtable RewardList in _LevelSettings.RewardsList)
                        {
                            // Each reward takes the unused spawn point closest to the portal;
                            // (9999, 9999) only starts the search, and when no free point is left
                            // it stays as the position.
                            Vector2 _Spawnpos = new Vector2(9999, 9999);
                            foreach (Vector2 position in _LevelSettings.EnemySpawnPoints)
                            {
                                if (Vector2.Distance(_LevelSettings.Portal.position, position) < Vector2.Distance(_LevelSettings.Portal.position, _Spawnpos) && !UsedSpawnPos.Contains(position))
                                {
                                    _Spawnpos = position;
                                }
                            }
                            UsedSpawnPos.Add(_Spawnpos);

                            if (RewardList.ContainsKey("Item"))
                            {
                                // Seeding from the level ID and spot makes the chest roll repeat
                                // for the same level and spot, and the time-based reseed after it
                                // restores varied randomness.
                                Random.InitState(LevelMaster.Level_ID + Mathf.RoundToInt(_Spawnpos.x + _Spawnpos.y + Level.position.z));

                                List<object> Options = new List<object>();
                                float rnd = Random.value;
                                // Up to LevelIndex 3 the split is 90% small, 9% medium, 1% large;
                                // later it is 60%, 39%, 1%. A small chest costs 20 on 70% of
                                // rolls, else 15.
                                if ((LevelMaster.LevelIndex <= 3 && rnd <= 0.9f) || (LevelMaster.LevelIndex > 3 && rnd <= 0.6f))
                                {
                                    if (Random.value <= 0.7f)
                                    {
                                        Options.Add("Cost:20");
                                    }
                                    else
                                    {
                                        Options.Add("Cost:15");
                                    }
                                    
                                    // GlitchChests in the room turns 35% of small chests into
                                    // glitch chests.
                                    if (PhotonNetwork.room.CustomProperties.ContainsKey("GlitchChests") && Random.value <= 0.35f)
                                    {
                                        Options.Add("GlitchChests");
                                    }

                                    PhotonNetwork.InstantiateSceneObject("ChestSmall", new Vector3(_Spawnpos.x, _Spawnpos.y, Mathf.RoundToInt(Level.position.z)), Quaternion.identity, 0, Options.ToArray());
                                }
                                else if (rnd <= 0.99f)
                                {
                                    Options.Add("Cost:25");
                                    PhotonNetwork.InstantiateSceneObject("ChestMedium", new Vector3(_Spawnpos.x, _Spawnpos.y, Mathf.RoundToInt(Level.position.z)), Quaternion.identity, 0, Options.ToArray());
                                }
                                else
                                {
                                    Options.Add("Cost:40");
                                    PhotonNetwork.InstantiateSceneObject("ChestLarge", new Vector3(_Spawnpos.x, _Spawnpos.y, Mathf.RoundToInt(Level.position.z)), Quaternion.identity, 0, Options.ToArray());
                                }

                                
                                Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000));
                            }
                        }

                        // MultCoins
                        if (LevelMaster.LevelIndex <= 5)
                        {
                            foreach (MyFunctions.PlayerComponents comp in PlayersComponents)
                            {
                                if ((Vector2)PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "CurrentLevel"] == _LevelSettings.Level_Pos)
                                {
                                    // The roll is seeded from the level ID and room position;
                                    // setrnd (15%) grants a pile even when the player took damage.
                                    Random.InitState(LevelMaster.Level_ID + Mathf.RoundToInt(_LevelSettings.Level_Pos.x + _LevelSettings.Level_Pos.y + Level.position.z));

                                    bool setrnd = false;
                                    if (Random.value < 0.15f)
                                    {
                                        setrnd = true;
                                    }
                                    if (!comp._Player.HasTakenDamage || setrnd)
                                    {
                                        Vector2 _Spawnpos = new Vector2(9999, 9999);
                                        foreach (Vector2 position in _LevelSettings.EnemySpawnPoints)
                                        {
                                            // The pile uses the unused point nearest the portal
                                            // but does not mark it used, so several players can
                                            // get the same point.
                                            if (!UsedSpawnPos.Contains(position) && Vector2.Distance(_LevelSettings.Portal.position, position) < Vector2.Distance(_LevelSettings.Portal.position, _Spawnpos))
                                            {
                                                _Spawnpos = position;
                                            }
                                        }

                                        if (_Spawnpos.y < 9999)
                                        {
                                            // Without setrnd an undamaged player gets a pile 20%
                                            // of the time; a pile holds 2 to 7 coins and only the
                                            // given player can take it.
                                            if (Random.value <= 0.2f || setrnd)
                                            {
                                                List<object> Options = new List<object>();
                                                Options.Add("CoinCount:" + Random.Range(2, 8));
                                                Options.Add("OnlyForPlayerID:" + comp._PhotonView.viewID);
                                                GameObject _Item = PhotonNetwork.InstantiateSceneObject("MultCoins", new Vector3(_Spawnpos.x, _Spawnpos.y, Mathf.RoundToInt(Level.position.z)), Quaternion.identity, 0, Options.ToArray());
                                            }
                                        }
                                    }
                                    Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000));
                                }
                            }
                        }

                        // Both marks are buffered so every client, including late joiners, sees
                        // the room's rewards as placed.
                        _PhotonView.RPC("SpawnLevelEnemys_SetRewardsSpawned", PhotonTargets.AllBuffered, Mathf.RoundToInt(Level.position.z));
                        _PhotonView.RPC("Set_SomeSecretTaken", PhotonTargets.AllBuffered, Mathf.RoundToInt(Level.position.z));
                    }

                    // Boss stuff
                    if (_LevelSettings.IsSpecialRoom && _LevelSettings.Event == "Boss")
                    {
                        // Boss rewards stop at the highest unlocked world; return leaves
                        // SpawnLevelEnemys entirely, so rooms later in the loop are skipped on
                        // this pass and RewardsSpawned stays false.
                        if (LevelMaster.LevelIndex >= (int)PhotonNetwork.room.CustomProperties["UnlockedMaxWorld"])
                        {
                            return;
                        }
                        
                        Vector3 _Pos = _LevelSettings.Portal_Boss.position;

                        RaycastHit hit;
                        // First a ray down from the boss portal finds ground and shifts 17 units
                        // right, then a second ray from 100 above drops the spot onto whatever
                        // ground lies there.
                        if (Physics.Raycast(_LevelSettings.Portal_Boss.position, -Vector3.up, out hit, 30, LayerMask.GetMask("Default")))
                        {
                            _Pos = hit.point + Vector3.up * 0.5f + Vector3.right * 17f;
                        }
                        if (Physics.Raycast(_Pos + Vector3.up * 100, -Vector3.up, out hit, 200, LayerMask.GetMask("Default")))
                        {
                            _Pos = hit.point + Vector3.up * 0.5f;
                        }


                        // Get Chest Quality by total time used to complete levels
                        int ClearTime = 0;
                        foreach (Transform Level2 in LevelMaster._Transform)
                        {
                            LevelSettings _LevelSettings2 = Level2.GetComponent<LevelSettings>();
                            // Only fully timed normal rooms add to the total; the boss room's own
                            // timer is added only if it was started, otherwise the total is 99999
                            // and the best chest tier cannot come from time.
                            if (!_LevelSettings2.IsSpecialRoom && _LevelSettings2.StartTimeSet && _LevelSettings2.EndTimeSet)
                            {
                                ClearTime += Mathf.FloorToInt(_LevelSettings2.RoomTimer);
                            }
                        }
                        
                        if (_LevelSettings.StartTimeSet)
                        {
                            ClearTime += Mathf.FloorToInt(_LevelSettings.RoomTimer);
                            print("TimeNeededToReachAndBeatBoss " + ClearTime);
                            _PhotonView.RPC("SendMsg", PhotonTargets.All, MyPlayerPhotonView.viewID, "total clear time: " + ClearTime + " seconds!", 1f, false);
                        }
                        else
                        {
                            ClearTime = 99999;
                        }


                        // The chest tier roll is seeded by the level ID, so the same level gives
                        // the same roll.
                        Random.InitState(LevelMaster.Level_ID);

                        float Chance = Random.value;
                        // 150 s or less always gives a large chest. Otherwise up to 300 s, a roll
                        // above 0.3 has a 50% chance to be set to 0.4, a medium chest; e.g. 200 s
                        // with roll 0.8 and a second roll of 0.3 gives medium. EvilBat forces
                        // large.
                        if (ClearTime <= 150) Chance = 0;
                        if (Chance > 0.3f && ClearTime <= (60 * 5) && Random.value <= 0.5f) Chance = 0.4f;
                        if ((PhotonNetwork.room.CustomProperties.ContainsKey("EvilBat"))) Chance = 0;
                        if (Chance <= 0.3f)
                        {
                            List<object> Options2 = new List<object>();
                            PhotonNetwork.InstantiateSceneObject("ChestLarge", _Pos, Quaternion.identity, 0, Options2.ToArray());
                        }
                        else if (Chance <= 0.7f)
                        {
                            List<object> Options2 = new List<object>();
                            PhotonNetwork.InstantiateSceneObject("ChestMedium", _Pos, Quaternion.identity, 0, Options2.ToArray());
                        }
                        else
                        {
                            // Above 0.7 two small chests spawn 3 units either side.
                            List<object> Options2 = new List<object>();
                            PhotonNetwork.InstantiateSceneObject("ChestSmall", _Pos + Vector3.right * 3, Quaternion.identity, 0, Options2.ToArray());
                            PhotonNetwork.InstantiateSceneObject("ChestSmall", _Pos - Vector3.right * 3, Quaternion.identity, 0, Options2.ToArray());
                        }

                        _PhotonView.RPC("SpawnLevelEnemys_SetRewardsSpawned", PhotonTargets.AllBuffered, Mathf.RoundToInt(Level.position.z));
                        _PhotonView.RPC("Set_SomeSecretTaken", PhotonTargets.AllBuffered, Mathf.RoundToInt(Level.position.z));

                        Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the wave index on every room within 5 units of Zpos; the master sends this buffered
    /// after advancing a wave.
    /// </summary>
    [PunRPC]
    void SpawnLevelEnemys_SetEnemyWave(int Zpos, int EnemyWave)
    {
        foreach (Transform Level in LevelMaster._Transform)
        {
            if (Mathf.Abs(Level.position.z - Zpos) < 5)
            {
                LevelSettings _LevelSettings = Level.GetComponent<LevelSettings>();
                _LevelSettings.EnemyWave = EnemyWave;
            }
        }
    }
    /// <summary>
    /// Marks rewards placed for rooms within 5 units of Zpos, which stops SpawnLevelEnemys from
    /// placing them again.
    /// </summary>
    [PunRPC]
    void SpawnLevelEnemys_SetRewardsSpawned(int Zpos)
    {
        foreach (Transform Level in LevelMaster._Transform)
        {
            if (Mathf.Abs(Level.position.z - Zpos) < 5)
            {
                LevelSettings _LevelSettings = Level.GetComponent<LevelSettings>();
                _LevelSettings.RewardsSpawned = true;
            }
        }
    }
    /// <summary>
    /// Records the room's grid position in the GUI's secret-taken set for rooms within 5 units of
    /// Zpos.
    /// </summary>
    [PunRPC]
    void Set_SomeSecretTaken(int Zpos)
    {
        foreach (Transform Level in LevelMaster._Transform)
        {
            if (Mathf.Abs(Level.position.z - Zpos) < 5)
            {
                LevelSettings _LevelSettings = Level.GetComponent<LevelSettings>();
                IngameGui.LevelArray_SomeSecretTaken_Hash.Add(_LevelSettings.Level_Pos);
            }
        }
    }

    
    
    /// <summary>
    /// Counts the clear and advances room-based cooldowns: each locally owned player with an active
    /// item whose cooldown type is "Rooms" gains one step, up to its maximum, and the new values
    /// are published under the item's ID.
    /// </summary>
    [PunRPC]
    void RoomCleared()
    {
        RoomsCleared++;

        ChallengesManager.AddState("RoomsCleared", 1);

        foreach (MyFunctions.PlayerComponents comp in PlayersComponents)
        {
            if (comp._PhotonView.isMine)
            {
                if (comp._Player._PlayerStats.CurrentActiveItem != string.Empty)
                {
                    if (comp._Player.ActiveItemCooldownType == "Rooms")
                    {
                        if (comp._Player.ActiveItemCooldown < comp._Player.ActiveItemCooldownMax)
                        {
                            comp._Player.ActiveItemCooldown++;

                            ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
                            hash.Add("ActiveItemCD" + comp._Player._PlayerStats.CurrentActiveItemID.ToString(), comp._Player.ActiveItemCooldown);
                            hash.Add("ActiveItemCDMax" + comp._Player._PlayerStats.CurrentActiveItemID.ToString(), comp._Player.ActiveItemCooldownMax);
                            PhotonNetwork.room.SetCustomProperties(hash);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.6 s, then reports the clear time to challenges only if this client's current room
    /// still has no enemies.
    /// </summary>
    [PunRPC]
    IEnumerator Set_RoomTime_RoomClearedMsg(int _Seconds)
    {
        yield return new WaitForSeconds(0.6f);

        if (MyPlayer != null && MyPlayerScript.Current_LevelSettings.EnemyCount <= 0)
        {
            print("Room FinishTime in Seconds: " + _Seconds);

            ChallengesManager.SetState("RoomClearTime", _Seconds);
        }
    }
    /// <summary>
    /// Marks rooms within 5 units of Zpos as timed and refreshes the world timer.
    /// </summary>
    [PunRPC]
    void Set_RoomTimeStart(int Zpos)
    {
        foreach (Transform Level in LevelMaster._Transform)
        {
            if (Mathf.Abs(Level.position.z - Zpos) < 5)
            {
                LevelSettings _LevelSettings = Level.GetComponent<LevelSettings>();
                _LevelSettings.StartTimeSet = true;
            }
        }
        Set_WorldTimer();
    }
    /// <summary>
    /// Stores the master's final timer, asks every client to report the clear time and refreshes
    /// the world timer so the finished room is in the total.
    /// </summary>
    [PunRPC]
    void Set_RoomTimeEnd(int Zpos, float _Timer)
    {
        foreach (Transform Level in LevelMaster._Transform)
        {
            if (Mathf.Abs(Level.position.z - Zpos) < 5)
            {
                LevelSettings _LevelSettings = Level.GetComponent<LevelSettings>();
                _LevelSettings.EndTimeSet = true;
                _LevelSettings.RoomTimer = _Timer;

                _PhotonView.RPC("Set_RoomTime_RoomClearedMsg", PhotonTargets.All, Mathf.FloorToInt(_Timer));
            }
        }
        Set_WorldTimer();
    }
    /// <summary>
    /// Sums each room's timer in whole seconds, e.g. 59.9 and 65.5 give 59 + 65 = 124, shown as
    /// "02:04".
    /// </summary>
    void Set_WorldTimer()
    {
        WorldTimerAll = 0;
        foreach (Transform Level in LevelMaster._Transform)
        {
            LevelSettings _LevelSettings = Level.GetComponent<LevelSettings>();
            WorldTimerAll += Mathf.FloorToInt(_LevelSettings.RoomTimer);
        }
        int Minutes = Mathf.RoundToInt(Mathf.Floor(WorldTimerAll / 60f));
        int Seconds = WorldTimerAll - Mathf.RoundToInt(Mathf.Floor(WorldTimerAll / 60f)) * 60;
        WorldTimer = string.Format("{0:D2}:{1:D2}", Minutes, Seconds);
    }
    /// <summary>
    /// Zpos / 100 is integer division, so 250 maps to room 200 and -150 to -100.
    /// </summary>
    [PunRPC]
    void Set_RoomCurrentTime(int Zpos, float _Timer)
    {
        LevelSettings _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(Zpos / 100) * 100];
        _LevelSettings.RoomTimer = _Timer;
    }


    /// <summary>
    /// Snaps a networked object to the given position and rotation when it exists on this client.
    /// </summary>
    [PunRPC]
    void UpdateEnemyPositionToNewPlayers(int _viewID, Vector3 _pos, Quaternion _rot)
    {
        if (PhotonView.Find(_viewID) != null)
        {
            PhotonView.Find(_viewID).transform.position = _pos;
            PhotonView.Find(_viewID).transform.rotation = _rot;
        }
    }

    /// <summary>
    /// Only the client whose actor ID matches adds the visited and secret-taken rooms to its map
    /// sets.
    /// </summary>
    [PunRPC]
    void Send_LevelArray_Visited(int PlayerID, Vector2[] LevelArray_Visited, Vector2[] LevelArray_ItemTaken)
    {
        if (PhotonNetwork.player.ID == PlayerID)
        {
            foreach(Vector2 vec2 in LevelArray_Visited)
            {
                IngameGui.LevelArray_Visited_Hash.Add(vec2);
            }
            foreach (Vector2 vec2 in LevelArray_ItemTaken)
            {
                IngameGui.LevelArray_SomeSecretTaken_Hash.Add(vec2);
            }
        }
    }

    /// <summary>
    /// When an ItemName is given, ItemID becomes the index of the first item whose Icon matches;
    /// with no match the passed ID is kept. The item spawns as a scene object within 5 units left
    /// or right of the player.
    /// </summary>
    [PunRPC]
    void DropItem(int PlayerID, int ItemID, string ItemName)
    {
        if (ItemName != string.Empty)
        {
            foreach (Dictionary<string, object> item in ItemList.Items)
            {
                if ((string)item["Icon"] == ItemName)
                {
                    ItemID = ItemList.Items.IndexOf(item);
                    break;
                }
            }
        }

        List<object> Options = new List<object>();
        Options.Add("ItemID:" + ItemID.ToString());
        GameObject _Item = PhotonNetwork.InstantiateSceneObject("ItemNew", PhotonView.Find(PlayerID).transform.position + new Vector3(Random.Range(-5f, 5f), 0, 0), Quaternion.identity, 0, Options.ToArray());
    }

    /// <summary>
    /// Same lookup as DropItem, but the item lands within 1 unit and is tagged so only that player
    /// can take it.
    /// </summary>
    [PunRPC]
    void DropItemForPlayerOnly(int PlayerID, int ItemID, string ItemName)
    {
        if (ItemName != string.Empty)
        {
            foreach (Dictionary<string, object> item in ItemList.Items)
            {
                if ((string)item["Icon"] == ItemName)
                {
                    ItemID = ItemList.Items.IndexOf(item);
                    break;
                }
            }
        }

        List<object> Options = new List<object>();
        Options.Add("ItemID:" + ItemID.ToString());
        Options.Add("OnlyForPlayerID:" + PlayerID.ToString());
        GameObject _Item = PhotonNetwork.InstantiateSceneObject("ItemNew", PhotonView.Find(PlayerID).transform.position + new Vector3(Random.Range(-1f, 1f), 0, 0), Quaternion.identity, 0, Options.ToArray());
    }

    /// <summary>
    /// Local effect only: the animation flies from the drop position to the pile.
    /// </summary>
    [PunRPC]
    void MultCoins_DropAnim(Vector3 _Pos, Vector3 _Target)
    {
        GameObject _DropAnimation = (GameObject)Instantiate((GameObject)Resources.Load("MultCoins_DropAnim"), _Pos, Quaternion.identity);
        _DropAnimation.GetComponent<MultCoins_DropAnim>().Target = _Target;
    }

    /// <summary>
    /// The pile is tagged with the dropping player's view ID, which is how Update's quick drop
    /// finds a pile to stack onto.
    /// </summary>
    [PunRPC]
    void DropCoinsB(int PlayerID, Vector3 Pos, int CoinCount)
    {
        List<object> Options = new List<object>();
        Options.Add("CoinCount:" + CoinCount.ToString());
        Options.Add("DroppedByPlayerID:" + PlayerID.ToString());
        GameObject _Item = PhotonNetwork.Instantiate("MultCoins", Pos + new Vector3(Random.Range(-1f, 1f), 0, 0), Quaternion.identity, 0, Options.ToArray());
    }
    /// <summary>
    /// Untagged pile, so Update's quick drop never adds to it.
    /// </summary>
    [PunRPC]
    void DropCoins(Vector3 Pos, int CoinCount)
    {
        List<object> Options = new List<object>();
        Options.Add("CoinCount:" + CoinCount.ToString());
        GameObject _Item = PhotonNetwork.Instantiate("MultCoins", Pos + new Vector3(Random.Range(-1f, 1f), 0, 0), Quaternion.identity, 0, Options.ToArray());
    }

    /// <summary>
    /// When AddToFullChat is set the line joins the chat log with a newline separator, the log
    /// fades after 8 and the sender's chat sound plays. The floating text appears at the player, or
    /// its ghost when there is one, in the player's color.
    /// </summary>
    [PunRPC]
    void SendMsg(int PlayerID, string text, float PushUp, bool AddToFullChat)
    {
        if (PhotonView.Find(PlayerID) != null)
        {
            if (AddToFullChat)
            {
                if (IngameGui.FullChat != string.Empty)
                {
                    IngameGui.FullChat += "\n";
                }
                IngameGui.FullChat += PhotonView.Find(PlayerID).gameObject.name + ": " + text;
                IngameGui.ChatFade = 8;
                PhotonView.Find(PlayerID).GetComponent<Player>().Audio_Chat.Play();
            }

            Player PlayerWithView = PhotonView.Find(PlayerID).GetComponent<Player>();

            GameObject _ChatMsg = (GameObject)Instantiate((GameObject)Resources.Load("ChatMsg"), PlayerWithView.transform.position, Quaternion.identity);
            if (PlayerWithView.GhostPlayer != null)
            {
                _ChatMsg.transform.position = PlayerWithView.GhostPlayer.transform.position;
            }

            _ChatMsg.GetComponent<TextMesh>().text = text;
            _ChatMsg.GetComponent<TextMesh>().color = Color.white;
            _ChatMsg.GetComponent<TextMesh>().color = PlayerWithView._Color;
            _ChatMsg.GetComponent<ChatMsg>().PushUp = PushUp;
        }
    }

    /// <summary>
    /// Floating text at a given spot in the player's color, without chat log or PushUp.
    /// </summary>
    [PunRPC]
    void SendMsgAtPos(Vector3 Pos, int PlayerID, string text)
    {
        if (PhotonView.Find(PlayerID) != null)
        {
            Player PlayerWithView = PhotonView.Find(PlayerID).GetComponent<Player>();

            GameObject _ChatMsg = (GameObject)Instantiate((GameObject)Resources.Load("ChatMsg"), Pos, Quaternion.identity);
            

            _ChatMsg.GetComponent<TextMesh>().text = text;
            _ChatMsg.GetComponent<TextMesh>().color = Color.white;
            _ChatMsg.GetComponent<TextMesh>().color = PlayerWithView._Color;
        }
    }
    /// <summary>
    /// Like SendMsg but with the given color for the floating text.
    /// </summary>
    [PunRPC]
    void SendMsgColor(int PlayerID, string text, Color _Color, float PushUp, bool AddToFullChat)
    {
        if (PhotonView.Find(PlayerID) != null)
        {
            if (AddToFullChat)
            {
                if (IngameGui.FullChat != string.Empty)
                {
                    IngameGui.FullChat += "\n";
                }
                IngameGui.FullChat += PhotonView.Find(PlayerID).gameObject.name + ": " + text;
                IngameGui.ChatFade = 8;
                PhotonView.Find(PlayerID).GetComponent<Player>().Audio_Chat.Play();
            }

            Player PlayerWithView = PhotonView.Find(PlayerID).GetComponent<Player>();

            GameObject _ChatMsg = (GameObject)Instantiate((GameObject)Resources.Load("ChatMsg"), PlayerWithView.transform.position, Quaternion.identity);
            if (PlayerWithView.GhostPlayer != null)
            {
                _ChatMsg.transform.position = PlayerWithView.GhostPlayer.transform.position;
            }
            _ChatMsg.GetComponent<TextMesh>().text = text;
            _ChatMsg.GetComponent<TextMesh>().color = _Color;
            _ChatMsg.GetComponent<ChatMsg>().PushUp = PushUp;
        }
    }
    /// <summary>
    /// Adds one room to the visited set and refreshes the map.
    /// </summary>
    [PunRPC]
    void SetVisitedLevels(Vector2 _Level)
    {
        IngameGui.LevelArray_Visited_Hash.Add(_Level);
        IngameGui.SetVisitedLevels();
    }

    /// <summary>
    /// Older explosion call with RGB passed as floats; the owner's view decides isMine when it
    /// exists.
    /// </summary>
    [PunRPC]
    void DoExplode(int _Owner, Vector3 _Pos, float _Size, float _Dmg, float ColorR, float ColorG, float ColorB, bool _PlaySound, float _AudioPitch)
    {
        GameObject _Explosion = (GameObject)Instantiate((GameObject)Resources.Load("Explosion"), _Pos, Quaternion.identity);
        Explosion _CompExp = _Explosion.GetComponent<Explosion>();
        _CompExp.Size = _Size;
        _CompExp._Color = new Color(ColorR, ColorG, ColorB);
        _CompExp.Dmg = _Dmg;
        _CompExp.PlaySound = _PlaySound;
        _CompExp.AudioPitch = _AudioPitch;

        if (PhotonView.Find(_Owner) != null)
        {
            _CompExp.isMine = PhotonView.Find(_Owner).isMine;
        }

        // With ExplosiveLove in the room the explosion's DmgRange object is destroyed at once.
        if (PhotonNetwork.room.CustomProperties.ContainsKey("ExplosiveLove"))
        {
            DestroyImmediate(_CompExp.DmgRange);
        }
    }


    /// <summary>
    /// Options are "Key:value" strings matched by substring. Color takes one value as a hue, e.g.
    /// "Color:0.5", or three as RGB, e.g. "Color:1:0:0"; numbers are parsed culture-invariant so a
    /// decimal point works on any locale.
    /// </summary>
    [PunRPC]
    void DoExplodeNew(int PlayerID, Vector3 _Pos, string[] _options)
    {
        float _Size = 1;
        float _Dmg = 1;
        Color _Color = Color.white;
        bool _PlaySound = true;
        float _AudioPitch = 1;
        bool DontDoClusterBombs = false;

        if (_options != null && _options.Length > 0)
        {
            foreach (string o in _options)
            {
                if (o.Contains("Size"))
                {
                    _Size = float.Parse(o.Split(":"[0])[1], CultureInfo.InvariantCulture);
                }
                if (o.Contains("Dmg"))
                {
                    _Dmg = float.Parse(o.Split(":"[0])[1], CultureInfo.InvariantCulture);
                }
                if (o.Contains("Color"))
                {
                    string[] _Split = o.Split(":"[0]);
                    if (_Split.Length == 2)
                    {
                        _Color = Color.HSVToRGB(float.Parse(_Split[1], CultureInfo.InvariantCulture), 1, 1);// hue: 0-1
                    }
                    else if (_Split.Length == 4)
                    {
                        _Color = new Color(float.Parse(_Split[1], CultureInfo.InvariantCulture), float.Parse(_Split[2], CultureInfo.InvariantCulture), float.Parse(_Split[3], CultureInfo.InvariantCulture));
                    }
                    
                }
                if (o.Contains("DontPlaySound"))
                {
                    _PlaySound = false;
                }
                if (o.Contains("AudioPitch"))
                {
                    _AudioPitch = float.Parse(o.Split(":"[0])[1], CultureInfo.InvariantCulture);
                }

                if (o.Contains("DontDoClusterBombs"))
                {
                    DontDoClusterBombs = true;
                }

                // The chance is for skipping cluster bombs, e.g. 0.9 skips them on 90% of rolls.
                if (o.Contains("ClusterBombsChance"))
                {
                    if (Random.value <= float.Parse(o.Split(":"[0])[1], CultureInfo.InvariantCulture))
                    {
                        DontDoClusterBombs = true;
                    }
                }
            }
        }

        GameObject _Explosion = (GameObject)Instantiate((GameObject)Resources.Load("Explosion"), _Pos, Quaternion.identity);
        Explosion _CompExp = _Explosion.GetComponent<Explosion>();
        _CompExp.Size = _Size;
        _CompExp._Color = _Color;
        _CompExp.Dmg = _Dmg;
        _CompExp.PlaySound = _PlaySound;
        _CompExp.AudioPitch = _AudioPitch;

        if (PhotonView.Find(PlayerID) != null)
        {
            _CompExp.isMine = PhotonView.Find(PlayerID).isMine;
            Player p = PhotonView.Find(PlayerID).GetComponent<Player>();
            // The player's ExplosiveLove stat multiplies damage by 1.5, e.g. 2 becomes 3.
            if (p._PlayerStats.ExplosiveLove == true)
            {
                _CompExp.Dmg *= 1.5f;
            }
            if (p._PlayerStats.ClusterBombs)
            {
                // Only the client that owns the explosion asks for cluster bombs, so one explosion
                // leads to one DoClusterBomb call.
                if (!DontDoClusterBombs && _CompExp.isMine)
                {
                    ClusterBombID++;
                    _PhotonView.RPC("DoClusterBomb", PhotonTargets.All, _Pos, PlayerID, ClusterBombID);
                }
            }
        }

        if (PhotonNetwork.room.CustomProperties.ContainsKey("ExplosiveLove"))
        {
            DestroyImmediate(_CompExp.DmgRange);
        }

        Cam.Shake_Timer = 0.2f;
        Cam.Shake_Intensity = 0.2f;
    }
    /// <summary>
    /// Creates 1 to 3 cluster bombs at the spot; speeds of 3 to 9 and directions within 90 degrees
    /// of up are drawn after seeding with _rnd, and names end in _rnd plus the bomb index.
    /// </summary>
    [PunRPC]
    void DoClusterBomb(Vector3 _pos, int PlayerID, int _rnd)
    {
        int _Random = Random.Range(1, 4);
        Random.InitState(_rnd);
        for (; _Random > 0; _Random--)
        {
            GameObject _Explosion = (GameObject)Instantiate((GameObject)Resources.Load("ClusterBomb"), _pos, Quaternion.identity);
            _Explosion.name = "ClusterBomb" + (_rnd + _Random);
            ClusterBomb _CompExp = _Explosion.GetComponent<ClusterBomb>();
            _CompExp.PlayerID = PlayerID;
            _CompExp.isMine = PhotonView.Find(PlayerID).isMine;
            _CompExp.Speed = 6 + Random.Range(-1f, 1f) * 3;
            _CompExp.Gravity = 15;
            _CompExp.Dir = (Quaternion.Euler(0, 0, Random.Range(-90f, 90f)) * Vector3.up).normalized;
            _CompExp.Size = 1;
            _CompExp.Damage = 2;
        }
        // Reseeds from the clock so later random calls stop following _rnd.
        Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10));
    }

    /// <summary>
    /// Turns an enemy into a JumpyMagicStick when nothing on layer mask 1 lies between the player
    /// and the centre of the enemy's combined renderer bounds, placed at the enemy's Zpos.
    /// </summary>
    [PunRPC]
    void DoMagicStick(int EnemyID, int PlayerID)
    {
        if (PhotonView.Find(EnemyID) != null && PhotonView.Find(PlayerID))
        {
            EnemyVars _EnemyVars = PhotonView.Find(EnemyID).GetComponent<EnemyVars>();
            Bounds _Bounds = _EnemyVars._Renderer[0].bounds;
            foreach (Renderer render in _EnemyVars._Renderer)
            {
                _Bounds.Encapsulate(render.bounds);
            }
            _Bounds.center = new Vector3(_Bounds.center.x, _Bounds.center.y, _EnemyVars.Zpos);

            Transform _Player = PhotonView.Find(PlayerID).transform;
            RaycastHit hit;
            if (!Physics.Raycast(_Player.position, _Bounds.center - _Player.position, out hit,
                                Vector3.Distance(_Player.position, _Bounds.center), 1))
            {
                List<object> Options = new List<object>();// Only host should create it, else all enemys will have a child magicstick
                // The stick carries the enemy's HP, formatted culture-invariant.
                Options.Add(string.Format(CultureInfo.InvariantCulture, "HP:{0}", _EnemyVars.HP));
                PhotonNetwork.InstantiateSceneObject("JumpyMagicStick", _Bounds.center, Quaternion.identity, 0, Options.ToArray());

                _PhotonView.RPC("DoMagicStickEffect", PhotonTargets.All, _Bounds.center, PlayerID);
                _PhotonView.RPC("EnemyDisableDeathEffect", PhotonTargets.All, EnemyID);
                // The death effect is switched off first so the destroyed enemy leaves no death
                // effect.
                PhotonNetwork.Destroy(PhotonView.Find(EnemyID));
            }
        }
    }
    [PunRPC]
    void DoMagicStickEffect(Vector3 _pos, int PlayerID)
    {
        GameObject _MagicStickEffect = (GameObject)Instantiate((GameObject)Resources.Load("MagicStickEffect"), _pos, Quaternion.identity);
        _MagicStickEffect.GetComponent<MagicStickEffect>()._To = PhotonView.Find(PlayerID).transform.position;
    }


    /// <summary>
    /// Seeded by rnd, three missiles start within 50 degrees of up and reroll a full-circle
    /// direction up to 30 times while a 6-unit ray hits Default or Lava. Enemies needs at least
    /// three entries; -1 means no homing target.
    /// </summary>
    [PunRPC]
    void DoDarkMissiles(Vector3 _pos, int[] Enemies, int rnd)
    {
        Random.InitState(rnd);
        for (int i = 0; i < 3; i++)
        {
            GameObject _MissileGO = (GameObject)Instantiate((GameObject)Resources.Load("Missile"), _pos, Quaternion.identity);
            Missile _Missile = _MissileGO.GetComponent<Missile>();
            _Missile.isMine = _PhotonView.isMine;
            _Missile._Color = new Color(0.5f, 0, 0.5f);
            _Missile.DefaultSize = new Vector3(0.9f, 0.6f, 1) * 2;
            _Missile.ShotSpeed = 0.6f;
            _Missile.Damage = 1.5f;
            _Missile.Range = 60;
            _Missile.TargetDir = Quaternion.Euler(0, 0, Random.Range(-50f, 50f)) * Vector3.up;

            for (int tries = 30; tries > 0; tries--)
            {
                RaycastHit hit;
                if (Physics.Raycast(_pos, _Missile.TargetDir, out hit, 6, LayerMask.GetMask("Default", "Lava")))
                {
                    _Missile.TargetDir = Quaternion.Euler(0, 0, 360 * Random.value) * Vector3.up;
                }
                else
                {
                    break;
                }
            }

            if (Enemies[i] != -1 && PhotonView.Find(Enemies[i]) != null)
            {
                _Missile.Target = PhotonView.Find(Enemies[i]).GetComponent<EnemyVars>().HitBox_List[0];
                _Missile.HomingShots = true;
                _Missile.HomingShots_Delayed = Random.Range(0.4f, 1f);
            }

        }
        Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 10));
    }


    /// <summary>
    /// Destroys the first object with that name on this client, if there is one.
    /// </summary>
    [PunRPC]
    void DoDestroyObject(string Name)
    {
        GameObject _Item = GameObject.Find(Name);
        if (_Item != null)
            DestroyImmediate(_Item);
    }
    [PunRPC]
    void EnemyDisableDeathEffect(int EnemyID)
    {
        if (PhotonView.Find(EnemyID) != null)
        {
            PhotonView.Find(EnemyID).GetComponent<EnemyVars>().DisableDeathEffect = true;
        }
    }

    /// <summary>
    /// Hands the track number to Music through its static field.
    /// </summary>
    [PunRPC]
    void PlayMusicTrack(int Track)
    {
        Music.PlayTrack = Track;
    }

    /// <summary>
    /// After 0.2 s, for each locally owned player: rebuilds the item list, clears the reset-stats
    /// flag on level items, and with option 0 drops every item whose icon contains "CorruptData"
    /// through the master. The list is written back for any option.
    /// </summary>
    [PunRPC]
    IEnumerator DoUltimateCorruption(int _option)
    {
        yield return new WaitForSeconds(0.2f);

        foreach (MyFunctions.PlayerComponents comp in PlayersComponents)
        {
            if (comp._PhotonView.isMine)
            {
                ItemList.InitItemList();
                foreach (GameObject obj in LevelMaster.LevelObjects)
                {
                    if (obj != null && obj.name.Contains("ItemNew"))
                    {
                        obj.GetComponent<ItemNew>().CorruptItem_ResetStats = false;
                    }
                }

                ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
                List<short> ListItems = new List<short>();
                if (PhotonNetwork.room.CustomProperties.ContainsKey(comp._PhotonView.viewID.ToString() + "ItemList"))
                {
                    ListItems = new List<short>((short[])PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "ItemList"]);
                }

                if (_option == 0)
                {
                    for (int i = 0; i < ListItems.Count; i++)
                    {
                        if (((string)ItemList.Items[ListItems[i]]["Icon"]).Contains("CorruptData"))
                        {
                            MainNetwork._PhotonView.RPC("DropItem", PhotonTargets.MasterClient, comp._PhotonView.viewID, (int)ListItems[i], string.Empty);
                            ListItems.RemoveAt(i);
                            // Stepping i back after RemoveAt keeps the next item from being
                            // skipped.
                            i--;
                        }
                    }
                }


                hash.Add(comp._PhotonView.viewID.ToString() + "ItemList", ListItems.ToArray());
                PhotonNetwork.room.SetCustomProperties(hash);
            }
        }
    }

    /// <summary>
    /// The receiving client creates a TNT 3 units above the matching player's animation object,
    /// passing the direction and player ID as instantiation data.
    /// </summary>
    [PunRPC]
    void DoTNT(int _PlayerID, Vector3 _Dir)
    {
        if (PhotonView.Find(_PlayerID) != null)
        {
            foreach (MyFunctions.PlayerComponents comp in PlayersComponents)
            {
                if (comp._PhotonView.viewID == _PlayerID)
                {
                    GameObject _TNT = PhotonNetwork.Instantiate("TNT", comp._Player._Animation.transform.position + Vector3.up * 3, Quaternion.identity, 0, new object[] { _Dir, _PlayerID });
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Five rings 0.1 s apart; ring n sits at radius 3n and holds 6 + 4(n - 1) explosions evenly
    /// spaced, so 6, 10, 14, 18 and 22 for 70 in total. Each uses the player's hue and skips
    /// cluster bombs on 90% of rolls.
    /// </summary>
    [PunRPC]
    IEnumerator DoTNTExplosion(Vector3 _Pos, int _PlayerID)
    {
        if (PhotonView.Find(_PlayerID) != null)
        {
            Player _Player = PhotonView.Find(_PlayerID).GetComponent<Player>();
            int Repeat = 6;
            int Num = 0;
            float RepeatTimer = 0;
            while (Num < 5)
            {
                RepeatTimer -= Time.deltaTime;
                if (RepeatTimer <= 0)
                {
                    RepeatTimer = 0.1f;
                    Num++;
                    for (int i = 0; i < Repeat; i++)
                    {
                        List<string> Options = new List<string>();
                        Options.Add("Size:4");
                        Options.Add("Dmg:2");
                        Options.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}", _Player._HSV_Value));
                        Options.Add("AudioPitch:0.8");
                        if (Random.value <= 0.9f)
                        {
                            Options.Add("DontDoClusterBombs");
                        }
                        MainNetwork._PhotonView.RPC("DoExplodeNew", PhotonTargets.All, _PlayerID,
                                                                        _Pos + Quaternion.Euler(0, 0, (360f * ((float)i / ((float)Repeat)))) * Vector3.up * Num * 3, Options.ToArray());
                    }
                    Repeat += 4;
                }

                yield return new WaitForEndOfFrame();
            }
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Particles play on every client 15 units in front, tinted halfway between white and the hue.
    /// The master then waits 0.8 s and sends one loud centre blast and eight silent ones at 45,
    /// 135, 225 and 315 degrees, four at radius 5 and four at radius 8.
    /// </summary>
    [PunRPC]
    IEnumerator ExplodeOnKill(Vector3 _Pos, float _Color, int PlayerID)
    {
        Color _C = Color.HSVToRGB(_Color, 1, 1);

        GameObject _Particles = (GameObject)Instantiate((GameObject)Resources.Load("ExplodeOnKillParticles"), _Pos - Vector3.forward * 15, Quaternion.identity);
        _Particles.transform.localEulerAngles = new Vector3(0, 180, 0);
        _Particles.GetComponent<ParticleSystem>().startColor = Color.Lerp(Color.white, _C, 0.5f);
        _Particles.GetComponent<ParticleSystem>().Play();
        Destroy(_Particles, 2f);

        if (PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(0.8f);

            List<string> Options0 = new List<string>();
            Options0.Add("Size:4");
            Options0.Add("Dmg:6");
            Options0.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}:{1}:{2}", _C.r, _C.g, _C.b));
            Options0.Add("DontDoClusterBombs");

            List<string> Options1 = new List<string>();
            Options1.Add("Size:3.5");
            Options1.Add("Dmg:6");
            Options1.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}:{1}:{2}", _C.r, _C.g, _C.b));
            Options1.Add("DontPlaySound");
            Options1.Add("DontDoClusterBombs");

            List<string> Options2 = new List<string>();
            Options2.Add("Size:3");
            Options2.Add("Dmg:6");
            Options2.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}:{1}:{2}", _C.r, _C.g, _C.b));
            // This outer ring leaves out DontDoClusterBombs, so a player with ClusterBombs can get
            // bombs from these blasts.
            Options2.Add("DontPlaySound");

            _PhotonView.RPC("DoExplodeNew", PhotonTargets.All, PlayerID, _Pos, Options0.ToArray());

            float Radius = 0;
            for (int i = 0; i < 4; i++)
            {
                _PhotonView.RPC("DoExplodeNew", PhotonTargets.All, PlayerID, _Pos + (Quaternion.Euler(0, 0, Radius + 45 + 90 * i) * Vector3.up) * 5, Options1.ToArray());
                _PhotonView.RPC("DoExplodeNew", PhotonTargets.All, PlayerID, _Pos + (Quaternion.Euler(0, 0, Radius + 45 + 90 * i) * Vector3.up) * 8, Options2.ToArray());
            }
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// The effect is created only while the target enemy exists on this client.
    /// </summary>
    [PunRPC]
    void DoElectricShots(Vector3 pos, float hsv, int PlayerID, int EnemyID)
    {
        if (PhotonView.Find(EnemyID) != null)
        {
            GameObject _ElectricShots = (GameObject)Instantiate((GameObject)Resources.Load("ElectricShots"), pos, Quaternion.identity);
            ElectricShots _CompES = _ElectricShots.GetComponent<ElectricShots>();
            _CompES.EnemyID = EnemyID;
            _CompES.isMine = PhotonView.Find(PlayerID).isMine;
            _CompES.HSV = hsv;
        }
    }

    [PunRPC]
    void DoPoisonShots(Vector3 pos, Vector3 dir, int PlayerID)
    {
        GameObject _PoisonShots = (GameObject)Instantiate((GameObject)Resources.Load("PoisonShots"), pos, Quaternion.identity);
        PoisonShots _CompES = _PoisonShots.GetComponent<PoisonShots>();
        _CompES.Dir = dir;
        _CompES.isMine = PhotonView.Find(PlayerID).isMine;
    }

    /// <summary>
    /// Particles cover twice the room bounds 20 units in front, and the burst count equals that
    /// doubled area, e.g. bounds 40 by 30 give 80 * 60 = 4800 particles.
    /// </summary>
    [PunRPC]
    void DoExtraEnemyWaveParticles(int Zpos)
    {
        LevelSettings _LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(Zpos / 100) * 100];

        GameObject GO_ExtraEnemyWaveParticles = (GameObject)Instantiate((GameObject)Resources.Load("EnemyWaveGlitchParticles"), Vector3.zero, Quaternion.identity);
        GO_ExtraEnemyWaveParticles.transform.position = new Vector3(_LevelSettings.LevelBounds.center.x, _LevelSettings.LevelBounds.center.y, Zpos - 20);
        GO_ExtraEnemyWaveParticles.transform.localScale = new Vector3(_LevelSettings.LevelBounds.size.x * 2, _LevelSettings.LevelBounds.size.y * 2, 1);
        var emission = GO_ExtraEnemyWaveParticles.GetComponent<ParticleSystem>().emission;
        emission.SetBursts(new ParticleSystem.Burst[] { new ParticleSystem.Burst(0.0f, (short)Mathf.RoundToInt((_LevelSettings.LevelBounds.size.x * 2) * (_LevelSettings.LevelBounds.size.y * 2))) });

        GO_ExtraEnemyWaveParticles.GetComponent<ParticleSystem>().Play();
        Destroy(GO_ExtraEnemyWaveParticles, 10f);

        GameObject GO_Audio0 = (GameObject)Instantiate(Resources.Load("Audio/Audio_ExtraEnemyWave"), MyPlayer.position, Quaternion.identity);
        Destroy(GO_Audio0, 6f);
    }

    /// <summary>
    /// Lets the next wipe count as a win for the streak.
    /// </summary>
    [PunRPC]
    void DoEndingScene()
    {
        MainNetwork.IsEndingScene = true;
    }

    /// <summary>
    /// Forwards the unlock to the challenges manager found in Awake.
    /// </summary>
    [PunRPC]
    void DoUnlockChallenge(string _ChallengeName)
    {
        MainNetwork._ChallengesManager.DoUnlock(_ChallengeName);
    }
}
