using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonInput;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// The unit's main view: the movie mode (movie and frames, or one frame magnified), the
    /// corrected mode and the multi-synthesis mode. The captured frames move to the list of the
    /// mode shown.
    /// </summary>
    public partial class MovieCaptureMainView : UserControl
    {
        /// <summary>
        /// Backs ViewMode.
        /// </summary>
        private EnumViewMode viewMode = EnumViewMode.Movie;

        /// <summary>
        /// Backs ZoomMode.
        /// </summary>
        private EnumMagnifiedZoomMode zoomMode;

        /// <summary>
        /// Creates the view in movie mode.
        /// </summary>
        public MovieCaptureMainView()
        {
            this.InitializeComponent();
            this.MovieModeView.MagnifiedViewImage.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The mode shown; the control view follows it.
        /// </summary>
        public EnumViewMode ViewMode
        {
            get { return this.viewMode; }
            set
            {
                ListBox from = this.ThumbnailListBox;
                this.viewMode = value;
                bool movieMode = value == EnumViewMode.Movie || value == EnumViewMode.Magnified;
                this.MovieModeView.Visibility = movieMode ? Visibility.Visible : Visibility.Collapsed;
                this.MovieModeView.ThumbnailViewBorder.Visibility = value == EnumViewMode.Movie ? Visibility.Visible : Visibility.Collapsed;
                this.MovieModeView.MagnifiedViewImage.Visibility = value == EnumViewMode.Magnified ? Visibility.Visible : Visibility.Collapsed;
                this.CorrectedModeView.Visibility = value == EnumViewMode.Corrected ? Visibility.Visible : Visibility.Collapsed;
                this.MultiSynthModeView.Visibility = value == EnumViewMode.MultiSynth ? Visibility.Visible : Visibility.Collapsed;
                MoveFrames(from, this.ThumbnailListBox);
                MovieCaptureController.Instance.ControlView.ViewMode = value;
                this.ZoomMode = EnumMagnifiedZoomMode.FitZoom;
                MovieCaptureController.Instance.OnSelectionChanged();
            }
        }

        /// <summary>
        /// How the magnified images are zoomed.
        /// </summary>
        public EnumMagnifiedZoomMode ZoomMode
        {
            get { return this.zoomMode; }
            set
            {
                this.zoomMode = value;
                foreach (CommonMagnifiedView view in new CommonMagnifiedView[] { this.MovieModeView.MagnifiedViewImage, this.CorrectedModeView.CorrectedView, this.CorrectedModeView.DifferenceView, this.MultiSynthModeView.CorrectedView })
                {
                    view.ZoomMode = value;
                }
            }
        }

        /// <summary>
        /// The frame list of the mode shown.
        /// </summary>
        public ListBox ThumbnailListBox
        {
            get { return this.CurrentThumbnailView.MainViewListBox; }
        }

        /// <summary>
        /// The frame list view of the mode shown.
        /// </summary>
        internal MovieCaptureThumbnailView CurrentThumbnailView
        {
            get
            {
                switch (this.viewMode)
                {
                    case EnumViewMode.Corrected:
                        return this.CorrectedModeView.ThumbnailView;
                    case EnumViewMode.MultiSynth:
                        return this.MultiSynthModeView.ThumbnailView;
                    default:
                        return this.MovieModeView.ThumbnailView;
                }
            }
        }

        /// <summary>
        /// The magnified image shown; null in movie mode.
        /// </summary>
        internal CommonMagnifiedView CurrentMagnifiedView
        {
            get
            {
                switch (this.viewMode)
                {
                    case EnumViewMode.Magnified:
                        return this.MovieModeView.MagnifiedViewImage;
                    case EnumViewMode.Corrected:
                        return this.CorrectedModeView.ViewMode == EnumMagnifiedViewMode.Corrected ? (CommonMagnifiedView)this.CorrectedModeView.CorrectedView : this.CorrectedModeView.DifferenceView;
                    case EnumViewMode.MultiSynth:
                        return this.MultiSynthModeView.CorrectedView;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Zooms the magnified image shown to a percentage.
        /// </summary>
        public void SetZoom(double percent)
        {
            CommonMagnifiedView view = this.CurrentMagnifiedView;
            if (view != null && this.zoomMode == EnumMagnifiedZoomMode.FreeZoom)
            {
                view.SetZoom(percent);
            }
        }

        /// <summary>
        /// Moves the frames and their selection from one list to another.
        /// </summary>
        private static void MoveFrames(ListBox from, ListBox to)
        {
            if (from == to)
            {
                return;
            }
            object[] items = from.Items.Cast<object>().ToArray();
            object[] selected = from.SelectedItems.Cast<object>().ToArray();
            from.Items.Clear();
            foreach (object item in items)
            {
                to.Items.Add(item);
            }
            foreach (object item in selected)
            {
                to.SelectedItems.Add(item);
            }
        }
    }
}
