/*
 * Drag-rectangle selection for a thumbnail list of registered people. UpdateSelection asks a
 * ListViewSelectionInfo, built from the parent group viewer, the scroll position and the band
 * corners, which items the band covers. It marks those items selected and keeps them in
 * InnerSelectedItems, so a later call can unselect items the band no longer covers unless Ctrl is
 * held. UpdateChildBounds stores, for each generated item, its own bounds and its thumbnail
 * image's bounds in the parent's ChildBoundsTable, keyed by the item's view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.Common.Utilities;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson
{
    public class RegisteredPersonViewListBox : CommonThumbnailListBox
    {
        #region Filed

        /// <summary>
        /// Items this control has marked selected; it outlives each UpdateSelection call, so later
        /// calls can unselect what left the band.
        /// </summary>
        private List<ListBoxItemViewModel> InnerSelectedItems = new List<ListBoxItemViewModel>();

        /// <summary>
        /// When not null, this item gets focus again at the end of every UpdateSelection.
        /// </summary>
        private ListBoxItemViewModel CurrentCursorItem;

        #endregion

        #region Public

        public override void OnApplyTemplate()
        {
        }

        public virtual void UpdateSelection(RegisteredPersonListBoxGroupViewer parent, Point startPosition, Point endPosition, Point currentScrollPosition, bool highlightOnly)
        {
            var selectionInfo = new ListViewSelectionInfo(parent, this);
            selectionInfo.CurrentScrollPosition = currentScrollPosition;
            selectionInfo.SetSelectionBounds(startPosition, endPosition);

            var allSelectedItems = selectionInfo.SelectedItems;
            // Each covered item is marked selected; the Contains check keeps the list free of
            // duplicates.
            foreach (ListBoxItemViewModel childListViewItem in allSelectedItems)
            {
                childListViewItem.IsSelected = true;
                if (!InnerSelectedItems.Contains(childListViewItem))
                {
                    InnerSelectedItems.Add(childListViewItem);
                }
            }

            // Without Ctrl, anything in the list that is not inside the band is unselected.
            if (this.IsControlKeyPressed == false)
            {
                // The loop runs over a copy because removing from InnerSelectedItems while
                // enumerating it would throw.
                foreach (ListBoxItemViewModel item in InnerSelectedItems.ToArray())
                {
                    if (!allSelectedItems.Contains(item))
                    {
                        item.IsSelected = false;
                        InnerSelectedItems.Remove(item);
                    }
                }
            }

            if (CurrentCursorItem != null)
            {
                FocusItem(CurrentCursorItem);
            }
        }

        protected virtual void UpdateSelectedItems(System.Windows.Controls.ListView lvControl, IList<ListBoxItemViewModel> newList)
        {
            // A null control or null list falls back to clearing the whole selection.
            if (lvControl == null || newList == null)
            {
                ClearSelection();
                return;
            }
            // An InvalidOperationException from clearing the control's selection is swallowed, so
            // the view-model flags below are still set.
            try
            {
                lvControl.SelectedItems.Clear();
            }
            catch (InvalidOperationException)
            {
            }

            bool selected = true;
            foreach (ListBoxItemViewModel item in newList)
            {
                UpdateSelectedItem(item, selected);
            }
        }

        protected void UpdateSelectedItem(object value, bool isSelected)
        {
            // Values that are not ListBoxItemViewModel are ignored without error.
            ListBoxItemViewModel item = value as ListBoxItemViewModel;
            if (item != null)
            {
                item.IsSelected = isSelected;
            }
        }

        #endregion

        #region Protected

        private bool IsControlKeyPressed
        {
            get
            {
                // Masking checks only the Control bit, so Ctrl+Shift also counts as Ctrl.
                return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            }
        }

        private bool IsShiftKeyPressed
        {
            get
            {
                return (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            }
        }

        #endregion

        #region Private

        private void FocusItem(ListBoxItemViewModel item)
        {
            if (item == null)
            {
                return;
            }
            // This is null when no container was generated for the item, for example one not yet
            // realized; IsFocused is still set on the view model.
            ListViewItem lvItem = this.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
            if (lvItem != null)
            {
                //Focus on the ListViewItem
                FocusManager.SetFocusedElement(this,lvItem);
            }
            item.IsFocused = true;
        }

        public override void UpdateChildBounds(CommonListBoxGroupViewer parent, Point currentScrollBarPosition)
        {
            // Without a parent or its ScrollContentPresenter there is nothing to measure against,
            // so no bounds are recorded.
            if (parent == null || parent.ScrollContentPresenter == null)
            {
                return;
            }
            var scp = parent.ScrollContentPresenter;
            for (var i = 0; i < this.CommonPanel.Children.Count; i++)
            {
                var childVisual = this.CommonPanel.Children[i] as ListViewItem;
                if (childVisual != null)
                {
                    var item = childVisual.DataContext as ListBoxItemViewModel;
                    if (item != null)
                    {
                        var itemTransform = childVisual.TransformToAncestor(scp);
                        var bounds = Rect.Empty;
                        if (itemTransform != null)
                        {
                            // The rectangle starts at the scroll Y offset, so the bounds include
                            // the scroll position; at scroll Y 300, an item 40 below the
                            // presenter's top gets top 340.
                            bounds = itemTransform.TransformBounds(new Rect(0, currentScrollBarPosition.Y, childVisual.ActualWidth, childVisual.ActualHeight));
                        }

                        // The thumbnail image bounds stay Rect.Empty when the item has no Image.
                        var cthumb = ElementTreeUtilities.FindVisualChild<Image>(childVisual);
                        var cbounds = Rect.Empty;
                        if (cthumb != null)
                        {
                            var thumbTransform = cthumb.TransformToAncestor(scp);
                            if (thumbTransform != null)
                            {
                                cbounds = thumbTransform.TransformBounds(new Rect(0, currentScrollBarPosition.Y, cthumb.ActualWidth, cthumb.ActualHeight));
                            }
                        }

                        // The first entry for an item is kept; later calls do not refresh its
                        // bounds.
                        if (!parent.ChildBoundsTable.ContainsKey(item))
                        {
                            parent.ChildBoundsTable.Add(item, new ListViewItemRect(bounds, cbounds, Rect.Empty));
                        }
                    }
                }
            }
        }
        #endregion
    }
}
