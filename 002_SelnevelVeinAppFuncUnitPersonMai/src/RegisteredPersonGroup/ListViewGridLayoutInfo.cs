/*
 * Builds a row-and-column grid from the on-screen positions of face items in a list box and moves
 * a cell cursor across it with the arrow keys. CreateLayoutTable, callable only from a derived
 * class, reads each item's bounds from the container and collects the distinct truncated X and Y
 * coordinates in sorted order. Each coordinate's rank becomes the column or row index; the method
 * then fills the table and computes LastItemPosition. Lookups, Move and the Find helpers all read
 * the counts and table filled there, so before it runs both counts are zero, lookups return null
 * and moves fail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup
{
    /// <summary>
    /// 登録個人一覧 登録者のリストボックスの座標配置情報クラスです
    /// </summary>
    internal class ListViewGridLayoutInfo
    {
        #region Types

        /// <summary>
        /// Row and column index into the layout table. The default value is (0, 0).
        /// </summary>
        public struct Cell
        {
            public int Column;

            public int Row;

            /// <summary>
            /// 初期化を行います。
            /// </summary>
            /// <param name="row">行番号</param>
            /// <param name="column">列番号</param>
            public Cell(int row, int column)
            {
                Row = row;
                Column = column;
            }
        }

        #endregion Types

        #region Fields

        /// <summary>
        /// リストボックスの表示領域を表すコントロールです。
        /// </summary>
        protected CommonListBoxGroupViewer _container;

        /// <summary>
        /// 表示領域内のリストボックスコントロールです。
        /// </summary>
        protected CommonThumbnailListBox _listBox;

        /// <summary>
        /// リストボックスのアイテムのViewModel座標配置図です。
        /// </summary>
        protected FaceDataViewModel[,] _layoutTable;

        /// <summary>
        /// 列数です。
        /// </summary>
        protected int _columnsCount = 0;

        /// <summary>
        /// 行数です。
        /// </summary>
        protected int _rowsCount = 0;

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="container">リストボックスの表示領域を表すコントロール</param>
        /// <param name="listBox">リストボックス</param>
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

            // The container supplies each item's bounds through ChildBoundsTable when the layout
            // table is built.
            this._container = container;
            this._listBox = listBox;
            // The cursor starts at (0, 0) whether or not that cell holds an item.
            this.CurrentPosition = new Cell();
        }

        #endregion Constructors and Destructors

        #region Properties

        /// <summary>
        /// 現在見ている折りたたみの行数を取得します。
        /// </summary>
        public int RowsCount
        {
            get
            {
                return this._rowsCount;
            }
        }

        /// <summary>
        /// 現在見ている折りたたみの列数を取得します。
        /// </summary>
        public int ColumnsCount
        {
            get
            {
                return this._columnsCount;
            }
        }

        /// <summary>
        /// 座標配置テーブルの最終行のアイテムインデックスを取得します。
        /// </summary>
        public Cell LastItemPosition
        {
            // Set only at the end of CreateLayoutTable; until then it is (0, 0).
            get;
            private set;
        }

        /// <summary>
        /// 現在選択している座標位置を取得します。
        /// </summary>
        public Cell CurrentPosition
        {
            get;
            protected set;
        }

        /// <summary>
        /// インデクサの取得を行います。
        /// 座標配置位置でアイテムインデックスを取得することができる。
        /// 配列図に存在しない座標位置を指定した場合はnullを返す。
        /// </summary>
        /// <param name="row">行番号</param>
        /// <param name="column">列番号</param>
        /// <returns>アイテム情報</returns>
        internal FaceDataViewModel this[int row, int column]
        {
            get
            {
                // Out-of-range rows or columns return null instead of throwing, as does an
                // in-range cell with no item. GetAt(row, column) applies the same checks.
                if ((row < 0) || (row >= this._rowsCount))
                {
                    return null;
                }

                if ((column < 0) || (column >= this._columnsCount))
                {
                    return null;
                }

                return this._layoutTable[row, column];
            }
        }

        /// <summary>
        /// 選択中の座標の座標位置を取得/設定します。
        /// </summary>
        public Point CurrentScrollPosition { get; set; }

        #endregion Properties

        #region Public Methods and Operators

        /// <summary>
        /// 座標位置を指定し、画面からアイテムを取得します
        /// </summary>
        /// <param name="row">行番号</param>
        /// <param name="column">列番号</param>
        /// <returns>アイテム情報</returns>
        internal FaceDataViewModel GetAt(int row, int column)
        {
            if ((row < 0) || (row >= this._rowsCount))
            {
                return null;
            }

            if ((column < 0) || (column >= this._columnsCount))
            {
                return null;
            }
            return this._layoutTable[row, column];
        }

        /// <summary>
        /// 座標位置を指定し、画面からアイテムを取得します
        /// </summary>
        /// <param name="cell">セル座標</param>
        /// <returns>アイテム情報</returns>
        internal FaceDataViewModel GetAt(Cell cell)
        {
            return GetAt(cell.Row, cell.Column);
        }

        /// <summary>
        /// キーに従い座標を移動します。
        /// </summary>
        /// <param name="key">キー情報</param>
        /// <param name="currentPosition">座標値</param>
        /// <returns>移動に成功した場合はTrueを失敗した場合はFalseを返す</returns>
        public bool Move(Key key, Cell currentPosition)
        {
            // The start cell comes from the argument, not from CurrentPosition, so a caller can
            // move from any cell. CurrentPosition changes only when a target is found.
            int currentRow = currentPosition.Row;
            int currentColumn = currentPosition.Column;

            switch (key)
            {
                case Key.Left:
                    {
                        // Searches left from the next column and wraps to the end of earlier rows.
                        // For example, with 3 columns and a start at (1, 0), the scan of row 1
                        // finds nothing, so FindLeft(0, 2) returns (0, 2) if that cell holds an
                        // item.
                        Cell? nextPosition = FindLeft(currentRow, currentColumn - 1);
                        if (nextPosition.HasValue)
                        {
                            CurrentPosition = nextPosition.Value;
                            return true;
                        }
                    }

                    break;

                case Key.Right:
                    {
                        // Searches right and wraps to the start of later rows. From the last
                        // occupied cell it finds nothing, and Move returns false.
                        Cell? nextPosition = FindRight(currentRow, currentColumn + 1);
                        if (nextPosition.HasValue)
                        {
                            CurrentPosition = nextPosition.Value;
                            return true;
                        }
                    }

                    break;

                case Key.Up:
                    {
                        // Up and Down stay in the same column and do not wrap. Empty cells are
                        // skipped until the nearest occupied row.
                        Cell? nextPosition = FindUp(currentRow - 1, currentColumn);
                        if (nextPosition.HasValue)
                        {
                            CurrentPosition = nextPosition.Value;
                            return true;
                        }
                    }

                    break;

                case Key.Down:
                    {
                        Cell? nextPosition = FindDown(currentRow + 1, currentColumn);
                        if (nextPosition.HasValue)
                        {
                            CurrentPosition = nextPosition.Value;
                            return true;
                        }
                    }

                    break;

                default:
                    break;
            }

            // Reached for keys other than the four arrows, and whenever no target cell exists.
            return false;
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// リストボックスのアイテムから座標テーブルを作成します。
        /// </summary>
        /// <param name="elements">アイテムViewModelの集合</param>
        protected void CreateLayoutTable(IList<FaceDataViewModel> elements)
        {
            // First pass: collect the distinct column and row keys. SortedList keeps its keys
            // ascending, so a key's index is its column or row number, counted from the leftmost
            // and topmost.
            var columnKeyTable = new SortedList<int, double>();
            var rowKeyTable = new SortedList<int, double>();
            foreach (FaceDataViewModel entity in elements)
            {
                FaceDataViewModel view = entity;
                if (view == null)
                {
                    // Null entries are skipped in both passes and never occupy a cell.
                    continue;
                }
                // Every non-null element is looked up in the container's bounds table by its view
                // model.
                ListViewItemRect childBound = this._container.ChildBoundsTable[view];
                Rect bounds = childBound.ItemBounds;
                double x = bounds.X;
                double y = bounds.Y;
                int columnKey = GetKey(x);
                // The first X seen for a key is kept as its value; only the key is used for
                // placement. For example, X values of 120.7 and 120.2 both give key 120 and share
                // a column, while 119.9 gives 119 and forms a separate column to their left.
                if (!columnKeyTable.ContainsKey(columnKey))
                {
                    columnKeyTable.Add(columnKey, x);
                }
                int rowKey = GetKey(y);
                if (!rowKeyTable.ContainsKey(rowKey))
                {
                    rowKeyTable.Add(rowKey, y);
                }
            }

            // debug1, debug2 and debug3 carry ConditionalAttribute, so these calls are compiled
            // only when __LOCAL_DEBUG__ is defined.
            this.debug2(rowKeyTable, columnKeyTable);

            // The counts come from distinct keys, so the table can hold more cells than there are
            // items, and unfilled cells stay null. For example, 5 items laid out in rows of 3 give
            // a 2 by 3 table with one empty cell.
            this._columnsCount = columnKeyTable.Count;
            this._rowsCount = rowKeyTable.Count;

            this._layoutTable = new FaceDataViewModel[this._rowsCount, this._columnsCount];
            foreach (FaceDataViewModel entity in elements)
            {
                this.debug1(entity);

                FaceDataViewModel view = entity;
                if (view == null)
                {
                    continue;
                }
                Rect bounds = this._container.ChildBoundsTable[view].ItemBounds;
                int xKey = GetKey(bounds.X);
                int yKey = GetKey(bounds.Y);

                // Second pass: the ranks of an item's keys give its cell. Two items with the same
                // truncated X and Y land on the same cell, and the later one in elements replaces
                // the earlier.
                int column = columnKeyTable.Keys.IndexOf(xKey);
                int row = rowKeyTable.Keys.IndexOf(yKey);
                if (row >= 0 && row < this._rowsCount && column >= 0 && column < this._columnsCount)
                {
                    this._layoutTable[row, column] = entity;
                }
                else
                {
                    throw new ArgumentException("Item is outside of arrangement!");
                }
            }

            this.debug3(rowKeyTable, columnKeyTable);

            // Computed only after the table is filled, because it searches the table.
            this.LastItemPosition = this.GetLastItemPosition();
        }

        /// <summary>
        /// ソート済み座標位置情報取得のキー変換です。
        /// 整数化する。
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>精度落ちした数値</returns>
        private static int GetKey(double value)
        {
            // The cast truncates toward zero, so positions within the same whole unit share a key.
            // Values on either side of an integer, such as 119.9 and 120.2, get different keys.
            return (int)value;
        }

        /// <summary>
        /// 指定された座標位置にアイテムが存在しているかを調査します。
        /// </summary>
        /// <param name="row">行番号</param>
        /// <param name="column">列番号</param>
        /// <returns>ありはtrue、なしはfalse</returns>
        protected bool ExistsItem(int row, int column)
        {
            // False outside the table or for an empty cell. The Find methods rely on this to skip
            // gaps and to stay in range.
            if ((row < 0) || (row >= this._rowsCount))
            {
                return false;
            }

            if ((column < 0) || (column >= this._columnsCount))
            {
                return false;
            }

            if (this._layoutTable[row, column] == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 現在の座標位置の最後のアイテムの座標値を取得します。
        /// </summary>
        /// <returns>座標値</returns>
        private Cell GetLastItemPosition()
        {
            // Scans from the bottom-right cell leftward, then up through earlier rows, so the
            // result is the last occupied cell in reading order. For example, in a 2 by 3 table
            // whose second row holds items in columns 0 and 1, it returns (1, 1).
            Cell? position = this.FindLeft(this._rowsCount - 1, this._columnsCount - 1);
            if (!position.HasValue)
            {
                // A table with no rows yields (0, 0).
                return new Cell(0, 0);
            }
            return position.Value;
        }

        /// <summary>
        /// 指定した座標の左トップ方向にあるアイテムの位置を探索します。
        /// </summary>
        /// <param name="row">行番号</param>
        /// <param name="column">列番号</param>
        /// <returns>見つかった座標位置、見つからなかったらnull</returns>
        private Cell? FindLeft(int row, int column)
        {
            // A negative row maps to the last row. With zero rows the row stays -1 and the search
            // returns null.
            if (row < 0)
            {
                row = this._rowsCount - 1;
            }

            // Scans the row from the given column down to 0. A start column past the end is
            // tolerated, because ExistsItem returns false for it.
            for (int column2 = column; column2 >= 0; column2--)
            {
                if (this.ExistsItem(row, column2))
                {
                    return new Cell(row, column2);
                }
            }

            // Row 0 has no earlier row to wrap to.
            if (row <= 0)
            {
                return null;
            }

            int nextRow = row - 1;
            int nextColumn = this._columnsCount - 1;
            // Each recursive call moves up one row and restarts from the last column, so the depth
            // grows with the number of rows searched.
            Cell? nextPosition = this.FindLeft(nextRow, nextColumn);

            if (nextPosition.HasValue)
            {
                return new Cell(nextPosition.Value.Row, nextPosition.Value.Column);
            }

            return null;
        }

        /// <summary>
        /// 指定した座標の右トップ方向にあるアイテムの位置を探索します。
        /// </summary>
        /// <param name="row">行番号</param>
        /// <param name="column">列番号</param>
        /// <returns>座標位置情報</returns>
        private Cell? FindRight(int row, int column)
        {
            // A negative row maps to the first row.
            if (row < 0)
            {
                row = 0;
            }

            for (int column2 = column; column2 < this._columnsCount; column2++)
            {
                if (this.ExistsItem(row, column2))
                {
                    return new Cell(row, column2);
                }
            }

            // On the last row there is no later row to wrap to.
            if (row >= this._rowsCount - 1)
            {
                return null;
            }

            int nextRow = row + 1;
            int nextColumn = 0;
            // The search continues from column 0 of the next row.
            Cell? nextPosition = this.FindRight(nextRow, nextColumn);

            if (nextPosition.HasValue)
            {
                return new Cell(nextPosition.Value.Row, nextPosition.Value.Column);
            }

            return null;
        }

        /// <summary>
        /// 指定した座標の上方向にあるアイテムの位置を探索します。
        /// </summary>
        /// <param name="row">行番号</param>
        /// <param name="column">列番号</param>
        /// <returns>座標位置情報</returns>
        private Cell? FindUp(int row, int column)
        {
            // A negative column maps to the last column before the upward scan.
            if (column < 0)
            {
                column = this._columnsCount - 1;
            }

            // Scans from the given row up to row 0 in this column only. Move passes the row above
            // the current one, so a start on row 0 finds nothing.
            for (int row2 = row; row2 >= 0; row2--)
            {
                if (this.ExistsItem(row2, column))
                {
                    return new Cell(row2, column);
                }
            }

            if (column <= 0)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// 指定した座標の下方向にあるアイテムの位置を探索します。
        /// </summary>
        /// <param name="row">行番号</param>
        /// <param name="column">列番号</param>
        /// <returns>座標位置情報</returns>
        private Cell? FindDown(int row, int column)
        {
            // A negative column maps to column 0.
            if (column < 0)
            {
                column = 0;
            }

            // Scans downward in this column only. When the start row is past the last row the loop
            // does not run, and the method returns null.
            for (int row2 = row; row2 < this._rowsCount; row2++)
            {
                if (this.ExistsItem(row2, column))
                {
                    return new Cell(row2, column);
                }
            }

            if (column == this._columnsCount - 1)
            {
                return null;
            }

            return null;
        }

        [Conditional("__LOCAL_DEBUG__")]
        private void debug1(FaceDataViewModel vm)
        {
        }

        [Conditional("__LOCAL_DEBUG__")]
        private void debug2(SortedList<int, double> rows, SortedList<int, double> columns)
        {
            foreach (int col in columns.Keys)
            {
            }

            foreach (int row in rows.Keys)
            {
            }
        }

        [Conditional("__LOCAL_DEBUG__")]
        private void debug3(SortedList<int, double> rows, SortedList<int, double> columns)
        {
            for (int r = 0; r < rows.Count; r++)
            {
                for (int c = 0; c < columns.Count; c++)
                {
                    FaceDataViewModel vm = this._layoutTable[r, c];
                    if (vm != null)
                    {
                        FaceDataViewModel view = vm;
                    }
                }
            }
        }

        #endregion Methods
    }
}
