// Stand-in for the host's face database library (CASPER): the objects it hands out. The store
// in Selnevel.VeinApp.Helper.DBHelper.CasperHelper keeps these objects and hands out the same
// instance for the same record.
using System;
using Selnevel.VeinApp.Helper.DBHelper;

namespace CASPERUtility
{
    /// <summary>
    /// A file (photo or folder) known to the database.
    /// </summary>
    public class FileObject
    {
        /// <summary>
        /// The file id.
        /// </summary>
        public int FileId { get; set; }

        /// <summary>
        /// The folder of the file.
        /// </summary>
        public string FolderPath { get; set; }

        /// <summary>
        /// The file name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The rating, 0 to 5.
        /// </summary>
        public int Rating { get; set; }

        /// <summary>
        /// When the photo was taken.
        /// </summary>
        public DateTime TakenDateTime { get; set; }

        /// <summary>
        /// When the file was registered.
        /// </summary>
        public DateTime CreateDateTime { get; set; }
    }

    /// <summary>
    /// A person: a named person, an unnamed cluster of faces, or the person of ignored faces.
    /// </summary>
    public class PersonObject
    {
        /// <summary>
        /// The person id.
        /// </summary>
        public int PersonId { get; set; }

        /// <summary>
        /// The name; empty for an unnamed person.
        /// </summary>
        public string PersonName { get; set; }

        /// <summary>
        /// The relationship, one of the DBDefines.RelationshipType values.
        /// </summary>
        public int RelationshipType { get; set; }

        /// <summary>
        /// The birthday, if known.
        /// </summary>
        public DateTime? Birthday { get; set; }

        /// <summary>
        /// One of the DBDefines.PersonState values.
        /// </summary>
        public int PersonState { get; set; }

        /// <summary>
        /// The face that stands for the person.
        /// </summary>
        public int PrimaryFaceId { get; set; }
    }

    /// <summary>
    /// A face found in a photo.
    /// </summary>
    public class FaceObject
    {
        /// <summary>
        /// The face id.
        /// </summary>
        public int FaceId { get; set; }

        /// <summary>
        /// The photo of the face.
        /// </summary>
        public int FileId { get; set; }

        /// <summary>
        /// The person of the face.
        /// </summary>
        public int PersonId { get; set; }

        /// <summary>
        /// Gets the person of the face; 0 on success.
        /// </summary>
        public int GetPersonObject(ref PersonObject person)
        {
            person = CasperHelper.GetPersonObject(this);
            return person == null ? CasperUtilResult.NotFound : CasperUtilResult.Success;
        }

        /// <summary>
        /// Gets the photo of the face; 0 on success.
        /// </summary>
        public int GetFileObject(ref FileObject file)
        {
            file = CasperHelper.GetFaceFileObject(this);
            return file == null ? CasperUtilResult.NotFound : CasperUtilResult.Success;
        }
    }

    /// <summary>
    /// Result codes of the face database objects.
    /// </summary>
    public static class CasperUtilResult
    {
        /// <summary>
        /// Success.
        /// </summary>
        public const int Success = 0;

        /// <summary>
        /// The object is not in the store.
        /// </summary>
        public const int NotFound = 1;

        /// <summary>
        /// True for an error code.
        /// </summary>
        public static bool IsError(int result)
        {
            return result != Success;
        }
    }
}
