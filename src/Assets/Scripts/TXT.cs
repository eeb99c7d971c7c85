/*
 * Loads the villain dialogue CSV from Resources into two static lists of line groups: scripted
 * lines first, then random lines after a marker row. Each row is split on commas outside double
 * quotes, and the quote characters are dropped. Rows whose third field is short act as group
 * separators, and fuller rows join the latest group.
 */
using UnityEngine;
using System.Collections.Generic;

public class TXT : MonoBehaviour {
	
	public static List<List<MyFunctions.VillainText>> Villain_Text = new List<List<MyFunctions.VillainText>> ();
	public static List<List<MyFunctions.VillainText>> Villain_RandomText = new List<List<MyFunctions.VillainText>> ();
	
	public static void LoadVillainText(int _Difficulty){
		Villain_Text.Clear ();
		Villain_RandomText.Clear ();
		
		TextAsset _Text = null;
		// Only difficulty 0 has a file. Any other value leaves both lists cleared and logs the
		// error.
		if (_Difficulty == 0) {
			_Text = (TextAsset)Resources.Load("Text/Villain Text - Easy");
		}
		
		if (_Text == null) {
			print ("Error reading text file");
			return;
		}
		
		string text = _Text.text;
		
		// Splitting only on newline leaves any trailing carriage return inside the row's last
		// field.
		string[] lineArray = text.Split (char.Parse ("\n"));
		
		string sLine = string.Empty;
		List<string> fLines = new List<string> ();
		bool _RandomScript = false;
		// Row 0 is a header. _RandomScript is not reset per row, so once a "///" row appears,
		// every later row goes to the random lists.
		for (int line = 1; line < lineArray.Length; line++) {//Skipping first row
			fLines.Clear();
			fLines.Add(string.Empty);
			bool isInQuotes = false;
			sLine = lineArray[line];
			// Example: idle,,"Hi, there" yields the fields "idle", "", "Hi, there", because the
			// quoted comma does not split.
			for(int i = 0; i < sLine.Length; i++) {
				if(sLine[i] == '"') {
					isInQuotes = !isInQuotes;
				}
				if(sLine[i] == ',' && isInQuotes == false) {
					fLines.Add(string.Empty);
					continue;
				}
				else if (sLine[i] != '"') {
					fLines[fLines.Count-1] = fLines[fLines.Count-1] + sLine[i].ToString();
				}
			}
			
			if(fLines.Count < 3) continue;
			
			if(fLines[2].Contains("///")){
				_RandomScript = true;
			}
			
			if(_RandomScript == false){
				// A third field of 3 characters or fewer starts a new group. Content rows are
				// appended to the latest group, so a separator row must come before them.
				if(fLines[2].Length <= 3) {
					Villain_Text.Add(new List<MyFunctions.VillainText>());
				} else {
					MyFunctions.VillainText _VillainText = new MyFunctions.VillainText(string.Empty, string.Empty, string.Empty);
					_VillainText.Anim = fLines[0];
					_VillainText.Event = fLines[1];
					_VillainText.Text = fLines[2];
					Villain_Text[Villain_Text.Count-1].Add(_VillainText);
				}
			}
			else {
				// The "///" row itself also opens the first random group.
				if(fLines[2].Length <= 3 || fLines[2].Contains("///")){
					Villain_RandomText.Add(new List<MyFunctions.VillainText>());
				} else {
					MyFunctions.VillainText _VillainText = new MyFunctions.VillainText(string.Empty, string.Empty, string.Empty);
					_VillainText.Anim = fLines[0];
					_VillainText.Event = fLines[1];
					_VillainText.Text = fLines[2];
					Villain_RandomText[Villain_RandomText.Count-1].Add(_VillainText);
				}
			}
		}
		
		
		print ("Villain Text Length: " + Villain_Text.Count);
		print ("Villain Random Text Length: " + Villain_RandomText.Count);
	}
}
