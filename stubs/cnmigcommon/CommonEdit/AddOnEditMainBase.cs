// Stand-in for the host's edit framework (CommonEdit): the base of an edit add-on's main class.
using System;
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    /// <summary>
    /// Main class of an edit add-on. CreateView builds the unit's EditView, found by name in the
    /// namespace of the derived class.
    /// </summary>
    public class AddOnEditMainBase : IAddOnMainAccessor
    {
        /// <summary>
        /// Closes the project of the edit view created last.
        /// </summary>
        private Action closeView;

        /// <summary>
        /// The host controller.
        /// </summary>
        public IBaseUnitController BaseUnitController { get; private set; }

        /// <summary>
        /// Keeps the host controller.
        /// </summary>
        public virtual uint Initialize(IBaseUnitController controller)
        {
            if (controller == null)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
            }
            this.BaseUnitController = controller;
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Closes the project of the edit view.
        /// </summary>
        public virtual uint Uninitialize()
        {
            if (this.closeView != null)
            {
                this.closeView();
                this.closeView = null;
            }
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }

        /// <summary>
        /// Creates the unit's EditView(IAddOnMainAccessor) and returns it as the main view.
        /// </summary>
        public virtual uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            viewDictionary = new Dictionary<AddOnViewType, object>();
            Type type = this.GetType().Assembly.GetType(this.GetType().Namespace + ".EditView");
            if (type == null || this.BaseUnitController == null)
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
            }
            EditViewBase view = (EditViewBase)Activator.CreateInstance(type, (IAddOnMainAccessor)this);
            if (!view.Initialize())
            {
                return VAResultCode.Error(VAResultCode.Module.AddOn, VAResultCode.Result.UnknownError);
            }
            this.closeView = view.Close;
            viewDictionary.Add(AddOnViewType.MainView, view);
            return VAResultCode.Success(VAResultCode.Module.AddOn);
        }
    }
}
