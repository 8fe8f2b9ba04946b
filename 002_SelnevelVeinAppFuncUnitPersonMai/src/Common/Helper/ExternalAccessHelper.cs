/*
 * Wraps the person feature's calls to other units of the application. Each call is built as a
 * RequestParam with an action name, an optional target name and typed input tuples, and is sent
 * through a base unit controller's RequestProcess. Initialize must succeed before the methods that
 * use the stored controller, because it captures that controller and the application data model
 * held by PersonAddOnMain; Uninitialize clears both. Most requests check the returned code, then
 * the type of OutParam, and sometimes OutParam itself as a second result code. Each failure is
 * reported through PersonAddOnHelper.ThrowRequestProcessException. A few methods call
 * PersonAddOnMain's controller directly instead of the stored one.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.DataModel;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.Helper.DBHelper;
using PersonMainProp = Selnevel.VeinApp.FuncUnit.Person.Main.Properties;
using PersonMainConst = Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonClasses;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper
{
	/// <summary>
	/// 外部モジュールへのアクセスのヘルパークラスです。
	/// </summary>
	static class ExternalAccessHelper
	{
		/// <summary>
		/// 初期化フラグです。
		/// </summary>
		private static bool IsInitialized { get; set; }

		/// <summary>
		/// 基本ユニットイベントコントローラーを取得または設定します。
		/// </summary>
		private static IBaseUnitController IBaseUnitController { get; set; }

		/// <summary>
		/// アプリケーション起動時データモデルを取得します。
		/// </summary>
		public static ApplicationCurrentDataModel ApplicationCurrentDataModel { get; private set; }

		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		/// <param name="controller">基本ユニットイベントコントローラー</param>
		/// <returns>処理結果</returns>
		public static bool Initialize(IBaseUnitController controller)
		{
			// A second call while initialized returns false without replacing the stored
			// controller or data model, so false alone does not mean the helper is unusable.
			if (IsInitialized)
			{
				return false;
			}

			// 基本ユニットイベントコントローラーが無ければ初期化失敗
			if (null == controller)
			{
				// Nothing is stored and IsInitialized stays false.
				return false;
			}
			else
			{
				IBaseUnitController = controller;
			}

			// アプリケーション起動時データモデルが無ければ初期化失敗
			if (null == PersonAddOnMain.ApplicationCurrentDataModel)
			{
				// The controller assigned above stays stored while IsInitialized remains false, so
				// request methods can already reach it, but SetInformationData and
				// GetInformationData see no data model; a later Initialize call may try again.
				return false;
			}
			else
			{
				ApplicationCurrentDataModel = PersonAddOnMain.ApplicationCurrentDataModel;
			}

			// 初期化完了
			IsInitialized = true;
			// Only this path sets IsInitialized; every failing branch above leaves it false.
			return true;
		}

		/// <summary>
		/// 終了処理を行います。
		/// </summary>
		public static void Uninitialize()
		{
			// Without a completed Initialize this returns at once, so a controller stored by a
			// partly failed Initialize is not cleared here.
			if (!IsInitialized)
			{
				return;
			}

			// After clearing, SetInformationData does nothing and GetInformationData returns null;
			// methods that call the stored controller without a null check must not be used until
			// Initialize runs again.
			ApplicationCurrentDataModel = null;
			IBaseUnitController = null;
			IsInitialized = false;
		}

		/// <summary>
		/// 共有プロパティー情報を登録します。
		/// </summary>
		/// <param name="infoData">共有プロパティー情報</param>
		public static void SetInformationData(IList<Tuple<string, object>> infoData)
		{
			// Ignored before initialization or after Uninitialize; otherwise the list is stored as
			// given, including null.
			if (null == ApplicationCurrentDataModel)
			{
				return;
			}

			ApplicationCurrentDataModel.InformationData = infoData;
		}

		/// <summary>
		///	共有プロパティー情報を取得します。
		/// </summary>
		/// <returns>共有プロパティー情報</returns>
		public static IList<Tuple<string, object>> GetInformationData()
		{
			// Returns null both when no data model is held and when the model's InformationData is
			// itself null, so callers cannot tell these cases apart.
			if (null == ApplicationCurrentDataModel)
			{
				return null;
			}

			return ApplicationCurrentDataModel.InformationData;
		}

		/// <summary>
		/// 詳細表示変更要求を実行する
		/// </summary>
		/// <returns>実行結果</returns>
		public static bool RequestChangeDetailView()
		{
			// The single input names the unit to switch into detail view, here "Person"; no
			// TargetName is set.
			var requestParam = new RequestParam
			{
				ActionName = "ChangeDetailView",
				InParams = new List<Tuple<Type, object>>
				{
					new Tuple<Type, object>(typeof(string), "Person")
				}
			};

			// Uses the stored controller, so Initialize must have succeeded first; otherwise this
			// call on null throws NullReferenceException, which this method does not catch.
			var result = IBaseUnitController.RequestProcess(requestParam);
			// First of three checks: the return code of RequestProcess itself.
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.ResultCode,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"ChangeDetailView", result);
				// The false returns after each report give the caller a result whenever the
				// reporting call returns.
				return false;
			}
			// Second check: the handler must leave a uint in OutParam; any other type, including
			// null, is reported with a generated BaseUnit ArgumentError code because no real code
			// is available.
			if (!(requestParam.OutParam is uint))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"ChangeDetailView",
					VAResultCode.Error(VAResultCode.Module.BaseUnit, VAResultCode.Result.ArgumentError));
				return false;
			}

			// Third check: the uint in OutParam is itself a result code, so a request whose
			// RequestProcess call succeeded can still end in false when OutParam holds an error
			// code.
			result = (uint)requestParam.OutParam;
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"ChangeDetailView", result);
				return false;
			}

			// ReSharper disable once RedundantJumpStatement
			return true;
		}

		/// <summary>
		/// 詳細表示変更の取消要求を実行する
		/// </summary>
		/// <returns>実行結果</returns>
		public static bool RequestUndoDetailView()
		{
			// Sends only the action name, with no inputs or target; the outcome goes through the
			// same three checks as RequestChangeDetailView.
			var requestParam = new RequestParam { ActionName = "UndoDetailView" };

			var result = IBaseUnitController.RequestProcess(requestParam);
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.ResultCode,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"UndoDetailView", result);
				return false;
			}
			if (!(requestParam.OutParam is uint))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"UndoDetailView",
					VAResultCode.Error(VAResultCode.Module.BaseUnit, VAResultCode.Result.ArgumentError));
				return false;
			}

			result = (uint)requestParam.OutParam;
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"UndoDetailView", result);
				return false;
			}

			// ReSharper disable once RedundantJumpStatement
			return true;
		}

		/// <summary>
		/// 画像表示要求を実行する
		/// </summary>
		/// <param name="targetName">表示対象のビューユニット名</param>
		/// <param name="imagePaths">画像ファイルパスのリスト</param>
		/// <returns>実行結果</returns>
		public static bool RequestSetImages(string targetName, IList<string> imagePaths)
		{
			// Unlike most requests here, this one is addressed to a unit chosen by the caller
			// through TargetName, and that same name appears in every error report.
			var requestParam = new RequestParam();
			requestParam.ActionName = "SetImages";
			requestParam.TargetName = targetName;
			requestParam.InParams = new List<Tuple<Type, object>>();
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(IList<string>), imagePaths));

			var result = IBaseUnitController.RequestProcess(requestParam);
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.ResultCode,
					targetName,
					"SetImages", result);
				return false;
			}
			// The substitute code for a missing uint names the ImageViewUnit module, whatever
			// target was passed in.
			if (!(requestParam.OutParam is uint))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					targetName,
					"SetImages",
					VAResultCode.Error(VAResultCode.Module.ImageViewUnit, VAResultCode.Result.ArgumentError));
				return false;
			}

			result = (uint)requestParam.OutParam;
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					targetName,
					"SetImages", result);
				return false;
			}

			// ReSharper disable once RedundantJumpStatement
			return true;
		}

		/// <summary>
		/// ボタンアクション実行要求を実行する
		/// </summary>
		/// <param name="button">ボタン情報</param>
		/// <returns>実行結果</returns>
		public static bool RequestExecuteButtonAction(ActionButtonItem button)
		{
			// The button item is the only input, typed as ActionButtonItem; the outcome is checked
			// like the other requests that return a uint code.
			var requestParam = new RequestParam();
			requestParam.ActionName = "ExecuteButtonAction";
			requestParam.InParams = new List<Tuple<Type, object>>();
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(ActionButtonItem), button));

			var result = IBaseUnitController.RequestProcess(requestParam);
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.ResultCode,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"ExecuteButtonAction", result);
				return false;
			}
			if (!(requestParam.OutParam is uint))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"ExecuteButtonAction",
					VAResultCode.Error(VAResultCode.Module.ImageViewUnit, VAResultCode.Result.ArgumentError));
				return false;
			}

			result = (uint)requestParam.OutParam;
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"ExecuteButtonAction", result);
				return false;
			}

			// ReSharper disable once RedundantJumpStatement
			return true;

		}

		/// <summary>
		/// ボタンアクション実行可能かの問い合わせ要求を実行する
		/// </summary>
		/// <param name="button">ボタン情報</param>
		/// <param name="pathList">処理に使用するファイルパスのリスト</param>
		/// <returns>実行結果</returns>
		public static bool RequestCanExecuteButtonAction(ActionButtonItem button, IList<string> pathList)
		{
			// Unlike the action request, this query does not let ordinary failures escape:
			// VAException is rethrown, OutOfMemoryException is wrapped, and any other exception
			// yields false.
			try
			{
				// Returns false instead of throwing when no controller has been stored.
				if (IBaseUnitController == null)
				{
					return false;
				}

				var requestParam = new RequestParam();
				requestParam.ActionName = "CanExecuteButtonAction";
				requestParam.InParams = new List<Tuple<Type, object>>();
				requestParam.InParams.Add(new Tuple<Type, object>(typeof(ActionButtonItem), button));
				// Inputs are positional: the button first, then the list of file paths the action
				// would use.
				requestParam.InParams.Add(new Tuple<Type, object>(typeof(IList<string>), pathList));

				var result = IBaseUnitController.RequestProcess(requestParam);
				if (!VAResultCode.IsSuccess(result))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.ResultCode,
						PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
						"CanExecuteButtonAction", result);
					return false;
				}
				// The answer is a bool in OutParam rather than a result code, so there is no third
				// check; a null or non-bool OutParam is reported as an error.
				if (!(requestParam.OutParam is bool))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.OutParam,
						PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
						"CanExecuteButtonAction",
						VAResultCode.Error(VAResultCode.Module.ImageViewUnit, VAResultCode.Result.ArgumentError));
					return false;
				}

				// True only when the handler answered true.
				return (bool)requestParam.OutParam;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception)
			{
				// Any exception other than the two types above, including one raised inside
				// RequestProcess, is treated as "cannot execute".
				return false;
			}
		}

		/// <summary>
		/// ジェスチャ実行要求を実行する
		/// </summary>
		/// <param name="actionName">アクション名</param>
		/// <param name="gesture">操作種別</param>
		/// <param name="viewType">操作時の表示状態</param>
		/// <returns>実行結果</returns>
		public static bool RequestExecuteGesture(string actionName, PersonMainConst.PersonGestures gesture, string viewType)
		{
			// Errors are never reduced to false here: VAException passes through,
			// OutOfMemoryException becomes VAOutOfMemoryException, and every other exception
			// becomes VAUnknownException, including the NullReferenceException raised when no
			// controller is stored.
			try
			{
				var requestParam = new RequestParam();
				requestParam.TargetName = "Person";
				// The action name comes from the caller while the target is fixed to "Person"; the
				// gesture and the view type follow as typed inputs in that order.
				requestParam.ActionName = actionName;
				requestParam.InParams = new List<Tuple<Type, object>>();
				requestParam.InParams.Add(new Tuple<Type, object>(typeof(PersonMainConst.PersonGestures), gesture));
				requestParam.InParams.Add(new Tuple<Type, object>(typeof(string), viewType));
				var result = IBaseUnitController.RequestProcess(requestParam);
				if (!VAResultCode.IsSuccess(result))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.ResultCode,
						"Person",
						actionName, result);
					return false;
				}

				// Only the return code is checked; OutParam is not read for this request.
				return true;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new VAUnknownException(ex.Message, ex);
			}
		}

		/// <summary>
		/// ジェスチャ実行可能かの問い合わせ要求を実行する
		/// </summary>
		/// <param name="actionName">アクション名</param>
		/// <param name="gesture">操作種別</param>
		/// <param name="viewType">操作時の表示状態</param>
		/// <returns>実行結果</returns>
		public static bool RequestCanExecuteGesture(
			string actionName, PersonMainConst.PersonGestures gesture, string viewType)
		{
			try
			{
				// As in RequestCanExecuteButtonAction, a missing controller gives false rather
				// than an exception.
				if (IBaseUnitController == null)
				{
					return false;
				}

				var requestParam = new RequestParam();
				requestParam.TargetName = "Person";
				requestParam.ActionName = actionName;
				requestParam.InParams = new List<Tuple<Type, object>>();
				requestParam.InParams.Add(new Tuple<Type, object>(typeof(PersonMainConst.PersonGestures), gesture));
				requestParam.InParams.Add(new Tuple<Type, object>(typeof(string), viewType));
				var result = IBaseUnitController.RequestProcess(requestParam);
				if (!VAResultCode.IsSuccess(result))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.ResultCode,
						"Person",
						actionName, result);
					return false;
				}
				// The answer is taken from a bool OutParam, as in the button query; the error code
				// for a wrong type names the ImageViewUnit module.
				if (!(requestParam.OutParam is bool))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.OutParam,
						"Person",
						actionName,
						VAResultCode.Error(VAResultCode.Module.ImageViewUnit, VAResultCode.Result.ArgumentError));
					return false;
				}

				return (bool)requestParam.OutParam;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// 処理中用のダイアログ要求を表示する
		/// </summary>
		/// <param name="execute">実処理</param>
		public static void ReuqestShowProcessingDialog(Action<object> execute)
		{
			try
			{
				var param = new RequestParam();
				// Starts as a success code so the variable is definitely assigned; it is replaced
				// by the ShowDialog outcome inside the using block.
				var result = VAResultCode.Success(VAResultCode.Module.BaseUnit, VAResultCode.Result.Success);
				// The dialog is disposed when the using block ends, right after the ShowDialog
				// request returns, whether or not the worker thread has finished.
				using (var dialog = new WaitDialogViewModel())
				{
					dialog.Title = ApplicationEnvironment.ApplicationName;
					dialog.Message = PersonMainProp.Resources.PersonDialogStatusInProcessing;
					dialog.IsCloseButtonEnabled = false;

					// スレッドで処理を実行する
					var thread = new System.Threading.Thread(execute.Invoke);
					// The worker is started before the ShowDialog request and receives the
					// WaitDialogViewModel as its object argument; the thread is not joined
					// anywhere in this method.
					thread.Start(dialog);

					param.ActionName = "ShowDialog";
					param.InParams = new List<Tuple<Type, object>>();
					param.InParams.Add(new Tuple<Type, object>(typeof(object), dialog));
					// Goes through the stored controller, so Initialize must have run; the dialog
					// is passed typed as object.
					result = IBaseUnitController.RequestProcess(param);
				}
				if (!VAResultCode.IsSuccess(result))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.ResultCode,
						PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
						"ShowDialog", result);
					return;
				}
				if (!(param.OutParam is uint))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.OutParam,
						PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
						"ShowDialog",
						VAResultCode.Error(VAResultCode.Module.ImageViewUnit, VAResultCode.Result.ArgumentError));
					return;
				}

				// As in the other requests, OutParam carries a second result code that must also
				// be a success.
				result = (uint)param.OutParam;
				if (!VAResultCode.IsSuccess(result))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.OutParam,
						PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
						"ShowDialog", result);
					return;
				}
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw new VAUnknownException(ex.Message, ex);
			}
		}

		/// <summary>
		/// PDF編集要求を実行する
		/// </summary>
		/// <param name="pathList">ファイルパスリスト</param>
		public static void RequestExecutePdfEdit(IList<string> pathList)
		{
			var requestParam = new RequestParam();
			// Addressed to the "PdfEdit" target with the path list as the only input; the method
			// returns nothing, so failures show only through the reporting helper, whose reports
			// use the PdfEdit target name.
			requestParam.TargetName = "PdfEdit";
			requestParam.ActionName = "ExecutePdfEdit";
			requestParam.InParams = new List<Tuple<Type, object>>();
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(IList<string>), pathList));

			var result = IBaseUnitController.RequestProcess(requestParam);
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.ResultCode,
					PersonAddOnHelper.TargetNames.PdfEdit.ToString(),
					"ExecutePdfEdit", result);
				return;
			}
			if (!(requestParam.OutParam is uint))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.PdfEdit.ToString(),
					"ExecutePdfEdit",
					VAResultCode.Error(VAResultCode.Module.ImageViewUnit, VAResultCode.Result.ArgumentError));
				return;
			}

			result = (uint)requestParam.OutParam;
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.PdfEdit.ToString(),
					"ExecutePdfEdit", result);
			}
		}

		/// <summary>
		/// フォルダ表示ユニット連動要求を実行する
		/// </summary>
		/// <param name="folderPath">フォルダのパス</param>
		/// <param name="selectItemPathList">選択ファイルのパスリスト</param>
		/// <param name="focusedItemPath">フォーカスファイル名</param>
		public static void RequestOpenFolder(string folderPath, IList<string> selectItemPathList, string focusedItemPath)
		{
			// 連動リクエストを発行する
			var requestParam = new RequestParam();
			requestParam.TargetName = "FolderViewUnit";
			requestParam.ActionName = "ShowFiles";
			requestParam.InParams = new List<Tuple<Type, object>>();
			// Inputs are positional: folder path, the paths to select, then the path to focus.
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(string), folderPath));
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(IList<string>), selectItemPathList));
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(string), focusedItemPath));

			var result = IBaseUnitController.RequestProcess(requestParam);
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.ResultCode,
					PersonAddOnHelper.TargetNames.FolderViewUnit.ToString(),
					"ShowFiles", result);
				return;
			}
			// Only the type of OutParam is checked; its bool value is not read.
			if (!(requestParam.OutParam is bool))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.FolderViewUnit.ToString(),
					"ShowFiles",
					VAResultCode.Error(VAResultCode.Module.ImageViewUnit, VAResultCode.Result.ArgumentError));
			}
		}

		/// <summary>
		/// ボタン情報のディクショナリを取得する
		/// </summary>
		/// <param name="actionButtonSettingXmlName">ボタン情報保管のXMLファイル名</param>
		/// <returns>ボタン情報のディクショナリのリスト</returns>
		public static List<Dictionary<string, object>> RequestGetButtonItemDictionaries(string actionButtonSettingXmlName)
		{
			// Stays null unless every check passes, so null is also what a caller gets after a
			// reported failure.
			List<Dictionary<string, object>> result = null;
			try
			{
				var requestParam = new RequestParam();
				requestParam.ActionName = "GetButtonItemDictionaries";
				requestParam.InParams = new List<Tuple<Type, object>>();
				requestParam.InParams.Add(new Tuple<Type, object>(typeof(string), actionButtonSettingXmlName));

				var ret = IBaseUnitController.RequestProcess(requestParam);
				if (!VAResultCode.IsSuccess(ret))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.ResultCode,
						PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
						"GetButtonItemDictionaries", ret);
					return result;
				}
				if (!(requestParam.OutParam is List<Dictionary<string, object>>))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
						PersonAddOnHelper.RequestProcessErrorType.OutParam,
						PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
						"GetButtonItemDictionaries",
						VAResultCode.Error(VAResultCode.Module.ImageViewUnit, VAResultCode.Result.ArgumentError));
					return result;
				}

				// The type test above ensures that this cast yields the list rather than null.
				result = requestParam.OutParam as List<Dictionary<string, object>>;
			}
			catch (VAException)
			{
				throw;
			}
			catch (OutOfMemoryException ex)
			{
				throw new VAOutOfMemoryException(ex.Message, ex);
			}
			catch (Exception)
			{
				// 例外時はnullで初期化
				return null;
			}
			// Either ordinary success or one of the early returns above leads here; only the
			// success path has set result.
			return result;
		}

		/// <summary>
		/// ツリーノードを作成する
		/// </summary>
		/// <param name="personID">追加される人ID</param>
		public static void RequestCreateTreeNode(int personID)
		{
			// Loads the person's record by ID and passes it on to the PersonData overload without
			// checking what GetPersonData returned.
			PersonData person = PersonDBHelper.GetPersonData(personID);

			RequestCreateTreeNode(person);
		}

		/// <summary>
		/// ツリーノードを作成する
		/// </summary>
		/// <param name="person">追加される人情報</param>
		public static void RequestCreateTreeNode(PersonData person)
		{
			// Builds the node description first, so a failure there, such as PrimaryFaceData not
			// being a ThumbnailViewItemDataModel, throws before any request is sent.
			var argDictionary = CreateNodeDictionary(person);

			var requestParam = new RequestParam();
			requestParam.TargetName = null;
			requestParam.ActionName = "CreateTreeNode";
			requestParam.InParams = new List<Tuple<Type, object>>();
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(Dictionary<string, object>), argDictionary));
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(bool), false));
			// Uses PersonAddOnMain's controller directly rather than the one stored by Initialize,
			// so this does not depend on Initialize; TargetName is null, and the extra input is
			// the typed bool false.
			var result = PersonAddOnMain.IBaseUnitController.RequestProcess(requestParam);
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.ResultCode,
					PersonAddOnHelper.TargetNames.TreeViewUnit.ToString(),
					"CreateTreeNode", result);
			}
		}

		/// <summary>
		/// ツリーノードを作成する
		/// </summary>
		/// <param name="person">追加される人情報</param>
		/// <returns>ツリーノードの定義</returns>
		private static Dictionary<string, object> CreateNodeDictionary(PersonData person)
		{
			// Dictionary.Add throws on a duplicate key, so each of the seven keys below must stay
			// unique.
			var argDictionary = new Dictionary<string, object>();
			argDictionary.Add(
				"ViewId",
				"RegisteredPerson");
			// ViewName joins the registered-person view type and the person's ID; for ID 12 it is
			// that constant followed by "/12".
			argDictionary.Add(
				"ViewName",
				CommonDefine.AddOnThumbnailGroupViewTypeRegisteredPerson + "/" + person.ID);
			argDictionary.Add(
				"Caption",
				person.Name);
			argDictionary.Add(
				"NodeId",
				"Person");

			// All three icon states are made from the same image path, taken from PrimaryFaceData
			// cast to ThumbnailViewItemDataModel; the cast throws InvalidCastException for any
			// other type, and reading FullPath throws NullReferenceException when the data is
			// null.
			var iconImage = CommonEventMethod.CreateTreeNodeIcon(((CommonCustomControl.DataModel.ThumbnailViewItemDataModel)person.PrimaryFaceData).FullPath, CommonEventGlobalMenuIconType.Normal);
			argDictionary.Add("IconImage", iconImage);
			var iconImageMouseOver = CommonEventMethod.CreateTreeNodeIcon(((CommonCustomControl.DataModel.ThumbnailViewItemDataModel)person.PrimaryFaceData).FullPath, CommonEventGlobalMenuIconType.MouseOver);
			argDictionary.Add("IconImageMouseOver", iconImageMouseOver);
			var iconImageButtonDown = CommonEventMethod.CreateTreeNodeIcon(((CommonCustomControl.DataModel.ThumbnailViewItemDataModel)person.PrimaryFaceData).FullPath, CommonEventGlobalMenuIconType.ButtonDown);
			argDictionary.Add("IconImageButtonDown", iconImageButtonDown);

			return argDictionary;
		}
		/// <summary>
		/// 印刷ダイアログ表示要求を実行する
		/// </summary>
		/// <param name="filePathList">ファイルパスのリスト</param>
		/// <param name="focusedIndex">フォーカスファイルの位置</param>
		internal static void RequestShowFilePrintDialog(IList<string> filePathList, int focusedIndex)
		{
			// Background registration is stopped before the request and restarted in the finally
			// block, so it resumes even when the request fails or the reporting call throws.
			try
			{
				//ファイルパスのリストが無ければ何もしない
				if (filePathList == null)
				{
					// Because this check sits inside try, the finally block still calls
					// StartBackgroundRegistering here, although StopBackgroundRegistering was not
					// reached.
					return;
				}

				//バックグラウンドの読み込み中なら、一時的にバックグラウンドの読み込み処理をさせない
				Selnevel.VeinApp.Helper.DBHelper.CasperHelper.StopBackgroundRegistering();

				var requestParam = new RequestParam();
				requestParam.ActionName = "ShowFilePrintDialog";
				requestParam.InParams = new List<Tuple<Type, object>>();
				//ファイルパスのリスト
				requestParam.InParams.Add(new Tuple<Type, object>(typeof(IList<string>), filePathList));
				//印刷ファイルの位置
				requestParam.InParams.Add(new Tuple<Type, object>(typeof(int), focusedIndex));

				// Uses PersonAddOnMain's controller directly; only the return code is checked, and
				// focusedIndex is passed on without a range check.
				var result = PersonAddOnMain.IBaseUnitController.RequestProcess(requestParam);
				if (!VAResultCode.IsSuccess(result))
				{
					PersonAddOnHelper.ThrowRequestProcessException(
							PersonAddOnHelper.RequestProcessErrorType.ResultCode,
							PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
							"ShowFilePrintDialog", result);
					return;
				}
			}
			finally
			{
				//バックグラウンドの読み込み中なら、読み込み処理を再開させる
				Selnevel.VeinApp.Helper.DBHelper.CasperHelper.StartBackgroundRegistering();
			}
		}
		/// <summary>
		/// エラーのメッセージボックスを表示する
		/// </summary>
		/// <param name="message">メッセージ</param>
		public static void ShowErrorMessageBox(string message)
		{
			// Shows an OK button with the Hand icon and OK as the default; the bool? result is
			// discarded.
			ShowMessageBox(message, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
		}

		/// <summary>
		/// メッセージボックスを表示する
		/// </summary>
		/// <param name="message">メッセージ</param>
		/// <param name="buttonType">ボタンの種類</param>
		/// <param name="iconType">アイコンの種類</param>
		/// <param name="defaultResult">デフォルト結果</param>
		/// <returns>結果</returns>
		public static bool? ShowMessageBox(
			string message,
			MessageBoxButton buttonType,
			MessageBoxImage iconType,
			MessageBoxResult defaultResult)
		{
			var requestParam = new RequestParam();
			requestParam.TargetName = null;
			requestParam.ActionName = "ShowMessageBox";
			requestParam.InParams = new List<Tuple<Type, object>>();
			// Inputs are ordered message, buttons, icon, default result; TargetName is null, as in
			// the tree-node request.
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(string), message));
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(MessageBoxButton), buttonType));
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(MessageBoxImage), iconType));
			requestParam.InParams.Add(new Tuple<Type, object>(typeof(MessageBoxResult), defaultResult));
			var result = PersonAddOnMain.IBaseUnitController.RequestProcess(requestParam);
			if (!VAResultCode.IsSuccess(result))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.ResultCode,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"ShowMessageBox", result);
				return false;
			}
			// The wrong-type report reuses the successful code in result rather than a generated
			// error code.
			if (!(requestParam.OutParam is MessageBoxResult))
			{
				PersonAddOnHelper.ThrowRequestProcessException(
					PersonAddOnHelper.RequestProcessErrorType.OutParam,
					PersonAddOnHelper.TargetNames.BaseUnit.ToString(),
					"ShowMessageBox", result);
				return false;
			}

			// Since OutParam is known to hold a boxed MessageBoxResult, this unboxing to the
			// nullable yields a value here.
			var dialogResult = requestParam.OutParam as MessageBoxResult?;
			if (dialogResult.HasValue)
			{
				// Maps the answer to three states: OK or Yes gives true, Cancel gives null, and
				// No, None or any other value falls through to false; a Yes/No/Cancel box answered
				// No returns false.
				switch (dialogResult.Value)
				{
					case MessageBoxResult.OK:
					case MessageBoxResult.Yes:
						return true;
					case MessageBoxResult.Cancel:
						return null;
				}
			}
			return false;
		}

		/// <summary>
		/// 検索画面ウィンドウを取得する
		/// </summary>
		/// <returns>検索画面ウィンドウ</returns>
		internal static Window ReuqestGetCurrentMainWindow()
		{
			// Returns null only when no controller is stored; every other failure falls back to
			// the application's main window.
			if (null == IBaseUnitController)
			{
				return null;
			}

			var param = new RequestParam { ActionName = "GetCurrentMainWindow" };
			var result = IBaseUnitController.RequestProcess(param);
			if (!VAResultCode.IsSuccess(result) ||
				!(param.OutParam is Window))
			{
				// Covers both a failed request and an OutParam that is not a Window, such as null;
				// no error is reported on this path.
				return System.Windows.Application.Current.MainWindow;
			}

			return (Window)param.OutParam;
		}
	}
}
