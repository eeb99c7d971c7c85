/*
 * Turns touches into mobile input: a touch on the left half drags a pad that yields a horizontal
 * value, and touches on the right half signal jump press and release. Results are written each
 * frame into the shared input arrays at index 0.
 */
using UnityEngine;

public class MobileJoystick : MonoBehaviour {

	public static float JoystickVal = 0;
	public static bool Joystick_JumpDown = false;
	public static bool Joystick_JumpUp = false;

	int OldScreenWidth, OldScreenHeight;

	public Camera _MainCamera;
	public Transform Joystick, JoystickPad;
	private Vector2 Center;
	// Use this for initialization
	void Start () {
		// Non-mobile platforms remove the joystick entirely.
		if(!Application.isMobilePlatform)
			Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// When the resolution changes, the base is recentred at 15% of the width and 20% of the
		// height, projected 10 units in front of the camera.
		if(OldScreenWidth != Screen.width || OldScreenHeight != Screen.height){
			OldScreenWidth = Screen.width;
			OldScreenHeight = Screen.height;

			Center = new Vector2(Mathf.RoundToInt(Screen.width * 0.15f), Mathf.RoundToInt(Screen.height * 0.2f));
			Vector3 Temp_CenterWorldPos = _MainCamera.ScreenToWorldPoint(new Vector3(Center.x, Center.y,10));
			Joystick.transform.position = new Vector3(Temp_CenterWorldPos.x, Temp_CenterWorldPos.y, Joystick.transform.position.z);
		}

		// These flags are reset every frame, so each one is true for a single frame only.
		Joystick_JumpDown = false;
		Joystick_JumpUp = false;

		Vector2 Temp_ScreenPos = new Vector2(0,0);
		for(int i = 0; i < Input.touchCount; i++){
			// The last left-half touch positions the pad; any right-half touch that begins or ends
			// raises the matching jump flag.
			if(Input.GetTouch(i).position.x < Screen.width / 2){
				Temp_ScreenPos = Input.GetTouch(i).position;
			}
			else{
				if(Input.GetTouch(i).phase == TouchPhase.Began)
					Joystick_JumpDown = true;
				if(Input.GetTouch(i).phase == TouchPhase.Ended)
					Joystick_JumpUp = true;
			}
		}

		// With no left-half touch, or one exactly at the screen origin, the pad returns to the
		// centre.
		if(Temp_ScreenPos.x==0 && Temp_ScreenPos.y==0){
			Temp_ScreenPos = Center;
		}

		Vector3 Temp_WorldPos = _MainCamera.ScreenToWorldPoint(new Vector3(Temp_ScreenPos.x, Temp_ScreenPos.y,10));
		JoystickPad.position = new Vector3(Temp_WorldPos.x, Temp_WorldPos.y, JoystickPad.position.z);

		// The pad is clamped to 7 units from the base, so JoystickVal stays within -1..1; for
		// example, 3.5 units to the right gives 0.5.
		if(Vector3.Distance(Joystick.position, JoystickPad.position) > 7){
			JoystickPad.position = Joystick.position + (JoystickPad.position - Joystick.position).normalized * 7;
		}

		JoystickVal = (JoystickPad.position.x - Joystick.position.x)/7;

		MyInputManager.Input_MoveDir[0].x = JoystickVal;
		// Jump flags are only ever set to true here, so a true value that another source writes in
		// the same frame is not cleared.
		if(Joystick_JumpDown) MyInputManager.Input_JumpDown[0] = true;
		if(Joystick_JumpUp) MyInputManager.Input_JumpUp[0] = true;
	}
}
