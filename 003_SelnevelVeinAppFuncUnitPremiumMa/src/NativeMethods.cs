/*
 * Declares three functions exported by a native library. Each is called with the cdecl convention,
 * passes its strings as Unicode and returns the library's int value unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    static class NativeMethods
    {
        [DllImport("cnmigziplib.dll", EntryPoint = "ZipFilesToFile", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ZipFilesToFile(string path, string zipPath);

        [DllImport("cnmigziplib.dll", EntryPoint = "UnzipFileToFiles", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UnzipFileToFiles(string zipPath, string savePath);

        /// <summary>
        /// Reads from unmanaged memory given as a pointer and a length, instead of from a path.
        /// </summary>
        [DllImport("cnmigziplib.dll", EntryPoint = "UnzipMemoryToFiles", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UnzipMemoryToFiles(IntPtr ptr, uint length, string savePath);
    }
}
