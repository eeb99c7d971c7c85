// Stand-in for UnityEngine's ParticleSystem (no simulation here): the settings, kept in the system and reached through
// module structs that write through to it as Unity's do, and the play state: a looping system plays from Play (or from
// when it is made, if playOnAwake) until Stop; a one-shot one for its duration plus the particles' lifetime.
using System.Collections.Generic;

namespace UnityEngine
{
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		public struct MinMaxGradient
		{
			public Color colorMin;
			public Color colorMax;
			public Gradient gradient;

			public MinMaxGradient(Color color)
			{
				colorMin = new Color(0f, 0f, 0f, 0f);
				colorMax = color;
				gradient = null;
			}

			public MinMaxGradient(Color min, Color max)
			{
				colorMin = min;
				colorMax = max;
				gradient = null;
			}

			public MinMaxGradient(Gradient gradient)
			{
				colorMin = new Color(0f, 0f, 0f, 0f);
				colorMax = new Color(0f, 0f, 0f, 0f);
				this.gradient = gradient;
			}

			public Color color
			{
				get { return colorMax; }
				set { colorMax = value; }
			}

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}

			public static implicit operator MinMaxGradient(Gradient gradient)
			{
				return new MinMaxGradient(gradient);
			}
		}

		public struct Burst
		{
			public float time;
			public short minCount;
			public short maxCount;

			public Burst(float _time, short _count)
			{
				time = _time;
				minCount = _count;
				maxCount = _count;
			}
		}

		public struct MainModule
		{
			private ParticleSystem _System;

			internal MainModule(ParticleSystem system)
			{
				_System = system;
			}

			public float duration
			{
				get { return _System._Duration; }
				set { _System._Duration = value; }
			}

			public MinMaxCurve startSpeed
			{
				get { return _System._StartSpeed; }
				set { _System._StartSpeed = value; }
			}

			public MinMaxCurve startSize
			{
				get { return _System._StartSize; }
				set { _System._StartSize = value; }
			}

			public MinMaxGradient startColor
			{
				get { return _System._StartColor; }
				set { _System._StartColor = value; }
			}

			public MinMaxCurve gravityModifier
			{
				get { return _System._GravityModifier; }
				set { _System._GravityModifier = value; }
			}

			public float simulationSpeed
			{
				get { return _System._SimulationSpeed; }
				set { _System._SimulationSpeed = value; }
			}
		}

		public struct EmissionModule
		{
			private ParticleSystem _System;

			internal EmissionModule(ParticleSystem system)
			{
				_System = system;
			}

			public MinMaxCurve rateOverTime
			{
				get { return _System._RateOverTime; }
				set { _System._RateOverTime = value; }
			}

			// Unity's multiplier of a constant curve is the constant.
			public float rateOverTimeMultiplier
			{
				get { return _System._RateOverTime.constant; }
				set { _System._RateOverTime.constant = value; }
			}

			public MinMaxCurve rateOverDistance
			{
				get { return _System._RateOverDistance; }
				set { _System._RateOverDistance = value; }
			}

			public float rateOverDistanceMultiplier
			{
				get { return _System._RateOverDistance.constant; }
				set { _System._RateOverDistance.constant = value; }
			}

			// The old name of rateOverTime.
			public MinMaxCurve rate
			{
				get { return _System._RateOverTime; }
				set { _System._RateOverTime = value; }
			}

			public void SetBursts(Burst[] bursts)
			{
				_System._Bursts = (Burst[])bursts.Clone();
			}
		}

		public struct ShapeModule
		{
			private ParticleSystem _System;

			internal ShapeModule(ParticleSystem system)
			{
				_System = system;
			}

			public Mesh mesh
			{
				get { return _System._ShapeMesh; }
				set { _System._ShapeMesh = value; }
			}
		}

		public struct ColorOverLifetimeModule
		{
			private ParticleSystem _System;

			internal ColorOverLifetimeModule(ParticleSystem system)
			{
				_System = system;
			}

			public MinMaxGradient color
			{
				get { return _System._ColorOverLifetime; }
				set { _System._ColorOverLifetime = value; }
			}
		}

		// Unity's defaults for a new system.
		private float _Duration = 5f;
		private bool _Loop = true;
		private bool _PlayOnAwake = true;
		private MinMaxCurve _StartLifetime = 5f;
		private MinMaxCurve _StartSpeed = 5f;
		private MinMaxCurve _StartSize = 1f;
		private MinMaxCurve _StartRotation = 0f;
		private MinMaxGradient _StartColor = Color.white;
		private MinMaxCurve _GravityModifier = 0f;
		private float _SimulationSpeed = 1f;
		private MinMaxCurve _RateOverTime = 10f;
		private MinMaxCurve _RateOverDistance = 0f;
		private Burst[] _Bursts = new Burst[0];
		private Mesh _ShapeMesh;
		private MinMaxGradient _ColorOverLifetime = Color.white;

		// The play state: a plain object, which Instantiate does not copy, so a copy of the system starts as made.
		private class PlayState
		{
			// null until the first Play or Stop: until then playOnAwake says whether it plays since it was made.
			public bool? playing;
			public float playTime = Time.time;
			public float stopTime = float.NegativeInfinity;
		}

		private PlayState _State = new PlayState();

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public ShapeModule shape
		{
			get { return new ShapeModule(this); }
		}

		public ColorOverLifetimeModule colorOverLifetime
		{
			get { return new ColorOverLifetimeModule(this); }
		}

		// The old per-system settings, which read and write the main module's constants.
		public Color startColor
		{
			get { return _StartColor.color; }
			set { _StartColor = value; }
		}

		public float startSize
		{
			get { return _StartSize.constant; }
			set { _StartSize = value; }
		}

		public float startSpeed
		{
			get { return _StartSpeed.constant; }
			set { _StartSpeed = value; }
		}

		public float startRotation
		{
			get { return _StartRotation.constant; }
			set { _StartRotation = value; }
		}

		public float gravityModifier
		{
			get { return _GravityModifier.constant; }
			set { _GravityModifier = value; }
		}

		// Seconds of system time since Play, at the simulation speed.
		private float Elapsed
		{
			get { return (Time.time - _State.playTime) * _SimulationSpeed; }
		}

		public bool isPlaying
		{
			get
			{
				if (!(_State.playing ?? _PlayOnAwake) || !gameObject.activeInHierarchy)
				{
					return false;
				}
				return _Loop || Elapsed < _Duration + _StartLifetime.constant;
			}
		}

		// Playing, or stopped less than a particle lifetime ago (its particles still live).
		public bool IsAlive()
		{
			return isPlaying || (Time.time - _State.stopTime) * _SimulationSpeed < _StartLifetime.constant;
		}

		private List<ParticleSystem> WithChildren(bool withChildren)
		{
			List<ParticleSystem> systems = new List<ParticleSystem>();
			systems.Add(this);
			if (withChildren)
			{
				foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
				{
					if (ps != this)
					{
						systems.Add(ps);
					}
				}
			}
			return systems;
		}

		// A system that is playing goes on; else it starts again.
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in WithChildren(withChildren))
			{
				if (!ps.isPlaying)
				{
					ps._State.playing = true;
					ps._State.playTime = Time.time;
				}
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in WithChildren(withChildren))
			{
				if (ps.isPlaying)
				{
					ps._State.stopTime = Time.time;
				}
				ps._State.playing = false;
			}
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
