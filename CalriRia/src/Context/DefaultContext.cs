using System;
using CalriRia.Authentication;

namespace CalriRia.Context
{
    /// <summary>
    /// The service's base address, or the one that the environment variable CALRIRIA_BASE_URL
    /// gives; the trailing slash keeps relative links appended after v1.
    /// </summary>
    public class DefaultContext : IContext
    {
        public DefaultContext(string userName, string password)
        {
            // Joined as user:password, the Basic auth form; a colon in the user name would split
            // it wrongly.
            Authenticator = new DefaultAuthenticator(userName + ":" + password);
        }

        public IAuthenticator Authenticator { get; private set; }

        public Uri GetBaseUrl()
        {
            return new Uri(Environment.GetEnvironmentVariable("CALRIRIA_BASE_URL") ?? "https://api.videosession.example/connect/v1/");
        }
    }
}
