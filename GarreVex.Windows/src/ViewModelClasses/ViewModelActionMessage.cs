/*
 * Message carrying an Action<IChildViewModel> as object content, which receivers must cast back.
 */
using System;

namespace GarreVex.Windows.ViewModelClasses
{
    public class ViewModelActionMessage : IViewModelMessage
    {
        public ViewModelActionMessage(Action<IChildViewModel> action)
        {
            // This records the runtime type, so a derived class reports itself.
            Type = GetType();
            MessageContent = action;
        }

        public object MessageContent { get; set; }

        public Type Type { get; set; }
    }
}
