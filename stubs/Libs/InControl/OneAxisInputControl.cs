// Stand-in for InControl's OneAxisInputControl: one axis or button of a device; with no gamepad attached nothing
// ever moves it, so it stays at rest (value 0, not pressed).
namespace InControl
{
	public class OneAxisInputControl
	{
		private float thisValue;
		private float lastValue;

		public float Value
		{
			get { return thisValue; }
		}

		public bool IsPressed
		{
			get { return thisValue != 0f; }
		}

		public bool WasPressed
		{
			get { return thisValue != 0f && lastValue == 0f; }
		}

		public bool WasReleased
		{
			get { return thisValue == 0f && lastValue != 0f; }
		}

		public static implicit operator bool(OneAxisInputControl instance)
		{
			return instance.IsPressed;
		}

		public static implicit operator float(OneAxisInputControl instance)
		{
			return instance.Value;
		}
	}
}
