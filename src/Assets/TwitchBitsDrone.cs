/*
 * Keeps a drone near a followed transform with a wandering offset, scales it by Power, pulses its
 * icon color, and aims at and fires missiles at the nearest enemy hit box. Start must run before
 * Update, because it caches the transform, trail renderer and base color. Without ToFollow, Update
 * does nothing.
 */
using UnityEngine;

public class TwitchBitsDrone : MonoBehaviour {

	public int Power;
	public Texture[] DroneTextures;
	public Transform ToFollow;
	Transform _Transform;
	public Renderer Icon_Renderer;
	public Transform Icon_Transform;
	TrailRenderer _TrailRenderer;
	float RndPosTimer;
	Vector3 RndPos = Vector3.zero;
	Vector3 RndPosLerp = Vector3.zero;
	float AttackTimer;
	Color _Color;
	float rndValue;
	void Start () {
		_Transform = transform;
		int rndValueInt = Random.Range (0, DroneTextures.Length);
		_TrailRenderer = GetComponent<TrailRenderer>();
		_TrailRenderer.material.color = Icon_Renderer.materials[0].color;
		_Color = Icon_Renderer.material.color;
		rndValue = Random.value;
	}

	void Update () {
		if(ToFollow == null){
			return;
		}

		// A z gap above 5 snaps the drone straight to its target instead of lerping across the
		// jump.
		if(Mathf.Abs(_Transform.position.z - ToFollow.position.z) > 5){
			_Transform.position = ToFollow.position;
		}

		RndPosTimer -= Time.deltaTime;
		if(RndPosTimer <= 0){
			RndPosTimer = Random.Range (0.1f, 1f);
			// Rotating up by at most 90° either way keeps the offset in the upper half-plane, 3 to
			// 8 units long.
			RndPos = Quaternion.Euler(0,0,Random.Range (-90f, 90f)) * Vector3.up * Random.Range(3f, 8f);
		}

		RndPosLerp = Vector3.MoveTowards (RndPosLerp, RndPos, 5 * Time.deltaTime);

		_Transform.position = Vector3.Lerp (_Transform.position, ToFollow.position + RndPosLerp, 3f * Time.deltaTime);
		// Power 5 gives a scale of 1.5.
		_Transform.localScale = Vector3.Lerp (_Transform.localScale, (Vector3.one + Vector3.one * 0.1f * Power), 10f * Time.deltaTime);
		// The blend factor runs from -0.5 to 0.9, and Color.Lerp clamps it, so the icon holds its
		// base color for part of each cycle.
		Icon_Renderer.material.color = Color.Lerp (_Color, Color.white, -0.5f + Mathf.PingPong (Time.time * 0.6f + rndValue, 1) * 1.4f);
		_TrailRenderer.widthMultiplier = 1 + 0.2f * Power;


		Collider[] cols = Physics.OverlapSphere (ToFollow.position, 12, LayerMask.GetMask("EnemyHitBox"));
		Transform target = null;
		for (int i = 0; i < cols.Length ; i++) {
			if(target == null){
				target = cols [i].transform;
			}
			// The first collider seeds the target, and each closer one replaces it.
			if (Vector3.Distance (ToFollow.position, cols [i].transform.position) < Vector3.Distance (ToFollow.position, target.position)) {
				target = cols [i].transform;
			}
		}
		if (target != null) {
			// 57.29578 converts radians to degrees, and the -90 turns local up toward the target.
			_Transform.localEulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (_Transform.localEulerAngles.z, Mathf.Atan2 (target.position.y - _Transform.position.y, target.position.x - _Transform.position.x) * 57.29578f - 90, 12 * Time.deltaTime));
		} else {
			// With no target, the drone sways between -44° and 44°.
			_Transform.localEulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (_Transform.localEulerAngles.z, 44 * (-1 + Mathf.SmoothStep(0,1,Mathf.PingPong (Time.time + rndValue, 1)) * 2), 2 * Time.deltaTime));
		}
		AttackTimer -= Time.deltaTime;
		if (AttackTimer <= 0) {
			// The timer resets even with no target, so a new target can wait up to 0.3 s for a
			// shot.
			AttackTimer = 0.3f;
			if (target != null) {
				GameObject missile = (GameObject)Instantiate (Resources.Load ("Missile"), _Transform.position, Quaternion.identity);
				Missile _Missile = missile.GetComponent<Missile> ();
				_Missile.isMine = true;
				_Missile._Color = Color.Lerp (Icon_Renderer.materials [0].color,Color.white,0.5f);
				_Missile.Target = target;
				_Missile.DefaultSize = new Vector3 (1.2f, 1.2f, 1f) + Vector3.one * 0.135f * Power;
				_Missile.ShotSpeed = 1.2f;
				_Missile.Damage = 0.5f + 0.5f * Power;
				// This 1.3× kick is eased back by the scale lerp above.
				_Transform.localScale = (Vector3.one + Vector3.one * 0.1f * Power) * 1.3f;
			}
		}
	}
}
