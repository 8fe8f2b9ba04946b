using System;
using System.ComponentModel;
using System.Windows;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// The floating playback window: play, pause, capture a frame and choose the mode.
    /// </summary>
    public partial class MovieCaptureControlWindow : Window
    {
        /// <summary>
        /// True once the unit closes the window for good.
        /// </summary>
        private bool isClosing;

        /// <summary>
        /// Creates the window.
        /// </summary>
        public MovieCaptureControlWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Pauses the movie.
        /// </summary>
        public void ExecutePause()
        {
            MovieCaptureController.Instance.OwnerView.MovieModeView.MovieView.Pause();
        }

        /// <summary>
        /// Shows a message over this window, which stays usable; hides the window afterwards when
        /// asked.
        /// </summary>
        public void ShowMessageBoxWithControlWindowEnabled(string message, MessageBoxImage image, bool hideAfterwards)
        {
            this.IsEnabled = true;
            MessageBox.Show(this, message, this.Title, MessageBoxButton.OK, image);
            if (hideAfterwards)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Closes the window for good.
        /// </summary>
        public new void Close()
        {
            this.isClosing = true;
            base.Close();
        }

        /// <summary>
        /// The user's close keeps the window shown; the unit closes it.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!this.isClosing)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Plays the movie.
        /// </summary>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            this.Run(() => MovieCaptureController.Instance.OwnerView.MovieModeView.MovieView.Play());
        }

        /// <summary>
        /// Pauses the movie.
        /// </summary>
        private void PauseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Run(this.ExecutePause);
        }

        /// <summary>
        /// Captures the current frame.
        /// </summary>
        private void CaptureButton_Click(object sender, RoutedEventArgs e)
        {
            this.Run(MovieCaptureController.Instance.Capture);
        }

        /// <summary>
        /// Shows the movie mode.
        /// </summary>
        private void MovieModeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Run(() => MovieCaptureController.Instance.OwnerView.ViewMode = EnumViewMode.Movie);
        }

        /// <summary>
        /// Shows the corrected mode.
        /// </summary>
        private void CorrectedModeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Run(() => MovieCaptureController.Instance.OwnerView.ViewMode = EnumViewMode.Corrected);
        }

        /// <summary>
        /// Shows the multi-synthesis mode.
        /// </summary>
        private void MultiSynthModeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Run(() => MovieCaptureController.Instance.OwnerView.ViewMode = EnumViewMode.MultiSynth);
        }

        /// <summary>
        /// Runs an action and shows what it throws.
        /// </summary>
        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageUtility.ShowExceptionMessage(this, ex);
            }
        }
    }
}
