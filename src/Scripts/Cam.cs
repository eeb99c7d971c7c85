/*
 * Main camera rig, run from LateUpdate. Each frame it enables post effects by
 * MainNetwork.ImageQuality and rescales the view's half-extents to the current zoom. When the
 * local player enters a new 100-unit z slot, it loads that level's settings. It frames locally
 * owned living players, or their ghosts, easing position and zoom inside LevelBounds. Then it
 * applies shake, the portal-fade offset and the glitch effects. FocusCam makes the next framed
 * frame snap instead of ease. CamFade is a coroutine that fades the screen across a teleport.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;
using Colorful;
using GDW;
using DarkArtsStudios.ScreenshotCreator.Rendering;
using DigitalGlitches;

public class Cam : MonoBehaviour {

	/// <summary>
	/// Seconds of shake left; decays by deltaTime each frame. The shake weight is Shake_Timer*3, so
	/// it is full strength at 0.33 s or more.
	/// </summary>
	public static float Shake_Timer = 0;
	public static float Shake_Intensity = 1;
	public static Bounds LevelBounds;
	public static Vector3 CamBounds = Vector3.zero;
	private Vector3 DefaultCamBounds = Vector3.zero;

	private Vector2 Shake_LocalPos = Vector2.zero;
	private float Shake_LocalTimer;

	private float DefaultCamOrtho;
	private int OldScreenWidth;
	private int OldScreenHeight;
	private float OldOrthoSize;
	private float MinPlayerPosY;
	private float DefaultMinPlayerPosY;

	public static Transform _Transform;
	public static Camera _Camera;
	public static Transform _Camera_LocalTransform;
	public static Cam _Cam_Script;

	private float YSpeed;
	private float XSpeed;

	/// <summary>
	/// Lower bound for the fitted zoom, and the zoom that CamFade snaps to on teleport.
	/// </summary>
	public static float minOrthographicSize = 30;

	/// <summary>
	/// One-shot flag: it is consumed by the first frame that has a framed player, which jumps
	/// straight to the clamped target.
	/// </summary>
	private bool _FocusCam;

	Bounds PlayersBounds = new Bounds();

	private int LastPosZ = -1;

	private Glitch _CameraGlitch;
	public static float CameraGlitchTimer = 0;

	private CameraGlitch _EndingGlitch;
	public static float EndingGlitchAmount = 0;
	private float GlitchEffTimer;

	public static MyRgbSplit _MyRgbSplit;
	public static Blur _Blur;

	private MyNoise _MyNoise;
	private CRTEffect _CRTEffect;
	private Bloom _Bloom;
	private Blend _Blend;
	private Sharpen[] _Sharpen;
	private BrightnessContrastGamma _BrightnessContrastGamma;

    // Use this for initialization
    void Awake () {
		// The statics are set in Awake, so other scripts can use them from their own Start.
		// LateUpdate reads _Sharpen[0] and [1], so the camera needs at least two Sharpen
		// components.
		_Transform = transform;
		_Camera = _Transform.GetChild(0).GetComponent<Camera> ();
		_Camera_LocalTransform = _Camera.transform;
		_MyRgbSplit = _Camera.GetComponent<MyRgbSplit> ();
		_Blur = _Camera.GetComponent<Blur> ();

		if (Application.isMobilePlatform) {
			_Camera.orthographicSize = 20;
		} else {
			_Camera.orthographicSize = 40;
		}
		_Cam_Script = GetComponent<Cam> ();

		_CameraGlitch = _Camera.GetComponent<Glitch> ();
		_EndingGlitch = _Camera.GetComponent<CameraGlitch> ();
		_MyNoise = _Camera.GetComponent<MyNoise> ();
		_CRTEffect = _Camera.GetComponent<CRTEffect> ();
		_Bloom = _Camera.GetComponent<Bloom> ();
		_Blend = _Camera.GetComponent<Blend> ();
		_Sharpen = _Camera.GetComponents<Sharpen> ();
		_BrightnessContrastGamma = _Camera.GetComponent<BrightnessContrastGamma> ();
	}

	void LateUpdate () {
		// Quality 0 enables every effect. Quality -1 drops CRT and doubles the noise scale. Any
		// other value turns them all off.
		if (MainNetwork.ImageQuality == 0) {
			_MyNoise.enabled = true;
			_MyNoise.Scale = 0.035f;
			_CRTEffect.enabled = true;
			_Bloom.enabled = true;
			_MyRgbSplit.enabled = true;
			_Blend.enabled = true;
			_Sharpen [0].enabled = true;
			_Sharpen [1].enabled = true;
			_BrightnessContrastGamma.enabled = true;
		} else if (MainNetwork.ImageQuality == -1) {
			_MyNoise.enabled = true;
			_MyNoise.Scale = 0.07f;
			_CRTEffect.enabled = false;
			_Bloom.enabled = true;
			_MyRgbSplit.enabled = true;
			_Blend.enabled = true;
			_Sharpen [0].enabled = true;
			_Sharpen [1].enabled = true;
			_BrightnessContrastGamma.enabled = true;
		} else {
			_MyNoise.enabled = false;
			_CRTEffect.enabled = false;
			_Bloom.enabled = false;
			_MyRgbSplit.enabled = false;
			_Blend.enabled = false;
			_Sharpen [0].enabled = false;
			_Sharpen [1].enabled = false;
			_BrightnessContrastGamma.enabled = false;
		}

		// Same sampling as on first frame or resize, except the player band is taken at 20% of
		// screen height.
		if (OldScreenWidth != Screen.width || OldScreenHeight != Screen.height) {
			OldScreenWidth = Screen.width;
			OldScreenHeight = Screen.height;
			DefaultMinPlayerPosY = _Transform.position.y - _Camera.ScreenToWorldPoint (new Vector3 (10, Screen.height * 0.2f, _Camera.nearClipPlane)).y;
			DefaultCamBounds.x = _Transform.position.x - _Camera.ScreenToWorldPoint (new Vector3 (0, 0, _Camera.nearClipPlane)).x;
			DefaultCamBounds.y = _Transform.position.y - _Camera.ScreenToWorldPoint (new Vector3 (0, 0, _Camera.nearClipPlane)).y;
			DefaultCamOrtho = _Camera.orthographicSize;

		}

		// Example: DefaultCamBounds.y 40 at ortho 40 and a current ortho of 60 gives CamBounds.y
		// 60. MinPlayerPosY scales the same way.
		CamBounds.x = (DefaultCamBounds.x / DefaultCamOrtho) * _Camera.orthographicSize;
		CamBounds.y = (DefaultCamBounds.y / DefaultCamOrtho) * _Camera.orthographicSize;
		MinPlayerPosY = (DefaultMinPlayerPosY / DefaultCamOrtho) * _Camera.orthographicSize;

		if (MainNetwork.MyPlayer != null) {
			if (LastPosZ != Mathf.RoundToInt (MainNetwork.MyPlayer.position.z / 100) * 100) {
				LastPosZ = Mathf.RoundToInt (MainNetwork.MyPlayer.position.z / 100) * 100;
				foreach (Transform _T in LevelMaster._Transform) {
					if (Mathf.RoundToInt (_T.position.z) == LastPosZ) {
						LevelSettings _LevelSettings = _T.GetComponent<LevelSettings> ();
						LevelMaster._LevelData = _LevelSettings._LevelData;
						LevelMaster._Transform.GetComponent<LevelMaster>().Blocks_Color = _LevelSettings.Blocks_Color;
						LevelMaster._Transform.GetComponent<LevelMaster> ().BG_Blocks_Color = _LevelSettings.BG_Blocks_Color;
						LevelMaster._Transform.GetComponent<LevelMaster> ().Lava_Blocks_Color = _LevelSettings.Lava_Blocks_Color;
						LevelMaster._Transform.GetComponent<LevelMaster> ().Cam_Color = _LevelSettings.Cam_Color;
						LevelMaster._Transform.GetComponent<LevelMaster> ().Level_Name = _LevelSettings.Level_Name;

						LevelBounds = _LevelSettings.LevelBounds;

						FocusCam ();
						break;
					}
				}
			}

			float BestDeathY = 99999;
			PlayersBounds.size = Vector3.zero;
			PlayersBounds.center = Vector3.zero;
			// The first counted position becomes the box centre, so the world origin is not part
			// of the box.
			bool _Bounds_NotSet = true;

			foreach (MyFunctions.PlayerComponents _PC in MainNetwork.PlayersComponents) {
				if (_PC._PhotonView.isMine) {
					// A dead or parked player's ghost is framed instead, when it exists and is
					// above -9999.
					if (_PC._Player.isDead == false && _PC._Transform.position.y > -9999) {
						if (_Bounds_NotSet) {
							_Bounds_NotSet = false;
							PlayersBounds.center = _PC._Transform.position;
						}

						PlayersBounds.Encapsulate (_PC._Transform.position);

						if (BestDeathY > _PC._Transform.position.y) {
							BestDeathY = _PC._Transform.position.y;
						}
					} else if (_PC._Player.GhostPlayer != null) {
						if (_PC._Player.GhostPlayer.position.y > -9999) {
							if (_Bounds_NotSet) {
								_Bounds_NotSet = false;
								PlayersBounds.center = _PC._Player.GhostPlayer.position;
							}

							PlayersBounds.Encapsulate (_PC._Player.GhostPlayer.position);
						}
					}
				}
			}

			// With nothing framed, or all players dead, position and zoom hold.
			if (!_Bounds_NotSet && !MainNetwork.AllPlayersDead) {
				Vector3 _ToFollow = Vector3.zero;
				_ToFollow.x = Mathf.Clamp (PlayersBounds.center.x, LevelBounds.center.x - LevelBounds.extents.x + CamBounds.x - 10, LevelBounds.center.x + LevelBounds.extents.x - CamBounds.x + 10);
				// The upper y limit has 20 units of slack against 10 for the lower one, so the
				// camera can rise further past the level top.
				_ToFollow.y = Mathf.Clamp (PlayersBounds.center.y + 1, LevelBounds.center.y - LevelBounds.extents.y + CamBounds.y - 10, LevelBounds.center.y + LevelBounds.extents.y - CamBounds.y + 20);

				XSpeed = 3;
				// The speed itself is eased, so the camera accelerates smoothly. It ramps to 10
				// when the players' lowest point falls below the rig minus MinPlayerPosY.
				// Otherwise it uses 1.5 in level 4's normal rooms, 10 for the "Final4" event, or
				// 0.7.
				if (PlayersBounds.center.y - PlayersBounds.extents.y < _Transform.position.y - MinPlayerPosY) {
					YSpeed = Mathf.Lerp (YSpeed, 10, 5 * Time.deltaTime);
				} else if (LevelMaster.LevelIndex == 4 && !MainNetwork.MyPlayerScript.Current_LevelSettings.IsSpecialRoom) {
					YSpeed = Mathf.Lerp (YSpeed, 1.5f, 3 * Time.deltaTime);
				} else if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Final4") {
					YSpeed = Mathf.Lerp (YSpeed, 10, 3 * Time.deltaTime);
				} else {
					YSpeed = Mathf.Lerp (YSpeed, 0.7f, 3 * Time.deltaTime);
				}

				if (CamBounds.y > LevelBounds.extents.y + 10) {
					_ToFollow.y = LevelBounds.center.y;
				}
					
				if (CamBounds.x > LevelBounds.extents.x + 10) {
					_ToFollow.x = LevelBounds.center.x;
				}

				// Z follows the box centre directly; it is snapped to a 100 multiple further down.
				_Transform.position = new Vector3(Mathf.Lerp (_Transform.position.x, _ToFollow.x, Time.deltaTime * XSpeed), Mathf.Lerp (_Transform.position.y, _ToFollow.y, Time.deltaTime * YSpeed), PlayersBounds.center.z);
				if (_FocusCam) {
					_FocusCam = false;
					_Transform.position = new Vector3 (_ToFollow.x, _ToFollow.y, PlayersBounds.center.z);
				}

				// Zoom moves toward the fitted value at 2 units per second and is then capped at
				// 90.
				_Camera.orthographicSize = Mathf.MoveTowards (_Camera.orthographicSize, Mathf.Clamp (Mathf.Round (Mathf.Max (((DefaultCamOrtho / DefaultCamBounds.x) * (PlayersBounds.extents.x + 20)), ((DefaultCamOrtho / DefaultCamBounds.y) * (PlayersBounds.extents.y + 15))) * 10) / 10, minOrthographicSize, 999), 2 * Time.deltaTime);
				if (_Camera.orthographicSize >= 90) {
					_Camera.orthographicSize = 90;
				}
			}

		}

		_Transform.position = new Vector3 (_Transform.position.x, _Transform.position.y, Mathf.Round(_Transform.position.z / 100) * 100);

		// During a portal fade the shake is skipped, so CamFade's offset stays in place.
		if (Portal.PlayerIsPorting_Fade || Portal_Secret.PlayerIsPorting_Fade) {
			_Camera_LocalTransform.localPosition = new Vector3 (_Camera_LocalTransform.localPosition.x, _Camera_LocalTransform.localPosition.y, -70);
		} else {
			Shake_Timer = Mathf.Clamp (Shake_Timer - Time.deltaTime, 0, 999);
			Shake_LocalTimer -= Time.deltaTime;
			if (Shake_LocalTimer <= 0) {
				Shake_LocalTimer = 0.03f;
				Shake_LocalPos = Random.insideUnitCircle.normalized * Shake_Intensity;
			}

			// Every 0.03 s a new unit direction times Shake_Intensity is chosen. The outer Lerp
			// weights the offset by Shake_Timer*3, clamped to 1, so 0.1 s left gives 0.3. A
			// Vector2 assignment zeroes local z, which the next line restores to -70.
			_Camera_LocalTransform.localPosition = Vector2.Lerp (Vector2.zero, Vector2.Lerp (_Camera_LocalTransform.localPosition, Shake_LocalPos, 50 * Time.deltaTime), Shake_Timer * 3);
			_Camera_LocalTransform.localPosition = new Vector3 (_Camera_LocalTransform.localPosition.x, _Camera_LocalTransform.localPosition.y, -70);
		}

		if (MainNetwork.MyPlayerScript != null) {
			// In glitch-rotation levels with enemies, or in the ending scene, a 1 s glitch burst
			// fires every 4 to 15 random seconds.
			if (MainNetwork.MyPlayerScript.Current_LevelSettings.GlitchCamRot && (MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount > 0 || MainNetwork.IsEndingScene)) {
				GlitchEffTimer -= Time.deltaTime;
				if (GlitchEffTimer <= 0) {
					GlitchEffTimer = Random.Range (4f, 15f);
					CameraGlitchTimer = 1;
				}
			}
		}

		if (CameraGlitchTimer > 0) {

			if (!_CameraGlitch.enabled) {
				_CameraGlitch.enabled = true;
			}
			CameraGlitchTimer -= Time.deltaTime;

			// Each burst ends by rolling the camera to a random angle in ±15°. The roll is cleared
			// below in any level without GlitchCamRot.
			if (CameraGlitchTimer <= 0 && MainNetwork.MyPlayerScript != null) {
				if (MainNetwork.MyPlayerScript.Current_LevelSettings.GlitchCamRot) {
					_Camera_LocalTransform.localEulerAngles = new Vector3 (0, 0, Random.Range (-15f, 15f));
				}
			}
		} else {
			if (_CameraGlitch.enabled) {
				_CameraGlitch.enabled = false;
			}
		}

		if (MainNetwork.MyPlayerScript != null) {
			if (!MainNetwork.MyPlayerScript.Current_LevelSettings.GlitchCamRot) {
				_Camera_LocalTransform.localEulerAngles = Vector3.zero;
			}
		}

		if (EndingGlitchAmount > 0) {
			if (!_EndingGlitch.enabled) {
				_EndingGlitch.enabled = true;
			}
			_EndingGlitch.Intensity = EndingGlitchAmount;
		} else {
			if (_EndingGlitch.enabled) {
				_EndingGlitch.enabled = false;
			}
		}
	}

	public void FocusCam () {
		_FocusCam = true;
	}

	/// <summary>
	/// The caller starts this coroutine. Phase 0 raises fade alpha at 4 per second while sliding
	/// the camera toward CamDir*5. At 1.2, about 0.3 s, it teleports every locally owned player by
	/// RPC, spawns the portal effect unless the target is a villain room, and resets zoom. Phase 1
	/// fades back down from the opposite side.
	/// </summary>
	public IEnumerator CamFade(Vector3 TeleportTo, Color ColorToFade, Vector3 CamDir) {
		float Fade = 0;
		int State = 0;

		bool IsVillain = false;
		// The target room is found by the teleport z rounded to the nearest 100. A missing key
		// leaves IsVillain false.
		if (LevelMaster._LevelSettings_Hash.Contains (Mathf.RoundToInt (TeleportTo.z / 100) * 100)) {
			if (((LevelSettings)LevelMaster._LevelSettings_Hash [Mathf.RoundToInt (TeleportTo.z / 100) * 100]).Event == "Villain") {
				IsVillain = true;
			}
		}

		while (State != -1) {
			if (State == 0) {
				Fade += Time.deltaTime * 4;
				IngameGui.ScreenFadeColor = ColorToFade;
				IngameGui.ScreenFadeColor.a = Fade;

				_Camera_LocalTransform.localPosition = Vector3.Lerp (Vector3.zero, CamDir * 5, Fade);

				if (Fade >= 1.2f) {
					foreach (MyFunctions.PlayerComponents _PC in MainNetwork.PlayersComponents) {
						if (_PC._PhotonView.isMine) {
							_PC._PhotonView.RPC ("DoTeleportTo", PhotonTargets.All, TeleportTo);
						}
					}

					if (!IsVillain) {
						GameObject _tempPortalEff = (GameObject)Instantiate (Resources.Load ("Portal_SpawnEffect"), TeleportTo, Quaternion.identity);
						_tempPortalEff.GetComponent<Renderer> ().material.color = MainNetwork.MyPlayerScript._Color;
					}

					_Camera.orthographicSize = minOrthographicSize;
					State = 1;
				}

			}
			if (State == 1) {
				Fade -= Time.deltaTime * 4;
				IngameGui.ScreenFadeColor = ColorToFade;
				IngameGui.ScreenFadeColor.a = Fade;

				_Camera_LocalTransform.localPosition = Vector3.Slerp (Vector3.zero, -CamDir * 5, Fade);

				if (Fade <= 0) {
					State = -1;
				}
			}

			// Villain rooms override the fade every frame with black and LevelLoadFade 2.
			if (IsVillain) {
				IngameGui.ScreenFadeColor = Color.black;
				IngameGui.LevelLoadFade = 2;
			}

			yield return null;
		}
		// Clearing both flags lets LateUpdate resume shaking on the next frame.
		Portal.PlayerIsPorting_Fade = false;
		Portal_Secret.PlayerIsPorting_Fade = false;
		yield break;
	}
}
