using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Marks a sprite that `show` reports by its label and sprite name.
public class Shown : Component
{
	public string label;
}

// Helpers that make scene objects the way the editor would: a tree first, then the fields, then
// the tree comes alive. Tappable objects get their own spot on a grid, so that no two overlap.
static class Build
{
	static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	static int slot;

	public static void Reset()
	{
		sprites.Clear();
		slot = 0;
	}

	// A scene root, inactive until Live.
	public static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	public static GameObject Prefab(string name) { return Runner.MakePrefab(new GameObject(name)); }

	public static void Live(GameObject root) { Runner.Activate(root, true); }

	public static GameObject Obj(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	public static GameObject UiObj(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	// Blank placeholder art, named after what it shows.
	public static Sprite Art(string name)
	{
		if (!sprites.TryGetValue(name, out Sprite s)) {
			s = new Sprite { name = name };
			sprites[name] = s;
		}
		return s;
	}

	public static Sprite[] Arts(params string[] names) { return System.Array.ConvertAll(names, Art); }

	public static Sprite[] Digits() { return Arts("0", "1", "2", "3", "4", "5", "6", "7", "8", "9"); }

	public static SpriteRenderer Sprite(GameObject go, string art, float alpha = 1f)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = art == null ? null : Art(art);
		r.color = new Color(1f, 1f, 1f, alpha);
		return r;
	}

	public static SpriteRenderer Picture(GameObject parent, string name, string art, float alpha = 1f, bool active = true)
	{
		return Sprite(Obj(parent, name, active), art, alpha);
	}

	public static T Show<T>(T r, string label) where T : Component
	{
		r.gameObject.AddComponent<Shown>().label = label;
		return r;
	}

	// A sprite with a collider at the next free spot of the grid, in front at depth z.
	public static GameObject Tappable(GameObject parent, string name, float z, bool active = true, string art = null)
	{
		GameObject go = Obj(parent, name, active);
		Sprite(go, art ?? name);
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		int column = slot % 16, row = slot / 16;
		slot++;
		go.transform.position = new Vector3(-3f + column * 0.38f, 5.2f - row * 0.38f, z);
		return go;
	}

	// A full-screen collider at depth z that keeps taps from what lies behind.
	public static GameObject Blocker(GameObject parent, float z)
	{
		GameObject go = Obj(parent, "Blocker");
		go.AddComponent<BoxCollider2D>().size = new Vector2(20f, 20f);
		go.transform.position = new Vector3(0, 0, z);
		return go;
	}

	public static SpriteRenderer Back(GameObject button) { return Picture(button, "Back", "ButtonBack"); }

	// A number drawn by digit sprites: children d0 (ones) to dN.
	public static SpriteRenderer[] Digits(GameObject parent, string name, int count, bool active = true)
	{
		GameObject holder = Obj(parent, name, active);
		SpriteRenderer[] digits = new SpriteRenderer[count];
		for (int i = 0; i < count; i++) digits[i] = Picture(holder, "d" + i, null);
		return digits;
	}

	public static Canvas Canvas(GameObject parent, string name, bool enabled = true)
	{
		GameObject go = UiObj(parent, name);
		Canvas c = go.AddComponent<Canvas>();
		c.enabled = enabled;
		go.AddComponent<CanvasScaler>();
		return c;
	}

	public static Text Text(GameObject parent, string name, string text = "")
	{
		Text t = UiObj(parent, name).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Button Button(GameObject parent, string name, string label, Component target, string method, string argument = null)
	{
		GameObject go = UiObj(parent, name);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		b.onClickTarget = target;
		b.onClickMethod = method;
		b.onClickArgument = argument;
		Text(go, "Text", label);
		return b;
	}

	public static AudioSource Audio(GameObject go, AudioClip clip = null)
	{
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = clip;
		return a;
	}

	public static AudioClip Clip(string name, float length = 0f) { return new AudioClip { name = name, length = length }; }

	public static GameObject[] Children(GameObject parent, string prefix, int count, string art, float alpha = 1f)
	{
		GameObject[] list = new GameObject[count];
		for (int i = 0; i < count; i++) list[i] = Picture(parent, prefix + i, art, alpha).gameObject;
		return list;
	}
}
