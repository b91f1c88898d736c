/*
 * Tracks unsaved changes for an object and its child objects through a private dirty flag.
 * HasChanged is computed on each read: the object counts as changed if its own flag is set or any
 * cached child reports a change. A derived class supplies its children by overriding
 * InitializeChangableCache. That result is cached on first use and rebuilt only after
 * InvalidateIChangableCache. ReportSaveSuccess clears the flag down the whole tree, and loading
 * from the database counts as a save.
 */
using Newtonsoft.Json;
using LiteDB;
using System;
using System.Collections;
using System.Collections.Generic;
using GarreVex.Windows.DataAccessLayer;

namespace GarreVex.Windows.DataBaseObjects
{
    public class ChangableObject : IChangeableObject
    {
        [BsonIgnore]
        bool isDirty = false;
        public DateTime LastSaved { get; set; }
        protected virtual bool EvaluateHasChanged()
        {
            if (isDirty) return true;
            // The child cache is built lazily here. An override that returns both lists null makes
            // this false, so only the own flag decides.
            if(GetChildChangableObjects(out var objects, out var listContainers))
            {
                if(objects != null)
                {
                    foreach(var o in objects)
                    {
                        if(o?.HasChanged == true)
                        {
                            // Finding a changed child makes this object dirty as well. The flag
                            // stays set until this object's own ReportSaveSuccess, even if the
                            // child is cleared first.
                            isDirty = true;
                            return true;
                        }
                    }
                }
                if(listContainers != null)
                {
                    foreach(var l in listContainers)
                    {
                        // Container enumerables are enumerated afresh on each check, so items
                        // added to a cached container are seen. The flat objects list is a
                        // snapshot, so a replaced child needs InvalidateIChangableCache.
                        foreach (var o in l)
                        {
                            if (o?.HasChanged == true)
                            {
                                isDirty = true;
                                return true;
                            }
                        }
                    }
                }
            }
            return isDirty;
        }
        [BsonIgnore]
        public bool HasChanged { get => EvaluateHasChanged(); }
        protected List<IChangeableObject> changableObjects;
        protected List<IEnumerable<IChangeableObject>> changableObjectsContainers;
        protected bool childChangableObjectsInitialized;
        protected void InvalidateIChangableCache()
        {
            childChangableObjectsInitialized = false;
            changableObjects = null;
            changableObjectsContainers = null;
        }
        /// <summary>
        /// Default: no children. Override it to return single child objects and/or collections of
        /// children.
        /// </summary>
        protected virtual (List<IChangeableObject>, List<IEnumerable<IChangeableObject>>) InitializeChangableCache()
        {
            return (null, null);
        }
        public bool GetChildChangableObjects(out List<IChangeableObject> objects, out IEnumerable<IEnumerable<IChangeableObject>> listContainers)
        {
            if (!childChangableObjectsInitialized)
            {
                var (o, l) = InitializeChangableCache();
                changableObjects = o;
                changableObjectsContainers = l;
                childChangableObjectsInitialized = true;
            }
            objects = changableObjects;
            listContainers = changableObjectsContainers;
            return (objects != null || listContainers != null);
        }
        public virtual void OnObjectLoadedFromDataBase()
        {
            // An object that was just read matches the stored state, so it and its children start
            // clean.
            ReportSaveSuccess();
        }
        public void ReportSaveSuccess()
        {
            isDirty = false;
            if(GetChildChangableObjects(out var objects, out var listContainers))
            {
                if (objects != null)
                {
                    foreach (var o in objects)
                    {
                        o?.ReportSaveSuccess();
                    }
                }
                if (listContainers != null)
                {
                    foreach (var l in listContainers)
                    {
                        foreach (var o in l)
                        {
                            o?.ReportSaveSuccess();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Only stamps local time; it does not clear the dirty flag, which is ReportSaveSuccess's
        /// job.
        /// </summary>
        public void ReportSaveAttempt()
        {
            LastSaved = DateTime.Now;
        }
        public void MarkAsDirty()
        {
            isDirty = true;
        }
        /// <summary>
        /// The return value means "equal": MarkDirtyIfNe(5, 3) marks the object dirty and returns
        /// false, while MarkDirtyIfNe(3, 3) leaves the flag alone and returns true.
        /// </summary>
        public bool MarkDirtyIfNe<T>(T newValue, T oldValue)
        {
            if (!EqualityComparer<T>.Default.Equals(newValue, oldValue))
            {
                isDirty = true;
                return false;
            }
            return true;
        }
    }
}
