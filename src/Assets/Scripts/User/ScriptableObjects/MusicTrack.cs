/*
 * Serializable settings for one piece of music: a name, separate combat and ambient clips, a
 * volume and a cutoff-frequency flag.
 */
using UnityEngine;

namespace MyFunctions
{
    [System.Serializable]
    public class MusicTrack
    {
        public string Name;
        public AudioClip CombatTrack;
        public AudioClip AmbientTrack;
        public float Volume;
        public bool DoCutoffFreq;
        public MusicTrack(string _Name, AudioClip _CombatTrack, AudioClip _AmbientTrack, float _Volume, bool _DoCutoffFreq)
        {
            Name = _Name;
            CombatTrack = _CombatTrack;
            AmbientTrack = _AmbientTrack;
            Volume = _Volume;
            DoCutoffFreq = _DoCutoffFreq;
        }

        /// <summary>
        /// Parameterless defaults: an empty name, no clips, a volume of 0.3 and the cutoff flag
        /// switched on.
        /// </summary>
        public MusicTrack()
        {
            Name = string.Empty;
            CombatTrack = null;
            AmbientTrack = null;
            Volume = 0.3f;
            DoCutoffFreq = true;
        }
    }
}
