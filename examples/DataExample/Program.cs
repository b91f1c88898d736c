/*
 * Builds a fresh password-protected LiteDB file holding one therapist and two patients that
 * reference it. It then loads the patients for requestor t1 and sends a file through the
 * database's file storage. Access is set per object: the therapist is public, Anna is shared with
 * t1 and Ben only with t2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarreVex.Windows.DataAccessLayer;
using LiteDB;

// A password-protected database with patients, each referencing its therapist, loaded for one
// requestor, and a file stored in it.
public class Therapist : ObservableDataBaseObject, IDataBaseIdentifiable
{
    public string Id { get; set; }
    public string Name { get; set; }
    public BsonValue GetID() => Id;
}

public class Patient : ObservableDataBaseObject, IDataBaseIdentifiable
{
    public string Id { get; set; }
    public string Name { get; set; }
    public Therapist Therapist { get; set; }
    public BsonValue GetID() => Id;
}

class Program
{
    static void Main()
    {
        var file = Path.GetFullPath("example.db");
        // File.Delete does nothing when the file is missing, so every run starts from an empty
        // database.
        File.Delete(file);
        var config = new DataBaseConfig(file, "example-password", "example")
        {
            TypeTableNameMapping = new Dictionary<Type, string> { { typeof(Patient), "patients" }, { typeof(Therapist), "therapists" } }
        };
        IDataBaseContainer db = new LiteDBContainer(config);
        db.SetMapper<Patient, Therapist>(p => p.Therapist);

        var therapist = new Therapist { Id = "t1", Name = "Dr. Berg" };
        // AllowedIDs becomes ["all"], so HasAccess is true for any id, t1 included.
        therapist.MakePublic();
        var own = new Patient { Id = "p1", Name = "Anna", Therapist = therapist };
        // Anna's list becomes ["t1"], so HasAccess("t1") is true.
        own.Share(new[] { "t1" });
        var other = new Patient { Id = "p2", Name = "Ben", Therapist = therapist };
        // Ben's list holds only "t2", so HasAccess("t1") is false for him.
        other.Share(new[] { "t2" });
        db.Upsert(therapist);
        Console.WriteLine($"saved: {db.Upsert(new[] { own, other }).Type}, 2 patients");

        foreach (var patient in db.LoadCollection<Patient>("t1", true))
            Console.WriteLine($"loaded for t1: {patient.Name}, therapist {patient.Therapist.Name}");

        File.WriteAllText("report.txt", "session report");
        // The returned Id is what later addresses the stored file.
        var stored = db.UploadFile("reports/p1", "report.txt");
        db.DownloadFile(stored.Id, "report-copy.txt");
        Console.WriteLine($"file {stored.Id} downloaded: {File.ReadAllText("report-copy.txt")}");
        db.Close();
    }
}
