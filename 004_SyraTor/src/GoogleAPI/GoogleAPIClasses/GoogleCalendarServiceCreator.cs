using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Services;
using GoogleAPI;
using SyraTor.GoogleAPI.GoogleResources;

namespace GoogleAPI.GoogleAPIClasses
{
    public class GoogleCalendarServiceCreator
    {


        public CalendarService CreateService(UserCredential credentail)
        {
            return new CalendarService(new BaseClientService.Initializer
            {
                HttpClientInitializer = credentail,
                ApplicationName = GoogleResources.ApplicationName
            });
        }

        public CalendarService CreateService()
        {

            //CREATE CALENDAR SERVICE
            return new CalendarService(new BaseClientService.Initializer()
            {
                ApiKey = "YOUR_GOOGLE_API_KEY",
                ApplicationName = GoogleResources.ApplicationName
            });
        }

    }
}
