// Stand-in for the host's file, stream, path and XML utilities: failures come back as results,
// not exceptions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Selnevel.VeinApp.Common.Utilities
{
    /// <summary>
    /// File and folder helpers.
    /// </summary>
    public static class FileUtilities
    {
        /// <summary>
        /// Creates a folder and its parents; 0 on success, -1 on failure.
        /// </summary>
        public static int CreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return 0;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                return -1;
            }
        }

        /// <summary>
        /// Deletes a file, also a read-only or hidden one; true when it is gone.
        /// </summary>
        public static bool DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes a folder with everything in it; true when it is gone.
        /// </summary>
        public static bool DeleteDirectories(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                    }
                    Directory.Delete(path, true);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// The facts of a file; null for a bad path.
        /// </summary>
        public static FileInfo GetFileInfo(string path)
        {
            try
            {
                return new FileInfo(path);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is UnauthorizedAccessException || ex is PathTooLongException)
            {
                return null;
            }
        }

        /// <summary>
        /// The attributes of a file; null when they cannot be read.
        /// </summary>
        public static FileAttributes? GetAttributes(FileInfo file)
        {
            try
            {
                return file.Exists ? file.Attributes : (FileAttributes?)null;
            }
            catch (IOException)
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the attributes of a file.
        /// </summary>
        public static bool SetAttributes(FileInfo file, FileAttributes attributes)
        {
            try
            {
                file.Attributes = attributes;
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes a file.
        /// </summary>
        public static bool WriteAllBytes(string path, byte[] bytes)
        {
            try
            {
                File.WriteAllBytes(path, bytes);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Stream helpers.
    /// </summary>
    public static class StreamUtilities
    {
        /// <summary>
        /// Opens a file; null on failure.
        /// </summary>
        public static FileStream GetFileStream(string path, FileMode mode, FileAccess access)
        {
            try
            {
                return new FileStream(path, mode, access);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens a text file; null on failure.
        /// </summary>
        public static StreamReader GetStreamReader(string path, Encoding encoding)
        {
            try
            {
                return new StreamReader(path, encoding);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies the whole stream, whatever its position.
        /// </summary>
        public static byte[] ToArray(Stream stream)
        {
            MemoryStream memory = stream as MemoryStream;
            if (memory != null)
            {
                return memory.ToArray();
            }
            using (MemoryStream copy = new MemoryStream())
            {
                stream.Position = 0;
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }

    /// <summary>
    /// Path helpers.
    /// </summary>
    public static class PathUtilities
    {
        /// <summary>
        /// Joins path parts; null when a part is null or bad.
        /// </summary>
        public static string CombinePath(params string[] parts)
        {
            if (parts.Any(part => part == null))
            {
                return null;
            }
            try
            {
                return Path.Combine(parts.Select(part => part.Replace('\\', Path.DirectorySeparatorChar)).ToArray());
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// XML serialization helpers; null or false on failure.
    /// </summary>
    public static class XmlUtilities
    {
        /// <summary>
        /// Serializers made ahead, by type.
        /// </summary>
        private static readonly Dictionary<Type, XmlSerializer> Serializers = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// Reads an object from a file.
        /// </summary>
        public static T Deserialize<T>(string path) where T : class
        {
            return Deserialize<T>(GetPrecompiledXmlSerializer<T>(), path);
        }

        /// <summary>
        /// Reads an object from a file with the given serializer.
        /// </summary>
        public static T Deserialize<T>(XmlSerializer serializer, string path) where T : class
        {
            using (FileStream stream = StreamUtilities.GetFileStream(path, FileMode.Open, FileAccess.Read))
            {
                return stream == null ? null : Deserialize<T>(serializer, (Stream)stream);
            }
        }

        /// <summary>
        /// Reads an object from a stream, from its start.
        /// </summary>
        public static T Deserialize<T>(Stream stream) where T : class
        {
            stream.Position = 0;
            return Deserialize<T>(GetPrecompiledXmlSerializer<T>(), stream);
        }

        /// <summary>
        /// Writes an object to a stream.
        /// </summary>
        public static bool Serialize<T>(Stream stream, T data)
        {
            try
            {
                GetPrecompiledXmlSerializer<T>().Serialize(stream, data);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Makes the serializer of a type ahead of its first use.
        /// </summary>
        public static void PrecompileXmlSerializer<T>()
        {
            GetPrecompiledXmlSerializer<T>();
        }

        /// <summary>
        /// The serializer of a type.
        /// </summary>
        public static XmlSerializer GetPrecompiledXmlSerializer<T>()
        {
            lock (Serializers)
            {
                XmlSerializer serializer;
                if (!Serializers.TryGetValue(typeof(T), out serializer))
                {
                    serializer = new XmlSerializer(typeof(T));
                    Serializers.Add(typeof(T), serializer);
                }
                return serializer;
            }
        }

        /// <summary>
        /// Reads an object; null when the data is not a T.
        /// </summary>
        private static T Deserialize<T>(XmlSerializer serializer, Stream stream) where T : class
        {
            try
            {
                return serializer.Deserialize(stream) as T;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
