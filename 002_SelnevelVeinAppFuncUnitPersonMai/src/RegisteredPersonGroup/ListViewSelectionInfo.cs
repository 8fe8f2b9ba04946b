/*
 * Turns a drag over the person thumbnail list into an ordered selection. SetSelectionBounds
 * records the drag rectangle and its direction, then collects the face entries whose recorded
 * bounds intersect that rectangle, clearing IsSelected on the others. It passes them to the
 * inherited CreateLayoutTable, which arranges them in rows and columns. It then reads that table
 * column by column and moves the item in the corner where the drag ended to the end of
 * SelectedItems. SetBounds must run before HighlightItemPosition is read, because only SetBounds
 * assigns the two direction fields that position depends on.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.ThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal class ListViewSelectionInfo : ListViewGridLayoutInfo
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="container">CommonListBoxGroupView</param>
        /// <param name="listBox">CommonThumbnailListBox</param>
        public ListViewSelectionInfo(CommonListBoxGroupViewer container, CommonThumbnailListBox listBox)
            : base(container, listBox) { }

        #endregion

        #region enum

        /// <summary>
        /// 選択の水平方向
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1027:MarkEnumsWithFlags")]
        public enum HorizontalSelectDirection : uint
        {
            /// <summary>左から右へ</summary>
            LeftToRight = 0,
            /// <summary>右から左へ</summary>
            RightToLeft,
        }

        /// <summary>
        /// 選択の垂直方向
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1027:MarkEnumsWithFlags")]
        public enum VerticalSelectDirection : uint
        {
            /// <summary>上から下へ</summary>
            TopToBottom = 0,
            /// <summary>下から上へ</summary>
            BottomToTop,
        }

        #endregion

        #region Private Member

        /// <summary>Layoutを初期化した後のHighlighItemのポジション</summary>
        private Cell HighlightItemPosition
        {
            // Picks the corner cell opposite the drag's start. A left-to-right drag targets the
            // last column and a right-to-left drag the first; a top-to-bottom drag targets the
            // last row and a bottom-to-top drag the first. For a table of 3 columns and 2 rows
            // dragged from top-left to bottom-right, this gives Row 1, Column 2. With zero rows or
            // columns, the forward directions give -1, which matches no cell in the loop.
            get
            {
                var position = new Cell();

                // Columns : 0=Left, 1=Right 以外、未定義。
                switch (_horizontalDir)
                {
                    case HorizontalSelectDirection.LeftToRight:

                        position.Column = _columnsCount - 1;

                        break;

                    case HorizontalSelectDirection.RightToLeft:

                        position.Column = 0;

                        break;

                    default:

                        break;
                }

                // Rows : 0=Top, 1=Bottom 以外、未定義。
                switch (_verticalDir)
                {
                    case VerticalSelectDirection.TopToBottom:

                        position.Row = _rowsCount - 1;

                        break;

                    case VerticalSelectDirection.BottomToTop:

                        position.Row = 0;

                        break;

                    default:

                        break;
                }

                return position;
            }
        }

        /// <summary>
        /// Both direction fields keep the first enum value (LeftToRight, TopToBottom) until
        /// SetBounds assigns them.
        /// </summary>
        private HorizontalSelectDirection _horizontalDir;

        private VerticalSelectDirection _verticalDir;

        /// <summary>
        /// Rectangle that GetElementsInSelection tests each item's ItemBounds against. It is
        /// Rect.Empty until the first SetBounds call, and an empty Rect intersects nothing.
        /// </summary>
        protected Rect _selectionBounds = Rect.Empty;

        #endregion

        #region Public Methods

        /// <summary>
        /// List SelectedItems
        /// </summary>
        public List<ListBoxItemViewModel> SelectedItems { get; private set; }

        /// <summary>
        /// Listの選択範囲を指定する。
        /// </summary>
        /// <param name="startPosition">Start位置</param>
        /// <param name="endPosition">End位置</param>
        public void SetSelectionBounds(Point startPosition, Point endPosition)
        {
            // A new list is built on each call and assigned at the end. SelectedItems is therefore
            // null until the first call, and a list returned earlier is not modified by later
            // calls.
            var selectedItems = new List<ListBoxItemViewModel>();
            this.SetBounds(startPosition, endPosition);
            // Collects the intersecting face entries; as a side effect, entries outside the
            // rectangle have IsSelected cleared.
            var selectedChildren = this.GetElementsInSelection();

            // 選択範囲からレイアウトを生成
            this.CreateLayoutTable(selectedChildren);

            // First 選択位置
            Cell firstSelectPosition = this.HighlightItemPosition;
            ListBoxItemViewModel firstSelectItem = null;

            // Columns form the outer loop, so items are added top to bottom within a column, then
            // column by column. In a 2-by-2 table the (row, column) order is (0,0), (1,0), (0,1),
            // (1,1). Empty cells, and cells holding anything other than a ListBoxItemViewModel,
            // are skipped.
            for (int x = 0; x < this._columnsCount; ++x)
            {
                for (int y = 0; y < this._rowsCount; ++y)
                {
                    if (_layoutTable[y, x] != null)
                    {
                        ListBoxItemViewModel item = _layoutTable[y, x] as ListBoxItemViewModel;

                        if (item != null)
                        {
                            if (y == firstSelectPosition.Row && x == firstSelectPosition.Column)
                            {
                                // 最後に追加するため保持する
                                firstSelectItem = item;
                            }
                            else
                            {
                                selectedItems.Add(item);
                            }
                        }
                    }
                }
            }

            // The held-back corner item is appended last, so the final element of SelectedItems is
            // the item where the drag ended, provided that cell was filled.
            if (firstSelectItem != null)
            {
                selectedItems.Add(firstSelectItem);
            }

            // List SelectedItems
            SelectedItems = selectedItems;
        }

        /// <summary>
        /// 該当した場所のアイテムを返す
        /// レイアウトされていない場合は null を返す
        /// </summary>
        /// <param name="row">row</param>
        /// <param name="column">column</param>
        /// <returns>インデックスが該当するレイアウト</returns>
        internal new ListBoxItemViewModel GetAt(int row, int column)
        {
            // Hides the base GetAt. It returns null both when the cell is not laid out and when
            // its element is not a ListBoxItemViewModel.
            var element = base.GetAt(row, column) as ListBoxItemViewModel;
            if (element != null)
            {
                return element;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Set Bounds
        /// </summary>
        /// <param name="startPosition">Start位置</param>
        /// <param name="endPosition">End位置</param>
        protected virtual void SetBounds(Point startPosition, Point endPosition)
        {
            // 座標
            this._selectionBounds = new Rect(startPosition, endPosition);

            // 水平方向
            if (startPosition.X > endPosition.X)
            {
                // Equal X values count as left-to-right, and equal Y values below count as
                // top-to-bottom. A Rect built from two points spans them in either order, so only
                // these fields keep the drag direction.
                this._horizontalDir = HorizontalSelectDirection.RightToLeft;
            }
            else
            {
                this._horizontalDir = HorizontalSelectDirection.LeftToRight;
            }

            // 垂直方向
            if (startPosition.Y > endPosition.Y)
            {
                this._verticalDir = VerticalSelectDirection.BottomToTop;
            }
            else
            {
                this._verticalDir = VerticalSelectDirection.TopToBottom;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 選択範囲にある要素を取得する
        /// </summary>
        /// <returns>選択範囲にある要素リスト</returns>
        private List<FaceDataViewModel> GetElementsInSelection()
        {
            var selectedList = new List<FaceDataViewModel>();

            // Looks for a stack-style thumbnail panel inside the list box first, then for a grid
            // panel anywhere under the container. Finding neither returns an empty list and clears
            // nothing.
            IDragSelectable panel = ElementTreeUtilities.FindVisualChild<CommonThumbnailPanel>(this._listBox);
            if (panel == null)
            {
                // StackPannel の ListBoxタイプではないので GridPanelとして取得する
                panel = ElementTreeUtilities.FindVisualChild<CommonThumbnailGridPanel>(this._container);
            }

            // ListBoxと別のエリアでマウスクリックされた場合は処理を行わない
            if (panel == null)
            {
                return selectedList;
            }

            // Item bounds are read only from a PersonThumbnailGroupViewer's ChildBoundsTable; any
            // other container gives an empty selection.
            PersonThumbnailGroupViewer container = this._container as PersonThumbnailGroupViewer;
            if (container == null)
            {
                return selectedList;
            }

            foreach (FaceDataViewModel data in container.ChildBoundsTable.Keys)
            {
                ListViewItemRect itemRect = container.ChildBoundsTable[data];

                // Any overlap counts, so an item that is only partly inside the drag rectangle is
                // still selected.
                if (itemRect.ItemBounds.IntersectsWith(this._selectionBounds))
                {
                    selectedList.Add(data);
                }
                else
                {
                    //選択範囲外のデータは選択状態を解除する
                    data.IsSelected = false;
                }
            }
            return selectedList;
        }

        #endregion
    }
}
