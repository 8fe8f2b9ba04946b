namespace Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel
{
    using System.Windows;
    using Selnevel.VeinApp.Common.CommonClasses;
    using Selnevel.VeinApp.Common.Exceptions;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
    using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;

    /// <summary>
    /// ContextMenuItemViewModelを表すクラス
    /// </summary>
    internal class PersonContextMenuItemViewModel : ContextMenuItemViewModel
    {
        /// <summary>
        /// チェック有無フラグ
        /// </summary>
        private bool isChecked;

        /// <summary>
        /// 初期化済みフラグ
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Gets an item header type.
        /// </summary>
        /// <value>
        /// The item header.
        /// </value>
        public ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType ContextMenuItemHeaderType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a maximum rate value.
        /// </summary>
        /// <value>
        /// A maximum rate value.
        /// </value>
        public int MaxRateValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is checked].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is checked]; otherwise, <c>false</c>.
        /// </value>
        public bool IsChecked
        {
            get
            {
                // The setter below raises a change notification only when the value really
                // changes, so repeated sets with the same value stay silent.
                return this.isChecked;
            }

            set
            {
                // Setting the same value twice raises no second IsChecked notification.
                if (value == this.isChecked)
                {
                    return;
                }

                this.isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonContextMenuItemViewModel" /> class.
        /// </summary>
        /// <param name="level">The level.</param>
        public PersonContextMenuItemViewModel(int level)
            : this(string.Empty, level, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType.Level)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonContextMenuItemViewModel" /> class.
        /// </summary>
        /// <param name="header">The header string.</param>
        /// <param name="value">The value.</param>
        /// <param name="headerType">The header type.</param>
        public PersonContextMenuItemViewModel(string header, object value, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType headerType)
            : this(header, value, headerType, PersonConstants.DefaultMaxRate)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonContextMenuItemViewModel" /> class.
        /// </summary>
        /// <param name="header">The header string.</param>
        /// <param name="value">The value.</param>
        /// <param name="headerType">The header type.</param>
        /// <param name="maxRate">The maximum rate.</param>
        public PersonContextMenuItemViewModel(string header, object value, ContextMenuItemsHeaderDataTemplateSelector.ContextMenuHeaderType headerType, int maxRate)
        {
            // Header and Value are only stored; this class compares nothing against them, and
            // derived items match Value against the current state by its runtime type.
            this.Header = header;
            this.Value = value;
            this.ContextMenuItemHeaderType = headerType;
            this.MaxRateValue = maxRate;
        }

        /// <summary>
        /// OnInitializeをオーバーライド
        /// </summary>
        protected override void OnInitialize()
        {
            // This flag is separate from the one in the base class, so each level of the hierarchy
            // guards its own part of initialization.
            if (this.isInitialized)
            {
                return;
            }

            this.isInitialized = true;

            base.OnInitialize();
        }

        /// <summary>
        /// OnUninitializeをオーバーライド
        /// </summary>
        protected override void OnUninitialize()
        {
            // A second uninitialize is ignored; the flag is cleared after the base teardown.
            if (!this.isInitialized)
            {
                return;
            }

            base.OnUninitialize();

            this.isInitialized = false;
        }

        /// <summary>
        /// OnEnterをオーバーライド
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            // This repeats the visibility switch the base class already makes, so entering and
            // leaving still show and hide the item if the base changes.
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// OnLeaveをオーバーライド
        /// </summary>
        protected override void OnLeave()
        {
            base.OnLeave();
            this.Visibility = Visibility.Collapsed;
        }
    }
}
