// Stand-in for the Unity engine (not Unity's code): time, input, screen, cursor, application, debug, prefs and random.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Escape,
		Alpha1,
		Alpha2,
		F3,
		F4,
		F5,
		F6,
		F7,
		F8,
		F12
	}

	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>
		/// The same as game time here, while Unity's keeps counting real seconds regardless of time
		/// scale.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _Down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key) { return _Down.Contains(key); }

		internal static void BeginFrame()
		{
			_Down.Clear();
			_Down.UnionWith(Pressed);
			Pressed.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1280 by 720 here, while Unity reports the actual window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Cursor
	{
		internal static Texture2D Texture;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			Texture = texture;
		}
	}

	public static class Application
	{
		internal static bool QuitRequested;
		internal static string LastUrl;

		public static void Quit()
		{
			QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// The address is recorded and printed, not opened in a browser as Unity does.
			LastUrl = url;
			Console.WriteLine("Open URL: " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		internal static string File;
		static Dictionary<string, int> _Ints;

		static Dictionary<string, int> Ints
		{
			get
			{
				if (_Ints == null)
				{
					_Ints = new Dictionary<string, int>();
					if (File != null && System.IO.File.Exists(File))
						foreach (var line in System.IO.File.ReadAllLines(File).Where(l => l.Contains('=')))
							_Ints[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
				}
				return _Ints;
			}
		}

		internal static void Reset(string file)
		{
			File = file;
			_Ints = null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Ints.TryGetValue(key, out var value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Ints[key] = value;
			if (File != null)
				System.IO.File.WriteAllLines(File, Ints.Select(kv => kv.Key + "=" + kv.Value));
		}
	}

	public static class Random
	{
		static readonly System.Random _Random = new System.Random();

		public static int Range(int minInclusive, int maxExclusive) { return _Random.Next(minInclusive, maxExclusive); }
	}

	public static class RenderSettings
	{
		public static float ambientIntensity { get; set; } = 1;
	}
}
