/*
 * Fills a TextMesh once at start with a fixed colour and perk summary, a "coming soon" note and an
 * Accept label, using rich-text size tags.
 */
using UnityEngine;

public class ChoosePerks : MonoBehaviour {

	public TextMesh _Text;
    public Transform _BG;

    void Start () {

        string Name = string.Empty;

        Name = "< Color: 55 >";
        Name += "\n< Perk: None >";
        Name += "<size=18>";
        Name += "\nPerks will be added" +
            "\nto the game soon!";
        Name += "</size>";

        Name += "\n";

        Name += "<size=30>";
        Name += "Accept";
        Name += "</size>";

        _Text.text = Name;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
