namespace GarreVex.Windows.DataAccessLayer
{
    /// <summary>
    /// An object whose data may arrive after it is created; false until it is fully loaded.
    /// </summary>
    public interface ILazyLoaded
    {
        bool IsFullyLoaded();
    }
}
