/*
 * Exercises the call API client against a local ConnectStandIn server, reached through the
 * CALRIRIA_BASE_URL environment variable set in the constructor. Each test creates calls or reads
 * the user, then checks both the reply and the server's Calls dictionary, which maps each created
 * call id to its planned time. FreePort is shared with the calendar tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CalriRia;
using StandIns;
using Xunit;

namespace Libraries.Tests
{
    public class ConnectTests : IDisposable
    {
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        readonly ConnectStandIn server = new ConnectStandIn(FreePort(), "anna@example.org", "pässwort");
        readonly SyraTorConnectAPI api = new SyraTorConnectAPI("anna@example.org", "pässwort");

        public ConnectTests()
        {
            Environment.SetEnvironmentVariable("CALRIRIA_BASE_URL", server.BaseUrl);
        }

        public void Dispose() => server.Dispose();

        [Fact]
        public void CreateCallGivesOneLinkPerClient()
        {
            var reply = api.CreateCall(new List<string> { "a", "b" });
            Assert.Equal(200, reply.status);
            Assert.Equal(new[] { "a", "b" }, reply.links.Select(l => l.clientId));
            // Every link must contain the call id returned in result.
            Assert.All(reply.links, l => Assert.Contains(reply.result, l.link));
            Assert.Null(server.Calls[reply.result]);
        }

        [Fact]
        public async Task PlannedCallCarriesThePlannedTime()
        {
            var time = DateTime.Now.AddDays(2);
            var reply = await api.CreatePlannedCallAsync(new List<string> { "c" }, time);
            Assert.Equal("c", reply.links.Single().clientId);
            // The planned time travels as Unix seconds; new DateTimeOffset(time) applies the
            // machine's local offset, so both sides describe the same instant.
            Assert.Equal(new DateTimeOffset(time).ToUnixTimeSeconds(), server.Calls[reply.result]);
        }

        [Fact]
        public async Task GetUserGivesEmailAndCallId()
        {
            var user = await api.GetUserAsync();
            Assert.Equal("anna@example.org", user.email);
            Assert.False(string.IsNullOrEmpty(user.callId));
        }

        [Fact]
        public void InvalidCallsAreRefusedBeforeAnyRequest()
        {
            // Five clients, a repeated client id and a time in the past each throw
            // ArgumentException, and the empty Calls dictionary shows no request reached the
            // server.
            Assert.Throws<ArgumentException>(() => api.CreateCall(new List<string> { "1", "2", "3", "4", "5" }));
            Assert.Throws<ArgumentException>(() => api.CreateCall(new List<string> { "1", "1" }));
            Assert.Throws<ArgumentException>(() => api.CreatePlannedCall(new List<string> { "1" }, DateTime.Now.AddMinutes(-1)));
            Assert.Empty(server.Calls);
        }

        [Fact]
        public void WrongCredentialsAndUnparsableRepliesAreReported()
        {
            // A wrong password yields status 401 and no email rather than an exception.
            var reply = new SyraTorConnectAPI("anna@example.org", "p?sswort").GetUser();
            Assert.Equal(401, reply.status);
            Assert.Null(reply.email);

            // With the base path moved off the API path, the reply is no longer the expected JSON
            // and the client throws with not parsable json in the message.
            Environment.SetEnvironmentVariable("CALRIRIA_BASE_URL", server.BaseUrl.Replace("connect/v1/", "elsewhere/"));
            var error = Assert.ThrowsAny<Exception>(() => api.GetUser());
            Assert.Contains("not parsable json", error.Message);
        }
    }
}
