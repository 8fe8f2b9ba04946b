/*
 * Runs drag-and-drop of exclusion-person thumbnails through three lazily built static commands
 * that share one static view model and one ghost window. Initialize must store a view model first,
 * or every command returns at once. The preview command does its work inside its can-execute
 * check, since its execute delegate is null: it marks the dragged thumbnails and creates and shows
 * the ghost window. The dragging command moves the ghost to the mouse screen position. The
 * after-drag command clears the marks and closes the ghost, and after a Move drop it asks the view
 * model to update the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.CommonControl;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.InternalClasses
{
    /// <summary>
    /// 除外人物視圖拖放處理器類別
    /// </summary>
    internal static class ExclusionPersonViewDragDropHelper
    {
        /// <summary>
        /// 預覽拖放命令成員變數
        /// </summary>
        private static ICommand previewDragCommand;

        /// <summary>
        /// 拖放中命令成員變數
        /// </summary>
        private static ICommand draggingCommand;

        /// <summary>
        /// 拖放之後命令成員變數
        /// </summary>
        private static ICommand afterDragCommand;

        /// <summary>
        /// 取得或設定是否已經初始化
        /// </summary>
        private static bool IsInitialized { get; set; }

        /// <summary>
        /// 取得或設定原始除外人物視圖檢視模型物件
        /// </summary>
        private static ExclusionPersonViewViewModel ExclusionPersonViewViewModel { get; set; }

        /// <summary>
        /// 取得或設定拖放鬼影視窗物件
        /// </summary>
        private static DragGhost DragGhost { get; set; }

        /// <summary>
        /// 取得預覽拖放命令
        /// </summary>
        internal static ICommand PreviewDragCommand
        {
            get
            {
                try
                {
                    // The command is built on first access and reused afterwards. If building it
                    // throws, the getter returns null instead of passing the exception on.
                    if (previewDragCommand == null)
                    {
                        previewDragCommand = new DelegateCommand
                            (
                                null,
                                CanExecutePreviewDrag
                            );
                    }

                    return previewDragCommand;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 取得拖放中命令
        /// </summary>
        internal static ICommand DraggingCommand
        {
            get
            {
                try
                {
                    if (draggingCommand == null)
                    {
                        // Only an execute action is given here, so whether the command can run
                        // depends on the DelegateCommand defaults.
                        draggingCommand = new DelegateCommand<object>(ExecuteDraggingCommand);
                    }

                    return draggingCommand;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 取得拖放之後命令
        /// </summary>
        internal static ICommand AfterDragCommand
        {
            get
            {
                try
                {
                    if (afterDragCommand == null)
                    {
                        afterDragCommand = new DelegateCommand<object>(ExecuteAfterDragCommand);
                    }

                    return afterDragCommand;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="viewModel">除外人物視圖檢視模型</param>
        internal static bool Initialize(ExclusionPersonViewViewModel viewModel)
        {
            // A second call returns false and keeps the first view model. Uninitialize must run
            // before a different view model can be stored.
            if (IsInitialized)
            {
                return false;
            }

            // A null view model returns false and leaves the helper uninitialized, so every
            // command keeps returning early.
            if (viewModel == null)
            {
                return false;
            }

            ExclusionPersonViewViewModel = viewModel;
            IsInitialized = true;
            return true;
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        internal static void Uninitialize()
        {
            // When the helper is not initialized this does nothing. Otherwise it drops both
            // references, so the next preview drag builds a new ghost window.
            if (!IsInitialized)
            {
                return;
            }

            ExclusionPersonViewViewModel = null;
            DragGhost = null;
            IsInitialized = false;
        }

        /// <summary>
        /// 預覽拖放命令是否可執行
        /// </summary>
        /// <param name="parameter">參數為拖曳肇始元件的資料物件</param>
        /// <returns>如果可執行則為 true，否則為 false</returns>
        private static bool CanExecutePreviewDrag(object parameter)
        {
            // 如果還沒初始化則結束
            if (!IsInitialized)
            {
                return false;
            }
            
            // 如果參數為 null 則結束
            var dataObject = parameter as IDataObject;
            // The drag source sends an IDataObject with named entries: "DataContext" holds the
            // dragged items, "MouseScreenPosition" the pointer position, and "PrimaryImage" the
            // thumbnail the ghost shows.
            if (dataObject == null)
            {
                return false;
            }

            // 如果資料內容為 null 則結束
            var data = dataObject.GetData("DataContext") as IList;
            if (data == null || data.Count == 0)
            {
                return false;
            }

            // 如果螢幕位置為 null 則結束
            var screenPosition = dataObject.GetData("MouseScreenPosition") as Point?;
            // A boxed Point converts to Point? through "as". Any other type gives null, and the
            // check then fails.
            if (!screenPosition.HasValue)
            {
                return false;
            }

            // 如果主要影像為 null 則結束
            var primaryImage = dataObject.GetData("PrimaryImage") as ExclusionPersonViewThumbnailItemViewModel;
            if (primaryImage == null)
            {
                return false;
            }

            try
            {
                // 取得多選的縮圖檢視項目集合
                IList<ExclusionPersonViewThumbnailItemViewModel> multipleSelectedThumbnails =
                    new List<ExclusionPersonViewThumbnailItemViewModel>();
                // Items of other types are skipped. Each thumbnail found is marked IsDragging
                // before the ghost exists. For example, three items with one non-thumbnail give
                // two marked thumbnails and a count of 2.
                foreach (var item in data)
                {
                    var itemViewModel = item as ExclusionPersonViewThumbnailItemViewModel;
                    if (itemViewModel != null)
                    {
                        multipleSelectedThumbnails.Add(itemViewModel);
                        itemViewModel.IsDragging = true;
                    }
                }

                // 如果多選的縮圖檢視項目集合的項目為 0 則結束
                if (multipleSelectedThumbnails.Count == 0)
                {
                    return false;
                }

                // 建立拖放鬼影視窗物件（如果還沒建立的話）與張數標籤
                var thumbnailSize = PersonAddOnHelper.CalculateThumbnailSize();
                // Can-execute may be queried many times during one drag. Only the first call that
                // reaches here creates the ghost, so its count label keeps the number from that
                // call.
                if (DragGhost == null)
                {
                    DragGhost = CommonEventFoctory.CreateDragGhost
                    (
                        screenPosition,
                        primaryImage,
                        thumbnailSize,
                        multipleSelectedThumbnails.Count
                    );
                        
                    DragGhost.Show();
                }

                return true;
            }
            catch (Exception)
            {
                // The exception is rethrown, so the caller of the can-execute check receives it.
                throw;
            }
        }

        /// <summary>
        /// 拖放中命令執行
        /// </summary>
        /// <param name="parameter">參數為拖曳肇始元件的資料物件</param>
        private static void ExecuteDraggingCommand(object parameter)
        {
            // 如果還沒初始化則結束
            if (!IsInitialized)
            {
                return;
            }

            // 如果參數為 null 則結束
            var dataObject = parameter as IDataObject;
            if (dataObject == null)
            {
                return;
            }

            // 如果螢幕位置為 null 則結束
            var screenPosition = dataObject.GetData("MouseScreenPosition") as Point?;
            // Without a position there is nothing to move, so the ghost stays where it was.
            if (!screenPosition.HasValue)
            {
                return;
            }

            // 如果拖放鬼影視窗不為 null，則修改鬼影視窗的螢幕顯示位置為滑鼠螢幕位置，以便在視窗上進行拖放動作
            if (DragGhost != null)
            {
                // If the ghost's DataContext is not a DragGhostViewModel, the ghost is left where
                // it is.
                var viewModel = DragGhost.DataContext as DragGhostViewModel;
                if (viewModel == null)
                {
                    return;
                }

                viewModel.GhostShowScreenPosition = screenPosition.Value;
            }
        }

        /// <summary>
        /// 拖放之後命令執行
        /// </summary>
        /// <param name="parameter">參數為拖曳肇始元件的資料物件</param>
        private static void ExecuteAfterDragCommand(object parameter)
        {
            // 如果還沒初始化則結束
            if (!IsInitialized)
            {
                return;
            }

            // 如果參數為 null 則結束
            var dataObject = parameter as IDataObject;
            if (dataObject == null)
            {
                return;
            }

            // 如果資料內容為 null 則結束
            var data = dataObject.GetData("DataContext") as IList;
            // With no dragged items, the IsDragging flags are not cleared and the ghost stays
            // open.
            if (data == null || data.Count == 0)
            {
                return;
            }

            try
            {
                // 取得多選的縮圖檢視項目集合
                IList<ExclusionPersonViewThumbnailItemViewModel> multipleSelectedThumbnails =
                    new List<ExclusionPersonViewThumbnailItemViewModel>();
                // Only thumbnail view models are collected here, the same items the preview step
                // marked.
                foreach (var item in data)
                {
                    var itemViewModel = item as ExclusionPersonViewThumbnailItemViewModel;
                    if (itemViewModel != null)
                    {
                        multipleSelectedThumbnails.Add(itemViewModel);
                    }
                }

                // 如果多選的縮圖檢視項目集合的項目為 0 則結束
                if (multipleSelectedThumbnails.Count == 0)
                {
                    return;
                }

                // 設定多選縮圖檢視項目的 IsDragging 屬性均為 false 以表示拖放已結束
                foreach (var multipleSelectedThumbnail in multipleSelectedThumbnails)
                {
                    // The flags are cleared before the ghost closes and before the drop result is
                    // checked, so they reset whatever the drop outcome was.
                    multipleSelectedThumbnail.IsDragging = false;
                }

                // 關閉拖放鬼影視窗
                HideDragGhost();

                // UpdateView runs only when the result is a boxed DragDropEffects exactly equal to
                // Move. None, Copy, or a combined value such as Move|Copy leaves the view
                // unchanged, though the ghost is already closed.
                var dragDropResult = dataObject.GetData("DragDropResult");
                if (dragDropResult is DragDropEffects &&
                    (DragDropEffects)dragDropResult == DragDropEffects.Move &&
                    ExclusionPersonViewViewModel != null)
                {
                    ExclusionPersonViewViewModel.UpdateView(multipleSelectedThumbnails);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 隱藏拖放鬼影
        /// </summary>
        private static void HideDragGhost()
        {
            try
            {
                // Closing sets the reference to null, so a second call does nothing.
                if (DragGhost != null)
                {
                    DragGhost.Close();
                    DragGhost = null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
