using UnityEngine;

/// <summary>
/// Shows a banner when the local player enters a room with a named event, or a boss room with
/// enemies left. A request waits until porting has ended for 0.2 s, picks a title and starts a
/// state machine: a 0.25 s delay, a slide-in and hold up to 3 s, then a quick vertical collapse.
/// Update sets the position and scale values that OnGUI turns into a GUI matrix, drawing a tinted
/// background and outlined text in a virtual resolution. Porting speeds every phase up fourfold.
/// </summary>
public class LevelHeadline : MonoBehaviour
{
	/// <summary>
	/// Setting this true asks for a headline check; it is cleared once checked, even when no
	/// headline results.
	/// </summary>
	static public bool ChangedRoom = false;
	
	string HeadlineText = string.Empty;
	
	float CheckDelay;
	public float MatrixScaleX = 1;
	public float MatrixScaleY = 1;
	public float MatrixPosX, MatrixPosY;
	
	/// <summary>
	/// Val goes from 1 to 0 to drive the slide-in and back up for the collapse; ValB times each
	/// phase.
	/// </summary>
	float Val, ValB;
	/// <summary>
	/// -1 is hidden, 0 is the delay, 1 is the slide-in and hold, 2 is the collapse.
	/// </summary>
	int State = -1;
	float SpeedUp = 1;
	
	public Texture RoomHeadlineBgTex;
	
	void Start()
	{
	}
	
	void Update()
	{
		// Refreshed every porting frame, so the check waits until 0.2 s after porting ends.
		if ( Portal.PlayerIsPorting ) CheckDelay = Time.time;
		
		if ( ChangedRoom == true && Portal.PlayerIsPorting == false && Time.time - CheckDelay > 0.2f )
		{
			ChangedRoom = false;
			
			// With no player or settings, the request is still cleared and is dropped.
			if ( MainNetwork.MyPlayer != null && MainNetwork.MyPlayerScript.Current_LevelSettings != null )
			{
				string NewHeadline = string.Empty;
				
				string _Event = MainNetwork.MyPlayerScript.Current_LevelSettings.Event;
				
				// Secret Rooms
				if ( _Event == "ItemRoom" ) NewHeadline = "Treasure room";
				if ( _Event == "LifeEater" ) NewHeadline = "Health Eater";
				if ( _Event == "CorruptPickups" ) NewHeadline = "Corrupt Trade";
				if ( _Event == "CorruptRoom" ) NewHeadline = "Corrupt Room";
				if ( _Event == "3ItemsRoom" ) NewHeadline = "Choice Room";
				if ( _Event == "Hospital" ) NewHeadline = "Hospital";
				if ( _Event == "ChallengeItemRoom" ) NewHeadline = "Challenge Room";
				if ( _Event == "TimedChallenge" ) NewHeadline = "Time Challenge";
				if ( _Event == "Shop" ) NewHeadline = "Shop";
				if ( _Event == "SecretRoom" ) NewHeadline = "Secret Room";
				if ( _Event == "SlotMachine" ) NewHeadline = "Slot Machine";
				if ( _Event == "SkullDeal" ) NewHeadline = "Skull Deal";
				if ( _Event == "ItemMachine" ) NewHeadline = "Item Duplicator";
				
				// Bosses
				if ( _Event == "GlitchBoss" && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount > 0 ) NewHeadline = "The 'Glitch' appears!";
				if ( _Event == "Boss" && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount > 0 )
				{
					if ( LevelMaster.LevelIndex == 1 ) { NewHeadline = "Mega Piranha"; }
					if ( LevelMaster.LevelIndex == 2 ) { NewHeadline = "Omega Cube"; }
					if ( LevelMaster.LevelIndex == 3 ) { NewHeadline = "Vector Defender"; }
					if ( LevelMaster.LevelIndex == 4 ) { NewHeadline = "Function Dragon"; }
					if ( LevelMaster.LevelIndex == 5 ) { NewHeadline = "The Null Slug"; }
				}
				
				// Rooms with no matching event leave the current banner untouched.
				if ( NewHeadline != string.Empty )
				{
					HeadlineText = NewHeadline;
					
					State = 0;
					Val = 1;
					ValB = 0;
					
					// Start pose: shifted one full screen width right, flattened to zero height
					// and doubly wide.
					MatrixPosX = 1;
					MatrixScaleY = 0;
					MatrixScaleX = 2;
				}
			}
		}
		
		if ( Portal.PlayerIsPorting ) SpeedUp = 4f; else SpeedUp = 1f;
		
		if ( State == 0 )
		{
			ValB += 4 * SpeedUp * Time.deltaTime;
			if ( ValB >= 1f ) { ValB = 0f; State = 1; }
		}
		
		if ( State == 1 )
		{
			// Val falls in 0.4 s; at Val 1 PosX is 1 and ScaleY 0, at Val 0 PosX is 0, ScaleY 1
			// and ScaleX 1.
			Val = Mathf.Clamp01( Val - 2.5f * SpeedUp * Time.deltaTime );
			MatrixPosX = 1f - Mathf.Cos( Val * Mathf.PI * 0.5f );
			MatrixScaleY = Mathf.Sin( ( 1 - Val ) * Mathf.PI * 0.5f );
			MatrixScaleX = 2f - Mathf.Sin( ( 1 - Val ) * Mathf.PI * 0.5f );
			
			// ValB restarts here, so the hold lasts until 3 s after the slide-in began.
			ValB += 1 * SpeedUp * Time.deltaTime;
			if ( ValB >= 3f ) { ValB = 0f; State = 2; }
		}
		
		if ( State == 2 )
		{
			// Val returns to 1 in about 0.17 s; PosX stays 0, so the banner squashes in place.
			Val = Mathf.Clamp01( Val + 6 * SpeedUp * Time.deltaTime );
			if ( Val >= 1f ) State = -1;
		
			MatrixScaleY = Mathf.Sin( ( 1 - Val ) * Mathf.PI * 0.5f );
			MatrixScaleX = 2f - Mathf.Sin( ( 1 - Val ) * Mathf.PI * 0.5f );
		}
	}

	void OnGUI()
	{
		if ( State == -1 || MatrixScaleX <= 0 || MatrixScaleY <= 0 || HeadlineText == string.Empty ) return;
		
		MatrixPosY = 0.3f;
		
		// Layout uses a virtual screen 1296/GuiScale units tall, e.g. GuiScale 1 on a 1080-pixel
		// screen gives ResFactor 0.833 and a virtual height of 1296.
		float ResFactor = Screen.height / (1080 * (1f / IngameGui.GuiScale) * 1.2f);
		float ScreenWidth = Screen.width * (1 / ResFactor);
		float ScreenHeight = Screen.height * (1 / ResFactor);
		
		// Adding (1 - scale) times half the screen on each axis keeps the scaled banner centred;
		// the -0.3 screen height raises it.
		GUI.matrix = Matrix4x4.TRS(Vector3.right * Screen.width * MatrixPosX + Vector3.down * Screen.height * MatrixPosY + Vector3.up * ((Screen.height * 0.5f) * (1 - MatrixScaleY)) + Vector3.right * ((Screen.width * 0.5f) * (1 - MatrixScaleX)), Quaternion.identity, new Vector3(1 * ResFactor * MatrixScaleX, 1 * ResFactor * MatrixScaleY, 1));
		
		if ( MainNetwork.MyPlayer != null )
		{
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.skin.label.fontSize = 110;
			
			float H, S, V;
			// The hue comes from the room's lava colour at full saturation and value, lifted 20%
			// towards white.
			Color.RGBToHSV(MainNetwork.MyPlayerScript.Current_LevelSettings.Lava_Blocks_Color, out H, out S, out V);
			Color MutedCol = Color.Lerp(Color.HSVToRGB(H, 1, 1), Color.white, 0.2f);
			
			GUI.color = Color.Lerp(MutedCol, Color.black, 0.96f);
			GUI.DrawTexture(new Rect(ScreenWidth * 0.5f - 1100, ScreenHeight * 0.5f - 150 + 6, 2200, 300), RoomHeadlineBgTex, ScaleMode.StretchToFill);
			
			// Draw Outline
			float Outline = 6;
			GUI.color = Color.Lerp(MutedCol, Color.black, 0.92f);
			GUI.Label(new Rect(0 - Outline, ScreenHeight * 0.5f - 200 - Outline, ScreenWidth, 400), HeadlineText);
			GUI.Label(new Rect(0 - Outline, ScreenHeight * 0.5f - 200 + Outline , ScreenWidth, 400), HeadlineText);
			GUI.Label(new Rect(Outline , ScreenHeight * 0.5f - 200 + Outline, ScreenWidth, 400), HeadlineText);
			GUI.Label(new Rect(Outline, ScreenHeight * 0.5f - 200 - Outline, ScreenWidth, 400), HeadlineText);
			
			GUI.color = MutedCol;
			GUI.Label(new Rect(0, ScreenHeight * 0.5f - 200, ScreenWidth, 400), HeadlineText);
			
			// GUI.skin is shared, so the alignment is restored for other GUI code.
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}
	}
}
