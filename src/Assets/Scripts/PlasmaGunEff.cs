/*
 * Moves a networked plasma shot in a straight line in the XY plane. On its owner, it broadcasts a
 * burst of three electric arcs every 0.75 s and destroys itself after 7 s. DoElectricGunX runs on
 * every client and spawns each arc as a child of the shot.
 */
using UnityEngine;

public class PlasmaGunEff : MonoBehaviour {
	
	Transform _Transform;
	PhotonView _PhotonView;
	
	Vector3 _Dir;

	float Timer = 0f;
	float DestroyTimer = 7f;
	
	// Use this for initialization
	void Start () {
		_Transform = transform;
		_PhotonView = GetComponent<PhotonView>();
		
		if(_PhotonView.instantiationData != null)
		if(_PhotonView.instantiationData.Length > 0)
		{
			_Dir = (Vector3) _PhotonView.instantiationData[0];
		}
		
		// Zeroing z keeps the flight in the XY plane; without instantiation data the direction
		// stays zero, so the shot does not move.
		_Dir.z = 0f;
		_Dir = _Dir.normalized;
	}
	
	// Update is called once per frame
	void Update () {
		if(MainNetwork.GamePaused)
		{
			return;
		}
		
		_Transform.position = _Transform.position + _Dir * 7f * Time.deltaTime;
		
		if(_PhotonView.isMine)
		{
			Timer -= Time.deltaTime;
			if(Timer <= 0f)
			{
				Timer = 0.75f;
				
				float _Rot = 360f * Random.value;
				// Timer starts at 0, so the first burst fires on the first unpaused frame; each
				// arc is turned 90 to 150 degrees from the previous one, and only the third plays
				// sound.
				_Rot += Random.Range(90f,150f);
				_PhotonView.RPC("DoElectricGunX",PhotonTargets.All, _Rot,Random.Range(0,99999),false);
				
				_Rot += Random.Range(90f,150f);
				_PhotonView.RPC("DoElectricGunX",PhotonTargets.All, _Rot,Random.Range(0,99999),false);

				_Rot += Random.Range(90f,150f);
				_PhotonView.RPC("DoElectricGunX",PhotonTargets.All, _Rot,Random.Range(0,99999),true);
			}
			
			DestroyTimer -= Time.deltaTime;
			if(DestroyTimer <= 0f)
			{
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}



	
	[PunRPC] void DoElectricGunX(float _Rot, int _rnd, bool _DoSound)
	{
		GameObject _ElectricGun = (GameObject)(Instantiate(Resources.Load("ElectricGun"),_Transform.position,Quaternion.identity));
		
		_ElectricGun.transform.parent = _Transform;
		_ElectricGun.transform.localScale = Vector3.one * 0.4f;
		
		ElectricGun EG = _ElectricGun.GetComponent<ElectricGun>();
		
		EG._rnd = _rnd;
		EG._Rot = _Rot;
		// Each client picks its own value here, while the rotation and seed come from the owner.
		EG._HSV_Value = Random.value;
		
		EG.isMine = _PhotonView.isMine;
		
		EG.Dmg = 2f;
		EG._DoSound = _DoSound;
		
		EG._Audio.volume = 0.3f;
		EG._Audio.pitch = 0.8f;
	}
}
