/*
 * Builds Calendar API service objects for the rest of the library. One overload authorizes
 * requests with a user's OAuth credential, and the other uses a fixed API key for data that needs
 * no sign-in. Both set the shared application name and the BaseUri override, which is read from
 * the environment each time a service is built.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Services;
using GoogleAPI;
using SyraTor.GoogleAPI.GoogleResources;

namespace GoogleAPI.GoogleAPIClasses
{
    public class GoogleCalendarServiceCreator
    {
        /// <summary>
        /// The Calendar API address that the environment variable GOOGLE_CALENDAR_BASE_URL gives;
        /// unset (null), the library's own address stays.
        /// </summary>
        static string BaseUri => System.Environment.GetEnvironmentVariable("GOOGLE_CALENDAR_BASE_URL");


        public CalendarService CreateService(UserCredential credential)
        {
            return new CalendarService(new BaseClientService.Initializer
            {
                HttpClientInitializer = credential,
                ApplicationName = GoogleResources.ApplicationName,
                BaseUri = BaseUri
            });
        }

        /// <summary>
        /// Key-based service; GoogleCalendarHolidays uses it to read a public calendar without
        /// asking the user to sign in.
        /// </summary>
        public CalendarService CreateService()
        {

            //CREATE CALENDAR SERVICE
            return new CalendarService(new BaseClientService.Initializer()
            {
                ApiKey = "YOUR_GOOGLE_API_KEY",
                ApplicationName = GoogleResources.ApplicationName,
                BaseUri = BaseUri
            });
        }

    }
}
