/*
 * Lists three operations, DELETE, INSERT and EQUAL, with fixed values 0 to 2.
 */
namespace GarreVex.Windows.Classes
{
	public enum Operation
	{
		DELETE = 0,
		INSERT = 1,
		EQUAL = 2,
	}
}
