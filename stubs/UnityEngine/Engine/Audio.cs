// Stand-in for UnityEngine's AudioSource and AudioClip (no sound here): a source plays from Play until its clip's
// length has passed at its pitch (a blank clip is 0 long: it ends at once), or until Stop; a looping one until Stop.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip()
		{
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;

		// What plays: a plain object, which Instantiate does not copy, so a copy of the source starts as made.
		private class PlayState
		{
			// null until the first Play or Stop: until then playOnAwake says whether it plays since it was made.
			public bool? playing;
			public float start = Time.time;
		}

		private PlayState _State = new PlayState();

		public bool isPlaying
		{
			get
			{
				if (!(_State.playing ?? playOnAwake) || clip == null || !enabled || !gameObject.activeInHierarchy)
				{
					return false;
				}
				return loop || (Time.time - _State.start) * Mathf.Abs(pitch) < clip.length;
			}
		}

		public void Play()
		{
			_State.playing = true;
			_State.start = Time.time;
		}

		public void PlayDelayed(float delay)
		{
			_State.playing = true;
			_State.start = Time.time + delay;
		}

		public void Stop()
		{
			_State.playing = false;
		}
	}
}
