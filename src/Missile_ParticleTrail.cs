/*
 * Destroys its object once its Parent has been null for a total of 1.5 seconds.
 */
using UnityEngine;

public class Missile_ParticleTrail : MonoBehaviour {
	public Transform Parent;
	private float DestroyTimer = 1.5f;
	void Update () {
		if(Parent== null){
			DestroyTimer -= Time.deltaTime;
			if(DestroyTimer <=0)
				Destroy(gameObject);
		}

	}
}
