/*
 * Takes one event through the Google Calendar wrapper classes for the signed-in account: write,
 * read back within the month, update, confirm the stored copy, delete, then list public holidays.
 * Each asynchronous call is waited for by blocking on Result.
 */
using System;
using System.Linq;
using SyraTor.GoogleAPI.GoogleAPIClasses;
using SyraTor.GoogleAPI.Objects;

// Signs in, writes an event, reads the month, updates and deletes the event and lists the
// holidays; GOOGLE_CALENDAR_BASE_URL points at the Calendar API.
class Program
{
    static void Main()
    {
        var credential = new GoogleCalendarAuthenticator().CreateOrGetUserCred(r => Console.WriteLine($"sign-in: {r}"));
        // A null credential means sign-in gave none, so nothing else can run.
        if (credential == null)
            return;

        var start = DateTime.Today.AddHours(10);
        var monthStart = new DateTime(start.Year, start.Month, 1);
        var written = new GoogleEvent("Therapy session", start, start.AddHours(1), "first session", "Room 2");
        // The returned id is kept on the event so that the update and the delete address the same
        // entry.
        written.GoogleEventId = new GoogleCalendarWriter().Write(written, r => Console.WriteLine($"write: {r}")).Result;
        Console.WriteLine($"written: {written.GoogleEventId}");

        foreach (var e in new GoogleCalendarReader().ReadEventsOfMonth(monthStart, monthStart.AddMonths(1)).Result)
            Console.WriteLine($"in the month: {e.Start:g}-{e.End:t} {e.Summary} ({e.CalendarId})");

        written.Summary = "Therapy session (moved)";
        written.Start = start.AddHours(2);
        written.End = start.AddHours(3);
        Console.WriteLine($"updated: {new GoogleCalendarEditEvent().UpdateEvent(written, null).Result}");
        // Single throws unless exactly one event with the written id is returned, so the update
        // must have replaced the event, not duplicated it.
        var updated = new GoogleCalendarReader().ReadEventsOfMonth(monthStart, monthStart.AddMonths(1), false).Result.Single(e => e.GoogleEventId == written.GoogleEventId);
        // Line breaks in the summary are printed as " / " to keep one line per event.
        Console.WriteLine($"stored now: {updated.Start:g} {updated.Summary.Replace("\n", " / ")}");

        // "primary" names the signed-in user's main calendar in the Calendar API.
        Console.WriteLine($"deleted: {new GoogleCalendarDeleteEvent().DeleteEvent("primary", written.GoogleEventId, null).Result}");

        // Holidays are read for two months from the month's first day.
        foreach (var holiday in new GoogleCalendarHolidays().GetHolidaysFromPublicCalendar(monthStart, monthStart.AddMonths(2)).Result)
            Console.WriteLine($"holiday: {holiday.Start:d} {holiday.Summary}");
    }
}
