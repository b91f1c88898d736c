// Stand-in for the SyraTor Connect video-call REST API, which no machine here reaches: a small
// HTTP server on 127.0.0.1 that answers the requests CalriRia sends (POST call, POST plannedcalls,
// GET user), checking the Basic authorization against the user and password it was started with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace StandIns
{
    public class ConnectStandIn : IDisposable
    {
        class CallBody
        {
            public List<string> clientIds { get; set; }
            public long? plannedTimeUnix { get; set; }
        }

        readonly HttpListener listener = new HttpListener();
        readonly string user;
        readonly string expectedAuthorization;
        readonly string userCallId = Guid.NewGuid().ToString("N");

        /// <summary>Every call made, by id, with its planned time (null for an immediate call).</summary>
        public Dictionary<string, long?> Calls { get; } = new Dictionary<string, long?>();
        public string BaseUrl { get; }

        public ConnectStandIn(int port, string user, string password)
        {
            this.user = user;
            expectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            BaseUrl = $"http://127.0.0.1:{port}/connect/v1/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            var json = new JavaScriptSerializer();
            var request = context.Request;
            var route = request.HttpMethod + " " + request.Url.AbsolutePath.Substring(new Uri(BaseUrl).AbsolutePath.Length);
            object reply;
            int status = 200;
            if (request.Headers["Authorization"] != expectedAuthorization)
            {
                status = 401;
                reply = new { status, code = 401, message = "Wrong user name or password" };
            }
            else if (route == "GET user")
            {
                reply = new { status, code = 0, message = "OK", email = user, callId = userCallId };
            }
            else if (route == "POST call" || route == "POST plannedcalls")
            {
                var body = json.Deserialize<CallBody>(new StreamReader(request.InputStream).ReadToEnd());
                if (body?.clientIds == null || (route == "POST plannedcalls") != body.plannedTimeUnix.HasValue)
                {
                    status = 400;
                    reply = new { status, code = 400, message = "clientIds are required, plannedTimeUnix for a planned call only" };
                }
                else
                {
                    var callId = Guid.NewGuid().ToString("N");
                    lock (Calls)
                        Calls[callId] = body.plannedTimeUnix;
                    var links = body.clientIds.Select(id => new { clientId = id, link = $"{BaseUrl}join/{callId}?client={Uri.EscapeDataString(id)}" }).ToList();
                    reply = new { status, code = 0, message = "OK", result = callId, links };
                }
            }
            else
            {
                status = 404;
                reply = new { status, code = 404, message = "Unknown request " + route };
            }
            var bytes = Encoding.UTF8.GetBytes(json.Serialize(reply));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
