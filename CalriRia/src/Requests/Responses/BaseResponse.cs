/*
 * Fields shared by every reply, filled by name from the JSON.
 */
namespace CalriRia.Requests.Responses
{
    public class BaseResponse
    {
        public int status { get; set; }
        public int code { get; set; }
        public string message { get; set; }
    }
}
