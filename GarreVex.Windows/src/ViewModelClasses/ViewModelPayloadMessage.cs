/*
 * Message bundling a payload with the identifier of the target it is meant for.
 */
using System;

namespace GarreVex.Windows.ViewModelClasses
{
    public class ViewModelPayloadMessage : IViewModelMessage
    {
        public ViewModelPayloadMessage(object payload, string targetIdentifier)
        {
            this.Type = GetType();
            // Index 0 holds the identifier and index 1 the payload: (42, "x") gives { "x", 42 }.
            this.MessageContent = new object[] { targetIdentifier, payload };
        }

        public Type Type { get; set; }

        public object MessageContent { get; set; }
    }
}
