using System.Collections.Generic;
using UnityEngine;

namespace MyFunctions
{
	public static class MyFunctions
	{
		// Outline pass: one more material on the renderer (the callers edit sharedMaterials[Length - 1] afterwards)
		public static void AddOutlines(this Renderer _Renderer, Color _OutlineColor, float _OutlineZ = 0f)
		{
			List<Material> _Materials = new List<Material>(_Renderer.sharedMaterials);
			Material _Outline = new Material(Shader.Find("2DOutline"));
			_Outline.SetFloat("_ASEOutlineWidth", 0.3f);
			_Outline.SetFloat("_ASEOutlineZ", _OutlineZ);
			_Outline.SetColor("_ASEOutlineColor", _OutlineColor);
			_Materials.Add(_Outline);
			_Renderer.sharedMaterials = _Materials.ToArray();
		}

		// 0..1 phase, the same on every client
		public static float NetworkTime01(float _Speed)
		{
			double _Time = PhotonNetwork.time * _Speed;
			return (float)(_Time - System.Math.Floor(_Time));
		}

		// network time kept small enough for float precision
		public static float NetworkTime999()
		{
			return (float)(PhotonNetwork.time % 999.0);
		}

		// Passive item of the given rarity (0 common, 1 rare, 2 unique) that has not been spawned in this run.
		// When that pool is used up the rarity moves down (then up) to a pool with items left; -1 if all are used up.
		public static int GetRandomItem(ref int _Rarity)
		{
			int[] _Order = new int[] { 0, 1, 2 };
			if (_Rarity == 1)
			{
				_Order = new int[] { 1, 0, 2 };
			}
			if (_Rarity == 2)
			{
				_Order = new int[] { 2, 1, 0 };
			}
			foreach (int _TryRarity in _Order)
			{
				List<int> _Free = FreeItems(ItemPool(_TryRarity));
				if (_Free.Count > 0)
				{
					_Rarity = _TryRarity;
					return DrawItem(_Free);
				}
			}
			return -1;
		}

		// Active item not spawned in this run; when none is left a passive item is drawn instead (GetRandomItem sets the rarity)
		public static int GetRandomItem_Active(ref int _Rarity)
		{
			List<int> _Free = FreeItems(ItemList.Items_10);
			if (_Free.Count > 0)
			{
				return DrawItem(_Free);
			}
			return GetRandomItem(ref _Rarity);
		}

		static List<int> ItemPool(int _Rarity)
		{
			if (_Rarity == 1)
			{
				return ItemList.Items_1;
			}
			if (_Rarity == 2)
			{
				return ItemList.Items_2;
			}
			return ItemList.Items_0;
		}

		static List<int> FreeItems(List<int> _Pool)
		{
			List<int> _Free = new List<int>();
			foreach (int _ItemID in _Pool)
			{
				if (PhotonNetwork.room == null || !PhotonNetwork.room.CustomProperties.ContainsKey("ItemSpawned" + _ItemID))
				{
					_Free.Add(_ItemID);
				}
			}
			return _Free;
		}

		// items with a "DropChance" are kept only with that chance, unless nothing else is left
		static int DrawItem(List<int> _Free)
		{
			while (_Free.Count > 1)
			{
				int _ItemID = _Free[Random.Range(0, _Free.Count)];
				if (!ItemList.Items[_ItemID].ContainsKey("DropChance") || Random.value <= (float)ItemList.Items[_ItemID]["DropChance"])
				{
					return _ItemID;
				}
				_Free.Remove(_ItemID);
			}
			return _Free[0];
		}

		// Free landing spots on the room's floor near _Pos (pickups fly there): columns left and right of _Pos that can be
		// seen from _Pos, each dropped straight down onto the first block below it (not onto lava)
		public static Vector3[] GetNearbyPositions(Vector3 _Pos)
		{
			List<Vector3> _Positions = new List<Vector3>();
			int _WorldMask = LayerMask.GetMask("Default", "Lava");
			Vector3 _From = _Pos + Vector3.up * 0.5f;
			RaycastHit _Hit;
			for (int _X = -6; _X <= 6; _X++)
			{
				Vector3 _Column = _From + Vector3.right * _X;
				if (_X != 0 && Physics.Raycast(_From, Vector3.right * Mathf.Sign(_X), Mathf.Abs(_X), _WorldMask, QueryTriggerInteraction.Ignore))
				{
					continue;
				}
				if (Physics.Raycast(_Column, Vector3.down, out _Hit, 30f, _WorldMask, QueryTriggerInteraction.Ignore))
				{
					if (_Hit.collider.gameObject.layer != (int)LayerMaskIndex.LAVA && _Hit.normal.y > 0.7f)
					{
						_Positions.Add(new Vector3(_Hit.point.x, _Hit.point.y, _Pos.z));
					}
				}
			}
			return _Positions.ToArray();
		}

		public static Transform GetClosestPlayer(Vector3 _Pos)
		{
			Transform _Closest = null;
			float _ClosestDistance = float.MaxValue;
			foreach (PlayerComponents _PlayerComponents in MainNetwork.PlayersComponents)
			{
				if (_PlayerComponents == null || _PlayerComponents._Transform == null)
				{
					continue;
				}
				float _Distance = Vector3.Distance(_PlayerComponents._Transform.position, _Pos);
				if (_Distance < _ClosestDistance)
				{
					_Closest = _PlayerComponents._Transform;
					_ClosestDistance = _Distance;
				}
			}
			return _Closest;
		}

		// An enemy hitbox (layer EnemyHitBox, enabled once the enemy has spawned) within _Range:
		// the closest one or any of them, and only those not hidden behind blocks when _LineOfSight
		public static Transform GetEnemyHitboxInRange(Vector3 _Pos, float _Range, bool _Closest, bool _LineOfSight)
		{
			Collider[] _HitBoxes = Physics.OverlapSphere(_Pos, _Range, LayerMask.GetMask("EnemyHitBox"));
			List<Collider> _InRange = new List<Collider>();
			foreach (Collider _HitBox in _HitBoxes)
			{
				if (_LineOfSight && Physics.Raycast(_Pos, _HitBox.transform.position - _Pos, Vector3.Distance(_Pos, _HitBox.transform.position), LayerMask.GetMask("Default")))
				{
					continue;
				}
				_InRange.Add(_HitBox);
			}
			if (_InRange.Count == 0)
			{
				return null;
			}
			if (!_Closest)
			{
				return _InRange[Random.Range(0, _InRange.Count)].transform;
			}
			Collider _ClosestHitBox = _InRange[0];
			float _ClosestDistance = float.MaxValue;
			foreach (Collider _HitBox in _InRange)
			{
				float _Distance = Vector2.Distance(_Pos, _HitBox.bounds.ClosestPoint(_Pos));
				if (_Distance < _ClosestDistance)
				{
					_ClosestHitBox = _HitBox;
					_ClosestDistance = _Distance;
				}
			}
			return _ClosestHitBox.transform;
		}

		// seconds with one decimal for countdown texts
		public static string FormNumber(float _Value)
		{
			return _Value.ToString("0.0");
		}

		// Left/right mirrored copy of a legacy clip: the clip is sampled on the joints under _RootJoint and every joint's pose
		// is mirrored at the x = 0 plane and written to its left/right counterpart
		public static AnimationClip MirrorAnimationClip(Animation _Animation, Transform _RootJoint, AnimationClip _Clip)
		{
			Transform _Root = _Animation.transform;
			Transform[] _All = _Root.GetComponentsInChildren<Transform>(true);
			Vector3[] _AllPos = new Vector3[_All.Length];
			Quaternion[] _AllRot = new Quaternion[_All.Length];
			Vector3[] _AllScale = new Vector3[_All.Length];
			for (int i = 0; i < _All.Length; i++)
			{
				_AllPos[i] = _All[i].localPosition;
				_AllRot[i] = _All[i].localRotation;
				_AllScale[i] = _All[i].localScale;
			}

			Transform[] _Joints = _RootJoint.GetComponentsInChildren<Transform>(true);
			string[] _Paths = new string[_Joints.Length];
			HashSet<string> _PathSet = new HashSet<string>();
			for (int j = 0; j < _Joints.Length; j++)
			{
				_Paths[j] = JointPath(_Root, _Joints[j]);
				_PathSet.Add(_Paths[j]);
			}

			float _FrameRate = _Clip.frameRate > 0f ? _Clip.frameRate : 60f;
			int _Frames = _Clip.length > 0f ? Mathf.Max(1, Mathf.RoundToInt(_Clip.length * _FrameRate)) : 0;
			float[] _Times = new float[_Frames + 1];
			float[,,] _Values = new float[_Joints.Length, 7, _Frames + 1];
			for (int f = 0; f <= _Frames; f++)
			{
				_Times[f] = _Frames > 0 ? _Clip.length * f / _Frames : 0f;
				_Clip.SampleAnimation(_Animation.gameObject, _Times[f]);
				for (int j = 0; j < _Joints.Length; j++)
				{
					Vector3 _P = _Joints[j].localPosition;
					Quaternion _R = _Joints[j].localRotation;
					float _Sign = 1f;
					if (f > 0 && _R.x * _Values[j, 3, f - 1] - _R.y * _Values[j, 4, f - 1] - _R.z * _Values[j, 5, f - 1] + _R.w * _Values[j, 6, f - 1] < 0f)
					{
						_Sign = -1f;
					}
					_Values[j, 0, f] = -_P.x;
					_Values[j, 1, f] = _P.y;
					_Values[j, 2, f] = _P.z;
					_Values[j, 3, f] = _Sign * _R.x;
					_Values[j, 4, f] = _Sign * -_R.y;
					_Values[j, 5, f] = _Sign * -_R.z;
					_Values[j, 6, f] = _Sign * _R.w;
				}
			}

			for (int i = 0; i < _All.Length; i++)
			{
				_All[i].localPosition = _AllPos[i];
				_All[i].localRotation = _AllRot[i];
				_All[i].localScale = _AllScale[i];
			}

			AnimationClip _Mirror = new AnimationClip();
			_Mirror.legacy = true;
			_Mirror.frameRate = _FrameRate;
			_Mirror.wrapMode = _Clip.wrapMode;
			_Mirror.name = MirrorName(_Clip.name);
			if (_Mirror.name == _Clip.name)
			{
				_Mirror.name = _Clip.name + "_mirror";
			}
			string[] _Properties = new string[] { "localPosition.x", "localPosition.y", "localPosition.z", "localRotation.x", "localRotation.y", "localRotation.z", "localRotation.w" };
			float[] _Curve = new float[_Frames + 1];
			for (int j = 0; j < _Joints.Length; j++)
			{
				string _Path = MirrorName(_Paths[j]);
				if (!_PathSet.Contains(_Path))
				{
					_Path = _Paths[j];
				}
				for (int c = 0; c < _Properties.Length; c++)
				{
					for (int f = 0; f <= _Frames; f++)
					{
						_Curve[f] = _Values[j, c, f];
					}
					_Mirror.SetCurve(_Path, typeof(Transform), _Properties[c], JointCurve(_Times, _Curve));
				}
			}
			return _Mirror;
		}

		static string JointPath(Transform _Root, Transform _Joint)
		{
			string _Path = string.Empty;
			for (Transform t = _Joint; t != null && t != _Root; t = t.parent)
			{
				_Path = _Path == string.Empty ? t.name : t.name + "/" + _Path;
			}
			return _Path;
		}

		static AnimationCurve JointCurve(float[] _Times, float[] _Values)
		{
			Keyframe[] _Keys = new Keyframe[_Times.Length];
			for (int f = 0; f < _Times.Length; f++)
			{
				int _Prev = Mathf.Max(f - 1, 0);
				int _Next = Mathf.Min(f + 1, _Times.Length - 1);
				float _Tangent = 0f;
				if (_Next > _Prev)
				{
					_Tangent = (_Values[_Next] - _Values[_Prev]) / (_Times[_Next] - _Times[_Prev]);
				}
				_Keys[f] = new Keyframe(_Times[f], _Values[f], _Tangent, _Tangent);
			}
			return new AnimationCurve(_Keys);
		}

		// "run_right" -> "run_left", "L_Arm/L_Hand" -> "R_Arm/R_Hand"; unchanged when the name has no side
		static string MirrorName(string _Name)
		{
			string[] _Parts = _Name.Split('/');
			for (int i = 0; i < _Parts.Length; i++)
			{
				_Parts[i] = MirrorPart(_Parts[i]);
			}
			return string.Join("/", _Parts);
		}

		static string MirrorPart(string _Part)
		{
			string[] _Words = new string[] { "Left", "Right", "left", "right", "LEFT", "RIGHT" };
			string _Mirrored = _Part;
			for (int i = 0; i < _Words.Length; i += 2)
			{
				_Mirrored = _Mirrored.Replace(_Words[i], "\u0001").Replace(_Words[i + 1], _Words[i]).Replace("\u0001", _Words[i + 1]);
			}
			if (_Mirrored != _Part || _Part.Length < 3)
			{
				return _Mirrored;
			}
			string _Start = _Part.Substring(0, 2);
			string _End = _Part.Substring(_Part.Length - 2);
			string[] _Sides = new string[] { "L", "R", "l", "r" };
			for (int i = 0; i < _Sides.Length; i += 2)
			{
				if (_End == "_" + _Sides[i] || _End == "." + _Sides[i])
				{
					return _Part.Substring(0, _Part.Length - 1) + _Sides[i + 1];
				}
				if (_End == "_" + _Sides[i + 1] || _End == "." + _Sides[i + 1])
				{
					return _Part.Substring(0, _Part.Length - 1) + _Sides[i];
				}
				if (_Start == _Sides[i] + "_")
				{
					return _Sides[i + 1] + _Part.Substring(1);
				}
				if (_Start == _Sides[i + 1] + "_")
				{
					return _Sides[i] + _Part.Substring(1);
				}
			}
			return _Mirrored;
		}
	}
}
