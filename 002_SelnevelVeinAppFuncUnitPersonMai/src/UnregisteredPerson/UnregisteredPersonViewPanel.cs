/*
 * Lays out the unregistered-person page as a PersonViewPanel and fills in three of its hooks:
 * creating hidden item containers, computing the vertical offset for a jump, and finding the item
 * to jump to. CreateHiddenItems realizes the containers for the first and last items of the owning
 * ItemsControl. ExecuteJumpTarget locates a person by PersonId and passes the index to
 * BringIndexIntoView. GetJumpVerticalOffset then looks among the realized children for the one at
 * JumpIndex, turns its ChildrenRectTable rectangle into a scroll position and clears JumpIndex.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Selnevel.VeinApp.FuncUnit.Person.Main.Common;
using Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;


namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson
{
    /// <summary>
    /// 未登録の人のページ用のオブジェクト
    /// </summary>
    public class UnregisteredPersonViewPanel : PersonViewPanel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UnregisteredPersonViewPanel() : base()
        {
        }

        /// <summary>
        /// 隠しアイテムを作成します
        /// </summary>
        protected override void CreateHiddenItems()
        {
            ItemsControl itemsControl = ItemsControl.GetItemsOwner(this);
            // An empty list returns here, before lastIndex could become -1 and be passed to
            // GenerateContainer.
            if (itemsControl.HasItems == false)
            {
                return;
            }

            const int FirstIndex = 0;
            GenerateContainer(FirstIndex, FirstIndex);

            int lastIndex = itemsControl.Items.Count - 1;
            // With a single item, lastIndex is 0, so the same container is requested twice.
            GenerateContainer(lastIndex, lastIndex);
        }

        /// <summary>
        /// ジャンプする垂直位置を取得します
        /// </summary>
        /// <param name="jumpIndex">ジャンプするインデックス</param>
        /// <returns></returns>
        protected override double GetJumpVerticalOffset(int jumpIndex)
        {
            ItemsControl itemsControl = ItemsControl.GetItemsOwner(this);
            IItemContainerGenerator generator = ItemContainerGenerator;

            // Stays -1 when no realized child holds the JumpIndex item.
            double scrollPosition = -1;
            for (int i = 0; i < Children.Count; i++)
            {
                // Maps the i-th realized child to its index in the full item list, so realized
                // children can be matched against item indexes.
                int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                if (itemIndex == JumpIndex)
                {
                    Rect itemRect = ChildrenRectTable[itemIndex];
                    RegisteredPersonGroupViewModel regPersonGrp
                        = itemsControl.Items[itemIndex] as RegisteredPersonGroupViewModel;
                    if (null != regPersonGrp)
                    {
                        // Scrolls just past the group header, for example Y 200 with HeaderHeight
                        // 30 gives 229.
                        scrollPosition = itemRect.Y + regPersonGrp.HeaderHeight - 1;
                    }
                    else
                    {
                        PersonDataViewModel personData
                            = itemsControl.Items[itemIndex] as PersonDataViewModel;
                        if (null != personData)
                        {
                            scrollPosition = itemRect.Y + personData.HeaderHeight - 1;
                        }
                        else
                        {
                            scrollPosition = itemRect.Y;
                        }
                    }

                    // Resetting JumpIndex to -1 means a pending jump is used only once.
                    JumpIndex = -1;

                    break;
                }
            }

            return scrollPosition;
        }

        /// <summary>
        /// ジャンプターゲットの実行
        /// </summary>
        /// <param name="panel"></param>
        /// <param name="target"></param>
        protected override void ExecuteJumpTarget(CommonListBoxGroupViewPanel panel, object target)
        {
            PersonDataViewModel searchData = target as PersonDataViewModel;
            ItemsControl owner = ItemsControl.GetItemsOwner(panel);
            int index = -1;
            if (null != searchData)
            {
                // ターゲットのインデックスを検索する
                for (int i = 0; i < owner.Items.Count; i++)
                {
                    PersonDataViewModel data = owner.Items[i] as PersonDataViewModel;
                    if (null != data)
                    {
                        // Matches by PersonId rather than by reference, and the first match wins.
                        if (searchData.PersonId == data.PersonId)
                        {
                            index = i;
                            break;
                        }
                    }
                }
            }
            else
            {
                return;
            }

            // A person that is not in the list leaves the view where it is.
            if (index < 0)
            {
                return;
            }
            BringIndexIntoView(index);
        }
    }
}
