// Stand-in for the host's image file helpers: path checks, JPEG saving and the metadata queries
// of JPEG files.
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.Common.VAImages
{
    /// <summary>
    /// Results of image file operations.
    /// </summary>
    public enum ImageFileResult
    {
        Success,
        Error,
        Cancel,
        Duplication,
        NotExist,
        NoAccessPerm,
        ReadOnly,
        NotRegularFile,
        PathTooLong,
        ExistMovieFile,
    }

    /// <summary>
    /// Image file helpers.
    /// </summary>
    public static class ImageFileUtility
    {
        /// <summary>
        /// The longest path Windows accepts.
        /// </summary>
        private const int MaxPath = 259;

        /// <summary>
        /// Checks a folder and file name for saving; a missing folder is created when asked.
        /// </summary>
        public static ImageFileResult ValidatePath(string directoryPath, string fileName, string extension, bool createDirectory)
        {
            if (string.IsNullOrEmpty(directoryPath) || fileName == null || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || directoryPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return ImageFileResult.Error;
            }
            if (Path.Combine(directoryPath, fileName + extension).Length > MaxPath)
            {
                return ImageFileResult.PathTooLong;
            }
            if (File.Exists(directoryPath))
            {
                return ImageFileResult.NotRegularFile;
            }
            if (!Directory.Exists(directoryPath))
            {
                if (!createDirectory)
                {
                    return ImageFileResult.NotExist;
                }
                try
                {
                    Directory.CreateDirectory(directoryPath);
                }
                catch (UnauthorizedAccessException)
                {
                    return ImageFileResult.NoAccessPerm;
                }
                catch (IOException)
                {
                    return ImageFileResult.NotExist;
                }
            }
            return ImageFileResult.Success;
        }

        /// <summary>
        /// Whether a file may be written: Duplication when it exists and may be replaced.
        /// </summary>
        public static ImageFileResult HasWritableAccess(string path)
        {
            if (Directory.Exists(path))
            {
                return ImageFileResult.NotRegularFile;
            }
            if (File.Exists(path))
            {
                return (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0 ? ImageFileResult.ReadOnly : ImageFileResult.Duplication;
            }
            string folder = Path.GetDirectoryName(path);
            if (!Directory.Exists(folder))
            {
                return ImageFileResult.NotExist;
            }
            string probe = Path.Combine(folder, Path.GetRandomFileName());
            try
            {
                File.WriteAllBytes(probe, new byte[0]);
                File.Delete(probe);
                return ImageFileResult.Success;
            }
            catch (UnauthorizedAccessException)
            {
                return ImageFileResult.NoAccessPerm;
            }
            catch (IOException)
            {
                return ImageFileResult.Error;
            }
        }

        /// <summary>
        /// Saves an image as JPEG.
        /// </summary>
        public static ImageFileResult SaveToJpeg(string path, BitmapSource source)
        {
            try
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder { QualityLevel = 95 };
                encoder.Frames.Add(source as BitmapFrame ?? BitmapFrame.Create(source));
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    encoder.Save(stream);
                }
                return ImageFileResult.Success;
            }
            catch (UnauthorizedAccessException)
            {
                return ImageFileResult.NoAccessPerm;
            }
            catch (PathTooLongException)
            {
                return ImageFileResult.PathTooLong;
            }
            catch (IOException)
            {
                return ImageFileResult.Error;
            }
        }

        /// <summary>
        /// A copy of an image with another resolution.
        /// </summary>
        public static BitmapSource ConvertBitmapSourceResolution(BitmapSource source, double dpiX, double dpiY)
        {
            int stride = ((source.PixelWidth * source.Format.BitsPerPixel) + 7) / 8;
            byte[] pixels = new byte[stride * source.PixelHeight];
            source.CopyPixels(pixels, stride, 0);
            BitmapSource copy = BitmapSource.Create(source.PixelWidth, source.PixelHeight, dpiX, dpiY, source.Format, source.Palette, pixels, stride);
            copy.Freeze();
            return copy;
        }

        /// <summary>
        /// Whether the drive of a path is ready; false for no path.
        /// </summary>
        public static bool IsDriveReady(string path)
        {
            if (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path))
            {
                return false;
            }
            string root = Path.GetPathRoot(path);
            return DriveInfo.GetDrives().Any(drive => string.Equals(drive.Name, root, StringComparison.OrdinalIgnoreCase) && drive.IsReady);
        }
    }

    /// <summary>
    /// Metadata queries of the primary image of a JPEG's EXIF block.
    /// </summary>
    public static class ExifPrimaryImageDataQuery
    {
        public const string Make = "/app1/ifd/{ushort=271}";
        public const string XResolution = "/app1/ifd/{ushort=282}";
        public const string YResolution = "/app1/ifd/{ushort=283}";
        public const string ResolutionUnit = "/app1/ifd/{ushort=296}";
        public const string Software = "/app1/ifd/{ushort=305}";
        public const string DateTime = "/app1/ifd/{ushort=306}";
        public const string YcbcrSubSampling = "/app1/ifd/{ushort=530}";
        public const string YcbcrPositioning = "/app1/ifd/{ushort=531}";
    }

    /// <summary>
    /// Metadata queries of a JPEG's EXIF private tags.
    /// </summary>
    public static class ExifPrivateTagQuery
    {
        public const string ExifVersion = "/app1/ifd/exif/{ushort=36864}";
        public const string DateTimeOriginal = "/app1/ifd/exif/{ushort=36867}";
        public const string DateTimeDigitized = "/app1/ifd/exif/{ushort=36868}";
        public const string ComponentsConfiguration = "/app1/ifd/exif/{ushort=37121}";
        public const string FlashpixVersion = "/app1/ifd/exif/{ushort=40960}";
        public const string ColorSpace = "/app1/ifd/exif/{ushort=40961}";
        public const string PixelXDimension = "/app1/ifd/exif/{ushort=40962}";
        public const string PixelYDimension = "/app1/ifd/exif/{ushort=40963}";
    }

    /// <summary>
    /// Metadata queries of a JPEG's JFIF block.
    /// </summary>
    public static class JfifQuery
    {
        public const string XDensity = "/app0/{ushort=4}";
        public const string YDensity = "/app0/{ushort=5}";
    }

    /// <summary>
    /// Maps metadata queries to the form they are written with.
    /// </summary>
    public static class VAImageMetadataDictionary
    {
        /// <summary>
        /// The query to write a value with; JPEG queries are written as they are read.
        /// </summary>
        public static string GetWriteableQuery(string query)
        {
            return query;
        }
    }
}
