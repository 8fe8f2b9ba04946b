/*
 * Enumerates the three properties that sorting can use: date, type and name.
 */
using System;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants
{
    /// <summary>
    /// 並替対象プロパティ定義
    /// </summary>
    enum PersonSortClassification
    {
        Date,
        Type,
        Name
    }
}
