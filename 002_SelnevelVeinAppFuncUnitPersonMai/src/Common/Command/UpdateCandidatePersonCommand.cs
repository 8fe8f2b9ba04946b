/*
 * Applies a chosen candidate person to the edited item through the controller's
 * UpdateCandidatePerson. The parameter is a tuple: the first item is the edited person or face
 * view model and the second is the picked CandidatePersonViewModel. The first item's type decides
 * which controller overload runs. Controller property changes are relayed as CanExecuteChanged
 * until Uninitialize detaches the handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command
{
    /// <summary>
    /// 見込み人物処理のコマンド
    /// </summary>
    class UpdateCandidatePersonCommand : ICommand
    {
        private PersonViewControllerBase Controller = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal UpdateCandidatePersonCommand(PersonViewControllerBase controller)
        {
            // The controller must not be null, because its PropertyChanged is subscribed on the
            // next line.
            Controller = controller;
            Controller.PropertyChanged += ControllerPropertyChanged;
        }

        /// <summary>
        /// アンロード
        /// </summary>
        public void Uninitialize()
        {
            if (null != Controller)
            {
                // Detaching and then clearing Controller makes CanExecute return false, and makes
                // a repeated call do nothing.
                Controller.PropertyChanged -= ControllerPropertyChanged;
                Controller = null;
            }
        }

        #region ICommand メンバ

        /// <summary>
        /// コマンドが実行できるかを判定するメソッドです。
        /// </summary>
        /// <param name="parameter">コマンドに渡された引数</param>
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
                    // Forwards the controller's sender and PropertyChangedEventArgs as the
                    // CanExecuteChanged arguments.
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
        /// <param name="parameter">コマンドに渡された引数</param>
        public void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }

            //タプルにキャスト
            Tuple<object, object> tuple = parameter as Tuple<object, object>;
            // 見込み人物
            CandidatePersonViewModel candidatePersonViewModel = tuple.Item2 as CandidatePersonViewModel;

            // The person test comes first, and any Item1 that is not a person goes to the face
            // overload below.
            PersonDataViewModel personDataViewModel = tuple.Item1 as PersonDataViewModel;

            // 顔データビューモデルであれば
            if (null == personDataViewModel)
            {
                // Converted with as, so an Item1 that is neither a person nor a face is passed to
                // the controller as null together with the candidate.
                var faceDataViewModel = tuple.Item1 as FaceDataViewModel;
                // 編集する顔データの情報、見込み人物
                Controller.UpdateCandidatePerson(faceDataViewModel, candidatePersonViewModel);
            }
            else
            {
                // 人物データビューモデルであれば
                // A person item goes to the PersonDataViewModel overload together with the same
                // candidate.
                Controller.UpdateCandidatePerson(personDataViewModel, candidatePersonViewModel);
            }
        }

        #endregion
    }
}
