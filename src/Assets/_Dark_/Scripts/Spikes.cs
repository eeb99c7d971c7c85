/*
 * Builds a row of retractable spikes from a network spawn string, then raises and lowers them on a
 * repeating cycle. Start reads Dir, Size, TimeSpeed and TimeToFire from the instantiation data and
 * looks up the level's settings. It then clones the spike and background templates into a row and
 * rotates the whole object by Dir. The master client removes the object if it spawned near the
 * level portal. Update then scales Pivot and fades the cached material each frame, so it relies on
 * the layout and material that Start set up.
 */
using UnityEngine;
using MyFunctions;
using System.Globalization;

public class Spikes : MonoBehaviour {
	
	public static string EditorHelper = "Dir(0-360),Size,TimeSpeed,TimeToFire";
	
	public float Dir = 0; //0-360
	private LevelSettings _LevelSettings;
	private Transform _Transform;
	private PhotonView _PhotonView;
	private Material _Material;
	private Color _ColorLava = Color.red;
	private Color _ColorBlocks = Color.red;
	public Transform Spikes_Transform;
	public Transform SpikesBG_Transform;
	public Transform Pivot;
	public int Size = 1;
	public float TimeSpeed = 0.5f; //speed factor
	public float TimeToFire = 0.3f; //0-1, how long the anim should last
	
	//init
	private void Start() {
		//get
		_PhotonView = GetComponent<PhotonView>();
		// The data is one comma-separated string in EditorHelper order, such as "90,3,0.5,0.3".
		// Missing trailing values keep the inspector defaults, and the invariant culture makes
		// "0.5" parse the same on every locale.
		if (_PhotonView.instantiationData!=null && _PhotonView.instantiationData.Length>0) {
			string[] _Data = ( (string)_PhotonView.instantiationData[0] ).Split(","[0]);
			if (_Data.Length>0) Dir = float.Parse(_Data[0],CultureInfo.InvariantCulture.NumberFormat);
			if (_Data.Length>1) Size = int.Parse(_Data[1],CultureInfo.InvariantCulture.NumberFormat);
			if (_Data.Length>2) TimeSpeed = float.Parse(_Data[2],CultureInfo.InvariantCulture.NumberFormat);
			if (_Data.Length>3) TimeToFire = float.Parse(_Data[3],CultureInfo.InvariantCulture.NumberFormat);
		}
		LevelMaster.LevelObjects.Add(gameObject); LevelMaster.LocalLevelObjects.Add(gameObject);
		_Transform = transform;
		// Settings are keyed by z rounded to the nearest hundred: z = -240 gives -2.4, which
		// rounds to -2, so the key is -200.
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[ Mathf.RoundToInt((_Transform.position.z/100f))*100 ];
		_ColorLava = _LevelSettings.Lava_Blocks_Color;
		_ColorBlocks = _LevelSettings.Blocks_Color;
		Spikes_Transform.GetComponent<Renderer>().material.color = Spikes_Transform.GetComponent<Renderer>().material.color;
		_Material = Spikes_Transform.GetComponent<Renderer>().material;
		// The background template takes the very same material object, so colour changes made in
		// Update show on both.
		SpikesBG_Transform.GetComponent<Renderer>().material = _Material;
		
		//spawn spikes
		for (int i=0; i<Size; i++) {
			GameObject _GameObject = Instantiate(Spikes_Transform.gameObject,Vector3.zero,Quaternion.identity) as GameObject;
			// Spikes hang under Pivot so its y scale extends and retracts them; backgrounds go
			// under the root and stay put.
			_GameObject.transform.parent = Pivot;
			_GameObject.transform.localPosition = new Vector3(i,0,-10);
			_GameObject.transform.localScale = Vector3.one*0.2f;
			GameObject _GameObjectBG = Instantiate(SpikesBG_Transform.gameObject,Vector3.zero,Quaternion.identity) as GameObject;
			_GameObjectBG.transform.parent = _Transform;
			_GameObjectBG.transform.localPosition = new Vector3(i,0.5f,-10);
			_GameObjectBG.transform.localScale = Vector3.one*0.2f;
			if (i>0) {
				GameObject _GameObject2 = Instantiate(Spikes_Transform.gameObject,Vector3.zero,Quaternion.identity) as GameObject;
				_GameObject2.transform.parent = Pivot;
				_GameObject2.transform.localPosition = new Vector3(-i,0,-10);
				_GameObject2.transform.localScale = Vector3.one*0.2f;
				GameObject _GameObject2BG = Instantiate(SpikesBG_Transform.gameObject,Vector3.zero,Quaternion.identity) as GameObject;
				_GameObject2BG.transform.parent = _Transform;
				_GameObject2BG.transform.localPosition = new Vector3(-i,0.5f,-10);
				_GameObject2BG.transform.localScale = Vector3.one*0.2f;
			}
		}
		_Transform.localEulerAngles = new Vector3(0,0,-Dir);
		// The templates only serve as patterns for the clones and are removed once copied.
		Destroy( Spikes_Transform.gameObject );
		Destroy( SpikesBG_Transform.gameObject );
		
		if (PhotonNetwork.isMasterClient && _LevelSettings.Portal!=null) {
			// Samples the centre, both ends and both midpoints along world x, which is not rotated
			// by Dir, and Vector2.Distance ignores z. If any sample is within 15 units of the
			// portal, the object is removed for everyone.
			if ( Vector2.Distance(_Transform.position , _LevelSettings.Portal.position)<=15  ||  Vector2.Distance((_Transform.position+(Vector3.right*Size)) , _LevelSettings.Portal.position)<=15  ||  Vector2.Distance((_Transform.position+(Vector3.left*Size)) , _LevelSettings.Portal.position)<=15  ||  Vector2.Distance((_Transform.position+(Vector3.right*Size*0.5f)) , _LevelSettings.Portal.position)<=15  ||  Vector2.Distance((_Transform.position+(Vector3.left*Size*0.5f)) , _LevelSettings.Portal.position)<=15 ) {
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}
	
	//update
	private void Update() {
		// The spikes stay out while NetworkTime01(TimeSpeed) is at most TimeToFire and retract for
		// the rest of the cycle.
		if (MyFunctions.MyFunctions.NetworkTime01(TimeSpeed) <= TimeToFire) { //open
			// Even during the open phase, spikes only extend while the level keeps obstacles
			// enabled or enemies remain.
			if (_LevelSettings.AlwaysKeepObstaclesEnabled || _LevelSettings.EnemyCount>0) {
				// The first 0.06 of the cycle overshoots to a y scale of 2.1 before easing back to
				// 1.2, which gives a pop-out effect.
				if (MyFunctions.MyFunctions.NetworkTime01(TimeSpeed) <= 0.06f) { //stretch
					Pivot.localScale = Vector3.Lerp(Pivot.localScale,new Vector3(1,2.1f,1),20*Time.deltaTime);
				} else {
					Pivot.localScale = Vector3.Lerp(Pivot.localScale,new Vector3(1.0f,1.2f,1),10*Time.deltaTime);
				}
				_Material.color = Color.Lerp(_Material.color,_ColorLava,10*Time.deltaTime);
			} else { //close
				// Retracted spikes ease to zero height and dim to 70% of the block colour.
				Pivot.localScale = Vector3.Lerp(Pivot.localScale,new Vector3(1,0,1),30*Time.deltaTime);
				_Material.color = Color.Lerp(_Material.color,_ColorBlocks*0.7f,10*Time.deltaTime);
			}
		} else { //close
			Pivot.localScale = Vector3.Lerp(Pivot.localScale,new Vector3(1,0,1),30*Time.deltaTime);
			_Material.color = Color.Lerp(_Material.color,_ColorBlocks*0.7f,10*Time.deltaTime);
		}
	}
}
