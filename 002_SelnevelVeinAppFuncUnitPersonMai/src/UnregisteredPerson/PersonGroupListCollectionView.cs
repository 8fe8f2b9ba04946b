/*
 * Presents a grouped ListCollectionView as one flat list in which each top-level group object is
 * inserted as a header row just before its items. Groups reports null to callers, while the real
 * groups are read through the base property. Count adds one row per group, and GetItemAt maps a
 * flat index back either to a group or to an item position in the base view. Two attached
 * properties let an element opt in: setting IsGroupHeaderMode to true waits for the element's
 * Loaded event and then sets IsGroupHeader if the element's DataContext is a group.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson
{
    /// <summary>
    /// 未本人型登録人物グループリストのためのカスタムコレクションビュー
    /// </summary>
    internal class PersonGroupListCollectionView : ListCollectionView
    {
        /// <summary>
        /// グループヘッダプロパティ
        /// </summary>

        public static readonly DependencyProperty IsGroupHeaderProperty = DependencyProperty.RegisterAttached("IsGroupHeader", typeof(bool), typeof(PersonGroupListCollectionView), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// グループヘッダモードを取得または設定
        /// </summary>

        public static readonly DependencyProperty IsGroupHeaderModeProperty = DependencyProperty.RegisterAttached("IsGroupHeaderMode", typeof(bool), typeof(PersonGroupListCollectionView), new FrameworkPropertyMetadata(false, OnIsGroupHeaderModeChanged));

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="list">コレクション</param>
        public PersonGroupListCollectionView(IList list)
            : base(list)
        {
        }

        /// <summary>
        /// Count数を取得
        /// </summary>
        public override int Count
        {
            get
            {
                // For example, groups of 2 and 3 items give a base.Count of 5 plus 2 header rows,
                // so Count is 7. With no grouping, base Groups is null and only base.Count is
                // returned.
                int count = 0;
                if (OrignalGroups != null)
                {
                    count = OrignalGroups.Count;
                }

                return base.Count + count;
            }
        }

        /// <summary>
        /// Groupのシーケンスを取得します。
        /// </summary>
        public override ReadOnlyObservableCollection<object> Groups => null;

        /// <summary>
        /// オリジナルのGroupを取得
        /// </summary>
        private ReadOnlyObservableCollection<object> OrignalGroups
        {
            // This reads the base Groups because this class's own Groups override hides them by
            // returning null.
            get { return base.Groups; }
        }

        /// <summary>
        /// グループヘッダー。
        /// </summary>
        /// <param name="obj">対象</param>
        /// <returns>グループヘッダー</returns>
        public static bool GetIsGroupHeader(DependencyObject obj)
        {
            // A null target reads as false rather than throwing. The setter below likewise ignores
            // a null target.
            if (obj == null)
            {
                return false;
            }

            return (bool)obj.GetValue(IsGroupHeaderProperty);
        }

        /// <summary>
        /// グループヘッダーを設定
        /// </summary>
        /// <param name="obj">対象</param>
        /// <param name="value">値</param>
        public static void SetIsGroupHeader(DependencyObject obj, bool value)
        {
            if (obj == null)
            {
                return;
            }

            obj.SetValue(IsGroupHeaderProperty, value);
        }

        /// <summary>
        /// グループヘッダーモードを取得
        /// </summary>
        /// <param name="obj">対象</param>
        /// <returns>モード</returns>
        public static bool GetIsGroupHeaderMode(DependencyObject obj)
        {
            if (obj == null)
            {
                return false;
            }

            return (bool)obj.GetValue(IsGroupHeaderModeProperty);
        }

        /// <summary>
        /// グループヘッダーモードを設定
        /// </summary>
        /// <param name="obj">対象</param>
        /// <param name="value">値</param>
        public static void SetIsGroupHeaderMode(DependencyObject obj, bool value)
        {
            if (obj == null)
            {
                return;
            }

            obj.SetValue(IsGroupHeaderModeProperty, value);
        }

        /// <summary>
        /// グループヘッダーモードが変更された時
        /// </summary>
        /// <param name="d">依存関係オブジェクト</param>
        /// <param name="e">依存関係プロパティ変更したイベント</param>
        private static void OnIsGroupHeaderModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var element = d as FrameworkElement;
                if (element == null)
                {
                    return;
                }

                bool isGroupHeaderMode = (bool)e.NewValue;
                // Only a change to true subscribes to Loaded, so the group check waits until the
                // element is loaded and its DataContext has been set.
                if (isGroupHeaderMode)
                {
                    element.Loaded += OnFrameworkElementLoaded;
                }
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// FrameworkElementのロード時
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">ルーターイベント</param>
        private static void OnFrameworkElementLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var element = sender as FrameworkElement;
                if (element == null)
                {
                    return;
                }

                // memo: 呼び出し先で OnFrameworkElementLoaded が呼べるので、先にこのロードイベントから外しておく
                element.Loaded -= OnFrameworkElementLoaded;

                // Elements whose DataContext is an ordinary item stay unmarked. Only elements
                // bound to a CollectionViewGroup, which GetItemAt returns for header rows, are
                // flagged.
                var group = element.DataContext as CollectionViewGroup;
                if (group == null)
                {
                    return;
                }

                SetIsGroupHeader(element, true);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 指定した位置のアイテムを取得
        /// </summary>
        /// <param name="index">indexナンバー</param>
        /// <returns>真偽</returns>
        public override object GetItemAt(int index)
        {
            var origGroup = OrignalGroups;
            // Without grouping there are no header rows, so the flat index is used directly as the
            // base index.
            if (origGroup == null)
            {
                return base.GetItemAt(index);
            }

            int prevGroupCount = 0;
            int currIndex = 0;
            // Header rows sit at flat positions found by adding each group's ItemCount plus one.
            // For groups A (2 items) and B (3 items): index 0 returns A. Index 2 passes A, making
            // prevGroupCount 1 and currIndex 3, so the loop breaks and base index 1 is read. Index
            // 3 is not below 3, so the loop continues and returns B. Index 5 passes both groups,
            // giving base index 3. Entries that are not CollectionViewGroup are skipped.
            for (int i = 0; i < origGroup.Count; i++)
            {
                var group = origGroup[i] as CollectionViewGroup;
                if (group != null)
                {
                    if (index == currIndex)
                    {
                        return group;
                    }

                    prevGroupCount++;
                    currIndex += (group.ItemCount + 1);
                    if (index < currIndex)
                    {
                        break;
                    }
                }
            }

            // prevGroupCount is the number of header rows before the requested position. They are
            // subtracted to get the position in the base view.
            var realIndex = index - prevGroupCount;
            return base.GetItemAt(realIndex);
        }

        /// <summary>
        /// <see cref="T:System.Windows.Data.CollectionView"/> の基になっているコレクションが変更されたときに発生。
        /// </summary>
        /// <param name="args"><see cref="E:System.Collections.Specialized.INotifyCollectionChanged.CollectionChanged"/>イベントを受信したときに発生するイベントデータ</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // This override only adds the shared exception translation around the base handling of
            // source collection changes.
            try
            {
                base.OnCollectionChanged(args);
            }
            catch (VAException)
            {
                throw;
            }
            catch (OutOfMemoryException sysOutOfMemoryEx)
            {
                throw new VAOutOfMemoryException(sysOutOfMemoryEx.Message, sysOutOfMemoryEx);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }
    }
}
