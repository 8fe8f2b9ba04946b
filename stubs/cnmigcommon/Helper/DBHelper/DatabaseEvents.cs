// Stand-in for the host's database helper (CASPER): the change notices the host sends to add-ons.
using System.Collections.Generic;
using CASPERUtility;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    /// <summary>
    /// Kinds of database change.
    /// </summary>
    public enum EventType
    {
        Detect,
        ClusteringEnd,
        AnalyzeInfoDeleted,
        DetectionInfoCreated,
        DetectionInfoUpdated,
        DetectionInfoDeleted,
        FileSystemCreated,
        FileSystemUpdated,
        FileSystemDeleted,
    }

    /// <summary>
    /// The objects a database change touched.
    /// </summary>
    public class UpdatedCasperObjects
    {
        public List<PersonObject> AddedPersonObjects { get; } = new List<PersonObject>();

        public List<PersonObject> UpdatedPersonObjects { get; } = new List<PersonObject>();

        public List<PersonObject> RemovedPersonObjects { get; } = new List<PersonObject>();

        public List<FaceObject> AddedFaceObjects { get; } = new List<FaceObject>();

        public List<FaceObject> UpdatedFaceObjects { get; } = new List<FaceObject>();

        public List<FaceObject> RemovedFaceObjects { get; } = new List<FaceObject>();

        public List<FileObject> UpdatedFileObjects { get; } = new List<FileObject>();
    }
}
