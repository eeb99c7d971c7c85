/*
 * Shows a hub label for zone progress. Start reads the room's "UnlockedMaxWorld" value and keeps
 * only the icon child at that zone's index. It also reads and clears a one-time "zone unlocked"
 * flag. Update rebuilds the text each frame: the unlock notice, win streak, percentage, the master
 * client's name and "Zone n/6". From zone 5 up, the "Progress:" caption is randomly garbled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hub_Dev : MonoBehaviour
{
	private PhotonView _PhotonView;
	private Transform _Transform;
	public Transform IconPivot;
	private Renderer Icon_Renderer;
	private Hub_Icon IconScript;
	public TextMesh _TextMesh;
	private int UnlockedMaxWorld;
	private int RecentlyUnlockedZone = -1;
	private int Progress;
	private float GlitchTextTimer;
	private string GlitchText = string.Empty;
	private List<string> GlitchTextList = new List<string>();

	private void Start()
	{
		this._PhotonView = base.GetComponent<PhotonView>();
		this._Transform = base.transform;
		this.IconScript = this.IconPivot.GetComponent<Hub_Icon>();
		LevelMaster.LevelObjects.Add(base.gameObject);
		base.gameObject.name = "Hub_Dev";
		// Read from the Photon room's custom properties, so every client shows the room's value.
		this.UnlockedMaxWorld = (int)PhotonNetwork.room.CustomProperties["UnlockedMaxWorld"];
		for (int i = 0; i < this.IconPivot.childCount; i++)
		{
			// The zone number counts from 1, so zone n uses child n-1. That child is moved to the
			// pivot's centre and the other children are turned off.
			if (i == this.UnlockedMaxWorld - 1)
			{
				this.Icon_Renderer = this.IconPivot.GetChild(i).GetComponent<Renderer>();
				this.IconPivot.GetChild(i).localPosition = Vector3.zero;
			}
			else
			{
				this.IconPivot.GetChild(i).gameObject.SetActive(false);
			}
		}
		// Counts zones past the first out of five. Example: zone 3 gives 100*2/5 = 40, and zone 6
		// gives 100.
		this.Progress = Mathf.RoundToInt(100f * (this.UnlockedMaxWorld - 1) / 5f);
		if (this.Progress < 0)
		{
			this.Progress = 0;
		}
		// Caption variants for the glitch effect; clean "Progress:" appears twice, so a random
		// pick lands on it 2 times in 8.
		this.GlitchTextList.Add("Prog1ess:");
		this.GlitchTextList.Add("Progre?s:");
		this.GlitchTextList.Add("Progress:");
		this.GlitchTextList.Add("Progresß:");
		this.GlitchTextList.Add("P4og*ass:");
		this.GlitchTextList.Add("Progress:");
		this.GlitchTextList.Add("Pro2ress:");
		this.GlitchTextList.Add("Progr;ss:");
		if (PlayerPrefs.GetInt("RecentlyUnlockedZone") > 0)
		{
			this.RecentlyUnlockedZone = PlayerPrefs.GetInt("RecentlyUnlockedZone");
		}
		// Reset right after reading, so the unlock banner only appears for this scene load.
		PlayerPrefs.SetInt("RecentlyUnlockedZone", 0);
	}

	private void Update()
	{
		this.Icon_Renderer.material.color = this.Icon_Renderer.material.color;
		this._TextMesh.fontSize = 1;
		string text = string.Empty;
		if (this.RecentlyUnlockedZone > 0)
		{
			text += "<size=22><color=#20FF46FF>";
			text = text + "Zone " + this.RecentlyUnlockedZone.ToString() + " Unlocked!";
			text += "</color></size>";
			text += "\n";
		}
		if (LevelMaster.WinStreak > 0)
		{
			text = string.Concat(new string[]
			{
				text,
				"<size=20><color=#",
				ColorUtility.ToHtmlStringRGB(Color.HSVToRGB(Mathf.Repeat(Time.time, 1f), 1f, 1f)),
				">Win Streak: ",
				LevelMaster.WinStreak.ToString(),
				"</color></size>"
			});
			text += "\n";
		}
		text = text + "<size=20><color=#00FF0C74>" + this.Progress.ToString() + "%</color></size>";
		text += "\n";
		text += "<size=3>\n</size>";
		if (MainNetwork.MasterClientPlayer != null)
		{
			text = string.Concat(new string[]
			{
				text,
				"<size=20><color=#",
				ColorUtility.ToHtmlStringRGB(MainNetwork.MasterClientPlayerScript._Color),
				">",
				MainNetwork.MasterClientPlayer.gameObject.name,
				"'s</color></size>"
			});
			text += "\n";
		}
		this.GlitchTextTimer -= Time.deltaTime;
		if (this.GlitchTextTimer <= 0f)
		{
			// A new caption is picked after a random 0.1 to 0.34 seconds.
			this.GlitchTextTimer = UnityEngine.Random.Range(0.1f, 0.34f);
			// At zone 5 the caption is forced clean 90% of the time, and at zone 6 only 20%.
			// Otherwise a random list entry is used.
			if ((this.UnlockedMaxWorld == 5 && UnityEngine.Random.value <= 0.9f) || (this.UnlockedMaxWorld == 6 && UnityEngine.Random.value <= 0.2f))
			{
				this.GlitchText = "Progress:";
			}
			else
			{
				this.GlitchText = this.GlitchTextList[UnityEngine.Random.Range(0, this.GlitchTextList.Count)];
			}
		}
		// Below zone 5 the caption is always clean.
		if (this.UnlockedMaxWorld >= 5)
		{
			text = text + "\n<size=20>" + this.GlitchText + "</size>";
		}
		else
		{
			text += "\n<size=20>Progress:</size>";
		}
		text = text + "\n<size=24>Zone " + this.UnlockedMaxWorld.ToString() + "/6</size>";
		this._TextMesh.text = text;
		// Lets the icon's animation settle back to its slow, unrotated idle.
		this.IconScript.SpeedLerp = Mathf.Lerp(this.IconScript.SpeedLerp, 0f, 4f * Time.deltaTime);
	}
}
