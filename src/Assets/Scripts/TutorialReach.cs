/*
 * Sends "Well Done!" to all clients when a local player is at or above this object's height and
 * within 15 units. The timer is shared by all players, so at most one message is sent per second.
 */
using UnityEngine;

public class TutorialReach : MonoBehaviour {

	private float Timer;
	
	void Start () 
	{
		LevelMaster.LocalLevelObjects.Add(this.gameObject);
	}
	
	
	void Update () 
	{
		Timer -= Time.deltaTime;
		foreach(MyFunctions.PlayerComponents _Player in MainNetwork.PlayersComponents)
		{
			if(_Player._PhotonView.isMine)
			{
				if(_Player._Transform.position.y >= transform.position.y && Vector3.Distance(transform.position, _Player._Transform.position) < 15f && Timer <= 0)
				{
					Timer = 1f;
					MainNetwork._PhotonView.RPC("SendMsg", PhotonTargets.All, _Player._PhotonView.viewID, "Well Done!", 2f, false);
				}
			}
		}
	}
}
