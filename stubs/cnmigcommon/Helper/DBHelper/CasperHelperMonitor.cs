// Stand-in for the host's face engine and file monitoring: registers photos in the background and
// follows the store's photos on disk, raising the database notices that the add-ons listen to.
// Detection and clustering are not rebuilt: each photo gets a face of its own unnamed cluster.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CASPERUtility;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    /// <summary>
    /// The database notices.
    /// </summary>
    public static partial class CasperHelper
    {
        /// <summary>
        /// The watchers of the store's photo folders, by folder.
        /// </summary>
        private static readonly Dictionary<string, FileSystemWatcher> Watchers = new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Raised on a worker thread when the store changes in the background.
        /// </summary>
        public static event Action<EventType, UpdatedCasperObjects> DatabaseEvent;

        /// <summary>
        /// Registers photos on a worker thread (Detect, a FileSystemCreated notice for each face
        /// added, ClusteringEnd), waiting while background registering is stopped; then watches the
        /// folders of the store's photos.
        /// </summary>
        public static void RegisterInBackground(IList<string> photoPaths)
        {
            new Thread(() =>
            {
                if (photoPaths.Count > 0)
                {
                    Notify(EventType.Detect, new UpdatedCasperObjects());
                    foreach (string photo in photoPaths)
                    {
                        UpdatedCasperObjects created = new UpdatedCasperObjects();
                        lock (Sync)
                        {
                            while (stopCount > 0)
                            {
                                Monitor.Wait(Sync);
                            }
                            int faceCount = Store.Faces.Count;
                            FaceObject face = AddDetectedFace(photo, File.GetLastWriteTime(photo), null);
                            if (Store.Faces.Count > faceCount)
                            {
                                created.AddedFaceObjects.Add(face);
                                created.AddedPersonObjects.Add(GetPersonObject(face));
                            }
                        }
                        if (created.AddedFaceObjects.Count > 0)
                        {
                            Notify(EventType.FileSystemCreated, created);
                        }
                    }
                    Notify(EventType.ClusteringEnd, new UpdatedCasperObjects());
                }
                lock (Sync)
                {
                    Store.Files.Select(file => file.FolderPath).Where(Directory.Exists).ToList().ForEach(Watch);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Watches a folder for deleted and changed photos.
        /// </summary>
        private static void Watch(string folder)
        {
            if (Watchers.ContainsKey(folder))
            {
                return;
            }
            FileSystemWatcher watcher = new FileSystemWatcher(folder) { NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite };
            watcher.Deleted += (sender, e) => RemoveFile(e.FullPath);
            watcher.Changed += (sender, e) =>
            {
                FileObject file;
                lock (Sync)
                {
                    file = FindFile(e.FullPath);
                }
                if (file != null)
                {
                    UpdatedCasperObjects updated = new UpdatedCasperObjects();
                    updated.UpdatedFileObjects.Add(file);
                    Notify(EventType.FileSystemUpdated, updated);
                }
            };
            watcher.EnableRaisingEvents = true;
            Watchers.Add(folder, watcher);
        }

        /// <summary>
        /// Takes a deleted photo out of the store with its faces and the persons left with no face,
        /// and sends the FileSystemDeleted notice.
        /// </summary>
        private static void RemoveFile(string path)
        {
            UpdatedCasperObjects removed = new UpdatedCasperObjects();
            lock (Sync)
            {
                FileObject file = FindFile(path);
                if (file == null)
                {
                    return;
                }
                Store.Files.Remove(file);
                removed.RemovedFaceObjects.AddRange(Store.Faces.Where(face => face.FileId == file.FileId));
                Store.Faces.RemoveAll(removed.RemovedFaceObjects.Contains);
                foreach (PersonObject person in Store.Persons.Where(person => removed.RemovedFaceObjects.Any(face => face.PersonId == person.PersonId)).ToList())
                {
                    (KeepPrimaryFace(person) ? removed.UpdatedPersonObjects : removed.RemovedPersonObjects).Add(person);
                }
                Save();
            }
            Notify(EventType.FileSystemDeleted, removed);
        }

        /// <summary>
        /// The photo of a path; null when it is not in the store.
        /// </summary>
        private static FileObject FindFile(string path)
        {
            string fullPath = Path.GetFullPath(path);
            return Store.Files.FirstOrDefault(item => string.Equals(Path.Combine(item.FolderPath, item.FileName), fullPath, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Raises a notice.
        /// </summary>
        private static void Notify(EventType eventType, UpdatedCasperObjects objects)
        {
            Action<EventType, UpdatedCasperObjects> handler = DatabaseEvent;
            if (handler != null)
            {
                handler(eventType, objects);
            }
        }
    }
}
