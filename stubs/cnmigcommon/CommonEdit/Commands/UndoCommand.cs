// Stand-in for the host's edit framework (CommonEdit): undo and redo commands.
using System;

namespace Selnevel.VeinApp.FuncUnit.CommonEdit.Commands
{
    /// <summary>
    /// A step on the undo stack; the host runs its delegates with Number as key.
    /// </summary>
    public class UndoCommand
    {
        /// <summary>
        /// Undoes the step.
        /// </summary>
        public Action<int> UndoExecuteMethod { get; set; }

        /// <summary>
        /// Frees the step's data when the step is dropped.
        /// </summary>
        public Action<int> PostProcessExecuteMethod { get; set; }

        /// <summary>
        /// The step's number.
        /// </summary>
        public int Number { get; set; }
    }

    /// <summary>
    /// A step on the redo stack; the host runs its delegates with Number as key.
    /// </summary>
    public class RedoCommand
    {
        /// <summary>
        /// Redoes the step.
        /// </summary>
        public Action<int> RedoExecuteMethod { get; set; }

        /// <summary>
        /// Frees the step's data when the step is dropped.
        /// </summary>
        public Action<int> DeleteDataExecuteMethod { get; set; }

        /// <summary>
        /// The step's number.
        /// </summary>
        public int Number { get; set; }
    }
}
