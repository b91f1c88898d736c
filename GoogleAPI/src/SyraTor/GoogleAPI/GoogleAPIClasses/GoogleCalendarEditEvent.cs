/*
 * Sends a full replacement of an existing event, identified by its CalendarId and GoogleEventId,
 * using the signed-in user's credential.
 */
using GoogleAPI;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Requests;
using System;
using System.Threading.Tasks;
using SyraTor.GoogleAPI.GoogleResources;
using GoogleEvent = SyraTor.GoogleAPI.Objects.GoogleEvent;

namespace SyraTor.GoogleAPI.GoogleAPIClasses
{
    public class GoogleCalendarEditEvent
    {
        public async Task<bool> UpdateEvent(GoogleEvent eventToUpdate, Action<AuthenticationResponses> AuthCallBack)
        {
            var cred = new GoogleCalendarAuthenticator().CreateOrGetUserCred(AuthCallBack);

            var service = new global::GoogleAPI.GoogleAPIClasses.GoogleCalendarServiceCreator().CreateService(cred);


            
            try
            {
                // The body sent is ToEvent's output, which carries only the start, end,
                // description and a summary with the location appended. Any failure of the request
                // returns false.
                await service.Events.Update(eventToUpdate.ToEvent(),eventToUpdate.CalendarId, eventToUpdate.GoogleEventId).ExecuteAsync();
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
