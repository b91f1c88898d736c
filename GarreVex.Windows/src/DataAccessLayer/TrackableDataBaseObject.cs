/*
 * Observable database object with one extra string property, TestString.
 */
namespace GarreVex.Windows.DataAccessLayer
{
	public class TrackableDataBaseObject: ObservableDataBaseObject
	{
		
		public string TestString { get; set; }
	}
}
