/*
 * A list box for registered-person thumbnails with rectangle selection, driven by its parent group
 * viewer. UpdateSelection gets from ListViewSelectionInfo the item view models inside the dragged
 * rectangle. It sets IsSelected on them and records them in InnerSelectedItems. Unless Ctrl is
 * held, it then deselects recorded items that fell outside the rectangle. Selection is kept on the
 * view models' IsSelected flags, not in the ListView's SelectedItems. UpdateChildBounds adds each
 * generated item's rectangle to the parent's ChildBoundsTable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows; 
using System.Windows.Media;
using Selnevel.VeinApp.CommonCustomControl;
using Selnevel.VeinApp.CommonCustomControl.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup
{
	/// <summary>
	/// 登録済み人物の選択を表すユーザーコントロール
	/// </summary>
	public class RegisteredPersonGroupViewListBox : CommonThumbnailListBox
    {
        /// <summary>選択済みのアイテム</summary>
        private List<ListBoxItemViewModel> InnerSelectedItems = new List<ListBoxItemViewModel>();

		/// <summary>
		/// Item that receives focus at the end of UpdateSelection; focus moves only while this is
		/// non-null.
		/// </summary>
		private ListBoxItemViewModel CurrentCursorItem;

		/// <summary>
		/// 現在のキー状態でコントロールキーが押されているか取得する
		/// </summary>
		private bool IsControlKeyPressed
		{
			get
			{
				// The mask makes this true whenever Ctrl is down, even with other modifiers; e.g.
				// Ctrl+Shift gives Control|Shift, and the AND leaves Control.
				return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
			}
		}

		/// <summary>
		/// 現在のキー状態でシフトキーが押されているか取得する
		/// </summary>
		private bool IsShiftKeyPressed
		{
	  		get
			{
				return (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
			}
		}

		/// <summary>
		/// テンプレート初期化時
		/// </summary>
		public override void OnApplyTemplate()
		{
		 	// 基の処理を行わない
		}

        /// <summary>
        /// 選択中のアイテムの集合を作成する
		/// </summary>
		/// <param name="parent">親コントロール</param>
		/// <param name="startPosition">選択開始座標(親コントロール基準)</param>
		/// <param name="endPosition">選択完了座標(親コントロール基準)</param>
		/// <param name="currentScrollPosition">現在のスクロール位置</param>
		/// <param name="highlightOnly">ハイライトのみ表示処理</param>
		public virtual void UpdateSelection(RegisteredPersonGroupListBoxGroupViewer parent, Point startPosition, Point endPosition, Point currentScrollPosition, bool highlightOnly)
		{
            var boundary = new ListViewSelectionInfo(parent, this);
			boundary.CurrentScrollPosition = currentScrollPosition;
			// SelectedItems is read only after the scroll position and the bounds have both been
			// set on the selection info.
			boundary.SetSelectionBounds(startPosition, endPosition);

            // フォーカス処理はHighLightの有無を問わず、行う
            var items = boundary.SelectedItems;
			foreach (ListBoxItemViewModel item in items)
			{
				// IsSelectedを更新した後に、ListBoxReorderDropAdorner内部にIsSelected更新IFを使用して、
				// 値を再反映する場合があるので、UIの値を意図したかWorkも同じ値に更新を行う。
				item.IsSelected = true;
                // The Contains check keeps InnerSelectedItems free of duplicates while an item
                // stays inside the rectangle across repeated drag updates.
                if (!InnerSelectedItems.Contains(item))
                {
                    // 内部の選択済みリストを更新
                    InnerSelectedItems.Add(item);
                }
            }

			// Without Ctrl the rectangle replaces the selection; with Ctrl, earlier selections
			// stay and the rectangle only adds to them.
			if (!IsControlKeyPressed)
			{
	  			// Contorolキーが押下されていない
	 			// アイテム選択を行っていないセルの選択状態の解除
				var selectedItemArray = InnerSelectedItems.ToArray();
				// A copy is iterated because items are removed from InnerSelectedItems inside the
				// loop, which would invalidate an enumerator over the list itself. Only items this
				// control recorded are deselected here.
				foreach (ListBoxItemViewModel item in selectedItemArray)
				{
					// 現在選択中でない場合に解除
					if (!items.Contains(item))
		 			{
						// 見えていなくても、すでに描画されてるコントロールのみ
						item.IsSelected = false;
                        // デフォルトコントロール直下の実体リストからも削除する
                        InnerSelectedItems.Remove(item);
                    }
				}
			}

			if (CurrentCursorItem != null)
			{
				FocusItem(CurrentCursorItem);
			}
		}

		/// <summary>
		/// ItemsSourceが変更された場合コール
		/// </summary>
		/// <param name="lvControl">人選択リストボックス</param>
		/// <param name="newList">新しい話者群</param>
		protected virtual void UpdateSelectedItems(ListView lvControl, IList<ListBoxItemViewModel> newList)
		{
			// With no list view or no new list there is nothing to map, so the base selection is
			// cleared and the method ends.
			if (lvControl == null || newList == null)
			{
				base.ClearSelection();
				return;
			}

			try
			{
				// 現在、選択中アイテムは設定変更前のitemsource基準のListBoxItemであるので、
				// ItemsSource変更後の@clevels基準のLstBoxItemに差し替える
				lvControl.SelectedItems.Clear();
			}
			catch (System.InvalidOperationException)
			{
				// reionに対して、空欄のregionをセットした場合の対応
			}

			// Every item of newList is marked selected through its view model flag, not through
			// lvControl.SelectedItems.
			foreach( ListBoxItemViewModel value in newList)
			{
				// 現在選択中のアイテムをSelectedItemsに追加
                UpdateSelectedItem(value, true);
			}
		}

		/// <summary>
		/// 符号変更処理
		/// </summary>
		/// <param name="value">選択中アイテム</param>
		/// <param name="isSelected">符号されているか</param>
		protected void UpdateSelectedItem(object value, bool isSelected)
		{
            ListBoxItemViewModel item = value as ListBoxItemViewModel;
            // Values that are not ListBoxItemViewModel, including null, are ignored without error.
            if (item != null)
            {
                // アイテム自体に符号をセットする
                item.IsSelected = isSelected;
            }
		}

        /// <summary>
		/// アイテムのフォーカス移動
		/// </summary>
		/// <param name="item">フォーカス移動先アイテム</param>
		private void FocusItem(ListBoxItemViewModel item)
		{
			if (item == null)
			{
				return;
			}

            // ContainerFromItem returns null when no container has been generated for the item;
            // then only the view model flag is set below.
            ListViewItem listviewitem = this.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
			if (listviewitem != null)
			{
				FocusManager.SetFocusedElement(this, listviewitem);
			}

            item.IsFocused = true;
            
        }

        #region Override
        /// <summary>
        /// Panel上に配置されている全てのContentを走査して、ChildBoundsTableを更新する
        /// </summary>
        /// <param name="parent">親コントロール</param>
        /// <param name="currentScrollBarPosition">現在のスクロール位置</param>
        public override void UpdateChildBounds(CommonListBoxGroupViewer parent, Point currentScrollBarPosition)
        {
            // Without the parent's scroll presenter there is no reference for coordinates, so the
            // table is left unchanged.
            if (parent == null || parent.ScrollContentPresenter == null)
            {
                return;
            }

            ScrollContentPresenter scpPresenter = parent.ScrollContentPresenter;

            // Panelの保持しているcontentをすべて回って
            // スクロール位置を考慮して値を保持しているのObjectを記憶する
            for (int index = 0; index < this.CommonPanel.Children.Count; ++index)
            {
                // Only children that are ListViewItem containers whose DataContext is a
                // ListBoxItemViewModel get an entry.
                ListViewItem item = this.CommonPanel.Children[index] as ListViewItem;
                if (item == null)
                {
                    continue;
                }

                ListBoxItemViewModel listItem = item.DataContext as ListBoxItemViewModel;
                if (listItem == null)
                {
                    continue;
                }
                // The rectangle starts at the current vertical scroll offset and has the item's
                // actual size, then is mapped into presenter coordinates; e.g. an item 100 by 120
                // with scroll Y 240 maps the rect (0,240,100,120). Without a transform the bounds
                // stay Rect.Empty.
                GeneralTransform transform = item.TransformToAncestor(scpPresenter);
                Rect r = Rect.Empty;
                if (transform != null)
                {
                    //ChildBoundsTableの型に合わせる
                    r = transform.TransformBounds(new Rect(0, currentScrollBarPosition.Y, item.ActualWidth, item.ActualHeight));
                }
                
                // dntはこのブロック外で算。ボックスの場合の値のみここで更新している
                if (!parent.ChildBoundsTable.ContainsKey(listItem))
                {
                    // Existing entries are never updated; only items not yet in the table are
                    // added, with the two other rectangles set to Rect.Empty.
                    parent.ChildBoundsTable.Add(listItem, new ListViewItemRect(r, Rect.Empty, Rect.Empty));
                }
            }
        }
        #endregion
    }
}
