// Stand-in for the host program's main window: the views of one add-on, the navigation between
// them, the zoom slider and the interrupt panel.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.Host
{
    /// <summary>
    /// The host window.
    /// </summary>
    public class HostWindow : Window
    {
        /// <summary>
        /// The add-on shown.
        /// </summary>
        private readonly AddOn addOn;

        /// <summary>
        /// Holds the add-on's views.
        /// </summary>
        private readonly DockPanel viewPanel = new DockPanel();

        /// <summary>
        /// Shown over the views when the add-on asks for it.
        /// </summary>
        private readonly TextBlock interruptPanel = new TextBlock { Text = "Nothing to show.", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };

        /// <summary>
        /// The navigation tree, flattened: the add-on's views and their child nodes.
        /// </summary>
        private readonly ListBox treeList = new ListBox { Width = 180, DisplayMemberPath = "Caption", AllowDrop = true };

        /// <summary>
        /// The views shown now.
        /// </summary>
        private Dictionary<AddOnViewType, object> views;

        /// <summary>
        /// The view shown now.
        /// </summary>
        private string currentView;

        /// <summary>
        /// True while the add-on's detail view is shown.
        /// </summary>
        private bool detailViewShown;

        /// <summary>
        /// Creates the window of an add-on.
        /// </summary>
        public HostWindow(AddOn addOn, IList<string> arguments)
        {
            this.addOn = addOn;
            this.Controller = new HostController(this, addOn, arguments);
            this.Title = "VeinAppHost - " + addOn.Name;
            this.Width = 1024;
            this.Height = 720;
            Slider slider = new Slider { Minimum = 0, Maximum = 100, Width = 200, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(4) };
            slider.SetBinding(Slider.ValueProperty, new Binding("SliderPercentValue") { Source = this.Controller.DataModel.VABottomViewDataModel });
            DockPanel.SetDock(slider, Dock.Bottom);
            DockPanel root = new DockPanel();
            root.Children.Add(slider);
            DockPanel.SetDock(this.treeList, Dock.Left);
            root.Children.Add(this.treeList);
            this.treeList.SelectionChanged += (sender, e) =>
            {
                TreeItem item = this.treeList.SelectedItem as TreeItem;
                if (item != null && item.ItemId != this.currentView)
                {
                    this.Controller.DataModel.VATreeViewDataModel.CurrentNode = item;
                }
            };
            this.treeList.ContextMenu = new ContextMenu();
            MenuItem rename = new MenuItem { Header = "Rename..." };
            rename.Click += (sender, e) => this.RenameNode(this.treeList.SelectedItem as TreeItem);
            MenuItem delete = new MenuItem { Header = "Delete" };
            delete.Click += (sender, e) =>
            {
                TreeItem item = this.treeList.SelectedItem as TreeItem;
                if (item != null && this.addOn.DeleteChild != null && this.addOn.DeleteChild(item.ItemId))
                {
                    this.RefreshTree(null, null);
                }
            };
            this.treeList.ContextMenu.Items.Add(rename);
            this.treeList.ContextMenu.Items.Add(delete);
            this.treeList.DragOver += (sender, e) => e.Effects = this.DropOnNode(e, false);
            this.treeList.Drop += (sender, e) => e.Effects = this.DropOnNode(e, true);
            root.Children.Add(new Grid { Children = { this.viewPanel, this.interruptPanel } });
            this.Content = root;
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, e) => this.Close()));
            this.Controller.DataModel.VATreeViewDataModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "CurrentNode" && this.Controller.DataModel.VATreeViewDataModel.CurrentNode != null)
                {
                    this.ShowView(this.Controller.DataModel.VATreeViewDataModel.CurrentNode.ItemId);
                }
            };
        }

        /// <summary>
        /// Answers the add-on's requests.
        /// </summary>
        public HostController Controller { get; private set; }

        /// <summary>
        /// Asks the add-on to leave its view; an error keeps the window open.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (this.currentView != null && this.addOn.Leave != null && !VAResultCode.IsSuccess(this.addOn.Leave(this.currentView, null, null)))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The root nodes of the tree.
        /// </summary>
        public List<TreeItem> TreeItems { get; } = new List<TreeItem>();

        /// <summary>
        /// Rebuilds the tree from the add-on; a caption renames the root node with that item id.
        /// </summary>
        public void RefreshTree(string itemId, string caption)
        {
            Dictionary<string, string> captions = this.TreeItems.ToDictionary(item => item.ItemId, item => item.Caption);
            if (itemId != null)
            {
                captions[itemId] = caption;
            }
            this.TreeItems.Clear();
            List<TreeItem> flat = new List<TreeItem>();
            foreach (string view in this.addOn.ViewNames)
            {
                TreeItem root = new TreeItem { FunctionId = this.addOn.Name, ItemId = view, Caption = captions.ContainsKey(view) ? captions[view] : view };
                Dictionary<string, object> node = new Dictionary<string, object> { { "ViewName", view }, { "NodeId", this.addOn.Name }, { "Caption", root.Caption } };
                foreach (Dictionary<string, object> child in this.addOn.GetChildren == null ? new List<Dictionary<string, object>>() : this.addOn.GetChildren(node))
                {
                    root.Children.Add(new TreeItem { FunctionId = this.addOn.Name, ItemId = (string)child["ViewName"], Caption = "    " + child["Caption"] });
                }
                this.TreeItems.Add(root);
                flat.Add(root);
                flat.AddRange(root.Children);
            }
            this.treeList.ItemsSource = flat;
            this.treeList.SelectedItem = flat.FirstOrDefault(item => item.ItemId == this.currentView);
        }

        /// <summary>
        /// Asks for a new caption of a node and hands it to the add-on.
        /// </summary>
        private void RenameNode(TreeItem item)
        {
            if (item == null || this.addOn.RenameChild == null)
            {
                return;
            }
            TextBox text = new TextBox { Text = item.Caption.Trim(), Margin = new Thickness(8) };
            Window input = new Window { Owner = this, Title = "Rename", Width = 300, SizeToContent = SizeToContent.Height, Content = text, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            text.KeyDown += (sender, e) => input.DialogResult = e.Key == Key.Enter ? true : e.Key == Key.Escape ? false : (bool?)null;
            string caption;
            if (input.ShowDialog() == true && this.addOn.RenameChild(item.ItemId, text.Text, out caption))
            {
                this.RefreshTree(null, null);
            }
        }

        /// <summary>
        /// Asks the add-on whether it takes the dragged data on the node under the mouse, and drops
        /// it there; returns the effect carried out.
        /// </summary>
        private DragDropEffects DropOnNode(DragEventArgs e, bool drop)
        {
            e.Handled = true;
            TreeItem target = (e.OriginalSource as FrameworkElement)?.DataContext as TreeItem;
            string sourceView = e.Data.GetData(CommonDefine.DragSourceDataViewName) as string;
            if (target == null || sourceView == null || this.addOn.CanExecuteDrop == null)
            {
                return DragDropEffects.None;
            }
            DragDropEffects effects = this.addOn.CanExecuteDrop(target.ItemId, this.addOn.Name, sourceView, e.KeyStates, e.Data, e.AllowedEffects);
            if (!drop || effects == DragDropEffects.None)
            {
                return effects;
            }
            if (!this.addOn.ExecuteDrop(target.ItemId, this.addOn.Name, sourceView, e.Data, effects))
            {
                return DragDropEffects.None;
            }
            this.RefreshTree(null, null);
            return effects;
        }

        /// <summary>
        /// Shows the add-on's detail view in place of its views, or its views again.
        /// </summary>
        public bool ShowDetailView(bool show)
        {
            if (!show)
            {
                this.detailViewShown = false;
                return this.addOn.DestroyDetailView != null && VAResultCode.IsSuccess(this.addOn.DestroyDetailView()) && this.Place(this.views, false);
            }
            Dictionary<AddOnViewType, object> created;
            this.detailViewShown = this.addOn.CreateDetailView != null && VAResultCode.IsSuccess(this.addOn.CreateDetailView(this, out created)) && this.Place(created, true);
            return this.detailViewShown;
        }

        /// <summary>
        /// Shows or hides the interrupt panel.
        /// </summary>
        public void ShowInterruptPanel(bool show)
        {
            this.interruptPanel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Moves to a view of the add-on: DestroyDetailView when a detail view is shown, Leave,
        /// DestroyView, PreProcess, CreateView, then Enter before the new views are entered. An error
        /// from PreProcess ends the move there.
        /// </summary>
        public bool ShowView(string viewName)
        {
            if (this.detailViewShown)
            {
                this.detailViewShown = false;
                this.addOn.DestroyDetailView?.Invoke();
            }
            string previous = this.currentView;
            if (previous != null && this.addOn.Leave != null)
            {
                this.addOn.Leave(previous, this.addOn.Name, viewName);
            }
            if (previous != null && this.addOn.DestroyView != null)
            {
                this.addOn.DestroyView(previous);
            }
            if (this.addOn.PreProcess != null && !VAResultCode.IsSuccess(this.addOn.PreProcess(previous == null ? null : this.addOn.Name, previous, viewName)))
            {
                return false;
            }
            Dictionary<AddOnViewType, object> created;
            if (!VAResultCode.IsSuccess(this.addOn.CreateView(this, viewName, out created)))
            {
                return false;
            }
            foreach (UIElementViewModel old in (this.views ?? new Dictionary<AddOnViewType, object>()).Values.OfType<UIElementViewModel>())
            {
                old.Leave();
            }
            this.views = created;
            this.currentView = viewName;
            if (this.addOn.Enter != null)
            {
                this.addOn.Enter(previous == null ? null : this.addOn.Name, previous, viewName);
            }
            this.Place(created, true);
            this.RefreshTree(null, null);
            return true;
        }

        /// <summary>
        /// Puts views into the window: the main or workshop view fills it, menus go on top and the
        /// other views below. New view models are initialized and entered.
        /// </summary>
        private bool Place(Dictionary<AddOnViewType, object> created, bool enter)
        {
            this.viewPanel.Children.Clear();
            foreach (KeyValuePair<AddOnViewType, object> view in created.OrderBy(pair => pair.Key == AddOnViewType.MainView || pair.Key == AddOnViewType.WorkshopView))
            {
                UIElementViewModel model = view.Value as UIElementViewModel;
                if (model != null && enter)
                {
                    model.Initialize();
                    model.Enter();
                }
                ContentControl control = new ContentControl { Content = view.Value };
                if (view.Key != AddOnViewType.MainView && view.Key != AddOnViewType.WorkshopView)
                {
                    DockPanel.SetDock(control, view.Key == AddOnViewType.Menu || view.Key == AddOnViewType.FileMenu || view.Key == AddOnViewType.ManipulationView ? Dock.Top : Dock.Bottom);
                }
                this.viewPanel.Children.Add(control);
            }
            return true;
        }
    }
}
