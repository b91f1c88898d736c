/*
 * Gives WPF user controls PropertyChanged notification for bindings and a country localization
 * held in a static property, so one SetCountyLocalization call reaches every subclass instance at
 * once.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using GarreVex.Windows.Localization;

namespace GarreVex.Windows
{
    /// <summary>
    /// Base of the user controls: raises PropertyChanged and keeps the country set by Localization.
    /// </summary>
    public class ObservableUserControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Static storage belongs to ObservableUserControl alone and is separate from
        /// ObservableObject's own property, so each base class needs its own SetCountyLocalization
        /// call.
        /// </summary>
        protected static ICountryLocalization CountryLocalization { get; private set; }

        public static void SetCountyLocalization(ICountryLocalization country)
        {
            CountryLocalization = country;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
