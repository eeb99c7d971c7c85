// Stand-in for UnityEngine's AnimationClip, AnimationCurve and Keyframe: curves kept and evaluated with Unity's Hermite
// interpolation; a legacy clip's length is the end of its curves, and sampling it sets the transforms' local values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		private List<Keyframe> _Keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			_Keys = new List<Keyframe>(keys);
			_Keys.Sort((x, y) => x.time.CompareTo(y.time));
		}

		// The time of the last key (0 for no keys).
		internal float End
		{
			get { return _Keys.Count > 0 ? _Keys[_Keys.Count - 1].time : 0f; }
		}

		// Outside the keys the curve holds the end values (Unity's default clamp).
		public float Evaluate(float time)
		{
			if (_Keys.Count == 0)
			{
				return 0f;
			}
			if (time <= _Keys[0].time)
			{
				return _Keys[0].value;
			}
			if (time >= _Keys[_Keys.Count - 1].time)
			{
				return _Keys[_Keys.Count - 1].value;
			}
			int i = 1;
			while (_Keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = _Keys[i - 1];
			Keyframe k1 = _Keys[i];
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float dt = k1.time - k0.time;
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
		}
	}

	public class AnimationClip : Object
	{
		[Serializable]
		private class Binding
		{
			public string path;
			public Type type;
			public string property;
			public AnimationCurve curve;
		}

		public bool legacy;
		public float frameRate = 60f;
		public WrapMode wrapMode;
		private List<Binding> _Bindings = new List<Binding>();

		public AnimationClip()
		{
		}

		// The end of the last key of its curves.
		public float length
		{
			get
			{
				float end = 0f;
				foreach (Binding b in _Bindings)
				{
					end = Mathf.Max(end, b.curve.End);
				}
				return end;
			}
		}

		// A null curve removes the binding, as in Unity.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			_Bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
			if (curve != null)
			{
				_Bindings.Add(new Binding { path = relativePath, type = type, property = propertyName, curve = curve });
			}
		}

		// Sets the curves' values at a time on the transforms under go (local position, rotation, scale, euler angles);
		// other properties have nothing to drive here. A rotation is set whole, once its four curves are read.
		public void SampleAnimation(GameObject go, float time)
		{
			Dictionary<Transform, Quaternion> rotations = new Dictionary<Transform, Quaternion>();
			foreach (Binding b in _Bindings)
			{
				if (b.type != typeof(Transform))
				{
					continue;
				}
				Transform t = string.IsNullOrEmpty(b.path) ? go.transform : go.transform.Find(b.path);
				int dot = b.property.LastIndexOf('.');
				if (t == null || dot < 0)
				{
					continue;
				}
				string member = b.property.Substring(0, dot).Replace("m_", "").ToLowerInvariant();
				char axis = b.property[dot + 1];
				float value = b.curve.Evaluate(time);
				if (member == "localrotation")
				{
					Quaternion q;
					if (!rotations.TryGetValue(t, out q))
					{
						q = t.localRotation;
					}
					if (axis == 'x') q.x = value;
					if (axis == 'y') q.y = value;
					if (axis == 'z') q.z = value;
					if (axis == 'w') q.w = value;
					rotations[t] = q;
					continue;
				}
				int i = "xyz".IndexOf(axis);
				if (i < 0)
				{
					continue;
				}
				if (member == "localposition")
				{
					Vector3 p = t.localPosition;
					p[i] = value;
					t.localPosition = p;
				}
				else if (member == "localscale")
				{
					Vector3 sc = t.localScale;
					sc[i] = value;
					t.localScale = sc;
				}
				else if (member == "localeulerangles" || member == "localeuleranglesraw")
				{
					Vector3 e = t.localEulerAngles;
					e[i] = value;
					t.localEulerAngles = e;
				}
			}
			foreach (KeyValuePair<Transform, Quaternion> r in rotations)
			{
				r.Key.localRotation = r.Value.normalized;
			}
		}
	}
}
