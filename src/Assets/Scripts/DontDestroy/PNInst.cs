/*
 * Stores a name, a position and an object array of options, each assigned exactly as passed.
 */
using UnityEngine;

namespace MyFunctions
{
    public class PNInst
    {
        public string Name;
        public Vector3 Pos;
        public object[] Options;

        public PNInst(string _Name, Vector3 _Pos, object[] _Options)
        {
            Name = _Name;
            Pos = _Pos;
            Options = _Options;
        }
    }
}
