// The host's part: the two-player race in the "Game" scene (MultiPlayerController's fields, the multiplayer pause menu,
// the radar), the Multiplayer level's tracks, the wheel the rival sees and the gadgets the server spawns for both.
using System;
using UnityEngine;
using UnityEngine.UI;
using GadgetTypes = Gadgets.GadgetTypes;

static partial class GameScene
{
	// Tracks/Multiplayer/Track01 and Track02 (Circuit A and B), and the prefabs Network.Instantiate makes on both sides.
	internal static void MultiplayerPrefabs()
	{
		for (int n = 1; n <= 2; n++)
		{
			int number = n;
			Engine.RegisterPrefab("Tracks/Multiplayer/Track" + number.ToString("00"), () => MultiplayerTrack(number));
		}
		Engine.RegisterPrefab("Multiplayer/WheelMultiplayer", WheelMultiplayer);
		Engine.RegisterPrefab("Multiplayer/Laser", MultiplayerLaser);
		Engine.RegisterPrefab("Multiplayer/TeleportEffect", TeleportEffect);
		foreach (GadgetTypes type in multiplayerGadgets)
		{
			GadgetTypes gadget = type;
			Engine.RegisterPrefab("Multiplayer/Gadget" + gadget, () => MultiplayerGadget(gadget));
		}
	}

	// The gadgets MultiplayerGadgets spawns, one of each type in turn, the fighting ones first.
	static readonly GadgetTypes[] multiplayerGadgets =
	{
		GadgetTypes.Lasers, GadgetTypes.Shield, GadgetTypes.Battery, GadgetTypes.Health,
		GadgetTypes.PortalA, GadgetTypes.PortalM, GadgetTypes.Invisibility, GadgetTypes.Jetpack
	};

	internal static MultiplayerGadgetsControl[] MultiplayerGadgetPrefabs()
	{
		return Array.ConvertAll(multiplayerGadgets, type => Prefab("Multiplayer/Gadget" + type).GetComponent<MultiplayerGadgetsControl>());
	}

	static partial void Multiplayer(GameController controller, Transform canvas)
	{
		MultiPlayerController m = controller.GetComponent<MultiPlayerController>();
		Wheel wheel = controller.wheelScript;
		// The rival's wheel takes the player's ear while the player follows it.
		if (wheel.GetComponent<AudioListener>() == null)
			wheel.gameObject.Add<AudioListener>();
		m.playerTrans = wheel.transform;
		m.wheelRimTrans = wheel.turnWheel;
		m.cameraScript = wheel.cameraControl;
		m.speedometer = canvas.Find("Speedometer").GetComponent<Speedometer>();
		m.notificationsControl = controller.GetComponent<TracksController>().notificationsControl;
		m.countDownPanel = controller.countDownController.transform;
		m.mainLight = controller.GetComponent<WeatherController>().mainLight.transform;
		m.teleportEffects = canvas.Find("TeleportEffect").GetComponent<TeleportEffects>();
		m.wheelMultiplayerPrefab = Prefab("Multiplayer/WheelMultiplayer");
		m.popUpBG = controller.popUpScreen;

		GameObject radar = Build.Ui("Radar", canvas, null, false);
		radar.Add<Image>();
		GameObject mark = Build.Ui("RivalMark", radar.transform);
		radar.Add<MultiplayerRadar>(r =>
		{
			r.playerRect = mark.GetComponent<RectTransform>();
			r.playerImage = mark.Add<Image>();
		});
		m.radarGUI = radar;

		// The pause menu is the dashboard too; it hides, and the back button shows, while the player follows the rival.
		GameObject menu = Build.Ui("MultiplayerPausePanel", canvas, null, false);
		Transform t = menu.transform;
		m.dashboardPanel = menu;
		m.endGameAudio = menu.SoundEffect("EndGame", 1f);
		m.pauseMessage = Build.Label("PauseMessage", t);
		m.continueButton = Build.Button<SimpleMenuButtonNew>("Continue", t, b => b.clickGameState = GlobalVariables.GameStates.Play).gameObject;
		m.restartButton = Build.Button<SimpleMenuButtonNew>("Restart", t, b => b.clickGameState = GlobalVariables.GameStates.Restart).gameObject;
		m.restartButton.SetActive(false);
		m.abandonButton = Build.Button<AbandonButton>("Abandon", t, b => b.multiplayerController = m).gameObject;
		m.followOtherPlayerButton = Build.Button<FollowOtherPlayerButton>("Follow", t, b => b.multiPlayerController = m).gameObject;
		m.followOtherPlayerButton.SetActive(false);
		m.backButton = Build.Button<BackMultiplayerButton>("Back", canvas, b => b.multiplayerController = m).gameObject;
		m.backButton.SetActive(false);
		controller.menuPauseMultiplayer = menu;
	}

	// A track of the Multiplayer level, a circuit: the road, five portal exits at least, the lift at the road's end
	// that takes the wheel back to its start, lap after lap, and the points where the server puts the gadgets, every
	// 100 m along the line the host starts on.
	static GameObject MultiplayerTrack(int number)
	{
		GameObject track = Track(GlobalVariables.LevelsList.Multiplayer, number);
		Transform exits = track.transform.Find("Portal Exits");
		Transform start = exits.Find("Exit");
		foreach (float z in new[] { SegmentLength + 5f, 3 * SegmentLength + 5f, SegmentLength / 2f + 5f })
			Build.Go("Exit", exits).transform.localPosition = new Vector3(0f, 1f, z);
		// The road's last 150 m: at the top speed the wheel spends the lift's 1.25 s on it and brakes for its second.
		GameObject lift = Trigger("Lift", track.transform, new Vector3(0f, 2f, RoadLength - 75f), new Vector3(RoadWidth, 4f, 150f));
		lift.Add<Renderer>(r => r.material = Build.Material("Lift"));
		lift.Add<LiftTeleport>(l =>
		{
			l.textureBaseOn = new Texture2D("LiftOn");
			l.teleportPoint = start;
			l.showWhenTeleported = new GameObject[0];
		});
		Transform points = Build.Go("Multiplayer Gadget Points", track.transform).transform;
		for (float z = 100f; z < RoadLength - 50f; z += 100f)
		{
			GameObject point = Build.Go("GadgetPoint", points);
			point.transform.localPosition = new Vector3(3f, 1f, z);
			point.Add<GadgetPointTrigger>();
		}
		return track;
	}

	// Multiplayer/WheelMultiplayer: each player's wheel as the other sees it; on its owner's side it only sends.
	static GameObject WheelMultiplayer()
	{
		GameObject go = Build.Go("WheelMultiplayer");
		Transform t = go.transform;
		go.Add<NetworkView>();
		go.Add<Rigidbody>(r => r.useGravity = false);
		go.Add<SphereCollider>(s =>
		{
			s.radius = 1f;
			s.enabled = false;
		});
		go.Add<Renderer>(r =>
		{
			r.material = Build.Material("Wheel");
			r.enabled = false;
		});
		go.SoundEffect("Engine", 1f);
		GameObject tyre = Build.Go("Tyre", t, null, false);
		tyre.Add<Renderer>(r => r.material = Build.Material("Tyre"));
		GameObject shadow = Build.Go("Shadow", t, null, false);
		GameObject doors = Build.Go("Doors", t, null, false);
		doors.SoundEffect("Doors", 0.4f);
		doors.Add<Animator>(a =>
		{
			a.AddEvent(0.5f, "Opened");
			a.AddEvent(1f, "Closed");
			a.enabled = false;
		});
		MultiplayerWheelDoorsControl doorsControl = doors.Add<MultiplayerWheelDoorsControl>(d =>
		{
			d.openDoors = new AudioClip("DoorsOpen", 0.4f);
			d.closeDoors = new AudioClip("DoorsClose", 0.4f);
		});
		GameObject shield = Build.Go("Shield", t, null, false);
		shield.Add<Renderer>(r => r.material = Build.Material("Shield"));
		shield.SoundEffect("Shield", 0.6f, true);
		shield.Add<ShieldEffect>();
		go.Add<OtherPlayerGadgets>(o =>
		{
			o.wheelDoorsControl = doorsControl;
			o.laserPrefab = Prefab("Multiplayer/Laser");
			o.shieldGM = shield;
		});
		go.Add<WheelMultiplayer>(w =>
		{
			w.projShadow = shadow;
			w.tyre = tyre;
			w.listToShow = new[] { tyre.transform, shadow.transform, doors.transform };
		});
		return go;
	}

	// Multiplayer/Laser: the rival's gun, out of its doors as Gadgets/Laser comes out of the player's; it turns to the
	// player in its radar and shows the rival's shots.
	static GameObject MultiplayerLaser()
	{
		GameObject go = LaserBody(out Transform geo, out Transform gun, out GameObject pointer, out GameObject radar);
		MultiplayerLaserWheelControl control = go.Add<MultiplayerLaserWheelControl>(l => l.laserGeo = geo);
		control.laserRadar = radar.Add<MultiplayerLaserWheelRadarTrigger>(r =>
		{
			r.laserControl = control;
			r.laserTrans = gun;
			r.laserTransPointer = pointer.transform;
			r.shootRenderer = pointer.Add<LineRenderer>(l => l.enabled = false);
			r.shootAudio = pointer.SoundEffect("LaserShot", 0.2f);
			r.energyPrefab = Prefab("Effects/EnergyImpact");
		});
		return go;
	}

	// Multiplayer/TeleportEffect: the flash where the rival's wheel leaves and arrives through a portal.
	static GameObject TeleportEffect()
	{
		GameObject go = Build.Go("OtherPlayerTeleport");
		go.Add<Renderer>(r => r.material = Build.Material("TeleportEffect"));
		go.SoundEffect("Teleport", 0.5f);
		go.Add<OtherPlayerTeleportEffect>();
		return go;
	}

	// Multiplayer/Gadget<type>: a gadget the server spawns on both sides; whoever takes it first takes it from both.
	static GameObject MultiplayerGadget(GadgetTypes type)
	{
		GameObject go = Build.Go("Gadget" + type);
		go.Add<NetworkView>();
		go.Add<SphereCollider>(s =>
		{
			s.isTrigger = true;
			s.radius = 1.5f;
		});
		go.SoundEffect("GotGadget", 0.5f);
		GameObject point = Build.Go("GadgetPoint", go.transform);
		point.Add<Renderer>(r => r.material = Build.Material(type + "Gadget"));
		go.Add<MultiplayerGadgetsControl>(g =>
		{
			g.type = type;
			g.gadgetPoint = point;
			g.gadgetEffect = Prefab("Effects/GotGadget");
			g.audioEffect3D = Build.Go("Sound3D", go.transform).SoundEffect("GotGadget", 0.5f);
		});
		return go;
	}
}
