/*
 * Pairs a client id with its link inside a call reply.
 */
namespace CalriRia.Requests.Responses
{
    public class RequestResponseCall
    {
        public string clientId { get; set; }
        public string link { get; set; }
    }
}
