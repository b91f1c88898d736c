/*
 * Defines the storage contract over LiteDB types. It covers access-filtered loading of collections
 * with optional reference includes, upserts of change-tracked objects that return a
 * DataBaseRequestResponse, and deletes. It also covers mapping setup, indexes, raw queries, a file
 * store keyed by string ids, and a password change. Load methods require types that are both
 * access-restricted and change-tracked, while LoadUnchangableCollection and Query accept any type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using LiteDB;

namespace GarreVex.Windows.DataAccessLayer
{
    public interface IDataBaseContainer
    {
        IEnumerable<T> LoadCollection<T>(string RequestorID, bool includeAll = false) where T : IAccessRestricted, IChangeableObject;
        IEnumerable<T> LoadCollection<T>(string RequestorID, string[] includePaths) where T : IAccessRestricted, IChangeableObject;
        IEnumerable<T> LoadCollection<T, K>(string RequestorID, List<Expression<Func<T, K>>> includes) where T : IAccessRestricted, IChangeableObject where K : IAccessRestricted, IChangeableObject;
        IEnumerable<T> LoadCollection<T>(String tableName, string RequestorID) where T : IAccessRestricted, IChangeableObject;
        IEnumerable<T> LoadUnchangableCollection<T>(bool includeAll = false);
        DataBaseRequestResponse Upsert<T>(IEnumerable<T> documents) where T : IChangeableObject, IDataBaseIdentifiable;
        DataBaseRequestResponse Upsert<T>(T document) where T : IChangeableObject, IDataBaseIdentifiable;
        void Delete<T>(T document) where T : IDataBaseIdentifiable;
        void Initialize();
        void Close();
        void SetMapper<T, K>(Expression<Func<T, K>> property) where T : IChangeableObject where K : IChangeableObject;
        /// <summary>
        /// In LiteDBContainer, SetOverwritePreventionSetting saves the previous flag and
        /// ResetPreventOverwriteSetting restores it once, so the two calls are meant to be made as
        /// a pair.
        /// </summary>
        void SetOverwritePreventionSetting(bool stateToSet);
        void ResetPreventOverwriteSetting();
		void DeleteAllData();
		void SetMapperEnumerable<T, K>(Expression<Func<T, K>> property) where T : IChangeableObject;
        void MapId<T>(Expression<Func<T, String>> id);
        void Ignore<T, K>(Expression<Func<T, K>> property);
        void EnsureIndex<TableType>(String fieldName, bool unique = false);
        IEnumerable<T> Query<T>(Query query, bool includeAll = true);
        /// <summary>
        /// In LiteDBContainer, when overWrite is false and the id already exists, the file is
        /// stored under a new id, so callers should read the id back from the returned info.
        /// </summary>
        LiteFileInfo<string> UploadFile(String fileId, String sourceLocation, bool overWrite = false);
        bool DownloadFile(String fileId, String targetLocation);
		void DownloadFileRaw(String fileId, String targetLocation);
		bool DoesFileExist(String fileId);
        bool DeleteFile(String fileId);
        IEnumerable<LiteFileInfo<string>> SearchFiles(String id);
		void RenameFile(String fileId, String newName);
		void SetFileEditDateTime(String fileId, DateTime lastEditDateTime);
        void ChangePassword(string newPassword);
    }
}
