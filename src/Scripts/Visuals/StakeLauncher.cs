/*
 * Deals damage over time to the enemy this is attached to. Once a second while the game is not
 * paused, it triggers the enemy's hit effect and a sound, and deals half of Damage when isMine is
 * set. After three ticks, or as soon as _Parent is null, it destroys itself.
 */
using UnityEngine;

public class StakeLauncher : MonoBehaviour {

	private Transform _Transform;
	
	public Transform _Parent;
	public bool isMine;
	public EnemyVars _EnemyVars;
	public Vector3 _DefaulScale = Vector3.zero;
	public float Damage = 1.0f;
	
	private float DmgAmount = 3.0f;
	private float Timer = 1.0f;
	
	void Start(){
		_Transform = transform;
	}
	
	void LateUpdate(){
		
		if( MainNetwork.GamePaused ){
			return;
		}
		
		if( DmgAmount <= 0 || _Parent == null ){
			DestroyImmediate(gameObject);
			return;
		}
		
		Timer -= Time.deltaTime;
		if( Timer <= 0 ){
			
			Timer = 1.0f;
			DmgAmount -= 1;
			
			if( isMine ){
				_EnemyVars.DealDamage( Damage * 0.5f );
			}
			_EnemyVars.DoHitEffect();
			
			GameObject _AudioObj = (GameObject)Instantiate( Resources.Load("Audio/Audio_EnemyHit") , _Transform.position , Quaternion.identity );
			Destroy( _AudioObj , 3 );
			_AudioObj.GetComponent<AudioSource>().volume = 0.3f;
			_AudioObj.GetComponent<AudioSource>().pitch = Random.Range( 1f , 1.9f);
			_AudioObj.GetComponent<AudioSource>().Play();
			
		}
	}
	
}
