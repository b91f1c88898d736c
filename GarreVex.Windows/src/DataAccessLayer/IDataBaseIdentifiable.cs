/*
 * Defines status codes for database operations and an interface that returns a LiteDB identifier
 * for an object.
 */
using LiteDB;

namespace GarreVex.Windows.DataAccessLayer
{
    public enum ResponseType
    {
        None,
        Success,
        Fail,
        Fail_DataBaseOverWritePrevented,
    }

    public interface IDataBaseIdentifiable
    {
        BsonValue GetID();
    }
}
