using System.IO;
using UnityEngine;

// Runs the game as the start does: its scenes, scene 0 first, frame by frame, with a fresh save folder.
public static class Game
{
	public static void Start()
	{
		string data = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
		EngineHost.Reset();
		global::Start.GameScenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
		Frames(1);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			EngineHost.Frame();
		}
	}
}
