/*
 * Narrows the grid to the items a drag rectangle touches and orders them for selection.
 * SetSelectionBounds records the rectangle and the drag direction. It keeps the entries of the
 * viewer's ChildBoundsTable whose item bounds intersect the rectangle, clears IsSelected on the
 * rest, and rebuilds the inherited layout table from only the kept items. It then lists those
 * items column by column, with the item in the corner opposite the drag start moved to the end of
 * SelectedItems. Because the inherited table is rebuilt, the counts, LastItemPosition and GetAt
 * afterwards describe the selection rather than the whole list.
 */
using System.Collections.Generic;
using System.Windows;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.ThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson
{
    /// <summary>
    /// データのレイアウト用テーブル。
    /// 選択範囲内のViewModelを行列の二次元配列に自動で収め、選択されたアイテムを参照できるようにする。
    /// </summary>
    internal class ListViewSelectionInfo : ListViewGridLayoutInfo
    {
        #region 列挙型
        /// <summary>
        /// どちらの横方向から、選択を開始したかを表す
        /// </summary>
        public enum HorizontalSelectDirection : uint
        {
            /// <summary>左から右</summary>
            LeftToRight = 0,
            /// <summary>右から左</summary>
            RightToLeft,
        }
        /// <summary>
        /// どちらの縦方向から、選択を開始したかを表す
        /// </summary>
        public enum VerticalSelectDirection : uint
        {
            /// <summary>上から下</summary>
            TopToBottom = 0,
            /// <summary>下から上</summary>
            BottomToTop
        }
        #endregion

        #region プロパティ
     
        /// <summary>
        /// Set by SetBounds; together with _verticalDir it decides which corner
        /// HighlightItemPosition reports.
        /// </summary>
        private HorizontalSelectDirection _horizontalDir;
        private VerticalSelectDirection _verticalDir;

        /// <summary>
        /// 次矢印キーでのジャンプが期待されるハイライトされたアイテムのセル番号
        /// </summary>
        private Cell HighlightItemPosition
        {
            get
            {
                // Returns the corner away from where the drag started: a drag right and down gives
                // the bottom-right cell, and a drag left and up gives (0,0). It reads the current
                // counts, so it is meaningful only after the selection table has been built.
                var cell = new Cell();
                if (_horizontalDir == HorizontalSelectDirection.LeftToRight)
                {
                    cell.Column = _columnsCount - 1;
                }
                else
                {
                    cell.Column = 0;
                }

                if (_verticalDir == VerticalSelectDirection.TopToBottom)
                {
                    cell.Row = _rowsCount - 1;
                }
                else
                {
                    cell.Row = 0;
                }

                return cell;
            }
        }

        /// <summary>
        /// 選択範囲を取得する
        /// </summary>
        public List<ListBoxItemViewModel> SelectedItems
        {
            get;
            private set;
        }
        #endregion
        #region メンバ変数
        /// <summary>
        /// Rect.Empty until SetBounds runs, and an empty rectangle intersects nothing, so no item
        /// is kept before then.
        /// </summary>
        protected Rect _selectionBounds = Rect.Empty;
        #endregion

        public ListViewSelectionInfo(CommonListBoxGroupViewer container, CommonThumbnailListBox listBox)
            : base(container, listBox)
        {
        }

        public void SetSelectionBounds(Point startPosition, Point endPosition)
        {
            var newSelectedItems = new List<ListBoxItemViewModel>();

            // The order matters: SetBounds sets the rectangle and directions that the filtering
            // and HighlightItemPosition read, and CreateLayoutTable must run before the loops so
            // the counts and table describe only the selected items.
            SetBounds(startPosition, endPosition);
            var elementsInSelection = GetElementsInSelection();
            CreateLayoutTable(elementsInSelection);
            var highlightCell = HighlightItemPosition;
            ListBoxItemViewModel highlightedItem = null;
            // Column-major order: items go top to bottom within each column, left column first.
            // With a 2x2 selection dragged right and down, (0,0), (1,0) and (0,1) are added first,
            // and the highlighted (1,1) is added last.
            for (var c = 0; c < _columnsCount; c++)
            {
                for (var r = 0; r < _rowsCount; r++)
                {
                    var element = _layoutTable[r, c];
                    if (null != element)
                    {
                        ListBoxItemViewModel vm = element;
                        if (null != vm)
                        {
                            if (r == highlightCell.Row && c == highlightCell.Column)
                            {
                                highlightedItem = vm;
                            }
                            else
                            {
                                newSelectedItems.Add(vm);
                            }
                        }
                    }
                }
            }
            // If the highlight corner is an empty cell, such as in a short last row, no item is
            // moved and the list stays in plain column order.
            if (highlightedItem != null)
            {
                newSelectedItems.Add(highlightedItem);
            }

            // A new list replaces the previous one on each call.
            SelectedItems = newSelectedItems;
        }

        /// <summary>
        /// Hides the base GetAt, so which version runs depends on the static type of the reference;
        /// out-of-range or empty cells still give null.
        /// </summary>
        public new ListBoxItemViewModel GetAt(int row, int column)
        {
            var elem = base.GetAt(row, column);
            if (null != elem)
            {
                return elem;
            }
            return null;
        }

        protected virtual void SetBounds(Point startPosition, Point endPosition)
        {
            // The two-point Rect constructor spans both points in either order, so only the
            // direction fields record where the drag started; equal coordinates count as
            // left-to-right and top-to-bottom.
            _selectionBounds = new Rect(startPosition, endPosition);
            if (startPosition.X > endPosition.X)
            {
                _horizontalDir = HorizontalSelectDirection.RightToLeft;
            }
            else
            {
                _horizontalDir = HorizontalSelectDirection.LeftToRight;
            }

            if (startPosition.Y > endPosition.Y)
            {
                _verticalDir = VerticalSelectDirection.BottomToTop;
            }
            else
            {
                _verticalDir = VerticalSelectDirection.TopToBottom;
            }
        }

        private List<FaceDataViewModel> GetElementsInSelection()
        {
            var list = new List<FaceDataViewModel>();

            // The drag-selectable panel is looked up first inside the list box, then inside the
            // container, and is used only as a condition. Without it, or when the container is not
            // a PersonThumbnailGroupViewer, an empty list is returned and the selection ends
            // empty.
            var container = ElementTreeUtilities.FindVisualChild<CommonThumbnailPanel>(_listBox) as IDragSelectable;
            if (container == null)
            {
                container = ElementTreeUtilities.FindVisualChild<CommonThumbnailGridPanel>(_container) as IDragSelectable;
            }
            if (container == null)
            {
                return list;
            }

            var viewer = _container as PersonThumbnailGroupViewer;
            if (viewer == null)
            {
                return list;
            }

            // Every item with stored bounds is tested, not only those visible now, so
            // ChildBoundsTable must be filled beforehand. Items outside the rectangle are
            // deselected here, while items inside keep their IsSelected unchanged.
            foreach (FaceDataViewModel child in viewer.ChildBoundsTable.Keys)
            {
                var childBounds = viewer.ChildBoundsTable[child];
                if (childBounds.ItemBounds.IntersectsWith(_selectionBounds))
                {
                    list.Add(child);
                }
                else
                {
                    child.IsSelected = false;
                }
            }
            return list;
        }
    }
}
