/*
 * Spins a mace around its owner at a fixed radius and period, damaging enemies it touches, as long
 * as the game is not paused. The object deactivates itself in Awake and stays hidden until
 * something activates it.
 */
using UnityEngine;
using MyFunctions;

public class SpinningMacePlayer : MonoBehaviour {
	public Color _Color;
	public bool isMine;
	private Transform _Transform;
	public Transform Mace;
	private Renderer Mace_Renderer;
	public Transform Chains;
	private Renderer Chains_Renderer;
	private float AttackTimer;
	
	private void Awake() {
		gameObject.SetActive(false);
		_Transform = transform;
		Mace_Renderer = Mace.GetComponent<Renderer>();
		Chains_Renderer = Chains.GetComponent<Renderer>();
	}

	private void Update () {
		if (MainNetwork.GamePaused) return;
		// Uses a radius of 6 and makes one turn per NetworkTime01(0.1411) cycle.
		Mace.position = _Transform.position + Quaternion.Euler(0,0,360*MyFunctions.MyFunctions.NetworkTime01(0.1411f)) * Vector3.right * 6;
		Mace_Renderer.material.color = Color.Lerp(Color.white,_Color, Mathf.PingPong(Time.time*3,1)) *0.85f;
		Chains_Renderer.material.color = new Color(_Color.r,_Color.g,_Color.b,1)*0.4f;
		Chains.localPosition = Vector3.zero;
		Chains.localEulerAngles = new Vector3(0,0,Mathf.Atan2(Mace.localPosition.y,Mace.localPosition.x)*Mathf.Rad2Deg);
		Chains.localScale = new Vector3(Vector2.Distance(_Transform.position,Mace.position) *0.5f,0.4f,1);
		Chains_Renderer.material.mainTextureScale = new Vector2(1,Vector2.Distance(_Transform.position,Mace.position)*0.5f);
		AttackTimer-=Time.deltaTime;
		if (AttackTimer<=0) {
			AttackTimer = 0.06f;
			// Checked every 0.06 s. The box takes the mace renderer's x and y extents but is 30
			// deep in z, so depth offsets don't make it miss enemies.
			Collider[] hitColliders = Physics.OverlapBox(Mace_Renderer.bounds.center, new Vector3(Mace_Renderer.bounds.extents.x, Mace_Renderer.bounds.extents.y, 30), Quaternion.identity, LayerMask.GetMask("EnemyHitBox") );
			foreach (Collider _Collider in hitColliders) {
				if (_Collider.gameObject.layer==12) { //HitBox
					EnemyVars _enemyvars = _Collider.transform.GetComponent<HitBox>().Enemy.GetComponent<EnemyVars>();
					// Every client plays the hit effect, but only the owner's copy deals damage, 1
					// per check per hitbox.
					if (isMine) _enemyvars.DealDamage(1);
					_enemyvars.DoHitEffect();
				}
			}
		}
	}
}
