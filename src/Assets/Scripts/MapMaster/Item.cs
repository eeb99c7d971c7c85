/*
 * Shows a networked pickup whose icon child is tinted and sized in Start, and whose floating label
 * is built from the public fields of the ItemStats component on the same object. Each frame the
 * owning client finds the nearest child of MainNetwork._Players. Once that player is within 2.5
 * units, it sends the ItemPickedUp RPC to all clients. That RPC spawns ten effects, removes the
 * icon and label, and calls AssignStats with that player's _PlayerStats. ItemState gates this: 0
 * is idle and animating, 99 means the owner already sent the RPC, and 1 means picked up.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

public class Item : MonoBehaviour {

	PhotonView _PhotonView;
	Transform _Transform;

	Transform Icon_Transform;
	Renderer Icon_Renderer;

	public Transform StatText_Transform;
	Renderer StatText_Renderer;

	public Color ItemColor;

	float Icon_StartRotZ;
	float Icon_Rnd;

	int ItemState;

	void Start () {

		_PhotonView = GetComponent<PhotonView>();
		// The color comes from the first three instantiation data entries, read as floats; with
		// fewer entries, a random fully saturated hue is picked.
		if(_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length >= 3){
			ItemColor = new Color((float)_PhotonView.instantiationData[0],(float)_PhotonView.instantiationData[1],(float)_PhotonView.instantiationData[2]);
		} else {
			ItemColor = Color.HSVToRGB(Random.value,1,1);
		}

		_Transform = transform;
		Icon_Transform = _Transform.GetChild(0);
		Icon_Renderer = Icon_Transform.GetComponent<Renderer>();

		Icon_Renderer.material.color = ItemColor;

		Icon_StartRotZ = Icon_Transform.localEulerAngles.z;

		Icon_Rnd = Random.value;
		// Grows the icon by 0.003 per step in x and y until either world-space bound reaches 4
		// units; an icon already that large is left as is, and the z scale never changes.
		while(Icon_Renderer.bounds.size.x < 4 && Icon_Renderer.bounds.size.y < 4){
			Icon_Transform.localScale += new Vector3(1,1,0)*0.003f;
		}

		GameObject StatText = (GameObject)Instantiate(Resources.Load("ItemStatText"),_Transform.position,Quaternion.identity);
		StatText_Transform = StatText.transform;
		StatText_Transform.parent = _Transform;
		StatText_Renderer = StatText_Transform.GetComponent<Renderer>();

		StatText_Transform.localScale = Vector3.one*0.5f;

		ItemStats _ItemStats = GetComponent<ItemStats>();
		TextMesh _TextMesh = StatText_Transform.GetComponent<TextMesh>();

		// Each public field of ItemStats yields at most one label line; only float and bool fields
		// can produce text.
		FieldInfo[] _FieldInfo = _ItemStats.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
		_TextMesh.text = string.Empty;
		for (int i = 0; i < _FieldInfo.Length; i++){
			string text = string.Empty;

			string field_name = _FieldInfo[i].Name;
			// Puts a space before each capital after the first character: for MoveSpeed, index 4
			// gets a space, giving Move Speed, and the extra increment steps past the shifted
			// capital.
			for (int ii = 0; ii < field_name.Length; ii++){
				if (ii != 0 && char.IsUpper(field_name[ii])){
					field_name = field_name.Substring(0, ii) + " " + field_name.Substring(ii, field_name.Length - ii);
					ii ++;
				}
			}


			if (_FieldInfo[i].FieldType.ToString() == "System.Single"){
				float value = (float)_FieldInfo[i].GetValue(_ItemStats);
				// Zero floats are left out; negative values print a minus sign with the absolute
				// value, and light green or light red marks gains and losses.
				if(value != 0){
				if (value > 0){
					text = "<color=#daffda>+"+value+" "+field_name+" </color>";
				}
				if (value < 0){
					text = "<color=#ffdada>-"+Mathf.Abs(value)+" "+field_name+" </color>";
				}
				}
			}
			if (_FieldInfo[i].FieldType.ToString() == "System.Boolean"){
				if((bool)_FieldInfo[i].GetValue(_ItemStats)){
					text = "<color=#daf1ff><size=27>+ "+field_name+" +</size></color>";
				}
			}

			if (text != string.Empty){
				if (_TextMesh.text != string.Empty){
					_TextMesh.text += "\n";
				}
				_TextMesh.text += text;
			}
		}
	}

	void Update () {

		if (_PhotonView.isMine)
		{
            Transform PlToItem = null;

            // Starts from the first player and replaces it only with a strictly closer one, so
            // ties go to the lower child index.
            for (int i = 0;i < MainNetwork._Players.childCount; i++) {
                if(PlToItem == null){
                    PlToItem = MainNetwork._Players.GetChild(0);
                }
                if(Vector3.Distance(_Transform.position,MainNetwork._Players.GetChild(i).position) < Vector3.Distance(_Transform.position,PlToItem.position)){
                    PlToItem = MainNetwork._Players.GetChild(i);
                }
            }

			if(ItemState == 0 && Vector3.Distance(PlToItem.position,_Transform.position) < 2.5f)
			{
				// 99 keeps the owner from sending the RPC again in the frames before its own
				// ItemPickedUp call arrives and sets 1.
				ItemState = 99;
				_PhotonView.RPC("ItemPickedUp", PhotonTargets.All,PlToItem.GetComponent<PhotonView>().viewID);
			}
		}

		// Runs only while idle, because ItemPickedUp destroys the icon and label that these lines
		// move.
		if(ItemState == 0){
			// Icon_Rnd offsets the phase; PingPong over 1 gives 0 to 1, so the tilt swings ±15°
			// around the start angle and the height bobs between -2 and 2.
			Icon_Transform.localEulerAngles = new Vector3(0,180,Mathf.LerpAngle(Icon_Transform.localEulerAngles.z,Icon_StartRotZ+15*(1-Mathf.PingPong(Time.time+Icon_Rnd,1)*2),Time.deltaTime*2f));
			Icon_Transform.localPosition = new Vector3(0,Mathf.Lerp(Icon_Transform.localPosition.y,(0.5f-Mathf.PingPong(Time.time+Icon_Rnd,0.4f)*2.5f)*4,Time.deltaTime*2f),-1f);
			Icon_Renderer.material.SetColor("_Color",Color.Lerp(ItemColor,Color.white,Mathf.PingPong(Time.time+Icon_Rnd,1)/2));

			// PingPong up to 40/36, times 1.8, spans 0 to 2, so the label tilts ±5°; it sits 2.5
			// units plus half its own height above the item and bobs ±0.9.
			StatText_Transform.localEulerAngles = new Vector3(0,0,Mathf.LerpAngle(StatText_Transform.localEulerAngles.z,5*(1-Mathf.PingPong(Time.time+Icon_Rnd,40f/36f)*1.8f),Time.deltaTime*2f));
			StatText_Transform.localPosition = new Vector3(0,Mathf.Lerp(StatText_Transform.localPosition.y,2.5f+StatText_Renderer.bounds.size.y*0.5f+(0.5f-Mathf.PingPong(Time.time+Icon_Rnd,0.4f)*2.5f)*1.8f,Time.deltaTime*2f),0);
			StatText_Transform.localScale = Vector3.Lerp(StatText_Transform.localScale,Vector3.one*0.5f,Time.deltaTime*4f);
		}
	}

	[PunRPC]
	void ItemPickedUp(int PlayerID){
		ItemState = 1;
		// Ten effects start within one unit of the icon, each given the picking player's transform
		// as PlayerToFly plus the item and player colors.
		for (int i = 0; i < 10; i++) {
			GameObject ItemSplitEffect = (GameObject)Instantiate(Resources.Load("ItemSplitEffect"), Icon_Transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0), Quaternion.identity);
			ItemSplitEffect.transform.localScale = Vector3.one*1.5f;
			global::ItemSplitEffect _ItemSplitEffect = ItemSplitEffect.GetComponent<global::ItemSplitEffect> ();
			_ItemSplitEffect.PlayerToFly = PhotonView.Find(PlayerID).transform;
			_ItemSplitEffect.StartPos = _Transform.position;
			_ItemSplitEffect._Color = ItemColor;
            _ItemSplitEffect.PlayerColor = PhotonView.Find(PlayerID).transform.GetComponent<Player>()._Color;
		}
		Destroy (Icon_Transform.gameObject);
		Destroy (StatText_Transform.gameObject);
		GetComponent<ItemStats>().AssignStats(PhotonView.Find(PlayerID).gameObject.GetComponent<Player>()._PlayerStats);
	}

	void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged){
		if (PhotonNetwork.room.CustomProperties["Level"] != null && PhotonNetwork.room.CustomProperties["Level"].ToString() != MainNetwork._Level_Name) {
		}
	}
}
