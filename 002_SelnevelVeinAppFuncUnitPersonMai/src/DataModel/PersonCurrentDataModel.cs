/*
 * Holds the person view's current display state (thumbnail mode, selected rate, sort type and sort
 * order) together with a child exclusion-person model. Each setter raises a change notification
 * only when the value actually changes. The notification names are fixed strings such as
 * "PersonSortType", not the property names, and listeners elsewhere switch on those exact strings.
 * Sort type and sort order changes are also copied into PersonAddOnMain.Settings.PersonSetting
 * from OnPropertyChanged. The child model's lifetime follows this model's: OnInitialize creates
 * and initializes it, and OnUninitialize uninitializes and drops it, both through the same private
 * setter.
 */
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.ExclusionPerson;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.DataModel
{
    /// <summary>
    /// PersonCurrentのデータモデルクラスです。
    /// </summary>
    /// <remarks>
    /// Person実行中の現在値を管理する際はこれを経由します。
    /// </remarks>
    public class PersonCurrentDataModel : Selnevel.VeinApp.Common.CommonClasses.DataModelBase
    {
        /// <summary>
        /// 現在のサムネイル表示モードを設定します。
        /// </summary>
        private ThumbnailMode currentThumbnailMode;

        /// <summary>
        /// 現在選択されているサムネイル評価値を設定します。
        /// </summary>
        private int currentSelectedThumbnailsRate;

        /// <summary>
        /// 現在のサムネイル表示対象データのソート種類を設定します。
        /// </summary>
        private Selnevel.VeinApp.Common.Defines.SortType currentSortType;

        /// <summary>
        /// 現在のサムネイル表示対象データのソート順を設定します。
        /// </summary>
        private Selnevel.VeinApp.Common.Defines.SortOrder currentSortOrder;

        /// <summary>
        /// 除外人物のデータモデル
        /// </summary>
        private ExclusionPersonDataModel exclusionPersonDataModel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PersonCurrentDataModel()
        {
        }

        /// <summary>
        /// 初期化情報を設定、また、初期化を行います。
        /// </summary>
        protected override void OnInitialize()
        {
            // The child is created after the base initialization. It is assigned through the
            // property, not the field, so the setter calls Initialize on it.
            base.OnInitialize();

            //除外人物データモデル生成としdataModelに設定
            ExclusionPersonDataModel = new ExclusionPersonDataModel();
        }

        /// <summary>
        /// 終了処理を行います。
        /// </summary>
        protected override void OnUninitialize()
        {
            // Assigning null through the property makes the setter call Uninitialize on the
            // current child before dropping it. This runs after the base cleanup.
            base.OnUninitialize();

            //除外人物データモデルをdataModelから削除
            ExclusionPersonDataModel = null;
        }

        /// <summary>
        /// プロパティ変更イベントを発火します
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected override void OnPropertyChanged(string propertyName)
        {
            // Listeners are notified first, and then the sort values are copied into the settings
            // object. Other names, such as "PersonThumbnailMode", only notify.
            base.OnPropertyChanged(propertyName);

            if (propertyName == "PersonSortType")
            {
                PersonAddOnMain.Settings.PersonSetting.SortType = this.CurrentSortType;
            }
            else if (propertyName == "PersonSortOrder")
            {
                PersonAddOnMain.Settings.PersonSetting.SortOrder = this.CurrentSortOrder;
            }
        }

        /// <summary>
        /// 現在のサムネイル表示モードを設定/取得します。
        /// </summary>
        public ThumbnailMode CurrentThumbnailMode
        {
            get
            {
                return this.currentThumbnailMode;
            }
            set
            {
                // Setting the value it already has returns early. No notification is raised, and
                // for the sort values no settings write happens either.
                if (value == this.currentThumbnailMode)
                {
                    return;
                }
                this.currentThumbnailMode = value;
                // Subscribers must match the string "PersonThumbnailMode"; the context menu item
                // view model switches on it.
                OnPropertyChanged("PersonThumbnailMode");
            }
        }

        /// <summary>
        /// 現在選択されているサムネイル評価値を設定/取得します。
        /// </summary>
        public int CurrentSelectedThumbnailsRate
        {
            get
            {
                return this.currentSelectedThumbnailsRate;
            }
            set
            {
                if (value == this.currentSelectedThumbnailsRate)
                {
                    return;
                }
                this.currentSelectedThumbnailsRate = value;
                // Any int is accepted here without a range check.
                OnPropertyChanged("PersonSelectedThumbnailRate");
            }
        }

        /// <summary>
        /// 現在のサムネイル表示対象データのソート種類を設定/取得します。
        /// </summary>
        public Selnevel.VeinApp.Common.Defines.SortType CurrentSortType
        {
            get
            {
                return this.currentSortType;
            }
            set
            {
                if (value == this.currentSortType)
                {
                    return;
                }
                this.currentSortType = value;
                // This exact name makes OnPropertyChanged copy the new value to
                // PersonSetting.SortType.
                OnPropertyChanged("PersonSortType");
            }
        }

        /// <summary>
        /// 現在のサムネイル表示対象データのソート順を設定/取得します。
        /// </summary>
        public Selnevel.VeinApp.Common.Defines.SortOrder CurrentSortOrder
        {
            get
            {
                return this.currentSortOrder;
            }
            set
            {
                if (value == this.currentSortOrder)
                {
                    return;
                }
                this.currentSortOrder = value;
                // This exact name makes OnPropertyChanged copy the new value to
                // PersonSetting.SortOrder.
                OnPropertyChanged("PersonSortOrder");
            }
        }

        /// <summary>
        /// 除外人物のデータモデル
        /// </summary>
        public ExclusionPersonDataModel ExclusionPersonDataModel
        {
            get
            {
                return this.exclusionPersonDataModel;
            }
            private set
            {
                // Reassigning the same instance does nothing, so a child is never uninitialized
                // and re-initialized in place.
                if (this.exclusionPersonDataModel == value)
                {
                    return;
                }
                // The old child is uninitialized before any new one is stored, so at most one
                // child is live at a time.
                if (this.exclusionPersonDataModel != null)
                {
                    this.exclusionPersonDataModel.Uninitialize();
                    this.exclusionPersonDataModel = null;
                }
                // A null value leaves the field null once the old child is released. A non-null
                // value is stored first and only then initialized.
                if (value != null)
                {
                    this.exclusionPersonDataModel = value;
                    this.exclusionPersonDataModel.Initialize();
                }
            }
        }
    }
}
