/*
 * Uses SyraTorConnectAPI with the first two command-line arguments to create an immediate call for
 * two clients, plan a call one day ahead and read the user, printing ids, statuses and one join
 * link per client.
 */
using System;
using System.Collections.Generic;
using CalriRia;

// Creates a call, plans one for tomorrow and reads the user; CALRIRIA_BASE_URL points at the server.
class Program
{
    static void Main(string[] args)
    {
        // Fewer than two arguments throws IndexOutOfRangeException here.
        var api = new SyraTorConnectAPI(args[0], args[1]);

        var call = api.CreateCall(new List<string> { "client-1", "client-2" });
        Console.WriteLine($"call {call.result} (status {call.status})");
        foreach (var link in call.links)
            Console.WriteLine($"  {link.clientId}: {link.link}");

        // Only the planned call is asynchronous; Result blocks until it finishes.
        var planned = api.CreatePlannedCallAsync(new List<string> { "client-3" }, DateTime.Now.AddDays(1)).Result;
        Console.WriteLine($"planned call {planned.result} (status {planned.status})");
        foreach (var link in planned.links)
            Console.WriteLine($"  {link.clientId}: {link.link}");

        var user = api.GetUser();
        Console.WriteLine($"user {user.email}, call id {user.callId} (status {user.status})");
    }
}
