// Stand-in for InControl's InputDevice: a gamepad's controls, the ones the game reads.
namespace InControl
{
	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice();

		public InputControl Action1 { get; } = new InputControl();
		public InputControl Action2 { get; } = new InputControl();
		public InputControl Action3 { get; } = new InputControl();
		public InputControl Action4 { get; } = new InputControl();
		public InputControl LeftTrigger { get; } = new InputControl();
		public InputControl RightTrigger { get; } = new InputControl();
		public InputControl LeftBumper { get; } = new InputControl();
		public InputControl RightBumper { get; } = new InputControl();
		public InputControl DPadUp { get; } = new InputControl();
		public InputControl DPadDown { get; } = new InputControl();
		public InputControl DPadLeft { get; } = new InputControl();
		public InputControl DPadRight { get; } = new InputControl();
		public InputControl Command { get; } = new InputControl();
		public OneAxisInputControl LeftStickX { get; } = new OneAxisInputControl();
		public OneAxisInputControl LeftStickY { get; } = new OneAxisInputControl();

		// InControl answers the first pressed button, else a control at rest.
		public InputControl AnyButton
		{
			get
			{
				InputControl[] buttons = { Action1, Action2, Action3, Action4, LeftBumper, RightBumper, Command };
				foreach (InputControl button in buttons)
				{
					if (button.IsPressed)
					{
						return button;
					}
				}
				return InputControl.Null;
			}
		}
	}
}
