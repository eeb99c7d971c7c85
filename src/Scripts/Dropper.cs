/*
 * An enemy body hangs on a skinned line of bones. The PhotonView owner steers it toward the
 * focused player inside a box around its spawn, or sends it back to spawn when the player is far
 * away or it was pinned at the bottom too long. Every client then poses the bone chain from the
 * bend and length values and attaches the animated body to the last bone. Position, animation
 * state, line values and HP travel through Photon serialization. Health comes from an EnemyVars
 * component added in Start.
 */
using UnityEngine;

public class Dropper : MonoBehaviour {
	
	public float bla;
	
	PhotonView _PhotonView;
	
	EnemyVars _EnemyVars;
	
	Transform _Transform;
	
	public Transform Pivot;
	
	public Renderer _Renderer;
	public Animation _Animation;
	Transform _Animation_Transform;
	
	public SkinnedMeshRenderer Line_SkinnedMeshRenderer;
	public Transform Line_Root;
	public Transform Line_Start;
	public float Line_Length = 1f;
	public float Line_Bend;
	
	float Line_Length_Lerped = 1f; 
	float Line_Bend_Lerped;
	
	float LineDist;
	
	int State = 0;
	
	float Timer;
	
	float BendAmount = 0f;
	
	int AnimState;
	
	float rnd;
	
	float TooFar = 0f;
	
	Vector3 StartPos = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		//Health-Script;
		_EnemyVars = gameObject.AddComponent(typeof(EnemyVars)) as EnemyVars;
		_EnemyVars.HP = 14f;
		_EnemyVars._Renderer = new Renderer[] {_Renderer};
		_EnemyVars.DeathSoundPitch = 1.324f;
		
		
        _PhotonView = GetComponent<PhotonView>();
		
		_Transform = transform;
		
		
		StartPos = _Transform.position;
		
		_Animation_Transform = _Animation.transform;
		
		Pivot.GetComponent<MoveInterpolate>().SmoothLerpSpeed = 10f;
		
		rnd = Random.value;
		
		
		_Animation["idle1"].speed = 5f;
		_Animation["idle2"].speed = 5f;
		_Animation["idle3"].speed = 5f;
		_Animation["attack"].speed = 18f;
		
		
		// The very tall local bounds keep the line's culling box covering the chain, whose root
		// sits 300 units above the pivot.
		Line_SkinnedMeshRenderer.localBounds = new Bounds(Vector3.zero, new Vector3(10f, 10000f, 10f));
		
		
		// The line starts fully transparent and fades in toward the colour set at the end of
		// LateUpdate.
		Line_SkinnedMeshRenderer.material.color = new Color(0f, 0f, 0f, 0f);
		
		// This walks first children down to the last bone. LineDist is the vertical distance from
		// the first bone to that end bone.
		Transform myTransform = Line_Root.GetChild(0);
		while (myTransform != null) {
			if (myTransform.childCount > 0) {
				myTransform = myTransform.GetChild(0);
			} else {
				LineDist = Mathf.Abs(Line_Root.GetChild(0).position.y - myTransform.position.y);
				myTransform = null;
			}
		}
	}
		
	// Update is called once per frame
	void LateUpdate () {
		// Only the owner with active EnemyVars computes movement and line targets. Other clients
		// get these values from OnPhotonSerializeView and still run the posing below.
		if (_PhotonView.isMine && _EnemyVars.IsActive) {
			// The body retreats when the focused player is more than 30 units away in 2D, or while
			// TooFar is positive.
			if (Vector2.Distance(_EnemyVars.FocusedPlayer.position, _Transform.position) > 30f || TooFar > 0f) {
				AnimState = 0;
				
				_Transform.position = Vector3.MoveTowards(_Transform.position, StartPos, 12f * Time.deltaTime);
				
				
				// While retreating, the line sways between -3 and +3 and its length ranges over
				// 0.85 to 1.15.
				Line_Bend = Mathf.Lerp(Line_Bend, 3f * (-1f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 1f + rnd, 1f)) * 2f), 4f * Time.deltaTime);
				Line_Length = Mathf.Lerp(Line_Length, 1f + ( -0.15f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 2f + rnd, 1f)) * 0.3f), 4f * Time.deltaTime);
				
				
				// Setting Timer to 2 and BendAmount to 9 means that, after returning to the chase,
				// the first random bend is picked 2 s later and the bend starts from 9.
				Timer = 2f;
				BendAmount = 9f;
				
				TooFar -= Time.deltaTime;
				if (TooFar <= 0f) {
					TooFar = 0f;
				}
			} else {
				AnimState = 1;
			
				// The body chases faster vertically (13 per second) than horizontally (4 per
				// second). Z stays at the spawn depth.
				_Transform.position = new Vector3(
					Mathf.MoveTowards(_Transform.position.x, _EnemyVars.FocusedPlayer.position.x, 4f * Time.deltaTime),
					Mathf.MoveTowards(_Transform.position.y, _EnemyVars.FocusedPlayer.position.y, 13f * Time.deltaTime),
					StartPos.z
				);
				
				//Nicht zu weit nach rechts / links fahren;
				if (_Transform.position.x >= StartPos.x + 6f) {
					_Transform.position = new Vector3(StartPos.x + 6f, _Transform.position.y, _Transform.position.z);
				}
				if (_Transform.position.x <= StartPos.x - 6f) {
					_Transform.position = new Vector3(StartPos.x - 6f, _Transform.position.y, _Transform.position.z);
				}
				//Nicht zu weit nach oben / unten fahren;
				if (_Transform.position.y >= StartPos.y + 18f) {
					_Transform.position = new Vector3(_Transform.position.x, StartPos.y + 18f, _Transform.position.z);
				}
				if (_Transform.position.y <= StartPos.y - 18f) {
					_Transform.position = new Vector3(_Transform.position.x, StartPos.y - 18f, _Transform.position.z);
					
					// TooFar counts down while the body is pinned at the lower limit. After about
					// 2 s it reaches -2 and is set to 2, which forces roughly 2 s of retreat,
					// counted back to 0 at the retreat branch.
					TooFar -= Time.deltaTime;
					if (TooFar <= -2f) {
						TooFar = 2f;
					}
				}
				
				//Linie;
				Timer -= Time.deltaTime;
				if (Timer <= 0f) {
					Timer = Random.Range(1f, 6f);
					BendAmount = Random.Range(3f, 5f);
				}
			
				// The bend swings between -BendAmount and +BendAmount on a 5 s cycle, since
				// PingPong at 0.4x takes 2.5 s each way.
				Line_Bend = Mathf.Lerp(Line_Bend, BendAmount * (-1f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 0.4f + rnd, 1f)) * 2f), 4f * Time.deltaTime);
				// The target length factor ranges from 0.65 to 1.35.
				Line_Length = Mathf.Lerp(Line_Length, 1f + ( -0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 1f + rnd, 1f)) * 1f) * 0.7f, 10f * Time.deltaTime);
			}
		}
		

		if (AnimState == 0) {
			_Animation.CrossFade ("idle1", 0.3f);
		}
		if (AnimState == 1) {
			_Animation.CrossFade ("attack", 0.3f);
		}
		
		// The first bone is placed LineDist above Pivot, using the distance measured in Start.
		Line_Root.position = Pivot.position + Vector3.up * 300f;
		Line_Root.GetChild(0).position = Pivot.position + Vector3.up * LineDist;
		
		
		// The serialized values are eased again here, which smooths the motion on clients that
		// only receive them.
		Line_Bend_Lerped = Mathf.Lerp(Line_Bend_Lerped, Line_Bend, 3f * Time.deltaTime);
		Line_Length_Lerped = Mathf.Lerp(Line_Length_Lerped, Line_Length, 10f * Time.deltaTime);
		
		float _LineBend = 1f;
		Transform myTransform_Final = null;
		// Every bone from Line_Start gets the same local z rotation and a local offset of -5 times
		// the length. The rotations therefore add up along the chain into a curve.
		Transform myTransform = Line_Start;
		while (myTransform != null) {
			myTransform.localEulerAngles = new Vector3(0f, 0f, 
				Line_Bend_Lerped * _LineBend);
				
			myTransform.localPosition = new Vector3(0f, -5f * Line_Length_Lerped, 0f);
			
			_LineBend = _LineBend;
			
			if (myTransform.childCount > 0) {
				myTransform = myTransform.GetChild(0);
			} else {
				myTransform_Final = myTransform;
				myTransform = null;
			}
		}
		
		// The animated body copies the end bone's position and rotation, so it hangs from the tip
		// of the line.
		_Animation_Transform.position = myTransform_Final.position;
		_Animation_Transform.eulerAngles = myTransform_Final.eulerAngles;
		
		

		
		// The line fades toward the default renderer colour with alpha lowered by 0.74.
		Line_SkinnedMeshRenderer.material.color = Color.Lerp(Line_SkinnedMeshRenderer.material.color,
			_EnemyVars._Renderer_DefaultColor - new Color(0f, 0f, 0f, 0.74f), 1f * Time.deltaTime);
	}
	
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		// Serialization is skipped until Start has cached _Transform.
		if (_Transform != null) {
			if (stream.isWriting) {
				//We own this player: send the others our data
				stream.SendNext(_Transform.position);
				stream.SendNext(AnimState);
				stream.SendNext(Line_Bend);
				stream.SendNext(Line_Length);
				stream.SendNext(_EnemyVars.HP);
			}
			else {
				//Network player, receive data
				_Transform.position = (Vector3)stream.ReceiveNext();
				AnimState = (int)stream.ReceiveNext();
				Line_Bend = (float)stream.ReceiveNext();
				Line_Length = (float)stream.ReceiveNext();
				_EnemyVars.HP = (float)stream.ReceiveNext();
			}
		}
	}
}
