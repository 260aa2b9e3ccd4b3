using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IXRARIX.BaseDesigner.Project
{
    public class PhaseController : IOutlineLabelController
    {
        private List<Phase> Phases;
        private Dictionary<int, HashSet<LabeledLine>> Outlines;
        private IDManager iDManager;

        public PhaseController()
        {
            iDManager = new IDManager(1);
            Phases = new List<Phase>();
            Outlines = new Dictionary<int, HashSet<LabeledLine>>();
            ExistingProdInsertsLookup = new Dictionary<int, HashSet<int>>();
        }

        /// <summary>
        /// Returns a clean list of all phases.
        /// </summary>
        /// <returns></returns>
        public List<Phase> GetAllPhases()
        {
            if (Phases == null)
            {
                return new List<Phase>();
            }
            return new List<Phase>(Phases);
        }

        /// <summary>
        /// Returns a clean dictionary of the outlines.
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, HashSet<LabeledLine>> GetAllOutlines()
        {
            Dictionary<int, HashSet<LabeledLine>> copyOutlines = new Dictionary<int, HashSet<LabeledLine>>();
            foreach (int key in Outlines.Keys)
            {
                copyOutlines.Add(key, new HashSet<LabeledLine>(Outlines[key]));
            }
            return copyOutlines;
        }

        /// <summary>
        /// Adds a new phase with it's outline.
        /// </summary>
        /// <param name="name">removed name/label and then placed into AddOutline method.</param>
        /// <param name="drawingID"> Drawing ID that the phase is located on.</param>
        /// <param name="lbl">Text/label of the phase.</param>
        /// <param name="outline">Polyline of the phase.</param>
        /// <returns>Newly created phase.</returns>
        public Phase AddPhase(string name, int drawingID, Text lbl, Polyline outline)
        {
            if(!string.IsNullOrEmpty(name))
            {
                // Make sure a phase with the provided name does not already exist. If it does, use the
                // next available name.
                if(GetAllPhases().Select(x => x.Name).ToList().Contains(name))
                {
                    name = NextPhaseName();
                }

                Phase phase = new Phase(iDManager.GetNewID(), name);
                Phases.Add(phase);
                // Every phase gets an outline set with the same ID as a key. Most lookups expect
                // that key to be there.
                Outlines[phase.ID] = new HashSet<LabeledLine>();
                Outlines[phase.ID].Add(new LabeledLine(drawingID, outline, lbl));
                return phase;
            }
            return null;
        }

        /// <summary>
        /// <para> Adds the phase to the list and assigns a new id from the ID Manager. </para>
        /// </summary>
        /// <param name="phase"> Phase to be added to the list of phases.</param>
        /// <returns>Newly create phase with merged properties.</returns>
        public Phase MergePhase(Phase phase)
        {
            // The merged phase always gets a new ID, so phases brought in from another project
            // cannot clash with local IDs. It starts with an empty outline set, and
            // CleanupEmptyPhases removes it if nothing is ever added.
            Phase merged = new Phase(phase, iDManager.GetNewID());
            Phases.Add(merged);
            Outlines[merged.ID] = new HashSet<LabeledLine>();
            return merged;
        }

        /// <summary>
        /// <para> Removes any phases in the list that have empty outlines.</para>
        /// </summary>
        public void CleanupEmptyPhases()
        {
            // This walks over a copy because phases are removed from the list inside the loop.
            foreach (Phase phase in Phases.ToArray())
            {
                if (!Outlines.ContainsKey(phase.ID))
                {
                    Phases.Remove(phase);
                }
                else if (Outlines[phase.ID].Count <= 0)
                {
                    Phases.Remove(phase);
                }
            }
        }

        /// <summary>
        /// Add an outline to the application.
        /// </summary>
        /// <param name="drawingID">Drawing ID of the phase.</param>
        /// <param name="lbl">Text object of the phase.</param>
        /// <param name="outline">Polyline object of the phase.</param>
        public void AddOutline(int phaseID, int drawingID, Text lbl, Polyline outline)
        {
            // Outlines for a phase ID with no key are dropped without any notice. A phase must be
            // added or merged first.
            if (Outlines.ContainsKey(phaseID))
            {
                if (Outlines[phaseID] == null)
                {
                    Outlines[phaseID] = new HashSet<LabeledLine>();
                }
                Outlines[phaseID].Add(new LabeledLine(drawingID, outline, lbl));
            }
        }

        /// <summary>
        /// Remove an outline from the app.
        /// </summary>
        /// <param name="phaseID"></param>
        /// <param name="labeledLine"></param>
        /// <returns></returns>
        public bool RemoveOutline(int phaseID, LabeledLine labeledLine)
        {
            if (Outlines.ContainsKey(phaseID)){
                // When the last outline goes, the phase is removed but its empty outline set stays
                // under that key.
                if (Outlines[phaseID].Remove(labeledLine))
                {
                    if (Outlines[phaseID].Count <= 0)
                    {
                        Phase phase = GetPhase(phaseID);
                        if (phase != null)
                        {
                            Phases.Remove(phase);
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the phase that matches the id. Will return null if it does not exist.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Phase GetPhase(int id)
        {
            return Phases.Where(x => x.ID == id).FirstOrDefault<Phase>();
        }

        /// <summary>
        /// <para> Returns the string of the next usable phase name. </para>
        /// </summary>
        /// <returns>String representing the next usable phase name.</returns>
        public string NextPhaseName()
        {
            int phaseNum = 1;
            string name = null;
            do
            {
                name = string.Format("Phase {0}", phaseNum);
                ++phaseNum;
            } while (Phases.FirstOrDefault<Phase>(x => x.Name == name) != null);
            return name;
        }

        /// <summary>
        /// Will sync the properties of any labels for the phases.
        /// </summary>
        /// <param name="modified">The text objects that need to be synced.</param>
        public EntityChanges SyncLabels(int drawingID, ICollection<Entity> modified)
        {
            //reset this
            ProductPhaseLookup = new Dictionary<DrawingEntity, int>();

            EntityChanges changes = new EntityChanges();
            // A null collection means every phase line and label on the drawing is synced.
            if(modified == null)
            {
                modified = GetDrawingEnts(drawingID);
            }

            foreach (Entity ent in modified)
            {
                // An entity counts as belonging to a phase if it is either the outline or the
                // label of one of that phase's LabeledLines.
                Phase phase = GetEntityPhase(new DrawingEntity(drawingID, ent));

                // Determind if the entity the user has selected is either a tier line or a tier number.
                if (phase != null && Outlines.ContainsKey(phase.ID))
                {
                    // Update the labels with the properties matching the parent tier.
                    foreach (LabeledLine tier in Outlines[phase.ID])
                    {
                        // Each changed line or label is reported once per property that changed,
                        // so the same entity can appear in the changes more than once.
                        DrawingEntity tierLine = tier.Line;
                        if (tierLine.DrawingID == drawingID)
                        {
                            Polyline line = IXRARIX.Project.Project.Instance.GetEntity(tier.Line) as Polyline;
                            if (line != null)
                            {
                                if (line.Color != phase.Color)
                                {
                                    line.Color = phase.Color;
                                    changes.ModifiedEnt(line);
                                }
                                if (line.Style != phase.Style)
                                {
                                    line.Style = phase.Style;
                                    changes.ModifiedEnt(line);
                                }
                            }

                            Text lbl = IXRARIX.Project.Project.Instance.GetEntity(tier.Label) as Text;
                            if (lbl != null)
                            {
                                if (lbl.Color != phase.Color)
                                {
                                    lbl.Color = phase.Color;
                                    changes.ModifiedEnt(lbl);
                                }
                                // The label text always follows the phase name, so renaming a
                                // phase renames every label for it on this drawing.
                                if (lbl.Content != phase.Name)
                                {
                                    lbl.Content = phase.Name;
                                    changes.ModifiedEnt(lbl);
                                }
                            }
                        }
                    }

                    continue;
                }
            }
            return changes;
        }

        /// <summary>
        /// <para>Will sync the erase of tiers from the project explorer.</para>
        /// </summary>
        /// <param name="drawingID">ID of the drawing that contains the tiers that were erased.</param>
        /// <param name="ents">Entity collection of the tiers that were erased.</param>
        /// <returns></returns>
        public void EraseSync(int drawingID, ICollection<Entity> ents)
        {
            // This must run before the entities are removed from the project, because the phase is
            // looked up by the erased entity's ID.
            foreach (Entity ent in ents)
            {
                Phase phase = GetEntityPhase(ent, drawingID);
                if (phase != null)
                {
                    // Remove the tier from the controller's list of tiers for the particular floor plan.
                    if (Outlines.ContainsKey(phase.ID))
                    {
                        foreach (var tier in Outlines[phase.ID])
                        {
                            DrawingEntity tierLine = tier.Line;
                            // Only a match on the outline removes the tier. An erased label alone
                            // does not remove it.
                            if (tierLine.EntityID == ent.ID)
                            {
                                tierLine = tier.Line;
                                if (tierLine.DrawingID == drawingID)
                                {
                                    Outlines[phase.ID].Remove(tier);
                                    // Breaking out right after Remove stops the enumeration of the
                                    // set that was just changed. Without it, the next MoveNext
                                    // would throw.
                                    break;
                                }
                                continue;
                            }
                        }
                        // If there's no more tiers in the list, remove it! Otherwise it might break our app.
                        if (Outlines[phase.ID].Count == 0)
                        {
                            Outlines.Remove(phase.ID);
                            Phases.Remove(phase);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <para>Gets the labels that are linked to the provided entities.</para>
        /// </summary>
        /// <param name="drawingID"> Drawing ID that the entities are located on. </param>
        /// <param name="ents"> The entities that need their labels returned.</param>
        /// <returns> Collection of text objects that were associated to the provided entity collection.</returns>
        public List<Entity> GetLinkedLabels(int drawingID, ICollection<Entity> ents)
        {
            List<Entity> labelEnts = new List<Entity>();

            if (ents != null)
            {
                foreach (Entity ent in ents)
                {
                    labelEnts.AddRange(GetLinkedLabels(drawingID, ent));
                }
            }

            return labelEnts;
        }

        /// <summary>
        /// <para> Gets any labels associated with the individual entity.</para>
        /// </summary>
        /// <param name="drawingID">Identification of the drawing the label is located on.</param>
        /// <param name="ent">The entity that needs a label </param>
        /// <returns> Collection of text objects that were associated to the provided entity. </returns>
        public List<Entity> GetLinkedLabels(int drawingID, Entity ent)
        {
            HashSet<Entity> labelEnts = new HashSet<Entity>();

            if (ent != null)
            {
                Phase phase = GetEntityPhase(new DrawingEntity(drawingID, ent));

                if (phase != null && Outlines.ContainsKey(phase.ID))
                {
                    foreach (LabeledLine tier in Outlines[phase.ID])
                    {
                        DrawingEntity tierLine = tier.Line;
                        if (tierLine.DrawingID == drawingID)
                        {
                            tierLine = tier.Line;
                            if (tierLine.EntityID == ent.ID)
                            {
                                Entity e = IXRARIX.Project.Project.Instance.GetEntity(tier.Label);
                                if (e != null)
                                {
                                    labelEnts.Add(e);
                                }
                            }
                        }
                    }
                }
            }
            return labelEnts.ToList();
        }

        /// <summary>
        /// <para> Returns the collection of outlines that match the provided phase. </para>
        /// </summary>
        /// <param name="phase"> Phase to look for in the dictionary. </param>
        /// <returns> Collection of outlines that match the provided phase. </returns>
        public HashSet<LabeledLine> GetPhaseOutlines(Phase phase)
        {
            if (Outlines == null)
            {
                return null;
            }
            if (!Outlines.ContainsKey(phase.ID))
            {
                return null;
            }
            return Outlines[phase.ID];
        }

        /// <summary>
        /// Returns an array of entities that are labels.
        /// </summary>
        /// <param name="ents"></param>
        /// <returns></returns>
        public Entity[] AreLabels(ICollection<Entity> ents, int drawingID)
        {
            HashSet<Entity> labels = new HashSet<Entity>();
            if (ents != null)
            {
                foreach (Entity ent in ents)
                {
                    Phase phase = GetEntityPhase(new DrawingEntity (drawingID, ent));

                    if (phase != null && Outlines.ContainsKey(phase.ID))
                    {
                        foreach (LabeledLine tier in Outlines[phase.ID])
                        {
                            DrawingEntity tierLabel = tier.Label;
                            if (tierLabel.DrawingID == drawingID)
                            {
                                tierLabel = tier.Label;
                                if (tierLabel.EntityID == ent.ID)
                                {
                                    Entity e = IXRARIX.Project.Project.Instance.GetEntity(tier.Label);
                                    if (e != null)
                                    {
                                        labels.Add(e);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return labels.ToArray();
        }

        /// <summary>
        /// Returns the entity/tier associated to the phase/outline, null if it doesn't exist.
        /// </summary>
        /// <param name="ent"></param>
        /// <param name="drawingID"></param>
        /// <returns></returns>
        public Phase GetEntityPhase(Entity ent, int drawingID)
        {
            return GetEntityPhase(new DrawingEntity(drawingID, ent.ID));
        }

        /// <summary>
        /// Gets the entity owner with the phase/feature provided, null if nothing is found.
        /// </summary>
        /// <param name="ent"></param>
        /// <returns></returns>
        public Phase GetEntityPhase(DrawingEntity ent)
        {
            // The first match across all phases wins, with the outline checked before the label.
            // If one entity ID is shared by several phases on one drawing, the earlier phase in
            // dictionary order is returned.
            foreach (var kvp in Outlines)
            {
                foreach (LabeledLine line in kvp.Value)
                {
                    DrawingEntity entLine = line.Line;
                    if (entLine.DrawingID == ent.DrawingID)
                    {
                        entLine = line.Line;
                        if (entLine.EntityID == ent.EntityID)
                        {
                            // This returns null if the outline key has no phase, for example after
                            // an undo recreated a removed phase's key.
                            return Phases.Where(x => x.ID == kvp.Key).FirstOrDefault<Phase>();
                        }
                    }
                    DrawingEntity entLabel = line.Label;
                    if (entLabel.DrawingID == ent.DrawingID)
                    {
                        entLabel = line.Label;
                        if (entLabel.EntityID == ent.EntityID)
                        {
                            return Phases.Where(x => x.ID == kvp.Key).FirstOrDefault<Phase>();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// <para> Gets all the polylines that are used in phases for a drawing. </para>
        /// </summary>
        /// <param name="drawingID">Drawing ID that we are trying to retrieve phases for.</param>
        /// <returns> List of polylines that are a part of a phase. </returns>
        public List<Polyline> GetPhaseOutlines(int drawingID)
        {
            HashSet<Polyline> outlines = new HashSet<Polyline>();
            foreach (KeyValuePair<int, HashSet<LabeledLine>> kvp in Outlines)
            {
                foreach (LabeledLine phaseLine in kvp.Value)
                {
                    DrawingEntity ent = phaseLine.Line;
                    if (ent.DrawingID == drawingID)
                    {
                        if (IXRARIX.Project.Project.Instance.GetEntity(phaseLine.Line) is Polyline polyline)
                        {
                            outlines.Add(polyline);
                        }
                    }
                }
            }

            return outlines.ToList();
        }

        /// <summary>
        /// <para> Gets all the drawing entities associated with the phases. </para>
        /// </summary>
        /// <param name="drawingID"> Drawing ID that we are retrieving entities for .</param>
        /// <returns> List of drawing entities that are involved with phases. </returns>
        private List<Entity> GetDrawingEnts(int drawingID)
        {
            List<Entity> ents = new List<Entity>();

            if (Outlines != null)
            {
                foreach (HashSet<LabeledLine> lls in Outlines.Values)
                {
                    foreach (LabeledLine ll in lls)
                    {
                        DrawingEntity topdwe = ll.Line;
                        if (topdwe.DrawingID == drawingID)
                        {
                            Entity line = IXRARIX.Project.Project.Instance.GetEntity(ll.Line);
                            if (line != null)
                            {
                                ents.Add(line);
                            }
                            Entity label = IXRARIX.Project.Project.Instance.GetEntity(ll.Label);
                            if (label != null)
                            {
                                ents.Add(label);
                            }
                        }
                    }
                }
            }

            return ents;
        }

        /// <summary>
        /// <para> Gets the products that are inside the phase's polygon. </para>
        /// </summary>
        /// <param name="phaseID"> Phase ID of the phase we are searching for. </param>
        /// <param name="drawingID"> Drawing ID of the phase From above. </param>
        /// <returns> Returns a list of all the product inserts that are inside the boundary. Will return an empty list if no items were found.</returns>
        public List<ProductInsert> GetPhaseProducts(int phaseID, int drawingID)
        {
            HashSet<ProductInsert> products = new HashSet<ProductInsert>();

            //get entities
            EntityManager.EntityManager mng = IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingID);

            if (mng != null)
            {
                if (Outlines.ContainsKey(phaseID))
                {
                    foreach (LabeledLine ll in Outlines[phaseID])
                    {
                        DrawingEntity topdwe = ll.Line;
                        if (topdwe.DrawingID == drawingID)
                        {
                            //get corners
                            Entity ent = IXRARIX.Project.Project.Instance.GetEntity(ll.Line);

                            if (ent != null)
                            {
                                if (ent is Polyline region)
                                {
                                    //get product within corners

                                    List<ProductInsert> insertProducts = mng.GetProductsInRegion(region.Vertices.ToArray());
                                    foreach (var insert in insertProducts)
                                    {
                                        products.Add(insert);
                                    }

                                    // Every product found here is recorded under this phase. If
                                    // phase regions overlap, the phase scanned last owns the
                                    // product.
                                    if (ProductPhaseLookup == null)
                                    {
                                        ProductPhaseLookup = new Dictionary<DrawingEntity, int>();
                                    }

                                    foreach (ProductInsert p in insertProducts)
                                    {
                                        // The key is a DrawingEntity value, so lookups by equality
                                        // only work if DrawingEntity compares by drawing and
                                        // entity ID.
                                        ProductPhaseLookup[new DrawingEntity(drawingID, p.ID)] = phaseID;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return products.ToList();
        }

        /// <summary>
        /// <para> Gets a unique list of all phases for a drawing. </para>
        /// </summary>
        /// <param name="drawingID"> Drawing ID to find the phases on. </param>
        /// <returns> Collection of phases that are located on the provided drawing. </returns>
        public List<Phase> GetPhasesByDrawing(int drawingID)
        {
            HashSet<int> phases = new HashSet<int>();
            foreach (KeyValuePair<int, HashSet<LabeledLine>> kvp in Outlines)
            {
                foreach(LabeledLine phaseLine in kvp.Value)
                {
                    DrawingEntity ent = phaseLine.Line;
                    if (ent.DrawingID == drawingID)
                    {
                        phases.Add(kvp.Key);
                    }
                }
            }
            return Phases.Where(x => phases.Contains(x.ID)).ToList();
        }

        /// <summary>
        /// <para> Returns a collection that contians the phase and the labeled lines associated to the phases on the drawing. </para>
        /// </summary>
        /// <param name="drawingID">Identification number of the drawing to find phases on. </param>
        /// <returns> Collection containing the phase and the labeled lines found on the drawing. </returns>
        public List<(Phase, LabeledLine)> GetPhasesForProjExplorer(int drawingID)
        {
            List<(Phase, LabeledLine)> phases = new List<(Phase, LabeledLine)>();
            foreach (KeyValuePair<int, HashSet<LabeledLine>> kvp in Outlines)
            {
                foreach (LabeledLine tier in kvp.Value)
                {
                    DrawingEntity tierEnt = tier.Line;
                    if (tierEnt.DrawingID == drawingID)
                    {
                        Phase tp = GetPhase(kvp.Key);
                        phases.Add((tp, tier));
                    }
                }
            }

            return phases;
        }

        public Phase GetProductPhase(ProductInsert ent, int drawingID)
        {
            return GetProductPhase(ent.ID, drawingID);
        }

        /// <summary>
        /// <para> Gets the phase that the product instance insert is contained within. </para>
        /// </summary>
        /// <param name="entityID"> Product instance insert ID. </param>
        /// <param name="drawingID"> Drawing ID that the product instance insert is found on. </param>
        /// <returns> Phase that the product instance insert is contained within. </returns>
        public Phase GetProductPhase(int entityID, int drawingID)
        {
            DrawingEntity dwgent = new DrawingEntity(drawingID, entityID);
            
            // Products seen once stay cached until SyncLabels resets the table, so moving a
            // product does not update its phase until then.
            if(ProductPhaseLookup != null && ProductPhaseLookup.ContainsKey(dwgent))
            {
                return Phases.Where(x => x.ID == ProductPhaseLookup[dwgent]).FirstOrDefault<Phase>();
            }

            //rebuild lookup

            //all the phases on drawing
            List<Phase> phases1 = GetPhasesByDrawing(drawingID);

            //for each phase get all the products contained within it
            //mapping in the lookup is done in the getphase products
            if (phases1.Count > 0)
            {
                // The results are thrown away. The call is made only because GetPhaseProducts
                // fills ProductPhaseLookup as it runs.
                foreach (var phase1 in phases1)
                {
                    var products = GetPhaseProducts(phase1.ID, drawingID);
                }
            }

            //try the lookup again
            if (ProductPhaseLookup != null && ProductPhaseLookup.ContainsKey(dwgent))
            {
                return Phases.Where(x => x.ID == ProductPhaseLookup[dwgent]).FirstOrDefault<Phase>();
            }

            //still not found return null
            return null;
        }

        /// <summary>
        /// Gets the look-up table of the phase name to a unique ID.
        /// </summary>
        /// <returns>Lookup table of the phase name to a unique ID.</returns>
        public Dictionary<string, int> GetPhaseLookup()
        {
            Dictionary<string, int> lookup = new Dictionary<string, int>();
            foreach (Phase phase in Phases)
            {
                lookup[phase.Name] = phase.ID;
            }
            return lookup;
        }

        /// <summary>
        /// <para> Will sync the phases for the entities being copied, If the copy is from the current drawing we can assume the phases are part of the copied entities. 
        /// If the source is from another drawing, it will be assumed. </para>
        /// </summary>
        /// <param name="copymap"></param>
        /// <param name="sourceDwg"></param>
        /// <param name="destinationDwg"></param>
        public List<Entity> CopySync(Dictionary<Entity, Entity> copymap, int sourceDwg, int destinationDwg)
        {
            List<Entity> copiedLabels = new List<Entity>();
            foreach (Entity key in copymap.Keys)
            {
                Phase phase = GetEntityPhase(key, sourceDwg);
                if (phase != null)
                {
                    if (key is Polyline line)
                    {
                        // GetEntityPhase may have matched the polyline as a label instead of an
                        // outline. Then match is null and match.Label throws.
                        LabeledLine match = Outlines[phase.ID].Where(x => x.Line.DrawingID == sourceDwg && x.Line.EntityID == key.ID).FirstOrDefault();
                        // The label is reused if it was copied along with the outline. Otherwise a
                        // new label is created at a corner of the copied outline, offset by 0.5 in
                        // X and Y.
                        Entity textEnt = copymap.Keys.Where(x => x.ID == match.Label.EntityID).FirstOrDefault<Entity>(); // try to find a text
                        if (textEnt != null)
                        {
                            // Both copies must be in the copy map. The cast gives null when the
                            // copied label is not Text.
                            AddOutline(phase.ID, destinationDwg, copymap[textEnt] as Text, copymap[line] as Polyline);
                        }
                        else
                        {
                            EntityManager.EntityManager mng = IXRARIX.Project.Project.Instance.GetDrawingEntities(destinationDwg);
                            if (mng != null)
                            {
                                Text lbl = mng.CreateText((copymap[key] as Polyline).FindCorner(false, true) + new Vector3(.5, .5, 0), phase.Name, phase.Color, mng.ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Bottom);

                                AddOutline(phase.ID, destinationDwg, lbl, copymap[line] as Polyline);

                                copiedLabels.Add(lbl);
                            }
                        }
                    }
                }
            }

            return copiedLabels;
        }

        /// <summary>
        /// <para> Copys the outlines from the exisiting drawing to the copied drawing. </para>
        /// </summary>
        /// <param name="copyFrom"> The drawing that is being copied from. </param>
        /// <param name="copyTo"> The drawing that is being copied to. </param>
        public void CopyToNewDesign(BaseDesignerData copyFrom, BaseDesignerData copyTo)
        {
            if (copyFrom == null || copyTo == null)
            {
                return;
            }
            var phases = GetPhasesByDrawing(copyFrom.ID);
            foreach (var phase in phases)
            {
                if (Outlines.ContainsKey(phase.ID))
                {
                    // This walks a copy because the set it reads from is also being changed. The
                    // new LabeledLines keep the same entity IDs on the target drawing, so they
                    // rely on the copied drawing keeping its entity IDs.
                    foreach (LabeledLine line in Outlines[phase.ID].ToArray())
                    {
                        DrawingEntity topdwe = line.Line;
                        if (topdwe.DrawingID == copyFrom.ID)
                        {
                            Outlines[phase.ID].Add(new LabeledLine(copyTo.ID, line.Line.EntityID, line.Label.EntityID));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <para>Syncs up the outlines after an undo or redo actions.</para>
        /// </summary>
        /// <param name="snapshot"></param>
        /// <param name="DrawingID"></param>
        public void SyncOutlinesOnUndo(PhaseController snapshot, int DrawingID)
        {
            List<Phase> sorted = new List<Phase>();
            foreach (Phase phase in snapshot.Phases)
            {
                Phase save = Phases.Where(x => x.ID == phase.ID).FirstOrDefault();
                if (save != null)
                {
                    save.Name = phase.Name;
                    save.Color = phase.Color;
                    save.Style = phase.Style;
                    sorted.Add(save);
                }
                else
                {
                    Phases.Add(phase);

                    //bump up the id manager and set highest id
                    iDManager = new IDManager(GetHighestID());
                    sorted.Add(phase);
                }
            }
            // The phase list takes on the snapshot's order and membership. Phases that are missing
            // from the snapshot are dropped here.
            Phases = sorted;

            // With no phases left, every outline on every drawing is cleared, not just the ones on
            // this drawing.
            if(Phases.Count == 0)
            {
                Outlines.Clear();
                return;
            }
            int[] phaseIDs = Phases.Select(x => x.ID).ToArray();

            //clean up outlines from stuff that doesn't belong
            //first if we removed any phases the outlines associated to that phase should go
            foreach (int phaseID in Outlines.Keys.ToArray())
            {
                if(!phaseIDs.Contains(phaseID))
                {
                    Outlines.Remove(phaseID);
                }
            }

            //erase the outlines from this drawing
            //copy from the snapshot or whatever is missing in the existing values 
            foreach (var kvp in Outlines)
            {
                foreach (var line in kvp.Value.ToArray())
                {
                    DrawingEntity dw = line.Line;
                    if (dw.DrawingID == DrawingID)
                    {
                        kvp.Value.Remove(line);
                    }
                }
            }

            //some outlines may be missing if they were erased
            //copy them from the snapshot and update missing items
            foreach (var kvp in snapshot.Outlines)
            {
                foreach (var line in kvp.Value.ToArray())
                {
                    DrawingEntity dw = line.Line;
                    if (dw.DrawingID == DrawingID)
                    {
                        // This step can recreate a key for a phase that was just removed if the
                        // snapshot still holds outlines for it. Such a key has no matching phase
                        // in the list.
                        if(!Outlines.ContainsKey(kvp.Key))
                        {
                            Outlines[kvp.Key] = new HashSet<LabeledLine>();
                        }

                        // The snapshot's LabeledLine instances are added directly, so both
                        // controllers share them afterwards.
                        Outlines[kvp.Key].Add(line);
                    }
                }
            }
        }

        #region "Existing Product Stuff"

        private Dictionary<int, HashSet<int>> ExistingProdInsertsLookup;  // lookup used also for wires to determine if start/end are inside an existing product
        private Dictionary<DrawingEntity, int> ProductPhaseLookup; // the purpose of this dictionary is track for each product instance entity what phase it is located on

        /// <summary>
        /// <para> Returns whether the product instance insert is the existing product. </para>
        /// </summary>
        /// <param name="drawID"> The id of the drawing that the product is placed on. </param>
        /// <param name="insertID"> Unique ID number of the product instance insert. </param>
        /// <returns> The resulting true/false of the insert being an existing product. </returns>
        public bool IsInsertExisting(int drawID, int insertID)
        {
            return ExistingProdInsertsLookup.ContainsKey(drawID) &&  //contains products on the drawing
                ExistingProdInsertsLookup[drawID].Contains(insertID);//contains the insert id
        }

        /// <summary>
        /// <para> Resets the existing product instance insert lookup table. </para>
        /// </summary>
        public void UpdateExistingInsertsLookup()
        {
            // The whole table is rebuilt for all layout and symbol group drawings. Drawings that
            // are not loaded stay out of it and so report nothing as existing.
            ExistingProdInsertsLookup = new Dictionary<int, HashSet<int>>();
            var mngs = IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData();

            foreach (var mng in mngs)
            {
                UpdateInsertLookupForDrawing(mng.ID);
            }
        }

        /// <summary>
        /// Determines whether the wire is in between existing products. Wires are defined as one of the following types: splines, cable text, connection path
        /// </summary>
        /// <param name="ent"></param>
        /// <returns></returns>
        public bool IsWireExisting(Entity ent, int drawID)
        {
            if (ent == null || IXRARIX.Project.Project.Instance.Connections == null || !ExistingProdInsertsLookup.ContainsKey(drawID))
            {
                return false;
            }

            int connID = 0;
            if(ent is Spline spline)
            {
                connID = spline.ConnectionID;
            }
            else if (ent is Text text)
            {
                connID = text.ConnectionID;
            }
            else if (ent is Polyline polyline)
            {
                connID = polyline.ConnectionID;
            }

            // A connection ID of 0 or below means the entity is not a wire. Other entity types
            // always give 0.
            if (connID > 0)
            {
                return IsWireExisting(IXRARIX.Project.Project.Instance.Connections.FindNode(connID));
            }

            return false;
        }

        /// <summary>
        /// <para> Determines where the provided connection node is between two existing products. </para>
        /// </summary>
        /// <param name="node"> Connection node that contains the products. Initialized from the main proejct. </param>
        /// <returns> The result of the being between two exisiting product inserts. </returns>
        public bool IsWireExisting(ConnectionNode node)
        {
            if(node == null)
            {
                return false;
            }

            if (node.Product == null || node.Parent == null || node.Parent.Product == null)
            {
                return false;
            }

            //check to see if both sides of the wire or either end are part of the existing products..
            if (IsInsertExisting(node.DrawingID, node.Product.ID) &&
                IsInsertExisting(node.Parent.DrawingID,node.Parent.Product.ID))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// <para> Returns a collection of product instance inserts that are inside the existing phases. While also updating the lookup table. </para>
        /// </summary>
        /// <param name="drawID"> Drawing ID we are retrieving products for. </param>
        /// <returns> Collection of product instance inserts that are within the existing phase bounderies. </returns>
        public HashSet<ProductInsert> UpdateInsertLookupForDrawing(int drawID)
        {
            HashSet<ProductInsert> final = new HashSet<ProductInsert>();

            BaseDesignerData bdd = IXRARIX.Project.Project.Instance.GetDrawingData(drawID);
            if (bdd == null)
            {
                return final;
            }
            if (bdd.EntMgr == null || bdd.KindOfDesigner == BaseDesignerData.Kind.Print)
            {
                return final;
            }

            //clear existing
            if (ExistingProdInsertsLookup.ContainsKey(drawID))
            {
                foreach (var insid in ExistingProdInsertsLookup[drawID])
                {
                    var product = bdd.EntMgr.GetProductInstance(insid) as ProductInsert;
                    if (product != null)
                    {
                        final.Add(product);
                    }
                }
                ExistingProdInsertsLookup.Remove(drawID);
            }

            //rebuild
            HashSet<int> phaseIDs = new HashSet<int>();
            var existings = Phases.Where(x => x.Existing).ToArray();
            
            foreach (var existing in existings)
            {
                phaseIDs.Add(existing.ID);
            }

            // With no existing phases, this drawing's entry stays removed and every insert on it
            // reads as not existing.
            if (phaseIDs.Count <= 0)
            {
                return final;
            }

            //get any outlines that come from phases that are marked as existing
            //for each one of these outlines
            foreach (int key in Outlines.Keys)
            {
                if (phaseIDs.Contains(key))
                {
                    foreach (var oline in Outlines[key])
                    {
                        var top = oline.Line;
                        if (top.DrawingID == drawID)
                        {
                            if (bdd.EntMgr.GetEntity(oline.Line.EntityID) is Polyline polyline)
                            {
                                List<ProductInsert> insertProducts = bdd.EntMgr.GetProductsInRegion(polyline.Vertices.ToArray());
                                if (insertProducts.Count > 0)
                                {
                                    // A drawing key is added only when some product is found, so
                                    // IsInsertExisting must check the key before reading the set.
                                    if (!ExistingProdInsertsLookup.ContainsKey(drawID))
                                    {
                                        ExistingProdInsertsLookup.Add(drawID, new HashSet<int>());
                                    }

                                    foreach (ProductInsert p in insertProducts)
                                    {
                                        ExistingProdInsertsLookup[drawID].Add(p.ID);
                                        final.Add(p);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return final;
        }
        #endregion

        /// <summary>
        /// <para>Helper method for the scaling/rotating to group logic together.</para>
        /// </summary>
        /// <param name="selected">Entities that need to be transformed.</param>
        /// <param name="drawingID">Drawing ID of the entities provided.</param>
        /// <returns></returns>
        public HashSet<LabeledLine> GetAllSelectedOutlines(ICollection<Entity> selected, int drawingID, bool checkText = false)
        {
            HashSet<LabeledLine> selectedLines = new HashSet<LabeledLine>();
            
            //sanity
            if (selected == null)
            {
                return selectedLines;
            }

            //Check to update the scaled items
            foreach (var phaseLines in Outlines.Values)
            {
                foreach (var line in phaseLines)
                {
                    var dwg = line.Line;

                    if (dwg.DrawingID == drawingID)
                    {
                        // A selected outline always counts. A selected label counts only when
                        // checkText is set, and the scale and rotate callers leave it false.
                        var affected = selected.FirstOrDefault(x => x.ID == line.Line.EntityID);
                        if (affected != null)
                        {
                            selectedLines.Add(line);
                        }
                        else if(checkText)
                        {
                            var affectedLabel = selected.FirstOrDefault(x => x.ID == line.Label.EntityID);
                            if (affectedLabel != null)
                            {
                                selectedLines.Add(line);
                            }
                        }
                    }
                }
            }

            return selectedLines;
        }

        /// <summary>
        /// <para>Will sync the labels that need their baseoints moved by the scale length.</para>
        /// </summary>
        /// <param name="scaled"></param>
        /// <param name="drawingID"></param>
        /// <param name="basepoint"></param>
        /// <param name="xScale"></param>
        /// <param name="yScale"></param>
        public void ScaleSync(ICollection<Entity> scaled, int drawingID, Vector3 basepoint, double xScale, double yScale)
        {
            foreach(LabeledLine line in GetAllSelectedOutlines(scaled, drawingID))
            {
                var dwg = line.Label;

                BaseDesignerData bdd = IXRARIX.Project.Project.Instance.GetDrawingData(dwg.DrawingID);
                if (bdd != null && bdd.EntMgr != null)
                {
                    Text text = bdd.EntMgr.GetEntity(line.Label.EntityID) as Text;
                    // A label that was itself transformed is skipped, so it is not moved twice.
                    if(text != null && !scaled.Contains(text))
                    {
                        //baseline will not shift on it's own, move it
                        Point basept = new Point(text.Basepoint, -1);

                        basept.Scale(basepoint, xScale, yScale);
                        text.Move(basept.Location - text.Basepoint);
                    }
                }
            }
        }

        /// <summary>
        /// <para>Wills yhsr the labels that need to rotate around themselves along with the outline.</para>
        /// </summary>
        /// <param name="rotated"></param>
        /// <param name="drawingID"></param>
        /// <param name="basepoint"></param>
        /// <param name="angle"></param>
        public void RotateSync(ICollection<Entity> rotated, int drawingID, Vector3 basepoint, double angle)
        {
            foreach (LabeledLine line in GetAllSelectedOutlines(rotated, drawingID))
            {
                var dwg = line.Label;

                BaseDesignerData bdd = IXRARIX.Project.Project.Instance.GetDrawingData(dwg.DrawingID);
                if (bdd != null && bdd.EntMgr != null)
                {
                    Text text = bdd.EntMgr.GetEntity(line.Label.EntityID) as Text;
                    if (text != null && !rotated.Contains(text))
                    {
                        //baseline will not shift on it's own, move it
                        Point basept = new Point(text.Basepoint, -1);

                        // Only the label's position turns with the outline. The text keeps its own
                        // orientation.
                        basept.Rotate(basepoint, angle);
                        text.Move(basept.Location - text.Basepoint);


                    }
                }
            }
        }

        #region PROTOBUF

        [Obsolete]
        public static string SaveFilename = "PhaseController.bin";

        /// <summary>
        /// Holds the current version number for the outlines.
        /// </summary>
        [Obsolete]
        public static int CurrentVersion = 1;

        /// <summary>
        /// <para>Method that is called after the deserialization method finishes.</para>
        /// </summary>
        protected void OnDeserialized()
        {
            //bump up the id manager and set highest id
            iDManager = new IDManager(GetHighestID());

            //remove null records, must do this or the cloning will break
            //some for loops must be done in descending order due to removing of items

            //outlines
            HashSet<int> delete = new HashSet<int>();

            if (Outlines != null)
            {
                foreach (int key in Outlines.Keys.ToArray())
                {
                    // A kept outline's key goes into delete, so it names outline sets still
                    // waiting for a matching phase. Outline sets that are null or empty, or all of
                    // them when no phases were loaded, are dropped here so that later copying and
                    // lookups never meet a null set.
                    if (Phases == null || Outlines[key] == null || Outlines[key].Count <= 0) //check outlines aren't null
                    {
                        Outlines.Remove(key);
                    }
                    else
                    {
                        delete.Add(key);
                    }
                }
            }

            if (Phases != null)
            {
                // This walks backwards because RemoveAt shifts later items down, and a forward
                // index would skip the next phase.
                for (int i = Phases.Count - 1; i >= 0; i--)
                {
                    if (Phases[i] == null)
                    {
                        Phases.RemoveAt(i);
                        continue;
                    }

                    if (Phases[i].Guid == Guid.Empty)
                    {
                        Phases[i].Guid = Guid.NewGuid();
                    }

                    // A phase with no kept outline set is dropped. A phase with one takes its ID
                    // out of delete, so whatever is left in delete is an outline set whose phase
                    // was never loaded.
                    if (!delete.Contains(Phases[i].ID))
                    {
                        Phases.RemoveAt(i);
                    }
                    else
                    {
                        delete.Remove(Phases[i].ID);
                    }
                }
            }

            // This removes outline sets that have no phase, so every phase ID matches exactly one
            // outline key from here on.
            foreach (int id in delete)
            {
                Outlines.Remove(id);
            }
        }

        protected int GetHighestID()
        {
            // The result is never below 1, for example with IDs {0} or no phases. This matches the
            // seed the constructor uses.
            if (Phases.Count > 0)
            {
                int max = Phases.Select(x => x.ID).Max();
                if (max < 1)
                {
                    return 1;
                }
                else
                {
                    return max;
                }
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// <para> defines the protocol buffer meta data for the phase controller. </para>
        /// </summary>
        /// <param name="model"> The protocol buffer model. </param>
        /// <param name="version"> The version of the phase controller. </param>
        /// <returns> The model with the phase, phasecontroller, labeledline, and drawingentity filled out. </returns>
        public static RuntimeTypeModel DefinePhaseMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
            {
                model = RuntimeTypeModel.Default;
            }

            // The version argument is not used. Version 1 metadata is always applied.
            model = MetaInfoVersion1(model);

            return model;
        }

        /// <summary>
        /// <para> Fills in the meta data for the model. </para>
        /// </summary>
        /// <param name="model"> The protocol buffer model. </param>
        /// <returns> the phase, phasecontriller, labeledline, and drawingentity filled in with the relative information. </returns>
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            //phase controller item
            if (!model.IsDefined(typeof(PhaseController)))
            {
                var controller = model.Add(typeof(PhaseController), false);
                // The field numbers are the saved wire format. Renumbering or reusing one makes
                // older saved data load into the wrong members.
                controller.Add(1, "Phases");
                controller.Add(2, "Outlines");
                // This wires OnDeserialized as the after-deserialize callback. Renaming that
                // method without changing this string stops the cleanup and ID reseeding after a
                // load.
                controller.SetCallbacks(null, null, null, "OnDeserialized");
            }
            //phase item
            if (!model.IsDefined(typeof(Phase)))
            {
                var phase = model.Add(typeof(Phase), false);
                phase.Add(1, "ID");
                phase.Add(2, "Name");
                phase.Add(3, "Style");
                phase.Add(4, "Color");
                phase.Add(5, "Existing");
                phase.Add(6, "Guid");
            }

            //labeledline
            if (!model.IsDefined(typeof(LabeledLine)))
            {
                var ll = model.Add(typeof(LabeledLine), false);
                ll.Add(1, "Line");
                ll.Add(2, "Label");
            }

            //drawingentity
            if (!model.IsDefined(typeof(DrawingEntity)))
            {
                var de = model.Add(typeof(DrawingEntity), false);
                de.Add(1, "DrawingID");
                de.Add(2, "EntityID");
            }
            return model;
        }

        public static PhaseController byteToObject(byte[] arr, int version, RuntimeTypeModel existing = null)
        {
            // When no model is passed in, the metadata is registered on protobuf-net's shared
            // default model.
            RuntimeTypeModel meta = DefinePhaseMetaInfo(existing,version);

            using (MemoryStream ms = new MemoryStream(arr))
            {
                try
                {
                    // Deserializing into a fresh controller means any field missing from the data
                    // keeps the empty collections the constructor made. A stream that fails to
                    // parse returns null instead of throwing, so callers must check the result.
                    return (PhaseController)meta.Deserialize(ms, new PhaseController(), typeof(PhaseController));
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        #endregion
    }
}
