using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the program, as the player starts it, on a data folder of its own.
public sealed class Play : IDisposable
{
	public readonly string Data;
	public readonly StringWriter Out = new StringWriter();
	int mark;

	public Play(bool offline = false, string server = null, string data = null)
	{
		Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Start(offline, server);
	}

	public void Start(bool offline = false, string server = null)
	{
		UnityEngine.Random.InitState(7);
		Game.Boot(Data, offline, server, Out);
	}

	// Ends the program the way the player's quit does, then starts it again on the same data.
	public void Restart(bool offline = false, string server = null)
	{
		Game.Execute("quit");
		Start(offline, server);
	}

	// Runs typed commands; returns what they printed.
	public string Do(params string[] commands)
	{
		mark = Out.GetStringBuilder().Length;
		foreach (string c in commands) Game.Execute(c);
		return Out.ToString().Substring(mark);
	}

	public string Screen() { return Do("show"); }

	public static string Folder(string name) { return Path.Combine(AppContext.BaseDirectory, name); }

	public static GameObject Find(string name) { return Runner.Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

	public void Dispose()
	{
		if (!Runner.QuitRequested) Game.Execute("quit");
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
