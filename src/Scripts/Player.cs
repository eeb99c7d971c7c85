/*
 * Runs the networked side of one player object in a Photon game: RPC handlers replay effects and
 * apply the look (color, character, skin) on every client, and Photon callbacks react to players
 * joining or leaving, host changes and room property changes. Health, coins, items and the Nibble
 * seed live in room custom properties keyed by this view's ID plus a suffix such as "Health" or
 * "Coins". TakeDmg and DoMoneyOnHit write those properties, and
 * OnPhotonCustomRoomPropertiesChanged refreshes PlayerStats and redraws the hearts when health
 * differs. When someone joins, the owning client re-sends its character, color and skin RPCs so
 * the newcomer sees the same look. The look setters save to PlayerPrefs only for the owner's local
 * player 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Player : MonoBehaviour
{
	/// <summary>
	/// Plays the dive impact sound at the given pitch and spawns the hit effect at _pos, tinted
	/// with this player's color.
	/// </summary>
	[PunRPC]
	void DiveHitEffect (Vector3 _pos, float _pitch)
	{
		Audio_DiveImpact.pitch = _pitch;
		Audio_DiveImpact.Play ();

		GameObject EffectObj = (GameObject)Instantiate (Resources.Load ("DiveHitEffect"), _pos, Quaternion.identity);
		EffectObj.GetComponent<DiveHitEffect> ()._Color = _Color;
	}


	/// <summary>
	/// Every Player instance gets this callback when anyone leaves, so each one checks whether its
	/// own OwnerID is still in the player list and removes itself only when it is not.
	/// </summary>
	void OnPhotonPlayerDisconnected (PhotonPlayer otherPlayer)
	{
		bool PlayerExists = false;
		foreach (PhotonPlayer p in PhotonNetwork.playerList) {
			if (OwnerID == p.ID) {
				PlayerExists = true;
			}
		}

		//Remove player object if player disconnected
		if (!PlayerExists) {
			PhotonNetwork.Destroy (gameObject);
		}
	}
		

	[PunRPC]
	IEnumerator DoTeleportTo (Vector3 pos)
	{
		// Returns right away after starting TeleportDelayed with the target and a delay of 1.
		StartCoroutine (TeleportDelayed (pos, 1));
		yield break;
	}

	/// <summary>
	/// Pins the player to pos every frame until time runs out, and clears jump, fall and horizontal
	/// move values each frame so the player resumes from rest there; with time at or below zero
	/// nothing happens.
	/// </summary>
	IEnumerator TeleportHold (Vector3 pos, float time)
	{
		while (time > 0) {
			time -= Time.deltaTime;
			transform.position = pos;
			DoJump = 0;
			DoJumpStop = 1;
			jumpspeed = 0;
			JumpIncrease = 0;
			JumpIncreaseTime = 0;
			fallspeed = 0;
			moveDirection.x = 0;
			yield return null;
		}
	}

	[PunRPC]
	void DoSqueeze (float Scale)
	{
		// Uniform scale of the visual pivot only; a Scale of 1 restores normal size.
		_Animation_Pivot.localScale = Vector3.one * Scale;
	}


	void OnMasterClientSwitched ()
	{
		SetHostNameIndicator ();
	}


	void OnPhotonPlayerConnected ()
	{
		SetHostNameIndicator ();

		// Only the owner sends, so each player's look goes out once, and PhotonTargets.All applies
		// it again locally as well as on the newcomer.
		if (_PhotonView.isMine) {
			_PhotonView.RPC ("DoSetChar", PhotonTargets.All, _CharacterName, _CharLevel);
			_PhotonView.RPC ("DoSetColor", PhotonTargets.All, _HSV_Value);
			_PhotonView.RPC ("DoSetSkin", PhotonTargets.All, __Skin, __SkinColor, __SkinIntensity);
		}
	}

	void SetHostNameIndicator ()
	{
		// The label starts as the plain object name and gets a small grey "[Host]" line above it
		// when this view's owner is the master client in an online game.
		PlayerName.text = gameObject.name;

		//indicate host
		if (_PhotonView.owner.IsMasterClient && !PhotonNetwork.offlineMode) {
			PlayerName.text = "<color=#7272729D><size=15>[Host]</size></color>\n" + gameObject.name;
		}
	}

	void OnPhotonCustomRoomPropertiesChanged ()
	{
		// Fetched lazily in case this callback fires before the reference was set.
		if (_PlayerStats == null) {
			_PlayerStats = GetComponent<PlayerStats> ();
		}
		_PlayerStats.SetStats (false);

		//HeartsEffect
		if (HeartsOld != _PlayerStats.Health) {
			// Only a drop in health counts as damage for the challenge state, while any change at
			// all, gain or loss, redraws the hearts below.
			if (_PlayerStats.Health < HeartsOld) {
				
				//BuffDude bosses Achievement
				if (Current_LevelSettings.Event == "Boss" && Current_LevelSettings.Level_Name == "BuffDude") {
					ChallengesManager.AddState ("BuffDudeTookDamage", true);
				}

				//RoomsCleared Achievement
				if (ChallengesManager.ChallState.Contains ("RoomsCleared")) {
					ChallengesManager.ChallState.Remove ("RoomsCleared");
				}
			}

			HeartsOld = _PlayerStats.Health;
			DoHeartsEffect ();
		}
	}

	public void DoHeartsEffect ()
	{
		// Heart children are resized to HealthMax, laid out, and given a full or empty animation
		// based on current Health.
		HeartsEffect.SetActive (true);
		HeartsEffect.transform.localPosition = Vector3.up * (PlayerNameY + 1);

		while (HeartsEffect.transform.childCount < _PlayerStats.HealthMax) {
			// New hearts are clones of child 0, so child 0 acts as the template and the shrinking
			// loop below always keeps at least one child.
			GameObject EffectObj = (GameObject)Instantiate (HeartsEffect.transform.GetChild (0).gameObject, Vector3.zero, Quaternion.identity);
			EffectObj.transform.parent = HeartsEffect.transform;
		}

		while (HeartsEffect.transform.childCount > _PlayerStats.HealthMax && HeartsEffect.transform.childCount > 1) {
			// DestroyImmediate is needed because Destroy is deferred to the end of the frame, so
			// childCount would not drop and this loop would never end.
			DestroyImmediate (HeartsEffect.transform.GetChild (0).gameObject);
		}

		for (int i = 0; i < HeartsEffect.transform.childCount; i++) {
			// Centers the row, going right to left: with 3 hearts, x = -0.425 - 0.85i + 1.275
			// gives 0.85, 0 and -0.85.
			HeartsEffect.transform.GetChild (i).localPosition = new Vector3 (-0.425f - 0.85f * i + 0.85f * HeartsEffect.transform.childCount * 0.5f, 0, 16f);
			HeartsEffect.transform.GetChild (i).localScale = Vector3.one;

			// Hearts with an index below Health get AnimType 1 and the rest AnimType 0, so with
			// Health 2 of 3, hearts 0 and 1 are full.
			if (i < _PlayerStats.Health) {
				HeartsEffect.transform.GetChild (i).GetComponent<HeartPlayerEffect> ().AnimType = 1;
			} else {
				HeartsEffect.transform.GetChild (i).GetComponent<HeartPlayerEffect> ().AnimType = 0;
			}

			HeartsEffect.transform.GetChild (i).GetComponent<HeartPlayerEffect> ().HeartNumb = i;
			HeartsEffect.transform.GetChild (i).GetComponent<HeartPlayerEffect> ().DoPlay ();
		}


		// The hearts are hidden altogether once health reaches zero or below.
		if (_PlayerStats.Health <= 0) {
			HeartsEffect.SetActive (false);
		}
	}

	public void TakeDmg ()
	{
		//HealthShield Item
		if (_PlayerStats.HealthShield && Random.value <= 0.3f) {
			_PhotonView.RPC ("DoHealthShield", PhotonTargets.All);

		} else if (!Current_LevelSettings.IsTutorial && Current_LevelSettings.Event != "Hub" && IngameGui.VillainOverrideGui <= 0) {
			//Fake Heart System
			ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable ();
			// Read-modify-write of the room's Health entry for this view; the change comes back
			// through OnPhotonCustomRoomPropertiesChanged, which updates the hearts.
			playerProperties.Add (_PhotonView.viewID.ToString () + "Health", (int)PhotonNetwork.room.CustomProperties [_PhotonView.viewID.ToString () + "Health"] - 1);
			PhotonNetwork.room.SetCustomProperties (playerProperties);
		}

		//has taken damage
		HasTakenDamage = true;


		_PhotonView.RPC ("DoSplashEffect", PhotonTargets.All);

		if (Current_LevelSettings.Event != "LifeEater") {
			//drop bomb on taking damage
			if (IngameGui.VillainOverrideGui <= 0 && _PlayerStats.BombOnHit) {
				// Bombs drop only while the stored health is still above zero.
				if ((int)PhotonNetwork.room.CustomProperties [_PhotonView.viewID.ToString () + "Health"] > 0) {
					_PhotonView.RPC ("DoBomb", PhotonTargets.All, _Transform.position, 2.5f, 1.3f);

					if (_PlayerStats.AbilitiesCount ["SuperBombs"] > 0) {
						for (int i = 8; i > 0; i--) {
							// Eight extra bombs, each offset up to 30 units on x and y from the
							// player.
							_PhotonView.RPC ("DoBomb", PhotonTargets.All, _Transform.position + new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), 0) * 30f, Random.Range (0.8f, 1.8f), 1f);
						}
					}
				}
			}

			if (_PlayerStats.SafetyBubble) {
				_PhotonView.RPC ("DoSafetyBubble", PhotonTargets.All);
			}
		}
	}

	void DoMoneyOnHit ()
	{
		if (_PlayerStats.MoneyOnHit) {
			if ((int)PhotonNetwork.room.CustomProperties [_PhotonView.viewID.ToString () + "Health"] > 0) {
				// Random.Range with ints excludes the maximum, so each hit gives 2 or 3 coins.
				int CoinsInc = Random.Range (2, 4);

				//Coins
				ExitGames.Client.Photon.Hashtable playerPropertiesCoins = new ExitGames.Client.Photon.Hashtable ();
				playerPropertiesCoins.Add (_PhotonView.viewID.ToString () + "Coins", (int)PhotonNetwork.room.CustomProperties [_PhotonView.viewID.ToString () + "Coins"] + CoinsInc);
				PhotonNetwork.room.SetCustomProperties (playerPropertiesCoins);

				// The same CoinsInc is sent so every client shows the amount that was added to the
				// property.
				_PhotonView.RPC ("DoMoneyOnHit", PhotonTargets.All, _Transform.position, CoinsInc);
			}
		}
	}


	[PunRPC]
	void DoSplashEffect ()
	{
		// Six decals fly out in random directions within the XY plane at speed 30 and fall with
		// gravity -50.
		for (int i = 6; i > 0; i--) {
			GameObject SplashObj = (GameObject)Instantiate (Resources.Load ("SplashDecal"), _Animation_Renderer.transform.position, Quaternion.identity);
			SplashDecal SD = SplashObj.GetComponent<SplashDecal> ();
			SD._Color = _Color;
			SD.Dir = Quaternion.Euler (0, 0, Random.value * 360f) * Vector3.right;
			SD.Speed = 30;
			SD.GravitySpeed = -50;
		}
	}


	[PunRPC]
	void DoDeathEffect (Vector3 _pos)
	{
		GameObject EffectObj = (GameObject)Instantiate (Resources.Load ("PlayerDeathEffect"), _pos, Quaternion.identity);
		EffectObj.GetComponent<PlayerDeathEffect> ()._Color = _Color;

		GameObject AudioObj = (GameObject)Instantiate (Resources.Load ("Audio/Audio_PlayerDeath"), _pos, Quaternion.identity);
		// The spawned audio object removes itself after 10 seconds.
		Destroy (AudioObj, 10f);
		AudioObj.GetComponent<AudioSource> ().Play ();
	}

	[PunRPC]
	void DoShowStats ()
	{
		//get stats
		ShowStats _ShowStats = _PlayerItems.ShowStats.GetComponent<ShowStats> ();
		// Resets the popup's state and timers before filling in new text.
		_ShowStats.State = 0;
		_ShowStats.Timer = 1;
		_ShowStats.TimerB = 3;


		// Counts owned items, leaving out any whose Icon is "Malbyte"; with no ItemList property
		// the count stays 0.
		int nItems = 0;
		if (PhotonNetwork.room.CustomProperties.ContainsKey (_PhotonView.viewID.ToString () + "ItemList")) {
			short[] Items = (short[])PhotonNetwork.room.CustomProperties [_PhotonView.viewID.ToString () + "ItemList"];

			foreach (short i in Items) {
				if (ItemList.Items [i] ["Icon"] != "Malbyte") {
					nItems += 1;
				}
			}
		}

		_PlayerItems.ShowStats.GetComponent<TextMesh> ().text = 
			"Player Name: " + gameObject.name +
			"\nItems: " + nItems +
			"\nCoins: " + _PlayerStats.Coins +
			"\nBombs: " + _PlayerStats.Bombs +
			"\nHealth: ";

		// Health is drawn as one "®" character per point.
		for (int i = 0; i < _PlayerStats.Health; i++) {
			_PlayerItems.ShowStats.GetComponent<TextMesh> ().text += "®";
		}
		_PlayerItems.ShowStats.GetComponent<TextMesh> ().text += "\n\n";

		//init
		_PlayerItems.ShowStats.transform.localScale = _ShowStats.DefaultScale;
		_PlayerItems.ShowStats.SetActive (true);


		Audio_ShowStats.Play ();
	}

	[PunRPC]
	void DoSetColor (float _HSV)
	{
		_HSV_Value = _HSV;
		// Full-saturation hue blended 35% toward white: hue 0 gives (1, 0, 0), which becomes (1,
		// 0.35, 0.35).
		_Color = Color.Lerp (Color.HSVToRGB (_HSV_Value, 1, 1), Color.white, 0.35f);

		// _Color has alpha 1, so subtracting 0.89 leaves the name label at alpha 0.11.
		PlayerName.color = _Color - new Color (0f, 0f, 0f, 0.89f);

		DiveParticles.startColor = _Color;
		DashParticles.startColor = _Color;

		Color TC = _Color;
		TC.a = 0.3f;
		PlayerTrail.material.color = TC;

		foreach (Transform c in CharLevelParticles) {
			c.GetComponent<ParticleSystem> ().startColor = _Color;
		}
		// Trail particles are blended a further 20% toward white to stand out from the body color.
		PlayerTrailParticles.startColor = Color.Lerp (_Color, Color.white, 0.2f);



		// Only the owner's local player 0 saves the color as its default.
		if (_PhotonView.isMine && LocalPlayer == 0) {
			PlayerPrefs.SetFloat ("PlayerColor", _HSV_Value);
		}
	}



	[PunRPC]
	void DoSetChar (string _Char, int _Level)
	{
		// Walks the pivot's children, showing the one named _Char and hiding the rest; i tracks
		// the child index, so _Character ends up as that index, and if no name matches everything
		// is hidden and the cached fields stay as they were.
		int i = 0;
		foreach (Transform c in _Animation_Pivot) {
			if (c.gameObject.name == _Char) {
				//Set Character Animation
				c.gameObject.SetActive (true);
				_Animation = c.GetComponent<Animation> ();
				_Animation_Transform = _Animation.transform;
				_Animation_Renderer = c.GetComponent<PlayerAnimSettings> ()._Renderer;

				DoXMirrorScale = c.GetComponent<PlayerAnimSettings> ().DoXMirrorScale;
				DoXMirrorScaleDir = c.GetComponent<PlayerAnimSettings> ().DoXMirrorScaleDir;

				PlayerNameY = c.GetComponent<PlayerAnimSettings> ().PlayerNameY;
				PlayerName.transform.localPosition = Vector3.up * c.GetComponent<PlayerAnimSettings> ().PlayerNameY;

				PlayerTrail.transform.localPosition = Vector3.up * c.GetComponent<PlayerAnimSettings> ().TrailY;
				PlayerTrail.widthMultiplier = c.GetComponent<PlayerAnimSettings> ().TrailWidth;

				PlayerTrailParticles.transform.localPosition = Vector3.up * c.GetComponent<PlayerAnimSettings> ().TrailY;

				RunSpeed = c.GetComponent<PlayerAnimSettings> ().run;
				IdleSpeed = c.GetComponent<PlayerAnimSettings> ().idle;



				CharLevelParticles.transform.localPosition = new Vector3 (0, c.GetComponent<PlayerAnimSettings> ().TrailY, -1);
				// Child 0 is never touched; child a plays when a + 1 equals the level, so level 3
				// plays child 2 and level 1 plays none.
				for (int a = 0; a < CharLevelParticles.childCount; a++) {
					if (a > 0) {
						if (a + 1 == _Level) {
							CharLevelParticles.GetChild (a).GetComponent<ParticleSystem> ().Play ();
						} else {
							CharLevelParticles.GetChild (a).GetComponent<ParticleSystem> ().Stop ();
						}
					}
				}



				_Character = i;
				_CharacterName = c.gameObject.name;

				_CharLevel = _Level;

				//Save Char info into player prefs
				if (_PhotonView.isMine && LocalPlayer == 0) {
					PlayerPrefs.SetString ("PlayerChar", _CharacterName);
				}






				//Nibble Char
				if (c.gameObject.name == "Nibble") {
					// The owner publishes a random seed so every client can build the same random
					// body.
					if (_PhotonView.isMine) {
						ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable ();
						playerProperties.Add (_PhotonView.viewID.ToString () + "NibbleRnd", Random.Range (0, 99999));
						PhotonNetwork.room.SetCustomProperties (playerProperties);
					}
					if (PhotonNetwork.room.CustomProperties.ContainsKey (_PhotonView.viewID.ToString () + "NibbleRnd")) {
						NibbleRnd = (int)PhotonNetwork.room.CustomProperties [_PhotonView.viewID.ToString () + "NibbleRnd"];
					}

					// A saved "NibbleInit" value above zero overrides the room seed.
					if (PlayerPrefs.GetInt ("NibbleInit", 0) > 0) {
						NibbleRnd = PlayerPrefs.GetInt ("NibbleInit", 0);
					}

					// From here on every Random call depends on the seed, so clients with the same
					// seed get the same body only if the number and order of Random calls below
					// stay unchanged.
					Random.InitState (NibbleRnd);



					//Destroy children
					foreach (Transform cc in c) {
						// The old parts folder is removed so calling this again does not stack a
						// second body.
						if (cc.gameObject.name == "BodypartsFolder") {
							DestroyImmediate (cc.gameObject);
							break;
						}
					}

					//Folder
					Nibble_BodypartsFolder = new GameObject ().transform;
					Nibble_BodypartsFolder.gameObject.name = "BodypartsFolder";
					Nibble_BodypartsFolder.parent = c;
					Nibble_BodypartsFolder.localPosition = Vector3.zero;

					Nibble_Bodyparts _Nibble_Bodyparts = Nibble_BodypartsFolder.gameObject.AddComponent<Nibble_Bodyparts> ();
					_Nibble_Bodyparts.Nibble_BodypartsPos.Clear ();
					_Nibble_Bodyparts._Player = this;


					//Feet
					int _nibble_feet = Random.Range (1, 4);
					if (PlayerPrefs.GetInt ("NibbleAlive", 0) == 0) {
						_nibble_feet = 1;
					}
					for (int f = 0; f < _nibble_feet; f++) {
						GameObject BodypartObj = (GameObject)Instantiate (Resources.Load ("PlayerNibble_Bodyparts"));
						BodypartObj.transform.parent = Nibble_BodypartsFolder;
						BodypartObj.transform.localPosition = Vector3.zero;
						BodypartObj.transform.localScale = Vector3.one * 0.5f;
						_Nibble_Bodyparts.Nibble_Animations.Add (BodypartObj.GetComponent<Animation> ());

						int BodypartsNumb = Random.Range (1, 9);
						if (PlayerPrefs.GetInt ("NibbleAlive", 0) == 0) {
							BodypartsNumb = 7;
						}

						//Set Feet
						foreach (Transform BO in BodypartObj.transform) {
							//Find numbers
							if (BO.gameObject.name.Contains (BodypartsNumb.ToString ()) && BO.gameObject.name.Contains ("Feet")) {

								//Set Joint
								if (BO.gameObject.name.Contains ("_")) {
									_Nibble_Bodyparts.Nibble_BodypartsJoints.Add (BO);
								} else {
									//Set Renderer
									_Nibble_Bodyparts.Nibble_BodypartsRenderers.Add (BO.GetComponent<Renderer> ());

									//OutlinesScript
									MyFunctions.MyFunctions.AddOutlines (BO.GetComponent<Renderer> (), Color.black);
									MyFunctions.MyFunctions.AddOutlines (BO.GetComponent<Renderer> (), Color.white);

									BO.GetComponent<Renderer> ().sharedMaterials [BO.GetComponent<Renderer> ().sharedMaterials.Length - 1].SetColor ("_ASEOutlineColor", Color.white);
									BO.GetComponent<Renderer> ().sharedMaterials [BO.GetComponent<Renderer> ().sharedMaterials.Length - 1].SetFloat ("_ASEOutlineZ", -17);
									BO.GetComponent<Renderer> ().sharedMaterials [BO.GetComponent<Renderer> ().sharedMaterials.Length - 1].SetFloat ("_ASEOutlineWidth", 0.49f);
								}
							} else {
								Destroy (BO.gameObject);
							}
						}

						//Position
						Vector3 pos = new Vector3 (-(_nibble_feet - 1) * 3.3f * 0.5f + (f * 3.3f), 2.5f, 0);
						_Nibble_Bodyparts.Nibble_BodypartsPos.Add (pos);
						// The last joint added is taken as this part's joint, so each spawned part
						// has to contribute one.
						_Nibble_Bodyparts.Nibble_BodypartsJoints [_Nibble_Bodyparts.Nibble_BodypartsJoints.Count - 1].localPosition = pos;

						//Aiming rotation
						_Nibble_Bodyparts.Nibble_BodypartsRot.Add (0);
					}


					//Arms
					int _nibble_arms = _nibble_feet;
					if (PlayerPrefs.GetInt ("NibbleAlive", 0) == 0) {
						_nibble_arms = 0;
					}
					for (int f = 0; f < _nibble_arms; f++) {
						GameObject BodypartObj = (GameObject)Instantiate (Resources.Load ("PlayerNibble_Bodyparts"));
						BodypartObj.transform.parent = Nibble_BodypartsFolder;
						BodypartObj.transform.localPosition = Vector3.zero;
						BodypartObj.transform.localScale = Vector3.one * 0.4f;

						int BodypartsNumb = Random.Range (1, 8);

						//Set Arms
						foreach (Transform BO in BodypartObj.transform) {
							//Find numbers
							if (BO.gameObject.name.Contains (BodypartsNumb.ToString ()) && BO.gameObject.name.Contains ("Body")) {

								//Set Joint
								if (BO.gameObject.name.Contains ("_")) {
									_Nibble_Bodyparts.Nibble_BodypartsJoints.Add (BO);
								} else {
									//Set Renderer
									_Nibble_Bodyparts.Nibble_BodypartsRenderers.Add (BO.GetComponent<Renderer> ());

									//OutlinesScript
									MyFunctions.MyFunctions.AddOutlines (BO.GetComponent<Renderer> (), Color.black);
									MyFunctions.MyFunctions.AddOutlines (BO.GetComponent<Renderer> (), Color.white);

									BO.GetComponent<Renderer> ().sharedMaterials [BO.GetComponent<Renderer> ().sharedMaterials.Length - 1].SetColor ("_ASEOutlineColor", Color.white);
									BO.GetComponent<Renderer> ().sharedMaterials [BO.GetComponent<Renderer> ().sharedMaterials.Length - 1].SetFloat ("_ASEOutlineZ", -17);
									BO.GetComponent<Renderer> ().sharedMaterials [BO.GetComponent<Renderer> ().sharedMaterials.Length - 1].SetFloat ("_ASEOutlineWidth", 0.49f);
								}
							} else {
								Destroy (BO.gameObject);
							}
						}

						//Position
						Vector3 pos = new Vector3 (-(_nibble_feet - 1) * 3.3f * 0.5f + (f * 3.3f), Random.Range (2.5f, 4f), 0);
						_Nibble_Bodyparts.Nibble_BodypartsPos.Add (pos);
						_Nibble_Bodyparts.Nibble_BodypartsJoints [_Nibble_Bodyparts.Nibble_BodypartsJoints.Count - 1].localPosition = pos;

						//Aiming rotation
						_Nibble_Bodyparts.Nibble_BodypartsRot.Add (180 + Random.Range (-20f, 20f));
					}


					//Head
					int _nibble_heads = Random.Range (1, 4);
					if (PlayerPrefs.GetInt ("NibbleAlive", 0) == 0) {
						_nibble_heads = 0;
					}
					for (int f = 0; f < _nibble_heads; f++) {
						GameObject BodypartObj = (GameObject)Instantiate (Resources.Load ("PlayerNibble_Bodyparts"));
						BodypartObj.transform.parent = Nibble_BodypartsFolder;
						BodypartObj.transform.localPosition = Vector3.zero;
						BodypartObj.transform.localScale = Vector3.one * Random.Range (0.3f, 0.8f);

						int BodypartsNumb = Random.Range (1, 3);

						//Set Head
						foreach (Transform BO in BodypartObj.transform) {
							//Find numbers
							if (BO.gameObject.name.Contains (BodypartsNumb.ToString ()) && BO.gameObject.name.Contains ("Block")) {

								_Nibble_Bodyparts.Nibble_BodypartsJoints.Add (BO);

								//Set Renderer
								_Nibble_Bodyparts.Nibble_BodypartsRenderers.Add (BO.GetComponent<Renderer> ());

								//OutlinesScript
								MyFunctions.MyFunctions.AddOutlines (BO.GetComponent<Renderer> (), Color.black);
								MyFunctions.MyFunctions.AddOutlines (BO.GetComponent<Renderer> (), Color.white);

								BO.GetComponent<Renderer> ().sharedMaterials [BO.GetComponent<Renderer> ().sharedMaterials.Length - 1].SetColor ("_ASEOutlineColor", Color.white);
								BO.GetComponent<Renderer> ().sharedMaterials [BO.GetComponent<Renderer> ().sharedMaterials.Length - 1].SetFloat ("_ASEOutlineZ", -17);
								BO.GetComponent<Renderer> ().sharedMaterials [BO.GetComponent<Renderer> ().sharedMaterials.Length - 1].SetFloat ("_ASEOutlineWidth", 0.49f);
							} else {
								Destroy (BO.gameObject);
							}
						}

						//Position
						Vector3 pos = new Vector3 (-(_nibble_feet - 1) * 4f * 0.5f + Random.Range (0, _nibble_feet) * 4f, Random.Range (2.5f, 5f), 0);
						_Nibble_Bodyparts.Nibble_BodypartsPos.Add (pos);
						_Nibble_Bodyparts.Nibble_BodypartsJoints [_Nibble_Bodyparts.Nibble_BodypartsJoints.Count - 1].localPosition = pos;

						//Aiming rotation
						_Nibble_Bodyparts.Nibble_BodypartsRot.Add (180 + Random.Range (-20f, 20f));
					}


					// Reseeds from the clock so later Random calls elsewhere in the game stop
					// repeating the seeded sequence.
					Random.InitState (Mathf.RoundToInt (Time.realtimeSinceStartup * 100f));
				}
			} else {
				c.gameObject.SetActive (false);
			}

			i++;
		}
	}

	[PunRPC]
	void DoSetSkin (string _Skin, float _SkinColor, float _SkinIntensity)
	{
		// Loads the skin by name and falls back to "Default" when it is missing; the material is
		// instantiated so setting colors on it leaves the shared asset untouched.
		Material M = null;
		if (Resources.Load ("Materials/PlayerSkins/" + _Skin) != null) {
			M = (Material)Instantiate (Resources.Load ("Materials/PlayerSkins/" + _Skin));
		}

		if (M == null) {
			M = (Material)Instantiate (Resources.Load ("Materials/PlayerSkins/Default"));
		}

		if (M.HasProperty ("_SkinColor")) {
			M.SetColor ("_SkinColor", Color.HSVToRGB (_SkinColor, 1, 1));
			// A skin color of 0 means white rather than the red that hue 0 would give.
			if (_SkinColor == 0) {
				M.SetColor ("_SkinColor", Color.white);
			}
		}
		if (M.HasProperty ("_SkinIntensity")) {
			M.SetFloat ("_SkinIntensity", _SkinIntensity);
		}

		// The renderer's materials are copied into a list, slot 0 is replaced and the array is
		// assigned back, so the other material slots keep their order.
		List<Material> Mats = new List<Material> (_Animation_Renderer.materials);
		Mats [0] = M;
		_Animation_Renderer.materials = Mats.ToArray ();
		_Animation_Renderer.materials [0].name = _Skin;



		// Only the owner's local player 0 saves the skin and updates the __Skin fields that
		// OnPhotonPlayerConnected sends to new players.
		if (_PhotonView.isMine && LocalPlayer == 0) {
			PlayerPrefs.SetString ("PlayerSkin", _Skin);
			PlayerPrefs.SetFloat ("SkinColor", _SkinColor);
			PlayerPrefs.SetFloat ("SkinIntensity", _SkinIntensity);

			__Skin = _Skin;
			__SkinColor = _SkinColor;
			__SkinIntensity = _SkinIntensity;
		}
	}
}
