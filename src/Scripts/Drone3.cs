/*
 * A drone trails the ToFollow transform at an eased offset and bobs up and down. It tilts
 * according to how far and in which direction it moved. Every 0.5 s it fires a homing missile at
 * the enemy hitbox that lies closest to the followed transform, within 12 units of the drone. It
 * destroys itself once the followed transform is gone, and it freezes while the game is paused.
 */
using UnityEngine;

public class Drone3 : MonoBehaviour {
	public Transform ToFollow; //Spieler der die drone folgen soll;
	public Transform ToAttack; //Gegner, der von der Dorne attackiert wird;
	
	private Transform _Transform;
	private Renderer _Renderer;
	
	public bool isMine;
	
	private Vector3 LastPos;
	private float LastPosTimer;
	
	private float NewRot;
	
	private float RndRotTimer;
	private float RndRot;
	
	public Vector3 RelPos;
	private Vector3 LerpedRelPos;
	private Player ToFollow_Player;
	
	public Color _Color;
	
	private float RotLerpSpeed = 1f;
	
	private float AttackTimer;
	
	public float speed = 1f;
	
	private float rnd;
	
	void Start() {
		_Transform = transform;
		_Renderer = GetComponent<Renderer>();
		
		LastPos = _Transform.position;
		RotLerpSpeed = 0.8f; //Wie schnell die Drone die Richtung wechselt;
		
		transform.GetChild (0).GetComponent<Renderer>().material.color = _Color;
		rnd = Random.value;
		
		ToFollow_Player = ToFollow.GetComponent("Player") as Player;
	}
	
	void Update () {
		if (ToFollow == null) {
			DestroyImmediate(gameObject);
			return;
		}
		
		if (MainNetwork.GamePaused) {
			return;
		}
		
		// A new tilt amplitude between 10 and 25 is picked every 0.5 to 1.5 s, so the sway never
		// settles into a fixed rhythm.
		RndRotTimer -= Time.deltaTime;
		if (RndRotTimer <= 0f) {
			RndRotTimer = Random.Range(0.5f, 1.5f);
			RndRot = Random.Range(10f, 25f);
		}
		
		LastPosTimer -= Time.deltaTime;
		if (LastPosTimer <= 0f) {
			LastPosTimer = 0.1f; //Jede 0.1ten gucken, da noch zusätzlich gelerped wird;
			// Displacement is sampled every 0.1 s and clamped to 2 units. For example, with RndRot
			// 20 and a 1-unit move, NewRot is 20*1/2 = 10. Moving right flips this to -10, so the
			// drone leans against its horizontal travel.
			NewRot = RndRot * Mathf.Clamp(Vector3.Distance(_Transform.position, LastPos), 0f, 2f) / 2f;
			if (LastPos.x < _Transform.position.x) {
				NewRot = NewRot * -1f;
			}
			
			LastPos = _Transform.position;
		}
		// LerpAngle takes the short way around 0/360, so a tilt from 350 to 10 degrees does not
		// spin through 180.
		_Transform.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(_Transform.localEulerAngles.z, NewRot, Time.deltaTime * RotLerpSpeed * 3f));
		
		// The offset eases toward RelPos at about 1 per second, so a changed RelPos slides into
		// place instead of jumping.
		LerpedRelPos = Vector3.Lerp(LerpedRelPos, RelPos, Time.deltaTime * 1f);
		// PingPong adds a 0 to 1 vertical bob, and rnd desynchronises the bob between drones.
		_Transform.position = Vector3.Lerp(_Transform.position, ToFollow.position + LerpedRelPos + new Vector3(0f, Mathf.PingPong(Time.time + rnd, 1f), 0f), Time.deltaTime * speed * 5f);
		_Transform.position = new Vector3(_Transform.position.x, _Transform.position.y, ToFollow.position.z);

		// If the drone falls more than 30 units behind, it snaps onto the followed position.
		if (Vector2.Distance(_Transform.position, ToFollow.position) > 30f) {
			_Transform.position = ToFollow.position;
		}
		
		Collider[] _Colls = Physics.OverlapSphere(_Transform.position, 12f, LayerMask.GetMask(new string[] {"EnemyHitBox"}));
		// ToAttack is reset every frame, so a target that leaves the 12-unit sphere is dropped
		// immediately.
		ToAttack = null;
		
		
		for (var y=0; y<_Colls.Length; y++) {
			if (ToAttack == null) {
				ToAttack = _Colls[y].transform;
			}
			
			// Targets are ranked by distance to the followed transform, not to the drone.
			if (Vector3.Distance(ToFollow.position, _Colls[y].transform.position) < Vector3.Distance(ToFollow.position, ToAttack.position)) {
				ToAttack = _Colls[y].transform;
			}
		}

		AttackTimer -= Time.deltaTime;
		if (AttackTimer <= 0f && ToAttack != null) {
			// The timer keeps running down while there is no target, so the first shot fires at
			// once when a target appears.
			AttackTimer = 0.5f;
			
			GameObject mytemp = Instantiate(Resources.Load ("Missile"), _Transform.position, Quaternion.identity) as GameObject;
	        Missile _Missile = mytemp.GetComponent("Missile") as Missile;
			
			_Missile.isMine = isMine;
			
	        _Missile._Color = _Color;

	        _Missile.Target = ToAttack; //Zielobjekt;
	        _Missile.DefaultSize = new Vector3(1.6f, 1.6f, 1f); //DefaultSize;
	        _Missile.ShotSpeed = 0.55f; //Schussgeschwindigkeit;
	        _Missile.Damage = 4f; //Schaden;
			// The player's DroneUpgrade doubles damage from 4 to 8.
			if (ToFollow_Player._PlayerStats.DroneUpgrade) {
				_Missile.Damage *= 2f;
			}
	        _Missile.HomingShots = true; //Zielsuchend;
		}
	}
}
