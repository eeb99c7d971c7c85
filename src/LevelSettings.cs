/*
 * Holds one room's state: layout data, colours, event, glitch, portals, standable points and enemy
 * waves. LevelMaster's DoBuildRoom adds this to each room object and fills it in, and enemies such
 * as LittleBeetle look it up by their z position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSettings : MonoBehaviour
{
    public LevelData _LevelData;
    public Color Blocks_Color;
    public Color BG_Blocks_Color;
    public Color Lava_Blocks_Color;
    public Color Cam_Color;
    public Texture2D WorldAlphaTex;
    public Vector3 AlphaScale;
    public Vector3 AlphaDisplace;
    public Vector2 Level_Pos;
    /// <summary>
    /// Set to (room index + 1) * 100, so rooms sit 100 apart on z; it is also the key in
    /// LevelMaster._LevelSettings_Hash.
    /// </summary>
    public int Zpos;
    public string Level_Name;
    public Transform Portal, Portal_Boss, Portal_Secret;
    /// <summary>
    /// Points one cell above a block where the two cells above are free.
    /// </summary>
    public List<Vector2> EnemySpawnPoints;
    public string Event = string.Empty;
    public string Glitch = string.Empty;
    public Vector2 ItemRoom_ItemSpawnPos;
    public Bounds LevelBounds;
    public float LavaY;
    public bool HasLava;
    /// <summary>
    /// For secret rooms this holds the neighbouring room's cell as a Vector2; otherwise null.
    /// </summary>
    public object Event_Value;
    public bool IsSpecialRoom, IsTutorial, AlwaysKeepObstaclesEnabled, DontAutoSpawnEnemies;
    public int IsHard, DistanceToStartLevel = -1, EnemyWave = -1;
    /// <summary>
    /// Indexed by wave number N from "Wave:N". Each table holds EnemyID, Name, Pos, GameObject and,
    /// optionally, TriggerNextWave.
    /// </summary>
    public List<List<Hashtable>> EnemyList;
    public int EnemyCount, DoSpawnNextWave, ItemsCount, TreasureChestsCount, HeartsCount, CoinsCount;
    public List<Hashtable> RewardsList;
    public bool RewardsSpawned;
    public GameObject _BGEffect;
    public List<Transform> LevelObjects = new List<Transform>();
    public bool StartTimeSet;
    public bool EndTimeSet;
    public float RoomTimer;
    public bool GlitchCamRot;
}
