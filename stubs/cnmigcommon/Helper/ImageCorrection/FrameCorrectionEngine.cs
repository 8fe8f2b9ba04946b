// Plain stand-in for the host's imaging engine that corrects movie frames and synthesizes several
// frames into one. The engine is not rebuilt: correction is a plain normalization (each colour
// channel stretched from its own minimum and maximum to the full range), synthesis averages the
// frames, and the difference is the per-pixel distance of two frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.Helper.ImageCorrection
{
    /// <summary>
    /// Corrects and synthesizes movie frames.
    /// </summary>
    public static class FrameCorrectionEngine
    {
        /// <summary>
        /// The corrected (normalized) frame: each colour channel stretched from its own minimum and
        /// maximum to the full range.
        /// </summary>
        public static BitmapSource Correct(BitmapSource frame)
        {
            byte[] pixels = Pixels(frame);
            for (int channel = 0; channel < 3; channel++)
            {
                int min = 255, max = 0;
                for (int index = channel; index < pixels.Length; index += 4)
                {
                    min = Math.Min(min, pixels[index]);
                    max = Math.Max(max, pixels[index]);
                }
                for (int index = channel; index < pixels.Length && max > min; index += 4)
                {
                    pixels[index] = (byte)((pixels[index] - min) * 255 / (max - min));
                }
            }
            return Create(frame, pixels);
        }

        /// <summary>
        /// Where two frames of the same size differ.
        /// </summary>
        public static BitmapSource Difference(BitmapSource first, BitmapSource second)
        {
            byte[] a = Pixels(first), b = Pixels(second);
            return Create(first, a.Select((value, index) => index % 4 == 3 ? (byte)255 : (byte)Math.Abs(value - b[index])).ToArray());
        }

        /// <summary>
        /// One frame from several of the same size: their average; null for none.
        /// </summary>
        public static BitmapSource Synthesize(IList<BitmapSource> frames)
        {
            if (frames.Count == 0)
            {
                return null;
            }
            List<byte[]> pixels = frames.Select(Pixels).ToList();
            return Create(frames[0], Enumerable.Range(0, pixels[0].Length).Select(index => (byte)pixels.Average(frame => frame[index])).ToArray());
        }

        /// <summary>
        /// The pixels of a frame as BGRA.
        /// </summary>
        private static byte[] Pixels(BitmapSource frame)
        {
            FormatConvertedBitmap bgra = new FormatConvertedBitmap(frame, PixelFormats.Bgra32, null, 0);
            byte[] pixels = new byte[bgra.PixelWidth * bgra.PixelHeight * 4];
            bgra.CopyPixels(pixels, bgra.PixelWidth * 4, 0);
            return pixels;
        }

        /// <summary>
        /// A frozen BGRA frame of a model frame's size.
        /// </summary>
        private static BitmapSource Create(BitmapSource model, byte[] pixels)
        {
            BitmapSource frame = BitmapSource.Create(model.PixelWidth, model.PixelHeight, model.DpiX, model.DpiY, PixelFormats.Bgra32, null, pixels, model.PixelWidth * 4);
            frame.Freeze();
            return frame;
        }
    }
}
