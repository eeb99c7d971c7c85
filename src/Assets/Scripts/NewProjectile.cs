/*
 * Drives a projectile that stays hidden and still for Delay seconds, then grows to Size while
 * moving along Dir with a vertical gravity term, optional sideways wiggle and spin. It shrinks
 * away once DestroyTime runs out or its level has no enemies left. It removes itself as soon as it
 * touches geometry on the Default layer. Its cube and outline flash between white and _Color.
 */
using UnityEngine;

public class NewProjectile : MonoBehaviour
{
	public Color _Color;

	public Vector3 Dir;

	public float Speed;

	public float Gravity;

	public float GravitySpeed;

	public float MaxNegativeGravity;

	public float Delay;

	public float Size;

	public float GrowSpeed;

	public float DestroyTime;

	public bool CollideWithWorld;

	public float RotateSpeed;

	public float StartRotation;

	public float Wiggle;

	/// <summary>
	/// Time the wiggle's ping-pong is measured from, so every projectile starts its wiggle at the
	/// same phase.
	/// </summary>
	private float WiggleStartTime;

	public GameObject ParticlesRef;

	private GameObject Particles;

	public bool DestroyBeforeDelayIfEnemyDead;

	public GameObject Enemy;

	private Transform _Transform;

	public Renderer Cube_Renderer;

	public Renderer Outline_Renderer;

	public Renderer Shad_Renderer;

	public Collider _Collider;

	private LevelSettings _LevelSettings;

	private Vector3 LastPos;

	public NewProjectile()
	{
		_Color = Color.white;
		Dir = Vector3.right;
		Speed = 1f;
		// A floor so low that, in practice, the fall speed is not clamped unless a smaller
		// magnitude is set.
		MaxNegativeGravity = -9999f;
		Size = 1.5f;
		GrowSpeed = 4f;
		DestroyTime = 20f;
		CollideWithWorld = true;
		LastPos = Vector3.zero;
	}

	private void Start()
	{
		_Transform = base.transform;
		// Starts invisible; Update grows it only after Delay has elapsed.
		_Transform.localScale = Vector3.zero;
		// Scaling the outline by 1 + 0.3 / Size makes it end up Size + 0.3 across at full size;
		// for Size 1.5 the factor is 1.2.
		Outline_Renderer.transform.localScale = Vector3.one + Vector3.one * (0.3f * (1f / Size));
		if (ParticlesRef != null)
		{
			Particles = (GameObject)Object.Instantiate(ParticlesRef, _Transform.position, Quaternion.identity);
			Particles.transform.parent = _Transform;
			Particles.transform.localPosition = Vector3.zero;
			Particles.GetComponent<ParticleSystem>().startColor = _Color;
			Particles.GetComponent<ParticleSystem>().startSize = Size;
		}
		_Transform.position = new Vector3(_Transform.position.x, _Transform.position.y, Mathf.Round(_Transform.position.z * 100f) / 100f);
		Color color = _Color;
		color.a = 0.3f;
		Shad_Renderer.material.color = color;
		Dir.z = 0f;
		WiggleStartTime = Time.time;
		_Transform.eulerAngles = new Vector3(0f, 0f, StartRotation);
		// Levels are keyed by depth rounded to the nearest 100, so z 205.3 gives 2.053, which
		// rounds to 2, giving key 200. A missing key leaves this null, and Update then treats the
		// level as having no enemies.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z / 100f) * 100];
		Outline_Renderer.transform.localPosition = -Vector3.forward * 13f;
		Cube_Renderer.transform.localPosition = -Vector3.forward * 15f;
	}

	private void Update()
	{
		if (MainNetwork.GamePaused)
		{
			return;
		}
		// A missing level or one with no enemies left forces the shrink-away path.
		if (_LevelSettings == null || _LevelSettings.EnemyCount <= 0)
		{
			DestroyTime = 0f;
		}
		if (DestroyBeforeDelayIfEnemyDead && Enemy == null && Delay > 0f)
		{
			Object.DestroyImmediate(base.gameObject);
			return;
		}
		Delay -= Time.deltaTime;
		if (Delay <= 0f && DestroyTime > 0f && !_Collider.enabled)
		{
			_Collider.enabled = true;
		}
		// While the delay is still running, nothing below happens: no growth, no movement, no
		// collision test.
		if (!(Delay <= 0f))
		{
			return;
		}
		DestroyTime -= Time.deltaTime;
		if (DestroyTime <= 0f)
		{
			// Shrinks by 12 units per second; from Size 1.5 that takes about 0.125 seconds, with
			// the collider already off.
			_Transform.localScale -= Vector3.one * (12f * Time.deltaTime);
			if (_Collider.enabled)
			{
				_Collider.enabled = false;
			}
			if (_Transform.localScale.x <= 0f)
			{
				Object.DestroyImmediate(base.gameObject);
				return;
			}
		}
		else
		{
			_Transform.localScale += Vector3.one * (GrowSpeed * Time.deltaTime);
			if (_Transform.localScale.y >= Size)
			{
				_Transform.localScale = Vector3.one * Size;
			}
		}
		LastPos = _Transform.position;
		// Gravity accumulates GravitySpeed over time and is clamped only from below.
		Gravity += GravitySpeed * Time.deltaTime;
		if (Gravity <= MaxNegativeGravity)
		{
			Gravity = MaxNegativeGravity;
		}
		_Transform.position += Dir.normalized * (Speed * Time.deltaTime) + Vector3.up * (Gravity * Time.deltaTime);
		if (Wiggle > 0f)
		{
			// Offsets perpendicular to Dir by (PingPong − 0.5) × 40 × Wiggle units per second,
			// swinging from −0.5 to 0.5 and back every 2 seconds.
			_Transform.position += Quaternion.Euler(0f, 0f, 90f) * Dir.normalized * (-0.5f + Mathf.PingPong(Time.time - WiggleStartTime, 1f)) * 40f * Wiggle * Time.deltaTime;
		}
		_Transform.Rotate(0f, 0f, RotateSpeed * Time.deltaTime);
		Cube_Renderer.material.color = Color.Lerp(Color.white, _Color, Mathf.PingPong(Time.time * 6f, 1f));
		Outline_Renderer.material.color = Color.Lerp(Color.white, _Color, Mathf.PingPong((Time.time + 0.5f) * 6f, 1f));
		// Combines an overlap box at the current position with a box cast back toward the last
		// position, so fast shots cannot pass through thin walls. Adding 30 to the Z half-extent
		// makes depth differences irrelevant.
		if (CollideWithWorld && (Physics.CheckBox(_Transform.position, _Transform.localScale * 0.5f + Vector3.forward * 30f, Quaternion.identity, LayerMask.GetMask("Default")) || Physics.BoxCast(_Transform.position, _Transform.localScale * 0.5f + Vector3.forward * 30f, LastPos - _Transform.position, Quaternion.identity, Vector2.Distance(_Transform.position, LastPos), LayerMask.GetMask("Default"))))
		{
			if (Particles != null)
			{
				// Particles are detached first so they stay for 5 seconds after the projectile is
				// gone.
				Particles.transform.parent = null;
				Object.Destroy(Particles, 5f);
			}
			Object.DestroyImmediate(base.gameObject);
		}
		else
		{
			// Keeps Z scale at 1 so growing and shrinking affect only X and Y.
			_Transform.localScale = new Vector3(_Transform.localScale.x, _Transform.localScale.y, 1f);
		}
	}
}
