// Stand-in for the Unity engine: time, input, saved prefs, the application, scene loading, logging and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		// Inside FixedUpdate a step is 0.02 s; in Update a frame is 0.02 s times timeScale.
		public static float deltaTime { get { return PlayerLoop.inFixedStep ? PlayerLoop.step : PlayerLoop.step * timeScale; } }
		public static float time { get { return (float)PlayerLoop.time; } }
	}

	public enum KeyCode
	{
		A = 97,
		D = 100,
		S = 115,
		W = 119
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Released = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		// True in the frame after the release.
		public static bool GetKeyUp(KeyCode key) { return s_Released.Contains(key); }
		public static void Press(KeyCode key) { s_Held.Add(key); }

		public static void Release(KeyCode key)
		{
			if (s_Held.Remove(key))
				s_Released.Add(key);
		}

		internal static void Clear(bool held = true)
		{
			s_Released.Clear();
			if (held)
				s_Held.Clear();
		}
	}

	// Kept in a file, PLAYERPREFS_FILE or ~/.motorbike-playerprefs, so the save survives a restart.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_Values;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".motorbike-playerprefs"); }
		}

		static Dictionary<string, int> Values
		{
			get
			{
				if (s_Values == null)
				{
					s_Values = new Dictionary<string, int>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int eq = line.LastIndexOf('=');
							if (eq > 0)
								s_Values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
						}
				}
				return s_Values;
			}
		}

		public static int GetInt(string key) { return Values.TryGetValue(key, out int v) ? v : 0; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			// Each SetInt rewrites the whole file at once, while Unity writes prefs to disk only
			// on PlayerPrefs.Save or on quit.
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
		}

		internal static void Reload() { s_Values = null; }
	}

	public static class Application
	{
		public static event Action quitting;
		public static string loadedLevelName { get { return PlayerLoop.levelName; } }
		// The level is loaded after the current frame.
		public static void LoadLevel(int index) { PlayerLoop.pendingLevel = index; }
		/// <summary>
		/// Only prints the address, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		/// <summary>
		/// Only raises quitting; Unity's Quit also ends the player.
		/// </summary>
		public static void Quit() { quitting?.Invoke(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}
}

namespace UnityEngine.SceneManagement
{
	// The levels that the start registers, by index.
	public static class SceneManager
	{
		internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();

		public static void Register(int index, string name, Action build) { scenes[index] = (name, build); }
	}
}
