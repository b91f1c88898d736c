/*
 * Converts an Events page from the API into the library's GoogleEvent objects, tagging each with
 * the calendar it came from. Both the reader and the holiday code go through it.
 */
using Google.Apis.Calendar.v3.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GoogleEvent = SyraTor.GoogleAPI.Objects.GoogleEvent;

namespace SyraTor.GoogleAPI.GoogleAPIClasses
{
    class GoogleCalendarEventsHandler
    {
        /// <summary>
        /// Wraps the list in an ObservableCollection so it can be bound directly.
        /// </summary>
        public ObservableCollection<GoogleEvent> HandleEvents(Events events, string calendarId)
        {
            return new ObservableCollection<GoogleEvent>(HandleEventsAsList(events, calendarId));
        }
        public List<GoogleEvent> HandleEventsAsList(Events events,string calendarId)
        {
            List<GoogleEvent> items = new List<GoogleEvent>();

            // A null or empty Items list yields an empty list, never null.
            if (events.Items != null && events.Items.Count > 0)
            {
                foreach (var eventItem in events.Items)
                {
                    var item = GoogleEvent.FromEvent(eventItem,calendarId);


                    items.Add(item);


                }
            }
            return items;
        }
    }
}
