// The host's part: small helpers the scene and prefab builders use to make what a scene file would hold.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Build
{
	internal static GameObject Go(string name, Transform parent = null, string tag = null, bool active = true)
	{
		return Setup(new GameObject(name), parent, tag, active);
	}

	// A uGUI object (RectTransform).
	internal static GameObject Ui(string name, Transform parent = null, string tag = null, bool active = true)
	{
		return Setup(new GameObject(name, true), parent, tag, active);
	}

	static GameObject Setup(GameObject go, Transform parent, string tag, bool active)
	{
		if (parent != null)
			go.transform.SetParent(parent, false);
		if (tag != null)
			go.tag = tag;
		if (!active)
			go.SetActive(false);
		return go;
	}

	internal static T Add<T>(this GameObject go, Action<T> init = null) where T : Component
	{
		T c = go.AddComponent<T>();
		init?.Invoke(c);
		return c;
	}

	internal static Text Label(string name, Transform parent, string text = "")
	{
		return Ui(name, parent).Add<Text>(t => t.text = text);
	}

	// A uGUI button (Image and Button) carrying the script T, wired as the script does it itself.
	internal static T Button<T>(string name, Transform parent, Action<T> init = null) where T : Component
	{
		GameObject go = Ui(name, parent);
		go.Add<Image>();
		go.Add<Button>();
		return go.Add(init);
	}

	// A uGUI button whose onClick calls method on target, as the scene's persistent listener would.
	internal static Button Button(string name, Transform parent, UnityEngine.Object target, string method)
	{
		GameObject go = Ui(name, parent);
		go.Add<Image>();
		Button b = go.Add<Button>();
		b.onClick.AddPersistentListener(target, method);
		return b;
	}

	internal static AudioSource Sound(this GameObject go, string clip, float length = 0.5f, bool playOnAwake = false)
	{
		return go.Add<AudioSource>(a =>
		{
			a.clip = new AudioClip(clip, length);
			a.playOnAwake = playOnAwake;
		});
	}

	// An effect's source, at the effects volume of the preferences (VolumeSFXControl); a pause-aware one pauses with the
	// game and plays on after it.
	internal static AudioSource SoundEffect(this GameObject go, string clip, float length = 0.5f, bool playOnAwake = false, bool pauseAware = true)
	{
		AudioSource a = go.Sound(clip, length, playOnAwake);
		go.Add<VolumeSFXControl>(v => v._addObserverPause = v._autoPauseVolume = pauseAware);
		return a;
	}

	internal static Material Material(string name)
	{
		return new Material(name);
	}
}
