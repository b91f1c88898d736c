/*
 * Event data asking for a control's state to change, identified by its index.
 */
using System;

namespace GarreVex.Windows
{
    public class RBBRequestStateChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves State false and ControlIndex 0.
        /// </summary>
        public RBBRequestStateChangeEventArgs() { }
        public RBBRequestStateChangeEventArgs(bool state, int index)
        {
            State = state;
            ControlIndex = index;
        }
        public bool State { get; private set; }
        public int ControlIndex { get; private set; }
    }
}
