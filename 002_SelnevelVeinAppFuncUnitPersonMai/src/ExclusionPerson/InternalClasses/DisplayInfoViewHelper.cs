/*
 * Builds the information panel content for the thumbnail that has focus in the "other people" view
 * and passes it to ExternalAccessHelper. DisplayInfoView casts the selected item to a thumbnail
 * view model. When the cast succeeds, CreateInfoDataList builds label and value pairs from the
 * file's database information; when it fails, an empty list is used. The new list is sent only
 * when it differs from the data shown now, so repeated calls with the same focus do not resend it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.ViewModels;
using Selnevel.VeinApp.FuncUnit.Person.Main.Properties;
using Selnevel.VeinApp.Helper.DBHelper;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson.InternalClasses
{
    static class DisplayInfoViewHelper
    {
        #region 公開メンバ
        public static void DisplayInfoView(object selectedItem)
        {
            IList<Tuple<string, object>> infoList;

            // Focusedアイテムの集合を取得
            ExclusionPersonViewThumbnailItemViewModel vm = GetFocusedThumbnail(selectedItem);
            if (vm != null)
            {
                infoList = CreateInfoDataList(vm);
            }
            else // 存在しない場合は空のリストを返す
            {
                infoList = new List<Tuple<string, object>>();
            }

            // 現状表示しているフォーカスアイテムの情報
            IList<Tuple<string, object>> list = ExternalAccessHelper.GetInformationData();
            // Focusされたアイテムに異変が起きた場合のみ、Measageを送る
            if (list == null ||
                list.SequenceEqual(infoList) == false)
            {
                ExternalAccessHelper.SetInformationData(infoList);
            }
        }
        #endregion

        #region 内部メンバ
        /// <summary>
        /// 情報ビューに表示する情報データのコレクションを作成します。
        /// </summary>
        /// <returns>情報ビューへの表示情報のリスト</returns>
        private static IList<Tuple<string, object>> CreateInfoDataList(ExclusionPersonViewThumbnailItemViewModel item)
        {
            // The list is built in a fixed order: file name, date, time, size, favourite, event
            // and people, which gives seven entries when file information is found.
            IList<Tuple<string, object>> infoList = new List<Tuple<string, object>>();

            // ファイル名
            infoList.Add(new Tuple<string, object>(Resources.PersonInfoFileName,
                                                   item.FaceData.FileData.FileName));

            string date = null;
            string time = null;
            FileInformation fileInfo = Helper.DBHelper.CasperHelper.GetFileInformation(item.FaceData.FileData.FileObject);
            // When no file information is found, the shown data is cleared right away. Only the
            // file-name entry is returned, and DisplayInfoView then compares that one-entry list
            // and may send it in turn.
            if (fileInfo == null)
            {
                ExternalAccessHelper.SetInformationData(null);
                return infoList;
            }

            // Date and time stay null when no taken time is stored, but their entries are still
            // added with null values. The time uses invariant culture, while the date uses the
            // current culture's short format.
            if (fileInfo.TakenDateTime.HasValue)
            {
                DateTime takenDateTime = fileInfo.TakenDateTime.Value;
                date = takenDateTime.ToShortDateString();
                time = takenDateTime.ToString(CommonDefine.InfoViewTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
            }

            // 日付
            infoList.Add(new Tuple<string, object>(Resources.PersonInfoDate,
                                                   date));
            // 時間
            infoList.Add(new Tuple<string, object>(Resources.PersonInfoTime,
                                                   time));
            // サイズ
            string size = null;
            if (fileInfo.FileSize.HasValue)
            {
                // The size number uses current-culture formatting followed by the unit text.
                // Without a size, the entry is added with a null value.
                size = fileInfo.FileSize.Value.ToString(System.Globalization.CultureInfo.CurrentCulture) + CommonDefine.InfoViewFileSizeUnit;
            }
            infoList.Add(new Tuple<string, object>(Resources.PersonInfoSize,
                                                   size));
            // お気に入り
            infoList.Add(new Tuple<string, object>(Resources.PersonInfoFavorite,
                                                   fileInfo.Rating));
            // イベント
            infoList.Add(new Tuple<string, object>(Resources.PersonInfoEvent,
                                                   fileInfo.EventName));
            // 人物
            infoList.Add(new Tuple<string, object>(Resources.PersonInfoPeople,
                                                   fileInfo.PersonName));

            return infoList;
        }


        /// <summary>
        /// 選択されたサムネイルが保持している対象ビューのフォーカス済みサムネイルを返します。
        /// Focusedアイテムを取得できればそれを返し、できない場合はnullが返ります。<br/>  
        /// VMに実装されたSelectedItemと呼応します。
        /// </summary>
        /// <returns>フォーカス済みサムネイル、これらがいない場合はnullを返す</returns>
        /// <param name="selectedItem">選択済みアイテム</param>
        private static ExclusionPersonViewThumbnailItemViewModel GetFocusedThumbnail(object selectedItem)
        {
            // Any object that is not a thumbnail view model, including null, yields null, and
            // DisplayInfoView then sends an empty list.
            return selectedItem as ExclusionPersonViewThumbnailItemViewModel;
        }
        #endregion
    }
}
