/*
 * Supplies the Base64 credential that Request places after "Basic ".
 */
namespace CalriRia.Authentication
{
    public interface IAuthenticator
    {
        string GetBase64EncodedAuthenticationString();
    }
}
