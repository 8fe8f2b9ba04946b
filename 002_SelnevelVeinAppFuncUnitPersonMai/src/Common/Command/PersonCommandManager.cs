/*
 * Supplies the shared screen-transition commands for the person area as lazily created static
 * ICommand instances. It turns their parameters into RequestParam messages sent to the base unit
 * controller held by PersonAddOnMain. A PersonGestures or ApplicationGestures value is mapped to a
 * target name and sent as an ExecuteGesture request, or as a JudgeGesture request when checking
 * CanExecute, tagged with the string "Person". A WaitDialogViewModel is sent as a ShowDialog
 * request. Failing result codes from RequestProcess become the matching VA exception, and
 * Uninitialize drops both cached commands so the next property read builds fresh ones.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Command
{
    /// <summary>
    /// 人物情報Area内コマンド管理クラス
    /// </summary>
    public static class PersonCommandManager
    {
        #region コマンド定義

        // 画面遷移汎用コマンド
        private static ICommand personViewCommand = null;
        #endregion

        #region プロパティ
        /// <summary>
        /// 画面遷移汎用コマンドプロパティ
        /// </summary>
        public static ICommand PersonViewCommand
        {
            get
            {
                if (null == personViewCommand)
                {
                    // Created on first read and cached. This instance gets only
                    // PersonViewCommandExecute, while PersonViewRelayCommand also wires
                    // PersonViewCommandCanExecute.
                    personViewCommand = new DelegateCommand<object>(PersonViewCommandExecute);
                }

                return personViewCommand;
            }
        }
        #endregion

        #region コマンドの実装

        #region 画面遷移

        /// <summary>
        /// 画面遷移汎用コマンドExecute処理
        /// </summary>
        /// <param name="param">画面遷移ジェスチャー</param>
        public static void PersonViewCommandExecute(object param)
        {
            try
            {
                // Without a base unit controller there is nowhere to send the request, so the call
                // returns without doing anything, as it does for a null parameter.
                if (null == PersonAddOnMain.IBaseUnitController || null == param)
                {
                    return;
                }

                RequestParam requestParam = null;

                if (param is PersonGestures)
                {
                    // The boxed enum is unboxed into a nullable, and a gesture without a value
                    // ends the call.
                    PersonGestures? personGesture = param as PersonGestures?;

                    if (!personGesture.HasValue)
                    {
                        return;
                    }

                    // Gestures not listed in JudgeSendCommandTarget yield null and are dropped
                    // without sending anything.
                    string sendCommandTarget = JudgeSendCommandTarget(personGesture.Value);

                    if (null == sendCommandTarget)
                    {
                        return;
                    }

                    // The request names the target and the ExecuteGesture action. InParams pairs
                    // each value with its type: first the gesture, then the string "Person".
                    requestParam = new RequestParam()
                                   {
                                       TargetName = sendCommandTarget,
                                       ActionName = "ExecuteGesture",
                                       InParams = new List<Tuple<Type, object>>() 
                                        {
                                            new Tuple<System.Type, object>(
                                                typeof(PersonGestures), 
                                                personGesture.Value),
                                            new Tuple<System.Type, object>(
                                                typeof(string),
                                                "Person")
                                        }
                                   };
                }
                else if (param is ApplicationGestures)
                {
                    ApplicationGestures? applicationGesture = param as ApplicationGestures?;

                    if (!applicationGesture.HasValue)
                    {
                        return;
                    }

                    // For application gestures only TransitionToHome maps to a target, the empty
                    // string. That is not null, so the request is still sent.
                    string sendCommandTarget = JudgeSendCommandTarget(applicationGesture.Value);

                    if (null == sendCommandTarget)
                    {
                        return;
                    }

                    requestParam = new RequestParam()
                                   {
                                       TargetName = sendCommandTarget,
                                       ActionName = "ExecuteGesture",
                                       InParams = new List<Tuple<Type, object>>()
                                                  {
                                                      new Tuple<System.Type, object>(
                                                          typeof(ApplicationGestures),
                                                          applicationGesture.Value),
                                                      new Tuple<System.Type, object>(
                                                          typeof(string),
                                                          "Person")
                                                  }
                                   };
                }
                else if (param is WaitDialogViewModel)
                {
                    WaitDialogViewModel waitDialogViewModel = param as WaitDialogViewModel;

                    // A wait dialog request has no TargetName, only the ShowDialog action and the
                    // view model typed as object.
                    requestParam = new RequestParam()
                                   {
                                       ActionName = "ShowDialog",
                                       InParams = new List<Tuple<Type, object>>()
                                                  {
                                                      new Tuple<System.Type, object>(
                                                          typeof(object),
                                                          waitDialogViewModel)
                                                  }
                                   };
                }

                // A parameter of any other type leaves requestParam null and is reported as
                // VAUnknownException.
                if (null == requestParam)
                {
                    throw new VAUnknownException();
                }

                // RequestProcess returns a uint result code, and VAResultCode decides whether it
                // counts as success.
                uint result = PersonAddOnMain.IBaseUnitController.RequestProcess(requestParam);

                if (!VAResultCode.IsSuccess(result))
                {
                    // Failure categories map to VA exceptions: out of memory, disk full and
                    // application file error each get their own type, and any other failure
                    // becomes VAUnknownException.
                    switch (VAResultCode.GetResult(result))
                    {
                        case VAResultCode.Result.OutOfMemory:
                            throw new VAOutOfMemoryException();

                        case VAResultCode.Result.DiskFull:
                            throw new VADiskFullException();

                        case VAResultCode.Result.ApplicationFileError:
                            throw new VAApplicationFileException();

                        default:
                            throw new VAUnknownException();
                    }
                }
            }
            catch (VAException)
            {
                // The exceptions thrown above are VA exceptions and pass through as they are;
                // other exceptions are rewrapped with the original kept as the inner exception.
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
        /// 画面遷移汎用コマンドCanExecute判定処理
        /// </summary>
        /// <param name="param">画面遷移ジェスチャー</param>
        /// <return>画面遷移汎用コマンドCanExecute判定</return>
        public static bool PersonViewCommandCanExecute(object param)
        {
            // Mirrors Execute's routing but sends JudgeGesture and reads the answer back from the
            // request instead of acting. It returns false where Execute would return silently.
            if (null == PersonAddOnMain.IBaseUnitController || null == param)
            {
                return false;
            }

            RequestParam requestParam = null;

            if (param is PersonGestures)
            {
                PersonGestures? personGesture = param as PersonGestures?;

                if (!personGesture.HasValue)
                {
                    return false;
                }

                string sendCommandTarget = JudgeSendCommandTarget(personGesture.Value);

                if (null == sendCommandTarget)
                {
                    return false;
                }

                requestParam = new RequestParam()
                                {
                                    TargetName = sendCommandTarget,
                                    ActionName = "JudgeGesture",
                                    InParams = new List<Tuple<Type, object>>() 
                                        {
                                            new Tuple<System.Type, object>(
                                                typeof(PersonGestures), 
                                                personGesture.Value),
                                            new Tuple<System.Type, object>(
                                                typeof(string),
                                                "Person")
                                        }
                                };
            }
            else if (param is ApplicationGestures)
            {
                ApplicationGestures? applicationGesture = param as ApplicationGestures?;

                if (!applicationGesture.HasValue)
                {
                    return false;
                }

                string sendCommandTarget = JudgeSendCommandTarget(applicationGesture.Value);

                if (null == sendCommandTarget)
                {
                    return false;
                }

                requestParam = new RequestParam()
                                {
                                    TargetName = sendCommandTarget,
                                    ActionName = "JudgeGesture",
                                    InParams = new List<Tuple<Type, object>>()
                                                  {
                                                      new Tuple<System.Type, object>(
                                                          typeof(ApplicationGestures),
                                                          applicationGesture.Value),
                                                      new Tuple<System.Type, object>(
                                                          typeof(string),
                                                          "Person")
                                                  }
                                };
            }

            // A WaitDialogViewModel or any other non-gesture parameter is not routed here and
            // reports false.
            if (null == requestParam)
            {
                return false;
            }

            // This method has no try/catch, so exceptions from RequestProcess reach the caller of
            // CanExecute unchanged.
            uint result = PersonAddOnMain.IBaseUnitController.RequestProcess(requestParam);

            // True only when the call succeeds and the receiver stored a boolean true in OutParam.
            // A missing or non-boolean OutParam counts as false.
            return VAResultCode.IsSuccess(result) && (requestParam.OutParam is bool) && (bool) requestParam.OutParam;
        }

        /// <summary>
        /// 送信先決定処理(人物用)
        /// </summary>
        /// <param name="gesture">画面遷移ジェスチャー</param>
        /// <returns>送信先名</returns>
        private static string JudgeSendCommandTarget(PersonGestures gesture)
        {
            // Each listed person gesture, including each context-menu variant, routes to the
            // "Person" target. Unlisted values fall to the default and return null, which the
            // callers treat as nothing to send or not executable.
            switch (gesture)
            {
                case PersonGestures.Open:
                    return "Person";

                case PersonGestures.Rename:
                    return "Person";

                case PersonGestures.Delete:
                    return "Person";

                case PersonGestures.Print:
                    return "Person";

                case PersonGestures.SelectAll:
                case PersonGestures.ContextMenuSelectAll:
                    return "Person";

                case PersonGestures.OpenFolder:
                    return "Person";

                case PersonGestures.PersonThumbnailMode:
                    return "Person";

                case PersonGestures.PersonFaceThumbnailMode:
                    return "Person";

                case PersonGestures.PersonFileThumbnailMode:
                    return "Person";

                case PersonGestures.SetSort:
                case PersonGestures.ContextMenuSetSort:
                    return "Person";

                case PersonGestures.SortDate:
                case PersonGestures.ContextMenuSortDate:
                    return "Person";

                case PersonGestures.SortType:
                case PersonGestures.ContextMenuSortType:
                    return "Person";

                case PersonGestures.SortName:
                case PersonGestures.ContextMenuSortName:
                    return "Person";

                case PersonGestures.SortAscendingOrder:
                case PersonGestures.ContextMenuSortAscendingOrder:
                    return "Person";

                case PersonGestures.SortDescendingOrder:
                case PersonGestures.ContextMenuSortDescendingOrder:
                    return "Person";

                case PersonGestures.SetFavorites:
                    return "Person";

                case PersonGestures.SetRateZero:
                    return "Person";

                case PersonGestures.SetRateOne:
                    return "Person";

                case PersonGestures.SetRateTwo:
                    return "Person";

                case PersonGestures.SetRateThree:
                    return "Person";

                case PersonGestures.SetRateFour:
                    return "Person";

                case PersonGestures.SetRateFive:
                    return "Person";

                case PersonGestures.ImageFix:
                    return "Person";

                case PersonGestures.Effect:
                    return "Person";

                case PersonGestures.FocusMoveToFollowGroup:
                    return "Person";

                case PersonGestures.FocusMoveToPrevGroup:
                    return "Person";


                case PersonGestures.ExclusionPerson:
                    return "Person";

                case PersonGestures.GroupSort:
                case PersonGestures.ContextMenuSetGroupSort:
                    return "Person";

                case PersonGestures.GroupSortMuchOrder:
                case PersonGestures.ContextMenuSetGroupSortMuchOrder:
                    return "Person";

                case PersonGestures.GroupSortRegistrationOrder:
                case PersonGestures.ContextMenuSetGroupSortRegistrationOrder:
                    return "Person";

                default:
                    return null;
            }
        }

        /// <summary>
        /// 送信先決定処理(共通用)
        /// </summary>
        /// <param name="gesture">画面遷移ジェスチャー</param>
        /// <returns>送信先名</returns>
        private static string JudgeSendCommandTarget(ApplicationGestures gesture)
        {
            // Only TransitionToHome is routed, with an empty target name; callers test for null
            // only, so the empty name still produces a request.
            switch (gesture)
            {
                case ApplicationGestures.TransitionToHome:
                    return string.Empty;

                default:
                    return null;
            }
        }
        #endregion

        #region その他
        /// <summary>
        /// アプリケーションアンロード処理
        /// </summary>
        public static void Uninitialize()
        {
            // Clearing both caches makes the next read of PersonViewCommand or
            // PersonViewRelayCommand create a new instance.
            personViewCommand = null;
            personViewRelayCommand = null;
        }
        #endregion

        #endregion

        #region プロパティ
        /// <summary>
        /// 人物画面バインド用RelayCommand用ICommand
        /// </summary>
        public static ICommand PersonViewRelayCommand
        {
            get
            {
                if (null == personViewRelayCommand)
                {
                    // Built on first read with both the execute and the can-execute delegate, so
                    // bound controls are enabled according to the JudgeGesture answer.
                    personViewRelayCommand = new Selnevel.VeinApp.Common.CommonClasses.RelayCommand(
                            param => PersonViewCommandExecute(param),
                            param => PersonViewCommandCanExecute(param));
                }

                return personViewRelayCommand;
            }
        }

        /// <summary>
        /// 画面遷移汎用コマンド
        /// </summary>
        private static ICommand personViewRelayCommand = null;
        #endregion
    }
}
