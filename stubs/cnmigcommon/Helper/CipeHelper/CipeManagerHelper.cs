// Stand-in for the host's printer driver library. The driver is not rebuilt: the printers are the
// ones Windows lists, and no driver reports support for premium print material.
using System.Drawing.Printing;
using System.Linq;

namespace Selnevel.VeinApp.Helper.CipeHelper
{
    /// <summary>
    /// Entry to the printer driver library.
    /// </summary>
    public class CipeManagerHelper
    {
        /// <summary>
        /// Opens the library.
        /// </summary>
        public static CipeManagerHelper Instance()
        {
            return new CipeManagerHelper();
        }

        /// <summary>
        /// The installed printers; the flag asks for supported models only.
        /// </summary>
        public string[] EnumPrinters(bool supportedOnly)
        {
            return PrinterSettings.InstalledPrinters.Cast<string>().ToArray();
        }

        /// <summary>
        /// The driver properties of a printer.
        /// </summary>
        public CipePrinterHelper GetPrinter(string model)
        {
            return new CipePrinterHelper();
        }

        /// <summary>
        /// Closes the library.
        /// </summary>
        public void Terminate()
        {
        }
    }

    /// <summary>
    /// The driver properties of one printer.
    /// </summary>
    public class CipePrinterHelper
    {
        /// <summary>
        /// Whether the driver supports premium print material; the stand-in cannot ask a driver,
        /// so it answers no.
        /// </summary>
        public bool IsSupportedLcpm()
        {
            return false;
        }
    }
}
