/*
 * Builds and serves a static, in-memory item catalogue in which each item is a string-keyed
 * dictionary of stats and flags, and its position in Items is its numeric ID. InitItemList fills
 * the catalogue, builds a lower-cased Icon-to-ID map, loads saved unlocks, sorts droppable IDs
 * into rarity lists and attaches icon textures. ItemNameToID and the unlock load/save pair convert
 * between IDs and Icon strings, so saves hold names rather than positions. GetStatText and StatCol
 * turn one entry into rich-text lines and share the FadeToBlack field. SetCorruptItems rewrites
 * the Corrupt Data entries from a random sequence seeded by room properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All state lives in static fields. The component only triggers initialization, and every other
/// member can be called without an instance once InitItemList has run.
/// </summary>
public class ItemList : MonoBehaviour
{
	/// <summary>
	/// Unity calls this once when the component starts. Each scene object carrying this component
	/// rebuilds the shared static catalogue again.
	/// </summary>
	private void Start()
	{
		ItemList.InitItemList();
	}

	/// <summary>
	/// Rebuilds the whole catalogue and its derived lists. Later steps depend on earlier ones: the
	/// name map must exist before saved unlocks are translated, and unlocks must be loaded before
	/// the bucket loop checks Locked entries. Other members here read Items, NameToIdHash or the
	/// rarity lists, so this must run before any of them.
	/// </summary>
	public static void InitItemList()
	{
		// Every list is cleared first so the method can be called again. Without this, a second
		// call would append a second copy of every entry, shift no IDs but double the pools, and
		// keep stale rarity IDs. Clearing Items also discards any IconTex or corrupt stats added
		// to the old dictionaries.
		ItemList.Items.Clear();
		ItemList.Items_0.Clear();
		ItemList.Items_1.Clear();
		ItemList.Items_2.Clear();
		ItemList.Items_10.Clear();
		ItemList.Items_20.Clear();
		// Each entry is created empty and then filled through Items[Items.Count - 1], the entry
		// just appended. Keys go in with Dictionary.Add, so a key may appear only once per entry;
		// a repeated key throws ArgumentException and stops the whole initialization. The first
		// six entries (IDs 0 to 5) all carry DontDrop, so the bucket loop keeps them out of every
		// drop pool while they still get IDs, textures and stat text.
		ItemList.Items.Add(new Dictionary<string, object>());
		// Rarity must be a boxed int on every entry, because the bucket loop and GetStatText cast
		// it with (int) and that unboxing fails for a float. The values used are 0, 1, 2, 10, 20
		// and 999, which GetStatText labels Common, Rare, Unique, Active, Synergy and a per-Icon
		// label for 999.
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "This makes you stronger!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "TutorialItem");
		// Float stat values must be written with the f suffix: GetStatText recognises only
		// System.Single and System.Int32 as numeric, so a double would show no stat line.
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", 1.5f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.5f);
		ItemList.Items[ItemList.Items.Count - 1].Add("ShotSpeed", 1f);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontDrop", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Barrage Incoming!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "TutorialActiveItem");
		ItemList.Items[ItemList.Items.Count - 1].Add("MissileBarrage", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontDrop", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Mimics Blessing");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MimicsBlessing");
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.2f);
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", 0.1f);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontDrop", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Invincibility Dash!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "TutorialDash");
		ItemList.Items[ItemList.Items.Count - 1].Add("Dash", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontDrop", true);
		// This 999-rarity entry has no Name key. GetStatText picks its label from the Icon string
		// instead of a rarity name.
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 999);
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Malbyte");
		ItemList.Items[ItemList.Items.Count - 1].Add("DontDrop", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 999);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "by XXX!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "TwitchBits");
		ItemList.Items[ItemList.Items.Count - 1].Add("DontDrop", true);
		// IDs 6, 7 and 8 are the three Corrupt Data entries. They share Name, Synergy and
		// DropChance, differ only by Icon, and carry no Damage key, which is what lets
		// SetCorruptItems fill them in at runtime.
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "- Corrupt Data -\nRisk = Reward");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "CorruptData_1");
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "CorruptData");
		ItemList.Items[ItemList.Items.Count - 1].Add("DropChance", 0.35f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "- Corrupt Data -\nRisk = Reward");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "CorruptData_2");
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "CorruptData");
		ItemList.Items[ItemList.Items.Count - 1].Add("DropChance", 0.35f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "- Corrupt Data -\nRisk = Reward");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "CorruptData_3");
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "CorruptData");
		ItemList.Items[ItemList.Items.Count - 1].Add("DropChance", 0.35f);
		// Only the third Corrupt Data entry is Locked, so it enters a drop pool only once unlocked
		// or when LevelMaster.Level_ID is -1.
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		// From here on most entries are droppable: without DontDrop or SynergyResult, and with a
		// rarity other than 20, they land in the list matching their rarity.
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Damage Up");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "DamageUp");
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.15f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Damage Up!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "DamageUpLarge");
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.3f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Brute force!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Axe");
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.35f);
		// Locked entries stay out of the pools unless their ID is in UnlockedItems, which
		// InitItemList fills from the save before the bucket loop runs.
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "FireRate Up");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "FireRateUp");
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", 0.15f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "ShotSpeed Up / FireRate Up");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "FasterShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("ShotSpeed", 0.2f);
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", 0.1f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "FireRate Up!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "FireRateUpLarge");
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", 0.5f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "MoveSpeed Up");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MoveSpeedUp");
		// MoveSpeed and AirControl are floats, so the tooltip shows them as "MoveSpeed: +3" and
		// "AirControl: +0.25".
		ItemList.Items[ItemList.Items.Count - 1].Add("MoveSpeed", 3f);
		ItemList.Items[ItemList.Items.Count - 1].Add("AirControl", 0.25f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "You see the weakpoint!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "CritGlasses");
		// CritChance is stored as a whole-number float (20f), unlike the fractional Damage and
		// FireRate values.
		ItemList.Items[ItemList.Items.Count - 1].Add("CritChance", 20f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Critical hits deal double damage!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "InfinitySword");
		// Boolean flags like this one appear in the tooltip as a yellow "- InfinitySword -" line
		// using the key text.
		ItemList.Items[ItemList.Items.Count - 1].Add("InfinitySword", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("CritChance", 40f);
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", 0.25f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "You'll never miss!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HomingShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("HomingShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Pierce through your enemies!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "PiercingShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("PiercingShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.3f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Split after hit!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SplitShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("SplitShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.2f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Your butt is on fire");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "FireFeet");
		ItemList.Items[ItemList.Items.Count - 1].Add("FireFeet", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Made from a Toaster");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Drone_001");
		ItemList.Items[ItemList.Items.Count - 1].Add("Drone_001", true);
		// Synergy tags group entries by a shared string; this entry's tooltip gets a purple "Drone
		// Synergy" line. The matching Rarity 20 entries carry SynergyResult with the same tag.
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Drone");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Overclocked!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Drone_113");
		ItemList.Items[ItemList.Items.Count - 1].Add("Drone_113", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Drone");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Equipped with Homing missiles!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Drone_303");
		ItemList.Items[ItemList.Items.Count - 1].Add("Drone_303", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Drone");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Packs quite the punch!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MeleeDrone");
		ItemList.Items[ItemList.Items.Count - 1].Add("MeleeDrone", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Drone");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "heat-seeking missile!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HomingMissile");
		ItemList.Items[ItemList.Items.Count - 1].Add("HomingMissile", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Missile");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Zap nearby Enemies!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ElectricField");
		ItemList.Items[ItemList.Items.Count - 1].Add("ElectricField", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Electric");
		// DropChance sits before Name here; position inside the dictionary does not affect
		// bucketing, and GetStatText hides DropChance entirely.
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("DropChance", 0.4f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Three times the fun!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "TripleShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("TripleShots", true);
		// Negative stat values take the else branch in GetStatText: the key is grey and the value
		// red, e.g. "FireRate: " followed by "-0.3", with no plus sign.
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", -0.3f);
		ItemList.Items[ItemList.Items.Count - 1].Add("MoveSpeed", -2f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("DropChance", 0.4f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "I say double it!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "DoubleShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("DoubleShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", -0.2f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "spawns drone helpers on enemy kill");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Drone_101");
		ItemList.Items[ItemList.Items.Count - 1].Add("Drone_101", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Drone");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "All Stats Up!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "AllStatsUp");
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.35f);
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", 0.35f);
		ItemList.Items[ItemList.Items.Count - 1].Add("ShotSpeed", 0.35f);
		// MaxHealth is an int, so it passes the System.Int32 check and shows as "MaxHealth: +1".
		ItemList.Items[ItemList.Items.Count - 1].Add("MaxHealth", 1);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Vampiric instincts");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "KillsHeal");
		ItemList.Items[ItemList.Items.Count - 1].Add("KillsHeal", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Health");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "More health pickups <3");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExtraHearts");
		ItemList.Items[ItemList.Items.Count - 1].Add("ExtraHearts", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Health");
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "It probably misses its target");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "RandomShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("RandomShots", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Revenge!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExplodeOnHit");
		// The flag key BombOnHit differs from the Icon ExplodeOnHit. ItemNameToID and the unlock
		// save match on Icon only, so this item is found by "ExplodeOnHit", never by its flag
		// name.
		ItemList.Items[ItemList.Items.Count - 1].Add("BombOnHit", true);
		// Bombs is an int, so the tooltip reads "Bombs: +1".
		ItemList.Items[ItemList.Items.Count - 1].Add("Bombs", 1);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Blood Donation");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MoneyOnHit");
		ItemList.Items[ItemList.Items.Count - 1].Add("MoneyOnHit", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Covered in blood");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SpinningMace");
		ItemList.Items[ItemList.Items.Count - 1].Add("SpinningMace", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Chance to fire stronger Shots!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "BuffedShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("BuffedShots", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Up, up, and away!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExtraJump");
		ItemList.Items[ItemList.Items.Count - 1].Add("ExtraJump", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Jump");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Hold jump to float in mid-air!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HoverPack");
		ItemList.Items[ItemList.Items.Count - 1].Add("HoverPack", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("AirControl", 0.5f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Explodes on contact.");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "KamikazeBomb");
		ItemList.Items[ItemList.Items.Count - 1].Add("KamikazeBomb", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Bombs", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Explosion");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Lot's of Burst..Sh.. urghhh!!!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "BurstShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("BurstShots", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Excrete when jumping");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "JumpShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("JumpShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "JumpShots");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Safe from projectiles... Mostly");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ProjectileShield");
		ItemList.Items[ItemList.Items.Count - 1].Add("ProjectileShield", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Get close for up to 2 times the damage!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ShortRangePowerShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("ShortRangePowerShots", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Some of your projectiles explode!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExplodingShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("ExplodingShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Explosion");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "It's getting cold in here...");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SnowFlakes");
		ItemList.Items[ItemList.Items.Count - 1].Add("SnowFlakes", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Little Atomic Bombs in your pocket");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SuperBombs");
		ItemList.Items[ItemList.Items.Count - 1].Add("SuperBombs", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Bombs", 3);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Your shots have shields now!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ShieldedShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("ShieldedShots", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Enemies Explode! Keep your distance!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExplodeOnKill");
		ItemList.Items[ItemList.Items.Count - 1].Add("ExplodeOnKill", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Explosion");
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Charge up, then gun them down!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "GatlingGun");
		ItemList.Items[ItemList.Items.Count - 1].Add("GatlingGun", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Morphs them into wimps!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MagicStick");
		ItemList.Items[ItemList.Items.Count - 1].Add("MagicStick", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "You know the path");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Map");
		ItemList.Items[ItemList.Items.Count - 1].Add("Map", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Critical shots after killing an enemy!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "DeterminedShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("DeterminedShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "A virus emerges from slain enemies!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "DarkMissiles");
		// As with other mismatched entries, the flag ViralInfection differs from the Icon
		// DarkMissiles; lookups by name must use "DarkMissiles".
		ItemList.Items[ItemList.Items.Count - 1].Add("ViralInfection", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Dangerous, keep away from children!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SuperMissile");
		ItemList.Items[ItemList.Items.Count - 1].Add("SuperMissile", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Missile");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Launch tiny missiles on enemy kill");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "BabyMissiles");
		ItemList.Items[ItemList.Items.Count - 1].Add("BabyMissiles", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Missile");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Always be prepared!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MimicsCurse");
		ItemList.Items[ItemList.Items.Count - 1].Add("MimicsCurse", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.1f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Everything is 50% off!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "StoreSale");
		ItemList.Items[ItemList.Items.Count - 1].Add("StoreSale", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Emit piercing spikes\nwhen jumping off the floor!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "EmitSpikes");
		ItemList.Items[ItemList.Items.Count - 1].Add("EmitSpikes", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "JumpShots");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Impale them!\nCauses bleed damage!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "StakeLauncher");
		ItemList.Items[ItemList.Items.Count - 1].Add("StakeLauncher", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Transforms an enemy into gold!\nKill it quickly!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "GoldenAmulet");
		ItemList.Items[ItemList.Items.Count - 1].Add("GoldenAmulet", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Bounce!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SpikedBall");
		ItemList.Items[ItemList.Items.Count - 1].Add("SpikedBall", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Fire in the hole!\nDon't hit yourself!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Grenade");
		ItemList.Items[ItemList.Items.Count - 1].Add("Grenade", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Explosion");
		ItemList.Items.Add(new Dictionary<string, object>());
		// Rarity 10 entries go into Items_10, which the rarity labels call Active items.
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Don't bump your head!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "JumpBoots");
		ItemList.Items[ItemList.Items.Count - 1].Add("JumpBoots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Jump");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Filled with rage!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "DamageBoost");
		ItemList.Items[ItemList.Items.Count - 1].Add("DamageBoost", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Barrage Incoming!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MissileBarrage");
		ItemList.Items[ItemList.Items.Count - 1].Add("MissileBarrage", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Missile");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Reroll! Reroll! Reroll!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ItemReroll");
		ItemList.Items[ItemList.Items.Count - 1].Add("ItemReroll", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "don't get dizzy!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SawMassacre");
		ItemList.Items[ItemList.Items.Count - 1].Add("SawMassacre", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Lightning Fast!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "FastShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("FastShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", 0.1f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		// Rarity 20 entries with SynergyResult are kept out of Items_0 to Items_10 by two separate
		// tests, and land in Items_20 through a check that ignores Locked and DontDrop.
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 20);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Corruption is Strength!\nFixes your Corrupt Items!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "UltimateCorruption");
		ItemList.Items[ItemList.Items.Count - 1].Add("UltimateCorruption", true);
		// SynergyResult is an object array of a Synergy tag and an int. GetStatText skips this
		// key, and no other member here reads it, so its shape must match what callers elsewhere
		// expect.
		ItemList.Items[ItemList.Items.Count - 1].Add("SynergyResult", new object[]
		{
			"CorruptData",
			3
		});
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Soo Bouncy! :)");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SpikedBallBarrage");
		ItemList.Items[ItemList.Items.Count - 1].Add("SpikedBallBarrage", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Splish Splash!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "PlopShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("PlopShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "High Damage!\nLow Firerate...");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "BigShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("BigShots", true);
		// Keys containing "Multiplier" take a separate tooltip branch: this one shows "Damage: X2"
		// with the word Multiplier removed and no sign check, so the plain Damage line below shows
		// as a second, separate "Damage: +0.1".
		ItemList.Items[ItemList.Items.Count - 1].Add("DamageMultiplier", 2f);
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRateMultiplier", 0.5f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.1f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 20);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Explosion Immunity for the team!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExplosiveLove");
		ItemList.Items[ItemList.Items.Count - 1].Add("ExplosiveLove", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Bombs", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("SynergyResult", new object[]
		{
			"Explosion",
			3
		});
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 20);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "jump! jump! jump!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SpikyJumpShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("SpikyJumpShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("SynergyResult", new object[]
		{
			"JumpShots",
			2
		});
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 20);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Your Drones deal double damage\nand have homing shots!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "DroneUpgrade");
		ItemList.Items[ItemList.Items.Count - 1].Add("DroneUpgrade", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("SynergyResult", new object[]
		{
			"Drone",
			3
		});
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 20);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "It's just too much!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MissileMadness");
		ItemList.Items[ItemList.Items.Count - 1].Add("MissileMadness", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("SynergyResult", new object[]
		{
			"Missile",
			3
		});
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "FireRate up on crit!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "FireRateUpOnCrit");
		// The flag CritRing differs from the Icon FireRateUpOnCrit; name lookups match the Icon.
		ItemList.Items[ItemList.Items.Count - 1].Add("CritRing", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("CritChance", 10f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "The deadly goo has no effect on you!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "LavaBoots");
		ItemList.Items[ItemList.Items.Count - 1].Add("LavaBoots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Splash");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Your stomps are explosive!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "BlastingBoots");
		ItemList.Items[ItemList.Items.Count - 1].Add("BlastingBoots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Explosion");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "random effects!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "RainbowShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("RainbowShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 20);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Big Health Up!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HealthUp");
		ItemList.Items[ItemList.Items.Count - 1].Add("MaxHealth", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("SynergyResult", new object[]
		{
			"Health",
			3
		});
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Invincibility Dash!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Dash");
		ItemList.Items[ItemList.Items.Count - 1].Add("Dash", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Grants power!\nBut reduces your Maxhealth");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SpikedPendant");
		ItemList.Items[ItemList.Items.Count - 1].Add("SpikedPendant", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRateMultiplier", 2f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Health Up!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HealthUpB");
		ItemList.Items[ItemList.Items.Count - 1].Add("MaxHealth", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Health");
		ItemList.Items[ItemList.Items.Count - 1].Add("DropChance", 0.4f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 20);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Hold 'Jump' to charge a\nboosted jump!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SuperJumpBoots");
		// The flag BoostedJumps differs from the Icon SuperJumpBoots; name lookups match the Icon.
		ItemList.Items[ItemList.Items.Count - 1].Add("BoostedJumps", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("SynergyResult", new object[]
		{
			"Jump",
			3
		});
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "im a firin mah lazor!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "LaserCannon");
		ItemList.Items[ItemList.Items.Count - 1].Add("LaserCannon", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		// DontUnlockExp is only hidden from the tooltip here; nothing else in this class reads it.
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Your little Friend");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HeadPlant");
		ItemList.Items[ItemList.Items.Count - 1].Add("HeadPlant", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "outbreak!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "LavaEruption");
		ItemList.Items[ItemList.Items.Count - 1].Add("LavaEruption", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Shoot 360 degrees!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SwirlShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("SwirlShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Chance to get two items\nfrom Small chests!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "GlitchChests");
		ItemList.Items[ItemList.Items.Count - 1].Add("GlitchChests", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Money = Power!\n+2 Dmg at 100 Coins");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MoneyPower");
		ItemList.Items[ItemList.Items.Count - 1].Add("MoneyPower", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "It's fun to\nblow things up!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "TNT");
		ItemList.Items[ItemList.Items.Count - 1].Add("TNT", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Explosion");
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Damage boost on kill!\nStacks up to 6 times!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Furious");
		ItemList.Items[ItemList.Items.Count - 1].Add("Furious", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "fully heals you");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HealingHeart");
		ItemList.Items[ItemList.Items.Count - 1].Add("MaxHealth", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Health");
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Your Explosions split\ninto little Cluster Bombs!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ClusterBombs");
		ItemList.Items[ItemList.Items.Count - 1].Add("ClusterBombs", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Bombs", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Explosion");
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "More bomb pickups!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExtraBombs");
		ItemList.Items[ItemList.Items.Count - 1].Add("ExtraBombs", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Bombs", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Kira's HookRope!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HookRope");
		ItemList.Items[ItemList.Items.Count - 1].Add("HookRope", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Sparkling Stars!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "WhimsicalStar");
		ItemList.Items[ItemList.Items.Count - 1].Add("WhimsicalStar", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "electrical hazard");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ElectricShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("ElectricShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Electric");
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Smells funny...");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "PoisonShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("PoisonShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 0);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Chance to fire\nadditional shots!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExtraShot");
		ItemList.Items[ItemList.Items.Count - 1].Add("ExtraShot", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Longer invincibility\nafter getting hit");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SafetyBubble");
		ItemList.Items[ItemList.Items.Count - 1].Add("SafetyBubble", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Opens any Chest!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MasterKey");
		ItemList.Items[ItemList.Items.Count - 1].Add("MasterKey", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "A move that involves\nflopping and Splashing around");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SplashStomps");
		ItemList.Items[ItemList.Items.Count - 1].Add("SplashStomps", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Splash");
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 20);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Explosive flopping and Splashing!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExplosiveSplashes");
		ItemList.Items[ItemList.Items.Count - 1].Add("ExplosiveSplashes", true);
		// This entry carries both a Synergy tag and a SynergyResult, and the tooltip shows only
		// the Synergy line. Being Rarity 20 it goes to Items_20 even though it is Locked, because
		// that check ignores Locked.
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Explosion");
		ItemList.Items[ItemList.Items.Count - 1].Add("SynergyResult", new object[]
		{
			"Splash",
			2
		});
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Brief damage up\nwhen picking up coins!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ToughCoins");
		ItemList.Items[ItemList.Items.Count - 1].Add("ToughCoins", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "The power of music... BWAHHH!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Cacophony");
		ItemList.Items[ItemList.Items.Count - 1].Add("Cacophony", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Low Health => Higher Firerate!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Masochism");
		ItemList.Items[ItemList.Items.Count - 1].Add("Masochism", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Glitch Laser!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "GlitchLaser");
		ItemList.Items[ItemList.Items.Count - 1].Add("GlitchLaser", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Blocks Projectiles\nwhen stomping!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SafetyDuck");
		ItemList.Items[ItemList.Items.Count - 1].Add("SafetyDuck", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Attack all enemies in range!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Multithreading");
		ItemList.Items[ItemList.Items.Count - 1].Add("Multithreading", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRate", 0.5f);
		ItemList.Items[ItemList.Items.Count - 1].Add("ShotSpeed", 1f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		// DropChance is hidden from the tooltip and not read by any member here.
		ItemList.Items[ItemList.Items.Count - 1].Add("DropChance", 0.5f);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Chance to have unlimited bombs!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "CrazyBombs");
		ItemList.Items[ItemList.Items.Count - 1].Add("CrazyBombs", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Bombs", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Your Stats keep changing");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "RandomUpgrade");
		ItemList.Items[ItemList.Items.Count - 1].Add("RandomUpgrade", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Fire missiles when\nstomping on enemies!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "MissileBoots");
		ItemList.Items[ItemList.Items.Count - 1].Add("MissileBoots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Missile");
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Chance to not take damage");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HealthShield");
		ItemList.Items[ItemList.Items.Count - 1].Add("HealthShield", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Stand still to\ndeal 35% increased damage!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "HeavyHammer");
		ItemList.Items[ItemList.Items.Count - 1].Add("HeavyHammer", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 10);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Kills all non-boss enemies!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "Death");
		ItemList.Items[ItemList.Items.Count - 1].Add("Death", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Jump to drop Bombs!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ExplosivePooper");
		ItemList.Items[ItemList.Items.Count - 1].Add("ExplosivePooper", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Explosion");
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Try a somersault!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "SomersaultShots");
		ItemList.Items[ItemList.Items.Count - 1].Add("SomersaultShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Freezes non-boss enemies\nfor 6 seconds on spawn");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "IceCube");
		ItemList.Items[ItemList.Items.Count - 1].Add("IceCube", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 2);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Your shots are filled\nwith demonic strength");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "DemonicScepter");
		ItemList.Items[ItemList.Items.Count - 1].Add("DemonicScepter", true);
		// This entry sets two boolean flags, so its tooltip shows two yellow flag lines. Its
		// negative ShotSpeed shows in red.
		ItemList.Items[ItemList.Items.Count - 1].Add("HomingShots", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Damage", 0.25f);
		ItemList.Items[ItemList.Items.Count - 1].Add("FireRateMultiplier", 2f);
		ItemList.Items[ItemList.Items.Count - 1].Add("ShotSpeed", -0.4f);
		ItemList.Items[ItemList.Items.Count - 1].Add("DropChance", 0.25f);
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("DontUnlockExp", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 1);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Chance to shoot electricity!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "ElectricGun");
		ItemList.Items[ItemList.Items.Count - 1].Add("ElectricGun", true);
		ItemList.Items[ItemList.Items.Count - 1].Add("Synergy", "Electric");
		ItemList.Items[ItemList.Items.Count - 1].Add("Locked", true);
		ItemList.Items.Add(new Dictionary<string, object>());
		ItemList.Items[ItemList.Items.Count - 1].Add("Rarity", 20);
		ItemList.Items[ItemList.Items.Count - 1].Add("Name", "Powerful electric blasts!");
		ItemList.Items[ItemList.Items.Count - 1].Add("Icon", "PlasmaGun");
		ItemList.Items[ItemList.Items.Count - 1].Add("PlasmaGun", true);
		// The last entry. Its ID is Items.Count - 1, and a new item appended after it gets the
		// next ID without shifting existing ones.
		ItemList.Items[ItemList.Items.Count - 1].Add("SynergyResult", new object[]
		{
			"Electric",
			3
		});
		// The map is built only while it is null, so later calls reuse the first map. It stays
		// correct because every call rebuilds Items in the same order. Icons are lower-cased,
		// making lookups case-insensitive. Two entries whose Icons match ignoring case would make
		// Add throw here.
		if (ItemList.NameToIdHash == null)
		{
			ItemList.NameToIdHash = new Dictionary<string, int>();
			int num2 = 0;
			foreach (Dictionary<string, object> dictionary2 in ItemList.Items)
			{
				// The counter tracks the entry's position in Items, so for the first entry
				// "tutorialitem" maps to 0 and "malbyte" maps to 4.
				ItemList.NameToIdHash.Add(((string)dictionary2["Icon"]).ToLower(), num2);
				num2++;
			}
		}
		// Unlocks are replaced only when the save key exists; otherwise UnlockedItems keeps
		// whatever it held before, which is empty on the first run. This must follow the map build
		// because Load_UnlockedItems translates names through ItemNameToID.
		if (ES3.KeyExists("UnlockedItems_V2", MainNetwork._ES3Settings))
		{
			ItemList.UnlockedItems.Clear();
			// Saved names that match no Icon come back as -1 and are added as-is. No entry has ID
			// -1, so they never unlock anything in the loop below.
			List<int> list = ItemList.Load_UnlockedItems();
			foreach (int item in list)
			{
				ItemList.UnlockedItems.Add(item);
			}
		}
		// num is the ID of the current entry and must advance once per entry, at the loop's end,
		// for bucket IDs and unlock checks to line up with Items positions.
		int num = 0;
		foreach (Dictionary<string, object> dictionary in ItemList.Items)
		{
			// An entry enters a normal pool only if it has Rarity, lacks DontDrop and
			// SynergyResult, is not rarity 20, and passes the lock test. That test succeeds when
			// LevelMaster.Level_ID is -1, when the entry has no Locked key, or when its ID was
			// unlocked. Rarity 999 entries fail through DontDrop, and other rarities simply match
			// no list below.
			if (dictionary.ContainsKey("Rarity") && !dictionary.ContainsKey("DontDrop") && !dictionary.ContainsKey("SynergyResult") && (int)dictionary["Rarity"] != 20 && (LevelMaster.Level_ID == -1 || !dictionary.ContainsKey("Locked") || ItemList.UnlockedItems.Contains(num)))
			{
				if ((int)dictionary["Rarity"] == 0)
				{
					ItemList.Items_0.Add(num);
				}
				if ((int)dictionary["Rarity"] == 1)
				{
					ItemList.Items_1.Add(num);
				}
				if ((int)dictionary["Rarity"] == 2)
				{
					ItemList.Items_2.Add(num);
				}
				if ((int)dictionary["Rarity"] == 10)
				{
					ItemList.Items_10.Add(num);
				}
			}
			// This cast has no ContainsKey guard, so it relies on every entry having a Rarity key.
			// All Rarity 20 entries land here regardless of Locked, DontDrop or unlock state.
			if ((int)dictionary["Rarity"] == 20)
			{
				ItemList.Items_20.Add(num);
			}
			// DontDrop is removed once its bucket test is done, so GetStatText, which does not
			// filter it, never shows a "- DontDrop -" flag line. Because Items is rebuilt on each
			// call, the flag is present again on the next run.
			if (dictionary.ContainsKey("DontDrop"))
			{
				dictionary.Remove("DontDrop");
			}
			// Icon textures load by Icon name from the ItemIcons folder of Resources. A hit is
			// stored under IconTex, which GetStatText skips, and a miss is only logged, leaving
			// the entry without IconTex.
			Texture texture = (Texture)Resources.Load("ItemIcons/" + (string)dictionary["Icon"]);
			if (texture != null)
			{
				dictionary.Add("IconTex", texture);
			}
			else
			{
				UnityEngine.Debug.Log("Item Tex NOT found: " + (string)dictionary["Name"]);
			}
			num++;
		}
		UnityEngine.Debug.Log("Common Item Count: " + ItemList.Items_0.Count);
		UnityEngine.Debug.Log("Rare Item Count: " + ItemList.Items_1.Count);
		UnityEngine.Debug.Log("Unique Item Count: " + ItemList.Items_2.Count);
		UnityEngine.Debug.Log("Active Item Count: " + ItemList.Items_10.Count);
		UnityEngine.Debug.Log("Synergy Item Count: " + ItemList.Items_20.Count);
		// The total is the sum of the five pool sizes, so it leaves out DontDrop entries, rarity
		// 999 entries and locked ones not yet unlocked.
		UnityEngine.Debug.Log("All Item Count: " + (ItemList.Items_0.Count + ItemList.Items_1.Count + ItemList.Items_2.Count + ItemList.Items_10.Count + ItemList.Items_20.Count).ToString());
		// Unlocked characters are stored as plain strings and copied straight into the set; as
		// with items, the set keeps its old contents when the key is absent.
		if (ES3.KeyExists("UnlockedChars_V2", MainNetwork._ES3Settings))
		{
			ItemList.UnlockedChars.Clear();
			List<string> list2 = ES3.Load<List<string>>("UnlockedChars_V2", MainNetwork._ES3Settings);
			foreach (string item2 in list2)
			{
				ItemList.UnlockedChars.Add(item2);
			}
		}
		// Frees assets no longer referenced and forces a garbage collection after the texture
		// loads.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// Builds one entry's tooltip as Unity rich text, one line per shown key, in the dictionary's
	/// enumeration order. Size scales every font size; e.g. Size 1 gives the name 30 and stats 25,
	/// and Size 0.5 gives 15 and 12.5. _FadeToBlack is stored in the shared static field that
	/// StatCol reads, so it dims every colour on this call and stays set afterwards. ItemID must be
	/// a valid index into Items.
	/// </summary>
	public static string GetStatText(int ItemID, float Size, float _FadeToBlack)
	{
		ItemList.FadeToBlack = _FadeToBlack;
		string text = string.Empty;
		foreach (KeyValuePair<string, object> keyValuePair in ItemList.Items[ItemID])
		{
			// These keys are metadata or objects that do not format as text, so they produce no
			// line. Any other key, including new ones, falls through to the type-based branches
			// below.
			if (keyValuePair.Key != "Icon" && keyValuePair.Key != "IconTex" && keyValuePair.Key != "DropChance" && keyValuePair.Key != "Locked" && keyValuePair.Key != "DontUnlockExp" && keyValuePair.Key != "SynergyResult")
			{
				string text2 = string.Empty;
				if (keyValuePair.Key == "Rarity")
				{
					// The rarity checks are separate ifs, not else-ifs; each value matches at most
					// one. A rarity outside 0, 1, 2, 10, 20 and 999 yields an empty line.
					if ((int)keyValuePair.Value == 0)
					{
						text2 = text2 + "<color=" + ItemList.StatCol("#8E8E8EFF") + "><size=" + (25f * Size).ToString() + ">Common Item</size></color>";
					}
					if ((int)keyValuePair.Value == 1)
					{
						text2 = text2 + "<color=" + ItemList.StatCol("#00FF0CFF") + "><size=" + (29f * Size).ToString() + ">Rare Item</size></color>";
					}
					if ((int)keyValuePair.Value == 2)
					{
						text2 = text2 + "<color=" + ItemList.StatCol("#FF0000FF") + "><size=" + (32f * Size).ToString() + ">Unique Item</size></color>";
					}
					if ((int)keyValuePair.Value == 10)
					{
						text2 = text2 + "<color=" + ItemList.StatCol("#FF8400FF") + "><size=" + (32f * Size).ToString() + ">Active Item</size></color>";
					}
					if ((int)keyValuePair.Value == 20)
					{
						text2 = text2 + "<color=" + ItemList.StatCol("#D100FFFF") + "><size=" + (32f * Size).ToString() + ">Synergy Item</size></color>";
					}
					// Rarity 999 entries get their label from their Icon string instead of a
					// rarity name.
					if ((int)keyValuePair.Value == 999)
					{
						if (ItemList.Items[ItemID]["Icon"].ToString().Contains("Malbyte"))
						{
							text2 = text2 + "<color=" + ItemList.StatCol("#794FFFFF") + "><size=" + (25f * Size).ToString() + ">Malbyte</size></color>";
						}
						if (ItemList.Items[ItemID]["Icon"].ToString().Contains("TwitchBits"))
						{
							text2 = text2 + "<color=" + ItemList.StatCol("#794FFFFF") + "><size=" + (25f * Size).ToString() + ">10 Bits</size></color>";
						}
					}
				}
				// Name is shown as-is, so embedded "\n" in item names breaks the tooltip into
				// extra lines inside this one entry.
				if (keyValuePair.Key == "Name")
				{
					text2 = string.Concat(new string[]
					{
						text2,
						"<color=",
						ItemList.StatCol("#ACACACFF"),
						"><size=",
						(30f * Size).ToString(),
						">",
						(string)keyValuePair.Value,
						"</size></color>"
					});
				}
				// Numeric detection compares the runtime type name, so only float and int values
				// count. Rarity is excluded because it is an int already shown above.
				if (keyValuePair.Key != "Rarity" && (keyValuePair.Value.GetType().ToString() == "System.Single" || keyValuePair.Value.GetType().ToString() == "System.Int32"))
				{
					if (!keyValuePair.Key.Contains("Multiplier"))
					{
						// Zero counts as positive: a value of 0 prints "+0" in grey rather than in
						// red.
						if ((keyValuePair.Value.GetType().ToString() == "System.Single" && (float)keyValuePair.Value >= 0f) || (keyValuePair.Value.GetType().ToString() == "System.Int32" && (int)keyValuePair.Value >= 0))
						{
							text2 = string.Concat(new string[]
							{
								text2,
								"<color=",
								ItemList.StatCol("#8E8E8EFF"),
								"><size=",
								(25f * Size).ToString(),
								">",
								keyValuePair.Key,
								": +",
								keyValuePair.Value.ToString(),
								"</size></color>"
							});
						}
						else
						{
							text2 = string.Concat(new string[]
							{
								text2,
								"<color=",
								ItemList.StatCol("#8E8E8EFF"),
								"><size=",
								(25f * Size).ToString(),
								">",
								keyValuePair.Key,
								": </size></color><color=",
								ItemList.StatCol("#981515FF"),
								"><size=",
								(25f * Size).ToString(),
								">",
								keyValuePair.Value.ToString(),
								"</size></color>"
							});
						}
					}
					else
					{
						// Multiplier keys skip the sign check and print "X" before the value, so
						// FireRateMultiplier 0.5 shows "FireRate: X0.5".
						text2 = string.Concat(new string[]
						{
							text2,
							"<color=",
							ItemList.StatCol("#8E8E8EFF"),
							"><size=",
							(25f * Size).ToString(),
							">",
							keyValuePair.Key.Replace("Multiplier", string.Empty),
							": X",
							keyValuePair.Value.ToString(),
							"</size></color>"
						});
					}
				}
				// Every bool value gets a flag line, whatever its value; the value itself is not
				// printed, so a false flag would look the same as a true one.
				if (keyValuePair.Value.GetType().ToString() == "System.Boolean")
				{
					text2 = string.Concat(new string[]
					{
						text2,
						"<color=",
						ItemList.StatCol("#E1BF00FF"),
						"><size=",
						(27f * Size).ToString(),
						">- ",
						keyValuePair.Key,
						" -</size></color>"
					});
				}
				// Only the key named exactly Synergy gets this line, built as the tag followed by
				// the word Synergy, e.g. "Explosion Synergy".
				if (keyValuePair.Key == "Synergy")
				{
					text2 = string.Concat(new string[]
					{
						text2,
						"<color=",
						ItemList.StatCol("#D100FFFF"),
						"><size=",
						(25f * Size).ToString(),
						">",
						(string)keyValuePair.Value,
						" ",
						keyValuePair.Key,
						"</size></color>"
					});
				}
				// A newline is added only before the second and later lines, so the result has no
				// leading or trailing newline.
				if (text != string.Empty)
				{
					text += "\n";
				}
				text += text2;
			}
		}
		return text;
	}

	/// <summary>
	/// Parses an HTML colour, blends it toward black by the shared FadeToBlack, and returns
	/// "#RRGGBB" with alpha dropped. With FadeToBlack 0, "#FF0000FF" returns "#FF0000"; with 1, any
	/// colour returns "#000000". Calling it outside GetStatText uses whatever fade the last
	/// GetStatText call left.
	/// </summary>
	public static string StatCol(string _text)
	{
		Color black = Color.black;
		ColorUtility.TryParseHtmlString(_text, out black);
		black = Color.Lerp(black, Color.black, ItemList.FadeToBlack);
		return "#" + ColorUtility.ToHtmlStringRGB(black);
	}

	/// <summary>
	/// Maps an Icon string to its ID, ignoring case, and returns -1 when nothing matches. It needs
	/// InitItemList to have built NameToIdHash first, since ContainsKey on a null map throws. The
	/// fast path uses the map; the linear scan only matters for entries missing from it, and
	/// returns the first match by position.
	/// </summary>
	public static int ItemNameToID(string _name)
	{
		if (ItemList.NameToIdHash.ContainsKey(_name.ToLower()))
		{
			return ItemList.NameToIdHash[_name.ToLower()];
		}
		int result = -1;
		int num = 0;
		foreach (Dictionary<string, object> dictionary in ItemList.Items)
		{
			if (((string)dictionary["Icon"]).ToLower() == _name.ToLower())
			{
				result = num;
				break;
			}
			num++;
		}
		return result;
	}

	/// <summary>
	/// Returns the ID only when it is in UnlockedItems, else -1. An unknown name also gives -1,
	/// since ItemNameToID returns -1 and that is checked like any ID.
	/// </summary>
	public static int ItemNameToIDandIfUnlocked(string _name)
	{
		int num = ItemList.ItemNameToID(_name);
		if (ItemList.UnlockedItems.Contains(num))
		{
			return num;
		}
		return -1;
	}

	/// <summary>
	/// Saves hold Icon names, not positions, so reordering or inserting items in the catalogue
	/// keeps old saves valid. Each name becomes its ID or -1 if no Icon matches, and the result
	/// keeps the saved order and any duplicates.
	/// </summary>
	public static List<int> Load_UnlockedItems()
	{
		List<string> list = ES3.Load<List<string>>("UnlockedItems_V2", MainNetwork._ES3Settings);
		List<int> list2 = new List<int>();
		foreach (string item in list)
		{
			list2.Add(ItemList.ItemNameToID(item));
		}
		return list2;
	}

	/// <summary>
	/// The reverse of Load_UnlockedItems: each ID becomes its Icon string before saving under the
	/// same key. Every ID must be a valid index into Items; -1 or an out-of-range ID throws before
	/// anything is saved.
	/// </summary>
	public static void Save_UnlockedItems(List<int> _UnlockedItems)
	{
		List<string> list = new List<string>();
		foreach (int index in _UnlockedItems)
		{
			list.Add((string)ItemList.Items[index]["Icon"]);
		}
		ES3.Save<List<string>>("UnlockedItems_V2", list, MainNetwork._ES3Settings);
	}

	/// <summary>
	/// Gives each Corrupt Data entry random stats drawn from a sequence seeded by that entry's Icon
	/// value in the Photon room's custom properties, so every client with the same seed gets
	/// identical stats. The sequence of Random calls below fixes which number each stat receives;
	/// adding, removing or reordering a call changes every later result for the same seed. Seeding
	/// also resets the global UnityEngine.Random state for any later callers.
	/// </summary>
	public static void SetCorruptItems()
	{
		foreach (Dictionary<string, object> dictionary in ItemList.Items)
		{
			// Entries are skipped when the room has no seed for their Icon or when they already
			// have Damage. Damage is always added below, so a second call leaves already-rolled
			// entries unchanged.
			if (((string)dictionary["Icon"]).Contains("CorruptData") && PhotonNetwork.room.CustomProperties.ContainsKey((string)dictionary["Icon"]) && !dictionary.ContainsKey("Damage"))
			{
				UnityEngine.Random.InitState((int)PhotonNetwork.room.CustomProperties[(string)dictionary["Icon"]]);
				// The name drops its second line, so rolled entries no longer read "Risk =
				// Reward".
				dictionary["Name"] = "- Corrupt Data -";
				// Each of these seven flags has an independent 1% chance. They use Add, so these
				// keys must not already exist on the entry.
				if (UnityEngine.Random.value <= 0.01f)
				{
					dictionary.Add("ExtraJump", true);
				}
				if (UnityEngine.Random.value <= 0.01f)
				{
					dictionary.Add("FireFeet", true);
				}
				if (UnityEngine.Random.value <= 0.01f)
				{
					dictionary.Add("Drone_001", true);
				}
				if (UnityEngine.Random.value <= 0.01f)
				{
					dictionary.Add("Drone_113", true);
				}
				if (UnityEngine.Random.value <= 0.01f)
				{
					dictionary.Add("ElectricField", true);
				}
				if (UnityEngine.Random.value <= 0.01f)
				{
					dictionary.Add("ExtraHearts", true);
				}
				if (UnityEngine.Random.value <= 0.01f)
				{
					dictionary.Add("Grenade", true);
				}
				// Range(-0.2, 0.2) is scaled, rounded and scaled back to one decimal, giving -0.2,
				// -0.1, 0, 0.1 or 0.2. A zero becomes -0.1, so the stat is never neutral. E.g.
				// 0.137 becomes 1.37, rounds to 1 and gives 0.1; 0.04 becomes 0.4, rounds to 0 and
				// is replaced by -0.1.
				float num = Mathf.Round(UnityEngine.Random.Range(-0.2f, 0.2f) * 10f) / 10f;
				if (num == 0f)
				{
					num = -0.1f;
				}
				dictionary.Add("Damage", num);
				// A separate 2% roll replaces the rolled value with 0.3. The value is removed and
				// re-added because Add would throw on an existing key.
				if (UnityEngine.Random.value <= 0.02f)
				{
					dictionary.Remove("Damage");
					dictionary.Add("Damage", 0.3f);
				}
				float num2 = Mathf.Round(UnityEngine.Random.Range(-0.2f, 0.2f) * 10f) / 10f;
				if (num2 == 0f)
				{
					num2 = -0.1f;
				}
				dictionary.Add("FireRate", num2);
				if (UnityEngine.Random.value <= 0.02f)
				{
					dictionary.Remove("FireRate");
					dictionary.Add("FireRate", 0.3f);
				}
				float num3 = Mathf.Round(UnityEngine.Random.Range(-0.2f, 0.2f) * 10f) / 10f;
				if (num3 == 0f)
				{
					num3 = -0.1f;
				}
				dictionary.Add("ShotSpeed", num3);
				if (UnityEngine.Random.value <= 0.02f)
				{
					dictionary.Remove("ShotSpeed");
					dictionary.Add("ShotSpeed", 0.3f);
				}
				// Each optional stat has an independent 10% chance. CritChance is a whole number
				// from 10 to 20, MoveSpeed rounds to 2, 3 or 4, and AirControl goes to one decimal
				// between 0.1 and 0.5.
				if (UnityEngine.Random.value <= 0.1f)
				{
					dictionary.Add("CritChance", Mathf.Round(UnityEngine.Random.Range(10f, 20f)));
				}
				if (UnityEngine.Random.value <= 0.1f)
				{
					dictionary.Add("MoveSpeed", Mathf.Round(UnityEngine.Random.Range(2f, 4f)));
				}
				if (UnityEngine.Random.value <= 0.1f)
				{
					dictionary.Add("AirControl", Mathf.Round(UnityEngine.Random.Range(0.1f, 0.5f) * 10f) / 10f);
				}
				// When the room has the UltimateCorruption key, the three core stats are made
				// non-negative, so -0.2 becomes 0.2. The optional stats are already non-negative
				// and are left alone.
				if (PhotonNetwork.room.CustomProperties.ContainsKey("UltimateCorruption"))
				{
					if (dictionary.ContainsKey("Damage"))
					{
						dictionary["Damage"] = Mathf.Abs((float)dictionary["Damage"]);
					}
					if (dictionary.ContainsKey("FireRate"))
					{
						dictionary["FireRate"] = Mathf.Abs((float)dictionary["FireRate"]);
					}
					if (dictionary.ContainsKey("ShotSpeed"))
					{
						dictionary["ShotSpeed"] = Mathf.Abs((float)dictionary["ShotSpeed"]);
					}
				}
			}
		}
	}

	/// <summary>
	/// The catalogue itself; an entry's index is its item ID everywhere in this class, including
	/// the rarity lists, NameToIdHash and UnlockedItems.
	/// </summary>
	public static List<Dictionary<string, object>> Items = new List<Dictionary<string, object>>();

	/// <summary>
	/// Items_0, _1, _2 and _10 hold IDs of droppable items by rarity, filtered by DontDrop,
	/// SynergyResult and lock state; Items_20 holds every rarity-20 ID unfiltered.
	/// </summary>
	public static List<int> Items_0 = new List<int>();

	public static List<int> Items_1 = new List<int>();

	public static List<int> Items_2 = new List<int>();

	public static List<int> Items_10 = new List<int>();

	public static List<int> Items_20 = new List<int>();

	/// <summary>
	/// Lower-cased Icon string to ID. It stays null until the first InitItemList call and is never
	/// rebuilt afterwards.
	/// </summary>
	public static Dictionary<string, int> NameToIdHash;

	/// <summary>
	/// IDs of unlocked items, used by the lock test in the bucket loop and by
	/// ItemNameToIDandIfUnlocked. It may contain -1 for saved names that no longer match an Icon.
	/// </summary>
	public static HashSet<int> UnlockedItems = new HashSet<int>();

	public static HashSet<string> UnlockedChars = new HashSet<string>();

	/// <summary>
	/// Blend toward black, from 0 (original colour) to 1 (black), set by GetStatText and read by
	/// StatCol.
	/// </summary>
	public static float FadeToBlack = 0f;
}
