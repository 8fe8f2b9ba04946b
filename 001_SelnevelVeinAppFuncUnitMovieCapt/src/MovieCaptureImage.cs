using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.FuncUnit.CommonInput.ThumbnailViewer;
using Selnevel.VeinApp.Helper;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// A captured frame: its file in the temporary folder, its movie position and its context
    /// menu (Open, Save, Delete, separator, Print, separator, Select all).
    /// </summary>
    public class MovieCaptureImage : CommonThumbnail
    {
        /// <summary>
        /// Creates the thumbnail of a frame file.
        /// </summary>
        public MovieCaptureImage(string framePath, long posValue)
        {
            this.FramePath = framePath;
            this.PosValue = posValue;
            this.ThumbnailName = MovieCaptureController.ConvertLongPosToTimeSpan(posValue).ToString(@"h\:mm\:ss\.ff");
            using (Stream stream = this.GetSomeStream)
            {
                BitmapImage thumbnail = new BitmapImage();
                thumbnail.BeginInit();
                thumbnail.CacheOption = BitmapCacheOption.OnLoad;
                thumbnail.DecodePixelWidth = 160;
                thumbnail.StreamSource = stream;
                thumbnail.EndInit();
                this.ThumbnailSource = thumbnail;
            }
            VAContextMenu menu = new VAContextMenu();
            menu.Items.Add(new VAContextMenuItem { Header = Properties.Resources.FileMenuOpen, Command = MovieCaptureMenu.OpenCommand });
            menu.Items.Add(new VAContextMenuItem { Header = Properties.Resources.FileMenuSave, Command = MovieCaptureMenu.SaveCommand });
            menu.Items.Add(new VAContextMenuItem { Header = Properties.Resources.FileMenuDelete, Command = MovieCaptureMenu.DeleteCommand });
            menu.Items.Add(new Separator());
            menu.Items.Add(new VAContextMenuItem { Header = Properties.Resources.FileMenuPrint, Command = MovieCaptureMenu.PrintCommand });
            menu.Items.Add(new Separator());
            menu.Items.Add(new VAContextMenuItem { Header = Properties.Resources.EditMenuSelectAll, Command = MovieCaptureMenu.SelectAllCommand });
            this.ContextMenu = menu;
            this.ContextMenuOpening += (sender, e) => MovieCaptureController.Instance.ControlView.SetContextMenuItemDisp(this);
        }

        /// <summary>
        /// The frame file.
        /// </summary>
        public string FramePath { get; private set; }

        /// <summary>
        /// The frame's position in the movie, in 100-ns units.
        /// </summary>
        public long PosValue { get; private set; }

        /// <summary>
        /// True for the frame that has the keyboard focus in its list.
        /// </summary>
        public bool IsKeyFocused { get; set; }

        /// <summary>
        /// A new stream over the frame file, which the caller disposes; null when the file is gone.
        /// </summary>
        public Stream GetSomeStream
        {
            get
            {
                try
                {
                    return new FileStream(this.FramePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (IOException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The full frame, decoded and frozen; null when the file is gone.
        /// </summary>
        public BitmapSource LoadFrame()
        {
            using (Stream stream = this.GetSomeStream)
            {
                return stream == null ? null : Common.Utilities.CommonUtility.CreateBitmapImage(stream, Size.Empty);
            }
        }
    }
}
