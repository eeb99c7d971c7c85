using UnityEngine;

[RequireComponent (typeof(TextMesh))]
public class PlayerButtonGuide : MonoBehaviour {

	private Transform _Transform;
	private TextMesh _TextMesh;
	
	public int LocalPlayer = 0;
	public int IsShown = 0;
	public Vector3 ShowAtPos = Vector3.zero;

	void Awake () 
	{
		_Transform = transform;
		_TextMesh = GetComponent<TextMesh>();
	}

	void LateUpdate () 
	{
		if(IsShown <= 0)
		{
			gameObject.SetActive(false);
			return;
		}
		IsShown -= 1;
		
		_Transform.position = ShowAtPos;
		
		_TextMesh.color = Color.Lerp(Color.white, new Color(0.7f,0.7f,0.7f), Mathf.PingPong(Time.time, 1));
		
		if(MyInputManager.PlayerInputType[LocalPlayer] == 1)
		{
			_TextMesh.text = "(<size=150>" + MainMenu.GamepadInputToIcon(MyInputManager.Input_Gamepad_Confirm[LocalPlayer]) + "</size>)";
		}
		else
		{
			_TextMesh.text = "(" + MyInputManager.Input_Keyboard_Confirm[LocalPlayer] + ")";
		}
	}
}
