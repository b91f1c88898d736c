/*
 * Library-side event model that crosses the API boundary. FromEvent builds it from an API Event,
 * and ToEvent turns it back into one for updates. When no end is set, End falls back to one hour
 * after Start.
 */
using Google.Apis.Calendar.v3.Data;
using System;

namespace SyraTor.GoogleAPI.Objects
{
    public class GoogleEvent
    {
        public string Summary { get; set; }
        public DateTime? Start { get; set; }

        /// <summary>
        /// Backing field; End's getter treats null or DateTime.MinValue as unset. For example,
        /// Start 10:00 with no end reads as End 11:00, and with Start also null, End is null.
        /// </summary>
        DateTime? end;
        public DateTime? End {
            get
            {
                if(end != null && end != DateTime.MinValue)
                {
                    return end;
                }
                return Start != null ? Start.Value.AddHours(1) : (DateTime?)null;
            }
            set => end = value; }
        public string GoogleEventId { get; set; }
        
        public string CalendarId { get; set; }

        public string Location { get; set; }

        public string Description { get; set; }


        /// <summary>
        /// The shorter overloads target the 'primary' calendar with an empty GoogleEventId.
        /// </summary>
        public GoogleEvent(string summary, DateTime? start, DateTime? end,string description)
    :this(summary,start,end,description,"primary","")
        {
        }
        public GoogleEvent(string summary, DateTime? start, DateTime? end, string description, string location)
    : this(summary, start, end, description, "primary", "", location)
        {
        }

        /// <summary>
        /// Location defaults to empty, which GoogleCalendarEventCreator treats as no location.
        /// </summary>
        public GoogleEvent(string summary, DateTime? start, DateTime? end ,string description,string calendarId,string googleEventId,string location = "") {

            Summary = summary;
            Start = start;
            End = end;
            GoogleEventId = googleEventId;
            CalendarId = calendarId;
            Location = location;
            Description = description;
        }


        /// <summary>
        /// Location is appended to the summary after a line break and an 'Ort: ' label, even when
        /// it is empty, instead of being set as Location. End goes through its getter, so the
        /// one-hour default is what gets sent.
        /// </summary>
        internal Event ToEvent()
        {
            return new Event() { 
                Start = new EventDateTime() { DateTime = Start }, 
                End = new EventDateTime() { DateTime = End }, 
                Description = Description,
                Summary = Summary +
                "\n" +
                "Ort: " +
                Location };
        }
        /// <summary>
        /// For all-day events the API gives only date strings, which are parsed to midnight. Their
        /// end date is exclusive, so a one-day event on the 1st maps to a start at midnight on the
        /// 1st and an end at midnight on the 2nd.
        /// </summary>
        public static GoogleEvent FromEvent(Event e,string sourceCalendarId)
        {
            //DataTime.DateTime is null if it is an all day event

            DateTime? start = e.Start.DateTime != null ? e.Start.DateTime : DateTime.Parse(e.Start.Date);

            // A missing end stays null, and the End getter then substitutes Start plus one hour.
            DateTime? end = e.End.DateTime ?? (e.End.Date != null ? DateTime.Parse(e.End.Date) : (DateTime?)null);

            
            var googleEvent = new GoogleEvent(e.Summary, start, end, e.Description, sourceCalendarId, e.Id, e.Location);

            return googleEvent;

        }
    }
}
