/*
 * Companion star that orbits the player given by a PhotonView id, with a hue and an index _Numb
 * from instantiation data. The owner computes the target NewPos and streams it; every client eases
 * toward it. Every 0.1 s the star checks for enemy hit boxes, pulses and plays effects on hit, and
 * damage is dealt only on the owner's client.
 */
using UnityEngine;

public class WhimsicalStar : MonoBehaviour {
	PhotonView _PhotonView;
	public Transform ToFollow;
	public Color _Color;
	public int _Numb;
	Transform _Transform;
	public Transform Star_Transform;
	Renderer Star_Renderer;
	public Renderer Coll_Renderer;
	public ParticleSystem HitParticles;
	public AudioSource Audio_Hit;

	Player ToFollow_Player;
	float Dist;
	float Timer;

	Vector3 NewPos = Vector3.zero;
	void Start () {
		_PhotonView = GetComponent<PhotonView>();	
		
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length>0) {
			// A negative or unknown view id leaves ToFollow as assigned on the component. The
			// second value is a hue used at full saturation and value.
			if((int)_PhotonView.instantiationData[0]>=0 && PhotonView.Find((int)_PhotonView.instantiationData[0]) != null)
				ToFollow = PhotonView.Find((int)_PhotonView.instantiationData[0]).transform;
			
			if(_PhotonView.instantiationData.Length>1)
				_Color = Color.HSVToRGB((float)_PhotonView.instantiationData[1],1,1);
			
			if(_PhotonView.instantiationData.Length>2)
				_Numb = (int)_PhotonView.instantiationData[2];
		}

		_Transform = transform;

		if(ToFollow != null) ToFollow_Player = ToFollow.GetComponent<Player>();
		Star_Renderer = Star_Transform.GetComponent<Renderer>();

		NewPos = _Transform.position;
	}

	void LateUpdate () {
		if(MainNetwork.GamePaused) return;

		if(PhotonNetwork.isMasterClient && ToFollow==null) PhotonNetwork.Destroy(this.gameObject);

		if(_PhotonView.isMine) {
			if(ToFollow==null) {
				PhotonNetwork.Destroy(this.gameObject);
				return;
			}
			// If the star is more than 30 units from its target on z, it snaps straight to it.
			if(Mathf.Abs(_Transform.position.z-ToFollow.position.z)>30.0f) _Transform.position = ToFollow.position;

			// A unit vector that turns once every 10 s, phase-shifted by _Numb×0.7841 of a turn.
			Vector3 xRot = Quaternion.Euler(0.0f,0.0f,360.0f*Mathf.Repeat(Time.time*0.1f+_Numb*0.7841f,1.0f))*Vector3.right;
			
			// While the player has a ToAttack target, the orbit scale grows to 1 at 2 per second.
			// Otherwise it shrinks to 0.35 at 0.13 per second.
			if(ToFollow_Player.ToAttack != null) {
				Dist = Mathf.MoveTowards(Dist,1.0f,2.0f*Time.deltaTime);
			}
			else {
				Dist = Mathf.MoveTowards(Dist,0.35f,0.13f*Time.deltaTime);
			}

			// The offset swings between −14.5×Dist and +14.5×Dist along xRot and up to ±6×Dist
			// across it, and sits 14 units toward −z. NewPos eases in at 8×dt, and the transform
			// then follows at 5×dt.
			NewPos = Vector3.Lerp(NewPos,ToFollow.position+xRot*14.5f*Dist*(-0.5f+Mathf.SmoothStep(0,1,Mathf.PingPong(Time.time*0.7f+_Numb*0.234f,1.0f)))*2.0f+Quaternion.Euler(0.0f,0.0f,90.0f)*xRot*6.0f*Dist*(-0.5f+Mathf.SmoothStep(0,1,Mathf.PingPong(Time.time*0.372f+_Numb*0.12f,1.0f)))*2.0f  - Vector3.forward*14.0f,8.0f*Time.deltaTime);
		}	
		_Transform.position = Vector3.Lerp(_Transform.position,NewPos,5.0f*Time.deltaTime);

		// Colour shimmers up to 30% toward white, with a fixed alpha of 0.32.
		Color newcol = Color.Lerp(_Color,Color.white,Mathf.PingPong(Time.time*0.3f+_Numb*0.783f,1.0f)*0.3f);
		newcol.a = 0.32f;
		Star_Renderer.material.color = Color.Lerp(Star_Renderer.material.color,newcol,1.5f*Time.deltaTime);
		// Rocks the star between −15° and +15°.
		Star_Transform.localEulerAngles = new Vector3(0.0f,0.0f,15.0f*(-0.5f+Mathf.PingPong(Time.time*0.462f+_Numb*0.224f,1.0f))*2.0f);

		_Transform.localScale = Vector3.Lerp(_Transform.localScale,Vector3.one,5.0f*Time.deltaTime);

		Timer -= Time.deltaTime;
		if(Timer<=0.0f) {
			Timer = 0.1f;

			// The box is stretched by 30 on z so that depth differences do not miss hits.
			Collider[] _HitColliders = Physics.OverlapBox(_Transform.position,Coll_Renderer.bounds.extents+Vector3.forward*30.0f, Quaternion.identity, LayerMask.GetMask(new string[]{"EnemyHitBox"}));

			if(_HitColliders.Length>0) {
				_Transform.localScale = Vector3.one*1.5f;
				Star_Renderer.material.color = Color.HSVToRGB(Random.value,1.0f,1.0f);
				HitParticles.startColor = Star_Renderer.material.color;
				HitParticles.Play();
				Audio_Hit.Play();

				foreach(Collider x in _HitColliders) {
					// Only colliders on layer 12 are followed through HitBox to EnemyVars.
					if (x.gameObject.layer == 12)
					{
						EnemyVars _EnemyVars = x.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();

						if(_PhotonView.isMine)	_EnemyVars.DealDamage(1.5f);

						_EnemyVars.DoHitEffect();
					}
				}
			}
			else {
				HitParticles.Stop();
			}
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(this._Transform != null) {
			if (stream.isWriting) {
				stream.SendNext(NewPos);
			}	
			else {
				NewPos = (Vector3)stream.ReceiveNext();
			}
		}
	}
}
