/*
 * A training dummy is an enemy with 30 HP, or 9999 HP when _Type is above 0. Whenever its HP
 * changes it plays the hit animation for 2 s, but only for types 0 and 1. HP is synchronised
 * through Photon.
 */
using UnityEngine;

public class Dummy : MonoBehaviour {
	
	public int _Type = 0;
	
	PhotonView _PhotonView;
	
	EnemyVars _EnemyVars;
	
	public Renderer _Renderer;
	public Animation _Animation;
	
	int AnimState = 0;
	
	float OldHP;
	
	float Timer = 0f;
	
	// Use this for initialization
	void Start () {
		//Health-Script;
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 30f;
		_EnemyVars._Renderer = new Renderer[] {_Renderer};
		if (_Type > 0) {
			_EnemyVars.HP = 9999f;
		}
		OldHP = _EnemyVars.HP;
		
        _PhotonView = GetComponent<PhotonView>();

		_Animation["idle"].speed = 3f;
		_Animation["hit"].speed = 4f;

		// The dummy is lowered by 0.5 units once at start.
		transform.position -= Vector3.up * 0.5f;		
	}
	
	// Update is called once per frame
	void Update () {
		// Any HP change, local or received over the network, restarts the 2 s hit animation. Types
		// above 1 never play it.
		if (_Type <= 1 && OldHP != _EnemyVars.HP) {
			OldHP = _EnemyVars.HP;
			
			AnimState = 1;
			Timer = 2f;
		}
		
		
		Timer -= Time.deltaTime;
		if (Timer <= 0f) {
			Timer = 0f;
			
			AnimState = 0;
		}
		
		if (AnimState == 0) {
			_Animation.CrossFade ("idle", 0.4f);
		}
		
		if (AnimState == 1) {
			_Animation.CrossFade ("hit", 0.4f);
		}
	}
	
	/// <summary>
	/// The writer sends its HP. Receivers overwrite theirs, and the OldHP check in Update then
	/// triggers their hit animation.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			stream.SendNext(_EnemyVars.HP);
		}
		else {
			_EnemyVars.HP = (float)stream.ReceiveNext();
		}
	}
}
