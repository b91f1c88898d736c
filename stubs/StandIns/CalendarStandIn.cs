// Stand-in for the Google Calendar v3 REST API, which no machine here reaches: a small HTTP server
// on 127.0.0.1 that answers the requests Google.Apis.Calendar.v3 sends for the calendar list and
// for listing, inserting, updating and deleting events. A bearer token must be the one that the
// sign-in stand-in stored; a request with only an API key may read the public holiday calendar,
// whose events come from holidays.json beside this program. SignIn stands in for Google's sign-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Util.Store;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyraTor.GoogleAPI.Classes;

namespace StandIns
{
    public class CalendarStandIn : IDisposable
    {
        public const string HolidayCalendar = "de.austrian#holiday@group.v.calendar.google.com";
        static readonly JsonSerializerSettings KeepDatesAsText = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, List<JObject>> calendars = new Dictionary<string, List<JObject>>();
        readonly string user;

        /// <summary>The events of each calendar, by calendar id.</summary>
        public IReadOnlyDictionary<string, List<JObject>> Calendars => calendars;

        public string BaseUrl { get; }

        /// <summary>The user's own calendar has the user's address as id; others may be added.</summary>
        public CalendarStandIn(int port, string user, params string[] otherCalendars)
        {
            this.user = user;
            foreach (var id in otherCalendars.Concat(new[] { user }))
                calendars[id] = new List<JObject>();
            var holidays = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "holidays.json");
            calendars[HolidayCalendar] = JsonConvert.DeserializeObject<List<JObject>>(File.ReadAllText(holidays), KeepDatesAsText);
            BaseUrl = $"http://127.0.0.1:{port}/calendar/v3/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Stores a new access token where the Google sign-in keeps it, as a finished sign-in would.</summary>
        public static void SignIn()
        {
            var token = new TokenResponse
            {
                AccessToken = Guid.NewGuid().ToString("N"),
                TokenType = "Bearer",
                ExpiresInSeconds = 3600,
                RefreshToken = Guid.NewGuid().ToString("N"),
                IssuedUtc = DateTime.UtcNow
            };
            new FileDataStore(Paths.LocalAhtenticatorFile, true).StoreAsync("user", token).Wait();
        }

        static string StoredToken()
        {
            try { return new FileDataStore(Paths.LocalAhtenticatorFile, true).GetAsync<TokenResponse>("user").Result?.AccessToken; }
            catch { return null; }
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch { return; }
                try { Answer(context); }
                catch (Exception e) { Reply(context, 500, Error(500, e.Message)); }
            }
        }

        static JObject Error(int code, string message) => new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } };

        static DateTimeOffset When(JToken time) =>
            DateTimeOffset.Parse((string)(time?["dateTime"] ?? time?["date"]), CultureInfo.InvariantCulture);

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.RawUrl.Split('?')[0].Substring(new Uri(BaseUrl).AbsolutePath.Length);
            var segments = path.Split('/').Select(Uri.UnescapeDataString).ToArray();
            var token = StoredToken();
            var signedIn = token != null && request.Headers["Authorization"] == "Bearer " + token;
            var method = request.HttpMethod;

            if (path == "users/me/calendarList" && method == "GET")
            {
                if (!signedIn) { Reply(context, 401, Error(401, "Login Required")); return; }
                var items = calendars.Keys.Where(id => id != HolidayCalendar)
                    .Select(id => new JObject { ["kind"] = "calendar#calendarListEntry", ["id"] = id, ["summary"] = id, ["primary"] = id == user });
                Reply(context, 200, new JObject { ["kind"] = "calendar#calendarList", ["items"] = new JArray(items) });
                return;
            }
            if (segments.Length < 3 || segments[0] != "calendars" || segments[2] != "events" || segments.Length > 4)
            {
                Reply(context, 404, Error(404, "Not Found"));
                return;
            }
            var calendarId = segments[1] == "primary" ? user : segments[1];
            // Here an API key can read only the holiday calendar; the real Calendar API lets an
            // API key read any public calendar.
            var byKey = request.QueryString["key"] != null && calendarId == HolidayCalendar && method == "GET";
            if (!signedIn && !byKey) { Reply(context, 401, Error(401, "Login Required")); return; }
            if (!calendars.TryGetValue(calendarId, out var events)) { Reply(context, 404, Error(404, "Not Found")); return; }

            lock (events)
            {
                var eventId = segments.Length == 4 ? segments[3] : null;
                var existing = events.FindIndex(e => (string)e["id"] == eventId);
                if (method == "GET" && eventId == null)
                {
                    var query = request.QueryString;
                    IEnumerable<JObject> found = events.Where(e =>
                        (query["timeMin"] == null || When(e["end"] ?? e["start"]) > DateTimeOffset.Parse(query["timeMin"], CultureInfo.InvariantCulture)) &&
                        (query["timeMax"] == null || When(e["start"]) < DateTimeOffset.Parse(query["timeMax"], CultureInfo.InvariantCulture)));
                    // Sorts whenever orderBy=startTime is sent, while the Calendar API rejects
                    // that order unless singleEvents=true is also given.
                    if (query["orderBy"] == "startTime")
                        found = found.OrderBy(e => When(e["start"]));
                    // Here maxResults cuts the list and no nextPageToken is returned; the Calendar
                    // API treats maxResults as a page size and offers further pages through
                    // nextPageToken.
                    if (query["maxResults"] != null)
                        found = found.Take(int.Parse(query["maxResults"]));
                    Reply(context, 200, new JObject { ["kind"] = "calendar#events", ["summary"] = calendarId, ["items"] = new JArray(found) });
                }
                else if (method == "POST" && eventId == null)
                {
                    var created = ReadBody(request);
                    // Only an id is added to an inserted event; the Calendar API also fills fields
                    // such as etag, status, htmlLink, created and updated.
                    created["id"] = Guid.NewGuid().ToString("N");
                    events.Add(created);
                    Reply(context, 200, created);
                }
                else if ((method == "PUT" || method == "DELETE") && existing < 0)
                {
                    Reply(context, 404, Error(404, "Not Found"));
                }
                else if (method == "PUT")
                {
                    var updated = ReadBody(request);
                    updated["id"] = eventId;
                    events[existing] = updated;
                    Reply(context, 200, updated);
                }
                else if (method == "DELETE")
                {
                    events.RemoveAt(existing);
                    Reply(context, 204, null);
                }
                else
                {
                    Reply(context, 405, Error(405, "Method Not Allowed"));
                }
            }
        }

        /// <summary>The client library sends its bodies gzip-compressed.</summary>
        static JObject ReadBody(HttpListenerRequest request)
        {
            var body = request.Headers["Content-Encoding"] == "gzip" ? new GZipStream(request.InputStream, CompressionMode.Decompress) : request.InputStream;
            return JsonConvert.DeserializeObject<JObject>(new StreamReader(body).ReadToEnd(), KeepDatesAsText);
        }

        static void Reply(HttpListenerContext context, int status, JObject body)
        {
            context.Response.StatusCode = status;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                context.Response.ContentType = "application/json; charset=UTF-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
