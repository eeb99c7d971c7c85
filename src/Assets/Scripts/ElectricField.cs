using UnityEngine;

public class ElectricField : MonoBehaviour
{
	private Transform _Transform;

	public Material _Material;
	public Transform ScaleRef;

	public float Size = 1f;
	public float Alpha = 1f;
	public float AttackTimer = 0f;

	private void Awake()
	{
		_Transform = transform;

		if (ScaleRef == null)
		{
			ScaleRef = _Transform;
		}

		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			if (!r.GetComponent<ParticleSystem>())
			{
				if (_Material == null)
				{
					_Material = r.material;
				}
				r.material = _Material;
			}
		}
	}

	private void OnEnable()
	{
		_Transform.localScale = Vector3.zero;
	}

	private void Update()
	{
		if (MainNetwork.GamePaused)
		{
			return;
		}

		_Transform.localScale = Vector3.Lerp(_Transform.localScale, Vector3.one * Size, 10f * Time.deltaTime);
		_Transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));

		Color fieldColor = _Material.color;
		fieldColor.a = Alpha * (0.5f + Mathf.PingPong(Time.time * 14f, 1f));
		_Material.color = fieldColor;
	}
}
