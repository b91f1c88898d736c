/*
 * Sends request data to the context's base address with Basic authorization and converts the JSON
 * reply into the requested type. An empty ToJson result selects GET, and anything else is POSTed
 * as UTF-8 JSON. In both cases the body is read whatever the status code and passed to
 * JavaScriptSerializer. The sync path runs the async one through AsyncHelper.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using CalriRia.Context;
using CalriRia.Helper;

namespace CalriRia.Requests
{
    public class Request : IAsyncRequest, ISyncRequest
    {
        public async Task<T> SendRequestAsync<T>(IContext Context, IRequestData RequestData)
        {
            if (Context == null || RequestData == null)
            {
                throw new Exception("Context and RequestData must not be null");
            }

            string Response = "";

            // A link such as "call" resolves against BaseAddress, so a base ending in .../v1/
            // gives .../v1/call.
            using (HttpClient httpClient = new HttpClient { BaseAddress = Context.GetBaseUrl()})
            {
                // TryAddWithoutValidation skips header format checks; the Base64 text follows
                // "Basic ".
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation("authorization", "Basic " + Context.Authenticator.GetBase64EncodedAuthenticationString());
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));

                // ToJson is called again to build the POST body, so it must return the same text
                // each time.
                if(RequestData.ToJson() == "")
                {
                    using (var Result = await httpClient.GetAsync(RequestData.GetRelativePostRequestLink()))
                    {
                        Response = await Result.Content.ReadAsStringAsync();
                    }
                }
                else
                {
                    using (var Content = new StringContent(RequestData.ToJson(), UTF8Encoding.UTF8, "application/json"))
                    {
                        using (var Result = await httpClient.PostAsync(RequestData.GetRelativePostRequestLink(), Content))
                        {
                            Response = await Result.Content.ReadAsStringAsync();
                        }
                    }
                }
            }

            try
            {
                // JSON fields are matched to T's public properties by name, for example status,
                // code and message.
                return new JavaScriptSerializer().Deserialize<T>(Response);
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("API response could not be deserialized into {0} object, inner message: {1}, not parsable json: \"{2}\"", typeof(T), e.Message, Response), e);
            }
        }

        public T SendRequestSync<T>(IContext Context, IRequestData RequestData)
        {
            try
            {
                return AsyncHelper.RunSync<T>(() => SendRequestAsync<T>(Context, RequestData));
            }
            catch (AggregateException e) when (e.InnerException != null)
            {
                // Any AggregateException that reaches here is replaced by its inner exception.
                throw e.InnerException;
            }
        }
    }
}
