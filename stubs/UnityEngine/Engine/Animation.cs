// Stand-in for UnityEngine's legacy Animation and AnimationState (no sampling here): the states of the clips, which
// one plays, and each state's time, which runs at its speed while it plays and stops at the clip's end unless it loops
// or clamps forever. A name the component has no clip for gets a blank 0 long clip (missing art).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public class AnimationState
	{
		internal Animation _Animation;
		public string name;
		public AnimationClip clip;
		public float weight;
		public int layer;
		private WrapMode _WrapMode;
		private bool _Enabled;
		private bool _Played;
		private float _Speed = 1f;
		// The time was _Time at the moment _Since (Time.time); it runs on from there while the state plays.
		private float _Time;
		private float _Since;
		private List<Transform> _MixingTransforms = new List<Transform>();

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			_Animation = animation;
			this.clip = clip ?? new AnimationClip();
			this.name = name;
			_WrapMode = this.clip.wrapMode;
		}

		internal AnimationState Copy(string name)
		{
			AnimationState s = (AnimationState)MemberwiseClone();
			s.name = name;
			s._MixingTransforms = new List<Transform>(_MixingTransforms);
			return s;
		}

		public float length
		{
			get { return clip.length; }
		}

		// The state's own wrap mode, else the component's, else Once.
		private WrapMode Wrap
		{
			get
			{
				WrapMode w = _WrapMode != WrapMode.Default ? _WrapMode : _Animation.wrapMode;
				return w == WrapMode.Default ? WrapMode.Once : w;
			}
		}

		private bool Ends
		{
			get { return Wrap == WrapMode.Once; }
		}

		private bool Clamps
		{
			get { return Wrap == WrapMode.Once || Wrap == WrapMode.ClampForever; }
		}

		private float RawTime
		{
			get { return _Enabled ? _Time + (Time.time - _Since) * _Speed : _Time; }
		}

		public float time
		{
			get
			{
				float t = RawTime;
				if (Clamps)
				{
					t = Mathf.Clamp(t, 0f, length);
				}
				return t;
			}
			set
			{
				_Time = value;
				_Since = Time.time;
			}
		}

		// A played blank (0 long) clip is at its end.
		public float normalizedTime
		{
			get
			{
				if (length > 0f)
				{
					return time / length;
				}
				return _Played ? 1f : 0f;
			}
			set { time = value * length; }
		}

		public float speed
		{
			get { return _Speed; }
			set
			{
				_Time = RawTime;
				_Since = Time.time;
				_Speed = value;
			}
		}

		// Playing: a once-through state stops at its clip's end.
		public bool enabled
		{
			get
			{
				if (!_Enabled)
				{
					return false;
				}
				if (Ends)
				{
					float t = RawTime;
					return _Speed >= 0f ? t < length : t > 0f;
				}
				return true;
			}
			set
			{
				if (value == _Enabled)
				{
					return;
				}
				_Time = RawTime;
				_Since = Time.time;
				_Enabled = value;
				if (value)
				{
					_Played = true;
				}
			}
		}

		// Starts the state from the beginning unless it is playing already.
		internal void Start(float targetWeight)
		{
			if (!enabled)
			{
				_Enabled = false;
				time = 0f;
				enabled = true;
			}
			weight = targetWeight;
		}

		// Stopping rewinds, as in Unity.
		internal void Stop()
		{
			_Enabled = false;
			_Time = 0f;
			_Since = Time.time;
			weight = 0f;
		}

		public void AddMixingTransform(Transform mix)
		{
			_MixingTransforms.Add(mix);
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		// The clips by state name (Instantiate copies these with the component).
		private string[] _ClipNames = new string[0];
		private AnimationClip[] _Clips = new AnimationClip[0];
		// The states: runtime only, made from the clips on first use (Instantiate does not copy a dictionary).
		private Dictionary<string, AnimationState> _States = new Dictionary<string, AnimationState>();

		private Dictionary<string, AnimationState> States
		{
			get
			{
				if (clip != null && !_States.ContainsKey(clip.name))
				{
					_States[clip.name] = new AnimationState(this, clip, clip.name);
				}
				for (int i = 0; i < _Clips.Length; i++)
				{
					if (!_States.ContainsKey(_ClipNames[i]))
					{
						_States[_ClipNames[i]] = new AnimationState(this, _Clips[i], _ClipNames[i]);
					}
				}
				return _States;
			}
		}

		private AnimationState Find(string name)
		{
			AnimationState s;
			return States.TryGetValue(name, out s) ? s : null;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = Find(name);
				if (s == null)
				{
					AnimationClip blank = new AnimationClip();
					blank.name = name;
					s = new AnimationState(this, blank, name);
					_States[name] = s;
				}
				return s;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States.Values).GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			int i = Array.IndexOf(_ClipNames, newName);
			if (i < 0)
			{
				i = _Clips.Length;
				Array.Resize(ref _ClipNames, i + 1);
				Array.Resize(ref _Clips, i + 1);
			}
			_ClipNames[i] = newName;
			_Clips[i] = clip;
			_States[newName] = new AnimationState(this, clip, newName);
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		// Plays the state alone; one already playing goes on without rewinding.
		private void PlayAlone(AnimationState state, PlayMode mode)
		{
			foreach (AnimationState s in States.Values)
			{
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
				{
					s.Stop();
				}
			}
			state.Start(1f);
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			PlayAlone(this[clip.name], PlayMode.StopSameLayer);
			return true;
		}

		public bool Play(string animation)
		{
			PlayAlone(this[animation], PlayMode.StopSameLayer);
			return true;
		}

		// No blending here: the fade is over at once.
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			PlayAlone(this[animation], mode);
		}

		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			this[animation].Start(targetWeight);
		}

		// Plays a copy of the state, as Unity does, so the original can be played again beside it. Nothing is
		// queued here: the copy plays at once.
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			string cloneName = animation + " - Queued Clone";
			AnimationState clone = Find(cloneName);
			if (clone == null)
			{
				clone = this[animation].Copy(cloneName);
				_States[cloneName] = clone;
			}
			clone.Stop();
			PlayAlone(clone, mode);
			return clone;
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values)
			{
				s.Stop();
			}
		}
	}
}
