// The host's part: the home records, controls, stats, info, gadgets, sounds and levels panels of the "Menu" scene, and its turning background.
using UnityEngine;
using UnityEngine.UI;

static partial class Menu
{
	static partial void Home(GameObject panel)
	{
		panel.Add<HomeShowRecords>(h =>
		{
			h.experienceText = Build.Label("ExperienceLevel", panel.transform);
			h.distanceText = Build.Label("RecordDistance", panel.transform);
		});
	}

	// The steer and pad choices as uGUI buttons, the pad size as a slider and as the older GUITexture button.
	static partial void Controls(GameObject panel)
	{
		Transform t = panel.transform;
		GameObject calibrate = Build.Button<ControlsTiltCalibratingButton>("Calibrate", t).gameObject;
		Build.Button<ControlsSteerButton>("Steer", t, b =>
		{
			b.labelSteer = Build.Label("SteerMode", b.transform);
			b.tiltCalibrating = calibrate;
		});
		Text description = Build.Label("PadDescription", t);
		Build.Button<JoypadControlButton>("Pad", t, b =>
		{
			b.textButton = Build.Label("PadMode", b.transform);
			b.description = description;
		});

		GameObject pad = Build.Ui("Joypad", t, null, false);
		pad.Add<Image>();
		GameObject slider = Build.Ui("JoypadSize", t);
		slider.Add<Slider>(s =>
		{
			s.minValue = 0.6f;
			s.maxValue = 1.4f;
		});
		slider.Add<JoypadSizeSlider>(s =>
		{
			s.joyPad = pad.GetComponent<RectTransform>();
			s.multiplayerButton = panel.transform.parent.Find("Home/Multiplayer").gameObject;
		});

		GUITexture padTexture = Gui("JoypadPreview", t, new Rect(40, 40, 200, 200));
		padTexture.gameObject.SetActive(false);
		GUITexture button = Gui("JoypadSizeButton", t, new Rect(1000, 100, 160, 60));
		button.gameObject.Add<JoypadSizeButton>(b =>
		{
			b.joyPad = padTexture;
			b.steerCursor = Gui("SteerCursor", padTexture.transform, new Rect(115, 115, 50, 50));
			b.textButton = Build.Go("JoypadSizeText", button.transform).Add<GUIText>();
		});
	}

	static partial void Stats(GameObject panel)
	{
		Transform t = panel.transform;
		panel.Add<StatsControl>(s =>
		{
			s.playerLevelText = Build.Label("PlayerLevel", t);
			s.tipNextLevel = Build.Label("NextLevel", t);
			s.bestDistance = Build.Label("BestDistance", t);
			s.bestSpeed = Build.Label("BestSpeed", t);
			s.totalDistance = Build.Label("TotalDistance", t);
			s.timeOver100 = Build.Label("TimeOver100", t);
			s.multiplayerPoints = Build.Label("MultiplayerPoints", t);
		});
	}

	static partial void Info(GameObject panel)
	{
		Build.Button<Rate>("Rate", panel.transform, r => r.GetComponent<Button>().onClick.AddPersistentListener(r, "OnClickTouch"));
		Build.Button<EmailDonation>("Email", panel.transform, e => e.GetComponent<Button>().onClick.AddPersistentListener(e, "OnClickTouch"));
	}

	// A button per gadget; the scene's Gadgets object, tagged "gadgets", holds what they describe.
	static partial void Gadgets(GameObject panel)
	{
		Build.Go("Gadgets", null, TagNames.Gadgets).Add<Gadgets>();
		Text description = Build.Label("GadgetDescription", panel.transform);
		foreach (global::Gadgets.GadgetTypes type in System.Enum.GetValues(typeof(global::Gadgets.GadgetTypes)))
			Build.Button<GadgetInfo>(type.ToString(), panel.transform, g =>
			{
				g.gadgetType = type;
				g.descriptionText = description;
			});
	}

	// The three sliders, the GUITexture volume buttons, and the click and the effects sample as VolumeSFXControl sources.
	static partial void Sounds(GameObject panel)
	{
		Transform t = panel.transform;
		GameObject.FindWithTag(TagNames.SoundClick).Add<VolumeSFXControl>();
		VolumeSlider("SoundtrackVolume", t).Add<SoundsVolumeSlider>(s => s.soundTrack = true);
		GameObject effects = VolumeSlider("EffectsVolume", t);
		effects.Sound("Sample");
		effects.Add<VolumeSFXControl>();
		effects.Add<SoundsVolumeSlider>(s => s.effects = true);
		GameObject engine = VolumeSlider("EngineVolume", t);
		engine.Sound("Engine", 1f);
		engine.Add<SoundsVolumeSlider>(s => s.engine = true);

		Texture[] levels = { new Texture2D("Volume0"), new Texture2D("Volume1"), new Texture2D("Volume2"), new Texture2D("Volume3") };
		GUITexture effectsIcon = Gui("EffectsButton", t, new Rect(900, 300, 100, 100));
		effectsIcon.gameObject.Add<EffectsVolumeButton>(b =>
		{
			b.volumeIcon = effectsIcon;
			b.volumeLevel0 = levels[0];
			b.volumeLevel1 = levels[1];
			b.volumeLevel2 = levels[2];
			b.volumeLevel3 = levels[3];
		});
		GUITexture musicIcon = Gui("SoundtrackButton", t, new Rect(1050, 300, 100, 100));
		musicIcon.gameObject.Add<SoundtrackVolumeButton>(b =>
		{
			b.volumeIcon = musicIcon;
			b.volumeLevel0 = levels[0];
			b.volumeLevel1 = levels[1];
			b.volumeLevel2 = levels[2];
			b.volumeLevel3 = levels[3];
		});
	}

	// A button per level with its name, and the laps and unlimited-speed badges the tutorial has not.
	static partial void Levels(GameObject panel)
	{
		foreach (GlobalVariables.LevelsList level in new[] { GlobalVariables.LevelsList.Tutorial, GlobalVariables.LevelsList.Level01, GlobalVariables.LevelsList.Level02 })
			Build.Button<LevelButton>(level.ToString(), panel.transform, b =>
			{
				b.level = level;
				b.myImage = b.GetComponent<Image>();
				b.myButton = b.GetComponent<Button>();
				b.myText = Build.Label(level + "Text", b.transform, level.ToString());
				if (level == GlobalVariables.LevelsList.Tutorial)
					return;
				b.lapsCompleted = Build.Ui(level + "Laps", b.transform).Add<Image>();
				b.unlimitedSpeed = Build.Ui(level + "Unlimited", b.transform).Add<Image>();
			});
	}

	static partial void Background(GameObject controller)
	{
		GameObject.FindWithTag(TagNames.MainCamera).Add<CameraRotation>();
	}

	// A GUITexture at its place on the screen.
	static GUITexture Gui(string name, Transform parent, Rect inset)
	{
		return Build.Go(name, parent).Add<GUITexture>(g => g.pixelInset = inset);
	}

	static GameObject VolumeSlider(string name, Transform parent)
	{
		GameObject go = Build.Ui(name, parent);
		go.Add<Slider>();
		return go;
	}
}
