// Stand-in for the platform's servers (sign-in, platform REST back end, geometry back end, Stargate hub): the console start.
using System;
using System.Threading;

namespace BackendStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3 || !int.TryParse(args[0], out var port))
            {
                Console.WriteLine("usage: BackendStandIn.exe <port> <user> <password>");
                return 1;
            }
            var server = StandInServer.Start(port, args[1], args[2]);
            Console.WriteLine($"BackendStandIn: sign-in, platform, geometry back end and Stargate hub on {server.BaseUrl} for user {args[1]} (id {server.SignIn.UserId})");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
