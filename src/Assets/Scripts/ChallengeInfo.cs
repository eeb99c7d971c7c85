/*
 * Serializable record of four strings (Name, Desc, UnlockType and Unlock), each set from the
 * matching constructor argument without any checks.
 */
using UnityEngine;

namespace MyFunctions
{
    [System.Serializable]
    public class ChallengeInfo
    {
        public string Name;
        public string Desc;
        public string UnlockType;
        public string Unlock;

        public ChallengeInfo(string _Name, string _Desc, string _UnlockType, string _Unlock)
        {
            Name = _Name;
            Desc = _Desc;
            UnlockType = _UnlockType;
            Unlock = _Unlock;
        }
    }
}
