// Stand-in for UnityEngine's Event (no engine here): one event a frame for OnGUI, made from the host's input (mouse down, else key down or typed text, else mouse up, else repaint).
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		Ignore = 11,
		Used = 12,
		keyDown = 4
	}

	public class Event
	{
		public static Event current { get; set; }

		public EventType type = EventType.Repaint;
		public Vector2 mousePosition;  // GUI coordinates: (x, Screen.height - y)
		public int button;
		public KeyCode keyCode;
		public char character;

		public void Use()
		{
			type = EventType.Used;
		}

		internal static Event ForFrame()
		{
			Event e = new Event();
			Vector3 m = Input.mousePosition;
			e.mousePosition = new Vector2(m.x, Screen.height - m.y);
			KeyCode key = Input.FirstKeyDown();
			string typed = Input.inputString;
			for (int b = 0; b < 3; b++)
			{
				if (Input.GetMouseButtonDown(b))
				{
					e.type = EventType.MouseDown;
					e.button = b;
					return e;
				}
			}
			if (key != KeyCode.None || typed.Length > 0)
			{
				e.type = EventType.KeyDown;
				e.keyCode = key;
				e.character = typed.Length > 0 ? typed[0] : '\0';
				return e;
			}
			for (int b = 0; b < 3; b++)
			{
				if (Input.GetMouseButtonUp(b))
				{
					e.type = EventType.MouseUp;
					e.button = b;
					return e;
				}
			}
			return e;
		}
	}
}
