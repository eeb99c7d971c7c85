/*
 * Serializable line of text with an animation name and an event name. Its three constructors let
 * the caller omit the event, or both the event and the animation, and any omitted field becomes an
 * empty string rather than null.
 */
using UnityEngine;

namespace MyFunctions
{
    [System.Serializable]
    public class VillainText
    {
        public string Text;
        public string Anim;
        public string Event;

        public VillainText(string _Text, string _Anim, string _Event)
        {
            Text = _Text;
            Anim = _Anim;
            Event = _Event;
        }

        public VillainText(string _Text, string _Anim)
        {
            Text = _Text;
            Anim = _Anim;
            Event = string.Empty;
        }

        public VillainText(string _Text)
        {
            Text = _Text;
            Anim = string.Empty;
            Event = string.Empty;
        }
    }
}
