/*
 * A request body: JSON text plus the relative link it targets.
 */
namespace CalriRia.Requests
{
    public interface IRequestData
    {
        string ToJson();
        string GetRelativePostRequestLink();
    }
}
