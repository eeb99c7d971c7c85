/*
 * A falling object whose owner speeds it downward and destroys it after 1.2 seconds or on first
 * contact. On destruction, the owner asks MainNetwork to run a networked explosion. Other clients
 * smooth toward the streamed position, and every client spins the object.
 */
using System.Collections.Generic;
using System.Globalization;
using ExitGames.Client.Photon;
using UnityEngine;

public class ExplosivePooper : MonoBehaviour
{
	//Photon
	PhotonView _PhotonView;
	
	//Components
	Transform _Transform;
	
	public ParticleSystem _Particles;
	
	//Other
	public float bla = 1.0f;
	
	Vector3 NewPos = Vector3.zero;
	
	float Speed = 5;
	int RotDir = 1;
	
	float Timer = 1.2f;
	
	
	void Start(){
		_PhotonView = GetComponent<PhotonView>();
		_Transform = transform;
		
		_Transform.eulerAngles = new Vector3(0, 0, Random.Range(-33f, 33f));
		
		RotDir = 1;
		if(Random.value <= 0.5f){
			RotDir = -1;
		}
		
		_Particles.Play();
	}
	
	
	void Update(){
		// While the game is paused nothing moves and the lifetime timer stops.
		if(MainNetwork.GamePaused){
			return;
		}
		
		if(_PhotonView.isMine){
			
			Timer -= Time.deltaTime;
			if(Timer <= 0){
				PhotonNetwork.Destroy(gameObject);
			}
			
			// Speed starts at 5 and gains 25 per second, so after 1 second it has reached 30.
			Speed += 25*Time.deltaTime;
			
			_Transform.position += Vector3.down * Speed * Time.deltaTime;
			
			// A contact is anything on the listed layers within a 1.57-unit radius.
			if(Physics.CheckSphere(_Transform.position, 1.57f, LayerMask.GetMask("Default", "EnemyHitBox", "Lava"))){
				PhotonNetwork.Destroy(gameObject);
			}
		}
		else{
			// Remote copies close part of the gap to the last received position each frame.
			_Transform.position = Vector3.Lerp(_Transform.position, NewPos, 10 * Time.deltaTime);
		}
		
		_Transform.Rotate(0, 0, RotDir * 60 * Time.deltaTime, Space.Self);
	}
	
	
	void OnDestroy(){
		// Only the owner sends the RPC, so the explosion is requested once. It is placed 3 units
		// below the object.
		if(_PhotonView.isMine){
			List<string> PhotonData = new List<string>();
			PhotonData.Add("Size:7");
			PhotonData.Add("Dmg:5");
			// Parameters travel as "key:value" strings. InvariantCulture keeps the decimal
			// separator a dot whatever the local settings.
			PhotonData.Add(string.Format(CultureInfo.InvariantCulture, "Color:{0}", 0.083333336f));
			PhotonData.Add(string.Format(CultureInfo.InvariantCulture, "AudioPitch:{0}", Random.Range(1.3f, 1.5f)));
			MainNetwork._PhotonView.RPC("DoExplodeNew", PhotonTargets.All, MainNetwork.MyPlayerPhotonView.viewID, _Transform.position - Vector3.up*3, PhotonData.ToArray());
		}
	}
	
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(_Transform != null){
			if (stream.isWriting)
			{
				stream.SendNext(_Transform.position);
			}
			else
			{
				NewPos = (Vector3)stream.ReceiveNext();
			}
		}
	}
}
