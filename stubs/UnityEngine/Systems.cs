// Stand-in for the Unity engine: Time, Input, Screen, Application, Debug, PlayerPrefs, Resources and
// the yield instructions, driven by Engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>Waits that many seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction { }

	/// <summary>Simulated time, advanced by Engine.Frame.</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		internal static int frameCount;
		public static float timeScale = 1f;
	}

	public enum KeyCode { Escape = 27, Menu = 319 }

	public enum DeviceOrientation { Unknown, LandscapeLeft, LandscapeRight }

	public enum ScreenOrientation { LandscapeLeft, LandscapeRight }

	/// <summary>Input of this frame: what the host queued with Engine.ClickAt / Engine.PressKey.</summary>
	public static class Input
	{
		static Vector3 mouse;
		static bool clickQueued, clicked;
		static Vector3 clickPoint;
		static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
		static readonly List<KeyCode> keys = new List<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButtonUp(int button) { return button == 0 && clicked; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }

		internal static void QueueClick(Vector3 p) { clickQueued = true; clickPoint = p; }
		internal static void QueueKey(KeyCode k) { queuedKeys.Add(k); }

		internal static void NextFrame()
		{
			if (clickQueued)
			{
				clicked = true;
				mouse = clickPoint;
				clickQueued = false;
			}
			keys.AddRange(queuedKeys);
			queuedKeys.Clear();
		}

		internal static void Clear()
		{
			clicked = false;
			keys.Clear();
		}

		internal static void Reset()
		{
			Clear();
			clickQueued = false;
			queuedKeys.Clear();
			mouse = Vector3.zero;
		}
	}

	public static class TouchScreenKeyboard
	{
		public static bool autorotateToPortrait = true;
		public static bool autorotateToPortraitUpsideDown = true;
		public static bool autorotateToLandscapeLeft = true;
		public static bool autorotateToLandscapeRight = true;
	}

	/// <summary>A 1024 x 768 landscape screen.</summary>
	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
	}

	public static class Application
	{
		/// <summary>Loads the scene at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.QueueLoad(name); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	/// <summary>Log and LogWarning print only when Engine.Verbose; LogError is counted by Engine.</summary>
	public static class Debug
	{
		public static void Log(object message) { if (Engine.Verbose) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (Engine.Verbose) Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Engine.Error(message == null ? "null" : message.ToString()); }
	}

	/// <summary>Settings kept in PlayerPrefs.txt in the working folder: loaded on first use, written on every change.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FileName))
						foreach (string line in File.ReadAllLines(FileName))
						{
							string[] p = line.Split('\t');
							if (p[0] == "i")
								values[p[1]] = int.Parse(p[2], CultureInfo.InvariantCulture);
							else
								values[p[1]] = float.Parse(p[2], CultureInfo.InvariantCulture);
						}
				}
				return values;
			}
		}

		/// <summary>Read again from the file on next use, as a new launch would.</summary>
		internal static void Reload() { values = null; }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void DeleteAll() { Values.Clear(); Write(); }

		static void Set(string key, object value)
		{
			Values[key] = value;
			Write();
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Values)
			{
				string text = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : ((int)p.Value).ToString(CultureInfo.InvariantCulture);
				sb.Append(p.Value is int ? "i" : "f").Append('\t').Append(p.Key).Append('\t').Append(text).Append('\n');
			}
			File.WriteAllText(FileName, sb.ToString());
		}
	}

	/// <summary>The game's art is missing: every path loads a blank placeholder texture of that name.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return new Texture2D { name = path }; }
		public static void UnloadAsset(Object asset) { }
	}
}
