using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.FuncUnit.MovieCapture.Main
{
    /// <summary>
    /// Plays the movie with WPF's media support and grabs its current frame.
    /// </summary>
    public partial class MovieCaptureMovieView : UserControl
    {
        /// <summary>
        /// Backs MoviePath.
        /// </summary>
        private string moviePath;

        /// <summary>
        /// Creates the player.
        /// </summary>
        public MovieCaptureMovieView()
        {
            this.InitializeComponent();
            this.Player.MediaOpened += (sender, e) => this.Player.Pause();
        }

        /// <summary>
        /// The movie; setting it opens the movie at its first frame.
        /// </summary>
        public string MoviePath
        {
            get { return this.moviePath; }
            set
            {
                this.moviePath = value;
                this.Player.Source = string.IsNullOrEmpty(value) ? null : new Uri(value, UriKind.Absolute);
                this.Player.Play();
            }
        }

        /// <summary>
        /// Plays the movie.
        /// </summary>
        public void Play()
        {
            this.Player.Play();
        }

        /// <summary>
        /// Pauses the movie.
        /// </summary>
        public void Pause()
        {
            this.Player.Pause();
        }

        /// <summary>
        /// The frame shown now at the movie's own size, and its position in 100-ns units; null
        /// when no movie is open.
        /// </summary>
        public BitmapSource CaptureFrame(out long position)
        {
            position = this.Player.Position.Ticks;
            int width = this.Player.NaturalVideoWidth, height = this.Player.NaturalVideoHeight;
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(this.Player) { Stretch = Stretch.Fill }, null, new Rect(0, 0, width, height));
            }
            RenderTargetBitmap frame = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            frame.Render(visual);
            frame.Freeze();
            return frame;
        }
    }
}
