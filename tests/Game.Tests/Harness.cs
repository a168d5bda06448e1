// The shared test harness. Tests run one at a time (the game keeps its state in statics).
// - [Collection("Game")] on a test class gives it the ApiServerFixture: the API server stand-in, in-process on a
//   free 127.0.0.1 port (Url), started once for the run; Start(latest) restarts it on the same port, Stop stops it.
// - Harness.Run(server, data, commands...) starts the built run/ program in a fresh process on that server and
//   data folder (Harness.NewDataFolder()), feeds it the input commands, then "quit", and returns what it printed
//   (log level Warn: warnings, errors, "OpenURL:" and the program's "> " lines).
// - Harness.Fresh(server) for in-process tests: Host.Reset, plus what that doesn't reset: a new data folder, the
//   Storage and IPhotonService singletons, Storage.IsFirstTimeEver, every ServiceLocator slot, the SmartModel
//   wrappers and the count of main-menu visits; then configured as run/ does
//   (Program.Configure). The game's output goes to Harness.Log. Restart(server) keeps the data folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using GALTARIO.Common.Service;
using GALTARIO.Game.Model;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<ApiServerFixture> { }

	public sealed class ApiServerFixture : IDisposable
	{
		ApiServer.Server server;
		public readonly int Port;
		public string Url => "http://127.0.0.1:" + Port + "/";

		public ApiServerFixture()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			Port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			Start();
		}

		// Restarts the server; latest is the binary version it answers as up to date (default: the game's own).
		public void Start(string latest = null)
		{
			Stop();
			server = new ApiServer.Server { LatestBinaryVersion = latest ?? ApiServer.Server.GameBinaryVersion };
			server.Start(Port);
		}

		public void Stop()
		{
			server?.Stop();
			server = null;
		}

		public void Dispose() => Stop();
	}

	public static class Harness
	{
		static StringWriter log = new StringWriter();
		// What the game printed in-process since the last Fresh or Restart.
		public static string Log => log.ToString();
		static string data;

		// The repository (found from this file), where run/ looks for Assets/Resources when built elsewhere.
		public static readonly string Repo = Path.GetFullPath(Path.Combine(Here(), "..", ".."));
		static string Here([CallerFilePath] string path = "") => Path.GetDirectoryName(path);
		// The data folders of this test run, removed when it ends.
		static readonly string temp = Directory.CreateTempSubdirectory("game-tests-").FullName;

		static Harness()
		{
			Environment.CurrentDirectory = Repo;
			AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(temp, true); } catch (Exception) { } };
		}

		public static string NewDataFolder() => Directory.CreateDirectory(Path.Combine(temp, Guid.NewGuid().ToString("N"))).FullName;

		public static string Run(string server, string dataFolder, params string[] commands)
		{
			var psi = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
				WorkingDirectory = Repo
			};
			foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "run.dll"), "--server", server, "--data", dataFolder, "--log", "Warn" })
				psi.ArgumentList.Add(a);
			using (var p = Process.Start(psi))
			{
				var output = p.StandardOutput.ReadToEndAsync();
				var errors = p.StandardError.ReadToEndAsync();
				foreach (string c in commands)
					p.StandardInput.WriteLine(c);
				p.StandardInput.WriteLine("quit");
				p.StandardInput.Close();
				if (!p.WaitForExit(120000))
				{
					p.Kill(true);
					throw new TimeoutException("run/ did not end: " + output.Result);
				}
				return output.Result + errors.Result;
			}
		}

		public static string Fresh(string server)
		{
			data = NewDataFolder();
			return Restart(server);
		}

		public static string Restart(string server)
		{
			Host.Reset();
			log = new StringWriter();
			Console.SetOut(TextWriter.Synchronized(log));
			typeof(Storage).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(Storage).GetProperty("IsFirstTimeEver").SetValue(null, false);
			typeof(GALTARIO.Game.Service.PhotonPUN.IPhotonService).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			foreach (FieldInfo f in typeof(ServiceLocator).GetFields())
				f.SetValue(null, null);
			typeof(GALTARIO.Common.Model.SmartModel).GetField("_smartMap", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			GALTARIO.Game.Scene.MainMenuSceneLoader.VisualizationCounter = 0;
			Program.Configure(server, data, "Warn");
			return data;
		}
	}
}
