/*
 * Lets a parent view model register child view models and send them messages, using a generic type
 * parameter.
 */
namespace GarreVex.Windows.ViewModelClasses
{
    public interface IParentViewModel
    {

        void Register(IChildViewModel childViewModel);

        void SendTo<T>(IViewModelMessage viewModelMessage);
    }
}
