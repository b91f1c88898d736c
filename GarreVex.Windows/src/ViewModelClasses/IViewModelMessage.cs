/*
 * A message between view models, holding a System.Type and a content object, both settable.
 */
using System;

namespace GarreVex.Windows.ViewModelClasses
{
    public interface IViewModelMessage
    {
        System.Type Type { get; set; }
        object MessageContent { get; set; }
    }
}
