using System.Collections.Generic;
using UnityEngine;

public class ElectricGun : MonoBehaviour
{
	public int _rnd;
	public float _Rot;
	public float _HSV_Value;
	public bool isMine;
	public float Dmg = 1;

	public bool _DoSound = true;
	public AudioSource _Audio;

	public Renderer Bolt;

	Transform _Transform;
	Color _Color;
	float Alpha = 1f;
	List<Renderer> Bolt_Renderers = new List<Renderer>();

	void Start()
	{
		_Transform = transform;

		_Color = Color.HSVToRGB(_HSV_Value, 1f, 1f);

		if (_DoSound)
		{
			_Audio.Play();
		}

		DoBolt();

		Destroy(gameObject, 0.5f);
	}

	void DoBolt()
	{
		float Scale = _Transform.lossyScale.x;
		Vector3 Pos = _Transform.position;

		HashSet<Transform> HitSet = new HashSet<Transform>();

		UnityEngine.Random.InitState(_rnd);

		for (int i = 0; i < 7; i++)
		{
			float PartRot = _Rot + UnityEngine.Random.Range(-40f, 40f);
			float PartLength = UnityEngine.Random.Range(1.4f, 2.6f);
			Vector3 NextPos = Pos + Quaternion.Euler(0f, 0f, PartRot) * Vector3.right * PartLength * Scale;

			Renderer Part = Bolt;
			if (i > 0)
			{
				Part = ((GameObject)Instantiate(Bolt.gameObject, Bolt.transform.position, Bolt.transform.rotation)).GetComponent<Renderer>();
			}
			Part.transform.parent = _Transform;
			Part.transform.position = Vector3.Lerp(Pos, NextPos, 0.5f) - Vector3.forward * 2f;
			Part.transform.eulerAngles = new Vector3(0f, 0f, PartRot);
			Part.transform.localScale = new Vector3(PartLength * 1.1f, 0.5f, 1f);
			Bolt_Renderers.Add(Part);

			//Hits enemies
			Collider[] Cc = Physics.OverlapBox(Vector3.Lerp(Pos, NextPos, 0.5f), new Vector3(PartLength * 0.5f, 0.75f, 30f) * Scale, Quaternion.Euler(0f, 0f, PartRot), LayerMask.GetMask("EnemyHitBox"));
			foreach (Collider C in Cc)
			{
				if (C.gameObject.layer == 12)
				{
					if (C.transform.GetComponent<HitBox>().Enemy != null && HitSet.Contains(C.transform.GetComponent<HitBox>().Enemy) == false)
					{
						EnemyVars EnemyV = C.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
						if (isMine)
						{
							EnemyV.DealDamage(Dmg);
						}
						EnemyV.DoHitEffect();
						HitSet.Add(C.transform.GetComponent<HitBox>().Enemy);
					}
				}
			}

			Pos = NextPos;
		}

		UnityEngine.Random.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup * 1000f));
	}

	void Update()
	{
		if (MainNetwork.GamePaused)
		{
			return;
		}

		Alpha -= 3f * Time.deltaTime;

		Color BoltColor = Color.Lerp(Color.white, _Color, Mathf.PingPong(Time.time * 20f, 1f));
		BoltColor.a = Mathf.Clamp01(Alpha);

		foreach (Renderer Part in Bolt_Renderers)
		{
			Part.material.color = BoltColor;
		}
	}
}
