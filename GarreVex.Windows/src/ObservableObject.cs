using System.ComponentModel;
using System.Runtime.CompilerServices;
using GarreVex.Windows.Localization;

namespace GarreVex.Windows
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged and keeps the country set by Localization.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        protected static ICountryLocalization CountryLocalization { get; private set; }

        public static void SetCountyLocalization(ICountryLocalization country)
        {
            CountryLocalization = country;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
