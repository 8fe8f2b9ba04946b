/*
 * Turns mouse and keyboard input on a thumbnail list into three actions: a slow second click on
 * the only selected item starts a rename, a press-and-move over a selected item starts a
 * drag-and-drop, and a double click runs a bound command. The button-down handler records the
 * press position and the element under the pointer; the move, up and double-click handlers read
 * and clear that state. The canBeEditing flag is cleared by selection changes and double clicks,
 * so the next mouse-up only re-arms it and cannot start a rename. A dispatcher timer set to the
 * system double-click time delays the rename, so a real double click can stop it before it ticks.
 * The two scroll commands are created in OnApplyTemplate and stay unusable until CommonPanel
 * exists.
 */
namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson
{
    #region using ...

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    using Selnevel.VeinApp.Common.CommonClasses;
    using Selnevel.VeinApp.Common.Defines;
    using Selnevel.VeinApp.Common.Utilities;
    using Selnevel.VeinApp.CommonCustomControl.CommonControl;
    using Selnevel.VeinApp.CommonCustomControl.Panel;
    using Selnevel.VeinApp.CommonCustomControl.ViewModel;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.PersonVAEditBox;
    using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels;
    using Selnevel.VeinApp.Common.Win32;
    using Selnevel.VeinApp.Common.VAControls;

    #endregion using ...

    /// <summary>
    /// Thumbnail list viewer for the exclusion-person view. It exposes its drag, double-click,
    /// rename and scroll behaviour as ICommand dependency properties that can be bound.
    /// </summary>
    public class ExclusionPersonThumbnailViewViewer : CommonThumbnailListViewViewer
    {
        #region Fields

        /// <summary>
        /// 前回マウス左ボタン押下位置
        /// </summary>
        private Point? lastMouseLeftButtonDownPosition;

        /// <summary>
        /// サムネイル編集可否
        /// </summary>
        private bool canBeEditing;

        /// <summary>
        /// 編集フォーカス用タイマー
        /// </summary>
        private System.Windows.Threading.DispatcherTimer clickTimer;

        /// <summary>
        /// ドラッグ中アイテム
        /// </summary>
        private FrameworkElement primaryDraggedItem;

        #endregion Fields

        /// <summary>
        /// Creates the two scroll commands before base.OnApplyTemplate runs. Their CanExecute
        /// methods return false until CommonPanel is non-null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            try
            {
                this.UpdateScrollPositionCommand = new DelegateCommand<bool>(this.ExecuteUpdateScrollPositionCommand, this.CanExecuteUpdateScrollPositionCommand);
                this.ScrollToTargetCommand = new DelegateCommand<object>(this.ExecuteScrollToTargetCommand, this.CanExecuteScrollToTargetCommand);
                base.OnApplyTemplate();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExclusionPersonThumbnailViewViewer()
        {
            try
            {
                this.SelectionChanged += this.ThumbnailViewViewer_SelectionChanged;
                this.PreviewMouseLeftButtonDown += this.ThumbnailViewViewer_PreviewMouseLeftButtonDown;
                this.PreviewMouseMove += this.ThumbnailViewViewer_PreviewMouseMove;
                this.QueryContinueDrag += this.ThumbnailViewViewer_QueryContinueDrag;
                this.PreviewMouseLeftButtonUp += this.ThumbnailViewViewer_PreviewMouseUp;
                this.MouseDoubleClick += this.ThumbnailViewViewer_MouseDoubleClick;
                this.SizeChanged += this.ThumbnailViewViewer_SizeChanged;
                this.Loaded += this.ThumbnailViewViewer_Loaded;

                // Starts as true so that the first qualifying mouse-up can arm the rename timer.
                this.canBeEditing = true;

                // The timer must exist before any mouse-up handler calls StartClickTimer.
                // Otherwise the null checks there silently skip the rename.
                this.SetupTimer();

                this.ResisterKeyBindings();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// ロード時処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">ルーティングデータ</param>
        private void ThumbnailViewViewer_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Looks for a named element through the visual parent. When this viewer has no
                // FrameworkElement parent, nothing is hooked.
                FrameworkElement window = this.VisualParent as FrameworkElement;
                if (window == null)
                {
                    return;
                }

                ContentControl contentControl = window.FindName("ActionButtonControl") as ContentControl;
                if (contentControl != null)
                {
                    Popup popup = Selnevel.VeinApp.Common.Utilities.ElementTreeUtilities.FindVisualChild<Popup>(contentControl);
                    if (popup != null)
                    {
                        // Reuses the button-down handler so that presses inside the action-button
                        // popup also record a press position and move focus to this viewer.
                        popup.PreviewMouseLeftButtonDown += this.ThumbnailViewViewer_PreviewMouseLeftButtonDown;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends Ctrl+A, Ctrl+P and Enter to the shared PersonViewRelayCommand, with a gesture
        /// value as parameter. Select-all goes through this binding because SelectAllItem is
        /// overridden to do nothing.
        /// </summary>
        private void ResisterKeyBindings()
        {
            KeyBinding selectedAll = new KeyBinding() { Command = PersonCommandManager.PersonViewRelayCommand, CommandParameter = PersonGestures.SelectAll, Key = Key.A, Modifiers = ModifierKeys.Control };
            this.InputBindings.Add(selectedAll);

            KeyBinding printPreview = new KeyBinding() { Command = PersonCommandManager.PersonViewRelayCommand, CommandParameter = PersonGestures.Print, Key = Key.P, Modifiers = ModifierKeys.Control };
            this.InputBindings.Add(printPreview);

            KeyBinding openBinding = new KeyBinding() { Command = PersonCommandManager.PersonViewRelayCommand, CommandParameter = PersonGestures.Open, Key = Key.Enter, Modifiers = ModifierKeys.None };
            this.InputBindings.Add(openBinding);
        }

        /// <summary>
        /// キープレビュー処理
        /// </summary>
        /// <param name="e">ルーティングデータ</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            ExclusionPersonViewThumbnailItemViewModel viewModel = null;
            // Finds the first selected item that is in edit mode. It stops at the first match.
            foreach (var item in this.SelectedItems)
            {
                ExclusionPersonViewThumbnailItemViewModel viewItem = item as ExclusionPersonViewThumbnailItemViewModel;
                if (viewItem.IsEditing)
                {
                    viewModel = viewItem;
                    break;
                }
            }

            // While an item is being edited, PageUp and PageDown are marked handled so the list
            // does not page away from the edit box. Other keys pass through, and the base handler
            // still runs.
            if (viewModel != null)
            {
                switch (e.Key)
                {
                    case Key.PageUp:
                    case Key.PageDown:
                        e.Handled = true;
                        break;
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// マウスの左ボタンが上がった時のイベント
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">ルーティングデータ</param>
        private void ThumbnailViewViewer_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Cancels a rename that is still waiting from an earlier click, so only the latest
                // qualifying mouse-up can start a new wait.
                if (this.clickTimer != null)
                {
                    if (this.clickTimer.IsEnabled)
                    {
                        this.StopClickTimer();
                    }
                }

                // The first mouse-up after a selection change or a double click only re-arms the
                // flag. So the click that selects an item never starts a rename; a later single
                // click on that same selected item does.
                if (this.canBeEditing == false)
                {
                    this.canBeEditing = true;
                    return;
                }

                // No press is recorded, because a drag or a double click has already cleared it.
                if (this.lastMouseLeftButtonDownPosition.HasValue == false)
                {
                    return;
                }

                Point currentMouseLeftButtonDownPosition = e.GetPosition(this);

                double diffX = Math.Abs(currentMouseLeftButtonDownPosition.X - this.lastMouseLeftButtonDownPosition.Value.X);
                double diffY = Math.Abs(currentMouseLeftButtonDownPosition.Y - this.lastMouseLeftButtonDownPosition.Value.Y);

                // Treats the release as a drag only when both axes reached their minimum drag
                // distance. For example, if both minimums were 4, an offset of 10 by 2 still
                // counts as a click here.
                if (diffX >= SystemParameters.MinimumHorizontalDragDistance
                    && diffY >= SystemParameters.MinimumVerticalDragDistance)
                {
                    return;
                }

                var mouseLeftDownLastObj = ControlUtilities.GetFrameworkElementFromPoint(this, e.GetPosition(this));

                // A rename can start only when the release lands inside a PersonVAEdit element.
                PersonVAEdit personVAEdit = ElementTreeUtilities.FindAncestor<PersonVAEdit>(mouseLeftDownLastObj);
                if (personVAEdit == null)
                {
                    return;
                }

                // A rename needs exactly one selected item. With zero or several selected, the
                // release is ignored.
                if (this.SelectedItems.Count != 1)
                {
                    return;
                }

                // The timer ticks after the double-click interval and calls CallbackOnMouseUp,
                // unless a double click or a selection change stops it first.
                this.StartClickTimer();

                // Marks the release handled so the list does not process it further.
                e.Handled = true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// マウスの左ボタンが押された時のイベント
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">ルーティングデータ</param>
        private void ThumbnailViewViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    throw new System.ArgumentNullException("e");
                }

                // Presses on a Menu are ignored, so they neither record a drag origin nor take
                // focus.
                if (e.Source is System.Windows.Controls.Menu)
                {
                    return;
                }

                Point position = e.GetPosition(this);

                // Stored in this viewer's coordinates. The move and up handlers measure their
                // offsets from this point.
                this.lastMouseLeftButtonDownPosition = position;

                // The element under the pointer at press time. A drag starts only if the pointer
                // is still over this same element when the threshold is crossed.
                this.primaryDraggedItem = ControlUtilities.GetFrameworkElementFromPoint(this, position);

                // Takes keyboard focus so the key bindings and OnPreviewKeyDown apply to this
                // viewer.
                this.Focus();
            }
            catch (Exception)
            {
                throw;
            }
        }

        // Using a DependencyProperty as the backing store for MouseDoubleClickCommand. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MouseDoubleClickCommandProperty =
            DependencyProperty.Register("MouseDoubleClickCommand", typeof(ICommand), typeof(ExclusionPersonThumbnailViewViewer), new PropertyMetadata(null));
        public ICommand MouseDoubleClickCommand
        {
            get { return (ICommand)GetValue(MouseDoubleClickCommandProperty); }
            set { SetValue(MouseDoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// Double-click handler. It cancels any pending rename and resets the drag state, then runs
        /// MouseDoubleClickCommand unless the click landed on a scroll bar.
        /// </summary>
        private void ThumbnailViewViewer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (null == e || MouseButtonState.Pressed != e.LeftButton)
                {
                    return;
                }

                // The first click's mouse-up may have started the rename timer. Because the timer
                // lasts one double-click interval, the double click arrives in time to stop it.
                this.StopClickTimer();

                // Makes the mouse-up that follows the double click only re-arm the flag, so it
                // cannot start a new rename.
                this.canBeEditing = false;

                // Clears the press state so that moving while the button is still down after the
                // double click does not start a drag.
                this.lastMouseLeftButtonDownPosition = null;
                this.primaryDraggedItem = null;

                ScrollBar scrollBar = ElementTreeUtilities.GetElementFromPosition<ScrollBar>(this, e.GetPosition(this));
                // A double click on a scroll bar still resets the state above, but the command is
                // not run.
                if (scrollBar != null)
                {
                    return;
                }

                // The command's CanExecute receives SelectedItems, but Execute receives null.
                if (MouseDoubleClickCommand != null && MouseDoubleClickCommand.CanExecute(this.SelectedItems))
                {
                    MouseDoubleClickCommand.Execute(null);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// マウス移動でのイベント
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">ルーティングデータ</param>
        private void ThumbnailViewViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // The finally block asks WPF to re-evaluate command CanExecute state after every mouse
            // move, including moves that return early.
            try
            {
                try
                {
                    if (e.LeftButton != MouseButtonState.Pressed)
                    {
                        return;
                    }

                    if (this.lastMouseLeftButtonDownPosition.HasValue == false
                        || this.primaryDraggedItem == null)
                    {
                        return;
                    }

                    if (this.SelectedItems == null)
                    {
                        return;
                    }

                    Point currentMouseLeftButtonDownPosition = e.GetPosition(this);

                    double diffX = Math.Abs(currentMouseLeftButtonDownPosition.X - this.lastMouseLeftButtonDownPosition.Value.X);
                    double diffY = Math.Abs(currentMouseLeftButtonDownPosition.Y - this.lastMouseLeftButtonDownPosition.Value.Y);

                    // A drag starts when either axis reaches its minimum. With minimums of 4, an
                    // offset of 10 by 2 starts a drag here, even though the mouse-up check above
                    // would treat it as a click.
                    if (diffX < SystemParameters.MinimumHorizontalDragDistance
                        && diffY < SystemParameters.MinimumVerticalDragDistance)
                    {
                        return;
                    }

                    FrameworkElement mouseMoveLastObj = ControlUtilities.GetFrameworkElementFromPoint(this, currentMouseLeftButtonDownPosition);
                    // If the pointer has left the pressed element, or that element has no
                    // DataContext, the drag attempt is dropped. Later moves in the same press then
                    // return at the state check.
                    if (mouseMoveLastObj == null || mouseMoveLastObj.DataContext == null ||
                        mouseMoveLastObj != this.primaryDraggedItem)
                    {
                        this.lastMouseLeftButtonDownPosition = null;
                        this.primaryDraggedItem = null;
                        return;
                    }

                    ThumbnailViewItemViewModel selectedViewModel = this.SelectedItem as ThumbnailViewItemViewModel;
                    // No drag while the selected item is being edited. The press state is cleared
                    // for the rest of this press.
                    if (selectedViewModel != null && selectedViewModel.IsEditing)
                    {
                        this.lastMouseLeftButtonDownPosition = null;
                        this.primaryDraggedItem = null;
                        return;
                    }

                    bool isSelectedItem = false;
                    // The pressed item must be one of the selected items. The check compares each
                    // selected item's container DataContext with the pressed element's
                    // DataContext.
                    foreach (var item in this.SelectedItems)
                    {
                        FrameworkElement container = ControlUtilities.ContainersFromItem(this, item) as FrameworkElement;
                        if (container != null && container.DataContext != null
                            && container.DataContext == mouseMoveLastObj.DataContext)
                        {
                            isSelectedItem = true;
                        }
                    }

                    // The press state is kept here, so a later move in the same press checks
                    // again.
                    if (!isSelectedItem)
                    {
                        return;
                    }

                    // This data object goes to the three drag commands. The drag itself is started
                    // with the separate global-menu parameter built below.
                    IDataObject dataObject = CreateDragDropParameter(this.SelectedItems, mouseMoveLastObj.DataContext, CursorInfoHelper.GetCursorPosition());

                    //** Preview drag processing.
                    if (!DelegateCommand.RaiseCanExecuteCommand(this.PreviewDragCommand, dataObject))
                    {
                        // If the preview-drag gate declines, the press state is kept and the next
                        // move tries again.
                        return;
                    }
                    DelegateCommand.RaiseExecuteCommand(this.PreviewDragCommand, dataObject);

                    IDataObject globalMenuParam = this.CreateGlobalMenuParameter();

                    // The global-menu drag helper runs the drag and returns the resulting effect.
                    DragDropEffects result = DragDropEx.DoDragDropGlobalMenu(PersonAddOnMain.IBaseUnitController, this, globalMenuParam);
                    if (result == DragDropEffects.Move)
                    {
                        // Only a Move result is recorded, under DragDropResult. A consumer that
                        // finds no such entry has seen another outcome.
                        dataObject.SetData("DragDropResult", result);
                    }

                    //** After drag processing.
                    if (!DelegateCommand.RaiseCanExecuteCommand(this.AfterDragCommand, dataObject))
                    {
                        // If the after-drag gate declines, the method returns before clearing the
                        // press state.
                        return;
                    }
                    DelegateCommand.RaiseExecuteCommand(this.AfterDragCommand, dataObject);

                    // Clears the press state so the rest of this press cannot start a second drag.
                    this.lastMouseLeftButtonDownPosition = null;
                    this.primaryDraggedItem = null;
                }
                catch (Exception)
                {
                    throw;
                }
            }
            finally
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }

        // Using a DependencyProperty as the backing store for PreviewDragCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PreviewDragCommandProperty =
            DependencyProperty.Register("PreviewDragCommand", typeof(ICommand), typeof(ExclusionPersonThumbnailViewViewer), new PropertyMetadata(null));
        /// <summary>
        /// Bound command checked and run with the drag data object before the drag begins. If it
        /// declines, the drag does not start.
        /// </summary>
        public ICommand PreviewDragCommand
        {
            get { return (ICommand)GetValue(PreviewDragCommandProperty); }
            set { SetValue(PreviewDragCommandProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DraggingCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DraggingCommandProperty =
            DependencyProperty.Register("DraggingCommand", typeof(ICommand), typeof(ExclusionPersonThumbnailViewViewer), new PropertyMetadata(null));
        /// <summary>
        /// Bound command run from QueryContinueDrag each time the drag continues.
        /// </summary>
        public ICommand DraggingCommand
        {
            get { return (ICommand)GetValue(DraggingCommandProperty); }
            set { SetValue(DraggingCommandProperty, value); }
        }

        // Using a DependencyProperty as the backing store for AfterDragCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AfterDragCommandProperty =
            DependencyProperty.Register("AfterDragCommand", typeof(ICommand), typeof(ExclusionPersonThumbnailViewViewer), new PropertyMetadata(null));
        /// <summary>
        /// Bound command run after the drag returns. Its data object carries DragDropResult only
        /// when the result was Move.
        /// </summary>
        public ICommand AfterDragCommand
        {
            get { return (ICommand)GetValue(AfterDragCommandProperty); }
            set { SetValue(AfterDragCommandProperty, value); }
        }

        /// <summary>
        /// ドラッグ処理中のイベント
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">ルーティングデータ</param>
        private void ThumbnailViewViewer_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }

                // Returns early when the event source is not a FrameworkElement.
                FrameworkElement mouseMoveLastObj = e.Source as FrameworkElement;
                if (mouseMoveLastObj == null)
                {
                    return;
                }

                // Builds a new data object on every query. It has no PrimaryImage entry because no
                // primary item is passed.
                IDataObject dataObject = CreateDragDropParameter(this.SelectedItems, null, CursorInfoHelper.GetCursorPosition());
                // Escape cancels the drag and releasing the left button drops. Otherwise the
                // action stays as the event supplied it, and only a Continue action runs
                // DraggingCommand.
                if (e.EscapePressed)
                {
                    e.Action = DragAction.Cancel;
                }
                else if ((e.KeyStates & DragDropKeyStates.LeftMouseButton) == 0)
                {
                    e.Action = DragAction.Drop;
                }

                switch (e.Action)
                {
                    //** During dragging.
                    case DragAction.Continue:
                        if (!DelegateCommand.RaiseCanExecuteCommand(this.DraggingCommand, dataObject))
                        {
                            return;
                        }
                        DelegateCommand.RaiseExecuteCommand(this.DraggingCommand, dataObject);
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// データコンテキストの作成処理
        /// </summary>
        /// <param name="selectedItems">選択中のリスト</param>
        /// <param name="primaryItemDataContext">プライマリアイテムのデータコンテキスト</param>
        /// <param name="mouseScreenPosition">マウスの座標</param>
        /// <returns>引き渡し用データオブジェクト</returns>
        private static IDataObject CreateDragDropParameter(IList selectedItems, object primaryItemDataContext, Point? mouseScreenPosition)
        {
            // Each key is set only when its value is non-null, so consumers must check whether a
            // key is present. A non-null selection with no matching view models still yields an
            // empty DataContext list.
            System.Windows.DataObject dataObject = new System.Windows.DataObject();

            if (selectedItems != null)
            {
                List<ExclusionPersonViewThumbnailItemViewModel> selectedItemList = new List<ExclusionPersonViewThumbnailItemViewModel>();
                foreach (var item in selectedItems)
                {
                    ExclusionPersonViewThumbnailItemViewModel viewModel = item as ExclusionPersonViewThumbnailItemViewModel;
                    if (viewModel != null)
                    {
                        selectedItemList.Add(viewModel);
                    }
                }

                dataObject.SetData("DataContext", selectedItemList);
            }

            if (primaryItemDataContext != null)
            {
                dataObject.SetData("PrimaryImage", primaryItemDataContext);
            }

            if (mouseScreenPosition != null)
            {
                dataObject.SetData("MouseScreenPosition", mouseScreenPosition);
            }

            return dataObject;
        }

        /// <summary>
        /// Builds the global-menu parameter from the selection. File paths are de-duplicated and
        /// face ids are not. For example, two selected faces from the same file give one path and
        /// two ids.
        /// </summary>
        private IDataObject CreateGlobalMenuParameter()
        {
            List<string> fileDataFullPathList = new List<string>();
            List<int> faceIdList = new List<int>();

            ExclusionPersonViewThumbnailItemViewModel viewModel = null;
            foreach (var item in this.SelectedItems)
            {
                viewModel = item as ExclusionPersonViewThumbnailItemViewModel;
                if (viewModel != null)
                {
                    if (!fileDataFullPathList.Contains(viewModel.FileDataFullPath))
                    {
                        fileDataFullPathList.Add(viewModel.FileDataFullPath);
                    }
                    faceIdList.Add(viewModel.FaceId);
                }
            }

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(
                CommonDefine.DragSourceDataParamPathList,
                fileDataFullPathList);
            param.Add(
                CommonDefine.DragSourceDataParamIdList,
                faceIdList.ToArray());

            return DragDropEx.CreateGlobalMenuParameter(
                        "Person",
                        CommonDefine.AddOnThumbnailGroupViewTypeExclusionPerson,
                        DragDropEffects.Copy,
                        DragDropEffects.Copy | DragDropEffects.Move,
                        param);
        }

        /// <summary>
        /// 選択リスト変更のイベント
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">ルーティングデータ</param>
        private void ThumbnailViewViewer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // After any selection change, the next mouse-up only re-arms editing and cannot
                // start a rename.
                this.canBeEditing = false;

                if (this.clickTimer != null)
                {
                    if (this.clickTimer.IsEnabled)
                    {
                        // Stops a pending rename so it cannot fire against the newly selected
                        // item.
                        this.StopClickTimer();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Empty override, so the base select-all does nothing in this viewer. Ctrl+A is sent to
        /// PersonViewRelayCommand instead.
        /// </summary>
        protected override void SelectAllItem()
        {
            // Always do nothing.
        }

        /// <summary>
        /// Command run with SelectedItem when the rename timer ticks.
        /// </summary>
        public static readonly DependencyProperty RenameCommandProperty =
            DependencyProperty.Register("RenameCommand", typeof(ICommand), typeof(ExclusionPersonThumbnailViewViewer), new PropertyMetadata(null));
        public ICommand RenameCommand
        {
            get { return (ICommand)GetValue(RenameCommandProperty); }
            set { SetValue(RenameCommandProperty, value); }
        }

        /// <summary>
        /// 名前変更のコールバック処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">ルーティングデータ</param>
        public void CallbackOnMouseUp(object sender, EventArgs e)
        {
            try
            {
                // Stops the timer first. DispatcherTimer repeats, so without this the rename would
                // fire on every interval.
                this.StopClickTimer();

                if (this.RenameCommand == null)
                {
                    return;
                }

                // Does nothing further when RenameCommand is null, apart from stopping the timer.
                this.RenameCommand.Execute(this.SelectedItem);

                // Mouse-up does not clear primaryDraggedItem, so it still holds the clicked
                // element. Its enclosing list item is scrolled into view.
                if (this.primaryDraggedItem != null)
                {
                    ListViewItem listItem = ElementTreeUtilities.FindAncestor<ListViewItem>(this.primaryDraggedItem);
                    if (listItem != null)
                    {
                        listItem.BringIntoView();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// WinAPIスレッドタイマー登録
        /// </summary>
        private void SetupTimer()
        {
            // Created once in the constructor and started only by a qualifying mouse-up.
            this.clickTimer = new System.Windows.Threading.DispatcherTimer();
            uint doubleClickTime = NativeMethods.GetDoubleClickTime();
            // Uses the system double-click time as the delay. For example, a value of 500 gives a
            // 500 ms wait before rename.
            this.clickTimer.Interval = TimeSpan.FromMilliseconds((double)doubleClickTime);
            this.clickTimer.Tick += this.CallbackOnMouseUp;
        }

        /// <summary>
        /// WinAPIスレッドタイマー開始
        /// </summary>
        private void StartClickTimer()
        {
            // Does nothing if the timer was never created.
            if (this.clickTimer != null)
            {
                this.clickTimer.Start();
            }
        }

        /// <summary>
        /// WinAPIスレッドタイマー停止
        /// </summary>
        private void StopClickTimer()
        {
            if (this.clickTimer != null)
            {
                if (this.clickTimer.IsEnabled)
                {
                    this.clickTimer.Stop();
                }
            }
        }

        /// <summary>
        /// サイズ変更イベント
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">ルーティングデータ</param>
        private void ThumbnailViewViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recomputes the scroll position after a resize without bringing the focused item into
            // view. It runs only once CommonPanel exists.
            try
            {
                if (this.CanExecuteUpdateScrollPositionCommand(null))
                {
                    this.ExecuteUpdateScrollPositionCommand(false);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static readonly DependencyProperty UpdateScrollPositionCommandProperty = DependencyProperty.Register("UpdateScrollPositionCommand", typeof(ICommand), typeof(ExclusionPersonThumbnailViewViewer));
        public ICommand UpdateScrollPositionCommand
        {
            get { return (ICommand)GetValue(UpdateScrollPositionCommandProperty); }
            set { SetValue(UpdateScrollPositionCommandProperty, value); }
        }

        /// <summary>
        /// Returns true only when CommonPanel is present, so execution never reaches a null panel
        /// through this check.
        /// </summary>
        private bool CanExecuteUpdateScrollPositionCommand(object param)
        {
            return (this.CommonPanel == null) ? false : true;
        }

        private void ExecuteUpdateScrollPositionCommand(bool IsBringIntoFocusItem)
        {
            // Updates the panel layout first so the base scroll calculation sees current sizes and
            // item positions.
            this.CommonPanel.UpdateLayout();
            base.UpdateScrollPosition(IsBringIntoFocusItem);
        }

        public static readonly DependencyProperty ScrollToTargetCommandProperty = DependencyProperty.Register("ScrollToTargetCommand", typeof(ICommand), typeof(ExclusionPersonThumbnailViewViewer));
        public ICommand ScrollToTargetCommand
        {
            get { return (ICommand)GetValue(ScrollToTargetCommandProperty); }
            set { SetValue(ScrollToTargetCommandProperty, value); }
        }

        /// <summary>
        /// Returns true only when CommonPanel is present.
        /// </summary>
        private bool CanExecuteScrollToTargetCommand(object param)
        {
            return (this.CommonPanel == null) ? false : true;
        }

        private void ExecuteScrollToTargetCommand(object target)
        {
            // Updates the layout before scrolling so the target's position is current when the
            // base method scrolls to it.
            this.CommonPanel.UpdateLayout();
            base.ScrollToTarget(target);
        }

        #endregion Constructor
    }
}
