/*
 * Holds the shared values the library uses, namely the OAuth scopes, application name, event
 * creator and encoded client secrets. It also defines the enums for request kinds and
 * authentication outcomes.
 */
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
namespace SyraTor.GoogleAPI.GoogleResources
{
    public static class GoogleResources
    {
        /// <summary>
        /// Recovers the client-secrets text for GoogleCalendarAuthenticator. Every '?', '.' and '_'
        /// is removed from Text, and the rest is Base64-decoded as UTF-8, written into a memory
        /// stream and rewound to the start. The writer is not disposed, because disposing it would
        /// close the stream; the caller owns the stream and disposes it.
        /// </summary>
        public static Stream GenerateStreamFromString()
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Replace(Text, @"[\?\._]", ""))));
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Read and write access to calendars, which insert, update and delete all need.
        /// </summary>
        public static string[] Scopes = { CalendarService.Scope.Calendar };
        public static string ApplicationName = "SyraTor IT OG";
        public static Event.CreatorData Creator = new Event.CreatorData() {Email="kontakt@calendar.example",DisplayName ="SyraTor" };
        public static string Text = "eyJpbnN0Y__WxsZWQiOnsiY2xp.ZW50X2lkIjoiMzE0MjI4MDI3Mzk4LWZp.aWExNWFyMGNu.amwwdGRm..bXVudGl0MmFvaGsydDd?tLmFwcHM.uZ29vZ2xldXNlcmNvbnRlbnQuY29tIiwicHJvamV.jdF9pZCI6InRoZXJhcHN5LWFwcCIsImF1dGhfdXJp.IjoiaHR0cHM6Ly9hY2NvdW50cy5nb29nbGUuY29tL28.vb2F1dGgyL2F1dGgiLCJ0b2tl.bl91cmkiOiJodHRwczovL29hdXRoMi5nb29nbGVhcGlz.LmNvbS90b2tlbiIsImF1dGhfcHJvdmlkZXJfeDUwOV9jZXJ0X3VybCI6Imh0dHBzOi8vd3d3Lmdv_b2dsZWFwaXMuY29tL29hdXRoMi92MS9jZXJ0cyIsImNsaWVudF.9zZWNyZXQiOiJHT0NTUFgtRV8wN1JmWmphVGJMU1lHOWF2TE05Wm81Mmtfay?IsInJlZGlyZWN0X3VyaXMiOlsiaHR0cDovL2xvY2F?saG9zdCJdfX0=";
    }
    public enum RequestTypes
    {
        ListRequest,
        ListRequestByMonth,
        Holidays
    }
    /// <summary>
    /// The outcome passed to the callbacks of the authenticator, writer, editor and deleter.
    /// </summary>
    public enum AuthenticationResponses
    {
        success,
        access_denied,
        unknown_error,
        disconnect_success
    }
}
