/*
 * Moves the particles to _To every frame, then destroys itself after four seconds.
 */
using UnityEngine;

public class MagicStickEffect : MonoBehaviour {

    public Transform ToParticles;

	void Start () {
        Destroy(gameObject, 4f);
	}
	
	void LateUpdate () {
        ToParticles.position = _To;
	}

    public Vector3 _To;
}
