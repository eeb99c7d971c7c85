// Stand-in for UnityEngine.Audio's AudioMixer (no sound here): a blank mixer that keeps the exposed floats set on it.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private Dictionary<string, float> _Floats = new Dictionary<string, float>();

		public AudioMixer()
		{
		}

		public bool SetFloat(string name, float value)
		{
			_Floats[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return _Floats.TryGetValue(name, out value);
		}
	}
}
