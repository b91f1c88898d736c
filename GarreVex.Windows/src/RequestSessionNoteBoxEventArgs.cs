/*
 * Event data carrying a session of any type. It is null when the parameterless constructor is
 * used.
 */
using System;

namespace GarreVex.Windows
{
    public class RequestSessionNoteBoxEventArgs : EventArgs
    {
        public RequestSessionNoteBoxEventArgs() { }
        public RequestSessionNoteBoxEventArgs(object session)
        {
            Session = session;
        }

        /// <summary>
        /// The public field and the property share one value.
        /// </summary>
        public object session;
        public object Session{ get => session; set => session = value; }
    }
}
