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
        /// The views shown now.
        /// </summary>
        private Dictionary<AddOnViewType, object> views;

        /// <summary>
        /// The view shown now.
        /// </summary>
        private string currentView;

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
        /// Shows or hides the interrupt panel.
        /// </summary>
        public void ShowInterruptPanel(bool show)
        {
            this.interruptPanel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Moves to a view of the add-on: Leave, PreProcess, CreateView, then Enter. An error from
        /// PreProcess ends the move there.
        /// </summary>
        public bool ShowView(string viewName)
        {
            string previous = this.currentView;
            if (previous != null && this.addOn.Leave != null)
            {
                this.addOn.Leave(previous, this.addOn.Name, viewName);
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
            this.viewPanel.Children.Clear();
            foreach (KeyValuePair<AddOnViewType, object> view in created.OrderBy(pair => pair.Key == AddOnViewType.MainView))
            {
                UIElementViewModel model = view.Value as UIElementViewModel;
                if (model != null)
                {
                    model.Initialize();
                    model.Enter();
                }
                ContentControl control = new ContentControl { Content = view.Value };
                if (view.Key != AddOnViewType.MainView)
                {
                    DockPanel.SetDock(control, view.Key == AddOnViewType.Menu || view.Key == AddOnViewType.FileMenu ? Dock.Top : Dock.Bottom);
                }
                this.viewPanel.Children.Add(control);
            }
            if (this.addOn.Enter != null)
            {
                this.addOn.Enter(previous == null ? null : this.addOn.Name, previous, viewName);
            }
            return true;
        }
    }
}
