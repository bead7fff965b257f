// Stand-in for Unity's camera, 2D physics, sprites, textures, audio, resources, the WWW download
// (answered from the local server folder) and scene loading.
using System;
using System.IO;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// An orthographic camera: screen pixels map to world units across its orthographicSize.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Runner.SceneObjects()) {
					Camera c = go.GetComponent<Camera>();
					if (go.tag == "MainCamera" && c != null && c.isActiveAndEnabled) return c;
				}
				return null;
			}
		}

		float Scale { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 o = transform.position;
			return new Vector3((p.x - Screen.width / 2f) * Scale + o.x, (p.y - Screen.height / 2f) * Scale + o.y, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 o = transform.position;
			return new Vector3((p.x - o.x) / Scale + Screen.width / 2f, (p.y - o.y) / Scale + Screen.height / 2f, p.z - o.z);
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);

		internal bool Contains(Vector2 p)
		{
			Vector3 c = transform.position;
			return Math.Abs(p.x - c.x) <= size.x / 2 && Math.Abs(p.y - c.y) <= size.y / 2;
		}
	}

	public class BoxCollider2D : Collider2D { }

	public static class Physics2D
	{
		// The enabled collider of an active object containing the point, the nearest to the
		// camera (smallest z) first, the newest among equals.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D best = null;
			foreach (GameObject go in Runner.SceneObjects()) {
				Collider2D c = go.GetComponent<Collider2D>();
				if (c == null || !c.isActiveAndEnabled || !c.Contains(point)) continue;
				if (best == null || go.transform.position.z <= best.transform.position.z) best = c;
			}
			return best;
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { name = "Sprite " + texture.width + "x" + texture.height };
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool enabled = true;
	}

	public enum FilterMode { Bilinear }

	public class Texture2D : Object
	{
		internal static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

		public int width { get; private set; }
		public int height { get; private set; }
		public FilterMode filterMode;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// Takes the size from the PNG header.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	// A blank clip; length 0 plays until stopped.
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float started;

		public bool isPlaying { get { return playing && (clip == null || clip.length <= 0 || Runner.time - started < clip.length); } }

		public void Play()
		{
			playing = true;
			started = Runner.time;
		}

		public void Stop() { playing = false; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	// Loads from the Resources folder beside the program.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string file in Directory.GetFiles(dir, path + ".*")) {
				return new TextAsset { name = path, text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	// The game server stand-in: answers at once from the server folder by the URL's last path
	// segment; a missing file, or no network, gives an error.
	public class WWW
	{
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public WWW(string url)
		{
			string file = Path.Combine(Runner.ServerPath, new Uri(url).Segments[^1]);
			if (Runner.Offline) {
				error = "Could not resolve host";
			} else if (File.Exists(file)) {
				bytes = File.ReadAllBytes(file);
			} else {
				error = "404 Not Found";
			}
			Runner.Print("[www] " + url + (error == null ? "" : " (" + error + ")"));
		}

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// Switches at the end of the frame.
		public static void LoadScene(string sceneName) { Runner.RequestScene(sceneName); }
	}
}
