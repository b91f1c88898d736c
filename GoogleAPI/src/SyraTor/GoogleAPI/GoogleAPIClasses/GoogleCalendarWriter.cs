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
            if (cred == null)
                return null;

            CalendarService service = new global::GoogleAPI.GoogleAPIClasses.GoogleCalendarServiceCreator().CreateService(cred);


            GoogleCalendarEventCreator eventCreator = new GoogleCalendarEventCreator();
            var t = eventCreator.CreateEvent(googleEvent);
            try
            {
                EventsResource.InsertRequest request = service.Events.Insert(t, "primary");

                var r = await request.ExecuteAsync();

                return r.Id;
            }
            catch
            {
                CallBack?.Invoke(AuthenticationResponses.unknown_error);
                return null;
            }

        }
    }
}
