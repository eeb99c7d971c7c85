/*
 * Runs a hovering loot box that can be opened only while no enemy has a clear line to it. Start
 * reads an optional ForPlayerID from instantiation data, registers the box in
 * LevelMaster.LevelObjects, shares one material per panel layer and lifts the box off the ground.
 * On the owning client, the nearest player within 2.5 units triggers the OpenBox RPC on all
 * clients and spawns an ItemNew scene object. State then steps from 0 (hovering) through 1 (panels
 * swing open, 1 s) and 2 (panels shrink, 1 s) to 3, where the owner network-destroys the box.
 */
using UnityEngine;

public class ItemBox : MonoBehaviour {

	PhotonView _PhotonView;
	Transform _Transform;

	public ParticleSystem BoxParticles;
	public ParticleSystem BoxSpawnParticles;
	public Transform Box;
	public Transform BoxLeft;
	public Transform BoxRight;
	public Transform BoxBottom;
	Material BoxMaterial;
	Material BoxOutlineMaterial;

	float EnemysAroundTimer;
	bool EnemysAround;

	int State;
	float Timer;

	/// <summary>
	/// Stays -1 unless an instantiation string such as ForPlayerID:3 supplies the integer after the
	/// colon.
	/// </summary>
	public int ForPlayerID = -1;

	void Start () {

		_PhotonView = GetComponent<PhotonView>();
		if(_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0){
			foreach(object data in _PhotonView.instantiationData){
				if(data.GetType().ToString() == "System.String" && ((string)data).Contains("ForPlayerID")){
					ForPlayerID = int.Parse(((string)data).Split(':')[1]);
				}
			}
		}

		_Transform = transform;

		LevelMaster.LevelObjects.Add(gameObject);

		// Reading .material gives the left panel its own material instance; the right and bottom
		// panels then share it, so one color change in Update tints all three. The outline
		// children below get the same treatment.
		BoxLeft.GetComponent<Renderer> ().material.color = BoxLeft.GetComponent<Renderer> ().material.color;
		BoxRight.GetComponent<Renderer> ().sharedMaterial = BoxLeft.GetComponent<Renderer> ().sharedMaterial;
		BoxBottom.GetComponent<Renderer> ().sharedMaterial = BoxLeft.GetComponent<Renderer> ().sharedMaterial;
		BoxMaterial = BoxLeft.GetComponent<Renderer> ().sharedMaterial;

		BoxLeft.GetChild (0).GetComponent<Renderer> ().material.color = BoxLeft.GetChild (0).GetComponent<Renderer> ().material.color;
		BoxRight.GetChild (0).GetComponent<Renderer> ().sharedMaterial = BoxLeft.GetChild (0).GetComponent<Renderer> ().sharedMaterial;
		BoxBottom.GetChild (0).GetComponent<Renderer> ().sharedMaterial = BoxLeft.GetChild (0).GetComponent<Renderer> ().sharedMaterial;
		BoxOutlineMaterial = BoxLeft.GetChild (0).GetComponent<Renderer> ().sharedMaterial;

		RaycastHit hit;
		// If a Default-layer surface lies within 10 units above, the box rises 60% of that gap,
		// e.g. 3 units for a hit at 5; otherwise it rises 7.
		if(Physics.Raycast(_Transform.position,Vector3.up,out hit,10f,LayerMask.GetMask("Default"))){
			_Transform.position += Vector3.up*(hit.distance*0.6f);
		} else {
			_Transform.position += Vector3.up*7;
		}

		BoxSpawnParticles.Play ();
	}

	void Update () {

		if (_PhotonView.isMine)
		{
			Transform PlToBox = null;

			for (int i = 0;i < MainNetwork._Players.childCount; i++) {
				if(PlToBox == null){
					PlToBox = MainNetwork._Players.GetChild(0);
				}
				if(Vector3.Distance(_Transform.position,MainNetwork._Players.GetChild(i).position) < Vector3.Distance(_Transform.position,PlToBox.position)){
					PlToBox = MainNetwork._Players.GetChild(i);
				}
			}

			// While enemies are in view the box cannot open; 99 blocks repeat RPCs until OpenBox
			// sets State to 1.
			if (State == 0 && Vector3.Distance(PlToBox.position,_Transform.position) < 2.5f && !EnemysAround) {
				State = 99;
				_PhotonView.RPC("OpenBox", PhotonTargets.All,PlToBox.GetComponent<PhotonView>().viewID);
				GameObject Item = PhotonNetwork.InstantiateSceneObject("ItemNew",_Transform.position,Quaternion.identity,0,new object[]{
					Random.Range(0,ItemList.Items.Count)
				});
			}

		}

		// The hue cycles with PingPong of time×0.3; with enemies around, the box tint loses 0.7
		// alpha and the outline fades to 0.1 alpha instead of 0.4.
		if (EnemysAround && State == 0) {
			BoxParticles.startColor -= new Color (0, 0, 0, 0.7f);
			BoxMaterial.color = Color.Lerp (BoxMaterial.color, Color.Lerp (Color.HSVToRGB (Mathf.PingPong (Time.time * 0.3f, 1), 1, 1), Color.white, 0.7f) - new Color (0, 0, 0, 0.7f), Time.deltaTime * 2f);
			BoxOutlineMaterial.color = Color.Lerp (BoxOutlineMaterial.color, new Color (0, 0, 0, 0.1f), Time.deltaTime * 2f);
		} else {
			BoxParticles.startColor = Color.Lerp (Color.HSVToRGB (Mathf.PingPong (Time.time * 0.3f, 1), 1, 1), Color.white, 0.5f);
			BoxMaterial.color = Color.Lerp (BoxMaterial.color, Color.Lerp (Color.HSVToRGB (Mathf.PingPong (Time.time * 0.3f, 1), 1, 1), Color.white, 0.7f), Time.deltaTime * 2f);
			BoxOutlineMaterial.color = Color.Lerp (BoxOutlineMaterial.color, new Color (0, 0, 0, 0.4f), Time.deltaTime * 2f);
		}

		if (State == 0) {
			Box.localEulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (Box.localEulerAngles.z, 15 * (1 - Mathf.PingPong (Time.time,  1) * 2), Time.deltaTime * 2f));
			Box.localPosition = new Vector3 (0, Mathf.Lerp (Box.localPosition.y, (0.5f - Mathf.PingPong (Time.time,  0.4f) * 2.5f) * 4, Time.deltaTime * 2f),0.1f);
		}

		// The enemy scan runs once a second rather than every frame.
		EnemysAroundTimer -= Time.deltaTime;
		if (EnemysAroundTimer <= 0) {
			EnemysAroundTimer = 1;

			// The box has half extents of 20, 20 and 10; a hitbox counts only if a raycast against
			// layer mask 1 (the Default layer) finds nothing in between, and the loop stops at the
			// first one.
			Collider[] hitColliders = Physics.OverlapBox (_Transform.position, new Vector3 (20, 20, 10), Quaternion.identity, LayerMask.GetMask ("EnemyHitBox"));

			EnemysAround = false;
			for (int i = 0; i < hitColliders.Length && !EnemysAround; i++) {
				RaycastHit hit;
				if (!Physics.Raycast (_Transform.position, hitColliders[i].transform.position - _Transform.position, out hit, Vector3.Distance (_Transform.position, hitColliders[i].transform.position), 1)) {
					EnemysAround = true;
				}
			}
		}

		// OpenBox sets Timer to 1, so for one second the side panels swing out to ±40° and the
		// bottom drops, before the shrink phase.
		if (State == 1) {
			BoxOutlineMaterial.color = new Color (0, 0, 0, 0);
			Box.localEulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (Box.localEulerAngles.z, 0, Time.deltaTime * 2f));
			BoxLeft.localPosition = Vector3.Lerp (BoxLeft.localPosition, new Vector3 (-3.35f, 2.3f, 0), Time.deltaTime * 2f);
			BoxLeft.localRotation = Quaternion.Lerp (BoxLeft.localRotation, Quaternion.Euler (0, 0, 40), Time.deltaTime * 2f);

			BoxRight.localPosition = Vector3.Lerp (BoxRight.localPosition, new Vector3 (3.35f, 2.3f, 0), Time.deltaTime * 2f);
			BoxRight.localRotation = Quaternion.Lerp (BoxRight.localRotation, Quaternion.Euler (0, 0, -40), Time.deltaTime * 2f);

			BoxBottom.localPosition = Vector3.Lerp (BoxBottom.localPosition, new Vector3 (0, -2.2f, 0), Time.deltaTime * 2f);

			Timer -= Time.deltaTime;
			if (Timer <= 0) {
				State = 2;
				Timer = 1;
			}
		}
		if (State == 2) {
			BoxOutlineMaterial.color = new Color (0, 0, 0, 0);
			BoxLeft.localScale = Vector3.Lerp (BoxLeft.localScale, Vector3.zero, Time.deltaTime * 5f);
			BoxRight.localScale = Vector3.Lerp (BoxRight.localScale, Vector3.zero, Time.deltaTime * 5f);
			BoxBottom.localScale = Vector3.Lerp (BoxBottom.localScale, Vector3.zero, Time.deltaTime * 5f);

			Timer -= Time.deltaTime;
			// Every client hides the panels, but only the owner calls PhotonNetwork.Destroy, which
			// removes the box on all clients.
			if (Timer <= 0) {
				State = 3;
                

				BoxLeft.GetComponent<Renderer> ().enabled = false;
				BoxRight.GetComponent<Renderer> ().enabled = false;
				BoxBottom.GetComponent<Renderer> ().enabled = false;
				if (_PhotonView.isMine) {
					PhotonNetwork.Destroy (gameObject);
				}
			}
		}
	}

	[PunRPC]
	void OpenBox(int PlayerID){
		State = 1;
		Timer = 1;
		BoxParticles.Stop ();
		// Needs a room property named by the player's view ID plus CurrentLevel that holds a
		// Vector2; that value is added to IngameGui.LevelArray_SomeSecretTaken_Hash.
		IngameGui.LevelArray_SomeSecretTaken_Hash.Add((Vector2)PhotonNetwork.room.CustomProperties[PlayerID.ToString() + "CurrentLevel"]);

	}
}
