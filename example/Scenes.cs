using UnityEngine;

namespace Example
{
	/// <summary>The scenes of the build, as Unity would load them by name.</summary>
	public static class Scenes
	{
		public static void Register()
		{
			Host.AddScene("loading", LoadingScene.Build);
			Host.AddScene("play_ds", PlayScene.Build);
		}
	}

	/// <summary>
	/// "play_ds": the game world and the run's HUD (World), the menus of the run flow (Menus), the
	/// screens of the meta game (Screens) and the managers the scene holds (Managers). Each part
	/// builds its objects first; then each links what it needs from the others.
	/// </summary>
	public static class PlayScene
	{
		public static void Build()
		{
			Managers.BuildPlay();
			World.Build();
			Menus.Build();
			Screens.Build();
			Managers.LinkPlay();
			World.Link();
			Menus.Link();
			Screens.Link();
		}
	}
}
