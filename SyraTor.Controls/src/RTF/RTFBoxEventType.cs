/*
 * Names four rich-text box events: focus gained, focus lost, selection changed and text changed.
 */
namespace SyraTor.Controls.RTF
{
    public enum RTFBoxEventType
    {
        GotFocus,
        LostFocus,
        SelectionChanged,
        TextChanged
    }
}
