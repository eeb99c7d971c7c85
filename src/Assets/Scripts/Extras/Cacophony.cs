/*
 * Animates a burst of its child notes that fly along Dir in a wavy line, damage enemies they
 * overlap and then destroy the whole object. Each note's motion, sound and fade run on Timer
 * offset by 0.2 seconds per child, so later children trail behind; with n children the object
 * lives 3 + 0.2n seconds, e.g. 4 seconds for 5 notes.
 */
using UnityEngine;

public class Cacophony : MonoBehaviour {

	public bool isMine;

	public Color _Color = Color.white;

	public Vector3 Dir = Vector3.right;

	private Transform[] Notes_Transform;
	private Renderer[] Notes_Renderer;

	private bool[] Notes_DoAudio;

	private Transform _Transform;

	private float Timer;
	private float TimerChild;

	private float AttackTimer;
	
	// Use this for initialization
	private void Start () {
		_Transform = transform;

		Notes_Transform = new Transform[_Transform.childCount];
		Notes_Renderer = new Renderer[_Transform.childCount];
		for(int i = 0; i < _Transform.childCount; i++){
			Notes_Transform[i] = _Transform.GetChild(i);
			Notes_Renderer[i] = Notes_Transform[i].GetComponent<Renderer>();
			Notes_Transform[i].localScale = Vector3.zero;
		}

		Notes_DoAudio = new bool[_Transform.childCount];

		// Flattening Dir keeps both the travel and its perpendicular sway in the XY plane.
		Dir.z = 0f;
		Dir = Dir.normalized;
	}
	
	// Update is called once per frame
	private void Update () {
		if(MainNetwork.GamePaused) return;

		Timer += Time.deltaTime;
		AttackTimer -= Time.deltaTime;
		
		for(int i = 0; i < Notes_Transform.Length; i++){

			TimerChild = Timer - i * 0.2f;

			// Scale grows from 0 to 0.5 while TimerChild goes from 0.5 to 1, and is blended toward
			// 1.6 until TimerChild reaches 2.
			Notes_Transform[i].localScale = Vector3.Lerp(Vector3.Lerp(Vector3.zero, Vector3.one * 0.5f, TimerChild * 2f - 1f), Vector3.one * 1.6f, TimerChild * 0.5f);
			// All notes move at 8 units per second, each trailing 3.5 units behind the one before
			// and swaying up to 3 units to either side of Dir.
			Notes_Transform[i].position = _Transform.position + Dir * Timer * 8f - Dir * i * 3.5f + Quaternion.Euler(0f, 0f, 90f) * Dir * 3f * Mathf.Clamp01(TimerChild) * (-1f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(TimerChild * 2f, 1f)) * 2f) - Vector3.forward * 6f;

			Notes_Transform[i].localEulerAngles = Vector3.forward * 8f * (-1f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(TimerChild * 3f, 1f)) * 2f);

			// Hits are checked every 0.15 seconds; only the isMine instance deals damage, while
			// every instance plays the hit effect.
			if(AttackTimer <= 0f){
				Collider[] _Coll = Physics.OverlapBox(Notes_Transform[i].position, Notes_Renderer[i].bounds.extents + Vector3.forward * 30, Quaternion.identity, LayerMask.GetMask("EnemyHitBox"));

				if(_Coll.Length > 0){
					Notes_Renderer[i].material.color = Color.white;

					foreach(Collider _son in _Coll){
						if(_son.gameObject.layer == 12){
							EnemyVars _Enemy = _son.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();

							if(isMine){
								_Enemy.DealDamage(0.5f);
							}

							_Enemy.DoHitEffect();
						}
					}
				}
			}

			// Alpha falls from 1 to 0 as TimerChild goes from 2 to 3.
			_Color.a = 3f - TimerChild;

			Notes_Renderer[i].material.color = Color.Lerp(Notes_Renderer[i].material.color, _Color, 8f * Time.deltaTime);

			if(Timer - 0.3f - i * 0.15f >= 0f && !Notes_DoAudio[i]){
				Notes_DoAudio[i] = true;

				Notes_Transform[i].GetChild(0).GetComponent<AudioSource>().pitch = 2.1f + i * 0.2f;
				Notes_Transform[i].GetChild(0).GetComponent<AudioSource>().Play();
			}
		}

		if(AttackTimer <= 0f){
			AttackTimer = 0.15f;
		}

		if(Timer >= 3f + Notes_Transform.Length * 0.2f){
			Destroy(gameObject);
		}
	}
}
