/*
 * Gets the OAuth user credential that the calendar operations run with. It reads the client
 * secrets from GoogleResources and stores tokens under the hidden folder from Paths. When no
 * stored token exists, the broker asks the user to sign in; otherwise it loads the stored token.
 * The outcome goes to an optional callback as an AuthenticationResponses value, and any failure
 * returns null instead of throwing.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SyraTor.GoogleAPI.Classes;
using SyraTor.GoogleAPI.GoogleResources;

namespace SyraTor.GoogleAPI.GoogleAPIClasses
{
    public class GoogleCalendarAuthenticator
    {
        public UserCredential CreateOrGetUserCred(Action<AuthenticationResponses> CallBack = null)
        {
            
            UserCredential userCredential;
            

            string credPath;
            using (Stream stream = GoogleResources.GoogleResources.GenerateStreamFromString())
            {

                credPath = Paths.LocalAhtenticatorFile;

                // The folder is created and marked hidden before the broker runs. Passing true to
                // FileDataStore makes it use credPath as given, rather than a folder under the
                // application data directory.
                if (!Directory.Exists(Paths.LocalAuthenticatorDirectory))
                {
                    DirectoryInfo dir =Directory.CreateDirectory(Paths.LocalAuthenticatorDirectory);

                    dir.Attributes= FileAttributes.Hidden | FileAttributes.Directory;

                    
                }


                try
                {
                    // .Result blocks the calling thread until authorization finishes. Errors
                    // arrive wrapped in an AggregateException, which is why the catch looks at
                    // InnerException first.
                    userCredential = GoogleWebAuthorizationBroker.AuthorizeAsync(
                    GoogleClientSecrets.FromStream(stream).Secrets,
                    GoogleResources.GoogleResources.Scopes,
                    "user",
                    CancellationToken.None,
                    new FileDataStore(credPath, true),null
                    ).Result;

                }
                catch (Exception ex)
                {
                    // An access_denied text in the message, which the OAuth flow reports when
                    // consent is refused, is reported separately from every other failure.
                    if ((ex.InnerException ?? ex).Message.Contains("access_denied"))
                    {
                        if (CallBack != null)
                            CallBack(AuthenticationResponses.access_denied);
                    }
                    else
                    {
                        if (CallBack != null)
                            CallBack(AuthenticationResponses.unknown_error);
                    }
                    return null;
                }
                if (CallBack != null)
                    CallBack(AuthenticationResponses.success);


                
            }
            return userCredential;
        }
        /// <summary>
        /// Forces a new sign-in. The stored token folder is deleted first, so CreateOrGetUserCred
        /// cannot load a token and must authorize afresh. Both steps run on a pool thread, which
        /// keeps the blocking wait off the caller's thread; the credential is dropped, and only the
        /// callback reports the result.
        /// </summary>
        public async Task CreateUserCred(Action<AuthenticationResponses> CallBack)
        {
            await Task.Run(() => {
                GoogleCalendarResourceManager.DeleteGoogleAccessRightsFile();
                CreateOrGetUserCred(CallBack);
                    });
        }
    }
}
