/*
 * Reply to the user lookup, adding email and callId fields.
 */
namespace CalriRia.Requests.Responses
{
    public class GetUserRequestResponse : BaseResponse
    {
        public string email { get; set; }
        public string callId { get; set; }
    }
}
