using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Helper;
using Selnevel.VeinApp.Helper.ImageCorrection;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// The unit's hub: its views and windows, the captured frames and what is done with them.
    /// </summary>
    public class MovieCaptureController
    {
        /// <summary>
        /// The one controller.
        /// </summary>
        private static readonly MovieCaptureController instance = new MovieCaptureController();

        /// <summary>
        /// The host controller.
        /// </summary>
        private IBaseUnitController baseUnitController;

        /// <summary>
        /// The one controller.
        /// </summary>
        public static MovieCaptureController Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The main view.
        /// </summary>
        public MovieCaptureMainView OwnerView { get; private set; }

        /// <summary>
        /// The host window that holds the views.
        /// </summary>
        public Window OwnerWindow { get; private set; }

        /// <summary>
        /// The floating playback window.
        /// </summary>
        public MovieCaptureControlWindow ControlWindow { get; private set; }

        /// <summary>
        /// The control bar.
        /// </summary>
        public MovieCaptureControlView ControlView { get; private set; }

        /// <summary>
        /// The key bindings the unit added to the main view, removed when it ends.
        /// </summary>
        public IList<InputBinding> InputBindingList { get; } = new List<InputBinding>();

        /// <summary>
        /// The command bindings the unit added to the host window, removed when it ends.
        /// </summary>
        public IList<CommandBinding> CommandBindingList { get; } = new List<CommandBinding>();

        /// <summary>
        /// False while captured frames are not saved.
        /// </summary>
        public bool IsSaved { get; set; } = true;

        /// <summary>
        /// The unit's settings.
        /// </summary>
        public MovieCaptureSettingsManager SettingsManager { get; private set; }

        /// <summary>
        /// The folder of this session's frame files.
        /// </summary>
        public string TempFolderPath { get; private set; }

        /// <summary>
        /// A movie position in 100-ns units as a time.
        /// </summary>
        public static TimeSpan ConvertLongPosToTimeSpan(long pos)
        {
            return TimeSpan.FromTicks(pos);
        }

        /// <summary>
        /// Starts a session: the temporary folder and the settings.
        /// </summary>
        public void Initialize(IBaseUnitController controller)
        {
            this.baseUnitController = controller;
            this.TempFolderPath = Path.Combine(Path.GetTempPath(), "VeinApp", "MovieCapture", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.TempFolderPath);
            this.SettingsManager = new MovieCaptureSettingsManager(Path.Combine(ApplicationEnvironment.GetLocalApplicationDataPath(ApplicationEnvironment.FolderType.AddOn, new[] { "MovieCapture" }), "MovieCaptureSettings.xml"));
        }

        /// <summary>
        /// Creates the views and the playback window on a movie.
        /// </summary>
        public void CreateViews(Window owner, string moviePath)
        {
            this.OwnerWindow = owner;
            this.ControlView = new MovieCaptureControlView();
            this.OwnerView = new MovieCaptureMainView();
            this.OwnerView.MovieModeView.MovieView.MoviePath = moviePath;
            this.OwnerView.ViewMode = EnumViewMode.Movie;
            this.ControlWindow = new MovieCaptureControlWindow { Owner = owner };
            this.ShowControlWindow(false);
        }

        /// <summary>
        /// Ends the session: bindings, window and player, settings and frame files.
        /// </summary>
        public void Uninitialize()
        {
            foreach (InputBinding binding in this.InputBindingList)
            {
                this.OwnerView.InputBindings.Remove(binding);
            }
            foreach (CommandBinding binding in this.CommandBindingList)
            {
                this.OwnerWindow.CommandBindings.Remove(binding);
            }
            this.InputBindingList.Clear();
            this.CommandBindingList.Clear();
            if (this.ControlWindow != null)
            {
                this.ControlWindow.Close();
                this.OwnerView.MovieModeView.MovieView.Player.Close();
            }
            this.SettingsManager.Save();
            Common.Utilities.FileUtilities.DeleteDirectories(this.TempFolderPath);
        }

        /// <summary>
        /// Captures the movie's current frame into the frame list.
        /// </summary>
        public void Capture()
        {
            long position;
            BitmapSource frame = this.OwnerView.MovieModeView.MovieView.CaptureFrame(out position);
            if (frame == null)
            {
                return;
            }
            this.OwnerView.ThumbnailListBox.Items.Add(new MovieCaptureImage(this.SaveTemporary(frame), position));
            this.IsSaved = false;
        }

        /// <summary>
        /// Shows the focused frame magnified.
        /// </summary>
        public void ShowMagnifiedView()
        {
            MovieCaptureImage image = this.FocusedImage;
            if (image == null)
            {
                return;
            }
            this.OwnerView.MovieModeView.MagnifiedViewImage.Source = image.LoadFrame();
            this.OwnerView.ViewMode = EnumViewMode.Magnified;
        }

        /// <summary>
        /// Hides the playback window.
        /// </summary>
        public void HideControlWindow()
        {
            this.ControlWindow.Hide();
        }

        /// <summary>
        /// Shows the playback window, and activates it when asked.
        /// </summary>
        public void ShowControlWindow(bool activate)
        {
            this.ControlWindow.Show();
            if (activate)
            {
                this.ControlWindow.Activate();
            }
        }

        /// <summary>
        /// Hands the selected frames, or the synthesized image, to the host's print dialog.
        /// </summary>
        public void Print()
        {
            List<string> files = this.OwnerView.ViewMode == EnumViewMode.MultiSynth
                ? new List<string> { this.SaveTemporary(this.OwnerView.MultiSynthModeView.CorrectedView.Source as BitmapSource) }
                : this.SelectedImages.Select(image => image.FramePath).ToList();
            files.RemoveAll(file => file == null);
            if (files.Count == 0)
            {
                return;
            }
            RequestParam request = new RequestParam
            {
                ActionName = "ShowFilePrintDialog",
                InParams = new List<Tuple<Type, object>> { new Tuple<Type, object>(typeof(IList<string>), files), new Tuple<Type, object>(typeof(int), 0) },
            };
            uint result = this.baseUnitController.RequestProcess(request);
            if (!VAResultCode.IsSuccess(result))
            {
                MessageUtility.ShowExceptionMessage(new InvalidOperationException("ShowFilePrintDialog: 0x" + result.ToString("X8")));
            }
        }

        /// <summary>
        /// Deletes the selected frames; a magnified frame is deleted and the movie mode shown.
        /// </summary>
        public static void Delete()
        {
            MovieCaptureController controller = Instance;
            foreach (MovieCaptureImage image in controller.SelectedImages.ToList())
            {
                controller.OwnerView.ThumbnailListBox.Items.Remove(image);
                Common.Utilities.FileUtilities.DeleteFile(image.FramePath);
            }
            if (controller.OwnerView.ViewMode == EnumViewMode.Magnified)
            {
                controller.OwnerView.ViewMode = EnumViewMode.Movie;
            }
            controller.OnSelectionChanged();
        }

        /// <summary>
        /// Follows a selection change: the mode buttons, the corrected frame or the synthesis; shows
        /// what it throws.
        /// </summary>
        internal void OnSelectionChanged()
        {
            if (this.OwnerView == null || this.ControlView == null)
            {
                return;
            }
            try
            {
                MovieCaptureImage focused = this.FocusedImage;
                switch (this.OwnerView.ViewMode)
                {
                    case EnumViewMode.Movie:
                        VAButton detail = this.ControlView.ButtonAreaRight.Content as VAButton;
                        if (detail != null)
                        {
                            detail.IsEnabled = this.OwnerView.ThumbnailListBox.SelectedItems.Count > 0;
                        }
                        break;
                    case EnumViewMode.Corrected:
                        // Correct and Compare stand in the two button areas; a selected frame enables them again.
                        if (this.OwnerView.ThumbnailListBox.SelectedItems.Count > 0)
                        {
                            ((UIElement)this.ControlView.ButtonAreaLeft.Content).IsEnabled = true;
                            ((UIElement)this.ControlView.ButtonAreaRight.Content).IsEnabled = true;
                        }
                        this.ShowCorrected(focused);
                        break;
                    case EnumViewMode.MultiSynth:
                        List<BitmapSource> frames = this.SelectedImages.Select(image => image.LoadFrame()).Where(frame => frame != null).ToList();
                        this.OwnerView.MultiSynthModeView.CorrectedView.Source = FrameCorrectionEngine.Synthesize(frames);
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageUtility.ShowExceptionMessage(ex);
            }
        }

        /// <summary>
        /// The selected frames of the list shown.
        /// </summary>
        private IEnumerable<MovieCaptureImage> SelectedImages
        {
            get { return this.OwnerView.ThumbnailListBox.SelectedItems.OfType<MovieCaptureImage>(); }
        }

        /// <summary>
        /// The frame with the keyboard focus, else the first selected frame.
        /// </summary>
        private MovieCaptureImage FocusedImage
        {
            get { return this.OwnerView.CurrentThumbnailView.NewKeyFocusItem as MovieCaptureImage ?? this.SelectedImages.FirstOrDefault(); }
        }

        /// <summary>
        /// Shows the corrected frame or its difference in the corrected mode.
        /// </summary>
        private void ShowCorrected(MovieCaptureImage image)
        {
            MovieCaptureCorrectedModeView view = this.OwnerView.CorrectedModeView;
            if (image == null)
            {
                view.CorrectedView.Source = null;
                view.DifferenceView.Source = null;
                return;
            }
            if (view.ViewMode == Selnevel.VeinApp.FuncUnit.CommonInput.EnumMagnifiedViewMode.Difference)
            {
                view.DifferenceView.SetImage(image);
                return;
            }
            using (Stream stream = image.GetSomeStream)
            {
                if (stream != null)
                {
                    view.CorrectedView.SetImage(stream);
                }
            }
        }

        /// <summary>
        /// Saves an image as a temporary PNG file; null for no image.
        /// </summary>
        private string SaveTemporary(BitmapSource image)
        {
            if (image == null)
            {
                return null;
            }
            string path = Path.Combine(this.TempFolderPath, Guid.NewGuid().ToString("N") + ".png");
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                encoder.Save(stream);
            }
            return path;
        }
    }
}
