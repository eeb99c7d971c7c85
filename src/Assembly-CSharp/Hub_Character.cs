/*
 * Drives a hub station where the local player picks a character from the saved unlock list. Each
 * frame, Update either runs the open menu or shows an idle label. Within one second of the last
 * use or a portal, the menu cannot open. When it can, the first locally owned player close enough
 * claims the shared MainNetwork.DoCustomize slot under this object's name. While that slot names
 * this object, the player circles the station and stick input moves through the rows. Side input
 * swaps the character over RPC, and the menu text is rebuilt each frame; clearing the slot returns
 * to the idle label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hub_Character : MonoBehaviour
{
	private PhotonView _PhotonView;
	private Transform _Transform;
	public Transform IconPivot;
	public Renderer Icon_Renderer;
	private Hub_Icon IconScript;
	public TextMesh _TextMesh;
	private string CharName = string.Empty;
	private int Select;
	private bool ResetDir;
	private int CharLevel;
	/// <summary>
	/// Names loaded from save key "UnlockedChars_V2"; their list index is what Select_Character
	/// walks through.
	/// </summary>
	private List<string> UnlockedChars = new List<string>();
	private List<string> RecentlyUnlockedChars = new List<string>();
	/// <summary>
	/// Set whenever the menu is shown, so the idle branch resets the saved "new" flags once after
	/// the menu closes.
	/// </summary>
	private bool ClearRecentUnlocks;
	/// <summary>
	/// -1 means not yet synced to the player's current character; the menu fills it on its first
	/// frame and idle sets it back to -1.
	/// </summary>
	private int Select_Character = -1;
	private float LastTimeUsed;
	private int Progress;

	private void Start()
	{
		this._PhotonView = base.GetComponent<PhotonView>();
		this._Transform = base.transform;
		this.IconScript = this.IconPivot.GetComponent<Hub_Icon>();
		LevelMaster.LevelObjects.Add(base.gameObject);
		base.gameObject.name = "Hub_Character";
		this.UnlockedChars = ES3.Load<List<string>>("UnlockedChars_V2", MainNetwork._ES3Settings);
		foreach (string text in this.UnlockedChars)
		{
			if (PlayerPrefs.GetInt("NewUnlockedChar" + text) == 1)
			{
				this.RecentlyUnlockedChars.Add(text);
			}
		}
		// Share of unlocked characters out of the Player prefab's animation children, not counting
		// one on each side. Example: 4 unlocked of 9 children gives 100*3/8 = 37.5, which rounds
		// to 38.
		this.Progress = Mathf.RoundToInt(100f * (this.UnlockedChars.Count - 1) / (((GameObject)Resources.Load("Player")).GetComponent<Player>()._Animation_Pivot.transform.childCount - 1));
	}

	private void Update()
	{
		if (Portal_Boss.PlayerIsPorting)
		{
			// Moves the cooldown forward while porting, so the menu cannot open until one second
			// after porting stops.
			this.LastTimeUsed = Time.time;
		}
		this.Icon_Renderer.material.color = this.Icon_Renderer.material.color;
		if (MainNetwork.DoCustomize == null && Time.time - this.LastTimeUsed > 1f)
		{
			foreach (MyFunctions.PlayerComponents playerComponents in MainNetwork.PlayersComponents)
			{
				// Needs a locally owned player within 5 units on z and within 2 units in the 2D
				// distance; the first match takes the slot.
				if (Mathf.Abs(playerComponents._Transform.position.z - this._Transform.position.z) < 5f && playerComponents._PhotonView.isMine && Vector2.Distance(this._Transform.position, playerComponents._Transform.position) < 2f)
				{
					MainNetwork.DoCustomize = playerComponents._Transform;
					MainNetwork.DoCustomizeWhat = base.gameObject.name;
					// Keeps a stick that is already held from moving the selection on the first
					// menu frame.
					this.ResetDir = true;
					break;
				}
			}
		}
		if (MainNetwork.DoCustomize != null && MainNetwork.DoCustomizeWhat == base.gameObject.name)
		{
			// Pulls the player toward a point 1.4 units from the station that turns once every two
			// seconds (0.5 turns per second).
			MainNetwork.DoCustomize.position = Vector3.Lerp(MainNetwork.DoCustomize.position, this._Transform.position + Quaternion.Euler(0f, 0f, 360f * Mathf.Repeat(Time.time * 0.5f, 1f)) * Vector3.right * 1.4f, 8f * Time.deltaTime);
			this.IconScript.SpeedLerp = Mathf.Lerp(this.IconScript.SpeedLerp, 1f, 15f * Time.deltaTime);
			Player Intarnal_Player = MainNetwork.DoCustomize.GetComponent<Player>();
			// ResetDir acts as an edge trigger: after each step the stick must go back to zero
			// before another step counts.
			if (this.ResetDir && MyInputManager.Input_MoveDir[Intarnal_Player.LocalPlayer] == Vector2.zero)
			{
				this.ResetDir = false;
			}
			if (!this.ResetDir)
			{
				if (MyInputManager.Input_MoveDir[Intarnal_Player.LocalPlayer].y < 0f)
				{
					// Select has no upper bound here; moving down from Close reaches 2 + num, and
					// that value closes the menu further below.
					this.Select++;
					this.ResetDir = true;
				}
				if (MyInputManager.Input_MoveDir[Intarnal_Player.LocalPlayer].y > 0f)
				{
					this.Select--;
					if (this.Select <= 0)
					{
						this.Select = 0;
					}
					this.ResetDir = true;
				}
			}
			string text = string.Empty;
			this.ClearRecentUnlocks = true;
			text += "<size=18><color=#20FF46FF>";
			foreach (string value in this.RecentlyUnlockedChars)
			{
				text = text + "+ '" + value + "'";
				text += "\n";
			}
			text += "</color></size>";
			text += "\n";
			text += "<size=4>\n</size>";
			text = string.Concat(new string[]
			{
				text,
				"<size=30><color=#",
				ColorUtility.ToHtmlStringRGB(Intarnal_Player._Color),
				">",
				Intarnal_Player.gameObject.name,
				"</color></size>"
			});
			text += "<size=38>\n</size>";
			if (this.Select_Character == -1)
			{
				// Starts from the player's _Character index, then uses the name's position in
				// UnlockedChars when it is found; setting i to 9999 ends the search.
				this.Select_Character = Intarnal_Player._Character;
				for (int i = 0; i < this.UnlockedChars.Count; i++)
				{
					if (Intarnal_Player._CharacterName == this.UnlockedChars[i])
					{
						this.Select_Character = i;
						i = 9999;
					}
				}
			}
			if (this.Select == 0 && !this.ResetDir)
			{
				if (MyInputManager.Input_MoveDir[Intarnal_Player.LocalPlayer].x < 0f)
				{
					this.Select_Character--;
					if (this.Select_Character <= -1)
					{
						// Moving left from index 0 wraps to the last unlocked character.
						this.Select_Character = this.UnlockedChars.Count - 1;
					}
					this.CharName = this.UnlockedChars[this.Select_Character];
					// Level is read per character from key name + "Level_V2" and defaults to 0.
					int level = ES3.Load<int>(this.CharName + "Level_V2", 0, MainNetwork._ES3Settings);
					Intarnal_Player.GetComponent<PhotonView>().RPC("DoSetChar", PhotonTargets.All, new object[]
					{
						this.CharName,
						level
					});
					// After the new character is set on every client, stats are recalculated and
					// the current skin is sent again.
					Intarnal_Player.DoSetStats(true);
					Intarnal_Player.GetComponent<PhotonView>().RPC("DoSetSkin", PhotonTargets.All, new object[]
					{
						Intarnal_Player.__Skin,
						Intarnal_Player.__SkinColor,
						Intarnal_Player.__SkinIntensity
					});
					this.ResetDir = true;
					// Clearing CharName makes the check below reload the name and level from the
					// player's model.
					this.CharName = string.Empty;
				}
				if (MyInputManager.Input_MoveDir[Intarnal_Player.LocalPlayer].x > 0f)
				{
					this.Select_Character++;
					if (this.Select_Character >= this.UnlockedChars.Count)
					{
						this.Select_Character = 0;
					}
					this.CharName = this.UnlockedChars[this.Select_Character];
					int level2 = ES3.Load<int>(this.CharName + "Level_V2", 0, MainNetwork._ES3Settings);
					Intarnal_Player.GetComponent<PhotonView>().RPC("DoSetChar", PhotonTargets.All, new object[]
					{
						this.CharName,
						level2
					});
					Intarnal_Player.DoSetStats(true);
					Intarnal_Player.GetComponent<PhotonView>().RPC("DoSetSkin", PhotonTargets.All, new object[]
					{
						Intarnal_Player.__Skin,
						Intarnal_Player.__SkinColor,
						Intarnal_Player.__SkinIntensity
					});
					this.ResetDir = true;
					this.CharName = string.Empty;
				}
			}
			// The name shown comes from the player's animation child at _Character, not from
			// UnlockedChars, so the label follows what the model shows.
			if (this.CharName != Intarnal_Player._Animation_Pivot.GetChild(Intarnal_Player._Character).gameObject.name)
			{
				this.CharName = Intarnal_Player._Animation_Pivot.GetChild(Intarnal_Player._Character).gameObject.name;
				this.CharLevel = ES3.Load<int>(this.CharName + "Level_V2", 0, MainNetwork._ES3Settings);
			}
			text += "<size=25>";
			if (this.Select == 0)
			{
				text += "<color=#F9F9F9FF>[ ";
			}
			text = string.Concat(new string[]
			{
				text,
				"< Character: ",
				this.CharName,
				" >"
			});
			if (this.Select == 0)
			{
				text += " ]</color>";
			}
			text += "</size>";
			text += "<size=18>";
			text += "<color=#9E9E9ED4>";
			if (this.CharName == "Chap")
			{
				text += "\nThe average dude,";
				text += "\nwith average stats.";
			}
			if (this.CharName == "Baby")
			{
				text += "\nGets more Health drops!";
				text += "\nbut he is pretty weak.";
			}
			if (this.CharName == "Quick")
			{
				text += "\nStarts with the 'Dash'!";
				text += "\nAnd he runs very fast.";
			}
			if (this.CharName == "Croc")
			{
				text += "\nA very strong guy!";
			}
			if (this.CharName == "Squib")
			{
				text += "\nDamage increased";
				text += "\nAnd more jumps!";
			}
			if (this.CharName == "Dully")
			{
				text += "\nLow Health => Higher Firerate!";
			}
			if (this.CharName == "Spider")
			{
				text += "\nSticks to walls";
				text += "\nand has great air control!";
			}
			if (this.CharName == "Igor")
			{
				text += "\nHe is Furious!";
				text += "\nKills add up stacking damage!";
			}
			if (this.CharName == "Faily")
			{
				text += "\nHe makes some great tunes!";
			}
			if (this.CharName == "Bob")
			{
				text += "\nA little goofball.";
				text += "\nBlocks projectiles when stomping!";
			}
			if (this.CharName == "GlitchPixel")
			{
				text += "\nJust a little Pixel.";
			}
			if (this.CharName == "Luna")
			{
				text += "\nShe wields sparkling stars!";
			}
			if (this.CharName == "Nibble")
			{
				text += "\nRandomized starting stats and Item!";
				text += "\nNeeds to be re-generated after death.";
			}
			// Nibble shows no level line; its progress is handled by the Generate row instead.
			if (this.CharName != "Nibble")
			{
				text = text + "\nLevel: " + this.CharLevel.ToString();
			}
			text += "</color>";
			text += "</size>";
			text += "\n";
			text += "<size=8>\n</size>";
			int num = 0;
			if (this.CharName == "Nibble")
			{
				// num moves Close down one row, so with Nibble the rows are 0 = character, 1 =
				// Generate and 2 = Close.
				num = 1;
				text += "<size=25>";
				if (this.Select == 1)
				{
					text += "<color=#F9F9F9FF>[ ";
				}
				text += "Generate: ";
				text += "<size=30><color=#794FFFFF>ⓤ</color> x 20</size>";
				if (this.Select == 1)
				{
					text += " ]</color>";
				}
				text += "</size>";
				// Costs 20 UpgradeCurrency and needs the whole balance to be at least 20. Example:
				// 35 becomes 15.
				if (this.InputAccept(Intarnal_Player.LocalPlayer) && this.Select == 1 && ES3.Load<int>("UpgradeCurrency", 0, MainNetwork._ES3Settings) >= 20)
				{
					ES3.Save<int>("UpgradeCurrency", ES3.Load<int>("UpgradeCurrency", 0, MainNetwork._ES3Settings) - 20, MainNetwork._ES3Settings);
					// These two flags are written to PlayerPrefs and saved at once.
					PlayerPrefs.SetInt("NibbleAlive", 1);
					PlayerPrefs.SetInt("NibbleInit", 0);
					PlayerPrefs.Save();
					Intarnal_Player.DoSetStats(true);
					Intarnal_Player.GetComponent<PhotonView>().RPC("DoSetChar", PhotonTargets.All, new object[]
					{
						"Nibble",
						0
					});
					foreach (GameObject gameObject in LevelMaster.LevelObjects)
					{
						if (gameObject != null && gameObject.name.Contains("Hub_Upgrade"))
						{
							// Refreshes the balance shown by the first Hub_Upgrade object found,
							// so that station matches the new saved value.
							gameObject.GetComponent<Hub_Upgrade>().UpgradeCurrency = ES3.Load<int>("UpgradeCurrency", 0, MainNetwork._ES3Settings);
							break;
						}
					}
				}
			}
			text += "\n";
			text += "<size=8>\n</size>";
			text += "<size=30>";
			if (this.Select == 1 + num)
			{
				text += "<color=#F9F9F9FF>[ ";
			}
			text += "Close";
			if (this.Select == 1 + num)
			{
				text += " ]</color>";
			}
			text += "</size>";
			// Closes on confirm while Close is selected, or when the selection moves one row past
			// Close.
			if ((this.InputAccept(Intarnal_Player.LocalPlayer) && this.Select == 1 + num) || this.Select == 2 + num)
			{
				// Restarts the one-second cooldown so the player nearby does not reopen the menu
				// straight away.
				this.LastTimeUsed = Time.time;
				foreach (MyFunctions.PlayerComponents playerComponents2 in MainNetwork.PlayersComponents)
				{
					// Points the in-game stats panel at the locally owned player with LocalPlayer
					// 0 and refreshes it.
					if (playerComponents2._PhotonView.isMine && playerComponents2._Player.LocalPlayer == 0)
					{
						IngameGui.PlayerStats_Rect.width = -1f;
						playerComponents2._Player._PlayerStats.SetStats(false);
						IngameGui.PlayerStatsToShow = Array.IndexOf<MyFunctions.PlayerComponents>(MainNetwork.PlayersComponents, playerComponents2);
						break;
					}
				}
				// The rest of this frame still builds the menu text; the idle branch takes over on
				// the next frame.
				MainNetwork.DoCustomize = null;
			}
			text += "\n";
			text += "<size=8>\n</size>";
			text += "<size=20><color=#333333CA>--------</color></size>";
			text += "\n";
			text += "<size=20><color=#E1E1E1FF>Character</color></size>";
			this._TextMesh.fontSize = 1;
			this._TextMesh.text = text;
			return;
		}
		this._TextMesh.fontSize = 1;
		string text2 = string.Empty;
		if (this.RecentlyUnlockedChars.Count > 0)
		{
			// Pulses between a light green and full green once every two seconds while unlocks are
			// flagged as new.
			text2 = text2 + "<size=18><color=#" + ColorUtility.ToHtmlStringRGB(Color.Lerp(Color.white, Color.green, 0.3f + Mathf.PingPong(Time.time, 1f) * 0.7f)) + ">";
			text2 += "New Unlocks!";
			text2 += "</color></size>";
			text2 += "\n";
			text2 += "<size=8>\n</size>";
		}
		else
		{
			text2 = text2 + "<size=20><color=#00FF0C74>" + this.Progress.ToString() + "%</color></size>";
			text2 += "\n";
			text2 += "<size=5>\n</size>";
		}
		text2 += "\n<size=20>Character</size>";
		this._TextMesh.text = text2;
		this.IconScript.SpeedLerp = Mathf.Lerp(this.IconScript.SpeedLerp, 0f, 4f * Time.deltaTime);
		this.Select_Character = -1;
		if (this.ClearRecentUnlocks)
		{
			this.ClearRecentUnlocks = false;
			foreach (string key in this.RecentlyUnlockedChars)
			{
				// Only the saved flags are reset here, so the next Start will not list these names
				// as new again.
				PlayerPrefs.SetInt("NewUnlockedChar" + key, 0);
			}
		}
		// Resets the menu state so the next opening starts on the character row and is synced
		// again.
		this.ResetDir = true;
		this.CharName = string.Empty;
		this.Select = 0;
	}

	private bool InputAccept(int LocalPlayer)
	{
		bool flag = true;
		// Accepts confirm input, the Return key, or jump when this player's input type is 1.
		return MyInputManager.Input_ConfirmDown[LocalPlayer] || Input.GetKeyDown(KeyCode.Return) || (MyInputManager.PlayerInputType[LocalPlayer] == 1 && MyInputManager.Input_JumpDown[LocalPlayer] == flag);
	}
}
