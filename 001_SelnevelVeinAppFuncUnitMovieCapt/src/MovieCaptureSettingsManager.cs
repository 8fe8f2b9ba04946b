using System;
using System.IO;
using System.Xml.Serialization;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// Reads and writes the unit's settings file; a missing or broken file gives fresh settings.
    /// </summary>
    public class MovieCaptureSettingsManager
    {
        /// <summary>
        /// The settings file.
        /// </summary>
        private readonly string path;

        /// <summary>
        /// Reads the settings file.
        /// </summary>
        public MovieCaptureSettingsManager(string path)
        {
            this.path = path;
            this.MovieCaptureSettings = Read(path) ?? new MovieCaptureSettings();
        }

        /// <summary>
        /// The settings.
        /// </summary>
        public MovieCaptureSettings MovieCaptureSettings { get; private set; }

        /// <summary>
        /// Writes the settings file.
        /// </summary>
        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.path));
            using (FileStream stream = new FileStream(this.path, FileMode.Create, FileAccess.Write))
            {
                new XmlSerializer(typeof(MovieCaptureSettings)).Serialize(stream, this.MovieCaptureSettings);
            }
        }

        /// <summary>
        /// Reads a settings file; null when it is missing or broken.
        /// </summary>
        private static MovieCaptureSettings Read(string path)
        {
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    return new XmlSerializer(typeof(MovieCaptureSettings)).Deserialize(stream) as MovieCaptureSettings;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is UnauthorizedAccessException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The unit's settings.
    /// </summary>
    public class MovieCaptureSettings
    {
        /// <summary>
        /// The options of the save dialog.
        /// </summary>
        public MovieCaptureSaveDialogSettings MovieCaptureSaveDialogSettings { get; set; } = new MovieCaptureSaveDialogSettings();
    }

    /// <summary>
    /// The options of the save dialog; null until first saved.
    /// </summary>
    public class MovieCaptureSaveDialogSettings
    {
        /// <summary>
        /// Whether file names get the frame's time.
        /// </summary>
        public bool? AddCutTimeToFileName { get; set; }

        /// <summary>
        /// Whether frames go into a folder named after the movie.
        /// </summary>
        public bool? CreateDirectoryMovieFileName { get; set; }
    }
}
