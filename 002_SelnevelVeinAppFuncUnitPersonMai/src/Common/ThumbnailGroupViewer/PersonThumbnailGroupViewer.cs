using System.Collections;
using System.Windows;
using Selnevel.VeinApp.CommonCustomControl.CommonControl;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.ThumbnailGroupViewer
{
    /// <summary>
    /// Base of the person views' group viewers: finds the list box of a person and the container of
    /// a face, clears the selection, and builds the data that the drag commands receive.
    /// </summary>
    public class PersonThumbnailGroupViewer : CommonListBoxGroupViewer
    {
        /// <summary>
        /// The data handed to the drag commands: the dragged items ("DataContext"), the item under the
        /// pointer ("PrimaryImage") and the cursor's screen position ("DragDropData"); a null part is left out.
        /// </summary>
        public static IDataObject CreateDragDropCommandParameter(IList items, object primaryDataContext, Point? mouseScreenPosition)
        {
            DataObject data = new DataObject();
            if (items != null)
            {
                data.SetData(PersonConstants.DataFormatDataContext, items);
            }

            if (primaryDataContext != null)
            {
                data.SetData(PersonConstants.DataFormatPrimaryImage, primaryDataContext);
            }

            if (mouseScreenPosition.HasValue)
            {
                data.SetData(PersonConstants.DataFormatDragDropData, mouseScreenPosition.Value);
            }

            return data;
        }

        /// <summary>
        /// The container of a face in a person's list box; null when it is not realized.
        /// </summary>
        internal static CommonThumbnailListViewItem GetThumbnailListViewItem(CommonThumbnailListBox listBox, FaceDataViewModel item)
        {
            if (listBox == null || item == null)
            {
                return null;
            }

            return listBox.ItemContainerGenerator.ContainerFromItem(item) as CommonThumbnailListViewItem;
        }

        /// <summary>
        /// The list box that shows a person; the base looks for the person's own container.
        /// </summary>
        internal virtual CommonThumbnailListBox GetThumbnailListBox(PersonDataViewModel targetPerson)
        {
            if (targetPerson == null)
            {
                return null;
            }

            FrameworkElement container = this.ItemContainerGenerator.ContainerFromItem(targetPerson) as FrameworkElement;
            return container == null ? null : Selnevel.VeinApp.Common.Utilities.ElementTreeUtilities.FindVisualChild<CommonThumbnailListBox>(container);
        }

        /// <summary>
        /// Unselects every face and empties the selection.
        /// </summary>
        internal virtual void ClearSelectedItems()
        {
            this.ClearSelectionAll();
        }
    }
}
