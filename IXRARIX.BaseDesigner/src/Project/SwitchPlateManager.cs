/*
 * Keeps the project's switch plates, each with a name, description and button rows, and records
 * which drawing inserts are assigned to which plate. Plates get IDs from an IDManager seeded from
 * the plates already held; it is seeded again in OnDeserialized, which protobuf calls after
 * loading, because the constructor ran while the list was still empty. Assignments map a
 * DrawingEntity key (drawing ID plus insert ID) to a plate ID and are read back as plate names,
 * IDs and counts. SyncAssociations refreshes switch labels in the drawings and drops assignments
 * whose entity is gone or is no longer a ProductInsert, and the static meta-info methods register
 * these types with protobuf.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Project;
using ProtoBuf.Meta;
using System.Data;
using ProtoBuf;

namespace IXRARIX.BaseDesigner.Project
{
    public class SwitchPlateManager
    {
        public static string SaveFilename = "SwitchPlates.bin";
        public static int CurrentProtoVersion = 1;

        /// <summary>
        /// Source of IDs for new plates; set in the constructor and again after deserialization.
        /// </summary>
        private IDManager IdentityManager = null;
        /// <summary>
        /// Each insert maps to at most one plate ID; assigning it again replaces the earlier plate.
        /// </summary>
        private Dictionary<DrawingEntity, int> InsertAssociations = new Dictionary<DrawingEntity, int>();
        private List<SwitchPlate> SwitchPlates = new List<SwitchPlate>();
        /// <summary>
        /// Column order matches the order of cells in each array from SwitchPlate.GetButtonRows.
        /// </summary>
        public string[] ColumnNames = new string[] { "Button", "Function", "Load", "Engraving", "Comments" };
        
        public SwitchPlateManager()
        {
            IdentityManager = new IDManager(GetHighestID());
        }

        /// <summary>
        /// Returns 0 when there are no plates or none has a positive ID.
        /// </summary>
        private int GetHighestID()
        {
            int highest = 0;
            if (SwitchPlates != null)
            {
                foreach (SwitchPlate plate in SwitchPlates)
                {
                    if (plate.ID > 0) highest = plate.ID;
                }
            }
            return highest;
        }

        /// <summary>
        /// An unknown switchID is ignored, so an insert can only be pointed at a plate that exists
        /// at the time of the call.
        /// </summary>
        public void AssociateInsertToSwitchPlate(int drawingID, int insertID, int switchID)
        {
            SwitchPlate sp = SwitchPlates.Where(x => x.ID == switchID).FirstOrDefault();
            if (sp != null)
            {
                DrawingEntity de = new DrawingEntity(drawingID, insertID);
                InsertAssociations[de] = sp.ID;
            }
        }

        public void DisassociateInsertToSwitchPlate(int drawingID, int insertID)
        {
            DrawingEntity de = new DrawingEntity(drawingID, insertID);
            // Removing an insert that has no assignment does nothing.
            InsertAssociations.Remove(de);
        }

        /// <summary>
        /// Returns null when the insert has no assignment or its plate has since been removed, as
        /// RemoveSwitchPlate leaves assignments in place.
        /// </summary>
        public string GetLocationSwitchSchedule(int drawingID, int insertID)
        {
            DrawingEntity dwgEnt = new DrawingEntity(drawingID, insertID);
            
            if(InsertAssociations.ContainsKey(dwgEnt))
            {
                SwitchPlate sp = SwitchPlates.Where(x => x.ID == InsertAssociations[dwgEnt]).FirstOrDefault();
                if(sp != null) return sp.Name; 
            }

            return null;
        }

        /// <summary>
        /// -1 means the insert has no assignment; the returned ID may belong to a plate that was
        /// later removed.
        /// </summary>
        public int GetSwitchPlateIdOfInsert(int drawingID, int insertID)
        {
            DrawingEntity dwgEnt = new DrawingEntity(drawingID, insertID);
            if (InsertAssociations.ContainsKey(dwgEnt)) return InsertAssociations[dwgEnt];
            return -1;
        }

        /// <summary>
        /// Counts assigned inserts in one drawing across all plates.
        /// </summary>
        public int TotalAssociations(int drawingID)
        {
            var items = InsertAssociations.Keys.Where(x => x.DrawingID == drawingID);
            if(items != null)
            {
                return items.Count();
            }

            return 0;
        }

        /// <summary>
        /// A null or whitespace name creates nothing and returns null; names are not checked for
        /// uniqueness, so plates are told apart by ID.
        /// </summary>
        public SwitchPlate AddNewSwitchPlate(string name)
        {
            if(!string.IsNullOrWhiteSpace(name))
            {
                SwitchPlate sp = new SwitchPlate(IdentityManager.GetNewID(), name);
                SwitchPlates.Add(sp);
                return sp;
            }

            return null;
        }

        /// <summary>
        /// Assignments that point at the removed plate stay in InsertAssociations.
        /// </summary>
        public void RemoveSwitchPlate(int id)
        {
            SwitchPlate sp = SwitchPlates.Where(x => x.ID == id).FirstOrDefault();
            if (sp != null)
            {
                SwitchPlates.Remove(sp);
            }
        }

        /// <summary>
        /// E.g. if drawing 4 has inserts A and B on plate 2 and C on plate 3, asking for drawing 4
        /// and plate 2 returns 2.
        /// </summary>
        public int GetDrawingCountOnSwitch(int drawingID, int switchID)
        {
            var items = InsertAssociations.Where( x => x.Key.DrawingID == drawingID);
            if (items != null)
            {
                var subItems = items.Where(x => x.Value == switchID);
                if(subItems != null) return subItems.Count();
            }

            return 0;
        }

        public SwitchPlate GetSwitchPlate(int id)
        {
            return SwitchPlates.Where(x => x.ID == id).FirstOrDefault();
        }

        /// <summary>
        /// Copies the list into a new array, but the array holds the same SwitchPlate objects, so
        /// edits to them change the stored plates.
        /// </summary>
        public SwitchPlate[] GetSwitchPlates()
        {
            return SwitchPlates.ToArray();
        }

        /// <summary>
        /// Scans assignments in every drawing and returns the insert keys on this plate.
        /// </summary>
        public List<DrawingEntity> GetEntsOnSwitch(int switchID)
        {
            List<DrawingEntity> list = new List<DrawingEntity>();
            foreach(var item in InsertAssociations)
            {
                if (item.Value == switchID)
                    list.Add(item.Key);
            }
            return list;
        }

        /// <summary>
        /// Group keys by drawing so each drawing's entity manager is fetched once; currDrawing is
        /// only reloaded when its ParentDesignerID differs from the group's drawing ID.
        /// </summary>
        public void SyncAssociations()
        {
            List<DrawingEntity> toRemove = new List<DrawingEntity>();
            EntityManager.EntityManager currDrawing = null;
            foreach (var drawingGroup in InsertAssociations.Keys.GroupBy(x => x.DrawingID))
            {
                if(currDrawing == null || currDrawing.ParentDesignerID != drawingGroup.Key)
                    currDrawing = IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingGroup.Key);
                
                foreach (DrawingEntity de in drawingGroup)
                {
                    // Entities still present as ProductInsert get their switch label refreshed;
                    // anything else is queued for removal.
                    var ent = currDrawing.GetEntity(de.EntityID);
                    if(ent != null && ent is ProductInsert)
                    {
                        //Refresh
                        currDrawing.AddSwitchLabel(ent as ProductInsert);
                    }
                    else
                    {
                        //Toss
                        toRemove.Add(de);
                    }

                }
            }

            // Removal waits until the enumeration is done, because removing from
            // InsertAssociations while iterating its keys would throw InvalidOperationException.
            foreach(DrawingEntity de in toRemove)
            {
                InsertAssociations.Remove(de);
            }
        }



        /// <summary>
        /// Refreshes switch labels on every product in every drawing the project returns as layout
        /// or symbol group data, without reading or changing InsertAssociations.
        /// </summary>
        public void SyncAllAssociations()
        {
            var drawings = IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData();
            foreach (var drawing in drawings)
            {
                foreach(var ent in drawing.EntMgr.Products)
                {
                    //Only process products
                    drawing.EntMgr.AddSwitchLabel(ent);
                }
            }
        }

        /// <summary>
        /// Named in MetaInfoVersion1 as protobuf's after-deserialize callback.
        /// </summary>
        void OnDeserialized()
        {
            IdentityManager = new IDManager(GetHighestID());
        }

        public class SwitchPlate
        {
            /// <summary>
            /// A new plate starts with one button row labelled "B1".
            /// </summary>
            public SwitchPlate(int id, string name)
            {
                ID = id;
                Name = name;
                Buttons = new List<ButtonRow>();
                Buttons.Add(new ButtonRow() { Button = "B1" });
            }

            /// <summary>
            /// protobuf creates the object through this constructor, so Buttons starts empty and
            /// is filled from any stored rows.
            /// </summary>
            private SwitchPlate() //Only used by protobuf
            {
                Buttons = new List<ButtonRow>();
            }

            /// <summary>
            /// The private setter is still written by protobuf, which maps ID as field 1.
            /// </summary>
            public int ID { get; private set; }
            public string Name { get; set; }
            /// <summary>
            /// A plate loaded from a file gets its stored Description when one was saved; otherwise
            /// it keeps this default.
            /// </summary>
            public string Description { get; set; } = "All engravings default unless otherwise specified.";
            public List<ButtonRow> Buttons { get; set; }
            
            /// <summary>
            /// Builds one string array per button row, in ColumnNames order: Button, Function,
            /// Load, Engraving, Comments.
            /// </summary>
            public List<string[]> GetButtonRows()
            {
                List<string[]> list = new List<string[]>();
                foreach(ButtonRow br in Buttons)
                {
                    list.Add(new string[] { br.Button, br.Function, br.Load, br.Engraving, br.Comments });
                }
                return list;
            }
        }

        /// <summary>
        /// Every field starts as an empty string, so a new row yields no null cells in
        /// GetButtonRows.
        /// </summary>
        public class ButtonRow
        {
            public string Button { get; set; } = string.Empty;
            public string Function { get; set; } = string.Empty;
            public string Load { get; set; } = string.Empty;
            public string Engraving { get; set; } = string.Empty;
            public string Comments { get; set; } = string.Empty;
        }

        #region ProtoBuf Meta Data
        /// <summary>
        /// A null model falls back to RuntimeTypeModel.Default; the version argument is not
        /// consulted and version 1 is always applied.
        /// </summary>
        public static RuntimeTypeModel DefineMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
                model = RuntimeTypeModel.Default;
            model = MetaInfoVersion1(model);

            return model;
        }

        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // DrawingEntity must be known first because it is the key type of InsertAssociations.
            if (!model.IsDefined(typeof(DrawingEntity)))
                EntityManager.EntityManager.DefineEntityMetaInfo(model, EntityManager.EntityManager.CurrentVersion);


            // The guard checks only the manager type, so ButtonRow, SwitchPlate and the manager
            // are registered together once per model.
            if (!model.IsDefined(typeof(SwitchPlateManager)))
            {

                // false turns off default member discovery, so only the numbered members are
                // written; the numbers identify fields in saved files, so changing them would stop
                // older files from reading back correctly.
                var buttonRowMeta = model.Add(typeof(ButtonRow), false);
                buttonRowMeta.Add(1, "Button");
                buttonRowMeta.Add(2, "Function");
                buttonRowMeta.Add(3, "Load");
                buttonRowMeta.Add(4, "Engraving");
                buttonRowMeta.Add(5, "Comments");

                var swtichPlateRowMeta = model.Add(typeof(SwitchPlate), false);
                swtichPlateRowMeta.Add(1, "ID");
                swtichPlateRowMeta.Add(2, "Name");
                swtichPlateRowMeta.Add(3, "Description");
                swtichPlateRowMeta.Add(4, "Buttons");

                var swtichPlateMgrMeta = model.Add(typeof(SwitchPlateManager), false);
                swtichPlateMgrMeta.Add(1, "InsertAssociations");
                swtichPlateMgrMeta.Add(2, "SwitchPlates");
                // Makes protobuf call OnDeserialized after loading, which reseeds IdentityManager
                // from the loaded plates.
                swtichPlateMgrMeta.SetCallbacks(null, null, null, "OnDeserialized");
            }
            return model;
        }
        #endregion
    }
}
