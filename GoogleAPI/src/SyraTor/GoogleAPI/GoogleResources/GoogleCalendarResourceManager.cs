/*
 * Manages the Google authorization stored on disk. Deleting it forces the next CreateOrGetUserCred
 * to sign in again, and IsCreditorAvailable tells whether any stored token file exists.
 */
using SyraTor.GoogleAPI.Classes;
using System;
using System.IO;
using System.Linq;

namespace SyraTor.GoogleAPI.GoogleResources
{
    public static class GoogleCalendarResourceManager
    {
        public static void DeleteGoogleAccessRightsFile()
        {
            try
            {
                if (Directory.Exists(Paths.LocalAuthenticatorDirectory))
                {
                    // The folder is deleted only if it holds at least one file at any depth; an
                    // empty folder stays. Any IO error is swallowed, so a failed delete goes
                    // unnoticed.
                    if (Directory.GetFiles(Paths.LocalAuthenticatorDirectory, "*.*", SearchOption.AllDirectories).Count() > 0)
                    {
                        Directory.Delete(Paths.LocalAuthenticatorDirectory + @"\", true);
                    }
                }
            }
            catch { }
        }
        public static bool IsCreditorAvailable
        {
            get
            {
                if (Directory.Exists(Paths.LocalAuthenticatorDirectory))
                {
                    // True only when the folder exists and contains a file at any depth; the
                    // contents of the files are not checked.
                    if (Directory.GetFiles(Paths.LocalAuthenticatorDirectory, "*.*", SearchOption.AllDirectories).Count() > 0) return true;
                    else return false;
                }
                else
                {
                    //notExistDir
                    return false;
                }
            }
        }
    }

   
}
