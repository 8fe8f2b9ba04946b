using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// The bar below the movie mode: the name of the movie.
    /// </summary>
    public partial class MovieCaptureBottomView : UserControl
    {
        /// <summary>
        /// Creates the bar.
        /// </summary>
        public MovieCaptureBottomView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows the movie's name.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.MovieName.Text = Path.GetFileName(MovieCaptureController.Instance.OwnerView.MovieModeView.MovieView.MoviePath);
        }
    }
}
