// Stands in for the Unity engine: Application (paths under UNITY_DATA_PATH), Time, Debug, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		static string Dir(string sub)
		{
			// Every path roots at UNITY_DATA_PATH, or at a UnityData folder under the system temp
			// directory, and is created on each read; Unity gives fixed player folders instead.
			string root = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
			if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "UnityData");
			string p = Path.Combine(root, sub);
			Directory.CreateDirectory(p);
			return p;
		}
		public static string dataPath => Dir("Data");
		public static string streaminorriLioPath => Dir(Path.Combine("Data", "StreaminorriLio"));
		public static string temporaryCachePath => Dir("Cache");
		public static bool isPlaying => true;
		public static string productName => "Game";
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceivedThreaded;
		/// <summary>
		/// Does nothing in this stub, while Unity closes the player.
		/// </summary>
		public static void Quit() { }
		internal static void RaiseLog(string msg, string trace, LogType type)
		{
			logMessageReceivedThreaded?.Invoke(msg, trace, type);
		}
		internal static string PrefsFile => Path.Combine(Dir("Persistent"), "PlayerPrefs.txt");
	}

	public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }
	public enum ThreadPriority { BelowNormal = 1, High = 4 }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Time
	{
		const float FrameStep = 1f / 60f;
		public static float time { get; private set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		/// <summary>
		/// Time moves only when Advance is called, by a fixed step of 1/60 s scaled by timeScale,
		/// not by the wall clock as in Unity.
		/// </summary>
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = FrameStep;
			realtimeSinceStartup += FrameStep;
			deltaTime = FrameStep * timeScale;
			time += deltaTime;
		}
	}

	public static class Debug
	{
		static void Write(LogType type, object message, Exception e = null)
		{
			string msg = message?.ToString() ?? "Null";
			string prefix = type == LogType.Log || type == LogType.Exception ? "" : type.ToString() + ": ";
			lock (typeof(Debug)) Console.Out.WriteLine(prefix + msg);
			Application.RaiseLog(msg, e?.StackTrace ?? "", type);
		}
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogException(Exception e) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, e);
		public static void LogException(Exception e, Object context) => LogException(e);
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_prefs;
		static string s_file;
		static Dictionary<string, object> Prefs
		{
			get
			{
				string file = Application.PrefsFile;
				if (s_prefs != null && s_file == file) return s_prefs;
				s_file = file;
				s_prefs = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
						s_prefs[key] = p[0] == "i" ? int.Parse(val) : (object)val;
					}
				return s_prefs;
			}
		}
		/// <summary>
		/// Writes the file on every set, whereas Unity keeps changes until Save is called or the
		/// player quits.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key) => Prefs.TryGetValue(key, out object v) && v is int i ? i : 0;
		public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Prefs)
			{
				sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(kv.Value.ToString())).Append('\n');
			}
			File.WriteAllText(s_file, sb.ToString());
		}
	}
}
