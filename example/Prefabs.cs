// The host's part: what the prefab files under Resources would hold.
using UnityEngine;
using UnityEngine.UI;

static class Prefabs
{
	internal static GameObject SplashScreen()
	{
		GameObject root = Build.Go("SplashScreen");
		SplashScreen splash = root.Add<SplashScreen>();
		splash.backGroundGM = Build.Go("Background", root.transform, null, false);
		splash.ImageSprite = Build.Go("Image", root.transform).Add<SpriteRenderer>(s => s.color = new Color(1, 1, 1, 0));
		splash.streetTrans = Build.Go("Street", root.transform).transform;
		splash.streetTrans.localPosition = new Vector3(52f, 0f, 40f);
		GameObject wheel = Build.Go("Wheel", root.transform);
		// The wheel rolls in (WheelGotIn), waits, and rolls out (WheelGotOut).
		splash.wheelAnim = wheel.Add<Animator>(a =>
		{
			a.AddEvent(0.5f, "WheelGotIn");
			a.AddEvent(1f, "WheelGotOut");
		});
		wheel.Add<SplashScreenAnim>(s => s.splashScreen = splash);
		return root;
	}

	internal static GameObject LoadingIcon()
	{
		GameObject icon = Build.Ui("Loading Icon");
		icon.Add<Image>();
		icon.Add<LoadingIcon>();
		return icon;
	}

	internal static GameObject MyGooglePlay()
	{
		GameObject go = Build.Go("MyGooglePlay", null, "googlePlay");
		go.Add<MyGooglePlay>();
		return go;
	}

	internal static GameObject NetworkManager()
	{
		GameObject go = Build.Go("NetworkManager");
		// The same view id in both players' games, so that their NetworkManagers talk to each other.
		go.Add<NetworkView>(v => v.viewID = 1);
		NetworkManager manager = go.Add<NetworkManager>();
		manager.multiplayerGadgets = go.Add<MultiplayerGadgets>(g =>
		{
			g.networkManager = manager;
			g.gadgetControls = GameScene.MultiplayerGadgetPrefabs();
		});
		go.Add<MultiplayerEffects>(e => e.teleportEffectPrefab = (GameObject)Resources.Load("Multiplayer/TeleportEffect"));
		return go;
	}
}
