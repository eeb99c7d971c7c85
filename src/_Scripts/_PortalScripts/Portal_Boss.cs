/*
 * Runs a portal that gathers all players and, after a countdown finished by the master client,
 * either regenerates the level or, as a villain portal, fades the camera to the spawn point of the
 * "Villain" level. Start raises it 13 units and finds its LevelSettings by rounding z to the
 * nearest 100. Update pulses the particles, holds the cooldown while enemies or treasure chests
 * remain, sets the static PlayerIsPorting when the player comes close, and circles the local
 * player. The countdown runs only while every player either has AnimState -10 or is below y -9000,
 * and no customising is active; otherwise it resets and shows a waiting message.
 */
using UnityEngine;
using System.Collections.Generic;
using MyFunctions;

public class Portal_Boss : MonoBehaviour
{
	public static bool PlayerIsPorting = false;
	private LevelSettings _LevelSettings;
	/// <summary>
	/// Shared by all Portal_Boss instances; refreshed every frame while enemies or chests remain,
	/// which keeps the portal closed.
	/// </summary>
	public static float LastTimePortalUsed;


	private Transform PortalParticles_Transform;
	public ParticleSystem PortalParticles;
	private Transform _Transform;
	public Transform Text_Transform;
	private TextMesh Text_TextMesh;

	public bool IsVillainPortal;
	private float GlitchTimer;
	public AudioSource Audio_VillainGlitch;
	/// <summary>
	/// Frozen at the time the prompt opened; leaving is accepted only a second after that.
	/// </summary>
	private float PortalLeaveDelay;


	public Vector2 PortalLevel = Vector2.zero;


	/// <summary>
	/// Starts at 6 s; a normal portal finishes at 0 and fades over the last 2 s, a villain portal
	/// runs on to -2.
	/// </summary>
	private float TraversingPortalTimer = 6.0f;
	private List<GameObject> GlitchPlanes = new List<GameObject>();


	// Use this for initialization
	private void Start ()
	{
_Transform = transform;
PortalParticles_Transform = PortalParticles.transform;




		_Transform.position += new Vector3 (0, 13, 0);

		Text_TextMesh = Text_Transform.GetComponent <TextMesh> ();



		LevelMaster.LocalLevelObjects.Add (gameObject);






		// Levels are keyed by z rounded to the nearest 100, e.g. z 312 gives round(3.12) × 100 =
		// 300.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash [Mathf.RoundToInt (transform.position.z / 100) * 100];




	}


	private void Update ()
	{

		// Pulses the particle scale between 0.7 and 1.3, easing with SmoothStep, once per second
		// each way.
		PortalParticles_Transform.localScale = Vector3.Lerp (
			Vector3.one * 0.7f,
			Vector3.one * 1.3f,
			Mathf.SmoothStep (0, 1, Mathf.PingPong (Time.time * 2, 1))
		);

		// Particles run only with no enemies, no chests and the cooldown over.
		if (_LevelSettings.EnemyCount <= 0 && _LevelSettings.TreasureChestsCount <= 0 && Time.time - LastTimePortalUsed > 1.0f) {
			if (!PortalParticles.isPlaying) {
				PortalParticles.Play ();
			}
		} else {
			if (PortalParticles.isPlaying) {
				PortalParticles.Stop();
			}
		}

		// Full brightness 1.5 s after last use; while enemies or chests remain, the cooldown time
		// keeps being pushed forward, so this never fires then.
		if (Time.time - LastTimePortalUsed > 1.5f) {
			PortalParticles.startColor = Color.HSVToRGB (Mathf.PingPong (Time.time * 0.7f, 1), 1, 1);
			if (!PortalParticles.isPlaying) {
				PortalParticles.Play ();
			}
		} else {
			PortalParticles.startColor = Color.HSVToRGB (Mathf.PingPong (Time.time * 0.7f, 1), 1, 0.3f);
		}
		if (_LevelSettings.EnemyCount > 0 || _LevelSettings.TreasureChestsCount > 0) {
			LastTimePortalUsed = Time.time;
		}

		if (MainNetwork.MyPlayer != null) {
			// Wider range than the grid portal: within 4 units in x and y and 1 in z.
			if (Mathf.Abs (_Transform.position.z - MainNetwork.MyPlayer.position.z) < 1 && Vector2.Distance (_Transform.position, MainNetwork.MyPlayer.position) < 4 && Time.time - LastTimePortalUsed > 1.0f && !PlayerIsPorting && _LevelSettings.EnemyCount <= 0) {
				PlayerIsPorting = true;
			}
		}




		if (PlayerIsPorting) {
			if ((Vector2)PhotonNetwork.room.CustomProperties [MainNetwork.MyPlayerPhotonView.viewID + "CurrentLevel"] == PortalLevel) { // check if player is in the same level the portal is in
				
				// Player Animation
				bool player_damaged = false;
foreach (MyFunctions.PlayerComponents C in MainNetwork.PlayersComponents) {
					if (C._PhotonView.isMine) { // check if player is you
						// do player animation
						if (MainNetwork.DoCustomize != C._Transform) {
							C._Transform.position = Vector3.Lerp (C._Transform.position,
							_Transform.position + Quaternion.Euler (0, 0, 360 * Mathf.Repeat (Time.time + 0.25f * C._Player.LocalPlayer, 1)) * Vector3.right * 4,
							2 * Time.deltaTime);
						}
						if (C._Player.Hit > 0) {
							player_damaged = true;
						}
					}
				}
				// Confirm, pushing down, or jump leaves the prompt, but only once more than a
				// second has passed since it opened.
				if (MyInputManager.Input_ConfirmDown [0] || MyInputManager.Input_MoveDir [0].y < 0 || MyInputManager.Input_JumpDown [0]) {
						if (PortalLeaveDelay + 1.0f < Time.time) {
							PlayerIsPorting = false;
							LastTimePortalUsed = Time.time;
						}
				}
			}
		} else {
			PortalLeaveDelay = Time.time;
		}




		if (PlayerIsPorting) {
			Text_Transform.localScale = Vector3.Lerp (Text_Transform.localScale, Vector3.one * 0.63f, 5 * Time.deltaTime);
			bool still_porting = true;
foreach (MyFunctions.PlayerComponents C in MainNetwork.PlayersComponents) {
				// Counts every player, remote ones included.
				if (C._Player.AnimState != -10) {
					if (C._Transform.position.y > -9000) {
						still_porting = false;
					}
				}
			}
			if (MainNetwork.DoCustomize != null) {
				still_porting = false;
			}
			if (still_porting) { // check if all players have ported
				// The shown time is clamped to 0..99.
				Text_TextMesh.text = "Traversing in " + MyFunctions.MyFunctions.FormNumber (Mathf.Clamp (TraversingPortalTimer, 0, 99));
				TraversingPortalTimer -= Time.deltaTime;
				if (TraversingPortalTimer <= 2 && !IsVillainPortal) {
					// Fade alpha rises from 0 at 2 s left to 1 at 0, e.g. 1 s left gives 0.5.
					IngameGui.ScreenFadeColor = new Color (0, 0, 0, (2 - TraversingPortalTimer)*0.5f);
					IngameGui.LevelLoadFade = (2 - TraversingPortalTimer)*0.5f;
				}
				if (IsVillainPortal) {
					if (TraversingPortalTimer <= 0) {
						Text_TextMesh.text = "??`?!)=§???§/%??`???";
					}
					// fade to black
					if (TraversingPortalTimer <= -1) {
						// Villain portals fade between -1 and -2: alpha is |1 + t|, e.g. t = -1.5
						// gives 0.5.
						IngameGui.ScreenFadeColor = new Color (0, 0, 0, Mathf.Abs (1 + TraversingPortalTimer));
						IngameGui.LevelLoadFade = Mathf.Abs (1 + TraversingPortalTimer);
					}
					// glitch
					if (TraversingPortalTimer <= 4) {
						GlitchTimer -= Time.deltaTime;
						if (GlitchTimer <= 0) {
							GlitchTimer = 0.1f;
// Every 0.1 s spawns round(10 × (1 - t/6)) planes: t = 4 gives 3, t = 0 gives 10, t = -2 gives 13.
for (int i = Mathf.RoundToInt(10*(1-TraversingPortalTimer/6)); i > 0; i--) {
								GameObject GlitchPlane_Clone = (GameObject)Instantiate (Resources.Load ("VillainPortalGlitchPlane"), _Transform.position, Quaternion.identity);
								GlitchPlane_Clone.GetComponent <GlitchPlane> ().Target = _Transform;
								GlitchPlanes.Add (GlitchPlane_Clone);
							}
						}
					}
				}
				// Only the master client ends the countdown; it resets the timer and closes the
				// prompt before switching level.
				if (PhotonNetwork.isMasterClient) {
					if ((!IsVillainPortal && TraversingPortalTimer <= 0) || (IsVillainPortal && TraversingPortalTimer <= -2)) {
						TraversingPortalTimer = 6.0f;
						PlayerIsPorting = false;
						LastTimePortalUsed = Time.time;
						if (!IsVillainPortal) {
							MainNetwork.GenerateLevel (true, false);
						} else {
foreach (Transform child in LevelMaster._Transform) {
								LevelSettings child_LevelSettings = child.GetComponent <LevelSettings> ();
								if (child_LevelSettings.Event == "Villain") {
// Uses the first "_spawn" entity with z set to the level's Zpos and fades to black moving down;
// the break leaves only the entity loop.
foreach (MyFunctions.Entity E in child_LevelSettings._LevelData._Entities) {
										if (E.type == "_spawn") {
											Vector3 camPos = (Vector3)E.pos;
											camPos.z = child_LevelSettings.Zpos;
											Cam._Cam_Script.StartCoroutine (Cam._Cam_Script.CamFade (camPos, Color.black, Vector3.down));
											break;
										}
									}
								}
							}
						}
					}
				}
			} else {
				// While waiting, the countdown restarts at 6 s and glitch planes and audio are
				// cleared.
				TraversingPortalTimer = 6.0f;
				Text_TextMesh.text = "Waiting for other Players...";
				GlitchTimer = 0;
				if (IsVillainPortal && GlitchPlanes.Count > 0) {
foreach (GameObject GlitchPlane in GlitchPlanes) {
						Destroy (GlitchPlane);
					}
					GlitchPlanes.Clear ();
				}
				if (Audio_VillainGlitch.isPlaying) {
					Audio_VillainGlitch.Stop ();
				}
			}
		} else {
			// Prompt closed: shrink the text, remove glitch planes and stop the glitch audio.
			Text_Transform.localScale = Vector3.Lerp (Text_Transform.localScale, Vector3.zero, 5 * Time.deltaTime);
			GlitchTimer = 0;
			if (IsVillainPortal && GlitchPlanes.Count > 0) {
foreach (GameObject GlitchPlane in GlitchPlanes) {
					Destroy (GlitchPlane);
				}
				GlitchPlanes.Clear ();
			}
			if (Audio_VillainGlitch.isPlaying) {
				Audio_VillainGlitch.Stop ();
			}
		}

	}



}
