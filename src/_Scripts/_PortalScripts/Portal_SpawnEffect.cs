using UnityEngine;

public class Portal_SpawnEffect : MonoBehaviour
{
	private Transform _Transform;
	public Renderer _Renderer;
	private float WentThroughPortalAnim_Timer = 1;


	// Use this for initialization
	void Start ()
	{
_Transform = transform;

	}

	// Update is called once per frame
	void Update ()
	{
		// Runs from 1 to 0 in about 0.91 s, shrinking the scale from 30 to 0 before the object is
		// destroyed.
		WentThroughPortalAnim_Timer -= Time.deltaTime * 1.1f;

		_Transform.localScale = Vector3.Lerp (Vector3.zero, Vector3.one * 30, WentThroughPortalAnim_Timer);

		if (WentThroughPortalAnim_Timer <= 0) {
			Destroy (gameObject);
		}
	}

}
