// Stand-in for the host's conversion helpers: text to values, with a default for bad text.
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Selnevel.VeinApp.Common.Utilities
{
    /// <summary>
    /// Converts invariant text to values; bad text gives the default.
    /// </summary>
    public static class ConvertUtilities
    {
        /// <summary>
        /// Text to int.
        /// </summary>
        public static int ToInt32(string text, int defaultValue)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Text to uint.
        /// </summary>
        public static uint ToUInt32(string text, uint defaultValue)
        {
            uint value;
            return uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Text to bool.
        /// </summary>
        public static bool ToBoolean(string text, bool defaultValue)
        {
            bool value;
            return bool.TryParse(text, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Text to double.
        /// </summary>
        public static double ToDouble(string text, double defaultValue)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Text (a name or a defined number) to an enum value.
        /// </summary>
        public static T ToEnum<T>(string text, T defaultValue) where T : struct
        {
            T value;
            return Enum.TryParse(text, out value) && Enum.IsDefined(typeof(T), value) ? value : defaultValue;
        }

        /// <summary>
        /// Text in the given format to a date.
        /// </summary>
        public static DateTime ToDateTime(string text, string format, DateTime defaultValue)
        {
            DateTime value;
            return DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : defaultValue;
        }
    }

    /// <summary>
    /// URI helpers.
    /// </summary>
    public static class UriUtilities
    {
        /// <summary>
        /// An absolute URI; null when the text is not one.
        /// </summary>
        public static Uri GetUri(string text)
        {
            Uri uri;
            return Uri.TryCreate(text, UriKind.Absolute, out uri) ? uri : null;
        }
    }

    /// <summary>
    /// Registry helpers.
    /// </summary>
    public static class RegistryUtilities
    {
        /// <summary>
        /// A registry value; null when it or its key is missing or cannot be read.
        /// </summary>
        public static object GetRegistryValue(RegistryKey hive, string subKey, string name)
        {
            try
            {
                using (RegistryKey key = hive.OpenSubKey(subKey))
                {
                    return key == null ? null : key.GetValue(name);
                }
            }
            catch (Exception ex) when (ex is System.Security.SecurityException || ex is UnauthorizedAccessException || ex is System.IO.IOException)
            {
                return null;
            }
        }
    }
}
