/*
 * Takes settings from environment variables, lets command-line flags override them, then boots the
 * game. Each input line is echoed and run until input ends or a command ends the program.
 */
using System;
using System.IO;

// Settings: --data DIR (or GAME_DATA), --offline (or GAME_OFFLINE=1), --server DIR (or GAME_SERVER).
string data = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.CurrentDirectory, "data");
bool offline = Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1";
string server = Environment.GetEnvironmentVariable("GAME_SERVER");
for (int i = 0; i < args.Length; i++) {
	// A flag that needs a value but comes last is ignored.
	if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
	else if (args[i] == "--offline") offline = true;
	else if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
}

Console.OutputEncoding = System.Text.Encoding.UTF8;
Game.Boot(Path.GetFullPath(data), offline, server, Console.Out);
Console.WriteLine(Game.Usage);
string line;
while ((line = Console.ReadLine()) != null) {
	Console.WriteLine("> " + line);
	if (!Game.Execute(line)) break;
}
// If input ends first, a final "quit" ends the program the same way the command would.
if (!UnityEngine.Runner.QuitRequested) Game.Execute("quit");
