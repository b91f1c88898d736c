/*
 * Lets an implementer raise a CloseRequested event carrying plain EventArgs.
 */
using System;

namespace GarreVex.Windows.CustomInterfaces
{
    public interface IRequestClose
    {
        event EventHandler<EventArgs> CloseRequested;
    }
}
