/*
 * Expanding bubble that grows from zero to scale 21 over 0.4 s and then destroys itself. Every
 * frame it clears enemy projectiles inside a capsule that runs along z through its position.
 */
using UnityEngine;

public class SafetyDuck : MonoBehaviour
{
	private Transform _Transform;
	public Color _Color;
	private Renderer _Renderer;
	private float Timer = 0f;
	private void Start()
	{
		_Transform = transform;
		_Renderer = GetComponent<Renderer>();
		_Transform.localScale = Vector3.zero;
	}
	private void LateUpdate()
	{
		Timer += 2.5f * Time.deltaTime;
		_Transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 21f, Timer);
		// The colour fades only near the end: t = −4 + 5·Timer stays below 0 until Timer reaches
		// 0.8, then reaches 1 at Timer 1.
		_Renderer.material.color = Color.Lerp(_Color, _Color - new Color(0f, 0f, 0f, 1f), -4 + Timer * 5f);
		if (Timer >= 1f)
		{
			Destroy(gameObject);
		}
		Collider[] things = UnityEngine.Physics.OverlapCapsule(_Transform.position - Vector3.forward * 20f, _Transform.position + Vector3.forward * 40f, 10.5f, LayerMask.GetMask("EnemyProjectile"));
		foreach (Collider thing in things)
		{
			// Only layer-13 colliders whose parent's name contains "Projectile" count, and it is
			// that parent object that gets removed.
			if (thing.gameObject.layer == 13)
			{
				if (thing.gameObject.transform.parent != null)
				{
					if (thing.gameObject.transform.parent.gameObject.name.Contains("Projectile"))
					{
						DestroyImmediate(thing.gameObject.transform.parent.gameObject);
					}
				}
			}
		}
	}
}
