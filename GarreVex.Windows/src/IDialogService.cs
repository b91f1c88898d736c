/*
 * Registers which IDialog view type pairs with a view model type, then shows a dialog for a view
 * model and returns its nullable result.
 */
using System.Windows;

namespace GarreVex.Windows
{
    public interface IDialogService
    {
        void Register<TViewModel, TView>() where TViewModel : IDialogRequestClose where TView : IDialog;
        bool? ShowDialog<TViewModel>(TViewModel viewModel) where TViewModel : IDialogRequestClose;
    }
}
