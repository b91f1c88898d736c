/*
 * Keeps a Base64 credential in a read-only SecureString and returns it as plain text for an HTTP
 * Basic authorization header.
 */
using System;
using System.Net;
using System.Security;
using System.Text;

namespace CalriRia.Authentication
{
    public class DefaultAuthenticator : IAuthenticator
    {
        public DefaultAuthenticator(string authenticationString, bool isBase64Encoded = false)
        {
            string tempSecuredAuthenticationString = "";
            if(isBase64Encoded)
            {
                tempSecuredAuthenticationString = authenticationString;
            }
            else
            {
                // Plain input is UTF-8 encoded and then Base64 encoded, so "a:b" becomes "YTpi";
                // with isBase64Encoded true, the text is stored unchanged.
                tempSecuredAuthenticationString = Convert.ToBase64String(Encoding.UTF8.GetBytes(authenticationString));
            }

            securedAuthenticationString = new SecureString();

            foreach (char c in tempSecuredAuthenticationString)
            {
                securedAuthenticationString.AppendChar(c);
            }

            // Once the string is read-only, any later change to it throws.
            securedAuthenticationString.MakeReadOnly();
        }

        private SecureString securedAuthenticationString;
        public string GetBase64EncodedAuthenticationString()
        {
            if(securedAuthenticationString != null)
            {
                // NetworkCredential copies the secure contents into an ordinary string.
                return new NetworkCredential(string.Empty, securedAuthenticationString).Password;
            }
            else
            {
                return null;
            }
        }
    }
}
