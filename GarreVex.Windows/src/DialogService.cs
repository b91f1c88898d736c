/*
 * Maps view model types to dialog view types and shows a registered view modally for a given view
 * model. The view closes when that view model raises CloseRequested.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace GarreVex.Windows
{
    public class DialogService : IDialogService
    {
        public Window owner;
        public DialogService(Window owner)
        {
            this.owner = owner;
            Mappings = new Dictionary<Type, Type>();
        }

        public IDictionary<Type, Type> Mappings { get; }

        public void Register<TViewModel, TView>()
            where TViewModel : IDialogRequestClose
            where TView : IDialog
        {
            // Each view model type can map to only one view, and a second registration throws.
            if (Mappings.ContainsKey(typeof(TViewModel)))
            {
                throw new ArgumentException("View Model already registered");
            }

            Mappings.Add(typeof(TViewModel), typeof(TView));
        }

        public bool? ShowDialog<TViewModel>(TViewModel viewModel)
            where TViewModel : IDialogRequestClose
        {
            // The lookup uses the generic argument, not the runtime type of viewModel. An
            // unregistered type makes the dictionary indexer throw, and the view type needs a
            // public parameterless constructor.
            Type viewType = Mappings[typeof(TViewModel)];
            IDialog dialog = (IDialog)Activator.CreateInstance(viewType);

            EventHandler<DialogCloseRequestedEventArgs> handler = null;
            handler = (sender, e) =>
            {
                // The handler removes itself first, so only the first close request acts on this
                // dialog.
                viewModel.CloseRequested -= handler;

                // A result is passed by assigning DialogResult. A null result closes the dialog
                // without one.
                if (e.DialogResult.HasValue)
                {
                    dialog.DialogResult = e.DialogResult;
                }
                else
                {
                    dialog.Close();
                }
            };

            viewModel.CloseRequested += handler;
            dialog.DataContext = viewModel;
            dialog.Owner = owner;
            var result = dialog.ShowDialog();
            // Also when the user closed the dialog directly, so the handler cannot reach it later.
            viewModel.CloseRequested -= handler;
            return result;
        }
    }
}
