using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner
{
    /// <summary>
    /// One committed change: the states before and after it, for one design.
    /// </summary>
    public class UndoItem
    {
        public string Message;
        public int DesignerID;
        public Memento Before;
        public Memento After;
    }

    /// <summary>
    /// A designer's undo history. A designer shows one design at a time, so the undo and redo
    /// lists are kept per design ID; undo and redo act on the design the designer shows.
    /// Applying an item goes through the designer's ApplyMemento.
    /// </summary>
    public class UndoController
    {
        protected readonly BaseDesigner designer;
        readonly int maxLevels;
        readonly Dictionary<int, List<UndoItem>> undos = new Dictionary<int, List<UndoItem>>();
        readonly Dictionary<int, List<UndoItem>> redos = new Dictionary<int, List<UndoItem>>();

        /// <summary>
        /// Set by ApplyMemento when the snapshot could not be applied; the history is then
        /// cleared once the apply returns.
        /// </summary>
        public bool ClearHistoryAfterApplyMemento { get; set; }

        public UndoController(BaseDesigner designer, int maxLevels)
        {
            this.designer = designer;
            this.maxLevels = maxLevels;
        }

        int CurrentID => designer != null ? designer.DesignerID : -1;

        static List<UndoItem> Get(Dictionary<int, List<UndoItem>> lists, int id)
        {
            if (!lists.TryGetValue(id, out var list))
                lists[id] = list = new List<UndoItem>();
            return list;
        }

        public bool CanUndo => Get(undos, CurrentID).Count > 0;
        public bool CanRedo => Get(redos, CurrentID).Count > 0;

        /// <summary>
        /// Records the change held by undo (both snapshots must be set) for the given design, or
        /// for the shown one when designerID is negative, and clears that design's redo list.
        /// The snapshots are taken out of undo, so it can record the next change.
        /// </summary>
        public void CommitUndoPoint(string message, UndoRedo undo, int designerID = -1)
        {
            if (undo == null || !undo.BeforeSet || !undo.AfterSet)
                return;

            Memento before = undo.GetBefore, after = undo.GetAfter;
            before.TrimUnchangedInfo(ref before, ref after);

            int id = designerID >= 0 ? designerID : CurrentID;
            var list = Get(undos, id);
            list.Add(new UndoItem { Message = message, DesignerID = id, Before = before, After = after });
            if (maxLevels > 0 && list.Count > maxLevels)
                list.RemoveRange(0, list.Count - maxLevels);
            Get(redos, id).Clear();

            undo.ForgetBefore();
            undo.ForgetAfter();
            MarkChanged();
            RaiseUndoStateChanged();
        }

        public void ApplyUndo()
        {
            var list = Get(undos, CurrentID);
            if (list.Count == 0)
                return;
            UndoItem item = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            Apply(item.Before, item.After);
            Get(redos, CurrentID).Add(item);
            AfterApply();
        }

        public void ApplyRedo()
        {
            var list = Get(redos, CurrentID);
            if (list.Count == 0)
                return;
            UndoItem item = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            Apply(item.After, item.Before);
            Get(undos, CurrentID).Add(item);
            AfterApply();
        }

        /// <summary>
        /// The applied snapshot's entities go live in the design, so the snapshot keeps copies
        /// for the next time it is applied.
        /// </summary>
        void Apply(Memento changeTo, Memento changeFrom)
        {
            Entity[] ents = Copy(changeTo.Ents)?.ToArray();
            Dictionary<int, IList<Entity>> others = changeTo.OtherDesignUndo?.ToDictionary(kv => kv.Key, kv => (IList<Entity>)Copy(kv.Value)?.ToList());
            designer?.ApplyMemento(changeTo, changeFrom);
            changeTo.Ents = ents;
            changeTo.OtherDesignUndo = others;
        }

        static IEnumerable<Entity> Copy(IEnumerable<Entity> ents) => ents?.Where(e => e != null).Select(e => e.DeepCopy());

        void AfterApply()
        {
            if (ClearHistoryAfterApplyMemento)
            {
                ClearHistoryAfterApplyMemento = false;
                ClearAllHistory();
            }
            MarkChanged();
            RaiseUndoStateChanged();
        }

        /// <summary>
        /// A committed, undone or redone change leaves the project unsaved: the flag is set, and
        /// the designer's UI passes it on to the window (its save prompt, autosave and caption).
        /// </summary>
        void MarkChanged()
        {
            IXRARIX.Project.Project.Instance.IsDirty = true;
            designer?.UI?.SetIsDirtyTrue();
        }

        /// <summary>
        /// Clears the history of the shown design.
        /// </summary>
        public void ClearHistory()
        {
            Get(undos, CurrentID).Clear();
            Get(redos, CurrentID).Clear();
            RaiseUndoStateChanged();
        }

        /// <summary>
        /// Clears the history of every design.
        /// </summary>
        public void ClearAllHistory()
        {
            undos.Clear();
            redos.Clear();
            RaiseUndoStateChanged();
        }

        public List<UndoItem> BackupUndos(int designerID) => new List<UndoItem>(Get(undos, designerID));
        public List<UndoItem> BackupRedos(int designerID) => new List<UndoItem>(Get(redos, designerID));

        /// <summary>
        /// Puts back a design's undo list as BackupUndos returned it.
        /// </summary>
        public void RestoreUndoBackup(int designerID, List<UndoItem> backup)
        {
            if (backup == null)
                return;
            undos[designerID] = new List<UndoItem>(backup);
            RaiseUndoStateChanged();
        }

        public void RestoreRedoBackup(int designerID, List<UndoItem> backup)
        {
            if (backup == null)
                return;
            redos[designerID] = new List<UndoItem>(backup);
            RaiseUndoStateChanged();
        }

        /// <summary>
        /// Shows whether undo and redo are possible, with the change each would act on.
        /// </summary>
        public virtual void RaiseUndoStateChanged()
        {
            if (designer?.UI == null)
                return;
            var u = Get(undos, CurrentID);
            var r = Get(redos, CurrentID);
            designer.UI.SetUndoUI(u.Count > 0, u.Count > 0 ? "Undo " + u[u.Count - 1].Message : "",
                r.Count > 0, r.Count > 0 ? "Redo " + r[r.Count - 1].Message : "");
        }
    }

    /// <summary>
    /// The history of a designer that runs commands: while the running command has undo steps
    /// of its own, the undo buttons are the command's.
    /// </summary>
    public class UndoCommandController : UndoController
    {
        public UndoCommandController(BaseDesigner designer, int maxLevels) : base(designer, maxLevels) { }

        public override void RaiseUndoStateChanged()
        {
            var cmd = designer?.currentCommand;
            if (cmd != null && (cmd.HasUndoableSteps || cmd.HasRedoableSteps))
                return;
            base.RaiseUndoStateChanged();
        }
    }
}
