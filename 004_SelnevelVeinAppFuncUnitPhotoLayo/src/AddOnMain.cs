/*
 * Sets up the add-on's shared survey wrapper and keeps a launch counter in it. Initialize calls
 * the base first and, only if that succeeds, creates the static Survey, starts it and loads
 * counter data from the counter file. Each view the base creates successfully increments a launch
 * counter. Uninitialize writes the counters back to the same file, terminates the wrapper and
 * clears it, and only then runs the base teardown. Initialize must therefore run before
 * CreateView, which dereferences Survey.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.Helper.SurveyWrapper;

namespace Selnevel.VeinApp.FuncUnit.PhotoLayoutPrint.Main
{
    /// <summary>
    /// C[ʂNX܂B
    /// </summary>
    public class AddOnMain : AddOnEditMainBase
    {
        /// <summary>
        /// JE^[t741kB
        /// </summary>
        private const string CounterFileName = "PhotoLayoutPrint.srv";

        /// <summary>
        /// XO[o
        /// </summary>
        internal static SurveyWrap Survey { get; set; }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="controller">IBaseUnitController(^[tF[X)</param>
        /// <returns>攎RD</returns>
        public override uint Initialize(IBaseUnitController controller)
        {
            uint result = base.Initialize(controller);

            // Survey is created only when the base reports success; on failure it is left as it
            // was and the failing code is returned unchanged.
            if (VAResultCode.IsSuccess(result))
            {
                Survey = new SurveyWrap();
                if (Survey != null)
                {
                    Survey.Initialize();
                    // Counters are loaded under the same file name that Uninitialize writes them
                    // to, so both calls refer to one file.
                    Survey.InitializeCounterInfo(CounterFileName, null);
                }
            }

            return result;
        }

        /// <summary>
        /// 攎FI
        /// </summary>
        /// <returns>攎RD</returns>
        public override uint Uninitialize()
        {
            // Counters are written before Terminate. Clearing the property afterwards means a
            // second call skips this block and only runs the base teardown.
            if (Survey != null)
            {
                Survey.WriteCounterInfo(CounterFileName);
                Survey.Terminate();
                Survey = null;
            }

            return base.Uninitialize();
        }

        /// <summary>
        /// VEindE쐬
        /// </summary>
        /// <param name="owner">eindEB</param>
        /// <param name="viewName">indE</param>
        /// <param name="viewDictionary">viewDictionary</param>
        /// <returns>攎RD</returns>
        public override uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            uint result = base.CreateView(owner, viewName, out viewDictionary);

            // Only views the base created successfully are counted. This step relies on Initialize
            // having set Survey.
            if (VAResultCode.IsSuccess(result))
            {
                // JE^
                Survey.IncrementCounterInfo(Survey.ItemNameLaunchWS03);
            }

            return result;
        }

        /// <summary>
        /// ReΕlRxOિB
        /// </summary>
        /// <remarks>VStudio׊若֔。</remarks>
        public AddOnMain()
        {
        }
    }
}
