// Stand-in for InControl's InputControl: a button or trigger of a device (see OneAxisInputControl).
namespace InControl
{
	public class InputControl : OneAxisInputControl
	{
		public static readonly InputControl Null = new InputControl();
	}
}
