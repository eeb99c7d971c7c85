/*
 * Picks a background track every frame and fades it in. The track comes from the player's level,
 * its event, enemy count and nearby marker objects, or from a one-frame TrackOverride. Start
 * builds a fixed table of named entries, each with a combat clip and an ambient clip found by name
 * in AudioFiles, and maps each name to its index. Update sorts out the choice in a chain of
 * priorities and fades the old pair out and the new pair in. It then crossfades between the combat
 * and ambient sources with OocToMainFade and moves the mixer's CutoffFreq low-pass with it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Music : MonoBehaviour 
{
	/// <summary>
	/// PlayTrack holds the index Update chose, or -1 for silence. It is static and only partly
	/// rewritten each frame: the GlitchBoss event with no enemies leaves last frame's value in
	/// place.
	/// </summary>
	public static int PlayTrack = -1;
	/// <summary>
	/// TrackOverride is read once and cleared at the end of every Update. A MusicPlayer has to set
	/// it again each frame to keep it.
	/// </summary>
	public static string TrackOverride = string.Empty;
	public AudioClip[] AudioFiles;
	private MyFunctions.MusicTrack[] _MusicTracks;
	private List<MyFunctions.MusicTrack> _MusicTracksList = new List<MyFunctions.MusicTrack>();
	public Dictionary<string, int> _MusicTracksByName = new Dictionary<string, int>();
	
	/// <summary>
	/// CurrentTrack is the index whose clips are loaded in the two AudioSources, with -1 until the
	/// first swap. Volume and crossfade are only applied once it is set.
	/// </summary>
	private int CurrentTrack = -1;
	
	//0 = no change
	//1 = start fading out
	//2 = start fading in
	private int FadeState = 0;
	
	/// <summary>
	/// Fade is the master fade from 0 to 1 used for track changes. SetFade can also set it from
	/// outside.
	/// </summary>
	private float Fade = 0f;
	
	/// <summary>
	/// OocToMainFade blends the two sources: 1 plays only the combat source, 0 plays the ambient
	/// source at 0.9 volume.
	/// </summary>
	public float OocToMainFade = 1f;
	
	public static float GlobalVolume = 0.5f;
	
	public AudioSource _AudioSourceCombat;
	public AudioSource _AudioSourceAmbient;
	
	/// <summary>
	/// FinalGlitchVirusBossMusic picks which BossN entry plays during the Final2 event while
	/// enemies remain, so 3 plays "Boss3".
	/// </summary>
	public static int FinalGlitchVirusBossMusic = 1;
	
	private void Start () 
	{
		// Names must be unique, because the dictionary built below throws on a repeated key. Names
		// such as "World" + LevelIndex and "Boss" + LevelIndex are built at runtime, so entries
		// for levels 1 to 6 must keep these names.
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Menu";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Rogue Glitch (Menu)",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = null;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Hub";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Hub",string.Empty);
		// When the combat and ambient entries name the same clip, both sources start it on the
		// same frame. The crossfade then only changes volume and filter, not the music.
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Hub",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "World1";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Megabyte Forest","COMBAT");
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Megabyte Forest","LOOP");
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Boss1";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Mega Piranha",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = null;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "World2";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Sea of Data","COMBAT");
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Sea of Data","LOOP");
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Boss2";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Omega Cube",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = null;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "World3";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Variable Desert","COMBAT");
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Variable Desert","LOOP");
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Boss3";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Vector Defender",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = null;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "World4";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Tower of Algorithms","COMBAT");
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Tower of Algorithms","LOOP");
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Boss4";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Function Dragon",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = null;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "World5";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Realm of Decay","COMBAT");
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Realm of Decay","LOOP");
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Boss5";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("The Null Slug",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = null;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "World6";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("The Creator's Domain","COMBAT");
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("The Creator's Domain","LOOP");
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Boss6";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Malfecto Battle",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = null;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "GlitchBoss";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Defect",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = null;
		// Entries with DoCutoffFreq false keep the mixer cutoff at 22000. The entries where it is
		// never assigned keep whatever default MusicTrack sets.
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Shop";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = null;
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Shop",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		// Volume scales both sources in the final volume formula. At GlobalVolume 0.5 with full
		// Fade, a 0.42 entry plays the active source at 0.42.
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.42f;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Challenge";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = null;
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Challenge",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.42f;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Treasure";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = null;
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Treasure Ambience",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.42f;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "TreasureMimic";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = null;
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Treasure Ambience Mimic",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.42f;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Corruption";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = null;
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Corruption",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.42f;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "SecretRoom";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = null;
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Secret Room",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.42f;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "PostBoss";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Post-boss",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Post-boss",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.42f;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Villain";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = null;
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Implement","Expand");
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "GameOver";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = GetAudioFile("Game Over",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Game Over",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.42f;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "EscapeLoop";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = null;
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("Escape_LOOP",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.35f;
		
		_MusicTracksList.Add(new MyFunctions.MusicTrack());
		_MusicTracksList[_MusicTracksList.Count - 1].Name = "Escape";
		_MusicTracksList[_MusicTracksList.Count - 1].CombatTrack = null;
		_MusicTracksList[_MusicTracksList.Count - 1].AmbientTrack = GetAudioFile("EscapeEdit",string.Empty);
		_MusicTracksList[_MusicTracksList.Count - 1].DoCutoffFreq = false;
		_MusicTracksList[_MusicTracksList.Count - 1].Volume = 0.42f;
		
		// Indexes come from list order, and PlayTrack, CurrentTrack and the name map all refer to
		// these positions.
		_MusicTracks = _MusicTracksList.ToArray();
		for (int i = 0; i < _MusicTracks.Length; i++)
		{
			_MusicTracksByName.Add(_MusicTracks[i].Name, i);
		}
	}
	
	private AudioClip GetAudioFile(string s1, string s2)
	{
		// The first clip in AudioFiles order whose name contains s1, and also contains s2 when s2
		// is not empty, wins. If one search text is part of another clip's name, either clip may
		// match depending on array order.
		foreach (AudioClip _AudioClip in AudioFiles)
		{
			if (_AudioClip.name.Contains(s1))
			{
				if (s2 == string.Empty || _AudioClip.name.Contains(s2))
				{
					return _AudioClip;
				}
			}
		}
		
		// A missing clip gives null. The entry then has a silent source, and a null ambient also
		// changes the crossfade rules.
		print("Music File not found " + s1 + " " + s2);
		return null;
	}
	
	private void Update () 
	{
		// Branches run in priority order. A game-over state beats every level event, and the Final
		// events come before the generic Boss and GlitchBoss checks.
		if (MainNetwork.MyPlayerScript != null && MainNetwork.MyPlayerScript.Current_LevelSettings != null)
		{
			if (MainNetwork.AllPlayersDead == true)
			{
				PlayTrack = GetMusicTrackByName("GameOver");
			}
			
			else if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Final1")
			{
				// In Final1 the post-boss entry plays once the villain GUI is open or no enemies
				// remain. Until then the glitch boss music plays.
				if (IngameGui.VillainOverrideGui >= 1 || MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount <= 0)
				{
					PlayTrack = GetMusicTrackByName("PostBoss");
				}
				
				else
				{
					PlayTrack = GetMusicTrackByName("GlitchBoss");
				}
			}
			
			else if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Final2")
			{
				if (MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount >= 1)
				{
					PlayTrack = GetMusicTrackByName("Boss" + FinalGlitchVirusBossMusic);
				}
				
				else
				{
					PlayTrack = GetMusicTrackByName("PostBoss");
				}
			}
			
			else if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Boss" && LevelMaster.LevelIndex == 6 && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount <= 0)
			{
				PlayTrack = GetMusicTrackByName("PostBoss");
				
				TrackOverride = string.Empty;
				// Only objects within 5 units on Z of the local player count, which ties the
				// choice to the section the player is in.
				foreach (GameObject lol in LevelMaster.LevelObjects)
				{
					if (lol != null)
					{
						if (lol.name.Contains("GlitchWorldInfection"))
						{
							if (Mathf.Abs(lol.transform.position.z - MainNetwork.MyPlayer.position.z) < 5)
							{
								if (lol.GetComponent<GlitchWorldInfection>().StartType0 == true)
								{
									PlayTrack = GetMusicTrackByName("EscapeLoop");
									break;
								}
							}
						}
					}
				}
			}
			
			else if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Final4")
			{
				// In Final4 the escape track plays until a FinalEndingStuff object near the player
				// reports FinalFinish, and then the GameOver entry plays.
				PlayTrack = GetMusicTrackByName("Escape");
				
				foreach (GameObject lol in LevelMaster.LevelObjects)
				{
					if (lol != null)
					{
						if (lol.name.Contains("FinalEndingStuff"))
						{
							if (Mathf.Abs(lol.transform.position.z - MainNetwork.MyPlayer.position.z) < 5)
							{
								if (lol.GetComponent<FinalEndingStuff>().FinalFinish == true)
								{
									PlayTrack = GetMusicTrackByName("GameOver");
									break;
								}
							}
						}
					}
				}
			}
			
			else if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "Boss")
			{
				if (MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount > 0)
				{
					// The boss entry comes from the level number. LevelIndex 3 gives "Boss3". A
					// level with no such entry gets -1, which fades the music out.
					PlayTrack = GetMusicTrackByName("Boss" + LevelMaster.LevelIndex);
				}
				
				else
				{
					PlayTrack = GetMusicTrackByName("PostBoss");
				}
			}
			
			else if (MainNetwork.MyPlayerScript.Current_LevelSettings.Event == "GlitchBoss")
			{
				// With no enemies left no track is assigned here, so PlayTrack keeps its value
				// from the previous frame.
				if (MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount > 0)
				{
					PlayTrack = GetMusicTrackByName("GlitchBoss");
				}
			}
			
			else if (LevelMaster.LevelIndex > 0)
			{
				PlayTrack = GetMusicTrackByName("World" + LevelMaster.LevelIndex);
			}
			
			// A MusicPlayer's override beats every event choice above except the hub rule below.
			// An unknown override name gives -1.
			if (TrackOverride != string.Empty)
			{
				PlayTrack = GetMusicTrackByName(TrackOverride);
			}
			
			// The hub, LevelIndex 0, always plays "Hub" and drops any override.
			if (LevelMaster.LevelIndex == 0)
			{
				TrackOverride = string.Empty;
				PlayTrack = GetMusicTrackByName("Hub");
			}
		}
		
		else if (LevelMaster.Level_ID == -1)
		{
			TrackOverride = string.Empty;
			PlayTrack = GetMusicTrackByName("Menu");
		}
		
		else
		{
			PlayTrack = -1;
		}
		
		TrackOverride = string.Empty;
		
		if (PlayTrack != -1)
		{
			if (FadeState == 0)
			{
				// A new choice only starts a fade-out when no fade is running. A change in the
				// middle of a fade is picked up after the fade-in ends.
				if(PlayTrack != CurrentTrack && CurrentTrack < _MusicTracks.Length)
				{
					FadeState = 1;
				}
			}
			
			if (FadeState == 1)
			{
				// The fade-out runs at 1 per second, so from full volume the swap comes after one
				// second.
				Fade -= 1 * Time.deltaTime;
				
				if (Fade <= 0)
				{
					Fade = 0;
					
					// Both sources swap and restart together, even when a clip is null.
					_AudioSourceCombat.clip = _MusicTracks[PlayTrack].CombatTrack;
					_AudioSourceCombat.Play();
					
					_AudioSourceAmbient.clip = _MusicTracks[PlayTrack].AmbientTrack;
					_AudioSourceAmbient.Play();
					
					// The starting blend is 1, combat only, when there is no ambient clip. It is
					// 0, ambient only, when there is one, unless enemies are present and a combat
					// clip exists.
					OocToMainFade = 1;
					if (_MusicTracks[PlayTrack].AmbientTrack != null)
					{
						OocToMainFade = 0;
					}
					
					if (MainNetwork.MyPlayerScript != null && MainNetwork.MyPlayerScript.Current_LevelSettings != null && MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount > 0 && _MusicTracks[PlayTrack].CombatTrack != null)
					{
						OocToMainFade = 1;
					}
					
					// FadeState 2 falls through to the fade-in below in this same frame.
					CurrentTrack = PlayTrack;
					FadeState = 2;
				}
			}
			
			// State 0 also raises Fade. After SetFade or a -1 period has lowered it, the same
			// track climbs back to full at 1 per second.
			if (FadeState == 2 || FadeState == 0)
			{
				Fade += 1 * Time.deltaTime;
				
				if (Fade >= 1)
				{
					Fade = 1;
					FadeState = 0;
				}
			}
		}
		
		//FADE OUT
		else
		{
			// With no track chosen, the clips keep playing while Fade drops by 0.3 per second,
			// reaching silence about 3.3 s from full. CurrentTrack stays set, so the volume lines
			// below still run.
			Fade -= 0.3f * Time.deltaTime;
			if (Fade <= 0)
			{
				Fade = 0;
			}
		}
		
		if (CurrentTrack != -1)
		{
			//Fade between hum/norma/ooc music tracks
			if (MainNetwork.MyPlayerScript != null && MainNetwork.MyPlayerScript.Current_LevelSettings != null)
			{
				// Enemies present, or no ambient clip, move the blend toward combat. A tutorial
				// level reverses this, and so does no enemies with an ambient clip present.
				if (MainNetwork.MyPlayerScript.Current_LevelSettings.EnemyCount > 0 || _MusicTracks[CurrentTrack].AmbientTrack == null)
				{
					if (MainNetwork.MyPlayerScript.Current_LevelSettings.IsTutorial == false)
					{
						// The blend moves 0.2 per second, taking 5 s from 0 to 1. On the rise the
						// cutoff follows it in a straight line from 2000 to 22000 Hz.
						OocToMainFade = Mathf.Clamp01(OocToMainFade + 0.2f * Time.deltaTime);
						if (_MusicTracks[CurrentTrack].DoCutoffFreq == true)
						{
							MainNetwork._AudioMixer.SetFloat ("CutoffFreq", Mathf.Lerp(2000, 22000, OocToMainFade * 1));
						}
					}
					
					else
					{
						OocToMainFade = Mathf.Clamp01(OocToMainFade - 0.2f * Time.deltaTime);
						if (_MusicTracks[CurrentTrack].DoCutoffFreq == true)
						{
							// On the fall the cutoff uses the square of the blend, so the filter
							// closes early. At 0.5 it is 2000 + 20000 × 0.25 = 7000 Hz instead of
							// 12000.
							MainNetwork._AudioMixer.SetFloat ("CutoffFreq", Mathf.Lerp(2000, 22000, OocToMainFade * OocToMainFade));
						}
					}
				}
				
				else
				{
					OocToMainFade = Mathf.Clamp01(OocToMainFade - 0.2f * Time.deltaTime);
					if (_MusicTracks[CurrentTrack].DoCutoffFreq == true)
					{
						MainNetwork._AudioMixer.SetFloat ("CutoffFreq", Mathf.Lerp(2000, 22000, OocToMainFade * OocToMainFade));
					}
				}
			}
			
			// With no player settings, as on the menu, the blend is not updated after the swap. It
			// keeps the value set when the track loaded.
			if (_MusicTracks[CurrentTrack].DoCutoffFreq == false)
			{
				MainNetwork._AudioMixer.SetFloat ("CutoffFreq", 22000);
			}
			
			// Example: GlobalVolume 0.5, entry Volume 0.42, Fade 1 and blend 0.25. Combat plays at
			// 0.5 × 2 × 0.42 × 0.25 = 0.105, and ambient at 0.42 × 0.75 × 0.9 ≈ 0.28.
			_AudioSourceCombat.volume = GlobalVolume * 2 * _MusicTracks[CurrentTrack].Volume * Fade * OocToMainFade;
			_AudioSourceAmbient.volume = GlobalVolume * 2 * _MusicTracks[CurrentTrack].Volume * Fade * (1-OocToMainFade) * 0.9f;
		}
	}
	
	public void SetFade (float _Fade)
	{
		Fade = _Fade;
	}
	
	/// <summary>
	/// Unknown names give -1, and Update treats -1 as silence.
	/// </summary>
	private int GetMusicTrackByName (string name)
	{
		if (_MusicTracksByName.ContainsKey(name))
			return _MusicTracksByName[name];
		
		return -1;
	}
}
