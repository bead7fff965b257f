// Stand-in for the native dialog plugin: one dialog at a time, held open until the player (a test)
// answers it.
using System;
using UnityEngine;

public class DialogManager
{
	static DialogManager instance;
	string[] labels;
	Action<bool> callback;
	bool submit;

	// The open dialog's text, null when none is open.
	public string Open;

	public static DialogManager Instance
	{
		get {
			if (instance == null) instance = new DialogManager();
			return instance;
		}
	}

	public void SetLabel(string decide, string cancel, string close) { labels = new string[] { decide, cancel, close }; }

	public void ShowSubmitDialog(string text, Action<bool> callback) { Show(text, text, callback, true); }

	public void ShowSelectDialog(string title, string text, Action<bool> callback) { Show(text, title + ": " + text, callback, false); }

	void Show(string text, string shown, Action<bool> answer, bool isSubmit)
	{
		if (Open != null) Runner.Print("[dialog] (the unanswered dialog is replaced)");
		Open = text;
		callback = answer;
		submit = isSubmit;
		string buttons = isSubmit ? "ok" : labels == null ? "yes|no" : "yes=" + labels[0] + "|no=" + labels[1];
		Runner.Print("[dialog] " + shown.Replace("\r\n", " ").Replace("\n", " ") + " (answer " + buttons + ")");
	}

	// Closes the open dialog and calls its callback; a submit dialog only has ok, so it gets true.
	public void Answer(bool yes)
	{
		if (Open == null) {
			Runner.Print("[dialog] no dialog is open");
			return;
		}
		Action<bool> answer = callback;
		bool result = submit || yes;
		Open = null;
		callback = null;
		Runner.Print("[dialog] answered " + (submit ? "ok" : yes ? "yes" : "no"));
		if (answer != null) answer(result);
	}
}
