// Stand-in for the game's PHP web back end: the console program.
//   dotnet run --project stubs/WebServer -- --port 8080 --secret S [--settings FILE] [--feed FILE]
// Prints the root URL and one line per request. Console commands:
//   close PLANETID [DELAY]   the planet's next GetCommands.php poll answers a close command
//   maintenance on|off       the sign-in answers ShowServerMaintenance
//   version N                clients below version N are told to upgrade
//   quit
using System;
using System.Threading;

namespace WebServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            string secret = "", settings = null, feed = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--secret": secret = args[i + 1]; break;
                    case "--settings": settings = args[i + 1]; break;
                    case "--feed": feed = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            Server server = Server.Start(port, secret, settings, feed);
            server.Log = Console.WriteLine;
            Console.WriteLine("Web back end stand-in: " + server.Url);
            while (true)
            {
                string line = Console.ReadLine();
                if (line == null) { Thread.Sleep(Timeout.Infinite); }
                string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                int n;
                if (w[0] == "quit") { server.Stop(); return 0; }
                else if (w[0] == "close" && w.Length >= 2 && int.TryParse(w[1], out n))
                {
                    int delay = w.Length >= 3 && int.TryParse(w[2], out int d) ? d : -1;
                    Console.WriteLine(server.SetCloseCommand(n, delay) ? "close queued for planet " + n : "no planet " + n);
                }
                else if (w[0] == "maintenance" && w.Length >= 2)
                {
                    lock (server.Sync) server.Settings.Maintenance = w[1] == "on";
                    Console.WriteLine("maintenance " + (server.Settings.Maintenance ? "on" : "off"));
                }
                else if (w[0] == "version" && w.Length >= 2 && int.TryParse(w[1], out n))
                {
                    lock (server.Sync) server.Settings.CurrentVersion = n;
                    Console.WriteLine("current version " + n);
                }
                else Console.WriteLine("commands: close PLANETID [DELAY] | maintenance on|off | version N | quit");
            }
        }
    }
}
