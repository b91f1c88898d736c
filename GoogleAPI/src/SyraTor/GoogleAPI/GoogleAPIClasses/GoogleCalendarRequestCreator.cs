/*
 * Builds the Calendar list requests for GoogleCalendarReader and GoogleCalendarHolidays; the
 * caller executes them.
 */
using GoogleAPI;
using Google.Apis.Calendar.v3;
using System;
using System.Collections.Generic;
using SyraTor.GoogleAPI.GoogleResources;

namespace SyraTor.GoogleAPI.GoogleAPIClasses
{
    class GoogleCalendarRequestCreator
    {
        public EventsResource.ListRequest GetRequest(CalendarService service, RequestTypes requestType)
        {
            // The default window runs from now to seven days later; called at noon on a Monday, it
            // covers events up to noon the following Monday.
            return GetRequest(service, requestType, DateTime.Now, DateTime.Now.AddDays(7));
        }
        public EventsResource.ListRequest GetRequest(CalendarService service, RequestTypes requestType,DateTime From,DateTime To,string calendarID = null)
        {
            EventsResource.ListRequest request = null;
            
            switch (requestType)
            {
                // Both list types build the same request. Recurring events are expanded into
                // single instances, deleted events are left out, and results are sorted by start
                // time, up to 2499 in one page. The API accepts start-time ordering only when
                // SingleEvents is true. A null calendarID means 'primary'.
                case RequestTypes.ListRequest:
                case RequestTypes.ListRequestByMonth:
                    request = service.Events.List(calendarID != null ? calendarID : "primary");
                    request.TimeMin = From;
                    request.TimeMax = To;
                    request.ShowDeleted = false;
                    request.SingleEvents = true;
                    request.MaxResults = 2499;
                    request.OrderBy = EventsResource.ListRequest.OrderByEnum.StartTime;
                    break;
                // Holidays always read a fixed calendar id, whatever calendarID is passed. The
                // request is capped at 50 results and has no ordering set.
                case RequestTypes.Holidays:
                    request = service.Events.List("de.austrian#holiday@group.v.calendar.google.com");

                    request.TimeMin = From;
                    request.TimeMax = To;
                    request.ShowDeleted = false;
                    request.SingleEvents = true;
                    request.MaxResults = 50;
                    break;
                // Any other type leaves request null, and null is returned.
                default:
                    break;
            }

            return request;
            

        }
    }
}
