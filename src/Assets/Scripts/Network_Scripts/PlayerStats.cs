/*
 * Rebuilds a player's stats from scratch on each SetStats call. Booleans, multipliers and ability
 * counts are reset first. Base values are then read from Photon room custom properties, keyed by
 * this object's PhotonView ID plus the field name. Each owned item then adds to, multiplies or
 * sets matching fields, and bonuses from the Player component follow. Fields are found by
 * reflection, so field names and types drive the whole process. For the local player it also
 * formats two rich-text summaries: one plain, and one marking changes against a snapshot of
 * earlier values that stays fixed for 5.5 seconds after each refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Photon;
using System.Reflection;

public class PlayerStats : MonoBehaviour
{
	/// <summary>
	/// Cached on the first SetStats call and includes private fields. Every bool field is treated
	/// as an ability and every field whose name contains "Multiplier" as a multiplier, so adding or
	/// renaming fields changes how SetStats handles them.
	/// </summary>
	private FieldInfo[] Fields;
	
	// Generic Stats
	public int ItemsCount = 0;
	/// <summary>
	/// Time.time of the last text refresh; OldStats is retaken only once more than 5.5 seconds have
	/// passed since this value.
	/// </summary>
	public float ShowNewStatsTime = 0f;
	public Texture ActiveItemTex;
	/// <summary>
	/// A copy of ActiveItemTex at three times its size, rebuilt only when the source texture's name
	/// changes.
	/// </summary>
	public RenderTexture ActiveItemTex_Filtered;
	/// <summary>
	/// -1 means no active item; otherwise it holds the ID of the last item with Rarity 10 in the
	/// item list.
	/// </summary>
	public int CurrentActiveItemID = -1;
	public int Health;
	public int HealthMax;
	public int Coins;
	public int Bombs;
	public float Damage;
	public float FireRate;
	public float ShotSpeed;
	public float CritChance;
	public float MoveSpeed;
	public float AirControl;
	public float DamageMultiplier;
	public float FireRateMultiplier;
	
	// Player Abilities (Power-Ups/Shrines)
	public bool PiercingShots;
	public bool SplitShots;
	public bool HomingShots;
	public bool TripleShots;
	public bool DoubleShots;
	public bool RandomShots;
	public bool BuffedShots;
	public bool InfinitySword;
	public bool ShortRangePowerShots;
	public bool ExplodingShots;
	public bool ShieldedShots;
	public bool StakeLauncher;
	public bool FastShots;
	public bool PlopShots;
	public bool BigShots;
	public bool KillsHeal;
	public bool ExtraHearts;
	public bool MoneyOnHit;
	public bool ProjectileShield;
	public bool SuperBombs;
	public bool Map;
	public bool StoreSale;
	public bool GoldenAmulet;
	public bool ExplosiveLove;
	public bool FireFeet;
	public bool Drone_001;
	public bool HomingMissile;
	public bool HomingMissile2;
	public bool ElectricField;
	public bool BombOnHit;
	public bool SpinningMace;
	public bool ExtraJump;
	public bool HoverPack;
	public bool SnowFlakes;
	public bool ExplodeOnKill;
	public bool GatlingGun;
	public bool MagicStick;
	public bool EmitSpikes;
	public bool SpikedBall;
	public bool Grenade;
	public bool SpikyJumpShots;
	public bool GlitchChests;
	public bool Drone_101;
	public bool Drone_113;
	public bool Drone_303;
	public bool MeleeDrone;
	public bool DroneUpgrade;
	public bool KamikazeBomb;
	public bool BurstShots;
	public bool JumpShots;
	public bool DeterminedShots;
	public bool ViralInfection;
	public bool SuperMissile;
	public bool BabyMissiles;
	public bool MimicsCurse;
	public bool MissileMadness;
	public bool CritRing;
	public bool LavaBoots;
	public bool BlastingBoots;
	public bool RainbowShots;
	public bool Dash;
	public bool SpikedPendant;
	public bool BoostedJumps;
	public bool LaserCannon;
	public bool HeadPlant;
	public bool LavaEruption;
	public bool SwirlShots;
	public bool MoneyPower;
	public bool TNT;
	public bool Furious;
	public bool ClusterBombs;
	public bool ExtraBombs;
	public bool HookRope;
	public bool WhimsicalStar;
	public bool ElectricShots;
	public bool PoisonShots;
	public bool ExtraShot;
	public bool SafetyBubble;
	public bool MasterKey;
	public bool SplashStomps;
	public bool ExplosiveSplashes;
	public bool ToughCoins;
	public bool Cacophony;
	public bool Masochism;
	public bool GlitchLaser;
	public bool SafetyDuck;
	public bool Multithreading;
	public bool CrazyBombs;
	public bool RandomUpgrade;
	public bool MissileBoots;	
	public bool HealthShield;
	public bool HeavyHammer;
	public bool Death;
	public bool ExplosivePooper;
	public bool SomersaultShots;
	public bool IceCube;
	public bool DemonicScepter;
	public bool ElectricGun;
	public bool PlasmaGun;
	
	/// <summary>
	/// Snapshot of field values compared against the rebuilt values to mark gains and losses in
	/// FullPlayerStats_New.
	/// </summary>
	private Dictionary<string,object> OldStats = new Dictionary<string,object>();
	/// <summary>
	/// Per-ability count of owned items that set it, shown as " xN" in the summaries when above 1.
	/// </summary>
	public Dictionary<string,int> AbilitiesCount = new Dictionary<string,int>();
	
	public string FullPlayerStats = string.Empty;
	/// <summary>
	/// Same text as FullPlayerStats plus green or red change markers and gained or lost abilities.
	/// </summary>
	public string FullPlayerStats_New = string.Empty;
	public string CurrentActiveItem = string.Empty;
	
	/// <summary>
	/// ShowAll brightens the text colours and appends the ability list and the other players'
	/// health to both summaries.
	/// </summary>
	public void SetStats(bool ShowAll)
	{
		ItemList.SetCorruptItems();
		
		PhotonView view = GetComponent<PhotonView>();
		
		if(Fields == null)
		{
			Fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		}
		
		// Retaking the snapshot only after the 5.5 second window lets several quick calls
		// accumulate their changes against one baseline. Before any refresh, ShowNewStatsTime is
		// 0, so no snapshot is taken while Time.time is at most 5.5.
		if(Time.time - 5.5f > ShowNewStatsTime || OldStats==null)
		{
			OldStats.Clear();
			foreach(FieldInfo field in Fields)
			{
				// These fields are left out of the snapshot; all others, including the ability
				// booleans, are compared later.
				if(field.Name!="Fields" && field.Name!="ActiveItemTex" && field.Name!="CurrentActiveItem" 
				&& field.Name!="CurrentActiveItemID" && field.Name!="ActiveItemTex_Filtered"
				&& field.Name!="ItemsCount")
				{
					OldStats.Add(field.Name,field.GetValue(this));
				}
			}
		}
		
		
		// SET GENERIC VALUES TO DEFAULT (ANY EXTRA VALUES: ADD HERE)
		
		foreach(FieldInfo field in Fields)
		{
			// Resetting before applying values means abilities come only from room properties and
			// the current item list, so abilities from items no longer in the list are cleared.
			if(field.FieldType.ToString()=="System.Boolean")
			{
				field.SetValue(this,false);	
			}
		}
		
		foreach(FieldInfo field in Fields)
		{
			if(field.Name.Contains("Multiplier"))
			{
				field.SetValue(this,1f);	
			}
		}
		
		foreach(FieldInfo field in Fields)
		{
			if(field.FieldType.ToString()=="System.Boolean")
			{
				// Keeps a key for every bool field, because the item loop and the ability list
				// index AbilitiesCount without checking.
				if(!AbilitiesCount.ContainsKey(field.Name))
				{
					AbilitiesCount.Add(field.Name,0);	
				}
				AbilitiesCount[field.Name] = 0;
			}
		}
		
		ActiveItemTex = null;
		CurrentActiveItem = string.Empty;
		CurrentActiveItemID = -1;
		ItemsCount = 0;
		
		// SET GENERIC VALUES (UPGRADES)
		
		Dictionary<string,object> NewStats = new Dictionary<string,object>();
		// Keys join the view ID and the field name, e.g. view 1001 and Damage give "1001Damage".
		// Fields with no such key keep whatever value they had before this call, apart from the
		// resets above.
		foreach(FieldInfo field in Fields)
		{
			// Generic Vars
		
			if(PhotonNetwork.room.CustomProperties.ContainsKey(view.viewID.ToString() + field.Name))
			{
				if(field.FieldType.ToString()=="System.Single")
				{
					// Base float stats are held to 0.25..999, e.g. a stored 0 becomes 0.25.
					field.SetValue(this,Mathf.Clamp(
						(float)PhotonNetwork.room.CustomProperties[view.viewID.ToString() + field.Name]
						,0.25f,999f));
				}
				
				if(field.FieldType.ToString()=="System.Int32")
				{
					int IntVal = (int)PhotonNetwork.room.CustomProperties[view.viewID.ToString() + field.Name];
					// Negative stored integers become 0.
					if(IntVal<=0){IntVal=0;}
					field.SetValue(this,IntVal);
				}
				
				if(field.FieldType.ToString()=="System.Boolean")
				{
					field.SetValue(this,
						(bool)PhotonNetwork.room.CustomProperties[view.viewID.ToString() + field.Name]
						);
				}
				
				// NewStats lists only fields that came from room properties or items; the ability
				// text later reads it.
				if(NewStats.ContainsKey(field.Name))
				{
					NewStats[field.Name] = field.GetValue(this);
				}
				else
				{
					NewStats.Add(field.Name,field.GetValue(this));
				}
			}
		}
		
		// SET Item (UPGRADE) VALUES:
		if(PhotonNetwork.room.CustomProperties.ContainsKey(view.viewID.ToString()+"ItemList"))
		{
			// Item IDs index ItemList.Items. Each item is a dictionary, and a field is touched
			// only when a key equals its name.
			foreach(short itemv in (short[])PhotonNetwork.room.CustomProperties[view.viewID.ToString()+"ItemList"])
			{
				foreach(FieldInfo field in Fields)
				{
					if(ItemList.Items[itemv].ContainsKey(field.Name))
					{
						decimal value = 0;
						
						// Items change only float and bool fields; a matching field of any other
						// type is just recorded in NewStats.
						if(field.FieldType.ToString()=="System.Single")
						{
							if(!field.Name.Contains("Multiplier"))
							{
								// Plain floats add: Damage 3 with an item value of -0.5 gives 2.5.
								// The floor keeps any result at 0.0025 or above.
								value = (decimal)((float)field.GetValue(this) + (float)ItemList.Items[itemv][field.Name]);
								if(value<=0.0025m){value=0.0025m;}
								field.SetValue(this,(float)value);
							}
							else
							{
								// Multiplier fields compound: two items of 1.5 give 1 × 1.5 × 1.5
								// = 2.25, with a floor of 0.1.
								value = (decimal)((float)field.GetValue(this) * (float)ItemList.Items[itemv][field.Name]);
								if(value<=0.1m){value=0.1m;}
								field.SetValue(this,(float)value);
							}
						}
						
						if(field.FieldType.ToString()=="System.Boolean")
						{
							// The item's value overwrites the flag, and the count grows by one for
							// each item that carries the key.
							field.SetValue(this,(bool)ItemList.Items[itemv][field.Name]);
							AbilitiesCount[field.Name] = AbilitiesCount[field.Name]+1;
						}
						
						if(NewStats.ContainsKey(field.Name))
						{
							NewStats[field.Name] = field.GetValue(this);
						}
						else
						{
							NewStats.Add(field.Name,field.GetValue(this));
						}
					}
				}
				
				// A later Rarity 10 item replaces an earlier one as the active item.
				if((int)ItemList.Items[itemv]["Rarity"]==10)
				{
					ActiveItemTex = (Texture)ItemList.Items[itemv]["IconTex"];
					CurrentActiveItem = (string)ItemList.Items[itemv]["Icon"];
					CurrentActiveItemID = itemv;
				}
				
				// Rarity 999 items are still applied but are not counted.
				if((int)ItemList.Items[itemv]["Rarity"]!=999)
				{
					ItemsCount++;
				}
			}
		}
		
					
		Player _Player = GetComponent<Player>();
		
		if(Masochism)
		{
			// The bonus grows as health falls: 1 of 4 health gives 1.5 × (1 − 0.25) = 1.125, and
			// full health gives 0.
			FireRate += 1.5f*Mathf.Lerp(1f,0f,Mathf.Clamp01((float)Health/(float)HealthMax));
		}
		
		if(CritRing)
		{
			FireRate += _Player.CritRing_FireRateScale;
		}
		
		Damage += (_Player.FuriousStacks * 0.25f);
		
		Damage += (_Player.ToughCoinsStacks * 0.25f);
		
		if(MoneyPower)
		{
			// A two-decimal bonus of up to 2, reached at 100 coins: 37 coins add 0.74, and 150
			// coins add 2.
			Damage += Mathf.Round((2f*Mathf.Clamp01((float)Coins/100f))*100f)/100f;
		}
		
		
		// Each matching text adds fixed amounts; "All Stats Up!" applies all five of them.
		if(RandomUpgrade)
		{
			if(_Player.RandomUpgradeWhat=="Damage Up")
			{
				Damage+=0.5f;
			}
			if(_Player.RandomUpgradeWhat=="FireRate Up")
			{
				FireRate+=0.5f;
			}
			if(_Player.RandomUpgradeWhat=="MoveSpeed Up")
			{
				MoveSpeed+=5f;
			}
			if(_Player.RandomUpgradeWhat=="CritChance Up")
			{
				CritChance+=30f;
			}
			if(_Player.RandomUpgradeWhat=="ShotSpeed Up")
			{
				ShotSpeed+=.5f;
			}
			if(_Player.RandomUpgradeWhat=="All Stats Up!")
			{
				Damage+=0.5f;
				FireRate+=0.5f;
				MoveSpeed+=5f;
				CritChance+=30f;
				ShotSpeed+=.5f;
			}
		}
		
		// Multipliers come after every flat bonus, so they scale those bonuses too: Damage 3 + 0.5
		// with a multiplier of 1.5 gives 5.25.
		Damage *= DamageMultiplier;
		FireRate *= FireRateMultiplier;
		
		
		// Health is clamped after all values are applied, so it stays between 0 and HealthMax.
		Health = Mathf.RoundToInt(Mathf.Clamp((float)Health,0f,(float)HealthMax));
		
		// Only the local player's copy gets the debug values.
		if(view.isMine && MainNetwork.DebugSuperStrong)
		{
			Damage=20f;
			FireRate=20f;
			ShotSpeed=20f;
		}
		
		if(ActiveItemTex!=null)
		{
			// Destroying the previous copy releases it before the replacement is made.
			if(ActiveItemTex_Filtered==null || ActiveItemTex_Filtered.name!=ActiveItemTex.name)
			{
				Destroy(ActiveItemTex_Filtered);
				ActiveItemTex_Filtered = new RenderTexture(
					Mathf.RoundToInt(ActiveItemTex.width*3),
					Mathf.RoundToInt(ActiveItemTex.height*3),
					24,
					RenderTextureFormat.ARGB32
					);
				ActiveItemTex_Filtered.name = ActiveItemTex.name;
				Graphics.Blit(ActiveItemTex,ActiveItemTex_Filtered);
			}
		}
		
		// During hub character customization the snapshot is retaken from the rebuilt values, so
		// no changes are marked.
		if(MainNetwork.DoCustomize!=null && MainNetwork.DoCustomizeWhat == "Hub_Character")
		{
			OldStats.Clear();
			foreach(FieldInfo field in Fields)
			{
				if(field.Name!="Fields" && field.Name!="ActiveItemTex" && field.Name!="CurrentActiveItem" 
				&& field.Name!="CurrentActiveItemID" && field.Name!="ActiveItemTex_Filtered"
				&& field.Name!="ItemsCount")
				{
					OldStats.Add(field.Name,field.GetValue(this));
				}
			}
		}
		
		// Text is built only for the local player, and only once a snapshot exists, because the
		// change lines read OldStats by key.
		if(view.isMine && OldStats.ContainsKey("Coins"))
		{
			FullPlayerStats = string.Empty;
			FullPlayerStats_New = string.Empty;
			
			FullPlayerStats = "<color=#"
				+ColorUtility.ToHtmlStringRGB(GetComponent<Player>()._Color)+">"+"<size=30>"+gameObject.name+"</size>"+"</color>";
			FullPlayerStats_New = "<color=#"
				+ColorUtility.ToHtmlStringRGB(GetComponent<Player>()._Color)+">"+"<size=30>"+gameObject.name+"</size>"+"</color>";
			
			FullPlayerStats+="<color=#9C9C9CB8><size=25>"+" "+"Stats"+"</size></color>";
			FullPlayerStats_New+="<color=#9C9C9CB8><size=25>"+" "+"Stats"+"</size></color>";
			
			FullPlayerStats += "\n\n\n\n";
			FullPlayerStats_New += "\n\n\n\n";
			
			if(!ShowAll)
			{
				FullPlayerStats += "<color=#808080B8><size=27>";	
				FullPlayerStats_New += "<color=#808080B8><size=27>";	
			}
			else
			{
				FullPlayerStats += "<color=#D0D0D0B8><size=27>";	
				FullPlayerStats_New += "<color=#D0D0D0B8><size=27>";
			}
			
			FullPlayerStats += "\n<size=33>Health: ";
			FullPlayerStats_New += "\n<size=33>Health: ";			
			
			if(!ShowAll)
			{
				FullPlayerStats += "<color=#DD0000B8>";
				FullPlayerStats_New += "<color=#DD0000B8>";
			}
			else
			{
				FullPlayerStats += "<color=#FF0000C9>";
				FullPlayerStats_New += "<color=#FF0000C9>";
			}
			
			// One glyph is drawn per health point, then a dark glyph per missing point: 3 of 5
			// health shows 3 bright and 2 dark.
			for (int i=0; i<Health; i++)
			{
				FullPlayerStats += "®";
				FullPlayerStats_New += "®";
			}
			
			for (int i=0; i<(HealthMax - Health); i++)
			{
				FullPlayerStats += "<color=#130909ED>®</color>";
				FullPlayerStats_New += "<color=#130909ED>®</color>";
			}
			
			FullPlayerStats += "</color></size>";
			FullPlayerStats_New += "</color></size>";
			
			FullPlayerStats += "\nCoins: "+Coins;
			FullPlayerStats_New += "\nCoins: "+Coins;
			// Only FullPlayerStats_New gets the difference, green with a plus sign when positive
			// and red when negative; a difference of zero adds nothing.
			if(Coins-(int)OldStats["Coins"] >0)
			{
				FullPlayerStats_New += "<color=#00CC00FF>"+" +"+((int)(Coins-(int)OldStats["Coins"]))+"</color>";
			}
			if(Coins-(int)OldStats["Coins"] <0)
			{
				FullPlayerStats_New += "<color=#CC0000FF>"+" "+((int)(Coins-(int)OldStats["Coins"]))+"</color>";
			}
			
			
			FullPlayerStats += "\nBombs: "+Bombs;
			FullPlayerStats_New += "\nBombs: "+Bombs;
			if(Bombs-(int)OldStats["Bombs"] >0)
			{
				FullPlayerStats_New += "<color=#00CC00FF>"+" +"+((int)(Bombs-(int)OldStats["Bombs"]))+"</color>";
			}
			if(Bombs-(int)OldStats["Bombs"] <0)
			{
				FullPlayerStats_New += "<color=#CC0000FF>"+" "+((int)(Bombs-(int)OldStats["Bombs"]))+"</color>";
			}
			
			
			FullPlayerStats += "\nDamage: "+Damage;
			FullPlayerStats_New += "\nDamage: "+Damage;
			if(DamageMultiplier!=1f)
			{
				FullPlayerStats += " (x"+(Mathf.Round(DamageMultiplier*100f)/100f)+")";
				FullPlayerStats_New += " (x"+(Mathf.Round(DamageMultiplier*100f)/100f)+")";
			}
			if((float)Damage-(float)OldStats["Damage"] >0)
			{
				// Scaling by 100000 before rounding trims float noise from the difference to five
				// decimals, e.g. 2.5 against 2 shows +0.5.
				FullPlayerStats_New += "<color=#00CC00FF>"+" +"+(Mathf.Round(Damage*100000f - (float)OldStats["Damage"]*100000f)/100000f)+"</color>";
			}
			if((float)Damage-(float)OldStats["Damage"] <0)
			{
				FullPlayerStats_New += "<color=#CC0000FF>"+" "+(Mathf.Round(Damage*100000f - (float)OldStats["Damage"]*100000f)/100000f)+"</color>";
			}
			
			
			FullPlayerStats += "\nFireRate: "+FireRate;
			FullPlayerStats_New += "\nFireRate: "+FireRate;
			if(FireRateMultiplier!=1f)
			{
				FullPlayerStats += " (x"+(Mathf.Round(FireRateMultiplier*100f)/100f)+")";
				FullPlayerStats_New += " (x"+(Mathf.Round(FireRateMultiplier*100f)/100f)+")";
			}
			if((float)FireRate-(float)OldStats["FireRate"] >0)
			{
				FullPlayerStats_New += "<color=#00CC00FF>"+" +"+(Mathf.Round(FireRate*100000f - (float)OldStats["FireRate"]*100000f)/100000f)+"</color>";
			}
			if((float)FireRate-(float)OldStats["FireRate"] <0)
			{
				FullPlayerStats_New += "<color=#CC0000FF>"+" "+(Mathf.Round(FireRate*100000f - (float)OldStats["FireRate"]*100000f)/100000f)+"</color>";
			}
			
			
			FullPlayerStats += "\nShotSpeed: "+ShotSpeed;
			FullPlayerStats_New += "\nShotSpeed: "+ShotSpeed;
			if((float)ShotSpeed-(float)OldStats["ShotSpeed"] >0)
			{
				FullPlayerStats_New += "<color=#00CC00FF>"+" +"+(Mathf.Round(ShotSpeed*100000f - (float)OldStats["ShotSpeed"]*100000f)/100000f)+"</color>";
			}
			if((float)ShotSpeed-(float)OldStats["ShotSpeed"] <0)
			{
				FullPlayerStats_New += "<color=#CC0000FF>"+" "+(Mathf.Round(ShotSpeed*100000f - (float)OldStats["ShotSpeed"]*100000f)/100000f)+"</color>";
			}
			
			
			// The shown value is clamped to 0..100, while the difference uses the raw values.
			FullPlayerStats += "\nCritChance: "+(Mathf.Clamp(CritChance,0f,100f))+"%";
			FullPlayerStats_New += "\nCritChance: "+(Mathf.Clamp(CritChance,0f,100f))+"%";
			if((float)CritChance-(float)OldStats["CritChance"] >0)
			{
				FullPlayerStats_New += "<color=#00CC00FF>"+" +"+(Mathf.Round(CritChance*100000f - (float)OldStats["CritChance"]*100000f)/100000f)+"</color>";
			}
			if((float)CritChance-(float)OldStats["CritChance"] <0)
			{
				FullPlayerStats_New += "<color=#CC0000FF>"+" "+(Mathf.Round(CritChance*100000f - (float)OldStats["CritChance"]*100000f)/100000f)+"</color>";
			}
			
			FullPlayerStats += "\nMoveSpeed: "+MoveSpeed;
			FullPlayerStats_New += "\nMoveSpeed: "+MoveSpeed;
			if((float)MoveSpeed-(float)OldStats["MoveSpeed"] >0)
			{
				FullPlayerStats_New += "<color=#00CC00FF>"+" +"+(Mathf.Round(MoveSpeed*100000f - (float)OldStats["MoveSpeed"]*100000f)/100000f)+"</color>";
			}
			if((float)MoveSpeed-(float)OldStats["MoveSpeed"] <0)
			{
				FullPlayerStats_New += "<color=#CC0000FF>"+" "+(Mathf.Round(MoveSpeed*100000f - (float)OldStats["MoveSpeed"]*100000f)/100000f)+"</color>";
			}
			
			FullPlayerStats += "\nAirControl: "+AirControl;
			FullPlayerStats_New += "\nAirControl: "+AirControl;
			if((float)AirControl-(float)OldStats["AirControl"] >0)
			{
				FullPlayerStats_New += "<color=#00CC00FF>"+" +"+(Mathf.Round(AirControl*100000f - (float)OldStats["AirControl"]*100000f)/100000f)+"</color>";
			}
			if((float)AirControl-(float)OldStats["AirControl"] <0)
			{
				FullPlayerStats_New += "<color=#CC0000FF>"+" "+(Mathf.Round(AirControl*100000f - (float)OldStats["AirControl"]*100000f)/100000f)+"</color>";
			}
			
			FullPlayerStats+="</size></color>";
			FullPlayerStats_New+="</size></color>";
			
			if(ShowAll)
			{
				FullPlayerStats+="<color=#D2D2D2B8><size=25>";	
				FullPlayerStats_New+="<color=#D2D2D2B8><size=25>";	
				
				foreach(var item in NewStats)
				{
					// Each bool recorded in NewStats is listed in FullPlayerStats. In
					// FullPlayerStats_New it appears plain if unchanged from the snapshot, and
					// green if it went from false to true.
					if(item.Value.GetType().ToString()=="System.Boolean")
					{
						FullPlayerStats += "\n";
						FullPlayerStats += "+ "+(item.Key);
						if(AbilitiesCount[item.Key]>1)
						{
							FullPlayerStats += " x"+AbilitiesCount[item.Key];
						}
						
						if((bool)OldStats[item.Key] == (bool)item.Value)
						{
							FullPlayerStats_New += "\n";
							FullPlayerStats_New += "+ "+(item.Key);
							if(AbilitiesCount[item.Key]>1)
							{
								FullPlayerStats_New += " x"+AbilitiesCount[item.Key];
							}
						}
						
						else if((bool)OldStats[item.Key] == false && (bool)item.Value == true)
						{
							FullPlayerStats_New += "\n";
							FullPlayerStats_New+="<color=#00CC00FF><size=25>";	
							FullPlayerStats_New += "+ "+(item.Key);
							if(AbilitiesCount[item.Key]>1)
							{
								FullPlayerStats_New += " x"+AbilitiesCount[item.Key];
							}
							FullPlayerStats_New+="</size></color>";
						}
					}
				}
				FullPlayerStats+="</size></color>";
				FullPlayerStats_New+="</size></color>";
				
				if(OldStats != null)
				{
					// Abilities that are true in the snapshot but absent from NewStats are listed
					// in red as lost.
					foreach(var item in OldStats)
					{
						if(item.Value.GetType().ToString()=="System.Boolean" && (bool)item.Value == true)
						{
							if(!NewStats.ContainsKey(item.Key))
							{
								FullPlayerStats_New += "\n";
								FullPlayerStats_New+="<color=#CC0000FF><size=25>";	
								FullPlayerStats_New += "- "+(item.Key);
								FullPlayerStats_New+="</size></color>";
							}
						}
					}
				}
				
				FullPlayerStats += "\n\n";
				FullPlayerStats_New += "\n\n";
				
				// Each other player's health is drawn the same way as the local player's, with the
				// name in that player's colour.
				foreach(MyFunctions.PlayerComponents PComp in MainNetwork.PlayersComponents)
				{
					if(!PComp._PhotonView.isMine)
					{
				        FullPlayerStats += "\n<size=33><color=#"
						+ColorUtility.ToHtmlStringRGB(PComp._Player.GetComponent<Player>()._Color)+">"+PComp._Transform.gameObject.name+": "+"</color>";	
				        FullPlayerStats_New += "\n<size=33><color=#"
						+ColorUtility.ToHtmlStringRGB(PComp._Player.GetComponent<Player>()._Color)+">"+PComp._Transform.gameObject.name+": "+"</color>";

						FullPlayerStats += "<color=#FF0000C9>";
						FullPlayerStats_New += "<color=#FF0000C9>";
						
						for (int i=0; i<PComp._Player._PlayerStats.Health; i++)
						{
							FullPlayerStats += "®";
							FullPlayerStats_New += "®";
						}
						
						for (int i=0; i<(PComp._Player._PlayerStats.HealthMax - PComp._Player._PlayerStats.Health); i++)
						{
							FullPlayerStats += "<color=#130909ED>®</color>";
							FullPlayerStats_New += "<color=#130909ED>®</color>";
						}
						
						FullPlayerStats += "</color></size>";
						FullPlayerStats_New += "</color></size>";
					}
				}
				
			}
			
			// Restarts the 5.5 second window during which OldStats stays fixed.
			ShowNewStatsTime = Time.time;
			IngameGui.PlayerStats_Rect.width=-1;
		}
	}
}
