/*
 * Supplies Request with credentials and the base address for relative links.
 */
using System;
using CalriRia.Authentication;

namespace CalriRia.Context
{
    public interface IContext
    {
        IAuthenticator Authenticator { get; }

        Uri GetBaseUrl();
    }
}
