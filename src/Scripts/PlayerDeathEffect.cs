using UnityEngine;

public class PlayerDeathEffect : MonoBehaviour
{
	public Color _Color;

	private float Refract;
	public Renderer Refract_Renderer;
	private Transform Refract_Transform;
	public ParticleSystem DeathParticles;

	private void Start ()
	{
		Refract_Transform = Refract_Renderer.transform;

		DeathParticles.startColor = _Color;
		DeathParticles.Play ();

		Destroy (gameObject, 4f);
	}

	private void Update ()
	{
		Refract += Time.deltaTime * 1.5f;
		Refract_Transform.localScale = Vector3.Lerp (Vector3.one * 5, Vector3.one * 120, Refract);
		Refract_Renderer.material.color = new Color (1, 1, 1, 1 - Refract);

		if (1 - Refract <= 0) {
			Refract_Renderer.enabled = false;
		}
	}
}
