/*
 * Drives a smaller helper drone with the same follow, bob, tilt and targeting as Drone1, but it
 * searches within 10 units and turns to face its target. It takes its size from the local player's
 * "Drone_001" count and its fire rate from the followed player's "Drone_113" count, and colors its
 * two child renderers. It destroys itself once the followed transform is gone.
 */
using UnityEngine;

public class Drone2 : MonoBehaviour {
	public Transform ToFollow;
	public Transform ToAttack;
	public bool isMine;
	private Transform _Transform;
	private Renderer _Renderer;
	private Vector3 LastPos;
	private float LastPosTimer;
	private float NewRot;
	private float RndRotTimer;
	private float RndRot;
	private float RotLerpSpeed = 1;
	public float speed = 1;
	public Vector3 RelPos;
	private Vector3 LerpedRelPos;
	
	private Player ToFollow_Player;
	
	public Color _Color;
	
	private float AttackTimer;
	private float rnd;
	
	private float LastPosXDir;
	
	void Start () {
		_Transform = transform;
		_Renderer = GetComponent<Renderer>();
		
		LastPos = _Transform.position;
		
		RotLerpSpeed = 0.8f;
		
		transform.GetChild(0).GetComponent<Renderer>().material.color = _Color;
		transform.GetChild(1).GetComponent<Renderer>().material.color = _Color;
		
		rnd = Random.value;
		
		ToFollow_Player = ToFollow.GetComponent<Player>();
	}
	
	void Update () {
		if(ToFollow == null){
			GameObject.DestroyImmediate(gameObject);
			return;
		}
		if(MainNetwork.GamePaused){return;}
		
		// Starts at 0.43 for one "Drone_001" copy and grows 0.02 per extra copy, up to 0.55.
		_Transform.localScale = Vector3.one*0.43f + Vector3.one*(0.020000001f*Mathf.Clamp(MainNetwork.MyPlayerScript._PlayerStats.AbilitiesCount["Drone_001"]-1,0,6));
		
		RndRotTimer -= Time.deltaTime;
		if(RndRotTimer <= 0){
			RndRotTimer = Random.Range(0.5f,1.5f);
			RndRot = Random.Range(10f,25f);
		}
		
		LastPosTimer -= Time.deltaTime;
		if(LastPosTimer <= 0){
			LastPosTimer = 0.1f;
			NewRot = RndRot*Mathf.Clamp(Vector3.Distance(_Transform.position, LastPos),0,2)/2;
			if(LastPos.x < _Transform.position.x){
				NewRot = NewRot*-1;
			}
			LastPos = _Transform.position;
		}
		
		_Transform.localEulerAngles = new Vector3(0,0,Mathf.LerpAngle(_Transform.localEulerAngles.z,NewRot,Time.deltaTime*RotLerpSpeed*3));
		
		LerpedRelPos = Vector3.Lerp(LerpedRelPos, RelPos, Time.deltaTime*1);
		
		_Transform.position = Vector3.Lerp(_Transform.position, ToFollow.position + LerpedRelPos + new Vector3(0,Mathf.PingPong(Time.time + rnd, 1),0), Time.deltaTime*speed*5);
		_Transform.position = new Vector3(_Transform.position.x,_Transform.position.y,ToFollow.position.z);
		//if to far away, then move
		if(Vector2.Distance(_Transform.position, ToFollow.position) > 30){
			_Transform.position = ToFollow.position;
		}
		
		//get closest
		Collider[] Cols = Physics.OverlapSphere(_Transform.position, 10, LayerMask.GetMask("EnemyHitBox"));
		ToAttack = null;
		for(int i = 0; i < Cols.Length; i++){
			if(ToAttack == null){
				ToAttack = Cols[i].transform;
			}
			if(Vector3.Distance(ToFollow.position,Cols[i].transform.position) < Vector3.Distance(ToFollow.position, ToAttack.position)){
				ToAttack = Cols[i].transform;
			}
		}
		
		// The last target's x is kept after targets leave range, so the drone keeps facing that
		// way.
		if(ToAttack != null){
			LastPosXDir = ToAttack.position.x;
		}
		
		// The uniform scale set above leaves its magnitude in z, so x is set to minus that value
		// to mirror the drone when the target is to its right.
		if(_Transform.position.x < LastPosXDir){
			_Transform.localScale = new Vector3(-_Transform.localScale.z,_Transform.localScale.z,_Transform.localScale.z);
		}else{
			_Transform.localScale = new Vector3(_Transform.localScale.z,_Transform.localScale.z,_Transform.localScale.z);
		}
	
		AttackTimer -= Time.deltaTime;
		if(AttackTimer <= 0 && ToAttack != null){
			// Interval is 0.2 s divided by the "Drone_113" count capped at 6, e.g. 2 copies give
			// 0.1 s.
			AttackTimer = 0.2f/Mathf.Clamp(ToFollow_Player._PlayerStats.AbilitiesCount["Drone_113"],0,6);
			GameObject Missile_ = (GameObject)GameObject.Instantiate(Resources.Load("Missile"), _Transform.position, Quaternion.identity);
			Missile Missile__ = Missile_.GetComponent<Missile>();
			Missile__.isMine = isMine;
			Missile__._Color = _Color;
			Missile__.Target = ToAttack;
			Missile__.DefaultSize = new Vector3(1.25f,0.8f,1);
			Missile__.ShotSpeed = 0.8f;
			// Base damage 0.2; with DroneUpgrade it doubles to 0.4 and missiles home.
			Missile__.Damage = 0.2f;
			if(ToFollow_Player._PlayerStats.DroneUpgrade){
				Missile__.Damage *= 2;
				Missile__.HomingShots = true;
			}
		}
	}
}
