// Stand-in for the host program: "VeinAppHost <unit> [arguments]" creates the unit's add-on main
// class, calls Initialize and CreateView, shows the returned views in one window and calls
// Uninitialize when the window closes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.Host
{
    /// <summary>
    /// Creates the views of an add-on.
    /// </summary>
    public delegate uint CreateViewHandler(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary);

    /// <summary>
    /// The entry points of an add-on main class.
    /// </summary>
    public class AddOn
    {
        /// <summary>
        /// Keeps the entry points.
        /// </summary>
        public AddOn(Func<Common.AddOn.IBaseUnitController, uint> initialize, CreateViewHandler createView, Func<uint> uninitialize)
        {
            this.Initialize = initialize;
            this.CreateView = createView;
            this.Uninitialize = uninitialize;
        }

        /// <summary>
        /// Initialize(IBaseUnitController).
        /// </summary>
        public Func<Common.AddOn.IBaseUnitController, uint> Initialize { get; private set; }

        /// <summary>
        /// CreateView(owner, viewName, out views).
        /// </summary>
        public CreateViewHandler CreateView { get; private set; }

        /// <summary>
        /// Uninitialize().
        /// </summary>
        public Func<uint> Uninitialize { get; private set; }
    }

    /// <summary>
    /// The host program.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts a unit.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: VeinAppHost PhotoLayoutPrint|StickerPrint [photo...]");
                return 2;
            }
            Application application = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            HostController controller = new HostController(args.Skip(1).ToList());
            AddOn addOn;
            string viewName = args[0];
            switch (args[0])
            {
                case "PhotoLayoutPrint":
                    FuncUnit.PhotoLayoutPrint.Main.AddOnMain photoLayout = new FuncUnit.PhotoLayoutPrint.Main.AddOnMain();
                    addOn = new AddOn(photoLayout.Initialize, photoLayout.CreateView, photoLayout.Uninitialize);
                    break;
                case "StickerPrint":
                    FuncUnit.StickerPrint.Main.AddOnMain sticker = new FuncUnit.StickerPrint.Main.AddOnMain();
                    addOn = new AddOn(sticker.Initialize, sticker.CreateView, sticker.Uninitialize);
                    break;
                default:
                    Console.Error.WriteLine("unknown unit: " + args[0]);
                    return 2;
            }

            Window window = new Window { Title = "VeinAppHost - " + args[0], Width = 1024, Height = 720 };
            application.MainWindow = window;
            uint result = addOn.Initialize(controller);
            if (!VAResultCode.IsSuccess(result))
            {
                Console.Error.WriteLine("Initialize failed: 0x" + result.ToString("X8"));
                return 1;
            }
            Dictionary<AddOnViewType, object> views;
            result = addOn.CreateView(window, viewName, out views);
            if (!VAResultCode.IsSuccess(result))
            {
                Console.Error.WriteLine("CreateView failed: 0x" + result.ToString("X8"));
                addOn.Uninitialize();
                return 1;
            }
            window.Content = Layout(views);
            window.Closed += (sender, e) => addOn.Uninitialize();
            return application.Run(window);
        }

        /// <summary>
        /// Places the views: menus on top, the main view in the middle, the others below.
        /// </summary>
        private static UIElement Layout(Dictionary<AddOnViewType, object> views)
        {
            DockPanel panel = new DockPanel();
            foreach (KeyValuePair<AddOnViewType, object> view in views.OrderBy(pair => pair.Key == AddOnViewType.MainView))
            {
                ContentControl control = new ContentControl { Content = view.Value };
                if (view.Key != AddOnViewType.MainView)
                {
                    DockPanel.SetDock(control, view.Key == AddOnViewType.Menu || view.Key == AddOnViewType.FileMenu ? Dock.Top : Dock.Bottom);
                }
                panel.Children.Add(control);
            }
            return panel;
        }
    }
}
