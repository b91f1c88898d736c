/*
 * Exercises the LiteDB-backed data layer. LiteDBContainer stores objects derived from
 * ObservableDataBaseObject in a temporary database file, keyed by GetID and placed in the
 * collections named by TypeTableNameMapping. Note and Folder are small test models; Folder names
 * Main and Notes as changeable children, so its change state and reference loading follow them.
 * Each test opens a container through Config, works with it and closes it, while Dispose deletes
 * the database file and every file made by TempFile. Covered are access by allowed ids, change
 * tracking, overwrite prevention, mappings, stored files, password change and periodic
 * reconnection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GarreVex.Windows.DataAccessLayer;
using LiteDB;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// Lazily loaded note. The constructor with arguments sets the allowed ids and then calls
    /// ReportObjectCreation; an empty-constructed Note ignores MarkAsDirty until
    /// OnObjectLoadedFromDataBase runs, as the last tracking test shows.
    /// </summary>
    public class Note : LazyLoadedObservableDataBaseObject, IDataBaseIdentifiable
    {
        public Note() { }
        public Note(string id, string text, params string[] allowed) { Id = id; Text = text; AllowedIDs.AddRange(allowed); ReportObjectCreation(); }
        public string Id { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// The returned value is the document key used for upserts and for references from Folder.
        /// </summary>
        public BsonValue GetID() => Id;
    }

    /// <summary>
    /// Holds one note and a list of notes, which the mappers set in the tests store as references
    /// to the notes collection.
    /// </summary>
    public class Folder : ObservableDataBaseObject, IDataBaseIdentifiable
    {
        public string Id { get; set; }
        public Note Main { get; set; }
        public List<Note> Notes { get; set; } = new List<Note>();
        public BsonValue GetID() => Id;
        /// <summary>
        /// Main as a single child and Notes as an enumerable fold into the folder's HasChanged; a
        /// null entry in Notes does not count as a change.
        /// </summary>
        protected override (List<IChangeableObject>, List<IEnumerable<IChangeableObject>>) InitializeChangableCache() =>
            (new List<IChangeableObject> { Main }, new List<IEnumerable<IChangeableObject>> { Notes });
    }

    public class DataAccessTests : IDisposable
    {
        /// <summary>
        /// GUID-named file per test instance, so tests never share a database.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        readonly List<string> files = new List<string>();

        /// <summary>
        /// Builds a config for the test file with the given password and reconnect value; the
        /// reconnect test passes 1, the others keep -1.
        /// </summary>
        DataBaseConfig Config(string password = "secret", int reconnect = -1) =>
            new DataBaseConfig(file, password, "test", reconnect)
            {
                TypeTableNameMapping = new Dictionary<Type, string> { { typeof(Note), "notes" }, { typeof(Folder), "folders" } }
            };

        /// <summary>
        /// Records each path for deletion in Dispose and writes content only when given, so
        /// TempFile() yields an empty download target.
        /// </summary>
        string TempFile(string content = null)
        {
            var path = Path.GetTempFileName();
            files.Add(path);
            if (content != null) File.WriteAllText(path, content);
            return path;
        }

        public void Dispose()
        {
            File.Delete(file);
            files.ForEach(File.Delete);
        }

        [Fact]
        public void SavedDataIsReadBackAfterReopening()
        {
            IDataBaseContainer db = new LiteDBContainer(Config());
            // The note is allowed only for alice, so reading as alice after reopening returns it.
            Assert.Equal(ResponseType.Success, db.Upsert(new Note("n1", "hello", "alice")).Type);
            db.Close();

            db = new LiteDBContainer(Config());
            var loaded = db.LoadCollection<Note>("alice").Single();
            db.Close();
            Assert.Equal("hello", loaded.Text);
            // Loaded objects start unchanged and fully loaded.
            Assert.False(loaded.HasChanged);
            Assert.True(loaded.IsFullyLoaded());
        }

        [Fact]
        public void UpsertWritesChangedObjectsOnly()
        {
            var config = Config();
            IDataBaseContainer db = new LiteDBContainer(config);
            var notes = new List<Note> { new Note("a", "1", "x"), new Note("b", "2", "x") };
            db.Upsert(notes);
            Assert.All(notes, n => Assert.False(n.HasChanged));
            Assert.All(notes, n => Assert.NotEqual(default(DateTime), n.LastSaved));

            // Changed without MarkAsDirty, so with OnlySaveChangedObjects on, the next Upsert
            // skips this note and the store keeps 1.
            notes[0].Text = "unsaved, not marked";
            notes[1].Text = "changed";
            notes[1].MarkAsDirty();
            db.Upsert(notes);
            Assert.Equal(new[] { "1", "changed" }, db.LoadCollection<Note>("x").OrderBy(n => n.Id).Select(n => n.Text));

            // Switching the option off on the live config makes the next Upsert write the note
            // regardless of its change flag.
            config.OnlySaveChangedObjects = false;
            db.Upsert(notes[0]);
            Assert.Equal("unsaved, not marked", db.LoadCollection<Note>("x").Single(n => n.Id == "a").Text);
            db.Close();
        }

        [Fact]
        public void PreventOverwriteKeepsTheNewerStoredCopy()
        {
            var config = Config();
            config.PreventOverwrite = true;
            IDataBaseContainer db = new LiteDBContainer(config);
            db.Upsert(new Note("a", "first", "x"));
            var stale = db.LoadCollection<Note>("x").Single();
            var fresh = db.LoadCollection<Note>("x").Single();
            // The pause makes the fresh copy's save time strictly later than the time the stale
            // copy was loaded with.
            Thread.Sleep(20);
            fresh.Text = "fresh";
            fresh.MarkAsDirty();
            db.Upsert(fresh);

            stale.Text = "stale";
            stale.MarkAsDirty();
            // The stale copy's LastSaved is older than the stored one, so the write is refused:
            // the response returns the refused object and the newer stored save date, and the
            // stored text stays fresh.
            var response = db.Upsert(new[] { stale });
            Assert.Equal(ResponseType.Fail_DataBaseOverWritePrevented, response.Type);
            Assert.True(response.IsFail);
            Assert.Same(stale, response.Objects.Single());
            Assert.True(response.LastSaveDates.Single() > stale.LastSaved);
            Assert.Equal("fresh", db.LoadCollection<Note>("x").Single().Text);

            // With prevention off the stale write succeeds; after ResetPreventOverwriteSetting the
            // config still reports prevention on.
            db.SetOverwritePreventionSetting(false);
            Assert.Equal(ResponseType.Success, db.Upsert(stale).Type);
            db.ResetPreventOverwriteSetting();
            Assert.True(config.PreventOverwrite);
            Assert.Equal("stale", db.LoadCollection<Note>("x").Single().Text);
            db.Close();
        }

        [Fact]
        public void LoadingReturnsOnlyAccessibleDocumentsWithTheirReferences()
        {
            var config = Config();
            IDataBaseContainer db = new LiteDBContainer(config);
            // Registers Main and Notes as references, so loading with includes resolves them to
            // the notes as currently stored.
            db.SetMapper<Folder, Note>(f => f.Main);
            db.SetMapperEnumerable<Folder, List<Note>>(f => f.Notes);
            var main = new Note("m", "main", "alice");
            var other = new Note("o", "other", "alice");
            db.Upsert(new[] { main, other });
            var folder = new Folder { Id = "f", Main = main, Notes = { other } };
            folder.Share(new[] { "alice" });
            var hidden = new Folder { Id = "hidden" };
            hidden.Share(new[] { "bob" });
            db.Upsert(new[] { folder, hidden });
            // The note changes after the folder was saved, so only a load that follows the
            // reference sees main changed.
            main.Text = "main changed";
            main.MarkAsDirty();
            db.Upsert(main);

            // Four ways to load with references: include all via true, JSON paths, expressions,
            // and an explicit collection name.
            var withIncludes = new[]
            {
                db.LoadCollection<Folder>("alice", true).Single(),
                db.LoadCollection<Folder>("alice", new[] { "$.Main", "$.Notes[*]" }).Single(),
                db.LoadCollection<Folder, Note>("alice", new List<System.Linq.Expressions.Expression<Func<Folder, Note>>> { f => f.Main }).Single(),
                db.LoadCollection<Folder>("folders", "alice").Single(),
            };
            Assert.All(withIncludes, f => Assert.Equal("main changed", f.Main.Text));
            Assert.All(withIncludes, f => Assert.False(f.HasChanged));
            Assert.Equal("other", withIncludes[0].Notes.Single().Text);
            // Without includes Main is not resolved, so its Text is null.
            Assert.Null(db.LoadCollection<Folder>("alice").Single().Main.Text);

            // carol is on neither folder's allowed list; once access restrictions are ignored,
            // both folders come back for her.
            Assert.Empty(db.LoadCollection<Folder>("carol"));
            config.OverwriteAccessRestrictionRespect(false);
            Assert.Equal(2, db.LoadCollection<Folder>("carol").Count());
            // LoadUnchangableCollection and Query take no access id.
            Assert.Equal("main changed", db.LoadUnchangableCollection<Folder>(true).Single(f => f.Id == "f").Main.Text);
            Assert.Equal("other", db.Query<Note>(Query.All()).Single(n => n.Id == "o").Text);
            db.Close();
        }

        public class Tagged : ObservableDataBaseObject, IDataBaseIdentifiable
        {
            public string Key { get; set; }
            public string Name { get; set; }
            public string Secret { get; set; }
            public BsonValue GetID() => Key;
        }

        [Fact]
        public void MappingIdIgnoreAndUniqueIndex()
        {
            var config = Config();
            // Added to the same mapping before the container is created.
            config.TypeTableNameMapping[typeof(Tagged)] = "tagged";
            IDataBaseContainer db = new LiteDBContainer(config);
            db.MapId<Tagged>(t => t.Key);
            db.Ignore<Tagged, string>(t => t.Secret);
            // Unique index on Name: a second document with the same Name makes Upsert throw
            // LiteException, so only k1 is stored.
            db.EnsureIndex<Tagged>("Name", true);
            var first = new Tagged { Key = "k1", Name = "n", Secret = "s" };
            // Public objects load for any id, which is why the read below can use x.
            first.MakePublic();
            db.Upsert(first);
            var duplicate = new Tagged { Key = "k2", Name = "n" };
            duplicate.MakePublic();
            Assert.Throws<LiteException>(() => db.Upsert(duplicate));

            var loaded = db.LoadCollection<Tagged>("x").Single();
            Assert.Equal("k1", loaded.Key);
            // Secret is ignored by the mapper, so it is not stored and comes back null.
            Assert.Null(loaded.Secret);
            db.Close();
        }

        [Fact]
        public void DeleteRemovesDocumentsAndAllData()
        {
            IDataBaseContainer db = new LiteDBContainer(Config());
            var a = new Note("a", "1", "x");
            db.Upsert(new[] { a, new Note("b", "2", "x") });
            db.UploadFile("f", TempFile("data"));
            db.Delete(a);
            Assert.Equal("b", db.LoadCollection<Note>("x").Single().Id);
            // Removes documents and stored files alike.
            db.DeleteAllData();
            Assert.Empty(db.LoadCollection<Note>("x"));
            Assert.False(db.DoesFileExist("f"));
            db.Close();
        }

        [Fact]
        public void FilesAreStoredSearchedRenamedAndDownloaded()
        {
            var config = Config();
            IDataBaseContainer db = new LiteDBContainer(config);
            var source = TempFile("content");
            Assert.Equal("doc", db.UploadFile("doc", source).Id);
            // An existing id without overwrite gets the next free suffix, doc_1 then doc_2;
            // passing true replaces doc itself.
            Assert.Equal("doc_1", db.UploadFile("doc", source).Id);
            Assert.Equal("doc_2", db.UploadFile("doc", source).Id);
            Assert.Equal("doc", db.UploadFile("doc", source, true).Id);
            db.UploadFile("other", source);
            // The search for doc finds the three doc files but not other.
            Assert.Equal(new[] { "doc", "doc_1", "doc_2" }, db.SearchFiles("doc").Select(f => f.Id).OrderBy(x => x));

            var target = TempFile();
            Assert.True(db.DownloadFile("doc_1", target));
            Assert.Equal("content", File.ReadAllText(target));
            // A missing id makes DownloadFile return false, while DownloadFileRaw throws
            // FileNotFoundException.
            Assert.False(db.DownloadFile("missing", target));
            Assert.Throws<FileNotFoundException>(() => db.DownloadFileRaw("missing", target));
            Assert.True(db.DoesFileExist("doc_2"));

            db.RenameFile("doc", "renamed.txt");
            var edited = new DateTime(2024, 5, 1, 12, 0, 0);
            db.SetFileEditDateTime("doc", edited);
            var info = db.SearchFiles("doc").Single(f => f.Id == "doc");
            Assert.Equal("renamed.txt", info.Filename);
            // The edit time is kept in metadata under lastEdit and read back in UTC, so it is
            // converted to local time before comparing.
            Assert.Equal(edited, info.Metadata["lastEdit"].AsDateTime.ToLocalTime());

            // With pattern ^doc and a predicate selecting other, searching oth finds nothing, yet
            // deleting doc_2 and other succeeds; with the predicate null, deleting keep, which
            // matches no pattern, returns false and the file stays.
            config.ConfigureFileQueryRules(new List<string> { "^doc" }, id => id == "other");
            Assert.Empty(db.SearchFiles("oth"));
            Assert.True(db.DeleteFile("doc_2"));
            Assert.True(db.DeleteFile("other"));
            config.ConfigureFileQueryRules(new List<string> { "^doc" }, null);
            db.UploadFile("keep", source);
            Assert.False(db.DeleteFile("keep"));
            Assert.True(db.DoesFileExist("keep"));
            Assert.False(db.DoesFileExist("doc_2"));
            db.Close();
        }

        [Fact]
        public void ChangedPasswordIsTheOnlyOneThatOpens()
        {
            IDataBaseContainer db = new LiteDBContainer(Config("old"));
            db.Upsert(new Note("a", "kept", "x"));
            // After ChangePassword and Close, only the new password opens the file, and the data
            // is kept.
            db.ChangePassword("new");
            db.Close();

            Assert.ThrowsAny<Exception>(() => new LiteDBContainer(Config("old")));
            db = new LiteDBContainer(Config("new"));
            Assert.Equal("kept", db.LoadCollection<Note>("x").Single().Text);
            db.Close();
        }

        [Fact]
        public void PeriodicReconnectKeepsWorkingWithItsMappings()
        {
            // Reconnect value 1; the pauses are long enough for reconnects between the writes and
            // the read, and the Main mapper must still resolve afterwards.
            IDataBaseContainer db = new LiteDBContainer(Config(reconnect: 1));
            db.SetMapper<Folder, Note>(f => f.Main);
            var main = new Note("m", "before", "x");
            db.Upsert(main);
            var folder = new Folder { Id = "f", Main = main };
            folder.Share(new[] { "x" });
            db.Upsert(folder);
            Thread.Sleep(2500);
            main.Text = "after";
            main.MarkAsDirty();
            db.Upsert(main);
            Thread.Sleep(1200);
            Assert.Equal("after", db.LoadCollection<Folder>("x", true).Single().Main.Text);
            db.Close();
            // After Close and a pause the file can be deleted and stays gone, so no later
            // reconnect reopened it.
            Thread.Sleep(1200);
            File.Delete(file);
            Thread.Sleep(1200);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void ChangeTrackingFollowsChildrenAccessAndLoading()
        {
            var child = new Note("c", "child", "x");
            var folder = new Folder { Main = child };
            // Saving clears the folder's flag; a dirty child makes the folder report a change, and
            // saving the folder clears the child too.
            folder.ReportSaveSuccess();
            Assert.False(folder.HasChanged);
            child.MarkAsDirty();
            Assert.True(folder.HasChanged);
            folder.ReportSaveSuccess();
            Assert.False(child.HasChanged);

            // MarkDirtyIfNe returns true for equal values and leaves the flag clear; for 5 and 3
            // it returns false and marks the object dirty.
            Assert.True(folder.MarkDirtyIfNe("a", "a"));
            Assert.False(folder.HasChanged);
            Assert.False(folder.MarkDirtyIfNe(5, 3));
            Assert.True(folder.HasChanged);

            // Sharing with a new id and making public each count as a change after a save.
            foreach (Action<Folder> change in new Action<Folder>[] { f => f.Share(new[] { "bob" }), f => f.MakePublic() })
            {
                folder.ReportSaveSuccess();
                change(folder);
                Assert.True(folder.HasChanged);
            }
            // After MakePublic any id has access, while a null AllowedIDs grants none.
            Assert.True(folder.HasAccess("anyone"));
            Assert.False(new Folder { AllowedIDs = null }.HasAccess("x"));
            Assert.False(new Folder { Notes = { null } }.HasChanged);

            // Built with the empty constructor, so it is not yet loaded and MarkAsDirty is ignored
            // until OnObjectLoadedFromDataBase runs.
            var lazy = new Note { Id = "l" };
            lazy.MarkAsDirty();
            Assert.False(lazy.HasChanged);
            lazy.OnObjectLoadedFromDataBase();
            lazy.MarkAsDirty();
            Assert.True(lazy.HasChanged);
        }
    }
}
