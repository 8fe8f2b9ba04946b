// Stand-in for the host's common helpers: bitmap loading, duplicate names, window helpers and
// name trimming.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Selnevel.VeinApp.Common.Utilities
{
    /// <summary>
    /// Bitmap and file name helpers.
    /// </summary>
    public static class CommonUtility
    {
        /// <summary>
        /// Decodes a stream fully into a frozen bitmap; a size side of 0, or Size.Empty, keeps
        /// the aspect or the full size.
        /// </summary>
        public static BitmapImage CreateBitmapImage(Stream stream, Size size)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = stream;
            SetDecodeSize(bitmap, size);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// Decodes a file fully into a frozen bitmap.
        /// </summary>
        public static BitmapImage CreateBitmapImage(string path, Size size)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return CreateBitmapImage(stream, size);
            }
        }

        /// <summary>
        /// The path itself, or with " (2)", " (3)" ... before the extension while that name is taken.
        /// </summary>
        public static string CheckDupAndEntailsNumber(string path)
        {
            string candidate = path;
            for (int number = 2; File.Exists(candidate) || Directory.Exists(candidate); number++)
            {
                candidate = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + " (" + number + ")" + Path.GetExtension(path));
            }
            return candidate;
        }

        /// <summary>
        /// Sets the decode size of a bitmap.
        /// </summary>
        private static void SetDecodeSize(BitmapImage bitmap, Size size)
        {
            if (size.IsEmpty)
            {
                return;
            }
            bitmap.DecodePixelWidth = (int)size.Width;
            bitmap.DecodePixelHeight = (int)size.Height;
        }
    }

    /// <summary>
    /// Window helpers. The native window-style changes of the host are not rebuilt.
    /// </summary>
    public static class WindowUtilities
    {
        /// <summary>
        /// Hides a window's icon.
        /// </summary>
        public static void RemoveIcon(Window window)
        {
        }

        /// <summary>
        /// Leaves only Move and Close in a window's system menu.
        /// </summary>
        public static void SetValidSystemMenuMoveClose(Window window)
        {
        }

        /// <summary>
        /// The active window of the program, else its main window.
        /// </summary>
        public static Window GetTopModalWindow()
        {
            return Application.Current.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive) ?? Application.Current.MainWindow;
        }
    }

    /// <summary>
    /// Rules for names that users type.
    /// </summary>
    public static class CommonBusinessProcess
    {
        /// <summary>
        /// The longest name the user may give.
        /// </summary>
        private const int MaxNameLength = 64;

        /// <summary>
        /// Whether a name the user typed may be used: not blank and not too long.
        /// </summary>
        public static uint ValidateAddOnCommonName(string name)
        {
            string trimmed = TrimAddOnCommonName(name);
            return string.IsNullOrEmpty(trimmed) || trimmed.Length > MaxNameLength
                ? Defines.VAResultCode.Error(Defines.VAResultCode.Module.COMMON, Defines.VAResultCode.Result.PrmError)
                : Defines.VAResultCode.Success(Defines.VAResultCode.Module.COMMON);
        }

        /// <summary>
        /// A name without white space at either end.
        /// </summary>
        public static string TrimAddOnCommonName(string name)
        {
            return name == null ? null : name.Trim();
        }

        /// <summary>
        /// Whether the program can show a file: a picture format it decodes.
        /// </summary>
        public static bool IsSupportFileEx(System.IO.FileInfo file)
        {
            string[] extensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" };
            return file != null && file.Exists && extensions.Contains(file.Extension.ToLowerInvariant());
        }

        /// <summary>
        /// A file name without trailing white space.
        /// </summary>
        public static string TrimFileName(string name)
        {
            return name == null ? null : name.TrimEnd();
        }
    }
}
