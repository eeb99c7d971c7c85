/*
 * Builds one player's starting stats and publishes them into the shared Photon room properties, so
 * every client reads the same values. DoSetStats picks a stat block by the name of the active
 * character model under _Animation_Pivot. It scales most numbers by that character's level, which
 * is saved with Easy Save, and for one character it rolls the stats from a persisted random seed.
 * When the room holds Continue_ data, the saved items, health, coins and bombs replace the fresh
 * values, and the matching room flags and pickups are restored. Items of rarity 10 in the final
 * list are activated locally, then all keys go to the room in a single SetCustomProperties call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PhotonHashtable = ExitGames.Client.Photon.Hashtable;

public partial class Player : MonoBehaviour
{
	/// <summary>
	/// _override forces a rebuild even when the room already holds this player's Health key.
	/// Without it a repeat call does nothing, so live values such as Coins are not reset to
	/// starting values. Every per-player key is prefixed with the viewID string, so several players
	/// share one room table without clashing. For example, viewID 1001 gives keys "1001Health" and
	/// "1001ItemList".
	/// </summary>
	public void DoSetStats(bool _override)
	{
		// The component is fetched lazily because every key below needs the viewID, and the method
		// must still work if the cached field has not been assigned yet.
		if (_PhotonView == null)
		{
			_PhotonView = GetComponent<PhotonView>();
		}
		// The presence of the Health key is the only marker that this player's stats were already
		// written.
		if (!PhotonNetwork.room.CustomProperties.ContainsKey(_PhotonView.viewID.ToString() + "Health") || _override)
		{
			// All of this player's values are collected here and sent in one call at the end, so
			// other clients never see a half-built set.
			PhotonHashtable photonHashtable = new PhotonHashtable();
			// The name of the child at index _Character selects the stat block by exact,
			// case-sensitive comparison. The names differ, so at most one block below runs, which
			// also keeps the Hashtable.Add calls from meeting a duplicate key.
			string name = _Animation_Pivot.GetChild(_Character).gameObject.name;
			// The Easy Save key is the name plus "Level_V2" and defaults to 0 when nothing is
			// saved, so a character with no saved progress gets the base numbers of each formula.
			int level = ES3.Load<int>(name + "Level_V2", 0, MainNetwork._ES3Settings);
			if (name == "Chap")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 1);
				// Example at level 2: Damage is 1.5 + 0.3 = 1.8 and FireRate is 1 + 0.3 = 1.3.
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.5f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 22f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				// The item list is stored as a short[] array because later code casts it back with
				// (short[]). Item ids are narrowed to short when they are added.
				List<short> startItems = new List<short>();
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("ItemReroll"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Baby")
			{
				// The clamp caps the health bonus: level 0 gives 7, level 1 gives 8, and level 2
				// or higher gives 9.
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 7 + Mathf.RoundToInt(Mathf.Clamp(level, 0, 2)));
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 7 + Mathf.RoundToInt(Mathf.Clamp(level, 0, 2)));
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.35f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 18f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1.25f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				List<short> startItems = new List<short>();
				// Duplicates are allowed in the array, so at level 3 or higher this character
				// starts with two ExtraHearts entries.
				startItems.Add((short)ItemList.ItemNameToID("ExtraHearts"));
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("ExtraHearts"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Quick")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 5);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 5);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.25f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1f + 0.2f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 26f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				if (level >= 3)
				{
					// The indexer replaces the value written above; Hashtable.Add would throw on a
					// key that already exists.
					photonHashtable[_PhotonView.viewID.ToString() + "FireRateMultiplier"] = 1.35f;
				}
				List<short> startItems = new List<short>();
				startItems.Add((short)ItemList.ItemNameToID("Dash"));
				// At level 2 the start items are Dash and FireFeet. At level 3 FireRateMultiplier
				// also becomes 1.35.
				if (level >= 2)
				{
					startItems.Add((short)ItemList.ItemNameToID("FireFeet"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Croc")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 4);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 4);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
				// Example at level 3: Damage is 4.25 + 0.75 = 5.0 and FireRate is 1.25 + 0.45 =
				// 1.7, while DamageMultiplier stays fixed at 0.5.
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 4.25f + 0.25f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1.25f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 10f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 21f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 0.5f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				List<short> startItems = new List<short>();
				// The three checks give one BuffedShots entry per level, up to three: level 0 has
				// none, level 2 has two, and level 5 has three.
				if (level >= 1)
				{
					startItems.Add((short)ItemList.ItemNameToID("BuffedShots"));
				}
				if (level >= 2)
				{
					startItems.Add((short)ItemList.ItemNameToID("BuffedShots"));
				}
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("BuffedShots"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Squib")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1f + 0.1f * (float)level);
				// FireRate rises 0.4 per level from a low base: 0.7 at level 0 and 1.5 at level 2.
				// DamageMultiplier also grows, from 1.2 by 0.1 per level.
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 0.7f + 0.4f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1.5f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 22f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 0.75f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1.2f + 0.1f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				List<short> startItems = new List<short>();
				startItems.Add((short)ItemList.ItemNameToID("ExtraJump"));
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("HeavyHammer"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Dully")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.25f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1.1f + 0.1f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 1f);
				// MoveSpeed gains one point per level, so it is 23 at level 3.
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 20f + 1f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				List<short> startItems = new List<short>();
				startItems.Add((short)ItemList.ItemNameToID("Masochism"));
				if (level >= 2)
				{
					startItems.Add((short)ItemList.ItemNameToID("RandomShots"));
				}
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("HomingShots"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Spider")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 5);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 5);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.25f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1.5f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1f + 0.15f * (float)level);
				// CritChance grows only with level: 0 at level 0 and 15 at level 3.
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 5f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 23f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1.75f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				List<short> startItems = new List<short>();
				// ElectricField appears once at levels 1 and 2 and twice from level 3 on.
				if (level >= 1)
				{
					startItems.Add((short)ItemList.ItemNameToID("ElectricField"));
				}
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("ElectricField"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Igor")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 5);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 5);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.2f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1.3f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 22f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				List<short> startItems = new List<short>();
				startItems.Add((short)ItemList.ItemNameToID("Furious"));
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("DamageBoost"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Faily")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 5);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 5);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 1);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.5f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 22f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				List<short> startItems = new List<short>();
				startItems.Add((short)ItemList.ItemNameToID("Cacophony"));
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("Map"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Bob")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.35f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1f + 0.15f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1.4f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 22f + 1f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				List<short> startItems = new List<short>();
				startItems.Add((short)ItemList.ItemNameToID("SafetyDuck"));
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("SafetyBubble"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "GlitchPixel")
			{
				// Apart from the level-3 HealthShield, this block ignores the level entirely.
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 1);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 1);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 1);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.5f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1.5f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 25f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 22f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1.5f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1.5f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1.5f);
				List<short> startItems = new List<short>();
				if (level >= 3)
				{
					startItems.Add((short)ItemList.ItemNameToID("HealthShield"));
				}
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Luna")
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 6);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 1);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 1.2f + 0.1f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 1f + 0.1f * (float)level);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 21f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
				photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
				if (level >= 3)
				{
					// The indexer lifts the starting Bombs from 1 to 2 at level 3 or higher.
					photonHashtable[_PhotonView.viewID.ToString() + "Bombs"] = 2;
				}
				List<short> startItems = new List<short>();
				startItems.Add((short)ItemList.ItemNameToID("WhimsicalStar"));
				photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
			}
			if (name == "Nibble")
			{
				int seed = 0;
				// The seed is kept in PlayerPrefs under NibbleInit. Any positive stored value is
				// reused, so the rolls below come out the same on every call until that pref
				// changes.
				if (PlayerPrefs.GetInt("NibbleInit", 0) > 0)
				{
					seed = PlayerPrefs.GetInt("NibbleInit", 0);
				}
				else
				{
					// Adding 1 keeps a new seed at 1 or more, so the "> 0" test above recognises
					// it as stored next time. It is saved immediately.
					seed = 1 + Mathf.RoundToInt(Time.realtimeSinceStartup * 1000f);
					PlayerPrefs.SetInt("NibbleInit", seed);
					PlayerPrefs.Save();
				}
				// Reseeding Unity's global generator makes the whole sequence of draws below
				// reproducible. Adding, removing or reordering any Random call in this block
				// changes every later roll.
				UnityEngine.Random.InitState(seed);
				// When NibbleAlive is 1, the stats are rolled. Any other value gives the fixed
				// minimal block in the else branch.
				if (PlayerPrefs.GetInt("NibbleAlive", 0) == 1)
				{
					// The integer overload of Random.Range excludes its upper bound, so the base
					// health is 3 to 6.
					photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", UnityEngine.Random.Range(3, 7));
					float value = UnityEngine.Random.value;
					// The bands split on one draw: a value up to 0.05 (5%) rerolls health as 4 to
					// 10, a value from 0.05 to 0.1 (another 5%) rerolls it as 3 to 8, and anything
					// else keeps the base roll.
					if (value <= 0.05f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "Health"] = UnityEngine.Random.Range(4, 11);
					}
					else if (value <= 0.1f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "Health"] = UnityEngine.Random.Range(3, 9);
					}
					// HealthMax copies the final Health after any reroll, so the player starts at
					// full health.
					photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", photonHashtable[_PhotonView.viewID.ToString() + "Health"]);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
					value = UnityEngine.Random.value;
					// The resulting Bombs odds are 4% for 3, 11% for 2, 15% for 1 and 70% for 0.
					if (value <= 0.04f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "Bombs"] = 3;
					}
					else if (value <= 0.15f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "Bombs"] = 2;
					}
					else if (value <= 0.3f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "Bombs"] = 1;
					}
					// The float overload of Range includes both ends. Multiplying by 10, rounding
					// and dividing keeps one decimal: 1.37 becomes 13.7, rounds to 14, and ends as
					// 1.4.
					photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", Mathf.Round(UnityEngine.Random.Range(0.8f, 2f) * 10f) / 10f);
					value = UnityEngine.Random.value;
					if (value <= 0.05f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "Damage"] = Mathf.Round(UnityEngine.Random.Range(2.4f, 3f) * 10f) / 10f;
					}
					else if (value <= 0.1f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "Damage"] = Mathf.Round(UnityEngine.Random.Range(1.5f, 2.5f) * 10f) / 10f;
					}
					// This base roll is 0.8 to 1.6. A draw up to 0.1 rerolls it as 1.0 to 1.7, and
					// a draw from 0.1 to 0.2 rerolls it as 1.5 to 2.0.
					photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", Mathf.Round(UnityEngine.Random.Range(0.8f, 1.6f) * 10f) / 10f);
					value = UnityEngine.Random.value;
					if (value <= 0.1f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "FireRate"] = Mathf.Round(UnityEngine.Random.Range(1f, 1.7f) * 10f) / 10f;
					}
					else if (value <= 0.2f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "FireRate"] = Mathf.Round(UnityEngine.Random.Range(1.5f, 2f) * 10f) / 10f;
					}
					photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", Mathf.Round(UnityEngine.Random.Range(0.8f, 2f) * 10f) / 10f);
					// The integer draw gives a whole number from 1 to 30, cast to float. The bands
					// below can replace it with 1 to 80 (10%) or 10 to 40 (20%).
					photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", (float)UnityEngine.Random.Range(1, 31));
					value = UnityEngine.Random.value;
					if (value <= 0.1f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "CritChance"] = (float)UnityEngine.Random.Range(1, 81);
					}
					else if (value <= 0.3f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "CritChance"] = (float)UnityEngine.Random.Range(10, 41);
					}
					photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", Mathf.Round(UnityEngine.Random.Range(18f, 25f) * 10f) / 10f);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", Mathf.Round(UnityEngine.Random.Range(0.5f, 2f) * 10f) / 10f);
					// The multiplier starts at 1. A draw up to 0.05 sets it to 1.2–1.4, a draw
					// from 0.05 to 0.3 sets it to 1.0–1.3, and the remaining 70% keep 1.
					photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
					value = UnityEngine.Random.value;
					if (value <= 0.05f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "DamageMultiplier"] = Mathf.Round(UnityEngine.Random.Range(1.2f, 1.4f) * 10f) / 10f;
					}
					else if (value <= 0.3f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "DamageMultiplier"] = Mathf.Round(UnityEngine.Random.Range(1f, 1.3f) * 10f) / 10f;
					}
					// Same bands as the damage multiplier, but with a separate draw, so the two
					// multipliers are independent.
					photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
					value = UnityEngine.Random.value;
					if (value <= 0.05f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "FireRateMultiplier"] = Mathf.Round(UnityEngine.Random.Range(1.2f, 1.4f) * 10f) / 10f;
					}
					else if (value <= 0.3f)
					{
						photonHashtable[_PhotonView.viewID.ToString() + "FireRateMultiplier"] = Mathf.Round(UnityEngine.Random.Range(1f, 1.3f) * 10f) / 10f;
					}
					// The pool has 34 fixed entries plus six that each join on a coin flip, so it
					// holds 34 to 40 ids. Each flip also consumes a draw from the seeded sequence.
					List<short> itemPool = new List<short>();
					itemPool.Add((short)ItemList.ItemNameToID("HomingShots"));
					if (UnityEngine.Random.value < 0.5f)
					{
						itemPool.Add((short)ItemList.ItemNameToID("PiercingShots"));
					}
					itemPool.Add((short)ItemList.ItemNameToID("SplitShots"));
					itemPool.Add((short)ItemList.ItemNameToID("FireFeet"));
					itemPool.Add((short)ItemList.ItemNameToID("Drone_303"));
					if (UnityEngine.Random.value < 0.5f)
					{
						itemPool.Add((short)ItemList.ItemNameToID("DoubleShots"));
					}
					itemPool.Add((short)ItemList.ItemNameToID("SpinningMace"));
					itemPool.Add((short)ItemList.ItemNameToID("HoverPack"));
					itemPool.Add((short)ItemList.ItemNameToID("BurstShots"));
					itemPool.Add((short)ItemList.ItemNameToID("JumpShots"));
					itemPool.Add((short)ItemList.ItemNameToID("ExplodingShots"));
					itemPool.Add((short)ItemList.ItemNameToID("SuperBombs"));
					itemPool.Add((short)ItemList.ItemNameToID("GatlingGun"));
					itemPool.Add((short)ItemList.ItemNameToID("Map"));
					itemPool.Add((short)ItemList.ItemNameToID("DarkMissiles"));
					itemPool.Add((short)ItemList.ItemNameToID("BabyMissiles"));
					itemPool.Add((short)ItemList.ItemNameToID("StoreSale"));
					itemPool.Add((short)ItemList.ItemNameToID("StakeLauncher"));
					itemPool.Add((short)ItemList.ItemNameToID("SpikedBall"));
					if (UnityEngine.Random.value < 0.5f)
					{
						itemPool.Add((short)ItemList.ItemNameToID("DamageBoost"));
					}
					itemPool.Add((short)ItemList.ItemNameToID("MissileBarrage"));
					itemPool.Add((short)ItemList.ItemNameToID("ItemReroll"));
					if (UnityEngine.Random.value < 0.5f)
					{
						itemPool.Add((short)ItemList.ItemNameToID("SawMassacre"));
					}
					itemPool.Add((short)ItemList.ItemNameToID("FastShots"));
					itemPool.Add((short)ItemList.ItemNameToID("PlopShots"));
					itemPool.Add((short)ItemList.ItemNameToID("LavaBoots"));
					if (UnityEngine.Random.value < 0.5f)
					{
						itemPool.Add((short)ItemList.ItemNameToID("Dash"));
					}
					itemPool.Add((short)ItemList.ItemNameToID("HeadPlant"));
					itemPool.Add((short)ItemList.ItemNameToID("GlitchChests"));
					itemPool.Add((short)ItemList.ItemNameToID("TNT"));
					itemPool.Add((short)ItemList.ItemNameToID("Furious"));
					if (UnityEngine.Random.value < 0.5f)
					{
						itemPool.Add((short)ItemList.ItemNameToID("ElectricShots"));
					}
					itemPool.Add((short)ItemList.ItemNameToID("PoisonShots"));
					itemPool.Add((short)ItemList.ItemNameToID("MasterKey"));
					itemPool.Add((short)ItemList.ItemNameToID("SafetyDuck"));
					itemPool.Add((short)ItemList.ItemNameToID("MissileBoots"));
					itemPool.Add((short)ItemList.ItemNameToID("HeavyHammer"));
					itemPool.Add((short)ItemList.ItemNameToID("ExplosivePooper"));
					itemPool.Add((short)ItemList.ItemNameToID("SomersaultShots"));
					itemPool.Add((short)ItemList.ItemNameToID("ElectricGun"));
					List<short> startItems = new List<short>();
					// One item is picked uniformly by index. Range(0, Count) never returns Count
					// itself.
					startItems.Add(itemPool[UnityEngine.Random.Range(0, itemPool.Count)]);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
				}
				else
				{
					// Fixed minimal stats and an empty item list, with no random draws.
					photonHashtable.Add(_PhotonView.viewID.ToString() + "Health", 1);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "HealthMax", 1);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "Coins", 0);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "Bombs", 0);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "Damage", 0.1f);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRate", 0.1f);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "ShotSpeed", 0.1f);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "CritChance", 0f);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "MoveSpeed", 15f);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "AirControl", 0.1f);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "DamageMultiplier", 1f);
					photonHashtable.Add(_PhotonView.viewID.ToString() + "FireRateMultiplier", 1f);
					List<short> startItems = new List<short>();
					photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemList", startItems.ToArray());
				}
				// Runs on both branches and reseeds from the clock, so random use elsewhere no
				// longer follows the fixed sequence set above.
				UnityEngine.Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000f));
			}
			// A saved run is detected by the Continue key in the room. Each Continue key is also
			// queued in this table with a null value, which in PUN removes that room property when
			// the table is sent, so the saved run is used only once.
			if (PhotonNetwork.room.CustomProperties.ContainsKey("Continue"))
			{
				photonHashtable.Add("Continue", null);
				// The saved list replaces the character's starting items entirely, whatever the
				// level gave.
				photonHashtable[_PhotonView.viewID.ToString() + "ItemList"] = (short[])PhotonNetwork.room.CustomProperties["Continue_ItemList"];
				photonHashtable.Add("Continue_ItemList", null);
				// This separate table is sent right after the loop, before the player's own table,
				// so the room flags for the restored items are set first.
				PhotonHashtable roomProperties = new PhotonHashtable();
				foreach (short itemId in (short[])photonHashtable[_PhotonView.viewID.ToString() + "ItemList"])
				{
					// Every item with a positive rarity gets an ItemSpawned<id> entry of 0. The
					// ContainsKey guard matters because a saved list can repeat an id, and Add
					// would throw on the second copy.
					if ((int)ItemList.Items[(int)itemId]["Rarity"] > 0 && !roomProperties.ContainsKey("ItemSpawned" + itemId.ToString()))
					{
						roomProperties.Add("ItemSpawned" + itemId.ToString(), 0);
					}
					// Rarity 20 items set a per-player SynergySpawned flag keyed by viewID plus
					// the item's Icon value.
					if ((int)ItemList.Items[(int)itemId]["Rarity"] == 20 && !roomProperties.ContainsKey(_PhotonView.viewID.ToString() + "SynergySpawned" + ItemList.Items[(int)itemId]["Icon"]))
					{
						roomProperties.Add(_PhotonView.viewID.ToString() + "SynergySpawned" + ItemList.Items[(int)itemId]["Icon"], true);
					}
					// These checks match substrings of the Icon string. Each one sets a single
					// room-wide flag, however many matching items are present.
					if (((string)ItemList.Items[(int)itemId]["Icon"]).Contains("MimicsCurse") && !roomProperties.ContainsKey("MimicsCurse"))
					{
						roomProperties.Add("MimicsCurse", 1);
					}
					if (((string)ItemList.Items[(int)itemId]["Icon"]).Contains("GlitchChests") && !roomProperties.ContainsKey("GlitchChests"))
					{
						roomProperties.Add("GlitchChests", true);
					}
					if (((string)ItemList.Items[(int)itemId]["Icon"]).Contains("ExplosiveLove") && !roomProperties.ContainsKey("ExplosiveLove"))
					{
						roomProperties.Add("ExplosiveLove", true);
					}
					if (((string)ItemList.Items[(int)itemId]["Icon"]).Contains("UltimateCorruption") && !roomProperties.ContainsKey("UltimateCorruption"))
					{
						roomProperties.Add("UltimateCorruption", true);
						// Besides setting its flag, this item triggers the DoUltimateCorruption
						// RPC on all clients with argument 1, at most once per restore because of
						// the key guard.
						MainNetwork._PhotonView.RPC("DoUltimateCorruption", PhotonTargets.All, new object[] { 1 });
					}
				}
				PhotonNetwork.room.SetCustomProperties(roomProperties, null, false);
				// The casts expect every Continue_ value to be present in the room whenever
				// Continue exists. They overwrite the character's starting numbers.
				photonHashtable[_PhotonView.viewID.ToString() + "Health"] = (int)PhotonNetwork.room.CustomProperties["Continue_Health"];
				photonHashtable.Add("Continue_Health", null);
				photonHashtable[_PhotonView.viewID.ToString() + "HealthMax"] = (int)PhotonNetwork.room.CustomProperties["Continue_HealthMax"];
				photonHashtable.Add("Continue_HealthMax", null);
				photonHashtable[_PhotonView.viewID.ToString() + "Coins"] = (int)PhotonNetwork.room.CustomProperties["Continue_Coins"];
				photonHashtable.Add("Continue_Coins", null);
				photonHashtable[_PhotonView.viewID.ToString() + "Bombs"] = (int)PhotonNetwork.room.CustomProperties["Continue_Bombs"];
				photonHashtable.Add("Continue_Bombs", null);
				// One CorruptPickup scene object is spawned per saved name, all at the player's
				// current position. Each receives that position and the name as instantiation
				// data.
				foreach (string pickupName in (string[])PhotonNetwork.room.CustomProperties["Continue_CorruptPickupList"])
				{
					GameObject pickup = PhotonNetwork.InstantiateSceneObject("CorruptPickup", _Transform.position, Quaternion.identity, 0, new object[] { _Transform.position, pickupName });
				}
				photonHashtable.Add("Continue_CorruptPickupList", null);
			}
			// The player's current level position is stored. When there are no level settings it
			// falls back to (-9999, -9999).
			if (Current_LevelSettings != null)
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CurrentLevel", Current_LevelSettings.Level_Pos);
			}
			else
			{
				photonHashtable.Add(_PhotonView.viewID.ToString() + "CurrentLevel", new Vector2(-9999f, -9999f));
			}
			// This runs on the final list, after any Continue replacement, so restored items are
			// activated too.
			foreach (short assignedItemId in (short[])photonHashtable[_PhotonView.viewID.ToString() + "ItemList"])
			{
				if ((int)ItemList.Items[(int)assignedItemId]["Rarity"] == 10)
				{
					// The flag is raised before the handler runs, so the Do<Icon> method can read
					// it during the call.
					SetInitialItemCD = true;
					// SendMessage calls the method named "Do" plus the item's Icon on the
					// components of this GameObject.
					SendMessage("Do" + (string)ItemList.Items[(int)assignedItemId]["Icon"]);
					// ActiveItemCooldownMax is read after the handler returns, so any value the
					// handler assigns to it is the one used here.
					ActiveItemCooldown = ActiveItemCooldownMax;
				}
			}
			// ItemsAssigned starts at 0 as part of the same batch.
			photonHashtable.Add(_PhotonView.viewID.ToString() + "ItemsAssigned", 0);
			// One call publishes every key together. The Health key it writes is what makes later
			// calls without _override skip the whole rebuild.
			PhotonNetwork.room.SetCustomProperties(photonHashtable, null, false);
		}
	}
}
