// The host's part: what the "Game" scene file and the level tracks under Resources/Tracks would hold.
using System;
using UnityEngine;
using UnityEngine.UI;

// The gadgets, enemies and hazards and the multiplayer parts come from the partial methods beside this file, one file
// per part of the game.
static partial class GameScene
{
	// A track's road runs along its +z from 0 to RoadLength, RoadWidth wide, its top at y 0; its floor lights up in
	// segments of SegmentLength.
	internal const float RoadWidth = 20f, SegmentLength = 250f, RoadLength = Segments * SegmentLength;
	/// <summary>
	/// Segments sets RoadLength above, through C#'s constant evaluation: 4 × 250 = 1000, so every
	/// road runs from z 0 to z 1000.
	/// </summary>
	const int Segments = 4;
	/// <summary>
	/// The levels whose tracks get registered. Multiplayer is not listed, so the loop below
	/// registers no track for it.
	/// </summary>
	static readonly GlobalVariables.LevelsList[] levels = { GlobalVariables.LevelsList.Tutorial, GlobalVariables.LevelsList.Level01, GlobalVariables.LevelsList.Level02 };

	/// <summary>
	/// Registers a builder for each prefab path, along with the gadget prefabs. The tracks are
	/// built only when the lambda runs, not here.
	/// </summary>
	internal static void RegisterPrefabs()
	{
		// Three levels × three tracks gives nine paths, e.g. "Tracks/Level01/Track02" for Level01
		// and n = 2.
		foreach (GlobalVariables.LevelsList level in levels)
			for (int n = 1; n <= 3; n++)
			{
				// The lambda needs its own copy of n. Capturing the loop variable itself would
				// make every lambda see 4, its value after the loop ends. The foreach variable
				// level is already a fresh variable on each pass.
				int number = n;
				// ToString("00") pads to two digits (1 gives "01"). Track names its root object
				// the same way, so the path and the object match.
				Engine.RegisterPrefab("Tracks/" + level + "/Track" + number.ToString("00"), () => Track(level, number));
			}
		// If no part implements GadgetPrefabs, C# drops the call and it does nothing.
		GadgetPrefabs();
	}

	/// <summary>
	/// Builds the whole game scene. The order matters: objects are created before the steps that
	/// read them. Skies needs weather.mainLight, Bars needs the components Player adds, PauseMenu
	/// needs popUpScreen, and Gadgets needs joypadControl and wheelScript.
	/// </summary>
	internal static void Scene()
	{
		GameObject controllerGo = Build.Go("GameController", null, TagNames.GameController);
		controllerGo.Sound("Soundtrack", 120f, true);
		GameController controller = controllerGo.Add<GameController>();
		SpeedUpController speedUp = controllerGo.Add<SpeedUpController>();
		TracksController tracks = controllerGo.Add<TracksController>();
		WeatherController weather = controllerGo.Add<WeatherController>();
		// The lambda sets gameController during Add, so the field is filled as soon as the
		// component exists.
		MultiPlayerController multiplayer = controllerGo.Add<MultiPlayerController>(m => m.gameController = controller);
		controller.clickSound = Build.Go("SoundClick", null, TagNames.SoundClick).SoundEffect("Click", 0.2f, false, false);
		// This must come before Skies, which colours this light.
		weather.mainLight = Build.Go("Directional Light").Add<Light>();
		Skies(weather);
		tracks.tracksFolder = Build.Go("Tracks").transform;

		Wheel wheel = Player(multiplayer);
		controller.wheelScript = wheel;
		// Find looks the child up by name, and Player created it as "CameraRotation". If either
		// name changes, cameraRotation becomes null.
		Build.Go("TiltControl").Add<TiltControl>(t => t.cameraRotation = wheel.transform.Find("CameraRotation"));

		Transform canvas = Build.Ui("Canvas", null, TagNames.BaseCanvas).transform;
		canvas.gameObject.Add<Canvas>();
		controller.joypadControl = Joypad(canvas);
		// This reads controller.joypadControl, so it must follow the Joypad line.
		Build.Go("KeyboardControl").Add<KeyboardControl>(k => k.joypadControl = controller.joypadControl);
		// The speedometer is built early because both Bars and Dashboard take it.
		Speedometer speedometer = Speedometer(canvas);
		Bars(canvas, wheel, controller, speedometer);
		tracks.lapCompleted = Icon("LapCompleted", canvas);
		speedUp.unlimitedSpeed = Icon("UnlimitedSpeed", canvas);
		tracks.notificationsControl = Notifications(canvas);
		controller.countDownController = CountDown(canvas, controller);
		GameObject flash = Build.Ui("TeleportEffect", canvas, TagNames.TeleportEffect);
		// The image starts disabled, so the teleport flash shows nothing until it is turned on.
		flash.Add<Image>(i => i.enabled = false);
		flash.SoundEffect("Teleport", 0.5f);
		flash.Add<TeleportEffects>();
		// The pop-up is created before PauseMenu, which hands it to the screenshot button.
		controller.popUpScreen = Build.Ui("PopUp", canvas, null, false);
		controller.popUpScreen.Add<Image>();
		controller.menuPause = PauseMenu(canvas, controller.popUpScreen);
		controller.menuDashboard = Dashboard(canvas, controller, speedometer, speedUp);

		GameObject pause = Build.Go("PauseButton");
		// With the object at the origin, the box spans Screen.width−110 to width−10 and height−110
		// to height−10. That puts a 100-pixel square 10 pixels in from the top-right corner. The
		// size comes from the screen at build time, so a later resize does not move it.
		pause.Add<GUITexture>(g => g.pixelInset = new Rect(Screen.width - 110, Screen.height - 110, 100, 100));
		pause.Add<PauseButtonGame>();

		GameObject gadgets = Build.Go("Gadgets", null, TagNames.Gadgets);
		gadgets.SoundEffect("Gadget", 0.5f);
		Gadgets inventory = gadgets.Add<Gadgets>();
		// The light floors come after the canvas and wheel, and before the partial parts, which
		// may use them.
		LightFloors();

		// The partial parts come last, so every controller field they read is already set.
		Gadgets(controller, inventory, canvas);
		Multiplayer(controller, canvas);
	}

	// Gadgets, enemies and hazards: the gadget scripts on the Gadgets object, the inventory, the generators, the
	// wheel's doors and the gadget buttons (controller.joypadControl, controller.wheelScript).
	static partial void Gadgets(GameController controller, Gadgets gadgets, Transform canvas);
	// The multiplayer parts: MultiPlayerController's fields (on the controller's object), the multiplayer pause menu
	// (controller.menuPauseMultiplayer) and the radar.
	static partial void Multiplayer(GameController controller, Transform canvas);
	// The gadget, egg, mine, cone and speed-up points of a level's track.
	static partial void TrackPoints(GlobalVariables.LevelsList level, int number, Transform track);
	// The gadget, enemy and effect prefabs.
	static partial void GadgetPrefabs();

	// The player's wheel on the spawn point, at the start of the enabled track's road.
	static Wheel Player(MultiPlayerController multiplayer)
	{
		GameObject player = Build.Go("Player", null, TagNames.Player);
		// The sphere's radius is 1, so at y 1 its bottom rests on the road's top at y 0. z 5 is
		// also where a track's first portal exit sits.
		player.transform.position = new Vector3(0f, 1f, 5f);
		// Heavy enough that the impulses of the mines, eggs and glass walls (700 to 1000) throw it some metres.
		player.Add<Rigidbody>(r =>
		{
			r.useGravity = false;
			r.mass = 50f;
		});
		player.Add<SphereCollider>(s => s.radius = 1f);
		player.SoundEffect("Squeal", 0.8f);
		Renderer tyre = Build.Go("TurnWheel", player.transform).Add<Renderer>(r => r.material = Build.Material("Tyre"));
		// CameraPosition is a child of CameraRotation, so turning CameraRotation (TiltControl's
		// target) swings the camera point around the wheel.
		Transform rotation = Build.Go("CameraRotation", player.transform).transform;
		Transform cameraPosition = Build.Go("CameraPosition", rotation).transform;
		cameraPosition.localPosition = new Vector3(0f, 4f, -10f);
		Transform lookAt = Build.Go("CameraLookAt", player.transform).transform;
		lookAt.localPosition = new Vector3(0f, 1f, 6f);

		GameObject camera = Build.Go("Main Camera", null, TagNames.MainCamera);
		// The camera starts at the world position of CameraPosition. With no rotation that is (0,
		// 1, 5) + (0, 4, −10) = (0, 5, −5).
		camera.transform.position = cameraPosition.position;
		camera.Add<Camera>();
		camera.Add<AudioListener>();
		CameraControl cameraControl = camera.Add<CameraControl>(c =>
		{
			c.cameraPosition = cameraPosition;
			c.cameraLookAt = lookAt;
		});

		// The trail is built with the false flag, like the other pieces that start hidden.
		GameObject trail = Build.Go("Trail", player.transform, null, false);
		TrailControl trailControl = trail.Add<TrailControl>(t =>
		{
			// The SkinnedMeshRenderer goes on the trail object itself, inside the lambda, so
			// TrailControl receives it while it is being added.
			t.meshRender = trail.Add<SkinnedMeshRenderer>(m => m.material = Build.Material("Trail"));
			t.tyreRenderer = tyre;
			t.pointA = Build.Go("PointA", trail.transform).transform;
			t.pointB = Build.Go("PointB", trail.transform).transform;
			t.pointC = Build.Go("PointC", trail.transform).transform;
			t.pointD = Build.Go("PointD", trail.transform).transform;
		});

		Wheel wheel = player.Add<Wheel>(w =>
		{
			w.turnWheel = tyre.transform;
			w.cameraControl = cameraControl;
			w.trailControl = trailControl;
		});
		// These three components only receive their wheel and multiplayer links here. Bars fills
		// in the rest later, through GetComponent.
		player.Add<BatteryControl>(b => b.wheelControl = wheel);
		player.Add<HealthControl>(h => h.wheelScript = wheel);
		player.Add<TeleportWheel>(t => t.multiPlayerController = multiplayer);
		player.Add<DontGoThroughThings>();
		return wheel;
	}

	// The pad where a touch drives and steers, and the Advanced pad's fire and gadget marks.
	static JoypadControl Joypad(Transform canvas)
	{
		GameObject pad = Build.Ui("Joypad", canvas);
		return pad.Add<JoypadControl>(j =>
		{
			// Every pad part is a square. The drive joystick is 200 wide, the steering cursor 80,
			// and the fire and gadget marks 120 each.
			j.joystickPosition = PadPart("JoystickPosition", pad.transform, 200f);
			j.steerCursor = PadPart("SteerCursor", pad.transform, 80f);
			j.joystickFire = PadPart("JoystickFire", pad.transform, 120f);
			j.joystickGadget = PadPart("JoystickGadget", pad.transform, 120f);
		});
	}

	/// <summary>
	/// Makes a hidden UI image with an Image on it and returns its RectTransform, sized size ×
	/// size.
	/// </summary>
	static RectTransform PadPart(string name, Transform parent, float size)
	{
		GameObject go = Build.Ui(name, parent, null, false);
		go.Add<Image>();
		RectTransform rect = go.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(size, size);
		return rect;
	}

	static Speedometer Speedometer(Transform canvas)
	{
		GameObject go = Build.Ui("Speedometer", canvas, TagNames.Speedometer);
		Transform t = go.transform;
		return go.Add<Speedometer>(s =>
		{
			s.speedBG = Build.Label("SpeedBG", t);
			s.speedText = Build.Label("Speed", t, "0");
			s.kphText = Build.Label("Kph", t, "Km/h");
			s.distanceBG = Build.Label("DistanceBG", t);
			s.distanceText = Build.Label("Distance", t, "0");
			s.distanceDot = Build.Label("DistanceDot", t, ".");
			s.distanceDecimalBG = Build.Label("DistanceDecimalBG", t);
			s.distanceDecimalText = Build.Label("DistanceDecimal", t, "0");
		});
	}

	// The battery and health bars on the canvas, and the wheel's battery and health that fill them.
	static void Bars(Transform canvas, Wheel wheel, GameController controller, Speedometer speedometer)
	{
		// GetComponent finds the BatteryControl that Player added. If Bars ran before Player, this
		// would be null.
		BatteryControl battery = wheel.GetComponent<BatteryControl>();
		battery.gameController = controller;
		// The battery bar's fill starts at 0.75, and the health bar's below starts at 0.92.
		battery.batteryLevelUI = Build.Ui("BatteryLevel", canvas).Add<Image>(i => i.fillAmount = 0.75f);
		battery.batteryCharging = Build.Ui("BatteryCharging", canvas, null, false);
		battery.batteryCharging.Add<Image>();
		battery.batteryDrowning = Build.Ui("BatteryDrowning", canvas, null, false);
		battery.batteryDrowning.Add<Image>();

		HealthControl health = wheel.GetComponent<HealthControl>();
		health.gameController = controller;
		health.speedometer = speedometer;
		health.healthLevelUI = Build.Ui("HealthLevel", canvas).Add<Image>(i => i.fillAmount = 0.92f);
		health.damageVisualPain = Build.Ui("Pain", canvas).Add<Image>(i =>
		{
			// The pain overlay starts fully transparent (alpha 0) and disabled.
			i.color = new Color(1f, 1f, 1f, 0f);
			i.enabled = false;
		});
		// Asset builds the smoke and sparks as prefab templates, not as live scene objects.
		health.smokePrefab = Asset(() =>
		{
			GameObject smoke = Build.Go("Smoke");
			smoke.Add<ParticleSystem>();
			return smoke;
		});
		health.sparksPrefab = Asset(() =>
		{
			GameObject sparks = Build.Go("Sparks");
			sparks.Add<ParticleEmitter>();
			sparks.SoundEffect("Sparks", 0.5f);
			return sparks;
		});
	}

	static Image Icon(string name, Transform canvas)
	{
		// Every icon starts at 30% alpha.
		return Build.Ui(name, canvas).Add<Image>(i => i.color = new Color(1f, 1f, 1f, 0.3f));
	}

	// The pop-up of notices, and the marks that follow targets on the screen.
	static NotificationsControl Notifications(Transform canvas)
	{
		// The Targets container is made first so that NotificationsControl can take it as
		// targetsLocation.
		Transform targets = Build.Ui("Targets", canvas).transform;
		GameObject go = Build.Ui("Notifications", canvas, TagNames.Notifications);
		go.Add<Image>();
		go.SoundEffect("Notification", 0.5f);
		return go.Add<NotificationsControl>(n =>
		{
			n.notificText = Build.Label("NotificationText", go.transform);
			n.targetsLocation = targets;
			// Asset is called inside Add's lambda. It saves and restores Engine.buildingPrefab
			// itself, so the nesting is fine.
			n.targetPrefab = Asset(() =>
			{
				GameObject target = Build.Ui("Target");
				target.Add<Image>();
				target.Add<TargetController>(t => t.messageTarget = Build.Label("TargetText", target.transform));
				return target;
			});
			n.laserTargetPrefab = Asset(() =>
			{
				GameObject target = Build.Ui("LaserTarget");
				target.Add<Image>();
				target.Add<ViewFinderGUI>();
				return target;
			});
		});
	}

	static CountDownController CountDown(Transform canvas, GameController controller)
	{
		GameObject go = Build.Ui("CountDown", canvas);
		go.Add<Canvas>();
		go.SoundEffect("Beep", 0.3f);
		return go.Add<CountDownController>(c =>
		{
			c.gameController = controller;
			c.countDownText = Build.Label("CountDownText", go.transform);
			c.startRace = new AudioClip("StartRace", 1f);
			// The waiting message gets its text here and is hidden on the next line.
			c.otherPlayerMessage = Build.Label("OtherPlayerMessage", go.transform, "Waiting for the other player...").gameObject;
			c.otherPlayerMessage.SetActive(false);
		});
	}

	static GameObject PauseMenu(Transform canvas, GameObject popUp)
	{
		GameObject panel = Build.Ui("PausePanel", canvas, null, false);
		Build.Label("Paused", panel.transform, "Pause");
		// Continue and Home are kept because the screenshot button takes them below. Restart is
		// not needed after it is built.
		GameObject continueButton = Build.Button<SimpleMenuButtonNew>("Continue", panel.transform, b => b.clickGameState = GlobalVariables.GameStates.Play).gameObject;
		Build.Button<SimpleMenuButtonNew>("Restart", panel.transform, b => b.clickGameState = GlobalVariables.GameStates.Restart);
		GameObject home = Build.Button<SimpleMenuButtonNew>("Home", panel.transform, b => b.clickGameState = GlobalVariables.GameStates.Home).gameObject;
		// The flash is placed on the canvas, not on the panel, so it is not inside the pause
		// panel's hierarchy.
		GameObject flash = Build.Ui("Flash", canvas, null, false);
		Build.Button<ScreenshotShare>("Screenshot", panel.transform, s =>
		{
			s.gameObject.SoundEffect("Shutter");
			s.flashTexture = flash.Add<Image>();
			s.logoTexture = Build.Ui("Logo", panel.transform).Add<Image>();
			// The icon is a child of the screenshot button itself, not of the panel.
			s.buttonIcon = Build.Ui("Icon", s.transform).Add<Image>();
			s.popUpScreen = popUp;
			s.continueButton = continueButton;
			s.menuButton = home;
		});
		return panel;
	}

	// The results of the run; it counts them up when the run ends and the panel shows.
	static GameObject Dashboard(Transform canvas, GameController controller, Speedometer speedometer, SpeedUpController speedUp)
	{
		GameObject panel = Build.Ui("DashboardPanel", canvas, null, false);
		panel.SoundEffect("DashboardIntro", 0.5f);
		Transform t = panel.transform;
		GameObject stats = Build.Ui("StatsArea", t);
		GameObject rate = Build.Ui("RateArea", t, null, false);
		// dashboard is assigned only after Add returns, so the lambda cannot read it. The buttons
		// that refer to dashboard are built after this statement.
		DashboardControl dashboard = panel.Add<DashboardControl>(d =>
		{
			d.speedometer = speedometer;
			d.gameController = controller;
			d.speedUpController = speedUp;
			d.countingSound = new AudioClip("Counting", 0.05f);
			d.recordSound = new AudioClip("Record", 0.5f);
			d.statsArea = stats;
			d.rateArea = rate;
			d.speedText = Build.Label("MaxSpeed", stats.transform);
			d.distanceText = Build.Label("RunDistance", stats.transform);
			d.imageExp = Icon("NewLevel", stats.transform);
			d.imageDistance = Icon("NewDistance", stats.transform);
			d.imageSpeed = Icon("NewSpeed", stats.transform);
			d.textureExp = Sprite("NewLevelRecord");
			d.textureDistance = Sprite("NewDistanceRecord");
			d.textureSpeed = Sprite("NewSpeedRecord");
			d.tutorialMessage = Build.Label("TutorialMessage", t);
			d.tutorialMessage.gameObject.SetActive(false);
			d.restartButton = Build.Button<SimpleMenuButtonNew>("Restart", t, b => b.clickGameState = GlobalVariables.GameStates.Restart).gameObject;
			d.menuButton = Build.Button<SimpleMenuButtonNew>("Menu", t, b => b.clickGameState = GlobalVariables.GameStates.Home).gameObject;
			d.restartButton.SetActive(false);
			d.menuButton.SetActive(false);
		});
		// The Rate button is built after Add and starts hidden.
		dashboard.rateItButton = Build.Button<ShowRate>("Rate", t, b => b.dashboardControl = dashboard).gameObject;
		dashboard.rateItButton.SetActive(false);
		Build.Label("RateQuestion", rate.transform, "Do you like the game? Rate it!");
		Build.Button<RateIt>("RateIt", rate.transform, b => b.dashboardControl = dashboard);
		Build.Button<AskMeLater>("AskMeLater", rate.transform, b => b.dashboardControl = dashboard);
		Build.Button<NeverAskMe>("NeverAskMe", rate.transform, b => b.dashboardControl = dashboard);
		return panel;
	}

	/// <summary>
	/// The method shares its name with UnityEngine.Sprite, so the type is written out in full
	/// below.
	/// </summary>
	static Sprite Sprite(string name)
	{
		// The sprite covers a 4 × 4 pixel rectangle of the texture, with its pivot at the centre.
		return UnityEngine.Sprite.Create(new Texture2D(name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
	}

	static void Skies(WeatherController weather)
	{
		weather.blueSky = Build.Material("BlueSky");
		weather.blueLight = new Color(1f, 0.96f, 0.9f, 1f);
		weather.blueFog = new Color(0.55f, 0.75f, 0.95f, 1f);
		weather.blueAmbient = new Color(0.4f, 0.45f, 0.5f, 1f);
		weather.greenSky = Build.Material("GreenSky");
		weather.greenLight = new Color(0.85f, 1f, 0.85f, 1f);
		weather.greenFog = new Color(0.45f, 0.8f, 0.5f, 1f);
		weather.greenAmbient = new Color(0.3f, 0.45f, 0.3f, 1f);
		weather.redSky = Build.Material("RedSky");
		weather.redLight = new Color(1f, 0.8f, 0.7f, 1f);
		weather.redFog = new Color(0.9f, 0.45f, 0.35f, 1f);
		weather.redAmbient = new Color(0.5f, 0.3f, 0.25f, 1f);
		weather.darkSky = Build.Material("DarkSky");
		weather.darkLight = new Color(0.4f, 0.4f, 0.55f, 1f);
		weather.darkFog = new Color(0.05f, 0.05f, 0.1f, 1f);
		weather.darkAmbient = new Color(0.1f, 0.1f, 0.15f, 1f);
		weather.violetSky = Build.Material("VioletSky");
		weather.violetLight = new Color(0.9f, 0.8f, 1f, 1f);
		weather.violetFog = new Color(0.6f, 0.4f, 0.8f, 1f);
		weather.violetAmbient = new Color(0.4f, 0.3f, 0.5f, 1f);
		// The scene's own lighting: the blue sky, WeatherController's first state.
		RenderSettings.skybox = weather.blueSky;
		RenderSettings.fogColor = weather.blueFog;
		RenderSettings.ambientLight = weather.blueAmbient;
		// This needs weather.mainLight, which Scene sets before calling Skies.
		weather.mainLight.color = weather.blueLight;
	}

	// The two lit floors the road light triggers move along the road, one each side.
	static void LightFloors()
	{
		GameObject go = Build.Go("LightFloorsGenerator", null, TagNames.LightFloorsGenerator);
		go.Add<LightFloorsGenerator>(l =>
		{
			l.streetDiffuse = Build.Material("StreetDiffuse");
			l.floorLightLeft = FloorLight("FloorLightLeft", go.transform, false);
			l.floorLightRight = FloorLight("FloorLightRight", go.transform, true);
		});
	}

	static FloorLightControl FloorLight(string name, Transform parent, bool rightSide)
	{
		// Both floor lights are built with the false flag, so they start hidden.
		GameObject go = Build.Go(name, parent, null, false);
		go.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			// With RoadWidth 20, the box is 10 × 1 × 1 centred at x −5. It covers local x −10 to 0
			// on both lights, and only rightSide tells them apart.
			b.center = new Vector3(-RoadWidth / 4f, 0.5f, 0f);
			b.size = new Vector3(RoadWidth / 2f, 1f, 1f);
		});
		return go.Add<FloorLightControl>(f =>
		{
			f.streetEmissive = Build.Material("StreetEmissive");
			f.rightSide = rightSide;
		});
	}

	// A prefab asset that a scene object refers to: an inactive template for Instantiate.
	internal static GameObject Asset(Func<GameObject> build)
	{
		// The flag's earlier value is saved so that nested calls restore it. For an Asset inside
		// an Asset, the inner call puts it back to true, not false.
		bool was = Engine.buildingPrefab;
		Engine.buildingPrefab = true;
		try
		{
			// build runs while Engine.buildingPrefab is true, so the objects it makes are built as
			// a template.
			return build();
		}
		finally
		{
			// finally restores the flag even when build throws.
			Engine.buildingPrefab = was;
		}
	}

	// Tracks/<level>/TrackNN: hidden until TracksController shows it; a road, its portal exits, the portal at its
	// end (not on the Multiplayer level's circuits), and what the level's jobs use.
	internal static GameObject Track(GlobalVariables.LevelsList level, int number)
	{
		// The track's root is built with the false flag. Its name matches the path RegisterPrefabs
		// used, e.g. "Track03".
		GameObject track = Build.Go("Track" + number.ToString("00"), null, null, false);
		Transform t = track.transform;
		// Every level except Tutorial gets road lights.
		Road(t, level != GlobalVariables.LevelsList.Tutorial);
		Transform exits = Build.Go("Portal Exits", t).transform;
		// The two exits are at z 5, the same as the player's spawn point, and at 2 × 250 + 5 =
		// 505, five metres into the third segment.
		Build.Go("Exit", exits).transform.localPosition = new Vector3(0f, 1f, 5f);
		Build.Go("Exit", exits).transform.localPosition = new Vector3(0f, 1f, 2 * SegmentLength + 5f);
		// The portal sits at z 1000 − 10 = 990, ten metres before the road's end.
		if (level != GlobalVariables.LevelsList.Multiplayer)
			Portal(t, RoadLength - 10f);

		// Multiplayer and any level not handled here get only the road, the exits and the track
		// points.
		switch (level)
		{
			case GlobalVariables.LevelsList.Tutorial:
				// Only Tutorial's first track gets the lessons and the finish line.
				if (number == 1)
					TutorialParts(t);
				break;
			case GlobalVariables.LevelsList.Level01:
				Zone(t, "Drive into the portal at the end of the road!", 60f);
				break;
			case GlobalVariables.LevelsList.Level02:
				Level02Parts(t);
				break;
		}
		// The track points are added last, once the road and the level's parts exist under t.
		TrackPoints(level, number, t);
		return track;
	}

	// The road: one collider along the track, and its segments whose floors light up, each from the light trigger
	// near its start.
	static void Road(Transform track, bool lights)
	{
		GameObject road = Build.Go("Road", track);
		road.Add<BoxCollider>(b =>
		{
			// The box has centre z 500 and length 1000, so it spans z 0 to 1000. Its centre at y
			// −0.5 and height 1 put its top at y 0.
			b.center = new Vector3(0f, -0.5f, RoadLength / 2f);
			b.size = new Vector3(RoadWidth, 1f, RoadLength);
		});
		Material street = Build.Material("StreetDiffuse");
		for (int i = 0; i < Segments; i++)
		{
			GameObject segment = Build.Go("Segment", road.transform);
			// The segments start at z 0, 250, 500 and 750.
			segment.transform.localPosition = new Vector3(0f, 0f, i * SegmentLength);
			// The second to fifth material slots share one StreetDiffuse instance. Only the first
			// slot gets a "Street" material of its own.
			segment.Add<Renderer>(r => r.materials = new[] { Build.Material("Street"), street, street, street, street });
			if (lights)
				Trigger("RoadLightTrigger", segment.transform, new Vector3(0f, 0f, 10f), new Vector3(RoadWidth, 4f, 2f)).Add<RoadLightTrigger>(l => l.road500 = false);
		}
	}

	// A pad laid on the road, its top a hair under the road's so that the wheel touches it without bumping into it.
	static GameObject Pad(string name, Transform track, float z, float length)
	{
		GameObject pad = Build.Go(name, track);
		// With the collider's centre at −0.25 and height 0.5, the pad spans y −0.5005 to −0.0005.
		pad.transform.localPosition = new Vector3(0f, -0.0005f, z);
		pad.Add<BoxCollider>(b =>
		{
			b.center = new Vector3(0f, -0.25f, 0f);
			b.size = new Vector3(RoadWidth, 0.5f, length);
		});
		return pad;
	}

	static void Portal(Transform track, float z)
	{
		GameObject portal = Build.Go("Portal", track);
		portal.transform.localPosition = new Vector3(0f, 0f, z);
		PortalSettings settings = portal.Add<PortalSettings>(p =>
		{
			p.enableTurningAfter = 2;
			p.enableSlidingAfter = 3;
		});
		portal.Add<Renderer>(r => r.material = Build.Material("Portal"));
		portal.Add<ShowTarget>(s =>
		{
			s.textToDisplay = "Portal";
			s.upShiftTarget = 8f;
		});
		// The trigger is centred 5 up with height 10, so it spans y 0 to 10 over the road's full
		// width at z 990.
		Trigger("PortalTrigger", portal.transform, new Vector3(0f, 5f, 0f), new Vector3(RoadWidth, 10f, 2f))
			.Add<PortalTeleport>(p => p.myselfPortalSetting = settings);
	}

	static GameObject Trigger(string name, Transform parent, Vector3 position, Vector3 size)
	{
		GameObject go = Build.Go(name, parent);
		go.transform.localPosition = position;
		go.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.size = size;
		});
		return go;
	}

	static NotificationZone Zone(Transform track, string text, float z)
	{
		// The zone is 4 high centred at y 2, so it spans y 0 to 4 across the road at the given z.
		return Trigger("NotificationZone", track, new Vector3(0f, 2f, z), new Vector3(RoadWidth, 4f, 2f))
			.Add<NotificationZone>(n => n.textToDisplay = text);
	}

	// The tutorial's first track: what to do, told on the way, and the line that completes it.
	static void TutorialParts(Transform track)
	{
		// The zone's own text is empty. The tutorial component added to it carries the texts.
		NotificationZone drive = Zone(track, "", 10f);
		drive.gameObject.Add<TutorialAdvControlsNotification>(n =>
		{
			n.standartText = "Touch the left part of the screen to drive";
			n.advancedText = "Touch anywhere on the screen to drive; swipe up to fire and down to use a gadget";
			n.advancedBigPopup = true;
		});
		NotificationZone steer = Zone(track, "", 100f);
		steer.gameObject.Add<TutorialSteerNotification>(n =>
		{
			n.touchText = "Move your finger left and right to steer";
			n.tiltText = "Tilt your device to steer";
		});
		Zone(track, "Keep an eye on the battery and the health!", 300f).delay = 0.5f;
		// The finish trigger is at z 1000 − 100 = 900.
		Trigger("TutorialDone", track, new Vector3(0f, 2f, RoadLength - 100f), new Vector3(RoadWidth, 4f, 2f)).Add<TutorialDone>();
	}

	// Level02's tracks: a door and a lift on the road's sides, a pad that restores the gravity, a moving platform.
	static void Level02Parts(Transform track)
	{
		// side = 20 / 2 − 3 = 7. The door sits at x 7 and the lift at x −7, so their 5-wide
		// triggers stay inside the road's ±10.
		float side = RoadWidth / 2f - 3f;
		GameObject door = Build.Go("Door", track);
		door.transform.localPosition = new Vector3(side, 0f, 200f);
		door.Add<Renderer>(r => r.material = Build.Material("Door"));
		GameObject wormhole = Trigger("DoorWormhole", door.transform, new Vector3(0f, 2f, 0f), new Vector3(5f, 4f, 5f));
		DoorTeleport doorTeleport = door.Add<DoorTeleport>(d =>
		{
			d.wormhole = wormhole;
			d.emissiveOn = new Texture2D("DoorOn");
			d.emissiveOff = new Texture2D("DoorOff");
			d.emissiveYellow = new Texture2D("DoorYellow");
			d.secondsOn = 3f;
			d.secondsOff = 1f;
		});
		wormhole.Add<DoorTeleportWormhole>(w => w.myselfPortalSetting = doorTeleport);

		// The lift takes the wheel up to a road it shows.
		GameObject upper = Build.Go("UpperRoad", track, null, false);
		// The upper road is at y 40 from z 300. Its collider has centre z 50 and length 100, so it
		// covers local z 0 to 100 with its top at y 40.
		upper.transform.localPosition = new Vector3(0f, 40f, 300f);
		upper.Add<BoxCollider>(b =>
		{
			b.center = new Vector3(0f, -0.5f, 50f);
			b.size = new Vector3(RoadWidth, 1f, 100f);
		});
		Transform top = Build.Go("LiftTop", track).transform;
		// The lift's landing point is 1 above the upper road's top and 5 into it, like the spawn
		// offset (0, 1, 5) on a track.
		top.localPosition = new Vector3(0f, 41f, 305f);
		GameObject lift = Trigger("Lift", track, new Vector3(-side, 1f, 300f), new Vector3(5f, 2f, 5f));
		lift.Add<Renderer>(r => r.material = Build.Material("Lift"));
		lift.Add<LiftTeleport>(l =>
		{
			l.textureBaseOn = new Texture2D("LiftOn");
			l.teleportPoint = top;
			// The upper road is created with the false flag, and the lift is given it as the
			// object to show.
			l.showWhenTeleported = new[] { upper };
		});

		// The trigger is at z 120 and 4 deep, and the pad is at z 400 and 10 long.
		Trigger("RestoreGravity", track, new Vector3(0f, 2f, 120f), new Vector3(RoadWidth, 4f, 4f)).Add<RestoreGravityDirectionTrigger>();
		Pad("GravityPad", track, 400f, 10f).Add<RestoreGravityDirectionCollider>();

		// A platform on the road, sliding from side to side, that carries the wheel along while it is on it.
		GameObject platform = Pad("Platform", track, 700f, 40f);
		platform.Add<TurningMovingLocalController>(t =>
		{
			t.rotateObject = false;
			t.moveDirection = new Vector3(6f, 0f, 0f);
			t.pingPongSpeed = 0.5f;
			t.pingPongPause = 0f;
		});
		// This second, trigger collider covers the same 20 × 40 footprint from about y 0 to 3
		// above the solid pad. It is the zone ParentWheelZone can use to tell when the wheel is on
		// the platform.
		platform.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.center = new Vector3(0f, 1.5f, 0f);
			b.size = new Vector3(RoadWidth, 3f, 40f);
		});
		platform.Add<ParentWheelZone>();
	}
}
