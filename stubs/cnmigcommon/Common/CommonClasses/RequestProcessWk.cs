// Stand-in for the host's request helper and command-line analyzer.
using System;
using System.Collections.Generic;
using System.Linq;
using Selnevel.VeinApp.Common.AddOn;

namespace Selnevel.VeinApp.Common.CommonClasses
{
    /// <summary>
    /// Builds a RequestParam and sends it to the host.
    /// </summary>
    public class RequestProcessWk
    {
        /// <summary>
        /// The host controller.
        /// </summary>
        private readonly IBaseUnitController controller;

        /// <summary>
        /// The request.
        /// </summary>
        private readonly RequestParam param;

        /// <summary>
        /// A request to the host itself.
        /// </summary>
        public RequestProcessWk(IBaseUnitController controller, string command, params Tuple<Type, object>[] inParams)
            : this(controller, string.Empty, command, inParams)
        {
        }

        /// <summary>
        /// A request to a unit or add-on.
        /// </summary>
        public RequestProcessWk(IBaseUnitController controller, string unitName, string command, params Tuple<Type, object>[] inParams)
        {
            this.controller = controller;
            this.param = new RequestParam { TargetName = unitName, ActionName = command, InParams = inParams.ToList() };
        }

        /// <summary>
        /// The output of the request after Execute.
        /// </summary>
        public object OutParam
        {
            get { return this.param.OutParam; }
        }

        /// <summary>
        /// Sends the request; returns the host's result code.
        /// </summary>
        public uint Execute()
        {
            return this.controller.RequestProcess(this.param);
        }
    }

    /// <summary>
    /// The options of the command line that started the program: "-f value" gives OptionF,
    /// every other "-key value" goes into Options.
    /// </summary>
    public class CommandAnalyzer
    {
        /// <summary>
        /// Reads the options.
        /// </summary>
        public CommandAnalyzer(IList<string> args)
        {
            this.Options = new Dictionary<string, string>();
            for (int index = 0; index < args.Count; index++)
            {
                string value = index + 1 < args.Count ? args[index + 1] : null;
                if (args[index] == "-f")
                {
                    this.OptionF = value;
                    index++;
                }
                else if (args[index].StartsWith("-", StringComparison.Ordinal))
                {
                    this.Options[args[index]] = value;
                    index++;
                }
            }
        }

        /// <summary>
        /// The function to start.
        /// </summary>
        public string OptionF { get; private set; }

        /// <summary>
        /// The other options by key.
        /// </summary>
        public IDictionary<string, string> Options { get; private set; }
    }
}
