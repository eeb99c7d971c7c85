/*
 * Animates a pickup item's icon and stat text and, once picked up, breaks the icon into fragments
 * that fly to the collector. Start applies ItemColor to the icon and particles and precomputes
 * fragment positions from the icon mesh. In Update, ItemTake picks the behaviour: 0 bobs, tilts
 * and recolors the item and sizes the text by the local player's distance; 1 floats the text up
 * for three seconds; 2 shrinks it and, on the owner, network-destroys the item after three more
 * seconds. The ItemPickedUp RPC enters state 1, spawns the fragments and assigns stats to the
 * player.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ItemVisuals : MonoBehaviour {
	
	private PhotonView _PhotonView;

	public Color ItemColor;
	public bool RainbowColor = false;
	private float ItemColor_Rainbow_val = 0f;
	private Transform _Transform;

	public Transform Icon_Transform;
	Renderer Icon_Renderer;
	private List<Vector3> Icon_CubePos;

	public Transform StatText_Transform;
	Renderer StatText_Renderer;
	TextMesh StatText_TextMesh;
	public ParticleSystem PickUpParticle;
	public ParticleSystem SparkleParticle;

	float StatText_StartPosY;

	float ZoomTimerState;
	float ZoomTimer;
	Vector3 Icon_StartPos;
	float Icon_StartRotZ;
	Vector3 Icon_StartScale;
	float Icon_Rnd;
	// Use this for initialization
	void Start () {
		// The PhotonView sits on the parent; it is used for the ownership check before the network
		// destroy.
		_PhotonView = transform.parent.GetComponent<PhotonView>();
		_Transform = transform;
		ItemColor.a = 1f;

		Icon_Renderer = Icon_Transform.GetComponent<Renderer>();
		Icon_Renderer.materials[0].color = ItemColor;

		PickUpParticle.startColor = ItemColor;
		SparkleParticle.startColor = ItemColor;

		Icon_StartPos = Icon_Transform.localPosition;
		Icon_StartRotZ = Icon_Transform.localEulerAngles.z;
		Icon_StartScale = Icon_Transform.localScale;

		// Icon_Rnd offsets the bob and tilt phases for each item.
		Icon_Rnd = Random.value;
		ZoomTimer = -Random.value * 4f;

		StatText_TextMesh = StatText_Transform.GetComponent<TextMesh>();
		StatText_Renderer = StatText_Transform.GetComponent<Renderer>();
		StatText_StartPosY = StatText_Transform.localPosition.y;

		Mesh mesh = Icon_Renderer.GetComponent<MeshFilter>().sharedMesh;
		Vector3[] vertices = mesh.vertices;
		int[] triangles = mesh.triangles;

		Icon_CubePos = new List<Vector3> ();
		HashSet<Vector3> hashset = new HashSet<Vector3> ();
		Vector3 pos = Vector3.zero;

		float distance = 0f;
		// For each triangle, a longer edge's midpoint is taken. If AB is shorter than BC, BC is
		// chosen; otherwise, if AB is shorter than AC, AC is chosen; otherwise AB. A right
		// triangle always yields its hypotenuse, so both halves of a square face give the same
		// center point.
		for (int i = 0; i < triangles.Length; i += 3) {

			distance = Vector2.Distance(vertices[triangles[i]], vertices[triangles[i+1]]);
			if (distance < Vector2.Distance(vertices[triangles[i+1]], vertices[triangles[i+2]])) {
				pos = Vector2.Lerp(vertices[triangles[i+1]], vertices[triangles[i+2]], 0.5f);
			}else if (distance < Vector2.Distance(vertices[triangles[i]], vertices[triangles[i+2]])) {
				pos = Vector2.Lerp(vertices[triangles[i]], vertices[triangles[i+2]], 0.5f);
			}else{
				pos = Vector2.Lerp(vertices[triangles[i]], vertices[triangles[i+1]], 0.5f);
			}

			// Positions are scaled by the icon's x scale. Exact duplicates are dropped through the
			// hash set, and the list keeps the first-seen order.
			pos *= Icon_Transform.localScale.x;
			if (!hashset.Contains(pos)) {
				hashset.Add(pos);
				Icon_CubePos.Add(pos);
			}

		}

	}

	// 0 = normal
	// 1 = Show all
	// 2 = Flyaway
	public int ItemTake = 0;
	float ItemTakeTimer = 0f;

	float StatText_ScaleUp = 1f;
	// Update is called once per frame
	void Update () {

		if (ItemTake == 0) {
			if (RainbowColor == true) {
				// The hue advances 0.25 per second and wraps at 1, a full cycle every 4 seconds.
				ItemColor_Rainbow_val += Time.deltaTime * 0.25f;
				if (ItemColor_Rainbow_val >= 1f) {
					ItemColor_Rainbow_val -= 1f;
				}
				ItemColor = Color.HSVToRGB(ItemColor_Rainbow_val, 1f, 1f);
				ItemColor.a = 1f;
			}
            
			PickUpParticle.startColor = ItemColor;
			SparkleParticle.startColor = ItemColor;
            
			if (RainbowColor == true) {
				Icon_Renderer.materials[0].color = ItemColor;
			}
			if (RainbowColor == false) {
				// A non-rainbow icon pulses between ItemColor and halfway to white over 2 seconds.
				Icon_Renderer.materials[0].SetColor("_Color", Color.Lerp(ItemColor, Color.white, Mathf.PingPong(Time.time, 1f) / 2f));
			}
            
			// The outline on the second material blends 0.1 to 0.5 of the way from black to
			// ItemColor.
			Icon_Renderer.materials[1].SetColor("_ASEOutlineColor", Color.Lerp(Color.black, ItemColor, 0.1f + Mathf.PingPong(Time.time, 0.4f)));
            
			// The target tilt swings ±15° around the starting z angle, eased at rate 2 per second.
			Icon_Transform.localEulerAngles = new Vector3(
				0f,
				180f,
				Mathf.LerpAngle(Icon_Transform.localEulerAngles.z, Icon_StartRotZ + 15f * (1f - Mathf.PingPong(Time.time + Icon_Rnd, 1f) * 2f), Time.deltaTime * 2f)
			);
            // PingPong(…,0.4)*2.5 spans 0 to 1, so the target y is the start y plus or minus 2.
            Icon_Transform.localPosition = new Vector3(
				0,
				Mathf.Lerp(Icon_Transform.localPosition.y, Icon_StartPos.y + (0.5f - Mathf.PingPong(Time.time + Icon_Rnd, 0.4f) * 2.5f) * 4f, Time.deltaTime * 2f),
				-1f
			);

			StatText_Transform.localEulerAngles = new Vector3(
                0f,
                0f,
                Mathf.LerpAngle(StatText_Transform.localEulerAngles.z, 5f * (1f - Mathf.PingPong(Time.time + Icon_Rnd, 1f / 0.9f) * 1.8f), Time.deltaTime * 2f)
            );
            // The text sits 2.5 units up plus half its own height, and bobs ±0.9.
            StatText_Transform.localPosition = new Vector3(
				0,
				Mathf.Lerp (StatText_Transform.localPosition.y, 2.5f + StatText_Renderer.bounds.size.y * 0.5f + (0.5f - Mathf.PingPong(Time.time + Icon_Rnd, 0.4f) * 2.5f) * 1.8f, Time.deltaTime * 2f),
				0f
			);

		}
        
		if (ItemTake == 0) {
			// Scale is 2 divided by the distance to a point 5 units below the item, clamped to
			// 0.25–0.8. At distance 4 this gives 0.5; within 2.5 units it gives 0.8.
			StatText_Transform.localScale = Vector3.Lerp(StatText_Transform.localScale, Vector3.one * Mathf.Clamp(2f / Vector3.Distance(MainNetwork.MyPlayer.transform.position, _Transform.position - Vector3.up * 5f), 0.25f, 0.8f), Time.deltaTime * 3f);
			
			if (Mathf.Clamp (2f / Vector3.Distance(MainNetwork.MyPlayer.transform.position, _Transform.position - Vector3.up * 5f), 0.35f, 0.8f) >= 0.8f) {
				StatText_Renderer.material.color = Color.Lerp(StatText_Renderer.material.color, new Color(0.6f, 0.6f, 0.6f, 1f), Time.deltaTime * 3f);
				
				StatText_Transform.localPosition -= Vector3.forward;
			}else{
				StatText_Renderer.material.color = Color.Lerp(StatText_Renderer.material.color, new Color(0.5f, 0.5f, 0.5f, 0f), Time.deltaTime * 6f);
			}
		}else if (ItemTake == 1) {
			// The text grows by 0.03 per second, pulses at 0.7 alpha and rises 1.4 units per
			// second in world space.
			StatText_ScaleUp += Time.deltaTime * 0.03f;
			StatText_Transform.localScale = Vector3.Lerp(StatText_Transform.localScale, Vector3.one * StatText_ScaleUp, Time.deltaTime * 3f);
			StatText_Renderer.material.color = Color.Lerp(new Color(0.6f, 0.6f, 0.6f, 0.7f), new Color(0.5f, 0.5f, 0.5f, 0.7f), Mathf.PingPong(Time.time, 0.4f) * 2.5f);
			
			StatText_Transform.localEulerAngles = new Vector3(
                0f,
                0f,
                Mathf.LerpAngle(StatText_Transform.localEulerAngles.z, 0f, Time.deltaTime * 2f)
            );
            StatText_Transform.position = StatText_Transform.position + Vector3.up * Time.deltaTime * 1.4f;
		}else if (ItemTake < 99) {
			StatText_Transform.localScale = Vector3.Lerp(StatText_Transform.localScale, Vector3.one * 0f, Time.deltaTime * 9f);
			StatText_Renderer.material.color = Color.Lerp(StatText_Renderer.material.color, new Color(0.5f, 0.5f, 0.5f, 0.3f), Time.deltaTime * 6f);
		}

		// item taken shizzle
		if (ItemTake == 1) {
			// State 1 lasts the 3 seconds set in ItemPickedUp; state 2 then gets another 3
			// seconds.
			ItemTakeTimer -= Time.deltaTime;
			if (ItemTakeTimer <= 0f) {
				ItemTakeTimer = 3f;
				ItemTake = 2;
			}
		}

		// Only the owner destroys the item; other clients wait for the network destroy.
		if (ItemTake == 2 && _PhotonView.isMine) {
			ItemTakeTimer -= Time.deltaTime;
			if (ItemTakeTimer <= 0f) {
				PhotonNetwork.Destroy(gameObject);
			}
		}

	}

	[PunRPC]
	void ItemPickedUp(int PlayerID) {
		ItemTake = 1;
		SparkleParticle.Stop ();
		PickUpParticle.Play ();
		ItemTakeTimer = 3f;

		// Destroy is deferred to the end of the frame, so Icon_Transform can still be read below.
		Destroy (Icon_Transform.gameObject);

		// A scaled template is cloned at each fragment position, rotated by the negative icon
		// angle, and then destroyed at once so only the clones remain.
		GameObject Cube = Instantiate(Resources.Load("ItemSplitEffect"), _Transform.position, Quaternion.identity) as GameObject;
		Cube.transform.localScale = Vector3.one * Icon_Transform.localScale.x;
		float RotZ = Icon_Transform.localEulerAngles.z;

        for (int i = 0, count = Icon_CubePos.Count; i < count; ++i) {
			GameObject Cube2 = Instantiate(Cube, _Transform.position + Quaternion.Euler(0, 0, -RotZ) * Icon_CubePos[i], Quaternion.identity) as GameObject;
			Cube2.transform.localEulerAngles = new Vector3(0, 0, -RotZ);
			ItemSplitEffect _ItemSplitEffect = Cube2.GetComponent<ItemSplitEffect>();
			// Each fragment is aimed at the player whose view ID was passed in, and takes that
			// player's color.
			_ItemSplitEffect.PlayerToFly = PhotonView.Find(PlayerID).transform;
			_ItemSplitEffect.StartPos = _Transform.position;
			_ItemSplitEffect._Color = ItemColor;
			_ItemSplitEffect.PlayerColor = PhotonView.Find(PlayerID).transform.GetComponent<Player>()._Color;
		}
		DestroyImmediate (Cube);

		GetComponent<ItemStats>().AssignStats(PhotonView.Find(PlayerID).gameObject.GetComponent<Player> ()._PlayerStats);
	}
}
