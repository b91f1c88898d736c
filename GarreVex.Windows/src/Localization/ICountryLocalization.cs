/*
 * Describes one country's localization: its name and code, its VAT rate and display texts, and the
 * visibility of the base-free amount in the finance summary table.
 */
using System.Windows;

namespace GarreVex.Windows.Localization
{
    public interface ICountryLocalization
    {
        Visibility FinanceView_FinanceSummaryTable_BaseFreeAmountVisibility { get; }

        string CountryName { get; }
        string CountryCode { get; }

        string ValueAddedTaxText { get; }

        double Vat { get; }
        string NoVatText { get; }
    }
}
