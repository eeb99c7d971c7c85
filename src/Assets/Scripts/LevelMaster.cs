/*
 * Keeps the local scene in step with the level chosen by the networked room, and animates the
 * shared block materials each frame. Awake caches the transform and loads four materials.
 * LateUpdate scrolls each material's jiggle offset and applies colours from the current level
 * settings. While joined to a room, it starts the LoadLevel coroutine when the room's "Level" or
 * "LevelIndex" property differs from the static Level_ID or LevelIndex. The room-property callback
 * runs the same check as soon as properties change. RemoveAll resets both ids to -1 and destroys
 * players and all tracked level objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;


public partial class LevelMaster : MonoBehaviour {
		public static int UnlockedMaxWorld = 0;
	public static int WinStreak = 0;
	/// <summary>
	/// A value of -1 means no level is loaded; any other value while not joined makes LateUpdate
	/// call RemoveAll.
	/// </summary>
	public static int Level_ID = -1;

	public static Transform _Transform;
	public static List<GameObject> LevelObjects = new List<GameObject>();
	public static List<GameObject> LocalLevelObjects = new List<GameObject>();

	public static LevelData _LevelData;
	public static int LevelIndex = -1;
	public static string ZoneName = string.Empty;

	public static Vector2 StartLevelPos = Vector2.zero;

	public static bool IsCurrentlyLoadingLevel = false;
	public static bool LoadSpecificLevel = false;

	public static System.Collections.Hashtable _LevelSettings_Hash = new System.Collections.Hashtable();
	
	public static LevelSettings _LevelSettings;
	public static Material Blocks;
	public Color Blocks_Color;
	public static Material OutlineBlocks;

	public static Material BG_Blocks;
	public Color BG_Blocks_Color;
	public static Material Lava_Blocks;
	public Color Lava_Blocks_Color;
	public Color Cam_Color;

	public string Level_Name = string.Empty;
	public string line = string.Empty;

	public static List<Vector3> PlayerStartPoints = new List<Vector3>();

	public float Blocks_Speed = 1;
	public Vector2 Blocks_Dir = Vector2.zero;
	public float Blocks_Jiggle = 1;
	/// <summary>
	/// Running offset fed to the shader: x and y grow by direction times speed times deltaTime each
	/// frame, and z and w stay 0. For example, Dir (1,0) with speed 2 adds 2 to x per second.
	/// </summary>
	Vector4 Blocks_temp_Vector4 = new Vector4(0, 0, 0, 0);

	public float BG_Blocks_Speed = 1;
	public Vector2 BG_Blocks_Dir = Vector2.zero;
	public float BG_Blocks_Jiggle = 1;
	Vector4 BG_Blocks_temp_Vector4 = new Vector4(0, 0, 0, 0);

	public float Lava_Blocks_Speed = 1;
	public Vector2 Lava_Blocks_Dir = Vector2.zero;
	public float Lava_Blocks_Jiggle = 1;
	Vector4 Lava_Blocks_temp_Vector4 = new Vector4(0, 0, 0, 0);

	public float bla = 1;
	
	void Awake() {
		_Transform = transform;
		Blocks = (Material)Resources.Load("Materials/Blocks");
		BG_Blocks = (Material)Resources.Load("Materials/BG_Blocks");
		Lava_Blocks = (Material)Resources.Load("Materials/Lava_Blocks");
		OutlineBlocks = (Material)Resources.Load("Materials/OutlineBlocks");
	}
	
	void LateUpdate() {
		// Held at full black every frame while loading, so the fade only starts running down once
		// loading ends.
		if (IsCurrentlyLoadingLevel) {
			IngameGui.ScreenFadeColor = Color.black;
			IngameGui.LevelLoadFade = 1.5f;
		}

		if (_LevelSettings != null) {
			Blocks_temp_Vector4.x += Blocks_Dir.x * Blocks_Speed * Time.deltaTime;
			Blocks_temp_Vector4.y += Blocks_Dir.y * Blocks_Speed * Time.deltaTime;
			Blocks.SetVector("_jiggleVal", Blocks_temp_Vector4);
			Blocks.SetFloat("_jiggle", Blocks_Jiggle);
			Blocks.SetColor("_MainColor", _LevelSettings.Blocks_Color);
			BG_Blocks_temp_Vector4.x += BG_Blocks_Dir.x * BG_Blocks_Speed * Time.deltaTime;
			BG_Blocks_temp_Vector4.y += BG_Blocks_Dir.y * BG_Blocks_Speed * Time.deltaTime;
			BG_Blocks.SetVector("_jiggleVal", BG_Blocks_temp_Vector4);
			BG_Blocks.SetFloat("_jiggle", BG_Blocks_Jiggle);
			BG_Blocks.SetColor("_MainColor", _LevelSettings.BG_Blocks_Color);
			Lava_Blocks_temp_Vector4.x += Lava_Blocks_Dir.x * Lava_Blocks_Speed * Time.deltaTime;
			Lava_Blocks_temp_Vector4.y += Lava_Blocks_Dir.y * Lava_Blocks_Speed * Time.deltaTime;
			Lava_Blocks.SetVector("_jiggleVal", Lava_Blocks_temp_Vector4);
			Lava_Blocks.SetFloat("_jiggle", Lava_Blocks_Jiggle);
			Lava_Blocks.SetColor("_MainColor", _LevelSettings.Lava_Blocks_Color);

			// Color times a float scales all four channels, so (1,0.5,0,1) becomes
			// (0.3,0.15,0,0.3), alpha included.
			OutlineBlocks.SetColor("_ASEOutlineColor", _LevelSettings.Blocks_Color*0.3f);
			
			Cam._Camera.backgroundColor = _LevelSettings.Cam_Color;
		}
		
		// Leaving or losing the room tears the level down.
		if (Level_ID != -1 && PhotonNetwork.connectionStateDetailed != ClientState.Joined) {
			RemoveAll();
		}
		
		if (PhotonNetwork.connectionStateDetailed == ClientState.Joined && IsCurrentlyLoadingLevel == false) {
			// The second branch reloads the same "Level" when only "LevelIndex" changed, and only
			// if "Level" exists.
			if (PhotonNetwork.room.CustomProperties.ContainsKey("Level") && (int)PhotonNetwork.room.CustomProperties["Level"] != Level_ID) {
				StartCoroutine(LoadLevel((int)PhotonNetwork.room.CustomProperties["Level"]));
			}
			else if (PhotonNetwork.room.CustomProperties.ContainsKey("LevelIndex") && (int)PhotonNetwork.room.CustomProperties["LevelIndex"] != LevelIndex && PhotonNetwork.room.CustomProperties.ContainsKey("Level") == true) {
				StartCoroutine(LoadLevel((int)PhotonNetwork.room.CustomProperties["Level"]));
			}
		}
		
		// && binds tighter than ||, so this reads as settings present and index 6, or settings
		// present and Event "Nibble". Colours set above in the same frame are overwritten here.
		// The background hue wraps every 1/0.03 ≈ 33.3 s and the block hue every 20 s.
		if (_LevelSettings != null && LevelIndex == 6 || _LevelSettings != null && _LevelSettings.Event == "Nibble") {
			Cam._Camera.backgroundColor = Color.HSVToRGB(Mathf.Repeat(Time.time * 0.03f, 1f), 1, 0.3f);
			Blocks.SetColor("_MainColor", Color.HSVToRGB(Mathf.Repeat(Time.time / 20f + 0.5f, 1f), 1, 1));
			BG_Blocks.SetColor("_MainColor", Color.HSVToRGB(Mathf.Repeat(Time.time / 20f + 0.5f, 1f), 1f / 2f, 1f / 2f));
			OutlineBlocks.SetColor("_ASEOutlineColor", Color.white * 0);

			if (_LevelSettings.Event == "Final4") {
				// t = -2 + PingPong*3 spans -2 to 1, and Color.Lerp clamps it to 0..1. The colour
				// therefore stays on the hue cycle until PingPong passes 2/3, then reaches
				// white*bla at the peak of each 4 s cycle.
				Cam._Camera.backgroundColor = Color.Lerp(Color.HSVToRGB(Mathf.Repeat(Time.time * 0.3f, 1f), 0.7f, 0.3f), Color.white * bla, -2 + Mathf.PingPong(Time.time / 2.0f, 1)*3);
			}
		}

	}
	
	/// <summary>
	/// Ignores propertiesThatChanged and rereads the full room properties, using the same checks as
	/// LateUpdate.
	/// </summary>
	void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) {
		if (IsCurrentlyLoadingLevel == false) {
			if (PhotonNetwork.room.CustomProperties.ContainsKey("Level") && (int)PhotonNetwork.room.CustomProperties["Level"] != Level_ID) {
				StartCoroutine(LoadLevel((int)PhotonNetwork.room.CustomProperties["Level"]));
			}
			else if (PhotonNetwork.room.CustomProperties.ContainsKey("LevelIndex") && (int)PhotonNetwork.room.CustomProperties["LevelIndex"] != LevelIndex && PhotonNetwork.room.CustomProperties.ContainsKey("Level") == true) {
				StartCoroutine(LoadLevel((int)PhotonNetwork.room.CustomProperties["Level"]));
			}
		}
	}
	
	public void RemoveAll() {
		print("RemoveAll");
		Level_ID = -1;
		LevelIndex = -1;
		
		ItemList.InitItemList();
		
		// Only locally owned players go through PhotonNetwork.Destroy; whatever remains under the
		// players root is removed just after.
		foreach (MyFunctions.PlayerComponents p in MainNetwork.PlayersComponents) {
			if (p != null) {
				if (p._PhotonView.isMine == true) {
					PhotonNetwork.Destroy(p._Transform.gameObject);
				}
			}
		}
		
		while (MainNetwork._Players.childCount > 0) {
			DestroyImmediate(MainNetwork._Players.GetChild(0).gameObject);
		}
		
		//For Level
		foreach (GameObject g in LevelObjects) {
			if (g != null) {
				// Set before destruction so enemies leave without their death effect.
				if(g.GetComponent<EnemyVars>()) g.GetComponent<EnemyVars>().DisableDeathEffect = true;
				DestroyImmediate(g);
			}
		}
		LevelObjects.Clear();
		
		foreach (GameObject g in LocalLevelObjects) {
			if (g != null) {
				DestroyImmediate(g);
			}
		}
		LocalLevelObjects.Clear();
		
		// This loop ends because DestroyImmediate detaches the child at once; with Destroy,
		// childCount would not drop within the frame.
		while (_Transform.childCount > 0) {
			DestroyImmediate(_Transform.GetChild(0).gameObject);
		}
	}
}
