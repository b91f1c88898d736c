/*
 * Connects a formatting toolbar to WPF RichTextBox editors: each registered RTFBox raises events
 * here, and every event makes that box's RichTextControl the target of all later toolbar actions.
 * Selection changes flow one way, reading the selection's weight, style, decorations, alignment,
 * baseline and font back into bindable properties and raising change notifications. Button clicks
 * and property setters flow the other way, applying a value to the current selection or loading
 * and printing the whole document. Every action dereferences RichTextControl, so a registered box
 * must have raised an event first; IsToolbarEnabled exposes that state to bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SyraTor.Controls.RTF
{
    /// <summary>
    /// Interaction logic for RTFToolbar.xaml
    /// </summary>
    public partial class RTFToolbar : GarreVex.Windows.ObservableUserControl
    {
        /// <summary>
        /// Shared starting values for the selected font fields; the first selection change
        /// overwrites them with the selection's own values.
        /// </summary>
        private static string DefaultFontSize = "12";
        private static string DefaultFontType = "Segoe UI";
        /// <summary>
        /// Backing value of SelectedFontStyle; SelectionChanged writes it directly so that reading
        /// the selection does not go through the setter, which would reapply the font.
        /// </summary>
        private string selectedFontStyle = DefaultFontType;
        private string selectedFontSize = DefaultFontSize;
        /// <summary>
        /// These alignment flags only mirror the selection; their setters raise notifications but
        /// never change the document.
        /// </summary>
        private bool leftAligned;
        private bool rightAligned;
        private bool middleAligned;
        /// <summary>
        /// Backing values for IsSuperscript and IsSubscript, written directly by SelectionChanged
        /// because the public setters toggle the document's baseline.
        /// </summary>
        private bool isSuperscript;
        private bool isSubscript;

        public RTFToolbar()
        {
            InitializeComponent();
        }

        #region RTF BOX EVENT HANDLING
        /// <summary>
        /// Null until a registered box raises its first event, then always the box that raised the
        /// most recent event.
        /// </summary>
        public RichTextBox RichTextControl { get; set; }

        /// <summary>
        ///     RTFBox must register in Toolbar to receive Events or Change Event recipient per Connection
        /// </summary>
        /// <param name="rtfBox"></param>
        public void RegisterRichtTextBox(RTFBox rtfBox)
        {
            // The Contains check keeps registration idempotent: registering the same box twice
            // subscribes the handler once, so each of its events is handled exactly once.
            if (!rtfBoxes.Contains(rtfBox))
            {
                rtfBoxes.Add(rtfBox);
                rtfBox.RTFBoxEvent += SingleRTFBoxEvent;
            }
        }
        /// <summary>
        /// Registered boxes, consulted only by the duplicate check in RegisterRichtTextBox.
        /// </summary>
        private List<RTFBox> rtfBoxes = new List<RTFBox>();
        private void SingleRTFBoxEvent(object sender, RTFBoxEventArgs e)
        {
            // The target is switched before dispatching so SelectionChanged reads the selection of
            // the box that raised the event; the cast requires the sender to be an RTFBox.
            RichTextControl = ((RTFBox)sender).RichTextControl;
            // Raised on every event because the first one moves RichTextControl from null to a box
            // and so enables the toolbar.
            NotifyPropertyChanged(nameof(IsToolbarEnabled));
            switch (e.EventType)
            {
                case RTFBoxEventType.SelectionChanged:
                    SelectionChanged();
                    break;

                case RTFBoxEventType.GotFocus:
                case RTFBoxEventType.LostFocus:
                case RTFBoxEventType.TextChanged:
                    break;

                // Any event type without a case here throws, so a new RTFBoxEventType value needs
                // its own case.
                default:
                    throw new ArgumentException($"Missing EventType implementation of type {e.GetType()}.{e.EventType}");
            }
        }

        /// <summary>
        /// Requires RichTextControl to be set; read on every formatting setter.
        /// </summary>
        private TextSelection CurrentSelection => RichTextControl.Selection;

        /// <summary> Draw the toolbar as disabled. functions to use and change the state</summary>
        public bool IsToolbarEnabled => RichTextControl != null;

        public void FocusEditor()
        {
            RichTextControl.Focus();
        }

        #endregion
        #region ToolBarOben Button Clicks

        private void ToolStripButtonOpen_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.FileName = "";
            dlg.DefaultExt = ".rtf";
            // Both extensions are offered; a .txt file is loaded as plain text, any other as RTF.
            dlg.Filter = "Text Dokumente (*.rtf, *.txt) | *.rtf; *.txt;";

            if (dlg.ShowDialog() == true)
            {
                string filename = dlg.FileName;
                // The file is checked again after the dialog, so a path that no longer exists is
                // ignored without a message.
                if (System.IO.File.Exists(filename))
                {
                    // The range spans the whole document, so loading into it replaces all existing
                    // content rather than inserting at the caret.
                    var textRange = new TextRange(RichTextControl.Document.ContentStart, RichTextControl.Document.ContentEnd);
                    try
                    {
                        using (var fStream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            // Only UnauthorizedAccessException is caught and shown; other stream
                            // or format errors leave this handler uncaught.
                            textRange.Load(fStream, System.IO.Path.GetExtension(filename).Equals(".txt", StringComparison.OrdinalIgnoreCase) ? DataFormats.Text : DataFormats.Rtf);
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        MessageBox.Show("Auf die Datei " + filename + " konnte nicht zugegriffen werden.", "Fehler");
                    }
                }
            }
        }
        private void ToolStripButtonPrint_Click(object sender, RoutedEventArgs e)
        {
            var pDialog = new PrintDialog();
            pDialog.PageRangeSelection = PageRangeSelection.AllPages;
            pDialog.UserPageRangeEnabled = true;
            if (pDialog.ShowDialog() == true)
            {
                // Convert Rich TextBox content into XPS
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // The content is copied through a XAML stream into a new FlowDocument, so the
                    // editor's own document is not the one handed to the print paginator.
                    TextRange r = new TextRange(RichTextControl.Document.ContentStart, RichTextControl.Document.ContentEnd);
                    r.Save(ms, DataFormats.Xaml);
                    // The stream is rewound after Save, otherwise Load would start reading at its
                    // end.
                    ms.Position = 0;

                    var fDocument = new FlowDocument();
                    TextRange rTo = new TextRange(fDocument.ContentStart, fDocument.ContentEnd);
                    rTo.Load(ms, DataFormats.Xaml);
                    pDialog.PrintDocument((fDocument as IDocumentPaginatorSource).DocumentPaginator, "Printing Richtextbox Content");
                }
            }
        }
        private void ToolStripButtonStrikeout_Click(object sender, RoutedEventArgs e)
        {
            TextRange range = new TextRange(RichTextControl.Selection.Start, RichTextControl.Selection.End);
            object strikeout = RichTextControl.Selection.GetPropertyValue(Inline.TextDecorationsProperty);

            // GetPropertyValue returns UnsetValue when the selection mixes decorations; that case
            // applies strikethrough to all of it. Otherwise a selection equal to Strikethrough
            // gets an empty collection, and any other value, including underline, is replaced by
            // Strikethrough.
            if (strikeout != DependencyProperty.UnsetValue)
            {
                TextDecorationCollection td = strikeout as TextDecorationCollection;
                if (td == null || !td.Equals(TextDecorations.Strikethrough))
                    td = TextDecorations.Strikethrough;
                else
                {
                    // An empty collection removes every decoration from the range, not just
                    // strikethrough.
                    td = new TextDecorationCollection();
                }
                range.ApplyPropertyValue(Inline.TextDecorationsProperty, td);
            }
            else
            {
                range.ApplyPropertyValue(Inline.TextDecorationsProperty, TextDecorations.Strikethrough);
            }
        }
        private void ToolStripButtonTextcolor_Click(object sender, RoutedEventArgs e)
        {
            System.Console.WriteLine("Color Selector not ready");
        }
        private void ToolStripButtonBackcolor_Click(object sender, RoutedEventArgs e)
        {
            System.Console.WriteLine("Color Selector not ready");
        }
        private void ToolStripButtonSubscript_Click(object sender, RoutedEventArgs e)
        {
            // Toggles by the current value: Subscript becomes Baseline and anything else,
            // Superscript and a mixed selection included, becomes Subscript.
            var baselineAlignment = RichTextControl.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty) as BaselineAlignment? == BaselineAlignment.Subscript ? BaselineAlignment.Baseline : BaselineAlignment.Subscript;
            RichTextControl.Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, baselineAlignment);
        }
        private void ToolStripButtonSuperscript_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle as for subscript: Superscript becomes Baseline, any other baseline
            // becomes Superscript.
            var baselineAlignment = RichTextControl.Selection.GetPropertyValue(Inline.BaselineAlignmentProperty) as BaselineAlignment? == BaselineAlignment.Superscript ? BaselineAlignment.Baseline : BaselineAlignment.Superscript;
            RichTextControl.Selection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, baselineAlignment);
        }
        #endregion
        public string SelectedFontStyle
        {
            get { return selectedFontStyle; }
            set
            {
                selectedFontStyle = value;
                // SelectionChanged stores the ToString of the property value, which is the
                // UnsetValue text for a mixed-font selection; if that text returns through this
                // setter it is kept for display but not applied.
                if (value != null && value != DependencyProperty.UnsetValue.ToString())
                {
                    CurrentSelection.ApplyPropertyValue(Control.FontFamilyProperty, value);
                }
                NotifyPropertyChanged(nameof(SelectedFontStyle));
            }
        }
        public string SelectedFontSize
        {
            get { return selectedFontSize; }
            set
            {
                selectedFontSize = value;
                if (value != null && value != DependencyProperty.UnsetValue.ToString())
                {
                    CurrentSelection.ApplyPropertyValue(Control.FontSizeProperty, value);
                    // Focus goes back to the editor after a size change so typing continues in the
                    // text; the font-family setter does not do this.
                    FocusEditor();
                }
                NotifyPropertyChanged(nameof(SelectedFontSize));
            }
        }

        #region Bold/Italic/Strikethrough/Underline
        /// <summary>
        /// Plain auto-properties without notification; SelectionChanged sets all four and then
        /// raises their notifications together. Setting them from outside changes nothing in the
        /// document.
        /// </summary>
        public bool IsBold { get; set; }
        public bool IsItalic { get; set; }
        public bool IsStrikeThrough { get; set; }
        public bool IsUnderline { get; set; }

        private void UpdateSelectionFontStyleControls()
        {
            NotifyPropertyChanged(nameof(IsBold));
            NotifyPropertyChanged(nameof(IsItalic));
            NotifyPropertyChanged(nameof(IsStrikeThrough));
            NotifyPropertyChanged(nameof(IsUnderline));
        }
        #endregion
        #region Left/Middle/Right Align
        public bool LeftAligned
        {
            get => leftAligned;
            set
            {
                leftAligned = value;
                NotifyPropertyChanged(nameof(LeftAligned));
            }
        }

        public bool RightAligned
        {
            get => rightAligned;
            set
            {
                rightAligned = value;
                NotifyPropertyChanged(nameof(RightAligned));
            }
        }

        public bool MiddleAligned
        {
            get => middleAligned;
            set
            {
                middleAligned = value;
                NotifyPropertyChanged(nameof(MiddleAligned));
            }
        }

        public bool IsSuperscript
        {
            get => isSuperscript;
            set
            {
                isSuperscript = value;
                // The assigned value is applied: true gives Superscript, false Baseline.
                var baselineAlignment = value ? BaselineAlignment.Superscript : BaselineAlignment.Baseline;
                CurrentSelection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, baselineAlignment);
                NotifyPropertyChanged(nameof(IsSuperscript));
            }
        }

        public bool IsSubscript
        {
            get => isSubscript;
            set
            {
                isSubscript = value;
                // Same as IsSuperscript, for Subscript.
                var baselineAlignment = value ? BaselineAlignment.Subscript : BaselineAlignment.Baseline;
                CurrentSelection.ApplyPropertyValue(Inline.BaselineAlignmentProperty, baselineAlignment);
                NotifyPropertyChanged(nameof(IsSubscript));
            }
        }
        #endregion
        private void SelectionChanged()
        {
            var selectionTextRange = new TextRange(RichTextControl.Selection.Start, RichTextControl.Selection.End);
            // String comparison: a selection with mixed weights yields UnsetValue, whose text is
            // not "Bold", so IsBold is false. IsItalic works the same way.
            IsBold = selectionTextRange.GetPropertyValue(Control.FontWeightProperty).ToString() == "Bold";
            IsItalic = selectionTextRange.GetPropertyValue(Control.FontStyleProperty).ToString() == "Italic";
            // Both comparisons use == on object, that is reference comparison against the
            // TextDecorations collections.
            IsStrikeThrough = selectionTextRange.GetPropertyValue(Inline.TextDecorationsProperty) == TextDecorations.Strikethrough;
            IsUnderline = selectionTextRange.GetPropertyValue(Inline.TextDecorationsProperty) == TextDecorations.Underline;
            UpdateSelectionFontStyleControls();
            // The alignment is read once per flag; a mixed-alignment selection matches none of the
            // three texts, so all three end up false.
            LeftAligned = selectionTextRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).ToString() == "Left";
            MiddleAligned = selectionTextRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).ToString() == "Center";
            RightAligned = selectionTextRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).ToString() == "Right";

            //If selected text is subscript set the boolean IsSubscript according
            object baselineProperty = selectionTextRange.GetPropertyValue(Inline.BaselineAlignmentProperty);
            // For a mixed-baseline selection both flags keep their previous values.
            if (baselineProperty != DependencyProperty.UnsetValue)
            {
                BaselineAlignment selectedBaselineAlignement = (BaselineAlignment)baselineProperty;
                // Backing fields are written instead of the properties, because the public setters
                // would toggle the selection's baseline while it is only being read.
                isSubscript = selectedBaselineAlignement == BaselineAlignment.Subscript;
                NotifyPropertyChanged(nameof(IsSubscript));
                isSuperscript = selectedBaselineAlignement == BaselineAlignment.Superscript;
                NotifyPropertyChanged(nameof(IsSuperscript));
            }

            // Backing fields are written directly, bypassing setters that would apply the value
            // back to the selection and move focus; the notifications after them update the bound
            // controls.
            selectedFontStyle = selectionTextRange.GetPropertyValue(FlowDocument.FontFamilyProperty).ToString();
            selectedFontSize = selectionTextRange.GetPropertyValue(FlowDocument.FontSizeProperty).ToString();
            NotifyPropertyChanged(nameof(this.SelectedFontSize));
            NotifyPropertyChanged(nameof(this.SelectedFontStyle));
        }
        #region DependencyProperties
        /// <summary>
        /// Styling values registered with defaults of 15, black, white and gray, stored through the
        /// dependency-property system so they support binding.
        /// </summary>
        public int UIFontSize
        {
            get { return (int)GetValue(UIFontSizeProperty); }
            set { SetValue(UIFontSizeProperty, value); }
        }
        public static readonly DependencyProperty UIFontSizeProperty =
            DependencyProperty.Register("UIFontSize", typeof(int), typeof(RTFToolbar), new PropertyMetadata(15));

        public SolidColorBrush UIForeground
        {
            get { return (SolidColorBrush)GetValue(UIForegroundProperty); }
            set { SetValue(UIForegroundProperty, value); }
        }
        public static readonly DependencyProperty UIForegroundProperty =
            DependencyProperty.Register("UIForeground", typeof(SolidColorBrush), typeof(RTFToolbar), new PropertyMetadata(Brushes.Black));

        public SolidColorBrush BackGroundBrush
        {
            get { return (SolidColorBrush)GetValue(BackGroundBrushProperty); }
            set { SetValue(BackGroundBrushProperty, value); }
        }
        public static readonly DependencyProperty BackGroundBrushProperty =
            DependencyProperty.Register("BackGroundBrush", typeof(SolidColorBrush), typeof(RTFToolbar), new PropertyMetadata(Brushes.White));

        public SolidColorBrush CustomBorderBrush
        {
            get { return (SolidColorBrush)GetValue(CustomBorderBrushProperty); }
            set { SetValue(CustomBorderBrushProperty, value); }
        }
        public static readonly DependencyProperty CustomBorderBrushProperty =
            DependencyProperty.Register("CustomBorderBrush", typeof(SolidColorBrush), typeof(RTFToolbar), new PropertyMetadata(Brushes.Gray));

        #endregion
        #region ColorSelector
        private void ChangeFontColorClicked(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms ColorDialog; its System.Drawing color is copied channel by
            // channel into a WPF color, so A=255, R=200, G=0, B=0 becomes the same opaque red
            // brush.
            System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
                TextRange range = new TextRange(RichTextControl.Selection.Start, RichTextControl.Selection.End);
                // Applied to the current selection only; an empty selection gives an empty range.
                range.ApplyPropertyValue(TextBlock.ForegroundProperty, new SolidColorBrush(color));
            }
        }

        private void ChangeFontBackgroundColorClicked(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
                TextRange range = new TextRange(RichTextControl.Selection.Start, RichTextControl.Selection.End);
                // Same conversion as the font colour, but the brush is set as the range's
                // background.
                range.ApplyPropertyValue(TextBlock.BackgroundProperty, new SolidColorBrush(color));
            }
        }
        #endregion
    }
}
