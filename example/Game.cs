// The host's part: registers the game's scenes and prefabs with the engine stand-in.
using UnityEngine;

static class Game
{
	internal static void Register()
	{
		Engine.RegisterScene("Menu", global::Menu.Scene);
		Engine.RegisterScene("Game", GameScene.Scene);
		GameScene.RegisterPrefabs();
		GameScene.MultiplayerPrefabs();
		Engine.RegisterPrefab("SplashScreen", Prefabs.SplashScreen);
		Engine.RegisterPrefab("Loading Icon", Prefabs.LoadingIcon);
		Engine.RegisterPrefab("MyGooglePlay", Prefabs.MyGooglePlay);
		Engine.RegisterPrefab("NetworkManager", Prefabs.NetworkManager);
	}

	// A fresh start of the game: the first scene, "Menu", loaded.
	internal static void Start()
	{
		Engine.Reset();
		PreviewLabs.PlayerPrefs.Reload();
		Register();
		Engine.LoadScene("Menu");
	}
}
