/*
 * Runs a networked portal that sends the local player to a fixed point PortTo with a camera fade.
 * Start reads PortTo and an optional flag from the PhotonView instantiation data, snaps z to the
 * nearest 100 to find the level and register itself there, and adds a purple position indicator.
 * Update blocks the portal while the player's level has enemies, unless allowed, and greys the
 * particles during the 2 s cooldown. On approach it sets the static fade flag and Portal reference
 * and starts the fade; while the flag holds, the chosen portal pulls the player to its centre.
 */
using UnityEngine;
using MyFunctions;

public class Portal_Secret : MonoBehaviour
{
	public static bool PlayerIsPorting = false;
	public static bool PlayerIsPorting_Fade;
	public static float LastTimePortalUsed;
	/// <summary>
	/// Which instance triggered the fade; only that one pulls the player in.
	/// </summary>
	public static GameObject Portal;


	private PhotonView _PhotonView;
	private Transform _Transform;
	private LevelSettings _LevelSettings;
	public Vector3 PortTo = Vector3.zero;

	public ParticleSystem PortalParticles;
	ParticleSystem.MainModule PortalParticles_MainModule;
	ParticleSystem.MinMaxGradient PortalParticles_DefaultColor;
	public AudioSource _Audio;
	private bool EnemysAround;

	public bool CanBeUsedWhileEnemiesAround;

	// Use this for initialization
	private void Start ()
	{
		_PhotonView = GetComponent <PhotonView> ();
		// Element 0 is PortTo and element 1 the enemies flag; missing elements keep the inspector
		// values.
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0) {
			PortTo = (Vector3)_PhotonView.instantiationData [0];
			if (_PhotonView.instantiationData.Length > 1) {
				CanBeUsedWhileEnemiesAround = (bool)_PhotonView.instantiationData [1];
			}
		}

_Transform = transform;



		// The static is backdated 1 s, so the 2 s cooldown ends 1 s after any secret portal
		// spawns.
		LastTimePortalUsed = Time.time - 1;
		LevelMaster.LocalLevelObjects.Add (gameObject);


		// Snapping z to a multiple of 100 puts the portal on its level plane and makes the hash
		// key match.
		_Transform.position = new Vector3 (_Transform.position.x, _Transform.position.y, Mathf.RoundToInt (_Transform.position.z / 100) * 100);
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash [Mathf.RoundToInt (_Transform.position.z / 100) * 100];
		_LevelSettings.Portal_Secret = _Transform;


		PortalParticles_MainModule = PortalParticles.main;
		// Kept so the original colour can be restored after greying.
		PortalParticles_DefaultColor = PortalParticles_MainModule.startColor;

		GameObject PositionIndicator_Clone = (GameObject)Instantiate (Resources.Load ("PositionIndicator"), transform.position, Quaternion.identity);
		PositionIndicator_Clone.GetComponent <PositionIndicator> ()._Parent = transform;
		PositionIndicator_Clone.GetComponent <PositionIndicator> ()._Color = new Color (0.7f, 0.0f, 1);

		// No sound in a level whose Event is "Hub".
		if (_LevelSettings.Event != "Hub") {
			_Audio.Play ();
		}

	}

	private void Update ()
	{
		if ((Vector2)PhotonNetwork.room.CustomProperties [MainNetwork.MyPlayerPhotonView.viewID + "CurrentLevel"] == _LevelSettings.Level_Pos) { // check if player is in the same level the portal is in
			// EnemysAround is only updated while the player is in this portal's level.
			if (_LevelSettings.EnemyCount > 0 && !CanBeUsedWhileEnemiesAround) {
				EnemysAround = true;
				LastTimePortalUsed = Time.time;
			} else {
				EnemysAround = false;
			}

			if (PlayerIsPorting_Fade && Portal == gameObject) {

foreach (MyFunctions.PlayerComponents C in MainNetwork.PlayersComponents) {
					if (C._PhotonView.isMine) { // check if player is you
						// do player animation
						C._Transform.position = Vector3.Lerp (C._Transform.position,
							_Transform.position,
							42 * Time.deltaTime);
					}
				}
			}
		}


		if (Time.time - LastTimePortalUsed > 2.0f && !EnemysAround) {
			PortalParticles_MainModule.startColor = PortalParticles_DefaultColor;
		} else {
			PortalParticles_MainModule.startColor = new Color (0.2f, 0.2f, 0.2f, 0.1f);
		}


		if (MainNetwork.MyPlayer != null) {
			// The cooldown restarts before the non-master check, so a blocked client also waits
			// another 2 s.
			if (Mathf.Abs (_Transform.position.z - MainNetwork.MyPlayer.position.z) < 1 && Vector2.Distance (_Transform.position, MainNetwork.MyPlayer.position) < 1.6f && Time.time - LastTimePortalUsed > 2.0f && !EnemysAround && !PlayerIsPorting_Fade) {
				LastTimePortalUsed = Time.time;
				if (!MainNetwork.FreeRoam && !PhotonNetwork.isMasterClient) {
					return;
				}
				PlayerIsPorting_Fade = true;
				Portal = gameObject;



foreach (Transform child in LevelMaster._Transform) {
					// Picks the first level whose z lies within 5 of PortTo; the fade direction is
					// the normalised grid offset to it.
					if (Mathf.Abs (child.position.z - PortTo.z) < 5) {
						LevelSettings child_LevelSettings = child.GetComponent <LevelSettings> ();
						Cam._Cam_Script.StartCoroutine (Cam._Cam_Script.CamFade (PortTo,
							child_LevelSettings.Cam_Color, (child_LevelSettings.Level_Pos - _LevelSettings.Level_Pos).normalized
						));
						break;
					}
				}
			}
		}

	}





}
