/*
 * Completes an inline rename by handing the edited item and its new name to the controller. The
 * parameter is a tuple of the bound item and the edited text. A person item goes to the
 * person-data overload of RenameEditComplete, and a face item goes to the face-data overload,
 * which also returns a PersonData through an out parameter. Between construction and Uninitialize,
 * controller property changes are relayed as CanExecuteChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command
{
    /// <summary>
    /// コマンドクラス
    /// </summary>
    public class RenameEditCompleteCommand : ICommand
    {
        private PersonViewControllerBase Controller = null;

        internal RenameEditCompleteCommand(PersonViewControllerBase controller)
        {
            // The controller must not be null, since its PropertyChanged is subscribed on the next
            // line.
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
                // Detaching first and then clearing Controller makes CanExecute report false
                // afterwards and makes a repeated call do nothing.
                Controller.PropertyChanged -= ControllerPropertyChanged;
                Controller = null;
            }
        }

        #region ICommand メンバ

        /// <summary>
        /// コマンドが実行できるかを判定するメソッドです。
        /// </summary>
        /// <param name="parameter">実行可否を検査するパラメータ</param>
        /// <returns>実行できる場合は <c>true</c>、それ以外は <c>false</c>。</returns>
        public bool CanExecute(object parameter)
        {
            // After Uninitialize the controller is null, so the command reports that it cannot
            // run.
            if (null == Controller)
            {
                return false;
            }

            if (null == parameter)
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

            // A parameter that is not a Tuple<object, string> passes CanExecute but falls through
            // to the final return without any rename.
            Tuple<object, string> tuple = parameter as Tuple<object, string>;

            if (null != tuple)
            {
                // Item1…(バインドされている人物、またはフォルダ情報)、
                // Item2…編集後の名称
                PersonDataViewModel personDataViewModel = tuple.Item1 as PersonDataViewModel;
                // Person items are tested before faces, and a match ends the method after the
                // rename.
                if (null != personDataViewModel)
                {
                    string strItem2 = tuple.Item2;
                    Controller.RenameEditComplete(personDataViewModel.PersonData, strItem2);
                    return;
                }


                FaceDataViewModel faceDataViewModel = tuple.Item1 as FaceDataViewModel;
                if (null != faceDataViewModel)
                {
                    string strItem2 = tuple.Item2;
                    PersonData outPersonData = null;

                    // バインドしている顔情報がある場合
                    Controller.RenameEditComplete(faceDataViewModel.FaceData, strItem2, out outPersonData);

                    return;
                }
            }

            // Reached when the tuple is missing or Item1 is neither a person nor a face; nothing
            // is renamed.
            return;
        }
        #endregion
    }
}
