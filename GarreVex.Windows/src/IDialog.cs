/*
 * Lists what a dialog window exposes: data context, result, owner window, Close and ShowDialog.
 */
using System.Windows;

namespace GarreVex.Windows
{
    public interface IDialog
    {
        object DataContext {get;set;}
        bool? DialogResult {get;set; }
        void Close();
        bool? ShowDialog();

        Window Owner { get; set; }
    }
}
