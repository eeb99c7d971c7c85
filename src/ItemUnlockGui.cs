/*
 * Runs the end-of-run progress screen. GiveExp turns cleared rooms into points, fills the saved
 * Progress counter toward 100 and, on reaching it, raises ProgressLevel, resets Progress and
 * queues a random not-yet-unlocked item. Update animates the bar (State 0), then either holds it
 * (State 1) or unlocks the queued item and shows it (State 100), while OnGUI draws the panel that
 * matches State. When a phase's timer ends, DoStuff unlocks further queued items, hides the
 * object, or calls GiveExp again to spend leftover points.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemUnlockGui : MonoBehaviour
{

	/// <summary>
	/// Static queue of pending rewards, each an object array holding a tag and an item index; it is
	/// shared by all instances and outlives deactivation.
	/// </summary>
	public static List<object[]> NewUnlocks = new List<object[]>();
	
	public static int DoUnlockItem = -1;
	public static string DoUnlockChar = string.Empty;
	public static string DoUnlockAny = string.Empty;
	public static string DoUnlockAny_What = string.Empty;
	private string Unlock_StatText = string.Empty;
	private string Unlock_StatTextBlack = string.Empty;
	private string Unlock_Char = string.Empty;
	private Texture[] Unlock_CharAnim = new Texture[0];
	private string Unlock_Any = string.Empty;
	private string Unlock_Any_What = string.Empty;
	private Texture Unlock_Icon;
	private int Unlock_Rarity;
	public int bla = 0;
	public float bla2 = 0;
	
	/// <summary>
	/// OldProgress is the saved counter when the bar animation starts, NewProgress is its target
	/// capped at 100, and ProgressToSpend holds points left over for the next GiveExp call.
	/// </summary>
	public int OldProgress;
	public int NewProgress;
	public int ProgressToSpend;
	
	private Vector3 MatrixPos = Vector3.zero;
	private float ProgressAnim = 0;
	private float MatrixScaleValStartTime;
	/// <summary>
	/// 0 fills the bar, 1 holds the progress panel, and 100 shows the unlocked item panel.
	/// </summary>
	private int State;
	private float Timer;
	private float MatrixScaleX = 1;
	private float MatrixScaleY = 1;
	/// <summary>
	/// MatrixScaleVal decays from 1 to 0 over a third of a second after each phase starts and
	/// blends the X/Y wobble back to 1.
	/// </summary>
	private float MatrixScaleVal = 1;
	
	public int Unlock = -1;
	public Font _Font;
	public Texture whitePixel;
	public Texture FadeTex;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
		MatrixScaleVal = Mathf.Clamp01(MatrixScaleVal - (3.0f * Time.deltaTime));
		
		// Y wobbles between 0.9 and 1.8 and X between 1.0 and 1.3, five cycles a second and half a
		// cycle apart, until MatrixScaleVal reaches zero.
		MatrixScaleY = Mathf.Lerp(1.0f, 0.9f + (Mathf.SmoothStep(0.0f, 1.0f, Mathf.PingPong((Time.time - MatrixScaleValStartTime) * 10.0f, 1.0f)) * 0.9f), MatrixScaleVal);
		MatrixScaleX = Mathf.Lerp(1.0f, 1.0f + (Mathf.SmoothStep(0.0f, 1.0f, Mathf.PingPong(((Time.time - MatrixScaleValStartTime) * 10.0f) + 0.5f, 1.0f)) * 0.3f), MatrixScaleVal);
		
		if (State == 0)
		{
			Timer -= Time.deltaTime;
			if (Timer <= 0.0f)
			{
				// The bar fills at 25 points per second, so 10 points take 0.4 seconds.
				ProgressAnim += 25.0f * Time.deltaTime;
				if ((float)OldProgress + ProgressAnim >= (float)NewProgress)
				{
					// Clamps the last frame's overshoot so the bar stops exactly on NewProgress.
					ProgressAnim = NewProgress - OldProgress;
					
					if (NewProgress >= 100)
					{
						UnlockItem((int)NewUnlocks[0][1]);
						State = 100;
						Timer = 10.0f;
						MatrixScaleValStartTime = Time.time;
						MatrixScaleVal = 1.0f;
						GameObject GO_Audio = (GameObject)Instantiate(Resources.Load("Audio/Audio_ItemUnlock"), transform.position, Quaternion.identity);
						Destroy(GO_Audio, 10.0f);
						GO_Audio.GetComponent<AudioSource>().Play();
					}
					else
					{
						State = 1;
						Timer = 5.0f;
					}
				}
				
			}
		}
		
		// Shared countdown for the holding states: MatrixScaleX/Y fall from 1 to 0 during the last
		// eighth of a second (Timer 0.0625 gives 0.5), after which OnGUI draws nothing.
		if (State == 1 || State == 100 || State == 200 || State == 300 || State == 400)
		{
			Timer -= Time.deltaTime;
			if (Timer * 8.0f <= 1)
			{
				MatrixScaleY = Mathf.Clamp01(Timer * 8.0f);
				MatrixScaleX = Mathf.Clamp01(Timer * 8.0f);
			}
			if (Timer <= 0.0f)
			{
				// DoStuff runs every frame while Timer stays at or below zero, until GiveExp
				// changes State or the object is deactivated.
				DoStuff();
			}
		}
		
	}
	
	void OnGUI()
	{
		
		if (MatrixScaleX <= 0.0f || MatrixScaleY <= 0.0f)
		{
			return;
		}
		
		MatrixPos.x = Screen.width * 0.5f;
		MatrixPos.y = Screen.height * 0.25f;
		
		GUI.depth = -22;
		// Layout uses a virtual screen 1080 units high, and scaleWidth and scaleHeight are the
		// screen size in those units.
		float scale = Screen.height / 1080.0f;
		float scaleWidth = Screen.width * (1.0f / scale);
		float scaleHeight = Screen.height * (1.0f / scale);
		
		// The matrix scale is only the resolution factor. MatrixScaleX/Y move the origin instead:
		// down by up to half the screen height and right by up to half its width as they fall to
		// 0, and up or left while the wobble exceeds 1.
		GUI.matrix = Matrix4x4.TRS(MatrixPos + (Vector3.up * (Screen.height * 0.5f * (1 - MatrixScaleY))) + (Vector3.right * (Screen.width * 0.5f * (1 - MatrixScaleX))), Quaternion.identity, new Vector3(1.0f * scale, 1.0f * scale, 1.0f));
		GUI.skin.font = _Font;
		
		if (State == 0 || State == 1)
		{
			GUI.color = new Color(0f, 0f, 0f, 0.5f);
			// With the origin at half the width and a quarter of the height, x = scaleWidth*0.5 -
			// 400 places a 400-wide panel at the right edge, and y = scaleHeight*0.5 centres it
			// near three quarters of the screen height.
			GUI.DrawTexture(new Rect((scaleWidth * 0.5f) - 400.0f + 2.0f, (scaleHeight * 0.5f) - 75.0f, 400.0f, 150.0f), FadeTex, ScaleMode.StretchToFill);
			int offy = -13;
			GUI.skin.label.fontSize = 50;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
			// Four dark copies offset diagonally by 4 units, then the light label on top, give the
			// text an outline; the same pattern is used below.
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f - 4.0f, (scaleHeight * 0.5f) - 75.0f + offy - 4.0f, 400.0f, 100.0f), "Progress");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f + 4.0f, (scaleHeight * 0.5f) - 75.0f + offy + 4.0f, 400.0f, 100.0f), "Progress");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f + 4.0f, (scaleHeight * 0.5f) - 75.0f + offy - 4.0f, 400.0f, 100.0f), "Progress");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f - 4.0f, (scaleHeight * 0.5f) - 75.0f + offy + 4.0f, 400.0f, 100.0f), "Progress");
			GUI.color = Color.white * 0.9f;
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f, (scaleHeight * 0.5f) - 75.0f + offy, 400.0f, 100.0f), "Progress");
			GUI.skin.label.alignment = TextAnchor.UpperLeft;

			
			
			GUI.color = new Color(1f, 1f, 1f, 0.3f);
			// Draws a pale frame, a dark inset, then a fill whose hue cycles every 2.5 seconds and
			// whose width maps 0 to 100 points onto 0 to 300 units, so 50 points gives 150.
			GUI.DrawTexture(new Rect((scaleWidth * 0.5f) - 200.0f - 150.0f - 6.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy - 6.0f, 312.0f, 72.0f), whitePixel, ScaleMode.StretchToFill);
			GUI.color = new Color(0.03f, 0.03f, 0.03f, 0.8f);
			GUI.DrawTexture(new Rect((scaleWidth * 0.5f) - 200.0f - 150.0f - 3.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy - 3.0f, 306.0f, 66.0f), whitePixel, ScaleMode.StretchToFill);
			GUI.color = Color.HSVToRGB(Mathf.Repeat(Time.time * 0.4f, 1.0f), 1.0f, 1.0f);
			GUI.DrawTexture(new Rect((scaleWidth * 0.5f) - 200.0f - 150.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy, Mathf.Lerp(0.0f, 300.0f, ((float)OldProgress + ProgressAnim) / 100.0f), 60.0f), whitePixel, ScaleMode.StretchToFill);
			GUI.skin.label.fontSize = 50;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f - 4.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy - 4.0f, 400.0f, 60.0f), Mathf.Round((float)OldProgress + ProgressAnim).ToString() + "/100");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f + 4.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy + 4.0f, 400.0f, 60.0f), Mathf.Round((float)OldProgress + ProgressAnim).ToString() + "/100");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f + 4.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy - 4.0f, 400.0f, 60.0f), Mathf.Round((float)OldProgress + ProgressAnim).ToString() + "/100");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f - 4.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy + 4.0f, 400.0f, 60.0f), Mathf.Round((float)OldProgress + ProgressAnim).ToString() + "/100");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f - 4.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy, 400.0f, 60.0f), Mathf.Round((float)OldProgress + ProgressAnim).ToString() + "/100");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f + 4.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy, 400.0f, 60.0f), Mathf.Round((float)OldProgress + ProgressAnim).ToString() + "/100");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy - 4.0f, 400.0f, 60.0f), Mathf.Round((float)OldProgress + ProgressAnim).ToString() + "/100");
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy + 4.0f, 400.0f, 60.0f), Mathf.Round((float)OldProgress + ProgressAnim).ToString() + "/100");
			GUI.color = Color.white * 0.9f;
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f, (scaleHeight * 0.5f) - 30.0f + 31.0f + offy, 400.0f, 60.0f), Mathf.Round((float)OldProgress + ProgressAnim).ToString() + "/100");
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}
		
		if (State == 100 || State == 200)
		{
			//New Item Unlocked!
			GUI.skin.label.fontSize = 0;
			// Measures the stat text at the default font size and a 400-unit width so the backdrop
			// grows by its height.
			float YOffsetStats = GUI.skin.label.CalcHeight(new GUIContent(Unlock_StatText), 400.0f);
			GUI.color = new Color(0f, 0f, 0f, 0.5f);
			GUI.DrawTexture(new Rect((scaleWidth * 0.5f) - 400.0f + 2.0f, ((scaleHeight * 0.5f) - 200.0f), 400.0f, 292.0f + YOffsetStats), FadeTex, ScaleMode.StretchToFill);
			
			int offy = -10;
			GUI.skin.label.fontSize = 60;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			string TextThingie = "New Item\nUnlocked!";
			GUI.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f - 4.0f, (scaleHeight * 0.5f) - 75.0f - 91.0f - 16.0f + offy - 4.0f, 400.0f, 100.0f), TextThingie);
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f + 4.0f, (scaleHeight * 0.5f) - 75.0f - 91.0f - 16.0f + offy + 4.0f, 400.0f, 100.0f), TextThingie);
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f + 4.0f, (scaleHeight * 0.5f) - 75.0f - 91.0f - 16.0f + offy - 4.0f, 400.0f, 100.0f), TextThingie);
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f - 4.0f, (scaleHeight * 0.5f) - 75.0f - 91.0f - 16.0f + offy + 4.0f, 400.0f, 100.0f), TextThingie);
			GUI.color = Color.Lerp(Color.white * 0.9f, Color.white, Mathf.PingPong(Time.time * 1.0f, 1.0f));
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f, (scaleHeight * 0.5f) - 75.0f - 91.0f - 16.0f + offy, 400.0f, 100.0f), TextThingie);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			
			float numify = ((float)Unlock_Icon.width / (float)Unlock_Icon.height);
			// Icon height is 150 units and pulses to 165 near the peak of each PingPong cycle,
			// about once every 1.45 seconds.
			int button_aspectW = 150 + (Mathf.RoundToInt(15.0f * (Mathf.SmoothStep(0.0f, 1.0f, Mathf.Clamp01(-3.0f + Mathf.PingPong(Time.time * 5.5f, 4.0f))))));
			Matrix4x4 matrixBackup2 = GUI.matrix;
			// Tilts the icon back and forth between -7.5 and 7.5 degrees; the matrix is saved
			// first so the stat text below is drawn upright.
			GUIUtility.RotateAroundPivot((-0.5f + Mathf.SmoothStep(0.0f, 1.0f, Mathf.PingPong(Time.time * 1.3f, 1.0f))) * 15.0f, new Vector2(Screen.width - (400 * scale * 0.5f), (Screen.height * 0.75f) + (offy * scale)));
			Color ColorMelt = (Color.black);
			// Rarity picks the glow colour, and values other than 0, 1, 2, 10 and 20 stay black.
			if (Unlock_Rarity == 0)
			{
				ColorMelt = new Color(0.68235294117f, 0.74509803921f, 0.79607843137f);
			}
			if (Unlock_Rarity == 1)
			{
				ColorMelt = new Color(0.0f, 0.78431372549f, 0.06666666666f);
			}
			if (Unlock_Rarity == 2)
			{
				ColorMelt = new Color(1.0f, 0.0f, 0.0f);
			}
			if (Unlock_Rarity == 10)
			{
				ColorMelt = new Color(0.84705882352f, 0.43921568627f, 0.0f);
			}
			if (Unlock_Rarity == 20)
			{
				ColorMelt = new Color(0.81960784313f, 0.0f, 1.0f);
			}
			Vector2 offvector2;
			// Rarity above 0 adds a coloured halo of 16 icon copies on a 10-unit circle, drawn
			// under the dark 7-unit ring that follows.
			if (Unlock_Rarity > 0)
			{
				GUI.color = ColorMelt;
				for (int i = 16; i > 0; i--)
				{
					offvector2 = Quaternion.Euler(0.0f, 0.0f, 360.0f * ((float)i / 16)) * Vector3.up * 10.0f;
					GUI.DrawTexture(new Rect((scaleWidth * 0.5f) - 200.0f - (button_aspectW * numify * 0.5f) + offvector2.x, (scaleHeight * 0.5f) - (button_aspectW * 0.5f) + offy + offvector2.y, button_aspectW * numify, button_aspectW), Unlock_Icon, ScaleMode.StretchToFill);
				}
			}
			GUI.color = new Color(0.1f, 0.1f, 0.1f, 1);
			for (int i = 16; i > 0; i--)
			{
				offvector2 = Quaternion.Euler(0.0f, 0.0f, 360.0f * ((float)i / 16)) * Vector3.up * 7.0f;
				GUI.DrawTexture(new Rect((scaleWidth * 0.5f) - 200.0f - (button_aspectW * numify * 0.5f) + offvector2.x, (scaleHeight * 0.5f) - (button_aspectW * 0.5f) + offy + offvector2.y, button_aspectW * numify, button_aspectW), Unlock_Icon, ScaleMode.StretchToFill);
			}
			GUI.color = ColorMelt;
			GUI.color = Color.Lerp(GUI.color, Color.grey, 0.1f);
			// Color.Lerp clamps its factor, and this factor is negative until PingPong exceeds
			// 0.8, so each of these two lines flashes the icon toward white only near its peak, by
			// at most 0.8.
			GUI.color = Color.Lerp(GUI.color, Color.white, (-4.0f + Mathf.PingPong(Time.time * 0.4f, 1.0f) * 5.0f) * 0.8f);
			GUI.color = Color.Lerp(GUI.color, Color.white, (-4.0f + Mathf.PingPong(Time.time * 1.2f, 1.0f) * 5.0f) * 0.8f);
			GUI.DrawTexture(new Rect((scaleWidth * 0.5f) - 200.0f - (button_aspectW * numify * 0.5f), (scaleHeight * 0.5f) - (button_aspectW * 0.5f) + offy, button_aspectW * numify, button_aspectW), Unlock_Icon, ScaleMode.StretchToFill);
			GUI.matrix = matrixBackup2;
			
			GUI.skin.label.fontSize = 0;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
			// Sixteen dark copies of the black stat text on a 3-unit circle outline the white stat
			// text drawn after them.
			for (int i = 16; i > 0; i--)
			{
				offvector2 = Quaternion.Euler(0.0f, 0.0f, 360.0f * ((float)i / 16)) * Vector3.up * 3.0f;
				GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f + offvector2.x, (scaleHeight * 0.5f) - 75.0f + 152.0f + 16.0f + offy + offvector2.y, 400.0f, 1000.0f), Unlock_StatTextBlack);
			}
			GUI.color = Color.white;
			GUI.Label(new Rect((scaleWidth * 0.5f) - 400.0f, (scaleHeight * 0.5f) - 75.0f + 152.0f + 16.0f + offy, 400.0f, 1000.0f), Unlock_StatText);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}

		
	}
	
	/// <summary>
	/// Called when a holding state's timer ends; queued rewards are handled before anything else.
	/// </summary>
	void DoStuff()
	{
		
		if (NewUnlocks.Count > 0)
		{
			if ((string)NewUnlocks[0][0] == "UnlockItem")
			{
				UnlockItem((int)NewUnlocks[0][1]);
				return;
			}
		}
		
		// While some player is still alive the screen just hides; once all are dead, leftover
		// points are spent by another GiveExp pass.
		if (MainNetwork.AllPlayersDead == false)
		{
			gameObject.SetActive(false);
		}
		else
		{
			GiveExp();
		}
		
	}

	void UnlockItem(int _ItemID)
	{
		print("unlock item");
		// The queue head is removed before use, so callers must pass the id from NewUnlocks[0], as
		// both callers in this class do.
		NewUnlocks.RemoveAt(0);

		List<int> ItemIDs_Unlocked = ItemList.Load_UnlockedItems();
		ItemIDs_Unlocked.Add(_ItemID);
		ItemList.Save_UnlockedItems(ItemIDs_Unlocked);
		PlayerPrefs.SetInt("NewUnlocked" + _ItemID.ToString(), 1);

		Unlock_Icon = (Texture)ItemList.Items[_ItemID]["IconTex"];
		Unlock_Rarity = (int)ItemList.Items[_ItemID]["Rarity"];
		// Builds the white stat text and its black outline copy from the same item, differing only
		// in the last argument.
		Unlock_StatText = ItemList.GetStatText(_ItemID, 1.1f, 0f);
		Unlock_StatTextBlack = ItemList.GetStatText(_ItemID, 1.1f, 1f);
	}
	
	void GiveExp()
	{
		
		ProgressAnim = 0;
		
		if (MainNetwork.RoomsCleared > 0 || ProgressToSpend > 0)
		{
			
			// Each cleared room is worth 8 points, and the room count is consumed so it is not
			// counted twice.
			ProgressToSpend += (MainNetwork.RoomsCleared * 8);
			MainNetwork.RoomsCleared = 0;
			
			if (ProgressToSpend > 0)
			{
				//make list of locked items
				List<int> ItemIDs_Locked = new List<int>();
				// An item id is its index in ItemList.Items, and an item counts as lockable when
				// its definition has a Locked key, whatever that key's value.
				int ItemDefinition = 0;
				foreach (Dictionary<string, object> _ItemDefinition in ItemList.Items)
				{
					if (_ItemDefinition.ContainsKey("Locked") == true)
					{
						ItemIDs_Locked.Add(ItemDefinition);
					}
					ItemDefinition += 1;
				}
				//End make list
				
				//make list of unlocked items
				List<int> ItemIDs_Unlocked = ItemList.Load_UnlockedItems();
				//End make
				
				//make new list and add only valid items there
				List<int> ItemIDs_UnLocked_and_NotUnlocked = new List<int>();
				foreach (int i in ItemIDs_Locked)
				{
					if (ItemIDs_Unlocked.Contains(i) == false)
					{
						ItemIDs_UnLocked_and_NotUnlocked.Add(i);
					}
				}
				//End make new
		
				if (ItemIDs_UnLocked_and_NotUnlocked.Count > 0)
				{
					// Example: a saved 90 plus 24 points gives NewProgress 100 and leaves 14 for
					// the next pass, which starts again from the saved 0.
					OldProgress = ES3.Load<int>("Progress", MainNetwork._ES3Settings);
					NewProgress = OldProgress;
					while (NewProgress < 100 && ProgressToSpend > 0)
					{
						NewProgress += 1;
						ProgressToSpend -= 1;
					}
					// Progress is saved here only below 100; at 100 it is reset to 0 further down
					// instead.
					if (NewProgress < 100)
					{
						ES3.Save("Progress", (int)NewProgress, MainNetwork._ES3Settings);
						print("Just Adding ProgressPoints...");
					}
					
					//if needed start item unlock clip if not continue to next
					if (NewProgress >= 100)
					{
						//Unlock item
						int NewLevel = ES3.Load<int>("ProgressLevel", MainNetwork._ES3Settings) + 1;
						print("Reached New Level: " + NewLevel);
						ES3.Save("ProgressLevel", (int)NewLevel, MainNetwork._ES3Settings);
						
						ES3.Save("Progress", 0, MainNetwork._ES3Settings);
						
						List<object> NewReward = new List<object>();
						NewReward.Add("UnlockItem");
						// The reward is a random id among the lockable items not yet unlocked.
						NewReward.Add(ItemIDs_UnLocked_and_NotUnlocked[Random.Range(0, ItemIDs_UnLocked_and_NotUnlocked.Count)]);
						NewUnlocks.Add(NewReward.ToArray());
					}

					State = 0;
					Timer = 1.4f;
					MatrixScaleValStartTime = Time.time;
					MatrixScaleVal = 1.0f;
					
				}
				else
				{
					// When every lockable item is already unlocked, the points stay in
					// ProgressToSpend and the screen hides.
					gameObject.SetActive(false);
				}
				//End Points
			}
			else
			{
				gameObject.SetActive(false);
			}
			//End ProgressToSpend>0
		}
		else
		{
			gameObject.SetActive(false);
		}

	}
	
	void OnDisable()
	{
	}
	
}
