/*
 * Lets a view model record and restore the scroll position of a thumbnail list through two command
 * dependency properties that exchange values in an IDataObject. Both commands are created in the
 * Loaded handler, so they are null before the panel loads. The get command writes the first
 * visible index, that item's vertical point relative to the ScrollOwner and the current vertical
 * offset. The scroll command reads a target index and an offset back and sets the vertical offset
 * from the target item's layout rectangle.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.CommonCustomControl.CommonControl;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson
{

    /// <summary>
    /// 除外人物サムネイルビューパネル
    /// </summary>
    internal class ExclusionPersonThumbnailViewPanel : VACommonPanel
    {

        #region ◆プロパティ

        /// <summary>
        /// 左トップに見えているItemの情報を取得するコマンドを取得または設定します。
        /// </summary>
        public ICommand GetLeftTopItemIndexCommand
        {
            get { return (ICommand)GetValue(GetLeftTopItemIndexCommandProperty); }
            set { SetValue(GetLeftTopItemIndexCommandProperty, value); }
        }

        /// <summary>
        /// 指定したItemまでスクロールするコマンドを取得または設定します。
        /// </summary>
        public ICommand ScrollToItemViewModelCommand
        {
            get { return (ICommand)GetValue(ScrollToItemViewModelCommandProperty); }
            set { SetValue(ScrollToItemViewModelCommandProperty, value); }
        }

        #endregion

        /// <summary>
        /// GetLeftTopItemIndexCommand の依存プロパティ。
        /// </summary>
        public static readonly DependencyProperty GetLeftTopItemIndexCommandProperty =
            DependencyProperty.Register("GetLeftTopItemIndexCommand", typeof(ICommand), typeof(ExclusionPersonThumbnailViewPanel));

        /// <summary>
        /// ScrollToItemViewModelCommand の依存プロパティ。
        /// </summary>
        public static readonly DependencyProperty ScrollToItemViewModelCommandProperty =
            DependencyProperty.Register("ScrollToItemViewModelCommand", typeof(ICommand), typeof(ExclusionPersonThumbnailViewPanel));

        #region ◆コンストラクタ

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ExclusionPersonThumbnailViewPanel()
        {
            // Commands are built on Loaded rather than here; Loaded can fire again when the panel
            // re-enters the visual tree, which replaces both commands with new instances.
            Loaded += OnLoaded;
        }

        #endregion

        #region ◆イベント

        /// <summary>
        /// Loaded イベント ハンドラ。
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A local value set here replaces a one-way binding on these properties, so a view
            // model receives the commands only through a binding that pushes from the panel, such
            // as OneWayToSource.
            GetLeftTopItemIndexCommand = new DelegateCommand<IDataObject>(ExecuteGetLeftTopItemIndex);
            ScrollToItemViewModelCommand = new DelegateCommand<IDataObject>(ExecuteScrollToItemViewModel);
        }
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// GetLeftTopItemIndexCommand のハンドラ。
        /// </summary>
        /// <param name="dataObject">IDataObject
        /// ・LeftTopItemViewModelIndex : 左トップに見えているItemのViewModelIndex
        /// ・LeftTopItemVerticalPoint : 左トップに見えているItemの左トップの縦の位置情報 (スクロールビュー座標系の位置)
        /// ・ScrollVerticalOffset : スクロールビューのスクロールオフセット位置</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "階層が深くなってしまう事により処理が不明になってしまう為。")]
        private void ExecuteGetLeftTopItemIndex(IDataObject dataObject)
        {
            // On a null object, or when any lookup below fails, nothing is written and the caller
            // finds the keys absent.
            if (dataObject == null)
            {
                return;
            }

            // 左トップに表示されているItemのViewModelIndex
            int leftTopItemViewModelIndex = VisibleIndexRange.First;

            // The cast to the concrete generator gives access to ContainerFromIndex.
            var ig = ItemContainerGenerator as ItemContainerGenerator;
            if (ig == null)
            {
                return;
            }

            // ViewModelIndex からItemインデックスに変換する。
            var containerItem = ig.ContainerFromIndex(leftTopItemViewModelIndex) as CommonThumbnailListViewItem;
            // The container is null when the item at that index is not realized or is not a
            // CommonThumbnailListViewItem.
            if (containerItem == null)
            {
                return;
            }
            // 表示されていない部分も含めたスクロールビュー座標系で左上の位置（X,Y)をスクロールビューの原点(0,0)を基準とした座標系に変換。
            Point topPoint = containerItem.TranslatePoint(new Point(0, VerticalOffset), ScrollOwner);

            // Values are boxed as int, double and double; e.g. with the item's top 20 below the
            // ScrollOwner's top, no transforms between them and VerticalOffset 300,
            // LeftTopItemVerticalPoint is 320.
            dataObject.SetData("LeftTopItemViewModelIndex", leftTopItemViewModelIndex);
            dataObject.SetData("LeftTopItemVerticalPoint", topPoint.Y);
            dataObject.SetData("ScrollVerticalOffset", VerticalOffset);
        }

        /// <summary>
        /// ScrollToItemViewModelCommand のハンドラ。
        /// </summary>
        /// <param name="dataObject">IDataObject
        /// ・ScrollTargetIndex : スクロールの対象Index
        /// ・ScrollOffset : 現在のスクロールオフセット位置</param>
        private void ExecuteScrollToItemViewModel(IDataObject dataObject)
        {
            if (dataObject == null)
            {
                return;
            }

            object targetIndexObj = dataObject.GetData("ScrollTargetIndex");
            object scrollOffsetObj = dataObject.GetData("ScrollOffset");

            // Both values must be boxed with exactly these types; a boxed long or float fails the
            // check and nothing scrolls.
            if (!(targetIndexObj is int))
            {
                return;
            }

            if (!(scrollOffsetObj is double))
            {
                return;
            }

            int targetIndex = (int)targetIndexObj;
            double scurollOffset = (double)scrollOffsetObj;

            //　上記  targetIndex は ViewModelコレクション基準のindex値
            //　targetIndex が Items の範囲外の場合、スクロールさせません。

            ItemsControl i = ItemsControl.GetItemsOwner(this);
            // GetItemsOwner returns null when this panel is not the items host of an ItemsControl.
            if (i == null)
            {
                return;
            }

            // Items.Count counts all items, not only realized containers; an index equal to Count
            // is rejected.
            if (targetIndex < 0 || i.Items.Count <= targetIndex)
            {
                return;
            }

            Rect rect = GetChildRect(targetIndex);
            // The offset is the target's Y from GetChildRect minus ScrollOffset, e.g. Y 800 and
            // ScrollOffset 20 give 780, while Y 10 and ScrollOffset 20 give -10, which is clamped
            // to 0 below; only the lower bound is clamped here.
            double offset = rect.Y - scurollOffset;

            if (offset < 0)
            {
                offset = 0;
            }

            SetVerticalOffset(offset);
        }
        #endregion
    }
}
