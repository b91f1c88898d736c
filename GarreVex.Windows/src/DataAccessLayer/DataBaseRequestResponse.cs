/*
 * Carries the result of an upsert: a response type, an optional log message, and two parallel
 * lists that pair each reported object with its stored last-save time. AddObject appends to both
 * lists, so their indexes stay aligned. IsFail covers both fail types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarreVex.Windows.DataAccessLayer
{
    public class DataBaseRequestResponse
    {
        public List<IChangeableObject> Objects { get; set; } = new List<IChangeableObject>();
        public List<DateTime> LastSaveDates { get; set; } = new List<DateTime>();
        public ResponseType Type { get; set; }
        public string ErrorMessageForLogging { get; set; }

        static ResponseType[] FailTypes = { ResponseType.Fail, ResponseType.Fail_DataBaseOverWritePrevented };
        public bool IsFail => FailTypes.Contains(Type);
        public void AddObject(IChangeableObject obj, DateTime LastSavedDateTimeInDataBase)
        {
            Objects.Add(obj);
            LastSaveDates.Add(LastSavedDateTimeInDataBase);
        }
    }

    
}
