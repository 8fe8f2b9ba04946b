using System;
using System.Runtime.InteropServices;

namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    /// <summary>
    /// The object that the catalogue page reaches as window.external. The page calls Script with
    /// a message and its parameters, both strings.
    /// </summary>
    [ComVisible(true)]
    public class HtmlScriptHost
    {
        /// <summary>
        /// Raised for every call from the page.
        /// </summary>
        public event EventHandler<ScriptEventArgs> ExecuteScriptEvent;

        /// <summary>
        /// Called by the page, for example Script("ExecuteDownload", "url0,url1").
        /// </summary>
        public void Script(string executeMessage, string parameters)
        {
            this.ExecuteScriptEvent?.Invoke(this, new ScriptEventArgs(executeMessage, parameters));
        }
    }

    /// <summary>
    /// A call from the catalogue page.
    /// </summary>
    public class ScriptEventArgs : EventArgs
    {
        /// <summary>
        /// A call with its message and parameters.
        /// </summary>
        public ScriptEventArgs(string executeMessage, string parameters)
        {
            this.ExecuteMessage = executeMessage;
            this.Parameters = parameters;
        }

        /// <summary>
        /// What the page asks for, such as "ExecuteDownload".
        /// </summary>
        public string ExecuteMessage { get; private set; }

        /// <summary>
        /// The parameters as the page sent them.
        /// </summary>
        public string Parameters { get; private set; }
    }
}
