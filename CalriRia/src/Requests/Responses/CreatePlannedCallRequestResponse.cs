/*
 * Reply to scheduling a planned call; it has the same shape as the immediate-call reply.
 */
using System.Collections.Generic;

namespace CalriRia.Requests.Responses
{
    public class CreatePlannedCallRequestResponse : BaseResponse
    {
        public string result { get; set; }
        public List<RequestResponseCall> links { get; set; }
    }
}
