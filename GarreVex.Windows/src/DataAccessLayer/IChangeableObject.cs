/*
 * Describes change-tracked stored objects: a last-saved time, a HasChanged flag that JSON ignores,
 * save and load callbacks, and a way to list child tracked objects.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace GarreVex.Windows.DataAccessLayer
{
    public interface IChangeableObject
    {
        DateTime LastSaved { get; set; }
        [JsonIgnore]
        bool HasChanged { get; }
        void ReportSaveAttempt();
        void ReportSaveSuccess();
        void MarkAsDirty();
        void OnObjectLoadedFromDataBase();
        bool GetChildChangableObjects(out List<IChangeableObject> objects, out IEnumerable<IEnumerable<IChangeableObject>> listContainers);
    }
}
