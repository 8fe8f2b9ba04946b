/*
 * Page manager for the photo layout print add-on. After the base initialization it turns on date
 * display for picture controls and makes new page work be created from the full image list. Both
 * settings are applied, and the base result returned, whether or not the base succeeded.
 */
using System.Windows;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;

namespace Selnevel.VeinApp.FuncUnit.PhotoLayoutPrint.Main
{
    /// <summary>
    /// y[W}l[W[ł
    /// </summary>
    public class PageManager : PageManagerBase
    {
        /// <summary>
        /// Rstg
        /// </summary>
        public PageManager()
        {
        }

        public override bool Initialize(DataManagerBase parent, string addOnPath)
        {
            bool ret = base.Initialize(parent, addOnPath);

            // XŃ}[Nݒ(PLdp)
            PictureControlDateVisible = true;

            //y̎摜Sèꗗێ邽߂̏iɑSSō쐬j
            CreateNewPageWorkMethod = WorkManager.CreateNewPageWorkForAllImage;

            return ret;
        }
    }
}
