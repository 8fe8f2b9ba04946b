// Stand-in for the host's detail view: one image of a list at a time, with previous, next,
// delete and close, and the add-on's context menu and action buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Selnevel.VeinApp.Common.AddOn;

namespace Selnevel.VeinApp.Helper.DetailView
{
    /// <summary>
    /// Tells the add-on what happened in the detail view; the context holds the current entry
    /// under DetailViewConstants.DetailViewCurrentDictionaryKey.
    /// </summary>
    public delegate void DetailViewCallback(Dictionary<string, object> context);

    /// <summary>
    /// Keys of the detail view.
    /// </summary>
    public static class DetailViewConstants
    {
        public const string DetailViewFileFullPathKey = "FileFullPath";
        public const string DetailViewCurrentDictionaryKey = "CurrentDictionary";
        public const string DetailViewUpdateAddOnDataKey = "UpdateAddOnData";
        public const string DetailViewWorkshopViewKey = "WorkshopView";
        public const string DetailViewControlViewKey = "ControlView";
        public const string DetailViewFileMenuKey = "FileMenu";
    }

    /// <summary>
    /// What the detail view shows and whom it tells.
    /// </summary>
    public class DetailViewSettings
    {
        /// <summary>
        /// The window that holds the view.
        /// </summary>
        public Window OwnerWindow { get; set; }

        /// <summary>
        /// The entry shown.
        /// </summary>
        public int SelectedIndex { get; set; }

        /// <summary>
        /// The entries; each holds its file under DetailViewConstants.DetailViewFileFullPathKey.
        /// </summary>
        public IList<Dictionary<string, object>> PathList { get; private set; } = new List<Dictionary<string, object>>();

        /// <summary>
        /// Sets the entries.
        /// </summary>
        public void SetPathList(IList<Dictionary<string, object>> pathList)
        {
            this.PathList = pathList;
        }

        /// <summary>
        /// Called when the view closes.
        /// </summary>
        public DetailViewCallback CloseAction { get; set; }

        /// <summary>
        /// Called when another entry is shown.
        /// </summary>
        public DetailViewCallback UpdateAction { get; set; }

        /// <summary>
        /// Called when the user deletes the entry shown.
        /// </summary>
        public DetailViewCallback DeleteAction { get; set; }

        /// <summary>
        /// The host controller.
        /// </summary>
        public IBaseUnitController IBaseUnitController { get; set; }

        /// <summary>
        /// The context menu of the image.
        /// </summary>
        public ContextMenu ContextMenu { get; set; }

        /// <summary>
        /// The add-on's action buttons.
        /// </summary>
        public FrameworkElement ActionButtonView { get; set; }
    }

    /// <summary>
    /// Builds and drives a detail view.
    /// </summary>
    public class DetailViewFrame
    {
        /// <summary>
        /// Shows the image.
        /// </summary>
        private Image image;

        /// <summary>
        /// Shows the position in the list.
        /// </summary>
        private TextBlock position;

        /// <summary>
        /// The settings of the view shown.
        /// </summary>
        public DetailViewSettings Settings { get; private set; }

        /// <summary>
        /// Builds the views: the image (workshop view), the navigation bar (control view) and the
        /// file menu.
        /// </summary>
        public Dictionary<string, FrameworkElement> CreateDetailView(DetailViewSettings settings)
        {
            this.Settings = settings;
            this.image = new Image { Stretch = System.Windows.Media.Stretch.Uniform, ContextMenu = settings.ContextMenu };
            DockPanel workshop = new DockPanel();
            if (settings.ActionButtonView != null)
            {
                DockPanel.SetDock(settings.ActionButtonView, Dock.Bottom);
                workshop.Children.Add(settings.ActionButtonView);
            }
            workshop.Children.Add(image);
            position = new TextBlock { Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
            StackPanel control = new StackPanel { Orientation = Orientation.Horizontal };
            control.Children.Add(NewButton("<", () => Move(-1)));
            control.Children.Add(position);
            control.Children.Add(NewButton(">", () => Move(1)));
            control.Children.Add(NewButton("Delete", () => Notify(Settings.DeleteAction)));
            control.Children.Add(NewButton("Close", () => Notify(Settings.CloseAction)));
            MenuItem close = new MenuItem { Header = "Close" };
            close.Click += (sender, e) => Notify(Settings.CloseAction);
            Menu menu = new Menu();
            menu.Items.Add(new MenuItem { Header = "File", Items = { close } });
            UpdateWorkshopView();
            return new Dictionary<string, FrameworkElement>
            {
                { DetailViewConstants.DetailViewWorkshopViewKey, workshop },
                { DetailViewConstants.DetailViewControlViewKey, control },
                { DetailViewConstants.DetailViewFileMenuKey, menu },
            };
        }

        /// <summary>
        /// Shows the entry at SelectedIndex.
        /// </summary>
        public void UpdateWorkshopView()
        {
            if (Settings == null || image == null)
            {
                return;
            }
            IList list = (IList)Settings.PathList;
            bool valid = Settings.SelectedIndex >= 0 && Settings.SelectedIndex < list.Count;
            string path = valid ? Settings.PathList[Settings.SelectedIndex][DetailViewConstants.DetailViewFileFullPathKey] as string : null;
            image.Source = path == null || !System.IO.File.Exists(path) ? null : new BitmapImage(new Uri(path, UriKind.Absolute));
            position.Text = valid ? (Settings.SelectedIndex + 1) + " / " + list.Count : string.Empty;
        }

        /// <summary>
        /// Shows the view again after the list changed.
        /// </summary>
        public void UpdateDetailView()
        {
            if (Settings == null)
            {
                return;
            }
            Settings.SelectedIndex = Math.Max(0, Math.Min(Settings.SelectedIndex, Settings.PathList.Count - 1));
            UpdateWorkshopView();
        }

        /// <summary>
        /// Takes the entry shown out of the list and shows its neighbour.
        /// </summary>
        public void DeleteCurrentView()
        {
            if (Settings == null || Settings.SelectedIndex < 0 || Settings.SelectedIndex >= Settings.PathList.Count)
            {
                return;
            }
            Settings.PathList.RemoveAt(Settings.SelectedIndex);
            UpdateDetailView();
        }

        /// <summary>
        /// Shows the previous or next entry and tells the add-on.
        /// </summary>
        private void Move(int step)
        {
            int index = Settings.SelectedIndex + step;
            if (index < 0 || index >= Settings.PathList.Count)
            {
                return;
            }
            Settings.SelectedIndex = index;
            UpdateWorkshopView();
            Notify(Settings.UpdateAction);
        }

        /// <summary>
        /// Calls an add-on callback with the current entry.
        /// </summary>
        private void Notify(DetailViewCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            Dictionary<string, object> context = new Dictionary<string, object>();
            if (Settings.SelectedIndex >= 0 && Settings.SelectedIndex < Settings.PathList.Count)
            {
                context[DetailViewConstants.DetailViewCurrentDictionaryKey] = Settings.PathList[Settings.SelectedIndex];
            }
            callback(context);
        }

        /// <summary>
        /// A button of the navigation bar.
        /// </summary>
        private Button NewButton(string text, Action action)
        {
            Button button = new Button { Content = text, Margin = new Thickness(2), Padding = new Thickness(8, 2, 8, 2) };
            button.Click += (sender, e) => action();
            return button;
        }
    }

    /// <summary>
    /// A bar of action buttons for the detail view.
    /// </summary>
    public class ConvertedActionButtonPanel : ItemsControl
    {
        /// <summary>
        /// A bar of buttons drawn by a template selector; each button runs the command with its item.
        /// </summary>
        public ConvertedActionButtonPanel(IEnumerable items, DataTemplateSelector itemTemplateSelector, ICommand command)
        {
            this.ItemsSource = items;
            this.ItemTemplateSelector = itemTemplateSelector;
            this.Command = command;
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            this.ItemsPanel = new ItemsPanelTemplate(panel);
        }

        /// <summary>
        /// The command the buttons run with their item.
        /// </summary>
        public ICommand Command { get; private set; }
    }
}
