/*
 * Describes objects with allowed-id lists that can be checked, shared further, or made public.
 */
using System;
using System.Collections.Generic;

namespace GarreVex.Windows.DataAccessLayer
{
    public interface IAccessRestricted
    {
        List<String> AllowedIDs { get; set; }
        bool HasAccess(string id);
        void Share(IEnumerable<string> ids);
        void MakePublic();
    }
}
