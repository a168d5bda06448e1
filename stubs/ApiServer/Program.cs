// Stand-in for the game's API server: the console start (settings from the command line, else the environment).
using System;
using System.Threading;

namespace ApiServer
{
    static class Program
    {
        static string Option(string[] args, string name, string env, string fallback)
        {
            int i = Array.IndexOf(args, name);
            if (i >= 0 && i + 1 < args.Length) return args[i + 1];
            return Environment.GetEnvironmentVariable(env) ?? fallback;
        }

        static void Main(string[] args)
        {
            var server = new Server();
            server.LatestBinaryVersion = Option(args, "--latest", "API_LATEST_VERSION", Server.GameBinaryVersion);
            server.Start(int.Parse(Option(args, "--port", "API_PORT", "5080")));
            Console.WriteLine("API server on http://127.0.0.1:" + server.Port + "/ (latest binary version " + server.LatestBinaryVersion + "); Ctrl+C stops it");
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.Wait();
            server.Stop();
        }
    }
}
