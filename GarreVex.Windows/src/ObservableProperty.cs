/*
 * Marker attribute with no members, allowed several times per property and inherited.
 */
using System;

namespace GarreVex.Windows
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class ObservableProperty : Attribute
    {
    }
}
