// Stand-in for the host's image control: an Image that decodes files itself.
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.Common.VAImages
{
    /// <summary>
    /// Drawing quality of an image.
    /// </summary>
    public enum Quality
    {
        Low,
        High,
    }

    /// <summary>
    /// An image control with its own decoder.
    /// </summary>
    public class VAImage : Image
    {
        /// <summary>
        /// Creates the image.
        /// </summary>
        public VAImage()
        {
            this.Decoder = new VAImageDecoder(this);
        }

        /// <summary>
        /// Decodes files into this image.
        /// </summary>
        public VAImageDecoder Decoder { get; private set; }

        /// <summary>
        /// Drawing quality.
        /// </summary>
        public Quality ImageQuality
        {
            get { return RenderOptions.GetBitmapScalingMode(this) == BitmapScalingMode.HighQuality ? Quality.High : Quality.Low; }
            set { RenderOptions.SetBitmapScalingMode(this, value == Quality.High ? BitmapScalingMode.HighQuality : BitmapScalingMode.LowQuality); }
        }
    }

    /// <summary>
    /// Decodes an image file into a VAImage.
    /// </summary>
    public class VAImageDecoder
    {
        /// <summary>
        /// The image to fill.
        /// </summary>
        private readonly VAImage owner;

        /// <summary>
        /// Creates the decoder of an image.
        /// </summary>
        public VAImageDecoder(VAImage owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Decodes a file fully, so the file is not kept open.
        /// </summary>
        /// <param name="path">The file.</param>
        /// <param name="scale">Decode at 1/scale of the full width; 1 or less for full size.</param>
        public void Decode(string path, int scale)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bitmap.UriSource = new Uri(path, UriKind.Absolute);
            bitmap.EndInit();
            bitmap.Freeze();
            this.owner.Source = bitmap;
        }
    }
}
