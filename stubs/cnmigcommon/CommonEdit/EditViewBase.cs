// Stand-in for the host's edit framework (CommonEdit): the edit view with its launcher buttons.
// The page renderer is not rebuilt: the view lists the page thumbnails and a short summary.
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.FuncUnit.CommonEdit.Project;
using Selnevel.VeinApp.Helper.Printing;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    /// <summary>
    /// Base of a unit's edit view.
    /// </summary>
    public class EditViewBase : UserControl
    {
        /// <summary>
        /// The add-on that created the view.
        /// </summary>
        private readonly IAddOnMainAccessor accessor;

        /// <summary>
        /// The unit's own resources.
        /// </summary>
        private readonly ResourceManager unitResource;

        /// <summary>
        /// Shows the page and slot counts.
        /// </summary>
        private readonly TextBlock summary = new TextBlock();

        /// <summary>
        /// Shows the page thumbnails.
        /// </summary>
        private readonly ListBox thumbnails = new ListBox();

        /// <summary>
        /// Creates the view.
        /// </summary>
        public EditViewBase(IAddOnMainAccessor addOnMainAccessor, ResourceManager unitRes, ResourceManager resAsm)
        {
            this.accessor = addOnMainAccessor;
            this.unitResource = unitRes;
        }

        /// <summary>
        /// Creates the unit's data manager; set by the unit.
        /// </summary>
        public Action CreateDataManager { get; set; }

        /// <summary>
        /// The unit's data manager.
        /// </summary>
        public DataManagerBase DataManager { get; set; }

        /// <summary>
        /// Opens a new project on the photos that the host hands in, with the unit's template, and
        /// builds the view.
        /// </summary>
        public bool Initialize()
        {
            if (this.CreateDataManager == null)
            {
                return false;
            }
            this.CreateDataManager();
            RequestParam request = new RequestParam { ActionName = "GetSelectedImages" };
            this.accessor.BaseUnitController.RequestProcess(request);
            string name = this.unitResource.GetString("NewProjectName");
            string folder = Path.Combine(ApplicationEnvironment.GetLocalApplicationDataPath(ApplicationEnvironment.FolderType.AddOn, new[] { "Projects" }), name);
            // The unit's template, when the program holds one in AddOn/<unit>/template, goes into the project.
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddOn", this.accessor.GetType().Assembly.GetName().Name, "template");
            foreach (string file in Directory.Exists(template) ? Directory.GetFiles(template, "*", SearchOption.AllDirectories) : new string[0])
            {
                string target = Path.Combine(folder, "template", file.Substring(template.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            ProjectManager project = new ProjectManager(folder, request.OutParam as IList<string> ?? new List<string>());
            if (!this.DataManager.Initialize(this.accessor, project))
            {
                return false;
            }

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(CreateButton("Settings", () => this.DataManager.ShowDetailSettings()));
            buttons.Children.Add(CreateButton("Undo", () => this.DataManager.Undo()));
            buttons.Children.Add(CreateButton("Redo", () => this.DataManager.Redo()));
            buttons.Children.Add(CreateButton("Print", this.Print));
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(this.summary, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(this.summary);
            panel.Children.Add(this.thumbnails);
            this.Content = panel;
            this.DataManager.PageManager.RedrawPageThumbnail();
            this.thumbnails.ItemsSource = this.DataManager.PageManager.DocumentView.Thumbnails;
            this.DataManager.ViewUpdateRequested += (sender, e) => this.Refresh();
            this.Refresh();
            return true;
        }

        /// <summary>
        /// Saves and closes the project.
        /// </summary>
        public void Close()
        {
            this.DataManager.Destroy();
            this.DataManager.Uninitialize();
        }

        /// <summary>
        /// Creates a launcher button.
        /// </summary>
        private static Button CreateButton(string text, Action action)
        {
            Button button = new Button { Content = text, Margin = new Thickness(2) };
            button.Click += (sender, e) => action();
            return button;
        }

        /// <summary>
        /// Updates the summary line.
        /// </summary>
        private void Refresh()
        {
            this.summary.Text = string.Format("Pages: {0}  Slots: {1}  Photos used: {2}",
                this.DataManager.PageManager.ManagedData.DetailData.Count,
                this.DataManager.PictureSlotManager.ManagedData.DetailData.Count,
                this.DataManager.PictureSlotManager.UsedPicturePath.Count);
        }

        /// <summary>
        /// Prints the current page with the unit's positioning image, when it gives one.
        /// </summary>
        private void Print()
        {
            PositioningInfo info = this.DataManager.GetPositioningInfo == null ? null : this.DataManager.GetPositioningInfo();
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                UIElement page = info != null && info.Image != null
                    ? (UIElement)new Image { Source = info.Image }
                    : new TextBlock { Text = this.DataManager.CurrentPageId };
                page.Measure(new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight));
                page.Arrange(new Rect(page.DesiredSize));
                dialog.PrintVisual(page, this.unitResource.GetString("NewProjectName"));
            }
        }
    }
}
