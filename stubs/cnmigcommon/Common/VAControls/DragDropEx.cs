// Stand-in for the host's drag and drop between views: the drag data and the drag itself, without the host's drop menu.
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Win32;

namespace Selnevel.VeinApp.Common.VAControls
{
    /// <summary>
    /// Drags data from a view to the tree or another view.
    /// </summary>
    public static class DragDropEx
    {
        /// <summary>
        /// The data key of the allowed effects.
        /// </summary>
        private const string AllowedEffectsKey = "DragDropExAllowedEffects";

        /// <summary>
        /// The data key of the effect used when the drop target does not choose one.
        /// </summary>
        private const string DefaultEffectsKey = "DragDropExDefaultEffects";

        /// <summary>
        /// The effect a drop target inside the program reports for the drag in progress; None when no such target took it.
        /// </summary>
        public static DragDropEffects DragDropResult { get; set; }

        /// <summary>
        /// The drag data: the source view under CommonDefine.DragSourceDataViewName and each
        /// parameter under its own key, and all parameters again as one data object under
        /// CommonDefine.DragSourceDataParam (read by drop targets inside a view). The add-on name was
        /// for the host's drop menu, which is not stood in.
        /// </summary>
        public static IDataObject CreateGlobalMenuParameter(string addOnName, string viewName, DragDropEffects defaultEffects, DragDropEffects allowedEffects, Dictionary<string, object> param)
        {
            DataObject data = new DataObject();
            DataObject parameters = new DataObject();
            data.SetData(CommonDefine.DragSourceDataViewName, viewName);
            data.SetData(AllowedEffectsKey, allowedEffects);
            data.SetData(DefaultEffectsKey, defaultEffects);
            if (param != null)
            {
                foreach (KeyValuePair<string, object> pair in param)
                {
                    if (pair.Value != null)
                    {
                        data.SetData(pair.Key, pair.Value);
                        parameters.SetData(pair.Key, pair.Value);
                    }
                }
            }
            data.SetData(CommonDefine.DragSourceDataParam, parameters);
            return data;
        }

        /// <summary>
        /// Drags the data from the source with the allowed effects; returns the effect carried out:
        /// the one a target inside the program reported through DragDropResult, otherwise the one of
        /// the drop, or the default effect when the drop target left both Copy and Move.
        /// </summary>
        public static DragDropEffects DoDragDropGlobalMenu(IBaseUnitController controller, DependencyObject source, IDataObject data)
        {
            object allowed = data.GetData(AllowedEffectsKey);
            object preferred = data.GetData(DefaultEffectsKey);
            DragDropResult = DragDropEffects.None;
            try
            {
                DragDropEffects result = DragDrop.DoDragDrop(source, data, allowed is DragDropEffects ? (DragDropEffects)allowed : DragDropEffects.Copy | DragDropEffects.Move);
                if (DragDropResult != DragDropEffects.None)
                {
                    return DragDropResult;
                }
                if ((result & (DragDropEffects.Copy | DragDropEffects.Move)) == (DragDropEffects.Copy | DragDropEffects.Move))
                {
                    return preferred is DragDropEffects ? (DragDropEffects)preferred : DragDropEffects.Copy;
                }
                return result;
            }
            finally
            {
                DragDropResult = DragDropEffects.None;
            }
        }
    }

    /// <summary>
    /// The mouse cursor.
    /// </summary>
    public static class CursorInfoHelper
    {
        /// <summary>
        /// The cursor position in screen pixels.
        /// </summary>
        public static Point GetCursorPosition()
        {
            NativeMethods.CursorPoint point;
            NativeMethods.GetCursorPos(out point);
            return new Point(point.X, point.Y);
        }
    }
}
