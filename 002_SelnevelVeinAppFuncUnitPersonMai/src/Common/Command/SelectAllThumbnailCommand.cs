/*
 * Selects all thumbnail items through the controller, passing the person item when the command
 * parameter is one. Controller property changes are forwarded as CanExecuteChanged from
 * construction until Uninitialize detaches the handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command
{
    /// <summary>
    /// コマンドクラス
    /// </summary>
    class SelectAllThumbnailCommand : ICommand
    {
        private PersonViewControllerBase Controller = null;

        internal SelectAllThumbnailCommand(PersonViewControllerBase controller)
        {
            Controller = controller;

            // Subscribing here means the controller must not be null when the command is
            // constructed.
            Controller.PropertyChanged += ControllerPropertyChanged;
        }

        /// <summary>
        /// アプリケーションアンロード
        /// </summary>
        public void Uninitialize()
        {
            if (null != Controller)
            {
                // Detaching before clearing Controller removes the controller's reference to this
                // command; afterwards CanExecute returns false.
                Controller.PropertyChanged -= ControllerPropertyChanged;

                Controller = null;
            }
        }

        #region ICommand メンバ

        /// <summary>
        /// コマンドが実行できるかを判定するメソッドです。
        /// </summary>
        /// <param name="parameter">ボタンにバインドされている人物情報</param>
        /// <returns>実行できる場合は <c>true</c>、それ以外は <c>false</c>。</returns>
        public bool CanExecute(object parameter)
        {
            // Only the controller's presence matters here; the parameter may be null or of any
            // type.
            if (null == Controller)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// プロパティが更新された時に発生するイベントです。
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// プロパティが更新された時に発生するイベントをハンドルします。
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // CanExecuteのイベントハンドラ
                if (CanExecuteChanged != null)
                {
                    // Re-raises the change with the controller's sender and arguments so bound
                    // controls query CanExecute again.
                    CanExecuteChanged(sender, e);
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
            catch (Exception exception)
            {
                throw new VAUnknownException(exception.Message, exception);
            }
        }

        /// <summary>
        /// コマンドを実行するメソッドです。
        /// </summary>
        /// <param name="parameter">ボタンにバインドされているメニューモデル</param>
        public void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            // The parameter is converted with as, so a null or non-person parameter reaches
            // SelectAllThumbnailItems as null.
            Controller.SelectAllThumbnailItems(parameter as PersonDataViewModel);
        }
        #endregion
    }
}
