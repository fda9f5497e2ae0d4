// Stand-in for Unity's UnityEngine.Time, Screen, Application, PlayerPrefs (a real file), Resources and
// TextAsset, Debug, RenderSettings/QualitySettings (values kept), the attributes SerializeField/Range/
// RequireComponent, and the UnityEngine.UI namespace.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EngineHost;

namespace UnityEngine
{
	public static class Time
	{
		internal static float frameDelta;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float deltaTime { get { return Player.inFixed ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720 here, and the Camera projections use these numbers;
		/// Unity reports the size of the actual screen or window.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40 }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// Always Android here, whatever the host; Unity reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				// The language comes only from the LANG environment variable and is English when
				// LANG is unset or not Chinese; Unity asks the operating system.
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("zh_CN") ? SystemLanguage.ChineseSimplified : lang.StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English;
			}
		}

		/// <summary>
		/// Only logs the address; Unity opens it with the device's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void LoadLevel(int index) { Player.RequestLevel(index, null, false); }
		public static void LoadLevelAdditive(string name) { Player.RequestLevel(-1, name, true); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static bool dirty;

		static Dictionary<string, object> Data
		{
			get
			{
				if (data == null)
				{
					data = new Dictionary<string, object>();
					AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (dirty) Save(); };
					string file = Path.Combine(Player.PrefsDir, "prefs.txt");
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
						{
							string[] p = line.Split(new[] { '\t' }, 3);
							if (p.Length == 3)
								data[Unescape(p[1])] = p[0] == "int" ? (object)int.Parse(p[2]) : Unescape(p[2]);
						}
				}
				return data;
			}
		}

		internal static void Unload() { data = null; }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Data[key] = value; dirty = true; }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; dirty = true; }

		// Unity also saves when the player quits.
		public static void Save()
		{
			dirty = false;
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Data)
				b.Append(kv.Value is int ? "int" : "string").Append('\t').Append(Escape(kv.Key)).Append('\t')
					.Append(kv.Value is int ? kv.Value.ToString() : Escape((string)kv.Value)).Append('\n');
			Directory.CreateDirectory(Player.PrefsDir);
			File.WriteAllText(Path.Combine(Player.PrefsDir, "prefs.txt"), b.ToString(), new UTF8Encoding(false));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static string dir;

		static string Dir
		{
			get
			{
				if (dir == null)
				{
					for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir == null && d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Resources")))
							dir = Path.Combine(d.FullName, "Resources");
				}
				return dir;
			}
		}

		public static Object Load(string path)
		{
			if (Dir == null)
				return null;
			string full = Path.Combine(Dir, path);
			string folder = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			if (!Directory.Exists(folder))
				return null;
			foreach (string f in Directory.GetFiles(folder))
			{
				string n = Path.GetFileName(f);
				if (n == file || Path.GetFileNameWithoutExtension(n) == file)
				{
					// Any matching file, found by name with or without its extension, is read as
					// UTF-8 text and returned as a TextAsset. Unity's Resources.Load returns
					// whatever asset type is stored there and matches the path without its
					// extension.
					TextAsset t = new TextAsset { text = File.ReadAllText(f, Encoding.UTF8) };
					t.name = file;
					return t;
				}
			}
			return null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Log("log: " + message); }
		public static void LogError(object message) { Player.Log("error: " + message); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The bounds are ignored here; Unity's RangeAttribute keeps them in its min and max
		/// fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.UI
{
	// `using UnityEngine.UI;` in the scripts needs the namespace to exist.
	class Placeholder { }
}

namespace UnityEngine
{
	public enum ShadowProjection { CloseFit, StableFit }

	// Render settings are only kept: nothing is drawn.
	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public static class QualitySettings
	{
		public static ShadowProjection shadowProjection;
		public static float shadowDistance;
	}
}
