/*
 * A networked pickup shows an item icon and bounces in place until a player comes within 2 units.
 * It then follows that player until the master client finds a LostItemNpc within 6 units whose
 * LostItem equals its name, and then flies into that NPC and is destroyed. State holds the phase:
 * 0 bounce, 10 follow, 20 deliver, -1 waiting for an RPC. Phase changes go through the
 * FollowPlayer and ReceiveNpc RPCs so every client switches together. Items with a positive
 * VanishTime are destroyed by the master client once that many seconds have passed since the level
 * started.
 */
using UnityEngine;

public class LostItem : MonoBehaviour {
	
	public string LostItemName=string.Empty;
	public int VanishTime;
	
	public Transform IconTex_Transform;
	private Renderer IconTex_Renderer;
	
	public TextMesh VanishTimer_TextMesh;
	
	private MyCharController _MyCharController;
	private SphereCollider _SphereCollider;
	
	private PhotonView _PhotonView;
	private Transform _Transform;
	private Color _Color;
	private LevelSettings _LevelSettings;
	
	private Vector3 StartPos;
	
	private int State;
	
	private float Jump;
	private float Rot;
	private int RotDir=1;
	
	private Transform ToFollow;
	private float FollowSpeed=1;
	
	float Rnd=1;
	void Start () {
	
		_PhotonView = GetComponent<PhotonView>();
		
		// Each string entry is "Key:Value" and the part after the first colon is kept, so
		// "VanishTime:30" gives 30.
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length>0){
			foreach (object obj in _PhotonView.instantiationData){
				
				if (obj.GetType().ToString()=="System.String"){
					if (((string)obj).Contains("LostItemName")){
						LostItemName = ((string)obj).Split(':')[1];
					}
					if (((string)obj).Contains("VanishTime")){
						VanishTime=int.Parse(((string)obj).Split(':')[1]);
					}
				}
			}
		}
		
		_Transform = transform;
		LevelMaster.LevelObjects.Add(gameObject);
		
		_MyCharController = GetComponent<MyCharController>();
		
		_SphereCollider = GetComponent<SphereCollider>();
		// The collider starts at radius 0 and grows only while the item lags far behind the player
		// it follows.
		_SphereCollider.radius = 0;
		
		IconTex_Renderer = IconTex_Transform.GetComponent<Renderer>();
		Texture2D LostItemTex = (Texture2D)Resources.Load("ItemIcons/"+LostItemName);
		IconTex_Renderer.materials[0].SetTexture("_MainTexture",LostItemTex);
		IconTex_Renderer.materials[1].mainTexture = LostItemTex;
		
		// Seeding from the rounded position sum gives the same hue on every client for an item at
		// the same spot; (10.2, 3.4, 100) sums to 113.6, giving seed 114. The generator is then
		// reseeded from the clock.
		Random.InitState(Mathf.RoundToInt(_Transform.position.x+_Transform.position.y+_Transform.position.z));
		_Color = Color.HSVToRGB(Random.value,1,1);
		
		IconTex_Renderer.materials[0].color = _Color;
		
		Random.InitState(Mathf.RoundToInt(Time.time*1000));
		
		IconTex_Transform.localPosition = new Vector3(0,0,-1);
		// Icon width follows the texture's aspect ratio, so a 128×64 texture gives 6 by 3.
		IconTex_Transform.localScale = new Vector3(3*(((float)LostItemTex.width)/(LostItemTex.height)),3, 1);
		
		StartPos = _Transform.position;
		
		VanishTimer_TextMesh.text = string.Empty;
		
		Rnd = Random.Range(0.8f,1.2f);
		
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash [Mathf.RoundToInt(_Transform.position.z/100)*100];
	}
	
	void Update () {
		
		// Elapsed seconds are the truncated network time minus LevelStarted, wrapped by Repeat
		// into 0..0xFFFFFF. With a start of 1000 and time 1012.7, elapsed is 12, and a VanishTime
		// of 30 shows 18.
		if (VanishTime > 0 && (int)PhotonNetwork.room.CustomProperties ["LevelStarted"] != -1) {
			VanishTimer_TextMesh.text = (VanishTime - Mathf.Repeat((int)PhotonNetwork.time - (int)PhotonNetwork.room.CustomProperties ["LevelStarted"],0xFFFFFF)).ToString();
			if (PhotonNetwork.isMasterClient && Mathf.Repeat((int)PhotonNetwork.time - (int)PhotonNetwork.room.CustomProperties ["LevelStarted"],0xFFFFFF) > VanishTime) {
				PhotonNetwork.Destroy(gameObject);
			}
		}
		
		
		
		if (State == 0) {
			
			// Jump loses 30 per second. When the icon's bottom reaches rest height it bounces at
			// an integer 8–11, or 10–16 with 30% odds, and tilts 5–29 degrees to alternating
			// sides.
			Jump -= 30*Time.deltaTime;
			
			_Transform.localEulerAngles = new Vector3(0,0,Mathf.LerpAngle(_Transform.localEulerAngles.z, Rot, Time.deltaTime*2));
			
			_Transform.position = _Transform.position + Vector3.up * Jump * Time.deltaTime;
			
			if (_Transform.position.y <= StartPos.y-0.5f + IconTex_Transform.localScale.y*0.5f) {
				_Transform.position = new Vector3(_Transform.position.x,StartPos.y-0.5f + IconTex_Transform.localScale.y*0.5f, _Transform.position.z);
				Jump = Random.Range(8,12);
				if (Random.value < 0.3f) {
					Jump = Random.Range(10,17);
				}
				
				RotDir *= -1;
				Rot = Random.Range(5,30)*RotDir;
				
			}
			
			foreach (MyFunctions.PlayerComponents _player in MainNetwork.PlayersComponents) {
				if (Vector3.Distance(_Transform.position, _player._Transform.position) <= 2) {
					// State -1 stops further checks here until FollowPlayer sets 10. AllBuffered
					// lets clients that join later replay it.
					State = -1;
					
					_PhotonView.RPC("FollowPlayer", PhotonTargets.AllBuffered, new object[] {(int)_player._PhotonView.viewID});
					break;
				}
			}
		}
		
		if (State == 10) {
			// Only the master client destroys an item whose player is gone; other clients wait for
			// that destroy.
			if (ToFollow == null) {
				if (PhotonNetwork.isMasterClient) {
					PhotonNetwork.Destroy(gameObject);
					State = -1;
					return;
				}
			}
			_Transform.localScale = Vector3.Lerp(_Transform.localScale, Vector3.one*0.75f, 4*Time.deltaTime);
			
			_Transform.localEulerAngles = new Vector3(0,0,-10+Mathf.PingPong(Time.time,1)*20);
			_Color = new Color(_Color.r, _Color.g, _Color.b, Mathf.Lerp(_Color.a,1,4*Time.deltaTime));
			
			// While the level still has enemies, the icon is tinted 60% toward the camera colour.
			if (_LevelSettings.EnemyCount <= 0) {
				IconTex_Renderer.materials[0].color = _Color;
			} else {
				IconTex_Renderer.materials[0].color = Color.Lerp (_Color, _LevelSettings.Cam_Color, 0.6f);
			}
			
			// Beyond 6 units (no enemies left) or 20 units (enemies left), speed ramps up toward 1
			// at 2 per second and the collider grows. Otherwise speed ramps down.
			if (_LevelSettings.EnemyCount <= 0 && Vector2.Distance(ToFollow.position, _Transform.position) > 6 ||
				_LevelSettings.EnemyCount > 0 && Vector2.Distance(ToFollow.position, _Transform.position) > 20
				) {
					
					_SphereCollider.radius += Time.deltaTime;
					
					if (_SphereCollider.radius >= 1.5f*Rnd) {
						_SphereCollider.radius = 1.5f;
					}
					
					FollowSpeed = Mathf.Clamp01(FollowSpeed += 2*Time.deltaTime);
				} else {
						FollowSpeed = Mathf.Clamp01(FollowSpeed -= 2*Time.deltaTime);
				}
			
			
				// The item heads for a point Rnd units above the player at up to 20·Rnd units per
				// second.
				_MyCharController.Move( (ToFollow.position + Vector3.up*Rnd - _Transform.position).normalized * FollowSpeed*20*Rnd*Time.deltaTime);
			
			
			// A depth gap over 5 puts the item next to the player with a random offset of up to 1,
			// then resets the collider and reloads the level settings for the new depth.
			if (Mathf.Abs(_Transform.position.z-ToFollow.position.z) > 5) {
				_Transform.position = ToFollow.position + new Vector3(Random.Range(-1f,1),Random.Range(-1f,1f),0);
				_SphereCollider.radius = 0;
				_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash [Mathf.RoundToInt(_Transform.position.z/100)*100];
			}
			
			if (PhotonNetwork.isMasterClient) {
				foreach (Transform _npc in LostItemNpc.LostItemNpcList) {
					if (_npc != null && 
					    Vector3.Distance(_npc.position, _Transform.position) < 6 &&
					    LostItemName == _npc.GetComponent<LostItemNpc>().LostItem) {
						State = -1;
						
						_PhotonView.RPC("ReceiveNpc", PhotonTargets.All,new object[] {_npc.GetComponent<PhotonView>().viewID});
						break;
					}
				}
			}
		}
		
		if (State == 20) {
			float _speed = 2;
			
			// Spins 800°/s while easing toward the NPC. Within 1 unit the master client sends
			// Received (buffered) and JustReceived, then destroys the item.
			_Transform.Rotate(0,0,800*Time.deltaTime,Space.Self);
			
			_Transform.position = Vector3.Lerp(_Transform.position, ToFollow.position, _speed*Time.deltaTime);
			_Transform.localScale = Vector3.Lerp(_Transform.localScale, Vector3.one*0.6f, _speed*Time.deltaTime);
			
			if (PhotonNetwork.isMasterClient) {
				if (Vector3.Distance(ToFollow.position, _Transform.position) < 1) {
					State = -1;
					ToFollow.GetComponent<PhotonView>().RPC("Received", PhotonTargets.AllBuffered);
					ToFollow.GetComponent<PhotonView>().RPC("JustReceived", PhotonTargets.All);
					PhotonNetwork.Destroy(gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Vanish particles spawn only for items still on a timer; FollowPlayer sets VanishTime to -1,
	/// so picked-up items skip this.
	/// </summary>
	void OnDestroy()
	{
		if (VanishTime > 0) {
			GameObject _Particle = (GameObject)Instantiate(Resources.Load("LostItemVanishParticles"), transform.position-Vector3.forward*10, Quaternion.identity);
			_Particle.transform.GetComponent<ParticleSystem>().startColor = IconTex_Renderer.materials[0].color;
			Destroy(_Particle,5);
			
			print(LostItemName+"Vanished after:"+VanishTime);
		}
	}
	
	/// <summary>
	/// PlayerID is the player's PhotonView view ID; setting VanishTime to -1 cancels the vanish
	/// timer on every client.
	/// </summary>
	[PunRPC]
	void FollowPlayer(int PlayerID)
	{
		State = 10;
		ToFollow = PhotonView.Find(PlayerID).transform;
		_Transform.localScale = Vector3.one*1.5f;
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash [Mathf.RoundToInt(_Transform.position.z/100)*100];
		VanishTime = -1;
		VanishTimer_TextMesh.text = string.Empty;
	}
	
	/// <summary>
	/// NpcID is the NPC's view ID; from here the item flies into that NPC.
	/// </summary>
	[PunRPC]
	void ReceiveNpc(int NpcID)
	{
		State = 20;
		ToFollow = PhotonView.Find(NpcID).transform;
		_Transform.localScale = Vector3.one*1.0f;
	}
}
