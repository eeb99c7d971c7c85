/*
 * A networked bouncing ball. The owning client moves it with decaying speed and gravity,
 * sphere-casts each step to bounce off geometry and damage enemies, and pushes it out from nearby
 * players. Other clients only ease toward the streamed position. A sound flag passes from owner to
 * viewers through the stream.
 */
using UnityEngine;
using System.Collections;

public class SpikedBall : MonoBehaviour {

	public Renderer _Renderer;
	public AudioSource _Audio;
	PhotonView _PhotonView;
	Transform _Transform;

	public Vector3 Dir = Vector3.up;
	public float Speed = 1.0f;
	public float Damage = 1.0f;
	float Gravity = 3.0f;
	float Timer = 6.0f;

	RaycastHit hit;
	Vector3 LastPos;

	int _LayerMask;

	float RotateSpeed;

	Vector3 NewPos = Vector3.zero;

	float StartScale = 1.0f;

	float PlayerCollDelay = 0.3f;
	float PlaySoundDelay;
	int DoPlaySound;
	float DoWiggle;

	/// <summary>
	/// Maps an enemy's name to its last hit time, for a 0.15 s cooldown per enemy.
	/// </summary>
	Hashtable EnemiesHitTimer = new Hashtable();

	public bool IsSuper;

	float StartSpeed;
	void Start () {

		_PhotonView = GetComponent<PhotonView> ();


		// Layout: direction, speed, damage, hue, and an optional super flag.
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0) {
			Dir = (Vector3)_PhotonView.instantiationData[0];
			StartSpeed = (float)_PhotonView.instantiationData[1];
			Damage = (float)_PhotonView.instantiationData[2];
			// Full-saturation hue mixed 30% toward white, with alpha lowered by 0.6.
			_Renderer.material.color = Color.Lerp(Color.HSVToRGB((float)_PhotonView.instantiationData[3], 1.0f, 1.0f), Color.white, 0.3f) - new Color(0, 0, 0, 0.6f);
			if(_PhotonView.instantiationData.Length > 4) {
				IsSuper = (bool)_PhotonView.instantiationData[4];
			}
		}

		_LayerMask = LayerMask.GetMask(new string[]{"EnemyHitBox", "Default", "Lava"});

		RotateSpeed = Random.Range(-90.0f, 90.0f);


		Speed = StartSpeed;

		_Transform = transform;

		NewPos = _Transform.position;

		StartScale = _Transform.localScale.x;

		// 5% of balls live 40 s; a super ball lives 12 s.
		if(Random.value <= 0.05f) {
			Timer = 40;
		}

		if (IsSuper) {
			Timer = 12.0f;
		}
	}

	void LateUpdate () {
		if (MainNetwork.GamePaused) {return; }

		if (_PhotonView.isMine) {
			LastPos = _Transform.position;

			PlaySoundDelay -= Time.deltaTime;
			PlayerCollDelay -= Time.deltaTime;



			// Players deflect the ball only after a 0.3 s grace period.
			if(PlayerCollDelay <= 0.0f) {
				foreach(MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents) {

					if(Vector3.Distance (_PlayerComponents._Transform.position, _Transform.position) <= StartScale * 0.5f + 2.0f) {


						RotateSpeed = Random.Range(-90.0f, 90.0f);


						Dir = (_Transform.position - _PlayerComponents._Transform.position).normalized;
						Dir.z = 0;
						// Speed and gravity are restored in proportion to the remaining time, full
						// while at least 2 s remain: at 1 s left, half.
						Speed = Mathf.Clamp (StartSpeed * (Mathf.Clamp(Timer, 0, 2) / 2.0f), 0, 9999);
						Gravity = Mathf.Clamp (3.0f * (Mathf.Clamp(Timer, 0, 2) / 2.0f), 0, 9999);


						// The ball is pushed out to exactly the radius plus 2 from the player.
						_Transform.position = _PlayerComponents._Transform.position + (_Transform.position - _PlayerComponents._Transform.position).normalized * (StartScale * 0.5f + 2.0f);

						if(PlaySoundDelay <= 0.0f) {
							PlaySoundDelay = 0.25f;
							DoPlaySound = 1;
						}
					}
				}
			}



			Timer -= Time.deltaTime;

			if(Timer <= 0.0f) {
				PhotonNetwork.Destroy (gameObject);
			}

			// Gravity loses 20 per second within ±50, so an upward 3 turns downward after 0.15 s;
			// speed also loses 20 per second, down to 0.
			Gravity = Mathf.Clamp (Gravity - 20.0f * Time.deltaTime, -50, 50.0f);
			Speed = Mathf.Clamp (Speed - 20.0f * Time.deltaTime, 0, 9999);
			_Transform.Translate (Dir.normalized * (Speed * Time.deltaTime) + Vector3.up * (Gravity * Time.deltaTime), Space.World);

			// Sweeps from the last position to the new one with half the scale as radius, so fast
			// steps cannot pass through colliders.
			if(Physics.SphereCast (LastPos, StartScale * 0.5f, _Transform.position - LastPos, out hit, Vector3.Distance (LastPos, _Transform.position), _LayerMask)) {

				RotateSpeed = Random.Range(-90.0f, 90.0f);






				// Reflects the last step off the surface; a 33% chance keeps the old direction
				// instead.
				Dir = Vector3.Reflect (_Transform.position - LastPos, hit.normal);

				if(Random.value <= 0.33f) {
					Dir = _Transform.position - LastPos;
				}

				Dir.z = 0;

				Speed = Mathf.Clamp (StartSpeed * (Mathf.Clamp(Timer, 0, 2) / 2.0f), 0, 9999);
				Gravity = Mathf.Clamp (3.0f * (Mathf.Clamp(Timer, 0, 2) / 2.0f), 0, 9999);

				if(hit.collider.gameObject.layer == 10) {
					// Layer 10 boosts the bounce speed by 1.6 times.
					Speed = Speed * 1.6f;
				}

				if(hit.collider.gameObject.layer == 12) {
				
					Transform _Transform2 = hit.collider.transform.GetComponent<HitBox>().Enemy;
					EnemyVars EnemyComponent = _Transform2.GetComponent<EnemyVars>();

					if(!EnemiesHitTimer.ContainsKey(_Transform2.gameObject.name) || Time.time - (float)EnemiesHitTimer[_Transform2.gameObject.name] > 0.15f) {
						if(!EnemiesHitTimer.ContainsKey(_Transform2.gameObject.name)) {
							EnemiesHitTimer.Add (_Transform2.gameObject.name, 0.0f);
						}
						EnemiesHitTimer[_Transform2.gameObject.name] = Time.time;
					
						if(_PhotonView.isMine) {
							EnemyComponent.DealDamage(Damage);
						}

						EnemyComponent.DoHitEffect();
					}


				}

				if(PlaySoundDelay <= 0.0f) {
					PlaySoundDelay = 0.25f;
					DoPlaySound = 1;
				}

				// Returning to the last position keeps the ball out of the collider it hit.
				_Transform.position = LastPos;




			}
		}
		else {
			_Transform.position = Vector3.Lerp(_Transform.position, NewPos, 10 * Time.deltaTime);
		}

		_Transform.Rotate(0, 0, RotateSpeed * Time.deltaTime, Space.World);

			// The owner plays when the flag is 1 and sets it to -1; serializing sends -1 and
			// resets it to 0; a viewer takes abs(-1) = 1 and plays once too.
			if(DoPlaySound == 1) {
				DoPlaySound = -1;

				_Audio.pitch = Random.Range(0.7f, 0.9f);
				_Audio.Play();

				DoWiggle = 1.0f;
			}

			DoWiggle = Mathf.Clamp01(DoWiggle - 1.5f * Time.deltaTime);
			// The wiggle fades from full over about 0.67 s, pulsing the scale up to 1.5 times.
			_Transform.localScale = Vector3.Lerp(Vector3.one * StartScale, Vector3.one * StartScale * 1.5f, Mathf.PingPong(Time.time * 10.0f, 1) * DoWiggle);
	}


	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {

		if (_Transform != null) {
		if (stream.isWriting) {
			//Send
			stream.SendNext(_Transform.position);
			stream.SendNext(RotateSpeed);
			stream.SendNext(DoPlaySound);
				DoPlaySound = 0;
		}
		else {
			//Set position
				NewPos = (Vector3) stream.ReceiveNext();

				RotateSpeed = (float) stream.ReceiveNext();


				DoPlaySound = Mathf.Abs ((int) stream.ReceiveNext());
		}
		}

	}

}
