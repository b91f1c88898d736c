/*
 * Lets an implementer raise ChangeRequested, carrying ChangeTabRequestEventArgs.
 */
using System;

namespace GarreVex.Windows
{
    public interface IChangeTabRequest
    {
        event EventHandler<ChangeTabRequestEventArgs> ChangeRequested;
    }
}
