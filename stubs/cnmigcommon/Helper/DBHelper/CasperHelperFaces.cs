// Stand-in for the host's database helper (CASPER): the store of photos, faces and persons. Face
// detection and clustering are the host's engine and not rebuilt: AddDetectedFace puts a face
// into the store as the engine would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CASPERUtility;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    /// <summary>
    /// The face database calls.
    /// </summary>
    public static partial class CasperHelper
    {
        /// <summary>
        /// Puts a face found in a photo into the store, in the given person or, for null, in a new
        /// unnamed cluster of its own; for null, a photo that already holds a face keeps that one.
        /// </summary>
        public static FaceObject AddDetectedFace(string photoPath, DateTime takenDateTime, PersonObject cluster)
        {
            lock (Sync)
            {
                string fullPath = Path.GetFullPath(photoPath);
                FileObject file = FindFile(fullPath);
                if (file == null)
                {
                    file = new FileObject { FileId = ++Store.LastId, FolderPath = Path.GetDirectoryName(fullPath), FileName = Path.GetFileName(fullPath), TakenDateTime = takenDateTime, CreateDateTime = DateTime.Now };
                    Store.Files.Add(file);
                }
                FaceObject known = cluster == null ? Store.Faces.FirstOrDefault(item => item.FileId == file.FileId) : null;
                if (known != null)
                {
                    return known;
                }
                PersonObject person = cluster ?? NewPerson(string.Empty);
                FaceObject face = new FaceObject { FaceId = ++Store.LastId, FileId = file.FileId };
                Store.Faces.Add(face);
                MoveFace(face, person);
                Save();
                return face;
            }
        }

        /// <summary>
        /// Every person.
        /// </summary>
        public static PersonObject[] GetPersonObjects()
        {
            lock (Sync)
            {
                return Store.Persons.ToArray();
            }
        }

        /// <summary>
        /// The persons of the ids, in order; null where an id is unknown.
        /// </summary>
        public static PersonObject[] GetPersonObjects(IEnumerable<int> personIds)
        {
            lock (Sync)
            {
                return personIds.Select(id => Store.Persons.FirstOrDefault(person => person.PersonId == id)).ToArray();
            }
        }

        /// <summary>
        /// The named persons of a name.
        /// </summary>
        public static PersonObject[] GetPersonObjects(string personName)
        {
            lock (Sync)
            {
                return Store.Persons.Where(person => person.PersonState == DBDefines.PersonStateNamed && person.PersonName == personName).ToArray();
            }
        }

        /// <summary>
        /// The person of a face; null when unknown.
        /// </summary>
        public static PersonObject GetPersonObject(FaceObject face)
        {
            lock (Sync)
            {
                return Store.Persons.FirstOrDefault(person => person.PersonId == face.PersonId);
            }
        }

        /// <summary>
        /// The faces of the ids, in order; null where an id is unknown.
        /// </summary>
        public static FaceObject[] GetFaceObjects(IEnumerable<int> faceIds)
        {
            lock (Sync)
            {
                return faceIds.Select(id => Store.Faces.FirstOrDefault(face => face.FaceId == id)).ToArray();
            }
        }

        /// <summary>
        /// The faces of a person.
        /// </summary>
        public static FaceObject[] GetFaceObjects(PersonObject person)
        {
            lock (Sync)
            {
                return Store.Faces.Where(face => face.PersonId == person.PersonId).ToArray();
            }
        }

        /// <summary>
        /// The faces of ignored persons.
        /// </summary>
        public static FaceObject[] GetIgnoreFaces()
        {
            lock (Sync)
            {
                return Store.Faces.Where(face => Store.Persons.Any(person => person.PersonId == face.PersonId && person.PersonState == DBDefines.PersonStateIgnored)).ToArray();
            }
        }

        /// <summary>
        /// The face that stands for a person; null when the person has no face.
        /// </summary>
        public static FaceObject GetPrimaryFaceObject(PersonObject person)
        {
            lock (Sync)
            {
                return Store.Faces.FirstOrDefault(face => face.FaceId == person.PrimaryFaceId && face.PersonId == person.PersonId);
            }
        }

        /// <summary>
        /// The photo of a face; null when unknown.
        /// </summary>
        public static FileObject GetFaceFileObject(FaceObject face)
        {
            lock (Sync)
            {
                return Store.Files.FirstOrDefault(file => file.FileId == face.FileId);
            }
        }

        /// <summary>
        /// True for a person of ignored faces.
        /// </summary>
        public static bool IsIgnorePerson(PersonObject person)
        {
            return person.PersonState == DBDefines.PersonStateIgnored;
        }

        /// <summary>
        /// Reads the photos' details (date, size); true when every photo exists.
        /// </summary>
        public static bool LoadDetailInfo(IList<FileObject> files)
        {
            return files.All(file => File.Exists(Path.Combine(file.FolderPath, file.FileName)));
        }

        /// <summary>
        /// The facts of a photo shown in the information panel; null when it is not in the store.
        /// </summary>
        public static FileInformation GetFileInformation(FileObject file)
        {
            lock (Sync)
            {
                if (file == null || !Store.Files.Contains(file))
                {
                    return null;
                }
                FileInfo info = new FileInfo(Path.Combine(file.FolderPath, file.FileName));
                IEnumerable<string> names = Store.Faces.Where(face => face.FileId == file.FileId)
                    .Select(face => Store.Persons.FirstOrDefault(person => person.PersonId == face.PersonId && person.PersonState == DBDefines.PersonStateNamed))
                    .Where(person => person != null).Select(person => person.PersonName).Distinct();
                return new FileInformation
                {
                    TakenDateTime = file.TakenDateTime,
                    FileSize = info.Exists ? (info.Length + 1023) / 1024 : (long?)null,
                    Rating = file.Rating,
                    PersonName = string.Join(", ", names),
                };
            }
        }

        /// <summary>
        /// Names a person; an empty name makes it an unnamed cluster again.
        /// </summary>
        public static bool SetPersonName(PersonObject person, StringChanger name, bool notify)
        {
            lock (Sync)
            {
                if (!Store.Persons.Contains(person))
                {
                    return false;
                }
                person.PersonName = name.Value ?? string.Empty;
                person.PersonState = string.IsNullOrEmpty(person.PersonName) ? DBDefines.PersonStateUnknown : DBDefines.PersonStateNamed;
                return Save();
            }
        }

        /// <summary>
        /// Sets a person's relationship and birthday.
        /// </summary>
        public static bool SetPersonProperties(PersonObject person, IntegerChanger relationshipType, DateTimeChanger birthday)
        {
            lock (Sync)
            {
                if (!Store.Persons.Contains(person))
                {
                    return false;
                }
                person.RelationshipType = relationshipType.Value;
                person.Birthday = birthday.Value == default(DateTime) ? (DateTime?)null : birthday.Value;
                return Save();
            }
        }

        /// <summary>
        /// Rates photos, 0 to 5.
        /// </summary>
        public static bool SetRating(IEnumerable<FileObject> files, int rating)
        {
            lock (Sync)
            {
                foreach (FileObject file in files)
                {
                    file.Rating = rating;
                }
                return Save();
            }
        }

        /// <summary>
        /// Registers faces as a new person with a name (an unnamed cluster for an empty name);
        /// removedFaceIds holds the faces that are no longer in the store.
        /// </summary>
        public static bool RegisterFaceObjects(string personName, IEnumerable<FaceObject> faces, int primaryFaceIndex, out PersonObject person, out int[] removedFaceIds, bool notify)
        {
            lock (Sync)
            {
                List<FaceObject> known = SplitKnown(faces, out removedFaceIds);
                person = null;
                if (known.Count == 0)
                {
                    return removedFaceIds.Length > 0;
                }
                PersonObject created = NewPerson(personName);
                known.ForEach(face => MoveFace(face, created));
                created.PrimaryFaceId = known[Math.Min(Math.Max(primaryFaceIndex, 0), known.Count - 1)].FaceId;
                person = created;
                return Save();
            }
        }

        /// <summary>
        /// Moves faces to a person; removedFaceIds holds the faces that are no longer in the store.
        /// </summary>
        public static bool RegisterFaceObjects(PersonObject person, IEnumerable<FaceObject> faces, out int[] removedFaceIds)
        {
            lock (Sync)
            {
                List<FaceObject> known = SplitKnown(faces, out removedFaceIds);
                if (!Store.Persons.Contains(person))
                {
                    return false;
                }
                known.ForEach(face => MoveFace(face, person));
                return Save();
            }
        }

        /// <summary>
        /// Makes a face of a person its primary face.
        /// </summary>
        public static bool RegisterPrimaryFaceObject(PersonObject person, FaceObject face)
        {
            lock (Sync)
            {
                if (face == null || face.PersonId != person.PersonId)
                {
                    return false;
                }
                person.PrimaryFaceId = face.FaceId;
                return Save();
            }
        }

        /// <summary>
        /// Moves faces to the person of ignored faces; removedFaceIds holds the faces that are no
        /// longer in the store.
        /// </summary>
        public static bool RegisterIgnoreFaces(IEnumerable<FaceObject> faces, out int[] removedFaceIds)
        {
            lock (Sync)
            {
                List<FaceObject> known = SplitKnown(faces, out removedFaceIds);
                PersonObject ignored = IgnoredPerson();
                known.ForEach(face => MoveFace(face, ignored));
                return Save();
            }
        }

        /// <summary>
        /// Moves every face of the persons to the person of ignored faces.
        /// </summary>
        public static bool RegisterIgnorePersons(IEnumerable<PersonObject> persons)
        {
            lock (Sync)
            {
                PersonObject ignored = IgnoredPerson();
                foreach (PersonObject person in persons.Where(person => person != null && person != ignored).ToList())
                {
                    Store.Faces.Where(face => face.PersonId == person.PersonId).ToList().ForEach(face => MoveFace(face, ignored));
                }
                return Save();
            }
        }

        /// <summary>
        /// Merges persons into a target person: their faces move to it and they go away.
        /// </summary>
        public static bool IntegratePersons(PersonObject target, IEnumerable<PersonObject> persons)
        {
            lock (Sync)
            {
                if (!Store.Persons.Contains(target))
                {
                    return false;
                }
                foreach (PersonObject person in persons.Where(person => person != target).ToList())
                {
                    Store.Faces.Where(face => face.PersonId == person.PersonId).ToList().ForEach(face => MoveFace(face, target));
                }
                return Save();
            }
        }

        /// <summary>
        /// Splits faces into those in the store and the ids of those that are not.
        /// </summary>
        private static List<FaceObject> SplitKnown(IEnumerable<FaceObject> faces, out int[] removedFaceIds)
        {
            List<FaceObject> list = faces.Where(face => face != null).ToList();
            removedFaceIds = list.Where(face => !Store.Faces.Contains(face)).Select(face => face.FaceId).ToArray();
            return list.Where(Store.Faces.Contains).ToList();
        }

        /// <summary>
        /// A new person: named for a name, else an unnamed cluster.
        /// </summary>
        private static PersonObject NewPerson(string name)
        {
            PersonObject person = new PersonObject
            {
                PersonId = ++Store.LastId,
                PersonName = name ?? string.Empty,
                PersonState = string.IsNullOrEmpty(name) ? DBDefines.PersonStateUnknown : DBDefines.PersonStateNamed,
            };
            Store.Persons.Add(person);
            return person;
        }

        /// <summary>
        /// The one person of ignored faces, created when first needed.
        /// </summary>
        private static PersonObject IgnoredPerson()
        {
            PersonObject ignored = Store.Persons.FirstOrDefault(person => person.PersonState == DBDefines.PersonStateIgnored);
            if (ignored == null)
            {
                ignored = NewPerson(string.Empty);
                ignored.PersonState = DBDefines.PersonStateIgnored;
            }
            return ignored;
        }

        /// <summary>
        /// Gives a person whose primary face left it another one, or takes it out of the store when
        /// it has no face left; true when it stays.
        /// </summary>
        private static bool KeepPrimaryFace(PersonObject person)
        {
            FaceObject next = Store.Faces.FirstOrDefault(item => item.PersonId == person.PersonId);
            if (next == null)
            {
                Store.Persons.Remove(person);
                return false;
            }
            if (!Store.Faces.Any(item => item.FaceId == person.PrimaryFaceId && item.PersonId == person.PersonId))
            {
                person.PrimaryFaceId = next.FaceId;
            }
            return true;
        }

        /// <summary>
        /// Moves a face to a person. The person it leaves gets another primary face, or goes away
        /// when it has none left; a person without a primary face gets this one.
        /// </summary>
        private static void MoveFace(FaceObject face, PersonObject person)
        {
            PersonObject old = Store.Persons.FirstOrDefault(item => item.PersonId == face.PersonId);
            face.PersonId = person.PersonId;
            if (old != null && old != person && old.PrimaryFaceId == face.FaceId)
            {
                KeepPrimaryFace(old);
            }
            if (!Store.Faces.Any(item => item.PersonId == person.PersonId && item.FaceId == person.PrimaryFaceId))
            {
                person.PrimaryFaceId = face.FaceId;
            }
        }
    }

    /// <summary>
    /// The facts of a photo for the information panel.
    /// </summary>
    public class FileInformation
    {
        /// <summary>
        /// When the photo was taken.
        /// </summary>
        public DateTime? TakenDateTime { get; set; }

        /// <summary>
        /// The file size in KB; null when the file is missing.
        /// </summary>
        public long? FileSize { get; set; }

        /// <summary>
        /// The rating, 0 to 5.
        /// </summary>
        public int Rating { get; set; }

        /// <summary>
        /// The event of the photo; the store keeps none.
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// The named persons in the photo.
        /// </summary>
        public string PersonName { get; set; }
    }

    /// <summary>
    /// Values of the face database.
    /// </summary>
    public static class DBDefines
    {
        public const int PersonStateNamed = 0;
        public const int PersonStateUnknown = 1;
        public const int PersonStateIgnored = 2;

        public const int RelationshipTypeNotSet = 0;
        public const int RelationshipTypeSon = 6;
        public const int RelationshipTypeDaughter = 7;
        public const int RelationshipTypeGrandson = 11;
        public const int RelationshipTypeGranddaughter = 12;
    }

    /// <summary>
    /// A new text value for a database field.
    /// </summary>
    public sealed class StringChanger
    {
        /// <summary>
        /// The value.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// An update to a value.
        /// </summary>
        public static StringChanger Updater(string value)
        {
            return new StringChanger { Value = value };
        }
    }

    /// <summary>
    /// A new number for a database field.
    /// </summary>
    public sealed class IntegerChanger
    {
        /// <summary>
        /// The value.
        /// </summary>
        public int Value { get; private set; }

        /// <summary>
        /// An update to a value.
        /// </summary>
        public static IntegerChanger Updater(int value)
        {
            return new IntegerChanger { Value = value };
        }
    }

    /// <summary>
    /// A new date for a database field; default(DateTime) clears it.
    /// </summary>
    public sealed class DateTimeChanger
    {
        /// <summary>
        /// The value.
        /// </summary>
        public DateTime Value { get; private set; }

        /// <summary>
        /// An update to a value.
        /// </summary>
        public static DateTimeChanger Updater(DateTime value)
        {
            return new DateTimeChanger { Value = value };
        }
    }
}
