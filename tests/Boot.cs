using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Boot
{
	[Fact]
	public void StartupShowsItsIconLoadsTheSceneFadesAndGoes()
	{
		Game.Start();
		Assert.Contains(GUI.Drawn, r => r.Kind == "Texture" && r.Text == "LoadingIcon");
		Assert.NotNull(GameObject.Find("Startup"));

		Game.Frames(200);
		Assert.Equal("scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("MainNetwork"));
		Assert.Null(GameObject.Find("Startup"));
		Assert.DoesNotContain(GUI.Drawn, r => r.Text == "LoadingIcon");
	}
}
