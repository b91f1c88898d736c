/*
 * Builds the chain of local folders under the user's local application data where the stored
 * Google authorization lives. Each property is concatenated onto the one before it, so changing
 * SyraTorFolder moves every path below it.
 */
using System;

namespace SyraTor.GoogleAPI.Classes
{
    public static class Paths
    {


        public static string SyraTorFolder
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\SyraTor\";
            }
        }

        public static string Assets
        {
            get
            {
                return SyraTorFolder +
                    @"Assets\";
            }
        }
        public static string LocalAuthenticatorDirectory
        {
            get
            {
                // Assets already ends in a backslash, so the token folder sits directly inside
                // Assets under a dot-prefixed name.
                return Assets + ".GoogleAssets";
            }

        }
        public static string LocalAhtenticatorFile
        {
            get
            {
                return LocalAuthenticatorDirectory + @"\googleCalendar.json";
            }
        }

        
    }
}
