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

	// The steer and pad choices as uGUI buttons, the pad size as a slider.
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

	// The three sliders, the music's volume following its slider, and the click and the effects sample as VolumeSFXControl
	// sources.
	static partial void Sounds(GameObject panel)
	{
		Transform t = panel.transform;
		GameObject.FindWithTag(TagNames.SoundClick).Add<VolumeSFXControl>();
		VolumeSlider("SoundtrackVolume", t).Add<SoundsVolumeSlider>(s => s.soundTrack = true).GetComponent<Slider>()
			.onValueChanged.AddPersistentListener(GameObject.FindWithTag(TagNames.GameController).audio, "set_volume");
		GameObject effects = VolumeSlider("EffectsVolume", t);
		effects.Sound("Sample");
		effects.Add<VolumeSFXControl>();
		effects.Add<SoundsVolumeSlider>(s => s.effects = true);
		GameObject engine = VolumeSlider("EngineVolume", t);
		engine.Sound("Engine", 1f);
		engine.Add<SoundsVolumeSlider>(s => s.engine = true);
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

	static GameObject VolumeSlider(string name, Transform parent)
	{
		GameObject go = Build.Ui(name, parent);
		go.Add<Slider>();
		return go;
	}
}
