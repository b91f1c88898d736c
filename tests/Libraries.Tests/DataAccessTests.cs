using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarreVex.Windows.DataAccessLayer;
using LiteDB;
using Xunit;

namespace Libraries.Tests
{
    public class Note : LazyLoadedObservableDataBaseObject, IDataBaseIdentifiable
    {
        public Note() { }
        public Note(string id, string text) { Id = id; Text = text; ReportObjectCreation(); }
        public string Id { get; set; }
        public string Text { get; set; }
        public BsonValue GetID() => Id;
    }

    public class DataAccessTests : IDisposable
    {
        readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        DataBaseConfig Config(string password = "secret", int reconnect = -1) =>
            new DataBaseConfig(file, password, "test", reconnect) { TypeTableNameMapping = new Dictionary<Type, string> { { typeof(Note), "notes" } } };

        public void Dispose() => File.Delete(file);

        [Fact]
        public void SavedDataIsReadBackAfterReopening()
        {
            IDataBaseContainer db = new LiteDBContainer(Config());
            var note = new Note("n1", "hello");
            note.Share(new[] { "alice" });
            Assert.Equal(ResponseType.Success, db.Upsert(note).Type);
            db.Close();

            db = new LiteDBContainer(Config());
            var loaded = db.LoadCollection<Note>("alice").Single();
            db.Close();
            Assert.Equal("hello", loaded.Text);
            Assert.False(loaded.HasChanged);
        }
    }
}
