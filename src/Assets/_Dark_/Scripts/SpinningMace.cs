/*
 * Swings a mace on a chain around the object's position, with its angle driven by shared network
 * time. Start reads Size, Speed and Length from spawn data and colours the parts from the level
 * settings. It also picks a start angle from the position, nudges the pivot one unit toward an
 * adjacent wall and shortens the chain near the portal. Update places the mace on its circle and
 * pulls it in when the level's obstacles are off. It also stretches and tiles the chain from pivot
 * to mace.
 */
using UnityEngine;
using MyFunctions;
using Rnd = UnityEngine.Random;
using System.Globalization;

public class SpinningMace : MonoBehaviour {
	public Renderer _Renderer;
	public Transform Mace;
	private Renderer Mace_Renderer;
	private Collider Mace_Collider;
	public Transform MaceOutline;
	private Renderer MaceOutline_Renderer;
	public Transform Chains;
	private Renderer Chains_Renderer;
	public static string EditorHelper = "Size,Speed,Length";
	public float Size = 2;
	public float Speed = 0.5f;
	public float Length = 8;
	private float RndStartRot;
	private float PauseTimeAdded;
	private LevelSettings _LevelSettings;
	private PhotonView _PhotonView;
	private Transform _Transform;
	private Color _Color = Color.red;
	
	private void Start() {
		_PhotonView = GetComponent<PhotonView>();
		if (_PhotonView.instantiationData!=null && _PhotonView.instantiationData.Length>0) {
			string[] _Data = ( (string)_PhotonView.instantiationData[0] ).Split(","[0]);
			if (_Data.Length>0) Size = float.Parse(_Data[0],CultureInfo.InvariantCulture.NumberFormat);
			if (_Data.Length>1) Speed = float.Parse(_Data[1],CultureInfo.InvariantCulture.NumberFormat);
			if (_Data.Length>2) Length = float.Parse(_Data[2],CultureInfo.InvariantCulture.NumberFormat);
		}
		LevelMaster.LevelObjects.Add(gameObject); LevelMaster.LocalLevelObjects.Add(gameObject);
		_Transform = transform;
		Mace_Renderer = Mace.GetComponent<Renderer>();
		MaceOutline_Renderer = MaceOutline.GetComponent<Renderer>();
		Mace_Collider = Mace.GetComponent<Collider>();
		Chains_Renderer = Chains.GetComponent<Renderer>();
		Mace.localScale = Vector3.one*Size;
		// The outline is 0.4 larger than the mace, so it shows as a rim around it.
		MaceOutline.localScale = Vector3.one*Size + Vector3.one*0.4f;
		_LevelSettings = (LevelSettings)LevelMaster._LevelSettings_Hash[ Mathf.RoundToInt((_Transform.position.z/100f))*100 ];
		_Color = Color.Lerp(_LevelSettings.Lava_Blocks_Color,Color.white,0.5f);
		// Multiplying a Color by a float scales alpha as well, so the chains end with an alpha of
		// 0.65.
		Chains_Renderer.material.color = new Color(_Color.r,_Color.g,_Color.b,1)*0.65f;
		// Seeding from the position gives the same start angle for the same spawn spot. Reseeding
		// from real time afterwards keeps later Random calls from repeating this sequence.
		Rnd.InitState(Mathf.RoundToInt(_Transform.position.x+_Transform.position.y));
		RndStartRot = 360f*Rnd.value;
		Rnd.InitState(Mathf.RoundToInt(Time.realtimeSinceStartup*1000));
		RaycastHit hit;
		// Only the first direction that hits Default geometry within 1.1 units moves the pivot,
		// one unit that way. The checks run in the order up, down, left, right.
		if (Physics.Raycast(_Transform.position, Vector3.up, out hit, 1.1f, LayerMask.GetMask("Default") )) _Transform.position+=Vector3.up; else
			if (Physics.Raycast(_Transform.position, Vector3.down, out hit, 1.1f, LayerMask.GetMask("Default") )) _Transform.position+=Vector3.down; else
				if (Physics.Raycast(_Transform.position, Vector3.left, out hit, 1.1f, LayerMask.GetMask("Default") )) _Transform.position+=Vector3.left; else
					if (Physics.Raycast(_Transform.position, Vector3.right, out hit, 1.1f, LayerMask.GetMask("Default") )) _Transform.position+=Vector3.right;
		// Takes the mace's reach (Size/2 + Length) toward the portal, clamped so the point never
		// passes the portal. Example: portal 20 away, Size 2, Length 8 puts the point 9 out and 11
		// from the portal, so Length becomes 20 - 16 = 4 and Size becomes 2.
		if (Vector2.Distance(_LevelSettings.Portal.position,_Transform.position+Vector3.ClampMagnitude((_LevelSettings.Portal.position-_Transform.position).normalized*(Size*0.5f+Length), Vector2.Distance(_LevelSettings.Portal.position,_Transform.position)))<=11) {
			Length = Mathf.Clamp(Vector2.Distance(_LevelSettings.Portal.position,_Transform.position) -16, 1.5f, 99f);
			Size = 2;
		}
	}
	
	private void Update() {
		// The angle is the random start plus a full turn per NetworkTime01(Speed) cycle, at a
		// radius of Length.
		Mace.position = _Transform.position + Quaternion.Euler(0,0,RndStartRot+(360*MyFunctions.MyFunctions.NetworkTime01(Speed))) * Vector3.right * Length;
		if (_LevelSettings.AlwaysKeepObstaclesEnabled || _LevelSettings.EnemyCount>0) {
			Mace.localScale = new Vector3(Size,Size,0.3f);
			MaceOutline.localScale = Vector3.one*Size + Vector3.one*0.4f;
			Mace_Collider.enabled = true;
		} else {
			// With obstacles off and no enemies left, the mace collapses onto the pivot, shrinks
			// toward 0.5 and stops colliding.
			Mace.position = _Transform.position;
			Mace.localScale = Vector3.Lerp(Mace.localScale, Vector3.one*0.5f,3*Time.deltaTime);
			MaceOutline.localScale = Vector3.Lerp(MaceOutline.localScale, Vector3.one*0.5f,3*Time.deltaTime);
			Mace_Collider.enabled = false;
		}
		MaceOutline.position = Mace.position;
		Mace_Renderer.material.color = Color.Lerp(Color.white,_Color, Mathf.PingPong(Time.time*3,1));
		// The outline pulses with a time offset, so it is out of step with the mace.
		MaceOutline_Renderer.material.color = Color.Lerp(Color.white,_Color, Mathf.PingPong((Time.time+0.5f)*3,1));
		Chains.localPosition = Vector3.zero+Vector3.forward*0.5f;
		// Points the chain along the angle of the mace's local position.
		Chains.localEulerAngles = new Vector3(0,0,Mathf.Atan2(Mace.localPosition.y,Mace.localPosition.x)*Mathf.Rad2Deg);
		Chains.localScale = new Vector3(Vector2.Distance(_Transform.position,Mace.position),1,1);
		// Tiling grows with chain length so the links keep their size instead of stretching.
		Chains_Renderer.material.mainTextureScale = new Vector2(1,Vector2.Distance(_Transform.position,Mace.position)*0.5f);
	}
}
