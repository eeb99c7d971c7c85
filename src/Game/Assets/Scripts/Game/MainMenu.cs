/*
 * Draws and runs the game's menu in OnGUI. Each pass lays out the screen named by CurrentMenu, one
 * row at a time, and each text row goes through MyButton. MyButton draws the outlined text,
 * registers clickable rows in AllButtons, and reports mouse, keyboard and gamepad activations as
 * 0, 1 or 2. GamepadMoveButton moves CurrentButton between the positions in AllButtons, and
 * MyButton then adopts the row drawn at that position, so the selection is kept as a shared
 * position and not as a row object. Settings go to PlayerPrefs as they change. The online screens
 * drive PhotonNetwork: PingRegions measures each region first, and the Photon callbacks at the end
 * set timed error messages and switch menus.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Moves the gamepad selection one step in _dir by choosing another position from AllButtons.
	/// It works in GUI space, where y grows downward. Vertical moves look in the same column first
	/// and otherwise take the nearest row in that direction. Horizontal moves look in the same row
	/// first and otherwise take a row above or below on that side.
	/// </summary>
	void GamepadMoveButton(Vector2 _dir)
	{
		GamepadJustPressed = true;
		
		// Vector2.zero stands for "no move found", so the guard at the end leaves the selection as
		// it is. A button registered at exactly (0,0) can never be chosen.
		Vector2 NewButton = Vector2.zero;
		
		if(_dir == Vector2.up || _dir == Vector2.down)
		{
			List<Vector2> MatchXButtons = new List<Vector2>();
			foreach(Vector2 Button in AllButtons)
			{
				// Same column means x within 1 unit. MyButton rounds x to multiples of 50, so rows
				// centred at the same X land on the same value.
				if(Button != CurrentButton && Mathf.Abs(Button.x - CurrentButton.x) <= 1f)
				{
					// Because GUI y grows downward, pressing down (_dir.y < 0) looks for larger y
					// and pressing up looks for smaller y.
					if((_dir.y < 0 && Button.y > CurrentButton.y) || (_dir.y > 0 && Button.y < CurrentButton.y))
					{
						MatchXButtons.Add(Button);
					}
				}
			}
			// The column search is skipped when GamepadButtonFix is "fix1", and the projected
			// search below runs instead.
			if(MatchXButtons.Count > 0 && GamepadButtonFix != "fix1")
			{
				// Starts far away so that the first candidate always passes the comparison. The <=
				// lets a later candidate at an equal distance replace an earlier one. Example:
				// from (950,450) going down with (950,516) and (950,582) registered, 516 wins with
				// a distance of 66.
				Vector2 MatchXButton = -Vector2.one * 9999;
	
				foreach(Vector2 Button in MatchXButtons)
				{
					if(Mathf.Abs(Button.y - CurrentButton.y) <= Mathf.Abs(MatchXButton.y - CurrentButton.y))
					{
						MatchXButton = Button;
					}
				}
				// A candidate is taken only if its y is above zero, so rows at y 0 or below are
				// never selected this way.
				if(MatchXButton.y > 0)
				{
					NewButton = MatchXButton;
				}
			}
			else
			{
				// Starts larger than any on-screen distance, so the first button that passes the
				// tests becomes the best match.
				float MatchedDistance = 99999f;
				
				// Multiplying by the absolute direction keeps only the axis of travel. For up or
				// down the x parts become 0, so distance is measured on y alone and buttons in any
				// column compete.
				Vector2 ONormalized = new Vector2(CurrentButton.x * Mathf.Abs(_dir.x), CurrentButton.y * Mathf.Abs(_dir.y));
				foreach(Vector2 Button in AllButtons)
				{
					if(Button != CurrentButton)
					{
						Vector2 PNormalized = new Vector2(Button.x * Mathf.Abs(_dir.x), Button.y * Mathf.Abs(_dir.y));
						// Projected distances of 10 or less are skipped, which keeps buttons on
						// the current row (or very close to it) from being picked.
						if(Vector2.Distance(ONormalized,PNormalized) < MatchedDistance && Vector2.Distance(ONormalized,PNormalized) > 10)
						{
							// The angle between _dir and (O - P) is below 90 degrees only when the
							// button lies on the pressed side. For up, (0,1), O - P has positive y
							// when the button's y is smaller, which means higher on screen.
							if(Vector2.Angle(_dir,(ONormalized - PNormalized).normalized) < 90)
							{
								MatchedDistance =  Vector2.Distance(ONormalized,PNormalized);
								NewButton = Button;
							}
						}
					}
				}
			}
			// When GamepadButtonRestrictToDir is "X", every vertical move is cancelled here after
			// the search.
			if(GamepadButtonRestrictToDir == "X")
			{
				NewButton = Vector2.zero;
			}
		}
		else
		{
			// Horizontal press. Buttons on that side are split into those on the same row (y
			// within 1) and those on other rows.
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
				// The first same-row candidate seeds XyButton. After that the one closest in x
				// wins, and ties go to the later one. Example: from x 950 going right with 1100
				// and 1250 on the row, 1100 is chosen.
				if(HasFirst == false){HasFirst = true; XyButton = Button;}
				if(Mathf.Abs(Button.x - CurrentButton.x) <= Mathf.Abs(XyButton.x - CurrentButton.x))
				{
					XyButton = Button;
				}
			}
			
			// Used only when no same-row button exists. XyButton is still zero here, so the first
			// off-row candidate must lie no further away in y than CurrentButton.y itself. After
			// that the closest in y wins.
			if(MatchXButtons.Count <= 0)
				foreach(Vector2 Button in MatchYButtons)
			{
				if(Mathf.Abs(Button.y - CurrentButton.y) <= Mathf.Abs(XyButton.y - CurrentButton.y))
				{
					XyButton = Button;
				}
			}
			// As in the vertical branch, only a positive y is accepted.
			if(XyButton.y > 0)
			{
				NewButton = XyButton;
			}
			// When GamepadButtonRestrictToDir is "Y", every horizontal move is cancelled.
			if(GamepadButtonRestrictToDir == "Y")
			{
				NewButton = Vector2.zero;
			}
		}
		
		if(NewButton != Vector2.zero)
		{
			// Adopting the new position is enough: on the next pass, MyButton marks the row whose
			// rounded position equals CurrentButton as selected.
			CurrentButton = NewButton;
			// The player animation beside the selection is drawn at 60 × MapPlayerAnimScale
			// pixels, so this shrinks it to nothing on every move.
			MapPlayerAnimScale = 0f;
		}
		
	}
	
	/// <summary>
	/// Draws one menu row and returns -1 for nothing, 0 for the main text, 1 for "&lt;" and 2 for
	/// "&gt;". _text[0] is the label, and the other entries are arrows placed beside it. _pos and
	/// _align place each text, and _align is an offset in multiples of the text size. _clickable
	/// decides whether the row is registered for gamepad navigation and whether mouse clicks count.
	/// The call also updates the shared selection state (CurrentButton, CurrentButtonRect,
	/// CurrentButtonName).
	/// </summary>
	int MyButton(Vector2[] _pos, string[] _text, int _size, Color _color, Vector2[] _align, bool _clickable)
	{
		int Result = -1;
		Vector2 XPos = _pos[0];
		// The row is identified by its first position with x rounded to the nearest 50. Example:
		// 961.3 / 50 = 19.23, which rounds to 19, giving 950. The same row therefore keeps the
		// same key even when the screen width shifts X by a few units.
		XPos.x = Mathf.Round(XPos.x / 50) * 50;
		// Only clickable rows enter AllButtons, so GamepadMoveButton never lands on titles or hint
		// lines. Contains stops a row drawn on every pass from being added twice.
		if(AllButtons.Contains(XPos) == false && _clickable == true)
		{
			AllButtons.Add(XPos);
		}
		LastButton = XPos;
	
	
		Bounds _rectBounds;
		_rectBounds = new Bounds();

		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		// Each text is measured at _size and drawn separately. The hover, click and gamepad checks
		// below also run per text, with i telling which part was hit.
		for(int i = 0; i < _text.Length; ++i)
		{
		
		GUI.skin.label.fontSize = _size;
		Vector2 CalcSize = GUI.skin.label.CalcSize(new GUIContent(_text[i]));
		
		Vector2 Pos = new Vector2(0,0);
		
		// Texts with their own position use it, offset by their size × _align. With Center
		// (-0.5,-0.5) the text is centred on the point.
		if(i < _pos.Length)
		{
		Pos.x = _pos[i].x + CalcSize.x*_align[i].x;
		Pos.y = _pos[i].y + CalcSize.y*_align[i].y;
		}
		else
		{
		Vector2 CalcSize2 = GUI.skin.label.CalcSize(new GUIContent(_text[0]));
		// Arrows without a position sit to the side of the label. Their centre is 70 units beyond
		// the label's half width, on the side given by _align[i].x, and their top matches the
		// label's. Example: for a 300-wide label at x 960, "<" is centred at 960 - 150 - 70 = 740.
		Pos.x = _pos[0].x - CalcSize.x*0.5f + (CalcSize2.x*0.5f+70)*_align[i].x;
		Pos.y = _pos[0].y + CalcSize2.y*_align[0].y;
		}

		
		Rect _rect = new Rect(Pos.x,Pos.y,CalcSize.x,CalcSize.y);
		
		if(i == 0)
		{
			// The bounds start at the label's top-left corner and grow to cover every text. The
			// result becomes CurrentButtonRect when this row is selected.
			_rectBounds = new Bounds(new Vector3(_rect.x,_rect.y,0f), new Vector3(0f, 0f, 0f));
		}
		_rectBounds.Encapsulate(new Vector3(_rect.x,_rect.y,0));
		_rectBounds.Encapsulate(new Vector3(_rect.x+_rect.width,_rect.y+_rect.height,0));

		// Arrow hit areas are widened by 50 on each side after the bounds are taken, so the small
		// glyphs are easier to hit with the mouse while the selection rectangle keeps its size.
		if(i > 0)
		{
			_rect.x     = _rect.x     -50;
			_rect.width = _rect.width +100;
		}
		
		// A zero alpha skips drawing but keeps the hit tests, so an invisible row can still be
		// clicked.
		if(_color.a > 0)
		{
		// Black copies at ±5 units around the text form an outline. The copies lower down, offset
		// by up to 1 + 8 × _size/90 + 5, outline the depth layers drawn next.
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
		
		// Input.mousePosition counts y from the bottom, while GUI counts from the top, so y is
		// flipped. It is then divided by ry below to reach the scaled GUI space set by GUI.matrix.
		Vector2 RelativeMousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if(_color.a > 0)
		{
		
		// Stacked grey copies 3 to 8 × _size/90 units below the face give the text depth. At size
		// 46 that is about 2.5 to 5.1 units. They turn lighter when the text is hovered or when
		// the row is the gamepad selection, and only the label (i == 0) shows the selection.
		GUI.color = new Color(0.2f,0.2f,0.2f,1f);
		if(_rect.Contains(RelativeMousePos*(1f/ry)) && MyInputManager.PlayerInputType[0] == 0
			|| CurrentButton == XPos && i == 0)
			GUI.color = new Color(0.3f,0.3f,0.3f,1f);
		// Rows that are not clickable get depth at half their own colour instead of grey.
		if(_clickable == false)
			GUI.color = _color - new Color(_color.r*0.5f, _color.g*0.5f, _color.b*0.5f,0);
		GUI.Label(new Rect(Pos.x,Pos.y+1+8*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+7*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+6*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+5*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+4*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.Label(new Rect(Pos.x,Pos.y+1+3*(_size/90f),CalcSize.x,CalcSize.y),_text[i]);
		GUI.color = _color;
		// The face is drawn last, in the row colour, or near white when hovered or selected. Rows
		// that are not clickable always keep their own colour.
		if(_rect.Contains(RelativeMousePos*(1f/ry)) && MyInputManager.PlayerInputType[0] == 0
			|| CurrentButton == XPos && i == 0)
			GUI.color = new Color(0.97f,0.97f,0.97f,1f);
		if(_clickable == false)
			GUI.color = _color;
		GUI.Label(new Rect(Pos.x,Pos.y,CalcSize.x,CalcSize.y),_text[i]);
		}
		
		// Mouse hits count only while the first player's input type is 0, and only on button
		// release.
		if(_rect.Contains(RelativeMousePos*(1f/ry)) && MyInputManager.PlayerInputType[0] == 0)
		{
			if(Input.GetMouseButtonUp(0))
			{
				// On single-text rows the label counts. On arrow rows only the arrows (i > 0)
				// count, so clicking the label of such a row does nothing.
				if(_pos.Length == 1 || i > 0)
				{
					// MouseClicked latches after the first click. Later rows in the same pass, and
					// later passes while it stays set, cannot fire on the same release.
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
		
		
		// The skin alignment is shared GUI state, so it is set back for plain labels drawn
		// elsewhere.
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		
		// The gamepad confirm press activates the selected row as result 0 and is consumed so that
		// no other row reacts.
		if(CurrentButton == XPos && GamepadButtonForward == true)
		{
			
			GamepadButtonForward = false;
			Result = 0;
			MapPlayerAnimScale = 0f;
		}
		// Any row whose label contains "back", in any letter case, answers the gamepad back press,
		// and the flag is consumed by the first such row drawn.
		if(GamepadButtonBackward == true && _text[0].ToLower().Contains("back"))
		{
			GamepadButtonBackward = false;
			Result = 0;
			MapPlayerAnimScale = 0f;
		}
		// Escape also triggers the "back" row. The MouseClicked check stops it firing again on a
		// second OnGUI pass within the same frame.
		if(Input.GetKeyDown(KeyCode.Escape) && _text[0].ToLower().Contains("back") == true && MouseClicked == false)
		{
			MouseClicked = true;
			Result = 0;
			MapPlayerAnimScale = 0f;
		}
		
		if(CurrentButton == XPos && GamepadButtonLeft == true)
		{
			// Left and right presses act only on rows with at least three texts (label, "<" and
			// ">"). On other rows the flags stay set.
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
		// One click sound plays for each activation, whatever its source.
		MainNetwork.ButtonClick.Play();
		}

		// The row becomes the selection when it fired or already holds the selection. It also does
		// so when it is clickable, nothing is selected yet (CurrentButton.y < 0) and a gamepad or
		// keyboard is in use, or when FindCurrentButton names its label. In the third case the
		// first clickable row drawn takes the selection.
		if(Result >= 0 || CurrentButton == XPos || (_clickable == true && CurrentButton.y < 0 &&(MyInputManager.PlayerInputType[0] == 1 || KeyboardInput > 0)
		|| FindCurrentButton == _text[0] ))
		{
			CurrentButton = XPos;
			// The selection rectangle spans the bounds horizontally and is exactly _size tall,
			// centred on the bounds. The player animation is placed against it.
			CurrentButtonRect = new Rect(_rectBounds.center.x - _rectBounds.extents.x,_rectBounds.center.y-_size*0.5f,_rectBounds.size.x,_size);
			CurrentButtonName = _text[0];
			
			if(FindCurrentButton == _text[0])
			{
				// FindCurrentButton is kept for FindCurrentButtonAgainFix matching passes and then
				// cleared. The callers set it to 5, so the label is re-selected over several
				// passes while the rows settle into new places.
				FindCurrentButtonAgainFix-=1;
				if(FindCurrentButtonAgainFix <= 0)
				FindCurrentButton = "";
			}
		}

		return Result;
	}
	
	/// <summary>
	/// Fills _rect with the tinted whitePixel texture and then draws 10-unit shadow strips on all
	/// four sides.
	/// </summary>
	void MyBox(Rect _rect, Color _color)
	{
		// During a level, alpha is raised by a tenth, for example 0.3 to 0.33, so the backdrop is
		// a little darker over the game.
		if(LevelMaster.Level_ID != -1){_color.a = _color.a*1.1f;}
		GUI.color = _color;
		GUI.DrawTexture(_rect,whitePixel,ScaleMode.StretchToFill);
		GUI.color = new Color(0,0,0,0.6f);
		// A negative height or width draws the strip outward, above the top or left of the left
		// edge.
		GUI.DrawTexture(new Rect(_rect.x,_rect.y,_rect.width,-10),BoxShadow,ScaleMode.StretchToFill);
		GUI.DrawTexture(new Rect(_rect.x,_rect.y+_rect.height,_rect.width,10),BoxShadow,ScaleMode.StretchToFill);
		GUI.DrawTexture(new Rect(_rect.x,_rect.y,-10,_rect.height),BoxShadowB,ScaleMode.StretchToFill);
		GUI.DrawTexture(new Rect(_rect.x+_rect.width,_rect.y,10,_rect.height),BoxShadowB,ScaleMode.StretchToFill);
	}
	
	/// <summary>
	/// CurrentMenu changes at once, so the rest of the current OnGUI pass already draws the new
	/// screen. SwitchMenu and SwitchMenuState = 1 are set alongside it.
	/// </summary>
	void DoSwitchMenu(string _menu)
	{
		SwitchMenu = _menu;
		SwitchMenuState = 1;
		CurrentMenu = SwitchMenu;

	}
	
	/// <summary>
	/// True while the shared name field edits the Twitch channel instead of a player or room name.
	/// </summary>
	bool Twitch_EditChannel;
	
	/// <summary>
	/// Rebuilds the whole menu on every GUI event. Only the branch for CurrentMenu runs, and each
	/// row moves Y down by Step. Rows register themselves in MyButton as they are drawn, so the
	/// drawing order is also the order the gamepad walks.
	/// </summary>
	void OnGUI()
	{
		if(LevelMaster.Level_ID != -1 && LevelMaster.IsCurrentlyLoadingLevel)
		{
			MainNetwork._MainMenu.SetActive(false); // the run starts or the next level loads
			CanContinue = -1; // the save is read again when the menu next shows
			return;
		}
		
		// DoSetResolution holds the time at which to apply the chosen resolution, and zero means
		// nothing is pending. The Settings arrows push it one second ahead, so stepping through
		// several sizes applies only the last one.
		if(DoSetResolution > 0 && Time.time >= DoSetResolution)
		{
			DoSetResolution = 0;
			Screen.SetResolution(Resolutions[ResSet].width, Resolutions[ResSet].height, Screen.fullScreen);
		}
		
		GUI.depth = -20;
		GUI.skin.font = _Font;
		
		// The layout uses a virtual screen 1080 units high. Example: at 2560×1440 with Scale and
		// GuiScale at 1, ry = 1.333, which gives a 1920×1080 layout.
		ry = Screen.height / 1080f * Scale * IngameGui.GuiScale;
		float ScreenX = Screen.width / ry;
		float ScreenY = Screen.height / ry;
		// When MatrixScaleX or MatrixScaleY is below 1, the offsets keep the scaled menu centred
		// on the screen.
		MatrixPosY = Screen.height * 0.5f * (1f - MatrixScaleY);
		GUI.matrix = Matrix4x4.TRS(new Vector3(Screen.width * 0.5f * (1f - MatrixScaleX), MatrixPosY, 0), Quaternion.identity, new Vector3(ry * MatrixScaleX, ry * MatrixScaleY, 1f));
		
		// Center centres a single text on its point. Arrows also places "<" to the left and ">" to
		// the right of the label.
		Vector2[] Center = new Vector2[]{new Vector2(-0.5f, -0.5f)};
		Vector2[] Arrows = new Vector2[]{new Vector2(-0.5f, -0.5f), new Vector2(-1f, 0), new Vector2(1f, 0)};
		Color Grey = new Color(0.6f, 0.6f, 0.6f, 1f);
		float X = ScreenX * 0.5f;
		float Y = 120;
		float Step = 66;
		int Size = 46;
		int Res = -1;
		
		MyBox(new Rect(X - 700, 0, 1400, ScreenY), new Color(0, 0, 0, 0.3f));
		
		// Name input
		if(PlayerSetup_EditName || CreateRoom_EditName || JoinRoomByName_EditName || Twitch_EditChannel)
		{
			MyButton(new Vector2[]{new Vector2(X, ScreenY * 0.5f - 100)}, new string[]{PlayerSetup_EditName ? "Your Name:" : Twitch_EditChannel ? "Twitch Channel:" : "Room Name:"}, Size, Color.white, Center, false);
			
			GUI.color = Color.white;
			GUI.skin.textField.fontSize = Size;
			// Focus is requested every pass for the control named "EditName", so typing goes into
			// the field without a click.
			GUI.FocusControl("EditName");
			GUI.SetNextControlName("EditName");
			Rect FieldRect = new Rect(X - 400, ScreenY * 0.5f - 35, 800, 70);
			// Only the flagged field is edited. The limits are 20 characters, or 25 for the Twitch
			// channel.
			if(PlayerSetup_EditName){PlayerName = GUI.TextField(FieldRect, PlayerName, 20);}
			if(CreateRoom_EditName){RoomName = GUI.TextField(FieldRect, RoomName, 20);}
			if(JoinRoomByName_EditName){SelectedRoom = GUI.TextField(FieldRect, SelectedRoom, 20);}
			if(Twitch_EditChannel){TwitchChannel = GUI.TextField(FieldRect, TwitchChannel, 25);}
			
			MyButton(new Vector2[]{new Vector2(X, ScreenY * 0.5f + 100)}, new string[]{"'Return' to accept, 'Escape' to cancel"}, 30, Grey, Center, false);
			
			if(Input.GetKeyDown(KeyCode.Return))
			{
				// An empty player name is not saved, and the Photon name stays as it was.
				if(PlayerSetup_EditName && PlayerName != string.Empty)
				{
					PlayerPrefs.SetString("PlayerName", PlayerName);
					PhotonNetwork.playerName = PlayerName;
				}
				if(Twitch_EditChannel)
				{
					PlayerPrefs.SetString("TwitchChannel", TwitchChannel);
					// Clearing TwitchSetErrorTime lets a failure of the new connection show its
					// error again.
					TwitchSetErrorTime = false;
					Twitch.DoConnect(TwitchChannel);
				}
				if(JoinRoomByName_EditName)
				{
					// Joining with no name shows the "Please enter a room name!" message for 3
					// seconds instead of calling Photon.
					if(SelectedRoom == string.Empty)
					{
						RoomError_NoNameInput = Time.time + 3f;
					}
					else
					{
						MainNetwork.ResetGameOverStats();
						PhotonNetwork.JoinRoom(SelectedRoom);
					}
				}
			}
			// Return and Escape both close the dialog. PlayerName is reloaded from Photon, so an
			// Escape, or a rejected empty name, drops the edit, while an accepted name was already
			// copied there. MouseClicked = true stops the same key press from also firing a "back"
			// row on the next pass.
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
			{
				PlayerName = PhotonNetwork.playerName;
				PlayerSetup_EditName = false;
				CreateRoom_EditName = false;
				JoinRoomByName_EditName = false;
				// An unaccepted channel edit is replaced by the channel Twitch is actually on.
				if(Twitch_EditChannel){TwitchChannel = Twitch.Channel;}
				Twitch_EditChannel = false;
				MouseClicked = true;
			}
			return;
		}
		
		if(CurrentMenu == "Error")
		{
			MyButton(new Vector2[]{new Vector2(X, ScreenY * 0.4f)}, new string[]{"Steam is not running!"}, 70, Color.red, Center, false);
			MyButton(new Vector2[]{new Vector2(X, ScreenY * 0.4f + 100)}, new string[]{"Please start the game through Steam."}, 40, Color.white, Center, false);
			if(MyButton(new Vector2[]{new Vector2(X, ScreenY * 0.4f + 250)}, new string[]{"Quit"}, Size, Color.white, Center, true) == 0)
			{
				Application.Quit();
			}
		}
		else if(CurrentMenu == "Main")
		{
			// Level_ID of -1 means no level is running: the title screen is shown. Otherwise the
			// pause menu is shown.
			if(LevelMaster.Level_ID == -1)
			{
				// Logo
				Rect LogoRect = new Rect(X - 500, 40, 1000, 330);
				GUI.color = LogoGlitchColor;
				// A tinted copy of the logo is drawn shifted by LogoGlitchDirLerped ×
				// LogoGlitchDist × 20 units behind the plain logo.
				GUI.DrawTexture(new Rect(LogoRect.x + LogoGlitchDirLerped.x * LogoGlitchDist * 20f, LogoRect.y + LogoGlitchDirLerped.y * LogoGlitchDist * 20f, LogoRect.width, LogoRect.height), Logo_NoShadow, ScaleMode.ScaleToFit);
				GUI.color = Color.white;
				GUI.DrawTexture(LogoRect, Logo, ScaleMode.ScaleToFit);
				Y = 450;
				
				// Local play is offered only while Photon is idle in PeerCreated and no region
				// ping is running, since both of those use the connection.
				bool CanPlay = PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated && !IsPingingServers;
				// -1 means the save has not been read yet. The value is loaded once and then kept
				// until OnGUI resets it when a level loads.
				if(CanContinue == -1)
				{
					CanContinue = ES3.Load<int>("Continue2", 0, MainNetwork._ES3Settings);
				}
				if(CanContinue == 1)
				{
					if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Continue"}, Size, CanPlay ? Color.white : Grey, Center, CanPlay) == 0)
					{
						MainNetwork.DoContinue = true;
						MainNetwork.ResetGameOverStats();
						// Offline mode is set, and PhotonNetwork.offlineMode is the only step
						// taken here.
						PhotonNetwork.offlineMode = true;
					}
					Y += Step;
				}
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Play"}, Size, CanPlay ? Color.white : Grey, Center, CanPlay) == 0)
				{
					MainNetwork.ResetGameOverStats();
					PhotonNetwork.offlineMode = true;
				}
				Y += Step;
				SteamManager.CheckDLC(); // online play is sold apart, as DiscordController.JoinGame checks
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Play Online"}, Size, SteamManager.OnlineDLCAvailable ? Color.white : Grey, Center, SteamManager.OnlineDLCAvailable) == 0)
				{
					// An empty room name is filled from the MainNetwork object before the online
					// screen shows.
					if(RoomName == string.Empty)
					{
						RoomName = GameObject.Find("MainNetwork").GetComponent<MainNetwork>().RoomName;
					}
					DoSwitchMenu("OnlineMenu");
					// Pinging starts only if it is not already running. PingRegions clears
					// IsPingingServers when it ends.
					if(!IsPingingServers)
					{
						StartCoroutine(PingRegions());
					}
				}
				Y += Step;
				if(!SteamManager.OnlineDLCAvailable)
				{
					MyButton(new Vector2[]{new Vector2(X, Y - 15)}, new string[]{"Online play needs the Online DLC"}, 26, Grey, Center, false);
					Y += Step * 0.5f;
				}
			}
			else
			{
				Y = 250;
				// EnableAgainDelay blocks a second activation within 0.1 s after closing.
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back to Game"}, Size, Color.white, Center, true) == 0 && EnableAgainDelay < Time.time)
				{
					EnableAgainDelay = Time.time + 0.1f;
					MainNetwork._MainMenu.SetActive(false);
				}
				Y += Step;
				// The seed is read only when the room carries a "Seed" property. Until then the
				// label keeps asking.
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{ShowSeed == -1 ? "Show Seed" : "Seed: " + ShowSeed.ToString()}, Size, Color.white, Center, true) == 0 && PhotonNetwork.room.CustomProperties.ContainsKey("Seed"))
				{
					ShowSeed = (int)PhotonNetwork.room.CustomProperties["Seed"];
				}
				Y += Step;
				// One row appears for each player owned by this client. Local players after the
				// first get a " P2", " P3" or " P4" suffix.
				foreach(MyFunctions.PlayerComponents comp in MainNetwork.PlayersComponents)
				{
					if(comp._PhotonView.isMine)
					{
						if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Collected Items" + (comp._Player.LocalPlayer > 0 ? " P" + (comp._Player.LocalPlayer + 1).ToString() : "")}, Size, Color.white, Center, true) == 0)
						{
							CollectedItemsPlayer = comp._Player.LocalPlayer;
							Set_CollectedItems = true;
							DoSwitchMenu("CollectedItems");
						}
						Y += Step;
					}
				}
			}
			
			// Twitch channel: the saved one is joined when the menu first shows
			if(Twitch.IsActive)
			{
				// A null channel means no connection has been tried, so the saved channel is
				// joined once. Later passes see the channel set.
				if(Twitch.Channel == null)
				{
					TwitchChannel = PlayerPrefs.GetString("TwitchChannel", "");
					Twitch.DoConnect(TwitchChannel);
				}
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Twitch Channel: " + TwitchChannel}, Size, Color.white, Center, true) == 0)
				{
					Twitch_EditChannel = true;
				}
				Y += Step;
				// TwitchSetErrorTime makes sure a failed connection starts the 5-second error only
				// once per attempt.
				if(Twitch.ConnectFailed && !TwitchSetErrorTime)
				{
					TwitchSetErrorTime = true;
					TwitchErrorTime = Time.time + 5f;
				}
				if(Time.time < TwitchErrorTime)
				{
					MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"No connection to the Twitch chat!"}, 30, Color.red, Center, false);
					Y += Step;
				}
			}
			
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Player Setup"}, Size, Color.white, Center, true) == 0)
			{
				DoSwitchMenu("PlayerSetup");
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Settings"}, Size, Color.white, Center, true) == 0)
			{
				DoSwitchMenu("Settings");
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Controls"}, Size, Color.white, Center, true) == 0)
			{
				DoSwitchMenu("Controls");
			}
			Y += Step;
			if(LevelMaster.Level_ID == -1)
			{
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Unlocks"}, Size, Color.white, Center, true) == 0)
				{
					Set_UnlocksItems = true;
					DoSwitchMenu("Unlocks");
				}
				Y += Step;
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Challenges"}, Size, Color.white, Center, true) == 0)
				{
					Set_ChallengesDone = true;
					DoSwitchMenu("Challenges");
				}
				Y += Step;
			}
			// "Leave Game" exists only inside a level, and the title screen offers Unlocks and
			// Challenges instead.
			if(LevelMaster.Level_ID != -1)
			{
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Leave Game"}, Size, Color.white, Center, true) == 0)
				{
					PhotonNetwork.Disconnect();
				}
				Y += Step;
			}
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Quit"}, Size, Color.white, Center, true) == 0)
			{
				Application.Quit();
			}
		}
		else if(CurrentMenu == "PlayerSetup")
		{
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Player Setup"}, 70, Color.white, Center, false);
			Y += Step * 2;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Name: " + PlayerName}, Size, Color.white, Center, true) == 0)
			{
				PlayerSetup_EditName = true;
			}
			Y += Step;
			
			// The count is taken from the highest enabled slot among 1 to 3. Slot 0 is always
			// counted, so the result is 1 to 4.
			int LocalPlayers = 1;
			for(int i = 1; i < 4; i++)
			{
				if(MainNetwork.LocalPlayersEnabled[i]){LocalPlayers = i + 1;}
			}
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Local Players: " + LocalPlayers.ToString(), "<", ">"}, Size, Color.white, Arrows, true);
			// Confirm cycles 1, 2, 3, 4 and back to 1 (4 % 4 + 1 = 1). The arrows stop at 1 and 4.
			if(Res == 0){LocalPlayers = LocalPlayers % 4 + 1;}
			if(Res == 1){LocalPlayers = Mathf.Max(1, LocalPlayers - 1);}
			if(Res == 2){LocalPlayers = Mathf.Min(4, LocalPlayers + 1);}
			// Slots 1 to 3 are rewritten to match the count, so gaps never remain. Slot 0 is never
			// changed here.
			for(int i = 1; i < 4; i++)
			{
				MainNetwork.LocalPlayersEnabled[i] = i < LocalPlayers;
			}
			Y += Step * 2;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back"}, Size, Color.white, Center, true) == 0)
			{
				DoSwitchMenu("Main");
			}
		}
		else if(CurrentMenu == "Settings")
		{
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Settings"}, 70, Color.white, Center, false);
			Y += Step * 1.5f;
			
			string[] VolumeGroups = new string[]{"Master", "Music", "Sound"};
			string[] VolumeKeys = new string[]{"GlobalVolume_v4", "MusicVolume_v4", "SoundVolume_v4"};
			for(int i = 0; i < VolumeGroups.Length; i++)
			{
				float Volume = MainNetwork.GetVolume(VolumeGroups[i]);
				Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{VolumeGroups[i] + " Volume: " + Mathf.RoundToInt(Volume * 100).ToString() + "%", "<", ">"}, Size, Color.white, Arrows, true);
				// Confirm steps up by a tenth and wraps to 0 from full volume. The arrows step
				// without wrapping.
				if(Res == 0){Volume = Volume >= 0.99f ? 0 : Volume + 0.1f;}
				if(Res == 1){Volume -= 0.1f;}
				if(Res == 2){Volume += 0.1f;}
				if(Res >= 0)
				{
					// Rounding to tenths removes float drift (0.7 + 0.1 = 0.79999 becomes 0.8).
					// Clamp01 keeps the arrows inside 0 to 1.
					Volume = Mathf.Clamp01(Mathf.Round(Volume * 10) / 10f);
					MainNetwork.SetVolume(VolumeGroups[i], Volume);
					PlayerPrefs.SetFloat(VolumeKeys[i], Volume);
				}
				Y += Step;
			}
			
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Resolution: " + Resolutions[ResSet].width.ToString() + "x" + Resolutions[ResSet].height.ToString() + " " + GetAspectRatio(Resolutions[ResSet]), "<", ">"}, Size, Color.white, Arrows, true);
			// Confirm applies the shown resolution at once. The arrows move ResSet within the list
			// and apply it one second later.
			if(Res == 0){DoSetResolution = Time.time;}
			if(Res == 1){ResSet = Mathf.Max(0, ResSet - 1); DoSetResolution = Time.time + 1f;}
			if(Res == 2){ResSet = Mathf.Min(Resolutions.Length - 1, ResSet + 1); DoSetResolution = Time.time + 1f;}
			Y += Step;
			
			int VSync = PlayerPrefs.GetInt("VSync", 0);
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"VSync: " + (VSync == 1 ? "On" : "Off")}, Size, Color.white, Center, true) == 0)
			{
				// The stored flag flips between 0 and 1, and the new value is also used as the
				// quality level index.
				PlayerPrefs.SetInt("VSync", 1 - VSync);
				QualitySettings.SetQualityLevel(1 - VSync, true);
			}
			Y += Step;
			
			int[] MaxFps = new int[]{30, 60, 120, 144, 240};
			// A frame rate not in the list gives -1, and any press then lands on index 0. Example:
			// from -1, confirm gives 0 % 5 = 0, "<" gives max(0,-2) = 0 and ">" gives min(4,0) =
			// 0, so all three set 30.
			int FpsSet = System.Array.IndexOf(MaxFps, Application.targetFrameRate);
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Max FPS: " + Application.targetFrameRate.ToString(), "<", ">"}, Size, Color.white, Arrows, true);
			if(Res == 0){FpsSet = (FpsSet + 1) % MaxFps.Length;}
			if(Res == 1){FpsSet = Mathf.Max(0, FpsSet - 1);}
			if(Res == 2){FpsSet = Mathf.Min(MaxFps.Length - 1, FpsSet + 1);}
			if(Res >= 0)
			{
				Application.targetFrameRate = MaxFps[FpsSet];
				PlayerPrefs.SetInt("MaxFps2", MaxFps[FpsSet]);
			}
			Y += Step;
			
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Show FPS: " + (IngameGui.ShowFps ? "On" : "Off")}, Size, Color.white, Center, true) == 0)
			{
				IngameGui.ShowFps = !IngameGui.ShowFps;
				PlayerPrefs.SetInt("ShowFps", IngameGui.ShowFps ? 1 : 0);
			}
			Y += Step;
			
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Damage Numbers: " + (MainNetwork.DmgNumbers ? "On" : "Off")}, Size, Color.white, Center, true) == 0)
			{
				MainNetwork.DmgNumbers = !MainNetwork.DmgNumbers;
				PlayerPrefs.SetInt("DmgNumbers", MainNetwork.DmgNumbers ? 1 : 0);
			}
			Y += Step;
			
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"GUI Scale: " + Mathf.RoundToInt(IngameGui.GuiScale * 100).ToString() + "%", "<", ">"}, Size, Color.white, Arrows, true);
			// Confirm steps by 0.1 and wraps from 150% back to 50%. The arrows are clamped to 0.5
			// to 1.5 after rounding to tenths.
			if(Res == 0){IngameGui.GuiScale = IngameGui.GuiScale >= 1.49f ? 0.5f : IngameGui.GuiScale + 0.1f;}
			if(Res == 1){IngameGui.GuiScale -= 0.1f;}
			if(Res == 2){IngameGui.GuiScale += 0.1f;}
			if(Res >= 0)
			{
				IngameGui.GuiScale = Mathf.Clamp(Mathf.Round(IngameGui.GuiScale * 10) / 10f, 0.5f, 1.5f);
				PlayerPrefs.SetFloat("GuiScale", IngameGui.GuiScale);
			}
			Y += Step;
			
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Camera Zoom: " + Mathf.RoundToInt(Cam.minOrthographicSize).ToString(), "<", ">"}, Size, Color.white, Arrows, true);
			// The zoom moves in steps of 2 between 28 and 44, and confirm wraps from 44 back to
			// 28.
			if(Res == 0){Cam.minOrthographicSize = Cam.minOrthographicSize >= 44 ? 28 : Cam.minOrthographicSize + 2;}
			if(Res == 1){Cam.minOrthographicSize -= 2;}
			if(Res == 2){Cam.minOrthographicSize += 2;}
			if(Res >= 0)
			{
				Cam.minOrthographicSize = Mathf.Clamp(Cam.minOrthographicSize, 28, 44);
				PlayerPrefs.SetFloat("CameraZoom5", Cam.minOrthographicSize);
			}
			Y += Step;
			
			string[] ImageQualityNames = new string[]{"No CRT", "Normal", "High"}; // -1, 0 = Normal, 1 = High
			// The value is shifted by one to index the names, and clamped so that an out-of-range
			// saved value still shows a name.
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Image Quality: " + ImageQualityNames[Mathf.Clamp(MainNetwork.ImageQuality + 1, 0, 2)], "<", ">"}, Size, Color.white, Arrows, true);
			// Confirm cycles -1, 0, 1 and back to -1. The arrows stop at the ends.
			if(Res == 0){MainNetwork.ImageQuality = MainNetwork.ImageQuality >= 1 ? -1 : MainNetwork.ImageQuality + 1;}
			if(Res == 1){MainNetwork.ImageQuality = Mathf.Max(-1, MainNetwork.ImageQuality - 1);}
			if(Res == 2){MainNetwork.ImageQuality = Mathf.Min(1, MainNetwork.ImageQuality + 1);}
			if(Res >= 0)
			{
				PlayerPrefs.SetInt("ImageQuality", MainNetwork.ImageQuality);
			}
			Y += Step;
			
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Antialiasing: " + (Cam._Camera.allowMSAA ? "On" : "Off")}, Size, Color.white, Center, true) == 0)
			{
				Cam._Camera.allowMSAA = !Cam._Camera.allowMSAA;
				PlayerPrefs.SetInt("Antialiasing", Cam._Camera.allowMSAA ? 1 : 0);
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Simple Enemy Colors: " + (MainNetwork.SimpleEnemyColors ? "On" : "Off")}, Size, Color.white, Center, true) == 0)
			{
				MainNetwork.SimpleEnemyColors = !MainNetwork.SimpleEnemyColors;
				PlayerPrefs.SetInt("SimpleEnemyColors", MainNetwork.SimpleEnemyColors ? 1 : 0);
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Extra Enemy Outline: " + (MainNetwork.ExtraEnemyOutline ? "On" : "Off")}, Size, Color.white, Center, true) == 0)
			{
				MainNetwork.ExtraEnemyOutline = !MainNetwork.ExtraEnemyOutline;
				PlayerPrefs.SetInt("ExtraEnemyOutline", MainNetwork.ExtraEnemyOutline ? 1 : 0);
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Extra Player Outline: " + (MainNetwork.ExtraPlayerOutline ? "On" : "Off")}, Size, Color.white, Center, true) == 0)
			{
				MainNetwork.ExtraPlayerOutline = !MainNetwork.ExtraPlayerOutline;
				PlayerPrefs.SetInt("ExtraPlayerOutline", MainNetwork.ExtraPlayerOutline ? 1 : 0);
			}
			Y += Step * 1.5f;
			
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back"}, Size, Color.white, Center, true) == 0)
			{
				// PlayerPrefs writes from this screen are flushed to disk when it is left.
				PlayerPrefs.Save();
				DoSwitchMenu("Main");
			}
		}
		else if(CurrentMenu == "Controls")
		{
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Controls"}, 70, Color.white, Center, false);
			Y += Step * 1.5f;
			
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Player " + (PlayerInputToEdit + 1).ToString(), "<", ">"}, Size, Color.white, Arrows, true);
			// Confirm cycles players 1 to 4, and the arrows stop at the ends.
			if(Res == 0){PlayerInputToEdit = (PlayerInputToEdit + 1) % 4;}
			if(Res == 1){PlayerInputToEdit = Mathf.Max(0, PlayerInputToEdit - 1);}
			if(Res == 2){PlayerInputToEdit = Mathf.Min(3, PlayerInputToEdit + 1);}
			Y += Step;
			
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{SetBindings == 0 ? "Keyboard" : "Gamepad", "<", ">"}, Size, Color.white, Arrows, true);
			// Any of the three results flips between the keyboard and gamepad lists, since there
			// are only two.
			if(Res >= 0){SetBindings = 1 - SetBindings;}
			Y += Step * 1.5f;
			
			if(SetBindings == 0)
			{
				string[] Keys = new string[]{"Left", "Right", "Up", "Down", "Jump", "Bomb", "Confirm", "Drop Coins", "Show Stats", "Talk", "Active Item"};
				// Each array holds one binding per player, indexed by PlayerInputToEdit, in the
				// same order as Keys.
				string[][] Inputs = new string[][]{MyInputManager.Input_Keyboard_Left, MyInputManager.Input_Keyboard_Right, MyInputManager.Input_Keyboard_Up, MyInputManager.Input_Keyboard_Down, MyInputManager.Input_Keyboard_Jump, MyInputManager.Input_Keyboard_Bomb,
													MyInputManager.Input_Keyboard_Confirm, MyInputManager.Input_Keyboard_DropCoins, MyInputManager.Input_Keyboard_ShowStats, MyInputManager.Input_Keyboard_Talk, MyInputManager.Input_Keyboard_ActiveItem};
				for(int i = 0; i < Keys.Length; i++)
				{
					if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{Keys[i] + ": " + Inputs[i][PlayerInputToEdit]}, 40, Color.white, Center, true) == 0)
					{
						// The label minus its spaces names the action to rebind, for example "Drop
						// Coins" becomes "DropCoins". The rebinding runs as a coroutine on the
						// input manager.
						_MyInputManager.StartCoroutine(_MyInputManager.SetInput(Keys[i].Replace(" ", ""), PlayerInputToEdit));
					}
					Y += Step * 0.85f;
				}
			}
			else
			{
				// "Any" is shown when no device is bound for this player.
				string GamepadText = _MyInputManager.Input_InControl_InputDevice[PlayerInputToEdit] == null ? "Any" : "Set";
				if(_MyInputManager.CurrentlySettingInputGamepad){GamepadText = "Press a button . . .";}
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Gamepad: " + GamepadText}, 40, Color.white, Center, true) == 0)
				{
					_MyInputManager.StartCoroutine(_MyInputManager.SetInput_InControl_Gamepad(PlayerInputToEdit));
				}
				Y += Step * 0.85f;
				
				string[] Keys = new string[]{"Jump", "Bomb", "Confirm", "Drop Coins", "Show Stats", "Active Item"};
				string[][] Inputs = new string[][]{MyInputManager.Input_Gamepad_Jump, MyInputManager.Input_Gamepad_Bomb, MyInputManager.Input_Gamepad_Confirm, MyInputManager.Input_Gamepad_DropCoins, MyInputManager.Input_Gamepad_ShowStats, MyInputManager.Input_Gamepad_ActiveItem};
				for(int i = 0; i < Keys.Length; i++)
				{
					if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{Keys[i] + ": " + GamepadInputToIcon(Inputs[i][PlayerInputToEdit])}, 40, Color.white, Center, true) == 0)
					{
						_MyInputManager.StartCoroutine(_MyInputManager.SetInput_InControl(Keys[i].Replace(" ", ""), PlayerInputToEdit));
					}
					Y += Step * 0.85f;
				}
			}
			Y += Step * 0.5f;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back"}, Size, Color.white, Center, true) == 0)
			{
				DoSwitchMenu("Main");
			}
		}
		else if(CurrentMenu == "Unlocks")
		{
			// The list is rebuilt once when the screen opens, from the items that carry a "Locked"
			// entry.
			if(Set_UnlocksItems) // the items that must be unlocked before they drop
			{
				Set_UnlocksItems = false;
				UnlocksItems.Clear();
				for(int i = 0; i < ItemList.Items.Count; i++)
				{
					if(ItemList.Items[i].ContainsKey("Locked"))
					{
						UnlocksItems.Add(i);
					}
				}
			}
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Unlocks"}, 70, Color.white, Center, false);
			Y += Step * 1.5f;
			
			int UnlockedCount = 0;
			foreach(string CharName in CharacterList)
			{
				if(ItemList.UnlockedChars.Contains(CharName)){UnlockedCount++;}
			}
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Characters: " + UnlockedCount.ToString() + "/" + CharacterList.Count.ToString()}, 36, Grey, Center, false);
			Y += Step;
			GUI.color = Color.white;
			for(int i = 0; i < CharacterList.Count; i++)
			{
				bool Unlocked = ItemList.UnlockedChars.Contains(CharacterList[i]);
				// The grid has 7 characters per row, 180 units apart, with rows 140 apart.
				Rect CharRect = new Rect(X - 630 + (i % 7) * 180 + 50, Y + (i / 7) * 140, 80, 80);
				if(!Unlocked){GUI.DrawTexture(CharRect, CharacterUnlockQuestionMark, ScaleMode.ScaleToFit);}
				else if(CharacterAnim[i].Length == 0){GUI.DrawTexture(CharRect, CharacterUnlockWip, ScaleMode.ScaleToFit);}
				else{GUI.DrawTexture(CharRect, CharacterAnim[i][Mathf.FloorToInt(Time.time * 10) % CharacterAnim[i].Length], ScaleMode.ScaleToFit);}
				if(Unlocked && PlayerPrefs.GetInt("NewUnlockedChar" + CharacterList[i]) == 1)
				{
					GUI.DrawTexture(new Rect(CharRect.x + 55, CharRect.y - 15, 40, 40), UnlocksNewItem, ScaleMode.ScaleToFit);
				}
				MyButton(new Vector2[]{new Vector2(CharRect.x + 40, CharRect.y + 105)}, new string[]{Unlocked ? CharacterList[i] : "???"}, 24, Unlocked ? Color.white : Grey, Center, false);
				GUI.color = Color.white;
			}
			// Skips the rows the grid used, rounding up. Example: 10 characters give (10 + 6) / 7
			// = 2 rows, which is 280 units.
			Y += ((CharacterList.Count + 6) / 7) * 140 + Step * 0.5f;
			
			UnlockedCount = 0;
			foreach(int ItemID in UnlocksItems)
			{
				if(ItemList.UnlockedItems.Contains(ItemID)){UnlockedCount++;}
			}
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Items: " + UnlockedCount.ToString() + "/" + UnlocksItems.Count.ToString()}, 36, Grey, Center, false);
			Y += Step;
			GUI.color = Color.white;
			for(int i = 0; i < UnlocksItems.Count; i++)
			{
				bool Unlocked = ItemList.UnlockedItems.Contains(UnlocksItems[i]);
				// The grid has 16 items per row, in 80-unit cells. The height of 858 rounds up in
				// the same way: 20 items give 2 rows.
				Rect ItemRect = new Rect(X - 640 + (i % 16) * 80 + 5, Y + (i / 16) * 80, 70, 70);
				GUI.DrawTexture(ItemRect, Unlocked ? (Texture)ItemList.Items[UnlocksItems[i]]["IconTex"] : Lock, ScaleMode.ScaleToFit);
				if(Unlocked && PlayerPrefs.GetInt("NewUnlocked" + UnlocksItems[i].ToString()) == 1)
				{
					GUI.DrawTexture(new Rect(ItemRect.x + 40, ItemRect.y - 10, 35, 35), UnlocksNewItem, ScaleMode.ScaleToFit);
				}
			}
			Y += ((UnlocksItems.Count + 15) / 16) * 80 + Step * 0.5f;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back"}, Size, Color.white, Center, true) == 0)
			{
				DoSwitchMenu("Main");
			}
		}
		else if(CurrentMenu == "Challenges")
		{
			List<MyFunctions.ChallengeInfo> Challenges = ChallengesManager.ChallengesList;
			if(Set_ChallengesDone) // a challenge is done once what it unlocks is in the save
			{
				Set_ChallengesDone = false;
				ChallengesShowX = 0;
				ChallengesDone.Clear();
				foreach(MyFunctions.ChallengeInfo Challenge in Challenges)
				{
					// The unlock is looked up by name, among characters when the type is "Char"
					// and among item IDs otherwise.
					if(Challenge.UnlockType == "Char" ? ItemList.UnlockedChars.Contains(Challenge.Unlock) : ItemList.UnlockedItems.Contains(ItemList.ItemNameToID(Challenge.Unlock)))
					{
						ChallengesDone.Add(Challenge.Name);
					}
				}
			}
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Challenges"}, 70, Color.white, Center, false);
			Y += Step * 1.2f;
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Done: " + ChallengesDone.Count.ToString() + "/" + Challenges.Count.ToString()}, 36, Grey, Center, false);
			Y += Step;
			// Five challenges are shown per page, starting at ChallengesShowX.
			for(int i = ChallengesShowX; i < Challenges.Count && i < ChallengesShowX + 5; i++)
			{
				bool Done = ChallengesDone.Contains(Challenges[i].Name);
				MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{Challenges[i].Name + (Done ? " - Done" : "")}, 40, Done ? Color.green : Color.white, Center, false);
				Y += Step * 0.7f;
				MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{Challenges[i].Desc}, 26, Grey, Center, false);
				Y += Step * 0.5f;
				if(Done)
				{
					string Unlock = Challenges[i].UnlockType == "Char" ? Challenges[i].Unlock : (string)ItemList.Items[ItemList.ItemNameToID(Challenges[i].Unlock)]["Name"];
					MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Unlocked: " + Unlock}, 26, Grey, Center, false);
				}
				Y += Step;
			}
			Y += Step * 0.5f;
			// Page count rounds up: 12 challenges give (12 + 4) / 5 = 3 pages. Confirm wraps from
			// the last page to the first, and ">" stops at the last page.
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Page " + (ChallengesShowX / 5 + 1).ToString() + "/" + ((Challenges.Count + 4) / 5).ToString(), "<", ">"}, Size, Color.white, Arrows, true);
			if(Res == 0){ChallengesShowX = ChallengesShowX + 5 < Challenges.Count ? ChallengesShowX + 5 : 0;}
			if(Res == 1){ChallengesShowX = Mathf.Max(0, ChallengesShowX - 5);}
			if(Res == 2 && ChallengesShowX + 5 < Challenges.Count){ChallengesShowX += 5;}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back"}, Size, Color.white, Center, true) == 0)
			{
				DoSwitchMenu("Main");
			}
		}
		else if(CurrentMenu == "CollectedItems")
		{
			if(Set_CollectedItems) // the items the player holds, each once with its count
			{
				Set_CollectedItems = false;
				CollectedItems.Clear();
				CollectedItems_Count.Clear();
				CollectedItems_ShowItemBlock = 0;
				ShowItemInfo = -1;
				foreach(MyFunctions.PlayerComponents comp in MainNetwork.PlayersComponents)
				{
					// The item list comes from a room property named after the player's view ID
					// plus "ItemList". The player must be owned by this client and be the chosen
					// local player.
					if(comp._PhotonView.isMine && comp._Player.LocalPlayer == CollectedItemsPlayer && PhotonNetwork.room.CustomProperties.ContainsKey(comp._PhotonView.viewID.ToString() + "ItemList"))
					{
						foreach(short ItemID in (short[])PhotonNetwork.room.CustomProperties[comp._PhotonView.viewID.ToString() + "ItemList"])
						{
							// CollectedItems and CollectedItems_Count are parallel lists. A
							// repeated ID only raises its count, so each item is listed once.
							int Numb = CollectedItems.IndexOf(ItemID);
							if(Numb == -1)
							{
								CollectedItems.Add(ItemID);
								CollectedItems_Count.Add(1);
							}
							else
							{
								CollectedItems_Count[Numb]++;
							}
						}
					}
				}
			}
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Collected Items" + (CollectedItemsPlayer > 0 ? " P" + (CollectedItemsPlayer + 1).ToString() : "")}, 70, Color.white, Center, false);
			Y += Step * 1.5f;
			if(CollectedItems.Count == 0)
			{
				MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"No items collected."}, Size, Grey, Center, false);
			}
			// Ten items are shown per page, on the left half, leaving room for the stat text on
			// the right.
			for(int i = CollectedItems_ShowItemBlock * 10; i < CollectedItems.Count && i < CollectedItems_ShowItemBlock * 10 + 10; i++)
			{
				if(MyButton(new Vector2[]{new Vector2(X - 300, Y)}, new string[]{(string)ItemList.Items[CollectedItems[i]]["Name"] + " x" + CollectedItems_Count[i].ToString()}, 36, ShowItemInfo == CollectedItems[i] ? Color.yellow : Color.white, Center, true) == 0)
				{
					ShowItemInfo = CollectedItems[i];
					// Two versions of the stat text are built, differing only in the last
					// argument. They are drawn offset by 3 units to give the text a shadow.
					ShowItemInfoText = ItemList.GetStatText(ShowItemInfo, 1.5f, 0f);
					ShowItemInfoTextBlack = ItemList.GetStatText(ShowItemInfo, 1.5f, 1f);
					ShowItemInfoPos = new Vector2(X + 50, Y - 20);
				}
				Y += Step * 0.8f;
			}
			Y += Step * 0.5f;
			// The pager appears only when more than 10 items exist. Confirm wraps to the first
			// page and ">" stops at the last.
			if(CollectedItems.Count > 10)
			{
				Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Page " + (CollectedItems_ShowItemBlock + 1).ToString() + "/" + ((CollectedItems.Count + 9) / 10).ToString(), "<", ">"}, Size, Color.white, Arrows, true);
				if(Res == 0){CollectedItems_ShowItemBlock = (CollectedItems_ShowItemBlock + 1) * 10 < CollectedItems.Count ? CollectedItems_ShowItemBlock + 1 : 0;}
				if(Res == 1){CollectedItems_ShowItemBlock = Mathf.Max(0, CollectedItems_ShowItemBlock - 1);}
				if(Res == 2 && (CollectedItems_ShowItemBlock + 1) * 10 < CollectedItems.Count){CollectedItems_ShowItemBlock++;}
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back"}, Size, Color.white, Center, true) == 0)
			{
				DoSwitchMenu("Main");
			}
			if(ShowItemInfo >= 0) // the stat text as the item shows it, over its black shadow
			{
				GUI.skin.label.fontSize = 30;
				GUI.color = Color.white;
				GUI.Label(new Rect(ShowItemInfoPos.x + 3, ShowItemInfoPos.y + 3, 600, 500), ShowItemInfoTextBlack);
				GUI.Label(new Rect(ShowItemInfoPos.x, ShowItemInfoPos.y, 600, 500), ShowItemInfoText);
			}
		}
		else if(CurrentMenu == "OnlineMenu")
		{
			// Room actions need a finished ping and a connection to the master server.
			bool Connected = PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster && !IsPingingServers;
			if(!IsPingingServers)
			{
				// An unset region takes the lowest ping. US wins a tie with JP, and EU wins any
				// tie with the others. Example: EU 80, US 80, JP 200 gives EU.
				if(Region == string.Empty) // the region with the lowest ping
				{
					Region = "EU";
					if(US_Ping < EU_Ping && US_Ping <= JP_Ping){Region = "US";}
					if(JP_Ping < EU_Ping && JP_Ping < US_Ping){Region = "JP";}
				}
				// After a region change, the old connection is dropped first. The idle state then
				// lets the next block connect to the new region.
				if(DoResetConnection && PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated)
				{
					PhotonNetwork.Disconnect();
				}
				DoResetConnection = false;
				if(PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
				{
					PhotonNetwork.ConnectToRegion(Region == "US" ? CloudRegionCode.us : (Region == "JP" ? CloudRegionCode.jp : CloudRegionCode.eu), MainNetwork.GameVersion);
				}
			}
			
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Play Online"}, 70, Color.white, Center, false);
			Y += Step * 1.5f;
			
			string[] Regions = new string[]{"EU", "US", "JP"};
			int[] Pings = new int[]{EU_Ping, US_Ping, JP_Ping};
			int[] PlayerCounts = new int[]{EU_PlayerCount, US_PlayerCount, JP_PlayerCount};
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Region: " + (Region == string.Empty ? ". . ." : Region), "<", ">"}, Size, IsPingingServers ? Grey : Color.white, Arrows, !IsPingingServers);
			if(Res >= 0)
			{
				int RegionSet = System.Array.IndexOf(Regions, Region);
				// Confirm and ">" both step forward. "<" steps back with wrap: (0 + 3 - 1) % 3 =
				// 2, so EU goes to JP.
				if(Res == 0 || Res == 2){RegionSet = (RegionSet + 1) % Regions.Length;}
				if(Res == 1){RegionSet = (RegionSet + Regions.Length - 1) % Regions.Length;}
				Region = Regions[RegionSet];
				DoResetConnection = true;
			}
			Y += Step;
			for(int i = 0; i < Regions.Length; i++)
			{
				// A ping of 999 or more means the region has not been measured, and PingRegions
				// only measures regions in that state.
				MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{Regions[i] + ": " + (Pings[i] >= 999 ? ". . ." : Pings[i].ToString() + " ms, " + PlayerCounts[i].ToString() + " players online")}, 30, Grey, Center, false);
				Y += Step * 0.6f;
			}
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{IsPingingServers ? "Pinging servers . . ." : (Connected ? "Connected" : "Connecting . . .")}, 30, Grey, Center, false);
			Y += Step * 1.2f;
			
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Room Name: " + RoomName}, Size, Color.white, Center, true) == 0)
			{
				CreateRoom_EditName = true;
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Public Room: " + (RoomIsPublic ? "Yes" : "No")}, Size, Color.white, Center, true) == 0)
			{
				RoomIsPublic = !RoomIsPublic;
			}
			Y += Step;
			Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Max Players: " + RoomMaxPlayers.ToString(), "<", ">"}, Size, Color.white, Arrows, true);
			// Room size runs from 2 to 4 players, and confirm wraps from 4 to 2.
			if(Res == 0){RoomMaxPlayers = RoomMaxPlayers >= 4 ? 2 : RoomMaxPlayers + 1;}
			if(Res == 1){RoomMaxPlayers = Mathf.Max(2, RoomMaxPlayers - 1);}
			if(Res == 2){RoomMaxPlayers = Mathf.Min(4, RoomMaxPlayers + 1);}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Create Room"}, Size, Connected ? Color.white : Grey, Center, Connected) == 0)
			{
				if(RoomName == string.Empty)
				{
					RoomError_NoNameInput = Time.time + 3f;
				}
				else
				{
					MainNetwork.ResetGameOverStats();
					// PlayerTtl keeps a departed player's slot for 120000 ms, two minutes.
					// EmptyRoomTtl of 0 closes the room as soon as it is empty.
					PhotonNetwork.CreateRoom(RoomName, new RoomOptions() { MaxPlayers = (byte)RoomMaxPlayers, IsVisible = RoomIsPublic, PlayerTtl = 120000, EmptyRoomTtl = 0 }, TypedLobby.Default);
				}
			}
			Y += Step * 1.5f;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Join Room by Name"}, Size, Connected ? Color.white : Grey, Center, Connected) == 0)
			{
				JoinRoomByName_EditName = true;
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Join Random Room"}, Size, Connected ? Color.white : Grey, Center, Connected) == 0)
			{
				MainNetwork.ResetGameOverStats();
				PhotonNetwork.JoinRandomRoom();
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Room List"}, Size, Connected ? Color.white : Grey, Center, Connected) == 0)
			{
				// Joining the lobby is the only step here. The list screen opens when
				// OnReceivedRoomListUpdate arrives.
				PhotonNetwork.JoinLobby();
			}
			Y += Step * 1.5f;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back"}, Size, Color.white, Center, true) == 0)
			{
				// Asks a running PingRegions to stop at its next check, then leaves any connection
				// so the title screen sees Photon idle.
				StopPingingServers = true;
				if(PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated)
				{
					PhotonNetwork.Disconnect();
				}
				DoSwitchMenu("Main");
			}
			Y += Step;
		}
		else if(CurrentMenu == "Room List")
		{
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Room List"}, 70, Color.white, Center, false);
			// The rooms use their own counter, so the buttons below stay at fixed places whatever
			// the number of rooms.
			RoomPosY = Mathf.RoundToInt(Y + Step * 1.5f);
			if(RoomList.Length == 0)
			{
				MyButton(new Vector2[]{new Vector2(X, RoomPosY)}, new string[]{"No rooms found."}, Size, Grey, Center, false);
			}
			// Eight rooms are shown per page, starting at MoveRoomList.
			for(int i = MoveRoomList; i < RoomList.Length && i < MoveRoomList + 8; i++)
			{
				if(MyButton(new Vector2[]{new Vector2(X, RoomPosY)}, new string[]{RoomList[i].Name}, Size, Color.white, Center, true) == 0)
				{
					SelectedRoom = RoomList[i].Name;
					MainNetwork.ResetGameOverStats();
					PhotonNetwork.JoinRoom(SelectedRoom);
				}
				RoomPosY += Mathf.RoundToInt(Step);
			}
			// A fixed 11 steps are reserved for the title and the eight room rows, so Refresh and
			// Back never move.
			Y += Step * 11f;
			if(RoomList.Length > 8)
			{
				Res = MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Page " + (MoveRoomList / 8 + 1).ToString() + "/" + ((RoomList.Length + 7) / 8).ToString(), "<", ">"}, Size, Color.white, Arrows, true);
				if(Res == 1){MoveRoomList = Mathf.Max(0, MoveRoomList - 8);}
				// Confirm and ">" both page forward and stop on the last page. Nothing wraps.
				if(Res == 0 || Res == 2){MoveRoomList = MoveRoomList + 8 < RoomList.Length ? MoveRoomList + 8 : MoveRoomList;}
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Refresh List"}, Size, Color.white, Center, true) == 0)
			{
				MoveRoomList = 0;
				// Refreshing returns to the first page and enters the lobby again. The callback
				// brings the new list.
				PhotonNetwork.JoinLobby();
			}
			Y += Step;
			if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back"}, Size, Color.white, Center, true) == 0)
			{
				DoSwitchMenu("OnlineMenu");
			}
			Y += Step;
		}
		
		else if(CurrentMenu == "OnlineLobby" && PhotonNetwork.room != null)
		{
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Room: " + PhotonNetwork.room.Name}, 70, Color.white, Center, false);
			Y += Step;
			MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{PhotonNetwork.room.IsVisible ? "Public" : "Private"}, 30, Grey, Center, false);
			Y += Step * 1.5f;
			foreach(PhotonPlayer P_layer in PhotonNetwork.playerList)
			{
				// Player names are clickable rows only so the gamepad can move through them. The
				// master client is shown in yellow.
				MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{P_layer.NickName}, Size, P_layer.IsMasterClient ? Color.yellow : Color.white, Center, true);
				Y += Step;
			}
			Y += Step;
			if(!PhotonNetwork.offlineMode)
			{
				if(PhotonNetwork.isMasterClient)
				{
					if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Start Game"}, Size, Color.white, Center, true) == 0)
					{
						MainNetwork.GenerateLevel(true, false);
					}
				}
				else
				{
					MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Waiting for the host to start . . ."}, 36, Grey, Center, false);
				}
				Y += Step * 1.5f;
				if(MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{"Back"}, Size, Color.white, Center, true) == 0)
				{
					PhotonNetwork.LeaveRoom();
				}
			}
		}
		
		// Only one message shows. When several timers run, the last check in this order wins, and
		// each message lasts 3 seconds from its failure.
		if(CurrentMenu == "OnlineMenu" || CurrentMenu == "Room List")
		{
			string RoomError = string.Empty;
			if(RoomError_NoNameInput > Time.time){RoomError = "Please enter a room name!";}
			if(RoomError_AlreadyExists > Time.time){RoomError = "A room with this name already exists!";}
			if(RoomError_IsFull > Time.time){RoomError = "This room is full!";}
			if(RoomError_DoesNotExist > Time.time){RoomError = "This room does not exist!";}
			if(RoomError_RandomFail > Time.time){RoomError = "No open room found!";}
			if(RoomError != string.Empty)
			{
				MyButton(new Vector2[]{new Vector2(X, Y)}, new string[]{RoomError}, 36, Color.red, Center, false);
			}
		}
		// Player animation beside the selected button
		if(CurrentButton.y >= 0 && MapPlayerAnim.Length > 0)
		{
			GUI.color = Color.white;
			float AnimSize = 60 * MapPlayerAnimScale;
			GUI.DrawTexture(new Rect(CurrentButtonRect.x - 30 - AnimSize, CurrentButtonRect.y + CurrentButtonRect.height * 0.5f - AnimSize * 0.5f, AnimSize, AnimSize), MapPlayerAnim[Mathf.FloorToInt(Time.time * 10) % MapPlayerAnim.Length]);
		}
	}
	
	/// <summary>
	/// Replaces six control names with single-character strings for display. Any other name comes
	/// back unchanged.
	/// </summary>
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
	
	/// <summary>
	/// Divides width by height and returns the first listed ratio within 0.002, or an empty string
	/// if none is close. Example: 1920×1080 gives 1.77778, which is 0.00008 from 1.7777, so the
	/// result is "16/9". 1366×768 gives 1.778646, too far from 1.770833 but within 0.001 of 1.7777,
	/// so it is also "16/9".
	/// </summary>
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
	
	/// <summary>
	/// Measures ping and player count for EU, US and JP in turn. Each region is measured only while
	/// its ping is still 999 or more and StopPingingServers is false. IsPingingServers stays true
	/// throughout and greys out the online controls.
	/// </summary>
	IEnumerator PingRegions()
	{
		IsPingingServers = true;
		StopPingingServers = false;
		
		// Every connect must start from the idle PeerCreated state, so any open connection is
		// dropped first, waiting a frame between tries.
		while(PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated)
		{
			PhotonNetwork.Disconnect();
			yield return new WaitForEndOfFrame();
		}
		if(EU_Ping >= 999 && StopPingingServers == false)
		{
			//Connect to EU
			PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, MainNetwork.GameVersion);
			
			// The wait ends on success, on a fall back to idle (the failure case), or on a stop
			// request. Only success records a value.
			while(PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster && PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated && StopPingingServers == false)
			{
				yield return new WaitForEndOfFrame();
			}
			if(PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster)
			{
			EU_Ping = PhotonNetwork.GetPing();
			// One player is subtracted so that this client is not counted, and the count is
			// clamped at 0.
			EU_PlayerCount = Mathf.RoundToInt(Mathf.Clamp(PhotonNetwork.countOfPlayers-1,0,99999));
			}
			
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
			
			while(PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster && PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated && StopPingingServers == false)
			{
				yield return new WaitForEndOfFrame();
			}
			if(PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster)
			{
			US_Ping = PhotonNetwork.GetPing();
			US_PlayerCount = Mathf.RoundToInt(Mathf.Clamp(PhotonNetwork.countOfPlayers-1,0,99999));
			}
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
			while(PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster && PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated && StopPingingServers == false)
			{
				yield return new WaitForEndOfFrame();
			}
			if(PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster)
			{
			JP_Ping = PhotonNetwork.GetPing();
			JP_PlayerCount = Mathf.RoundToInt(Mathf.Clamp(PhotonNetwork.countOfPlayers-1,0,99999));
			}
		}

		
		// The last region's connection is closed. OnGUI then connects to the chosen region once
		// IsPingingServers is false.
		PhotonNetwork.Disconnect();
		
		IsPingingServers = false;
	}
	
	/// <summary>
	/// Photon calls this by name with the error code first. Only code 32766 is handled, starting
	/// the "already exists" message.
	/// </summary>
	void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		if(codeAndMsg[0].ToString() == "32766")
		{
			RoomError_AlreadyExists = Time.time+3f;
		}
	}
	
	void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		// Code 32765 starts the "room is full" message, and 32758 starts "does not exist". Code
		// 32749 tries a rejoin when a last room name is known.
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
		// Any failure clears the typed room name.
		SelectedRoom = string.Empty;
	}
	
	/// <summary>
	/// Waits until the client is back on the master server before rejoining, and sets
	/// MainNetwork.DoRejoin first.
	/// </summary>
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
		// Only code 32760 starts the "No open room found!" message.
		if(codeAndMsg[0].ToString() == "32760")
		{
			RoomError_RandomFail = Time.time+3f;
		}
	}

	void OnReceivedRoomListUpdate()
    {
        // Stores the list and leaves the lobby straight away, then opens the list screen. The
        // selection is moved to "Refresh List" for five passes.
        RoomList = PhotonNetwork.GetRoomList();

        PhotonNetwork.LeaveLobby();
		DoSwitchMenu("Room List");
		FindCurrentButton = "Refresh List";
		FindCurrentButtonAgainFix = 5;
    }
	
	/// <summary>
	/// Entering the lobby screen again resets it. If the selected row is not a player name, it is
	/// found again by label, so the selection follows that row as the player rows shift.
	/// </summary>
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
	
	
	/// <summary>
	/// Same as OnPhotonPlayerConnected, for a player leaving.
	/// </summary>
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
	
	/// <summary>
	/// Every time the menu object is enabled it opens on the main screen.
	/// </summary>
	void OnEnable()
	{
		Open = true;
		DoSwitchMenu("Main");
	}
	void OnDisable()
	{
		Open = false;
		// The camera blur is turned off when the menu hides.
		Cam._Blur.enabled = false;
	

	}
}
