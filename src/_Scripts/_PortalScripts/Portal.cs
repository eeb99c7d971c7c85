/*
 * Runs a portal that, once its level is clear, lets the local player pick a neighbouring level by
 * direction and starts a camera fade there. Start lifts the portal toward any ceiling, finds its
 * own LevelSettings by matching Level_Pos to PortalLevel, and spawns one arrow for each
 * neighbouring level whose direction string is listed in PortalDestinations. Update tracks enemies
 * in the portal's level and colours the particles. It sets the shared static PlayerIsPorting when
 * the player stands close, circles the player around the portal while the prompt is open, and
 * reads stick input to choose a destination. The statics are shared by every Portal instance, so
 * an open prompt lights the arrows of all of them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using MyFunctions;

public class Portal : MonoBehaviour
{
	/// <summary>
	/// Shared by all Portal instances: set when the local player comes into range of any portal,
	/// cleared by enemies, by the close input, or at once for a non-master client outside free
	/// roam.
	/// </summary>
	public static bool PlayerIsPorting = false;
	/// <summary>
	/// Records the level whose portal opened the prompt; written only on the approach path.
	/// </summary>
	public static Vector2 PlayerIsPorting_StartLevel = Vector2.zero;
	/// <summary>
	/// Portals refuse a new approach until one second after this time; the main menu, enemies and
	/// closing the prompt keep pushing it forward.
	/// </summary>
	public static float LastTimePortalUsed = 0;
	/// <summary>
	/// Set once a destination is chosen so that holding the stick cannot start a second fade.
	/// </summary>
	public static bool PlayerIsPorting_Fade = false;

	public bool Local_PlayerIsPorting;



	/// <summary>
	/// Allowed directions as the lowercase strings "up", "down", "left" and "right"; the same
	/// strings gate both arrow spawning and stick input.
	/// </summary>
	public List<string> PortalDestinations;



	/// <summary>
	/// Grid position of the level holding this portal, compared with LevelSettings.Level_Pos and
	/// with the player's CurrentLevel room property.
	/// </summary>
	public Vector2 PortalLevel;
	private LevelSettings _LevelSettings;
	private Transform _Transform;

	/// <summary>
	/// Reset to 0.4 s every frame the prompt is closed, so a direction only counts 0.4 s after the
	/// prompt opens.
	/// </summary>
	private float PortalInputDelay;

	public ParticleSystem PortalParticles;
	public ParticleSystem RoomClearedParticles;
	/// <summary>
	/// Armed while enemies are around and consumed when the room clears, so the cleared burst plays
	/// once per clear.
	/// </summary>
	private bool RoomClearedParticlesPlay;
	/// <summary>
	/// True while the portal's level has enemies or a blocking event; it gates the approach, the
	/// bright colour and the cleared burst.
	/// </summary>
	private bool EnemysAround;


	public GameObject PortalDir;
	public GameObject Boss;
	private Renderer Boss_Renderer;
	private Transform[] PortalDir_Transforms;
	private Renderer[] PortalDir_Renderers;
	public AudioSource Audio_Portal;
	public Transform TwitchVoteText;



	public Renderer Text_Renderer;
	public Renderer Text_NonFreeRoam_Renderer;

	// Use this for initialization
	private void Start ()
	{
_Transform = transform;





		LevelMaster.LocalLevelObjects.Add (gameObject);









		RaycastHit hit;
		// Raises the portal 60% of the way to a ceiling within 10 units on the Default layer, e.g.
		// a ceiling 5 units up lifts it by 3; with no ceiling it rises 7.
		if (Physics.Raycast (_Transform.position, Vector3.up, out hit, 10, LayerMask.GetMask ("Default"))) {
			_Transform.position += Vector3.up * (hit.distance * 0.6f);
		} else {
			_Transform.position += Vector3.up * 7;
		}





// The first level child whose Level_Pos equals PortalLevel becomes this portal's level.
foreach (Transform child in LevelMaster._Transform) {
			if (child.GetComponent <LevelSettings> ().Level_Pos == PortalLevel) { // get all levels
				_LevelSettings = child.GetComponent <LevelSettings> ();
				break;
			}
		}

		
		List<Transform> PortalDir_Transforms_ToList = new List<Transform> ();
		List<Renderer> PortalDir_Renderers_ToList = new List<Renderer> ();
// Each level child sits at one grid offset, so it can match at most one direction; this yields one
// arrow per allowed neighbour, rotated to point toward it.
foreach (Transform child in LevelMaster._Transform) {

			GameObject PortalDir_GameObject = null;

			if (child.GetComponent<LevelSettings> ().Level_Pos == PortalLevel + Vector2.up && PortalDestinations.Contains ("up")) {
				PortalDir_GameObject = (GameObject)Instantiate (PortalDir, new Vector3 (0, 0, 0), Quaternion.identity);
				PortalDir_GameObject.transform.localEulerAngles = new Vector3 (0, 180, 0);

			}
			if (child.GetComponent<LevelSettings> ().Level_Pos == PortalLevel + Vector2.down && PortalDestinations.Contains ("down")) {
				PortalDir_GameObject = (GameObject)Instantiate (PortalDir, new Vector3 (0, 0, 0), Quaternion.identity);
				PortalDir_GameObject.transform.localEulerAngles = new Vector3 (0, 180, 180);
			}
			if (child.GetComponent<LevelSettings> ().Level_Pos == PortalLevel + Vector2.left && PortalDestinations.Contains ("left")) {
				PortalDir_GameObject = (GameObject)Instantiate (PortalDir, new Vector3 (0, 0, 0), Quaternion.identity);
				PortalDir_GameObject.transform.localEulerAngles = new Vector3 (0, 180, -90);
			}
			if (child.GetComponent<LevelSettings> ().Level_Pos == PortalLevel + Vector2.right && PortalDestinations.Contains ("right")) {
				PortalDir_GameObject = (GameObject)Instantiate (PortalDir, new Vector3 (0, 0, 0), Quaternion.identity);
				PortalDir_GameObject.transform.localEulerAngles = new Vector3 (0, 180, 90);
			}
			// Arrows are parented to the portal and centred on it; transform and renderer go into
			// parallel lists so Update can index both by i.
			if (PortalDir_GameObject != null) {
				PortalDir_GameObject.transform.parent = _Transform;
				PortalDir_Transforms_ToList.Add (PortalDir_GameObject.transform);
				PortalDir_Renderers_ToList.Add (PortalDir_GameObject.GetComponent<Renderer> ());
				PortalDir_GameObject.SetActive (true);
				PortalDir_GameObject.transform.position = _Transform.position;
			}
		}

		PortalDir_Transforms = PortalDir_Transforms_ToList.ToArray ();
		PortalDir_Renderers = PortalDir_Renderers_ToList.ToArray ();





// Adds a rainbow position indicator, except in a level whose Event is "Final4".
if (_LevelSettings.Event != "Final4") {
			GameObject PositionIndicator_Clone = (GameObject)Instantiate (Resources.Load ("PositionIndicator"), transform.position, Quaternion.identity);
			PositionIndicator_Clone.GetComponent<PositionIndicator> ()._Parent = transform;
			PositionIndicator_Clone.GetComponent<PositionIndicator> ().RainbowColor = true;
		}

	}

	private void Update ()
	{



		// Keeps the cooldown fresh while the main menu is open, so no portal can trigger until a
		// second after it closes.
		if (MainMenu.Open) {
			LastTimePortalUsed = Time.time;
		}



		// Shows whole seconds left: VoteTimer 2.3 gives Floor(3.3) = 3, so the count never reads 0
		// while the vote runs; a zero scale hides the text.
		if (Twitch.VoteTimer > 0) {
			TwitchVoteText.localScale = Vector3.one;
			TwitchVoteText.GetComponent<TextMesh> ().text = Mathf.Floor (Twitch.VoteTimer + 1).ToString ();
		} else {
			TwitchVoteText.localScale = Vector3.zero;
		}



		// Room Finish
		if (EnemysAround) {
			// The burst is armed unless the player's current level runs the "CorruptPickups" or
			// "SkullDeal" event, or a vote ended under a second ago.
			RoomClearedParticlesPlay = true;
			if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "CorruptPickups" || MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "SkullDeal" || Time.time - Twitch.VoteEndedTime < 1.0f) {
				RoomClearedParticlesPlay = false;
			}
		} else if (!EnemysAround && RoomClearedParticlesPlay && _LevelSettings.EnemyWave >= _LevelSettings.EnemyList.Count) {
			RoomClearedParticlesPlay = false;
			RoomClearedParticles.Play ();
			Audio_Portal.Play ();
		}
		if (RoomClearedParticles.isPlaying) {
			RoomClearedParticles.startColor = Color.HSVToRGB (Mathf.PingPong (Time.time * 0.7f, 1), 1, 1);
		}



		// Portal Passage Arrows
		for (var i = 0; i < PortalDir_Transforms.Length; i++) {
			// Scale eases toward 5 × (0.4 to 1.0), pulsing between 2 and 5; the cycling colour is
			// replaced by transparent black whenever no one is porting, hiding the arrows.
			PortalDir_Transforms [i].localScale = Vector3.Lerp (PortalDir_Transforms [i].localScale, Vector3.one * (5 * (0.4f + Mathf.PingPong (Time.time * 0.7f, 0.6f))), Time.deltaTime * 2);
			PortalDir_Renderers [i].material.color = Color.HSVToRGB (Mathf.PingPong (Time.time * 0.3f, 1), 1, 1);
			if (!PlayerIsPorting) {
				PortalDir_Renderers [i].material.color = new Color (0, 0, 0, 0);
			}
		}




		// Enemies Around
		if (MainNetwork.MyPlayerPhotonView != null) {
			// Only the portal in the player's current level updates EnemysAround; portals in other
			// levels keep their last value.
			if ((Vector2)PhotonNetwork.room.CustomProperties [MainNetwork.MyPlayerPhotonView.viewID + "CurrentLevel"] == PortalLevel) { // check if player is in the same level the portal is in
				// Enemies, the "VillainStarter" room key, event animations, a running vote or the
				// ending scene block the portal and force an open prompt shut; closing it this way
				// keeps the big map shown for 0.5.
				if (_LevelSettings.EnemyCount > 0 || PhotonNetwork.room.CustomProperties.ContainsKey ("VillainStarter") || CorruptPickupsDude.IsAnim || SkullDeal.IsAnim || Twitch.VoteTimer > 0 || MainNetwork.IsEndingScene) {
					if (PlayerIsPorting) {
						IngameGui.ShowBigMap_StillShowWhenEnterLevelWithEnemies = 0.5f;
					}
					EnemysAround = true;
					PlayerIsPorting = false;
					LastTimePortalUsed = Time.time;
				} else {
					EnemysAround = false;
				}
			}
		}



		// Appearance
		if (Time.time - LastTimePortalUsed > 1.0f && !EnemysAround) {
			PortalParticles.startColor = Color.HSVToRGB (Mathf.PingPong (Time.time * 0.7f, 1), 1, 1);
			if (!MainNetwork.FreeRoam && !PhotonNetwork.isMasterClient) {
				PortalParticles.startColor = Color.HSVToRGB (Mathf.PingPong (Time.time * 0.7f, 1), 1, 0.3f);
			}
		} else {
			PortalParticles.startColor = Color.HSVToRGB (Mathf.PingPong (Time.time * 0.7f, 1), 1, 0.3f);
		}



		// Player Approaches
		if (MainNetwork.MyPlayer != null) {
			// In range means within 1 unit in z (the same level plane) and within 2 in x and y,
			// since the Vector2 conversion drops z.
			if (Mathf.Abs (_Transform.position.z - MainNetwork.MyPlayer.position.z) < 1 && Vector2.Distance (_Transform.position, MainNetwork.MyPlayer.position) < 2 && Time.time - LastTimePortalUsed > 1.0f && !PlayerIsPorting && !EnemysAround) {
				if (!PlayerIsPorting) {
					PlayerIsPorting_StartLevel = PortalLevel;
				}
				PlayerIsPorting = true;
				// A non-master client outside free roam cannot open the prompt; the flag is
				// cleared in the same frame.
				if (!MainNetwork.FreeRoam && !PhotonNetwork.isMasterClient) {
					PlayerIsPorting = false;
				}
			}
		}



		// Player is porting
		if (!PlayerIsPorting) {
			// Closed prompt: restart the input delay and hide both prompt texts.
			PortalInputDelay = 0.4f;
			if (Text_Renderer.enabled || Text_NonFreeRoam_Renderer.enabled) {
				Text_Renderer.enabled = false;
				Text_NonFreeRoam_Renderer.enabled = false;
			}
		}
		if (PlayerIsPorting) {
			// PlayerIsPorting is shared, so this check limits the prompt to the portal in the
			// player's current level.
			if ((Vector2)PhotonNetwork.room.CustomProperties [MainNetwork.MyPlayerPhotonView.viewID + "CurrentLevel"] == PortalLevel) { // check if player is in the same level the portal is in
				if (!Text_Renderer.enabled) {
					if(!MainNetwork.FreeRoam && !PhotonNetwork.isMasterClient){
						Text_NonFreeRoam_Renderer.enabled = true;
					} else {
						Text_Renderer.enabled = true;
					}
				}



				// Player Animation
foreach (MyFunctions.PlayerComponents C in MainNetwork.PlayersComponents) {
					// Orbits at radius 2, one lap every 2 s; each LocalPlayer index starts a
					// quarter turn ahead, e.g. index 1 is 90° ahead; the lerp factor 30 ×
					// deltaTime keeps it tight.
					if (C._PhotonView.isMine) { // check if player is you
						// do player animation
						C._Transform.position = Vector3.Lerp (C._Transform.position,
							_Transform.position + Quaternion.Euler (0, 0, 360 * Mathf.Repeat (Time.time * 0.5f + 0.25f * C._Player.LocalPlayer, 1)) * Vector3.right * 2,
							30 * Time.deltaTime);
					}
				}


				// Stop if damaged
				bool player_damaged = false;
// A player with Hit above 0 cannot teleport this frame.
foreach (MyFunctions.PlayerComponents Co in MainNetwork.PlayersComponents) {
					if (Co._PhotonView.isMine && Co._Player.Hit > 0) {
						player_damaged = true;
					}
				}







				PortalInputDelay -= Time.deltaTime;




				// check if player selected a direction
				Vector2 Direction_ = Vector2.zero;
				// Later checks overwrite earlier ones, so on a diagonal push the vertical
				// direction wins over the horizontal one.
				if ((MyInputManager.Input_MoveDir[0].x > 0.5f) && (PortalDestinations.Contains ("right"))) { // RIGHT
					Direction_ = Vector2.right;
				} 
				if ((MyInputManager.Input_MoveDir[0].x < -0.5f) && (PortalDestinations.Contains ("left"))) { // LEFT
					Direction_ = Vector2.left;
				} 
				if ((MyInputManager.Input_MoveDir[0].y > 0.5f) && (PortalDestinations.Contains ("up"))) { // UP
					Direction_ = Vector2.up;
				} 
				if ((MyInputManager.Input_MoveDir[0].y < -0.5f) && (PortalDestinations.Contains ("down"))) { // DOWN
					Direction_ = Vector2.down;
				}
				// close portal prompt
				if (MyInputManager.Input_ConfirmDown[0] || Input.GetKeyUp (KeyCode.Escape) || ((MyInputManager.PlayerInputType[0] == 1) && MyInputManager.Input_JumpDown[0])) {
					Direction_ = Vector2.zero;
					PlayerIsPorting = false;
					LastTimePortalUsed = Time.time;
					MainNetwork.MyPlayerScript.Invincible = 3;
					MyInputManager.Input_JumpDown[0] = false;
				}
				
                // A non-master client outside free roam can never pick a destination.
                if (!MainNetwork.FreeRoam && !PhotonNetwork.isMasterClient)
                {
                    Direction_ = Vector2.zero;
                }



				// check if player telepoted
				if (Direction_ != Vector2.zero && !PlayerIsPorting_Fade && PortalInputDelay <= 0 && !player_damaged) {
					PlayerIsPorting_Fade = true;
foreach (Transform child in LevelMaster._Transform) {
						LevelSettings child_LevelSettings = child.GetComponent <LevelSettings> ();
						if (child_LevelSettings.Level_Pos == PortalLevel + Direction_) { //player selected direction
							Cam._Cam_Script.StartCoroutine (Cam._Cam_Script.CamFade (child_LevelSettings.Portal.position,
								child_LevelSettings.Cam_Color, Direction_
							));
							IngameGui.MapPlayerAnimState = 0;
							break;
						}
					}
				}
			}
		}


	}





}
