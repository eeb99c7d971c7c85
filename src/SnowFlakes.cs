/*
 * A timed frost area: every 0.15 s it sets Slow to 1 on enemies with a hitbox within 10 units,
 * stops both particle systems after 18 s and destroys itself at 26 s. Everything pauses while the
 * game is paused.
 */
using UnityEngine;

public class SnowFlakes : MonoBehaviour {

	Transform _Transform;

	public ParticleSystem SnowFlakesParticles;
	public ParticleSystem SnowFlakesParticles2;

	float Timer = 20.0f;

	float FreezeTimer;

	void Start () {
		_Transform = transform;
	}

	void Update () {

		if (MainNetwork.GamePaused) {return; }
		Timer -= Time.deltaTime;

		FreezeTimer -= Time.deltaTime;
		if (FreezeTimer <= 0.0f) {
			FreezeTimer = 0.15f;

			Collider[] colliders = Physics.OverlapSphere(_Transform.position, 10.0f, LayerMask.GetMask(new string[]{"EnemyHitBox"}));
			
			foreach(Collider col in colliders) {
				// Only colliders on layer 12 are treated as hitboxes.
				if(col.gameObject.layer == 12) {
					
					EnemyVars EnemyComponent = col.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
					EnemyComponent.Slow = 1.0f;

				}

			}
		}


		if (Timer <= 2.0f) {
			if(SnowFlakesParticles.isPlaying) {
				SnowFlakesParticles.Stop();
				SnowFlakesParticles2.Stop();
			}
		}

		if (Timer <= -6.0f) {
			Destroy (gameObject);
		}
	}
}
