// Stand-in for the music sites and the album service: console entry point. Starts the server on
// the port given as the first argument (0 = any free port) with the catalog beside the program.
using System;
using System.IO;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            string catalogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.xml");
            var server = new StandInServer(catalogPath);
            int bound = server.Start(port);
            Console.WriteLine("Stand-in listening on 127.0.0.1:" + bound);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
