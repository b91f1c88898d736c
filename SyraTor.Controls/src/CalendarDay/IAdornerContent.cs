/*
 * Contract for content hosted in a day: an identifier that keys it, reports of start and end
 * changes, a manipulation flag and a change-request callback.
 */
using System;

namespace SyraTor.Controls.CalendarDay
{
    public interface IAdornerContent
    {
        string GetIdentifier();

        void ReportChange(double currentStart, double currentEnd);

        void ReportFinalChange(double currentStart, double currentEnd);

        bool GetManipulationAllowed();

        Action<double, double> RequestChange { get; set; }
    }
}
