/*
 * Pairs a diff string with its date. The empty constructor leaves CrushedDiff null and DiffDate at
 * DateTime.MinValue.
 */
using System;

namespace GarreVex.Windows.DataBaseObjects
{
    public class DatedDiff
    {
        public DatedDiff() { }

        public DatedDiff(string crushedDiff, DateTime diffDate)
        {
            CrushedDiff = crushedDiff;
            DiffDate = diffDate;
        }

        public string CrushedDiff { get; set; }

        public DateTime DiffDate { get; set; }
    }
}
