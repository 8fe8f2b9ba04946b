using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.FuncUnit.CommonInput;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// The corrected mode: the frames, and the corrected frame or its difference.
    /// </summary>
    public partial class MovieCaptureCorrectedModeView : UserControl
    {
        /// <summary>
        /// Backs ViewMode.
        /// </summary>
        private EnumMagnifiedViewMode viewMode;

        /// <summary>
        /// Creates the view.
        /// </summary>
        public MovieCaptureCorrectedModeView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Whether the corrected frame or the difference is shown.
        /// </summary>
        public EnumMagnifiedViewMode ViewMode
        {
            get { return this.viewMode; }
            set
            {
                this.viewMode = value;
                this.CorrectedView.Visibility = value == EnumMagnifiedViewMode.Corrected ? Visibility.Visible : Visibility.Collapsed;
                this.DifferenceView.Visibility = value == EnumMagnifiedViewMode.Difference ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
