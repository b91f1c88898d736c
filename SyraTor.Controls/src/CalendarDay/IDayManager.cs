/*
 * Operations a days manager performs on each day: adding, removing, clearing and counting items.
 */
using System.Windows.Controls;

namespace SyraTor.Controls.CalendarDay
{
    public interface IDayManager
    {
        void AddItem<T>(T item) where T : UserControl, IAdornerContent;

        void RemoveItem<T>(T item) where T : UserControl, IAdornerContent;

        void RemoveAll();

        int GetItemCount();
    }
}
