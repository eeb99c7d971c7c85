/*
 * Plays a one-off explosion: a sound with random pitch, a cube removed after 0.1 s, and a
 * refraction shell that grows from 5 to 70 units while fading out over 0.5 s. The whole object is
 * destroyed at 2.5 s.
 */
using UnityEngine;

public class RunningBombDude_Explo : MonoBehaviour
{
	private float Refract = 0f;
	public Transform Refract_Transform;
	private Renderer Refract_Renderer;
	public GameObject Cube;
	public AudioSource _Audio_Explo;
	private void Start()
	{
		Refract_Renderer = Refract_Transform.GetComponent<Renderer>();
		Destroy(Cube, 0.1f);
		Destroy(gameObject, 2.5f);
		_Audio_Explo.pitch = UnityEngine.Random.Range(0.7f, 1.3f);
		_Audio_Explo.Play();
	}
	private void Update()
	{
		Refract += Time.deltaTime * 2f;
		Refract_Transform.localScale = Vector3.Lerp(Vector3.one * 5f, Vector3.one * 70f, Refract);
		Refract_Renderer.material.color = new Color(1f, 1f, 1f, 1f - Refract);
		if ((1f - Refract) <= 0f)
		{
			Refract_Renderer.enabled = false;
		}
	}
}
