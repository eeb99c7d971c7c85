/*
 * Runs a networked treasure chest that stays hidden and still until any player's current level
 * matches its level section, then plays a spawn animation, idles, and shows a cost prompt to a
 * nearby local player. Start reads flags from the instantiation strings, registers the chest with
 * LevelMaster and increments the section's TreasureChestsCount. Update drives the glow, idle,
 * prompt and open visuals, and treats the room custom property "ChestOpened…" as the shared opened
 * state. Opening is sent by RPC to the master, where DoOpen checks coins, picks items, starts
 * DoSpawnItem coroutines and writes the opened key and coin deduction in one SetCustomProperties
 * call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class TreasureChest : MonoBehaviour 
{	
	/// <summary>
	/// Only Rarity 0, 1 and 2 set SpawnAnimState, which Update reads every frame; rarity also picks
	/// animation speeds, sounds, spawn delay and the idle cycle.
	/// </summary>
	public int Rarity = 0;
	public bool IsSecret = false;
	/// <summary>
	/// Compared with the room property "&lt;viewID&gt;Coins"; 0 means free, and no coin line is
	/// shown.
	/// </summary>
	public int Cost = 0;
	public bool SpawnForEveryPlayer = false;
	public bool BalanceItemsToPlayers = false;
	public bool GlitchChests = false;
	
	private PhotonView _PhotonView;
	/// <summary>
	/// Lets the opened branch, which runs every frame, decrement the section's TreasureChestsCount
	/// only once.
	/// </summary>
	private bool RemoveTreasureChestsCount = true;
	private Transform _Transform;
	private Animation _Animation;
	private LevelSettings _LevelSettings;
	/// <summary>
	/// Latches true the first time a player's level matches this section; after that the level scan
	/// stops.
	/// </summary>
	private bool AnyPlayerNearby;
	public Renderer[] _Renderer;
	public Transform ItemSpawnPoint;
	public Transform Text_Transform;
	private Renderer Text_Renderer;
	/// <summary>
	/// Records whether the prompt shows the near-player text, so the TextMesh is rebuilt only when
	/// a player comes or goes rather than every frame.
	/// </summary>
	private bool SetText = false;
	public Transform TreasureChestLight;
	public Renderer TreasureChestLight_Renderer;
	private Material _Material;
	/// <summary>
	/// Base colour captured in Start; the glow and open fade both lerp relative to it.
	/// </summary>
	private Color _Color;
	private AnimationState SpawnAnimState;
	/// <summary>
	/// Time the spawn animation ended, -1 until then; it sets the phase of the idle/idle2 cycle.
	/// </summary>
	private float AnimStartTime = -1;
	private List<GameObject> GlitchPlanes = new List<GameObject>();
	
	void Start ()
	{
		_PhotonView = GetComponent<PhotonView>();
		// Each string entry sets a flag by substring; a "Cost" entry must be "Cost:<int>", e.g.
		// "Cost:25" splits on ':' to give 25.
		if(_PhotonView.instantiationData != null)
		{
			if(_PhotonView.instantiationData.Length > 0)
			{
				foreach(object data in _PhotonView.instantiationData)
				{
					if(data.GetType().ToString() == "System.String")
					{
						if(((string)data).Contains("IsSecret"))
						{
							IsSecret = true;
						}
						if(((string)data).Contains("Cost"))
						{
							Cost = int.Parse(((string)data).Split(new char[]{':'})[1]);
						}
						if(((string)data).Contains("SpawnForEveryPlayer"))
						{
							SpawnForEveryPlayer = true;
						}
						if(((string)data).Contains("BalanceItemsToPlayers"))
						{
							BalanceItemsToPlayers = true;
						}
						if(((string)data).Contains("GlitchChests"))
						{
							GlitchChests = true;
						}
					}
				}
			}
		}
		
		_Transform = transform;
		_Animation = GetComponent<Animation>();
		
		_Transform.position -= Vector3.up * 0.5f;
		
		ItemSpawnPoint.GetComponent<Renderer>().enabled = false;
		LevelMaster.LevelObjects.Add(this.gameObject);
				
		// The text is filled and then scaled to zero, so it stays hidden until Update grows it
		// after the spawn animation.
		Text_Renderer = Text_Transform.GetComponent<Renderer>();
		Text_Transform.localScale = Vector3.one * 0.135f;
		Text_Transform.position -= Vector3.forward * 3;
		Text_Transform.GetComponent<TextMesh>().text = string.Empty;
		if(Cost > 0)
		{
			Text_Transform.GetComponent<TextMesh>().text += "\n<color=#ACACACFF><size=30>Coins x" + Cost.ToString() + "</size></color>";
		}
		Text_Transform.GetComponent<Renderer>().material.color = new Color(1,1,1,0.8f);
		Text_Transform.localScale = Vector3.zero;
		
		// The section key is z rounded to the nearest 100, e.g. z = 247 gives 2.47, which rounds
		// to 2 and yields key 200.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z / 100) * 100];
		_LevelSettings.TreasureChestsCount ++;
		
		if(Rarity == 0)
		{
			_Animation["open"].speed = 1.4f;
			_Animation["idle"].speed = 6.0f;
			_Animation["idle2"].speed = 2.7f;
			_Animation["ChestSmall_spawn"].speed = 2f;
			SpawnAnimState = _Animation["ChestSmall_spawn"];
		}
		if(Rarity == 1)
		{
			_Animation["idle"].speed = 6.0f;
			_Animation["idle2"].speed = 3.0f;
			_Animation["open"].speed = 2f;
			_Animation["ChestMedium_spawn"].speed = 2f;
			SpawnAnimState = _Animation["ChestMedium_spawn"];
		}
		if(Rarity == 2)
		{
			_Animation["idle"].speed = 6.0f;
			_Animation["idle2"].speed = 4.0f;
			_Animation["open"].speed = 2f;
			_Animation["ChestLarge_spawn"].speed = 1.7f;
			SpawnAnimState = _Animation["ChestLarge_spawn"];
		}
		// Stops any autoplay so that nothing animates before a player arrives.
		_Animation.Stop();
		
		// Outlines are added using each renderer's own colour before every renderer is switched to
		// the first one's material, so the glow in Update tints all parts together.
		_Material = _Renderer[0].material;
		foreach(Renderer _R in _Renderer)
		{
			MyFunctions.MyFunctions.AddOutlines(_R, _R.material.color, 0.5f);
			_R.material = _Material;
		}
		
		_Color = _Material.color;	
		
		Vector3 V3 = TreasureChestLight.transform.position;
		// Puts the light at the section's centre z minus 25, e.g. chest z 247 gives 175.
		V3.z = Mathf.RoundToInt(transform.position.z / 100) * 100 - 25;
		TreasureChestLight.transform.position = V3;
		
		TreasureChestLight_Renderer = TreasureChestLight.GetComponent<Renderer>();
	}
	
	void Update()
	{
		//Closed light glow animation
		if(!_Animation.IsPlaying("open"))
		{
			// Pulses between full and 70% colour over a 1 s PingPong; skipped while "open" plays
			// so the open fade isn't overwritten.
			_Material.color = Color.Lerp(_Color, _Color * 0.7f, Mathf.PingPong(Time.time, 1));
		}
		
		//When being spawned in, check if any player nearby
		if(!AnyPlayerNearby)
		{
			foreach(MyFunctions.PlayerComponents _Player in MainNetwork.PlayersComponents)
			{
				// Compares this section's Level_Pos with each player's "<viewID>CurrentLevel" room
				// property; only the master sends the buffered secret RPC, keyed by rounded z.
				if(_LevelSettings.Level_Pos == ((Vector2)PhotonNetwork.room.CustomProperties[_Player._PhotonView.viewID.ToString() + "CurrentLevel"]))
				{
					AnyPlayerNearby = true;
					_Animation.Play(SpawnAnimState.name);
					if(PhotonNetwork.isMasterClient)
					{
						if(IsSecret == true)
						{
							MainNetwork._PhotonView.RPC("Set_SomeSecretTaken", PhotonTargets.AllBuffered, Mathf.RoundToInt(_Transform.position.z));
						}
					}
					break;
				}
			}
		}
			
		//update
		if(AnyPlayerNearby && !_Animation.IsPlaying(SpawnAnimState.name))
		{
			if(AnimStartTime < 0)
			{
				AnimStartTime = Time.time;
			}
			
			// Opened key is Level_ID plus round(x*1000 + y + z), e.g. x = 2, y = 0.3, z = 247
			// gives 2247.3, so "_2247"; DoOpen builds the same string, and the two must match.
			if(!PhotonNetwork.room.CustomProperties.ContainsKey("ChestOpened" + LevelMaster.Level_ID + "_" + Mathf.RoundToInt((_Transform.position.x*1000)+_Transform.position.y+_Transform.position.z)))
			{
				// && binds before ||. Rarity 0/1 runs a 10 s cycle with 8 s of idle and 2 s of
				// idle2, while rarity 2 runs a 5 s cycle with 4.25 s of idle and 0.75 s of idle2.
				if(Rarity < 2 && Mathf.Repeat((Time.time - AnimStartTime) * 0.1f,1) < 0.8f || Rarity == 2 && Mathf.Repeat((Time.time - AnimStartTime) * 0.2f,1) < 0.85f)
				{
					_Animation.CrossFade("idle", 0.2f);
				}
				else
				{
					_Animation.CrossFade("idle2", 0.2f);
				}
				
				// The target scale is 0.6 divided by the chest's x scale, so the world size stays
				// fixed; a chest scaled 2 gives a local scale of 0.3.
				Text_Transform.localScale = Vector3.Lerp(Text_Transform.localScale, (1/_Transform.localScale.x) * Vector3.one * 0.6f, Time.deltaTime * 3);
							
				MyFunctions.PlayerComponents _NearPlayer = null;
				foreach(MyFunctions.PlayerComponents _Player in MainNetwork.PlayersComponents)
				{    
					// Qualifies only locally owned players within 5 units, with no Twitch item
					// vote and at least 0.5 s since CorruptPickup.IsCloseTime; the loop breaks
					// only on an open request, so the last qualifying player stays _NearPlayer.
					if(_Player._PhotonView.isMine && Vector3.Distance(_Player._Transform.position, _Transform.position) < 5 && !Twitch.ItemVote
					   && Time.time - CorruptPickup.IsCloseTime >= 0.5f)
					{
						_NearPlayer = _Player;
						if(MyInputManager.Input_ConfirmDown[_Player._Player.LocalPlayer] == true)
						{
							// This coin check only decides between sending the request and a
							// message; DoOpen repeats it on the master with the authoritative
							// value.
							if(Cost <= ((int)PhotonNetwork.room.CustomProperties[_Player._PhotonView.viewID.ToString() + "Coins"]))
							{
								_PhotonView.RPC("DoOpen", PhotonTargets.MasterClient, _Player._PhotonView.viewID, false);
								break;
							}
							else
							{
								// A per-rarity float passed to SendMsg as its colour argument.
								float Color = 0;
								if(Rarity == 0)
								{
									Color = 3;
								}
								if(Rarity == 1)
								{
									Color = 0;
								}
								if(Rarity == 2)
								{
									Color = 1;
								}
								MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, _Player._PhotonView.viewID, "Not enough Coins to open this chest!", Color, false);
							}
						}
					}
					
				}
				
				if(_NearPlayer != null)
				{
					// The confirm line appears only if the player can pay, and the coin line is
					// grey when affordable and red when not.
					if(!SetText)
					{
						SetText = true;
						Text_Transform.GetComponent<TextMesh>().text = string.Empty;
						if(((int)PhotonNetwork.room.CustomProperties[_NearPlayer._PhotonView.viewID.ToString() + "Coins"]) >= Cost)
						{
							Text_Transform.GetComponent<TextMesh>().text = "<color=#ACACACFF><size=30>Press 'Confirm' to open</size></color>";
						}
						
						if(Cost > 0)
						{
							if(((int)PhotonNetwork.room.CustomProperties[_NearPlayer._PhotonView.viewID.ToString() + "Coins"]) >= Cost)
							{
								Text_Transform.GetComponent<TextMesh>().text += "\n<color=#ACACACFF><size=34>Coins x" + Cost.ToString() + "</size></color>";
							}
							else
							{
								Text_Transform.GetComponent<TextMesh>().text += "\n<color=#BF0000FF><size=34>Coins x" + Cost.ToString() + "</size></color>";
							}
						}
					}
					
					_NearPlayer._Player._PlayerItems.PlayerButtonGuide_Script.IsShown = 1;
					// Places the button guide 1 unit above the top of the text's bounds.
					_NearPlayer._Player._PlayerItems.PlayerButtonGuide_Script.ShowAtPos = Text_Renderer.bounds.center + Vector3.up * Text_Renderer.bounds.extents.y + Vector3.up * 1f;
					_NearPlayer._Player._PlayerItems.PlayerButtonGuide_GameObject.SetActive(true);
				}
				else
				{
					if(SetText)
					{
						SetText = false;
						Text_Transform.GetComponent<TextMesh>().text = string.Empty;
						if(Cost > 0)
						{
							Text_Transform.GetComponent<TextMesh>().text += "\n<color=#ACACACFF><size=30>Coins x" + Cost.ToString() + "</size></color>";
						}
					}
				}
				
				if(GlitchChests)
				{
					// Eight planes aimed at the light are created once; the Count check stops them
					// from being recreated each frame.
					if(GlitchPlanes.Count == 0 && TreasureChestLight != null)
					{
						for(int i = 8; i > 0; i --)
						{
							GameObject _Plane = MonoBehaviour.Instantiate(Resources.Load("GlitchChest_GlitchPlane"), _Transform.position, Quaternion.identity) as GameObject;
							_Plane.GetComponent<GlitchPlane>().Target = TreasureChestLight;
							GlitchPlanes.Add(_Plane);
						}
					}
				}
			}
			else
			{
				// Runs on every client once the opened key exists in the room properties.
				_Animation.CrossFade("open", 0.2f);
				_Material.color = Color.Lerp(_Material.color, _Color * 0.5f, 0.5f * Time.deltaTime);
				if(Rarity == 2)
				{
					// For rarity 2, the second renderer is hidden after "open" finishes, so
					// _Renderer needs at least two entries.
					if(_Animation["open"].normalizedTime >= 1f)
					{
						_Renderer[1].enabled = false;
					}
				}
				Text_Transform.localScale = Vector3.zero;
				// Fades the light's alpha gradually each frame.
				TreasureChestLight_Renderer.material.color = Color.Lerp(TreasureChestLight_Renderer.material.color, TreasureChestLight_Renderer.material.color - new Color(0,0,0,0.3f), 0.5f * Time.deltaTime);
				
				while(GlitchPlanes.Count > 0)
				{
					MonoBehaviour.DestroyImmediate(GlitchPlanes[0]);
					GlitchPlanes.RemoveAt(0);
				}

				if(RemoveTreasureChestsCount)
				{
					RemoveTreasureChestsCount = false;
					_LevelSettings.TreasureChestsCount --;
				}
			}
		}
	}
	
	private float bla = 1.3f;
	/// <summary>
	/// Master-side coroutine that waits for the open animation, then spawns a scene-object ItemNew
	/// with string data and plays the open sound on all clients.
	/// </summary>
	private IEnumerator DoSpawnItem(int _PlayerID, int _ActualItem, int _Rarity)
	{
		if(Rarity < 2)
		{
			yield return new WaitForSeconds(0.8f);
		}
		if(Rarity == 2)
		{
			yield return new WaitForSeconds(1.4f);
		}
		
		
		if(BalanceItemsToPlayers)
		{
			// Finds the highest ItemsAssigned count; players below it become candidates, and if
			// the opener isn't one of them a random candidate gets the item. With A=2, B=1, C=1
			// and A opening, B or C receives it; if all counts are equal, the opener keeps it.
			int _HighestAssignedItemCount = -1;
			foreach(MyFunctions.PlayerComponents _Player in MainNetwork.PlayersComponents)
			{
				if(_HighestAssignedItemCount <= (int)PhotonNetwork.room.CustomProperties[_Player._PhotonView.viewID.ToString() + "ItemsAssigned"])
				{
					_HighestAssignedItemCount = (int)PhotonNetwork.room.CustomProperties[_Player._PhotonView.viewID.ToString() + "ItemsAssigned"];
				}
			}
			
			List<int> _AllFewerItemPlayers = new List<int>();
			foreach(MyFunctions.PlayerComponents _Player in MainNetwork.PlayersComponents)
			{
				if(_HighestAssignedItemCount > (int)PhotonNetwork.room.CustomProperties[_Player._PhotonView.viewID.ToString() + "ItemsAssigned"])
				{
					_AllFewerItemPlayers.Add(_Player._PhotonView.viewID);
				}
			}
			
			if(_AllFewerItemPlayers.Count > 0)
			{
				if(!_AllFewerItemPlayers.Contains(_PlayerID))
				{
					_PlayerID = _AllFewerItemPlayers[Random.Range(0, _AllFewerItemPlayers.Count)];
				}
			}
			
			ExitGames.Client.Photon.Hashtable _Hash = new ExitGames.Client.Photon.Hashtable();
			// Increments the recipient's count, which may differ from the opener's.
			_Hash.Add(_PlayerID + "ItemsAssigned", (int)PhotonNetwork.room.CustomProperties[_PlayerID + "ItemsAssigned"] + 1);
			
			PhotonNetwork.room.SetCustomProperties(_Hash);
		}
		
		List<object> _Data = new List<object>();
		// Passes the item id, the owning player and a lock timer of 6 as key:value strings.
		_Data.Add("ItemID:" + _ActualItem);
		_Data.Add("OnlyForPlayerID:" + _PlayerID);
		_Data.Add("LockedTimer:6");
		if(Twitch.IsActive) 
		{
			_Data.Add("TwitchVote");
		}
					
		// Offsets x randomly within ±1 unit of the spawn point.
		GameObject _Instance = PhotonNetwork.InstantiateSceneObject("ItemNew", ItemSpawnPoint.position + Vector3.right * (-1f + Random.value * 2f), Quaternion.identity, 0, _Data.ToArray());
		
		if(Twitch.IsActive)
		{
			Twitch.ItemVote_GameObjectList.Add(_Instance);
			Twitch.ItemVote_VoteResultList.Add(0);
			
			_Instance.transform.position -= Vector3.right * 4f;
			// Vote items are placed at 4*(count-1) - 4, so three items sit at -4, 0 and +4.
			_Instance.transform.position += Vector3.right * 4f * ((float)Twitch.ItemVote_GameObjectList.Count-1);
		}
		
		if(GlitchChests)
		{
			// Spawns a second copy of the same item for glitch chests, except during a Twitch
			// vote.
			if(!Twitch.IsActive)
			{
				GameObject _Instance2 = PhotonNetwork.InstantiateSceneObject("ItemNew", ItemSpawnPoint.position + Vector3.right * (-1f + Random.value * 2f), Quaternion.identity, 0, _Data.ToArray());
			}
		}
		
		_PhotonView.RPC("DoSound", PhotonTargets.All, 1);
	}
	
	[PunRPC]
	private void DoSound(int type)
	{
		if(type == 0)
		{
			GameObject _Audio = MonoBehaviour.Instantiate(Resources.Load("Audio/Audio_TreasureChestDonk"), _Transform.position, Quaternion.identity) as GameObject;
			if(Rarity == 0)
			{
				_Audio.GetComponent<AudioSource>().pitch = Random.Range(2f, 2.5f);
			}
			if(Rarity == 1)
			{
				_Audio.GetComponent<AudioSource>().pitch = Random.Range(1f, 1.3f);
			}
			_Audio.GetComponent<AudioSource>().Play();
			MonoBehaviour.Destroy(_Audio, 10f);
		}
		if(type == 1)
		{
			GameObject _Audio = MonoBehaviour.Instantiate(Resources.Load("Audio/Audio_TreasureChestOpen"), _Transform.position, Quaternion.identity) as GameObject;
			_Audio.GetComponent<AudioSource>().Play();
			MonoBehaviour.Destroy(_Audio, 10f);
		}
		if(type == 2)
		{
			GameObject _Audio = MonoBehaviour.Instantiate(Resources.Load("Audio/Audio_TreasureChestUnlock"), _Transform.position, Quaternion.identity) as GameObject;
			if(Rarity == 1)
			{
				_Audio.GetComponent<AudioSource>().pitch = 0.7f;
			}
			_Audio.GetComponent<AudioSource>().Play();
			MonoBehaviour.Destroy(_Audio, 10f);
		}
	}

	[PunRPC]
	private void DoOpen(int PlayerID, bool MasterKey)
	{
		if(PhotonNetwork.isMasterClient)
		{
			if(!PhotonNetwork.room.CustomProperties.ContainsKey("ChestOpened" + LevelMaster.Level_ID + "_" + Mathf.RoundToInt((_Transform.position.x*1000)+_Transform.position.y+_Transform.position.z)))
			{
				if(MasterKey == true)
				{
					// A master key makes the open free, so no coins are deducted or messaged.
					Cost = 0;
				}
			
				if(Cost <= ((int)PhotonNetwork.room.CustomProperties[PlayerID.ToString() + "Coins"]))
				{
					int _Rarity = Rarity;
					
					if(Twitch.IsActive == false)
					{
						// The seed is the room "Seed" plus the rounded sum of x, y and z, so a
						// chest gives the same item for the same room seed; it is reset to a
						// time-based seed afterwards.
						Random.InitState((int)PhotonNetwork.room.CustomProperties["Seed"] + Mathf.RoundToInt(_Transform.position.x + _Transform.position.y + _Transform.position.z));
						
						int _Item = -1;
						
						// Rarity 2 always uses GetRandomItem, while rarity 0/1 uses it with 95%
						// chance and the active-item pool otherwise; _Rarity is passed by ref and
						// its value after the call goes to the coroutine.
						if(_Rarity == 2 || _Rarity <= 1 && Random.value <= 0.95f)
						{
							_Item = MyFunctions.MyFunctions.GetRandomItem(ref _Rarity);
						}
						else
						{
							_Item = MyFunctions.MyFunctions.GetRandomItem_Active(ref _Rarity);
						}
						
						StartCoroutine(DoSpawnItem(PlayerID, _Item, _Rarity));
						
						ExitGames.Client.Photon.Hashtable _Hash = new ExitGames.Client.Photon.Hashtable();
						// Writes the spawned item, the opened flag and the coin deduction together
						// in one property update.
						_Hash.Add("ItemSpawned" + _Item, 0);
						_Hash.Add("ChestOpened" + LevelMaster.Level_ID + "_" + Mathf.RoundToInt((_Transform.position.x*1000)+_Transform.position.y+_Transform.position.z), 0);

						if(Cost > 0)
						{
							_Hash.Add(PlayerID + "Coins", ((int)PhotonNetwork.room.CustomProperties[PlayerID + "Coins"]) - Cost);
						}
						PhotonNetwork.room.SetCustomProperties(_Hash);
						
						Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup*1000f));
					}
					else
					{
						Twitch.StartItemVote();
						Twitch.GlitchChests = GlitchChests;

						// Three vote items are chosen without reseeding, and the by-ref _Rarity
						// carries over between iterations; no ItemSpawned key is written here.
						for(int i = 3; i > 0; i --)
						{
							int _Item = -1;
							
							if(_Rarity == 2 || _Rarity <= 1 && Random.value <= 0.95f)
							{
								_Item = MyFunctions.MyFunctions.GetRandomItem(ref _Rarity);
							}
							else
							{
								_Item = MyFunctions.MyFunctions.GetRandomItem_Active(ref _Rarity);
							}
							
							StartCoroutine(DoSpawnItem(PlayerID, _Item, _Rarity));
						}
						
						ExitGames.Client.Photon.Hashtable _Hash = new ExitGames.Client.Photon.Hashtable();
						_Hash.Add("ChestOpened" + LevelMaster.Level_ID + "_" + Mathf.RoundToInt((_Transform.position.x*1000)+_Transform.position.y+_Transform.position.z), 0);

						if(Cost > 0)
						{
							_Hash.Add(PlayerID + "Coins", ((int)PhotonNetwork.room.CustomProperties[PlayerID + "Coins"]) - Cost);
						}
						PhotonNetwork.room.SetCustomProperties(_Hash);
					}
					
					if(Cost > 0)
					{
						MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, PlayerID, "-" + Cost.ToString() + " Coins", 0f, false);
					}
					
					_PhotonView.RPC("DoSound", PhotonTargets.All, 2);
				}
			}
		}
	}
}
