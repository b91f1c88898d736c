/*
 * Blocking counterpart of IAsyncRequest that returns the deserialized reply directly.
 */
using CalriRia.Context;

namespace CalriRia.Requests
{
    public interface ISyncRequest
    {
        T SendRequestSync<T>(IContext Context, IRequestData RequestData);
    }
}
