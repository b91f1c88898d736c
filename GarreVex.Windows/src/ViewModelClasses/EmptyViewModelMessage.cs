/*
 * Message whose type and content are both set by the caller and start null.
 */
using System;

namespace GarreVex.Windows.ViewModelClasses
{
    public class EmptyViewModelMessage : IViewModelMessage
    {
        public Type Type { get; set; }

        public object MessageContent { get; set; }
    }
}
