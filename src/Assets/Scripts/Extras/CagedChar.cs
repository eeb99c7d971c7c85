/*
 * Shows a caged playable character that sways and sometimes calls for help until that character is
 * unlocked. Start reads the name from the Photon instantiation data and finds its index among the
 * Player prefab's animation pivot children to offset animation phases. It then loads the frame
 * textures and spawns 20 glitch planes. If the saved unlock list already holds the name, the cage
 * is moved out of view and disabled. Setting the static JustUnlocked to this name switches Update
 * into an eight-second upward spiral with particles, after which the cage is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class CagedChar : MonoBehaviour {

	public static float AudioVolume = 1f;

	public static string JustUnlocked = string.Empty;
	private string CharName = string.Empty;

	private Vector3 StartPos = Vector3.zero;

	private Transform _Transform;

	public Renderer Char_Renderer;

	private PhotonView _PhotonView;

	private int CharNumb;

	private Texture[] CharTextures;

	private float ChatTimer;

	private GameObject _ChatMsg;

	public AudioSource Audio_Chat;

	private float Timer;

	private List<GameObject> GlitchPlanes = new List<GameObject>();

	public ParticleSystem JustUnlockedParticles;

	// Use this for initialization
	private void Start () {
		_PhotonView = GetComponent<PhotonView>();

		if(_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
			CharName = (string)_PhotonView.instantiationData[0];

		// Each cage clears the shared JustUnlocked when it starts, so a value left from earlier is
		// dropped whenever a cage starts.
		JustUnlocked = string.Empty;

		_Transform = transform;

		CharNumb = 0;
		foreach(Transform _Son in ((GameObject)Resources.Load("Player")).GetComponent<Player>()._Animation_Pivot){
			if(_Son.gameObject.name.ToLower() == CharName.ToLower())
				break;

			// If no child matches, CharNumb ends equal to the child count; it only shifts
			// animation phases.
			CharNumb++;
		}

		Object[] CharTexturesObj = Resources.LoadAll("MapPlayerAnim/" + CharName, typeof(Texture));
		CharTextures = new Texture[CharTexturesObj.Length];
		for(int i = 0; i < CharTexturesObj.Length; i++){
			CharTextures[i] = (Texture)CharTexturesObj[i];
		}

		Char_Renderer.material.mainTexture = CharTextures[0];

		for(int i = 20; i > 0; i--){
			GameObject _GameObject = Instantiate(Resources.Load("CagedChar_GlitchPlane"), _Transform.position, Quaternion.identity) as GameObject;
			_GameObject.GetComponent<GlitchPlane>().Target = _Transform;
			GlitchPlanes.Add(_GameObject);
		}

		StartPos = _Transform.position;

		LevelMaster.LevelObjects.Add(gameObject);

		// A missing save entry loads as an empty list, which leaves the cage active.
		List<string> UnlockedCharsLists = ES3.Load<List<string>>("UnlockedChars_V2", new List<string>(), MainNetwork._ES3Settings);

		for(int i = 0; i < UnlockedCharsLists.Count; i++){
			if(CharName.ToLower() == UnlockedCharsLists[i].ToLower()){
				_Transform.position = StartPos + Vector3.up * 9999f;

				foreach(GameObject _GameObject in GlitchPlanes){
					Destroy(_GameObject);
				}

				GlitchPlanes.Clear();

				this.enabled = false;
			}	
		}
	}
	
	// Update is called once per frame
	private void Update () {
		if(JustUnlocked == string.Empty || (JustUnlocked.ToLower() != CharName.ToLower())){
			_Transform.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(-40f, 40f, Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 0.3f + CharNumb * 0.2f, 1f))));
			_Transform.position = StartPos + Vector3.up * (-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time + CharNumb * 0.2f, 1f)));

			Char_Renderer.material.color = Color.HSVToRGB(Mathf.Repeat(Time.time * 0.01f + CharNumb * 0.2f, 1f), 1f, 1f);
			// Repeat over Length - 1 followed by rounding keeps the index within 0 to Length - 1,
			// e.g. 5 textures give indices 0 to 4.
			Char_Renderer.material.mainTexture = CharTextures[Mathf.RoundToInt(Mathf.Repeat(Time.time * 15f + CharNumb * 5f, CharTextures.Length - 1))];

			// Until the room has a VillainStarter property, the timer is reset every frame, so
			// chat only starts once that property exists.
			if(!PhotonNetwork.room.CustomProperties.ContainsKey("VillainStarter"))
				ChatTimer = Random.Range(1f, 12f);

			ChatTimer -= Time.deltaTime;
			if(ChatTimer <= 0f){
				ChatTimer = Random.Range(8f, 25f);

				Audio_Chat.volume = AudioVolume;
				Audio_Chat.pitch = Random.Range(0.5f, 0.9f);
				Audio_Chat.Play();

				if(_ChatMsg != null){
					Destroy(_ChatMsg);
				}
				_ChatMsg = Instantiate(Resources.Load("ChatMsg"), _Transform.position + Vector3.up * 2f, Quaternion.identity) as GameObject;
				_ChatMsg.GetComponent<TextMesh>().color = Char_Renderer.material.color;
				_ChatMsg.GetComponent<TextMesh>().fontSize = 23;

				List<string> _Texts = new List<string>();
				_Texts.Add("Help me!");
				_Texts.Add("Help me..");
				_Texts.Add("Uh.. ohh...");
				_Texts.Add("please free me...");
				_Texts.Add("i can not move");
				_Texts.Add("can't take it...");
				_Texts.Add("i have to poo...");
				_Texts.Add("it hurts!");
				_Texts.Add("i feel numb");
				_Texts.Add("uhhh...");
				_Texts.Add("It's so boring here!");
				_Texts.Add("get me out of here!");

				_ChatMsg.GetComponent<TextMesh>().text = _Texts[Random.Range(0, _Texts.Count)];
			}
		}
		else{

			// Glitch planes are removed once, on the first unlocked frame.
			if(GlitchPlanes.Count > 0){
				foreach(GameObject _GameObject in GlitchPlanes){
					Destroy(_GameObject);
				}

				GlitchPlanes.Clear();
			}

			Char_Renderer.material.color = Color.HSVToRGB(Mathf.Repeat(Time.time * 0.01f + CharNumb * 0.2f, 1f), 1f, 1f);
			Char_Renderer.material.mainTexture = CharTextures[Mathf.RoundToInt(Mathf.Repeat(Time.time * 15f + CharNumb * 5f, CharTextures.Length - 1))];

			JustUnlockedParticles.startColor = Char_Renderer.material.color;
			if(!JustUnlockedParticles.isPlaying)
				JustUnlockedParticles.Play();

			Timer += Time.deltaTime;
			if(Timer < 8f){
				// The character circles at radius 2*Timer while rising by Timer squared, e.g. at
				// Timer 2 it is 4 units out and 4 units up.
				_Transform.position = StartPos + Quaternion.Euler(0f, 0f, 360f * Mathf.Repeat(Time.time * 0.7f, 1f)) * Vector3.right * 2f * Timer + Vector3.up * Timer * Timer;
				_Transform.Rotate(0f, 0f, 860f * Time.deltaTime, Space.Self);
			}
			else{
				// After 8 seconds it is parked far above instead of being destroyed.
				_Transform.position = StartPos + Vector3.up * 9999f;
			}
		}
	}
}
