/*
 * Each frame while the local player is within 5 units on z, keeps the boss background particles
 * below the camera by CamBounds.y. It also keeps the small-world particles at the level bounds
 * centre, moved forward by Zpos minus 40.
 */
using UnityEngine;

public class VillainGlitchBGEffects : MonoBehaviour {
	Transform _Transform;
	PhotonView _PhotonView;
	LevelSettings _LevelSettings;
	public ParticleSystem _VillainBossBGParticles;
	public ParticleSystem SmallWorldParticles;
	
	void Start () {
		_Transform = transform;
		_PhotonView = GetComponent<PhotonView>();
		LevelMaster.LevelObjects.Add(this.gameObject);

		_LevelSettings = LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(_Transform.position.z/100.0f)*100] as LevelSettings;
	}
	
	void Update () {
		if(Mathf.Abs(_Transform.position.z-MainNetwork.MyPlayer.position.z)<5.0f) {
			_VillainBossBGParticles.transform.position = Cam._Transform.position+Vector3.down*Cam.CamBounds.y;

			SmallWorldParticles.transform.position = _LevelSettings.LevelBounds.center+Vector3.forward*_LevelSettings.Zpos-Vector3.forward*40.0f;
		}
	}
}
