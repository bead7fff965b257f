// Stand-in for Unity's value types and static services: vectors, colours, Mathf, Random, Time,
// Debug, Application (an Android device), Screen, SystemInfo, Input and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static implicit operator Color32(Color c)
		{
			return new Color32(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
		}
		static byte Byte(float f) { return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// The same seed gives System.Random's sequence, not the one Unity's generator gives for
		/// that seed.
		/// </summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }
	}

	public static class Time
	{
		public static float time { get { return Runner.time; } }
		public static float deltaTime { get { return Runner.DeltaTime; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Runner.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Runner.Print("warning: " + message); }
		public static void LogError(object message) { Runner.Print("error: " + message); }
	}

	public enum RuntimePlatform { IPhonePlayer, Android }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum KeyCode { None, Escape }

	public static class Application
	{
		/// <summary>
		/// Always Android, whatever the real platform, unlike Unity, which reports the platform it
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return Runner.DataPath; } }
		/// <summary>
		/// The cache path is the same folder as persistentDataPath, where Unity gives two separate
		/// folders.
		/// </summary>
		public static string temporaryCachePath { get { return Runner.DataPath; } }
		public static string loadedLevelName { get { return Runner.SceneName; } }
		public static NetworkReachability internetReachability
		{
			get { return Runner.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}
		public static void OpenURL(string url) { Runner.Print("[open] " + url); }
		public static void Quit() { Runner.Quit(); }
		public static void CaptureScreenshot(string filename)
		{
			// The file always holds the same fixed image bytes, not what is on screen as in Unity.
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Texture2D.BlankPng);
			Runner.Print("[screenshot] " + filename);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 640 by 1136 screen at 320 dpi, where Unity reports the real display.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static float dpi { get { return 320f; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Android Phone"; } }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { return Runner.mousePosition; } }
		public static bool GetKeyDown(KeyCode key) { return Runner.keyDown == key; }
	}

	// Kept in prefs.json in the data folder: read at start, written by Save and at quit.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();

		static string FilePath { get { return Path.Combine(Runner.DataPath, "prefs.json"); } }

		internal static void Load()
		{
			values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}

		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static int GetInt(string key)
		{
			return values.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : 0;
		}

		public static void SetInt(string key, int value) { values[key] = "i:" + value; }

		public static string GetString(string key)
		{
			return values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : string.Empty;
		}

		public static void SetString(string key, string value) { values[key] = "s:" + value; }
	}
}
