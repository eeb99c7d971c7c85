/*
 * Turns a text object into a rising fade-out: it strips the outline and child objects, then eases
 * rotation to zero, grows, drifts up and fades, destroying itself three seconds later as val runs
 * from 2.5 to -0.5.
 */
using UnityEngine;

public class ItemStatTextFade : MonoBehaviour
{

	private Transform _Transform;
	private Renderer _Renderer;
	private float val = 2.5f;
	
	void Start ()
	{
		_Transform = transform;
		_Renderer = GetComponent<Renderer>();
		DestroyImmediate(GetComponent<TextOutline>());
		// Immediate destruction is needed here, since a deferred Destroy would not lower
		// childCount and the loop would never end.
		while (_Transform.childCount > 0)
		{
			DestroyImmediate(_Transform.GetChild(0).gameObject);
		}
	}

	void Update ()
	{
		
		val -= Time.deltaTime;
		
		_Transform.localEulerAngles = new Vector3(0.0f, 0.0f, Mathf.LerpAngle(_Transform.localEulerAngles.z, 0.0f, 2.0f * Time.deltaTime));
		
		_Transform.localScale = _Transform.localScale + (Vector3.one * 0.05f * Time.deltaTime);
		
		_Transform.position = _Transform.position + (Vector3.up * 1.7f * Time.deltaTime);
		
		_Renderer.material.color = Color.Lerp(_Renderer.material.color, new Color(1.0f, 1.0f, 1.0f, (Mathf.Clamp01(val) * 0.4f)), 3.0f * Time.deltaTime);
		
		if (val <= -0.5f)
		{
			Destroy(gameObject);
		}
		
	}
}
