// The host's part: the two scenes of the build, made as the game's code finds them (by name, by child
// index, by inspector field). Scene 0 holds Startup; scene "scene" holds the game.
using System;
using Colorful;
using DigitalGlitches;
using GDW;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Start
{
	public static class GameScenes
	{
		public static void Register()
		{
			EngineHost.RegisterScene("startup", BuildStartup);
			EngineHost.RegisterScene("scene", BuildScene);
		}

		static void BuildStartup()
		{
			Startup script = Make("Startup", null).AddComponent<Startup>();
			script.whitePixel = new Texture2D(1, 1) { name = "whitePixel" };
			script.LoadingIcon = new Texture2D(64, 64) { name = "LoadingIcon" };
		}

		static void BuildScene()
		{
			GameObject cam = Make("Cam", null);
			GameObject mainCamera = Make("MainCamera", cam.transform, typeof(Camera), typeof(MyRgbSplit), typeof(Blur), typeof(Colorful.Glitch), typeof(CameraGlitch), typeof(MyNoise), typeof(CRTEffect), typeof(Bloom), typeof(Blend), typeof(Sharpen), typeof(Sharpen), typeof(BrightnessContrastGamma));
			mainCamera.tag = "MainCamera";
			mainCamera.GetComponent<Camera>().orthographic = true;
			cam.AddComponent<Cam>();

			GameObject mainNetwork = Make("MainNetwork", null);
			mainNetwork.AddComponent<PhotonView>();
			Make("Players", mainNetwork.transform);
			Make("LoadedLevels", mainNetwork.transform, typeof(LevelMaster));
			GameObject mainMenu = Make("MainMenu", mainNetwork.transform, typeof(MainMenu));
			Make("OuterColl", mainMenu.transform);
			MyInputManager inputManager = Make("InputManager", mainNetwork.transform, typeof(MyInputManager)).GetComponent<MyInputManager>();
			inputManager.AllInputStrings = Resources.Load<TextAsset>("AllInputStrings");
			Make("TempNullEnemy", mainNetwork.transform);
			GameObject zoneUnlockMsg = Make("ZoneUnlockMsg", null, typeof(ZoneUnlockMsg));
			MainNetwork network = mainNetwork.AddComponent<MainNetwork>();
			network.MainCamera_Transform = mainCamera.transform;
			network.ZoneUnlockMsg = zoneUnlockMsg;

			Make("MouseCursor", null, typeof(MyMouseCursor));
			Make("ChallengesManager", null, typeof(ChallengesManager));
			Make("Audio_ButtonClick", null, typeof(AudioSource));
			Make("IngameGui", null, typeof(IngameGui));
			Make("ItemList", null, typeof(ItemList));
			Make("Music", null, typeof(Music)).GetComponent<Music>().AudioFiles = Array.ConvertAll(MusicFiles, file => new AudioClip { name = file });
			Make("DiscordController", null, typeof(DiscordController));
			Make("ItemUnlockGui", null, typeof(ItemUnlockGui));
			Make("UnlockManager", null, typeof(UnlockManager));
			Make("LevelHeadline", null, typeof(LevelHeadline));
			Make("MobileJoystick", null, typeof(MobileJoystick));
		}

		// the music files of the Music object (blank clips), as Music.Start looks them up by name
		static string[] MusicFiles = { "Rogue Glitch (Menu)", "Hub", "Megabyte Forest COMBAT", "Megabyte Forest LOOP", "Mega Piranha", "Sea of Data COMBAT", "Sea of Data LOOP", "Omega Cube",
			"Variable Desert COMBAT", "Variable Desert LOOP", "Vector Defender", "Tower of Algorithms COMBAT", "Tower of Algorithms LOOP", "Function Dragon", "Realm of Decay COMBAT",
			"Realm of Decay LOOP", "The Null Slug", "The Creator's Domain COMBAT", "The Creator's Domain LOOP", "Malfecto Battle", "Defect", "Shop", "Challenge", "Treasure Ambience",
			"Treasure Ambience Mimic", "Corruption", "Secret Room", "Post-boss", "Implement Expand", "Game Over", "Escape_LOOP", "EscapeEdit" };

		// An object with its scripts; the engine wakes the scene's scripts once the whole scene stands, as a scene loads.
		static GameObject Make(string name, Transform parent, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			foreach (Type type in components)
			{
				go.AddComponent(type);
			}
			return go;
		}
	}
}
