// Starts the stand-ins of the servers that no machine here reaches; see README.md.
using System;
using System.Threading;

namespace StandIns
{
    static class Program
    {
        static void Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "connect" when args.Length == 4:
                    var connect = new ConnectStandIn(int.Parse(args[1]), args[2], args[3]);
                    Console.WriteLine("SyraTor Connect stand-in at " + connect.BaseUrl);
                    break;
                default:
                    Console.Error.WriteLine("usage: StandIns.exe connect PORT USER PASSWORD");
                    Environment.Exit(2);
                    break;
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
