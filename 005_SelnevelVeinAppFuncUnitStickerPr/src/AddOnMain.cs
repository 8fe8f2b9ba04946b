/*
 * Hooks the sticker edit add-on into the shared add-on lifecycle and keeps a usage counter around
 * it. Initialize runs the base setup and, only when that succeeds, creates the static SurveyWrap
 * and loads its counters from the StickerPrint.srv counter file. CreateView bumps the launch
 * counter each time a view is created successfully. Uninitialize writes the counters back to the
 * same file and shuts the wrapper down before the base cleanup. Survey is created only by a
 * successful Initialize, so CreateView and Uninitialize expect Initialize to have run first.
 */
using System.Collections.Generic;
using System.Windows;
#region using ステートメント
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.CommonEdit;
using Selnevel.VeinApp.FuncUnit.CommonEdit.ButtonView;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Page;
using Selnevel.VeinApp.Helper.SurveyWrapper;
using Selnevel.VeinApp.FuncUnit.CommonEdit.PictureSlot;
using Selnevel.VeinApp.Helper.Template;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Helper;
using System;
using Microsoft.Win32;
#endregion

namespace Selnevel.VeinApp.FuncUnit.StickerPrint.Main
{
    /// <summary>
    /// フォトステッカー 編集Addonのメインクラス
    /// </summary>
    public class AddOnMain : AddOnEditMainBase
    {
        #region メンバ変数

        /// <summary>
        /// フォトステッカーログファイルのファイル名
        /// </summary>
        private const String CounterFileName = "StickerPrint.srv";

        #endregion メンバ変数

        #region プロパティ

        /// <summary>
        /// アンケートラッパーのインスタンスを保持するプロパティ
        /// </summary>
        internal static SurveyWrap Survey { get; set; }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// Addon共通の初期化処理
        /// </summary>
        /// <param name="controller">BaseUnitコントローラ</param>
        /// <returns>実行結果</returns>
        public override uint Initialize(IBaseUnitController controller)
        {
            uint result = base.Initialize(controller);
            if (VAResultCode.IsSuccess(result))
            {
                // Survey is static and internal, so this one instance is shared across the
                // assembly rather than held per add-on object.
                Survey = new SurveyWrap();
                if (Survey != null)
                {
                    Survey.Initialize();
                    // Counters are loaded only after Initialize on the wrapper, and from the same
                    // file name that Uninitialize later writes to.
                    Survey.InitializeCounterInfo(CounterFileName);
                }
            }
            return result;
        }

        /// <summary>
        /// Addon共通の終了処理
        /// </summary>
        /// <returns>実行結果</returns>
        public override uint Uninitialize()
        {
            if (Survey != null)
            {
                // Counters are saved before Terminate, and the static reference is then cleared,
                // so a later Initialize starts with a new wrapper.
                Survey.WriteCounterInfo(CounterFileName);
                Survey.Terminate();
                Survey = null;
            }
            return base.Uninitialize();
        }

        /// <summary>
        /// ビューの作成
        /// </summary>
        /// <param name="owner">オーナーウィンドウ</param>
        /// <param name="viewName">ビュー名</param>
        /// <param name="viewDictionary">ビューディクショナリ</param>
        /// <returns>実行結果</returns>
        public override uint CreateView(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary)
        {
            uint result = base.CreateView(owner, viewName, out viewDictionary);
            if (VAResultCode.IsSuccess(result))
            {
                //32251:WS08起動回数
                Survey.IncrementCounterInfo(Survey.ItemNameLaunchWS08);
            }
            return result;
        }
        #endregion メソッド
    }
}
