using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class MainMenu : MonoBehaviour
{
	void GamepadMoveButton(Vector2 _dir)
	{
		GamepadJustPressed = true;
		
		Vector2 NewButton = Vector2.zero;
		
		if(_dir == Vector2.up || _dir == Vector2.down)
		{
			List<Vector2> MatchXButtons = new List<Vector2>();
			foreach(Vector2 Button in AllButtons)
			{
				if(Button != CurrentButton && Mathf.Abs(Button.x - CurrentButton.x) <= 1f)
				{
					if((_dir.y < 0 && Button.y > CurrentButton.y) || (_dir.y > 0 && Button.y < CurrentButton.y))
					{
						MatchXButtons.Add(Button);
					}
				}
			}
			if(MatchXButtons.Count > 0 && GamepadButtonFix != "fix1")
			{
				Vector2 MatchXButton = -Vector2.one * 9999;
	
				foreach(Vector2 Button in MatchXButtons)
				{
					if(Mathf.Abs(Button.y - CurrentButton.y) <= Mathf.Abs(MatchXButton.y - CurrentButton.y))
					{
						MatchXButton = Button;
					}
				}
				if(MatchXButton.y > 0)
				{
					NewButton = MatchXButton;
				}
			}
			else
			{
				float MatchedDistance = 99999f;
				
				Vector2 ONormalized = new Vector2(CurrentButton.x * Mathf.Abs(_dir.x), CurrentButton.y * Mathf.Abs(_dir.y));
				foreach(Vector2 Button in AllButtons)
				{
					if(Button != CurrentButton)
					{
						Vector2 PNormalized = new Vector2(Button.x * Mathf.Abs(_dir.x), Button.y * Mathf.Abs(_dir.y));
						if(Vector2.Distance(ONormalized,PNormalized) < MatchedDistance && Vector2.Distance(ONormalized,PNormalized) > 10)
						{
							if(Vector2.Angle(_dir,(ONormalized - PNormalized).normalized) < 90)
							{
								MatchedDistance =  Vector2.Distance(ONormalized,PNormalized);
								NewButton = Button;
							}
						}
					}
				}
			}
			if(GamepadButtonRestrictToDir == "X")
			{
				NewButton = Vector2.zero;
			}
		}
		else
		{
			List<Vector2> MatchXButtons = new List<Vector2>();
			List<Vector2> MatchYButtons = new List<Vector2>();
			foreach(Vector2 Button in AllButtons)
			{
				if(Button != CurrentButton)
				{
					if(Mathf.Abs(Button.y - CurrentButton.y) <= 1f)
					{
						if((_dir.x > 0 && Button.x > CurrentButton.x) || (_dir.x < 0 && Button.x < CurrentButton.x))
						{
							MatchXButtons.Add(Button);
						}
					}
					else
					{
						if((_dir.x > 0 && Button.x > CurrentButton.x) || (_dir.x < 0 && Button.x < CurrentButton.x))
						{
							MatchYButtons.Add(Button);
						}
					}
				}
			}
			bool HasFirst = false;
			Vector2 XyButton = Vector2.zero;
			foreach(Vector2 Button in MatchXButtons)
			{
				if(HasFirst == false){HasFirst = true; XyButton = Button;}
				if(Mathf.Abs(Button.x - CurrentButton.x) <= Mathf.Abs(XyButton.x - CurrentButton.x))
				{
					XyButton = Button;
				}
			}
			
			if(MatchXButtons.Count <= 0)
				foreach(Vector2 Button in MatchYButtons)
			{
				if(Mathf.Abs(Button.y - CurrentButton.y) <= Mathf.Abs(XyButton.y - CurrentButton.y))
				{
					XyButton = Button;
				}
			}
			if(XyButton.y > 0)
			{
				NewButton = XyButton;
			}
			if(GamepadButtonRestrictToDir == "Y")
			{
				NewButton = Vector2.zero;
			}
		}
		
		if(NewButton != Vector2.zero)
		{
			CurrentButton = NewButton;
			MapPlayerAnimScale = 0f;
		}
		
	}
	
	int MyButton(Vector2[] _pos, string[] _text, int _size, Color _color, Vector2[] _align, bool _clickable)
	{
		int Result = -1;
		Vector2 XPos = _pos[0];
		XPos.x = Mathf.Round(XPos.x / 50) * 50;
		if(AllButtons.Contains(XPos) == false && _clickable == true)
		{
			AllButtons.Add(XPos);
		}
		LastButton = XPos;
	
	
		Bounds _rectBounds;
		_rectBounds = new Bounds();

		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		for(int i = 0; i < _text.Length; ++i)
		{
		
		GUI.skin.label.fontSize = _size;
		Vector2 CalcSize = GUI.skin.label.CalcSize(new GUIContent(_text[i]));
		
		Vector2 Pos = new Vector2(0,0);
		
		if(i < _pos.Length)
		{
		Pos.x = _pos[i].x + CalcSize.x*_align[i].x;
		Pos.y = _pos[i].y + CalcSize.y*_align[i].y;
		}
		else
		{
		Vector2 CalcSize2 = GUI.skin.label.CalcSize(new GUIContent(_text[0]));
		Pos.x = _pos[0].x - CalcSize.x*0.5f + (CalcSize2.x*0.5f+70)*_align[i].x;
		Pos.y = _pos[0].y + CalcSize2.y*_align[0].y;
		}

		
		Rect _rect = new Rect(Pos.x,Pos.y,CalcSize.x,CalcSize.y);
		
		if(i == 0)
		{
			_rectBounds = new Bounds(new Vector3(_rect.x,_rect.y,0f), new Vector3(0f, 0f, 0f));
		}
		_rectBounds.Encapsulate(new Vector3(_rect.x,_rect.y,0));
		_rectBounds.Encapsulate(new Vector3(_rect.x+_rect.width,_rect.y+_rect.height,0));

		if(i > 0)
		{
			_rect.x     = _rect.x     -50;
			_rect.width = _rect.width +100;
		}
		
		if(_color.a > 0)
		{
		GUI.color = new Color(0,0,0,1f);
		GUI.Label(new Rect(Pos.x-5,Pos.y,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x+5,Pos.y,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y-5,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x-5,Pos.y-5,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x+5,Pos.y-5,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+5,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x-5,Pos.y+5,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x+5,Pos.y+5,CalcSize.x,CalcSize.y),_text[i]);
		
		GUI.Label(new Rect(Pos.x,Pos.y+1+8*(_size/90f)+5,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x-5,Pos.y+1+8*(_size/90f)+5,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x+5,Pos.y+1+8*(_size/90f)+5,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+8*(_size/90f)+4,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x-5,Pos.y-4,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x-5,Pos.y-3,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x+5,Pos.y-4,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x+5,Pos.y-3,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x+5,Pos.y+1+8*(_size/90f)+1,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x-5,Pos.y+1+8*(_size/90f)+1,CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+8*(_size/90f)+1,CalcSize.x,CalcSize.y),_text[i]);
		}
		
		Vector2 RelativeMousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if(_color.a > 0)
		{
		
		GUI.color = new Color(0.2f,0.2f,0.2f,1f);
		if(_rect.Contains(RelativeMousePos*(1f/ry)) && MyInputManager.PlayerInputType[0] == 0
			|| CurrentButton == XPos && i == 0)
			GUI.color = new Color(0.3f,0.3f,0.3f,1f);
		if(_clickable == false)
			GUI.color = _color - new Color(_color.r*0.5f, _color.g*0.5f, _color.b*0.5f,0);
		GUI.Label(new Rect(Pos.x,Pos.y+1+8*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+7*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+6*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+5*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+4*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+3*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.color = _color;
		if(_rect.Contains(RelativeMousePos*(1f/ry)) && MyInputManager.PlayerInputType[0] == 0
			|| CurrentButton == XPos && i == 0)
			GUI.color = new Color(0.97f,0.97f,0.97f,1f);
		if(_clickable == false)
			GUI.color = _color;
		GUI.Label(new Rect(Pos.x,Pos.y,CalcSize.x,CalcSize.y),_text[i]);
		}
		
		if(_rect.Contains(RelativeMousePos*(1f/ry)) && MyInputManager.PlayerInputType[0] == 0)
		{
			if(Input.GetMouseButtonUp(0))
			{
				if(_pos.Length == 1 || i > 0)
				{
					if(MouseClicked == false && _clickable == true)
					{
						MouseClicked = true;
						Result = i;
						MapPlayerAnimScale = 0f;
					}
				}
			}
		}
		}
		
		
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		
		if(CurrentButton == XPos && GamepadButtonForward == true)
		{
			
			GamepadButtonForward = false;
			Result = 0;
			MapPlayerAnimScale = 0f;
		}
		if(GamepadButtonBackward == true && _text[0].ToLower().Contains("back"))
		{
			GamepadButtonBackward = false;
			Result = 0;
			MapPlayerAnimScale = 0f;
		}
		if(Input.GetKeyDown(KeyCode.Escape) && _text[0].ToLower().Contains("back") == true && MouseClicked == false)
		{
			MouseClicked = true;
			Result = 0;
			MapPlayerAnimScale = 0f;
		}
		
		if(CurrentButton == XPos && GamepadButtonLeft == true)
		{
			if(_text.Length >= 3)
			{
			GamepadButtonLeft = false;
			Result = 1;
			}
		}
		if(CurrentButton == XPos && GamepadButtonRight == true)
		{
			if(_text.Length >= 3)
			{
			GamepadButtonRight = false;
			Result = 2;
			}
		}
		
		if(Result >= 0)
		{
		MainNetwork.ButtonClick.Play();
		}

		if(Result >= 0 || CurrentButton == XPos || (_clickable == true && CurrentButton.y < 0 &&(MyInputManager.PlayerInputType[0] == 1 || KeyboardInput > 0)
		|| FindCurrentButton == _text[0] ))
		{
			CurrentButton = XPos;
			CurrentButtonRect = new Rect(_rectBounds.center.x - _rectBounds.extents.x,_rectBounds.center.y-_size*0.5f,_rectBounds.size.x,_size);
			CurrentButtonName = _text[0];
			
			if(FindCurrentButton == _text[0])
			{
				FindCurrentButtonAgainFix-=1;
				if(FindCurrentButtonAgainFix <= 0)
				FindCurrentButton = "";
			}
		}

		return Result;
	}
	
	void MyBox(Rect _rect, Color _color)
	{
		if(LevelMaster.Level_ID != -1){_color.a = _color.a*1.1f;}
		GUI.color = _color;
		GUI.DrawTexture(_rect,whitePixel,ScaleMode.StretchToFill);
		GUI.color = new Color(0,0,0,0.6f);
		GUI.DrawTexture(new Rect(_rect.x,_rect.y,_rect.width,-10),BoxShadow,ScaleMode.StretchToFill);
		GUI.DrawTexture(new Rect(_rect.x,_rect.y+_rect.height,_rect.width,10),BoxShadow,ScaleMode.StretchToFill);
		GUI.DrawTexture(new Rect(_rect.x,_rect.y,-10,_rect.height),BoxShadowB,ScaleMode.StretchToFill);
		GUI.DrawTexture(new Rect(_rect.x+_rect.width,_rect.y,10,_rect.height),BoxShadowB,ScaleMode.StretchToFill);
	}
	
	void DoSwitchMenu(string _menu)
	{
		SwitchMenu = _menu;
		SwitchMenuState = 1;
		CurrentMenu = SwitchMenu;

	}
	
	public static string GamepadInputToIcon(string _input)
	{
		string Result = _input;
		if(_input == "Action1"){Result = "\x008F";}
		if(_input == "Action2"){Result = "\x008E";}
		if(_input == "Action3"){Result = "\x008D";}
		if(_input == "Action4"){Result = "\x0081";}
		if(_input == "LeftTrigger"){Result = "\x009D";}
		if(_input == "RightTrigger"){Result = "\x009E";}
		
		return Result;
	}
	
	string GetAspectRatio(Resolution _Resolution)
	{
		string Result = string.Empty;
		
		
		float ClosestFloat = ((float)_Resolution.width / (float)_Resolution.height);
		float MaxOffset = 0.002f;
		
		if(Mathf.Abs(ClosestFloat-(5f/4f)) <= MaxOffset)
		{
			Result = "5/4";
		}
		else
		if(Mathf.Abs(ClosestFloat-(1.3333f)) <= MaxOffset)
		{
			Result = "4/3";
		}
		else
		if(Mathf.Abs(ClosestFloat-(1.5f)) <= MaxOffset)
		{
			Result = "3/2";
		}
		else
		if(Mathf.Abs(ClosestFloat-(1.5555f)) <= MaxOffset)
		{
			Result = "14/9";
		}
		else
		if(Mathf.Abs(ClosestFloat-(1.5625f)) <= MaxOffset)
		{
			Result = "25/16";
		}
		else
		if(Mathf.Abs(ClosestFloat-(1.6f)) <= MaxOffset)
		{
			Result = "16/10";
		}
		else
		if(Mathf.Abs(ClosestFloat-(1.66666f)) <= MaxOffset)
		{
			Result = "5/3";
		}
		else
		if(Mathf.Abs(ClosestFloat-(1.770833f)) <= MaxOffset)
		{
			Result = "16/9";
		}
		else
		if(Mathf.Abs(ClosestFloat-(1.7777f)) <= MaxOffset)
		{
			Result = "16/9";
		}
		else
		if(Mathf.Abs(ClosestFloat-(1.778645f)) <= MaxOffset)
		{
			Result = "16/9";
		}
		else
		if(Mathf.Abs(ClosestFloat-(2.08333f)) <= MaxOffset)
		{
			Result = "25/12";
		}
		else
		if(Mathf.Abs(ClosestFloat-(2.3703f)) <= MaxOffset)
		{
			Result = "21/9";
		}
		

		return Result;
		
	}
	
	IEnumerator PingRegions()
	{
		IsPingingServers = true;
		StopPingingServers = false;
		
		while(PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated)
		{
			PhotonNetwork.Disconnect();
			yield return new WaitForEndOfFrame();
		}
		if(EU_Ping >= 999 && StopPingingServers == false)
		{
			//Connect to EU
			PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, MainNetwork.GameVersion);
			
			while(PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster)
			{
				yield return new WaitForEndOfFrame();
			}
			EU_Ping = PhotonNetwork.GetPing();
			EU_PlayerCount = Mathf.RoundToInt(Mathf.Clamp(PhotonNetwork.countOfPlayers-1,0,99999));
			
		}
		while(PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated)
		{
			PhotonNetwork.Disconnect();
			yield return new WaitForEndOfFrame();
		}
		if(US_Ping >= 999 && StopPingingServers == false)
		{
			//Connect to US
			PhotonNetwork.ConnectToRegion(CloudRegionCode.us, MainNetwork.GameVersion);
			
			while(PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster)
			{
				yield return new WaitForEndOfFrame();
			}
			US_Ping = PhotonNetwork.GetPing();
			US_PlayerCount = Mathf.RoundToInt(Mathf.Clamp(PhotonNetwork.countOfPlayers-1,0,99999));
		}
		while(PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated)
		{
			PhotonNetwork.Disconnect();
			yield return new WaitForEndOfFrame();
		}
		if(JP_Ping >= 999 && StopPingingServers == false)
		{
			//Connect to JP
			PhotonNetwork.ConnectToRegion(CloudRegionCode.jp, MainNetwork.GameVersion);
			while(PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster)
			{
				yield return new WaitForEndOfFrame();
			}
			JP_Ping = PhotonNetwork.GetPing();
			JP_PlayerCount = Mathf.RoundToInt(Mathf.Clamp(PhotonNetwork.countOfPlayers-1,0,99999));
		}

		
		PhotonNetwork.Disconnect();
		
		IsPingingServers = false;
	}
	
	void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		if(codeAndMsg[0].ToString() == "32766")
		{
			RoomError_AlreadyExists = Time.time+3f;
		}
	}
	
	void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		if(codeAndMsg[0].ToString() == "32765")
		{
			RoomError_IsFull = Time.time+3f;
		}
		if(codeAndMsg[0].ToString() == "32749")
		{
			if(PhotonNetwork.JoinRoom_LastRoomName != string.Empty)
				StartCoroutine(DoRejoin());
		}
		if(codeAndMsg[0].ToString() == "32758")
		{
			RoomError_DoesNotExist = Time.time+3f;
		}
		SelectedRoom = string.Empty;
	}
	
	IEnumerator DoRejoin()
	{
		print("Rejoing room");
		while(PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster)
		{
			yield return new WaitForEndOfFrame();
		}
		
		MainNetwork.DoRejoin = true;
		PhotonNetwork.ReJoinRoom(PhotonNetwork.JoinRoom_LastRoomName);
	}
	
	void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		if(codeAndMsg[0].ToString() == "32760")
		{
			RoomError_RandomFail = Time.time+3f;
		}
	}

	void OnReceivedRoomListUpdate()
    {
        RoomList = PhotonNetwork.GetRoomList();

        PhotonNetwork.LeaveLobby();
		DoSwitchMenu("Room List");
		FindCurrentButton = "Refresh List";
		FindCurrentButtonAgainFix = 5;
    }
	
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		if(CurrentMenu == "OnlineLobby")
		{
			DoSwitchMenu("OnlineLobby");
			
			bool PlayerIsHere = false;
			foreach(PhotonPlayer P_layer in PhotonNetwork.playerList)
			{
				if(P_layer.NickName == CurrentButtonName)
				{
					PlayerIsHere = true;
				}
			}
			if(PlayerIsHere == false)
			{
				FindCurrentButton = CurrentButtonName;
				FindCurrentButtonAgainFix = 5;
			}
		}
	}
	
	
	void OnPhotonPlayerDisconnected(PhotonPlayer newPlayer)
	{
		if(CurrentMenu == "OnlineLobby")
		{
			DoSwitchMenu("OnlineLobby");
			
			bool PlayerIsHere = false;
			foreach(PhotonPlayer P_layer in PhotonNetwork.playerList)
			{
				if(P_layer.NickName == CurrentButtonName)
				{
					PlayerIsHere = true;
				}
			}
			if(PlayerIsHere == false)
			{
				FindCurrentButton = CurrentButtonName;
				FindCurrentButtonAgainFix = 5;
			}
		}
	}
	
	void OnEnable()
	{
		Open = true;
		DoSwitchMenu("Main");
	}
	void OnDisable()
	{
		Open = false;
		Cam._Blur.enabled = false;
	

	}
}
