using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// The multi-synthesis mode: the frames, and the image synthesized from the selected ones.
    /// </summary>
    public partial class MovieCaptureMultiSynthModeView : UserControl
    {
        /// <summary>
        /// Creates the view.
        /// </summary>
        public MovieCaptureMultiSynthModeView()
        {
            this.InitializeComponent();
        }
    }
}
