/*
 * Scripted villain ending for one level section, run only while the local player is within 5 units
 * of it on z. The owner starts it once the nearby GlitchWorldInfection object's Visibility reaches
 * 0.35, and StartAnim is synced to other clients. A State counter and Timer then step through a
 * villain chat message, a grab, and the faces flying upward while every player is pinned between
 * the hands. The owner then sends buffered RPCs to the nearby FinalEndingStuff object, removes the
 * infection and spawns "VillainAnim". Related objects are found by name and z distance in
 * LevelMaster.LevelObjects.
 */
using UnityEngine;

public class VillainEnding : MonoBehaviour {
	public float bla;
	public float bla2;
	PhotonView _PhotonView;

	//Visuals
	Transform _Transform;
	public Animation Faces_Animation;
	public Animation LeftHand_Animation;
	public Animation RightHand_Animation;
	public Transform Faces_Pivot;
	public Transform LeftHand_Pivot;
	public Transform RightHand_Pivot;
	public Material[] FaceMaterials;
	public Material[] HandsMaterials;
	public Renderer _LeftHandRenderer;
	public Renderer _RightHandRenderer;

	LevelSettings _LevelSettings;
	int State;
	float Timer;
	GameObject _ChatMsg;
	public Color TextColor;
	float FlyUp;
	public AudioSource Audio_Grab;
	public bool StartAnim;
	void Start () {
		_PhotonView = GetComponent<PhotonView>();
		LevelMaster.LevelObjects.Add(this.gameObject);

		_Transform = transform;
		_LeftHandRenderer.sharedMaterials = HandsMaterials;
		_RightHandRenderer.sharedMaterials = HandsMaterials;
		// The key is z rounded to the nearest 100; for example z = 347 gives 3.47, which rounds to
		// 3, giving key 300.
		_LevelSettings = LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z/100.0f)*100] as LevelSettings;

		//Animation
		LeftHand_Animation["anim1"].speed = 6.0f;
		RightHand_Animation["anim1"].speed = 6.0f;

		// Walks the grandchildren of the faces root. Any grandchild with a Renderer is also
		// expected to have a SkinnedMeshRenderer, because the quality line reads it without a
		// check.
		foreach(Transform x in Faces_Animation.transform) {
			foreach(Transform g in x) {
				if(g.GetComponent<Renderer>()) {
					g.GetComponent<Renderer>().sharedMaterials = FaceMaterials;
					g.GetComponent<SkinnedMeshRenderer>().quality = SkinQuality.Bone4;
				}
			}
		}
	}

	void LateUpdate () {
		if(Mathf.Abs(_Transform.position.z-MainNetwork.MyPlayer.position.z)<5.0f) {
			// Only the owner decides when to start. The loop stops at the first infection within 5
			// units on z, even if that infection is still below the threshold.
			if(_PhotonView.isMine && !StartAnim) {
				foreach(GameObject x in LevelMaster.LevelObjects) {
					if(x != null && x.name.Contains("GlitchWorldInfection") ) {
						if(Mathf.Abs(x.transform.position.z-_Transform.position.z)<5.0f) {
							if(x.GetComponent<GlitchWorldInfection>().Visibility>=0.35f) {
								StartAnim = true;
							}
							break;
						}
					}
				}
			}

			// Keeps the faces parked 1000 units right of and 150 units above the player until the
			// sequence starts.
			if(!StartAnim)	Faces_Pivot.position = MainNetwork.MyPlayer.position + Vector3.right*1000.0f + Vector3.up*150.0f;

			if(StartAnim) {
				// In states 0–3 the faces ease toward a point 12 units above the player. At 60 fps
				// each frame covers about 0.117 of the remaining distance.
				if(State < 4) Faces_Pivot.position = Vector3.Lerp(Faces_Pivot.position,MainNetwork.MyPlayer.position + Vector3.up*12.0f,7.0f*Time.deltaTime);
				else {
					// FlyUp grows by 10 per second and upward speed is 7×FlyUp, so one second into
					// state 4 the faces rise at 70 units/s. Shake reaches its cap of 5 at that
					// same point.
					FlyUp += 10.0f*Time.deltaTime;
					Faces_Pivot.position += Vector3.up*FlyUp*7.0f*Time.deltaTime;

					Cam.Shake_Timer = 0.2f;
					Cam.Shake_Intensity = Mathf.Clamp(FlyUp*0.5f,0.0f,5.0f);
					foreach(GameObject x in LevelMaster.LevelObjects) {
						if(x != null && x.name.Contains("GlitchWorldInfection") ) {
							if(Mathf.Abs(x.transform.position.z-_Transform.position.z)<5.0f) {
								x.GetComponent<GlitchWorldInfection>().VelocityDown = FlyUp;
								break;
							}
						}
					}
				}

				// The state blocks are checked in order within one frame, so a transition can fall
				// straight into the next block. The timings are 1 s, 1 s, 1 s, 2 s and then 8 s,
				// about 13 s from start to finish.
				if(State == 0) {
					Timer = 1.0f;
					State = 1;
				}

				if(State == 1) {
					Timer -= Time.deltaTime;
					if(Timer<=0.0f) {
						// Any earlier message is replaced rather than stacked.
						if(_ChatMsg != null)
							Destroy(_ChatMsg);

						_ChatMsg = Instantiate(Resources.Load("ChatMsg"),Faces_Pivot.position,Quaternion.identity) as GameObject;
						_ChatMsg.GetComponent<TextMesh>().text = "You are too slow! Hop On!";
						_ChatMsg.GetComponent<TextMesh>().color = TextColor;
						_ChatMsg.GetComponent<TextMesh>().fontSize = 50;
						_ChatMsg.GetComponent<ChatMsg>().MaxLineLength = 35;
						// The message is kept until this script removes it when State reaches 4.
						_ChatMsg.GetComponent<ChatMsg>().DontDestroy = true;
						_ChatMsg.GetComponent<TextOutline>().PassesCount = 16;
						_ChatMsg.GetComponent<TextOutline>().Size = 0.5f;
						_ChatMsg.GetComponent<ChatMsg>().VillainText = true;

						Timer = 1.0f;
						State = 2;
					}
				}

				if(State == 2) {
					Timer -= Time.deltaTime;
					if(Timer<=0.0f) {
						Timer = 1.0f;
						State = 3;
					}
				}

				if(State == 3) {
					LeftHand_Animation.CrossFade("holding",0.3f);
					RightHand_Animation.CrossFade("holding",0.3f);
					Timer -= Time.deltaTime;
					if(Timer<=0.0f) {
						Timer = 2.0f;
						State = 4;
						Audio_Grab.Play();
					}
				}

				if(State == 4) {
					Timer -= Time.deltaTime;
					if(Timer<=0.0f) {
						foreach(GameObject x in LevelMaster.LevelObjects) {
							if(x != null && x.name.Contains("FinalEndingStuff") ) {
								if(Mathf.Abs(x.transform.position.z-_Transform.position.z)<5.0f) {
									if(_PhotonView.isMine) {
										// AllBuffered also delivers the call to clients that join
										// later.
										x.GetComponent<PhotonView>().RPC("DoFadeToWhiteStart",PhotonTargets.AllBuffered);
									}
									break;
								}
							}
						}
						Timer = 8.0f;
						State = 5;
					}
				}

				if(State == 5) {
					Timer -= Time.deltaTime;
					if(Timer<=0.0f) {
						// State moves to 6 before any cleanup, so this block cannot run again.
						State = 6;
						foreach(GameObject x in LevelMaster.LevelObjects) {
							if(x != null && x.name.Contains("GlitchWorldInfection") ) {
								if(Mathf.Abs(x.transform.position.z-_Transform.position.z)<5.0f) {
									if(_PhotonView.isMine) PhotonNetwork.Destroy(x);
									break;
								}
							}
						}
						foreach(GameObject x in LevelMaster.LevelObjects) {
							if(x != null && x.name.Contains("FinalEndingStuff") ) {
								if(Mathf.Abs(x.transform.position.z-_Transform.position.z)<5.0f) {
									if(_PhotonView.isMine) {
										x.GetComponent<PhotonView>().RPC("DoFinalFinish",PhotonTargets.AllBuffered);
									}
									break;
								}
							}
						}
						// Spawns the follow-up object 9999 units to the right, with instantiation
						// data 6.
						PhotonNetwork.InstantiateSceneObject("VillainAnim", transform.position + Vector3.right*9999.0f, Quaternion.identity, 0,new object[]{6});
						PhotonNetwork.Destroy(this.gameObject);
					}
				}
			}

			// Places the message 11 units above the faces, at the level's Zpos minus 46.
			if(_ChatMsg != null) _ChatMsg.transform.position = new Vector3(Faces_Animation.transform.position.x,Faces_Animation.transform.position.y+11.0f,_LevelSettings.Zpos-46.0f);

			if(State>=4) {
				int id = 0;
				// Each player is placed 2.11 units above the midpoint between the hands and
				// flattened to the level's Zpos. The x offsets by list index are −0.5, −3, 2 and
				// 4; a fifth or later player gets no offset. The player's animation transform is
				// moved to the same position.
				foreach(MyFunctions.PlayerComponents y in MainNetwork.PlayersComponents) {
					Vector3 bla = Vector3.zero;
					if(id == 0) bla.x = -0.5f;
					if(id == 1) bla.x = -3.0f;
					if(id == 2) bla.x = 2.0f;
					if(id == 3) bla.x = 4.0f;
					y._Transform.position = Vector3.Lerp(LeftHand_Animation.transform.position,RightHand_Animation.transform.position,0.5f) + Vector3.up*2.11f + (Vector3)bla;
					y._Transform.position = new Vector3(y._Transform.position.x, y._Transform.position.y ,_LevelSettings.Zpos);
					y._Player._Animation.transform.position = y._Transform.position;
					id ++;
				}
				MainNetwork.IsEndingSceneAlsoPlayersDownTakeDmg = true;
				_LevelSettings.GlitchCamRot = false;

				if(_ChatMsg != null)
					Destroy(_ChatMsg);

				// Hands sit 7.31 units either side of the faces while holding. They spread to 28.9
				// during state 3 and rest at 18.9 otherwise.
				LeftHand_Pivot.position = Faces_Pivot.position + new Vector3(-7.31f,-13.0f,0.0f);
				RightHand_Pivot.position = Faces_Pivot.position + new Vector3(7.31f,-13.0f,0.0f);
			}
			else {
				if(State == 3) {
					LeftHand_Pivot.position = Faces_Pivot.position + new Vector3(-28.9f,-6.3f,0.0f);
					RightHand_Pivot.position = Faces_Pivot.position + new Vector3(28.9f,-6.3f,0.0f);
				}
				else {
					LeftHand_Pivot.position = Faces_Pivot.position + new Vector3(-18.9f,-6.3f,0.0f);
					RightHand_Pivot.position = Faces_Pivot.position + new Vector3(18.9f,-6.3f,0.0f);
				}
			}

			Audio_Grab.transform.position = Faces_Animation.transform.position;
		}
	}

	void CurrentFace(string _FaceName) {
		foreach(Transform x in Faces_Animation.transform) {
			if(x.gameObject.name.ToLower() == _FaceName.ToLower()) {
				x.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Only StartAnim is synced. Each client advances State from its own timers.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(this._Transform != null) {
			if (stream.isWriting) {
				stream.SendNext(StartAnim);
			}	
			else {
				StartAnim = (bool)stream.ReceiveNext();
			}
		}
	}
}
