/*
 * Queues unlock announcements and shows them one at a time in an animated on-screen panel. Other
 * code appends object arrays to the static NewUnlocks queue. When nothing is showing, Update pops
 * the oldest entry and sends it to UnlockItem, UnlockChar or UnlockRandomSkin. Each of these saves
 * the unlock, fills the display fields, sets State and Timer and restarts the pop-in. OnGUI draws
 * the panel that matches State. Update counts Timer down, shrinks the panel, then resets State to
 * 0 so the next entry can be shown. GiveExp turns cleared rooms into progress points and shows a
 * progress bar as State 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockManager : MonoBehaviour {
	/// <summary>
	/// Each entry is { kind string, value, optional challenge name }, handled first in, first out.
	/// The value must be an int for "UnlockItem" and a string for "UnlockChar", or the cast in
	/// Update throws. An entry with any other kind is removed and shows nothing.
	/// </summary>
	public static List<object[]> NewUnlocks = new List<object[]>();

	// Unlock state:
	// 0 = nothing, waiting for unlock
	// 1 = progress spend showup
	// 100 = item unlocked
	// 200 = char unlocked
	// 300 = text unlocked
	private int State = 0; // Unlocks are looped in drawn 2D GUI

	// Member Variables
	private float Timer = 0f;

	// Debug
	public int bla = 0;

	// Give player progress
	public int ProgressToSpend = 0;

	private int OldProgress; // Value before Progress gets updated below.
	private int NewProgress; // Updated ProgressValue, will animate from Old -> New
	private float ProgressAnim; // Range (0 ... 1)

	/// <summary>
	/// Rebuilt in every OnGUI call as the screen anchor and used as the translation part of the GUI
	/// matrix.
	/// </summary>
	private Vector3 MatrixPos = Vector3.zero;
	/// <summary>
	/// Scale per axis applied to the whole panel through the GUI matrix; 1 is normal size.
	/// </summary>
	private float MatrixScaleX = 1f;
	private float MatrixScaleY = 1f;
	/// <summary>
	/// Pop-in strength: set to 1 when a display starts and decayed to 0 by Update.
	/// </summary>
	private float MatrixScaleVal = 1f;
	/// <summary>
	/// Time origin for the wobble phase of the pop-in.
	/// </summary>
	private float MatrixScaleValStartTime = 0f;

	// Item
	private Texture ItemUnlock_Icon;
	/// <summary>
	/// Selects the icon tint and glow in OnGUI.
	/// </summary>
	private int ItemUnlock_Rarity;
	/// <summary>
	/// The two stat texts come from the same GetStatText call and differ only in its last argument;
	/// the Black one is drawn as the outline behind the other.
	/// </summary>
	private string ItemUnlock_StatText = string.Empty;
	private string ItemUnlock_StatTextBlack = string.Empty;

	// Char
	private string CharUnlock_Name = string.Empty;
	/// <summary>
	/// Animation frames for the character panel, filled by UnlockChar.
	/// </summary>
	private Texture[] CharUnlock_Anim = new Texture[]{};

	// Text
	private string TextUnlock_Title = string.Empty; // This text it title above Name
	private string TextUnlock_Name = string.Empty; // Name, like if it is weapon skin, ignore title, title is only if it makes a new NAME type.

	// Challenge text
	private string ChallengeUnlock = string.Empty;

	// Inspector Assets
	public Font _Font;
	public Texture whitePixel;
	public Texture FadeTex;

	void Start () {
	}

	/// <summary>
	/// The pop-in math runs every frame, even when nothing is shown, but has no effect until a
	/// display resets MatrixScaleVal.
	/// </summary>
	void Update () {
		// Pop in
		MatrixScaleVal = Mathf.Clamp01(MatrixScaleVal - 3f * Time.deltaTime);
		// The PingPong input runs at 10 per second with a period of 2, so there is one bounce
		// every 0.2 s. At full strength Y moves between 0.9 and 1.8 and X between 1 and 1.3. X is
		// offset by half a phase: at elapsed 0, Y = 0.9 and X = 1 + 0.5 * 0.3 = 1.15.
		MatrixScaleY = Mathf.Lerp(1f, 0.9f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong((Time.time - MatrixScaleValStartTime) * 10f, 1f)) * 0.9f, MatrixScaleVal);
		MatrixScaleX = Mathf.Lerp(1f, 1f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong((Time.time - MatrixScaleValStartTime) * 10f + 0.5f, 1f)) * 0.3f, MatrixScaleVal);

		// Next unlock: { what, value, challenge accomplished (optional) }
		if (State == 0 && NewUnlocks.Count > 0) {
			object[] Unlock = NewUnlocks[0];
			// The entry is removed before it is handled, so it is never retried.
			NewUnlocks.RemoveAt(0);
			ChallengeUnlock = (Unlock.Length > 2) ? (string)Unlock[2] : string.Empty;
			if ((string)Unlock[0] == "UnlockItem") UnlockItem((int)Unlock[1]);
			if ((string)Unlock[0] == "UnlockChar") UnlockChar((string)Unlock[1]);
			if ((string)Unlock[0] == "UnlockRandomSkin") UnlockRandomSkin();
		}

		// Shown until the time is up, then shrink out
		if (State != 0) {
			Timer -= Time.deltaTime;
			// During the last 1/8 s the scale is replaced by Timer * 8, which overrides the pop-in
			// values set above. For example, Timer 0.0625 gives scale 0.5.
			if (Timer * 8f <= 1f) {
				MatrixScaleY = Mathf.Clamp01(Timer * 8f);
				MatrixScaleX = Mathf.Clamp01(Timer * 8f);
			}
			// Resetting to 0 hides OnGUI's drawing and frees the queue for the next frame.
			if (Timer <= 0f) {
				State = 0;
			}
		}
	}

	// Give experience
	void GiveExp () {
		// Reset progress anim
		ProgressAnim = 0f;

		// Reset rooms cleared (Progress to spend is spent)
		ProgressToSpend = ProgressToSpend + MainNetwork.RoomsCleared * 9;
		// Cleared rooms are zeroed once converted (9 points each) so they are not counted again.
		MainNetwork.RoomsCleared = 0;

		// No need for unlock count if zero
		if (ProgressToSpend > 0) { // Too little to make anything?
			// Find locked unlocked items
			List<int> Locked = new List<int>();
			// i tracks the position in ItemList.Items, so Locked holds item indices, the same IDs
			// UnlockItem takes. Candidates have a "Locked" key and no "DontUnlockExp" key.
			int i = 0;
			foreach (Dictionary<string, object> Item in ItemList.Items) {
				if (Item.ContainsKey("Locked") && !Item.ContainsKey("DontUnlockExp")) {
					Locked.Add(i);
				}
				i ++;
			}

			// Find and remove all unlocked items from 'Locked'
			List<int> Unlocked = ItemList.Load_UnlockedItems();
			// Locked2 keeps only candidates not already in the saved unlocked list.
			List<int> Locked2 = new List<int>();
			foreach (int LockedNum in Locked) {
				if (!Unlocked.Contains(LockedNum)) {
					Locked2.Add(LockedNum);
				}
			}

			// Find out how many stars to spend, and what they'll be spent on (complete items)
			if (Locked2.Count > 0) { // If there is still an item to unlock
				// Add tokens progress
				OldProgress = ES3.Load<int>("Progress", MainNetwork._ES3Settings);
				// Progress is stored on a 0 to 100 scale under the ES3 key "Progress".
				NewProgress = OldProgress;
				// Moves points one at a time until 100 is reached or none are left. For example,
				// Old 95 with 18 to spend gives New 100 and leaves 13 in ProgressToSpend for a
				// later call.
				while (NewProgress < 100 && ProgressToSpend > 0) {
					NewProgress ++;
					ProgressToSpend --;
				}
				if (NewProgress < 100) {
					ES3.Save<int>("Progress", NewProgress, MainNetwork._ES3Settings);
					print("Just Adding ProgressPoints...");
				}
				// Reaching 100 raises "ProgressLevel" by one and saves Progress as 0. OldProgress
				// and NewProgress keep their values for the bar.
				if (NewProgress >= 100) {
					print ("Reached New Level: " + (ES3.Load<int>("ProgressLevel", MainNetwork._ES3Settings) + 1));
					ES3.Save<int>("ProgressLevel", ES3.Load<int>("ProgressLevel", MainNetwork._ES3Settings) + 1, MainNetwork._ES3Settings);
					ES3.Save<int>("Progress", 0, MainNetwork._ES3Settings);
				}

				// Show things
				State = 1;
				// The progress panel shows for 5 s, with the pop-in restarted.
				Timer = 5f;
				MatrixScaleValStartTime = Time.time;
				MatrixScaleVal = 1f;
			}else{
				// With no item left to unlock, the gathered points are discarded.
				ProgressToSpend = 0;
			}
		}
	}

	// Unlock an item at random
	void UnlockRandomItem () {
		// Find locked unlocked items
		List<int> Locked = new List<int>();
		// Same candidate search as in GiveExp: item indices that are locked and have not yet been
		// unlocked.
		int i = 0;
		foreach (Dictionary<string, object> Item in ItemList.Items) {
			if (Item.ContainsKey("Locked") && !Item.ContainsKey("DontUnlockExp")) {
				Locked.Add(i);
			}
			i ++;
		}

		// Find and remove all unlocked items from 'Locked'
		List<int> Unlocked = ItemList.Load_UnlockedItems();
		List<int> Locked2 = new List<int>();
		foreach (int LockedNum in Locked) {
			if (!Unlocked.Contains(LockedNum)) {
				Locked2.Add(LockedNum);
			}
		}

		if (Locked2.Count > 0) {
			// Random.Range with int arguments excludes the upper bound, so each index in Locked2
			// is equally likely.
			UnlockItem(Locked2[Random.Range(0, Locked2.Count)]);
		}else{
			// Nothing is displayed and State is left unchanged.
			print ("No item left to unlock");
		}
	}

	// Unlock item
	void UnlockItem (int _ItemID) {
		// Load unlocked items
		List<int> Unlocked = ItemList.Load_UnlockedItems();

		// Add new unlock to list
		if (!Unlocked.Contains(_ItemID)) { // Not already unlocked
			if (!Unlocked.Contains(_ItemID)) { // Save new unlock
				// The ID is added to the list from ItemList and saved back before the display
				// fields are filled.
				Unlocked.Add(_ItemID);
				ItemList.Save_UnlockedItems(Unlocked);
			}

			// Unlock stuff
			ItemUnlock_Icon = (Texture)ItemList.Items[_ItemID]["IconTex"];
			// _ItemID must be a valid index into ItemList.Items, and that entry must hold an
			// "IconTex" Texture and an int "Rarity", or the casts throw.
			ItemUnlock_Rarity = (int)ItemList.Items[_ItemID]["Rarity"];
			ItemUnlock_StatText = ItemList.GetStatText(_ItemID, 1.1f, 0f);
			ItemUnlock_StatTextBlack = ItemList.GetStatText(_ItemID, 1.1f, 1f);
			// Sets a PlayerPrefs flag to 1 under "NewUnlocked" plus the item ID.
			PlayerPrefs.SetInt("NewUnlocked" + _ItemID.ToString(), 1);

			// Show things
			State = 100;
			// Item and character panels show for 10 s; skins show for 7 s.
			Timer = 10f;
			MatrixScaleValStartTime = Time.time;
			MatrixScaleVal = 1f;

			// Play unlock sound / audio
			GameObject Aud = (GameObject)Instantiate (Resources.Load ("Audio/Audio_ItemUnlock"), this.transform.position, Quaternion.identity);
			// Destruction is scheduled 10 s ahead before playback starts. The loaded prefab must
			// carry an AudioSource.
			Destroy (Aud, 10f); // Destroy after time
			Aud.GetComponent<AudioSource>().Play();
		}
	}

	// Unlock char
	void UnlockChar (string _Char) {
		// Load unlocked items (and save new)
		List<string> Unlocked = ES3.Load<List<string>>("UnlockedChars_V2", new List<string>(), MainNetwork._ES3Settings);

		// Add new unlock
		if (!Unlocked.Contains(_Char)) {
			// Save new unlocks
			if (!Unlocked.Contains(_Char)) {
				// The character list is stored under "UnlockedChars_V2", and the load above falls
				// back to an empty list when the key is absent.
				Unlocked.Add(_Char);
				ES3.Save<List<string>>("UnlockedChars_V2", Unlocked, MainNetwork._ES3Settings);
			}

			// Load unlock assets
			Object[] AnimArray = Resources.LoadAll("MapPlayerAnim/" + _Char, typeof(Texture));
			// Resources.LoadAll returns Object[], so the frames are copied into a Texture[] in the
			// order Resources returns them, from MapPlayerAnim/<character>.
			Texture[] Anim = new Texture[AnimArray.Length];
			for (int i=0; i < AnimArray.Length; i++) {
				Anim[i] = (Texture) AnimArray[i];
			}

			// Unlock stuff
			CharUnlock_Name = "<size=70>"+_Char+"</size>";
			CharUnlock_Anim = Anim;
			// Sets a PlayerPrefs flag under "NewUnlockedChar" plus the character string.
			PlayerPrefs.SetInt("NewUnlockedChar" + _Char, 1);

			// Show things
			State = 200;
			Timer = 10f;
			MatrixScaleValStartTime = Time.time;
			MatrixScaleVal = 1f;

			// Play unlock sound / audio
			GameObject Aud = (GameObject)Instantiate (Resources.Load ("Audio/Audio_ItemUnlock"), this.transform.position, Quaternion.identity);
			Destroy (Aud, 10f); // Destroy after time
			Aud.GetComponent<AudioSource>().Play();
		}
	}

	// Unlock random skin
	void UnlockRandomSkin () {
		// Find unlocked skins
		List<string> Unlocked = ES3.Load<List<string>>("UnlockedSkins", MainNetwork._ES3Settings);

		// Find all skins
		List<Object> AllSkins = new List<Object>(Resources.LoadAll("Materials/PlayerSkins", typeof(Material)));

		// Find random Skin
		string NewSkin = string.Empty;
		// Sampling without replacement: a random skin is tried, and if it is already unlocked or
		// its name contains "Level", it is removed and another is tried. The loop ends when a skin
		// is found or the list is empty, so it runs at most once per loaded skin.
		while (AllSkins.Count > 0 && NewSkin == string.Empty) {
			int RndIndex = Random.Range(0, AllSkins.Count);
			if (!Unlocked.Contains(AllSkins[RndIndex].name) && !AllSkins[RndIndex].name.Contains("Level")) {
				NewSkin = AllSkins[RndIndex].name;
			}else{
				AllSkins.RemoveAt(RndIndex);
			}
		}

		// Unlock Skin
		if (NewSkin != string.Empty) {
			// Save new unlocks
			Unlocked.Add(NewSkin);
			// The chosen material name is added and saved back under "UnlockedSkins".
			ES3.Save<List<string>>("UnlockedSkins", Unlocked, MainNetwork._ES3Settings);

			// Unlock stuff
			TextUnlock_Title = "Skin";
			// The skin panel shows Title as the heading and the material name below it.
			TextUnlock_Name = NewSkin;
			PlayerPrefs.SetInt("NewUnlockedSkin" + NewSkin, 1);

			// Show things
			State = 300;
			// If no skin qualifies, none of this runs and State stays 0.
			Timer = 7f;
			MatrixScaleValStartTime = Time.time;
			MatrixScaleVal = 1f;

			// Play unlock sound / audio
			GameObject Aud = (GameObject)Instantiate (Resources.Load ("Audio/Audio_ItemUnlock"), this.transform.position, Quaternion.identity);
			Destroy (Aud, 10f); // Destroy after time
			Aud.GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Unity may call OnGUI several times per frame, once per GUI event, so every drawing step runs
	/// again on each call.
	/// </summary>
	void OnGUI () {
		// Don't draw if no unlock for too
		if (State == 0)
			return;

		// Setup GUI Variables
		MatrixPos.x = Screen.width * 0.5f;
		// Anchor at the horizontal centre and a quarter of the way down the screen.
		MatrixPos.y = Screen.height * 0.25f;
		// A lower GUI.depth is drawn on top of OnGUI scripts with a higher depth.
		GUI.depth = -22;

		// Setup resolution variables
		float ScreenResMD = Screen.height / 1080f;
		// Layout uses a virtual screen 1080 units high. At 1920x1080 the factor is 1; at 1280x720
		// it is 0.667, giving Width 1920 and Height 1080.
		float Width = Screen.width * (1f / ScreenResMD);
		float Height = Screen.height * (1f / ScreenResMD);

		// Setup Matrix
		GUI.matrix = Matrix4x4.TRS(MatrixPos + Vector3.up * Screen.height * 0.5f * (1f - MatrixScaleY) + Vector3.right * Screen.width * 0.5f * (1f - MatrixScaleX), Quaternion.identity, new Vector3(1f * ScreenResMD * MatrixScaleX, 1f * ScreenResMD * MatrixScaleY, 1f));
		GUI.skin.font = _Font;

		// Progress
		if (State == 1) {
			// Darker background (maybe replace @ 'bottom' too)
			GUI.color = new Color(0,0,0,0.5f);
			// Half-transparent black panel behind the heading and bar.
			GUI.DrawTexture(new Rect(Width * 0.5f - 400f +2, Height * 0.5f - 75f, 400f, 150f), FadeTex);

			// Progress
			int yPos = -13; 
			GUI.skin.label.fontSize = 50;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.color = new Color(0.1f,0.1f,0.1f, 1f);
			// Four dark copies offset 4 units diagonally, then the light label on top, make an
			// outline; the other headings use the same pattern.
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f + yPos - 4f, 400f, 100f), "Progress");
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f + yPos + 4f, 400f, 100f), "Progress");
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f + yPos - 4f, 400f, 100f), "Progress");
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f + yPos + 4f, 400f, 100f), "Progress");
			GUI.color = Color.white * 0.9f;	GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 75f + yPos, 400f, 100f), "Progress");
			// GUI.skin is shared, so alignment and font size changes persist into later labels
			// unless reset.
			GUI.skin.label.alignment = TextAnchor.UpperLeft;

			// Progress bar
			GUI.color = new Color(1f,1f,1f, 0.3f);
			// The bar frame is a 312x72 outer rim and a 306x66 dark inner box, each inset by 3
			// units around the 300x60 fill.
			GUI.DrawTexture(new Rect(Width * 0.5f - 200f - 150f - 6f, Height * 0.5f - 30f + 31f + yPos - 6f, 312f, 72f), whitePixel);
			GUI.color = new Color(0.03f,0.03f,0.03f, 0.8f);
			GUI.DrawTexture(new Rect(Width * 0.5f - 200f - 150f - 3f, Height * 0.5f - 30f + 31f + yPos - 3f, 306f, 66f), whitePixel);
			// The fill hue cycles once every 2.5 s.
			GUI.color = Color.HSVToRGB((Time.time * 0.4f) % 1f, 1f, 1f);
			// Fill width is 300 * (OldProgress + ProgressAnim) / 100; for example, 40 gives 120.
			// Mathf.Lerp clamps, so values over 100 stay at 300.
			GUI.DrawTexture(new Rect(Width * 0.5f - 200f - 150f, Height * 0.5f - 30f + 31f + yPos, Mathf.Lerp(0, 300, (OldProgress +  ProgressAnim) / 100f), 60f), whitePixel);


			// Progress numbers
			GUI.skin.label.fontSize = 50;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			GUI.color = new Color(0.1f,0.1f,0.1f, 1f);
			// Eight dark copies, at each diagonal and axis offset of 4, outline the rounded
			// "n/100" counter.
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 30f + 31f + yPos - 4f, 400f, 60f), Mathf.Round(OldProgress + ProgressAnim).ToString()+"/100");
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 30f + 31f + yPos + 4f, 400f, 60f), Mathf.Round(OldProgress + ProgressAnim).ToString()+"/100");
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 30f + 31f + yPos - 4f, 400f, 60f), Mathf.Round(OldProgress + ProgressAnim).ToString()+"/100");
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 30f + 31f + yPos + 4f, 400f, 60f), Mathf.Round(OldProgress + ProgressAnim).ToString()+"/100");
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 30f + 31f + yPos, 400f, 60f), Mathf.Round(OldProgress + ProgressAnim).ToString()+"/100");
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 30f + 31f + yPos, 400f, 60f), Mathf.Round(OldProgress + ProgressAnim).ToString()+"/100");
			GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 30f + 31f + yPos - 4f,  400f, 60f), Mathf.Round(OldProgress + ProgressAnim).ToString()+"/100");
			GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 30f + 31f + yPos + 4f,  400f, 60f), Mathf.Round(OldProgress + ProgressAnim).ToString()+"/100");
			GUI.color = Color.white * 0.9f;	GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 30f + 31f + yPos, 400f, 60f), Mathf.Round(OldProgress + ProgressAnim).ToString()+"/100");
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}

		// Show that challenge was completed
		if (State >= 100 && ChallengeUnlock != string.Empty) {
			// Challenge offset
			int ChlOffset = -80;

			// Darker background (maybe replace @ 'bottom' too)
			GUI.color = new Color(0.2f,0.2f,0.2f, 0.5f);
			// The challenge banner appears above any unlock panel, 80 units higher, whenever the
			// dequeued entry carried a challenge name.
			GUI.DrawTexture(new Rect(Width * 0.5f - 670f +2, Height * 0.5f - 200f + ChlOffset, 670f, 70f), FadeTex);

			// NEW ITEM UNLOCKED!
			GUI.skin.label.fontSize = 40;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			string S = "Challenge accomplished!" 
					 + "\n" 
					 + "'" + ChallengeUnlock + "'";
			GUI.color = new Color(0.1f,0.1f,0.1f, 1f);
			GUI.Label(new Rect(Width * 0.5f - 700f + 60 - 4f, Height * 0.5f - 75f - 91f - 16f + ChlOffset - 8f - 4f,  700f, 200f), S);
			GUI.Label(new Rect(Width * 0.5f - 700f + 60 + 4f, Height * 0.5f - 75f - 91f - 16f + ChlOffset - 8f + 4f,  700f, 200f), S);
			GUI.Label(new Rect(Width * 0.5f - 700f + 60 + 4f, Height * 0.5f - 75f - 91f - 16f + ChlOffset - 8f - 4f,  700f, 200f), S);
			GUI.Label(new Rect(Width * 0.5f - 700f + 60 - 4f, Height * 0.5f - 75f - 91f - 16f + ChlOffset - 8f + 4f,  700f, 200f), S);
			GUI.color = Color.Lerp(Color.white * 0.8f, Color.white, Mathf.PingPong(Time.time * 2.5f, 1f)); // Lerp with offset color for some 'highlight'
			GUI.color = Color.Lerp(Color.white, Color.HSVToRGB((Time.time * 0.3f) % 1f, 1f, 1f), 0.5f);
			GUI.Label(new Rect(Width * 0.5f - 700f + 60, Height * 0.5f - 75f - 91f - 16f + ChlOffset - 8f, 	 700f, 300f), S);
			GUI.skin.label.alignment = TextAnchor.UpperLeft; 
		}

		// Show Item
		if (State == 100) {
			// Calculate align size
			GUI.skin.label.fontSize = 0;
			// Font size 0 means the font's default size. The stat text height, wrapped at 400
			// wide, is measured so the background below grows to fit it.
			float AlignSize  = GUI.skin.label.CalcHeight(new GUIContent(ItemUnlock_StatText), 400f);
			// 'bottom' = offset
			int bottom = -10;

			// Darker background (maybe replace @ 'bottom' too)
			GUI.color = new Color(0,0,0,0.5f);
			GUI.DrawTexture(new Rect(Width * 0.5f - 400f +2, Height * 0.5f - 200f, 400f, 292f + AlignSize), FadeTex);

			// NEW ITEM UNLOCKED!
			GUI.skin.label.fontSize = 60;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			string S = "New Item" 
					 + "\n" 
					 + "Unlocked!";
			GUI.color = new Color(0.1f,0.1f,0.1f, 1f);
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f - 91f - 16f + bottom - 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f - 91f - 16f + bottom + 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f - 91f - 16f + bottom - 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f - 91f - 16f + bottom + 4f,  	400f, 100f), S);
			GUI.color = Color.Lerp(Color.white * 0.9f, Color.white, Mathf.PingPong(Time.time * 1f, 1f)); // Lerp with offset color for some 'highlight'
			GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 75f - 91f - 16f + bottom, 	400f, 100f), S);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			
			// Texture works best with values that make the texture
			// Image scaled like button?
			float SizeFac = (float)ItemUnlock_Icon.width / (float)ItemUnlock_Icon.height;
			// PingPong(t * 5.5, 4) runs 0 to 4, and subtracting 3 and clamping leaves only the top
			// quarter of each swing. Size therefore pulses from 150 to 165; for example, 3.5 gives
			// 0.5, SmoothStep 0.5, and 150 + 8.
			int S_Int =  150 + Mathf.RoundToInt(15 * Mathf.SmoothStep(0f, 1f, Mathf.Clamp01((-3f + Mathf.PingPong(Time.time * 5.5f, 4f)))));
			
			// Legendary rot
			Matrix4x4 MatrixOld = GUI.matrix;
			// RotateAroundPivot changes GUI.matrix, so the old matrix is saved and restored after
			// the icon. The angle swings between -7.5 and +7.5 degrees around a pivot in screen
			// pixels.
			GUIUtility.RotateAroundPivot((-0.5f + Mathf.SmoothStep(0f, 1f, Mathf.PingPong(Time.time * 1.3f, 1f))) * 15f, new Vector2(Screen.width-400f*ScreenResMD*0.5f, Screen.height*0.75f + bottom*ScreenResMD));
			
			// Rarity values not matched below leave the tint black.
			Color ColOld = Color.black;
			if (ItemUnlock_Rarity == 0) ColOld = new Color(174f/255f, 190f/255f, 203f/255f);
			if (ItemUnlock_Rarity == 1) ColOld = new Color(0f,		200f/255f, 17f/255f);
			if (ItemUnlock_Rarity == 2) ColOld = new Color(1f, 		0, 0);
			if (ItemUnlock_Rarity == 10) ColOld = new Color(216f/255f, 112f/255f, 0);
			if (ItemUnlock_Rarity == 20) ColOld = new Color(209f/255f, 0, 1f);
			Vector2 v = Vector2.zero;
			
			// The glow ring is drawn only for rarity above 0: 16 tinted copies placed 10 units
			// out, at 22.5 degree steps.
			if (ItemUnlock_Rarity > 0) {
				GUI.color = ColOld;
				for (int I=16; I > 0; I--) {
					v = Quaternion.Euler(0f, 0f, 360f / 16f * I) * Vector2.up * 10f;
					GUI.DrawTexture(new Rect(Width * 0.5f -200 - (S_Int) * SizeFac * 0.5f + v.x, Height * 0.5f - (S_Int) * 0.5f + bottom + v.y, (S_Int) * SizeFac, (S_Int)), ItemUnlock_Icon);
				}
			}
			
			// Black outline
			GUI.color = new Color(0.1f,0.1f,0.1f,1f);
			// A dark ring of 16 copies at radius 7 sits over the glow and under the icon.
			for (int I=16; I > 0; I--) {
				v = Quaternion.Euler(0f, 0f, 360f / 16f * I) * Vector2.up * 7f;
				GUI.DrawTexture(new Rect(Width * 0.5f -200 - (S_Int) * SizeFac * 0.5f + v.x, Height * 0.5f - (S_Int) * 0.5f + bottom + v.y, (S_Int) * SizeFac, (S_Int)), ItemUnlock_Icon);
			}
			
			// Icon itself
			GUI.color = ColOld;
			GUI.color = Color.Lerp(GUI.color, Color.grey, 0.1f); // White highlight?
			// (-4 + p * 5) * 0.8 stays negative until PingPong passes 0.8, and Color.Lerp clamps t
			// to 0..1, so the white flash only appears near the top of each swing (p = 1 gives
			// 0.8).
			GUI.color = Color.Lerp(GUI.color, Color.white, (-4f + Mathf.PingPong(Time.time * 0.4f, 1f) * 5f) * 0.8f); // White highlight?
			GUI.color = Color.Lerp(GUI.color, Color.white, (-4f + Mathf.PingPong(Time.time * 1.2f, 1f) * 5f) * 0.8f); // White second highlight?
			GUI.DrawTexture(new Rect(Width * 0.5f -200 - (S_Int) * SizeFac * 0.5f, Height * 0.5f - (S_Int) * 0.5f + bottom, (S_Int) * SizeFac, (S_Int)), ItemUnlock_Icon);
			// Restores the unrotated matrix so the stat text is not rotated.
			GUI.matrix = MatrixOld;
			
			
			// (3) Stat Text
			GUI.skin.label.fontSize = 0;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.color = new Color(0.1f,0.1f,0.1f, 1f);
			
			// Clear outline
			for (int I=16; I > 0; I--) {
				// A 16-copy ring at radius 3 outlines the stat text.
				v = Quaternion.Euler(0f, 0f, 360f / 16f * I) * Vector2.up * 3f;
				GUI.Label(new Rect(Width * 0.5f - 400f +v.x, Height * 0.5f - 75f + 152f + 16f + bottom +v.y, 	400f, 1000f), ItemUnlock_StatTextBlack);
			}
			
			// Text with gradient shinee
			GUI.color = Color.white;
			GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 75f + 152f + 16f + bottom, 	400f, 1000f), ItemUnlock_StatText);
			
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}

		// Show character
		if (State == 200) {
			// Calculate align size
			GUI.skin.label.fontSize = 0;
			float AlignSize = GUI.skin.label.CalcHeight(new GUIContent(CharUnlock_Name), 400f);

			// Darker background
			GUI.color = new Color(0,0,0,0.5f);
			GUI.DrawTexture(new Rect(Width * 0.5f - 400f+2, Height * 0.5f - 200f, 400f, 292f + AlignSize), FadeTex);
			
			// NEW ITEM UNLOCKED!
			int bottom = -10;
			GUI.skin.label.fontSize = 60;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			string S = "Character" 
					 + "\n" 
					 + "Unlocked!";
			GUI.color = new Color(0.1f,0.1f,0.1f, 1f);
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f - 91f - 16f + bottom - 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f - 91f - 16f + bottom + 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f - 91f - 16f + bottom - 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f - 91f - 16f + bottom + 4f,  	400f, 100f), S);
			GUI.color = Color.Lerp(Color.white * 0.9f, Color.white, Mathf.PingPong(Time.time * 1f, 1f)); // Lerp with offset color for some 'highlight'
			GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 75f - 91f - 16f + bottom, 	400f, 100f), S);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
			
			// (2) Animation
			GUI.color = Color.HSVToRGB((Time.time * 0.2f) % 1f, 1f, 1f);
			int Size = 200;
			// The frame index is Time.time * 23 wrapped to Length - 1 and rounded, so frames
			// advance about 23 per second. With 10 frames the index runs 0 to 9.
			GUI.DrawTexture(new Rect(Width * 0.5f - 200f - 0.5f * Size, Height * 0.5f - 0.5f * Size + bottom, Size, Size), CharUnlock_Anim[Mathf.RoundToInt(Mathf.Repeat(Time.time * 23f, CharUnlock_Anim.Length -1))], ScaleMode.StretchToFill);
			
			// (3) Character Name
			GUI.skin.label.fontSize = 0;
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.color = new Color(0.1f,0.1f,0.1f, 1f);
			
			// Clear outline
			Vector2 v = Vector2.zero;
			for (int I=16; I > 0; I--) {
				v = Quaternion.Euler(0f, 0f, 360f / 16f * I) * Vector2.up * 3f;
				GUI.Label(new Rect(Width * 0.5f - 400f +v.x, Height * 0.5f - 75f + 152f + 16f + bottom +v.y, 	400f, 1000f), CharUnlock_Name);
			}
			
			// Text with gradient shinee
			GUI.color = Color.white;
			// The name is tinted 30% toward the cycling hue and 70% toward white.
			GUI.color = Color.Lerp(Color.HSVToRGB((Time.time * 0.2f) % 1f, 1f, 1f), Color.white, 0.7f);
			GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 75f + 152f + 16f + bottom, 	400f, 1000f), CharUnlock_Name);
			
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}

		// Text
		if (State == 300) {
			// Darker background
			GUI.skin.label.fontSize = 50;
			GUI.color = new Color(0,0,0,0.5f);
			// Fixed-height background, since the skin panel has no measured text.
			GUI.DrawTexture(new Rect(Width * 0.5f - 400f+2, Height * 0.5f - 200f, 400f, 163f), FadeTex);
			
			// NEW ITEM UNLOCKED!
			int bottom = -10;
			GUI.skin.label.fontSize = 60;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			string S = TextUnlock_Title 
					 + "\n" 
					 + "Unlocked!";
			GUI.color = new Color(0.1f,0.1f,0.1f, 1f);
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f - 91f - 16f + bottom - 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f - 91f - 16f + bottom + 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f - 91f - 16f + bottom - 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f - 91f - 16f + bottom + 4f,  	400f, 100f), S);
			GUI.color = Color.Lerp(Color.white * 0.9f, Color.white, Mathf.PingPong(Time.time * 1f, 1f)); // Lerp with offset color for some 'highlight'
			GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 75f - 91f - 16f + bottom, 	400f, 100f), S);
			bottom += 73;
			GUI.skin.label.fontSize = 55;
			S = TextUnlock_Name;
			GUI.color = new Color(0.1f,0.1f,0.1f, 1f);
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f - 91f - 16f + bottom - 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f - 91f - 16f + bottom + 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f + 4f, Height * 0.5f - 75f - 91f - 16f + bottom - 4f,  	400f, 100f), S);
			GUI.Label(new Rect(Width * 0.5f - 400f - 4f, Height * 0.5f - 75f - 91f - 16f + bottom + 4f,  	400f, 100f), S);
			GUI.color = Color.Lerp(Color.HSVToRGB((Time.time * 0.2f) % 1f, 1f, 1f), Color.white, 0.7f); // Lerp with offset color for some 'highlight'
			GUI.Label(new Rect(Width * 0.5f - 400f, Height * 0.5f - 75f - 91f - 16f + bottom, 	400f, 100f), S);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;
		}
	}
}
