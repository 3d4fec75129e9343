// Stand-in for the race data feed server: runs RacecastFeedServer from the command line.
// Usage: dotnet run --project stubs/RacecastFeed -- <port> <race script> [speed]
using System;
using System.Globalization;
using System.Threading;

namespace RacecastFeed
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: RacecastFeed <port> <race script> [speed]");
                return 1;
            }
            int port = int.Parse(args[0], CultureInfo.InvariantCulture);
            double speed = args.Length > 2 ? double.Parse(args[2], CultureInfo.InvariantCulture) : 1.0;

            var server = new RacecastFeedServer(port, RaceScript.Load(args[1]), speed);
            server.Start();
            Console.WriteLine("RacecastFeed listening on 127.0.0.1:{0}, script {1}, speed {2}; Ctrl+C stops it.", server.Port, args[1], speed);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
