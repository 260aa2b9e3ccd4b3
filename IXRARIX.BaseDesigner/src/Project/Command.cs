using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System.Collections.Generic;

namespace IXRARIX.BaseDesigner.Project
{
    /// <summary>
    /// A command collects input step by step through OperationInput, applies it with Execute, and
    /// reverses it with Undo.
    /// </summary>
    public abstract class Command
    {
        public int ID;
        public Entity[] Ents;

        /// <summary>
        /// Keeps track of where we left off in the list of steps to complete
        /// </summary>
        internal int lastOperation = 0;
        /// <summary>
        /// List of points to select in order (almost always, lastOperationComplete+1) to complete command
        /// </summary>
        public Operation[] StepsToComplete;

        public abstract void Execute();
        public abstract void Undo();
        public abstract void OperationInput(object source, Operation op);
        public abstract void Cancel();
    }

    public class Command2
    {
        public Command2()
        {
        }
    }
}
