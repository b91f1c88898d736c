/*
 * Lets an implementer raise ChangeStateRequested, carrying RBBRequestStateChangeEventArgs.
 */
using System;

namespace GarreVex.Windows
{
    public interface IRBBRequestStateChange
    {
        event EventHandler<RBBRequestStateChangeEventArgs> ChangeStateRequested;
    }
}
