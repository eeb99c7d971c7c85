/*
 * Shows a pulsing pillar once its level section has no enemies left and every wave has been sent,
 * and teleports the local player who touches it to a free spot in that section. Start finds the
 * section's LevelSettings by the object's z, and Update checks the cleared state and runs the
 * teleport each frame. HoldPlayer then pins the player at the destination for about a second
 * before sending the teleport again.
 */
using UnityEngine;
using System.Collections;

public class PillarUpShortcut : MonoBehaviour {

	Transform _Transform;

	LevelSettings _LevelSettings;

	public Renderer _Renderer;

	// Use this for initialization
	void Start () {
		_Transform = transform;
		// Sections are keyed by z rounded to the nearest 100, e.g. z = 240 gives 2.4, then 2, then
		// key 200.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[Mathf.RoundToInt(transform.position.z/100f) * 100];
		LevelMaster.LocalLevelObjects.Add(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	



		if(_LevelSettings.EnemyCount <= 0 && _LevelSettings.EnemyWave >= _LevelSettings.EnemyList.Count)
		{
			// The target x scale swings between 0.8 and 1.0 four times a second, and y does the
			// same half a cycle later; MoveTowards eases the scale toward it at 10 units per
			// second.
			_Transform.localScale = Vector3.MoveTowards(_Transform.localScale, new Vector3(1f + (-0.2f + Mathf.PingPong(Time.time * 4f,1f) * 0.2f),1f + (-0.2f + Mathf.PingPong(Time.time * 4f + 0.5f,1f) * 0.2f),1f),10f * Time.deltaTime);

	


			float H,S,V;
			Color.RGBToHSV(Color.white - _LevelSettings.BG_Blocks_Color,out H,out S,out V);

			_Renderer.material.color = Color.Lerp(Color.HSVToRGB(H,1f,1f),Color.white,Mathf.PingPong(Time.time,1f) * 0.5f);

			_Renderer.materials[1].SetColor("_ASEOutlineColor",Color.HSVToRGB(H,1f,0.4f));







			foreach(MyFunctions.PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents)
			{
				if(_PlayerComponents._PhotonView.isMine)
				if(Vector3.Distance(_Transform.position,_PlayerComponents._Transform.position) < 2.2f)
				{
					Vector3 TargetPos = _LevelSettings.LevelBounds.center + _LevelSettings.LevelBounds.extents.y  * Vector3.up - 12f * Vector3.up;

					TargetPos.x = _LevelSettings.LevelBounds.center.x - 6f;
					
					//Down Shortcut
					while(Physics.CheckBox(TargetPos,new Vector3(4f,4f,20f),Quaternion.identity, LayerMask.GetMask("Default","Lava")))
					{
						TargetPos -= Vector3.up * 1f;
					}




					TargetPos.z = _PlayerComponents._Transform.position.z;



					_PlayerComponents._PhotonView.RPC ("DoTeleportTo",PhotonTargets.All, TargetPos);
					StartCoroutine(HoldPlayer(_PlayerComponents._Transform,TargetPos));
				}
			}
		}
		else
		{
			_Transform.localScale = Vector3.MoveTowards(_Transform.localScale, Vector3.zero,10f * Time.deltaTime);
		}
	}
	
	IEnumerator HoldPlayer(Transform PT,Vector3 _PortPos)
	{
		float Timer = 1f;
		
		while(Timer > 0f)
		{
			Timer -= Time.deltaTime;
			
			PT.position = _PortPos;
			
			yield return new WaitForEndOfFrame();
		}
		
		PT.GetComponent<PhotonView>().RPC ("DoTeleportTo",PhotonTargets.All, _PortPos);
	}
}
