// The start: does the Unity player's part and no more. It reads the settings, holds the scene table
// (scenes.json), loads the boot scene, runs the frame loop and takes the player's input from standard input.
using System;
using System.IO;
using GALTARIO.Game.Model;
using GALTARIO.Util;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
	public const string BootScene = "Boot";

	// Settings: the API server address, the data folder and the log level. Storage (and with it the
	// GameConfig) is made here, so the address is set before anything that keeps the URL is created.
	public static void Configure(string server, string dataPath, string logLevel = null)
	{
		Host.ResourcesPath = FindUp("Assets/Resources");
		Host.DataPath = dataPath;
		Directory.CreateDirectory(dataPath);
		Host.LoadSceneTable(Path.Combine(AppContext.BaseDirectory, "scenes.json"));
		if (!string.IsNullOrEmpty(logLevel))
			LogManager.Level = (LogLevel)Enum.Parse(typeof(LogLevel), logLevel, true);
		Storage.GameConfig.ApiServerAddress = server.EndsWith("/") ? server : server + "/";
	}

	public static int Main(string[] args)
	{
		string server = Option(args, "--server", "GAME_API_SERVER", "http://127.0.0.1:5080/");
		string data = Option(args, "--data", "GAME_DATA", Path.Combine(AppContext.BaseDirectory, "data"));
		// --log Off|Error|Warn|Info|Debug: the game's loggers; below Info (Warn, Error, Off) also drops plain Debug.Log lines.
		string log = Option(args, "--log", "GAME_LOG", null);
		if (log != null && (LogLevel)Enum.Parse(typeof(LogLevel), log, true) > LogLevel.Info)
			Console.SetOut(new QuietWriter(Console.Out));
		Configure(server, data, log);
		Host.Start(BootScene);
		Host.Step();
		Say("ready: click <path> | press|down|up <KeyCode> | type <path> <text> | wait <seconds> | pause | resume | show | quit");
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try
			{
				if (!Run(words))
					break;
			}
			catch (Exception e)
			{
				Say("error: " + e.Message);
			}
		}
		Host.Reset();
		return 0;
	}

	// One input command; false ends the run.
	static bool Run(string[] w)
	{
		string arg = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "click": Say(Host.Click(arg) ? "clicked " + arg : "nothing to click at " + arg); Host.Step(); break;
			case "press": Host.Press(Key(arg)); Host.Step(); Host.Step(); break;
			case "down": Host.KeyDown(Key(arg)); Host.Step(); break;
			case "up": Host.KeyUp(Key(arg)); Host.Step(); break;
			case "type": Say(Host.Type(arg, w.Length > 2 ? w[2] : "") ? "typed " + arg : "no input field at " + arg); Host.Step(); break;
			case "wait": Host.Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "show":
				Say("scene " + Application.loadedLevelName);
				foreach (string s in Host.Describe()) Say(s);
				break;
			case "pause": Host.Pause(true); Host.Step(); break;
			case "resume": Host.Pause(false); Host.Step(); break;
			case "quit": return false;
			default: Say("unknown command " + w[0]); break;
		}
		return true;
	}

	static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

	// The program's own lines start with "> ", so they stand apart from the game's log.
	static void Say(string s) => Console.WriteLine("> " + s);

	static string Option(string[] args, string flag, string env, string fallback)
	{
		int i = Array.IndexOf(args, flag);
		if (i >= 0 && i + 1 < args.Length)
			return args[i + 1];
		return Environment.GetEnvironmentVariable(env) ?? fallback;
	}

	// Beside the build, else above the working folder (a build in another artifacts folder).
	static string FindUp(string relative)
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
			for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, relative);
				if (Directory.Exists(candidate))
					return candidate;
			}
		throw new DirectoryNotFoundException(relative);
	}

	// Keeps the program's own lines ("> "), errors, warnings and "OpenURL:"; drops the rest of the log.
	sealed class QuietWriter : TextWriter
	{
		readonly TextWriter inner;
		public QuietWriter(TextWriter inner) { this.inner = inner; }
		public override System.Text.Encoding Encoding => inner.Encoding;
		public override void Write(char value) => inner.Write(value);
		public override void WriteLine(string s)
		{
			if (s != null && (s.StartsWith("> ") || s.StartsWith("[error]") || s.StartsWith("[warning]") || s.StartsWith("OpenURL:")))
				inner.WriteLine(s);
		}
	}
}
