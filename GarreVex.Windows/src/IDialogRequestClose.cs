/*
 * Lets a view model raise CloseRequested, carrying DialogCloseRequestedEventArgs.
 */
using System;

namespace GarreVex.Windows
{
    public interface IDialogRequestClose
    {
        event EventHandler<DialogCloseRequestedEventArgs> CloseRequested;
    }
}
