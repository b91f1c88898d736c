/*
 * Turns a library GoogleEvent into the Calendar API Event that GoogleCalendarWriter inserts,
 * copying the summary, times and description and stamping the shared creator.
 */
using SyraTor.GoogleAPI.Objects;
using Google.Apis.Calendar.v3.Data;
using SyraTor.GoogleAPI.GoogleResources;
using System;

namespace GoogleAPI.Objects
{
    public class GoogleCalendarEventCreator
    {
        public Event CreateEvent(GoogleEvent googleEvent)
        {
            Event _event = new Event()
            {
                Summary = googleEvent.Summary,
                Start = new EventDateTime() { DateTime = googleEvent.Start },
                End = new EventDateTime() { DateTime = googleEvent.End },
                Description = googleEvent.Description,
                Creator = GoogleResources.Creator
            };
            // When Location is null or empty it stays unset on the API event, so no blank location
            // field is sent.
            if (!string.IsNullOrEmpty(googleEvent.Location))
            {
                _event.Location = googleEvent.Location;
            }
            return _event;
        }
    }
}
