// The start: builds the scene, runs the frame loop and reads typed commands from stdin, printing what a screen
// would show after each one (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EngineHost;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		static Dictionary<Component, string> shown = new Dictionary<Component, string>();
		static Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();

		public static int Main(string[] args)
		{
			Console.SetOut(new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true });
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--seed")
					UnityEngine.Random.InitState(int.Parse(args[i + 1]));

			Player.RegisterLevel(0, "Main", SceneBuilder.Build);
			Player.LoadScene(SceneBuilder.Build);
			Player.Advance(0.1f);
			PrintScreen(false);

			TextReader input = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));
			string line;
			while (!Player.Quit && (line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if (line == "")
					continue;
				Console.WriteLine("> " + line);
				if (line == "quit")
					break;
				if (Run(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)))
					PrintScreen(line == "show");
				else
					Console.WriteLine("usage: click BUTTON | key left|right|q|escape down|up | touch X Y began|ended | drag DX | wait SECONDS | show | quit");
				if (Player.Quit)
					Console.WriteLine("exit");
			}
			Console.Out.Flush();
			PlayerPrefs.Save();
			Exit(0);
			return 0;
		}

		// Ends the process at once, as a player quits: Mono's orderly shutdown can hang on a worker thread that is
		// still inside a web request (FreeGiftTimer's network time), so the prefs are saved above instead.
		[System.Runtime.InteropServices.DllImport("libc", EntryPoint = "_exit")]
		static extern void Exit(int status);

		// Runs one command; false when it is not understood.
		static bool Run(string[] c)
		{
			float f;
			switch (c[0])
			{
				case "click":
					if (c.Length != 2)
						return false;
					Click(c[1]);
					return true;
				case "key":
					KeyCode k;
					if (c.Length != 3 || !Keys.TryGetValue(c[1], out k) || (c[2] != "down" && c[2] != "up"))
						return false;
					if (c[2] == "down")
						InputState.KeyDown(k);
					else
						InputState.KeyUp(k);
					Player.Frame();
					return true;
				case "touch":
					float x, y;
					if (c.Length != 4 || !Num(c[1], out x) || !Num(c[2], out y))
						return false;
					Vector2 p = new Vector2(x, y);
					if (c[3] == "began")
					{
						int id = NewFinger();
						fingers[id] = p;
						InputState.TouchBegin(id, p);
					}
					else if (c[3] == "ended")
					{
						if (fingers.Count == 0)
						{
							Console.WriteLine("no touch to end");
							return true;
						}
						int id = fingers.OrderBy(e => (e.Value - p).sqrMagnitude).First().Key;
						fingers.Remove(id);
						InputState.TouchEnd(id, p);
					}
					else
						return false;
					Player.Frame();
					return true;
				case "drag":
					if (c.Length != 2 || !Num(c[1], out f))
						return false;
					Drag(f);
					return true;
				case "wait":
					if (c.Length != 2 || !Num(c[1], out f))
						return false;
					Player.Advance(f);
					return true;
				case "show":
					return c.Length == 1;
			}
			return false;
		}

		static bool Num(string s, out float f)
		{
			return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f);
		}

		static readonly Dictionary<string, KeyCode> Keys = new Dictionary<string, KeyCode>
		{
			{ "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }, { "q", KeyCode.Q }, { "escape", KeyCode.Escape }
		};

		static int NewFinger()
		{
			int id = 0;
			while (fingers.ContainsKey(id))
				id++;
			return id;
		}

		// Presses the first visible button of that name, as NGUI's onClick would.
		static void Click(string name)
		{
			GameObject button = Player.AllObjects().FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<UIButton>() != null);
			if (button == null)
			{
				Console.WriteLine("no visible button " + name);
				return;
			}
			try
			{
				EventDelegate.Execute(button.GetComponent<UIButton>().onClick);
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
			}
			Player.Frame();
		}

		// A one-finger swipe of dx pixels across the middle of the screen.
		static void Drag(float dx)
		{
			int id = NewFinger();
			float x = UnityEngine.Screen.width / 2f - dx / 2, y = UnityEngine.Screen.height / 2f;
			InputState.TouchBegin(id, new Vector2(x, y));
			Player.Frame();
			for (int i = 1; i <= 10; i++)
			{
				InputState.TouchMove(id, new Vector2(x + dx * i / 10, y));
				Player.Frame();
			}
			InputState.TouchEnd(id, new Vector2(x + dx, y));
			for (int i = 0; i < 5; i++)
				Player.Frame();
		}

		// Visible labels that changed or appeared since the last print (all of them for show), the looks (sprite
		// names) of visible buttons that changed or appeared, then the visible buttons.
		static void PrintScreen(bool all)
		{
			Dictionary<Component, string> now = new Dictionary<Component, string>();
			List<string> buttons = new List<string>();
			foreach (GameObject go in Player.AllObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (UILabel label in go.GetComponents<UILabel>())
					if (label.enabled)
						Print(now, label, "label ", go.name, label.text, all);
				if (go.GetComponent<UIButton>() != null)
				{
					buttons.Add(go.name);
					UISprite look = go.GetComponent<UISprite>();
					if (look != null)
						Print(now, look, "button ", go.name, look.spriteName, false);
				}
			}
			shown = now;
			Console.WriteLine("buttons: " + string.Join(" ", buttons));
		}

		static void Print(Dictionary<Component, string> now, Component c, string kind, string name, string text, bool all)
		{
			string old;
			text = text ?? "";
			now[c] = text;
			if (all || (shown.TryGetValue(c, out old) ? old != text : text != ""))
				Console.WriteLine(kind + name + ": " + text.Replace("\n", "\\n"));
		}
	}
}
