/*
 * Validates client ids and a future date, then serializes both, with the date given as Unix
 * seconds, for the relative link "plannedcalls".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace CalriRia.Requests.Objects
{
    public class CreatePlannedCallRequestBody : IRequestData
    {
        public CreatePlannedCallRequestBody(List<string> clientIds, DateTime plannedDate)
        {
            if(clientIds.Count > 4)
            {
                throw new ArgumentException("SyraTor Connect does not support calls with more than 4 clients");
            }

            // The date is checked before the ids, so a past date combined with duplicate ids
            // reports the date error.
            if (plannedDate < DateTime.Now)
            {
                throw new ArgumentException("The planned date must be in the future");
            }

            if (clientIds.Distinct().Count() != clientIds.Count)
            {
                throw new ArgumentException("Duplicate Ids are not allowed");
            }

            this.clientIds = clientIds;
            var unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // ToUniversalTime treats an Unspecified kind as local time. The cast drops fractional
            // seconds, so 90.9 seconds after the epoch becomes 90.
            plannedTimeUnix = (long) (plannedDate.ToUniversalTime() - unixEpoch).TotalSeconds;
        }

        public List<string> clientIds { get; private set; }
        public long plannedTimeUnix { get; private set; }

        public string GetRelativePostRequestLink()
        {
            return "plannedcalls";
        }

        public string ToJson()
        {
            return new JavaScriptSerializer().Serialize(this);
        }
    }
}
