/*
 * Code-behind for the person main view that decides when its routed commands are enabled and
 * carries out the thumbnail display-mode switch. The Controller property is assigned from outside.
 * The handlers read its ViewType, IsSortable and ChangeThumbnailMode and keep no state of their
 * own. The CanExecute handlers enable rename, delete and view-mode switching only for particular
 * PersonViewType values, enable sorting only when the controller reports it sortable, and enable
 * printing and favorites without any condition. Every handler with a body wraps its work in the
 * same exception translation, which passes VAException through and converts other exceptions into
 * VA exception types.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.CommonEvent;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Person.Main
{
    /// <summary>
    /// 人物メイン画面ビュークラス
    /// </summary>
    public partial class PersonView
    {
        /// <summary>
        /// 人物コントローラを取得または設定します。
        /// </summary>
        public PersonController Controller { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PersonView()
        {
            // コンポーネントの初期化
            this.InitializeComponent();
        }

        #region サムネイル表示切り替え操作

        /// <summary>
        /// サムネイル表示モード変更操作CommandのExecutedイベント
        /// </summary>
        /// <param name="sender">操作に関連付けられたオブジェクト。</param>
        /// <param name="e">操作に関連付けられた追加情報。</param>
        [SuppressMessage("Microsoft.Style", "CA1300:SpecifyMessageBoxOptions", Justification = "特殊なメッセージ表示のため")]
        private void PersonViewModeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Every handler with a body uses this try/catch shape. Catch clauses are tried in
            // order, so a VAException raised inside is rethrown as is instead of being wrapped
            // again by the final Exception catch. OutOfMemoryException becomes
            // VAOutOfMemoryException and anything else becomes VAUnknownException, each keeping
            // the original as its inner exception.
            try
            {
                // With no controller assigned, the command does nothing: no exception is raised
                // and no mode changes.
                if (Controller == null)
                {
                    return;
                }

                // The command parameter arrives as object. The as cast yields null both when no
                // parameter is supplied and when it is not a string, and either case leaves the
                // mode unchanged.
                string viewModeType = e.Parameter as string;
                if (viewModeType == null)
                {
                    return;
                }

                // The comparison is exact and case-sensitive. "FaceThumbnailMode" switches the
                // controller to ThumbnailMode.Face and "FileThumbnailMode" switches it to
                // ThumbnailMode.File. Any other text, such as "facethumbnailmode", falls through
                // both branches and does nothing.
                if (viewModeType == "FaceThumbnailMode")
                {
                    // ChangeThumbnailMode is called even when the requested mode is already
                    // current, because this handler makes no comparison with the present mode.
                    Controller.ChangeThumbnailMode(ThumbnailMode.Face);
                }
                else if (viewModeType == "FileThumbnailMode")
                {
                    Controller.ChangeThumbnailMode(ThumbnailMode.File);
                }
            }
            catch (VAException)
            {
                // A bare throw keeps the original stack trace of an exception that already belongs
                // to the application's own hierarchy.
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                // The message and the original exception are carried into the wrapper, so the
                // out-of-memory cause stays visible to whatever handles VAOutOfMemoryException.
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                // All remaining exception types are funneled into VAUnknownException, so callers
                // above only receive VA exception types from this handler.
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// サムネイル表示モード変更Command操作可能判定
        /// </summary>
        /// <param name="sender">操作発動オブジェクト</param>
        /// <param name="e">判定イベント引数</param>
        [SuppressMessage("Microsoft.Style", "CA1300:SpecifyMessageBoxOptions", Justification = "特殊なメッセージ表示のため")]
        private void PersonViewModeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Mode switching is offered only in the search-result view and the
                // registered-person view. In RegisteredPersonGroupView or any other view type the
                // command is disabled. Controller is read here without a null test, so an unset
                // controller raises NullReferenceException, which the general catch turns into
                // VAUnknownException.
                if (Controller.ViewType == PersonViewType.PersonSearchResultView || Controller.ViewType == PersonViewType.RegisteredPersonView)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        #endregion

        /// <summary>
        /// 人物_名称変更CommandのExecutedイベント
        /// </summary>
        /// <param name="sender">操作に関連付けられたオブジェクト</param>
        /// <param name="e">操作に関連付けられたイベントデータ</param>
        private void PersonRenameCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        #region File Command

        /// <summary>
        /// PersonFileOpenCommandのExecutedハンドラ
        /// </summary>
        /// <param name="sender">操作に関連づいているオブジェクト</param>
        /// <param name="e">実行イベント</param>
        private void PersonFileOpenCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// 人物_再表示Command操作可能判定
        /// </summary>
        /// <param name="sender">操作判定オブジェクト</param>
        /// <param name="e">判定イベント情報</param>
        private void PersonFileOpenCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// 人物_名称変更Command操作可能判定
        /// </summary>
        /// <param name="sender">操作判定オブジェクト</param>
        /// <param name="e">判定イベント情報</param>
        [SuppressMessage("Microsoft.Style", "CA1300:SpecifyMessageBoxOptions", Justification = "特殊なメッセージ表示のため")]
        private void PersonRenameCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Renaming is enabled solely in RegisteredPersonGroupView. This is the opposite of
                // the view-mode rule, which excludes that view.
                if (Controller.ViewType == PersonViewType.RegisteredPersonGroupView)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 人物_削除CommandのExecutedイベント
        /// </summary>
        /// <param name="sender">操作に関連付けられたオブジェクト</param>
        /// <param name="e">操作に関連付けられたイベントデータ</param>
        private void PersonDeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// 人物_削除Command操作可能判定
        /// </summary>
        /// <param name="sender">操作判定オブジェクト</param>
        /// <param name="e">判定イベント情報</param>
        [SuppressMessage("Microsoft.Style", "CA1300:SpecifyMessageBoxOptions", Justification = "特殊なメッセージ表示のため")]
        private void PersonDeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Delete is allowed in both the registered group view and the registered person
                // view. The search-result view and every other view type keep it disabled.
                if (Controller.ViewType == PersonViewType.RegisteredPersonGroupView
                    || Controller.ViewType == PersonViewType.RegisteredPersonView)
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 人物_印刷CommandのExecutedイベント
        /// </summary>
        /// <param name="sender">操作に関連付けられたオブジェクト</param>
        /// <param name="e">操作に関連付けられたイベントデータ</param>
        private void PersonPrintCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// 人物_印刷Command操作可能判定
        /// </summary>
        /// <param name="sender">操作判定オブジェクト</param>
        /// <param name="e">判定イベント情報</param>
        [SuppressMessage("Microsoft.Style", "CA1300:SpecifyMessageBoxOptions", Justification = "特殊なメッセージ表示のため")]
        private void PersonPrintCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Print is enabled regardless of the controller or the view type, so this handler
                // never reads Controller.
                e.CanExecute = true;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 人物全選択CommandのExecutedイベント
        /// </summary>
        /// <param name="sender">操作に関連づいているオブジェクト</param>
        /// <param name="e">実行イベント</param>
        [SuppressMessage("Microsoft.Style", "CA1300:SpecifyMessageBoxOptions", Justification = "特殊なメッセージ表示のため")]
        private void PersonAllSelectCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// 人物全選択Command操作可能判定
        /// </summary>
        /// <param name="sender">操作判定オブジェクト</param>
        /// <param name="e">判定イベント情報</param>
        [SuppressMessage("Microsoft.Style", "CA1300:SpecifyMessageBoxOptions", Justification = "特殊なメッセージ表示のため")]
        private void PersonAllSelectCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        /// <summary>
        /// 人物フォルダ表示CommandのExecutedイベント
        /// </summary>
        /// <param name="sender">操作に関連づいているオブジェクト</param>
        /// <param name="e">実行イベント</param>
        private void PersonOpenFolderCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// 人物フォルダ表示Command操作可能判定
        /// </summary>
        /// <param name="sender">操作判定オブジェクト</param>
        /// <param name="e">判定イベント情報</param>
        private void PersonOpenFolderCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        #region ソート変更操作

        /// <summary>
        /// PersonSortCommandのExecutedハンドラ
        /// </summary>
        /// <param name="sender">操作に関連づいているオブジェクト</param>
        /// <param name="e">実行イベント</param>
        private void PersonSortCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// 人物サムネイル並び替え指定Command操作可能判定
        /// </summary>
        /// <param name="sender">操作判定オブジェクト</param>
        /// <param name="e">判定イベント情報</param>
        [SuppressMessage("Microsoft.Style", "CA1300:SpecifyMessageBoxOptions", Justification = "特殊なメッセージ表示のため")]
        private void PersonSortCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // The null test comes first, so IsSortable is only read on an existing controller.
                // A missing controller, or one that reports false, disables sorting. The early
                // return stops the later assignment from enabling it again.
                if (Controller == null || !Controller.IsSortable)
                {
                    e.CanExecute = false;
                    return;
                }

                e.CanExecute = true;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        #endregion

        #region カスタマイズ操作

        /// <summary>
        /// 人物お気に入り登録CommandのExecutedイベント
        /// </summary>
        /// <param name="sender">操作に関連づいているオブジェクト</param>
        /// <param name="e">実行イベント</param>
        private void PersonFavoriterCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// 人物お気に入り登録Command操作可能判定
        /// </summary>
        /// <param name="sender">操作判定オブジェクト</param>
        /// <param name="e">判定イベント情報</param>
        [SuppressMessage("Microsoft.Style", "CA1300:SpecifyMessageBoxOptions", Justification = "特殊なメッセージ表示のため")]
        private void PersonFavoriterCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Favorites registration is always enabled and does not depend on Controller or
                // the current view type.
                e.CanExecute = true;
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        #endregion
    }
}
