// Stand-in for the host's edit framework (CommonEdit): what an edit view learns of its add-on.
using Selnevel.VeinApp.Common.AddOn;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit
{
    /// <summary>
    /// Gives an edit view access to its add-on main class.
    /// </summary>
    public interface IAddOnMainAccessor
    {
        /// <summary>
        /// The host controller handed to the add-on.
        /// </summary>
        IBaseUnitController BaseUnitController { get; }
    }
}
