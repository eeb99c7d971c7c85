/*
 * Drives a surface-crawling enemy that walks, idles and spits two arcing projectiles at a nearby
 * player. Start adds the EnemyVars component that holds its HP and activity, and on the owning
 * client it snaps the enemy onto the adjacent surface. FixedUpdate runs the walk/idle/attack state
 * machine only on the owner while EnemyVars is active, and the resulting AnimState drives
 * animation on every client. The attack goes out through the DoAttack RPC. OnPhotonSerializeView
 * keeps position, rotation, AnimState and HP in step on the other clients.
 */
using UnityEngine;
using Vectrosity;

public class Spitter : MonoBehaviour {
	public int _AttackType;
	public float _HP = 1f, _RunSpeed = 1, _AttackSpeed = 1;
	private PhotonView _PhotonView;
	private EnemyVars _EnemyVars;
	private Transform _Transform;
	public Renderer _Renderer;
	private Color _Color;
	public Animation _Animation;
	private AnimationState AttackState;
	public Transform RayPosR,RayPosL,SpitPos;
	public AudioSource Audio_Spitter;
	private int AnimState;
	private float Dir = 1;
	private int state;
	private float Timer;
	private int DidAttack;
	private float AttackTimer;
	
	private void Start() {
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		// HP is 4 per unit of _HP, so _HP 1.5 gives 6.
		_EnemyVars.HP = 4*_HP;
		_EnemyVars._Renderer = new Renderer[] {_Renderer};
		_PhotonView = GetComponent<PhotonView>();
		_Color = _Renderer.material.color;
		_Transform = transform;
		RayPosR.GetComponent<Renderer>().enabled = false;
		RayPosL.GetComponent<Renderer>().enabled = false;
		SpitPos.GetComponent<Renderer>().enabled = false;
		// Random timers stagger spitters so they don't walk, idle and attack in unison.
		Timer = 1+Random.value;
		AttackTimer = 1+Random.value*2;
		foreach (AnimationState a in _Animation) {
			if (a.name == "idle") {
				a.speed = 2;
				a.normalizedTime = Random.value;
			}
			if (a.name == "walk") a.speed = 8;
			if (a.name == "attack") {
				a.speed = 3;
				AttackState = a;
			}
		}
		if (_PhotonView.isMine) {
			RaycastHit hit;
			//check what's the wall
			if (Physics.Raycast(_Transform.position, Vector3.up, out hit, 1, LayerMask.GetMask("Default") )) {
				_Transform.position = new Vector3(hit.point.x, hit.point.y, _Transform.position.z);
				_Transform.localEulerAngles = new Vector3(0,0,-180);
			} else
				if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1, LayerMask.GetMask("Default") )) {
					_Transform.position = new Vector3(hit.point.x, hit.point.y, _Transform.position.z);
					_Transform.localEulerAngles = new Vector3(0,0,0);
				} else
					if (Physics.Raycast(_Transform.position, Vector3.left, out hit, 1, LayerMask.GetMask("Default") )) {
						_Transform.position = new Vector3(hit.point.x, hit.point.y, _Transform.position.z);
						_Transform.localEulerAngles = new Vector3(0,0,-90);
					} else
						if (Physics.Raycast(_Transform.position, Vector3.right, out hit, 1, LayerMask.GetMask("Default") )) {
							_Transform.position = new Vector3(hit.point.x, hit.point.y, _Transform.position.z);
							_Transform.localEulerAngles = new Vector3(0,0,90);
						}
		}
	}

	private void FixedUpdate() {
		if (_PhotonView.isMine && _EnemyVars.IsActive) {
			
			// State 0 walks, 1 idles and 2 attacks. The first walk lasts 1–2 s, an idle 2–3 s, a
			// walk after idling 2–5 s and a walk after an attack 2–3 s.
			if (state==0) {
				AnimState = 0;
				Timer-=Time.deltaTime;
				if (Timer<=0) {
					Timer = 2+Random.value;
					state = 1;
				}
				// Moves along the local x axis, so on a wall or ceiling it follows that surface.
				_Transform.Translate(3*Dir*_RunSpeed*Time.deltaTime, 0, 0,Space.Self);
				//raycast & turn around
				RaycastHit hit;
				// Turns around at a ledge with no surface within 1 unit under the leading ray
				// point. It also turns at anything within 0.6 ahead or within 1.2 along local up.
				if (Dir>0) {
					if ( !Physics.Raycast(RayPosR.position, _Transform.TransformDirection(Vector3.down), out hit, 1.0f,
					LayerMask.GetMask("Default","Lava")) //wall under
					||
					Physics.Raycast(RayPosR.position, _Transform.TransformDirection(new Vector3(1,0,0)), out hit, 0.6f,
					LayerMask.GetMask("Default","Lava")) //wall in front
					||
					Physics.Raycast(RayPosR.position, _Transform.TransformDirection(new Vector3(0,1,0)), out hit, 1.2f,
					LayerMask.GetMask("Default","Lava")) //wall in front up
					)
					{ Dir = -1; }
				}
				else if (Dir<0) {
					if (!Physics.Raycast(RayPosL.position, _Transform.TransformDirection(Vector3.down), out hit, 1.0f,
					LayerMask.GetMask("Default","Lava")) //wall under
					||
					Physics.Raycast(RayPosL.position, _Transform.TransformDirection(new Vector3(-1,0,0)), out hit, 0.6f,
					LayerMask.GetMask("Default","Lava")) //wall in front
					||
					Physics.Raycast(RayPosL.position, _Transform.TransformDirection(new Vector3(0,1,0)), out hit, 1.2f,
					LayerMask.GetMask("Default","Lava")) //wall in front up
					)
					{ Dir = 1; }
				}
			}
			
			if (state==1) {
				AnimState = 1;
				Timer-=Time.deltaTime;
				if (Timer<=0) {
					Timer = 2+Random.value*3;
					state = 0;
				}
				}
			
			if (state==2) {
				AnimState = 2;
				// The spit fires once, at 60% of the attack animation; DidAttack stops it
				// repeating in later steps.
				if (AttackState.normalizedTime >= 0.6f && DidAttack==0) {
					DidAttack = 1;
					_PhotonView.RPC("DoAttack",PhotonTargets.All,SpitPos.position);
				}
				// After the animation ends, the spitter walks again for 2–3 s.
				if (AttackState.normalizedTime >= 1) {
					Timer = 2+Random.value;
					state = 0;
				}
			}
			
			AttackTimer-=Time.deltaTime;
			// This can start a new attack from any state, even mid-attack. Example: _AttackSpeed 2
			// gives a cooldown of 0.75–2.25 s.
			if (AttackTimer<=0 && Vector3.Distance(_EnemyVars.FocusedPlayer.position,_Transform.position)<35) {
				AttackTimer = (1.5f+Random.value*3)*(1/_AttackSpeed);
				DidAttack = 0;
				state = 2;
				AnimState = 2;
			}
		}
		
		
		// Runs on every client, so remote copies animate from the AnimState received in
		// OnPhotonSerializeView.
		if (AnimState == 0) _Animation.CrossFade("walk",0.2f);
		if (AnimState == 1) _Animation.CrossFade("idle",0.5f);
		if (AnimState == 2) {
			_Animation.CrossFade("attack",0.2f);
			AttackState.speed = 3*_AttackSpeed;
		}
		// Sets the model's world rotation to the body's z angle alone, clearing any x or y
		// rotation.
		_Animation.transform.eulerAngles = new Vector3(0,0,_Transform.eulerAngles.z);
	}
	
	[PunRPC]
	private void DoAttack(Vector3 start) {
		Audio_Spitter.pitch = Random.Range(0.9f,1.1f);
		Audio_Spitter.Play();
		for (int i=0; i<2; i++) {
			GameObject _Projectile = (GameObject)(Instantiate(Resources.Load("NewProjectile"), start, Quaternion.identity));
			NewProjectile _NewProjectile = _Projectile.GetComponent<NewProjectile>();
			_NewProjectile._Color = Color.Lerp(_EnemyVars._Renderer_DefaultColor,Color.white,0.5f);
			// Local (±1, 1.5) normalised is about (±0.55, 0.83), giving two shots up and out to
			// each side. GravitySpeed bends them down, and they spin in opposite directions.
			if (i==0) _NewProjectile.Dir = _Transform.TransformDirection(new Vector3(1,1.5f,0)).normalized;
			if (i==1) _NewProjectile.Dir = _Transform.TransformDirection(new Vector3(-1,1.5f,0)).normalized;
			_NewProjectile.Speed = 8f;
			_NewProjectile.GravitySpeed = -7f;
			_NewProjectile.Size = 1.2f;
			_NewProjectile.GrowSpeed = 17;
			if (i==0) _NewProjectile.RotateSpeed = 120;
			if (i==1) _NewProjectile.RotateSpeed = -120;
			_NewProjectile.DestroyTime = 3;
	}
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		// _Transform is null until Start runs, so stream calls before then are skipped.
		if (_Transform!=null) {
			if (stream.isWriting) {
				//We own this player: send the others our data
				stream.SendNext(_Transform.position);
				stream.SendNext(_Transform.eulerAngles.z);
				stream.SendNext(AnimState);
				stream.SendNext(_EnemyVars.HP);
			}
			else {
				//Network player, receive data
				_Transform.position = (Vector3)stream.ReceiveNext();
				_Transform.eulerAngles = new Vector3(0,0,(float)stream.ReceiveNext());
				AnimState = (int)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
		}
		}
	}
	
}
