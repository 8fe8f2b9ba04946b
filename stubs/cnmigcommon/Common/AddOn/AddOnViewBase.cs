// Stand-in for the host's add-on base classes: the entry points the host calls.
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.Common.AddOn
{
    /// <summary>
    /// Base of an add-on that shows views. Each entry point of the base accepts the call.
    /// </summary>
    public class AddOnViewBase
    {
        /// <summary>
        /// True between a successful Initialize and Uninitialize.
        /// </summary>
        protected bool IsInitialized { get; set; }

        /// <summary>
        /// Called once when the add-on is loaded.
        /// </summary>
        public virtual uint Initialize(IBaseUnitController controller)
        {
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Called once when the add-on is unloaded.
        /// </summary>
        public virtual uint Uninitialize()
        {
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Called before a view is created; an error result stops the view change.
        /// </summary>
        public virtual uint PreProcess(string previousAddOnName, string previousViewName, string viewName)
        {
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Creates the views of a view name.
        /// </summary>
        public virtual uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            viewDictionary = new Dictionary<AddOnViewType, object>();
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Called when a view of the add-on is shown.
        /// </summary>
        public virtual uint Enter(string previousAddOnName, string previousViewName, string viewName)
        {
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Called before the host leaves a view of the add-on; an error result keeps the view.
        /// </summary>
        public virtual uint Leave(string viewName, string currentAddOnName, string currentViewName)
        {
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }
    }
}
