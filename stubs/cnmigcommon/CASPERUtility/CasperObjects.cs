// Stand-in for the host's face database library (CASPER): the objects it hands out.
using System;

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
}
