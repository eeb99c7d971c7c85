/*
 * Moves along Dir at one unit per second, and every 0.25 seconds picks one random enemy hitbox
 * within 3.8 units. It shows a hit effect on that enemy and, only on the copy marked isMine, deals
 * 0.8 damage. Particles stop at 4 seconds and the object is destroyed at 5.
 */
using UnityEngine;

public class PoisonShots : MonoBehaviour 
{
	private Transform _Transform;
	
	public ParticleSystem Particles;
	public ParticleSystem Particles2;

	public bool isMine;

	private float Timer = 0f;
	
	public Vector3 Dir = Vector3.zero;
	private float LifeTimer = 0f;
	
	// Use this for initialization
	void Start () 
	{
		_Transform = transform;
		
		// Places both particle systems 6 units behind along the local forward axis.
		Particles.transform.localPosition = Vector3.forward*(-6);
		Particles2.transform.localPosition = Vector3.forward*(-6);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(MainNetwork.GamePaused){return;}
		
		_Transform.position += Dir.normalized * Time.deltaTime;
		
		LifeTimer+=Time.deltaTime;
		
		if(LifeTimer >= 4f)
		{
			if(Particles.isPlaying)
			{
				Particles.Stop();
				Particles2.Stop();
			}
		}
		
		if(LifeTimer >= 5f)
		{
			Destroy(gameObject);
		}
		
		Timer -= Time.deltaTime;
		
		// Timer starts at 0, so the first pulse happens on the first unpaused frame.
		if(Timer <= 0f)
		{
			if(LifeTimer <= 5f)
			{
				Timer = 0.25f;
				Collider[] enemyColliders = Physics.OverlapSphere(_Transform.position, 3.8f, LayerMask.GetMask("EnemyHitBox"));
				
				if(enemyColliders.Length > 0)
				{				
					EnemyVars _EnemyVars = enemyColliders[Random.Range(0,enemyColliders.Length)].GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
					
					_EnemyVars.DoHitEffect();
					
					// The hit effect plays on every copy, but damage is dealt only on the copy
					// marked isMine.
					if(isMine)
					{
						_EnemyVars.DealDamage(0.8f);
					}	
				}				
			}
		}
	}
}
