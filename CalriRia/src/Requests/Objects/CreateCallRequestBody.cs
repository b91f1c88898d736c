/*
 * Validates a list of client ids and serializes it as the JSON body for the relative link "call".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace CalriRia.Requests.Objects
{
    public class CreateCallRequestBody : IRequestData
    {
        public CreateCallRequestBody(List<string> clientIds)
        {
            // At most four ids are allowed; an empty list passes both checks.
            if(clientIds.Count > 4)
            {
                throw new ArgumentException("SyraTor Connect does not support calls with more than 4 clients");
            }

            // Distinct uses default string equality, so ids that differ only in case count as
            // different ids.
            if(clientIds.Distinct().Count() != clientIds.Count)
            {
                throw new ArgumentException("Duplicate Ids are not allowed");
            }

            this.clientIds = clientIds;
        }

        public List<string> clientIds { get; set; }

        public string GetRelativePostRequestLink()
        {
            return "call";
        }

        public string ToJson()
        {
            return new JavaScriptSerializer().Serialize(this);
        }
    }
}
