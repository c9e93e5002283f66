// The host's part: the gadgets, enemies and hazards of the "Game" scene, their prefabs, and their points on the tracks.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GadgetTypes = Gadgets.GadgetTypes;

// Level01's tracks keep the middle of the road clear: the gadget points run along the left lane (x -6, with an extra
// row at x -3), the hazards along the right lane (x 6), one every 100 m or so, and the speed-up trigger spans the road.
static partial class GameScene
{
	internal const float GadgetLane = -6f, ExtraLane = -3f, HazardLane = 6f;

	static readonly GadgetTypes[] gadgetModels =
	{
		GadgetTypes.Battery, GadgetTypes.PortalA, GadgetTypes.Shield, GadgetTypes.Invisibility,
		GadgetTypes.PortalM, GadgetTypes.Health, GadgetTypes.Lasers, GadgetTypes.Jetpack
	};

	static partial void GadgetPrefabs()
	{
		Engine.RegisterPrefab("Gadgets/GadgetBase", GadgetBase);
		foreach (GadgetTypes type in gadgetModels)
		{
			GadgetTypes model = type;
			Engine.RegisterPrefab("Gadgets/" + model, () => GadgetModel(model));
		}
		Engine.RegisterPrefab("Gadgets/Laser", Laser);
		Engine.RegisterPrefab("Gadgets/JetpackWheel", JetpackWheel);
		Engine.RegisterPrefab("Enemies/Egg", Egg);
		Engine.RegisterPrefab("Enemies/Mine", Mine);
		Engine.RegisterPrefab("Enemies/Cone", Cone);
		Engine.RegisterPrefab("Enemies/PushBeam", () => Beam(BarrierBeam.Mode.Push));
		Engine.RegisterPrefab("Enemies/SlowDownBeam", () => Beam(BarrierBeam.Mode.SlowDown));
		Engine.RegisterPrefab("Enemies/ChargingBatteryBeam", () => Beam(BarrierBeam.Mode.ChargingBattery));
		Engine.RegisterPrefab("Effects/GotGadget", () => Effect("GotGadget").Add<GotGadgetEffect>().gameObject);
		Engine.RegisterPrefab("Effects/Explosion", () => Effect("Explosion").Add<BarrierImpact>().gameObject);
		Engine.RegisterPrefab("Effects/EnergyImpact", () => Effect("EnergyImpact").Add<BarrierImpact>().gameObject);
	}

	static GameObject Prefab(string path)
	{
		return (GameObject)Resources.Load(path);
	}

	static partial void Gadgets(GameController controller, Gadgets gadgets, Transform canvas)
	{
		Transform player = controller.wheelScript.transform;
		JoypadControl joypad = controller.joypadControl;
		NotificationsControl notifications = controller.GetComponent<TracksController>().notificationsControl;
		GadgetsList inventory = Inventory(canvas);
		GadgetButtons(canvas, joypad);

		gadgets.batteryIcon = Sprite("BatteryIcon");
		gadgets.portalAIcon = Sprite("PortalAIcon");
		gadgets.portalMIcon = Sprite("PortalMIcon");
		gadgets.shieldIcon = Sprite("ShieldIcon");
		gadgets.invisibilityIcon = Sprite("InvisibilityIcon");
		gadgets.lasersIcon = Sprite("LasersIcon");
		gadgets.jetpackIcon = Sprite("JetpackIcon");
		gadgets.doorsControl = Doors(player);
		GameObject go = gadgets.gameObject;
		go.Add<BatteryGadget>();
		go.Add<HealthGadget>();
		go.Add<ShieldGadget>(s => s.shieldGM = Shield(player));
		go.Add<InvisibilityGadget>(i =>
		{
			i.joypadControl = joypad;
			i.flashInvisibility = Flash(canvas);
		});
		go.Add<PortalGadget>(p => p.joypadControl = joypad);
		go.Add<PortalGadget>(p =>
		{
			p.portalManual = true;
			p.joypadControl = joypad;
		});
		go.Add<LasersGadget>(l =>
		{
			l.joypadControl = joypad;
			l.laserPrefab = Prefab("Gadgets/Laser");
		});
		go.Add<JetpackGadget>(j =>
		{
			j.joypadControl = joypad;
			j.jetpackPrefab = Prefab("Gadgets/JetpackWheel");
			j.gadgetsInventory = inventory;
			j.notificationsControl = notifications;
		});

		GameObject generators = Build.Go("PrefabsGenerators", null, TagNames.PrefabsGenerators);
		generators.Add<GadgetsGenerator>(g =>
		{
			g.gadgetBasePrefab = Prefab("Gadgets/GadgetBase");
			g.gadgetsPrefab = System.Array.ConvertAll(gadgetModels, type => Prefab("Gadgets/" + type));
		});
		generators.Add<MinesGenerator>(m => m.mineGM = Prefab("Enemies/Mine"));
		generators.Add<ConesGenerator>(c => c.coneGM = Prefab("Enemies/Cone"));

		GameObject eggs = Build.Go("EggsGenerator", null, TagNames.EggsGenerator);
		EggControl[] pool = new EggControl[6];
		for (int i = 0; i < pool.Length; i++)
		{
			GameObject egg = (GameObject)Object.Instantiate(Prefab("Enemies/Egg"));
			egg.name = "Egg";
			egg.transform.SetParent(eggs.transform, false);
			egg.SetActive(false);
			pool[i] = egg.GetComponent<EggControl>();
		}
		eggs.Add<EggGenerator>(e => e.eggsAvailable = pool);

		SpeedUpController speedUp = controller.GetComponent<SpeedUpController>();
		speedUp.barrierSpeedUp = BarrierSpeedUp();
		speedUp.speedUpCapsule = SpeedUpCapsule();
	}

	// The free slots and the icons of the stored automatic gadgets, each on its background.
	static GadgetsList Inventory(Transform canvas)
	{
		GameObject go = Build.Ui("GadgetsInventory", canvas, TagNames.GadgetsInventory);
		const int slots = 3;
		Image[] icons = new Image[slots];
		GameObject[] backgrounds = new GameObject[slots];
		for (int i = 0; i < slots; i++)
		{
			backgrounds[i] = Build.Ui("GadgetSlot" + (i + 1), go.transform, null, false);
			backgrounds[i].Add<Image>();
			icons[i] = Build.Ui("GadgetIcon" + (i + 1), go.transform, null, false).Add<Image>();
		}
		return go.Add<GadgetsList>(g =>
		{
			g.numberSlotsText = Build.Label("FreeSlots", go.transform);
			g.gadgetIcons = icons;
			g.gadgetIconsBG = backgrounds;
		});
	}

	// The fire and manual gadget buttons of each pad; the ones of the pad not chosen remove themselves. The Standard
	// pad's are in the strip on the right that its touch area leaves free, the Advanced pad's at the top left.
	static void GadgetButtons(Transform canvas, JoypadControl joypad)
	{
		float right = Screen.width - 130f;
		GadgetButton("FireButton", canvas, joypad, GadgetButtonControl.ButtonType.Fire, false, new Vector2(right, 330f));
		GadgetButton("ManualButton", canvas, joypad, GadgetButtonControl.ButtonType.Gadget, false, new Vector2(right, 150f));
		GadgetButton("AdvancedFireButton", canvas, joypad, GadgetButtonControl.ButtonType.Fire, true, new Vector2(90f, Screen.height - 90f));
		GadgetButton("AdvancedManualButton", canvas, joypad, GadgetButtonControl.ButtonType.Gadget, true, new Vector2(220f, Screen.height - 90f));
	}

	static void GadgetButton(string name, Transform canvas, JoypadControl joypad, GadgetButtonControl.ButtonType type, bool advanced, Vector2 at)
	{
		GameObject go = Build.Ui(name, canvas);
		RectTransform rect = go.GetComponent<RectTransform>();
		rect.anchoredPosition = at;
		rect.sizeDelta = new Vector2(150f, 150f);
		Image button = go.Add<Image>();
		Transform t = go.transform;
		go.Add<GadgetButtonControl>(g =>
		{
			g.advanceControlButton = advanced;
			g.buttonType = type;
			g.joypadControl = joypad;
			g.buttonImage = button;
			g.iconImage = Build.Ui("Icon", t).Add<Image>();
			g.levelFrame = Build.Ui("LevelFrame", t);
			g.levelFrame.Add<Image>();
			g.levelImage = Build.Ui("Level", t).Add<Image>();
			g.counterBG = Build.Ui("CounterBG", t);
			g.counterBG.Add<Image>();
			g.counter = Build.Label("Counter", t);
		});
		// The Advanced pad fires and uses gadgets by swipes; its buttons only show what is loaded. The Standard pad's
		// activate the gadget when a finger is put down on them and deactivate it when it is lifted.
		if (!advanced)
			go.Add<EventTrigger>(e =>
			{
				string gadget = type == GadgetButtonControl.ButtonType.Fire ? "FireGadget" : "ManualGadget";
				foreach (EventTriggerType id in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp })
				{
					EventTrigger.Entry entry = new EventTrigger.Entry { eventID = id };
					entry.callback.AddPersistentListener(joypad, gadget + (id == EventTriggerType.PointerDown ? "ActivateButton" : "DeactivateButton"));
					e.delegates.Add(entry);
				}
			});
	}

	// The flash on the canvas around the wheel when it turns invisible and back.
	static RectTransform Flash(Transform canvas)
	{
		GameObject go = Build.Ui("FlashInvisibility", canvas, null, false);
		go.Add<Image>();
		go.SoundEffect("Flash", 0.4f);
		RectTransform rect = go.GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(400f, 400f);
		return rect;
	}

	// The wheel's doors, where the lasers and the jetpack come out: open at 0.5 s of their animation, closed at 1 s.
	static WheelDoorsControl Doors(Transform player)
	{
		GameObject go = Build.Go("Doors", player);
		go.SoundEffect("Doors", 0.4f);
		go.Add<Animator>(a =>
		{
			a.AddEvent(0.5f, "Opened");
			a.AddEvent(1f, "Closed");
			a.enabled = false;
		});
		return go.Add<WheelDoorsControl>(d =>
		{
			d.openDoors = new AudioClip("DoorsOpen", 0.4f);
			d.closeDoors = new AudioClip("DoorsClose", 0.4f);
		});
	}

	// The shield's glow around the wheel, shown on each hit it takes.
	static GameObject Shield(Transform player)
	{
		GameObject go = Build.Go("Shield", player, null, false);
		go.Add<Renderer>(r => r.material = Build.Material("Shield"));
		go.SoundEffect("Shield", 0.6f, true);
		go.Add<ShieldEffect>();
		return go;
	}

	// Gadgets/GadgetBase: the pickup the generator places, with the point its gadget's model turns on.
	static GameObject GadgetBase()
	{
		GameObject go = Build.Go("GadgetBase");
		go.Add<SphereCollider>(s =>
		{
			s.isTrigger = true;
			s.radius = 1.5f;
		});
		go.Add<CapsuleCollider>(c => c.isTrigger = true);
		go.Add<Renderer>(r => r.material = Build.Material("GadgetBase"));
		GameObject point = Build.Go("GadgetPoint", go.transform);
		point.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		go.Add<GadgetsControl>(g =>
		{
			g.gadgetPoint = point;
			g.gadgetEffect = Prefab("Effects/GotGadget");
		});
		return go;
	}

	// Gadgets/<type>: a gadget's model, turning while on the screen; the battery points the player at it when the battery
	// is low.
	static GameObject GadgetModel(GadgetTypes type)
	{
		GameObject go = Build.Go(type.ToString());
		go.Add<Renderer>(r => r.material = Build.Material(type + "Gadget"));
		go.Add<GadgetGM>(g => g.type = type);
		go.Add<TurningMovingLocalController>(t =>
		{
			t.rotationDirection = new Vector3(0f, 90f, 0f);
			t.moveObject = false;
			t.moveWhenVisible = true;
		});
		if (type == GadgetTypes.Battery)
			go.Add<BatteryGadgetTargetNotification>();
		return go;
	}

	static GameObject Effect(string name)
	{
		GameObject go = Build.Go(name);
		go.Add<Renderer>(r => r.material = Build.Material(name));
		return go;
	}

	// The body of a laser gun, the player's or the rival's: it comes out of the doors (out at 0.5 s of its animation,
	// in at 1 s), with its geometry, the gun that turns, the pointer it shoots from and its radar ahead.
	static GameObject LaserBody(out Transform geo, out Transform gun, out GameObject pointer, out GameObject radar)
	{
		GameObject go = Build.Go("Laser");
		go.SoundEffect("LaserMove", 0.3f);
		go.Add<Animator>(a =>
		{
			a.AddEvent(0.5f, "LaserReady");
			a.AddEvent(1f, "LaserHidden");
			a.enabled = false;
		});
		go.Add<CapsuleCollider>(c =>
		{
			c.isTrigger = true;
			c.center = new Vector3(-1.24f, 0.15f, 0f);
			c.radius = 0.3f;
			c.height = 0.6f;
		});
		geo = Build.Go("LaserGeo", go.transform).transform;
		geo.gameObject.Add<Renderer>(r => r.material = Build.Material("Laser"));
		gun = Build.Go("LaserTrans", go.transform).transform;
		gun.localPosition = new Vector3(-1.24f, 0.15f, 0f);
		pointer = Build.Go("LaserPointer", gun);
		pointer.transform.localPosition = new Vector3(0f, 0f, 0.85f);
		radar = Build.Go("LaserRadar", go.transform);
		radar.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.center = new Vector3(-5f, 0f, 40f);
			b.size = new Vector3(14f, 10f, 80f);
		});
		return go;
	}

	// Gadgets/Laser: the player's gun.
	static GameObject Laser()
	{
		GameObject go = LaserBody(out Transform geo, out Transform gun, out GameObject pointer, out GameObject radar);
		pointer.SoundEffect("LaserShot", 0.2f);
		LaserWheelShootTrigger shoot = pointer.Add<LaserWheelShootTrigger>(s =>
		{
			s.shootRenderer = pointer.Add<LineRenderer>(l => l.enabled = false);
			s.energyPrefab = Prefab("Effects/EnergyImpact");
		});
		LaserWheelControl control = go.Add<LaserWheelControl>(l =>
		{
			l.laserShoot = shoot;
			l.laserGeo = geo;
		});
		control.laserRadar = radar.Add<LaserWheelRadarTrigger>(r =>
		{
			r.laserShoot = shoot;
			r.laserControl = control;
			r.laserTrans = gun;
			r.laserTransPointer = pointer.transform;
		});
		return go;
	}

	// Gadgets/JetpackWheel: the jetpack that comes out of the doors (out at 0.5 s of its animation, in at 1 s).
	static GameObject JetpackWheel()
	{
		GameObject go = Build.Go("Jetpack");
		go.SoundEffect("JetpackMove", 0.3f);
		go.Add<Animator>(a =>
		{
			a.AddEvent(0.5f, "JetpackReady");
			a.AddEvent(1f, "JetpackHidden");
			a.enabled = false;
		});
		go.Add<Renderer>(r => r.material = Build.Material("Jetpack"));
		Transform t = go.transform;
		return go.Add<JetpackWheelControl>(j =>
		{
			j.leftLight = Build.Go("LeftLight", t).transform;
			j.rightLight = Build.Go("RightLight", t).transform;
			j.openingSound = new AudioClip("JetpackOpen", 0.3f);
			j.closingSound = new AudioClip("JetpackClose", 0.3f);
			j.engineSound = Build.Go("Engine", t).SoundEffect("JetpackEngine", 1f);
			j.leftParticle = Build.Go("LeftFire", t).Add<ParticleSystem>();
			j.rightParticle = Build.Go("RightFire", t).Add<ParticleSystem>();
		}).gameObject;
	}

	// Enemies/Egg: the body that wanders, chases and shoots, with its radar, its front trigger, its gun and the
	// target the lasers aim at.
	static GameObject Egg()
	{
		GameObject go = Build.Go("Egg");
		GameObject body = Build.Go("EggBody", go.transform, TagNames.EnemyBody);
		body.Add<Rigidbody>(r => r.useGravity = false);
		body.Add<SphereCollider>(s => s.radius = 1f);
		body.Add<Renderer>(r => r.material = Build.Material("Egg"));
		body.SoundEffect("EggHum", 2f);
		body.Add<EnemyBody>();
		GameObject egg04 = Build.Go("Egg04", body.transform);
		egg04.Add<Renderer>(r => r.material = Build.Material("Egg04"));
		GameObject target = Build.Go("EnemyTarget", body.transform, TagNames.EnemyTarget);
		target.Add<SphereCollider>(s =>
		{
			s.isTrigger = true;
			s.radius = 1.5f;
		});
		EnemyTarget enemyTarget = target.Add<EnemyTarget>();
		GameObject radar = Build.Go("EggRadar", body.transform);
		radar.Add<SphereCollider>(s =>
		{
			s.isTrigger = true;
			s.radius = 50f;
		});
		radar.Add<EggRadarTrigger>();
		GameObject front = Build.Go("EggFront", body.transform);
		front.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.center = new Vector3(0f, 0f, 15f);
			b.size = new Vector3(10f, 4f, 30f);
		});
		front.Add<EggPlayerTrigger>();
		GameObject shoot = Build.Go("EggShoot", body.transform);
		shoot.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.center = new Vector3(0f, 0f, 30f);
			b.size = new Vector3(6f, 6f, 60f);
		});
		shoot.Add<LineRenderer>(l => l.enabled = false);
		shoot.SoundEffect("EggShot", 0.2f);
		shoot.Add<EggShootTrigger>();
		EggControl control = go.Add<EggControl>(e =>
		{
			e.shootTrigger = shoot;
			e.frontTrigger = front;
			e.egg04 = egg04;
		});
		control.eggMotionScript = body.Add<EggMotion>(m =>
		{
			m.energyImpact = Prefab("Effects/EnergyImpact");
			m.eggEnemyTarget = enemyTarget;
			m.eggControl = control;
			m.egg04 = egg04.GetComponent<Renderer>();
		});
		return go;
	}

	// Enemies/Mine: it blinks on the road and explodes on contact.
	static GameObject Mine()
	{
		GameObject go = Build.Go("Mine");
		go.Add<BoxCollider>(b =>
		{
			b.center = new Vector3(0f, 0.25f, 0f);
			b.size = new Vector3(1.5f, 0.5f, 1.5f);
		});
		go.Add<Renderer>(r => r.material = Build.Material("Mine"));
		go.SoundEffect("MineExplosion", 0.8f);
		go.Add<MineControl>(m => m.explosionEffect = Prefab("Effects/Explosion"));
		return go;
	}

	// Enemies/Cone: dropped on its point, it falls to the road under its own gravity.
	static GameObject Cone()
	{
		GameObject go = Build.Go("Cone");
		go.Add<Rigidbody>(r => r.useGravity = false);
		go.Add<BoxCollider>(b => b.size = new Vector3(1f, 1.5f, 1f));
		go.Add<Renderer>(r => r.material = Build.Material("Cone"));
		go.SoundEffect("ConeHit", 0.3f);
		go.Add<ConeControl>();
		return go;
	}

	// Enemies/<mode>Beam: what a BarrierShot fires, flying 20 m along its forward.
	static GameObject Beam(BarrierBeam.Mode mode)
	{
		GameObject go = Build.Go(mode + "Beam");
		go.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.size = new Vector3(4f, 3f, 1f);
		});
		go.Add<Renderer>(r => r.material = Build.Material("Beam"));
		go.Add<BarrierBeam>(b =>
		{
			b.mode = mode;
			b.energyImpact = Prefab("Effects/EnergyImpact");
		});
		return go;
	}

	// The barrier the speed-up triggers place across the road: passing it raises the speed limit.
	static BarrierSpeedUp BarrierSpeedUp()
	{
		GameObject go = Build.Go("BarrierSpeedUp");
		go.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.center = new Vector3(0f, 3f, 0f);
			b.size = new Vector3(RoadWidth, 6f, 1f);
		});
		go.SoundEffect("SpeedUp", 0.5f);
		return go.Add<BarrierSpeedUp>(b =>
		{
			b.glassGM = Build.Go("Glass", go.transform);
			b.glassGM.Add<Renderer>(r => r.material = Build.Material("SpeedUpGlass"));
			b.baseGM = Build.Go("Base", go.transform);
			b.baseGM.Add<Renderer>(r => r.material = Build.Material("SpeedUpBase"));
		});
	}

	// The capsule the speed-up triggers drop ahead: hit fast enough, it breaks in two halves.
	static SpeedUpCapsule SpeedUpCapsule()
	{
		GameObject go = Build.Go("SpeedUpCapsule");
		go.Add<Rigidbody>(r => r.useGravity = false);
		go.Add<SphereCollider>(s => s.radius = 1.5f);
		go.SoundEffect("CapsuleBreak", 0.5f);
		Transform t = go.transform;
		return go.Add<SpeedUpCapsule>(s =>
		{
			s.leftCapsule = CapsuleHalf("LeftCapsule", t);
			s.rightCapsule = CapsuleHalf("RightCapsule", t);
			s.showTarget = Build.Go("CapsuleTarget", t);
			s.showTarget.Add<ShowTarget>(target =>
			{
				target.textToDisplay = "Speed up";
				target.upShiftTarget = 3f;
			});
			s.bumpSound = Build.Go("Bump", t).SoundEffect("CapsuleBump", 0.3f);
		});
	}

	static Rigidbody CapsuleHalf(string name, Transform capsule)
	{
		GameObject go = Build.Go(name, capsule);
		go.Add<Renderer>(r => r.material = Build.Material("Capsule"));
		go.Add<BoxCollider>(b =>
		{
			b.size = new Vector3(1.5f, 1.5f, 1.5f);
			b.enabled = false;
		});
		return go.Add<Rigidbody>(r =>
		{
			r.useGravity = false;
			r.isKinematic = true;
		});
	}

	static partial void TrackPoints(GlobalVariables.LevelsList level, int number, Transform track)
	{
		if (level == GlobalVariables.LevelsList.Level01)
			Level01Points(track);
		else if (level == GlobalVariables.LevelsList.Level02)
			Level02Points(track);
		Transform portal = track.Find("Portal");
		if (portal != null)
		{
			GameObject wormhole = Build.Go("Wormhole", portal);
			wormhole.Add<Renderer>(r => r.material = Build.Material("Wormhole"));
			wormhole.Add<WormholeTexture>();
		}
	}

	static void Level01Points(Transform track)
	{
		// Along the gadget lane each gadget, the battery twice; beside it a second manual portal, and one of all but the
		// health and the battery.
		GadgetPoint(track, GadgetLane, 100f, false, GadgetTypes.Battery);
		GadgetPoint(track, GadgetLane, 200f, false, GadgetTypes.Battery);
		GadgetPoint(track, GadgetLane, 300f, false, GadgetTypes.Health);
		GadgetPoint(track, GadgetLane, 400f, false, GadgetTypes.Shield);
		GadgetPoint(track, GadgetLane, 500f, false, GadgetTypes.Invisibility);
		GadgetPoint(track, GadgetLane, 600f, false, GadgetTypes.PortalA);
		GadgetPoint(track, GadgetLane, 700f, false, GadgetTypes.PortalM);
		GadgetPoint(track, GadgetLane, 800f, false, GadgetTypes.Lasers);
		GadgetPoint(track, GadgetLane, 900f, false, GadgetTypes.Jetpack);
		GadgetPoint(track, ExtraLane, 150f, true, GadgetTypes.Health, GadgetTypes.Battery);
		GadgetPoint(track, ExtraLane, 750f, false, GadgetTypes.PortalM);

		// Along the hazard lane: mines (the third point of a load gets the first one), a health pickup after them,
		// the three pipes, a push shooter, a glass wall, a barrier that shows its glass when the wheel is near, cones,
		// the trigger that shows the eggs and the limit-speed energy ahead, then a slow-down and a charging shooter.
		for (int i = 0; i < 3; i++)
			Point(track, "MinePoint", HazardLane, 100f + 20f * i, 0f).Add<MinePointTrigger>();
		GadgetPoint(track, HazardLane, 200f, false, GadgetTypes.Health);
		Pipe(track, 260f, BarrierPipe.Mode.Push);
		Pipe(track, 300f, BarrierPipe.Mode.SlowDown);
		Pipe(track, 340f, BarrierPipe.Mode.ChargingBattery);
		Shooter(track, 400f, BarrierShot.Mode.Push);
		Glass(track, "GlassWall", new Vector3(HazardLane, 0f, 460f));
		Generator(track, 520f);
		Transform cones = Point(track, "ConePoint", HazardLane, 600f).transform;
		Build.Go("Cone", cones).transform.localPosition = new Vector3(-1.5f, 0f, 6f);
		Build.Go("Cone", cones).transform.localPosition = new Vector3(1.5f, 0f, 12f);
		cones.gameObject.Add<ConePointTrigger>();
		ShowAhead(track, 700f);
		Shooter(track, 880f, BarrierShot.Mode.SlowDown);
		Shooter(track, 940f, BarrierShot.Mode.ChargingBattery);

		// Across the road: the speed-up point, and the arrows towards the portal.
		GameObject speedUp = Point(track, "SpeedUpTrigger", 0f, 50f);
		speedUp.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.size = new Vector3(RoadWidth, 4f, 2f);
		});
		GameObject speedUpAt = Point(track, "SpeedUpPosition", 0f, 150f, 0f);
		speedUp.Add<BarrierSpeedUpTrigger>(s =>
		{
			s.position = speedUpAt.transform;
			s.distForCapsule = 100f;
		});
		for (int i = 0; i < 3; i++)
			Arrow(track, RoadLength - 60f + 10f * i, 0.3f * i);
	}

	static void Level02Points(Transform track)
	{
		GadgetPoint(track, GadgetLane, 550f, true, GadgetTypes.Health);
		GadgetPoint(track, HazardLane, 600f, false, GadgetTypes.Battery, GadgetTypes.Health);
		Transform cones = Point(track, "ConePoint", HazardLane, 500f).transform;
		Build.Go("Cone", cones).transform.localPosition = new Vector3(0f, 0f, 8f);
		cones.gameObject.Add<ConePointTrigger>();
	}

	// A point on the track at the wheel's height.
	static GameObject Point(Transform track, string name, float x, float z, float y = 1f)
	{
		GameObject go = Build.Go(name, track);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static void GadgetPoint(Transform track, float x, float z, bool avoidList, params GadgetTypes[] types)
	{
		Point(track, "GadgetPoint", x, z).Add<GadgetPointTrigger>(g =>
		{
			g.avoidList = avoidList;
			g.listGadget.AddRange(types);
		});
	}

	// A pipe across the hazard lane with its two beams, in one mode; the beams' glow slides along them.
	static void Pipe(Transform track, float z, BarrierPipe.Mode mode)
	{
		GameObject go = Point(track, "Pipe" + mode, HazardLane, z, 2f);
		go.Add<Renderer>(r => r.material = Build.Material("Pipe"));
		go.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.size = new Vector3(6f, 4f, 0.6f);
		});
		go.Add<BarrierPipe>(p =>
		{
			p.mode = mode;
			p.leftBeam = PipeBeam("LeftBeam", go.transform, -1.5f);
			p.rightBeam = PipeBeam("RightBeam", go.transform, 1.5f);
			p.energyImpactPrefab = Prefab("Effects/EnergyImpact");
		});
	}

	static GameObject PipeBeam(string name, Transform pipe, float x)
	{
		GameObject go = Build.Go(name, pipe);
		go.transform.localPosition = new Vector3(x, 0f, 0f);
		go.Add<Renderer>(r => r.material = Build.Material("PipeBeam"));
		go.Add<SlidingTexture>(s => s.speed = 2f);
		return go;
	}

	// A shooter on the lane's inner edge that fires beams of its mode across it while the wheel comes near; the
	// slow-down one hangs over the lane instead and, while on the screen, fires twice a second back at the oncoming wheel.
	static void Shooter(Transform track, float z, BarrierShot.Mode mode)
	{
		bool overLane = mode == BarrierShot.Mode.SlowDown;
		GameObject go = Point(track, "BarrierShot" + mode, overLane ? HazardLane : HazardLane - 3f, z, overLane ? 2.5f : 1.5f);
		go.Add<Renderer>(r => r.material = Build.Material("Shooter"));
		if (overLane)
			go.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		else
			go.Add<BoxCollider>(b =>
			{
				b.isTrigger = true;
				b.center = new Vector3(3f, 0f, -10f);
				b.size = new Vector3(6f, 4f, 24f);
			});
		go.Add<BarrierShot>(s =>
		{
			s.mode = mode;
			s.shootOnTrigger = !overLane;
			s.shootWhenVisible = overLane;
			s.shootSpeed = overLane ? 2f : 1f;
			s.shotLeftSide = false;
			s.pushBeamPrefab = Prefab("Enemies/PushBeam");
			s.slowDownBeamPrefab = Prefab("Enemies/SlowDownBeam");
			s.chargingBatteryBeamPrefab = Prefab("Enemies/ChargingBatteryBeam");
		});
	}

	// A glass wall across the hazard lane that throws the wheel back, in its frame.
	static BarrierGlass Glass(Transform parent, string name, Vector3 at)
	{
		GameObject frame = Build.Go(name, parent);
		frame.transform.localPosition = at;
		frame.transform.localScale = new Vector3(1f, 1f, 3f);
		frame.Add<Renderer>(r => r.material = Build.Material("GlassFrame"));
		frame.Add<BarrierTextureTiling>();
		GameObject go = Build.Go("Glass", frame.transform);
		go.Add<BoxCollider>(b =>
		{
			b.center = new Vector3(0f, 2f, 0f);
			b.size = new Vector3(6f, 4f, 0.5f);
		});
		go.Add<Renderer>(r => r.material = Build.Material("Glass"));
		go.SoundEffect("GlassHit", 0.3f);
		return go.Add<BarrierGlass>(g =>
		{
			g.energyImpact = Prefab("Effects/EnergyImpact");
			g.forceImpactDirection = BarrierGlass.ForceImpactDirection.Backward;
			g.tilingXTexture = true;
		});
	}

	// A barrier on the hazard lane: up to experience level 3 its glass shows while the wheel is near, above that its
	// base is solid.
	static void Generator(Transform track, float z)
	{
		GameObject go = Point(track, "BarrierGenerator", HazardLane, z, 0f);
		go.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.center = new Vector3(0f, 2f, -15f);
			b.size = new Vector3(6f, 4f, 30f);
		});
		GameObject barrierBase = Build.Go("Base", go.transform);
		barrierBase.Add<BoxCollider>(b =>
		{
			b.center = new Vector3(0f, 1f, 0f);
			b.size = new Vector3(6f, 2f, 0.5f);
			b.enabled = false;
		});
		barrierBase.Add<Renderer>(r => r.material = Build.Material("BarrierBase"));
		BarrierGlass glass = Glass(go.transform, "GeneratorGlass", Vector3.zero);
		go.Add<BarrierGenerator>(g =>
		{
			g.barrierGlass = glass.gameObject;
			g.barrierBase = barrierBase;
		});
	}

	// The trigger on the hazard lane that shows what is ahead as the wheel passes: the eggs' point and the energy of
	// a limit-speed field that plays once and hides.
	static void ShowAhead(Transform track, float z)
	{
		GameObject eggs = Point(track, "EggPoint", HazardLane, z + 80f, 1.5f);
		eggs.SetActive(false);
		Build.Go("Egg", eggs.transform).transform.localPosition = new Vector3(-1.5f, 0f, -10f);
		Build.Go("Egg", eggs.transform).transform.localPosition = new Vector3(1.5f, 0f, 10f);
		eggs.Add<EggPointTrigger>(e => e.randomRange = new Vector2(1f, 3f));

		GameObject energy = Point(track, "LimitSpeedEnergy", HazardLane, z + 20f, 0f);
		energy.SetActive(false);
		energy.Add<Renderer>(r => r.material = Build.Material("LimitSpeedEnergy"));
		energy.Add<Animation>(a => a.AddState("LimitSpeedEnergy", 2f).AddEvent(2f, "EndoOfAnimation"));
		energy.Add<LimitSpeedEnergy>();

		GameObject trigger = Point(track, "ShowObjsTrigger", HazardLane, z, 2f);
		trigger.Add<BoxCollider>(b =>
		{
			b.isTrigger = true;
			b.size = new Vector3(6f, 4f, 2f);
		});
		trigger.Add<ShowObjsTrigger>(s => s.listOfObjects = new[] { eggs, energy });
	}

	// An arrow on the road that slides towards the portal, lit in the portal's colour.
	static void Arrow(Transform track, float z, float delay)
	{
		GameObject go = Point(track, "Arrow", 0f, z, 0.05f);
		go.Add<Renderer>(r => r.material = Build.Material("Arrow"));
		go.Add<ColorEmissiveControl>(c => c.emissiveColor = new Color(0.3f, 0.6f, 1f, 1f));
		go.Add<ArrowFloorControl>(a =>
		{
			a.backwardPoint = 8f;
			a.awakeDelay = delay;
		});
	}
}
