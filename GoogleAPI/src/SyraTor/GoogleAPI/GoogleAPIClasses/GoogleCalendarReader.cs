/*
 * Reads the signed-in user's events for a date range, either from every calendar on their list or
 * from the primary one only, and merges them into one collection. After the first successful
 * listing, the calendar ids are cached in the static Calendars property, which all instances
 * share, so later reads skip the list call. Calendars are queried one after another, and a failure
 * on any of them stops the whole read with a GoogleException.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GoogleAPI;
using System.Collections.ObjectModel;
using SyraTor.GoogleAPI.GoogleResources;
using GoogleEvent = SyraTor.GoogleAPI.Objects.GoogleEvent;

namespace SyraTor.GoogleAPI.GoogleAPIClasses
{
    public class GoogleCalendarReader
    {
        /// <summary>
        /// Static cache of calendar ids. It stays null until a listing succeeds, and this class
        /// does not refresh it afterwards.
        /// </summary>
        public static List<string> Calendars { get; set; }


        public void ReadEvents()
        {


        }

        public async Task<ObservableCollection<GoogleEvent>> ReadEventsOfMonth(DateTime MinDate,DateTime MaxDate, bool readAllCalendars = true)
        {

            // No callback is passed here, so a failed sign-in gives a null credential without any
            // report.
            UserCredential userCred = new GoogleCalendarAuthenticator().CreateOrGetUserCred();

            CalendarService service = new global::GoogleAPI.GoogleAPIClasses.GoogleCalendarServiceCreator().CreateService(userCred);
            List<string> calendarIds = null;

            // There are three cases. With readAllCalendars set and no cache, the calendars are
            // listed once. With readAllCalendars set and a cache present, the cache is reused.
            // With readAllCalendars false, only 'primary' is read and the cache is left alone.
            if (Calendars == null & readAllCalendars)
            {

                try
                {
                    var calendars = await service.CalendarList.List().ExecuteAsync();
                    if (calendars != null)
                    {
                        Calendars = calendars.Items.Select(x => x.Id).ToList();
                        

                    }
                    
                }
                catch(Exception ex)
                {
                    // ThrowCustomGoogleExceptionBasedOnException always throws, so a failed
                    // listing never reaches the loop.
                    ThrowCustomGoogleExceptionBasedOnException(ex);
                }
            }
            else if (!readAllCalendars)
            {
                calendarIds = new List<string> { "primary" };
            }

            List<GoogleEvent> eventList = new List<GoogleEvent>();
            GoogleCalendarEventsHandler eventHandler = new GoogleCalendarEventsHandler();
            // calendarIds is set only in the primary-only case; otherwise the cached list drives
            // the loop. For example, with a cache of [a, b] and readAllCalendars true, the events
            // of a are appended first and then those of b, each group in start-time order.
            foreach (string calendarId in calendarIds ?? Calendars)
            {
                Console.WriteLine(calendarId);
                var request = new GoogleCalendarRequestCreator().GetRequest(service, RequestTypes.ListRequestByMonth, MinDate, MaxDate, calendarId);

                try
                {// List events.
                    Events events = await request.ExecuteAsync();
                    
                    eventList.AddRange(eventHandler.HandleEventsAsList(events,calendarId));



                }
                catch (Exception ex)
                {
                    ThrowCustomGoogleExceptionBasedOnException(ex);
                }
            }
            return new ObservableCollection<GoogleEvent>(eventList);

        }

        private void ThrowCustomGoogleExceptionBasedOnException(Exception ex)
        {
            if (ex.InnerException != null && ex.InnerException.Message != null)
            {
                if (ex.InnerException.Message.Contains("resolved") || ex.InnerException.Message.Contains("aufgelöst"))
                {
                    if (ex.InnerException.Message.Contains("www.googleapis.com"))
                    {
                        throw new GoogleException(ExceptionType.NoInternetConnection);
                    }
                }
            }


            throw new GoogleException(ExceptionType.Unknown);

        }
      
    }
}
