/*
 * Drives the game from typed text. Boot resets static state, registers the scenes, loads "Boot"
 * and then steps frames until the start screen settles or a dialog waits for an answer. Execute
 * parses one command and turns it into frame steps, a tap, a key press, a dialog answer or a
 * report. A tap finds its target first by name path and then by button label. A UI button is
 * clicked directly, while a collider gets a real screen tap made through the main camera. Show
 * walks the active objects once, sorts what it finds into numbers, texts, pictures, buttons and
 * sounds, and writes everything to Runner.Output, which Boot sets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

// The start: boots the game on the engine stand-in and turns typed commands into what a player
// does on the device.
public static class Game
{
	public static void Boot(string dataPath, bool offline, string serverPath, TextWriter output)
	{
		Runner.ResetStatics(typeof(CmnMng).Assembly, typeof(UnityEngine.Object).Assembly);
		Runner.Output = output;
		Runner.DataPath = dataPath;
		Runner.Offline = offline;
		// With no server path given, the runner uses a "server" folder beside the running program.
		Runner.ServerPath = serverPath ?? System.IO.Path.Combine(AppContext.BaseDirectory, "server");
		Runner.Reset();
		// Scenes must be registered before LoadScene asks for "Boot" by name.
		Scenes.Register();
		Runner.LoadScene("Boot");
		// The loading screen runs until the start screen is up or a dialog waits for an answer.
		RunUntil(() => (Runner.SceneName == "MainScene" && !CmnMng.sceneMng.col.enabled) || DialogManager.Instance.Open != null, 30f);
	}

	/// <summary>
	/// The condition is checked before each frame, so nothing runs if it already holds. Time grows
	/// by Runner.DeltaTime per frame: with a 30 second limit and a frame time of 0.02 s, at most
	/// 1500 frames run.
	/// </summary>
	static void RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done() && !Runner.QuitRequested; t += Runner.DeltaTime) Runner.Frame();
	}

	public static string Usage = "commands: show | tap NAME | tap PARENT/NAME | tap TEXT | wait SECONDS | answer yes|no | pause | resume | back | quit";

	// Runs one typed command; false once the program has ended.
	public static bool Execute(string line)
	{
		// The line is split into at most two parts, so "tap Menus/ItemBtn0" keeps its path and
		// "tap Remove ads" stays one argument.
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		// A blank line does nothing, but it still reports whether the program is running.
		if (words.Length == 0) return !Runner.QuitRequested;
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0]) {
			case "show": Runner.Output.Write(Show()); break;
			case "tap": Tap(arg); break;
			case "wait":
				// The invariant culture makes "1.5" mean one and a half seconds on any machine
				// locale.
				if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Runner.RunSeconds(seconds);
				else Runner.Output.WriteLine("wait takes seconds, e.g. wait 2");
				break;
			// Only "yes" or "y" count as yes; any other argument, including none, answers no.
			case "answer": Answer(arg == "yes" || arg == "y"); break;
			// Pause and resume each step one frame, so scripts run once under the new state before
			// the next command.
			case "pause": Runner.Pause(true); Runner.Frame(); break;
			case "resume": Runner.Pause(false); Runner.Frame(); break;
			case "back": Runner.PressKey(KeyCode.Escape); break;
			case "quit": Application.Quit(); break;
			default: Runner.Output.WriteLine(Usage); break;
		}
		return !Runner.QuitRequested;
	}

	static void Answer(bool yes)
	{
		// With no dialog open, only a note is printed and nothing is forwarded.
		if (DialogManager.Instance.Open == null) {
			Runner.Output.WriteLine("no dialog is open");
			return;
		}
		DialogManager.Instance.Answer(yes);
		// One frame runs so scripts can react to the answer before the next command.
		Runner.Frame();
	}

	// ---- finding what is on the screen ----

	static string Clean(string text)
	{
		// Tags go first, then carriage returns, then newlines become spaces: "<b>Hi</b>\r\nthere"
		// becomes "Hi\r\nthere", then "Hi\nthere", then "Hi there". Null gives the empty string.
		return Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty).Replace("\r", "").Replace("\n", " ").Trim();
	}

	static bool Visible(Component c)
	{
		if (!c.gameObject.activeInHierarchy) return false;
		// Any disabled Canvas on the object or on an ancestor hides it, even when everything is
		// active.
		for (Transform t = c.transform; t != null; t = t.parent) {
			Canvas canvas = t.gameObject.GetComponent<Canvas>();
			if (canvas != null && !canvas.enabled) return false;
		}
		// Only a Behaviour also needs its own enabled flag; other components pass once the
		// hierarchy checks do.
		return !(c is Behaviour b) || b.enabled;
	}

	static string Label(Button b)
	{
		// The label is the first Text in the order Runner.Tree yields the button's objects.
		// Without any Text the label is empty.
		Text t = Runner.Tree(b.gameObject).Select(g => g.GetComponent<Text>()).FirstOrDefault(x => x != null);
		return t == null ? string.Empty : Clean(t.text);
	}

	// A later sibling that is up with an image and no button of its own (the store's loading
	// screen) lies over the button and takes its taps, as the engine's UI would.
	static bool Covered(Button b)
	{
		Transform parent = b.transform.parent;
		bool later = false;
		// Only siblings under the same parent are checked, so a root-level button is never
		// covered. The flag turns on at the button itself, and only siblings yielded after it can
		// cover it.
		foreach (GameObject g in parent == null ? Enumerable.Empty<GameObject>() : Runner.Tree(parent.gameObject).Where(x => x.transform.parent == parent)) {
			if (g == b.gameObject) later = true;
			else if (later && g.activeInHierarchy && g.GetComponent<Image>() != null && g.GetComponent<Button>() == null) return true;
		}
		return false;
	}

	// The collider on top where the object stands, so a tap there reaches it.
	static bool Tappable(GameObject go)
	{
		Collider2D c = go.GetComponent<Collider2D>();
		// The object must own a live collider, and that collider must be the one
		// Physics2D.OverlapPoint picks at its position. A blocker or other collider picked there
		// instead makes it untappable.
		return c != null && c.isActiveAndEnabled && Physics2D.OverlapPoint(go.transform.position) == c;
	}

	// NAME, or PARENT/NAME with any ancestors named from the nearest outwards.
	static bool Matches(GameObject go, string path)
	{
		// The last segment must equal the name exactly. Earlier segments match ancestors walking
		// outwards, skipping non-matching ones and ignoring "(Clone)". So "StoreModal/Coin0"
		// matches Coin0 under StoreCanvas under StoreModal(Clone).
		string[] parts = path.Split('/');
		if (go.name != parts[^1]) return false;
		int next = parts.Length - 2;
		for (Transform t = go.transform.parent; t != null && next >= 0; t = t.parent) {
			if (t.name.Replace("(Clone)", "") == parts[next]) next--;
		}
		return next < 0;
	}

	static void Tap(string what)
	{
		// Name matches count only objects that carry a collider or a Button.
		List<GameObject> objects = Runner.Objects().ToList();
		List<GameObject> named = objects.Where(g => Matches(g, what) && (g.GetComponent<Collider2D>() != null || g.GetComponent<Button>() != null)).ToList();
		// The fallback is visible buttons whose label equals the argument or starts with it plus a
		// space, so "tap 500" reaches "500 coins".
		if (named.Count == 0) {
			named = objects.Where(g => g.GetComponent<Button>() != null && Visible(g.GetComponent<Button>())
				&& (Label(g.GetComponent<Button>()) == what || Label(g.GetComponent<Button>()).StartsWith(what + " "))).ToList();
		}
		// The code prefers the last candidate that can take the tap now, a visible button or a
		// collider on top. Failing that, it takes the last candidate of any kind.
		GameObject target = named.LastOrDefault(g => g.GetComponent<Button>() != null ? Visible(g.GetComponent<Button>()) : Tappable(g)) ?? named.LastOrDefault();
		if (target == null) {
			Runner.Output.WriteLine("nothing called " + what + " is on the screen");
			return;
		}
		Button button = target.GetComponent<Button>();
		if (button != null) {
			// A hidden or covered button is not clicked, but the frame still runs either way.
			if (Visible(button) && !Covered(button)) button.Click();
			Runner.Frame();
			return;
		}
		// The tap lands at the object's screen position, so whichever collider is on top there
		// receives it.
		Runner.Tap(Camera.main.WorldToScreenPoint(target.transform.position));
	}

	// ---- show ----

	static string Number(GameObject holder)
	{
		StringBuilder digits = new StringBuilder();
		// Skip(1) drops the first object Runner.Tree yields, the holder. Each shown digit is
		// prepended, so d0 showing "5" and d1 showing "2" read "25", and no shown digit reads "-".
		foreach (GameObject d in Runner.Tree(holder).Skip(1)) {
			SpriteRenderer r = d.GetComponent<SpriteRenderer>();
			if (r != null && r.enabled && r.sprite != null) digits.Insert(0, r.sprite.name);
		}
		return digits.Length == 0 ? "-" : digits.ToString();
	}

	static string Path(GameObject go)
	{
		Transform parent = go.transform.parent;
		// Only the direct parent is named, with "(Clone)" trimmed, so "Menus/ItemBtn0" can be
		// typed back into tap.
		return parent == null ? go.name : parent.name.Replace("(Clone)", "") + "/" + go.name;
	}

	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		// Inactive objects are dropped up front, and each remaining object can land in several
		// lists.
		List<GameObject> objects = Runner.Objects().Where(g => g.activeInHierarchy).ToList();
		sb.AppendLine("scene: " + Runner.SceneName + "  time: " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s");
		List<string> numbers = new List<string>(), pictures = new List<string>(), texts = new List<string>(), buttons = new List<string>(), sounds = new List<string>();
		foreach (GameObject go in objects) {
			if (go.name.EndsWith("Dig")) numbers.Add(Path(go) + " " + Number(go));
			Shown shown = go.GetComponent<Shown>();
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			// A picture is listed only if it is marked with Shown, enabled, holds a sprite and is
			// more than 5% opaque.
			if (shown != null && sr != null && sr.enabled && sr.sprite != null && sr.color.a > 0.05f) pictures.Add(shown.label + ":" + sr.sprite.name);
			Text text = go.GetComponent<Text>();
			// A Text whose parent has a Button is that button's label and appears on the button
			// line instead.
			if (text != null && Visible(text) && Clean(text.text) != "" && go.transform.parent.gameObject.GetComponent<Button>() == null) texts.Add(go.name + " \"" + Clean(text.text) + "\"");
			Button button = go.GetComponent<Button>();
			if (button != null && Visible(button) && !Covered(button)) buttons.Add("[" + go.name + (Label(button) == "" ? "" : " \"" + Label(button) + "\"") + "]");
			// Scripted colliders that can be tapped now are listed by parent/name. Those under 95%
			// alpha are marked "(dim)".
			if (Tappable(go) && go.GetComponent<MonoBehaviour>() != null) buttons.Add(Path(go) + (sr != null && sr.color.a < 0.95f ? "(dim)" : ""));
			AudioSource audio = go.GetComponent<AudioSource>();
			if (audio != null && audio.isPlaying && audio.volume > 0) sounds.Add(go.name.Replace("(Clone)", ""));
		}
		if (numbers.Count > 0) sb.AppendLine("numbers: " + string.Join(" | ", numbers));
		if (texts.Count > 0) sb.AppendLine("texts: " + string.Join(" | ", texts));
		if (pictures.Count > 0) sb.AppendLine("shows: " + string.Join(" ", pictures));
		// The buttons line is always printed, even when empty, unlike the other lines.
		sb.AppendLine("buttons: " + string.Join(" ", buttons));
		if (sounds.Count > 0) sb.AppendLine("playing: " + string.Join(" ", sounds));
		if (CmnMng.processFlag) sb.AppendLine("(busy: input locked)");
		if (DialogManager.Instance.Open != null) sb.AppendLine("dialog: " + DialogManager.Instance.Open + " (answer yes|no)");
		return sb.ToString();
	}
}
