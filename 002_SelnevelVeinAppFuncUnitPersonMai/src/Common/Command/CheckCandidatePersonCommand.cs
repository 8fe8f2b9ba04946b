/*
 * Builds the list of candidate people for an edit view model when the user enters a name. The
 * parameter is a tuple of the edited item and the typed name. Every person in the shared
 * PersonViewControllerBase.allPerson collection whose name equals that text, but whose ID differs
 * from the edited item's, is added to the controller's CandidatePerson collection. The edited item
 * may be a face, a person or an excluded-person thumbnail, and each kind takes the candidate width
 * from a different source. The controller's IsOpen flag then reflects whether anything was found,
 * and non-VA exceptions leave as VA exception types.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;
using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command
{
    /// <summary>
    /// 見込み人物確認のコマンド
    /// </summary>
    internal class CheckCandidatePersonCommand : ICommand
    {
        /// <summary>
        /// Edit view model whose CandidatePerson list and IsOpen flag Execute writes; a null value
        /// makes CanExecute return false.
        /// </summary>
        private IVAEditViewModel Controller = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="controller">編集対象ビューモデル</param>
        internal CheckCandidatePersonCommand(IVAEditViewModel controller)
        {
            Controller = controller;
        }

        #region ICommand メンバ

        /// <summary>
        /// コマンドが実行できるかを判定するメソッドです。
        /// </summary>
        /// <param name="parameter">コマンドに渡された引数</param>
        /// <returns>実行できる場合は <c>true</c>、それ以外は <c>false</c>。</returns>
        public bool CanExecute(object parameter)
        {
            // Only the presence of the controller and of a parameter is checked here. The tuple's
            // shape and Item1's type are examined in Execute, which rejects unknown types with
            // ArgumentException.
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
            // Relays a property change as CanExecuteChanged, passing the original sender and
            // PropertyChangedEventArgs through so bound controls query CanExecute again.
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
                // VA exceptions pass through unchanged so they are not wrapped twice. The later
                // catches turn out-of-memory into VAOutOfMemoryException and anything else into
                // VAUnknownException, keeping the original as the inner exception.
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
        /// <param name="parameter">編集対象と入力された名称のタプル</param>
        public void Execute(object parameter)
        {
            try
            {
                // Item1 is the edited item and Item2 is the name the user typed.
                Tuple<object, string> tuple = parameter as Tuple<object, string>;
                string personName = tuple.Item2;

                if (!CanExecute(parameter))
                {
                    return;
                }

                // Earlier candidates are dropped first so the list only holds matches for the
                // current name.
                if (0 != Controller.CandidatePerson.Count)
                {
                    Controller.CandidatePerson.Clear();
                }

                // The chain below tests these in the order face, person, excluded person and takes
                // the first that is not null.
                FaceDataViewModel faceDataViewModel = tuple.Item1 as FaceDataViewModel;
                PersonDataViewModel personDataViewModel = tuple.Item1 as PersonDataViewModel;
                ExclusionPersonViewThumbnailItemViewModel exclusionItemViewModel = tuple.Item1 as ExclusionPersonViewThumbnailItemViewModel;

                if (null != faceDataViewModel)
                {
                    // 顔データの場合、同名の別人物を見込み人物とする
                    foreach (PersonDataViewModel person in PersonViewControllerBase.allPerson)
                    {
                        // String equality is exact and case-sensitive. Example: the face belongs
                        // to person ID 3 and the user types "Ann"; other people named "Ann" with
                        // IDs 5 and 8 become candidates, and ID 3 is skipped.
                        if (person.PersonName == personName && person.PersonId != faceDataViewModel.PersonDataViewModel.PersonId)
                        {
                            // Candidates are added in this branch only when the controller itself
                            // is a FaceDataViewModel, whose TextBoxWidth sets the candidate width.
                            FaceDataViewModel editFaceDataViewModel = Controller as FaceDataViewModel;
                            if (null != editFaceDataViewModel)
                            {
                                CandidatePersonViewModel candidatePerson = new CandidatePersonViewModel(person.PersonData, editFaceDataViewModel.TextBoxWidth);
                                Controller.CandidatePerson.Add(candidatePerson);
                            }
                        }
                    }
                }
                else if (null != personDataViewModel)
                {
                    // 人物データの場合
                    int personId = personDataViewModel.PersonData.ID;
                    foreach (PersonDataViewModel person in PersonViewControllerBase.allPerson)
                    {
                        if (person.PersonName == personName)
                        {
                            // Person items use a fixed width of 110. A candidate is kept only when
                            // its ID differs from the edited person's ID.
                            CandidatePersonViewModel candidatePerson = new CandidatePersonViewModel(person.PersonData, 110d);
                            if (person.PersonData.ID != personId)
                            {
                                Controller.CandidatePerson.Add(candidatePerson);
                            }
                        }
                    }
                }
                else if (null != exclusionItemViewModel)
                {
                    // 除外人物の場合
                    int personId = exclusionItemViewModel.PersonId;
                    foreach (PersonDataViewModel person in PersonViewControllerBase.allPerson)
                    {
                        if (person.PersonName == personName)
                        {
                            // Excluded-person items use the thumbnail's own Width and compare
                            // against its PersonId.
                            CandidatePersonViewModel candidatePerson = new CandidatePersonViewModel(person.PersonData, exclusionItemViewModel.Width);
                            if (person.PersonData.ID != personId)
                            {
                                Controller.CandidatePerson.Add(candidatePerson);
                            }
                        }
                    }
                }
                else
                {
                    // Any other Item1 type ends here, and the catch below rewraps the
                    // ArgumentException as VAUnknownException.
                    throw new ArgumentException("parameter is inaccurate.");
                }

                // IsOpen follows the list: two matches set it true, and zero matches set it false.
                if (0 != Controller.CandidatePerson.Count)
                {
                    Controller.IsOpen = true;
                }
                else
                {
                    Controller.IsOpen = false;
                    Controller.CandidatePerson.Clear();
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

        #endregion
    }
}
