/*
 * The empty JSON makes Request send a GET to the relative link "user".
 */
namespace CalriRia.Requests.Objects
{
    public class GetUserRequestBody : IRequestData
    {
        public string GetRelativePostRequestLink()
        {
            return "user";
        }

        public string ToJson()
        {
            return "";
        }
    }
}
