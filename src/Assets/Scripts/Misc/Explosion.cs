/*
 * Plays one explosion. It scales to Size, tints the particle gradient with _Color, plays its
 * sound, and removes itself after 2 seconds and DmgRange after 0.2. It hits enemies and bomb
 * triggers in a capsule. Damage is dealt only where isMine is set, while hit effects show on every
 * client.
 */
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
	public bool isMine;
	public Color _Color;
	public float Size = 1;
	public float Dmg = 1;
	
	public bool PlaySound = true;
	public float AudioPitch = 1.0f;
	
	Transform _Transform;
	public ParticleSystem ExploParticles;
	public GameObject DmgRange;
	public AudioSource _Audio;
	
	void Start(){
		_Transform = transform;
		
		_Transform.localScale = Vector3.one * Size;
		
		ParticleSystem.ColorOverLifetimeModule Col = ExploParticles.colorOverLifetime;
		Gradient Grad = new Gradient();
		Grad.SetKeys(
			new GradientColorKey[]{ new GradientColorKey(Color.white, 0f), new GradientColorKey(_Color, 0.2f), new GradientColorKey(_Color, 0.85f), new GradientColorKey(Color.Lerp(_Color, Color.black, 0.7f), 1f) },
			new GradientAlphaKey[]{ new GradientAlphaKey(1f, 0.1f), new GradientAlphaKey(0.3f, 0.2f), new GradientAlphaKey(0f, 1f) }
		);
		Col.color = Grad;
		
		ExploParticles.Play();
		
		if(PlaySound){
			_Audio.pitch = AudioPitch + Random.Range(-0.1f, 0.1f);
			_Audio.Play();
		}
		
		Destroy(gameObject, 2);
		if(DmgRange != null){ Destroy(DmgRange, 0.2f); }
		
		// Holds enemy roots that have already been hit, so an enemy with several hitboxes in range
		// is hit only once.
		HashSet<Transform> HitSet = new HashSet<Transform>();
		//Hits enemies
		Collider[] Cc = Physics.OverlapCapsule(_Transform.position - Vector3.forward*10, _Transform.position + Vector3.forward*10, Size * 0.5f, LayerMask.GetMask("EnemyHitBox", "BombTrigger"));
		foreach(Collider C in Cc){
			if(C.gameObject.layer == 12){
				if(C.transform.GetComponent<HitBox>().Enemy != null && HitSet.Contains(C.transform.GetComponent<HitBox>().Enemy) == false){
					EnemyVars EnemyV = C.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
					if(isMine){
						EnemyV.DealDamage(Dmg);
					}
					EnemyV.DoHitEffect();
					HitSet.Add(C.transform.GetComponent<HitBox>().Enemy);
				}
			}
			
			if(C.gameObject.layer == 30){
				// Only the master client counts hits, so each explosion adds one rather than one
				// per client.
				if(PhotonNetwork.isMasterClient){
					C.transform.GetComponent<BombTrigger>().BombHits += 1;
				}
			}
		}
	}
}
