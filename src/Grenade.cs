/*
 * Moves a thrown projectile along Dir with building downward gravity and spin, tints it with a hue
 * shifted from HSV_Value, and removes it after 30 seconds. Every client moves its own copy. Only
 * the owner tests collisions along the frame's path; on a hit, it asks all clients to explode at
 * that point and destroy the object by name.
 */
using UnityEngine;
using System.Globalization;

public class Grenade : MonoBehaviour
{
	public int PlayerID;

	public bool isMine;

	public Vector3 Dir = Vector3.up;

	public float HSV_Value;

	public float Speed = 1.5f;

	public float Damage = 1f;

	public float Size = 1f;

	public float Gravity;

	public Renderer _Renderer;

	public ParticleSystem _Particles;

	public Transform CollSphere;

	private Transform _Transform;

	private Color _Color;

	private float RotateSpeed;

	private Vector3 LastPos;

	private RaycastHit hit;

	private void Start()
	{
		_Transform = base.transform;
		if (Dir.x < 0f)
		{
			_Transform.localScale = new Vector3(_Transform.localScale.x * -1f, _Transform.localScale.y, _Transform.localScale.z);
		}
		_Transform.localScale *= Size;
		// The spin opposes the horizontal direction of travel, at 10 to 250 degrees per second.
		RotateSpeed = Dir.x * (0f - Random.Range(10f, 250f));
		_Transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(-70f, 70f));
		// The hue wraps: HSV_Value 0.05 gives 0.93. The same hue is sent as the explosion colour.
		_Color = Color.HSVToRGB(Mathf.Repeat(HSV_Value - 0.12f, 1f), 1f, 1f);
		_Particles.startColor = _Color;
		_Color.a = 0.7f;
		_Renderer.material.color = Color.Lerp(_Color, Color.white, 0.3f);
		Object.Destroy(base.gameObject, 30f);
	}

	private void Update()
	{
		if (MainNetwork.GamePaused)
		{
			return;
		}
		LastPos = _Transform.position;
		// Gravity starts at its set value and drops 20 per second, clamped to ±50.
		Gravity = Mathf.Clamp(Gravity - 20f * Time.deltaTime, -50f, 50f);
		_Transform.Translate(Dir.normalized * (Speed * Time.deltaTime) + Vector3.up * (Gravity * Time.deltaTime), Space.World);
		_Transform.Rotate(0f, 0f, RotateSpeed * Time.deltaTime, Space.World);
		if (!isMine)
		{
			return;
		}
		// Terrain and lava use a sphere of a quarter of CollSphere's x scale, and enemy hitboxes
		// use half. The ray from 10 units back along z also catches hitboxes overlapping the
		// current position.
		if (Physics.SphereCast(LastPos, Mathf.Abs(CollSphere.lossyScale.x * 0.25f), _Transform.position - LastPos, out hit, Vector3.Distance(LastPos, _Transform.position), LayerMask.GetMask("Default", "Lava")) || (Physics.SphereCast(LastPos, Mathf.Abs(CollSphere.lossyScale.x * 0.5f), _Transform.position - LastPos, out hit, Vector3.Distance(LastPos, _Transform.position), LayerMask.GetMask("EnemyHitBox")) || Physics.Raycast(_Transform.position - new Vector3(0f, 0f, 10f), Vector3.forward, out hit, 11f, LayerMask.GetMask("EnemyHitBox"))))
		{
			MainNetwork._PhotonView.RPC("DoExplodeNew", PhotonTargets.All, PlayerID, _Transform.position, new string[3]
			{
				string.Format(CultureInfo.InvariantCulture, "Size:{0}", 3f * Size),
				string.Format(CultureInfo.InvariantCulture, "Dmg:{0}", Damage),
				string.Format(CultureInfo.InvariantCulture, "Color:{0}", Mathf.Repeat(HSV_Value - 0.12f, 1f))
			});
			MainNetwork._PhotonView.RPC("DoDestroyObject", PhotonTargets.All, base.gameObject.name);
		}
	}
}
