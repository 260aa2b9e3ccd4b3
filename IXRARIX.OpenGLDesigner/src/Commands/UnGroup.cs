/*
 * Breaks apart groups among the entities the user picks, using the same selection flow as the
 * Group command, and also expands symbol-group product inserts into their member entities. For
 * each selected ProductInsert whose product is a symbol group, for which IsDCHub is false, and
 * which has draw data for this designer and insert, the group's entities are copied to the
 * insert's base point and the insert is erased. UpdateForCommandInfo merges the before and after
 * states of all those copies and erases into the single undo and redo pair that Execute records.
 * This covers every designer touched and their connection nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using static IXRARIX.BaseDesigner.Commands.Shortcut;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using IXRARIX.ProductSelection;


namespace IXRARIX.OpenGLDesigner.Commands
{
    public class UnGroup : baseOpenGLCommand
    {
        private SelectionStep pick;
        private RepeatStep repeat;
        public bool SetProperties = true;        

        public UnGroup(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 3;
            _name = "Ungroup";
            _shortcutKey = "g";
            // Shares the key g with Group; the ALT modifier is what tells the two apart.
            _shortCutKeyModifier = KeyboardModifiers.ALT;
            StatusBarName = "UNGROUP";
            showEndButton = true;

            DefineSteps();
        }

        private void DefineSteps()
        {
            pick = new SelectionStep(this, StatusTypes.RegularInput, string.Format("{0} - Left-click to select objects", StatusBarName), "Select");
            repeat = new RepeatStep(pick, this, StatusTypes.RegularInput, string.Format("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "GetBasepoint", 1);
            steps = new List<OperationStep>() { pick, repeat };
        }


        /// <summary>
        /// Same highlight refresh as Group: the designer's selection is de-duplicated, while
        /// selectedEntities keeps any repeats.
        /// </summary>
        protected override void StepCompleted()
        {
            //Different than many commands because this uses whole entities, not entity vertices
            IEnumerable<Entity> filteredList = selectedEntities.Distinct();
            OGdesigner.SelectedClear();
            OGdesigner.SelectedAdd(filteredList.ToArray());

            OGdesigner.Draw();

            pick.windowSelection = false;
            pick.hint = repeat.hint = string.Format("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectedEntities.Count(), StatusBarName);
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            else
                return base.HandleMouseUp(e);

            return false;
        }

        public override void Start()
        {
            // A selection made before Start is ungrouped at once, without beginning any steps.
            if (selectionCount > 0)
            {
                Execute();
                return;
            }
            RaiseCommandStatusChanged(StatusTypes.Normal, string.Format("{1} - {0} object(s) selected, Right-click to Erase", selectionCount, StatusBarName));
            OGdesigner.SelectedClear();
            currentStep = pick;
            StepCompleted();
            currentStep.Begin();
            pick.hint = repeat.hint = string.Format("{1} - {0} object(s) selected, Right-click to Erase", selectedEntities.Count(), StatusBarName);
        }

        public override void Cancel()
        {
            selectedEntities.Clear();
            OGdesigner.SelectedClear();
            OGdesigner.Draw();
        
            base.Cancel();
        }

        public override bool Execute()
        {
            try
            {
                if (selectedEntities != null)
                {
                    // The undo memento is kept so that its entity, other-designer and node lists
                    // can be filled in after the copies and erases below have run.
                    Memento mementoBefore = undoRedo.CreateUndo(null);
                    designer.EntManager.BreakGroup(selectedEntities.ToArray());

                    // This is a set of value tuples, so entries whose four components are all
                    // equal are stored once.
                    HashSet<(ProductInsert pi, Product p, BaseDesigner.Project.SymbolGroup sym, BaseDesignerData data)> productBlockToDataIds = new HashSet<(ProductInsert pi, Product p, BaseDesigner.Project.SymbolGroup sym, BaseDesignerData data)>();
                    foreach(Entity e in selectedEntities)
                    {
                        if(e is ProductInsert pi)
                        {
                            Product p = Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID);

                            // Only symbol-group products reach expansion. IsDCHub products,
                            // unknown products, missing groups, and inserts without draw data or
                            // an entity manager are left to BreakGroup alone.
                            if(p != null && p.IsSymbolGroup)
                            {
                                if (!p.IsDCHub())
                                {
                                    BaseDesigner.Project.SymbolGroup sym = Project.Project.Instance.SymGroupManager.GetGroup(p.ID);
                                    if (sym != null)
                                    {

                                        BaseDesignerData drawData = sym.GetDrawDataForInsert(designer.DesignerID, pi.ID);

                                        if (drawData != null && drawData.EntMgr != null)
                                        {
                                            productBlockToDataIds.Add((pi, p, sym, drawData));
                                        }
                                    }
                                }
                                
                            }
                        }
                    }


                    // These are keyed by designer ID. The first two gather entity states to
                    // restore on undo and to apply on redo; the node sets do the same for
                    // connection nodes.
                    Dictionary<int, HashSet<Entity>> mementoPremade = new Dictionary<int, HashSet<Entity>>();
                    Dictionary<int, HashSet<Entity>> mementoReversePremade = new Dictionary<int, HashSet<Entity>>();

                    HashSet<ConnectionNode> mementoNodes = new HashSet<ConnectionNode>();
                    HashSet<ConnectionNode> mementoReverseNodes = new HashSet<ConnectionNode>();
                    //ProductInserts need to be put where they are in the symbol group.    
                    foreach ((ProductInsert pi, Product p, BaseDesigner.Project.SymbolGroup sym, BaseDesignerData data) pb in productBlockToDataIds)
                    {
                        ProductInsert pi = pb.pi;
                        BaseDesignerData data = pb.data;
                        Entity[] ents = data.EntMgr.GetAllEntities();
                        int prevID = data.ID;
                        int desID = designer.DesignerID;

                        // Copies the group's entities from their own data ID into this designer,
                        // offset by the insert's base point with Z forced to 0. An insert at (10,
                        // 5, 3) yields an offset of (10, 5, 0).
                        CommandExecutionInfo info = Copy.QuickCopy3(ents, prevID, desID, new Vector3(pi.Basepoint.X, pi.Basepoint.Y, 0), false, false);

                        // When the copy returns null, the insert is neither erased nor recorded.
                        if (info != null)
                        {
                            OGdesigner.SceneAdd(info.After.Ents, true);
                            UpdateForCommandInfo(info, designer.DesignerID, ref mementoPremade, ref mementoReversePremade, ref mementoNodes, ref mementoReverseNodes);

                            // A temporary Erase with WriteUndo off, so it adds no undo entry of
                            // its own; its status messages are sent to the designer's handler.
                            Erase erase = new Erase(OGdesigner);
                            erase.WriteUndo = false;
                            erase.OnCommandStatusChanged += new CommandStatusChangedHandler(designer.CurrentCommand_OnCommandStatusChanged);
                            // The erase is made current only for QuickErase2, and this command is
                            // made current again straight after.
                            OGdesigner.SetCurrentCommand(erase);

                            CommandExecutionInfo eraseInfo = erase.QuickErase2(new Entity[] { pi }, true);

                            OGdesigner.SetCurrentCommand(this);

                            // The erase's states are merged after the copy's. For an entity
                            // touched by both, the undo side keeps the copy's earlier state and
                            // the redo side keeps the erase's later one.
                            UpdateForCommandInfo(eraseInfo, designer.DesignerID, ref mementoPremade, ref mementoReversePremade, ref mementoNodes, ref mementoReverseNodes);
                        }
                    }

                    // States for this designer go into the memento's own entity list; every other
                    // designer ID goes into OtherDesignUndo under its own key.
                    if (mementoPremade.ContainsKey(designer.DesignerID))
                    {
                        mementoBefore.Ents = mementoPremade[designer.DesignerID].ToArray();
                    }


                    foreach (int id in mementoPremade.Keys)
                    {
                        if (id != designer.DesignerID)
                        {
                            if (mementoBefore.OtherDesignUndo == null)
                                mementoBefore.OtherDesignUndo = new Dictionary<int, IList<Entity>>();

                            mementoBefore.OtherDesignUndo.Add(id, mementoPremade[id].ToList());
                        }
                    }

                    // Set even when no nodes were gathered, in which case it is an empty array.
                    mementoBefore.Nodes = mementoNodes.ToArray();


                    Memento mementoAfter = null;

                    // Redo gets this designer's after-states when any were gathered, otherwise
                    // null. Other designers' after-states are attached below.
                    if (mementoReversePremade.ContainsKey(designer.DesignerID))
                    {
                        mementoAfter = undoRedo.CreateRedo(mementoReversePremade[designer.DesignerID]);
                    }
                    else
                    {
                        mementoAfter = undoRedo.CreateRedo(null);
                    }

                    foreach (int id in mementoReversePremade.Keys)
                    {
                        if (id != designer.DesignerID)
                        {
                            if (mementoAfter.OtherDesignUndo == null)
                            {
                                mementoAfter.OtherDesignUndo = new Dictionary<int, IList<Entity>>();
                            }

                            mementoAfter.OtherDesignUndo.Add(id, mementoReversePremade[id].ToList());
                        }
                    }

                    mementoAfter.Nodes = mementoReverseNodes.ToArray();

                    CreateUndoItem(null);
                    RaiseCommandStatusChanged(StatusTypes.ClickInput, string.Format("{1} - {0}", selectionCount, StatusBarName));
                }
                // True is also returned when selectedEntities is null and nothing was done.
                return true;
            }
            catch (Exception e)
            {
                // Any exception reports an error, cancels the command (which clears the selection)
                // and returns false.
                designer.UI.HandleError("Unable to execute erase", e, "Execute");
                Cancel();
                return false;
            }
        }

        /// <summary>
        /// Merges one command's before and after states into the running collections. Before-side
        /// entries keep the first state seen for an ID, so undo restores the state from before the
        /// earliest change. After-side entries replace any earlier one with the same ID, so redo
        /// applies the latest state. Entities from Before.Ents and After.Ents are filed under
        /// drawID, and those from OtherDesignUndo under their own designer IDs.
        /// </summary>
        private void UpdateForCommandInfo(CommandExecutionInfo info, int drawID, ref Dictionary<int, HashSet<Entity>> beforeEnts, ref Dictionary<int, HashSet<Entity>> afterEnts, ref HashSet<ConnectionNode> beforeNodes, ref HashSet<ConnectionNode> afterNodes)
        {
            Entity[] _tempEnts;
            if (info.Before.Ents != null)
            {
                _tempEnts = info.Before.Ents;
                foreach (Entity ent in _tempEnts)
                {
                    if (!beforeEnts.ContainsKey(drawID))
                        beforeEnts.Add(drawID, new HashSet<Entity>());

                    //Make sure same id not already added
                    if (beforeEnts[drawID].FirstOrDefault(x => x.ID == ent.ID) == null)
                        beforeEnts[drawID].Add(ent);
                }
            }

            if (info.Before.OtherDesignUndo != null)
            {
                foreach (int id in info.Before.OtherDesignUndo.Keys)
                {
                    foreach (Entity otherEnt in info.Before.OtherDesignUndo[id])
                    {
                        if (!beforeEnts.ContainsKey(id))
                            beforeEnts.Add(id, new HashSet<Entity>());

                        //Make sure same id not already added
                        if (beforeEnts[id].FirstOrDefault(x => ((Entity)x).ID == otherEnt.ID) == null)
                            beforeEnts[id].Add(otherEnt);
                    }
                }
            }


            if (info.Before.Nodes != null)
            {
                foreach (ConnectionNode node in info.Before.Nodes)
                {
                    if (beforeNodes.FirstOrDefault(x => x.ID == node.ID) == null)
                        beforeNodes.Add(node);
                }
            }

            if (info.After.Ents != null)
            {
                _tempEnts = info.After.Ents;
                foreach (Entity ent in _tempEnts)
                {
                    if (!afterEnts.ContainsKey(drawID))
                        afterEnts.Add(drawID, new HashSet<Entity>());

                    // When no entry has this ID, FirstOrDefault gives null and Remove changes
                    // nothing, so the new state is simply added.
                    afterEnts[drawID].Remove(afterEnts[drawID].FirstOrDefault(x => x.ID == ent.ID));
                    afterEnts[drawID].Add(ent);
                }
            }


            if (info.After.OtherDesignUndo != null)
            {
                foreach (int id in info.After.OtherDesignUndo.Keys)
                {
                    foreach (Entity otherEnt in info.After.OtherDesignUndo[id])
                    {
                        if (!afterEnts.ContainsKey(id))
                            afterEnts.Add(id, new HashSet<Entity>());

                        afterEnts[id].Remove(afterEnts[id].FirstOrDefault(x => x.ID == otherEnt.ID));
                        afterEnts[id].Add(otherEnt);
                    }
                }
            }


            if (info.After.Nodes != null)
            {
                foreach (ConnectionNode node in info.After.Nodes)
                {
                    // Nodes follow the same rule: the last state recorded for an ID wins.
                    afterNodes.Remove(afterNodes.FirstOrDefault(x => x.ID == node.ID));
                    afterNodes.Add(node);
                }
            }
        }
    }
}
