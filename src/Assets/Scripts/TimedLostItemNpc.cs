/*
 * Gives a lost-item NPC its talk and idle animations and handles the moment an item is handed in.
 * The master client then broadcasts a random thank-you line and spawns one random item pickup per
 * received item. Every client clears the hand-in state and closes the current conversation.
 * Npc.DoNextMsg triggers one second of talking.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimedLostItemNpc : MonoBehaviour {
	
	private PhotonView _PhotonView;
	private Transform _Transform;
	
	public Renderer _Renderer;
	public Animation _Animation;
	public string[] ReceiveText;
	private Npc _Npc;
	private LostItemNpc _LostItemNpc;
	
	private int AnimState;//0 - Idle, 1 - Talk
	
	private float timer;
	private GameObject ChatMsg;

	// Use this for initialization
	void Awake () {
		// Done in Awake so the Npc component has this colour before any Start reads it.
		GetComponent<Npc>()._Color = _Renderer.material.color;
	}

	void Start () {
		_Transform = transform;
		
		_Animation["idle"].speed = 4f;
		_Animation["talk"].speed = 7f;
		
		_Npc = GetComponent<Npc> ();
		_LostItemNpc = GetComponent<LostItemNpc> ();
		_PhotonView = GetComponent<PhotonView> ();
		// Gives each NPC a random shader z offset between -1 and -1.5.
		_Renderer.material.SetVector("_Position", new Vector4(0,0, -(1+Random.value * 0.5f), 0));
		RaycastHit hit;
		if(Physics.Raycast(_Transform.position, Vector3.down, out hit, 1, LayerMask.GetMask(new string[] {"Default"})))
		{
			_Transform.position = new Vector3(_Transform.position.x, hit.point.y, _Transform.position.z);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_Npc.DoNextMsg)
		{
			_Npc.DoNextMsg = false;
			timer = 1;
		}
		
		if(_LostItemNpc.JustReceivedLostItem)
		{
			_LostItemNpc.JustReceivedLostItem = false;
			
			// Only the master spawns the scene objects and sends the line, so items are not
			// duplicated per client.
			if(PhotonNetwork.isMasterClient)
			{
				_PhotonView.RPC("Talk", PhotonTargets.All, new object[] {ReceiveText[Random.Range(0, ReceiveText.Length)]});
				while(_LostItemNpc.ItemReceived > 0)
				{
					List<object> _Vars = new List<object>();
					_Vars.Add("ItemID:" + Random.Range(0, ItemList.Items.Count).ToString());
					// Payload strings are "ItemID:n" and "IconStartPos:x|y|z", built from the
					// NPC's position.
					_Vars.Add("IconStartPos:" + _Transform.position.x + "|" + _Transform.position.y + "|" + _Transform.position.z);
					PhotonNetwork.InstantiateSceneObject("ItemNew", _Transform.position - Vector3.right * 5, Quaternion.identity, 0, _Vars.ToArray());

					_LostItemNpc.ItemReceived--;
				}
			}
			
			// Reset on every client, not only the master, so non-master copies also drop the
			// hand-in count.
			_LostItemNpc.ItemReceived = 0;
			Npc.PlayerIsTalkingTo = null;
			
			if(_Npc.Msg != null) Destroy(_Npc.Msg);
		}
		
		if(timer > 0)
		{
			AnimState = 1;
			timer -= Time.deltaTime;
		}
		else
		{
			AnimState = 0;
		}
		
		
		if(AnimState == 0) _Animation.CrossFade("idle", 0.5f);
		if(AnimState == 1) _Animation.CrossFade("talk", 0.2f);
	}
	
	[PunRPC] void Talk(string text)
	{
		// A new line replaces the previous bubble instead of stacking. The bubble sits 7 units up
		// and 11 toward the camera along -z.
		if(ChatMsg != null) Destroy(ChatMsg);
		ChatMsg = (GameObject)Instantiate (Resources.Load ("ChatMsg"), transform.position + Vector3.up * 7 - Vector3.forward * 11, Quaternion.identity);
		ChatMsg.GetComponent<TextMesh> ().text = text;
		ChatMsg.GetComponent<TextMesh> ().color = _Renderer.material.color;
		ChatMsg.GetComponent<TextMesh> ().fontSize = 20;
	}
}
