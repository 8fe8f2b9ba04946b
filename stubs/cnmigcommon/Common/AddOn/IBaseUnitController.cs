// Stand-in for the host's add-on interfaces: what an add-on receives from the base unit.
using System;
using System.Collections.Generic;

namespace Selnevel.VeinApp.Common.AddOn
{
    /// <summary>
    /// The host's base-unit controller that is handed to every add-on.
    /// </summary>
    public interface IBaseUnitController
    {
        /// <summary>
        /// Asks the host to carry out an action.
        /// </summary>
        /// <param name="param">The action, its inputs and, after the call, its output.</param>
        /// <returns>A VAResultCode.</returns>
        uint RequestProcess(RequestParam param);
    }

    /// <summary>
    /// One request from an add-on to the host.
    /// </summary>
    public class RequestParam
    {
        /// <summary>
        /// The unit or add-on that should carry out the action; empty for the host itself.
        /// </summary>
        public string TargetName { get; set; }

        /// <summary>
        /// The action.
        /// </summary>
        public string ActionName { get; set; }

        /// <summary>
        /// The inputs, each with its type.
        /// </summary>
        public List<Tuple<Type, object>> InParams { get; set; }

        /// <summary>
        /// The output that the host hands back.
        /// </summary>
        public object OutParam { get; set; }
    }
}
