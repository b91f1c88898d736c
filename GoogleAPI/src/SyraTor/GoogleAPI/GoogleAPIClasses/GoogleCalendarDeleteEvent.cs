/*
 * Deletes one event with the signed-in user's credential and reduces the outcome to a bool.
 */
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;

using System;
using System.Threading.Tasks;
using SyraTor.GoogleAPI.GoogleResources;

namespace SyraTor.GoogleAPI.GoogleAPIClasses
{
    public class GoogleCalendarDeleteEvent
    {
        /// <summary>
        /// The callback reports sign-in problems. Any failure of the delete request itself,
        /// whatever its cause, yields false rather than an exception.
        /// </summary>
        public async Task<bool> DeleteEvent(string CalendarId,string EventId,Action<AuthenticationResponses> AuthCallBack)
        {
            var cred = new GoogleCalendarAuthenticator().CreateOrGetUserCred(AuthCallBack);

            var service = new global::GoogleAPI.GoogleAPIClasses.GoogleCalendarServiceCreator().CreateService(cred);

          

            try
            {
                await service.Events.Delete(CalendarId, EventId).ExecuteAsync();
            }
            catch {
                return false;
            }
            return true;
        }
    }
}
