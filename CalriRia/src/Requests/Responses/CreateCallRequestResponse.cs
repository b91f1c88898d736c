/*
 * Reply to creating a call: a result text and per-client links.
 */
using System.Collections.Generic;

namespace CalriRia.Requests.Responses
{
    public class CreateCallRequestResponse : BaseResponse
    {
        public string result { get; set; }
        public List<RequestResponseCall> links { get; set; }
    }
}
