// Stand-in for the host's add-on base classes: an add-on that also shows a detail view.
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.Common.AddOn
{
    /// <summary>
    /// Base of an add-on with views and a detail view. Each entry point of the base accepts the call.
    /// </summary>
    public class AddOnDetailViewBase : AddOnViewBase
    {
        /// <summary>
        /// Releases the views of a view name.
        /// </summary>
        public virtual uint DestroyView(string viewName)
        {
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Creates the detail view.
        /// </summary>
        public virtual uint CreateDetailView(Window owner, out Dictionary<AddOnViewType, object> detailViewDictionary)
        {
            detailViewDictionary = new Dictionary<AddOnViewType, object>();
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Releases the detail view.
        /// </summary>
        public virtual uint DestroyDetailView()
        {
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Whether the add-on lets the host start another function now.
        /// </summary>
        public virtual bool CanAcceptLaunchRequest()
        {
            return true;
        }
    }
}
