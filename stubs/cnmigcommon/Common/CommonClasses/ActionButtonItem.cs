// Stand-in for the host's action buttons: items built from the host's button settings.
using System.Collections.Generic;
using System.Windows.Media;
using Selnevel.VeinApp.Common.AddOn;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    /// <summary>
    /// Base of the items of the host's button bars and menus.
    /// </summary>
    public class VAItemBase : ViewModelBase
    {
        /// <summary>
        /// Whether the item has sub-items.
        /// </summary>
        public bool CanChildren { get; set; }
    }

    /// <summary>
    /// An action button; its values come from one entry of the host's button settings, keyed
    /// "NodeId" (the function), "ViewId" (the item), "DisplayName", "Priority", "Group" and the
    /// icon keys "IconImage", "MouseOverImage", "ButtonDownImage", "DisableImage".
    /// </summary>
    public class ActionButtonItem : VAItemBase
    {
        /// <summary>
        /// The settings entry.
        /// </summary>
        private readonly Dictionary<string, object> source;

        /// <summary>
        /// A button from a settings entry.
        /// </summary>
        public ActionButtonItem(IBaseUnitController controller, Dictionary<string, object> source)
        {
            this.BaseUnitController = controller;
            this.source = source ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// The host controller.
        /// </summary>
        public IBaseUnitController BaseUnitController { get; private set; }

        /// <summary>
        /// The function the button starts.
        /// </summary>
        public string FunctionId
        {
            get { return this.Get("NodeId") as string; }
        }

        /// <summary>
        /// The item of the function.
        /// </summary>
        public string ItemId
        {
            get { return this.Get("ViewId") as string; }
        }

        /// <summary>
        /// The text of the button.
        /// </summary>
        public string DisplayName
        {
            get { return this.Get("DisplayName") as string; }
        }

        /// <summary>
        /// The icon of the button.
        /// </summary>
        public ImageSource IconImage
        {
            get { return this.Get("IconImage") as ImageSource; }
        }

        /// <summary>
        /// A value of the settings entry; null when missing.
        /// </summary>
        private object Get(string key)
        {
            object value;
            return this.source.TryGetValue(key, out value) ? value : null;
        }
    }
}
