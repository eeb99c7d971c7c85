// Stand-in for InControl's InputManager: no gamepad is attached here, so the device list is empty and the active
// device is InControl's null device, which reads nothing pressed.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public class InputManager
	{
		public static readonly ReadOnlyCollection<InputDevice> Devices = new ReadOnlyCollection<InputDevice>(new List<InputDevice>());

		public static InputDevice ActiveDevice
		{
			get { return InputDevice.Null; }
		}
	}
}
