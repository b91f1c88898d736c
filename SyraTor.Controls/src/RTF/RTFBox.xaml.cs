using System;
using System.Windows;
using System.Windows.Controls;

namespace SyraTor.Controls.RTF
{
    /// <summary>
    /// Interaction logic for RTFBox.xaml: a rich-text editor that reports its events to the
    /// RTFToolbar it is registered with.
    /// </summary>
    public partial class RTFBox : UserControl
    {
        public RTFBox()
        {
            InitializeComponent();
        }

        public event EventHandler<RTFBoxEventArgs> RTFBoxEvent;

        private void Report(RTFBoxEventType eventType)
        {
            RTFBoxEvent?.Invoke(this, new RTFBoxEventArgs(eventType));
        }

        private void BoxGotFocus(object sender, RoutedEventArgs e) => Report(RTFBoxEventType.GotFocus);

        private void BoxLostFocus(object sender, RoutedEventArgs e) => Report(RTFBoxEventType.LostFocus);

        private void BoxSelectionChanged(object sender, RoutedEventArgs e) => Report(RTFBoxEventType.SelectionChanged);

        private void BoxTextChanged(object sender, TextChangedEventArgs e) => Report(RTFBoxEventType.TextChanged);
    }
}
