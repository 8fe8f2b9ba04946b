/*
 * Handles mouse, keyboard and drag input for a thumbnail viewer of registered people, keeping a
 * list of selected primary-face view models in step with each face's IsSelected and IsFocused
 * flags. A mouse down picks one of three paths: a background rubber-band selection, an immediate
 * selection change, or a change held in currentMouseDownItem until mouse up or drag start. Mouse
 * moves then either grow the rubber band or, past the system drag distance, pack the selected
 * faces and start a global-menu drag through the PrepareDrag, PreviewDrag and AfterDrag commands.
 * Arrow, Home and End keys pick the next person by index in the controller's
 * PersonDataViewModelList, using the first group's thumbnails-per-row for vertical moves, and then
 * reuse the same selection update as clicks. Several paths throw when the DataContext is not a
 * RegisteredPersonGroupViewController, and each event handler wraps unexpected exceptions in VA
 * exception types.
 */
namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup
{
    using Selnevel.VeinApp.Common.CommonClasses;
    using Selnevel.VeinApp.Common.Defines;
    using Selnevel.VeinApp.Common.Exceptions;
    using Selnevel.VeinApp.Common.Utilities;
    using Selnevel.VeinApp.Common.VAControls;
    using Selnevel.VeinApp.CommonCustomControl.CommonControl;
    using Selnevel.VeinApp.CommonCustomControl.ViewModel;
    using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.ThumbnailGroupViewer;
    using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// RegisteredPersonGroupListBoxGroupViewer.xaml の相互作用ロジック
    /// </summary>
    public partial class RegisteredPersonGroupListBoxGroupViewer : PersonThumbnailGroupViewer
    {
        /// <summary>
        /// スクロール位置更新コマンドのプロパティ
        /// </summary>
        public static readonly DependencyProperty UpdateScrollPositionCommandProperty =
            DependencyProperty.Register("UpdateScrollPositionCommand", typeof(ICommand), typeof(RegisteredPersonGroupListBoxGroupViewer));

        /// <summary>
        /// ドラッグ&ドロップ操作を開始した主犯のアイテム
        /// </summary>
        private FrameworkElement primaryDraggedItem;

        /// <summary>
        /// ドラッグ操作に含まれるアイテム一覧
        /// </summary>
        private IList<PersonDataViewModel> draggingPersonDataViewModels;

        /// <summary>
        /// 選択されたアイテムのマウスダウン情報
        /// </summary>
        private Tuple<FaceDataViewModel, bool> currentMouseDownItem;

        /// <summary>
        /// ドラッグ&ドロップ操作が始まった状態フラグ
        /// </summary>
        private bool isStartedDragDrop;

        /// <summary>
        /// Initializes a new instance of the RegisteredPersonGroupListBoxGroupViewer class.
        /// コンストラクタ
        /// </summary>
        public RegisteredPersonGroupListBoxGroupViewer()
        {
            // selectedItems holds FaceDataViewModel entries and starts empty. Later code either
            // changes it in place or replaces it with a new list, in the Shift-range path and in
            // UpdateSelection, so no caller should keep the old reference.
            this.selectedItems = new List<FaceDataViewModel>();
            // Scratch list for the rubber band. UpdateDraggingSelection refills it on each pass
            // with the people whose primary face is selected, and empties it again after the pass
            // that commits the selection.
            this.draggingPersonDataViewModels = new List<PersonDataViewModel>();

            // The binding has no handlers. It only stores PersonViewRelayCommand so the key
            // handler can read it back as CommandBindings[0], which depends on this being the
            // first binding added.
            CommandBinding binding = new CommandBinding();
            binding.Command = PersonCommandManager.PersonViewRelayCommand;
            this.CommandBindings.Add(binding);
        }

        /// <summary>
        /// Gets or sets the UpdateScrollPositionCommand.
        /// </summary>
        public ICommand UpdateScrollPositionCommand
        {
            // Backed by the dependency property so XAML bindings can reach the command. OnLoaded
            // assigns a new command each time the control loads.
            get { return (ICommand)this.GetValue(UpdateScrollPositionCommandProperty); }
            set { this.SetValue(UpdateScrollPositionCommandProperty, value); }
        }

        /// <summary>
        /// Loaded イベント
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">RoutedEventArgsのデータ</param>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Each event handler here wraps exceptions the same way. VA exceptions pass through
            // unchanged, OutOfMemoryException becomes VAOutOfMemoryException, and anything else
            // becomes VAUnknownException, each keeping the original as the inner exception.
            try
            {
                base.OnLoaded(sender, e);

                // The command is created after the base Loaded logic rather than in the
                // constructor. Its CanExecute reports false while the items panel has no children.
                this.UpdateScrollPositionCommand = new DelegateCommand<object>(this.ExecuteUpdateScrollPositionCommand, this.CanExecuteUpdateScrollPositionCommand);

                // コントローラの取り出し
                RegisteredPersonGroupViewController controller = this.DataContext as RegisteredPersonGroupViewController;

                // A wrong DataContext is fatal here. The InvalidOperationException is caught by
                // the general catch below and rethrown as VAUnknownException.
                if (null == controller)
                {
                    throw new InvalidOperationException("DataContext is not RegisteredPersonGroupViewController.");
                }

                // アクションボタンのポップアップのマウスダウンも受け取る
                RegisteredPersonGroupView groupView = ElementTreeUtilities.FindAncestor<RegisteredPersonGroupView>(this);

                // Subscribing to the action-button popup's PreviewMouseDown sends its presses into
                // OnPreviewMouseDown with the Popup as sender. That switches the method to finding
                // items by hit-testing the pointer position instead of walking up from
                // OriginalSource. If any link in the chain is missing (ancestor view, named
                // control, popup), the hookup is skipped without error.
                if (null != groupView)
                {
                    ContentControl actionButtonControl = groupView.FindName("ActionButtonControl") as ContentControl;

                    if (null != actionButtonControl)
                    {
                        Popup popup = ElementTreeUtilities.FindVisualChild<Popup>(actionButtonControl);

                        if (null != popup)
                        {
                            popup.PreviewMouseDown += this.OnPreviewMouseDown;
                        }
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// ViewportVisibleItem を Drop先アプリに通知
        /// </summary>
        /// <param name="outData">データ</param>
        protected override void GetViewportVisibleItemData(IDataObject outData)
        {
            //---------------------------
            // チェック
            //---------------------------
            if (null == outData)
            {
                // With no data object there is nothing to fill in.
                return;
            }

            if (0 >= this.ListBoxGroupViewerItemsPanel.Children.Count)
            {
                // With no group in the panel, outData receives neither a FaceData nor a
                // VScrollbarPos entry.
                return;
            }

            //---------------------------
            // データを設定する
            //---------------------------
            // 人物
            UIElement control = this.ListBoxGroupViewerItemsPanel.Children[0];
            // Only the first group in the panel is inspected. The ListView found inside it is used
            // only if it is a RegisteredPersonGroupViewListBox with a panel.
            RegisteredPersonGroupViewListBox list = ElementTreeUtilities.FindVisualChild<ListView>(control) as RegisteredPersonGroupViewListBox;
            if ((null != list) && (null != list.CommonPanel) && (null != list.CommonPanel.Children)) 
            {
                // ViewPort内の左上座標(スクロールバーの座標)を取得する.
                Point position = this.GetScrollbarPosition();
                
                // Walks the containers in panel order and stops at the first one that reaches
                // below the top edge of the viewport. At most one FaceData/VScrollbarPos pair is
                // ever written.
                for (int i = 0; i < list.CommonPanel.Children.Count; ++i) 
                {
                    ListViewItem lvi = list.CommonPanel.Children[i] as ListViewItem;

                    if (null != lvi) 
                    {
                        ListBoxItemViewModel data = lvi.DataContext as ListBoxItemViewModel;

                        if (null != data)
                        {
                            // TranslatePoint maps the point (0, scroll Y) from the container into
                            // the presenter, so p.Y is the container's top in presenter
                            // coordinates plus the scroll offset. Example: scroll Y 200, container
                            // top -30 and height 120 give p.Y 170. That fails the first test but
                            // passes the second (170 + 120 > 200), so this partly visible row is
                            // the one reported.
                            FaceDataViewModel vm = data as FaceDataViewModel;
                            //------------------------------------
                            // ListBoxItemViewModelの座標をスクロールウィンドウに変換する.
                            //------------------------------------
                            Point p = lvi.TranslatePoint(new Point(0, position.Y), this.ScrollContentPresenter);

                            //------------------------------------
                            // 列単位でのスクロール考慮(行の高さが0スタートじゃない場合)
                            //------------------------------------
                            if (p.Y > position.Y)
                            {
                                // A container whose top lies below the viewport top is the first
                                // fully visible row. If its data is not a FaceDataViewModel, the
                                // loop still ends here without writing anything.
                                if (null != vm)
                                {
                                    outData.SetData("FaceData", vm);
                                    outData.SetData("VScrollbarPos", position.Y);
                                }

                                return;
                            }

                            //------------------------------------
                            // ViewPortの左上のY座標を含む行のListBoxItemViewModelを取得する
                            //------------------------------------
                            if (p.Y + lvi.ActualHeight > position.Y)
                            {
                                // Here the container straddles the viewport top. The cut-off row
                                // counts as the visible one, and its face and the scroll offset
                                // are handed to the drop target.
                                if (null != vm)
                                {
                                    outData.SetData("FaceData", vm);
                                    outData.SetData("VScrollbarPos", position.Y);
                                }

                                return;
                            }
                        }
                    }
                }
            }
        }

        #region PreviewKeyDown 関連

        /// <summary>
        /// PreviewKeyDown イベント
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">KeyEventArgsのデータ</param>
        protected override void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (null == e)
                {
                    return;
                }

                // ラバーバンドドラッグ中は無効
                if (this.IsBeginDraggingSelection)
                {
                    // All keys are swallowed while a rubber-band selection is running, so keyboard
                    // navigation cannot change the selection under the band.
                    e.Handled = true;

                    return;
                }

                // コントローラの取り出し
                RegisteredPersonGroupViewController controller = this.DataContext as RegisteredPersonGroupViewController;

                if (null == controller)
                {
                    // This DataContext check throws ArgumentNullException, and the general catch
                    // below rethrows it as VAUnknownException.
                    throw new ArgumentNullException("DataContext is not RegisteredPersonGroupViewController.");
                }

                // CommandBindings[0] is the PersonViewRelayCommand binding added in the
                // constructor. The gesture passed as the parameter selects the action, and
                // CanExecute is asked before each Execute.
                ICommand command = this.CommandBindings[0].Command;

                // While a name text box is being edited, every key falls through unhandled.
                // Typing, Delete, Enter and arrows then act on the text box instead of the
                // thumbnails.
                if (controller.HasEditingTextBox())
                {
                    return;
                }

                switch (e.Key)
                {
                    // F2, Delete and Enter fire whatever modifiers are held. Ctrl+P and Ctrl+A
                    // require Control to be the only modifier, so Ctrl+Shift+A does nothing here.
                    case Key.F2:
                        // 名前の変更
                        if (command.CanExecute(PersonGestures.Rename))
                        {
                            // None of the command cases marks the event handled, so the key keeps
                            // routing after the command runs.
                            command.Execute(PersonGestures.Rename);
                        }

                        break;

                    case Key.Delete:
                        // 登録者人物の削除
                        if (command.CanExecute(PersonGestures.Delete))
                        {
                            command.Execute(PersonGestures.Delete);
                        }

                        break;

                    case Key.P:
                        // ポートレイト印刷
                        if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) &&
                            command.CanExecute(PersonGestures.Print))
                        {
                            command.Execute(PersonGestures.Print);
                        }

                        break;

                    case Key.A:
                        // 全て選択
                        if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) &&
                           command.CanExecute(PersonGestures.SelectAll))
                        {
                            command.Execute(PersonGestures.SelectAll);
                        }

                        break;

                    case Key.Enter:
                        // 人物エディタにて開く
                        if (command.CanExecute(PersonGestures.Open))
                        {
                            command.Execute(PersonGestures.Open);
                        }

                        break;

                    // Arrow keys move the focus through MoveSelectedItem only when a thumbnail has
                    // focus. Marking the preview event handled keeps the key from reaching the
                    // normal KeyDown handlers as well.
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        // 編集されていない かつ サムネイルにフォーカスがあり、矢印キーが押された場合
                        if (!controller.HasEditingTextBox() && controller.HasFocusedThumbnail())
                        {
                            this.MoveSelectedItem(e.KeyboardDevice.Modifiers, e.Key);
                            e.Handled = true;
                        }

                        break;

                    // Home and End first cancel any open primary-face rename, discarding the typed
                    // text. They then jump to the first or last person and scroll to the top or
                    // bottom.
                    case Key.End:
                    case Key.Home:
                        // 主顔の名前編集をキャンセルする
                        this.CancelEditPrimaryFaceName();

                        // 編集されていない かつ サムネイルにフォーカスがあり、ホーム/エンドキーが押された場合
                        if (!controller.HasEditingTextBox() && controller.HasFocusedThumbnail())
                        {
                            this.MoveSelectedItem(e.KeyboardDevice.Modifiers, e.Key);
                            e.Handled = true;
                        }

                        break;

                    // Page keys always cancel an open rename and scroll by a page, even when no
                    // thumbnail has focus.
                    case Key.PageUp:
                        this.CancelEditPrimaryFaceName();
                        this.PageUp();
                        e.Handled = true;
                        break;

                    case Key.PageDown:
                        this.CancelEditPrimaryFaceName();
                        this.PageDown();
                        e.Handled = true;
                        break;

                    // Space is marked handled and does nothing else in this viewer.
                    case Key.Space:
                        e.Handled = true;

                        break;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
        #endregion

        #region PreviewMouseDown / PreviewMouseMove / PreviewMouseUp / PreviewMouseDoubleClick / PreviewMouseWheel イベント

        /// <summary>
        /// PreviewMouseDown
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">MouseButtonEventArgs</param>
        protected override void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse down ends in one of four ways. It may be ignored (menus, repeat clicks,
            // other buttons, candidate-dialog or scroll-bar presses, closing an open name popup).
            // It may be a background click that clears the selection and can start a rubber band.
            // It may change the selection at once, or record the change in currentMouseDownItem
            // until mouse up or drag start. Left presses on thumbnails also record the drag
            // origin.
            try
            {
                if (null == e)
                {
                    return;
                }

                // 追加されたスクロールバーをクリックしたら編集中の主顔名称変更をキャンセルする
                Point point = e.GetPosition(this.ScrollContentPresenter);
                // point is relative to ScrollContentPresenter and is reused below for hit testing,
                // the rubber-band origin and the drag origin. A press on a scroll bar cancels any
                // rename but does not return; the later scroll-bar check decides what happens
                // next.
                ScrollBar scrollBar = this.GetElementFromPosition<ScrollBar>(point);

                if (null != scrollBar)
                {
                    this.CancelEditPrimaryFaceName();
                }

                if (e.Source is Menu)
                {
                    return;
                }

                // Second and later clicks of a multi-click return here and are handled in
                // OnPreviewMouseDoubleClick.
                if (1 < e.ClickCount)
                {
                    return;
                }

                // ダブルクリック以外でmousePressed と RightButtonPressed以外通らない
                if ((MouseButtonState.Pressed != e.LeftButton) &&
                    (MouseButtonState.Pressed != e.RightButton))
                {
                    // Only left or right presses continue; for example, a middle-button press
                    // returns here.
                    return;
                }

                // 編集されているテキストボックスをクリックされた場合はスルー
                if (null != e.OriginalSource)
                {
                    FrameworkElement targetElement = e.OriginalSource as FrameworkElement;

                    if (null != targetElement)
                    {
                        CandidatePersonViewModel candidatePersonViewModel = targetElement.DataContext as CandidatePersonViewModel;

                        // 候補人物ダイアログ内のイベントはスルーする
                        if (null != candidatePersonViewModel)
                        {
                            return;
                        }

                        // スクロールバーのクリックのイベントはスルーする
                        ScrollBar scrollbar = ElementTreeUtilities.FindAncestor<ScrollBar>(targetElement);

                        if (null != scrollbar)
                        {
                            return;
                        }

                        FaceDataViewModel faceDataViewModel = targetElement.DataContext as FaceDataViewModel;

                        // A press on a face whose name popup is open only closes the popup and
                        // ends editing. The selection does not change.
                        if ((null != faceDataViewModel) && faceDataViewModel.IsOpen)
                        {
                            faceDataViewModel.IsOpen = false;
                            faceDataViewModel.IsEditing = false;

                            return;
                        }
                    }
                }

                // ポップアップから送られたイベントか判定する
                bool isPopupSender = sender is Popup;

                // 自身のビューア内でのマウス操作でなければ抜ける
                if (false == this.IsMousePointInOwnViewer(sender, e))
                {
                    // Presses outside this viewer's own area return before any selection change.
                    // Popup presses also arrive here because of the subscription made in OnLoaded.
                    return;
                }

                //-------------------------------------------------
                // アイテムの選択や選択チェック
                //-------------------------------------------------
                // サムネイル枠の ListBoxItem を探す
                CommonThumbnailListViewItem listViewItem = null;
                Image image = null;
                DependencyObject obj = null;

                // For popup presses, OriginalSource belongs to the popup, so the container and
                // image are found by hit-testing point. Otherwise they are found by walking up
                // from OriginalSource, which also covers presses on inner shapes such as a Rect.
                if (isPopupSender)
                {
                    listViewItem = this.GetThumbnailListViewItem(point);
                    image = this.GetElementFromPosition<Image>(point);
                }
                else
                {
                    // Rectなどを選択した場合
                    obj = e.OriginalSource as DependencyObject;
                    listViewItem = this.GetThumbnailListViewItem(obj);
                    image = ElementTreeUtilities.FindAncestor<Image>(obj);
                }

                // If neither a thumbnail container nor an image is under the press, the background
                // or chrome was hit. A background press clears the selection and, for a left press
                // with no band running, stores the band's start point and begins the rubber band.
                // Presses on a text box or scroll bar return without touching the selection.
                if ((null == listViewItem) && (null == image))
                {
                    bool isBackgroundClick = false;

                    // 背景 Thumbnail にマウスヒットしているか判定する
                    if (isPopupSender)
                    {
                        isBackgroundClick = this.CheckBackgroundClick(point);
                    }
                    else
                    {
                        isBackgroundClick = this.CheckBackgroundClick(obj);
                    }

                    if (isBackgroundClick)
                    {
                        this.ClearSelectedItems();

                        if ((MouseButtonState.Pressed == e.LeftButton) &&
                            (false == this.IsBeginDraggingSelection))
                        {
                            // ラバーバンドドラッグの始点保存
                            CommonListBoxGroupViewer.SetStartPosition(this.ScrollContentPresenter, point);

                            this.BeginDraggingSelection();
                        }
                    }

                    return;
                }

                //---------------------------
                // 開いている編集テキストボックスの判定を行う
                //---------------------------
                if ((null != listViewItem) && (null != image))
                {
                    // When both a container and an image were hit, any rename on that face is
                    // ended before its selection changes.
                    FaceDataViewModel faceDataViewModel = listViewItem.DataContext as FaceDataViewModel;

                    if (null != faceDataViewModel)
                    {
                        if (faceDataViewModel.IsEditing)
                        {
                            faceDataViewModel.IsEditing = false;
                        }
                    }
                }

                bool isUpdatedSelectedItems = false;

                if (null != listViewItem)
                {
                    FaceDataViewModel targetItem = listViewItem.DataContext as FaceDataViewModel;

                    // A container whose data is not a FaceDataViewModel stops processing, and the
                    // event stays unhandled.
                    if (null == targetItem)
                    {
                        return;
                    }

                    // isClickedSelect decides whether the selection changes now. isClickedSelected
                    // is passed on as isKeepSelect, so a right press on an already selected face
                    // leaves the whole multi-selection in place.
                    bool isClickedSelect = true;
                    bool isDownShift = false;
                    bool isDownCtrl = false;
                    bool isClickedSelected = false;

                    if (MouseButtonState.Pressed == e.LeftButton)
                    {
                        // Left button: Ctrl and Shift are read from the live keyboard, and Shift
                        // takes precedence. Without Shift, a Ctrl press or a plain press on a face
                        // already in selectedItems only records the face and the Ctrl flag. A drag
                        // can then start with the full selection intact, and the click's effect is
                        // applied on mouse up instead.
                        if (0 < ((int)ModifierKeys.Control & (int)Keyboard.Modifiers))
                        {
                            isDownCtrl = true;
                        }

                        if (0 < ((int)ModifierKeys.Shift & (int)Keyboard.Modifiers))
                        {
                            isDownShift = true;
                        }
                        else if (isDownCtrl ||
                                 (false == isDownCtrl) && this.selectedItems.Contains(targetItem))
                        {
                            if (targetItem.IsEditing)
                            {
                                targetItem.IsEditing = false;
                            }

                            // マウスを離したら選択状態にすることを保存しておく
                            this.currentMouseDownItem = new Tuple<FaceDataViewModel, bool>(targetItem, isDownCtrl);
                        }
                    }
                    else if (MouseButtonState.Pressed == e.RightButton)
                    {
                        // Right button: the Shift and Ctrl flags come from
                        // CommonListBoxGroupViewer's key state, while the skip test below reads
                        // Keyboard.Modifiers. When both report Ctrl without Shift, the face gets
                        // focus and becomes SelectedItem with no selection change. Shift, with or
                        // without Ctrl, clears both flags and turns the press into a plain single
                        // selection.
                        isDownShift = CommonListBoxGroupViewer.IsShiftKeyPressed;
                        isDownCtrl = CommonListBoxGroupViewer.IsControlKeyPressed;

                        // 選択フォーカス取得
                        if (((Keyboard.Modifiers & ModifierKeys.Shift) == 0) &&
                                    (0 < ((int)ModifierKeys.Control & (int)Keyboard.Modifiers)))
                        {
                            isClickedSelect = false;
                        }

                        if (isDownCtrl &&
                            false == isDownShift &&
                            null != targetItem)
                        {
                            targetItem.IsFocused = true;

                            this.SelectedItem = targetItem;
                        }
                        else if (((false == isDownCtrl) && (false != isDownShift) && (null != targetItem)) ||
                                  (isDownCtrl && (false != isDownShift) && (null != targetItem)))
                        {
                            isDownCtrl = false;
                            isDownShift = false;
                        }

                        if (this.selectedItems.Contains(targetItem))
                        {
                            if (targetItem.IsEditing)
                            {
                                targetItem.IsEditing = false;
                            }

                            isClickedSelected = true;
                        }
                    }

                    // The selection changes at once only when no press is pending. Example: a
                    // plain left click on an unselected face leaves currentMouseDownItem null, so
                    // UpdateSelectedItems selects that face alone right away.
                    if (null == this.currentMouseDownItem)
                    {
                        if (isClickedSelect)
                        {
                            this.UpdateSelectedItems(targetItem, isDownShift, isDownCtrl, isClickedSelected);
                        }
                    }
                    
                    // The flag is set even when the update was skipped, so every press that
                    // reaches a FaceDataViewModel container ends up handled.
                    isUpdatedSelectedItems = true;
                }

                // D&D 準備
                if (MouseButtonState.Pressed == e.LeftButton)
                {
                    // Both drag anchors are stored for each left press that reaches this point.
                    // OnPreviewMouseMove needs both before it considers starting a drag.
                    this.lastMouseLeftButtonDownPosition = point;
                    this.primaryDraggedItem = ControlUtilities.GetFrameworkElementFromPoint(this.ScrollContentPresenter, point);
                }

                // フォーカスが取れていない場合、選択されている場合、ListBoxItem内のドラッグ操作はスルーする（ラバーバンドさせる）
                e.Handled = false;
                // Presses that hit a thumbnail container are handled so no list underneath starts
                // its own drag. Presses that got here with only an image stay unhandled.
                if (isUpdatedSelectedItems)
                {
                    // 別のリストに移動するときに前のリストでドラッグが開始しないように先にハンドルする
                    e.Handled = true;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// PreviewMouseMove
        /// </summary>
        /// <param name="e">MouseEventArgs</param>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            try
            {
                // Only moves with the left button held matter. While a rubber band is active, each
                // move redraws it and updates the highlighting (highlightOnly true); the selection
                // itself is committed on mouse up.
                if ((null == e) || (MouseButtonState.Pressed != e.LeftButton))
                {
                    return;
                }

                if (this.IsBeginDraggingSelection)
                {
                    this.UpdateDraggingSelection(true);

                    return;
                }

                // A drag needs a recorded left press and the element under it. Both are cleared in
                // the finally block below after each attempt, so a failed attempt is not retried
                // until the next press.
                if (null == this.lastMouseLeftButtonDownPosition ||
                    null == this.primaryDraggedItem ||
                    null == this.selectedItems)
                {
                    return;
                }

                // The flag stays true while DoDragDropGlobalMenu runs, so moves reported during
                // the drag return here instead of starting a second one.
                if (this.isStartedDragDrop)
                {
                    return;
                }

                //---------------------------
                // ドラッグを開始するか判定
                //---------------------------
                this.nowMousePoint = e.GetPosition(this.ScrollContentPresenter);

                // Distances are measured in ScrollContentPresenter coordinates from the press
                // point. The drag starts once either axis reaches the system minimum. Example:
                // with minimums of 4, a move of 3 right and 5 down starts it, while 3 and 3 does
                // not.
                double diffX = Math.Abs(this.nowMousePoint.X - this.lastMouseLeftButtonDownPosition.Value.X);
                double diffY = Math.Abs(this.nowMousePoint.Y - this.lastMouseLeftButtonDownPosition.Value.Y);

                if (diffX < SystemParameters.MinimumHorizontalDragDistance &&
                    diffY < SystemParameters.MinimumVerticalDragDistance)
                {
                    return;
                }

                //---------------------------
                // 選択状態の取捨選択を行う
                //---------------------------
                if (null != this.currentMouseDownItem)
                {
                    // A pending press is resolved as the drag starts. If that face is being
                    // renamed, the editor closes and the method returns before the try, so the
                    // anchors survive and the next move tries again. Otherwise UpdateSelectedItems
                    // runs with isMouseMove true. That changes the selection only when Ctrl was
                    // held, so a plain press on a selected face keeps the whole selection for the
                    // drag.
                    FaceDataViewModel targetItem = this.currentMouseDownItem.Item1;
                    bool isDownCtrl = this.currentMouseDownItem.Item2;

                    if ((null != targetItem) && targetItem.IsEditing)
                    {
                        targetItem.IsEditing = false;

                        return;
                    }

                    this.UpdateSelectedItems(targetItem, false, isDownCtrl, false, true);
                    this.currentMouseDownItem = null;
                }

                //---------------------------
                // ドラッグ開始
                //---------------------------
                IDataObject dragDropData = null;

                // From here on, the finally block runs even on early returns. It raises
                // AfterDragCommand with dragDropData (null if no parameter was built), clears the
                // press point and primary element, and resets isStartedDragDrop.
                try
                {
                    // ドラッグ & ドロップを始める直前にデータを更新させたい場合のコマンド実行タイミング
                    DelegateCommand.RaiseExecuteCommand(this.PrepareDragCommand, null);

                    // ドラッグを検知した際のアイテムを取得する
                    FrameworkElement targetItem = ControlUtilities.GetFrameworkElementFromPoint(this.ScrollContentPresenter, this.nowMousePoint);

                    // ドラッグを検知した際のアイテムを取得できない場合は抜ける
                    if ((null == targetItem) || (null == targetItem.DataContext))
                    {
                        return;
                    }

                    // If the pointer is over a different element than at the press, the drag goes
                    // on only when both elements sit inside the same ListViewItem. Moving across
                    // to another thumbnail therefore starts no drag.
                    if (targetItem != this.primaryDraggedItem)
                    {
                        if (null == this.primaryDraggedItem)
                        {
                            return;
                        }

                        ListViewItem targetItemParent = ControlUtilities.FindParentFrameworkElement<ListViewItem>(targetItem);
                        ListViewItem primaryDraggedItemParent = ControlUtilities.FindParentFrameworkElement<ListViewItem>(this.primaryDraggedItem);

                        // ドラッグを検知した際のアイテムがNullならば、処理終了
                        if ((null == targetItemParent) || (null == primaryDraggedItemParent))
                        {
                            return;
                        }

                        // ドラッグを検知したアイテムが主犯ではない場合は、
                        // 同じ登録者内で離れた位置にある登録者人物集は
                        // ドラッグ対象ではないので、処理終了
                        if (targetItemParent != primaryDraggedItemParent)
                        {
                            return;
                        }
                    }

                    // ラバーバンドドラッグで選択した全アイテムのViewModelを取得
                    IList items = new List<object>();
                    bool isNeededDrag_ClickItem = false;

                    // Each selected face is collected, in selectedItems order, as the drag
                    // payload. If any selected face is still being edited, its editor is closed
                    // and the drag is abandoned. The face under the pointer must also be one of
                    // the selected faces.
                    foreach (object tmp in this.selectedItems)
                    {
                        FaceDataViewModel item = tmp as FaceDataViewModel;

                        if (null == item)
                        {
                            continue;
                        }
                        
                        // 編集中ならドラッグ終了
                        if (item.IsEditing)
                        {
                            item.IsEditing = false;
                            item.IsOpen = false;

                            return;
                        }

                        // クリックしたアイテムがドラッグ対象であるかチェックを行う
                        if (item == targetItem.DataContext)
                        {
                            isNeededDrag_ClickItem = true;
                        }

                        items.Add(item);
                    }

                    // クリックしたアイテムがドラッグ対象でなければ戻る
                    if (false == isNeededDrag_ClickItem)
                    {
                        return;
                    }

                    //--------------------------------
                    // ドラッグ & ドロップ パラメータ作成
                    //--------------------------------
                    dragDropData = PersonThumbnailGroupViewer.CreateDragDropCommandParameter(items, targetItem.DataContext, CursorInfoHelper.GetCursorPosition());

                    // PreviewDragCommand can veto the drag through CanExecute; otherwise it
                    // executes with the same parameter. That parameter holds the selected faces,
                    // the face under the pointer and the current cursor position.
                    if (false == DelegateCommand.RaiseCanExecuteCommand(this.PreviewDragCommand, dragDropData))
                    {
                        return;
                    }

                    DelegateCommand.RaiseExecuteCommand(this.PreviewDragCommand, dragDropData);

                    //--------------------------------
                    // ドラッグ & ドロップ 開始
                    //--------------------------------
                    DragDropEffects dde = DragDropEffects.None;

                    // The platform drag starts only when DragDropData is set on this viewer. Its
                    // view name and parameter supply the path list and id array for the
                    // global-menu parameter, which offers Copy by default and allows Copy or Move.
                    // Without DragDropData, dde stays None.
                    if (null != this.DragDropData)
                    {
                        string fromViewName = this.DragDropData.GetData(CommonDefine.DragSourceDataViewName) as string;
                        IDataObject param = this.DragDropData.GetData(CommonDefine.DragSourceDataParam) as IDataObject;

                        IList<string> pathlist = param.GetData(CommonDefine.DragSourceDataParamPathList) as IList<string>;
                        IList<int> tagMapIds = param.GetData(CommonDefine.DragSourceDataParamIdList) as int[];

                        Dictionary<string, object> globalMenuParam = new Dictionary<string, object>();
                        globalMenuParam.Add(CommonDefine.DragSourceDataParamPathList, pathlist);
                        globalMenuParam.Add(CommonDefine.DragSourceDataParamIdList, tagMapIds);

                        // グローバルメニュー用のパラメータを作成する
                        IDataObject globalMenuParameter = DragDropEx.CreateGlobalMenuParameter("Person", fromViewName, DragDropEffects.Copy, DragDropEffects.Copy | DragDropEffects.Move, globalMenuParam);

                        this.isStartedDragDrop = true;
                        // DoDragDropGlobalMenu returns the final effect, which is stored in
                        // dragDropData as DragDropResult before AfterDragCommand receives it.
                        dde = DragDropEx.DoDragDropGlobalMenu(PersonAddOnMain.IBaseUnitController, this, globalMenuParameter);
                    }

                    dragDropData.SetData("DragDropResult", dde);
                }
                finally
                {
                    if (DelegateCommand.RaiseCanExecuteCommand(this.AfterDragCommand, dragDropData))
                    {
                        DelegateCommand.RaiseExecuteCommand(this.AfterDragCommand, dragDropData);
                    }

                    // ドラッグ & ドロップを終了する
                    this.lastMouseLeftButtonDownPosition = null;
                    this.primaryDraggedItem = null;
                    this.isStartedDragDrop = false;

                    // Forces CanExecute of commands to be re-evaluated once the drag attempt has
                    // finished.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// OnQueryContinueDrag
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">QueryContinueDragEventArgsのデータ</param>
        protected override void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            try
            {
                // The base logic runs first. Continue and Drop both raise DraggingCommand with a
                // parameter that carries only the cursor position; other actions such as Cancel
                // raise nothing.
                base.OnQueryContinueDrag(sender, e);

                IDataObject dragDropData = PersonThumbnailGroupViewer.CreateDragDropCommandParameter(null, null, CursorInfoHelper.GetCursorPosition());

                switch (e.Action)
                {
                    case DragAction.Continue:
                        if (false == DelegateCommand.RaiseCanExecuteCommand(this.DraggingCommand, dragDropData))
                        {
                            return;
                        }

                        DelegateCommand.RaiseExecuteCommand(this.DraggingCommand, dragDropData);

                        break;

                    case DragAction.Drop:
                        if (false == DelegateCommand.RaiseCanExecuteCommand(this.DraggingCommand, dragDropData))
                        {
                            return;
                        }

                        DelegateCommand.RaiseExecuteCommand(this.DraggingCommand, dragDropData);

                        break;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// PreviewMouseUp
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">MouseButtonEventArgs</param>
        protected override void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // ラバーバンドドラッグ終了処理
                if (this.IsBeginDraggingSelection)
                {
                    // Ending a rubber band: if the band never became active (no adorner, or
                    // IsSelecting false), nothing changes beyond the clear done on mouse down.
                    // Otherwise a final non-highlight pass commits the selection and mouse capture
                    // is released. In both cases the finally block ends the band state, and the
                    // method returns without looking at a pending press.
                    try
                    {
                        SelectionAdorner selectedAdorner = CommonListBoxGroupViewer.GetSelectionAdorner(this.ScrollContentPresenter);

                        if ((null == selectedAdorner) ||
                            (false == selectedAdorner.IsSelecting))
                        {
                            return;
                        }

                        this.UpdateDraggingSelection(false);

                        Mouse.Capture(null);

                        return;
                    }
                    finally
                    {
                        this.FinishDraggingSelection();
                    }
                }

                // pointdownしていない場合は通過しない
                if (null == this.currentMouseDownItem)
                {
                    return;
                }

                // The pending press is applied with isKeepSelect false. Example: with three faces
                // selected, a plain click on one of them was only stored on mouse down; here the
                // other two are cleared and that face alone stays selected. With Ctrl held, the
                // face is removed from the selection instead.
                FaceDataViewModel targetItem = this.currentMouseDownItem.Item1;
                bool isDownCtrl = this.currentMouseDownItem.Item2;

                this.UpdateSelectedItems(targetItem, false, isDownCtrl, false, false);

                this.currentMouseDownItem = null;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// PreviewMouseDoubleClick
        /// </summary>
        /// <param name="e">MouseButtonEventArgs</param>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                // Only left double clicks count. A double click on a thumbnail first reduces the
                // selection to that face, then raises PreviewMouseDoubleClickCommand. Its
                // CanExecute receives the container, while Execute receives null.
                if ((null == e) || (MouseButtonState.Pressed != e.LeftButton))
                {
                    return;
                }

                DependencyObject obj = e.OriginalSource as DependencyObject;

                CommonThumbnailListViewItem listViewItem = this.GetThumbnailListViewItem(obj);

                if (null != listViewItem)
                {
                    FaceDataViewModel targetItem = listViewItem.DataContext as FaceDataViewModel;

                    // A container without a FaceDataViewModel skips the selection step but still
                    // raises the command.
                    this.UpdateSelectedItems(targetItem, false, false, false);

                    if (DelegateCommand.RaiseCanExecuteCommand(this.PreviewMouseDoubleClickCommand, listViewItem))
                    {
                        DelegateCommand.RaiseExecuteCommand(this.PreviewMouseDoubleClickCommand, null);
                    }
                }
                else
                {
                    // 名称テキストボックスとスクロールバーの通常の部分ではなかった場合はDoubleClickCommandを実行する
                    TextBox tb = ElementTreeUtilities.FindAncestor<TextBox>(e.OriginalSource as DependencyObject);
                    ScrollBar sb = ElementTreeUtilities.FindAncestor<ScrollBar>(e.OriginalSource as DependencyObject);

                    // A double click on the background raises the same command with a null
                    // container, unless it landed in a name text box or a scroll bar.
                    if ((null == tb) && (null == sb))
                    {
                        if (DelegateCommand.RaiseCanExecuteCommand(this.PreviewMouseDoubleClickCommand, listViewItem))
                        {
                            DelegateCommand.RaiseExecuteCommand(this.PreviewMouseDoubleClickCommand, null);
                        }
                    }
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// マウスホイールが回されたときのイベント処理を行います。
        /// </summary>
        /// <param name="sender">送信元のオブジェクト</param>
        /// <param name="e">マウスホイールイベント引数</param>
        protected override void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Any wheel turn commits an open primary-face rename, keeping the typed name. The
            // wheel event itself is not marked handled, so scrolling proceeds.
            try
            {
                // 画面がスクロールのため編集中主顔名前を確定する
                this.CommitEditPrimaryFaceName();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        #endregion

        #region 画面操作関連
        /// <summary>
        /// スクロール移動
        /// </summary>
        /// <param name="currentPosition">マウスの現在位置</param>
        private void MoveScrollLine(Point currentPosition)
        {
            //---------------------------
            // リストにマウスが乗っていなかったら処理を抜ける
            //---------------------------
            IScrollInfo list = ElementTreeUtilities.FindVisualChild<Panel>(this.ScrollContentPresenter) as IScrollInfo;

            // The panel inside the presenter must implement IScrollInfo; otherwise nothing
            // scrolls.
            if (null == list)
            {
                return;
            }

            //---------------------------
            // 縦スクロール
            //---------------------------
            if (currentPosition.Y > list.ViewportHeight)
            {
                // currentPosition is in presenter coordinates, and a point past a viewport edge
                // scrolls one line toward it, on each axis separately. Example: with a viewport
                // 400 high, Y 430 scrolls one line down and Y -5 one line up.
                list.LineDown();
            }
            else if (currentPosition.Y < 0)
            {
                list.LineUp();
            }

            //---------------------------
            // 横スクロール
            //---------------------------
            if (currentPosition.X > list.ViewportWidth)
            {
                list.LineRight();
            }
            else if (currentPosition.X < 0)
            {
                list.LineLeft();
            }
        }

        /// <summary>
        /// 親の中からリスト化されたアイテムをクリアする
        /// <remarks>
        /// 人物をクリックしているのに、自身リストのみではなく親のリスト全てのItemをクリアしている
        /// 登録済みと最近追加された人物の他所から選択したアイテムをクリアする
        /// </remarks>
        /// </summary>
        protected override void ClearSelectionAll()
        {
            // Clearing is skipped when there is no dragItem. It is also skipped while the current
            // person's primary face is being renamed, so the selection stays put with the editor
            // open.
            if (null == this.dragItem)
            {
                return;
            }

            RegisteredPersonGroupViewController controller = this.dragItem.DataContext as RegisteredPersonGroupViewController;

            if ((null != controller) && (null != controller.CurrentPersonDataViewModel) &&
                (null != controller.CurrentPersonDataViewModel.PrimaryFaceDataViewModel) &&
                controller.CurrentPersonDataViewModel.PrimaryFaceDataViewModel.IsEditing)
            {
                return;
            }

            base.ClearSelectionAll();
        }

        /// <summary>
        /// 背景Thumbnailクリック有無の判定を行います。
        /// </summary>
        /// <param name="obj">指定オブジェクト</param>
        /// <returns> チェック結果</returns>
        private bool CheckBackgroundClick(DependencyObject obj)
        {
            // 名称テキストボックスの通常の部分をクリックした場合は処理を抜ける
            TextBox tb = ElementTreeUtilities.FindAncestor<TextBox>(obj);

            // A press counts as a background click unless it lies inside a TextBox or ScrollBar,
            // found by walking up from the source element.
            if (null != tb)
            {
                return false;
            }

            // スクロールバーの通常の部分をクリックした場合は処理を抜ける
            ScrollBar sb = ElementTreeUtilities.FindAncestor<ScrollBar>(obj);

            if (null != sb)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 背景Thumbnailクリック有無の判定を行います。
        /// </summary>
        /// <param name="point">座標</param>
        /// <returns> チェック結果</returns>
        private bool CheckBackgroundClick(Point point)
        {
            // 名称テキストボックスの通常の部分をクリックした場合は処理を抜ける
            TextBox tb = this.GetElementFromPosition<TextBox>(point);

            // The same test as the overload above, done by hit-testing point for presses forwarded
            // from the popup.
            if (null != tb)
            {
                return false;
            }

            // スクロールバーの通常の部分をクリックした場合は処理を抜ける
            ScrollBar sb = this.GetElementFromPosition<ScrollBar>(point);

            if (null != sb)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 選択されたアイテムを更新します。
        /// </summary>
        /// <param name="targetItem">対象アイテム</param>
        /// <param name="isDownShift">Shiftキー情報</param>
        /// <param name="isDownCtrl">Ctrlキー情報</param>
        /// <param name="isKeepSelect">選択を保持するかどうか</param>
        /// <param name="isMouseMove">マウスの移動によって呼ばれたか</param>
        /// <param name="isKeyDown">矢印キーで呼ばれたか</param>
        private void UpdateSelectedItems(FaceDataViewModel targetItem, bool isDownShift, bool isDownCtrl, bool isKeepSelect, bool isMouseMove = false, bool isKeyDown = false)
        {
            // Shared by clicks, drag start, mouse up, double clicks and arrow keys. A null face
            // does nothing. Otherwise the face gets focus, the selection changes as the flags
            // dictate, and the face becomes SelectedItem and is passed to MoveFocusedItem.
            if (null == targetItem)
            {
                return;
            }

            if (false == targetItem.IsFocused)
            {
                targetItem.IsFocused = true;
            }

            // For mouse input, Shift overrides Ctrl, so Ctrl+Shift+click selects a plain range.
            // Keyboard moves keep both flags, so Ctrl+Shift+arrow extends a range and keeps
            // earlier selections.
            if (false == isKeyDown)
            {
                if (isDownShift)
                {
                    if (isDownCtrl)
                    {
                        isDownCtrl = false;
                    }
                }
            }

            // Outside a drag start, the selection changes unless Ctrl is down, Shift is up and
            // isKeepSelect is set; at drag start it changes only when Ctrl is held. Example:
            // Ctrl+Right arrives with Shift false, Ctrl true and keep true, so only focus and
            // SelectedItem move.
            if ((!isMouseMove && (isDownShift || !isDownCtrl || !isKeepSelect)) ||
                (isMouseMove && isDownCtrl))
            {
                if (isDownShift)
                {
                    this.UpdateSelectionWithContinuous(targetItem, isDownCtrl);
                }
                else
                {
                    this.UpdateSelectionWithIntermittent(targetItem, isDownCtrl, isKeepSelect);
                }

                // Reassigning SelectedItems publishes the current list, which may be a new
                // instance after a Shift range.
                this.SelectedItems = this.selectedItems;
            }

            // Shift moves leave lastSelectedItem alone as the range anchor, so repeated
            // Shift+clicks all measure from the same starting face.
            if (!isDownShift)
            {
                this.lastSelectedItem = targetItem;
            }

            this.SelectedItem = targetItem;

            this.MoveFocusedItem(targetItem);
        }

        /// <summary>
        /// 非連続の選択状態を更新します。
        /// </summary>
        /// <param name="targetItem">対象アイテム</param>
        /// <param name="isDownCtrl">Ctrlキー情報</param>
        /// <param name="isKeepSelect">選択を保持するかどうか</param>
        private void UpdateSelectionWithIntermittent(FaceDataViewModel targetItem, bool isDownCtrl, bool isKeepSelect)
        {
            // クリックしたアイテムは選ばれているか
            bool isSelectedAlready = this.selectedItems.Contains(targetItem);

            // 選択状態で選択してても変更なしで戻るようにしてみた
            if ((isSelectedAlready && (1 == this.selectedItems.Count) && !isDownCtrl) ||
                (isSelectedAlready && isKeepSelect))
            {
                // Nothing changes when the face is already the only selection and Ctrl is up, or
                // when it is already selected and isKeepSelect is set. For example, a right press
                // on one of several selected faces leaves them all selected.
                return;
            }

            // ドラッグ時にドラッグ対象の元に戻ってしまうので、ドラッグ開始時ならここでクリアするのはパスする
            if (false == isDownCtrl)
            {
                // Without Ctrl, every other face's IsSelected is turned off first, leaving the
                // target's flag for the toggle below.
                foreach (object item in this.selectedItems)
                {
                    FaceDataViewModel targetItemViewModel = item as FaceDataViewModel;

                    if ((null != targetItemViewModel) && (targetItemViewModel != targetItem))
                    {
                        targetItemViewModel.IsSelected = false;
                    }
                }
            }

            // 反転動作は関係なく強制的に選択されるように
            // 変更： 選択状態で Ctrlを押しながら行うと解除
            bool toggleSelect = true;

            // The face ends up selected unless it was already selected and Ctrl is held without
            // isKeepSelect; in that case it is deselected. Example: Ctrl+click on one of three
            // selected faces removes only that face, while a plain click keeps it and drops the
            // other two.
            if (targetItem.IsSelected)
            {
                if (isDownCtrl && !isKeepSelect)
                {
                    toggleSelect = false;
                }
            }

            targetItem.IsSelected = toggleSelect;

            // selectedItems follows the flags. With Ctrl, selecting appends the face and
            // deselecting removes it. Without Ctrl, the list is reset to the face alone.
            if (toggleSelect)
            {
                if (!isDownCtrl)
                {
                    this.selectedItems.Clear();
                }

                this.selectedItems.Add(targetItem);
            }
            else if (!isDownCtrl)
            {
                this.selectedItems.Clear();
            }
            else
            {
                this.selectedItems.Remove(targetItem);
            }

            // The target becomes the anchor for a later Shift range.
            this.lastSelectedItem = targetItem;
        }

        /// <summary>
        /// 連続の選択状態を更新します。
        /// </summary>
        /// <param name="currentItem">対象アイテム</param>
        /// <param name="isDownCtrl">Ctrlキー情報</param>
        private void UpdateSelectionWithContinuous(FaceDataViewModel currentItem, bool isDownCtrl)
        {
            // 登録済み人物リストが取得できない場合は意味不明な動作にならないよう、処理終了する
            RegisteredPersonGroupViewController controller = this.DataContext as RegisteredPersonGroupViewController;

            // Shift ranges are computed on the controller's PersonDataViewModelList, so a missing
            // controller is an error rather than a silent no-op.
            if (null == controller)
            {
                throw new InvalidOperationException("DataContext is not RegisteredPersonGroupViewController.");
            }

            // 選択済みのインデックスを取得する（取得できない場合+1はズレるのでそもそも処理を進めない）
            int lastSelectedItemIndex = 0;

            // With no anchor, the range starts at index 0, so the first Shift+click selects from
            // the first person up to the clicked one. An anchor that is not a face, or whose
            // person is no longer in the list, leaves the selection as it is.
            if (null != this.lastSelectedItem)
            {
                FaceDataViewModel lastSelectedFaceDataViewModel = this.lastSelectedItem as FaceDataViewModel;

                if (null == lastSelectedFaceDataViewModel)
                {
                    return;
                }

                lastSelectedItemIndex = controller.PersonDataViewModelList.IndexOf(lastSelectedFaceDataViewModel.PersonDataViewModel);

                if (-1 == lastSelectedItemIndex)
                {
                    return;
                }
            }

            // 現在選択位置のインデックスを取得する（取得できない場合+1はズレるのでそもそも処理を進めない）
            int currentItemIndex = controller.PersonDataViewModelList.IndexOf(currentItem.PersonDataViewModel);

            if (-1 == currentItemIndex)
            {
                return;
            }

            // 先頭、末尾のインデックス取得
            int itemMinIndex = 0;
            int itemMaxIndex = 0;

            // The bounds are ordered so the range works in either direction. Example: anchor at 5
            // and click at 2 give indices 2 to 5 inclusive.
            if (lastSelectedItemIndex < currentItemIndex)
            {
                itemMinIndex = lastSelectedItemIndex;
                itemMaxIndex = currentItemIndex;
            }
            else
            {
                itemMinIndex = currentItemIndex;
                itemMaxIndex = lastSelectedItemIndex;
            }

            // 先頭から末尾の同一リスト（ソース先）として見立てる
            List<PersonDataViewModel> rangeItems = new List<PersonDataViewModel>();

            for (int i = itemMinIndex; i <= itemMaxIndex; i++)
            {
                rangeItems.Add(controller.PersonDataViewModelList[i]);
            }

            // 適当リスト（ターゲットリスト）
            IList<FaceDataViewModel> newSelectedFaceDataViewModelList = new List<FaceDataViewModel>();

            // 先頭から末尾間で選択状態を更新し、
            // ターゲットリストを作成する
            bool isSelected = false;

            // Each person is revisited. People in the range are selected. People outside it stay
            // selected only when Ctrl is down and their primary face was already in selectedItems.
            // All others are cleared. The list rebuilt in list order then replaces selectedItems
            // as a new instance.
            foreach (PersonDataViewModel targetItem in controller.PersonDataViewModelList)
            {
                // 対象アイテムの選択状態フラグを初期化
                isSelected = false;

                // ターゲットリストに対象アイテムが存在するなら選択状態
                if (rangeItems.Contains(targetItem))
                {
                    isSelected = true;
                }

                // ターゲットリストに存在しなくても Ctrlキー押下かつ、選択状態だったら選択
                else if (this.selectedItems.Contains(targetItem.PrimaryFaceDataViewModel))
                {
                    if (isDownCtrl)
                    {
                        isSelected = true;
                    }
                }

                targetItem.PrimaryFaceDataViewModel.IsSelected = isSelected;

                if (isSelected)
                {
                    newSelectedFaceDataViewModelList.Add(targetItem.PrimaryFaceDataViewModel);
                }
            }

            // 選択状態のリストを更新
            this.selectedItems = newSelectedFaceDataViewModelList as IList;
        }

        /// <summary>
        /// 移動したアイテムでフォーカスを更新します。
        /// </summary>
        /// <param name="targetItem">対象アイテム</param>
        private void MoveFocusedItem(FaceDataViewModel targetItem)
        {
            if (null == targetItem)
            {
                return;
            }

            if (false == targetItem.IsFocused)
            {
                targetItem.IsFocused = true;
            }

            // The face's list box is found by person id. If a container for the face is found in
            // it, that container goes to the MoveScrollLine overload that takes a container, not
            // the point-based one above.
            RegisteredPersonGroupViewListBox targetListBox = this.GetThumbnailListBox(targetItem.PersonDataViewModel) as RegisteredPersonGroupViewListBox;

            if (null != targetListBox)
            {
                // フォーカスを変更
                CommonThumbnailListViewItem lvi = RegisteredPersonGroupListBoxGroupViewer.GetThumbnailListViewItem(targetListBox, targetItem);

                if (null != lvi)
                {
                    this.MoveScrollLine(lvi);
                }
            }
        }

        /// <summary>
        /// 指定アイテムの ThumbnailListBox を取得する
        /// </summary>
        /// <param name="targetPerson">対象とする人物</param>
        /// <returns>指定アイテムの ThumbnailListBox を返す</returns>
        internal override CommonThumbnailListBox GetThumbnailListBox(PersonDataViewModel targetPerson)
        {
            // A null person returns null.
            if (null == targetPerson)
            {
                return null;
            }

            RegisteredPersonGroupViewListBox targetListBox = null;

            // Each group in the panel is searched by PersonId. The inner loop stops at a match but
            // the outer loop continues, so if the id appears in more than one group, the last such
            // list box is returned.
            foreach (UIElement item in this.ListBoxGroupViewerItemsPanel.Children)
            {
                RegisteredPersonGroupViewListBox listbox = ElementTreeUtilities.FindVisualChild<RegisteredPersonGroupViewListBox>(item);

                if (null != listbox)
                {
                    RegisteredPersonGroupViewModel registeredPersonGroupViewModel = listbox.DataContext as RegisteredPersonGroupViewModel;

                    foreach (PersonDataViewModel person in registeredPersonGroupViewModel.PersonDataViewModelList)
                    {
                        if (person.PersonId == targetPerson.PersonId)
                        {
                            targetListBox = listbox;

                            break;
                        }
                    }
                }
            }

            return targetListBox;
        }

        /// <summary>
        /// オブジェクトのビジュアルツリーからThumbnailListViewItem を取得する
        /// </summary>
        /// <param name="obj">対象とするオブジェクト</param>
        /// <returns>ThumbnailListViewItem を返す</returns>
        private CommonThumbnailListViewItem GetThumbnailListViewItem(DependencyObject obj)
        {
            // Walks up from the element, so a press anywhere inside a thumbnail container finds
            // that container; returns null when there is none.
            return ElementTreeUtilities.FindAncestor<CommonThumbnailListViewItem>(obj);
        }

        /// <summary>
        /// 指定座標の要素から ThumbnailListViewItem を探す
        /// </summary>
        /// <param name="point">GroupViewer
        /// コンテンツ上の現在のマウス座標</param>
        /// <returns>ThumbnailListViewItem を返す</returns>
        private CommonThumbnailListViewItem GetThumbnailListViewItem(Point point)
        {
            // Hit-tests point instead of walking up, for presses whose source is in the popup.
            return this.GetElementFromPosition<CommonThumbnailListViewItem>(point);
        }

        /// <summary>
        /// ラバーバンドドラッグの領域、選択アイテムの更新を行います。
        /// </summary>
        /// <param name="highlightOnly">選択ステータスのみ更新するかどうかのフラグ</param>
        private void UpdateDraggingSelection(bool highlightOnly)
        {
            // ドラッグで表示されている矩形
            SelectionAdorner targetAdorner = CommonListBoxGroupViewer.GetSelectionAdorner(this.ScrollContentPresenter);

            // Runs on each mouse move with highlightOnly true, and once more on mouse up with
            // false. Without the adorner or a started band it does nothing.
            if (null == targetAdorner)
            {
                return;
            }

            if (false == this.IsBeginDraggingSelection)
            {
                return;
            }

            Point startPosition = CommonListBoxGroupViewer.GetStartPosition(this.ScrollContentPresenter);

            Point endPosition = Mouse.GetPosition(this.ScrollContentPresenter);

            // endPosition is in presenter coordinates; a pointer above the top edge is clamped to
            // Y 0.
            if (endPosition.Y < 0)
            {
                endPosition.Y = 0.0;
            }

            // The band becomes active only once the pointer moves beyond the system drag distance
            // from the start point. At that moment the presenter captures the mouse, and mouse up
            // releases the capture after the final pass.
            if (false == targetAdorner.IsSelecting)
            {
                double diffX = Math.Abs(startPosition.X - endPosition.X);
                double diffY = Math.Abs(startPosition.Y - endPosition.Y);

                if ((diffX > SystemParameters.MinimumHorizontalDragDistance) ||
                    (diffY > SystemParameters.MinimumVerticalDragDistance))
                {
                    // ラバーバンドドラッグ開始
                    targetAdorner.IsSelecting = true;

                    Mouse.Capture(this.ScrollContentPresenter);
                }
            }
            else
            {
                // ラバーバンドドラッグ実行
                Point startScrollbarPosition = CommonListBoxGroupViewer.GetStartScrollBarPosition(this.ScrollContentPresenter);

                Point currentScrollbarPosition = this.GetScrollbarPosition();

                if (currentScrollbarPosition.Y < 0)
                {
                    currentScrollbarPosition.Y = 0.0;
                }

                // The start point was recorded in presenter coordinates together with the scroll
                // position. Shifting it by the start scroll minus the current scroll keeps the
                // drawn band anchored to the content. Example: start Y 50 at scroll 0, now
                // scrolled to 120, draws the band from Y -70.
                Vector diffScrollbarPosition = Point.Subtract(startScrollbarPosition, currentScrollbarPosition);

                // 座標を現在位置に転送
                targetAdorner.StartPosition = Point.Add(startPosition, diffScrollbarPosition);
                targetAdorner.EndPosition = endPosition;

                // スクロール移動
                this.MoveScrollLine(endPosition);

                // 縦スクロールしているので考慮
                RegisteredPersonGroupViewListBox currentListBox = this.GetPointToListBox(endPosition) as RegisteredPersonGroupViewListBox;

                // Only the list box under the pointer, found by GetPointToListBox, takes part in a
                // pass. If there is none, the pass stops before any selection change.
                if (null == currentListBox)
                {
                    return;
                }

                currentListBox.UpdateChildBounds(this, currentScrollbarPosition);

                // 選択エリア更新
                RegisteredPersonGroupViewModel registeredPersonGroupViewModel = currentListBox.DataContext as RegisteredPersonGroupViewModel;

                if (null == registeredPersonGroupViewModel)
                {
                    return;
                }

                // Before the list box updates, the people in its group whose primary face is
                // currently selected are captured. The committing pass rebuilds selectedItems from
                // those that are still selected afterwards.
                this.draggingPersonDataViewModels.Clear();

                foreach (PersonDataViewModel item in registeredPersonGroupViewModel.PersonDataViewModelList)
                {
                    if (item.PrimaryFaceDataViewModel.IsSelected)
                    {
                        this.draggingPersonDataViewModels.Add(item);
                    }
                }

                // Both points are converted to content coordinates by adding the scroll offset in
                // effect when each was taken; these are the band edges passed to UpdateSelection.
                // Example: start Y 50 at start scroll 0 stays 50, and end Y 300 at scroll 120
                // becomes 420.
                Vector diffScrollbarHeight = new Vector(0.0, startScrollbarPosition.Y);
                Vector currentScrollbarHeight = new Vector(0.0, currentScrollbarPosition.Y);

                startPosition = Point.Add(startPosition, diffScrollbarHeight);
                endPosition = Point.Add(endPosition, currentScrollbarHeight);

                currentListBox.UpdateSelection(this, startPosition, endPosition, currentScrollbarPosition, highlightOnly);

                // On the committing pass, the new selection is published and the scratch list
                // emptied. The first selected person in group order becomes SelectedItem, gets
                // focus and becomes the Shift anchor.
                if (false == highlightOnly)
                {
                    FaceDataViewModel lastSelectedItem = this.UpdateDraggingSelectedItems();

                    this.draggingPersonDataViewModels.Clear();

                    if (null != lastSelectedItem)
                    {
                        // 最後に選択状態でドラッグしていたアイテムにフォーカスを移動
                        this.SetFocusLastSelectedItem(lastSelectedItem.PersonDataViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// ドラッグで取得した選択アイテムの更新を行います。
        /// </summary>
        /// <returns>最後に選択したアイテムを返す</returns>
        private FaceDataViewModel UpdateDraggingSelectedItems()
        {
            // selectedItems is cleared in place and refilled only from the scratch list, so after
            // a band it holds just the faces of the list box under the pointer.
            this.selectedItems.Clear();

            FaceDataViewModel lastSelectedItem = null;

            foreach (PersonDataViewModel item in this.draggingPersonDataViewModels)
            {
                if (item.PrimaryFaceDataViewModel.IsSelected)
                {
                    this.selectedItems.Add(item.PrimaryFaceDataViewModel);

                    if (null == lastSelectedItem)
                    {
                        lastSelectedItem = item.PrimaryFaceDataViewModel;
                    }
                }
            }

            this.SelectedItems = this.selectedItems;

            return lastSelectedItem;
        }

        /// <summary>
        /// 指定した PersonDataViewModel にフォーカスを移動します。
        /// </summary>
        /// <param name="lastSelectedItem">最後に選択したPersonDataViewModel</param>
        private void SetFocusLastSelectedItem(PersonDataViewModel lastSelectedItem)
        {
            if (null == lastSelectedItem)
            {
                return;
            }

            // The person becomes SelectedItem, and its primary face gets focus and becomes
            // lastSelectedItem, the anchor for a later Shift range.
            this.SelectedItem = lastSelectedItem;

            lastSelectedItem.PrimaryFaceDataViewModel.IsFocused = true;

            this.lastSelectedItem = lastSelectedItem.PrimaryFaceDataViewModel;
        }

        #endregion

        #region キー操作関連

        /// <summary>
        /// カーソル移動を行います。
        /// </summary>
        /// <param name="modifiers">ShiftキーやCtrlなどの修飾キー</param>
        /// <param name="arrowKey">方向キー</param>
        private void MoveSelectedItem(ModifierKeys modifiers, Key arrowKey)
        {
            bool isDowncontrol = false;

            // コントローラの取り出し
            RegisteredPersonGroupViewController controller = this.DataContext as RegisteredPersonGroupViewController;

            if (null == controller)
            {
                throw new InvalidOperationException("DataContext is not RegisteredPersonGroupViewController.");
            }

            // フォーカスを取得しているアイテムを取得
            PersonDataViewModel targetItem = null;

            // The cursor is the first person whose primary face has IsFocused. If none has focus,
            // the key does nothing.
            foreach (PersonDataViewModel item in controller.PersonDataViewModelList)
            {
                if (item.PrimaryFaceDataViewModel.IsFocused)
                {
                    targetItem = item;
                    break;
                }
            }

            if (null == targetItem)
            {
                return;
            }

            // 現在位置取得
            int currentItemIndex = controller.PersonDataViewModelList.IndexOf(targetItem);

            // Shift is stored in the isDownShift field rather than a local, so its value stays set
            // after this call.
            this.isDownShift = ((int)ModifierKeys.Shift & (int)modifiers) > 0;
            isDowncontrol = ((int)ModifierKeys.Control & (int)modifiers) > 0;

            PersonDataViewModel itemViewModel = null;

            // 算出
            if (Key.Up == arrowKey)
            {
                // 上
                itemViewModel = this.GetUpNextItem(controller, currentItemIndex);
            }
            else if (Key.Down == arrowKey)
            {
                // 下
                itemViewModel = this.GetDownNextItem(controller, currentItemIndex);
            }
            else if (Key.Right == arrowKey)
            {
                // 右
                itemViewModel = this.GetRightNextItem(controller.PersonDataViewModelList, currentItemIndex);
            }
            else if (Key.Left == arrowKey)
            {
                // 左
                itemViewModel = this.GetLeftNextItem(controller.PersonDataViewModelList, currentItemIndex);
            }
            else if (Key.Home == arrowKey)
            {
                // 最初
                itemViewModel = this.GetHomeNextItem(controller, currentItemIndex);
            }
            else if (Key.End == arrowKey)
            {
                // 最後
                itemViewModel = this.GetEndNextItem(controller, currentItemIndex);
            }
            else
            {
                // 想定外の入力では処理を抜ける
                return;
            }

            bool isKeepSelect = false;

            // Either modifier keeps the existing selection. Example: Shift+Right from index 3 with
            // the anchor at 1 selects 1 to 4 as a range. Plain Right from 3 selects 4 alone.
            // Ctrl+Right only moves focus and SelectedItem to 4.
            if (this.isDownShift || isDowncontrol)
            {
                isKeepSelect = true;
            }
            else
            {
                isKeepSelect = false;
            }

            this.UpdateSelectedItems(itemViewModel.PrimaryFaceDataViewModel, this.isDownShift, isDowncontrol, isKeepSelect, false, true);
        }

        /// <summary>
        /// 選択状態を更新します。
        /// </summary>
        /// <param name="targetItem">対象アイテム</param>
        /// <param name="isKeepSelect">選択保持か</param>
        private void UpdateSelectedItems(PersonDataViewModel targetItem, bool isKeepSelect)
        {
            // This overload works on PersonDataViewModel rather than faces. It rewrites each
            // person's IsSelected through UpdateSelection, then makes the person SelectedItem and
            // focuses its primary face.
            if (null == targetItem)
            {
                return;
            }

            this.UpdateSelection(targetItem, isKeepSelect);
            this.SelectedItem = targetItem;

            targetItem.PrimaryFaceDataViewModel.IsFocused = true;
        }

        /// <summary>
        /// 選択状態を更新します。
        /// </summary>
        /// <param name="targetItem">対象アイテム</param>
        /// <param name="isKeepSelect">選択保持か</param>
        private void UpdateSelection(PersonDataViewModel targetItem, bool isKeepSelect)
        {
            // コントローラの取り出し
            RegisteredPersonGroupViewController controller = this.DataContext as RegisteredPersonGroupViewController;

            if (null == controller)
            {
                throw new InvalidOperationException("DataContext is not RegisteredPersonGroupViewController.");
            }

            IList<PersonDataViewModel> modifiedItems = new List<PersonDataViewModel>();

            // Each person is visited in list order. The target's flag is set first; when
            // isKeepSelect is false, every flag, the target's included, is then cleared. With
            // isKeepSelect true only the target is touched. selectedItems is then replaced by a
            // list of all persons, whatever their flags.
            foreach (PersonDataViewModel item in controller.PersonDataViewModelList)
            {
                if (item == targetItem)
                {
                    item.IsSelected = true;
                }

                if (false == isKeepSelect)
                {
                    item.IsSelected = false;
                }

                modifiedItems.Add(item);
            }

            this.selectedItems = modifiedItems as IList;
        }

        /// <summary>
        /// UPキー操作にて、次に選択するアイテムを取得します。
        /// </summary>
        /// <param name="controller">コントローラーのインスタンス</param>
        /// <param name="currentItemIndex">現在選択しているアイテムのインデックス</param>
        /// <returns>次に選択すべきアイテム</returns>
        private PersonDataViewModel GetUpNextItem(RegisteredPersonGroupViewController controller, int currentItemIndex)
        {
            PersonDataViewModel itemViewModel = null;

            // 1行に表示されているサムネイルの数を取得
            int numberOfDisplayedElement = controller.RegisteredPersonGroupViewModelList[0].CalculateChildrenPerRow(controller.RegisteredPersonGroupViewModelList[0].AvailableSize);

            // 1列目のサムネイルを現在選択しているかを判定
            int columnThumnail = numberOfDisplayedElement - 1;

            // The per-row count comes from the first group's layout. Indices below that count are
            // in the top row and stay put; others move up one row. Example: with 4 per row, index
            // 2 stays and index 6 goes to 2.
            if (currentItemIndex <= columnThumnail)
            {
                // 現在選択しているアイテムは1列目
                itemViewModel = controller.PersonDataViewModelList[currentItemIndex];
            }
            else
            {
                itemViewModel = this.GetNextItem(controller.PersonDataViewModelList, currentItemIndex - numberOfDisplayedElement);
            }

            return itemViewModel;
        }

        /// <summary>
        /// DOWNキー操作にて、次に選択するアイテムを取得します。
        /// </summary>
        /// <param name="controller">コントローラーのインスタンス</param>
        /// <param name="currentItemIndex">現在選択しているアイテムのインデックス</param>
        /// <returns>次に選択すべきアイテム</returns>
        private PersonDataViewModel GetDownNextItem(RegisteredPersonGroupViewController controller, int currentItemIndex)
        {
            PersonDataViewModel itemViewModel = null;

            // 1行に表示されているサムネイルの数を取得
            int numberOfDisplayedElement = controller.RegisteredPersonGroupViewModelList[0].CalculateChildrenPerRow(controller.RegisteredPersonGroupViewModelList[0].AvailableSize);

            // サムネイルの数を取得
            int indexMaxNumber = controller.RegisteredPersonGroupViewModelList[0].ThumbnailViewItemViewModels.Count;

            // 最終行のサムネイルかを判定する
            int finalRow = indexMaxNumber - numberOfDisplayedElement;

            // 最終行のサムネイルを取得
            int maxIndexInFinalRow = indexMaxNumber - (indexMaxNumber % numberOfDisplayedElement);

            // With n items (the first group's thumbnail count) and k per row, maxIndexInFinalRow
            // is the first index of a partial last row, and finalRow is n - k. Example: n 10 and k
            // 4 give 8 and 6. Indices 8 and 9 stay. Indices 6 and 7 go to the last item because no
            // item lies a full row below. Index 5 moves to 9. When n is a multiple of k, every
            // index in the last row lands on the last item.
            if (currentItemIndex >= maxIndexInFinalRow)
            {
                itemViewModel = controller.PersonDataViewModelList[currentItemIndex];
            }
            else if (currentItemIndex >= finalRow)
            {
                itemViewModel = this.GetNextItem(controller.PersonDataViewModelList, controller.PersonDataViewModelList.Count - 1);
            }
            else
            {
                itemViewModel = this.GetNextItem(controller.PersonDataViewModelList, currentItemIndex + numberOfDisplayedElement);
            }

            return itemViewModel;
        }

        /// <summary>
        /// RIGHTキー操作にて、次に選択するアイテムを取得します。
        /// </summary>
        /// <param name="personViewModelList">人物リスト</param>
        /// <param name="currentItemIndex">現在選択しているアイテムのインデックス</param>
        /// <returns>次に選択すべきアイテム</returns>
        private PersonDataViewModel GetRightNextItem(ObservableCollection<PersonDataViewModel> personViewModelList, int currentItemIndex)
        {
            PersonDataViewModel itemViewModel = null;

            // サムネイルの最後のインデックスを取得
            int numberOfLastElement = personViewModelList.Count - 1;

            // 現在選択しているアイテムが最後の要素かを判定する
            if (currentItemIndex == numberOfLastElement)
            {
                // At the last index the item itself is returned, so Right never wraps to the
                // start.
                itemViewModel = this.GetNextItem(personViewModelList, currentItemIndex);
            }
            else
            {
                itemViewModel = this.GetNextItem(personViewModelList, currentItemIndex + 1);
            }

            return itemViewModel;
        }

        /// <summary>
        /// LEFTキー操作にて、次に選択するアイテムを取得します。
        /// </summary>
        /// <param name="personViewModelList">人物リスト</param>
        /// <param name="currentItemIndex">現在選択しているアイテムのインデックス</param>
        /// <returns>次に選択すべきアイテム</returns>
        private PersonDataViewModel GetLeftNextItem(ObservableCollection<PersonDataViewModel> personViewModelList, int currentItemIndex)
        {
            PersonDataViewModel itemViewModel = null;

            // サムネイルの最初のインデックスを取得
            const int FirstNumberOfElement = 0;

            // 現在選択しているアイテムが最初の要素かを判定する
            if (currentItemIndex == FirstNumberOfElement)
            {
                // At index 0 the item itself is returned, so Left never wraps to the end.
                itemViewModel = this.GetNextItem(personViewModelList, currentItemIndex);
            }
            else
            {
                itemViewModel = this.GetNextItem(personViewModelList, currentItemIndex - 1);
            }

            return itemViewModel;
        }

        /// <summary>
        /// 次に選択するアイテムを取得します。
        /// </summary>
        /// <param name="personViewModelList">人物リスト</param>
        /// <param name="nextItemIndex">次に選択するアイテムのインデックス</param>
        /// <returns>次に選択すべきアイテム</returns>
        private PersonDataViewModel GetNextItem(ObservableCollection<PersonDataViewModel> personViewModelList, int nextItemIndex)
        {
            // Plain indexer into the collection; an index outside it throws
            // ArgumentOutOfRangeException, which the key handler wraps as VAUnknownException.
            return personViewModelList[nextItemIndex];
        }

        /// <summary>
        /// HOMEキー操作にて、次に選択するアイテムを取得します。
        /// </summary>
        /// <param name="controller">コントローラーのインスタンス</param>
        /// <param name="currentItemIndex">現在選択しているアイテムのインデックス</param>
        /// <returns>次に選択すべきアイテム</returns>
        private PersonDataViewModel GetHomeNextItem(RegisteredPersonGroupViewController controller, int currentItemIndex)
        {
            PersonDataViewModel itemViewModel = null;

            // 最初のサムネイルを取得
            const int FirstNumberOfElement = 0;
            // Home always picks index 0 and scrolls to the top; the current index is not used.
            itemViewModel = this.GetNextItem(controller.PersonDataViewModelList, FirstNumberOfElement);

            this.ScrollToTop();

            return itemViewModel;
        }

        /// <summary>
        /// ENDキー操作にて、次に選択するアイテムを取得します。
        /// </summary>
        /// <param name="controller">コントローラーのインスタンス</param>
        /// <param name="currentItemIndex">現在選択しているアイテムのインデックス</param>
        /// <returns>次に選択すべきアイテム</returns>
        private PersonDataViewModel GetEndNextItem(RegisteredPersonGroupViewController controller, int currentItemIndex)
        {
            PersonDataViewModel itemViewModel = null;

            // 最終行のサムネイルを取得
            itemViewModel = this.GetNextItem(controller.PersonDataViewModelList, controller.PersonDataViewModelList.Count - 1);

            // End picks the last person and scrolls to the bottom, again ignoring the current
            // index.
            this.ScrollToBottom();

            return itemViewModel;
        }

        /// <summary>
        /// 主顔の名前編集をキャンセルをします。
        /// </summary>
        private void CancelEditPrimaryFaceName()
        {
            RegisteredPersonGroupViewController controller = this.DataContext as RegisteredPersonGroupViewController;

            if (null == controller)
            {
                throw new InvalidOperationException("DataContext is not RegisteredPersonGroupViewController.");
            }

            PersonDataViewModel focusItem = null;

            // Only the first person in list order whose primary face is focused or selected is
            // examined; an open rename on any later person is left alone.
            foreach (PersonDataViewModel item in controller.PersonDataViewModelList)
            {
                if (item.PrimaryFaceDataViewModel.IsFocused || item.PrimaryFaceDataViewModel.IsSelected)
                {
                    focusItem = item;
                    break;
                }
            }

            if (null == focusItem)
            {
                return;
            }

            if (focusItem.PrimaryFaceDataViewModel.IsEditing)
            {
                // The cancel flag is raised before IsEditing is cleared. Setting this flag is the
                // only difference from CommitEditPrimaryFaceName.
                focusItem.PrimaryFaceDataViewModel.IsEditTextCancel = true;
                focusItem.PrimaryFaceDataViewModel.IsEditing = false;
                focusItem.PrimaryFaceDataViewModel.IsOpen = false;
            }
        }

        /// <summary>
        /// 主顔名前編集を確定する
        /// </summary>
        private void CommitEditPrimaryFaceName()
        {
            RegisteredPersonGroupViewController controller = this.DataContext as RegisteredPersonGroupViewController;

            if (null == controller)
            {
                throw new InvalidOperationException("DataContext is not RegisteredPersonGroupViewController.");
            }

            PersonDataViewModel focusItem = null;

            foreach (PersonDataViewModel item in controller.PersonDataViewModelList)
            {
                if (item.PrimaryFaceDataViewModel.IsFocused || item.PrimaryFaceDataViewModel.IsSelected)
                {
                    focusItem = item;
                    break;
                }
            }

            if (null == focusItem)
            {
                return;
            }

            if (focusItem.PrimaryFaceDataViewModel.IsEditing)
            {
                // Closing the editor without IsEditTextCancel keeps the typed name; the wheel
                // handler uses this before content scrolls.
                focusItem.PrimaryFaceDataViewModel.IsEditing = false;
                focusItem.PrimaryFaceDataViewModel.IsOpen = false;
            }
        }

        #endregion

        #region 上記以外
        /// <summary>
        /// スクロール位置を更新する処理
        /// </summary>
        /// <param name="param">データ</param>
        private void ExecuteUpdateScrollPositionCommand(object param)
        {
            // グループの再描画
            this.UpdateLayout();

            // スクロールを更新
            this.UpdateScrollPosition(param);
        }

        /// <summary>
        /// スクロール位置を更新できるかチェック
        /// </summary>
        /// <param name="param">データ</param>
        /// <returns>判定結果</returns>
        private bool CanExecuteUpdateScrollPositionCommand(object param)
        {
            // The command is disabled while no group is shown, which keeps UpdateScrollPosition
            // from running on an empty panel.
            if (0 >= this.ListBoxGroupViewerItemsPanel.Children.Count)
            {
                return false;
            }

            return true;
        }

        #region スクロールの比率計算

        /// <summary>
        /// スクロール位置を更新する
        /// </summary>
        /// <param name="param">アイテム</param>
        private void UpdateScrollPosition(object param)
        {
            if (0 >= this.ListBoxGroupViewerItemsPanel.Children.Count)
            {
                return;
            }

            // param must be a ListBoxItemViewModel; anything else, null included, leaves the
            // scroll position unchanged.
            ListBoxItemViewModel lastSelectedItem = param as ListBoxItemViewModel;

            if (null == lastSelectedItem)
            {
                return;
            }

            this.ScrollToTarget(lastSelectedItem);
        }

        /// <summary>
        /// 指定アイテムが表示されるようにスクロール位置を移動する
        /// </summary>
        /// <param name="target">スクロールするターゲット</param>
        private void ScrollToTarget(ListBoxItemViewModel target)
        {
            // Only the first CommonThumbnailListBox in the visual tree is searched for the target,
            // and its panel must already have children.
            CommonThumbnailListBox targetListBox = ElementTreeUtilities.FindVisualChild<CommonThumbnailListBox>(this);

            if ((null == targetListBox) || (null == targetListBox.CommonPanel) ||
                (0 >= targetListBox.CommonPanel.Children.Count))
            {
                return;
            }

            int indexNumber = targetListBox.Items.IndexOf(target);

            if (indexNumber < 0)
            {
                return;
            }

            // GetChildRect returns the item's rectangle, whose Top and Bottom are compared
            // directly with the current vertical scroll position.
            Rect rect = targetListBox.CommonPanel.GetChildRect(indexNumber);

            // スクロールバーの位置まで移動する
            Point scrollbarPosition = this.GetScrollbarPosition();

            // Scrolls only as far as needed. An item above the viewport is aligned to its top
            // edge, an item below is aligned to its bottom edge, and a visible item causes no
            // scroll. Example: offset 100, viewport 400 and rect 450 to 600 give 500 < 600, so the
            // offset becomes 200.
            if (scrollbarPosition.Y > rect.Top)
            {
                this.ScrollViewer.ScrollToVerticalOffset(rect.Top);
            }
            else if ((scrollbarPosition.Y + this.ScrollViewer.ViewportHeight) < rect.Bottom)
            {
                this.ScrollViewer.ScrollToVerticalOffset(rect.Bottom - this.ScrollViewer.ViewportHeight);
            }

            targetListBox.UpdateLayout();
        }

        #endregion
        #endregion
    }
}
