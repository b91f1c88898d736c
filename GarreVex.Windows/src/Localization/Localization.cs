/*
 * Sets the app-wide country localization and hands it to the observable base classes.
 */
using System.Windows;

namespace GarreVex.Windows.Localization
{
    public static class Localization
    {
        public static void SetLocalization(ICountryLocalization country)
        {
            // A null argument is ignored, and any earlier localization and flag stay as they were.
            if (country == null)
            {
                return;
            }

            ObservableObject.SetCountyLocalization(country);
            ObservableUserControl.SetCountyLocalization(country);

            LocalizationIsSet = true;
            Country = country;
        }

        public static ICountryLocalization Country { get; private set; }

        /// <summary>
        /// This has a public setter, so it can differ from whether Country is actually set.
        /// </summary>
        public static bool LocalizationIsSet { get; set; }
    }
}
