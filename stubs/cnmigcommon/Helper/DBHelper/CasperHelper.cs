// Stand-in for the host's database helper (CASPER): a small store kept in an XML file under the
// per-user data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using CASPERUtility;

namespace Selnevel.VeinApp.Helper.DBHelper
{
    /// <summary>
    /// The database calls of the add-ons.
    /// </summary>
    public static partial class CasperHelper
    {
        /// <summary>
        /// Guards the store.
        /// </summary>
        private static readonly object Sync = new object();

        /// <summary>
        /// The store, read on first use.
        /// </summary>
        private static CasperStore store;

        /// <summary>
        /// How many callers have stopped background registering.
        /// </summary>
        private static int stopCount;

        /// <summary>
        /// The store file.
        /// </summary>
        private static string StorePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Selnevel", "VeinApp", "Casper", "casper.xml"); }
        }

        /// <summary>
        /// The store.
        /// </summary>
        private static CasperStore Store
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(StorePath) ? Load() : new CasperStore();
                }
                return store;
            }
        }

        /// <summary>
        /// Pauses the background registering of new files.
        /// </summary>
        public static void StopBackgroundRegistering()
        {
            lock (Sync)
            {
                stopCount++;
            }
        }

        /// <summary>
        /// Resumes the background registering once every stop is matched.
        /// </summary>
        public static void StartBackgroundRegistering()
        {
            lock (Sync)
            {
                stopCount = Math.Max(0, stopCount - 1);
                System.Threading.Monitor.PulseAll(Sync);
            }
        }

        /// <summary>
        /// The folders of the registered premium items.
        /// </summary>
        public static IEnumerable<string> GetPremiumObjectPaths()
        {
            lock (Sync)
            {
                return Store.PremiumObjects.Select(item => item.Path).ToList();
            }
        }

        /// <summary>
        /// The use limits of a premium item; null when the folder is not registered.
        /// </summary>
        public static PremiumPrintInfo GetPremiumContentsInfo(string path)
        {
            lock (Sync)
            {
                PremiumObjectRecord record = FindPremiumObject(path);
                if (record == null)
                {
                    return null;
                }
                return new PremiumPrintInfo
                {
                    PremiumContentsInfo = new PremiumContentsInfo { ExpiredDate = record.ExpiredDate, PrintCount = record.PrintCount, PrintableNum = record.PrintableNum },
                    ParentFileObject = new FileObject { FileId = record.FileId, FolderPath = Path.GetDirectoryName(record.Path), FileName = Path.GetFileName(record.Path), CreateDateTime = record.RegisteredDate },
                };
            }
        }

        /// <summary>
        /// Registers a premium item folder: it may be printed printQuota times until the earlier of
        /// the two dates. False when the folder is missing or already registered.
        /// </summary>
        public static bool RegisterPremiumObject(string path, int printQuota, DateTime usageDuring, DateTime usagePeriod, DateTime now)
        {
            lock (Sync)
            {
                if (!Directory.Exists(path) || FindPremiumObject(path) != null)
                {
                    return false;
                }
                Store.PremiumObjects.Add(new PremiumObjectRecord
                {
                    FileId = ++Store.LastId,
                    Path = Path.GetFullPath(path),
                    PrintableNum = printQuota,
                    ExpiredDate = usageDuring < usagePeriod ? usageDuring : usagePeriod,
                    RegisteredDate = now,
                });
                return Save();
            }
        }

        /// <summary>
        /// Finds a premium item by folder.
        /// </summary>
        private static PremiumObjectRecord FindPremiumObject(string path)
        {
            string fullPath = Path.GetFullPath(path);
            return Store.PremiumObjects.FirstOrDefault(item => string.Equals(item.Path, fullPath, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Reads the store file; an unreadable file gives an empty store.
        /// </summary>
        private static CasperStore Load()
        {
            try
            {
                using (FileStream stream = File.OpenRead(StorePath))
                {
                    return (CasperStore)new XmlSerializer(typeof(CasperStore)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException)
            {
                return new CasperStore();
            }
        }

        /// <summary>
        /// Writes the store file.
        /// </summary>
        private static bool Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
                using (FileStream stream = File.Create(StorePath))
                {
                    new XmlSerializer(typeof(CasperStore)).Serialize(stream, Store);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The contents of the store file.
    /// </summary>
    public class CasperStore
    {
        /// <summary>
        /// The last id handed out.
        /// </summary>
        public int LastId { get; set; }

        /// <summary>
        /// The registered premium items.
        /// </summary>
        public List<PremiumObjectRecord> PremiumObjects { get; set; } = new List<PremiumObjectRecord>();

        /// <summary>
        /// The photos.
        /// </summary>
        public List<FileObject> Files { get; set; } = new List<FileObject>();

        /// <summary>
        /// The faces.
        /// </summary>
        public List<FaceObject> Faces { get; set; } = new List<FaceObject>();

        /// <summary>
        /// The persons.
        /// </summary>
        public List<PersonObject> Persons { get; set; } = new List<PersonObject>();
    }

    /// <summary>
    /// A registered premium item.
    /// </summary>
    public class PremiumObjectRecord
    {
        /// <summary>
        /// The id of the item's folder.
        /// </summary>
        public int FileId { get; set; }

        /// <summary>
        /// The item's folder.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// How often it may be printed.
        /// </summary>
        public int PrintableNum { get; set; }

        /// <summary>
        /// How often it was printed.
        /// </summary>
        public int PrintCount { get; set; }

        /// <summary>
        /// The last day it may be used.
        /// </summary>
        public DateTime ExpiredDate { get; set; }

        /// <summary>
        /// When it was registered.
        /// </summary>
        public DateTime RegisteredDate { get; set; }
    }

    /// <summary>
    /// The use limits of a premium item and its folder.
    /// </summary>
    public class PremiumPrintInfo
    {
        /// <summary>
        /// The use limits.
        /// </summary>
        public PremiumContentsInfo PremiumContentsInfo { get; set; }

        /// <summary>
        /// The item's folder.
        /// </summary>
        public FileObject ParentFileObject { get; set; }
    }

    /// <summary>
    /// The use limits of a premium item.
    /// </summary>
    public class PremiumContentsInfo
    {
        /// <summary>
        /// The last day it may be used.
        /// </summary>
        public DateTime ExpiredDate { get; set; }

        /// <summary>
        /// How often it was printed.
        /// </summary>
        public int PrintCount { get; set; }

        /// <summary>
        /// How often it may be printed.
        /// </summary>
        public int PrintableNum { get; set; }
    }
}
