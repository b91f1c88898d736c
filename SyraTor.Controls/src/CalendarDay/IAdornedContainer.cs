/*
 * Declares the size, location, width and offset updates for adorned containers.
 */
namespace SyraTor.Controls.CalendarDay
{
    public interface IAdornedContainer
    {
        void UpdateSizeAndLocation();

        void SetWidthAndOffset();
    }
}
