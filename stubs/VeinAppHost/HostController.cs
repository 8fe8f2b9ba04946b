// Stand-in for the host program's base-unit controller: answers the requests of an add-on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selnevel.VeinApp.Common.AddOn;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.DataModel;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Interface;

namespace Selnevel.VeinApp.Host
{
    /// <summary>
    /// A node of the navigation tree.
    /// </summary>
    public class TreeItem : ITreeItemInfo
    {
        /// <summary>
        /// The add-on.
        /// </summary>
        public string FunctionId { get; set; }

        /// <summary>
        /// The view.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// The text of the node.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// The nodes below this one.
        /// </summary>
        public List<TreeItem> Children { get; } = new List<TreeItem>();

        /// <summary>
        /// The node below this one with an item id; null when there is none.
        /// </summary>
        public ITreeItemInfo GetTreeItemFromChildren(string itemId)
        {
            return this.Children.FirstOrDefault(child => child.ItemId == itemId);
        }
    }

    /// <summary>
    /// Answers the requests that the add-ons send to the host.
    /// </summary>
    public class HostController : IBaseUnitController
    {
        /// <summary>
        /// The host window.
        /// </summary>
        private readonly HostWindow window;

        /// <summary>
        /// The add-on.
        /// </summary>
        private readonly AddOn addOn;

        /// <summary>
        /// The command-line arguments after the unit and view; the photos of an edit unit.
        /// </summary>
        private readonly IList<string> arguments;

        /// <summary>
        /// Creates the controller of a window.
        /// </summary>
        public HostController(HostWindow window, AddOn addOn, IList<string> arguments)
        {
            this.window = window;
            this.addOn = addOn;
            this.arguments = arguments;
        }

        /// <summary>
        /// The host's shared data model.
        /// </summary>
        public ApplicationCurrentDataModel DataModel { get; } = new ApplicationCurrentDataModel();

        /// <summary>
        /// Carries out a request.
        /// </summary>
        public uint RequestProcess(RequestParam param)
        {
            object input = param.InParams == null || param.InParams.Count == 0 ? null : param.InParams[0].Item2;
            if (param.TargetName == this.addOn.Name && this.addOn.Answer != null)
            {
                return this.addOn.Answer(param) ? Success() : Error();
            }
            switch (param.ActionName)
            {
                case "GetSelectedImages":
                    param.OutParam = this.arguments.Where(arg => !arg.StartsWith("-", StringComparison.Ordinal)).ToList();
                    break;
                case "GetCurrentDataModel":
                    param.OutParam = this.DataModel;
                    break;
                case "GetTreeRootItems":
                    param.OutParam = this.window.TreeItems.Cast<ITreeItemInfo>().ToList();
                    break;
                case "CreateTreeNode":
                case "UpdateTreeNode":
                case "StartProgressAnimation":
                case "EndProgressAnimation":
                    this.window.RefreshTree(null, null);
                    break;
                case "ChangeTopNodeName":
                    this.window.RefreshTree((string)param.InParams[1].Item2, (string)param.InParams[2].Item2);
                    break;
                case "ChangeDetailView":
                    param.OutParam = this.window.ShowDetailView(true) ? Success() : Error();
                    break;
                case "UndoDetailView":
                    param.OutParam = this.window.ShowDetailView(false) ? Success() : Error();
                    break;
                case "GetCurrentMainWindow":
                    param.OutParam = this.window;
                    break;
                case "ShowMessageBox":
                    param.OutParam = MessageBox.Show(this.window, (string)input, this.addOn.Name, (MessageBoxButton)param.InParams[1].Item2, (MessageBoxImage)param.InParams[2].Item2, (MessageBoxResult)param.InParams[3].Item2);
                    break;
                case "ShowFiles":
                    // Opening a folder view belongs to another unit: the shell shows the folder.
                    System.Diagnostics.Process.Start((string)input);
                    param.OutParam = true;
                    break;
                case "GetButtonItemDictionaries":
                    // The host's action buttons open other units, which are not here.
                    param.OutParam = new List<Dictionary<string, object>>();
                    break;
                case "DisplayView":
                    param.OutParam = this.window.ShowView((string)param.InParams[1].Item2) ? Success() : Error();
                    break;
                case "SetDisplayMode":
                    break;
                case "ShowGrayLightDarkTextInterruptPanel":
                case "HideInterruptPanel":
                    this.window.ShowInterruptPanel(param.ActionName != "HideInterruptPanel");
                    break;
                case "ShowDialog":
                    param.OutParam = ((DialogViewModel)input).ShowDialog(this.window);
                    break;
                case "ShowFilePrintDialog":
                    Printer.PrintFiles((IList<string>)input);
                    break;
                case "CreateProject":
                case "DeleteProjects":
                    // The add-on named by TargetName is not loaded here: it has no projects.
                    param.OutParam = Success();
                    break;
                default:
                    return Error();
            }
            return Success();
        }

        /// <summary>
        /// A success code.
        /// </summary>
        private static uint Success()
        {
            return VAResultCode.Success(VAResultCode.Module.BaseUnit);
        }

        /// <summary>
        /// An error code.
        /// </summary>
        private static uint Error()
        {
            return VAResultCode.Error(VAResultCode.Module.BaseUnit, VAResultCode.Result.Failure);
        }
    }
}
