// Stand-in for the design cloud server: starts the replacement on 127.0.0.1 and serves until stopped.
using System;

namespace CloudServer
{
    public static class Program
    {
        /// <summary>CloudServer.exe [port]  (default 5780); Ctrl+C or Enter stops it.</summary>
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5780;
            using (var server = new DesignCloudServer(port))
            {
                server.Start();
                Console.WriteLine("Design cloud replacement listening on " + server.Address);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; server.Stop(); };
                while (server.Running)
                {
                    if (!Console.IsInputRedirected && Console.KeyAvailable && Console.ReadKey(true).Key == ConsoleKey.Enter)
                        break;
                    System.Threading.Thread.Sleep(200);
                }
            }
            return 0;
        }
    }
}
