// Stand-in for the app's backend server, as a console program: Server [--https-port N] [--http-port N] [--data data.json]
using System;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int httpsPort = 0, httpPort = 0;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--https-port": httpsPort = int.Parse(args[i + 1]); break;
                    case "--http-port": httpPort = int.Parse(args[i + 1]); break;
                    case "--data": data = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown argument " + args[i]); Environment.Exit(2); break;
                }
            }
            using var host = ServerHost.Start(httpsPort, httpPort, data);
            Console.WriteLine("https-port " + host.HttpsPort);
            Console.WriteLine("http-port " + host.HttpPort);
            Console.WriteLine("config " + host.ConfigUrl + "c.txt");
            host.WaitForShutdown();
        }
    }
}
