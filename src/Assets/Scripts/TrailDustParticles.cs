/*
 * Fast-forwards a dust particle system at 40 times normal speed for about a quarter second, since
 * Timer drops from 1 at 4 per second. It then restores normal speed and removes this component,
 * leaving the particles running.
 */
using UnityEngine;

public class TrailDustParticles : MonoBehaviour {
	
	private Transform _Transform;
	private ParticleSystem.MainModule _MainModule;
	private float Timer = 1f;
	private float Rate = 50;
	// Use this for initialization
	void Start () {
		_Transform = transform;
		_MainModule = GetComponent<ParticleSystem> ().main;
	}
	
	// Update is called once per frame
	void Update () {
		Timer = Mathf.Clamp01(Timer - 4 * Time.deltaTime);
		
		if(Timer > 0) _MainModule.simulationSpeed = 40;
		else _MainModule.simulationSpeed = 1;
		// Removing the component ends the per-frame work, and the speed of 1 set just above stays
		// in effect.
		if(Timer <= 0) Destroy (GetComponent<TrailDustParticles>());
		
	}
}
