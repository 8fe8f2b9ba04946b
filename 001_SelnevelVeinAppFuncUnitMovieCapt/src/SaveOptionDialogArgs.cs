using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.FuncUnit.CommonInput;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// What the save dialog hands to its save work: the frames, or one image, and where to save.
    /// </summary>
    public class SaveOptionDialogArgs
    {
        /// <summary>
        /// The frames to save.
        /// </summary>
        public List<MovieCaptureImage> Images { get; set; }

        /// <summary>
        /// Whether each file name gets the frame's time.
        /// </summary>
        public bool? SaveWithTime { get; set; }

        /// <summary>
        /// The folder.
        /// </summary>
        public string DirectoryPath { get; set; }

        /// <summary>
        /// The file name without extension.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// The movie the frames come from.
        /// </summary>
        public string MovieFilePath { get; set; }

        /// <summary>
        /// The one image to save; null when frames are saved.
        /// </summary>
        public BitmapSource BitmapSource { get; set; }

        /// <summary>
        /// The wait window the save runs behind.
        /// </summary>
        public CommonInputWaitWindow WaitWindow { get; set; }
    }
}
