/*
 * Shows a pulsing hint with player 0's first binding for the input named by Key. Each frame it
 * finds, by reflection, the MyInputManager field "Input_Keyboard_"+Key when PlayerInputType[0] is
 * 0, or "Input_Gamepad_"+Key when it is 1. Gamepad bindings are shown as icons via
 * MainMenu.GamepadInputToIcon.
 */
using UnityEngine;
using System.Reflection;

public class TutorialButtonGuide : MonoBehaviour {

	private MyInputManager _MyInputManager;
	private Transform _Transform;
	private TextMesh _TextMesh;
	
	public string Key = string.Empty;
	public float ColorAlpha = 1f;

	void Start () 
	{
		_MyInputManager = GameObject.Find("MainNetwork/InputManager").GetComponent<MyInputManager>();
		_Transform = transform;
		_TextMesh = GetComponent<TextMesh>();
	}

	void Update () 
	{
		// Subtracting 1-ColorAlpha from the opaque lerp leaves the alpha at ColorAlpha.
		_TextMesh.color = Color.Lerp(Color.white, new Color(0.7f,0.7f,0.7f), Mathf.PingPong(Time.time, 1)) - new Color(0,0,0,1-ColorAlpha);
		
		FieldInfo[] _Fields = _MyInputManager.GetComponent<MyInputManager>().GetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
		string _Output = string.Empty;
		foreach (FieldInfo field in _Fields)
		{
			if((MyInputManager.PlayerInputType[0] == 0 && field.Name == "Input_Keyboard_" + Key)
			|| (MyInputManager.PlayerInputType[0] == 1 && field.Name == "Input_Gamepad_" + Key))
			{
				_Output = ((string[])field.GetValue(_MyInputManager.GetComponent<MyInputManager>()))[0];
				break;
			}
		}
		
		// With no matching field or an empty binding, the previous text stays.
		if(_Output != string.Empty)
		{
			if(MyInputManager.PlayerInputType[0] == 1)
			{
				_TextMesh.text = "(<size=150>" + MainMenu.GamepadInputToIcon(_Output) + "</size>)";
			}
			else
			{
				_TextMesh.text = "(" + _Output + ")";
			}
		}
	}
}
