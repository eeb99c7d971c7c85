using System.Collections.Generic;
using UnityEngine;

public class ElectricShots : MonoBehaviour 
{
	private Transform _Transform;
	
	public Renderer Bolt;
	private List<Renderer> Bolt_Renderers = new List<Renderer>();

	public int EnemyID;
	public bool isMine;
	public float HSV;
	
	private Transform Target;
	private Color _Color;

	private float Timer = 0f;
	private float LifeTimer = 0f;
	
	void Start () 
	{
		_Transform = transform;
		
		_Color = Color.HSVToRGB(HSV, 1f, 1f);
		
		Bolt_Renderers.Add(Bolt);
		for(int i = 1; i < 5; i++)
		{
			Renderer Part = ((GameObject)Instantiate(Bolt.gameObject, Bolt.transform.position, Bolt.transform.rotation)).GetComponent<Renderer>();
			Part.transform.parent = _Transform;
			Bolt_Renderers.Add(Part);
		}
		Bolt.transform.parent = _Transform;
		
		if(PhotonView.Find(EnemyID) != null)
		{
			EnemyVars _EnemyVars = PhotonView.Find(EnemyID).GetComponent<EnemyVars>();
			
			Target = _EnemyVars.transform;
			if(_EnemyVars.HitBox_List.Count > 0)
			{
				Target = _EnemyVars.HitBox_List[0];
			}
			
			_EnemyVars.DoHitEffect();
			
			if(isMine)
			{
				_EnemyVars.DealDamage(1.5f);
			}
		}
	}
	
	void Update () 
	{
		if(MainNetwork.GamePaused){return;}
		
		LifeTimer += Time.deltaTime;
		
		if(LifeTimer >= 0.4f || Target == null)
		{
			Destroy(gameObject);
			return;
		}
		
		Timer -= Time.deltaTime;
		
		if(Timer <= 0f)
		{
			Timer = 0.05f;
			DoBolt();
		}
		
		Color BoltColor = Color.Lerp(Color.white, _Color, Mathf.PingPong(Time.time * 20f, 1f));
		BoltColor.a = 1f - LifeTimer / 0.4f;
		
		foreach(Renderer Part in Bolt_Renderers)
		{
			Part.material.color = BoltColor;
		}
	}
	
	void DoBolt ()
	{
		Vector3 Pos = _Transform.position - Vector3.forward * 6f;
		Vector3 EndPos = Target.position;
		EndPos.z = Pos.z;
		
		Vector3 Side = Vector3.Cross(EndPos - Pos, Vector3.forward).normalized;
		
		for(int i = 0; i < Bolt_Renderers.Count; i++)
		{
			Vector3 NextPos = EndPos;
			if(i < Bolt_Renderers.Count - 1)
			{
				NextPos = Vector3.Lerp(Pos, EndPos, 1f / (Bolt_Renderers.Count - i)) + Side * Random.Range(-0.8f, 0.8f);
			}
			
			Transform Part = Bolt_Renderers[i].transform;
			Part.position = Vector3.Lerp(Pos, NextPos, 0.5f);
			Part.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(NextPos.y - Pos.y, NextPos.x - Pos.x) * Mathf.Rad2Deg);
			Part.localScale = new Vector3(Vector2.Distance(Pos, NextPos) * 1.1f, 0.4f, 1f);
			
			Pos = NextPos;
		}
	}
}
