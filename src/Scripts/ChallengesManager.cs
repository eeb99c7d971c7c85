/*
 * Tracks challenge progress and turns finished challenges into character or item unlocks. Other
 * scripts report per-run progress through AddState and SetState into the shared ChallState table,
 * and bump lifetime counters kept in PlayerPrefs through the Set…Challenge methods. Every frame
 * outside the menu levels, Update checks these values and the current room's settings against each
 * challenge's condition and calls DoUnlock. DoUnlock finds the matching entry in ChallengesList
 * and queues it on UnlockManager.NewUnlocks. Returning to level index -1 or 0 wipes the per-run
 * table and rebuilds the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PopcornFX;


public class ChallengesManager : MonoBehaviour
{
    /// <summary>
    /// Per-run progress, keyed by string and holding boxed int, float or bool values; it is cleared
    /// whenever the game is back at level index -1 or 0.
    /// </summary>
    public static Hashtable ChallState = new Hashtable();
    /// <summary>
    /// Holds the names this instance has already unlocked. It is not cleared together with
    /// ChallState, so each challenge unlocks at most once while this component lives.
    /// </summary>
    private HashSet<string> ChallengesDone = new HashSet<string>();

    /// <summary>
    /// Rebuilt by SetChallList; DoUnlock matches challenge names against the Name of each entry.
    /// </summary>
    public static List<MyFunctions.ChallengeInfo> ChallengesList = new List<MyFunctions.ChallengeInfo>();

    private void Awake ()
    {

        // Builds the list early so its progress text reflects the PlayerPrefs counters at load
        // time.
        SetChallList();
    }


    void SetChallList()
    {
        // Clearing first keeps a rebuild from duplicating every entry.
        ChallengesList.Clear();

        //char

        ChallengesList.Add(new MyFunctions.ChallengeInfo("Untouchable", "clear 10 rooms in a row without taking damage" , "Char", "Igor"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Quick", "Clear a room in 10 or less seconds" , "Char", "Quick"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Faily", "Find and clear the secret faily room", "Char", "Faily"));
        // The counter stores how many are still left, so progress is target minus remaining: a
        // stored 480 gives 500 - 480 = 20 and shows "(20/500)". A missing key defaults to 500,
        // which shows 0/500. The text is fixed when the list is built.
        ChallengesList.Add(new MyFunctions.ChallengeInfo("The Stomper!", "Stomp on enemies 500 times (" + Mathf.RoundToInt(Mathf.Clamp(500 - PlayerPrefs.GetInt("StompChallenge", 500), 0, 500)) + "/500)", "Char", "Bob"));

   
        //items
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Affectionate", "Buy 10 hearts in one playthrough", "Item", "HealingHeart"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Secret Room", "Find a secret room", "Item", "LaserCannon"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Mimic", "Defeat the mimic", "Item", "GlitchChests"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Shopkeeper", "Defeat the Shopkeeper", "Item", "MoneyPower"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Out of stock", "buy all 3 items in the shop", "Item", "SwirlShots"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Boxing Champ", "defeat world 3 boss without taking damage", "Item", "TNT"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Bosskiller", "defeat a boss in less than 15 seconds", "Item", "HeadPlant"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Teamwork Needed!", "win the Timed Challenge in 15 or less seconds", "Item", "Multithreading"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Bomb Specialist", "Kill 10 enemies at once with a bomb", "Item", "CrazyBombs"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Mountain of Corpses", "Kill 1000 enemies (" + Mathf.RoundToInt(Mathf.Clamp(1000 - PlayerPrefs.GetInt("Kill1000Challenge", 1000), 0, 1000)) + "/1000)", "Item", "DemonicScepter"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("No Fear!", "Carry 5 Corrupt Pickups at once", "Item", "Death"));
        ChallengesList.Add(new MyFunctions.ChallengeInfo("Something to cool your anger...", "Die 50 times (" + Mathf.RoundToInt(Mathf.Clamp(50 - PlayerPrefs.GetInt("Die50TimesChallenge", 50), 0, 50)) + "/50)", "Item", "IceCube"));

        //secret

        ChallengesList.Add(new MyFunctions.ChallengeInfo("Nibble", "$/&3/&%$764 §F564§E /&4e%/&$Vb ????", "Char", "Nibble"));
    }


    void Update ()
    {
        // Level indexes -1 and 0 are treated as outside a run, so no checks happen there.
        if (LevelMaster.LevelIndex == -1 || LevelMaster.LevelIndex == 0)
        {
            // GameStarted is added on the first frame in a level, so the count is above zero after
            // any run. The reset and rebuild therefore happen once per return rather than every
            // frame.
            if (ChallState.Count > 0)
            {
                ChallState.Clear();
                SetChallList();
            }
            return;
        }


        if (ChallState.Contains("GameStarted") == false)ChallState.Add("GameStarted", 0);


        // For example, ten AddState("BuyHeart", 1) calls add up to 10 and unlock Affectionate.
        if (ChallState.Contains("BuyHeart") && (int)ChallState["BuyHeart"] >= 10)DoUnlock("Affectionate");


        if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "SecretRoom")DoUnlock("Secret Room");



        // A room counts as cleared when no enemies are left and the wave index has reached the end
        // of the enemy list.
        if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Faily" && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount <= 0 && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyWave >= MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyList.Count)DoUnlock("Faily");

        if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Nibble" && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount <= 0 && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyWave >= MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyList.Count)DoUnlock("Nibble");



        if (ChallState.Contains("RoomClearTime") && (int)ChallState["RoomClearTime"] <= 10)DoUnlock("Quick");

        if (ChallState.Contains("MimicDefeat"))DoUnlock("Mimic");

        if (ChallState.Contains("ShopkeeperDefeat"))DoUnlock("Shopkeeper");

        // The key carries the level index, for example "3ShopItemBuy", so purchases made in
        // different levels are never added together.
        if (ChallState.Contains((LevelMaster.LevelIndex.ToString()) + "ShopItemBuy"))
        {
            
                print((int)ChallState[(LevelMaster.LevelIndex.ToString()) + "ShopItemBuy"]);
            
            if ((int)ChallState[(LevelMaster.LevelIndex.ToString()) + "ShopItemBuy"] >= 3)DoUnlock("Out of stock");
        }



        // Only the presence of BuffDudeTookDamage matters; its value is never read.
        if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Boss" && MainNetwork.MyPlayerScript.Current_LevelSettings.Level_Name == "BuffDude" && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount <= 0 && ChallState.Contains("BuffDudeTookDamage") == false)DoUnlock("Boxing Champ");

        // The timer is floored before the compare: 18.9 floors to 18 and passes, while 19.0 fails.
        // Both the start and end times must be set, so a room that is still running is not judged.
        if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Boss" && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount <= 0 && MainNetwork.MyPlayerScript.Current_LevelSettings.StartTimeSet && MainNetwork.MyPlayerScript.Current_LevelSettings.EndTimeSet && Mathf.FloorToInt(MainNetwork.MyPlayerScript.Current_LevelSettings.RoomTimer) <= 18) DoUnlock("Bosskiller");


        if (ChallState.Contains("RoomsCleared") && (int)ChallState["RoomsCleared"] >= 10) DoUnlock("Untouchable");

        // These PlayerPrefs counters count down, so reaching 0 or below means the target was met.
        if (PlayerPrefs.GetInt("StompChallenge", 500) <= 0) DoUnlock("The Stomper!");

        if (PlayerPrefs.GetInt("Kill1000Challenge", 1000) <= 0) DoUnlock("Mountain of Corpses");

        if (PlayerPrefs.GetInt("Die50TimesChallenge", 50) <= 0) DoUnlock("Something to cool your anger...");

    }

    /// <summary>
    /// Queues the unlock for a challenge name. A name with no list entry is still marked done but
    /// queues nothing.
    /// </summary>
    public void DoUnlock(string _ChallengeName)
    {
        // Update calls this every frame while a condition holds, so this guard keeps the unlock
        // from being queued again.
        if (ChallengesDone.Contains(_ChallengeName)) return;
        ChallengesDone.Add(_ChallengeName);

        foreach (MyFunctions.ChallengeInfo _Challenge in ChallengesList)
        {
            if (_Challenge.Name != _ChallengeName) continue;

            // Character unlocks also set CagedChar.JustUnlocked. Item unlocks convert the unlock
            // name to an item ID through ItemList.
            if (_Challenge.UnlockType == "Char")
            {
                CagedChar.JustUnlocked = _Challenge.Unlock;
                // Each queued entry is an object array of the form { kind, unlock value, challenge
                // name }.
                UnlockManager.NewUnlocks.Add(new object[] { "UnlockChar", _Challenge.Unlock, _ChallengeName });
            }
            else UnlockManager.NewUnlocks.Add(new object[] { "UnlockItem", ItemList.ItemNameToID(_Challenge.Unlock), _ChallengeName });
        }
    }

    /// <summary>
    /// Accumulates progress. A new key stores the value as given. An existing key adds floats and
    /// ints to the stored value, and a bool replaces it. Any other type leaves an existing key
    /// unchanged.
    /// </summary>
    public static void AddState(string _Challenge, object _State)
    {
        if (ChallState.Contains(_Challenge) == false)ChallState.Add(_Challenge, _State);
        else
        {

            // The unboxing cast requires the stored value to be the same type as _State.
            if (_State.GetType().ToString() == "System.Single")ChallState[_Challenge] = (float)ChallState[_Challenge] + (float)_State;

            if (_State.GetType().ToString() == "System.Int32")ChallState[_Challenge] = (int)ChallState[_Challenge] + (int)_State;

            if (_State.GetType().ToString() == "System.Boolean")ChallState[_Challenge] = (bool)_State;
        }
    }
    /// <summary>
    /// Like AddState, but an existing key is overwritten instead of added to.
    /// </summary>
    public static void SetState(string _Challenge, object _State)
    {
        if (ChallState.Contains(_Challenge) == false)ChallState.Add(_Challenge, _State);
        else
        {

            if (_State.GetType().ToString() == "System.Single") ChallState[_Challenge] = (float)_State;

            if (_State.GetType().ToString() == "System.Int32")ChallState[_Challenge] = (int)_State;

            if (_State.GetType().ToString() == "System.Boolean")ChallState[_Challenge] = (bool)_State;
        }
    }


    public static void SetStompChallenge()
    {
        // Each call lowers the remaining count by one, starting from 500 when the key is absent.
        // Going below zero is possible; the list text clamps it for display.
        PlayerPrefs.SetInt("StompChallenge", PlayerPrefs.GetInt("StompChallenge", 500) - 1);
    }


    public static void SetKill1000Challenge()
    {
        PlayerPrefs.SetInt("Kill1000Challenge", PlayerPrefs.GetInt("Kill1000Challenge", 1000) - 1);
    }

    public static void SetDie50TimesChallenge()
    {
        PlayerPrefs.SetInt("Die50TimesChallenge", PlayerPrefs.GetInt("Die50TimesChallenge", 50) - 1);
    }
}
