/*
 * Event data carrying the name of a requested tab; the parameterless constructor leaves TabName
 * null.
 */
using System;

namespace GarreVex.Windows
{
    public class ChangeTabRequestEventArgs:EventArgs
    {
        public ChangeTabRequestEventArgs()
        {

        }
        public ChangeTabRequestEventArgs(string tabName)
        {
            TabName = tabName;
        }
        public string TabName { get; private set; }
    }
}
