/*
 * Runs a hub station where the local player walks up and spends a saved currency to raise the
 * level of the character they are currently playing. Each frame, Update checks whether a nearby
 * locally owned player should claim the shared MainNetwork.DoCustomize slot. While this station
 * holds that slot, Update orbits the player around it, reads up/down input to move between
 * "Upgrade Character" and "Close", and applies purchases through ES3 saves. It then rebuilds the
 * rich-text menu in the TextMesh. When the slot is not held, only the currency count is shown.
 */
using UnityEngine;

public class Hub_Upgrade : MonoBehaviour
{
	
	private PhotonView _PhotonView;
	private Transform _Transform;	
	public Transform IconPivot;
	public Renderer Icon_Renderer;
	private Hub_Icon IconScript;
	public TextMesh _TextMesh;
	
	private int Select;
	private bool ResetDir;	
	private float LastTimeUsed;
	private float NotEnoughCoinsMsg;
	private float CharUpgradedMsg;
	private float MaxLevelMsg;
	private float NibbleCantBeUpgraded;
	public int UpgradeCurrency;
	
	private int MaxLevel = 3;
	private int CharLevel;
	private int CoinsNeeded;
	private string CharName = string.Empty;


	
	void Start ()
	{	
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		IconScript = IconPivot.GetComponent<Hub_Icon>();
		
		LevelMaster.LevelObjects.Add(gameObject);
		gameObject.name = "Hub_Upgrade";
		
		// Cached for display only; a purchase reloads it from storage before subtracting.
		UpgradeCurrency = ES3.Load<int>("UpgradeCurrency", 0, MainNetwork._ES3Settings);
	}
	
	
	
	void Update ()
	{

		// While a player is porting, the cooldown timestamp keeps being refreshed, so the menu
		// cannot open until one second after porting ends.
		if (Portal_Boss.PlayerIsPorting)
		{
			LastTimeUsed = Time.time;
		}

		
		Icon_Renderer.material.color = Icon_Renderer.material.color;
		
		
		
		if (MainNetwork.DoCustomize == null && Time.time - LastTimeUsed > 1f)
		{
			foreach (MyFunctions.PlayerComponents components in MainNetwork.PlayersComponents)
			{
				// Claims the slot for the first locally owned player within 5 units on z and
				// within 2 units in the x/y plane; the Vector2 conversion drops z from the second
				// test.
				if (Mathf.Abs(components._Transform.position.z - _Transform.position.z) < 5f && components._PhotonView.isMine && Vector2.Distance(_Transform.position, components._Transform.position) < 2f)
				{
					MainNetwork.DoCustomize = components._Transform;
					MainNetwork.DoCustomizeWhat = gameObject.name;
					// Set so a direction already held when the menu opens does not move the
					// selection until the stick returns to neutral.
					ResetDir = true;
					break;
				}
			}
		}
		
		
		if (NotEnoughCoinsMsg > 0f){NotEnoughCoinsMsg -= Time.deltaTime;}
		if (CharUpgradedMsg > 0f){CharUpgradedMsg -= Time.deltaTime;}
		if (MaxLevelMsg > 0f){MaxLevelMsg -= Time.deltaTime;}
		if (NibbleCantBeUpgraded > 0f){NibbleCantBeUpgraded -= Time.deltaTime;}
		
		
		
		if (MainNetwork.DoCustomize != null && MainNetwork.DoCustomizeWhat == gameObject.name)
		{
			// The target point circles the station at radius 1.4, and Repeat(t*0.5, 1) makes one
			// full turn every two seconds.
			MainNetwork.DoCustomize.position = Vector3.Lerp(MainNetwork.DoCustomize.position
			, _Transform.position + Quaternion.Euler(0, 0, 360f * Mathf.Repeat(Time.time * 0.5f, 1f)) * Vector3.right * 1.4f
			, 8f * Time.deltaTime);	
			
			IconScript.SpeedLerp = Mathf.Lerp(IconScript.SpeedLerp, 1f, 15f * Time.deltaTime);
			
			Player player = MainNetwork.DoCustomize.GetComponent<Player>();
			
			if (ResetDir &&
			    MyInputManager.Input_MoveDir[player.LocalPlayer] == Vector2.zero)
			{
				ResetDir = false;
			}
			if (!ResetDir)
			{
				if (MyInputManager.Input_MoveDir[player.LocalPlayer].y < 0f)
				{
					Select = Select + 1;
					ResetDir = true;
				}
				if (MyInputManager.Input_MoveDir[player.LocalPlayer].y > 0f)
				{
					Select = Select - 1;
					if (Select <= 0){Select = 0;}
					ResetDir = true;
				}
			}
			
			
			
			string given = string.Empty;
			given += "<size=18>Your acquired\nMalbytes:</size>";
			given += "\n";
			given += "<size=30><color=#794FFFFF>ᙏ</color> x " + UpgradeCurrency + "</size>";
			given += "\n<size=10>\n</size>";
			given += "<size=30><color=#" + ColorUtility.ToHtmlStringRGB(player._Color) + ">" + player.gameObject.name + "</color></size>";
			
			
			
			
			// Upgrade
			
			given += "<size=38>\n</size>";
			given += "<size=25>";
				if (Select == 0){given += "<color=#F9F9F9FF>[ ";}
				given += "Upgrade Character";
				if (Select == 0){given += " ]</color>";}
			given += "</size>";
			
			
			
			
			
			// Character
			if (CharName != player._Animation_Pivot.GetChild(player._Character).gameObject.name)
			{
				CharName = player._Animation_Pivot.GetChild(player._Character).gameObject.name;
				
				CharLevel = ES3.Load<int>(CharName + "Level_V2", 0, MainNetwork._ES3Settings);
				// Nibble is forced to level 99, which leaves CoinsNeeded at -1, so the purchase
				// branch is skipped.
				if (CharName == "Nibble")
				{
					CharLevel = 99;
				}
				
				// Cost table: level 0 costs 10, level 1 costs 30 and level 2 costs 60. Any other
				// level keeps -1.
				CoinsNeeded = -1;
				// 0-1
				if (CharLevel == 0)
				{
					CoinsNeeded = 10;
				}
				// 1-2
				if (CharLevel == 1)
				{
					CoinsNeeded = 30;
				}
				// 2-3
				if (CharLevel == 2)
				{
					CoinsNeeded = 60;
				}
			}
			
			
			if (Select == 0 && InputAccept(player.LocalPlayer))
			{
				// Presses are ignored while a "not enough" or "upgraded" message is still counting
				// down.
				if (CoinsNeeded > 0 && NotEnoughCoinsMsg <= 0f && CharUpgradedMsg <= 0f && CharName != "Nibble")
				{
					if (CharLevel >= MaxLevel)
					{
						MaxLevelMsg = 3f;
					}
					else
					{
						if (UpgradeCurrency < CoinsNeeded)
						{
							NotEnoughCoinsMsg = 3f;
						}
						else
						{
							CharUpgradedMsg = 4f;
							
							// Example: with 35 stored and a cost of 30 at level 1, 5 is saved and
							// the level becomes 2.
							UpgradeCurrency = ES3.Load<int>("UpgradeCurrency", 0, MainNetwork._ES3Settings);
							UpgradeCurrency -= CoinsNeeded;
							ES3.Save<int>("UpgradeCurrency", UpgradeCurrency, MainNetwork._ES3Settings);
							
							CharLevel = ES3.Load<int>(CharName + "Level_V2", 0, MainNetwork._ES3Settings);
							CharLevel += 1;
							ES3.Save<int>(CharName + "Level_V2", CharLevel, MainNetwork._ES3Settings);
							
							player.DoSetStats(true);
							CharName = string.Empty;
						}
					}
				}
				
				if (CharName == "Nibble")
				{
					NibbleCantBeUpgraded = 3f;
				}
			}
			
			
			
			
			
			given += "<size=18>";
			given += "<color=#9E9E9ED4>";
			// Only one status line is shown. Priority runs Nibble, then max level, then not
			// enough, then upgraded, then the normal level and cost.
			if (CharName != string.Empty)
			{
				if (NibbleCantBeUpgraded > 0f)
				{
					given += "\n<size=25><color=#" + ColorUtility.ToHtmlStringRGBA(Color.Lerp(Color.grey, Color.white * 0.8f, Mathf.PingPong(Time.time * 2f, 1f))) + ">Nibble Can't be Upgraded!</color></size>";
					given += "\n<size=4> </size>";
				}
				else
				{
					if (MaxLevelMsg > 0f)
					{
						given += "\n<size=25><color=#" + ColorUtility.ToHtmlStringRGBA(Color.Lerp(Color.grey, Color.white * 0.8f, Mathf.PingPong(Time.time * 2f, 1f))) + ">Max Level reached!</color></size>";
						given += "\n<size=4> </size>";
					}
					else
					{
						if (NotEnoughCoinsMsg > 0f)
						{
							given += "\n<size=25><color=#" + ColorUtility.ToHtmlStringRGBA(Color.Lerp(Color.grey, Color.red, Mathf.PingPong(Time.time * 2f, 1f))) + ">You need more Malbytes!</color></size>";
							given += "\n<size=4> </size>";
						}
						else
						{
							if (CharUpgradedMsg > 0f)
							{
								given += "\n<size=29><color=#" + ColorUtility.ToHtmlStringRGBA(Color.Lerp(Color.green, Color.white, Mathf.PingPong(Time.time * 2f, 1f))) + ">" + CharName + " Upgraded to Level " + CharLevel + "!</color></size>";
								given += "\n<size=4> </size>";
							}
							else
							{
								if (CharLevel < MaxLevel)
								{
									given += "\n<size=22>'" + CharName + "' Level: " + CharLevel + "</size>";
									given += "\n<size=25>Next level: <color=#794FFFFF>ᙏ</color> x " + CoinsNeeded + "</size>";
								}
								else
								{
									given += "\n<size=22>'" + CharName + "' Level: " + CharLevel + "</size>";
									given += "\n<size=25><color=#" + ColorUtility.ToHtmlStringRGBA(Color.Lerp(Color.white * 0.7f, Color.white * 0.8f, Mathf.PingPong(Time.time * 2f, 1f))) + ">Max level reached!</color></size>";
								}
							}
						}
					}
				}
			}
			given += "</color>";
			given += "</size>";
			
			
			
			
			
			// Close
			
			given += "\n";
			given += "<size=8>\n</size>";
			given += "<size=30>";
				if (Select == 1){given += "<color=#F9F9F9FF>[ ";}
				given += "Close";
				if (Select == 1){given += " ]</color>";}
			given += "</size>";
			
			if ((InputAccept(player.LocalPlayer) && Select == 1) || Select == 2)
			{
				LastTimeUsed = Time.time;
				MainNetwork.DoCustomize = null;
			}
			
			
			
			
			// Footer
			
			given += "\n";
			given += "<size=8>\n</size>";
			given += "<size=20><color=#333333CA>--------</color></size>";
			given += "\n";
			given += "<size=20><color=#E1E1E1FF>Upgrade</color></size>";
			
			// The size tags in the text set the visible sizes, and this base size is what they
			// override.
			_TextMesh.fontSize = 1;
			_TextMesh.text = given;
		}
		else
		{
			_TextMesh.fontSize = 1;
			string idle = string.Empty;
			idle = "<size=30><color=#794FFFFF>ᙏ</color> x " + UpgradeCurrency + "</size>";
			idle += "\n<size=10>\n</size>";
			idle += "\n<size=20>Upgrade</size>";
			_TextMesh.text = idle;
			IconScript.SpeedLerp = Mathf.Lerp(IconScript.SpeedLerp, 0f, 4f * Time.deltaTime);
			
			// The menu always reopens with "Upgrade Character" selected.
			Select = 0;
		}
	}
	
	
	/// <summary>
	/// Accepts the confirm input or the Return key. A jump press also counts, but only for players
	/// whose input type is 1.
	/// </summary>
	bool InputAccept(int LocalPlayer)
	{
		bool TrueBool = true;
		return MyInputManager.Input_ConfirmDown[LocalPlayer] || Input.GetKeyDown(KeyCode.Return) || MyInputManager.PlayerInputType[LocalPlayer] == 1 && MyInputManager.Input_JumpDown[LocalPlayer] == TrueBool;
	}
}
