/*
 * Builds a row/column grid of the face thumbnails currently laid out in a list box and answers
 * arrow-key navigation questions over it. CreateLayoutTable() measures each ListViewItem relative
 * to the container and stores the bounds in the container's ChildBoundsTable. The list overload
 * then groups the items by truncated left and top coordinates into sorted columns and rows. The
 * resulting table, its counts and LastItemPosition are shared state read by GetAt, PositionOf and
 * Move, so a table must be built before those return anything but null or false. Move relies on
 * the Find helpers, which scan along a row or column; the left and right helpers continue into
 * adjacent rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.ThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson
{
    /// <summary>
    /// データのレイアウト用テーブル。
    /// 複数のViewModelを行列の二次元配列に自動で収め、上下左右のどの方向にViewModelを移動できるかを参照できるようにする。
    /// </summary>
    internal class ListViewGridLayoutInfo
    {
        #region プロパティ
        /// <summary>
        /// 行数
        /// </summary>
        public int RowsCount
        {
            get { return _rowsCount; }
        }

        /// <summary>
        /// 列数
        /// </summary>
        public int ColumnsCount
        {
            get { return _columnsCount; }
        }

        /// <summary>
        /// Set at the end of each table build: the right-most occupied cell of the lowest row that
        /// holds any item, or (0,0) when the table is empty.
        /// </summary>
        public Cell LastItemPosition
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts at (0,0) and is changed only by a successful Move; a failed Move leaves it as it
        /// was.
        /// </summary>
        public Cell CurrentPosition
        {
            get;
            protected set;
        }

        /// <summary>
        /// 指定した行・列に位置するViewModelを返します。
        /// </summary>
        public FaceDataViewModel this[int row, int column]
        {
            get
            {
                // The range checks keep the table from being indexed before it exists: before any
                // build both counts are 0, so every position returns null.
                if (row < 0 || row >= _rowsCount)
                {
                    return null;
                }
                if (column < 0 || column >= _columnsCount)
                {
                    return null;
                }

                return _layoutTable[row, column];
            }
        }

        /// <summary>
        /// レイアウトを作成する際の基準とする、スクロールポジション
        /// </summary>
        public Point CurrentScrollPosition
        {
            // Its Y becomes the top of the rectangle transformed for each item, so every bound
            // measured by CreateLayoutTable() is offset by that amount; set it before building.
            get;
            set;
        }
        #endregion

        #region メンバ変数

        protected CommonListBoxGroupViewer _container;
        protected CommonThumbnailListBox _listBox;

        /// <summary>
        /// Indexed [row, column]; null cells are gaps, such as the unused tail of a short last row.
        /// Each build replaces the whole array.
        /// </summary>
        protected FaceDataViewModel[,] _layoutTable;
        /// <summary>行数</summary>
        protected int _rowsCount;
        /// <summary>列数</summary>
        protected int _columnsCount;

        #endregion
       
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ListViewGridLayoutInfo(CommonListBoxGroupViewer container, CommonThumbnailListBox listBox)
        {
            if (listBox == null)
            {
                throw new ArgumentNullException("container");
            }
            if (listBox == null)
            {
                throw new ArgumentNullException("listBox");
            }

            _container = container;
            _listBox = listBox;
            CurrentPosition = new Cell();
        }
        
        /// <summary>
        /// Collects, in child order, the FaceDataViewModel of each ListViewItem child of the panel,
        /// skipping children of other types or with another kind of DataContext.
        /// </summary>
        public void CreateLayoutTable()
        {
            var list = new List<FaceDataViewModel>();
            for (var i = 0; i < _listBox.CommonPanel.Children.Count; i++)
            {
                var item = _listBox.CommonPanel.Children[i] as ListViewItem;
                if (item == null)
                {
                    continue;
                }

                var faceDataViewModel = item.DataContext as FaceDataViewModel;
                if (faceDataViewModel == null)
                {
                    continue;
                }

                DependencyObject itemContainer = item;
                // TransformToAncestor maps item coordinates into the container; the measured
                // rectangle starts at the scroll Y rather than 0, so all bounds are shifted by
                // CurrentScrollPosition.Y.
                var itemContainerTransform = item.TransformToAncestor(_container);
                var itemContainerRect = Rect.Empty;
                if (itemContainerTransform != null)
                {
                    itemContainerRect = itemContainerTransform.TransformBounds(new Rect(0, CurrentScrollPosition.Y, item.ActualWidth, item.ActualHeight));
                }

                // The first Image found in the item's visual tree gives a second, tighter
                // rectangle; when there is none, that rectangle stays Rect.Empty.
                var image = ElementTreeUtilities.FindVisualChild<Image>(itemContainer);
                var itemRect = Rect.Empty;
                if (image != null)
                {
                    var imageTransform = image.TransformToAncestor(_container);
                    if (imageTransform != null)
                    {
                        itemRect = imageTransform.TransformBounds(new Rect(0, CurrentScrollPosition.Y, image.ActualWidth, image.ActualHeight));
                    }
                }

                // Bounds are only added, never refreshed: an item already in ChildBoundsTable
                // keeps the rectangles stored earlier.
                if (!_container.ChildBoundsTable.ContainsKey(faceDataViewModel))
                {
                    _container.ChildBoundsTable.Add(faceDataViewModel, new ListViewItemRect(itemContainerRect, itemRect, Rect.Empty));
                }
                
                list.Add(faceDataViewModel);
            }

            // Passes the collected items to the overload that builds the grid from the stored
            // bounds.
            CreateLayoutTable(list);
        }

        /// <summary>
        /// 渡されたViewModelの位置を返します。
        /// </summary>
        public Cell? PositionOf(FaceDataViewModel element)
        {
            // Row-major scan comparing with ==; returns the first matching cell, or null when the
            // item is not in the current table or no table has been built.
            for (var i = 0; i < _rowsCount; ++i)
            {
                for (var j = 0; j < _columnsCount; ++j)
                {
                    var e = _layoutTable[i, j];
                    if (e == element)
                    {
                        return new Cell(i, j);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// レイアウト上の指定した位置のViewModel。 ない場合は、nullを返します。
        /// </summary>
        public FaceDataViewModel GetAt(int row, int column)
        {

            if (row < 0 || row >= _rowsCount)
            {
                return null;
            }
            if (column < 0 || column >= _columnsCount)
            {
                return null;
            }
            return _layoutTable[row, column];
        }

        /// <summary>
        /// レイアウト上の指定した位置のViewModel。 ない場合は、nullを返します。
        /// </summary>
        public FaceDataViewModel GetAt(Cell cell)
        {
            return GetAt(cell.Row, cell.Column);
        }

        /// <summary>
        /// 指定した位置から、キーが示す方向にViewModelが存在するか調べて、
        /// 存在する場合はtrueを返し、CurrentPositionにその位置を格納します。
        /// ない場合は、falseを返します。
        /// </summary>
        public bool Move(Key key, Cell currentPosition)
        {
            var row = currentPosition.Row;
            var column = currentPosition.Column;

            // Each direction starts one cell past the given position, so that cell itself is never
            // returned, and keys other than the four arrows fall through to false. For example,
            // Left from (1,0) calls FindLeft(1,-1), finds nothing in row 1, and continues from the
            // last column of row 0.
            if (key == Key.Left)
            {
                // 左方向
                var destination = FindLeft(row, column - 1);
                if (null != destination)
                {
                    CurrentPosition = destination.Value;
                    return true;
                }
            }
            else if (key == Key.Right)
            {
                // 右方向
                var destination = FindRight(row, column + 1);
                if (null != destination)
                {
                    CurrentPosition = destination.Value;
                    return true;
                }
            }
            else if (key == Key.Up)
            {
                // 上方向
                var destination = FindUp(row - 1, column);
                if (null != destination)
                {
                    CurrentPosition = destination.Value;
                    return true;
                }
            }
            else if (key == Key.Down)
            {
                // 下方向
                var destination = FindDown(row + 1, column);
                if (null != destination)
                {
                    CurrentPosition = destination.Value;
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// 指定したViewModelのリストをもとに、二次元配列で格納したレイアウトテーブルを作成し、プロパティを初期化します。
        /// </summary>
        protected void CreateLayoutTable(IList<FaceDataViewModel> elements)
        {
            // The keys are truncated coordinates kept in ascending order, so a key's index is the
            // item's column or row rank on screen; the stored double is the first exact coordinate
            // seen for that key.
            var columns = new SortedList<int, double>();
            var rows = new SortedList<int, double>();
            foreach (var element in elements)
            {
                #region debug 1

                // debug1, debug2 and debug3 are marked Conditional on __LOCAL_DEBUG__, so calls to
                // them are compiled only when that symbol is defined, and their bodies produce no
                // output.
                debug1(element);

                #endregion

                var faceData = element;
                if (faceData == null)
                {
                    continue;
                }

                // Every element must already have an entry in ChildBoundsTable, which
                // CreateLayoutTable() fills before calling this overload.
                var childBounds = _container.ChildBoundsTable[faceData];
                var rect = childBounds.ItemBounds;
                var left = rect.X;
                var top = rect.Y;
                // Truncation groups coordinates that share an integer part. Lefts 0, 120.4, 120.9
                // and 240.0 give keys 0, 120 and 240, so there are 3 columns with both 120.x items
                // in one column, while 119.9 and 120.1 would land in different columns.
                var hashableX = GetKey(left);
                if(!columns.ContainsKey(hashableX))
                {
                    columns.Add(hashableX, left);
                }
                var hashableY = GetKey(top);
                if (!rows.ContainsKey(hashableY))
                {
                    rows.Add(hashableY, top);
                }
            }

            // The counts are the numbers of distinct keys; for example, 7 items at 3 distinct
            // lefts and 3 distinct tops make a 3x3 table with two null cells.
            _rowsCount = rows.Count;
            _columnsCount = columns.Count;
            _layoutTable = new FaceDataViewModel[_rowsCount, _columnsCount];

            #region debug 2

            debug2(rows, columns);

            #endregion

            foreach (var element in elements)
            {
                var faceData = element;
                if (faceData == null)
                {
                    continue;
                }

                var childBounds = _container.ChildBoundsTable[faceData];
                var rect = childBounds.ItemBounds;
                var x = GetKey(rect.X);
                var y = GetKey(rect.Y);
                // IndexOf on the sorted keys turns a coordinate into its grid index; two items
                // with the same truncated left and top map to one cell, and the later one
                // overwrites the earlier.
                var posX = columns.Keys.IndexOf(x);
                var posY = rows.Keys.IndexOf(y);
                #region debug 3

                debug3(rows, columns);

                #endregion
                if (posY >= 0 && posY < _rowsCount && posX >= 0 && posX < _columnsCount)
                {
                    _layoutTable[posY, posX] = element;
                }
                else
                {
                    // An item whose keys are not found among the collected keys is rejected with
                    // an ArgumentException.
                    throw new ArgumentException("Item is outside of arrangement!");
                }
            }

            LastItemPosition = GetLastItemPosition();
        }

        private static int GetKey(double value)
        {
            // The cast truncates toward zero, so -0.5 and 0.5 both map to key 0.
            return (int)value;
        }

        protected bool ExistsItem(int row, int column)
        {
            // True only for an in-range, non-null cell; the Find helpers depend on this to skip
            // gaps and indices such as -1 without further checks.
            if (row < 0 || row >= _rowsCount)
            {
                return false;
            }
            if (column < 0 || column >= _columnsCount)
            {
                return false;
            }
            if (_layoutTable[row, column] == null)
            {
                return false;
            }
            return true;
        }

        private Cell GetLastItemPosition()
        {
            // Scans the bottom row leftward from its last column, continuing in the rows above
            // when the bottom row is empty.
            var position = FindLeft(_rowsCount - 1, _columnsCount - 1);

            // With no rows, FindLeft(-1,-1) wraps the row to _rowsCount - 1, which is again -1. It
            // then returns null, and this fallback gives (0,0).
            if (position == null)
            {
                return new Cell(0, 0);
            }
            return position.Value;
        }

        /// <summary>
        /// Gets last item in the row at given index or the nearest one
        /// that is located above. If there is no suitable item, then
        /// the last item in the nearest row above is found going recursively.
        /// </summary>
        private Cell? FindLeft(int row, int column)
        {
            // A row of -1 wraps to the last row. The column is used as given, so a negative column
            // skips the scan and moves straight to the row above.
            if (row < 0)
            {
                row = _rowsCount - 1;
            }

            for (var i = column; i >= 0; --i)
            {
                if (ExistsItem(row, i))
                {
                    return new Cell(row, i);
                }
            }

            if (row <= 0)
            {
                return null;
            }
            // Recursion continues from the last column of the previous row until row 0 has been
            // scanned, so its depth is at most the row count.
            var uprow = row - 1;
            var colIndex = _columnsCount - 1;
            var res = FindLeft(uprow, colIndex);
            if (res != null)
            {
                return res.Value;
            }
            return null;
        }

        private Cell? FindRight(int row, int column)
        {
            // A negative row restarts at row 0. The scan then continues from column 0 of each
            // following row and ends with null after the last row.
            if (row < 0)
            {
                row = 0;
            }

            for (var i = column; i < _columnsCount; ++i)
            {
                if (ExistsItem(row, i))
                {
                    return new Cell(row, i);
                }
            }

            if (row >= _rowsCount - 1)
            {
                return null;
            }
            var nextRow = row + 1;
            var colIndex = 0;
            var res = FindRight(nextRow, colIndex);
            if (res != null)
            {
                return res.Value;
            }
            return null;
        }

        private Cell? FindUp(int row, int column)
        {
            // A negative column wraps to the last column. Only that column is scanned upward,
            // never a neighbouring one, so the result is null when nothing sits above in it.
            if (column < 0)
            {
                column = _columnsCount - 1;
            }

            for (var i = row; i >= 0; --i)
            {
                if (ExistsItem(i, column))
                {
                    return new Cell(i, column);
                }
            }

            if (column <= 0)
            {
                return null;
            }

            return null;
        }

        private Cell? FindDown(int row, int column)
        {
            // A negative column becomes 0, and only that column is scanned downward. In a 3x3
            // table whose last row holds one item, Down from (0,2) reaches (1,2), but Down from
            // (1,2) returns null.
            if (column < 0)
            {
                column = 0;
            }
            for (var i = row; i < _rowsCount; i++)
            {
                if (ExistsItem(i, column))
                {
                    return new Cell(i, column);
                }
            }

            if (column == _columnsCount - 1)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Debug用メソッド
        /// </summary>
        [Conditional("__LOCAL_DEBUG__")]
        private void debug1(FaceDataViewModel vm)
        {
        }

        /// <summary>
        /// Debug用メソッド
        /// </summary>
        [Conditional("__LOCAL_DEBUG__")]
        private void debug2(SortedList<int, double> rows, SortedList<int, double> columns)
        {
            foreach (var columnkey in columns.Keys)
            {
            }
            foreach (var rowkey in rows.Keys)
            {
            }
        }

        /// <summary>
        /// Debug用メソッド
        /// </summary>
        [Conditional("__LOCAL_DEBUG__")]
        private void debug3(SortedList<int, double> rows, SortedList<int, double> columns)
        {
            for (var i = 0; i < rows.Count; ++i)
            {
                for (var j = 0; j < columns.Count; ++j)
                {
                    var fdVM = _layoutTable[i, j];
                    if (fdVM != null)
                    {
                        FaceDataViewModel faceDataViewModel = fdVM;
                    }
                }
            }
        }

        /// <summary>
        /// マトリックスのセル位置を格納する構造体
        /// </summary>
        public struct Cell
        {
            /// <summary>行</summary>
            public int Row;
            /// <summary>列</summary>
            public int Column;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public Cell(int row, int column)
            {
                // Row comes first and Column second, matching the [row, column] order of the
                // layout table; a default Cell is (0,0).
                Row = row;
                Column = column;
            }
        }
    }
}
