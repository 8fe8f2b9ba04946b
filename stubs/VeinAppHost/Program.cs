// Stand-in for the host program: "VeinAppHost <unit> [arguments]" creates the unit's add-on main
// class, calls Initialize and CreateView, shows the returned views in one window and calls
// Uninitialize when the window closes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.AddOn.Defines;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;

namespace Selnevel.VeinApp.Host
{
    /// <summary>
    /// Creates the views of an add-on.
    /// </summary>
    public delegate uint CreateViewHandler(Window owner, string viewName, out Dictionary<AddOnViewType, object> viewDictionary);

    /// <summary>
    /// Creates the detail view of an add-on.
    /// </summary>
    public delegate uint CreateDetailViewHandler(Window owner, out Dictionary<AddOnViewType, object> viewDictionary);

    /// <summary>
    /// Renames a tree node of an add-on.
    /// </summary>
    public delegate bool RenameChildHandler(string viewName, string inputCaption, out string definitionCaption);

    /// <summary>
    /// The entry points of an add-on main class; the view changes are optional.
    /// </summary>
    public class AddOn
    {
        /// <summary>
        /// The add-on's name, as the tree and the requests name it.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The views of the add-on, as tree nodes.
        /// </summary>
        public string[] ViewNames { get; set; }

        /// <summary>
        /// Initialize(IBaseUnitController).
        /// </summary>
        public Func<IBaseUnitController, uint> Initialize { get; set; }

        /// <summary>
        /// CreateView(owner, viewName, out views).
        /// </summary>
        public CreateViewHandler CreateView { get; set; }

        /// <summary>
        /// Uninitialize().
        /// </summary>
        public Func<uint> Uninitialize { get; set; }

        /// <summary>
        /// PreProcess(previousAddOn, previousView, view), or null.
        /// </summary>
        public Func<string, string, string, uint> PreProcess { get; set; }

        /// <summary>
        /// Enter(previousAddOn, previousView, view), or null.
        /// </summary>
        public Func<string, string, string, uint> Enter { get; set; }

        /// <summary>
        /// Leave(view, nextAddOn, nextView), or null.
        /// </summary>
        public Func<string, string, string, uint> Leave { get; set; }

        /// <summary>
        /// Runs the command line, or null.
        /// </summary>
        public Func<CommandAnalyzer, uint> ExecuteCommandLine { get; set; }

        /// <summary>
        /// DestroyView(view), called after Leave, or null.
        /// </summary>
        public Func<string, uint> DestroyView { get; set; }

        /// <summary>
        /// CreateDetailView(owner, out views), or null.
        /// </summary>
        public CreateDetailViewHandler CreateDetailView { get; set; }

        /// <summary>
        /// DestroyDetailView(), or null.
        /// </summary>
        public Func<uint> DestroyDetailView { get; set; }

        /// <summary>
        /// The child nodes of a tree node (ViewName, NodeId, Caption), or null.
        /// </summary>
        public Func<Dictionary<string, object>, IList<Dictionary<string, object>>> GetChildren { get; set; }

        /// <summary>
        /// Renames a child node, or null.
        /// </summary>
        public RenameChildHandler RenameChild { get; set; }

        /// <summary>
        /// Deletes a child node, or null.
        /// </summary>
        public Func<string, bool> DeleteChild { get; set; }

        /// <summary>
        /// CanExecuteDrop(target view, source add-on, source view, keys, data, allowed), or null.
        /// </summary>
        public Func<string, string, string, DragDropKeyStates, IDataObject, DragDropEffects, DragDropEffects> CanExecuteDrop { get; set; }

        /// <summary>
        /// ExecuteDrop(target view, source add-on, source view, data, effect), or null.
        /// </summary>
        public Func<string, string, string, IDataObject, DragDropEffects, bool> ExecuteDrop { get; set; }

        /// <summary>
        /// Carries out a request sent to the add-on by name; false when it has no such action.
        /// </summary>
        public Func<RequestParam, bool> Answer { get; set; }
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
            AddOn addOn = args.Length == 0 ? null : CreateAddOn(args[0]);
            if (addOn == null)
            {
                Console.Error.WriteLine("usage: VeinAppHost PhotoLayoutPrint|StickerPrint [photo ...]");
                Console.Error.WriteLine("       VeinAppHost MovieCapture <movie>");
                Console.Error.WriteLine("       VeinAppHost PremiumMaterial [MaterialBrowserView|MaterialManagerView] [-f option -d file]");
                Console.Error.WriteLine("       VeinAppHost Person [RegisteredPersonGroup[/id]|UnregisteredPerson|ExclusionPerson] [photo ...]");
                return 2;
            }
            // The host hands its units full paths.
            List<string> rest = args.Skip(1).Select(arg => System.IO.File.Exists(arg) ? System.IO.Path.GetFullPath(arg) : arg).ToList();
            string viewName = addOn.ViewNames.Contains((rest.FirstOrDefault() ?? string.Empty).Split('/')[0]) ? rest[0] : addOn.ViewNames[0];
            rest.Remove(viewName);

            Application application = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/VeinAppHost;component/HostResources.xaml") });
            HostWindow window = new HostWindow(addOn, rest);
            application.MainWindow = window;
            uint result = addOn.Initialize(window.Controller);
            if (!VAResultCode.IsSuccess(result))
            {
                Console.Error.WriteLine("Initialize failed: 0x" + result.ToString("X8"));
                return 1;
            }
            window.Closed += (sender, e) => addOn.Uninitialize();
            EventHandler start = null;
            start = (sender, e) =>
            {
                // Views are created once the window is on screen, so add-on dialogs have an owner.
                window.ContentRendered -= start;
                window.ShowView(viewName);
                if (addOn.Name == "Person")
                {
                    // The face engine stand-in registers the photos named, each a face of its own unnamed cluster.
                    Helper.DBHelper.CasperHelper.RegisterInBackground(rest);
                }
                if (addOn.ExecuteCommandLine != null && rest.Contains("-f"))
                {
                    addOn.ExecuteCommandLine(new CommandAnalyzer(rest));
                }
            };
            window.ContentRendered += start;
            return application.Run(window);
        }

        /// <summary>
        /// Creates the add-on main class of a unit.
        /// </summary>
        private static AddOn CreateAddOn(string unit)
        {
            switch (unit)
            {
                case "PhotoLayoutPrint":
                    FuncUnit.PhotoLayoutPrint.Main.AddOnMain photoLayout = new FuncUnit.PhotoLayoutPrint.Main.AddOnMain();
                    return new AddOn { Name = unit, ViewNames = new[] { unit }, Initialize = photoLayout.Initialize, CreateView = photoLayout.CreateView, Uninitialize = photoLayout.Uninitialize };
                case "StickerPrint":
                    FuncUnit.StickerPrint.Main.AddOnMain sticker = new FuncUnit.StickerPrint.Main.AddOnMain();
                    return new AddOn { Name = unit, ViewNames = new[] { unit }, Initialize = sticker.Initialize, CreateView = sticker.CreateView, Uninitialize = sticker.Uninitialize };
                case "MovieCapture":
                    FuncUnit.MovieCapture.Main.AddOnMain movie = new FuncUnit.MovieCapture.Main.AddOnMain();
                    return new AddOn { Name = unit, ViewNames = new[] { unit }, Initialize = movie.Initialize, CreateView = movie.CreateView, Uninitialize = movie.Uninitialize, Leave = movie.Leave };
                case "PremiumMaterial":
                    FuncUnit.PremiumMaterial.Main.AddOnMain premium = new FuncUnit.PremiumMaterial.Main.AddOnMain();
                    return new AddOn
                    {
                        Name = unit,
                        ViewNames = new[] { "MaterialBrowserView", "MaterialManagerView" },
                        Initialize = premium.Initialize,
                        CreateView = premium.CreateView,
                        Uninitialize = premium.Uninitialize,
                        PreProcess = premium.PreProcess,
                        Enter = premium.Enter,
                        Leave = premium.Leave,
                        ExecuteCommandLine = premium.ExecuteCommandLine,
                    };
                case "Person":
                    FuncUnit.Person.Main.PersonAddOnMain person = new FuncUnit.Person.Main.PersonAddOnMain();
                    Helper.DBHelper.CasperHelper.DatabaseEvent += person.DatabaseEventNotify;
                    return new AddOn
                    {
                        Name = unit,
                        ViewNames = new[] { "RegisteredPersonGroup", "UnregisteredPerson", "ExclusionPerson" },
                        Initialize = person.Initialize,
                        CreateView = person.CreateView,
                        Uninitialize = person.Uninitialize,
                        Enter = person.Enter,
                        Leave = person.Leave,
                        DestroyView = person.DestroyView,
                        CreateDetailView = person.CreateDetailView,
                        DestroyDetailView = person.DestroyDetailView,
                        GetChildren = person.GetChildren,
                        RenameChild = (string view, string caption, out string result) =>
                        {
                            result = caption;
                            return person.CanRenameChild(view) && person.RenameChild(view, caption, out result);
                        },
                        DeleteChild = view => person.CanDeleteChild(view) && person.DeleteChild(view),
                        CanExecuteDrop = person.CanExecuteDrop,
                        ExecuteDrop = (target, sourceAddOn, sourceView, data, effect) =>
                        {
                            person.PrepareDrop(false);
                            return person.ExecuteDrop(target, sourceAddOn, sourceView, data, effect);
                        },
                        Answer = param => AnswerPerson(person, param),
                    };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Hands the gestures that the person unit sends to itself back to its main class.
        /// </summary>
        private static bool AnswerPerson(FuncUnit.Person.Main.PersonAddOnMain person, RequestParam param)
        {
            if (!(param.InParams[0].Item2 is FuncUnit.Person.Main.Common.Constants.PersonGestures))
            {
                return false;
            }
            FuncUnit.Person.Main.Common.Constants.PersonGestures gesture = (FuncUnit.Person.Main.Common.Constants.PersonGestures)param.InParams[0].Item2;
            string sender = (string)param.InParams[1].Item2;
            switch (param.ActionName)
            {
                case "ExecuteGesture":
                    person.ExecuteGesture(gesture, sender);
                    return true;
                case "JudgeGesture":
                    param.OutParam = person.JudgeGesture(gesture, sender);
                    return true;
                default:
                    return false;
            }
        }
    }
}
