namespace Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;
    using Selnevel.VeinApp.Common.CommonClasses;
    using Selnevel.VeinApp.Common.Exceptions;
    using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
    using Selnevel.VeinApp.FuncUnit.Person.Main.DataTemplateSelectors;
    
    /// <summary>
    /// ContextMenuItemViewModelを表すクラス
    /// </summary>
    public class ContextMenuItemViewModel : UIElementViewModel
    {
        /// <summary>
        /// 初期化済みフラグ
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// OnInitializeをオーバーライド
        /// </summary>
        protected override void OnInitialize()
        {
            // Repeated initialize calls are ignored, so the base initialization runs once until
            // the item is uninitialized again.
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
            // Uninitializing an item that was never initialized, or was already uninitialized,
            // does nothing.
            if (!this.isInitialized)
            {
                return;
            }

            base.OnUninitialize();

            // The flag is cleared only after the base teardown has run, so a later OnInitialize
            // can set the item up again.
            this.isInitialized = false;
        }

        /// <summary>
        /// OnEnterをオーバーライド
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            // Entering shows the item and leaving collapses it; the base call runs first in both
            // cases.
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

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextMenuItemViewModel" /> class.
        /// </summary>
        public ContextMenuItemViewModel()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextMenuItemViewModel" /> class.
        /// </summary>
        /// <param name="isSeparator">if set to <c>true</c> [is separator].</param>
        public ContextMenuItemViewModel(bool isSeparator)
        {
            // Items start enabled; a caller has to disable one explicitly.
            this.IsEnabled = true;
            // The flag is only stored here; a separator still gets an empty Children collection
            // and an enabled state like any other item.
            this.IsSeparator = isSeparator;
            // Children is never null after construction, so a template can bind to it and an item
            // with no sub-entries shows none.
            this.Children = new ObservableCollection<ContextMenuItemViewModel>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is separator.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is separator; otherwise, <c>false</c>.
        /// </value>
        public bool IsSeparator
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public string Header
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the input gesture text.
        /// </summary>
        /// <value>
        /// The input gesture text.
        /// </value>
        public string InputGestureText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the menu command.
        /// </summary>
        /// <value>
        /// The menu command.
        /// </value>
        public ICommand MenuCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the menu command parameter.
        /// </summary>
        /// <value>
        /// The menu command parameter.
        /// </value>
        public object MenuCommandParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public ObservableCollection<ContextMenuItemViewModel> Children
        {
            get;
            set;
        }
    }
}
