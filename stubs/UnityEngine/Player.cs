// Stand-in of the phone's screen and fingers: the console player that runs frames and reads the example's commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
	internal static class Player
	{
		internal const float FrameTime = 1f / 60f;
		internal static bool realTime;
		static readonly Stopwatch clock = new Stopwatch();
		static double nextFrameAt;

		// One frame, paced to real time when playing on the console.
		internal static void Step()
		{
			if (realTime)
			{
				if (!clock.IsRunning)
					clock.Start();
				nextFrameAt += FrameTime;
				double wait = nextFrameAt - clock.Elapsed.TotalSeconds;
				if (wait > 0)
					Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			Engine.Frame(FrameTime);
		}

		internal static void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !Engine.quitRequested; i++)
				Step();
		}

		// Reads commands from standard input while frames run; ends on quit or at the end of the input.
		internal static void Play()
		{
			realTime = true;
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
					lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true };
			reader.Start();
			while (!Engine.quitRequested)
			{
				if (lines.TryTake(out string line))
				{
					if (!Execute(line))
						break;
				}
				else if (lines.IsCompleted)
					break;
				else
					Step();
			}
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// Runs one command; false when it asks to quit.
		internal static bool Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			try
			{
				switch (words[0])
				{
					case "screen":
						Console.Write(Screen());
						break;
					case "tap":
						Tap(string.Join(" ", words, 1, words.Length - 1));
						break;
					case "touch":
						Touch(new Vector2(Number(words[1]), Number(words[2])), words.Length > 3 ? Number(words[3]) : 0);
						break;
					case "drag":
						Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])), words.Length > 5 ? Number(words[5]) : 0.1f);
						break;
					case "key":
						Input.KeyDown(words[1]);
						Wait(words.Length > 2 ? Number(words[2]) : 0);
						Input.KeyUp(words[1]);
						Step();
						break;
					case "tilt":
						Input.acceleration = new Vector3(Number(words[1]), Input.acceleration.y, Input.acceleration.z);
						Step();
						break;
					case "slide":
						Find<Slider>(words[1]).value = Number(words[2]);
						Step();
						break;
					case "type":
						Find<InputField>(words[1]).EndEdit(string.Join(" ", words, 2, words.Length - 2));
						Step();
						break;
					case "wait":
						Wait(Number(words[1]));
						break;
					case "quit":
						return false;
					default:
						Console.WriteLine("unknown command: " + words[0]);
						break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
			{
				Console.WriteLine("cannot do: " + line + " (" + e.Message + ")");
			}
			return !Engine.quitRequested;
		}

		internal static void Touch(Vector2 position, float seconds)
		{
			Input.TouchDown(0, position);
			Wait(seconds);
			Input.TouchUp(0);
			Step();
		}

		// A finger put down at from, moved to to over the given seconds, a step each frame, then lifted.
		static void Drag(Vector2 from, Vector2 to, float seconds)
		{
			Input.TouchDown(0, from);
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 1; i <= frames; i++)
			{
				Step();
				Input.TouchMove(0, new Vector2(Mathf.Lerp(from.x, to.x, (float)i / frames), Mathf.Lerp(from.y, to.y, (float)i / frames)));
			}
			Step();
			Input.TouchUp(0);
			Step();
		}

		// A tap on the button of the active object of that name: a UI Button, or a GUITexture at its pixelInset.
		internal static void Tap(string name)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.name != name || !go.activeInHierarchy)
					continue;
				Button button = go.GetComponent<Button>();
				if (button != null && button.enabled)
				{
					button.Press();
					Step();
					return;
				}
				GUITexture texture = go.GetComponent<GUITexture>();
				if (texture != null && texture.enabled)
				{
					Rect r = texture.pixelInset;
					Touch(new Vector2(r.x + r.width / 2, r.y + r.height / 2), 0);
					return;
				}
			}
			Console.WriteLine("no button " + name + " on the screen");
		}

		static T Find<T>(string name) where T : Component
		{
			foreach (GameObject go in Engine.objects)
				if (go.name == name && go.activeInHierarchy && go.GetComponent<T>() != null)
					return go.GetComponent<T>();
			return null;
		}

		// What the screen shows: each active Text as "object name: text", then the active buttons.
		internal static string Screen()
		{
			StringBuilder texts = new StringBuilder();
			List<string> buttons = new List<string>();
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.transform.parentField == null)
					Describe(go, texts, buttons);
			if (buttons.Count > 0)
				texts.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
			return texts.ToString();
		}

		static void Describe(GameObject go, StringBuilder texts, List<string> buttons)
		{
			if (!go.activeInHierarchy)
				return;
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
				texts.Append(go.name).Append(": ").Append(text.text.Replace("\n", " / ")).Append('\n');
			GUIText guiText = go.GetComponent<GUIText>();
			if (guiText != null && guiText.enabled)
				texts.Append(go.name).Append(": ").Append(guiText.text.Replace("\n", " / ")).Append('\n');
			Slider slider = go.GetComponent<Slider>();
			if (slider != null && slider.enabled)
				texts.Append(go.name).Append(": ").Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append('\n');
			Button button = go.GetComponent<Button>();
			if (button != null && button.enabled)
				buttons.Add(button.interactable ? go.name : go.name + " (locked)");
			else if (go.GetComponent<GUITexture>() is GUITexture t && t.enabled)
				buttons.Add(go.name);
			foreach (Transform child in go.transform.children.ToArray())
				Describe(child.owner, texts, buttons);
		}
	}
}
