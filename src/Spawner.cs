/*
 * A placeholder that in the editor labels its first child with the prefab's name. In play, once in
 * a room, the master client network-spawns the prefab at its pose and every client removes it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Spawner : MonoBehaviour {

	public GameObject _Object;

	void Start () {
		if (Application.isPlaying) {
			// The label children exist only for editing.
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
				PhotonNetwork.Instantiate (_Object.name, transform.position, transform.rotation, 0);
			}
			DestroyImmediate (gameObject);
		}
	}
}
