/*
 * Sends request data and deserializes the reply into T.
 */
using System.Threading.Tasks;
using CalriRia.Context;

namespace CalriRia.Requests
{
    public interface IAsyncRequest
    {
        Task<T> SendRequestAsync<T>(IContext Context, IRequestData RequestData);
    }
}
