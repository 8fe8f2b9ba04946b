/*
 * Builds the list of action buttons for the person add-on from a named button settings file. The
 * file name is passed to ExternalAccessHelper.RequestGetButtonItemDictionaries. Each returned
 * dictionary becomes one ActionButtonItem bound to PersonAddOnMain.IBaseUnitController, in the
 * order returned. A null or empty file name, or a null reply, gives an empty list, so the result
 * is never null.
 */
using System.Collections.Generic;

using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Factories
{
    /// <summary>
    /// PersonAddOnクラスFactory
    /// </summary>
    static class PersonAddOnFactory
    {
        /// <summary>
        /// ActionButtonItemを取得
        /// </summary>
        /// <param name="actionButtonSettingXmlName">ActionButtonSetting.xmlファイル名</param>
        /// <returns>アクションボタン情報リスト</returns>
        internal static IList<VAItemBase> CreateActionButtonItem(string actionButtonSettingXmlName)
        {
            List<VAItemBase> actionButtonItemList = new List<VAItemBase>();

            if (string.IsNullOrEmpty(actionButtonSettingXmlName))
            {
                return actionButtonItemList;
            }
            List<Dictionary<string, object>> actionButtonItemSourceList
                = Helper.ExternalAccessHelper.RequestGetButtonItemDictionaries(actionButtonSettingXmlName);

            if (null != actionButtonItemSourceList)
            {
                foreach (Dictionary<string, object> actionButtonItemSource in actionButtonItemSourceList)
                {
                    actionButtonItemList.Add(new ActionButtonItem(PersonAddOnMain.IBaseUnitController, actionButtonItemSource));
                }
            }

            return actionButtonItemList;
        }
    }
}
