// Starts the stand-ins of the servers that no machine here reaches; see README.md.
using System;
using System.Linq;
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
                case "calendar" when args.Length >= 3:
                    var calendar = new CalendarStandIn(int.Parse(args[1]), args[2], args.Skip(3).ToArray());
                    Console.WriteLine("Google Calendar stand-in at " + calendar.BaseUrl);
                    break;
                case "signin" when args.Length == 1:
                    CalendarStandIn.SignIn();
                    Console.WriteLine("stored a Google access token");
                    return;
                default:
                    Console.Error.WriteLine("usage: StandIns.exe connect PORT USER PASSWORD | calendar PORT USER [CALENDAR...] | signin");
                    Environment.Exit(2);
                    break;
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
