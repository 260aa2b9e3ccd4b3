/*
 * One step of a command: the input it expects, the hint shown for it, and fields that hold the
 * user's answer.
 */
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Project
{
    public class Operation
    {
        public OperationType Step;
        public OperationInputType ConsoleType;
        public string ConsoleHint;
        public bool Complete;
        public Entity[] selected;
        public Vector3 location;
        public double value;

        public Operation(OperationType step, OperationInputType type, string hint)
        {
            this.Step = step;
            this.ConsoleType = type;
            this.ConsoleHint = hint;
        }
    }
}
