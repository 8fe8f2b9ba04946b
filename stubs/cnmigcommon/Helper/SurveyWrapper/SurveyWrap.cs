// Stand-in for the host's usage-survey counters: counts kept in a named counter file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selnevel.VeinApp.Common.CommonClasses;

namespace Selnevel.VeinApp.Helper.SurveyWrapper
{
    /// <summary>
    /// Counts how often functions are used; each counter file holds "item=count" lines.
    /// </summary>
    public class SurveyWrap
    {
        /// <summary>
        /// The counts by item name.
        /// </summary>
        private readonly Dictionary<string, int> counts = new Dictionary<string, int>();

        /// <summary>
        /// The folder of the counter files.
        /// </summary>
        private string folder;

        /// <summary>
        /// Counter item: photo layout print started.
        /// </summary>
        public string ItemNameLaunchWS03
        {
            get { return "LaunchWS03"; }
        }

        /// <summary>
        /// Counter item: sticker print started.
        /// </summary>
        public string ItemNameLaunchWS08
        {
            get { return "LaunchWS08"; }
        }

        /// <summary>
        /// Counter item: premium material view shown.
        /// </summary>
        public string ItemNameLaunchCpp
        {
            get { return "LaunchCpp"; }
        }

        /// <summary>
        /// Counter item: premium material downloaded.
        /// </summary>
        public string ItemNameDownloadCpp
        {
            get { return "DownloadCpp"; }
        }

        /// <summary>
        /// Counter item: a person view shown.
        /// </summary>
        public string ItemNameLaunchPV
        {
            get { return "LaunchPV"; }
        }

        /// <summary>
        /// Counter item: a person registered.
        /// </summary>
        public string ItemNameRegisterPS
        {
            get { return "RegisterPS"; }
        }

        /// <summary>
        /// Counter item: a profile registered.
        /// </summary>
        public string ItemNameRegisterPF
        {
            get { return "RegisterPF"; }
        }

        /// <summary>
        /// Counter items: a profile relationship set to son, daughter, grandson, granddaughter.
        /// </summary>
        public string ItemNameRegisterPfsn
        {
            get { return "RegisterPfsn"; }
        }

        /// <summary>
        /// Counter item, see ItemNameRegisterPfsn.
        /// </summary>
        public string ItemNameRegisterPfdt
        {
            get { return "RegisterPfdt"; }
        }

        /// <summary>
        /// Counter item, see ItemNameRegisterPfsn.
        /// </summary>
        public string ItemNameRegisterPfgsn
        {
            get { return "RegisterPfgsn"; }
        }

        /// <summary>
        /// Counter item, see ItemNameRegisterPfsn.
        /// </summary>
        public string ItemNameRegisterPfgdt
        {
            get { return "RegisterPfgdt"; }
        }

        /// <summary>
        /// Starts the survey.
        /// </summary>
        public void Initialize()
        {
            this.counts.Clear();
        }

        /// <summary>
        /// Loads the counts of a counter file.
        /// </summary>
        /// <param name="counterFileName">The counter file.</param>
        /// <param name="counterFolder">Its folder; null for the survey folder.</param>
        /// <param name="startCount">The count of an item the file does not hold yet.</param>
        public void InitializeCounterInfo(string counterFileName, string counterFolder = null, int startCount = 0)
        {
            this.folder = counterFolder ?? ApplicationEnvironment.GetLocalApplicationDataPath(ApplicationEnvironment.FolderType.Survey, null);
            this.StartCount = startCount;
            string path = Path.Combine(this.folder, counterFileName);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string[] pair in File.ReadAllLines(path).Select(line => line.Split('=')).Where(pair => pair.Length == 2))
            {
                int count;
                if (int.TryParse(pair[1], out count))
                {
                    this.counts[pair[0]] = count;
                }
            }
        }

        /// <summary>
        /// Adds one to an item.
        /// </summary>
        public void IncrementCounterInfo(string itemName)
        {
            int count;
            this.counts[itemName] = (this.counts.TryGetValue(itemName, out count) ? count : this.StartCount) + 1;
        }

        /// <summary>
        /// Writes the counts to a counter file.
        /// </summary>
        public void WriteCounterInfo(string counterFileName)
        {
            this.folder = this.folder ?? ApplicationEnvironment.GetLocalApplicationDataPath(ApplicationEnvironment.FolderType.Survey, null);
            Directory.CreateDirectory(this.folder);
            File.WriteAllLines(Path.Combine(this.folder, counterFileName), this.counts.Select(pair => pair.Key + "=" + pair.Value));
        }

        /// <summary>
        /// Ends the survey.
        /// </summary>
        public void Terminate()
        {
            this.counts.Clear();
        }

        /// <summary>
        /// The count of an item the file does not hold yet.
        /// </summary>
        private int StartCount { get; set; }
    }
}
