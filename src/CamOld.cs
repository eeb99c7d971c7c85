/*
 * Drives an orthographic follow camera from LateUpdate; the camera is the first child of this rig.
 * When the screen size changes, it records the view's half-extents in world units at the current
 * zoom, and rescales them every frame to the current zoom. When the followed transform crosses
 * into another 100-unit z slot, it copies that level's settings into LevelMaster and Cam and asks
 * Cam to focus. It then frames every locally owned player, sets the zoom to fit them with a
 * margin, and moves the rig toward them within the level bounds.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;
using GDW;
using DarkArtsStudios.ScreenshotCreator.Rendering;

public class CamOld : MonoBehaviour {

	private float DefaultCamOrtho;
	private int OldScreenWidth;
	private int OldScreenHeight;
	private float OldOrthoSize;
	private float MinPlayerPosY;

	public static Transform _Transform;
	public static Camera _Camera;
	public static Transform _Camera_LocalTransform;
	public static Cam _Cam_Script;
	public Transform ToFollow;
	public bool DoFollow = true;

	private Vector3 ToFollowVector = Vector3.zero;
	private Vector3 CamBounds = Vector3.zero;
	private Vector3 DefaultCamBounds = Vector3.zero;
	private float minOrthographicSize = 30;

	Bounds PlayersBounds = new Bounds();

	public static Bounds LevelBounds;

	private float speed = 1;

	private int LastPosZ = -1;

	public static MyRgbSplit _MyRgbSplit;

	// Use this for initialization
	void Start () {
		// The statics are set here, so other scripts only see them after Start has run, and the
		// Camera must be on child 0.
		_Transform = transform;
		_Camera = _Transform.GetChild(0).GetComponent<Camera> ();
		_Camera_LocalTransform = _Camera.transform;
		_MyRgbSplit = _Camera.GetComponent<MyRgbSplit> ();
		if (Application.isMobilePlatform) {
			_Camera.orthographicSize = 20;
		} else {
			_Camera.orthographicSize = 30;
		}
		_Cam_Script = GetComponent<Cam> ();
	}
	
	// Update is called once per frame
	void LateUpdate () {

		// Also runs on the first frame, because the stored size starts at 0. The offsets from the
		// rig to the bottom-left corner give the view's half-width and half-height at
		// DefaultCamOrtho. MinPlayerPosY is the drop from the rig down to 30% of screen height.
		if (OldScreenWidth != Screen.width || OldScreenHeight != Screen.height) {
			OldScreenWidth = Screen.width;
			OldScreenHeight = Screen.height;
			MinPlayerPosY = _Transform.position.y - _Camera.ScreenToWorldPoint (new Vector3 (10, Screen.height * 0.3f, _Camera.nearClipPlane)).y;
			DefaultCamBounds.x = _Transform.position.x - _Camera.ScreenToWorldPoint (new Vector3 (0, 0, _Camera.nearClipPlane)).x;
			DefaultCamBounds.y = _Transform.position.y - _Camera.ScreenToWorldPoint (new Vector3 (0, 0, _Camera.nearClipPlane)).y;
			DefaultCamOrtho = _Camera.orthographicSize;
		}

		if (MainNetwork.MyPlayer != null && DoFollow) {
			if (ToFollow == null) {
				ToFollow = MainNetwork.MyPlayer;
			}

			// Z is bucketed to the nearest 100, for example z 151 gives 200 and z 149 gives 100.
			// The loop below takes the first LevelMaster child whose rounded z equals that bucket.
			if (LastPosZ != Mathf.RoundToInt (ToFollow.position.z / 100) * 100) {
				LastPosZ = Mathf.RoundToInt (ToFollow.position.z / 100) * 100;
				foreach (Transform _T in LevelMaster._Transform) {
					if (Mathf.RoundToInt (_T.position.z) == LastPosZ) {
						LevelSettings _LevelSettings = _T.GetComponent<LevelSettings> ();
						LevelMaster._LevelData = _LevelSettings._LevelData;
						LevelMaster._Transform.GetComponent<LevelMaster>().Blocks_Color = _LevelSettings.Blocks_Color;
						LevelMaster._Transform.GetComponent<LevelMaster> ().BG_Blocks_Color = _LevelSettings.BG_Blocks_Color;
						LevelMaster._Transform.GetComponent<LevelMaster> ().Lava_Blocks_Color = _LevelSettings.Lava_Blocks_Color;
						LevelMaster._Transform.GetComponent<LevelMaster> ().Cam_Color = _LevelSettings.Cam_Color;
						LevelMaster._Transform.GetComponent<LevelMaster> ().Level_Name = _LevelSettings.Level_Name;

						Cam.LevelBounds = _LevelSettings.LevelBounds;
						LevelBounds = _LevelSettings.LevelBounds;

						// This calls the Cam script's FocusCam, not the one on this class.
						Cam._Transform.GetComponent<Cam> ().FocusCam ();
						break;
					}
				}
			}

			// The sampled half-extents scale linearly with zoom: 53.3 units at ortho 30 becomes
			// 106.7 at ortho 60.
			CamBounds.x = (DefaultCamBounds.x / DefaultCamOrtho) * _Camera.orthographicSize;
			CamBounds.y = (DefaultCamBounds.y / DefaultCamOrtho) * _Camera.orthographicSize;

			// The box starts at zero size on the rig's own position, so the rig position is part
			// of the framed area. Players at y -9999 or lower are left out.
			PlayersBounds.size = Vector3.zero;
			PlayersBounds.center = _Transform.position;
			foreach (MyFunctions.PlayerComponents _PC in MainNetwork.PlayersComponents) {
				if (_PC._Transform.position.y > -9999 && _PC._PhotonView.isMine) {
					PlayersBounds.Encapsulate (_PC._Transform.position);
				}
			}
			ToFollowVector = PlayersBounds.center;

			// For each axis, the zoom at which the half-extent covers the players' extent plus
			// margin (20 in x, 15 in y). The larger one wins, rounded to 0.1 and clamped to [30,
			// 999]. Example: DefaultCamOrtho 30, DefaultCamBounds.x 53.3, extents.x 40 gives
			// 30/53.3*60 = 33.8.
			_Camera.orthographicSize = Mathf.Clamp (Mathf.Round (Mathf.Max (((DefaultCamOrtho / DefaultCamBounds.x) * (PlayersBounds.extents.x + 20)), ((DefaultCamOrtho / DefaultCamBounds.y) * (PlayersBounds.extents.y + 15))) * 10) / 10, minOrthographicSize, 999);
			ToFollowVector.z = ToFollow.position.z;

			// With exactly one player component the rig eases toward the target, with x faster
			// than y. Otherwise it jumps straight to the box center.
			if (MainNetwork.PlayersComponents.Length == 1) {
				Vector3 _ToFollow = Vector3.zero;
				_ToFollow.x = Mathf.Lerp (_Transform.position.x, Mathf.Clamp (ToFollowVector.x, LevelBounds.center.x - LevelBounds.extents.x + CamBounds.x - 10 , LevelBounds.center.x + LevelBounds.extents.x - CamBounds.x + 10), Time.deltaTime * 4 * speed);
				_ToFollow.y = Mathf.Lerp (_Transform.position.y, Mathf.Clamp (ToFollowVector.y + 1 , LevelBounds.center.y - LevelBounds.extents.y + CamBounds.y - 10, LevelBounds.center.y + LevelBounds.extents.y - CamBounds.y + 10), Time.deltaTime * 0.7f * speed);

				// Pulls y harder (rate 8) when the player leaves the band of ±MinPlayerPosY around
				// the eased y.
				if (ToFollowVector.y < _ToFollow.y - MinPlayerPosY) {
					_ToFollow.y = Mathf.Lerp (_ToFollow.y, ToFollowVector.y + MinPlayerPosY, Time.deltaTime * 8);
				}else if(ToFollowVector.y > _ToFollow.y + MinPlayerPosY){
					_ToFollow.y = Mathf.Lerp (_ToFollow.y, ToFollowVector.y - MinPlayerPosY, Time.deltaTime * 8);
				}

				// When the view is taller than the level plus 10, y centres on the level; likewise
				// x when the view is wider than the level.
				if (CamBounds.y > LevelBounds.extents.y + 10) {
					_ToFollow.y = LevelBounds.center.y;
				}

				if (CamBounds.x > LevelBounds.extents.x) {
					_ToFollow.x = LevelBounds.center.x;
				}

				_ToFollow.z = ToFollowVector.z;

				_Transform.position = _ToFollow;
			} else {
				_Transform.position = ToFollowVector;
			}



		}

		// Snaps the rig to the nearest 100 in z and keeps the camera 40 units in front of it.
		_Transform.position = new Vector3 (_Transform.position.x, _Transform.position.y, Mathf.Round(_Transform.position.z / 100) * 100);
		_Camera_LocalTransform.localPosition = new Vector3 (_Camera_LocalTransform.localPosition.x, _Camera_LocalTransform.localPosition.y, -40);
	}

	public void FocusCam () {
	}
}
