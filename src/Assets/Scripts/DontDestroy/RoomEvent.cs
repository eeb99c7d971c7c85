/*
 * Stores a name, an untyped option value and a flag marking a special room; the constructor
 * assigns each one unchanged.
 */
using UnityEngine;

namespace MyFunctions
{
    public class RoomEvent
    {
        //for special rooms and challenges 
        public string Name;
        public object Option;
        public bool IsSpecialRoom;

        public RoomEvent(string _Name, object _Option, bool _IsSpecialRoom)
        {
            Name = _Name;
            Option = _Option;
            IsSpecialRoom = _IsSpecialRoom;
        }
    }
}
