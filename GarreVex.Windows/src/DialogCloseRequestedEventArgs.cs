/*
 * Event data for a dialog close request. A null result means the dialog closes without setting
 * one.
 */
using System;

namespace GarreVex.Windows
{
    public class DialogCloseRequestedEventArgs:EventArgs
    {
        public DialogCloseRequestedEventArgs(bool? dialogResult)
        {
            DialogResult = dialogResult;
        }
        public bool? DialogResult { get; private set; }
    }
}
