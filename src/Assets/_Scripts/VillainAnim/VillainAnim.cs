using UnityEngine;
using System.Collections.Generic;

// The villain's scenes: Type is the scene (TXT.Villain_Text[Type]); 0/1 from a VillainStarter, 2 Snag defeated,
// 3 the virus, 4 the virus boss defeated, 5 the villain boss defeated, 6 the ending.
public class VillainAnim : MonoBehaviour {
	public Transform LeftHand;
	public Transform RightHand;

	PhotonView _PhotonView;
	Transform _Transform;
	int Type;
	List<MyFunctions.VillainText> Lines = new List<MyFunctions.VillainText>();

	int State;
	int TextLine;
	float Timer;
	GameObject _ChatMsg;

	void Start () {
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		LevelMaster.LevelObjects.Add(this.gameObject);

		if(_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length>0) {
			Type = (int)_PhotonView.instantiationData[0];
		}

		if(TXT.Villain_Text.Count == 0) TXT.LoadVillainText(0);
		if(Type < TXT.Villain_Text.Count) Lines = TXT.Villain_Text[Type];

		MainNetwork.IsVillainScene = true;
		IngameGui.VillainOverrideGui = 1.0f;
	}

	void Update () {
		_Transform.position = Vector3.Lerp(_Transform.position,new Vector3(MainNetwork.MyPlayer.position.x,MainNetwork.MyPlayer.position.y+12.0f,_Transform.position.z),7.0f*Time.deltaTime);

		// fade in
		if(State == 0) {
			Timer += Time.deltaTime;
			IngameGui.VillainBlackFadeAlpha = Mathf.Lerp(0.0f,171.0f/255.0f,Timer);
			if(Timer>=1.0f) {
				State = 1;
				Timer = 0.0f;
			}
		}

		// talk, a line every 4 seconds
		if(State == 1) {
			Timer -= Time.deltaTime;
			if(Timer<=0.0f) {
				Timer = 4.0f;
				if(_ChatMsg != null)
					Destroy(_ChatMsg);

				if(TextLine < Lines.Count) {
					_ChatMsg = Instantiate(Resources.Load("ChatMsg"),_Transform.position+Vector3.up*11.0f,Quaternion.identity) as GameObject;
					_ChatMsg.GetComponent<TextMesh>().text = Lines[TextLine].Text;
					_ChatMsg.GetComponent<TextMesh>().fontSize = 50;
					_ChatMsg.GetComponent<ChatMsg>().MaxLineLength = 35;
					_ChatMsg.GetComponent<ChatMsg>().DontDestroy = true;
					TextLine ++;
				}
				else {
					State = 2;
					Timer = 1.0f;
				}
			}
		}

		// fade out (the ending fades to black), then what comes next
		if(State == 2) {
			Timer -= Time.deltaTime;
			IngameGui.VillainBlackFadeAlpha = Mathf.Lerp(0.0f,171.0f/255.0f,Timer);
			if(Type == 6) IngameGui.EndingBlackFade = Mathf.Clamp01(1.0f-Timer);

			if(Timer<=0.0f && _PhotonView.isMine) {
				State = 3;
				if(Type == 1) {
					DoRPC("FinalGlitch_Form1","DoScale");
					DoRPC("FinalGlitch_Form1","DoStartFight");
				}
				if(Type == 2) {
					DoRPC("FinalGlitch_Form1","DoScale");
					DoRPC("FinalGlitch_Form1","DoStartForm2");
				}
				if(Type == 3) DoRPC("FinalGlitch_Virus","DoStartFlyAway");
				if(Type == 5) DoRPC("GlitchWorldInfection","DoStartType0");
				if(Type == 6) {
					MainNetwork._PhotonView.RPC("DoEndingScene",PhotonTargets.AllBuffered);

					ExitGames.Client.Photon.Hashtable _Health = new ExitGames.Client.Photon.Hashtable();
					foreach(MyFunctions.PlayerComponents x in MainNetwork.PlayersComponents) {
						_Health.Add(x._PhotonView.viewID.ToString()+"Health",0);
					}
					PhotonNetwork.room.SetCustomProperties(_Health);
				}

				ExitGames.Client.Photon.Hashtable _CustomProperties = new ExitGames.Client.Photon.Hashtable();
				_CustomProperties.Add("VillainStarter",null);
				PhotonNetwork.room.SetCustomProperties(_CustomProperties);
				PhotonNetwork.Destroy(this.gameObject);
			}
		}
	}

	void DoRPC(string _Name, string _RPC) {
		foreach(GameObject x in LevelMaster.LevelObjects) {
			if(x != null && x.name.Contains(_Name) && Mathf.Abs(x.transform.position.z-_Transform.position.z)<5.0f) {
				x.GetComponent<PhotonView>().RPC(_RPC,PhotonTargets.All);
				break;
			}
		}
	}

	public void KillEffect(string _hand) {
		Transform _Hand = (_hand.ToLower() == "left") ? LeftHand : RightHand;
		GameObject _Explosion = Instantiate(Resources.Load("Explosion"),_Hand.position,Quaternion.identity) as GameObject;
		_Explosion.GetComponent<Explosion>().Size = 10.0f;
		_Explosion.GetComponent<Explosion>()._Color = Color.white;
		_Explosion.GetComponent<Explosion>().Dmg = 0.0f;
		Cam.Shake_Timer = 0.3f;
		Cam.Shake_Intensity = 2.0f;
	}

	void OnDestroy () {
		if(_ChatMsg != null)
			Destroy(_ChatMsg);

		MainNetwork.IsVillainScene = false;
		IngameGui.VillainBlackFadeAlpha = 0.0f;
		IngameGui.VillainOverrideGui = 0.0f;
	}
}
