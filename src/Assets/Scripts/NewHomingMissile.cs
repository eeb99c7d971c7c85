/*
 * Runs a networked missile that flies straight along its facing until it locks onto an enemy hit
 * box, then turns toward it and, on contact, asks every client to play an explosion before
 * removing itself. Start reads "Key:value" strings from the PhotonView's instantiation data to get
 * an optional target view ID, a hue, flags and the firing player's ID. Only the owning client
 * moves the missile, searches for targets and tests for hits. Other clients ease toward the
 * position and Z angle that OnPhotonSerializeView receives. When an owned missile with
 * _MissileMadness set is destroyed, OnDestroy spawns a "MissileMadness" object at its last
 * position.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewHomingMissile : MonoBehaviour
{
	public Color _Color;

	public float _Dmg;

	public float _ExploSize;

	public float _Speed;

	/// <summary>
	/// Seconds left before target searching may start; Start sets it to 0.7 for objects whose name
	/// contains "MissileMadness", otherwise it starts at zero.
	/// </summary>
	private float IgnoreEnemiesTimer;

	/// <summary>
	/// Radius of the enemy search sphere; it shrinks to 15 once a target is assigned, so any later
	/// search uses 15.
	/// </summary>
	private float TargetRange = 30f;

	public int PlayerID;

	public float _SoundPitch;

	private float _HSV;

	private PhotonView _PhotonView;

	private Transform _Transform;

	private Transform Target;

	/// <summary>
	/// Counts down only while no target is held; once it reaches zero it is never reset, so the
	/// sphere search then runs every frame.
	/// </summary>
	private float TargetTimer;

	private float NewRot;

	private Vector3 NewPos;

	private Vector3 MoveDir;

	private Vector3 LastPos;

	private float TravelDistance;

	private float TravelDistanceWithTarget;

	public bool _MissileMadness;

	private RaycastHit hit;

	/// <summary>
	/// Turn-rate multiplier that grows by 0.2 per second from 0 up to 1, so full turning speed is
	/// reached after 5 seconds of homing.
	/// </summary>
	private float RotateLerp;

	public NewHomingMissile()
	{
		_Color = Color.black;
		_Dmg = 1f;
		_ExploSize = 1f;
		_Speed = 1f;
		NewPos = Vector3.zero;
		_SoundPitch = 1f;
	}

	private void Start()
	{
		_PhotonView = GetComponent<PhotonView>();
		if (_PhotonView.instantiationData != null && _PhotonView.instantiationData.Length > 0)
		{
			object[] instantiationData = _PhotonView.instantiationData;
			foreach (object obj in instantiationData)
			{
				// Only string entries are parsed; each one is tested against every key, so one
				// string can match more than one branch.
				if (obj.GetType().ToString() == "System.String")
				{
					if (((string)obj).Contains("EnemyID"))
					{
						// The text after the first ':' is the enemy's PhotonView ID; the missile
						// aims at that enemy's first hit box rather than its root.
						int num = int.Parse(((string)obj).Split(":"[0])[1]);
						if (PhotonView.Find(num) != null)
						{
							Target = PhotonView.Find(num).GetComponent<EnemyVars>().HitBox_List[0]
								.transform;
							TargetRange = 15f;
						}
					}
					if (((string)obj).Contains("Color"))
					{
						// The hue is shown 30% blended toward white, while the raw hue is kept in
						// _HSV so it can be passed on in the explosion data.
						_Color = Color.Lerp(Color.HSVToRGB(float.Parse(((string)obj).Split(":"[0])[1]), 1f, 1f), Color.white, 0.3f);
						_HSV = float.Parse(((string)obj).Split(":"[0])[1]);
					}
					if (((string)obj).Contains("MissileMadness"))
					{
						_MissileMadness = true;
					}
					if (((string)obj).Contains("PlayerID"))
					{
						PlayerID = int.Parse(((string)obj).Split(":"[0])[1]);
					}
				}
			}
		}
		if (base.gameObject.name.Contains("MissileMadness"))
		{
			IgnoreEnemiesTimer = 0.7f;
		}
		// Seeding NewPos and NewRot from the spawn pose keeps remote copies from easing toward the
		// origin before their first network update.
		_Transform = base.transform;
		NewPos = _Transform.position;
		NewRot = _Transform.localEulerAngles.z;
	}

	private void Update()
	{
		if (MainNetwork.GamePaused)
		{
			return;
		}
		if (_PhotonView.isMine)
		{
			IgnoreEnemiesTimer -= Time.deltaTime;
			if (Target == null)
			{
				if (IgnoreEnemiesTimer <= 0f)
				{
					TargetTimer -= Time.deltaTime;
					if (TargetTimer <= 0f)
					{
						Collider[] array = Physics.OverlapSphere(_Transform.position, TargetRange, LayerMask.GetMask("EnemyHitBox"));
						if (array.Length > 0)
						{
							Target = array[Random.Range(0, array.Length)].transform;
							TargetRange = 15f;
						}
					}
				}
				// With no target the missile flies along its local right at 15 × _Speed units per
				// second and is removed after 30 units; at _Speed 1 that is 2 seconds.
				if (Target == null)
				{
					LastPos = _Transform.position;
					_Transform.Translate(_Transform.TransformDirection(Vector3.right) * (15f * _Speed * Time.deltaTime), Space.World);
					TravelDistance += Vector2.Distance(LastPos, _Transform.position);
					if (TravelDistance >= 30f)
					{
						PhotonNetwork.Destroy(base.gameObject);
					}
				}
				// A target found this frame is first steered toward on the next frame.
				return;
			}
			MoveDir = Target.position - _Transform.position;
			MoveDir.z = 0f;
			MoveDir = MoveDir.normalized;
			RotateLerp = Mathf.Clamp01(RotateLerp + 0.2f * Time.deltaTime);
			// Atan2 times 57.29578 turns the flattened direction into degrees. Each frame the
			// angle moves the fraction 12 × _Speed × RotateLerp × deltaTime of the way there; at
			// _Speed 1, RotateLerp 0.1 and 60 fps that is about 2%.
			_Transform.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(_Transform.localEulerAngles.z, Mathf.Atan2(MoveDir.y, MoveDir.x) * 57.29578f, 12f * _Speed * RotateLerp * Time.deltaTime));
			LastPos = _Transform.position;
			_Transform.Translate(_Transform.TransformDirection(Vector3.right) * (15f * _Speed * Time.deltaTime), Space.World);
			// Homing travel has its own 70-unit budget, counted apart from the untargeted
			// distance; at _Speed 1 that lasts about 4.7 seconds.
			TravelDistanceWithTarget += Vector2.Distance(LastPos, _Transform.position);
			if (TravelDistanceWithTarget >= 70f)
			{
				PhotonNetwork.Destroy(base.gameObject);
			}
			// A hit is either a box swept from last frame's position over the distance moved, or a
			// ray along +Z from 10 units in front of the current position.
			if (Physics.BoxCast(LastPos, new Vector3(0.5f, 0.5f, 2f), _Transform.TransformDirection(MoveDir), out hit, Quaternion.identity, Vector3.Distance(LastPos, _Transform.position), LayerMask.GetMask("EnemyHitBox")) || Physics.Raycast(_Transform.position - new Vector3(0f, 0f, 10f), Vector3.forward, out hit, 11f, LayerMask.GetMask("EnemyHitBox")))
			{
				// The hit box's HitBox component links to the enemy object that holds EnemyVars.
				Transform enemy = hit.collider.transform.GetComponent<HitBox>().Enemy;
				EnemyVars component = enemy.GetComponent<EnemyVars>();
				component.DoHitEffect();
				// Explosion settings travel as "Key:value" strings, the same format Start parses.
				List<string> list = new List<string>();
				list.Add("Size:" + _ExploSize);
				list.Add("Dmg:" + _Dmg);
				list.Add("Color:" + _HSV);
				list.Add("AudioPitch:" + _SoundPitch);
				// Objects named with "MissileMadness" or "BabyMissile" have a 50% chance to
				// suppress cluster bombs in their explosion.
				if (base.gameObject.name.Contains("MissileMadness") && Random.value < 0.5f)
				{
					list.Add("DontDoClusterBombs");
				}
				if (base.gameObject.name.Contains("BabyMissile") && Random.value < 0.5f)
				{
					list.Add("DontDoClusterBombs");
				}
				MainNetwork._PhotonView.RPC("DoExplodeNew", PhotonTargets.All, PlayerID, _Transform.position, list.ToArray());
				PhotonNetwork.Destroy(base.gameObject);
			}
		}
		else
		{
			// Non-owners cover about a tenth of the remaining gap per frame at 60 fps.
			_Transform.position = Vector3.Lerp(_Transform.position, NewPos, 10f * Time.deltaTime);
			_Transform.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(_Transform.localEulerAngles.z, NewRot, 10f * Time.deltaTime));
		}
	}

	private void OnDestroy()
	{
		// Limited to the owner so that only one client spawns the follow-up object.
		if (_PhotonView.isMine && _MissileMadness)
		{
			List<object> list = new List<object>();
			list.Add("PlayerID:" + PlayerID);
			// The 90° ± 10° roll points the new object's local right roughly upward.
			PhotonNetwork.Instantiate("MissileMadness", _Transform.position, Quaternion.Euler(0f, 0f, 90f + Random.Range(-10f, 10f)), 0, list.ToArray());
		}
	}

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Skips serialization until Start has cached the transform. Position is written before the
		// Z angle, and the reader must read them in that same order.
		if (_Transform != null)
		{
			if (stream.isWriting)
			{
				stream.SendNext(_Transform.position);
				stream.SendNext(_Transform.localEulerAngles.z);
			}
			else
			{
				NewPos = (Vector3)stream.ReceiveNext();
				NewRot = (float)stream.ReceiveNext();
			}
		}
	}
}
