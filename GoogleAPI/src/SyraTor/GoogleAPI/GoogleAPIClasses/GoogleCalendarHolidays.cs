/*
 * Reads holiday events between two dates from a fixed public calendar and returns them as
 * GoogleEvent objects. It uses the API-key service, so no user sign-in is needed. Failures are
 * turned into a GoogleException.
 */
using GoogleAPI;
using Google.Apis.Calendar.v3.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using SyraTor.GoogleAPI.GoogleResources;
using GoogleEvent = SyraTor.GoogleAPI.Objects.GoogleEvent;

namespace SyraTor.GoogleAPI.GoogleAPIClasses
{
    public class GoogleCalendarHolidays
    {

        
        public async Task<ObservableCollection<GoogleEvent>> GetHolidaysFromPublicCalendar(DateTime MinDate, DateTime MaxDate)
        {
            var service = new global::GoogleAPI.GoogleAPIClasses.GoogleCalendarServiceCreator().CreateService();
            var request = new GoogleCalendarRequestCreator().GetRequest(service, RequestTypes.Holidays, MinDate, MaxDate);

            try
            {// List events.
                Events events = await request.ExecuteAsync();

                // request.CalendarId is the fixed holiday calendar id set by
                // GoogleCalendarRequestCreator, so each event is tagged with that id.
                return new GoogleCalendarEventsHandler().HandleEvents(events,request.CalendarId);
                
            }
            catch (Exception ex)
            {
                if(ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message))
                {
                    if (ex.InnerException.Message.Contains("resolved") || ex.InnerException.Message.Contains("aufgelöst"))
                    {
                        if (ex.InnerException.Message.Contains("www.googleapis.com"))
                        {
                            throw new GoogleException(ExceptionType.NoInternetConnection);
                        }
                        
                    }
                }


                // Every other failure, including one with no inner exception, becomes Unknown, and
                // the original exception is not attached.
                throw new GoogleException(ExceptionType.Unknown);
                
            }
        }
    }
}
