/*
 * Inserts a new event into the user's primary calendar and returns the id the API gave it. It
 * returns null when sign-in or the insert fails.
 */
using GoogleAPI.Objects;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using System;
using System.Threading.Tasks;
using SyraTor.GoogleAPI.Classes;
using Google.Apis.Services;
using SyraTor.GoogleAPI.GoogleResources;

namespace SyraTor.GoogleAPI.GoogleAPIClasses
{
    public class GoogleCalendarWriter
    {
        public async Task<string> Write(global::SyraTor.GoogleAPI.Objects.GoogleEvent googleEvent,Action<AuthenticationResponses> CallBack)
        {
            UserCredential cred = new GoogleCalendarAuthenticator().CreateOrGetUserCred(CallBack);
            // A failed sign-in, already reported through the callback, ends here without sending
            // any request.
            if (cred == null)
                return null;

            CalendarService service = new global::GoogleAPI.GoogleAPIClasses.GoogleCalendarServiceCreator().CreateService(cred);


            GoogleCalendarEventCreator eventCreator = new GoogleCalendarEventCreator();
            var newEvent = eventCreator.CreateEvent(googleEvent);
            try
            {
                // The target is always 'primary'; the GoogleEvent's CalendarId is not used.
                EventsResource.InsertRequest request = service.Events.Insert(newEvent, "primary");

                var insertedEvent = await request.ExecuteAsync();

                return insertedEvent.Id;
            }
            catch
            {
                // An insert failure is reported through the same callback as unknown_error, so
                // callers see it as an authentication response.
                CallBack?.Invoke(AuthenticationResponses.unknown_error);
                return null;
            }

        }
    }
}
