// Stand-in for the host's in-place name edit box: shows a text, edits it in a text box, commits on Enter or focus loss, cancels on Escape.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.CommonEvent.CommonThumbnailGroupViewer;

namespace Selnevel.VeinApp.Common.CommonControl
{
    /// <summary>
    /// What a cancelled edit does to the shown text.
    /// </summary>
    public enum CancelMode
    {
        /// <summary>
        /// The shown text stays as it is.
        /// </summary>
        KeyPressCancel,

        /// <summary>
        /// The shown text goes back to the text from before the edit.
        /// </summary>
        KeyReleaseCancel,
    }

    /// <summary>
    /// What the edit box holds when editing starts.
    /// </summary>
    public enum EditModeInitialize
    {
        /// <summary>
        /// The current text, all of it selected.
        /// </summary>
        Default,

        /// <summary>
        /// An empty text.
        /// </summary>
        Blank,
    }

    /// <summary>
    /// A control that shows a text and edits it in place. The edit state is the IsEditing of the
    /// IVAEditViewModel in DataContext, which the derived control binds.
    /// </summary>
    public class VAEditBox : Control
    {
        /// <summary>
        /// The text to show.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(VAEditBox), new FrameworkPropertyMetadata(null, OnTextChanged));

        /// <summary>
        /// What the edit box holds when editing starts.
        /// </summary>
        public static readonly DependencyProperty EditModeInitializeActionProperty = DependencyProperty.Register(
            "EditModeInitializeAction", typeof(EditModeInitialize), typeof(VAEditBox), new FrameworkPropertyMetadata(EditModeInitialize.Default));

        /// <summary>
        /// The command run when an edit is committed.
        /// </summary>
        public static readonly DependencyProperty RenameEditCompleteCommandProperty = DependencyProperty.Register(
            "RenameEditCompleteCommand", typeof(ICommand), typeof(VAEditBox), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The element that shows the text; set by the derived control from its template.
        /// </summary>
        protected TextBlock textViewElement;

        /// <summary>
        /// The text box that edits the text; created by the derived control.
        /// </summary>
        protected TextBox textEditElement;

        /// <summary>
        /// The list item that holds this box, if any.
        /// </summary>
        protected ListBoxItem targetListViewItem;

        /// <summary>
        /// The element whose resizing ends an edit.
        /// </summary>
        private FrameworkElement templateParent;

        /// <summary>
        /// The content control that holds this box, if any.
        /// </summary>
        private ContentControl contentControl;

        /// <summary>
        /// Creates the box.
        /// </summary>
        public VAEditBox()
        {
            this.Loaded += this.OnLoaded;
            this.Unloaded += this.OnUnloaded;
        }

        /// <summary>
        /// Gets or sets the text to show.
        /// </summary>
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets what the edit box holds when editing starts.
        /// </summary>
        public EditModeInitialize EditModeInitializeAction
        {
            get { return (EditModeInitialize)this.GetValue(EditModeInitializeActionProperty); }
            set { this.SetValue(EditModeInitializeActionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command run when an edit is committed.
        /// </summary>
        public ICommand RenameEditCompleteCommand
        {
            get { return (ICommand)this.GetValue(RenameEditCompleteCommandProperty); }
            set { this.SetValue(RenameEditCompleteCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text from before the edit.
        /// </summary>
        public string DefualtText { get; set; }

        /// <summary>
        /// Gets or sets whether the edit that is ending was cancelled.
        /// </summary>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// Whether the view model in DataContext is being edited.
        /// </summary>
        private bool IsEditingViewModel
        {
            get
            {
                IVAEditViewModel viewModel = this.DataContext as IVAEditViewModel;
                return viewModel != null && viewModel.IsEditing;
            }
        }

        /// <summary>
        /// Handles a key in the edit box: Enter commits, Escape cancels.
        /// </summary>
        public virtual void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.OnEditModeEnd(sender);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                this.OnEditModeCanceled(sender);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Commits the edit when the edit box loses the keyboard focus.
        /// </summary>
        public virtual void OnTextEditElementLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.OnEditModeEnd(sender);
        }

        /// <summary>
        /// Ends the edit and keeps the typed text.
        /// </summary>
        protected void OnEditModeEnd(object sender)
        {
            this.SetViewModelEditing(false);
        }

        /// <summary>
        /// Ends the edit as cancelled.
        /// </summary>
        protected void OnEditModeCanceled(object sender)
        {
            if (!this.IsEditingViewModel)
            {
                return;
            }
            this.IsCanceled = true;
            this.SetViewModelEditing(false);
        }

        /// <summary>
        /// Selects the whole text of the edit box.
        /// </summary>
        protected void DoTextBoxSelectAll()
        {
            if (this.textEditElement != null)
            {
                this.textEditElement.SelectAll();
            }
        }

        /// <summary>
        /// Handles a mouse press on the shown text; nothing is done here.
        /// </summary>
        protected virtual void textViewElement_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Starts editing on a left click on the shown text.
        /// </summary>
        protected virtual void textViewElement_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.SetViewModelEditing(true);
            }
        }

        /// <summary>
        /// Shows the current text once the box is loaded.
        /// </summary>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.textViewElement != null)
            {
                this.textViewElement.Text = this.Text;
            }
        }

        /// <summary>
        /// Releases the box when it is unloaded.
        /// </summary>
        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.OnUnloaded();
        }

        /// <summary>
        /// Unhooks the events of the surrounding elements and forgets them.
        /// </summary>
        protected void OnUnloaded()
        {
            this.UnHookTemplateParentResizeEvent();
            this.UnHookContentControlEvents();
            this.UnHookListViewItemEvents();
            this.targetListViewItem = null;
        }

        /// <summary>
        /// Commits the edit when the templated parent (or the visual parent) is resized.
        /// </summary>
        protected void HookTemplateParentResizeEvent()
        {
            this.UnHookTemplateParentResizeEvent();
            this.templateParent = (this.TemplatedParent ?? VisualTreeHelper.GetParent(this)) as FrameworkElement;
            if (this.templateParent != null)
            {
                this.templateParent.SizeChanged += this.OnTemplateParentSizeChanged;
            }
        }

        /// <summary>
        /// Stops following the size of the templated parent.
        /// </summary>
        protected void UnHookTemplateParentResizeEvent()
        {
            if (this.templateParent != null)
            {
                this.templateParent.SizeChanged -= this.OnTemplateParentSizeChanged;
                this.templateParent = null;
            }
        }

        /// <summary>
        /// Commits the edit when the content control that holds the box is hidden.
        /// </summary>
        protected void HookContentControlEvents()
        {
            this.UnHookContentControlEvents();
            this.contentControl = ElementTreeUtilities.FindAncestor<ContentControl>(this);
            if (this.contentControl != null)
            {
                this.contentControl.IsVisibleChanged += this.OnContentControlIsVisibleChanged;
            }
        }

        /// <summary>
        /// Stops watching the content control.
        /// </summary>
        protected void UnHookContentControlEvents()
        {
            if (this.contentControl != null)
            {
                this.contentControl.IsVisibleChanged -= this.OnContentControlIsVisibleChanged;
                this.contentControl = null;
            }
        }

        /// <summary>
        /// Finds the list item that holds the box and commits the edit when that item is unselected.
        /// </summary>
        protected void HookListViewItemEvents()
        {
            this.UnHookListViewItemEvents();
            this.targetListViewItem = ElementTreeUtilities.FindAncestor<ListBoxItem>(this);
            if (this.targetListViewItem != null)
            {
                this.targetListViewItem.Unselected += this.OnListViewItemUnselected;
            }
        }

        /// <summary>
        /// Stops watching the list item; the item is still known to IsSelected checks.
        /// </summary>
        protected void UnHookListViewItemEvents()
        {
            if (this.targetListViewItem != null)
            {
                this.targetListViewItem.Unselected -= this.OnListViewItemUnselected;
            }
        }

        /// <summary>
        /// Shows a new text in the view element.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VAEditBox box = (VAEditBox)d;
            if (box.textViewElement != null)
            {
                box.textViewElement.Text = (string)e.NewValue;
            }
        }

        /// <summary>
        /// Sets IsEditing of the view model in DataContext.
        /// </summary>
        private void SetViewModelEditing(bool isEditing)
        {
            IVAEditViewModel viewModel = this.DataContext as IVAEditViewModel;
            if (viewModel != null && viewModel.IsEditing != isEditing)
            {
                viewModel.IsEditing = isEditing;
            }
        }

        /// <summary>
        /// Commits the edit on a resize.
        /// </summary>
        private void OnTemplateParentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.IsEditingViewModel)
            {
                this.OnEditModeEnd(sender);
            }
        }

        /// <summary>
        /// Commits the edit when the content control is hidden.
        /// </summary>
        private void OnContentControlIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue && this.IsEditingViewModel)
            {
                this.OnEditModeEnd(sender);
            }
        }

        /// <summary>
        /// Commits the edit when the item itself (not a list inside it) is unselected.
        /// </summary>
        private void OnListViewItemUnselected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == this.targetListViewItem && this.IsEditingViewModel)
            {
                this.OnEditModeEnd(sender);
            }
        }
    }
}
