/*
 * Holds registered child view models and delivers messages to those of a given type.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarreVex.Windows.ViewModelClasses
{
    public class ParentViewModel : ViewModel, IParentViewModel
    {
        /// <summary>
        /// Created on the first Register. Duplicates are kept, so a child registered twice receives
        /// each message twice.
        /// </summary>
        private List<IChildViewModel> ChildViewModels { get; set; }

        public void Register(IChildViewModel childViewModel)
        {
            if (ChildViewModels == null)
            {
                ChildViewModels = new List<IChildViewModel>();
            }

            ChildViewModels.Add(childViewModel);
        }

        public void SendTo<T>(IViewModelMessage viewModelMessage)
        {
            // Every registered child of type T receives the message. With no children
            // registered, nothing happens.
            ChildViewModels?.Where(x => x is T).ToList().ForEach(x => x.RecieveMessage(viewModelMessage));
        }
    }
}
