/*
 * A placeholder that works like Spawner but spawns from the "Items/" folder and can pass a colour.
 * In the editor it labels its first child with the prefab's name; in play, once joined, the master
 * client spawns the item and every client removes the placeholder.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Spawner_Item : MonoBehaviour {
	
	public GameObject _Object;
	public Color _Color;

	void Start () {
		if (Application.isPlaying) {
			Destroy(transform.GetChild(0).gameObject);
			Destroy(transform.GetChild(1).gameObject);
		}
	}
	
	void Update () {
		if (_Object != null && transform.childCount > 0) {
			transform.GetChild(0).GetComponent<TextMesh>().text = _Object.name;
		}

		if (Application.isPlaying && PhotonNetwork.connectionStateDetailed == ClientState.Joined) {
			if(PhotonNetwork.isMasterClient) {
				object[] Values = null;
				// Fully transparent black means no colour; otherwise r, g and b are sent as
				// instantiation data.
				if(_Color != new Color(0, 0, 0, 0)) {
					Values = new object[3];
					Values[0] = _Color.r;
					Values[1] = _Color.g;
					Values[2] = _Color.b;
				}
				PhotonNetwork.Instantiate ("Items/" + _Object.name, transform.position, transform.rotation, 0, Values);
			}
			DestroyImmediate (gameObject);
		}
	}
}
