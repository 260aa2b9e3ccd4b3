using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner
{
    /// <summary>
    /// Takes the two snapshots of one change: CreateUndo before the change, CreateRedo after it,
    /// each through the designer's CreateMemento. The designer's UndoController commits the pair.
    /// </summary>
    public class UndoRedo
    {
        readonly BaseDesigner designer;
        Memento before;
        Memento after;

        public UndoRedo(BaseDesigner designer)
        {
            this.designer = designer;
        }

        public bool BeforeSet => before != null;
        public bool AfterSet => after != null;

        public Memento GetBefore => before;
        public Memento GetAfter => after;

        public Memento CreateUndo(IEnumerable<Entity> ents = null) => CreateUndo(designer, ents);

        /// <summary>
        /// Snapshot of the state before the change, taken by the given designer.
        /// </summary>
        public Memento CreateUndo(BaseDesigner designer, IEnumerable<Entity> ents)
        {
            before = Snapshot(designer, ents);
            return before;
        }

        public Memento CreateRedo(IEnumerable<Entity> ents = null) => CreateRedo(designer, ents);

        /// <summary>
        /// Snapshot of the state after the change, taken by the given designer.
        /// </summary>
        public Memento CreateRedo(BaseDesigner designer, IEnumerable<Entity> ents)
        {
            after = Snapshot(designer, ents);
            return after;
        }

        public void ForgetBefore() { before = null; }
        public void ForgetAfter() { after = null; }

        static Memento Snapshot(BaseDesigner designer, IEnumerable<Entity> ents)
        {
            List<Entity> list = ents?.ToList();
            return designer != null ? designer.CreateMemento(list) : new Memento(list, null, false);
        }
    }
}
