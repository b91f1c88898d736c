using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GoogleAPI;
using Newtonsoft.Json.Linq;
using StandIns;
using SyraTor.GoogleAPI.GoogleAPIClasses;
using SyraTor.GoogleAPI.GoogleResources;
using SyraTor.GoogleAPI.Objects;
using Xunit;

namespace Libraries.Tests
{
    public class CalendarTests : IDisposable
    {
        readonly CalendarStandIn server = new CalendarStandIn(ConnectTests.FreePort(), "anna@example.org", "team@example.org");
        /// <summary>
        /// Collects every AuthenticationResponses value passed to the callbacks, so a test can use
        /// Assert.Single to require exactly one reported outcome.
        /// </summary>
        readonly List<AuthenticationResponses> responses = new List<AuthenticationResponses>();
        /// <summary>
        /// Fixed start of the event Write creates; the read test's month window contains it, and
        /// the event ends two hours later.
        /// </summary>
        readonly DateTime start = new DateTime(2026, 3, 10, 9, 0, 0);

        public CalendarTests()
        {
            Environment.SetEnvironmentVariable("GOOGLE_CALENDAR_BASE_URL", server.BaseUrl);
            CalendarStandIn.SignIn();
            // Static list shared by all reader instances; clearing it keeps calendars found by an
            // earlier test out of this one.
            GoogleCalendarReader.Calendars = null;
        }

        public void Dispose() => server.Dispose();

        /// <summary>
        /// Creates a two-hour event at start with location Room 1, reports outcomes into responses,
        /// and yields the id the writer returns.
        /// </summary>
        Task<string> Write(string summary) =>
            new GoogleCalendarWriter().Write(new GoogleEvent(summary, start, start.AddHours(2), "", "Room 1"), responses.Add);

        [Fact]
        public void SignInReusesStoredAccess()
        {
            Assert.True(GoogleCalendarResourceManager.IsCreditorAvailable);
            // After the constructor's sign-in, this must reuse the stored access, report success
            // exactly once and give a credential with a non-empty access token.
            var credential = new GoogleCalendarAuthenticator().CreateOrGetUserCred(responses.Add);
            Assert.Equal(AuthenticationResponses.success, Assert.Single(responses));
            Assert.False(string.IsNullOrEmpty(credential.Token.AccessToken));
        }

        [Fact]
        public async Task SignInAnewDropsStoredAccessAndFailsWithoutABrowser()
        {
            // Forcing a new sign-in with no browser available is expected to remove the stored
            // access rights and report unknown_error once, leaving CreateOrGetUserCred with
            // nothing to return.
            await new GoogleCalendarAuthenticator().CreateUserCred(responses.Add);
            Assert.False(GoogleCalendarResourceManager.IsCreditorAvailable);
            Assert.Equal(AuthenticationResponses.unknown_error, Assert.Single(responses));
            Assert.Null(new GoogleCalendarAuthenticator().CreateOrGetUserCred());
        }

        [Fact]
        public async Task WriteGivesTheNewEventsId()
        {
            var id = await Write("Session");
            var stored = server.Calendars["anna@example.org"].Single();
            Assert.Equal(id, (string)stored["id"]);
            Assert.Equal("kontakt@calendar.example", (string)stored["creator"]["email"]);
        }

        [Fact]
        public async Task ReadEventsOfMonthReadsEveryCalendarOrPrimaryOnly()
        {
            await Write("Session");
            // All-day events use date instead of dateTime; the second starts after the window's
            // end and must be filtered out.
            server.Calendars["team@example.org"].Add(JObject.Parse("{'id':'a','summary':'Offsite','start':{'date':'2026-03-20'},'end':{'date':'2026-03-21'}}"));
            server.Calendars["team@example.org"].Add(JObject.Parse("{'id':'b','summary':'Next month','start':{'date':'2026-04-02'},'end':{'date':'2026-04-03'}}"));

            var all = await new GoogleCalendarReader().ReadEventsOfMonth(new DateTime(2026, 3, 1), new DateTime(2026, 4, 1));
            Assert.Equal(new[] { "Offsite", "Session" }, all.Select(e => e.Summary).OrderBy(s => s));
            var offsite = all.Single(e => e.Summary == "Offsite");
            // All-day dates come back as midnight DateTime values, and each event carries the id
            // of the calendar it was read from.
            Assert.Equal((new DateTime(2026, 3, 20), new DateTime(2026, 3, 21), "team@example.org"), (offsite.Start, offsite.End, offsite.CalendarId));
            Assert.Equal(start.AddHours(2), all.Single(e => e.Summary == "Session").End);

            // Passing false limits reading to the primary calendar, so only the event made by
            // Write comes back.
            var primary = await new GoogleCalendarReader().ReadEventsOfMonth(new DateTime(2026, 3, 1), new DateTime(2026, 4, 1), false);
            Assert.Equal("Session", primary.Single().Summary);
            // A full read after the primary-only one still returns both events, so the false call
            // did not leave the static Calendars list narrowed.
            Assert.Equal(2, (await new GoogleCalendarReader().ReadEventsOfMonth(new DateTime(2026, 3, 1), new DateTime(2026, 4, 1))).Count);
        }

        [Fact]
        public async Task UpdateEventStoresSummaryWithLocation()
        {
            var id = await Write("Session");
            // This constructor also takes the id of the event to replace and a new location; the
            // end is left null.
            var changed = new GoogleEvent("Moved", start.AddDays(1), null, "", "primary", id, "Room 2");
            Assert.True(await new GoogleCalendarEditEvent().UpdateEvent(changed, responses.Add));
            // The stored summary is the new summary, a line break, then the location with the
            // prefix Ort:.
            Assert.Equal("Moved\nOrt: Room 2", (string)server.Calendars["anna@example.org"].Single()["summary"]);

            changed.GoogleEventId = "unknown";
            Assert.False(await new GoogleCalendarEditEvent().UpdateEvent(changed, responses.Add));
        }

        [Fact]
        public async Task DeleteEventRemovesIt()
        {
            var id = await Write("Session");
            Assert.True(await new GoogleCalendarDeleteEvent().DeleteEvent("primary", id, responses.Add));
            Assert.Empty(server.Calendars["anna@example.org"]);
            // Deleting the same id again returns false because the event is already gone.
            Assert.False(await new GoogleCalendarDeleteEvent().DeleteEvent("primary", id, responses.Add));
        }

        [Fact]
        public async Task HolidaysComeFromThePublicCalendarWithoutSignIn()
        {
            // Removing the stored access rights first shows the holiday lookup needs no sign-in.
            GoogleCalendarResourceManager.DeleteGoogleAccessRightsFile();
            var holidays = await new GoogleCalendarHolidays().GetHolidaysFromPublicCalendar(new DateTime(2026, 12, 1), new DateTime(2027, 1, 1));
            // Only the three holidays inside the window come back, in date order.
            Assert.Equal(new[] { "Mariä Empfängnis", "Christtag", "Stefanitag" }, holidays.Select(h => h.Summary));
            Assert.Equal(new DateTime(2026, 12, 25), holidays[1].Start);

            server.Dispose();
            await Assert.ThrowsAsync<GoogleException>(() => new GoogleCalendarHolidays().GetHolidaysFromPublicCalendar(new DateTime(2026, 12, 1), new DateTime(2027, 1, 1)));
        }
    }
}
