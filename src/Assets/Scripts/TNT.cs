/*
 * Drives a thrown bomb across the network: the owning client moves it with gravity and spin,
 * sweeps for a hit, sticks it to what it hit, and counts down three seconds. Other clients only
 * ease toward the position, rotation and timer streamed by OnPhotonSerializeView. Every client
 * runs the squash-and-stretch scale and the rising beeps from the shared Timer. When the owner's
 * copy is destroyed, OnDestroy asks the master client to run the explosion at the last position.
 */
using UnityEngine;

public class TNT : MonoBehaviour {
	
	private Transform _Transform;
	
	private PhotonView _PhotonView;
	public Transform Icon_Transform;
	private Renderer Icon_Renderer;
	
	public ParticleSystem _Particles;
	private float Gravity;
	private Transform StickingTransform;
	private Vector3 StickingLocalPoint = Vector3.zero;
	private bool StartTimer;
	/// <summary>
	/// Seconds left after sticking. It is streamed to other clients, so their scale pulse and beeps
	/// follow the owner's countdown.
	/// </summary>
	private float Timer = 3;
	/// <summary>
	/// Last whole second beeped. It starts high so the first frame records 4 without beeping.
	/// </summary>
	private int CountDown = 99;
	
	private RaycastHit hit;
	
	private int _PlayerID;
	public AudioSource Audio_Beep;
	
	private Vector3 NewPos = Vector3.zero;
	private float NewRot;
	
	public Vector3 Dir = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		_PhotonView = GetComponent<PhotonView>();
		
		// Slot 0 carries the throw direction and slot 1 the thrower's view ID, which is used below
		// to tint the icon and particles.
		if(_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
		{
			Dir = (Vector3)_PhotonView.instantiationData[0];
			_PlayerID = (int)_PhotonView.instantiationData[1];
		}
		
		_Transform = transform;
		
		Icon_Renderer = Icon_Transform.GetComponent<Renderer>();
		Icon_Transform.localPosition = new Vector3(Icon_Transform.localPosition.x, Icon_Transform.localPosition.y, -13);
		
		NewPos = _Transform.position;
		NewRot = _Transform.localEulerAngles.z;
		
		if((PhotonView.Find(_PlayerID)) != null)
		{
			Color _Color = PhotonView.Find(_PlayerID).GetComponent<Player>()._Color;
			
			Icon_Renderer.materials[0].color = _Color;
			Icon_Renderer.materials[0].SetColor("_ASEOutlineColor", _Color * 0.3f);
			
			_Particles.startColor = Color.Lerp(Color.white, _Color, 0.5f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(MainNetwork.GamePaused) return;
		else if(_PhotonView.isMine)
		{
			if(StickingTransform == null)
			{
				// Fall speed grows by 1 per second and is capped at 10, so the downward term tops
				// out at 80 units per second.
				Gravity = Mathf.Clamp(Gravity + Time.deltaTime, 0, 10);
				
				_Transform.position = _Transform.position + Dir.normalized * 16 * Time.deltaTime - Vector3.up * Gravity * 8 * Time.deltaTime;
				_Transform.Rotate(0, 0, 500 * Time.deltaTime, Space.Self);
				
				// The sweep starts 30 units back along z and runs 35.5 units forward, so it
				// catches colliders overlapping the bomb's x/y anywhere in that depth range.
				if(Physics.SphereCast(_Transform.position - new Vector3(0, 0, 30), 0.5f, Vector3.forward, out hit, 24 + 10 + 1.5f, LayerMask.GetMask(new string[] {"Default", "EnemyHitBox", "Lava"})))
				{
					StickingTransform = hit.collider.transform;
					// The hit point is stored in the collider's local space, so the bomb follows
					// that object if it moves.
					StickingLocalPoint = StickingTransform.InverseTransformPoint(_Transform.position);
					StartTimer = true;
					
					if(hit.collider.gameObject.layer == 10) //lava
					{
						// Destroying here skips the fuse, and OnDestroy still requests the
						// explosion.
						PhotonNetwork.Destroy(gameObject);
					}
				}
			}
			else
			{
				_Transform.position = StickingTransform.TransformPoint(StickingLocalPoint);
				Dir = Vector3.zero;
				Gravity = 0;
			}
			
			if(StartTimer)
			{
				Timer -= Time.deltaTime;
				if(Timer <= 0)
				{
					PhotonNetwork.Destroy(gameObject);
				}
			}
		}
		else
		{
			// Remote copies glide a tenth of the gap per 1/10 s toward the last received values
			// instead of snapping.
			_Transform.position = Vector3.Lerp(_Transform.position, NewPos, 10 * Time.deltaTime);
			_Transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(_Transform.localEulerAngles.z, NewRot, 10 * Time.deltaTime));
		}
		
		
		// The wobble grows as the fuse burns: the amplitude is (3 - Timer) * 0.3, which is 0 at
		// Timer 3 and 0.9 at 0, so the scale swings 0.55 to 1.45. The 0.5 phase offset makes x and
		// y alternate.
		_Transform.localScale = new Vector3(1 + (-0.5f + Mathf.PingPong(Time.time*9, 1)) * (3-Timer)*0.3f,
											1 + (-0.5f + Mathf.PingPong(Time.time*9 + 0.5f, 1)) * (3-Timer)*0.3f,
											1);

		
		// Beeps once per whole second. At Timer 2.9, FloorToInt(3.9) = 3 gives pitch 1.0, then 2
		// gives 1.1 and 1 gives 1.2.
		if(Timer > 0 && Mathf.FloorToInt(Timer + 1) < CountDown)
		{
			CountDown = Mathf.FloorToInt(Timer + 1);
			
			if(Timer < 3)
			{
				Audio_Beep.pitch = 1 + (3-CountDown) * 0.1f;
				Audio_Beep.Play();
			}
		}
	}
	void OnDestroy()
	{
		if(_PhotonView.isMine)
		MainNetwork._PhotonView.RPC("DoTNTExplosion", PhotonTargets.MasterClient, new object[] {_Transform.position, _PlayerID});
	}
	
	/// <summary>
	/// The send and receive order must match: position, z rotation, timer. The null check skips the
	/// call before Start has cached the transform.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		if(_Transform != null) {
			if (stream.isWriting) {
				stream.SendNext(_Transform.position);
				stream.SendNext(_Transform.localEulerAngles.z);
				stream.SendNext(Timer);
			}else{
				NewPos = (Vector3) stream.ReceiveNext();
				NewRot = (float) stream.ReceiveNext();
				Timer = (float) stream.ReceiveNext();
			}
		}
	}
}
