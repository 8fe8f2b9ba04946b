/*
 * Switches the controller to the registered-person view for the person who owns a given face. The
 * constructor subscribes to the controller's PropertyChanged, and each change is re-raised as
 * CanExecuteChanged until Uninitialize removes the handler and releases the controller. Execute
 * acts only on a FaceDataViewModel parameter and passes that face's person ID to
 * ChangeRegisteredPersonView.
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
    class RegisteredPersonViewChangeCommand : ICommand
    {
        // コントローラクラス
        private PersonViewControllerBase Controller = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="controller">コントローラクラス</param>
        public RegisteredPersonViewChangeCommand(PersonViewControllerBase controller)
        {
            // A null controller is rejected up front because the constructor subscribes to its
            // PropertyChanged right after.
            if (null == controller)
            {
                throw new ArgumentNullException("controller");
            }

            Controller = controller;

            Controller.PropertyChanged += ControllerPropertyChanged;
        }

        /// <summary>
        /// アプリケーションアンロード
        /// </summary>
        public void Uninitialize()
        {
            if (null != Controller)
            {
                // Unsubscribing removes the controller's reference to this command. Clearing
                // Controller makes a second call do nothing.
                Controller.PropertyChanged -= ControllerPropertyChanged;

                Controller = null;
            }
        }

        #region ICommand メンバ

        /// <summary>
        /// Execute処理が'楽に実行できるか'を確認します。
        /// </summary>
        /// <param name="parameter">画面遷移画面に渡されたパラメータ</param>
        /// <returns>Executeが楽にできるかどうか。</returns>
        public bool CanExecute(object parameter)
        {
            // Only the parameter type decides here: null or any non-face object returns false.
            FaceDataViewModel faceDataViewModel = parameter as FaceDataViewModel;

            if (null == faceDataViewModel)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// プロパティが更新されたときに発生するイベントです。
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// プロパティが更新された時に発生するイベントをハンドルします。
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void ControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the controller's sender and PropertyChangedEventArgs as the
            // CanExecuteChanged arguments, rewrapping non-VA exceptions like the other commands.
            try
            {
                // CanExecuteのイベントハンドラ
                if (CanExecuteChanged != null)
                {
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
        /// コマンドを実行します。
        /// </summary>
        /// <param name="parameter">画面遷移画面に渡されたパラメータ</param>
        public void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            FaceDataViewModel faceDataViewModel = parameter as FaceDataViewModel;

            // Example: a face whose PersonDataViewModel has PersonId 12 switches the view to
            // person 12.
            Controller.ChangeRegisteredPersonView(faceDataViewModel.PersonDataViewModel.PersonId);
        }
        #endregion
    }
}
