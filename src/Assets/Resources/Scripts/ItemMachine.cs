/*
 * A networked machine that takes one item from a nearby local player and drops the machine's item
 * for that player in return. The master client picks the item, the use count and the machine
 * rarity in Start and sends them as buffered RPCs, so late joiners get the same state. Update
 * shows the prompt and sends DoBuy to the master, which runs DoBuyAnim on every client. The master
 * then edits the player's item list in the room properties and spawns the reward. BuyAnimTimer is
 * shared by the prompt gating, the animation phases and the master's reward delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ItemMachine : MonoBehaviour
{
	private PhotonView _PhotonView;
	private Transform _Transform;
	public Renderer _Renderer;
	public Animation _Animation;
	public TextMesh _TextMesh;

	public Transform ItemSpawnPivot;

	public AudioSource Audio_Working;
	public AudioSource Audio_Spawn;

	/// <summary>
	/// Starts at 0 and counts down in Update. It is set to 8 by DoBuyAnim, and the prompt is only
	/// offered once it reaches -1, about nine seconds after a buy.
	/// </summary>
	private float BuyAnimTimer;

	public Transform Item_Transform;
	public Renderer Item_Renderer;

	/// <summary>
	/// Buffered from the master. 0 means a shared pool of Used activations; 1 additionally limits
	/// each player view to one use.
	/// </summary>
	private int Rarity;
	public int Used;
	private int ItemID = -1;

	/// <summary>
	/// Player view IDs that have bought here, filled through a buffered RPC.
	/// </summary>
	private List<int> PlayersUsedTheMachine = new List<int>();

	void Start ()
	{
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;

		MyFunctions.MyFunctions.AddOutlines (_Renderer, _Renderer.material.color);

		LevelMaster.LevelObjects.Add (gameObject);
		LevelMaster.LocalLevelObjects.Add (gameObject);

		_Animation["idle"].speed = 0.5f;
		
		_Animation["working"].speed = 4f;
		
		_Animation["transferIn"].speed = 2.3f;
		_Animation["transferOut"].speed = 2f;

		_Transform.position -= Vector3.up * 0.5f;

		if (PhotonNetwork.isMasterClient)
		{
			int _ID = -1;

			int _Rarity = 0;

			// 80% of machines get rarity 1; GetRandomItem may still change the value through ref.
			if (Random.value <= 0.8f)
			{
				_Rarity = 1;
			}
			
			// Redraws until the item's icon is not one of the excluded names.
			while (_ID == -1)
			{
				_ID = MyFunctions.MyFunctions.GetRandomItem (ref _Rarity);

				if (ItemList.Items[_ID]["Icon"].ToString().Contains("CorruptData")
				    || ItemList.Items[_ID]["Icon"].ToString() == "BigShots"
				    || ItemList.Items[_ID]["Icon"].ToString() == "SpikedPendant")
				{
					_ID = -1;
				}
			}
			if (_Rarity > 0)
			{
				Hashtable _Hashtable = new Hashtable();
				
				_Hashtable.Add ("ItemSpawned" + _ID.ToString(), 0);
				
				PhotonNetwork.room.SetCustomProperties (_Hashtable);
			}
			_PhotonView.RPC("SetItem", PhotonTargets.AllBuffered, _ID);
			// The int overload of Random.Range excludes its upper bound, so Used is 2 to 6.
			_PhotonView.RPC("SetUsed", PhotonTargets.AllBuffered, Random.Range(2, 7));
			_PhotonView.RPC("SetRarity", PhotonTargets.AllBuffered, _Rarity);
		}
	}
	
	void Update ()
	{
		// When the local player is far away on z, the countdown below also stops.
		if (Mathf.Abs(MainNetwork.MyPlayer.position.z - _Transform.position.z) > 5)
		{
			return;
		}

		// Parks the text far out of view each frame; a branch below moves it back beside a player
		// in range.
		_TextMesh.transform.position = _Transform.position + Vector3.up * 9999;

		foreach (MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents)
		{
			if (_PlayerComponents._PhotonView.isMine == false)
			{
				continue;
			}
			
			if (Mathf.Abs(_PlayerComponents._Transform.position.x - _Transform.position.x) < 7)
			{
				if (Mathf.Abs(_PlayerComponents._Transform.position.y - _Transform.position.y) < 2)
				{
					if (BuyAnimTimer <= -1)
					{
						if (Rarity == 0 && Used > 0
						    || Rarity == 1 && PlayersUsedTheMachine.Contains(_PlayerComponents._PhotonView.viewID) == false)
						{
							_PlayerComponents._Player._PlayerItems.PlayerButtonGuide_Script.IsShown = 1;
							_PlayerComponents._Player._PlayerItems.PlayerButtonGuide_Script.ShowAtPos = _PlayerComponents._Transform.position + Vector3.up * (2 + _PlayerComponents._Player.PlayerNameY) + Vector3.up * 4 - Vector3.forward * 10;
							_PlayerComponents._Player._PlayerItems.PlayerButtonGuide_GameObject.SetActive (true);
							
							_TextMesh.text = "Press 'Confirm' to activate!";

							// PingPong gives 0 to 1 over time, so the lerp factor pulses between
							// 0.2 and 0.7.
							_TextMesh.text += "<color=#" + ColorUtility.ToHtmlStringRGB (Color.Lerp (Color.white, Color.red, 0.2f + Mathf.PingPong(Time.time, 1f) * 0.5f)) + ">\n-1 random item</color>";

							_TextMesh.transform.position = _PlayerComponents._Transform.position + Vector3.up * (2 + _PlayerComponents._Player.PlayerNameY) - Vector3.forward * 26;
							
							if (MyInputManager.Input_ConfirmDown[_PlayerComponents._Player.LocalPlayer])
							{
								// Clears the press so it is not handled again in the same frame.
								MyInputManager.Input_ConfirmDown[_PlayerComponents._Player.LocalPlayer] = false;
								
								if (_PlayerComponents._Player._PlayerStats.ItemsCount >= 1)
								{
									if (PhotonNetwork.room.CustomProperties.ContainsKey (_PlayerComponents._PhotonView.viewID.ToString() + "ItemList"))
									{
										List<short> _PlayerItemList = new List<short>((short[])PhotonNetwork.room.CustomProperties[_PlayerComponents._PhotonView.viewID.ToString() + "ItemList"]);

										// Counts items the player could give up: anything but this
										// machine's item and rarity 999.
										int _Count = 0;

										for (int _Index = 0; _Index < _PlayerItemList.Count; _Index++)
										{
											if (ItemID != _PlayerItemList[_Index])
											{
												if ((int)ItemList.Items[_PlayerItemList[_Index]]["Rarity"] != 999)
												{
													_Count++;
												}
											}
										}
										
										print (_Count);
										
										if (_Count > 0)
										{
											// Only the master runs the purchase, so all the checks
											// are made again there.
											_PhotonView.RPC ("DoBuy", PhotonTargets.MasterClient, _PlayerComponents._PhotonView.viewID);
										}
									}
								}
							}
						}
						else
						{
							_TextMesh.text = "The machine stopped working...";
							_TextMesh.transform.position = _PlayerComponents._Transform.position + Vector3.up * (2 + _PlayerComponents._Player.PlayerNameY) - Vector3.forward * 26;
						}
					}
				}
			}
		}

		BuyAnimTimer -= Time.deltaTime;

		// Phases measured from 8: idle until 6, transferIn until 5, working with sound until 3,
		// transferOut until 2. Between 2 and 0 the last crossfade keeps playing, and idle resumes
		// at 0.
		if (BuyAnimTimer > 6)
		{
			_Animation.CrossFade("idle", 0.3f);
		}
		else if (BuyAnimTimer > 5)
		{
			_Animation.CrossFade("transferIn", 0.3f);
		}
		else if (BuyAnimTimer > 3)
		{
			_Animation.CrossFade("working", 0.3f);
			if (Audio_Working.isPlaying == false)
			{
				Audio_Working.Play();
			}
		}
		else if (BuyAnimTimer > 2)
		{
			_Animation.CrossFade("transferOut", 0.3f);
		}
		else if (BuyAnimTimer <= 0)
		{
			_Animation.CrossFade("idle", 0.3f);
		}
	}

	[PunRPC]
	private void SetItem(int _ItemID)
	{
		ItemID = _ItemID;

		// Icon textures go to two material slots, each under its own texture property name.
		Texture _Icon = (Texture)ItemList.Items[ItemID]["IconTex"];

		if (_Icon != null)
		{
			Item_Renderer.materials[0].SetTexture("_MainTexture", _Icon);
			Item_Renderer.materials[1].SetTexture("_MainTex", _Icon);
		}

		int _ItemRarity = (int)ItemList.Items[ItemID]["Rarity"];

		if (_ItemRarity == 0)
		{
			Item_Renderer.material.color = new Color(0.68235294117647056f, 0.74509803921568629f, 0.79607843137254897f) * 0.9f;
		}

		if (_ItemRarity == 1)
		{
			Item_Renderer.material.color = new Color(0.0F, 0.78431372549019607f, 0.066666666666666666f);
		}
		
		if (_ItemRarity == 2)
		{
			Item_Renderer.material.color = new Color(1f, 0.0f, 0.0f);
		}

		if (_ItemRarity == 10)
		{
			Item_Renderer.material.color = new Color(0.84705882352941181f, 0.43921568627450978f, 0.0F);
		}

		if (_ItemRarity == 20)
		{
			Item_Renderer.material.color = new Color(0.81960784313725488f, 0.0F, 1f);
		}

		if (_ItemRarity == 999)
		{
			Item_Renderer.material.color = new Color(0.47450980392156861f, 0.30980392156862746f, 1f);
		}

		// Every rarity tint is then pushed 25% toward blue.
		Item_Renderer.material.color = Color.Lerp (Item_Renderer.material.color, Color.blue, 0.25f);

		if (_Icon != null)
		{
			// Keeps the icon's aspect ratio, mirrors it with the negative x, and divides by the
			// machine's y scale to cancel it out. For example, a 64x32 icon on a machine of scale
			// 2 gives (-5, 2.5, 0.5).
			Item_Transform.localScale = new Vector3(-5 * (_Icon.width * 1.0f / (_Icon.height * 1.0f)), 5, 1) * (1 / transform.localScale.y);
		}

		// Level settings are keyed by z rounded to hundreds, so z 347 reads key 300. The item
		// takes that level's first enemy spawn point at the machine's own z.
		Vector3 _Location = (Vector3)((LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z / 100) * 100]).EnemySpawnPoints[0];
		_Location.z = transform.position.z;
		Item_Transform.position = _Location;
	}

	[PunRPC]
	private void DoBuy(int _PlayerID)
	{
		// Runs on the master and refuses while an earlier buy animation is still counting down.
		if (BuyAnimTimer <= 0)
		{
			if (Used > 0)
			{
				_PhotonView.RPC ("DoBuyAnim", PhotonTargets.All, _PlayerID);
				// Decrements for both rarities, so a rarity 1 machine also stops once Used runs
				// out.
				_PhotonView.RPC ("SetUsed", PhotonTargets.AllBuffered, Used - 1);
			}
		}
	}

	[PunRPC]
	IEnumerator DoBuyAnim(int _PlayerID)
	{
		// Runs as a coroutine on every client, so all of them start the same animation countdown.
		BuyAnimTimer = 8.0f;

		if (PhotonNetwork.isMasterClient)
		{
			if (PhotonNetwork.room.CustomProperties.ContainsKey (_PlayerID.ToString() + "ItemList"))
			{
				List<short> _PlayerItemList = new List<short>((short[])PhotonNetwork.room.CustomProperties[_PlayerID.ToString() + "ItemList"]);

				Hashtable _Hashtable = new Hashtable();

				_PhotonView.RPC("SetPlayersUsedTheMachine", PhotonTargets.AllBuffered, _PlayerID);

				int _RemovedID = -1;

				List<int> _CommonItemIndexList = new List<int>();
				List<int> _AvailableItemIndexList = new List<int>();

				// A rarity of at most 1 other than the machine's own item is preferred. Otherwise
				// any item not of rarity 999 may be taken, and that second list does not exclude
				// the machine's item.
				for (int i = 0; i < _PlayerItemList.Count; i++)
				{
					if ((int)ItemList.Items[_PlayerItemList[i]]["Rarity"] <= 1 && ItemID != _PlayerItemList[i])
					{
						_CommonItemIndexList.Add(i);
					}

					if ((int)ItemList.Items[_PlayerItemList[i]]["Rarity"] != 999)
					{
						_AvailableItemIndexList.Add(i);
					}
				}

				if (_CommonItemIndexList.Count > 0)
				{
					_RemovedID = _CommonItemIndexList[Random.Range(0, _CommonItemIndexList.Count)];
				}
				else if (_AvailableItemIndexList.Count > 0)
				{
					_RemovedID = _AvailableItemIndexList[Random.Range(0, _AvailableItemIndexList.Count)];
				}

				if (_RemovedID >= 0)
				{
					// The flying drop is sent before RemoveAt, while the index still points at the
					// chosen item.
					_PhotonView.RPC ("DoItemAnim", PhotonTargets.All, _PlayerID, (int)_PlayerItemList[_RemovedID]);

					_PlayerItemList.RemoveAt(_RemovedID);
				}

				// Written back even when nothing was removed.
				_Hashtable.Add(_PlayerID.ToString() + "ItemList", _PlayerItemList.ToArray());
				
				PhotonNetwork.room.SetCustomProperties(_Hashtable);
			}

			// Waits for Update's countdown on the master, about 6.7 seconds after the buy.
			while (BuyAnimTimer > 1.3f)
			{
				yield return new WaitForEndOfFrame();
			}
			print ("ItemMachineDone");

			if (ItemID != -1)
			{
				int _Temp = ItemID;
				
				List<object> _ItemNew_InstanceID = new List<object>();
				// Instantiation data passed to the ItemNew object as tagged strings. The player ID
				// limits pickup to that player, and the item stays locked for 6.
				_ItemNew_InstanceID.Add("ItemID:" + _Temp.ToString());
				_ItemNew_InstanceID.Add("OnlyForPlayerID:" + _PlayerID.ToString());
				_ItemNew_InstanceID.Add("LockedTimer:" + 6);
				
				// Spawns 6 units below the pivot with an x jitter of at most 0.01.
				GameObject _ItemNew = PhotonNetwork.InstantiateSceneObject ("ItemNew", ItemSpawnPivot.position - Vector3.up * 6f + Vector3.right * (-1 + Random.value * 2) * 0.01f, Quaternion.identity, 0, _ItemNew_InstanceID.ToArray());

				_PhotonView.RPC ("DoItemSpawnSound", PhotonTargets.All);
			}
		}

		yield return new WaitForEndOfFrame();
	}

	[PunRPC]
	private void DoItemAnim(int _PlayerID, int _ItemID)
	{
		// A local, non-networked effect that flies the given item from the player's view to the
		// pivot.
		GameObject _Instance = (GameObject)Instantiate(Resources.Load ("Drop_Item"), PhotonView.Find(_PlayerID).transform.position, Quaternion.identity);
		
		_Instance.GetComponent<Drop_Item>().Target = ItemSpawnPivot.position;
		_Instance.GetComponent<Drop_Item>().ItemID = _ItemID;
	}

	[PunRPC]
	private void DoItemSpawnSound()
	{
		Audio_Spawn.Play();
	}

	[PunRPC]
	private void SetUsed(int _Used)
	{
		Used = _Used;
	}

	[PunRPC]
	private void SetRarity(int _Rarity)
	{
		Rarity = _Rarity;
	}

	[PunRPC]
	private void SetPlayersUsedTheMachine(int _PlayerID)
	{
		PlayersUsedTheMachine.Add (_PlayerID);
	}
}
