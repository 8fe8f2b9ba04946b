/*
 * Hosts the unregistered-person view's thumbnail lists, one list box per person, and turns mouse
 * and keyboard input into selection, navigation, drag-and-drop merges and select-all. A mouse
 * press either changes the selection at once or stores it in currentMouseDownItem. The stored
 * choice is applied on mouse up, or at drag start in OnPreviewMouseMove. The press point and
 * pressed element recorded on mouse down are what OnPreviewMouseMove needs before it starts a
 * global drag. OnDragEnter, OnDragOver, OnDragLeave and OnDrop handle the drop-marker adorner and
 * the merge calls into PersonController. Keyboard moves that cross into a person whose list box is
 * not realized ask the view controller to jump, and OnJumpEnded finishes the selection afterwards.
 * DataContext must be an UnregisteredPersonViewController, and OnLoaded must run before the
 * command properties or the key handling are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.AddOn;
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
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.PersonVAEditBox;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.ThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.Properties;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson
{
    /// <summary>
    /// 未登録人物ビューのthumbnailGroupViewerです。
    /// </summary>
    public class UnregisteredPersonListBoxGroupViewer : PersonThumbnailGroupViewer
    {
        #region "Fields"
        /// <summary>
        /// チェンジビューコマンドプロパティ
        /// </summary>
        public static readonly DependencyProperty ChangeViewCommandProperty =
            DependencyProperty.Register("ChangeViewCommand", typeof(ICommand), typeof(UnregisteredPersonListBoxGroupViewer));

        /// <summary>
        /// 全選択コマンドプロパティ
        /// </summary>
        public static readonly DependencyProperty SelectAllItemsCommandProperty =
            DependencyProperty.Register("SelectAllItemsCommand", typeof(ICommand), typeof(UnregisteredPersonListBoxGroupViewer));

        /// <summary>
        /// 未登録人物ドロップ位置コマンドプロパティ
        /// </summary>
        public static readonly DependencyProperty JumpTargetItemCommandProperty =
            DependencyProperty.Register("JumpTargetItemCommand", typeof(ICommand), typeof(UnregisteredPersonListBoxGroupViewer));

        /// <summary>
        /// 横スクロールの際のマージン
        /// </summary>
        private const double autoScrollMarginValue = 15;

        /// <summary>
        /// PrimaryDraggedItem
        /// </summary>
        private FrameworkElement primaryDraggedItem;

        /// <summary>
        /// draggingPersonDataViewModels
        /// </summary>
        private IList<PersonDataViewModel> draggingPersonDataViewModels;

        /// <summary>
        /// 新たに選択状態になった未登録画像データ
        /// </summary>
        private Tuple<FaceDataViewModel, bool> currentMouseDownItem = null;

        /// <summary>
        /// ドラッグ&ドロップ中かどうか
        /// </summary>
        private bool isStartedDragDrop = false;

        /// <summary>
        /// ジャンプ時に未登録画像データを取得できなかったときのインデクス
        /// </summary>
        private int jumpNextItemIndex = -1;

        /// <summary>
        /// 全選択で選択状態になった未登録画像データ
        /// </summary>
        private IList<FaceDataViewModel> SelectedAllItems;

        /// <summary>
        /// 全選択でフォーカスを持つ未登録画像データ
        /// </summary>
        private FaceDataViewModel SelectedAllFocusedItem;

        /// <summary>
        /// 自身のビューア内にドロップしたか
        /// </summary>
        private bool isOwnDrop = false;

        /// <summary>
        /// ドラッグ中に生成される赤枠アドーナの作成用変数
        /// </summary>
        private DragPointMarkerAdorner dragPointMarkerAdorner;

        /// <summary>
        /// ドラッグ中に挿入位置となるListView
        /// </summary>
        private UnregisteredPersonThumbnailListBox dropTargetListView;

        /// <summary>
        /// 赤枠の生成状態
        /// </summary>
        private bool isEnableMarker = false;

        /// <summary>
        /// 赤枠を削除しない状態の管理
        /// </summary>
        private bool isSkipRemoveMarker = false;

        /// <summary>
        /// Actionボタンのポップアップ
        /// </summary>
        private Popup popup = null;
        #endregion

        #region Properties
        /// <summary>
        /// スクロールビューの範囲を取得します。
        /// </summary>
        public Rect ScrollViewerViewportArea
        {
            // Returns the scroll viewer's visible viewport in this viewer's own coordinates, so it
            // can be compared with points taken relative to this control. Before the template has
            // supplied a ScrollViewer, Rect.Empty is returned instead of a zero-sized rectangle.
            get
            {
                if (this.ScrollViewer == null)
                {
                    return Rect.Empty;
                }

                // The viewport size alone would be anchored at (0,0). Translating the scroll
                // viewer's origin and offsetting the rectangle by it moves it to where the scroll
                // viewer really sits. For example, a scroll viewer placed at (4, 30) with a
                // 600×400 viewport gives the rectangle (4, 30, 600, 400).
                Point scrollViewerPoint = this.ScrollViewer.TranslatePoint(new Point(0, 0), this);
                Rect scrollViewerRect = new Rect(0, 0, this.ScrollViewer.ViewportWidth, this.ScrollViewer.ViewportHeight);
                scrollViewerRect.Offset(scrollViewerPoint.X, scrollViewerPoint.Y);

                return scrollViewerRect;
            }
        }
        #endregion
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UnregisteredPersonListBoxGroupViewer()
            : base()
        {
            // selectedItems is created here as a List of FaceDataViewModel, so the mouse handlers
            // can call Contains, Add and Remove before any selection exists.
            // draggingPersonDataViewModels starts empty and collects the persons touched by a
            // rubber-band selection.
            this.selectedItems = new List<FaceDataViewModel>();
            this.draggingPersonDataViewModels = new List<PersonDataViewModel>();
        }
        #endregion

        #region "Override method"
        /// <summary>
        /// [Override]画面表示時の処理を実施します。
        /// </summary>
        /// <param name='sender'>イベントが発生したオブジェクト</param>
        /// <param name='e'>イベント発生時の情報を格納する引数</param>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Wires the command binding, the scroll and popup handlers and the two command
            // properties. As in the other handlers of this class, a VAException passes through
            // unchanged, an OutOfMemoryException becomes VAOutOfMemoryException, and any other
            // exception is wrapped in VAUnknownException.
            try
            {
                // CommandManager初期化
                CommandBinding commandBinding = new CommandBinding();
                // OnPreviewKeyDown reads this.CommandBindings[0].Command to run the print,
                // select-all, open and exclusion gestures. This binding must therefore be the
                // first one in the collection, and OnUnloaded removes it again by clearing all
                // bindings.
                commandBinding.Command = PersonCommandManager.PersonViewRelayCommand;
                this.CommandBindings.Add(commandBinding);

                // The scroll handler is attached only after the base load step has run, and only
                // when a ScrollViewer is present, so a missing template part skips the hookup
                // instead of throwing.
                base.OnLoaded(sender, e);
                if (this.ScrollViewer != null)
                {
                    // ScrollChangedのイベントハンドラ登録
                    this.ScrollViewer.ScrollChanged += new ScrollChangedEventHandler(this.OnScrollChanged);
                }

                // 未登録ビューの初期化
                UnregisteredPersonViewController ctrl = this.DataContext as UnregisteredPersonViewController;
                // Every later handler casts DataContext to UnregisteredPersonViewController. A
                // different context stops loading here, and the catch below wraps this exception
                // in VAUnknownException.
                if (ctrl == null)
                {
                    throw new InvalidOperationException("DataContext is not UnregisteredPersonViewController.");
                }

                // The action button's popup lives in the enclosing UnregisteredPersonView, outside
                // this viewer's tree. Its PreviewMouseDown is routed into OnPreviewMouseDown,
                // which sees a Popup sender and switches to position-based hit testing. If the
                // view, the named control or the popup cannot be found, nothing is hooked and
                // popup stays null.
                UnregisteredPersonView unregisteredPersonView = ElementTreeUtilities.FindAncestor<UnregisteredPersonView>(this);
                if (unregisteredPersonView != null)
                {
                    ContentControl actionButtonControl = unregisteredPersonView.FindName("ActionButtonControl") as ContentControl;
                    if (actionButtonControl != null)
                    {
                        popup = ElementTreeUtilities.FindVisualChild<Popup>(actionButtonControl);
                        if (popup != null)
                        {
                            popup.PreviewMouseDown += new MouseButtonEventHandler(this.OnPreviewMouseDown);
                        }
                    }
                }

                // 登録Commandの初期化
                this.SelectAllItemsCommand = new DelegateCommand<object>(this.SelectAllItems);
                // Both command properties are assigned fresh DelegateCommand instances on every
                // load. After an unload and reload, SelectAllItemsCommand and
                // JumpTargetItemCommand therefore point at this instance's handlers again.
                this.JumpTargetItemCommand = new DelegateCommand<object>(this.JumpTargetItem);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// [Override]画面終了時の処理を実施します。
        /// </summary>
        /// <param name='sender'>イベントが発生したオブジェクト</param>
        /// <param name='e'>イベント発生時の情報を格納する引数</param>
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Reverses OnLoaded in roughly the opposite order: it clears the command bindings and
            // unhooks the scroll and popup handlers before the base unload step runs.
            try
            {
                // CommandManager開放
                this.CommandBindings.Clear();

                if (this.ScrollViewer != null)
                {
                    // ScrollChangedのイベントハンドラ解除
                    this.ScrollViewer.ScrollChanged -= new ScrollChangedEventHandler(this.OnScrollChanged);
                }

                if (popup != null)
                {
                    // Removing a newly constructed delegate works because delegate removal matches
                    // on target and method, not on the instance created in OnLoaded.
                    popup.PreviewMouseDown -= new MouseButtonEventHandler(this.OnPreviewMouseDown);
                    popup = null;
                }

                // The rubber-band person list is emptied and released here. The constructor is the
                // only place in this class that creates it.
                if(draggingPersonDataViewModels != null)
                {
                    draggingPersonDataViewModels.Clear();
                    draggingPersonDataViewModels = null;
                }

                base.OnUnloaded(sender, e);
                // Clearing DataContext detaches the view controller. From then on, every handler
                // that casts DataContext to the controller sees null.
                if (this.DataContext != null)
                {
                    this.DataContext = null;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// スクロール移動時の処理。
        /// </summary>
        /// <param name='sender'>イベントが発生したオブジェクト</param>
        /// <param name='e'>イベント発生時の情報を格納する引数</param>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

        /// <summary>
        /// [Override]プレビュー中マウスダブルクリック時の処理を実施します。
        /// </summary>
        /// <param name='e'>MouseButtonEventArgs</param>
        /// <remarks>テキストボックスかスクロールバーがダブルクリックされていなければコマンドを実行する</remarks>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Only left-button double clicks act. On a thumbnail, the face first becomes the only
            // selection, because every flag passed to UpdateSelectedItems is false. Then
            // PreviewMouseDoubleClickCommand runs if its CanExecute accepts the list item.
            // Elsewhere, the same command runs unless the click landed inside a TextBox or a
            // ScrollBar, so editing text or using the scroll bar never triggers it.
            try
            {
                if (e == null || e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                var obj = e.OriginalSource as DependencyObject;

                // 画像上の場合
                CommonThumbnailListViewItem item = this.GetThumbnailListViewItem(obj);
                if (item != null)
                {
                    var faceDataViewModel = item.DataContext as FaceDataViewModel;

                    // With Shift, Ctrl and keep all false and a mouse origin, UpdateSelectedItems
                    // goes down the intermittent path. That path clears every other selected face,
                    // so the command acts on just this face.
                    this.UpdateSelectedItems(faceDataViewModel, false, false, false, false, false);

                    if (DelegateCommand.RaiseCanExecuteCommand(this.PreviewMouseDoubleClickCommand, item))
                    {
                        DelegateCommand.RaiseExecuteCommand(this.PreviewMouseDoubleClickCommand, null);
                    }
                }
                else
                {
                    TextBox textBox = ElementTreeUtilities.FindAncestor<TextBox>(e.OriginalSource as DependencyObject);
                    ScrollBar scrollBar = ElementTreeUtilities.FindAncestor<ScrollBar>(e.OriginalSource as DependencyObject);

                    if (textBox == null && scrollBar == null)
                    {
                        // In this branch item is always null, so CanExecute receives null as its
                        // parameter, while Execute receives null in both branches.
                        if (DelegateCommand.RaiseCanExecuteCommand(this.PreviewMouseDoubleClickCommand, item))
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
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
            finally
            {
                // Handled is set in the finally block, so even an ignored right-button double
                // click or an early return marks the preview event as handled. Element handlers
                // deeper in the tree therefore do not receive it.
                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// プレビュー中マウスダウン時の処理を実施します。
        /// </summary>
        /// <param name='sender'>イベントが発生したオブジェクト</param>
        /// <param name='e'>イベント発生時の情報を格納する引数</param>
        protected override void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Sorts a press into one of four cases. A scroll-bar press commits the edited name. A
            // background press clears the selection and may start a rubber band. A press on person
            // header text keeps only that person's selection. A press on a face thumbnail selects
            // it at once or defers the choice. For left presses it also records the point and
            // element that OnPreviewMouseMove needs to start a drag.
            try
            {
                if (e == null)
                {
                    return;
                }

                // All press positions are taken relative to ScrollContentPresenter. The
                // rubber-band start, the drag threshold in OnPreviewMouseMove and the element
                // lookup under the pointer all use this same coordinate space.
                Point mouseDownPoint = e.GetPosition(this.ScrollContentPresenter);

                // A press over a scroll bar commits any name being edited and leaves the event
                // unhandled, so the scroll bar still receives it.
                ScrollBar scrollBar = this.GetElementFromPosition<ScrollBar>(mouseDownPoint);
                if (scrollBar != null)
                {
                    this.CommitEditFaceName();
                    return;
                }

                if (e.Source is Menu)
                {
                    return;
                }

                // The second press of a double click is left to OnPreviewMouseDoubleClick. A press
                // with neither the left nor the right button, such as a middle-only press, is
                // ignored.
                if (e.ClickCount > 1 || (e.LeftButton != MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed))
                {
                    return;
                }

                // リストボックスの要素をクリックしている場合は、人物ビューの動作とする
                if (e.OriginalSource != null)
                {
                    // Elements bound to a CandidatePersonViewModel, and faces whose IsOpen is
                    // true, handle their own clicks. Returning here leaves selection and drag
                    // state untouched for them.
                    FrameworkElement originalElement = e.OriginalSource as FrameworkElement;
                    if (originalElement != null)
                    {
                        CandidatePersonViewModel candidatePersonViewModel = originalElement.DataContext as CandidatePersonViewModel;

                        if (candidatePersonViewModel != null)
                        {
                            return;
                        }

                        FaceDataViewModel faceDataViewModel = originalElement.DataContext as FaceDataViewModel;
                        if (faceDataViewModel != null)
                        {
                            if (faceDataViewModel.IsOpen == true)
                            {
                                return;
                            }
                        }
                    }
                }

                // When the press comes from the action-button popup, e.OriginalSource belongs to
                // the popup's tree rather than this viewer's. Items are then found by hit testing
                // mouseDownPoint instead of by walking up from the source element.
                bool isPopupSender = sender is Popup;

                // 画像ビューア以外の時と、スクロールバーの座標上の時は処理をスキップする
                if (!this.IsMousePointInOwnViewer(sender, e))
                {
                    // The base check rejects presses outside this viewer's own area, including the
                    // scroll-bar area, before any selection or drag state is changed.
                    return;
                }

                // クリック位置座標上にある要素を取得(基本的にリストビューアイテム)
                CommonThumbnailListViewItem item = null;
                Image imageControl = null;
                DependencyObject originalSource = null;
                PersonVAEdit personVAEdit = null;

                // Both lookups find the same three things: the list item, an Image and a
                // PersonVAEdit. Positional lookup serves popup presses, and ancestor lookup from
                // the original source serves normal presses. In the popup case originalSource
                // stays null.
                if (isPopupSender)
                {
                    item = this.GetThumbnailListViewItem(mouseDownPoint);
                    imageControl = this.GetElementFromPosition<Image>(mouseDownPoint);
                    personVAEdit = this.GetElementFromPosition<PersonVAEdit>(mouseDownPoint);
                }
                else
                {
                    originalSource = e.OriginalSource as DependencyObject;
                    item = this.GetThumbnailListViewItem(originalSource);
                    imageControl = ElementTreeUtilities.FindAncestor<Image>(originalSource);
                    personVAEdit = ElementTreeUtilities.FindAncestor<PersonVAEdit>(originalSource);
                }

                // アイテムがない時
                if ((item == null && imageControl != null) || (item == null && imageControl == null && personVAEdit != null))
                {
                    // 右クリック時はやんわり全解除（左クリックは後で適切な動きをさせるため）
                    if (e.RightButton == MouseButtonState.Pressed)
                    {
                        // An image or edit box outside any list item, clicked with the right
                        // button, quietly clears the selection. With the left button the code
                        // falls through with item null, so only the press point for a possible
                        // drag is recorded below.
                        this.ClearSelectedItems();
                        return;
                    }
                }
                else if (item == null && imageControl == null)
                {
                    // Nothing selectable lies under the pointer. CheckBackgroundClick decides
                    // whether this is empty background. Text boxes, scroll bars and, for normal
                    // presses, text blocks do not count as background.
                    bool isCanAllDelete = false;
                    if (isPopupSender)
                    {
                        isCanAllDelete = this.CheckBackgroundClick(mouseDownPoint);
                    }
                    else
                    {
                        isCanAllDelete = this.CheckBackgroundClick(originalSource);
                    }

                    if (isCanAllDelete == true)
                    {
                        // On background, the whole selection is cleared. A left press then anchors
                        // a rubber band at the press point, unless one is already running. That
                        // rubber band is updated on mouse move and committed on mouse up.
                        this.ClearSelectedItems();

                        if (e.LeftButton == MouseButtonState.Pressed && !this.IsBeginDraggingSelection)
                        {
                            CommonListBoxGroupViewer.SetStartPosition(this.ScrollContentPresenter, mouseDownPoint);
                            this.BeginDraggingSelection();
                        }
                    }
                    else
                    {
                        // A press on a TextBlock whose DataContext is a PersonDataViewModel is a
                        // press on a person header. Faces of every other person are deselected,
                        // and that person's faces stay selected.
                        TextBlock textBlock = ElementTreeUtilities.FindAncestor<TextBlock>(originalSource);
                        if (textBlock != null)
                        {
                            PersonDataViewModel dataviewModel = textBlock.DataContext as PersonDataViewModel;

                            if (dataviewModel != null)
                            {
                                this.ClearSelectedItemsWithoutPerson(dataviewModel);
                            }
                        }
                    }

                    // The method returns without marking the event handled in every background or
                    // header case, so text boxes and header elements still get the press.
                    return;
                }
                else if (item != null && imageControl != null)
                {
                    // アイテム上に置いたとき 編集中であれば解除する
                    FaceDataViewModel faceDataItem = item.DataContext as FaceDataViewModel;
                    // Pressing on the image part of a face ends that face's name editing before
                    // the selection logic below runs.
                    if (faceDataItem != null && faceDataItem.IsEditing)
                    {
                        faceDataItem.IsEditing = false;
                    }
                }

                // アイテム上に置いたとき
                bool isItemDoMouseDown = false;

                if (item != null)
                {
                    // 画像型名ビューアイテムのItemのデータコンテキスト取得処理
                    FaceDataViewModel selectedItem = item.DataContext as FaceDataViewModel;
                    if (selectedItem == null)
                    {
                        return;
                    }

                    // Only the first person header found in edit mode leaves edit mode.
                    // CancelHeaderTextEdit stops at that first match.
                    this.CancelHeaderTextEdit();

                    bool setSelectedItem = true;
                    bool isDownShift = false;
                    bool isDownCtrl = false;
                    bool isKeepSelect = false;

                    // A left press with Ctrl, or without Shift on a face that is already selected,
                    // is deferred into currentMouseDownItem. Mouse up or drag start settles it.
                    // Pressing inside a multi-selection and then dragging therefore carries the
                    // whole selection instead of collapsing it to one face. A Shift press is never
                    // deferred and selects a range at once.
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
                        {
                            isDownCtrl = true;
                        }

                        if ((Keyboard.Modifiers & ModifierKeys.Shift) > 0)
                        {
                            isDownShift = true;
                        }
                        else if (isDownCtrl || (!isDownCtrl && this.selectedItems.Contains(selectedItem)))
                        {
                            // Ctrlキーによる追加選択（小確定）か選択済なのでマウスアップで確定させる
                            this.currentMouseDownItem = new Tuple<FaceDataViewModel, bool>(selectedItem, isDownCtrl);
                        }
                    }
                    else if (e.RightButton == MouseButtonState.Pressed)
                    {
                        // Mouse右クリックの場合はShift、Ctrlの原因でのみ更新
                        isDownShift = CommonListBoxGroupViewer.IsShiftKeyPressed;
                        // A right press reads its modifier state from the static
                        // CommonListBoxGroupViewer flags. When Keyboard.Modifiers shows Ctrl
                        // without Shift, setSelectedItem becomes false, so the selection list is
                        // not touched. isKeepSelect records that the face was already selected, so
                        // a context menu opened inside a multi-selection keeps it.
                        isDownCtrl = CommonListBoxGroupViewer.IsControlKeyPressed;
                        if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && ((Keyboard.Modifiers & ModifierKeys.Control) > 0))
                        {
                            setSelectedItem = false;
                        }

                        if (this.selectedItems.Contains(selectedItem))
                        {
                            isKeepSelect = true;
                        }

                        if (isDownCtrl && !isDownShift && selectedItem != null)
                        {
                            // Ctrl without Shift on a right press only moves focus and
                            // SelectedItem to the face, and the selected set stays as it was.
                            selectedItem.IsFocused = true;
                            this.SelectedItem = selectedItem;
                        }
                        else if ((!isDownCtrl && isDownShift) != false && selectedItem != null || (isDownCtrl && isDownShift) != false && selectedItem != null)
                        {
                            // Any right press with Shift, with or without Ctrl, has both flags
                            // cleared. From here on it behaves like a plain right press, which
                            // keeps the selection when the face is already selected.
                            isDownCtrl = false;
                            isDownShift = false;
                        }
                    }

                    // The selection changes now only when nothing was deferred. A deferred face is
                    // applied later by OnPreviewMouseUp or OnPreviewMouseMove.
                    if (this.currentMouseDownItem == null)
                    {
                        if (setSelectedItem)
                        {
                            this.UpdateSelectedItems(selectedItem, isDownShift, isDownCtrl, isKeepSelect);
                        }
                    }

                    // Marking a face press as handled stops the list box items from running their
                    // own selection logic on top of this one.
                    isItemDoMouseDown = true;
                }

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Every left press stores the press point and the element under it.
                    // OnPreviewMouseMove needs both before it will start a drag and clears them
                    // once the drag ends or is abandoned.
                    this.lastMouseLeftButtonDownPosition = mouseDownPoint;
                    this.primaryDraggedItem = ControlUtilities.GetFrameworkElementFromPoint(this.ScrollContentPresenter, mouseDownPoint);
                }

                // Handled is true only when a face item took the press. Presses on images outside
                // items, or other elements, keep routing to their targets.
                e.Handled = isItemDoMouseDown;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// プレビュー中マウス移動時の処理を実施します。
        /// </summary>
        /// <param name='e'>MouseEventArgs</param>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // Runs only while the left button is held. It either updates a running rubber band or,
            // once the pointer has moved far enough from a recorded press, starts a global drag of
            // the selected faces or of one person.
            try
            {
                if (e == null || e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                // During a rubber band, a move only updates the highlight, because the argument is
                // true. The selection is committed on mouse up or when mouse capture is lost.
                if (this.IsBeginDraggingSelection)
                {
                    this.UpdateDraggingSelection(true);
                    return;
                }

                // A drag needs a recorded press point, a pressed element, an existing selection
                // list, and no drag already in progress. isStartedDragDrop stays true while
                // DoDragDropGlobalMenu is running, so moves raised during that call do not start a
                // second drag.
                if (this.lastMouseLeftButtonDownPosition == null)
                {
                    return;
                }

                if (this.primaryDraggedItem == null)
                {
                    return;
                }

                // 画像選択リストが無い場合は何もしない
                if (this.selectedItems == null)
                {
                    return;
                }

                // 既にドラッグ＆ドロップ中の場合は何もしない
                if (this.isStartedDragDrop == true)
                {
                    return;
                }

                this.nowMousePoint = e.GetPosition(this.ScrollContentPresenter);

                // Both distances are measured from the press point. A drag starts only when one
                // axis reaches its system minimum. If both minimums were 4, a move of 3 right and
                // 2 down would stay a click, and a move of 5 right would start the drag.
                double horizontal = Math.Abs(this.nowMousePoint.X - this.lastMouseLeftButtonDownPosition.Value.X);
                double vertical = Math.Abs(this.nowMousePoint.Y - this.lastMouseLeftButtonDownPosition.Value.Y);

                if (horizontal < SystemParameters.MinimumHorizontalDragDistance &&
                    vertical < SystemParameters.MinimumVerticalDragDistance)
                {
                    return;
                }

                // MouseDown時に最後に押したitemを追加
                if (this.currentMouseDownItem != null)
                {
                    // A deferred press is applied with isMouseMove true. In UpdateSelectedItems,
                    // that changes the selection only when Ctrl was held. A plain press on a
                    // selected face keeps the whole selection for the drag, and a Ctrl press on an
                    // already selected face toggles it off before the payload is collected.
                    var selectedItem = this.currentMouseDownItem.Item1;
                    var isDownCtrl = this.currentMouseDownItem.Item2;
                    this.UpdateSelectedItems(selectedItem, false, isDownCtrl, false, true);
                    this.currentMouseDownItem = null;
                }

                IDataObject data = null;
                try
                {
                    // PrepareDragCommand runs without a CanExecute check, before the payload is
                    // built.
                    DelegateCommand.RaiseExecuteCommand(this.PrepareDragCommand, null);

                    var selectItem = ControlUtilities.GetFrameworkElementFromPoint(this.ScrollContentPresenter, this.nowMousePoint);
                    // The element now under the pointer must be the one pressed. Otherwise the
                    // method returns, and the finally block still runs AfterDragCommand with null
                    // data and clears the press state, so no drag can start until the next press.
                    if (selectItem == null || selectItem.DataContext == null || selectItem != this.primaryDraggedItem)
                    {
                        return;
                    }

                    var selectedItemList = new List<object>();
                    if (this.primaryDraggedItem.Name == "HeaderThumbnailImage")
                    {
                        // 人物ヘッダーのドラッグの場合は人物データを追加する
                        PersonDataViewModel targetItemDataContext = this.primaryDraggedItem.DataContext as PersonDataViewModel;
                        // A drag from a person's header thumbnail must carry a
                        // PersonDataViewModel. Without one, the press state is cleared and the
                        // drag is abandoned.
                        if (targetItemDataContext == null)
                        {
                            this.lastMouseLeftButtonDownPosition = null;
                            this.primaryDraggedItem = null;

                            return;
                        }
                         
                        //　人物ヘッダーのドラッグの場合は、ドラッグアイテムは１つに制限
                        selectedItemList.Add(targetItemDataContext);
                    }
                    else
                    {
                        // ドラッグ中のItemがSelectedItemsに含まれているか
                        bool isCheckedItemContains = false;
                        // For a face drag the payload is every FaceDataViewModel in selectedItems.
                        // The face under the pointer must be one of them, or no drag starts.
                        foreach (var item in this.selectedItems)
                        {
                            FaceDataViewModel thumbnailViewItem = item as FaceDataViewModel;
                            if (thumbnailViewItem != null)
                            {
                                if (thumbnailViewItem == selectItem.DataContext)
                                {
                                    isCheckedItemContains = true;
                                }

                                selectedItemList.Add(thumbnailViewItem);
                            }
                        }

                        // ドラッグ中のItemがSelectedItemsに含まれていない場合は、以下の動作をしない
                        if (!isCheckedItemContains)
                        {
                            return;
                        }
                    }

                    // 人物ヘッダーのドラッグの場合は、その人物の画像を全選択する
                    var personViewModel = this.primaryDraggedItem.DataContext as PersonDataViewModel;
                    // For a header drag the loop runs at most once. SelectAllItems is given the
                    // person's first face, and it selects every face of that person and deselects
                    // the other persons. The payload still holds only the person.
                    if (personViewModel != null)
                    {
                        foreach (FaceDataViewModel thumbnailViewItemViewModel in personViewModel.ThumbnailViewItemViewModels)
                        {
                            this.SelectAllItems(thumbnailViewItemViewModel);
                            break;
                        }
                    }

                    // The base builds the command data from the payload, the pressed element's
                    // context and the screen cursor position. PreviewDragCommand must accept that
                    // data before it runs.
                    var currentCursorPoint = CursorInfoHelper.GetCursorPosition();
                    data = CreateDragDropCommandParameter(selectedItemList, selectItem.DataContext, currentCursorPoint);
                    if (!DelegateCommand.RaiseCanExecuteCommand(this.PreviewDragCommand, data))
                    {
                        return;
                    }

                    DelegateCommand.RaiseExecuteCommand(this.PreviewDragCommand, data);
                    DragDropEffects result = DragDropEffects.None;
                    // The global drag starts only when DragDropData is set after
                    // PreviewDragCommand has run. Its view name, path list and id list are
                    // repacked into the parameter for DragDropEx. The id list is read as an int
                    // array.
                    if (this.DragDropData != null)
                    {
                        string targetView = this.DragDropData.GetData(CommonDefine.DragSourceDataViewName) as string;

                        // 外部ドラッグ＆ドロップ用データ作成
                        var argsData = this.DragDropData.GetData(CommonDefine.DragSourceDataParam) as IDataObject;
                        IList<string> pathList = argsData.GetData(CommonDefine.DragSourceDataParamPathList) as IList<string>;
                        IList<int> idList = argsData.GetData(CommonDefine.DragSourceDataParamIdList) as int[];

                        Dictionary<string, object> data2 = new Dictionary<string, object>();
                        data2.Add(CommonDefine.DragSourceDataParamPathList, pathList);
                        data2.Add(CommonDefine.DragSourceDataParamIdList, idList);
                        IDataObject globalMenuData = DragDropEx.CreateGlobalMenuParameter("Person", targetView,
                                                                                          DragDropEffects.Copy,
                                                                                          DragDropEffects.Copy | DragDropEffects.Move,
                                                                                          data2);

                        // While DoDragDropGlobalMenu runs, isStartedDragDrop blocks re-entry, and
                        // AllowDrop is true so this viewer can accept the drop. Afterwards the
                        // drop marker is removed and AllowDrop is switched off, so outside drags
                        // are not accepted.
                        this.isStartedDragDrop = true;
                        this.AllowDrop = true;
                        result = DragDropEx.DoDragDropGlobalMenu(
                                          PersonAddOnMain.IBaseUnitController,
                                           this,
                                           globalMenuData);
                        this.RemoveDragMarker();
                        this.AllowDrop = false;
                    }

                    // isOwnDrop is set by OnDrop only after a merge into this view. In that case
                    // the result data also carries DropTarget set to the unregistered view. The
                    // flag is reset so the next drag starts clean.
                    data.SetData("DragDropResult", result);
                    if (this.isOwnDrop)
                    {
                        data.SetData("DropTarget", PersonViewType.UnregisteredPersonView);
                    }

                    this.isOwnDrop = false;
                }
                finally
                {
                    // The finally block runs on every path out of the try, including early
                    // returns. It passes the possibly null data to AfterDragCommand, clears the
                    // press state and asks WPF to re-query every command's CanExecute.
                    if (DelegateCommand.RaiseCanExecuteCommand(this.AfterDragCommand, data))
                    {
                        DelegateCommand.RaiseExecuteCommand(this.AfterDragCommand, data);
                    }

                    this.lastMouseLeftButtonDownPosition = null;
                    this.primaryDraggedItem = null;

                    this.isStartedDragDrop = false;

                    CommandManager.InvalidateRequerySuggested();
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// [Override]ドラッグ中の処理を実施します。
        /// </summary>
        /// <param name='e'>DragEventArgs</param>
        protected override void OnDragOver(DragEventArgs e)
        {
            // Runs on each drag-over event. The view scrolls when the pointer is near an edge. The
            // drop marker is shown over the person list under the pointer when CanDropDragItems
            // accepts the target, and the shared DragDropResult is set to Move. Otherwise the
            // marker is removed and CanDropDragItems has already set None.
            if (e != null)
            {
                // ドラッグ中のスクロール・赤枠補正
                this.AutoScroll(e);
                bool result = this.CanDropDragItems(e);
                if (result)
                {
                    // ドラッグ&ドロップ中の挿入位置に赤枠を表示する
                    Point dragPoint = e.GetPosition(this);
                    this.InsertDragMarker(dragPoint);
                    DragDropEx.DragDropResult = DragDropEffects.Move;
                }
                else
                {
                    this.RemoveDragMarker();
                }
            }
        }

        /// <summary>
        /// [Override]ドラッグイベントで入ってきた際の処理を実施します。
        /// </summary>
        /// <param name='e'>DragEventArgs</param>
        protected override void OnDragEnter(DragEventArgs e)
        {
            // Same acceptance test as OnDragOver, but without auto-scrolling and without removing
            // a marker when the target is refused.
            if (e != null)
            {
                // ドラッグ中の赤枠補正
                bool result = this.CanDropDragItems(e);
                if (result)
                {
                    // ドラッグ&ドロップ中の挿入位置に赤枠を表示する
                    Point dragPoint = e.GetPosition(this);
                    this.InsertDragMarker(dragPoint);
                    DragDropEx.DragDropResult = DragDropEffects.Move;
                }
            }
        }

        /// <summary>
        /// [Override]ドラッグ中に抜けた時の処理を実施します。
        /// </summary>
        /// <param name='e'>DragEventArgs</param>
        protected override void OnDragLeave(DragEventArgs e)
        {
            // A leave only matters while a marker target exists. When InsertDragMarker placed a
            // marker with the pointer already inside it, isSkipRemoveMarker makes the first
            // following leave keep the marker. That leave clears the flag, and later leaves remove
            // the marker and reset the result to None.
            if (this.dropTargetListView != null)
            {
                // Drag中に入力を受け取った場合に削除しないように対応
                if (this.isSkipRemoveMarker != true)
                {
                    this.RemoveDragMarker();
                    DragDropEx.DragDropResult = DragDropEffects.None;
                }
                else
                {
                    this.isSkipRemoveMarker = false;
                }
            }
        }

        /// <summary>
        /// [Override]Drag&Drop中にマウスを離した時の処理を実施します。
        /// </summary>
        /// <param name='e'>DragEventArgs</param>
        protected override void OnDrop(DragEventArgs e)
        {
            // Checks run in stages through dropProcess, each only if the previous one passed: the
            // source view name and parameter object, the dragged face ids, then the person list
            // under the drop point. Only then is a face merge or a person merge requested.
            try
            {
                if (e != null && e.Data != null)
                {
                    bool dropProcess = true;

                    // ドラッグ&ドロップ時の引数などのチェック処理
                    IDataObject dragSourceData = e.Data;

                    string dataViewName = string.Empty;
                    IDataObject argsData = null;
                    if (dropProcess)
                    {
                        // ドラッグ&ドロップ時の引数の確認
                        dataViewName = dragSourceData.GetData(CommonDefine.DragSourceDataViewName) as string;
                        // An empty view name or a missing parameter object means the data did not
                        // come from a drag built like the one in OnPreviewMouseMove, so nothing is
                        // merged.
                        argsData = dragSourceData.GetData(CommonDefine.DragSourceDataParam) as IDataObject;

                        if (string.IsNullOrEmpty(dataViewName) || argsData == null)
                        {
                            dropProcess = false;
                        }
                    }

                    IList<int> faceIDs = null;
                    if (dropProcess)
                    {
                        // ドラッグ時にデータに格納したFaceIDリストの取得
                        faceIDs = argsData.GetData(CommonDefine.DragSourceDataParamIdList) as int[];

                        // The dragged face ids are stored as an int array. Any other type reads as
                        // null and stops the drop.
                        if (faceIDs == null)
                        {
                            dropProcess = false;
                        }
                    }

                    PersonDataViewModel currentPerson = null;
                    if (dropProcess)
                    {
                        // ドラッグ&ドロップ中のマウス座標位置にあるListViewを取得する
                        Point dragDropEventPoint = e.GetPosition(this);

                        // The drop point is mapped to the person list box beneath it. Its
                        // PersonDataViewModel is the merge target, and without one the drop is
                        // ignored.
                        ListView UnregisteredPersonThumbnailListBox = this.GetPointToListBox(dragDropEventPoint);
                        if (UnregisteredPersonThumbnailListBox != null)
                        {
                            // ドラッグ&ドロップ中のマウス座標位置にある人物データを取得する
                            currentPerson = UnregisteredPersonThumbnailListBox.DataContext as PersonDataViewModel;
                            if (currentPerson == null)
                            {
                                dropProcess = false;
                            }
                        }
                        else
                        {
                            dropProcess = false;
                        }
                    }

                    if (dropProcess)
                    {
                        // ドラッグ&ドロップの挿入先の人物位置が未登録人物の場合
                        string[] splitdataViewName = dataViewName.Split('/');
                        // The view name is split on '/'. With one segment, the drag carried faces.
                        // With two segments, the second is the dragged person's id; for example
                        // "A/42" gives targetPersonID 42.
                        if (splitdataViewName.Length == 1)
                        {
                            // 同じ人物内への移動の場合は処理をスキップ
                            foreach (var id in faceIDs)
                            {
                                // If any dragged face already belongs to the target person, the
                                // whole face drop is skipped, not just that face. The loops do not
                                // stop early; they only clear the flag.
                                foreach (FaceDataViewModel item in currentPerson.ThumbnailViewItemViewModels)
                                {
                                    if (id == item.FaceData.FaceObject.FaceId)
                                    {
                                        dropProcess = false;
                                    }
                                }
                            }

                            if (dropProcess)
                            {
                                // 画像と人物を結合する処理
                                PersonController.IntegrateFaceDatas(currentPerson.PersonId, faceIDs);
                                // isOwnDrop tells OnPreviewMouseMove, after DoDragDropGlobalMenu
                                // returns, that the drop merged into this view, so it can tag the
                                // result with DropTarget.
                                this.isOwnDrop = true;
                            }
                        }
                        else if (splitdataViewName.Length == 2)
                        {
                            // 人物データの処理の場合
                            int targetPersonID = Convert.ToInt32(splitdataViewName[1], CultureInfo.InvariantCulture);

                            // 自分自身の中にドロップしたら何もしない
                            if (targetPersonID == currentPerson.PersonId)
                            {
                                // A person dropped onto its own list is ignored. A segment that is
                                // not a number makes Convert.ToInt32 throw a FormatException,
                                // which the catch below wraps in VAUnknownException.
                                dropProcess = false;
                            }

                            if (dropProcess)
                            {
                                // The merge receives the drop-target person's data and the dragged
                                // person's id.
                                PersonController.IntegratePersonDatas(currentPerson.PersonData, targetPersonID);
                                this.isOwnDrop = true;
                            }
                        }
                    }
                }

                // ドラッグで出来た赤枠を削除する
                this.RemoveDragMarker();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }
        #endregion

        #region 枠ビューIF
        /// <summary>
        /// 赤枠を表示する処理を実行します。
        /// </summary>
        /// <param name="dragPoint">ドラッグ中のマウス座標位置</param>
        private void InsertDragMarker(Point dragPoint)
        {
            // Keeps at most one marked list box. The first list under the pointer becomes
            // dropTargetListView and gets Tag set to true. Only the current target carries that
            // Tag, so a list whose Tag is null is a different list; the old marker is then removed
            // and this list is adopted. Hovering over the same list again leaves dropAria false
            // and changes nothing.
            bool dropAria = false;

            // 生成できる場所のリストビューを保持する
            if (this.dropTargetListView == null)
            {
                UnregisteredPersonThumbnailListBox UnregisteredPersonThumbnailListBox = this.GetPointToListBox(dragPoint) as UnregisteredPersonThumbnailListBox;
                if (UnregisteredPersonThumbnailListBox != null)
                {
                    this.dropTargetListView = UnregisteredPersonThumbnailListBox;
                    this.dropTargetListView.Tag = true;
                    dropAria = true;
                }
            }
            else
            {
                UnregisteredPersonThumbnailListBox UnregisteredPersonThumbnailListBox = this.GetPointToListBox(dragPoint) as UnregisteredPersonThumbnailListBox;
                if (UnregisteredPersonThumbnailListBox != null && UnregisteredPersonThumbnailListBox.Tag == null)
                {
                    this.RemoveDragMarker();
                    this.dropTargetListView = UnregisteredPersonThumbnailListBox;
                    this.dropTargetListView.Tag = true;
                    dropAria = true;
                    this.isEnableMarker = false;
                }
            }

            if (dropAria && !this.isEnableMarker)
            {
                // The adorner rectangle starts 5 units left of and above the list, keeps the
                // list's width and is 10 units taller. For a 300×120 list it is (-5, -5, 300,
                // 130), reaching 5 units above and below the list.
                this.dragPointMarkerAdorner = new DragPointMarkerAdorner(this.dropTargetListView);
                this.dragPointMarkerAdorner.InsertRect =
                    new Rect(
                             -5,
                             -5,
                             this.dropTargetListView.ActualWidth,
                             this.dropTargetListView.ActualHeight + 10);

                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this.dropTargetListView);
                layer.Add(this.dragPointMarkerAdorner);
                this.isEnableMarker = true;
                // If the pointer already lies inside the new marker, isSkipRemoveMarker is set so
                // that OnDragLeave keeps the marker on the next leave.
                bool isHit = this.IsHitDragMarkerArea(dragPoint);
                if (isHit)
                {
                    this.isSkipRemoveMarker = true;
                }
            }
        }

        /// <summary>
        /// 赤枠を削除する処理を実行します。
        /// </summary>
        private void RemoveDragMarker()
        {
            // ドラッグ＆ドロップで出来た赤枠を削除する
            if (this.dropTargetListView != null)
            {
                // Resets all four pieces of marker state: the adorner, the list's Tag, the target
                // list and the enabled flag. The next InsertDragMarker then starts from scratch.
                // With no target list, the call does nothing.
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this.dropTargetListView);
                if (layer != null && this.dragPointMarkerAdorner != null)
                {
                    layer.Remove(this.dragPointMarkerAdorner);
                }

                this.dragPointMarkerAdorner = null;
                this.dropTargetListView.Tag = null;
                this.dropTargetListView = null;
                this.isEnableMarker = false;
            }
        }

        /// <summary>
        /// ドラッグ位置が赤枠の範囲内かを判定します。
        /// </summary>
        /// <param name="dragPoint">ドラッグ中のマウス座標位置</param>
        /// <returns>挿入エリア上か</returns>
        private bool IsHitDragMarkerArea(Point dragPoint)
        {
            // Compares in screen coordinates, because the marker's origin is relative to the
            // target list and the drag point is relative to this viewer. Both edges are inclusive.
            // With the marker's origin at screen (100, 200) and size 300×130, a pointer at (250,
            // 330) hits and one at (250, 331) misses.
            bool returnResult = false;

            Point inDragControlPoint = (this.dropTargetListView).PointToScreen(
                new Point(
                          this.dragPointMarkerAdorner.InsertRect.X,
                          this.dragPointMarkerAdorner.InsertRect.Y));

            Point outDragControlPoint = this.PointToScreen(dragPoint);

            if (outDragControlPoint.X >= inDragControlPoint.X && outDragControlPoint.Y >= inDragControlPoint.Y)
            {
                double endWidth = inDragControlPoint.X + this.dragPointMarkerAdorner.InsertRect.Width;
                double endHeight = inDragControlPoint.Y + this.dragPointMarkerAdorner.InsertRect.Height;
                if (outDragControlPoint.X <= endWidth && outDragControlPoint.Y <= endHeight)
                {
                    returnResult = true;
                }
            }

            return returnResult;
        }

        /// <summary>
        /// ドラッグ位置に応じてスクロールを移動
        /// </summary>
        /// <param name="args">ドラッグ時の引数</param>
        private void AutoScroll(DragEventArgs args)
        {
            if (this.ScrollViewer != null)
            {
                // The pointer is measured against ScrollContentPresenter. Within 15 units inside
                // an edge, the view scrolls one line toward that edge per drag event. With a
                // presenter 400 high, Y in (0, 15] scrolls up and Y in [385, 400) scrolls down.
                // Vertical and horizontal checks are independent, so a corner scrolls both ways,
                // and points on or past an edge do not scroll.
                Point currentPosition = args.GetPosition(this.ScrollContentPresenter);

                if (currentPosition.Y > 0 && currentPosition.Y <= autoScrollMarginValue)
                {
                    this.ScrollViewer.LineUp();
                }
                else if (currentPosition.Y < this.ScrollContentPresenter.ActualHeight && currentPosition.Y >= this.ScrollContentPresenter.ActualHeight - autoScrollMarginValue)
                {
                    this.ScrollViewer.LineDown();
                }

                // ドラッグ中のスクロール
                if (currentPosition.X > 0 && currentPosition.X <= autoScrollMarginValue)
                {
                    this.ScrollViewer.LineLeft();
                }
                else if (currentPosition.X < this.ScrollContentPresenter.ActualWidth && currentPosition.X >= this.ScrollContentPresenter.ActualWidth - autoScrollMarginValue)
                {
                    this.ScrollViewer.LineRight();
                }
            }
        }
        #endregion

        #region "MouseWheel"
        /// <summary>
        /// マウスホイール処理実行時の処理を実施します。
        /// </summary>
        /// <param name='sender'>イベントが発生したオブジェクト</param>
        /// <param name='e'>イベント発生時の情報を格納する引数</param>
        protected override void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // A pending name edit is committed before the wheel scrolls it away. The event is
                // not marked handled, so scrolling still happens.
                this.CommitEditFaceName();
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }
        #endregion

        #region "Common"
        /// <summary>
        /// [Override]QueryContinueDragの処理を実行します。
        /// </summary>
        /// <param name='sender'>イベントが発生したオブジェクト</param>
        /// <param name='e'>イベント発生時の情報を格納する引数</param>
        protected override void OnQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // Called repeatedly during the global drag. Each call builds command data from the
            // whole current selection, with no primary item and the current screen cursor.
            // DraggingCommand gets it while the drag continues, and AfterDragCommand gets it once
            // the drag is dropped or cancelled. Each is skipped when its CanExecute refuses.
            try
            {
                if (e == null)
                {
                    return;
                }

                FrameworkElement element = e.Source as FrameworkElement;
                if (element == null)
                {
                    return;
                }

                var currentCursorPoint = CursorInfoHelper.GetCursorPosition();
                var data = CreateDragDropCommandParameter(this.selectedItems, null, currentCursorPoint);

                if (e.Action == DragAction.Continue)
                {
                    if (!DelegateCommand.RaiseCanExecuteCommand(this.DraggingCommand, data))
                    {
                        return;
                    }

                    DelegateCommand.RaiseExecuteCommand(this.DraggingCommand, data);
                }
                else
                {
                    if (!DelegateCommand.RaiseCanExecuteCommand(this.AfterDragCommand, data))
                    {
                        return;
                    }

                    DelegateCommand.RaiseExecuteCommand(this.AfterDragCommand, data);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// [Override]PreviewMouseUpイベントのときの処理を実施します。
        /// </summary>
        /// <param name='sender'>Sender</param>
        /// <param name='e'>MouseButtonEventArgs</param>
        protected override void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                // Ends a rubber band. If the adorner is missing, or the move never passed the drag
                // threshold so IsSelecting is still false, no selection is committed. The finally
                // block still finishes the rubber band, marks the event handled and releases mouse
                // capture.
                if (this.IsBeginDraggingSelection)
                {
                    SelectionAdorner adorner = null;
                    try
                    {
                        adorner = CommonListBoxGroupViewer.GetSelectionAdorner(this.ScrollContentPresenter);
                        if (adorner == null || !adorner.IsSelecting)
                        {
                            return;
                        }

                        // Passing false commits the selection covered by the rubber band instead
                        // of only highlighting it.
                        this.UpdateDraggingSelection(false);
                    }
                    finally
                    {
                        this.FinishDraggingSelection();

                        e.Handled = true;
                        Mouse.Capture(null);
                    }

                    return;
                }

                // return条件チェック
                if (this.currentMouseDownItem == null)
                {
                    return;
                }

                // A deferred press is applied on release with isMouseMove false. A plain click on
                // a face inside a multi-selection collapses the selection to that face. A Ctrl
                // click toggles the face in or out of the selection.
                var selectedItem = this.currentMouseDownItem.Item1;
                var isDownCtrl = this.currentMouseDownItem.Item2;
                this.UpdateSelectedItems(selectedItem, false, isDownCtrl, false);
                this.currentMouseDownItem = null;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// [Override]PreviewKeyDownの時に実行するイベント処理を実施します。
        /// </summary>
        /// <param name='sender'>Sender</param>
        /// <param name='e'>KeyEventArgs</param>
        protected override void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles keys for the view. While a rubber band runs, every key is swallowed. While a
            // header or thumbnail name is being edited, keys pass to the text box untouched.
            // Otherwise the key maps to a gesture of the person-view command or to navigation.
            try
            {
                if (e == null)
                {
                    return;
                }

                if (this.IsBeginDraggingSelection)
                {
                    e.Handled = true;
                    return;
                }

                ModifierKeys modifiers = e.KeyboardDevice.Modifiers;
                UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;

                if (viewController == null)
                {
                    // A missing or wrong DataContext is reported as an ArgumentNullException,
                    // which the catch below wraps in VAUnknownException.
                    throw new ArgumentNullException("DataContext is not UnregisteredPersonViewController.");
                } 
                
                if (viewController.HasEditingTextBoxHeader() || viewController.HasEditingTextBoxThumbnail())
                {
                    return;
                }

                if(viewController.HasFocusedThumbnail() && !viewController.HasEditingTextBoxThumbnail())
                {
                    // For Enter, Delete, F2 and Ctrl+P with a focused thumbnail, the selected face
                    // is scrolled into view, or its person is jumped to, before the command runs.
                    this.JumpTargetItemWithKey(modifiers, e.Key);
                }

                // This is the binding added first in OnLoaded. Modifier checks use equality, so
                // Ctrl+Shift+A or Ctrl+Shift+P do not match.
                ICommand personDataCommand = this.CommandBindings[0].Command;
                bool isHandled = false;
                switch (e.Key)
                {
                    case Key.P:
                        //未登録人物 印刷
                        if (modifiers == ModifierKeys.Control)
                        {
                            // Ctrl+P runs the print gesture but leaves the key unhandled, while
                            // Ctrl+A below marks it handled.
                            if (personDataCommand.CanExecute(PersonGestures.Print))
                            {
                                personDataCommand.Execute(PersonGestures.Print);
                            }
                        }

                        break;
                    case Key.A:
                        //未登録人物 全選択
                        if (modifiers == ModifierKeys.Control)
                        {
                            if (personDataCommand.CanExecute(PersonGestures.SelectAll))
                            {
                                personDataCommand.Execute(PersonGestures.SelectAll);
                            }

                            isHandled = true;
                        }

                        break;
                    case Key.Enter:
                        if (viewController.HasEditingTextBoxHeader() || viewController.HasEditingTextBoxThumbnail())
                        {
                            break;
                        }
                        else
                        {
                            if (personDataCommand.CanExecute(PersonGestures.Open))
                            {
                                personDataCommand.Execute(PersonGestures.Open);
                            }
                        }

                        break;
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        if (viewController.HasEditingTextBoxHeader() || viewController.HasEditingTextBoxThumbnail())
                        {
                            break;
                        }

                        // Arrow keys move the selection only when a thumbnail has focus, and then
                        // the key is marked handled so the scroll viewer does not also scroll.
                        if(viewController.HasFocusedThumbnail())
                        {
                            this.MoveSelectedItem(modifiers, e.Key);
                            isHandled = true;
                        }

                        break;
                    case Key.Home:
                        // Home, End, PageUp and PageDown first cancel any name edit, discarding
                        // its text, then scroll the whole view.
                        this.CancelEditFaceName();
                        this.ScrollToTop();
                        isHandled = true;
                        break;
                    case Key.End:
                        this.CancelEditFaceName();
                        this.ScrollToBottom();
                        isHandled = true;
                        break;
                    case Key.PageUp:
                        this.CancelEditFaceName();
                        this.PageUp();
                        isHandled = true;
                        break;
                    case Key.PageDown:
                        this.CancelEditFaceName();
                        this.PageDown();
                        isHandled = true;
                        break;
                    case Key.Space:
                        // Space is swallowed so it does not reach the list items.
                        isHandled = true;
                        break;
                    case Key.Delete:
                        //未登録人物 削除
                        if (viewController.HasEditingTextBoxHeader() || viewController.HasEditingTextBoxThumbnail())
                        {
                            break;
                        }
                        else
                        {
                            // Delete runs the exclusion gesture but leaves the key unhandled, as
                            // Enter does.
                            if (personDataCommand.CanExecute(PersonGestures.ExclusionPerson))
                            {
                                personDataCommand.Execute(PersonGestures.ExclusionPerson);
                            }
                        }

                        break;
                    default:
                        break;
                }

                e.Handled = isHandled;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// ジャンプ終了時の処理を実行します。
        /// </summary>
        /// <param name="target">ジャンプ先のターゲット</param>
        protected override void OnJumpEnded(object target)
        {
            // ジャンプ情報が無い場合は処理を終了
            if (this.jumpNextItemIndex == -1)
            {
                return;
            }

            // 人物データでなければ処理を終了
            PersonDataViewModel nextPerson = target as PersonDataViewModel;
            if (nextPerson == null)
            {
                return;
            }

            // If the face is still not realized, nextitem is null and UpdateSelectedItems returns
            // without change. The pending index is cleared either way.
            FaceDataViewModel nextitem = this.GetNextItemFromPanels(nextPerson, this.jumpNextItemIndex);

            // ジャンプ先の未登録画像で選択状態を更新する
            this.UpdateSelectedItems(nextitem, isDownShift, false, false);
            this.jumpNextItemIndex = -1;
        }
        #endregion
        #region "Menu"
        /// <summary>
        /// すべての選択状態を解除します。
        /// </summary>
        internal override void ClearSelectedItems()
        {
            // Deselects every face the controller reports as selected and removes each one from
            // selectedItems. SelectedItem remains the current face but loses IsSelected. Setting
            // SelectedItem to null before assigning the same face again makes that assignment a
            // change of value.
            UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;

            List<FaceDataViewModel> selectedThumnails = viewController.GetSelectedThumbnails();

            foreach (var item in selectedThumnails)
            {
                item.IsSelected = false;
                if (this.selectedItems != null)
                {
                    if (this.selectedItems.Contains(item))
                    {
                        this.selectedItems.Remove(item);
                    }
                }
            }

            if (this.SelectedItem != null)
            {
                FaceDataViewModel selectedItem = this.SelectedItem as FaceDataViewModel;
                this.SelectedItem = null;
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = false;
                    this.SelectedItem = selectedItem;
                }
            }

            // Assigning the list back to SelectedItems passes the reduced selection to the base.
            this.SelectedItems = this.selectedItems;
        }

        /// <summary>
        /// 　人物を除いたすべての選択状態を解除します。
        /// </summary>
        /// <param name="person">選択状態を解除しない人物</param>
        internal void ClearSelectedItemsWithoutPerson(PersonDataViewModel person)
        {
            // Keeps the given person's faces selected and deselects all other faces. Removal
            // checks the selectedItems field but removes from the list returned by the
            // SelectedItems property, which is then assigned back.
            UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;

            List<FaceDataViewModel> selectedThumnails = viewController.GetSelectedThumbnails();
            IList selectedItems = this.SelectedItems;
            foreach (var item in selectedThumnails)
            {
               if(item.PersonDataViewModel.PersonId != person.PersonId)
               {
                    item.IsSelected = false;
                    if(this.selectedItems != null)
                    {
                        if(this.selectedItems.Contains(item))
                        {
                            selectedItems.Remove(item);
                        }
                    }
               }
            }

            this.SelectedItems = selectedItems;
            // If the current item belongs to another person, it loses selection and focus and
            // SelectedItem stays null. If it belongs to the kept person, it is assigned back after
            // the null.
            if (this.SelectedItem != null)
            {
                FaceDataViewModel selectedItem = this.SelectedItem as FaceDataViewModel;
                if (selectedItem != null)
                {
                    this.SelectedItem = null;
                    if (selectedItem.PersonDataViewModel.PersonId != person.PersonId)
                    {
                        selectedItem.IsSelected = false;
                        selectedItem.IsFocused = false;
                        return;
                    }
                    else
                    {
                        this.SelectedItem = selectedItem;
                        return;
                    }
                }
                else
                {
                    this.SelectedItem = null;
                }
            }
        }
        #endregion

        #region Menu/Command
        /// <summary>
        /// 人物名の編集状態を解除する処理を実行します。
        /// </summary>
        private void CancelHeaderTextEdit()
        {
            // Stops at the first person whose header is in edit mode, so at most one header leaves
            // editing per call.
            UnregisteredPersonViewController ctrl = this.DataContext as UnregisteredPersonViewController;
            if (ctrl != null)
            {
                foreach (var item in ctrl.PersonDataViewModelList)
                {
                    if (item.IsEditing)
                    {
                        item.IsEditing = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// ビュー変更コマンド
        /// </summary>
        public ICommand ChangeViewCommand
        {
            set
            {
                this.SetValue(ChangeViewCommandProperty, value);
            }

            get
            {
                return (ICommand)this.GetValue(ChangeViewCommandProperty);
            }
        }

        /// <summary>
        /// 全選択コマンド
        /// </summary>
        public ICommand SelectAllItemsCommand
        {
            // OnLoaded assigns a DelegateCommand over SelectAllItems through this setter.
            set
            {
                this.SetValue(SelectAllItemsCommandProperty, value);
            }

            get
            {
                return (ICommand)this.GetValue(SelectAllItemsCommandProperty);
            }
        }

        /// <summary>
        /// 人物ドロップ位置コマンド
        /// </summary>
        public ICommand JumpTargetItemCommand
        {
            // OnLoaded assigns a DelegateCommand over JumpTargetItem through this setter, which
            // accepts a FaceDataViewModel parameter.
            set
            {
                this.SetValue(JumpTargetItemCommandProperty, value);
            }

            get
            {
                return (ICommand)this.GetValue(JumpTargetItemCommandProperty);
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// 指定人物のリストボックスを取得する処理を実行します。
        /// </summary>
        /// <param name="targetPerson">
        /// 人物データ
        /// </param>
        /// <returns>
        /// 指定人物のリストボックス
        /// </returns>
        internal override CommonThumbnailListBox GetThumbnailListBox(PersonDataViewModel targetPerson)
        {
            // Searches the realized children of the items panel for the list box whose person has
            // the same PersonId. A null result means that person's list is not among the panel's
            // children. JumpTargetItem and MoveFocusedItem use that result to choose between
            // jumping to the person and scrolling to the item.
            if (targetPerson == null)
            {
                return null;
            }

            UnregisteredPersonThumbnailListBox targetListBox = null;
            foreach (UIElement child in this.ListBoxGroupViewerItemsPanel.Children)
            {

                UnregisteredPersonThumbnailListBox thumbnailListBox = ElementTreeUtilities.FindVisualChild<UnregisteredPersonThumbnailListBox>(child);
                if (thumbnailListBox == null)
                {
                    continue;
                }

                PersonDataViewModel viewModel = thumbnailListBox.DataContext as PersonDataViewModel;
                if (viewModel != null && viewModel.PersonId == targetPerson.PersonId)
                {
                    targetListBox = thumbnailListBox;
                    break;
                }
            }

            return targetListBox;
        }

        /// <summary>
        /// 指定位置の顔を取得する処理を実行します。
        /// </summary>
        /// <param name="obj">対象オブジェクト</param>
        /// <returns>指定位置の顔</returns>
        private CommonThumbnailListViewItem GetThumbnailListViewItem(DependencyObject obj)
        {
            // Walks up from the element that received the input to the nearest list view item, so
            // a press on any part of a thumbnail resolves to its item.
            return ElementTreeUtilities.FindAncestor<CommonThumbnailListViewItem>(obj);
        }

        /// <summary>
        /// 指定位置の顔を取得する処理を実行します。
        /// </summary>
        /// <param name="point">マウスポインタ</param>
        /// <returns>指定位置の顔</returns>
        private CommonThumbnailListViewItem GetThumbnailListViewItem(Point point)
        {
            // The position-based variant serves presses arriving through the action-button popup,
            // where no element of this viewer's tree is the original source.
            return this.GetElementFromPosition<CommonThumbnailListViewItem>(point);
        }

        /// <summary>
        /// マウスの座標が背景部分かどうか判別する
        /// </summary>
        /// <param name="obj">対象オブジェクト</param>
        /// <returns>マウスの座標が背景部分</returns>
        private bool CheckBackgroundClick(DependencyObject obj)
        {
            // Text boxes, text blocks and scroll bars are not background. Excluding text blocks
            // lets OnPreviewMouseDown treat a press on person header text separately instead of
            // clearing everything.
            TextBox textBox = ElementTreeUtilities.FindAncestor<TextBox>(obj);
            if (textBox != null)
            {
                // 入力出来るテキストボックス上の時はスルーする
                return false;
            }

            TextBlock textBlock = ElementTreeUtilities.FindAncestor<TextBlock>(obj);
            if (textBlock != null)
            {
                return false;
            }

            ScrollBar scrollBar = ElementTreeUtilities.FindAncestor<ScrollBar>(obj);
            if (scrollBar != null)
            {
                // スクロールバーの部分の時はスルーする
                return false;
            }

            return true;
        }

        /// <summary>
        /// マウスの座標が背景部分かどうか判別する
        /// </summary>
        /// <param name="point">対象オブジェクト</param>
        /// <returns>マウスの座標が背景部分</returns>
        private bool CheckBackgroundClick(Point point)
        {
            // The position-based check excludes only text boxes and scroll bars, so in the popup
            // case a point over header text counts as background.
            TextBox textBox = this.GetElementFromPosition<TextBox>(point);
            if (textBox != null)
            {
                // 入力出来るテキストボックス上の時はスルーする
                return false;
            }

            ScrollBar scrollBar = this.GetElementFromPosition<ScrollBar>(point);
            if (scrollBar != null)
            {
                // スクロールバーの部分の時はスルーする
                return false;
            }

            return true;
        }

        /// <summary>
        /// 選択された未登録画像をリストに追加・削除する処理を実行します。
        /// </summary>
        /// <param name="targetItem">処理を実行する未登録画像</param>
        /// <param name="isDownShift">Shitfキーが押されたか</param>
        /// <param name="isDownCtrl">Ctrlキーが押されたか</param>
        /// <param name="isKeepSelect">クリックした画像が現在選択中の画像におけるselectedItems内に既に含まれているか</param>   
        /// <param name="isMouseMove">マウス移動時の呼び出しか</param>   
        /// <param name="isKeyDown">キー操作による呼び出しか</param>   
        private void UpdateSelectedItems(FaceDataViewModel targetItem, bool isDownShift, bool isDownCtrl, bool isKeepSelect, bool isMouseMove = false, bool isKeyDown = false)
        {
            // Central selection update for mouse, keyboard and jump input. It focuses the face,
            // picks the range or the single-face path, pushes the resulting list to SelectedItems,
            // sets SelectedItem and scrolls the face into view. A null face changes nothing.
            if (targetItem == null)
            {
                return;
            }

            if (!targetItem.IsFocused)
            {
                targetItem.IsFocused = true;
            }

            // For mouse input, Shift overrides Ctrl, so Shift+Ctrl+click is a plain range.
            // Keyboard input keeps both, so Ctrl+Shift+arrow can add a range to the existing
            // selection.
            if (!isKeyDown)
            {
                if (isDownShift)
                {
                    if (isDownCtrl)
                    {
                        isDownCtrl = false;
                    }
                }
            }

            // Mouse-button calls change the list unless Ctrl and keep are set without Shift, as on
            // a Ctrl right click on an already selected face. Mouse-move calls change it only with
            // Ctrl. Ctrl+arrow passes Ctrl and keep without Shift, so focus moves but the selected
            // set stays.
            if ((!isMouseMove && (isDownShift || (!isDownCtrl) || !isKeepSelect)) ||
                (isMouseMove && isDownCtrl != false))
            {
                // ダウンしたアイテムを含むリストをクリア
                if (isDownShift)
                {
                    this.UpdateSelectionWithContinuous(targetItem, isDownCtrl);
                }
                else
                {
                    this.UpdateSelectionWithIntermittent(targetItem, isDownCtrl, isKeepSelect);
                }

                // Assigning the field back to SelectedItems hands the rebuilt list to the base.
                // UpdateSelectionWithContinuous replaces the field with a new list, so the
                // assignment is needed after either path.
                this.SelectedItems = this.selectedItems;
            }

            // A Shift selection leaves the anchor where it was, so repeated Shift clicks measure
            // from the same face. With the anchor at index 3, Shift-clicking 7 and then 5 leaves
            // faces 3 to 5 selected.
            if (!isDownShift)
            {
                this.lastSelectedItem = targetItem;
            }

            this.SelectedItem = targetItem;

            this.MoveFocusedItem(targetItem);
        }

        /// <summary>
        /// 断続選択でリストを更新する処理を実行します。
        /// </summary>
        /// <param name="targetItem">処理を実行する未登録画像</param>
        /// <param name="isDownCtrl">Ctrlキーが押されたか</param>
        /// <param name="isKeepSelect">クリックした画像が現在選択中の画像における selectedItems内に既に含まれているか</param>
        private void UpdateSelectionWithIntermittent(FaceDataViewModel targetItem, bool isDownCtrl, bool isKeepSelect)
        {
            // 選択したItemが選択リストに含まれているかの確認
            bool isContainSelectItem = this.selectedItems.Contains(targetItem);

            // Clicking the only selected face without Ctrl, or clicking a selected face when keep
            // is set, leaves everything as it is.
            if ((isContainSelectItem && this.selectedItems.Count == 1 && !isDownCtrl) ||
                (isContainSelectItem && isKeepSelect != false))
            {
                return;
            }

            if (!isDownCtrl)
            {
                // 人物ビューの選択状態を解除する
                foreach (object obj in this.selectedItems)
                {
                    // Without Ctrl, every other selected face loses its flag here. The list itself
                    // is cleared below, once the target's new state is known.
                    FaceDataViewModel item = obj as FaceDataViewModel;
                    if (item != null)
                    {
                        if (item != targetItem)
                        {
                            item.IsSelected = false;
                        }
                    }
                }
            }

            // Ctrl on a face that is already selected, with keep unset, turns it off. In every
            // other case the face ends up selected.
            bool newIsSelected = true;
            if (targetItem.IsSelected)
            {
                // Ctrlキーを離した場合を想定
                if (isDownCtrl && !isKeepSelect)
                {
                    newIsSelected = false;
                }
            }

            // A selected target without Ctrl becomes the only entry in the list, and with Ctrl it
            // is appended. A deselected target, which can happen only with Ctrl, is removed from
            // the list.
            targetItem.IsSelected = newIsSelected;
            if (newIsSelected)
            {
                if (!isDownCtrl)
                {
                    this.selectedItems.Clear();
                }

                this.selectedItems.Add(targetItem);
            }
            else
            {
                if (!isDownCtrl)
                {
                    this.selectedItems.Clear();
                }
                else
                {
                    this.selectedItems.Remove(targetItem);
                }
            }

            this.lastSelectedItem = targetItem;
        }

        /// <summary>
        /// 連続選択でリストを更新する処理を実行します。
        /// </summary>
        /// <param name="currentItem">処理を実行する未登録画像</param>
        /// <param name="isDownCtrl">Ctrlキーが押されたか</param>
        private void UpdateSelectionWithContinuous(FaceDataViewModel currentItem, bool isDownCtrl)
        {
            // Selects a range by position in the controller's FaceIDList, which orders faces
            // across all persons. With no anchor the range starts at index 0. If the anchor is not
            // a face, or the anchor or the clicked face is missing from the list, nothing changes.
            UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;
            if (viewController == null)
            {
                throw new InvalidOperationException("DataContext is not UnregisteredPersonViewController.");
            }

            int lastSelectedIndex = 0;
            if (this.lastSelectedItem != null)
            {
                FaceDataViewModel lastItem = this.lastSelectedItem as FaceDataViewModel;
                if (lastItem == null)
                {
                    return;
                }

                lastSelectedIndex = viewController.FaceIDList.IndexOf(lastItem.FaceData.FaceObject.FaceId);
                if (lastSelectedIndex == -1)
                {
                    return;
                }
            }

            int currentIndex = viewController.FaceIDList.IndexOf(currentItem.FaceData.FaceObject.FaceId);
            if (currentIndex == -1)
            {
                return;
            }

            int startIndex = 0;
            int endIndex = 0;
            // The bounds are ordered so the range is the same whichever end was clicked. With the
            // anchor at 6 and a click at 2, ids at indexes 2 to 6 inclusive are collected, five
            // faces.
            if (lastSelectedIndex < currentIndex)
            {
                startIndex = lastSelectedIndex;
                endIndex = currentIndex;
            }
            else
            {
                startIndex = currentIndex;
                endIndex = lastSelectedIndex;
            }

            // startIndexからendIndexまでの選択対象FaceIDリストの作成
            List<int> faceIDList = new List<int>();
            for (int i = startIndex; i <= endIndex; i++)
            {
                faceIDList.Add(viewController.FaceIDList[i]);
            }

            // Every face of every person is visited. A face in the range is selected; a face
            // outside it stays selected only if it was selected before and Ctrl is held; every
            // other face is deselected. The new list then replaces selectedItems.
            IList<FaceDataViewModel> updatedSelectedItems = new List<FaceDataViewModel>();

            // 人物ビューの選択状態を更新
            foreach (var item in viewController.PersonDataViewModelList)
            {
                foreach (FaceDataViewModel thumbnailDataViewModel in item.ThumbnailViewItemViewModels)
                {
                    bool currentIsSelected = false;
                    if (faceIDList.Contains(thumbnailDataViewModel.FaceData.FaceObject.FaceId))
                    {
                        currentIsSelected = true;
                    }
                    else if (this.selectedItems.Contains(thumbnailDataViewModel) && isDownCtrl)
                    {
                        currentIsSelected = true;
                    }

                    thumbnailDataViewModel.IsSelected = currentIsSelected;
                    if (currentIsSelected)
                    {
                        updatedSelectedItems.Add(thumbnailDataViewModel);
                    }
                }
            }

            // //////////////////////////////////////////////////////////////////////////////
            // 人物ビュー状態の保持
            // //////////////////////////////////////////////////////////////////////////////
            this.selectedItems = updatedSelectedItems as IList;
        }

        /// <summary>
        /// 矢印キーで選択を移動する処理を実行します。
        /// </summary>
        /// <param name="modifiers">押されているキー情報</param>
        /// <param name="arrowKey">矢印キー</param>
        private void MoveSelectedItem(ModifierKeys modifiers, Key arrowKey)
        {
            // Moves the selection one step within the current person's grid, or across to the
            // neighbouring person at the edges. The Shift state goes into the base isDownShift
            // field so that OnJumpEnded can reuse it if the move has to wait for a jump.
            FaceDataViewModel selectedItem = this.SelectedItem as FaceDataViewModel;
            if (selectedItem == null)
            {
                return;
            }

            PersonDataViewModel currentPerson = selectedItem.PersonDataViewModel;
            if (currentPerson == null)
            {
                return;
            }

            int itemIndex = currentPerson.ThumbnailViewItemViewModels.IndexOf(selectedItem);

            // Shiftキー押下中か
            this.isDownShift = (modifiers & ModifierKeys.Shift) > 0;

            // Ctrlキー押下中か
            bool isDownCtrl = (modifiers & ModifierKeys.Control) > 0; // Ctrlキー押下中か

            // Ctrl sets keep, which in UpdateSelectedItems leaves the selected set unchanged
            // unless Shift is also held, so Ctrl+arrow only moves focus.
            bool isKeepSelect = false;

            if (isDownCtrl)
            {
                isKeepSelect = true;
            }

            FaceDataViewModel nextItem = null;

            if (arrowKey == Key.Up)
            {
                nextItem = this.GetUpNextItem(currentPerson, itemIndex);
            }
            else if (arrowKey == Key.Down)
            {
                nextItem = this.GetDownNextItem(currentPerson, itemIndex);
            }
            else if (arrowKey == Key.Left)
            {
                nextItem = this.GetLeftNextItem(currentPerson, itemIndex);
            }
            else if (arrowKey == Key.Right)
            {
                nextItem = this.GetRightNextItem(currentPerson, itemIndex);
            }

            // isKeyDown is true, so Shift does not cancel Ctrl. A null nextItem, at the last face
            // of the last person or while a jump is pending, changes nothing.
            this.UpdateSelectedItems(nextItem, this.isDownShift, isDownCtrl, isKeepSelect, false, true);
        }

        /// <summary>
        /// ↑キーの次の未登録画像の取得処理を実行します。
        /// </summary>
        /// <param name="currentPerson">現在の人物</param>
        /// <param name="currentItemIndex">現在の人物における画像のインデックス</param>
        /// <returns>↑キーの次の未登録画像</returns>
        private FaceDataViewModel GetUpNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            // The row width comes from how many thumbnails fit in the person's available size.
            // With 5 per row, index 7 moves to 2. Any other first-row index such as 3 moves to
            // index 0. Index 0 moves to the last face of the previous person.
            FaceDataViewModel nextItem = null;

            int widthCount = currentPerson.CalculateChildrenPerRow(currentPerson.AvailableSize);

            int firstRowMaxNumber = widthCount - 1;

            // ↑キー押下＋現在選択している位置は1行目
            if (currentItemIndex <= firstRowMaxNumber)
            {
                // 先頭の画像であれば前の人物の最後の画像に変更する
                if (currentItemIndex == 0)
                {
                    nextItem = this.GetNextItemFromNextPerson(currentPerson, false);
                }
                else
                {
                    nextItem = this.GetNextItem(currentPerson, 0);
                }
            }
            else
            {
                nextItem = this.GetNextItem(currentPerson, currentItemIndex - widthCount);
            }

            return nextItem;
        }

        /// <summary>
        /// ↓キーの次の未登録画像の取得処理を実行します。
        /// </summary>
        /// <param name="currentPerson">現在の人物</param>
        /// <param name="currentItemIndex">現在の人物における画像のインデックス</param>
        /// <returns>↓キーの次の未登録画像</returns>
        private FaceDataViewModel GetDownNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            FaceDataViewModel nextItem = null;

            // With 12 faces and 5 per row, lastRowMinNumber is 7. Index 4 moves to 9, and indexes
            // 7 to 10 move to the last face, 11. Index 11 moves to the first face of the next
            // person. Index 6 moves to 11 by adding a full row.
            int widthCount = currentPerson.CalculateChildrenPerRow(currentPerson.AvailableSize);

            int lastRowMinNumber = currentPerson.ThumbnailViewItemViewModels.Count - widthCount;

            // ↓キー押下＋現在選択している位置は最終行
            if (currentItemIndex >= lastRowMinNumber)
            {
                // 最後の画像であれば次の人物の先頭の画像に変更する
                if (currentItemIndex == currentPerson.ThumbnailViewItemViewModels.Count - 1)
                {
                    nextItem = this.GetNextItemFromNextPerson(currentPerson, true);
                }
                else
                {
                    nextItem = this.GetNextItem(currentPerson, currentPerson.ThumbnailViewItemViewModels.Count - 1);
                }
            }
            else
            {
                nextItem = this.GetNextItem(currentPerson, currentItemIndex + widthCount);
            }

            return nextItem;
        }

        /// <summary>
        /// ←キーの次の未登録画像の取得処理を実行します。
        /// </summary>
        /// <param name="currentPerson">現在の人物</param>
        /// <param name="currentItemIndex">現在の人物における画像のインデックス</param>
        /// <returns>←キーの次の未登録画像</returns>
        private FaceDataViewModel GetLeftNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            // Left steps back one face, and from index 0 it moves to the last face of the previous
            // person.
            FaceDataViewModel nextItem = null;

            int firstMaxNumber = 0;

            if (currentItemIndex == firstMaxNumber)
            {
                nextItem = this.GetNextItemFromNextPerson(currentPerson, false);
            }
            else
            {
                nextItem = this.GetNextItem(currentPerson, currentItemIndex - 1);
            }

            return nextItem;
        }

        /// <summary>
        /// →キーの次の未登録画像の取得処理を実行します。
        /// </summary>
        /// <param name="currentPerson">現在の人物</param>
        /// <param name="currentItemIndex">現在の人物における画像のインデックス</param>
        /// <returns>→キーの次の未登録画像</returns>
        private FaceDataViewModel GetRightNextItem(PersonDataViewModel currentPerson, int currentItemIndex)
        {
            // Right steps forward one face, and from the last face it moves to the first face of
            // the next person.
            FaceDataViewModel nextItem = null;

            int lastMaxNumber = currentPerson.ThumbnailViewItemViewModels.Count - 1;

            if (currentItemIndex == lastMaxNumber)
            {
                nextItem = this.GetNextItemFromNextPerson(currentPerson, true);
            }
            else
            {
                nextItem = this.GetNextItem(currentPerson, currentItemIndex + 1);
            }

            return nextItem;
        }

        /// <summary>
        /// 他の人物から未登録画像を取得する処理を実行します。
        /// </summary>
        /// <param name="currentPerson">現在の人物</param>
        /// <param name="forward">前方向かどうか</param>
        /// <returns>他の人物の未登録画像</returns>
        private FaceDataViewModel GetNextItemFromNextPerson(PersonDataViewModel currentPerson, bool forward)
        {
            // Moving forward lands on the next person's first face, and moving backward on the
            // previous person's last face. At either end of the person list there is no neighbour
            // and null is returned.
            PersonDataViewModel nextPerson = this.GetNextPerson(currentPerson, forward);
            if (nextPerson == null)
            {
                return null;
            }

            int nextItemIndex = 0;

            if (forward)
            {
                nextItemIndex = 0;
            }
            else
            {
                nextItemIndex = nextPerson.ThumbnailViewItemViewModels.Count - 1;
            }

            FaceDataViewModel nextItem = this.GetNextItemFromPanels(nextPerson, nextItemIndex);

            // ビュー上にアイテムがない場合、ジャンプを要求する
            if (nextItem == null)
            {
                this.jumpNextItemIndex = nextItemIndex;
                this.JumpTargetPerson(nextPerson);
            }

            return nextItem;
        }

        /// <summary>
        /// 他の人物を取得する処理を実行します。
        /// </summary>
        /// <param name="currentPerson">現在の人物</param>
        /// <param name="forward">前方向かどうか</param>
        /// <returns>他の人物データ</returns>
        private PersonDataViewModel GetNextPerson(PersonDataViewModel currentPerson, bool forward)
        {
            PersonDataViewModel nextPerson = null;

            UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;

            if (viewController == null)
            {
                return null;
            }

            // Neighbours are taken from the controller's person order, not from the visual panel.
            // Only the next or previous entry is considered.
            int personIndex = viewController.PersonDataViewModelList.IndexOf(currentPerson);

            if (forward)
            {
                int lastMaxNumber = viewController.PersonDataViewModelList.Count - 1;

                if (personIndex < lastMaxNumber)
                {
                    nextPerson = viewController.PersonDataViewModelList[personIndex + 1];
                }
            }
            else
            {
                int firstMaxNumber = 0;

                if (personIndex > firstMaxNumber)
                {
                    nextPerson = viewController.PersonDataViewModelList[personIndex - 1];
                }
            }

            return nextPerson;
        }

        /// <summary>
        /// 次の未登録画像データを取得する処理を実行します。
        /// </summary>
        /// <param name="nextPerson">次の人物データ</param>
        /// <param name="nextItemIndex">人物データ内での位置</param>
        /// <returns>次の未登録画像</returns>
        private FaceDataViewModel GetNextItemFromPanels(PersonDataViewModel nextPerson, int nextItemIndex)
        {
            FaceDataViewModel nextItem = null;

            // Returns a face only when the person's list box is among the panel's realized
            // children. Persons are matched by reference here, unlike GetThumbnailListBox, which
            // compares PersonId.
            foreach (UIElement child in this.ListBoxGroupViewerItemsPanel.Children)
            {

                UnregisteredPersonThumbnailListBox thumbnailListBox = ElementTreeUtilities.FindVisualChild<UnregisteredPersonThumbnailListBox>(child);
                if (thumbnailListBox == null)
                {
                    continue;
                }

                PersonDataViewModel viewModel = thumbnailListBox.DataContext as PersonDataViewModel;
                if (viewModel == nextPerson)
                {
                    nextItem = this.GetNextItem(nextPerson, nextItemIndex);
                    break;
                }
            }

            return nextItem;
        }

        /// <summary>
        /// 次の未登録画像データを取得する処理を実行します。
        /// </summary>
        /// <param name="nextPerson">次の人物データ</param>
        /// <param name="nextItemIndex">人物データ内での位置</param>
        /// <returns>次の未登録画像</returns>
        private FaceDataViewModel GetNextItem(PersonDataViewModel nextPerson, int nextItemIndex)
        {
            // The index must lie within 0 to Count - 1 of the person's thumbnails, because the
            // collection indexer throws outside that range.
            return nextPerson.ThumbnailViewItemViewModels[nextItemIndex] as FaceDataViewModel;
        }

        /// <summary>
        /// フォーカスを移動し、対象の未登録画像が見えるようにスクロールします。
        /// </summary>
        /// <param name="targetItem">対象子ビュー</param>
        private void MoveFocusedItem(FaceDataViewModel targetItem)
        {
            // Focuses the face and, when its list box and list item are realized, passes the item
            // to the base scrolling method so the face comes into view. An unrealized face is only
            // focused.
            if (targetItem == null)
            {
                return;
            }

            if (!targetItem.IsFocused)
            {
                targetItem.IsFocused = true;
            }
            UnregisteredPersonThumbnailListBox targetListBox = this.GetThumbnailListBox(targetItem.PersonDataViewModel) as UnregisteredPersonThumbnailListBox;
            if (targetListBox != null)
            {
                CommonThumbnailListViewItem listViewItem = PersonThumbnailGroupViewer.GetThumbnailListViewItem(targetListBox, targetItem);
                if (listViewItem != null)
                {
                    this.MoveScrollLine(listViewItem);
                }
            }
        }

        /// <summary>
        /// ビューが持つ縦横方向へのスクロール
        /// </summary>
        /// <param name="currentPosition">現在位置のポインタ</param>
        private void MoveScrollLine(Point currentPosition)
        {
            // The panel inside the content presenter provides the scrolling. A point outside the
            // viewport scrolls one line toward it on each call. Because the rubber band calls this
            // on every mouse move, holding the pointer outside keeps scrolling. AutoScroll, by
            // contrast, reacts within 15 units inside the edges.
            IScrollInfo scrollInfo = ElementTreeUtilities.FindVisualChild<Panel>(this.ScrollContentPresenter) as IScrollInfo;
            if (scrollInfo == null)
            {
                return;
            }

            if (currentPosition.Y > scrollInfo.ViewportHeight)
            {
                scrollInfo.LineDown();
            }
            else if (currentPosition.Y < 0)
            {
                scrollInfo.LineUp();
            }

            // ドラッグ中のスクロール処理
            if (currentPosition.X > scrollInfo.ViewportWidth)
            {
                scrollInfo.LineRight();
            }
            else if (currentPosition.X < 0)
            {
                scrollInfo.LineLeft();
            }
        }

        /// <summary>
        /// 指定する未登録画像データの位置にビューを移動させます。
        /// </summary>
        /// <param name="param">コマンドパラメータ</param>
        private void JumpTargetItem(object param)
        {
            // Command entry point. Besides bringing the face into view, it makes the face the
            // anchor for later Shift ranges.
            FaceDataViewModel targetItemDataContext = param as FaceDataViewModel;
            if (targetItemDataContext == null)
            {
                return;
            }

            this.JumpTargetItem(targetItemDataContext);
            this.lastSelectedItem = targetItemDataContext;
        }

        /// <summary>
        /// 指定する未登録画像データの位置にビューを移動させます。
        /// </summary>
        /// <param name="targetItem">対象未登録画像</param>
        private void JumpTargetItem(FaceDataViewModel targetItem)
        {
            // If the face's person list box is not realized, the view jumps to the person instead.
            // The index is set to -1 first so that OnJumpEnded does not change the selection
            // afterwards.
            UnregisteredPersonThumbnailListBox targetListBox = this.GetThumbnailListBox(targetItem.PersonDataViewModel) as UnregisteredPersonThumbnailListBox;
            if (targetListBox == null)
            {
                this.jumpNextItemIndex = -1;
                this.JumpTargetPerson(targetItem.PersonDataViewModel);
                return;
            }

            this.MoveFocusedItem(targetItem);
        }

        /// <summary>
        /// 指定するキーで遷移した未登録画像データの位置にビューを移動させます。
        /// </summary>
        /// <param name="modifiers">押されているキー情報</param>
        /// <param name="key">押下されたキー</param>
        private void JumpTargetItemWithKey(ModifierKeys modifiers, Key key)
        {
            // Only Enter, Delete, F2 and Ctrl+P bring the selected face into view, before
            // OnPreviewKeyDown runs the matching gesture.
            FaceDataViewModel selectedItem = this.SelectedItem as FaceDataViewModel;
            if (selectedItem == null)
            {
                return;
            }

            switch (key)
            {
                case Key.Enter:
                case Key.Delete:
                case Key.F2:
                    this.JumpTargetItem(selectedItem);
                    break;
                case Key.P:
                    if (modifiers == ModifierKeys.Control)
                    {
                        this.JumpTargetItem(selectedItem);
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 指定する人物データの位置にスクロールを移動させます。
        /// </summary>
        /// <param name="targetPerson">対象人物</param>
        private void JumpTargetPerson(PersonDataViewModel targetPerson)
        {
            // The jump is requested through the controller's JumpTarget property.
            UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;
            if (viewController == null)
            {
                throw new InvalidOperationException("DataContext is not UnregisteredPersonViewController.");
            }

            // 同一のアイテムの場合は、設定しても発火しないため、先にNULLを設定する
            if (viewController.JumpTarget == targetPerson)
            {
                viewController.JumpTarget = null;
            }

            viewController.JumpTarget = targetPerson;
        }

        /// <summary>
        /// 　顔が含まれている人物の画像をすべて選択状態にします。
        /// 　顔の指定がない場合には表示位置先頭の人物の画像をすべて選択状態にします。
        /// </summary>
        /// <param name="param">コマンドパラメータ</param>
        private void SelectAllItems(object param)
        {
            // Selects every face of one person and deselects all other persons. Without a face
            // parameter, the person is the one whose list box lies at point (0, 0) of this viewer,
            // the top-left corner. With a face parameter, the person is the one whose thumbnails
            // contain it. SelectedAllItems collects the result.
            UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;

            if (viewController == null)
            {
                throw new InvalidOperationException("DataContext is not UnregisteredPersonViewController.");
            }

            this.SelectedAllItems = new List<FaceDataViewModel>();
            PersonDataViewModel focusPersonViewModel = null;
            FaceDataViewModel newSelectedItem = null;

            FaceDataViewModel focusItem = param as FaceDataViewModel;
            if (focusItem == null)
            {
                // 未登録ビューの処理
                Point pt = new Point(0, 0);
                UnregisteredPersonThumbnailListBox listView = this.GetPointToListBox(pt) as UnregisteredPersonThumbnailListBox;
                if (listView == null)
                {
                    return;
                }

                focusPersonViewModel = listView.DataContext as PersonDataViewModel;

                foreach (var personViewModel in viewController.PersonDataViewModelList)
                {
                    bool isFocusedPerson = false;

                    // Persons are compared by PersonId.
                    if (personViewModel.PersonId == focusPersonViewModel.PersonId)
                    {
                        isFocusedPerson = true;
                    }

                    // A person with at least BackGroundSelectAllCount faces is selected on a
                    // worker thread behind a wait dialog, and smaller persons are selected inline.
                    // Persons other than the chosen one always take the inline path with false,
                    // which deselects them.
                    if (isFocusedPerson && personViewModel.ThumbnailViewItemViewModels.Count >= ApplicationEnvironment.BackGroundSelectAllCount)
                    {
                        SelectAllBackground(personViewModel.ThumbnailViewItemViewModels, param);
                    }
                    else
                    {
                        // 人物の中の全画像の選択
                        foreach (FaceDataViewModel thumbnailViewItemViewModel in personViewModel.ThumbnailViewItemViewModels)
                        {
                            thumbnailViewItemViewModel.IsSelected = isFocusedPerson;

                            if (isFocusedPerson)
                            {
                                this.SelectedAllItems.Add(thumbnailViewItemViewModel);
                            }
                        }
                    }
                }

                ((ThumbnailViewItemViewModel)focusPersonViewModel.ThumbnailViewItemViewModels[0]).IsFocused = true;
                // In top-left mode, that person's first face is focused and proposed as the new
                // SelectedItem.
                newSelectedItem = focusPersonViewModel.ThumbnailViewItemViewModels[0] as FaceDataViewModel;
            }
            else
            {
                // 人物ビューの処理

                // 編集中の名前はこのタイミングで解除する
                if (viewController.HasEditingTextBoxHeader())
                {
                    // Open name edits are ended before selection changes, so no text box stays in
                    // edit mode over faces that are being reselected.
                    viewController.GetEditingPersonDataViewModel().IsEditing = false;
                }

                if (viewController.HasEditingTextBoxThumbnail())
                {
                    viewController.GetEditingFaceDataViewModel().IsEditing = false;
                }

                foreach (var personViewModel in viewController.PersonDataViewModelList)
                {
                    // The person is chosen by containment of the given face, so only that face's
                    // owner is selected.
                    bool isFocusedPerson = personViewModel.ThumbnailViewItemViewModels.Contains(focusItem);

                    if (isFocusedPerson && personViewModel.ThumbnailViewItemViewModels.Count >= ApplicationEnvironment.BackGroundSelectAllCount)
                    {
                        SelectAllBackground(personViewModel.ThumbnailViewItemViewModels, param);
                    }
                    else
                    {
                        // 人物の中の全画像の選択
                        foreach (FaceDataViewModel thumbnailViewItemViewModel in personViewModel.ThumbnailViewItemViewModels)
                        {
                            thumbnailViewItemViewModel.IsSelected = isFocusedPerson;

                            if (isFocusedPerson)
                            {
                                this.SelectedAllItems.Add(thumbnailViewItemViewModel);
                            }
                        }
                    }
                }

                // When a face was given, the current SelectedItem is proposed instead, and the
                // deferred step below decides whether it stays.
                newSelectedItem = this.SelectedItem as FaceDataViewModel;
            }

            // The collected faces are handed to the base selection. On the background path they
            // are added from the worker thread.
            this.SelectedItems = this.SelectedAllItems as IList;

            // Posted at Input priority, as the comment inside explains. If the current
            // SelectedItem is among the selected faces it is kept; otherwise the first selected
            // face becomes SelectedItem. For example, if the focus sits on face B of the selected
            // person, B stays selected.
            Action action = new Action(() =>
            {
                // 別スレッドで同じViewModeを操作するとアイテムがreloadしたりしておかしくなるため、Inputで動作を回す
                if (this.SelectedAllItems.Count > 0)
                {
                    FaceDataViewModel selecteditem = this.SelectedItem as FaceDataViewModel;
                    bool isNormalAllSelected = true;
                    if (selecteditem != null)
                    {
                        foreach (FaceDataViewModel item in this.SelectedAllItems)
                        {
                            if (item != null && selecteditem == item)
                            {
                                isNormalAllSelected = false;
                                break;
                            }
                        }
                    }

                    if (isNormalAllSelected)
                    {
                        newSelectedItem = this.SelectedAllItems[0];
                    }
                }

                if (newSelectedItem != null)
                {
                    if (!newSelectedItem.IsFocused)
                    {
                        newSelectedItem.IsFocused = true;
                    }

                    this.SelectedItem = newSelectedItem;
                }
            });

            Application.Current.Dispatcher.BeginInvoke(action, DispatcherPriority.Input);
        }

        /// <summary>
        /// 人物の画像をすべて選択状態にする処理を待機ダイアログを表示して別スレッドで実行します。
        /// </summary>
        /// <param name="itemViewModel">画像データのリスト</param>
        /// <param name="focusItem">フォーカスを持つ画像</param>
        private void SelectAllBackground(System.Collections.ObjectModel.ObservableCollection<ListBoxItemViewModel> itemViewModel, object focusItem)
        {
            // The dictionary keys must match those read in ExecuteSelectAllBackground. The thread
            // is started before the dialog is shown through PersonCommandManager. The using block
            // disposes the dialog when that call returns.
            using (WaitDialogViewModel dialog = new WaitDialogViewModel())
            {
                dialog.Title = ApplicationEnvironment.ApplicationName;
                dialog.Message = Selnevel.VeinApp.FuncUnit.Person.Main.Properties.Resources.PersonDialogStatusInProcessing;
                dialog.IsCloseButtonEnabled = false;

                // 全選択処理のスレッド生成
                Thread backThread = new Thread(this.ExecuteSelectAllBackground);
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("WaitDialogViewModel", dialog);
                args.Add("FaceDataViewModel", itemViewModel);
                args.Add("FocusItem", focusItem);

                backThread.Start(args);
                PersonCommandManager.PersonViewCommandExecute(dialog);
            }
        }

        /// <summary>
        /// 全選択処理を別スレッドで実行できるようにメソッドを呼び出しています
        /// </summary>
        /// <param name="args">引数</param>
        private void ExecuteSelectAllBackground(object args)
        {
            // Runs on the worker thread. It waits for the dialog to appear, sets IsSelected on
            // every face and adds it to SelectedAllItems, then closes the dialog. If the dialog or
            // the face list is missing, nothing happens.
            Dictionary<string, object> tArgs = args as Dictionary<string, object>;
            WaitDialogViewModel dialog = tArgs["WaitDialogViewModel"] as WaitDialogViewModel;
            ObservableCollection<ListBoxItemViewModel> itemViewModel = tArgs["FaceDataViewModel"] as ObservableCollection<ListBoxItemViewModel>;
            object focusItem = tArgs["FocusItem"];

            if (dialog == null)
            {
                return;
            }

            if (itemViewModel == null)
            {
                return;
            }


            dialog.WaitForDialogShow();

            this.SelectAllThumbnail(itemViewModel, focusItem);

            dialog.Close();
        }

        /// <summary>
        /// すべての画像を選択状態にする処理を実行します。
        /// </summary>
        /// <param name="FaceDataViewModelList">FaceDataViewModelList</param>
        /// <param name="FocusItem">フォーカスを持つ画像</param>
        private void SelectAllThumbnail(ObservableCollection<ListBoxItemViewModel> FaceDataViewModelList, object FocusItem)
        {
            try
            {
                // When no face was given, the first face in the list is recorded in
                // SelectedAllFocusedItem, and isSelected makes sure only the first one is
                // recorded.
                bool isSelected = false;
                foreach (var item in FaceDataViewModelList)
                {
                    FaceDataViewModel thumbnailViewItem = item as FaceDataViewModel;
                    thumbnailViewItem.IsSelected = true;
                    if (FocusItem == null)
                    {
                        if (!isSelected)
                        {
                            this.SelectedAllFocusedItem = thumbnailViewItem;
                            isSelected = true;
                        }
                    }

                    this.SelectedAllItems.Add(thumbnailViewItem);
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException exception)
            {
                throw new VAOutOfMemoryException(exception.Message, exception);
            }
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }
        #endregion

        #region Drag
        /// <summary>
        /// ドラッグ中の選択を更新します。
        /// </summary>
        /// <param name="highlightOnly">ハイライトのみ更新するかどうか</param>
        private void UpdateDraggingSelection(bool highlightOnly)
        {
            // Rubber-band selection. With highlightOnly true, on mouse move, it only updates the
            // adorner and the highlight. With false, on mouse up or lost capture, it commits the
            // selection, rebuilds selectedItems, clears the tracked persons and moves the focus.
            SelectionAdorner adorner = CommonListBoxGroupViewer.GetSelectionAdorner(this.ScrollContentPresenter);
            if (adorner == null)
            {
                return;
            }

            if (!this.IsBeginDraggingSelection)
            {
                return;
            }

            // スクロール前の座標
            Point startPoint = CommonListBoxGroupViewer.GetStartPosition(this.ScrollContentPresenter);
            // The start point was stored relative to the presenter at the press. A pointer above
            // the presenter is pulled down to the top margin of the items panel.
            Point endPoint = Mouse.GetPosition(this.ScrollContentPresenter);

            if (endPoint.Y < 0 && this.ListBoxGroupViewerItemsPanel != null)
            {
                var thickness = this.ListBoxGroupViewerItemsPanel.Margin;
                endPoint.Y = thickness.Top;
            }

            if (!adorner.IsSelecting)
            {
                // The band becomes active only after the system drag distance is exceeded on
                // either axis. Capturing the mouse then keeps move events coming while the pointer
                // is outside the presenter.
                if (Math.Abs(startPoint.X - endPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(startPoint.Y - endPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    adorner.IsSelecting = true;
                    Mouse.Capture(this.ScrollContentPresenter);
                }
            }
            else
            {
                // ドラッグ開始時のスクロールバー座標
                Point startScrollBarPosition = CommonListBoxGroupViewer.GetStartScrollBarPosition(this.ScrollContentPresenter);

                // 現在のスクロールバー座標
                Point scrollBarPosition = this.GetScrollbarPosition();

                // The current scroll position is clamped at 0, and the start point is shifted by
                // how far the view has scrolled since the press. With a start of (50, 100), a
                // scroll of 0 at the press and 40 now, the adorner's start is drawn at (50, 60),
                // fixed to the content.
                if (scrollBarPosition.Y < 0)
                {
                    scrollBarPosition.Y = 0;
                }

                // ドラッグ開始からのスクロールバー変化位置
                Vector scrollBarVector = Point.Subtract(startScrollBarPosition, scrollBarPosition);

                // スクロールバー移動の差分を調整した開始位置と現在のドラッグ位置
                adorner.StartPosition = Point.Add(startPoint, scrollBarVector);
                // The adorner's end is the raw pointer point. Then the view scrolls one line if
                // that point lies outside the viewport.
                adorner.EndPosition = endPoint;

                // テンポラリエリアの親子ビューも含めたシームレスなスクロール移動
                this.MoveScrollLine(endPoint);

                // ドラッグ処理範囲が逸脱した場合は補正する
                Point tmpPoint = endPoint;

                // A copy of the end point is clamped to this control's bounds, so the list box
                // under the band's end can still be found when the pointer has left the control.
                if (tmpPoint.X < 0)
                {
                    tmpPoint.X = 0;
                }
                else if (tmpPoint.X > this.ActualWidth)
                {
                    tmpPoint.X = this.ActualWidth;
                }

                if (tmpPoint.Y < 0)
                {
                    if (this.ListBoxGroupViewerItemsPanel != null)
                    {
                        tmpPoint.Y = this.ListBoxGroupViewerItemsPanel.Margin.Top;
                    }
                }
                else if (tmpPoint.Y > this.ActualHeight)
                {
                    tmpPoint.Y = this.ActualHeight;
                }

                // ドラッグ終了位置の下部にあるリストビューを取得する
                UnregisteredPersonThumbnailListBox targetListBox = this.GetPointToListBox(tmpPoint) as UnregisteredPersonThumbnailListBox;
                // Without a person list box under the clamped end, the update stops here.
                // Otherwise that list refreshes its children's bounds for the current scroll
                // position before hit testing.
                if (targetListBox == null)
                {
                    return;
                }

                targetListBox.UpdateChildBounds(this, scrollBarPosition);

                // リストビューに割り当てられている人物データを取得する
                PersonDataViewModel targetPerson = targetListBox.DataContext as PersonDataViewModel;

                if (targetPerson == null)
                {
                    return;
                }

                // 移動中の人物データリストを更新する
                // すでに移動中の人物データリストに含まれている場合は、末尾に追加し直す
                if (!this.draggingPersonDataViewModels.Contains(targetPerson))
                {
                    // A person already tracked is moved to the end, so the list order records the
                    // most recently reached person last.
                    this.draggingPersonDataViewModels.Add(targetPerson);
                }
                else
                {
                    this.draggingPersonDataViewModels.Remove(targetPerson);
                    this.draggingPersonDataViewModels.Add(targetPerson);
                }

                // スクロール変更量を、ドラッグ位置に加算する
                Vector scrollStartBAR = new Vector(0, startScrollBarPosition.Y);
                // Both points are moved into content coordinates by adding the vertical scroll at
                // the press and now. With a start of (50, 100) at scroll 0 and an end of (80, 300)
                // at scroll 40, the content-space points are (50, 100) and (80, 340).
                Vector scrollCurrentBAR = new Vector(0, scrollBarPosition.Y);
                startPoint = Point.Add(startPoint, scrollStartBAR);
                endPoint = Point.Add(endPoint, scrollCurrentBAR);

                FaceDataViewModel currentFaceDataViewModel = targetListBox.UpdateHighlight(this, startPoint, endPoint, scrollBarPosition);

                if (currentFaceDataViewModel != null)
                {
                    // 移動中の人物データを数えているリストに追加する
                    if (!this.draggingPersonDataViewModels.Contains(targetPerson))
                    {
                        this.draggingPersonDataViewModels.Add(targetPerson);
                    }
                    else
                    {
                        this.draggingPersonDataViewModels.Remove(targetPerson);
                        this.draggingPersonDataViewModels.Add(targetPerson);
                    }
                }

                // 表示中の人物データを移動中の人物データリストに追加する
                this.UpdateDraggingItems();

                // Every tracked person updates its own selection from the two points and the
                // shared ChildBoundsTable. The first person, in controller order, that reports a
                // face becomes the focus target when the band is committed.
                PersonDataViewModel selectedPersonDataViewModel = null;

                // 選択状態の更新
                UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;

                foreach (var personViewModel in viewController.PersonDataViewModelList)
                {
                    if (this.draggingPersonDataViewModels.Contains(personViewModel))
                    {
                        FaceDataViewModel currentItem = personViewModel.UpdateSelection(startPoint, endPoint, this.ChildBoundsTable);
                        if (selectedPersonDataViewModel == null && currentItem != null)
                        {
                            selectedPersonDataViewModel = personViewModel;
                        }
                    }
                }

                if (!highlightOnly)
                {
                    // 選択する／しないを保持した状態で選択状態を更新するようにしたのでClearは避けることにした
                    this.SetUnselectedItems();

                    // Persons outside the band lose their selected faces first, then selectedItems
                    // is rebuilt from the tracked persons. Clearing the tracked list afterwards
                    // stops persons from this band carrying into the next one.
                    this.UpdateDraggingSelectedItems();

                    // ビューの残存がいるので初期化しておく
                    this.draggingPersonDataViewModels.Clear();

                    this.SetFocusLastSelectedItem(selectedPersonDataViewModel);
                }
            }
        }

        /// <summary>
        /// 表示中の人物データを移動中の人物データリストに追加する処理を実行します。
        /// </summary>
        private void UpdateDraggingItems()
        {
            // Every displayed person list joins the tracked set, so the selection update also
            // covers persons the band passes over without their list lying under its end. Only
            // newly added persons have their child bounds refreshed.
            List<ListView> listBoxes = this.GetDispListBoxes();

            foreach (ListView listView in listBoxes)
            {
                UnregisteredPersonThumbnailListBox unregisteredPersonThumbnailListBox = listView as UnregisteredPersonThumbnailListBox;
                if (unregisteredPersonThumbnailListBox != null)
                {
                    PersonDataViewModel personDataViewModel = unregisteredPersonThumbnailListBox.DataContext as PersonDataViewModel;
                    if (personDataViewModel != null)
                    {
                        if (!this.draggingPersonDataViewModels.Contains(personDataViewModel))
                        {
                            // 子ビューの範囲を更新してからリストに追加する
                            unregisteredPersonThumbnailListBox.UpdateChildBounds(this, this.GetScrollbarPosition());
                            this.draggingPersonDataViewModels.Add(personDataViewModel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 未登録ビューの選択状態を対象外へ変更します。
        /// </summary>
        private void SetUnselectedItems()
        {
            // Only persons outside the tracked set are touched. Their selected faces are
            // deselected and removed from selectedItems, and the reduced list goes to
            // SelectedItems.
            UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;
            if (viewController == null)
            {
                throw new InvalidOperationException("DataContext is not UnregisteredPersonViewController.");
            }

            foreach (var personViewModel in viewController.PersonDataViewModelList)
            {
                // 対象の選択状態以外の画像データの状態を対象外として扱う（選択状態を解除する）
                if (!this.draggingPersonDataViewModels.Contains(personViewModel))
                {
                    foreach (FaceDataViewModel thumbnailViewItem in personViewModel.ThumbnailViewItemViewModels)
                    {
                        if (thumbnailViewItem.IsSelected)
                        {
                            thumbnailViewItem.IsSelected = false;
                            this.selectedItems.Remove(thumbnailViewItem);
                        }
                    }
                }
            }

            this.SelectedItems = this.selectedItems;
        }

        /// <summary>
        /// ドラッグに応じて未登録ビューの選択状態を設定します。
        /// </summary>
        private void UpdateDraggingSelectedItems()
        {
            // selectedItems is cleared and refilled from each tracked person's own selected faces,
            // in the order the persons appear in the tracked list.
            this.selectedItems.Clear();

            // 選択状態になっている画像をリストに追加する
            foreach (var personViewModel in this.draggingPersonDataViewModels)
            {
                IList<FaceDataViewModel> selectedItems = personViewModel.GetSelectedItems();
                if (selectedItems != null)
                {
                    foreach (var item in selectedItems)
                    {
                        this.selectedItems.Add(item);
                    }
                }
            }

            this.SelectedItems = this.selectedItems;
        }

        /// <summary>
        /// フォーカスを最後に選択した未登録画像へ移動する処理を実行します。
        /// </summary>
        /// <param name="currentPerson">ドラッグの終点となっているリストビュー</param>
        private void SetFocusLastSelectedItem(PersonDataViewModel currentPerson)
        {
            // The face the person reports as its last selection takes the focus, replacing the
            // previously focused face. It also becomes SelectedItem and the anchor for later Shift
            // ranges.
            if (currentPerson == null)
            {
                return;
            }

            // ドラッグの終了先が最後に選択した未登録画像になるようにしている
            FaceDataViewModel lastSelectedItem = currentPerson.GetLastSelectionItem();

            FaceDataViewModel selectedItem = this.SelectedItem as FaceDataViewModel;
            this.SelectedItem = null;
            if (selectedItem != null)
            {
                selectedItem.IsFocused = false;
            }

            lastSelectedItem.IsFocused = true;

            this.SelectedItem = lastSelectedItem;
            this.lastSelectedItem = this.SelectedItem as FaceDataViewModel;
        }

        /// <summary>
        /// ドラッグ＆ドロップ用パラメーターを生成する処理を実行します。
        /// </summary>
        /// <param name="selectedItems">処理を実行する未登録画像</param>
        /// <param name="primaryItemDataContext">処理を実行するデータコンテキスト</param>
        /// <param name="mouseScreenPosition">マウスカーソルのスクリーンポジション</param>
        /// <returns>ドラッグ＆ドロップ用パラメーター</returns>
        private new static IDataObject CreateDragDropParameter(IList selectedItems, object primaryItemDataContext, Point? mouseScreenPosition)
        {
            DataObject data = new DataObject();

            if (selectedItems != null)
            {
                data.SetData("DataContext", selectedItems);
            }

            if (primaryItemDataContext != null)
            {
                data.SetData("PrimaryImage", primaryItemDataContext);
            }

            if (mouseScreenPosition.HasValue)
            {
                data.SetData("MouseScreenPosition", mouseScreenPosition);
            }

            return data;
        }
        #endregion

        #region EditeFaceName
        /// <summary>
        /// 編集中の人物の名前をキャンセルします。
        /// </summary>
        private void CancelEditFaceName()
        {
            // Discards name edits. The first person whose header face is selected has its header
            // edit cancelled with IsEditTextCancel and its header deselected, and then the search
            // stops. For the persons before it, the first focused or selected face per person
            // leaves editing with its text cancelled.
            UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;
            if (viewController == null)
            {
                throw new InvalidOperationException("DataContext is not UnregisteredPersonViewController.");
            }

            PersonDataViewModel editingPerson = null;
            FaceDataViewModel editingFace = null;

            foreach (var person in viewController.PersonDataViewModelList)
            {
                if (person.PrimaryFaceDataViewModel.IsSelected)
                {
                    editingPerson = person;
                    if (editingPerson.IsEditing)
                    {
                        editingPerson.PrimaryFaceDataViewModel.IsEditTextCancel = true;
                        editingPerson.IsEditing = false;
                    }

                    editingPerson.PrimaryFaceDataViewModel.IsSelected = false;
                    break;
                }

                foreach (FaceDataViewModel thumbnail in person.ThumbnailViewItemViewModels)
                {
                    if (thumbnail.IsFocused || thumbnail.IsSelected)
                    {
                        editingFace = thumbnail;
                        if (editingFace.IsEditing == false)
                        {
                            break;
                        }

                        // Setting IsEditTextCancel before ending the edit is what separates this
                        // from CommitEditFaceName, which only ends the edit and so keeps the typed
                        // text.
                        editingFace.IsEditTextCancel = true;
                        editingFace.IsEditing = false;

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 編集中の人物の名前を確定します。
        /// </summary>
        private void CommitEditFaceName()
        {
            // Called before a scroll-bar press and before wheel scrolling, so an edit is kept
            // rather than lost when the edited element scrolls away.
            UnregisteredPersonViewController viewController = this.DataContext as UnregisteredPersonViewController;
            if (viewController == null)
            {
                throw new InvalidOperationException("DataContext is not UnregisteredPersonViewController.");
            }

            PersonDataViewModel editingPerson = null;

            // The outer loop stops at the first person whose header face is selected. Otherwise,
            // for each person, the first focused or selected face is committed if it is edited.
            foreach (var person in viewController.PersonDataViewModelList)
            {
                if (person.PrimaryFaceDataViewModel.IsSelected)
                {
                    editingPerson = person;
                    break;
                }

                foreach (FaceDataViewModel thumbnail in person.ThumbnailViewItemViewModels)
                {
                    if (thumbnail.IsFocused || thumbnail.IsSelected)
                    {
                        if (thumbnail.IsEditing)
                        {
                            thumbnail.IsEditing = false;
                        }

                        break;
                    }
                }
            }

            // The header found by the loop leaves editing and is deselected after the loop, once
            // the search is over.
            if (editingPerson != null)
            {
                if (editingPerson.IsEditing)
                {
                    editingPerson.IsEditing = false;
                }

                editingPerson.PrimaryFaceDataViewModel.IsSelected = false;
            }
        }
        #endregion

        #region Util
        /// <summary>
        /// ドラッグ中にデータを取得する処理を実行します。
        /// </summary>
        /// <param name="outData">外部ドラッグ＆ドロップ用データ</param>
        protected override void GetViewportVisibleItemData(IDataObject outData)
        {
            // Stores in outData the first face visible at the top of the viewport and the vertical
            // scroll position, so the view can be restored later. Nothing is stored if no suitable
            // face is found.
            if (outData == null)
            {
                return;
            }

            // ////////////////////////////////////////////////////////////////////////////////
            // 表示領域の先頭に見えているアイテムの取得
            // ////////////////////////////////////////////////////////////////////////////////
            FrameworkElement visibleListBox = null;
            Point scrollbarPosition = this.GetScrollbarPosition();
            foreach (FrameworkElement element in this.ListBoxGroupViewerItemsPanel.Children)
            {
                // Translating the presenter's origin into a child's coordinates gives a negative Y
                // once that child starts below the viewport top. The first such child ends the
                // walk, and the child before it is the one straddling the top edge.
                Point tmpPosition = this.ScrollContentPresenter.TranslatePoint(new Point(0, 0), element);
                if (tmpPosition.Y < 0)
                {
                    // The straddling list is searched first for a face at or below the top, or one
                    // partly visible across it. If none is found, the walk ends and the list that
                    // starts below the top is used instead.
                    if (visibleListBox != null)
                    {
                        UnregisteredPersonThumbnailListBox unrergisteredItems = ElementTreeUtilities.FindVisualChild<ListView>(visibleListBox) as UnregisteredPersonThumbnailListBox;

                        // 子ビューに表示されているアイテムが見つからない場合もあるため、nullチェックを実施しておく。
                        if (unrergisteredItems != null && unrergisteredItems.CommonPanel != null && unrergisteredItems.CommonPanel.Children != null)
                        {
                            for (int i = 0; i < unrergisteredItems.CommonPanel.Children.Count; i++)
                            {
                                var visibleImages = unrergisteredItems.CommonPanel.Children[i] as ListViewItem;
                                if (visibleImages != null)
                                {
                                    var visibleImageDataContext = visibleImages.DataContext as ListBoxItemViewModel;

                                    if (visibleImageDataContext != null)
                                    {
                                        FaceDataViewModel visibleImageTmpDataContext = visibleImageDataContext as FaceDataViewModel;
                                        // Offsetting the item's point by the scroll position and
                                        // comparing with that same position amounts to checking
                                        // the item's top against the presenter's top. With a
                                        // scroll of 500 and an item top 20 above the presenter, Y
                                        // is 480. That item counts only if its height reaches past
                                        // 500, for example 120.
                                        Point visiblePoint = visibleImages.TranslatePoint(new Point(0, scrollbarPosition.Y), this.ScrollContentPresenter);

                                        // スクロールバーの位置より下にあれば、そのアイテムを返す
                                        if (visiblePoint.Y > scrollbarPosition.Y)
                                        {
                                            if (visibleImageTmpDataContext != null)
                                            {
                                                outData.SetData("FaceData", visibleImageTmpDataContext);
                                                outData.SetData("VScrollbarPos", scrollbarPosition.Y);
                                            }

                                            return;
                                        }
                                        else if (visiblePoint.Y + visibleImages.ActualHeight > scrollbarPosition.Y)
                                        {
                                            // 部分的に見えている場合もそのアイテムを返す
                                            if (visibleImageTmpDataContext != null)
                                            {
                                                outData.SetData("FaceData", visibleImageTmpDataContext);
                                                outData.SetData("VScrollbarPos", scrollbarPosition.Y);
                                            }

                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The child starting below the top becomes the fallback list. If the loop ends
                    // without finding one, the last child is the fallback, and if the first child
                    // already starts below the top it is used directly.
                    visibleListBox = element;

                    break;
                }

                visibleListBox = element;
            }

            if (visibleListBox == null)
            {
                return;
            }

            UnregisteredPersonThumbnailListBox UnregisteredPersonThumbnailListBox = ElementTreeUtilities.FindVisualChild<ListView>(visibleListBox) as UnregisteredPersonThumbnailListBox;

            // 子ビューに表示されているアイテムが見つからない場合もあるため、nullチェックを実施しておく。
            if (UnregisteredPersonThumbnailListBox != null && UnregisteredPersonThumbnailListBox.CommonPanel != null && UnregisteredPersonThumbnailListBox.CommonPanel.Children != null)
            {
                // In the fallback list the first item with a face wins. A non-face item ends the
                // search without storing anything.
                for (int i = 0; i < UnregisteredPersonThumbnailListBox.CommonPanel.Children.Count; i++)
                {
                    var visibleImages = UnregisteredPersonThumbnailListBox.CommonPanel.Children[i] as ListViewItem;
                    if (visibleImages != null)
                    {
                        var visibleImageDataContext = visibleImages.DataContext as ListBoxItemViewModel;

                        if (visibleImageDataContext != null)
                        {
                            // 最初のアイテムを返す
                            FaceDataViewModel fm = visibleImageDataContext as FaceDataViewModel;
                            if (fm == null)
                            {
                                break;
                            }

                            outData.SetData("FaceData", fm);
                            outData.SetData("VScrollbarPos", scrollbarPosition.Y);

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ドラッグしている内容からドロップできるかを判定します。
        /// </summary>
        /// <param name="args">ドラッグ中の引数</param>
        /// <returns>ドロップできるか</returns>
        private bool CanDropDragItems(DragEventArgs args)
        {
            // A drop is allowed only inside the content presenter, over a person list box, and
            // during a drag that began in this viewer, which is when primaryDraggedItem is set. A
            // header drag may not drop on the same person. A face drag may not drop on a person
            // that owns any selected face.
            bool canDrop = true;

            // リストビュー以外に何も反応しないようにする
            Point currentPosition = args.GetPosition(this.ScrollContentPresenter);
            if (currentPosition.X < 0 || currentPosition.Y < 0)
            {
                canDrop = false;
            }
            else if (currentPosition.X > this.ScrollContentPresenter.ActualWidth || currentPosition.Y > this.ScrollContentPresenter.ActualHeight)
            {
                canDrop = false;
            }

            if (canDrop)
            {
                Point dragDropEventPoint = args.GetPosition(this);

                ListView listBox = this.GetPointToListBox(dragDropEventPoint);
                if (listBox != null && this.primaryDraggedItem != null)
                {
                    // ドラッグ&ドロップ中のマウス座標位置にある人物データを取得する
                    PersonDataViewModel currentPerson = listBox.DataContext as PersonDataViewModel;
                    if (currentPerson != null)
                    {
                        // 同じ人物への移動の場合は何もしない
                        PersonDataViewModel itemData = this.primaryDraggedItem.DataContext as PersonDataViewModel;
                        if (itemData != null)
                        {
                            if (itemData.PersonId == currentPerson.PersonId)
                            {
                                canDrop = false;
                            }
                        }
                        else
                        {
                            // ドラッグ中に、ドラッグ&ドロップの挿入先の人物がドラッグ画像に含まれている場合は何もしない
                            foreach (FaceDataViewModel items in this.selectedItems)
                            {
                                // One selected face of the target person is enough to refuse the
                                // whole drop, matching the skip in OnDrop.
                                if (items.FaceData.PersonData.ID == currentPerson.PersonId)
                                {
                                    canDrop = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        canDrop = false;
                    }
                }
                else
                {
                    canDrop = false;
                }
            }

            // Every refusal resets the shared drag result to None, so the cursor shows that no
            // drop is possible.
            if (!canDrop)
            {
                DragDropEx.DragDropResult = DragDropEffects.None;
            }

            return canDrop;
        }
        #endregion

        #region "Override method"
        /// <summary>
        /// [Override]Handler for the LostMouseCapture event.
        /// </summary>
        /// <param name='e'>MouseEventArgs</param>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // If capture is lost during a rubber band, the selection covered so far is committed
            // before the base handler runs.
            if (this.IsBeginDraggingSelection)
            {
                this.UpdateDraggingSelection(false);
            }

            base.OnLostMouseCapture(e);
        }
        #endregion

        #region 赤枠アドーナクラス
        /// <summary>
        /// ドラッグ中に生成される挿入位置の赤枠の作成クラス
        /// </summary>
        private class DragPointMarkerAdorner : Adorner
        {
            /// <summary>
            /// DragPointMarkerの太さ
            /// </summary>
            private const double dragPointMarkerBorderThickness = 2.0d;

            /// <summary>
            /// DragPointMarkerの中心不透明度
            /// </summary>
            private const double dragPointMarkerBodyOpacity = 0.1D;

            /// <summary>
            /// DragPointMarkerの枠外不透明度
            /// </summary>
            private const double dragPointMarkerBorderOpacity = 0.25D;

            /// <summary>
            /// DragPointMarkerの色
            /// </summary>
            private readonly Color dragPointMarkerColor = Color.FromRgb(255, 255, 255);

            /// <summary>
            /// DragPointMarkerの挿入する矩形プロパティ
            /// </summary>
            public Rect InsertRect { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="adornedElement">ドラッグ＆ドロップに赤枠を生成するオブジェクト</param>
            public DragPointMarkerAdorner(UIElement adornedElement) : base(adornedElement)
            {
            }

            /// <summary>
            /// [Override]画面描画時の処理を実行します。
            /// </summary>
            /// <param name="drawingContext">画面描画コンテキスト</param>
            protected override void OnRender(DrawingContext drawingContext)
            {
                // Draws the marker in two layers inside InsertRect, each between its own
                // PushOpacity and Pop. The fill is inset by the border thickness at 10% opacity.
                // For InsertRect (-5, -5, 300, 130) the fill is (-3, -3, 296, 126).
                if (drawingContext != null)
                {
                    // 赤枠を生成する
                    Pen pen = new Pen(new SolidColorBrush(this.dragPointMarkerColor), dragPointMarkerBorderThickness);
                    Brush brush = new SolidColorBrush(this.dragPointMarkerColor);

                    drawingContext.PushOpacity(dragPointMarkerBodyOpacity);
                    Rect rect = new Rect(
                        InsertRect.X + dragPointMarkerBorderThickness,
                        InsertRect.Y + dragPointMarkerBorderThickness,
                        InsertRect.Width - (dragPointMarkerBorderThickness * 2),
                        InsertRect.Height - (dragPointMarkerBorderThickness * 2));

                    drawingContext.DrawRectangle(brush, null, rect);
                    drawingContext.Pop();

                    drawingContext.PushOpacity(dragPointMarkerBorderOpacity);

                    // A pen stroke is centred on the rectangle's edge. Insetting by half the
                    // thickness keeps the whole 2-unit border inside InsertRect: for (-5, -5, 300,
                    // 130) the outline rectangle is (-4, -4, 298, 128), and the stroke covers from
                    // -5 to -3.
                    Rect borderRect = new Rect(
                        InsertRect.X + (dragPointMarkerBorderThickness / 2),
                        InsertRect.Y + (dragPointMarkerBorderThickness / 2),
                        InsertRect.Width - dragPointMarkerBorderThickness,
                        InsertRect.Height - dragPointMarkerBorderThickness);

                    drawingContext.DrawRectangle(null, pen, borderRect);
                    drawingContext.Pop();
                }
            }
        }
        #endregion
    }
}
