// Stands in for the Unity engine: Time, Input, Screen, Application, Debug, PlayerPrefs, SystemInfo, Android bridge, Social.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Host.time; } }
		/// <summary>
		/// Always the fixed step from Host in this stub, unlike Unity, where deltaTime is the
		/// length of the last frame.
		/// </summary>
		public static float deltaTime { get { return Host.FixedDeltaTime; } }
	}

	public enum TouchPhase { Began, Moved, Stationary }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static Touch[] touches { get { return Host.touch.HasValue ? new[] { Host.touch.Value } : new Touch[0]; } }
		public static Vector3 mousePosition { get { return Host.mousePos; } }
		public static bool GetMouseButton(int button) { return button == 0 && Host.touch.HasValue; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.mouseDown; }
		public static bool GetKeyDown(KeyCode key) { return Host.keys.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get { return Host.screenW; } }
		public static int height { get { return Host.screenH; } }
	}

	public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; } }
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Console.WriteLine("OpenURL: " + url); Host.Log.Add("OpenURL: " + url); }
		public static void Quit() { Host.Quit = true; }
		public static void CaptureScreenshot(string filename)
		{
			var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), tex.EncodeToPNG());
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Write(message, ""); }
		public static void LogWarning(object message) { Write(message, "Warning: "); }
		public static void LogError(object message) { Write(message, "Error: "); }
		public static void Log(object message, Object context) { Write(message, ""); }
		public static void LogWarning(object message, Object context) { Write(message, "Warning: "); }
		static void Write(object message, string kind)
		{
			string s = message == null ? "Null" : message.ToString();
			Host.Log.Add(s);
			Console.WriteLine(kind + s);
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Host.DeviceModel; } }
	}

	public static class PlayerPrefs
	{
		internal static string loadedFrom;
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string FilePath { get { return Path.Combine(Host.PersistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (loadedFrom == FilePath) return prefs;
				loadedFrom = FilePath;
				prefs = new Dictionary<string, object>();
				if (File.Exists(loadedFrom))
					foreach (var line in File.ReadAllLines(loadedFrom))
					{
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						prefs[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}
		/// <summary>
		/// In this stub each set rewrites the whole file at once, unlike Unity, which keeps changes
		/// in memory until Save or quitting.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		static T Get<T>(string key, T def) { object v; return Prefs.TryGetValue(key, out v) && v is T t ? t : def; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Prefs)
				lines.Add((kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
					+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			Directory.CreateDirectory(Host.PersistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}
	}

	/// <summary>
	/// In this stub no Java object is built and Call does nothing, unlike Unity, where both reach
	/// the Android Java side.
	/// </summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className) { }
		public void Call(string methodName, params object[] args) { }
	}

	public static class Social
	{
		/// <summary>
		/// In this stub the score is stored under the board name and the callback gets true at
		/// once, unlike Unity, which passes the report to the active social platform.
		/// </summary>
		public static void ReportScore(long score, string board, Action<bool> callback) { Host.Scores[board] = score; if (callback != null) callback(true); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	// only so that the scripts' `using UnityEngine.SocialPlatforms;` resolves
	public interface ILeaderboard { }
}
