/*
 * Lets a child view model receive messages sent by other view models.
 */
namespace GarreVex.Windows.ViewModelClasses
{
    public interface IChildViewModel
    {
        void RecieveMessage(IViewModelMessage message);
    }
}
