/*
 * A temporary drone grows in from zero scale and hovers around its spawn point. Every 0.35 s it
 * fires a missile at an enemy hitbox found within 15 units. After 20 s it stops firing, shrinks
 * and destroys itself. All of this pauses with the game.
 */
using UnityEngine;

public class Drone_101 : MonoBehaviour {
	Transform _Transform;
	
	public Animation _Animation;
	
	public Renderer _Renderer;
	
	Vector3 StartPos;
	float rnd;
	
	float AttackTimer;
	
	float AliveTimer = 20f;
	
	public bool isMine;
	
	public Color _Color;
	
	public bool DroneUpgrade;
	
	void Awake() {
		// Zero scale in Awake keeps the drone invisible until Update grows it.
		transform.localScale = Vector3.zero;
	}
	
	// Use this for initialization
	void Start () {
		_Transform = transform;
		
		_Animation["anim"].speed = 3.5f;
		
		StartPos = _Transform.position;
		
		rnd = Random.value;
		
		
		// This alpha also carries over to every missile, because _Color is reused at the missile
		// setup.
		_Color.a = 0.6f;
		
		_Renderer.material.color = _Color;
	}

	// Update is called once per frame
	void Update () {
		if (MainNetwork.GamePaused) {
			return;
		}
		
		// The hover target moves between -0.5 and +0.5 above StartPos, offset per drone by rnd.
		_Transform.position = Vector3.Lerp(_Transform.position, StartPos + new Vector3(0f, -0.5f + Mathf.PingPong(Time.time * 1.5f + rnd, 1f), 0f), Time.deltaTime * 3f);
		
		AttackTimer -= Time.deltaTime;
		// The AliveTimer check stops all shooting during the shrink phase.
		if (AttackTimer <= 0f && AliveTimer > 0f) {
			// The timer resets even when no target is found, so the search runs at most every 0.35
			// s.
			AttackTimer = 0.35f;
			
			Transform Target = MyFunctions.MyFunctions.GetEnemyHitboxInRange(_Transform.position, 15f, true, true);
			if (Target != null) {
				GameObject mytemp = Instantiate(Resources.Load ("Missile"), _Transform.position, Quaternion.identity) as GameObject;
		        Missile _Missile = mytemp.GetComponent("Missile") as Missile;
				
				_Missile.isMine = isMine;
				
		        _Missile._Color = _Color; //Farbe;

		        _Missile.Target = Target; //Zielobjekt;
		        _Missile.DefaultSize = new Vector3(0.7f, 0.7f, 1f); //DefaultSize;
		        _Missile.ShotSpeed = 0.8f; //Schussgeschwindigkeit;
		        _Missile.Damage = 1f; //Schaden;
				
				// Only upgraded drones double the damage from 1 to 2 and set homing shots.
				if (DroneUpgrade) {
					_Missile.Damage *= 2f;
					
					_Missile.HomingShots = true; //Zielsuchend;
				}
			}
		}
		
		AliveTimer -= Time.deltaTime;
		if (AliveTimer <= 0f) {
			// Scale drops by 2 per second, so shrinking from 1 to 0 takes about 0.5 s, and growing
			// in takes the same.
			_Transform.localScale -= Vector3.one * Time.deltaTime * 2f;
			if (_Transform.localScale.x <= 0f) {
				Destroy(gameObject);
			}
		} else {
			_Transform.localScale += Vector3.one * Time.deltaTime * 2f;
			if (_Transform.localScale.x >= 1f) {
				_Transform.localScale = Vector3.one;
			}
		}
		
	}
}
