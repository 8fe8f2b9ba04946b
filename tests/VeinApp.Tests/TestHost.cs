using System;
using System.IO;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.FuncUnit.CommonEdit;

namespace VeinApp.Tests
{
    /// <summary>
    /// Plays the host's side: answers no request and hands the add-on's accessor to a data manager.
    /// </summary>
    public class TestHost : IBaseUnitController, IAddOnMainAccessor
    {
        public IBaseUnitController BaseUnitController
        {
            get { return this; }
        }

        public uint RequestProcess(RequestParam param)
        {
            return 0;
        }

        /// <summary>
        /// A new empty folder under the temp folder.
        /// </summary>
        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "VeinAppTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
