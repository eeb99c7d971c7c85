/*
 * A hit flash that moves 10 units toward -z, tints its sprite and sparks, and plays an optional
 * crit burst. Its flash shrinks from 2.5 × ExploSize to nothing in 1/7 s, and the whole object is
 * removed after 4 s.
 */
using UnityEngine;

public class Missile_Explosion : MonoBehaviour {

	public Color _Color;
	public Transform _Player;
	private Transform _Transform;

	public Transform Explo_Transform; Renderer Explo_Renderer;

	public ParticleSystem ParticleSparks, ParticleCrit;

	public bool DoCrit = false;
	public Color _ColorCrit;

	private float ExploSpeed = 1;
	public float ExploSize = 1;

	// Use this for initialization
	void Start () {
		_Transform = transform;
		_Transform.position = new Vector3(_Transform.position.x, _Transform.position.y, _Transform.position.z - 10);

		Explo_Renderer = Explo_Transform.GetComponent<Renderer>();


		Explo_Renderer.material.color = _Color;

		ParticleSparks.startColor = _Color;
		ParticleSparks.Play();

		if(DoCrit){
			ParticleCrit.startColor = _ColorCrit;
			ParticleCrit.Play();
		}

		Destroy(gameObject,4);
	}
	
	// Update is called once per frame
	void Update () {
		// ExploSpeed falls from 1 by 7 per second and holds at 0; for example, at 0.1 s the flash
		// is at 30% size.
		ExploSpeed -= Time.deltaTime * 7;
		if(ExploSpeed <=0)
			ExploSpeed = 0;

		Explo_Transform.localScale = Vector3.one * 2.5f * ExploSize * ExploSpeed;
	}
}
