/*
 * Implements the storage contract on one LiteDatabase. Database calls are taken under a lock, so
 * the optional periodic reconnect cannot swap the instance in the middle of an operation.
 * Collections are found through Config.TypeTableNameMapping and cached in CollectionItems, and
 * each reconnect clears that cache. Reference mappings go on a shared mapper subclass that records
 * every entity mapper it builds, and IncludeAll uses those records to include every DbRef member.
 * Upserts honour HasChanged and, when overwrite prevention is on, compare LastSaved against the
 * stored copy; file deletes and searches are gated by the config's file query rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LiteDB;
using GarreVex.Windows.Classes;
using System.Text.RegularExpressions;
using System.Linq.Expressions;

namespace GarreVex.Windows.DataAccessLayer
{
    /// <summary>
    /// Pairs a collection, stored as object, with its element type, so that GetLiteCollection can
    /// find it by type and cast it back.
    /// </summary>
    public class LiteCollectionItem
    {
        public LiteCollectionItem()
        {
        }
        public void Set<T>(ILiteCollection<T> collection)
        {
            Collection = collection;
            CollectionType = typeof(T);
        }
        public object Collection { get; set; }
        public Type CollectionType { get; set; }
    }


	/// <summary>
	/// All access to DataBase is serialised on dbAccessLock; the lazy results of Query and
	/// LoadUnchangableCollection are enumerated after the lock is released.
	/// </summary>
	public class LiteDBContainer : IDataBaseContainer
	{
		LiteDatabase DataBase;
		DataBaseConfig Config { get; set; }
		bool? initializedPreventOverwriteSetting;
		readonly object dbAccessLock = new object();

		/// <summary>
		/// Cache of typed collections, which is cleared on each reconnect because its items belong
		/// to the database instance that was disposed.
		/// </summary>
		public List<LiteCollectionItem> CollectionItems = new List<LiteCollectionItem>();
		    

		public LiteDBContainer(DataBaseConfig config)
        {
            Config = config;
            Initialize();
        }
        /// <summary>
        /// Each call opens a fresh connection and, when configured, starts a periodic reconnect
        /// tied to the reconnects token, which Close cancels.
        /// </summary>
        public void Initialize()
        {
            ConnectToDataBase();
            if (Config.ResartConnectionPeriodically)
            {
                // Runs RestartConnection each period; with ReconnectDataBaseAfterSeconds set to 5
                // the first reconnect comes after five seconds.
                PeriodicTask.Run(RestartConnection, TimeSpan.FromSeconds(Config.ReconnectDataBaseAfterSeconds), reconnects.Token);
            }
        }
        /// <summary>
        /// Keeps the entity mappers it builds, so IncludeAll can find the DbRef members of a type.
        /// </summary>
        class IncludeAwareMapper : BsonMapper
        {
            public Dictionary<Type, EntityMapper> Entities { get; } = new Dictionary<Type, EntityMapper>();
            protected override EntityMapper BuildEntityMapper(Type type)
            {
                // Records the mapper before returning it, replacing any earlier entry for the same
                // type.
                return Entities[type] = base.BuildEntityMapper(type);
            }
        }
        /// <summary>
        /// Lives as long as the container and is passed to every LiteDatabase it opens, so
        /// IncludeAll reads the same mapper the database uses.
        /// </summary>
        readonly IncludeAwareMapper mapper = new IncludeAwareMapper();
        void ConnectToDataBase()
        {
            lock (dbAccessLock)
            {
                // A reconnect closes the previous instance and keeps the mapper, so the mappings
                // set before stay in force.
                DataBase?.Dispose();
                CollectionItems.Clear();
                DataBase = new LiteDatabase(Config.GetConnectionString(), mapper);
                // These are set on every connect, so a changed Config.EmptyStringToNull takes
                // effect at the next reconnect; TrimWhitespace false keeps strings exactly as
                // stored.
                DataBase.Mapper.EmptyStringToNull = Config.EmptyStringToNull;
                DataBase.Mapper.TrimWhitespace = false;
            }
        }
        void RestartConnection()
        {
            ConnectToDataBase();
        }
        readonly System.Threading.CancellationTokenSource reconnects = new System.Threading.CancellationTokenSource();
        public void Close()
        {
            // Ends the periodic reconnect, which would open the file again.
            reconnects.Cancel();
            lock(dbAccessLock)
				DataBase.Dispose();
		}
        /// <summary>
        /// Null input returns Success with nothing saved, and only changed objects are saved unless
        /// OnlySaveChangedObjects is off.
        /// </summary>
        public DataBaseRequestResponse Upsert<T>(IEnumerable<T> documents) where T: IChangeableObject, IDataBaseIdentifiable
        {
            var response = new DataBaseRequestResponse() { Type = ResponseType.Success };

			if (documents == null)
				return response;

			List<T> toSave;
            if (Config.OnlySaveChangedObjects)
                toSave = documents.ToList().Where(x => x.HasChanged).ToList();
            else
                toSave = documents.ToList();

            if (toSave.Count > 0)
            {
                lock (dbAccessLock)
                {
                    var table = GetLiteCollection<T>();
                    // With overwrite prevention on, items are checked and saved one at a time.
                    // Example: a stored LastSaved of 10:05 against an item's 10:00 refuses that
                    // item and reports it with 10:05, while equal times still save. The other
                    // items carry on.
                    if (Config.PreventOverwrite)
                    {
                        foreach (var item in toSave)
                        {
                            var obj = table.FindById(item.GetID());

                            if (obj != null && obj.LastSaved > item.LastSaved)
                            {
								// Once any item is refused, the response stays at this type, even
								// though later items may still save.
								response.Type = ResponseType.Fail_DataBaseOverWritePrevented;
								response.AddObject(item, obj.LastSaved);
							}
                            else
                            {
                                item.ReportSaveAttempt();
                                table.Upsert(item);
                                item.ReportSaveSuccess();
                            }
                        }
                    }
                    else
                    {
                        // Without prevention the whole batch goes in one Upsert call, with
                        // ReportSaveAttempt on every item before it and ReportSaveSuccess after
                        // it; if the call throws, attempts have been reported but no successes.
                        foreach (var obj in toSave)
                        {
                            obj.ReportSaveAttempt();
                        }
                        table.Upsert(toSave);
                        foreach (var obj in toSave)
                        {
                            obj.ReportSaveSuccess();
                        }
                    }
                }
            }
            return response;
        } 
        /// <summary>
        /// Applies the same rules as the list overload to one document; with OnlySaveChangedObjects
        /// on, an unchanged document returns Success and nothing is written.
        /// </summary>
        public DataBaseRequestResponse Upsert<T>(T document) where T: IChangeableObject, IDataBaseIdentifiable
        {
            var response = new DataBaseRequestResponse() { Type = ResponseType.Success };
			if (document.HasChanged || !Config.OnlySaveChangedObjects)
            {
                lock (dbAccessLock)
                {
                    var table = GetLiteCollection<T>();
                    if (Config.PreventOverwrite)
                    {
                        var obj = table.FindById(document.GetID());
                        if (obj != null && obj.LastSaved > document.LastSaved)
                        {
                            response.Type = ResponseType.Fail_DataBaseOverWritePrevented;
                            response.AddObject(document, obj.LastSaved);
                        }
                        else
                        {
                            document.ReportSaveAttempt();
                            table.Upsert(document);
                            document.ReportSaveSuccess();
                        }
                    }
                    else
                    {
                        document.ReportSaveAttempt();
                        table.Upsert(document);
                        document.ReportSaveSuccess();
                    }
                }
            }
            return response;
        }
        /// <summary>
        /// Deletes by GetID from the type's mapped table, using the cached collection.
        /// </summary>
        public void Delete<T>(T document) where T : IDataBaseIdentifiable
        {
            lock (dbAccessLock)
            {
                var table = GetLiteCollection<T>();
                table.Delete(document.GetID());
            }
        }
        /// <summary>
        /// Reads every row and, when RespectAccessRestriction is on, filters in memory with
        /// HasAccess. OnObjectLoadedFromDataBase runs only on the filtered result, so rows hidden
        /// from the requestor are never notified.
        /// </summary>
        public IEnumerable<T> LoadCollection<T>(string RequestorID, bool includeAll = false) where T : IAccessRestricted, IChangeableObject
        {
            lock (dbAccessLock)
            {

                ILiteCollection<T> table = GetLiteCollection<T>();
                if (includeAll)
                    table = IncludeAll(table);

                List<T> result;
                if (Config.RespectAccessRestriction)
                    result = table.FindAll().Where(o => o.HasAccess(RequestorID)).ToList();
                else
                    result = table.FindAll().ToList();
                ReportOnLoaded(result);
				return result;
            }
        }
        /// <summary>
        /// Works like the overload above, but includes only the given reference expressions instead
        /// of all DbRef members.
        /// </summary>
        public IEnumerable<T> LoadCollection<T,K>(string RequestorID, List<Expression<Func<T,K>>> includes) where T : IAccessRestricted, IChangeableObject where K: IAccessRestricted, IChangeableObject
        {
            lock (dbAccessLock)
            {
                ILiteCollection<T> table = GetLiteCollection<T>();
                foreach (var include in includes)
                {
                    table = table.Include(include);
                }
                List<T> result;
                if (Config.RespectAccessRestriction)
                    result = table.FindAll().Where(o => o.HasAccess(RequestorID)).ToList();
                else
                    result = table.FindAll().ToList();
                ReportOnLoaded(result);
				return result;
            }
        }
        /// <summary>
        /// Reads a table by explicit name, bypassing TypeTableNameMapping and the cache, and always
        /// includes all references known for T.
        /// </summary>
        public IEnumerable<T> LoadCollection<T>(string tableName, string RequestorID) where T : IAccessRestricted, IChangeableObject
        {
            lock (dbAccessLock)
            {
                ILiteCollection<T> table = GetLiteCollection<T>(tableName);
                table = IncludeAll(table);

                List<T> result;
                if (Config.RespectAccessRestriction)
                    result = table.FindAll().Where(o => o.HasAccess(RequestorID)).ToList();
                else
                    result = table.FindAll().ToList();
                ReportOnLoaded(result);
				return result;
            }
        }
        /// <summary>
        /// Passes each path string to LiteDB's Include as an expression before loading and
        /// filtering as in the other overloads.
        /// </summary>
        public IEnumerable<T> LoadCollection<T>(string RequestorID, string[] includePaths) where T : IAccessRestricted, IChangeableObject
        {
			lock (dbAccessLock)
			{
				ILiteCollection<T> table = GetLiteCollection<T>();
				foreach (var path in includePaths)
					table = table.Include(path);
				List<T> result;
				if (Config.RespectAccessRestriction)
					result = table.FindAll().Where(o => o.HasAccess(RequestorID)).ToList();
				else
					result = table.FindAll().ToList();
				ReportOnLoaded(result);
				return result;
			}
        }
        /// <summary>
        /// Returns LiteDB's lazy FindAll result without materialising it, filtering by access, or
        /// calling load callbacks. The interface default for includeAll is false, but calls made
        /// through this class type default to true.
        /// </summary>
        public IEnumerable<T> LoadUnchangableCollection<T>(bool includeAll = true)
        {
			lock (dbAccessLock)
			{
				ILiteCollection<T> table = GetLiteCollection<T>();
				if (includeAll)
					table = IncludeAll(table);
				return table.FindAll();
			}
        }
        /// <summary>
        /// On the first call for a type, the dictionary lookup throws KeyNotFoundException if
        /// TypeTableNameMapping has no entry for T.
        /// </summary>
        ILiteCollection<T> GetLiteCollection<T>()
        {
            var collValue = CollectionItems.Find(x => x.CollectionType == typeof(T));
            if (collValue != null)
                return (ILiteCollection<T>)collValue.Collection;
            else
            {
                var tableName = Config.TypeTableNameMapping[typeof(T)];
                var coll = DataBase.GetCollection<T>(tableName);
                var item = new LiteCollectionItem();
                item.Set(coll);
                CollectionItems.Add(item);
                return coll;
            }
        }
        /// <summary>
        /// This overload is not cached, so every call asks the database for the collection by name.
        /// </summary>
        ILiteCollection<T> GetLiteCollection<T>(string tableName)
        {
            return DataBase.GetCollection<T>(tableName);
        }
        //crud end
        
        //mapping

        public void SetMapper<T, K>(Expression<Func<T, K>> property) where T : IChangeableObject where K : IChangeableObject
        {
            lock (dbAccessLock)
            {
                DataBase.Mapper
                    .Entity<T>()
                    .DbRef(property, Config.TypeTableNameMapping[typeof(K)]);
            }
        }
        /// <summary>
        /// K must be an array or a generic type whose first type argument is the element type; for
        /// example, a List&lt;X&gt; property references X's mapped table.
        /// </summary>
        public void SetMapperEnumerable<T, K>(Expression<Func<T, K>> property) where T : IChangeableObject 
        {
            lock (dbAccessLock)
            {
                // The referenced table is the one of the list's element type.
                var elementType = typeof(K).IsArray ? typeof(K).GetElementType() : typeof(K).GetGenericArguments()[0];
                DataBase.Mapper
                    .Entity<T>()
                    .DbRef(property, Config.TypeTableNameMapping[elementType]);
            }
        }
        public void MapId<T>(Expression<Func<T, string>> id)
        {
            lock (dbAccessLock)
            {
                DataBase.Mapper.Entity<T>().Id(id);
            }
        }
        
        public void Ignore<T, K>(Expression<Func<T, K>> property)
        {
            lock (dbAccessLock)
            {
                DataBase.Mapper
                   .Entity<T>()
                   .Ignore(property);
            }
        }

        /// <summary>
        /// Any failure, such as a type missing from the table mapping, is swallowed, so the index
        /// is simply not created.
        /// </summary>
        public void EnsureIndex<TableType>(string fieldName, bool unique = false)
        {
            try
            {
                var table = GetLiteCollection<TableType>();
                if (table != null)
                    table.EnsureIndex(fieldName, unique);
            }
            catch { }
        }
        /// <summary>
        /// Like LoadUnchangableCollection, this returns a lazy result and skips access filtering
        /// and load callbacks.
        /// </summary>
        public IEnumerable<T> Query<T>(Query query, bool includeAll = true)
        {
            lock (dbAccessLock)
            {
                var table = GetLiteCollection<T>();
                if (includeAll)
                    table = IncludeAll(table);
                return table.Find(query);
            }
        }
        /// <summary>
        /// Saves the previous flag on every call. Example: starting from true, Set(false) and then
        /// Set(false) again leave false saved, so Reset restores false rather than true.
        /// </summary>
        public void SetOverwritePreventionSetting(bool stateToSet)
        {
            initializedPreventOverwriteSetting = Config.PreventOverwrite;
            Config.PreventOverwrite = stateToSet;
        }
        public void ResetPreventOverwriteSetting()
        {
            if (initializedPreventOverwriteSetting != null)
            {
                Config.PreventOverwrite = initializedPreventOverwriteSetting.Value;
                initializedPreventOverwriteSetting = null;
            }
        }
		public void DeleteAllData()
		{
			lock (dbAccessLock)
			{
				// Copies the names into a list first, so dropping collections does not change the
				// sequence being enumerated.
				foreach (var item in DataBase.GetCollectionNames().ToList())
				{
					DataBase.DropCollection(item);
				}
			}
		}
        /// <summary>
        /// Includes every DbRef member that the database's mapper knows for T.
        /// </summary>
        ILiteCollection<T> IncludeAll<T>(ILiteCollection<T> table)
        {
            // Makes sure the mapper has built and recorded T's entity mapper before Entities is
            // read below.
            mapper.Entity<T>();
            foreach (var member in mapper.Entities[typeof(T)].Members.Where(x => x.IsDbRef))
                table = table.Include(BsonExpression.Create("$." + member.FieldName + (member.IsEnumerable ? "[*]" : "")));
            return table;
        }
        void ReportOnLoaded<T>(List<T> collection) where T : IChangeableObject
        {
            foreach (var item in collection)
                item.OnObjectLoadedFromDataBase();
        }
        //mapping end

        //files
        public LiteFileInfo<string> UploadFile(string fileId, string sourceLocation, bool overWrite = false)
        {
			lock (dbAccessLock)
			{
				if (!File.Exists(sourceLocation))
					throw new FileNotFoundException("SourceFile does not exist", sourceLocation);
				// Without overWrite, an existing id is swapped for a free one from ValidateFileId;
				// with overWrite, Upload stores the file under the same id.
				if (!overWrite && DataBase.FileStorage.Exists(fileId))
					fileId = ValidateFileId(fileId);
				return DataBase.FileStorage.Upload(fileId, sourceLocation);
			}
        }
        /// <summary>
        /// Finds a free id by appending or bumping a numeric suffix. Example: "doc" is tried as is,
        /// then "doc_1", "doc_2" and so on; "doc_3" starts at "doc_4". SearchFiles matches by
        /// prefix, so "doc_1" counts as taken if "doc_10" exists. A rule-refused id returns no
        /// matches and is accepted. SearchFiles takes dbAccessLock again, which works because C#
        /// locks are reentrant on the same thread.
        /// </summary>
        internal string ValidateFileId(string fileId)
        {
            Func<string, int, string> getNewId = (string baseId, int counter) => { return $"{baseId}_{counter}"; };
            string newId = fileId;
            var idPattern = @"^(.+)_(\d+)$";
            string baseId = fileId;
            var counter = 0;
            var match = Regex.Match(fileId, idPattern);
            if (match.Success && int.TryParse(match.Groups[2].Value, out int result))
            {
                counter = result + 1;
                baseId = match.Groups[1].Value;
                newId = getNewId(baseId, counter);
            }
            while (SearchFiles(newId).Count() > 0)
            {
                counter++;
                newId = getNewId(baseId, counter);
            }
            return newId;
        }
		/// <summary>
		/// Edits the filename field of the file's entry in the _files collection directly, leaving
		/// the id unchanged.
		/// </summary>
		public void RenameFile(string fileId, string newName)
		{
			lock (dbAccessLock)
			{
				var file = DataBase.GetCollection("_files").FindById(fileId);
				file["filename"] = newName;
				DataBase.GetCollection("_files").Update(file);
			}
		}
		/// <summary>
		/// Any failure, including an unknown id, returns false instead of throwing; SaveAs is told
		/// to overwrite an existing target file.
		/// </summary>
		public bool DownloadFile(string fileId, string targetLocation)
        {
			lock (dbAccessLock)
			{
				try
				{
					DataBase.FileStorage.FindById(fileId).SaveAs(targetLocation, true);
					return true;
				}
				catch
				{
					return false;
				}
			}
        }
		/// <summary>
		/// Unlike DownloadFile, failures propagate, and an unknown id becomes a
		/// FileNotFoundException.
		/// </summary>
		public void DownloadFileRaw(string fileId, string targetLocation)
		{
			lock (dbAccessLock)
			{
				var file = DataBase.FileStorage.FindById(fileId);
				if (file == null)
					throw new FileNotFoundException("File not found", fileId);
				file.SaveAs(targetLocation, true);
			}
		}
		public bool DoesFileExist(string fileId)
        {
			lock (dbAccessLock)
				return DataBase.FileStorage.Exists(fileId);
		}
		/// <summary>
		/// Returns false only when the file query rules refuse the id; otherwise it returns true
		/// once Delete has run.
		/// </summary>
		public bool DeleteFile(string fileId)
        {
			lock (dbAccessLock)
			{
				if (Config.CanExecuteFileQuery(fileId))
				{
					DataBase.FileStorage.Delete(fileId);
					return true;
				}
				else
					return false;
			}
        }
        public IEnumerable<LiteFileInfo<string>> SearchFiles(string id)
        {
			lock (dbAccessLock)
			{
				if (Config.CanExecuteFileQuery(id))
					return DataBase.FileStorage.Find(x => x.Id.StartsWith(id)) ?? new List<LiteFileInfo<string>>();
				return new List<LiteFileInfo<string>>();
			}
        }

        public void SetFileEditDateTime(string fileId, DateTime lastEditDateTime)
        {
			lock (dbAccessLock)
			{
				// Sets the file's metadata to a document holding only the lastEdit entry.
				DataBase.FileStorage.SetMetadata(fileId, new BsonDocument(new Dictionary<string, BsonValue>() { { "lastEdit", lastEditDateTime } }));
			}
        }
        public void ChangePassword(string newPassword)
        {
			lock (dbAccessLock)
			{
				// Rebuild rewrites the database file encrypted with newPassword, then reopens it
				// with the old password, which the file now refuses; the container reconnects with
				// the new one.
				try
				{
					DataBase.Rebuild(new LiteDB.Engine.RebuildOptions { Password = newPassword });
				}
				catch (LiteException) { }
				// Stored before reconnecting, because ConnectToDataBase builds its connection
				// string from Config.
				Config.Password = newPassword;
				ConnectToDataBase();
			}
        }
    }
}
