/*
 * Turns mouse and keyboard input on a grouped viewer of registered persons' face thumbnails into
 * selection changes, command calls and drag-and-drop. A left press records the pressed face, the
 * pointer position and the element under it. A following move either grows a rubber-band selection
 * that began on the background, or, once the pointer passes the system drag distance, starts
 * dragging the selected faces. Mouse up commits the rubber band or applies a click that was
 * deferred at press time. The fields currentMouseDownItem, lastMouseLeftButtonDownPosition,
 * primaryDraggedItem and isStartedDragDrop carry state between these handlers and are cleared
 * after use. Selection lives both in the selectedItems list and in each view model's IsSelected
 * and IsFocused flags, which UpdateSelectedItems and its helpers keep in step before publishing
 * them through SelectedItems and SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections;
using System.Windows.Interop;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.Common.VAControls;
using Selnevel.VeinApp.Common.Workers;
using Selnevel.VeinApp.CommonCustomControl.CommonControl;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;

using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.ThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;

using SysIo = System.IO;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson
{
    /// <summary>
    /// Provides a container to show the contents of a <see cref="RegisteredPersonListBoxGroupViewer"/>.
    /// </summary>
    /// <remarks>
    /// <dl>
    /// <dt><b>[Threading] </b></dt>
    /// <dd>This class isn't thread-safe.</dd>
    /// </dl>
    /// </remarks>
    // 分類610(クラス定義および抽象クラスの継承の問題)に対応
    public class RegisteredPersonListBoxGroupViewer : PersonThumbnailGroupViewer
    {
        #region Members

        // マウス押下時のフレームワーク要素
        private FrameworkElement primaryDraggedItem;

        // プライマリドラック時のドラッグソース人物データ
        private IList<FaceDataViewModel> draggingPersonDataViewModels;

        // マウスクリック走査用
        private Tuple<FaceDataViewModel, bool> currentMouseDownItem;

        // ドラッグドロップ開始中かどうか
        bool isStartedDragDrop;

        #endregion Members

        #region Constructors
        /// <summary>
        /// Constructs an instance.
        /// </summary>
        public RegisteredPersonListBoxGroupViewer()
        {
            // DraggingFlickr機能使用時NullReferenceException発生
            selectedItems = new List<FaceDataViewModel>();

            // ドラッグソース格納用コレクション
            draggingPersonDataViewModels = new List<FaceDataViewModel>();

            // OnPreviewKeyDown reads the command from CommandBindings[0], so it relies on this
            // binding being the first entry in the collection.
            this.CommandBindings.Add(
                new CommandBinding(
                PersonCommandManager.PersonViewRelayCommand));
        }
        #endregion

        #region CommonTreeView 項目選択、ドラッグ
        #region OnLoaded

        /// <summary>
        /// Raises the FrameworkElement.Loaded event in UI thread.
        /// </summary>
        /// <param name="sender">
        /// Event source object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Every handler in this class uses the same wrapping: VAException passes through
            // unchanged, OutOfMemoryException becomes VAOutOfMemoryException and any other
            // exception becomes VAUnknownException, with the original kept as the inner exception.
            try
            {
                base.OnLoaded(sender, e);

                // The popup hook below needs the person view controller as DataContext; without it
                // the base Loaded handling is all that runs.
                var dataContext = this.DataContext as RegisteredPersonViewController;
                if (dataContext == null)
                {
                    return;
                }

                // Looks up the ActionButtonControl of the enclosing RegisteredPersonView and the
                // Popup inside it. Clicks on that popup are routed to OnPreviewMouseDown with the
                // Popup as sender, which makes that method find items by hit-testing the pointer
                // position instead of walking up from the original source.
                var personView = ElementTreeUtilities.FindAncestor<RegisteredPersonView>(this);
                if (personView != null)
                {
                    var actionButtonControl = personView.FindName("ActionButtonControl") as ContentControl;
                    if (actionButtonControl != null)
                    {
                        var popup = ElementTreeUtilities.FindVisualChild<Popup>(actionButtonControl);
                        if (popup != null)
                        {
                            popup.PreviewMouseDown += OnPreviewMouseDown;
                        }
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                throw new VAOutOfMemoryException(outOfMemoryException.Message, outOfMemoryException);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion

        #region OnPreviewKeyDown

        /// <summary>
        /// Raises the UIElement.PreviewKeyDown event in UI thread.
        /// </summary>
        /// <param name="sender">
        /// Event source object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected override void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // A null argument is ignored rather than treated as an error.
                if (e == null)
                {
                    return;
                }

                // ドラッグ選択中は処理しない
                if (this.IsBeginDraggingSelection)
                {
                    // While a rubber-band selection is running, every key is swallowed so that
                    // keyboard commands cannot change the selection underneath the rectangle.
                    e.Handled = true;
                    return;
                }

                // viewController is dereferenced only by the navigation-key case below.
                var viewController = this.DataContext as RegisteredPersonViewController;
                var bindingCommand = this.CommandBindings[0].Command;
                switch (e.Key)
                {
                    // Delete is marked handled only when the command accepts it, so a refused
                    // Delete keeps routing to other handlers.
                    case Key.Delete:
                        if (bindingCommand.CanExecute(PersonGestures.Delete))
                        {
                            e.Handled = true;
                            bindingCommand.Execute(PersonGestures.Delete);
                        }
                        break;

                    // The exact equality test means Ctrl+P matches but Ctrl+Shift+P does not. The
                    // event is not marked handled here.
                    case Key.P:
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            if (bindingCommand.CanExecute(PersonGestures.Print))
                            {
                                bindingCommand.Execute(PersonGestures.Print);
                            }
                        }
                        break;
                    // Ctrl+A goes through the command's SelectAll gesture instead of the list's
                    // built-in select-all.
                    case Key.A:
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            if (bindingCommand.CanExecute(PersonGestures.SelectAll))
                            {
                                bindingCommand.Execute(PersonGestures.SelectAll);
                            }
                        }
                        break;
                    // Return opens the selection when the Open gesture can execute.
                    case Key.Return:
                        if (bindingCommand.CanExecute(PersonGestures.Open))
                        {
                            bindingCommand.Execute(PersonGestures.Open);
                        }
                        break;
                    case Key.End:
                    case Key.Home:
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        // Navigation keys move the selection only while some thumbnail holds
                        // focus. Otherwise they stay unhandled and keep routing.
                        if (viewController.HasFocusedThumbnail())
                        {
                            MoveSelectedItem(e.KeyboardDevice.Modifiers, e.Key);
                            e.Handled = true;
                        }
                        break;
                    case Key.PageUp:
                        // PageUp and PageDown scroll the viewer and are consumed whether or not
                        // the scroll moved.
                        this.PageUp();
                        e.Handled = true;
                        break;
                    case Key.PageDown:
                        this.PageDown();
                        e.Handled = true;
                        break;
                    case Key.Space:
                        // Space is consumed with no action, so it does not reach the controls
                        // below as a toggle.
                        e.Handled = true;
                        break;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                throw new VAOutOfMemoryException(outOfMemoryException.Message, outOfMemoryException);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion

        #region OnPreviewMouseDown
        /// <summary>
        /// Raises the UIElement.PreviewMouseDown event in UI thread.
        /// </summary>
        /// <param name="sender">
        /// Event source object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected override void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                // ﾏｳｽﾀﾌﾞをクリックされたら以降の処理はスキップ
                if (e.Source is Menu)
                {
                    return;
                }

                // ダブルクリック or 左ボタンと右ボタンが押されていないなら抜ける
                if (e.ClickCount > 1
                    || ((e.LeftButton != MouseButtonState.Pressed) && (e.RightButton != MouseButtonState.Pressed)))
                {
                    return;
                }

                // PreviewMouseDownでポジション取得
                bool isPopupSender = sender is Popup;
                // Presses that IsMousePointInOwnViewer places outside this viewer are left alone.
                if (!IsMousePointInOwnViewer(sender, e))
                {
                    return;
                }

                //ポインタ位置座標を取得
                var pos = e.GetPosition(this.ScrollContentPresenter);

                CommonThumbnailListViewItem item = null;
                Image imageControl = null;
                DependencyObject obj = null;

                // A popup has its own visual tree, so for popup presses the item and image are
                // found by hit-testing the position. For other presses they are found by walking
                // up from the original source.
                if (isPopupSender)  // Popupの場合
                {
                    item = this.GetThumbnailListViewItem(pos);
                    imageControl = GetElementFromPosition<Image>(pos);

                }
                else  // Popup以外の場合
                {
                    obj = e.OriginalSource as DependencyObject;
                    item = this.GetThumbnailListViewItem(obj);
                    imageControl = ElementTreeUtilities.FindAncestor<Image>(obj);
                }

                bool isBackgroundClick;

                // No face item and no image under the pointer counts as a background press, unless
                // it lands in a TextBox or ScrollBar. This branch returns in every case, so a
                // background press never records a drag-and-drop start.
                if (item == null && imageControl == null)
                {
                    // 背景をクリックされたら、座標を記録する
                    isBackgroundClick = false;

                    if (isPopupSender)  // Popupの場合
                    {
                        isBackgroundClick = this.CheckBackgroundClick(pos);

                    }
                    else  // Popup以外の場合
                    {
                        isBackgroundClick = this.CheckBackgroundClick(obj);
                    }

                    // A background press drops the current selection. With the left button it also
                    // stores the anchor and enters rubber-band mode, unless one is already
                    // running.
                    if (isBackgroundClick)
                    {
                        // 選択を開放する
                        ClearSelectedItems();

                        //左ボタンクリックチェック
                        if (e.LeftButton == MouseButtonState.Pressed)
                        {
                            if (!IsBeginDraggingSelection)
                            {
                                // The anchor is stored against the ScrollContentPresenter;
                                // UpdateDraggingSelection reads it back through GetStartPosition.
                                Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer.CommonListBoxGroupViewer.SetStartPosition(this.ScrollContentPresenter, pos);

                                // ドラッグ選択を開始する
                                this.BeginDraggingSelection();
                            }
                        }
                    }
                    return;
                }

                // Becomes e.Handled at the end, so the press is consumed only when it hit a face
                // item. An image hit without an item falls through unhandled.
                var isProcessBaseClass = false;

                // マウス下に項目がある場合
                if (item != null)
                {
                    // An item whose DataContext is not a face view model ends the handling without
                    // marking the press handled.
                    var itemViewModel = item.DataContext as FaceDataViewModel;
                    if (itemViewModel == null)
                    {
                        return;
                    }

                    // isToggleSelect is cleared only for a right press with Ctrl and without
                    // Shift. That press moves focus but skips UpdateSelectedItems.
                    bool isToggleSelect = true;
                    // SHIFT(↑)またはCTRL(ｺﾝﾄﾛｰﾙ)が押されているかどうか
                    var isDownShift = false;
                    var isDownCtrl = false;
                    var isCtrlSelect = false;

                    // A left press with Shift is applied at once as a range selection. A Ctrl
                    // press, or a plain press on a face that is already selected, is deferred
                    // through currentMouseDownItem to mouse up or to the start of a drag, so
                    // pressing on a multi-selection to drag it does not first collapse it. The
                    // else-if test reduces to isDownCtrl or the face being selected.
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
                        {
                            isDownCtrl = true;
                        }

                        //修飾キー情報取得
                        if ((Keyboard.Modifiers & ModifierKeys.Shift) > 0)
                        {
                            // SHIFT(↑)が押されている場合
                            isDownShift = true;
                        }
                        else if (isDownCtrl || (!isDownCtrl && selectedItems.Contains(itemViewModel)))
                        {
                            // 選択解除、確定はMouseUpで行うので、MouseDown時はキーをセーブしておく
                            currentMouseDownItem = new Tuple<FaceDataViewModel, bool>(itemViewModel, isDownCtrl);
                        }
                    }
                    else if (e.RightButton == MouseButtonState.Pressed)
                    {
                        //マウスアップタイミングで修飾キー情報更新
                        isDownShift = IsShiftKeyPressed;
                        // Right presses take the modifier state from IsShiftKeyPressed and
                        // IsControlKeyPressed, not from Keyboard.Modifiers as the left-button
                        // branch does.
                        isDownCtrl = IsControlKeyPressed;

                        if (((Keyboard.Modifiers & ModifierKeys.Shift) == 0) && ((Keyboard.Modifiers & ModifierKeys.Control) > 0))
                        {
                            isToggleSelect = false;
                        }

                        // isCtrlSelect is passed as isKeepSelect. For a plain right press on a
                        // selected face, UpdateSelectionWithIntermittent returns early because
                        // containsItem and isKeepSelect are both true, so a context menu acts on
                        // the whole selection.
                        if (this.selectedItems.Contains(itemViewModel))
                        {
                            isCtrlSelect = true;
                        }

                        // Ctrl without Shift only moves focus and SelectedItem. isToggleSelect is
                        // already false, so the selection list is left unchanged.
                        if ((isDownCtrl) && (!isDownShift) && itemViewModel != null)
                        {
                            // CTRLが押されていてSHIFTが押されていない場合
                            itemViewModel.IsFocused = true;
                            this.SelectedItem = itemViewModel;
                        }
                        else if (((!isDownCtrl) && (isDownShift != false) && itemViewModel != null)
                            || ((isDownCtrl) && (isDownShift != false) && itemViewModel != null))
                        {
                            //右ボタンをUp時の場合、メニューからデータがCtrl+...(複数選択から目的の選択)又はShift+...(始点から終点までの範囲で選択)が送られてくる場合がある
                            isDownCtrl = false;
                            isDownShift = false;
                        }
                    }

                    // サムネイルが押されてない場合。ドラッグと同時に選択が解除されてしまうので、ここでは解除しない
                    if (currentMouseDownItem == null)
                    {
                        // 選択しようとしている項目が選択中の項目に含まれている、且つドラッグが動けば、ドラッグされるので、何もしない
                        if (isToggleSelect)
                        {
                            UpdateSelectedItems(itemViewModel
                                , isDownShift
                                , isDownCtrl
                                , isCtrlSelect
                                );
                        }
                    }

                    isProcessBaseClass = true;
                }

                //LeftButton押下時はドラッグ開始位置を登録
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    //左ボタン押下時はドラッグ格納用ポインタ位置を取得
                    this.lastMouseLeftButtonDownPosition = new Point?(pos);

                    //ドラッグ開始エリア判定用にここでPoint取得しておく(ドラッグ時だとPopup上によっては取得できない)
                    primaryDraggedItem = ControlUtilities.GetFrameworkElementFromPoint(this.ScrollContentPresenter, pos);
                }

                // Consuming the press when a face was hit stops further routing of it, so only the
                // selection applied here takes effect.
                e.Handled = isProcessBaseClass;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                throw new VAOutOfMemoryException(outOfMemoryException.Message, outOfMemoryException);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion

        /// <summary>
        /// マウス移動動作(ドラッグ処理)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            try
            {
                // Only moves with the left button held can drag or grow a rubber band.
                if (e == null || e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                // ドラック選択中の場合、ドラッグ選択処理に入ります
                if (this.IsBeginDraggingSelection)
                {
                    // During a rubber band, moves only highlight the rectangle (highlightOnly =
                    // true); OnPreviewMouseUp commits the selection.
                    UpdateDraggingSelection(true);
                    return;
                }

                // 左ボタン押下されていなければ抜ける
                if (!this.lastMouseLeftButtonDownPosition.HasValue || primaryDraggedItem == null || selectedItems == null)
                {
                    return;
                }

                //ドラッグ処理実施中フラグ
                if (isStartedDragDrop)
                {
                    return;
                }

                // 押下位置をベースに差分を取る
                nowMousePoint = e.GetPosition(this.ScrollContentPresenter);
                // Both differences are absolute, so the direction of the move does not matter.
                var deltaX = Math.Abs(nowMousePoint.X - lastMouseLeftButtonDownPosition.Value.X);
                var deltaY = Math.Abs(nowMousePoint.Y - lastMouseLeftButtonDownPosition.Value.Y);

                //ドラッグ判定しない場合は抜ける
                if (deltaX < SystemParameters.MinimumHorizontalDragDistance && deltaY < SystemParameters.MinimumVerticalDragDistance)
                {
                    return;
                }

                // MouseDonwで選択を解除した場合、ドラッグ中に格納する
                if (this.currentMouseDownItem != null)
                {
                    var currentItem = this.currentMouseDownItem.Item1;
                    var currentCtrl = this.currentMouseDownItem.Item2;

                    // 通常の選択は、修飾キーがない選択、すなわち、一個に対する選択。
                    // MouseDown時は、修飾キーが付いてる場合とそうでない場合をよしとしているが、save前提での修飾子ありの選択解除はないので
                    //  修飾キーの変更以前はUP時に付けていたのと同じコーディングにしました。
                    UpdateSelectedItems(currentItem, false, currentCtrl, false, true);

                    // 使い捨てのため、ここで戻しておく
                    this.currentMouseDownItem = null;
                }



                // ドラッグイベントプロパティ格納用
                IDataObject commandData = null;

                FrameworkElement element;

                // The inner try/finally makes AfterDragCommand and the reset of the drag fields
                // run whether the drag is started, refused or returns early.
                try
                {
                    // ドラッグ開始可能チェック用イベント実行
                    DelegateCommand.RaiseExecuteCommand(this.PrepareDragCommand, null);

                    // 押下しているフレームワーク要素を取得(Popup対応)
                    element = ControlUtilities.GetFrameworkElementFromPoint(this.ScrollContentPresenter, nowMousePoint);

                    // ドラッグ中に基本サムネ上からポインタが外れた場合、ドラックできない。左ボタンを離すと選択は解除され、ツールチップが表示される。
                    if (element == null || element.DataContext == null || element != primaryDraggedItem)
                    {
                        return;
                    }

                    // selectedItemList holds every selected face. The drag goes ahead only if the
                    // face under the pointer is one of them, so dragging from an unselected face
                    // does nothing.
                    var selectedItemList = new List<object>();

                    bool existDragSquece = false;

                    // 選択中の物に対してもデータコンテキストが同じ物を探す
                    foreach (var temp in selectedItems)
                    {
                        var selectItem = temp as FaceDataViewModel;
                        if (selectItem != null)
                        {
                            if (selectItem == element.DataContext)
                            {
                                // ドラック開始できるかチェック
                                existDragSquece = true;
                            }

                            selectedItemList.Add(selectItem);
                        }
                    }

                    if (!existDragSquece)
                    {
                        return;
                    }

                    // ドラッグ開始カーソルがあるのなら、ドラッグ情報を作成する
                    commandData = CreateDragDropCommandParameter(selectedItemList, element.DataContext, CursorInfoHelper.GetCursorPosition());

                    // 終了チェック
                    // ドラッグを開始してよいかチェックする(データサイズを取得したりする)
                    if (!DelegateCommand.RaiseCanExecuteCommand(this.PreviewDragCommand, commandData))
                    {
                        return;
                    }

                    // PreviewDragCommand実行
                    DelegateCommand.RaiseExecuteCommand(this.PreviewDragCommand, commandData);


                    DragDropEffects effect = DragDropEffects.None;

                    // The global drag runs only when DragDropData is set. Its view name, path list
                    // and id list are repacked into a dictionary for
                    // DragDropEx.CreateGlobalMenuParameter.
                    if (this.DragDropData != null)
                    {
                        //ドラッグソースデータからパラメータを構築する
                        var viewName = this.DragDropData.GetData(CommonDefine.DragSourceDataViewName) as string;
                        var dragSourceParam = this.DragDropData.GetData(CommonDefine.DragSourceDataParam) as IDataObject;
                        var pathList = dragSourceParam.GetData(CommonDefine.DragSourceDataParamPathList) as IList<string>;
                        var idList = dragSourceParam.GetData(CommonDefine.DragSourceDataParamIdList) as int[];

                        var dragSourceParmater = new Dictionary<string, object>();
                        dragSourceParmater.Add(CommonDefine.DragSourceDataParamPathList, pathList);
                        dragSourceParmater.Add(CommonDefine.DragSourceDataParamIdList, idList);

                        // The parameter names the "Person" unit and passes Copy and Copy | Move as
                        // its effect values.
                        var sourceParameter = DragDropEx.CreateGlobalMenuParameter("Person", viewName, DragDropEffects.Copy, DragDropEffects.Copy | DragDropEffects.Move, dragSourceParmater);

                        isStartedDragDrop = true;
                        effect = DragDropEx.DoDragDropGlobalMenu((PersonAddOnMain.IBaseUnitController), this, sourceParameter);
                    }

                    // The effect returned by DoDragDropGlobalMenu, or None when no DragDropData
                    // was present, is stored as "DragDropResult" for AfterDragCommand.
                    commandData.SetData("DragDropResult", effect);
                }
                finally
                {
                    // ここで、常にClacelしているようですが、通常のドラック終了のほかにESCや焦点喪失で
                    // DragDropが強制終了される場合も考慮したC.P終了イベントです。

                    // DragDropが終了した場合でも、常に呼び出す
                    if (DelegateCommand.RaiseCanExecuteCommand(this.AfterDragCommand, commandData))
                    {
                        DelegateCommand.RaiseExecuteCommand(this.AfterDragCommand, commandData);

                        Focus();
                    }

                    //ポインタ位置の退避していた値をクリア
                    this.lastMouseLeftButtonDownPosition = null;

                    //マウスボタン押下時に選択されたサムネイルまたは登録者のフレームワーク要素を退避しておくための変数をクリア
                    this.primaryDraggedItem = null;

                    // ドラッグ終了フラグクリア
                    isStartedDragDrop = false;

                    // デリケートを処理するために標準でサポートされているメソッド。ツールチップを強制更新するのに必要。
                    CommandManager.InvalidateRequerySuggested();
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                throw new VAOutOfMemoryException(outOfMemoryException.Message, outOfMemoryException);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Raises the FrameworkElement.QueryContinueDrag event in UI thread.
        /// </summary>
        /// <param name="sender">
        /// Event source object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected override void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            try
            {
                // The base handling runs before the dragging notifications.
                base.OnQueryContinueDrag(sender, e);

                // ドラッグソースを作る(戻り値がSTAで使いやすいからIDataObjectをそのまま使う)
                IDataObject param = CreateDragDropCommandParameter(null, null, CursorInfoHelper.GetCursorPosition());

                // Continue and Drop both send the same DraggingCommand notification. Other
                // actions, such as Cancel, send nothing from here.
                switch (e.Action)
                {
                    case DragAction.Continue:

                        // できないなら何もしない。
                        if (!DelegateCommand.RaiseCanExecuteCommand(this.DraggingCommand, param))
                        {
                            return;
                        }

                        // 通知
                        DelegateCommand.RaiseExecuteCommand(this.DraggingCommand, param);

                        break;
                    case DragAction.Drop:

                        // できないなら何もしない。
                        if (!DelegateCommand.RaiseCanExecuteCommand(this.DraggingCommand, param))
                        {
                            return;
                        }

                        // 通知は前と同じ
                        DelegateCommand.RaiseExecuteCommand(this.DraggingCommand, param);
                        break;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                throw new VAOutOfMemoryException(outOfMemoryException.Message, outOfMemoryException);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        /// <summary>
        /// Raises the UIElement.PreviewMouseUp event in UI thread.
        /// </summary>
        /// <param name="sender">
        /// Event source object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected override void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // ドラッグ選択中場合
                if (this.IsBeginDraggingSelection)
                {
                    // The finally block runs FinishDraggingSelection on every path, ending
                    // rubber-band mode even when no rectangle was drawn.
                    try
                    {
                        // 左ボタンをクリックしたら、ドラッグ選択処理を行う
                        var selectionAdorner = Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer.CommonListBoxGroupViewer.GetSelectionAdorner(this.ScrollContentPresenter);

                        // If the pointer never passed the drag distance, IsSelecting is still
                        // false and the release counts as a plain background click, whose
                        // selection was already cleared at mouse down.
                        if (selectionAdorner == null || !selectionAdorner.IsSelecting)
                        {
                            return;
                        }

                        // Commits the rectangle (highlightOnly = false), then releases the capture
                        // that UpdateDraggingSelection took on the ScrollContentPresenter.
                        UpdateDraggingSelection(false);
                        Mouse.Capture(null);
                        return;
                    }
                    finally
                    {
                        FinishDraggingSelection();
                    }
                }

                // A click deferred at mouse down is applied here when no drag consumed it. For
                // example, with three faces selected, a plain click on one of them narrows the
                // selection to that face, while a Ctrl click removes the face from the selection
                // or adds it.
                if (this.currentMouseDownItem != null)
                {
                    var currentItem = this.currentMouseDownItem.Item1;
                    var currentCtrl = this.currentMouseDownItem.Item2;

                    // 通常の選択は、修飾キーがない選択、すなわち、一個に対する選択。
                    // MouseDown時は、修飾キーが付いてる場合とそうでない場合をよしとしているが、save前提での修飾子ありの選択解除はないので
                    //  修飾キーの変更以前はUP時に付けていたのと同じコーディングにしました。
                    UpdateSelectedItems(currentItem, false, currentCtrl, false);

                    // 使い捨てのため、ここで戻しておく
                    this.currentMouseDownItem = null;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                throw new VAOutOfMemoryException(outOfMemoryException.Message, outOfMemoryException);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Raises the UIElement.PreviewMouseDoubleClick event in UI thread.
        /// </summary>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                // Only left double clicks are acted on, although the finally block marks every
                // non-null event handled.
                if (e == null || e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                // クリック時にマウスが基準ターゲット以内か確認する
                DependencyObject depObj = e.OriginalSource as DependencyObject;

                // On a face, the face becomes the only selection before the double-click command
                // runs. CanExecute receives the item, but Execute receives null.
                var thumbnailItem = this.GetThumbnailListViewItem(depObj);
                if (thumbnailItem != null)
                {
                    // PersonViewControllerのプロパティに対してデータバインディングする
                    var itemViewModel = thumbnailItem.DataContext as FaceDataViewModel;
                    UpdateSelectedItems(itemViewModel, false, false, false);

                    if (DelegateCommand.RaiseCanExecuteCommand(this.PreviewMouseDoubleClickCommand, thumbnailItem))
                    {
                        DelegateCommand.RaiseExecuteCommand(this.PreviewMouseDoubleClickCommand, null);
                    }
                }
                else  // サムネイルリスト上のサムネイル以外でのダブルクリック
                {
                    // テキストボックスの場合、ページスキップ処理を実行
                    var tbox = ElementTreeUtilities.FindAncestor<TextBox>(e.OriginalSource as DependencyObject);

                    //スクロールバー操作時にページスキップ処理を実行
                    var scrollbar = ElementTreeUtilities.FindAncestor<System.Windows.Controls.Primitives.ScrollBar>(e.OriginalSource as DependencyObject);

                    if (tbox == null && scrollbar == null && DelegateCommand.RaiseCanExecuteCommand(this.PreviewMouseDoubleClickCommand, thumbnailItem))
                    {
                        DelegateCommand.RaiseExecuteCommand(this.PreviewMouseDoubleClickCommand, null);
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
                throw new VAOutOfMemoryException(outOfMemoryException.Message, outOfMemoryException);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
            finally
            {
                // Marking every double click handled stops the underlying list controls from
                // applying their own double-click behavior.
                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }

        #endregion CommonTreeView 項目選択、ドラッグ

        #region helper
        /// <summary>
        /// Gets the sender <see cref="CommonThumbnailListViewItem"/> from which a mouse button is pressed in the UI thread.
        /// </summary>
        /// <param name="obj">
        /// Identifies a <see cref="DependencyObject"/> at which a mouse button is.
        /// </param>
        /// <returns>
        /// The sender <see cref="CommonThumbnailListViewItem"/>.
        /// </returns>
        // 分類610(クラス定義および抽象クラスの継承の問題)に対応 
        private CommonThumbnailListViewItem GetThumbnailListViewItem(DependencyObject obj)
        {
            // item上でのイベント処理なのでpopupから辿っていく。
            return ElementTreeUtilities.FindAncestor<CommonThumbnailListViewItem>(obj);
        }

        /// <summary>
        /// Gets the sender <see cref="CommonThumbnailListViewItem"/> from which a mouse button is pressed in the UI thread.
        /// </summary>
        /// <param name="point">
        /// Identifies a <see cref="Point"/> at which a mouse button is.
        /// </param>
        /// <returns>
        /// The sender <see cref="CommonThumbnailListViewItem"/>.
        /// </returns>
        // 分類610(クラス定義および抽象クラスの継承の問題)に対応
        private CommonThumbnailListViewItem GetThumbnailListViewItem(Point point)
        {
            // item上でのイベント処理なのでpopupから辿っていく。
            return GetElementFromPosition<CommonThumbnailListViewItem>(point);
        }

        /// <summary>
        /// マウス押下位置が枠内であるかチェックする。
        /// </summary>
        /// <param name="obj">
        /// Identifies a <see cref="DependencyObject"/> at which a mouse button is.
        /// </param>
        /// <returns>
        /// true         : 枠内でマウスクリックされている
        /// false        : 枠内でマウスクリックされていない
        /// </returns>
        private bool CheckBackgroundClick(DependencyObject obj)
        {
            //テキストボックスをクリックされたら抜ける
            var tbox = ElementTreeUtilities.FindAncestor<TextBox>(obj);

            // A press inside a TextBox does not count as background, so it neither clears the
            // selection nor starts a rubber band.
            if (tbox != null)
            {
                return false;
            }

            //スクロールバー
            var scrollbar = ElementTreeUtilities.FindAncestor<System.Windows.Controls.Primitives.ScrollBar>(obj);

            // A press on a scroll bar is treated the same way, so scrolling keeps the selection.
            if (scrollbar != null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// マウス押下位置が枠内であるかチェックする。
        /// </summary>
        /// <param name="point">
        /// Identifies a <see cref="Point"/> at which a mouse button is.
        /// </param>
        /// <returns>
        /// true         : 枠内でマウスクリックされている
        /// false        : 枠内でマウスクリックされていない
        /// </returns>
        private bool CheckBackgroundClick(Point point)
        {
            //テキストボックスチェック
            var tbox = GetElementFromPosition<TextBox>(point);

            // Same rules as the DependencyObject overload, with each element found by hit-testing
            // the point; popup presses use this overload.
            if (tbox != null)
            {
                return false;
            }

            //スクロールバー
            var scrollbar = this.GetElementFromPosition<System.Windows.Controls.Primitives.ScrollBar>(point);

            if (scrollbar != null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Moves the ScrollViewer line.
        /// </summary>
        /// <param name="currentPosition">
        /// Identifies a mouse position.
        /// </param>
        private void MoveScrollLine(Point currentPosition)
        {
            // Auto-scroll needs the panel inside the presenter to implement IScrollInfo; otherwise
            // nothing scrolls.
            var scrollInfo = ElementTreeUtilities.FindVisualChild<Panel>(this.ScrollContentPresenter) as IScrollInfo;
            if (scrollInfo == null)
            {
                return;
            }

            // 上下へのスクロール
            if (currentPosition.Y > scrollInfo.ViewportHeight)
            {
                scrollInfo.LineDown();
            }
            else if (currentPosition.Y < 0)
            {
                scrollInfo.LineUp();
            }

            // 左右へのスクロール
            if (currentPosition.X > scrollInfo.ViewportWidth)
            {
                scrollInfo.LineRight();
            }
            else if (currentPosition.X < 0)
            {
                scrollInfo.LineLeft();
            }
        }
        #endregion helper
        #region Selection
        /// <summary>
        /// Updates the selected items.
        /// </summary>
        /// <param name="targetItem">
        /// Identifies the data item below the mouse.
        /// </param>
        /// <param name="isDownShift">
        /// true of a shift key is pressed; otherwise, false.
        /// </param>
        /// <param name="isDownCtrl">
        /// true of a control key is pressed; otherwise, false.
        /// </param>
        /// <param name="isKeepSelect">
        /// true of a control key is pressed; otherwise, false
        /// </param>
        /// <param name="isMouseMove">
        /// true of a control key is pressed; otherwise, false.
        /// </param>
        /// <param name="isKeyDown">
        /// true of a key is pressed; otherwise, false.
        /// </param>
        private void UpdateSelectedItems(FaceDataViewModel targetItem, bool isDownShift, bool isDownCtrl, bool isKeepSelect, bool isMouseMove = false, bool isKeyDown = false)
        {
            // A null target, such as an item without a face view model, changes nothing.
            if (targetItem == null)
            {
                return;
            }

            if (!targetItem.IsFocused)
            {
                targetItem.IsFocused = true;
            }

            // For mouse input, Shift together with Ctrl is reduced to Shift alone. Key input keeps
            // both, so Ctrl+Shift+arrow adds a range to the existing selection.
            if (!isKeyDown)
            {
                if (isDownShift)
                {
                    if (isDownCtrl)
                    {
                        //シフトとコントロールが同時に押された場合

                        // 以下で正常に処理できないので、いったんシフトだけにしておく
                        isDownCtrl = false;
                    }
                }
            }

            // ドラッグ中、範囲選択中の処理では、以下の条件以外には入ってはならない。
            // 条件なしの場合は、ドラッグ選択中は入ってはならない
            // ドラッグ中にMouse Moveされたとき、ドラッグ選択の終了条件にのみ入る
            //  1.メニューが選択されているとき(コントロール中に移動し続けるとドラッグ終了(Up)する)
            //  2.ドラッグが終了したとき(Uo)(選択が解除されてしまう。ツールチップは表示されない。) 
            if ((!isMouseMove && (isDownShift || !isDownCtrl || !isKeepSelect)) || (isMouseMove && (isDownCtrl != false)))
            {
                if (isDownShift)
                {
                    // 連続選択(始点を既に定めてあり、SHIFTキー押下する度に同じ始点から途中を選択していく)
                    UpdateSelectionWithContinuous(targetItem, isDownCtrl);
                }
                else
                {
                    // 途中選択(クリック毎に途中を選択)
                    UpdateSelectionWithIntermittent(targetItem, isDownCtrl, isKeepSelect);

                }

                //「選択されたデータアイテム」プロパティと「選択されたデータアイテムリスト」プロパティに処理結果をバインド
                this.SelectedItems = this.selectedItems;
            }

            // ドラッグ終了判定するとき、begindragSelectionがtrueでないこと
            if (!isDownShift)
            {
                this.lastSelectedItem = targetItem;
            }

            //「選択されたデータアイテム」プロパティに処理結果をバインド(公開変数に格納)
            this.SelectedItem = targetItem;

            // Sets focus and scrolls the target's list box so the face comes into view.
            this.MoveFocusedItem(targetItem);
        }


        /// <summary>
        /// Updates the selected items.
        /// </summary>
        /// <param name="targetItem">
        /// Identifies the data item below the mouse.
        /// </param>
        /// <param name="isKeepSelect">
        /// true of a control key is pressed; otherwise, false
        /// </param>
        private void UpdateSelectedItems(PersonDataViewModel targetItem, bool isKeepSelect)
        {
            if (targetItem == null)
            {
                return;
            }

            // Applies the selection rules for persons, then publishes the person as SelectedItem
            // and focuses its primary face.
            UpdateSelection(targetItem, isKeepSelect);
            
            //「選択されたデータアイテム」プロパティに処理結果をバインド(公開変数に格納)
            this.SelectedItem = targetItem;

            targetItem.PrimaryFaceDataViewModel.IsFocused = true;
        }


        void UpdateSelection(PersonDataViewModel targetItem, bool isKeepSelect)
        {
            // Without the person view controller as DataContext, the selection is left as it is.
            RegisteredPersonViewController viewController = this.DataContext as RegisteredPersonViewController;
            if (viewController == null)
            {
                return;
            }

            IList<PersonDataViewModel> personList = new List<PersonDataViewModel>();


            foreach (var item in viewController.PersonDataViewModelList)
            {
                if (item == targetItem)
                {
                    item.IsSelected = true;
                }
                if (!isKeepSelect)
                {
                    item.IsSelected = false;
                }
                personList.Add(item);
            }

            selectedItems = personList as IList;

        }
        /// <summary>
        /// Updates the selected items for dragging selection.
        /// </summary>
        /// <param name="highlightOnly">
        /// true to update the selected item states; otherwise, false.
        /// </param>
        // 分類610(クラス定義および抽象クラスの継承の問題)に対応
        void UpdateDraggingSelection(bool highlightOnly)
        {
            // The rectangle adorner is attached to the ScrollContentPresenter; without one there
            // is nothing to update.
            var selectionAdorner = CommonListBoxGroupViewer.GetSelectionAdorner(this.ScrollContentPresenter);
            if (selectionAdorner == null)
            {
                return;
            }

            if (!this.IsBeginDraggingSelection)
            {
                return;
            }

            // ドラッグ開始座標に対して考慮
            var startPosition = CommonListBoxGroupViewer.GetStartPosition(this.ScrollContentPresenter);
            var endPosition = Mouse.GetPosition(this.ScrollContentPresenter);

            //ドラッグ終了位置がマイナスの場合は0にする
            if (endPosition.Y < 0)
            {
                endPosition.Y = 0;
            }

            // 左ボタンがクリックされている間、ドラッグ状態になってないと判定し、
            // ドラッグ状態になっている場合は、選択処理中、ドラッグ状態になってない場合は、ドラッグ判定処理を行う。
            if (!selectionAdorner.IsSelecting)
            {
                // ドラッグ判定処理
                if (Math.Abs(startPosition.X - endPosition.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(startPosition.Y - endPosition.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // ドラッグ選択処理を始める
                    selectionAdorner.IsSelecting = true;
                    Mouse.Capture(this.ScrollContentPresenter);
                }
            }
            else
            {
                // ドラッグ選択処理

                // ドラッグ開始位置のスクロールバー位置
                var beginDraggingScrollBarPosition = CommonListBoxGroupViewer.GetStartScrollBarPosition(this.ScrollContentPresenter);

                // 現在のスクロールバー位置
                var scrollBarPosition = GetScrollbarPosition();

                //スクロールバー位置がマイナスの場合は0にする
                if (scrollBarPosition.Y < 0)
                {
                    scrollBarPosition.Y = 0;
                }

                // The anchor was stored in viewport coordinates at press time, so the scroll delta
                // since then is added back. For example, pressing at Y = 100 at scroll offset 0
                // and then scrolling to 300 gives an offset of -300, and the drawn start sits at Y
                // = -200, above the viewport where the pressed point now is.
                var offset = Point.Subtract(beginDraggingScrollBarPosition, scrollBarPosition);

                // スクロールバー座標を考慮する
                selectionAdorner.StartPosition = Point.Add(startPosition, offset);
                selectionAdorner.EndPosition = endPosition;

                // Each move with the pointer outside the viewport scrolls one line toward it.
                MoveScrollLine(endPosition);

                // ドラッグ選択中のビューモデルを指定する
                RegisteredPersonViewListBox registeredPersonViewListBox = this.GetPointToListBox(endPosition) as RegisteredPersonViewListBox;
                if (registeredPersonViewListBox == null)
                {
                    return;
                }
                registeredPersonViewListBox.UpdateChildBounds(this, scrollBarPosition);

                var personViewModel = registeredPersonViewListBox.DataContext as PersonDataViewModel;
                if (personViewModel == null)
                {
                    return;
                }
                // Snapshot of this person's faces whose IsSelected is set, taken before
                // UpdateSelection below. UpdateDraggingSelectedItems keeps the ones still selected
                // afterwards.
                this.draggingPersonDataViewModels.Clear();

                foreach (FaceDataViewModel item in personViewModel.ThumbnailViewItemViewModels)
                {
                    if (item.IsSelected)
                    {
                        draggingPersonDataViewModels.Add(item);
                    }
                }

                // Adds the vertical scroll offsets to turn both points into content coordinates;
                // the horizontal offset is not applied. For example, start (40, 100) at scroll 0
                // and end (200, 50) at scroll 300 become (40, 100) and (200, 350).
                var startScrollPosition = new Vector(0, beginDraggingScrollBarPosition.Y);
                var endScrollPosition = new Vector(0, scrollBarPosition.Y);
                startPosition = Point.Add(startPosition, startScrollPosition);
                endPosition = Point.Add(endPosition, endScrollPosition);

                registeredPersonViewListBox.UpdateSelection(this, startPosition, endPosition, scrollBarPosition, highlightOnly);
                FaceDataViewModel lastSelectedItem;
                // Only a commit (highlightOnly false) rebuilds selectedItems, clears the snapshot
                // and focuses a selected face.
                if (!highlightOnly)
                {
                    lastSelectedItem = UpdateDraggingSelectedItems();
                    draggingPersonDataViewModels.Clear();
                    if (lastSelectedItem != null)
                    {
                        SetFocusLastSelectedItem(lastSelectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Set keyboard focus of last selected item
        /// </summary>
        private void SetFocusLastSelectedItem(FaceDataViewModel lastSelectedItem)
        {
            if (lastSelectedItem == null)
            {
                return;
            }
            // Setting lastSelectedItem makes this face the anchor for a later Shift selection.
            this.SelectedItem = lastSelectedItem;
            lastSelectedItem.IsFocused = true;
            this.lastSelectedItem = lastSelectedItem;
        }
        /// <summary>
        /// Updates the selected items after dragging selection.
        /// </summary>
        private FaceDataViewModel UpdateDraggingSelectedItems()
        {
            // selectedItems is cleared and refilled from the snapshot alone, which holds faces of
            // a single person. IsSelected flags of faces outside the snapshot are not changed
            // here.
            selectedItems.Clear();
            FaceDataViewModel lastSelectedItem = null;
            foreach (var item in draggingPersonDataViewModels)
            {
                if (item.IsSelected)
                {
                    selectedItems.Add(item);
                    if (lastSelectedItem == null)
                    {
                        // Returns the first selected face in snapshot order, or null when none
                        // remain selected.
                        lastSelectedItem = item;
                    }
                }
            }

            this.SelectedItems = selectedItems;
            return lastSelectedItem;
        }

        /// <summary>
        /// Updates the selected items with "Intermittent" selection.
        /// </summary>
        /// <param name="targetItem">
        /// Identifies the data item below the mouse.
        /// </param>
        /// <param name="isDownCtrl">
        /// true of a control key is pressed; otherwise, false.
        /// </param>
        /// <param name="isKeepSelect">
        /// true of a control key is pressed; otherwise, false.
        /// </param>
        private void UpdateSelectionWithIntermittent(FaceDataViewModel targetItem, bool isDownCtrl, bool isKeepSelect)
        {
            var containsItem = this.selectedItems.Contains(targetItem);

            // 同じ人物の重複選択解除時は、登録時の反転はさせない
            if ((containsItem && this.selectedItems.Count == 1 && !isDownCtrl) || (containsItem && (isKeepSelect != false)))
            {
                return;
            }

            // Without Ctrl, every other selected face loses its flag. The target keeps its own
            // flag so the toggle test below still sees its previous state.
            if (!isDownCtrl)
            {
                // ドラック選択時に、人物上に複数登録がる場合に基本選択が解除されないようにしている
                foreach (var item in this.selectedItems)
                {
                    var selectedItem = item as FaceDataViewModel;
                    if (selectedItem != null && selectedItem != targetItem)
                    {
                        selectedItem.IsSelected = false;
                    }
                }
            }

            bool isSelectedToBe = true;
            // すでに選択済みのアイテムを範囲選択し直す場合
            if (targetItem.IsSelected)
            {
                if (isDownCtrl && !isKeepSelect)
                {
                    isSelectedToBe = false;
                }
            }


            targetItem.IsSelected = isSelectedToBe;


            // With Ctrl the target is added to the existing list; without Ctrl the list becomes
            // just the target.
            if (isSelectedToBe)
            {
                if (!isDownCtrl)
                {
                    // コントロールが押されていない場合は、選択リストをクリア
                    this.selectedItems.Clear();
                }

                // コレクションに今回対象として選択されたデータアイテムを追加
                this.selectedItems.Add(targetItem);
            }
            else
            {
                if (!isDownCtrl)
                {
                    // コントロールが押されていない場合は、選択リストをクリア
                    this.selectedItems.Clear();
                }
                else
                {
                    // コレクションに今回解除されたデータアイテムを削除
                    this.selectedItems.Remove(targetItem);
                }
            }

            //最終選択アイテムとして格納
            this.lastSelectedItem = targetItem;
        }

        /// <summary>
        /// Updates the selected items with "Common" selection.
        /// </summary>
        /// <param name="currentItem">
        /// Identifies the data item below the mouse.
        /// </param>
        /// <param name="isDownCtrl">
        /// true of a control key is pressed; otherwise, false.
        /// </param>
        private void UpdateSelectionWithContinuous(FaceDataViewModel currentItem, bool isDownCtrl)
        {
            // Unlike UpdateSelection for persons, this throws when the DataContext is not the
            // person view controller.
            var viewController = this.DataContext as RegisteredPersonViewController;
            if (viewController == null)
            {
                throw new InvalidOperationException("DataContext is not RegisteredPersonViewController.");
            }

            // The range is limited to the person that owns the clicked face. If no person holds
            // it, the first person is used and the IndexOf check below returns early.
            PersonDataViewModel currentPerson = viewController.PersonDataViewModelList[0];
            foreach (PersonDataViewModel person in viewController.PersonDataViewModelList)
            {
                if (person.ThumbnailViewItemViewModels.IndexOf(currentItem) != -1)
                {
                    currentPerson = person;
                    break;
                }
            }

            var lastIndex = 0;
            if (lastSelectedItem != null)
            {
                // フォーカスが在る場合は、クリックされた位置再取得
                var lastSelected = lastSelectedItem as FaceDataViewModel;
                if (lastSelected == null)
                {
                    return;
                }

                // Ranges are indexed within the thumbnails of the clicked face's person. If the
                // anchor is not in that list, nothing changes. With no anchor
                // the range starts at index 0.
                lastIndex = currentPerson.ThumbnailViewItemViewModels.IndexOf(lastSelected);
                if (lastIndex == -1)
                {
                    return;
                }
            }

            var currentIndex = currentPerson.ThumbnailViewItemViewModels.IndexOf(currentItem);
            if (currentIndex == -1)
            {
                return;
            }

            var includedMinIndex = 0;
            var includedMaxIndex = 0;
            // The range runs in either direction. For example, an anchor at 7 and a click at 3
            // select faces 3 to 7.
            if (lastIndex < currentIndex)
            {
                // 左から右にSHIFT + クリック
                includedMinIndex = lastIndex;
                includedMaxIndex = currentIndex;
            }
            else
            {
                // 右から左にSHIFT + クリック

                includedMinIndex = currentIndex;
                includedMaxIndex = lastIndex;
            }

            var clickedList = new List<FaceDataViewModel>();

            for (var i = includedMinIndex; i <= includedMaxIndex; i++)
            {
                clickedList.Add(currentPerson.ThumbnailViewItemViewModels[i] as FaceDataViewModel);
            }

            IList<FaceDataViewModel> itemList = new List<FaceDataViewModel>();

            // Faces in the range are selected. Faces outside it stay selected only with Ctrl, and
            // the rest are cleared. For example, with anchor 2, face 9 already selected and a
            // Ctrl+Shift key move to 5, faces 2, 3, 4, 5 and 9 are selected; without Ctrl only 2
            // to 5.
            foreach (FaceDataViewModel item in currentPerson.ThumbnailViewItemViewModels)
            {
                var faceDataViewModel = item;
                var isSelectedToBe = false;

                if (clickedList.Contains(item))
                {
                    isSelectedToBe = true;
                }
                else if (selectedItems.Contains(faceDataViewModel))
                {
                    if (isDownCtrl)
                    {
                        isSelectedToBe = true;
                    }
                }

                faceDataViewModel.IsSelected = isSelectedToBe;

                if (isSelectedToBe)
                {
                    itemList.Add(faceDataViewModel);
                }
            }

            // selectedItems is replaced by a new list holding only this person's selected faces;
            // the caller publishes it.
            selectedItems = itemList as IList;
        }

        /// <summary>
        /// Moves the focused item.
        /// </summary>
        /// <param name="targetItem">
        /// Identifies the focused item.
        /// </param>
        private void MoveFocusedItem(FaceDataViewModel targetItem)
        {
            if (targetItem == null)
            {
                return;
            }

            if (!targetItem.IsFocused)
            {
                targetItem.IsFocused = true;
            }

            // Finds the person's list box and hands the face's container to the MoveScrollLine
            // overload that takes an element.
            var targetPersonList = GetThumbnailListBox(targetItem.PersonDataViewModel) as RegisteredPersonViewListBox;
            if (targetPersonList != null)
            {
                var focusedItem = PersonThumbnailGroupViewer.GetThumbnailListViewItem(targetPersonList, targetItem);
                if (focusedItem != null)
                {
                    this.MoveScrollLine(focusedItem);
                }
            }
        }

        // 分類610(クラス定義および抽象クラスの継承の問題)に対応
        internal override Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer.CommonThumbnailListBox GetThumbnailListBox(Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel.PersonDataViewModel targetPerson)
        {
            // A null person has no list box.
            if (targetPerson == null)
            {
                return null;
            }

            RegisteredPersonViewListBox returnThumbnailListBox = null;
            foreach (UIElement child in this.ListBoxGroupViewerItemsPanel.Children)
            {
                var elementContainer = ElementTreeUtilities.FindVisualChild<Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson.RegisteredPersonViewListBox>(child);
                if (elementContainer != null)
                {
                    var personViewModel = elementContainer.DataContext as Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel.PersonDataViewModel;
                    // The list box is matched by PersonId, not by view model reference. The result
                    // is null when no list box shows that person.
                    if (personViewModel != null
                        && personViewModel.PersonId == targetPerson.PersonId)
                    {
                        returnThumbnailListBox = elementContainer;
                        break;
                    }
                }
            }
            return returnThumbnailListBox;
        }

        #endregion Selection

        #region Keyboard
        /// <summary>
        /// Moves the selected item.
        /// </summary>
        /// <param name="modifiers">
        /// Identifies a <see cref="ModifierKeys"/>.
        /// </param>
        /// <param name="arrowKey">
        /// Identifies a <see cref="Key"/>.
        /// </param>
        private void MoveSelectedItem(ModifierKeys modifiers, Key arrowKey)
        {
            var isDownCtrl = false;
            var viewController = this.DataContext as RegisteredPersonViewController;
            if (viewController == null)
            {
                // Keyboard navigation throws when the DataContext is not the person view
                // controller.
                throw new InvalidOperationException("DataContext is not RegisteredPersonViewController.");
            }

            PersonDataViewModel focusedPerson = null;
            FaceDataViewModel focusedItem = null;

            // The outer loop stops at the person that holds the focused face.
            foreach (var person in viewController.PersonDataViewModelList)
            {
                focusedPerson = person;
                foreach (FaceDataViewModel item in person.ThumbnailViewItemViewModels)
                {
                    if (item.IsFocused)
                    {
                        focusedItem = item;
                        break;
                    }
                }
                if (focusedItem != null)
                {
                    break;
                }
            }

            // When no face has focus, the loop leaves focusedPerson at the last person but
            // focusedItem null, so nothing moves.
            if (focusedPerson == null || focusedItem == null)
            {
                return;
            }

            // Every navigation target below is computed within focusedPerson's thumbnails, so the
            // keys never move focus to another person.
            var currentItemIndex = focusedPerson.ThumbnailViewItemViewModels.IndexOf(focusedItem);
            FaceDataViewModel nextItem = null;

            if (arrowKey == Key.Up)
            {
                // 上キー↑
                nextItem = GetUpNextItem(focusedPerson, currentItemIndex);
            }
            else if (arrowKey == Key.Down)
            {
                // 下キー↓
                nextItem = GetDownNextItem(focusedPerson, currentItemIndex);
            }
            else if (arrowKey == Key.Right)
            {
                // 右キー→
                nextItem = GetRightNextItem(focusedPerson, currentItemIndex);
            }
            else if (arrowKey == Key.Left)
            {
                // 左キー←
                nextItem = GetLeftNextItem(focusedPerson, currentItemIndex);
            }
            else if (arrowKey == Key.Home)
            {
                // Homeキー
                nextItem = GetHomeNextItem(focusedPerson, currentItemIndex);
            }
            else if (arrowKey == Key.End)
            {
                // Endキー
                nextItem = GetEndNextItem(focusedPerson, currentItemIndex);
            }
            else
            {
                return;
            }


            // 現在のShiftキーの押下状態を保持
            this.isDownShift = (modifiers & ModifierKeys.Shift) > 0;

            // ctrlキーの押下状態を保持
            isDownCtrl = (modifiers & ModifierKeys.Control) > 0;

            // isCtrlSelect, passed as isKeepSelect, is true for any modifier. With Ctrl alone,
            // UpdateSelectedItems then only moves focus; with Shift it selects a range from the
            // anchor; with no modifier it selects the new face alone.
            bool isCtrlSelect = false;
            if (isDownShift || isDownCtrl)
            {
                isCtrlSelect = true;
            }
            else
            {
                isCtrlSelect = false;
            }
            UpdateSelectedItems(nextItem
                        , isDownShift
                        , isDownCtrl
                        , isCtrlSelect
                        , false
                        , true
                        );

        }

        /// <summary>
        /// Updates the selected items.
        /// </summary>
        /// <param name="targetItem">
        /// Identifies the data item below the mouse.
        /// </param>
        /// <param name="isKeepSelect">
        /// true of a control key is pressed; otherwise, false
        /// </param>
        private void UpdateSelectedItems(FaceDataViewModel targetItem, bool isKeepSelect)
        {
            if (targetItem == null)
            {
                return;
            }

            // Applies the flag rules below, then publishes the face as SelectedItem and focuses
            // it.
            UpdateSelection(targetItem, isKeepSelect);

            //「選択されたデータアイテム」プロパティに処理結果をバインド(公開変数に格納)
            this.SelectedItem = targetItem;

            targetItem.IsFocused = true;
        }

        /// <summary>
        /// The target is selected, and every other face of every person loses its selection unless
        /// isKeepSelect is set.
        /// </summary>
        void UpdateSelection(FaceDataViewModel targetItem, bool isKeepSelect)
        {
            RegisteredPersonViewController viewController = this.DataContext as RegisteredPersonViewController;
            if (viewController == null)
            {
                // Throws when the DataContext is not the person view controller.
                throw new InvalidOperationException("DataContext is not RegisteredPersonViewController.");
            }

            IList<FaceDataViewModel> itemList = new List<FaceDataViewModel>();

            foreach (var person in viewController.PersonDataViewModelList)
            {
                foreach (FaceDataViewModel item in person.ThumbnailViewItemViewModels)
                {
                    if (item == targetItem)
                    {
                        item.IsSelected = true;
                    }
                    else if (!isKeepSelect)
                    {
                        item.IsSelected = false;
                    }
                    itemList.Add(item);
                }
            }

            selectedItems = itemList as IList;
        }

        #region Keyboard navigation properiety
        /// <summary>
        /// Gets the next item by "Up" key.
        /// </summary>
        /// <param name="currentPerson">
        /// Identifies the current person.
        /// </param>
        /// <param name="currentItemIndex">
        /// Identifies the current item index.
        /// </param>
        /// <returns>
        /// The next item.
        /// </returns>
        private FaceDataViewModel GetUpNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            FaceDataViewModel nextItem = null;

            // 1行に表示できるサムネイル数
            var childrenPerRow = currentPerson.CalculateChildrenPerRow(currentPerson.AvailableSize);
            // Uses the row width from CalculateChildrenPerRow. For example, with 4 per row, faces
            // 0 to 3 stay in place and face 6 moves to 2.
            var topItemIndexInRow = childrenPerRow - 1;

            // 先頭行に在る場合
            if (currentItemIndex <= topItemIndexInRow)
            {
                // 現在の項目を返す
                nextItem = currentPerson.ThumbnailViewItemViewModels[currentItemIndex] as FaceDataViewModel;
            }
            else
            {
                // 一つ前の行
                nextItem = GetNextItem(currentPerson, currentItemIndex - childrenPerRow);
            }

            return nextItem;
        }

        /// <summary>
        /// Gets the next item by "Down" key.
        /// </summary>
        /// <param name="currentPerson">
        /// Identifies the current person.
        /// </param>
        /// <param name="currentItemIndex">
        /// Identifies the current item index.
        /// </param>
        /// <returns>
        /// The next item.
        /// </returns>
        private FaceDataViewModel GetDownNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            FaceDataViewModel nextItem = null;

            // 1行に表示できるサムネイル数
            var childrenPerRow = currentPerson.CalculateChildrenPerRow(currentPerson.AvailableSize);
            var itemCount = currentPerson.ThumbnailViewItemViewModels.Count;
            // Indexes at or above this one have no face a full row below.
            var firstIndexWithNoItemBelow = itemCount - childrenPerRow;

            var isSameRow = false;
            // For example, with 10 faces and 4 per row, the last row starts at 9 - 9 % 4 = 8, so
            // faces 8 and 9 stay put. Faces 6 and 7 have no face directly below them and jump to
            // the last face, 9.
            if (currentItemIndex >= ((itemCount - 1) - ((itemCount - 1) % childrenPerRow)))
            {
                isSameRow = true;
            }

            if (isSameRow)
            {
                // 同じ人物で同じ行の項目を返す
                nextItem = currentPerson.ThumbnailViewItemViewModels[currentItemIndex] as FaceDataViewModel;
            }
            else if (currentItemIndex >= firstIndexWithNoItemBelow)
            {
                // 同じ人物で最後の項目を返す
                nextItem = GetNextItem(currentPerson, itemCount - 1);
            }
            else
            {
                // 次の行
                nextItem = GetNextItem(currentPerson, currentItemIndex + childrenPerRow);
            }

            return nextItem;
        }

        /// <summary>
        /// Gets the next item by "Right" key.
        /// </summary>
        /// <param name="currentPerson">
        /// Identifies the current person.
        /// </param>
        /// <param name="currentItemIndex">
        /// Identifies the current item index.
        /// </param>
        /// <returns>
        /// The next item.
        /// </returns>
        private FaceDataViewModel GetRightNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            FaceDataViewModel nextItem = null;

            int lastItemIndex = currentPerson.ThumbnailViewItemViewModels.Count - 1;

            // The last face stays put; Right does not wrap to another person.
            if (currentItemIndex == lastItemIndex)
            {
                // 同じ人物で最後の項目
                nextItem = GetNextItem(currentPerson, currentItemIndex);
            }
            else
            {
                // 次の項目
                nextItem = GetNextItem(currentPerson, currentItemIndex + 1);
            }

            return nextItem;
        }

        /// <summary>
        /// Gets the next item by "Left" key.
        /// </summary>
        /// <param name="currentPerson">
        /// Identifies the current person.
        /// </param>
        /// <param name="currentItemIndex">
        /// Identifies the current item index.
        /// </param>
        /// <returns>
        /// The next item.
        /// </returns>
        private FaceDataViewModel GetLeftNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            FaceDataViewModel nextItem = null;

            int firstItemIndex = 0;

            // The first face stays put; Left does not wrap either.
            if (currentItemIndex == firstItemIndex)
            {
                // 同じ人物で最初の項目
                nextItem = GetNextItem(currentPerson, currentItemIndex);
            }
            else
            {
                // 前の項目
                nextItem = GetNextItem(currentPerson, currentItemIndex - 1);
            }

            return nextItem;
        }


        /// <summary>
        /// Gets the next item.
        /// </summary>
        /// <param name="nextPerson">
        /// Identifies the next person.
        /// </param>
        /// <param name="nextItemIndex">
        /// Identifies the next item index.
        /// </param>
        /// <returns>
        /// The next item.
        /// </returns>
        private FaceDataViewModel GetNextItem(PersonDataViewModel nextPerson, int nextItemIndex)
        {
            // No bounds check is made here; every caller in this class passes an index between 0
            // and Count - 1.
            return nextPerson.ThumbnailViewItemViewModels[nextItemIndex] as FaceDataViewModel;
        }


        /// <summary>
        /// Gets the next item by 'Home' key.
        /// </summary>
        /// <param name="currentPerson">
        /// Identifies the current person.
        /// </param>
        /// <param name="currentItemIndex">
        /// Identifies the current item index.
        /// </param>
        /// <returns>
        /// The next item.
        /// </returns>
        private FaceDataViewModel GetHomeNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            FaceDataViewModel nextItem = null;

            // Home picks the person's first face while scrolling the whole viewer to the top.
            nextItem = this.GetNextItem(currentPerson, 0);

            this.ScrollToTop();

            return nextItem;
        }

        /// <summary>
        /// Gets the next item by 'End' key.
        /// </summary>
        /// <param name="currentPerson">
        /// Identifies the current person.
        /// </param>
        /// <param name="currentItemIndex">
        /// Identifies the current item index.
        /// </param>
        /// <returns>
        /// The next item.
        /// </returns>
        private FaceDataViewModel GetEndNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            FaceDataViewModel nextItem = null;

            // End picks the person's last face while scrolling the whole viewer to the bottom.
            nextItem = this.GetNextItem(currentPerson, currentPerson.ThumbnailViewItemViewModels.Count - 1);

            this.ScrollToBottom();

            return nextItem;
        }
        #endregion Keyboard navigation properiety
        #endregion Keyboard

        #region IDataViewUpdate

        protected override void GetViewportVisibleItemData(IDataObject outData)
        {
            if (outData == null)
            {
                return;
            }

            // With no person groups there is nothing to report.
            if (this.ListBoxGroupViewerItemsPanel.Children.Count <= 0)
            {
                return;
            }

            //表示ビューポート上に見えている最初の要素の数値をセットする
            UIElement firstChild = this.ListBoxGroupViewerItemsPanel.Children[0];

            // Only the first group's list is examined; without its panel nothing is written.
            RegisteredPersonViewListBox personViewer = ElementTreeUtilities.FindVisualChild<ListView>(firstChild) as RegisteredPersonViewListBox;
            if (personViewer == null || personViewer.CommonPanel == null || personViewer.CommonPanel.Children == null)
            {
                return;
            }

            Point scrollBarPosition = this.GetScrollbarPosition();

            for (int i = 0; i < personViewer.CommonPanel.Children.Count; i++)
            {
                ListViewItem item = personViewer.CommonPanel.Children[i] as ListViewItem;
                if (item == null)
                {
                    continue;
                }

                var viewModel = item.DataContext as ListBoxItemViewModel;
                if (viewModel == null)
                {
                    continue;
                }

                var faceDataViewModel = viewModel as FaceDataViewModel;

                //表示枠が親指アイコンに割り込んだ場合は、割り込んだ場所に追加、ビューの子要素のY座標を取得する
                var itemPositionOnScrollContent = item.TranslatePoint(new Point(0, scrollBarPosition.Y), this.ScrollContentPresenter);
                // The translated point includes scrollBarPosition.Y on both sides, so the tests
                // reduce to the item's top, or else its bottom, lying below the viewport's top
                // edge. For example, at scroll 300, an item whose top is 20 above the edge with
                // height 100 translates to 280. The first test fails, but 280 + 100 > 300, so it
                // is reported.
                if (itemPositionOnScrollContent.Y > scrollBarPosition.Y)
                {
                    //要素の情報をセットして、抜ける
                    if (faceDataViewModel != null)
                    {
                        // The first visible face and the vertical scroll position are written
                        // under "FaceData" and "VScrollbarPos". A qualifying item that is not a
                        // face still ends the search, without writing data.
                        outData.SetData("FaceData", faceDataViewModel);
                        outData.SetData("VScrollbarPos", scrollBarPosition.Y);
                    }
                    return;
                }
                else if ((itemPositionOnScrollContent.Y + item.ActualHeight) > scrollBarPosition.Y)
                {
                    //要素の情報をセットして、抜ける
                    if (faceDataViewModel != null)
                    {
                        outData.SetData("FaceData", faceDataViewModel);
                        outData.SetData("VScrollbarPos", scrollBarPosition.Y);
                    }
                    return;
                }
            }
        }
        #endregion IDataViewUpdate

        #region OnLostMouseCapture
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // Losing capture during a rubber band commits the rectangle at the current pointer
            // position, as a button release would.
            if (this.IsBeginDraggingSelection)
            {
                UpdateDraggingSelection(false);
            }
            base.OnLostMouseCapture(e);
        }
        #endregion OnLostMouseCapture
    }
}
