using System;

namespace SyraTor.Controls.RTF
{
    /// <summary>
    /// Tells the toolbar which event of an RTFBox happened.
    /// </summary>
    public class RTFBoxEventArgs : EventArgs
    {
        public RTFBoxEventArgs(RTFBoxEventType eventType)
        {
            EventType = eventType;
        }

        public RTFBoxEventType EventType { get; private set; }
    }
}
