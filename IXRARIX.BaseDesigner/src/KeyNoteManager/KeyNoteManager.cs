/*
 * Keeps a project's key notes, each either drawing-level or project-wide, and places them in
 * drawings as ComboLeader entities that refer to a note by its ID. KeyNoteManager owns the note
 * list and the ID source, creates and deletes notes, finds leaders by scanning every layout or
 * symbol group drawing, and pushes label, content and visibility changes back onto leaders through
 * UpdateDrawing. KeyNoteViewModel wraps a note for display with its leader count, and
 * KeyNoteLocation carries the drawing, note and coordinates for a new leader. The manager saves
 * and loads itself with protobuf-net, whose after-deserialize callback rebuilds the ID source, and
 * can also export and import notes as CSV.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using ProtoBuf.Meta;
using ProtoBuf;
using System.IO;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.BaseDesigner.KeyNoteManager
{
    /// <summary>
    /// One note; ID and ProjectWide have private setters, so outside construction and
    /// deserialization a note cannot change its ID or kind.
    /// </summary>
    public class KeyNote
    {
        public KeyNote(int id, string label, string category, string content, bool general = false)
        {
            this.ID = id;
            // A null label becomes "xx" and a null content becomes empty; a null or empty category
            // falls back to "Project" for project-wide notes and "Drawing" otherwise.
            this.Label = label == null ? "xx" : label;

            if (string.IsNullOrEmpty(category)) 
                this.Category = general ? "Project" : "Drawing";
            else
                this.Category = category;

            this.Content = content == null ? string.Empty : content;
            this.Visible = true;
            this.ProjectWide = general;
        }
        /// <summary>
        /// default constructor for protobuf serialization
        /// </summary>
        protected KeyNote() { }
        [System.ComponentModel.Browsable(false)]
        public int ID { get; private set; }
        public string Label { get; set; }
        public string Category { get; set; }
        public string Content { get; set; }
        public bool ProjectWide { get; private set; }
        public bool Visible { get; set; }

        /// <summary>
        /// string.Copy throws on null, so this needs Label, Category and Content all set;
        /// RelabelNotes sets every Label to null while it runs.
        /// </summary>
        public KeyNote DeepCopy()
        {
            //shallow copy
            KeyNote note = (KeyNote)this.MemberwiseClone();

            //deep copy any references
            note.Label = string.Copy(this.Label);
            note.Category = string.Copy(this.Category);
            note.Content = string.Copy(this.Content);

            return note;
        }
    }

    /// <summary>
    /// Wraps a note for display; the setters write straight through to the same KeyNote object held
    /// in the library, so edits here change the stored note.
    /// </summary>
    public class KeyNoteViewModel
    {
        private KeyNote Note;
        private DrawingEntity[] Locations;
        private int references;

        public KeyNoteViewModel(KeyNote note, DrawingEntity[] locations)
        {
            this.Note = note;
            this.Locations = locations;

            if (locations != null)
            {
                // The leader count is captured once here; a null array leaves it at zero, and
                // later changes in the drawings are not reflected.
                references = locations.Length;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int ID { get { return this.Note.ID; } }
        public string Label { get { return this.Note.Label; } set { this.Note.Label = value; } }
        public string Category { get { return this.Note.Category; } set { this.Note.Category = value; } }
        public string Content { get { return this.Note.Content; } set { this.Note.Content = value; } }
        public bool Visible { get { return this.Note.Visible; } set { this.Note.Visible = value; } }
        public bool ProjectWide { get { return this.Note.ProjectWide; } }
        public string References { get 
        { 
            // Project-wide notes show "NA", unused drawing notes "Not Used", otherwise the count,
            // e.g. a note with three leaders shows "3".
            if (this.ProjectWide) { return "NA"; }
            if (references == 0) { return "Not Used"; }

            return string.Format("{0}", references);
        } 
        }
    }

    public class KeyNoteLocation
    {
        /// <summary>
        /// Basepoint comes from the first coordinate; an empty array makes First throw, while a
        /// null array leaves ArrowCoordinates null and Basepoint at its default.
        /// </summary>
        public KeyNoteLocation(int drawingID, int noteID, Vector3[] lineCoordinates)
        {
            this.NoteID = noteID;
            this.DrawingID = drawingID;

            if (lineCoordinates != null)
            {
                this.ArrowCoordinates = lineCoordinates.ToList();
                this.Basepoint = lineCoordinates.First();
            }
        }
        /// <summary>
        /// Point-only location: ArrowCoordinates stays null, and CreateLocationEntities passes null
        /// to the leader for it.
        /// </summary>
        public KeyNoteLocation(int drawingID, int noteID, Vector3 basepoint)
        {
            this.NoteID = noteID;
            this.DrawingID = drawingID;
            this.Basepoint = basepoint;
        }

        public int NoteID { get; set; }

        public int DrawingID { get; set; }

        //get the first coordinate from the Arrow Coordinates
        public Vector3 Basepoint { get; set; }

        public List<Vector3> ArrowCoordinates { get; set; }
    }

    public class KeyNoteManager
    {
        public static string SaveFilename = "Keynotes.bin";
        public static int CurrentVersion = 1;

        /// <summary>
        /// Replaced in OnDeserialized by a manager seeded with the highest loaded note ID.
        /// </summary>
        private IDManager _IDManager;
        private List<KeyNote> _library;

        public KeyNoteManager()
        {
            this._IDManager = new IDManager(1);
            this._library = new List<KeyNote>();
            // When true, leaders show the note label as a marker; when false they show the note
            // content.
            this.ShowMarker = true;
        }

        public bool ShowMarker { get; set; }


        public ComboLeader[] GetLeaders(int drawingID)
        {
            // Returns null when the drawing has no entity manager.
            EntityManager.EntityManager entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingID);
            return entMgr?.GetAllType<ComboLeader>().ToArray();
        }
        public ComboLeader[] GetLeaders(int drawingID, int noteID)
        {
            ComboLeader[] leaders = GetLeaders(drawingID);
            return leaders?.Where(x => x.NoteID == noteID).ToArray();
        }
        public DrawingEntity[] GetAllLeaders()
        {
            List<DrawingEntity> ents = new List<DrawingEntity>();
            // Walks every layout or symbol group drawing and pairs each leader with its drawing
            // ID, so cost grows with drawings and leaders.
            foreach(BaseDesignerData data in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                ComboLeader[] leaders = this.GetLeaders(data.ID);
                if (leaders != null)
                {
                    foreach(ComboLeader leader in leaders)
                    {
                        ents.Add(new DrawingEntity(data.ID, leader));
                    }
                }
            }
            return ents.ToArray();
        }
        public DrawingEntity[] GetAllLeaders(int noteID)
        {
            DrawingEntity[] ents = this.GetAllLeaders();
            // Matches by NoteID after a cast, so entities that are not ComboLeader are dropped.
            return ents?.Where(x => (x.Ent as ComboLeader)?.NoteID == noteID).ToArray();
        }

        public KeyNote AddNote(string lbl, string category, string content)
        {
            // The duplicate check ignores case, e.g. with "A" in use, "a" counts as taken and is
            // replaced by the next free letter label; a null lbl or a null stored label throws
            // here.
            List<string> existingLabels = (from x in this._library select x.Label.ToUpper()).ToList();

            if (existingLabels.Contains(lbl.ToUpper()))
            {
                lbl = NextDefaultNoteLabel(true);   //default to Letter for detail keynotes
            }

            KeyNote note = new KeyNote(this._IDManager.GetNewID(), lbl, category, content, false);
            this._library.Add(note);
            return note;
        }
        public KeyNote AddNote(string content)
        {
            KeyNote note = new KeyNote(this._IDManager.GetNewID(), this.NextDefaultNoteLabel(true), "Drawing", content, false);
            this._library.Add(note);
            return note;
        }
        public KeyNote AddNote(string content, bool projectWide)
        {
            // Project-wide notes get number labels and category "Project"; drawing notes get
            // letter labels and category "Drawing".
            KeyNote note = new KeyNote(this._IDManager.GetNewID(), this.NextDefaultNoteLabel(!projectWide), projectWide? "Project" : "Drawing", content, projectWide);
            this._library.Add(note);
            return note;
        }
        public void DeleteNote(int id)
        {
            // Drops the note first, then removes its leaders from every layout or symbol group
            // drawing so no leader keeps pointing at the removed ID.
            this._library.RemoveAll(x => x.ID == id);

            //find all the locations that use this note and remove them
            foreach (BaseDesignerData data in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                ComboLeader[] leaders = this.GetLeaders(data.ID);
                data.EntMgr.RemoveEntities((from x in leaders where x.NoteID == id select x.ID).ToList());
            }
        }

        public ComboLeader AddNoteLocation(int drawingID, int noteID, Vector3[] lineCoordinates)
        {
            KeyNoteLocation loc = new KeyNoteLocation(drawingID, noteID, lineCoordinates);
            // Returns null when the drawing has no entity manager or the note ID is not in the
            // library.
            return CreateLocationEntities(IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingID), loc);
        }
        public ComboLeader AddNoteLocation(int drawingID, int noteID, Vector3 basepoint)
        {
            KeyNoteLocation loc = new KeyNoteLocation(drawingID, noteID, basepoint);
            return CreateLocationEntities(IXRARIX.Project.Project.Instance.GetDrawingEntities(drawingID), loc);
        }

        /// <summary>
        /// Returns the first candidate from 1 upward that no library note uses, as letters via
        /// StringHelper.ConvertInttoAlpha or as numbers; e.g. with numbers and labels "1", "2" and
        /// "4" in use, 1 and 2 match, 3 does not, so "3" is returned. The match is exact and
        /// case-sensitive, unlike AddNote's check.
        /// </summary>
        public string NextDefaultNoteLabel(bool useLetters)
        {
            int count = 1;
            string label = "";
            bool valid = false;

            do
            {
                //assume it's valid
                valid = false;

                label = useLetters ? StringHelper.ConvertInttoAlpha(count) : count.ToString();

                //look for any label that matches, in that case that label is not valid (already set on another note)
                foreach (var note in _library)
                {
                    if (note.Label != null && note.Label == label)
                    {
                        // Here the flag means the candidate is taken, so the loop tries the next
                        // count.
                        valid = true;
                        break;
                    }
                }

                //setup for next default
                count++;

            } while (valid == true);

            return label;
        }
        /// <summary>
        /// Same search against the given list; RelabelNotes passes a list whose labels it cleared,
        /// so only labels assigned so far in that pass count as taken.
        /// </summary>
        public string NextDefaultNoteLabel(bool useLetters, List<KeyNote> sorted)
        {
            int count = 1;
            string label = "";
            bool valid = false;

            do
            {
                //assume it's valid
                valid = false;

                label = useLetters ? StringHelper.ConvertInttoAlpha(count) : count.ToString();

                //look for any label that matches, in that case that label is not valid (already set on another note)
                foreach (var note in sorted)
                {
                    if (note.Label != null && note.Label == label)
                    {
                        valid = true;
                        break;
                    }
                }

                //setup for next default
                count++;

            } while (valid == true);

            return label;
        }
        
        //count of how many unique key notes exist
        public int GetNoteCount()
        {
            return this._library.Count();
        }
        //count of how many locations exist for all key notes
        public int GetNoteLocationCount()
        {
            // Rescans all drawings on each call.
            return this.GetAllLeaders().Count();
        }

        public List<KeyNote> GetKeyNotes()
        {
            // Drawing notes whatever their visibility; GetProjectNotes keeps only visible project
            // notes, and GetPrintableKeyNotes only visible drawing notes with non-blank content.
            return this._library.Where(x => x.ProjectWide != true).OrderBy(x => x.Label, new ExcelColumnStyleCompare()).ToList();
        }
        public List<KeyNote> GetProjectNotes()
        {
            return this._library.Where(x => x.ProjectWide == true && x.Visible == true).OrderBy(x => x.Label, new ExcelColumnStyleCompare()).ToList();
        }
        public List<KeyNote> GetPrintableKeyNotes()
        {
            return this._library.Where(n => n.Visible == true && n.ProjectWide == false && !string.IsNullOrWhiteSpace(n.Content)).OrderBy(x => x.Label, new ExcelColumnStyleCompare()).ToList();
        }

        public List<KeyNoteViewModel> GetNoteDetails(bool keynotes)
        {
            List<KeyNoteViewModel> viewmodels = new List<KeyNoteViewModel>();

            // keynotes true selects drawing notes and false selects project notes; each view model
            // calls GetAllLeaders, so every note rescans all drawings.
            foreach (KeyNote note in this._library.Where(x => x.ProjectWide != keynotes).OrderBy(x => x.Label, new ExcelColumnStyleCompare()))
            {
                viewmodels.Add(new KeyNoteViewModel(note, this.GetAllLeaders(note.ID)));
            }

            return viewmodels;
        }

        public KeyNote GetNote(int id)
        {
            // Null when no note has the ID.
            return this._library.Where(x => x.ID == id).FirstOrDefault();
        }
        public List<KeyNote> GetDrawingNoteContent(List<int> drawingIds)
        {
            List<int> notes = new List<int>();
            foreach(int drawingId in drawingIds)
            {
                ComboLeader[] leaders = GetLeaders(drawingId);
                if (leaders != null)
                {
                    IEnumerable<int> notesInLayout = from x in leaders select x.NoteID;
                    notes.AddRange(notesInLayout);
                }
            }
            // A note placed several times is listed once; leader note IDs with no library note are
            // dropped by the filter below.
            notes = notes.Distinct().ToList();

            return this._library.Where(x => notes.Contains(x.ID)).OrderBy(x => x.Label, new ExcelColumnStyleCompare()).ToList();
        }

        public EntityChanges UpdateDrawing(int DrawingID)
        {
            EntityChanges changes = new EntityChanges();
            EntityManager.EntityManager entMgr = IXRARIX.Project.Project.Instance.GetDrawingEntities(DrawingID);

            if (entMgr != null)
            {
                ComboLeader[] leaders = GetLeaders(DrawingID);
                foreach(ComboLeader leader in leaders)
                {
                    if (leader != null)
                    {
                        KeyNote note = this.GetNote(leader.NoteID);
                        // Leaders whose note is not in the library are left unchanged.
                        if (note != null)
                        {
                            // Leader text is the label when markers are shown, else the content; a
                            // leader is changed and recorded only when marker mode, visibility or
                            // text differs.
                            if (leader.ShowMarker != this.ShowMarker || leader.Visible != note.Visible || leader.Content != (this.ShowMarker ? note.Label : note.Content))
                            {
                                leader.ShowMarker = this.ShowMarker;
                                leader.Content = this.ShowMarker ? note.Label : note.Content;
                                leader.Visible = note.Visible;
                                changes.ModifiedEnt(leader);
                            }
                        }
                    }
                }
            }

            return changes;
        }

        private ComboLeader CreateLocationEntities(EntityManager.EntityManager entMgr, KeyNoteLocation location)
        {
            //verify the note is still valid/hasn't been deleted with something else going on
            KeyNote note = (from x in this._library where x.ID == location.NoteID select x).FirstOrDefault();

            if (entMgr == null || note == null)
            {
                return null;
            }

            //find the global key note technical pen
            Layer keynotePen = entMgr.Layers.GetAllLayers().FirstOrDefault(x => x.IsSystemLayer == true && x.Name == "Keynotes");
            
            // When the drawing has no "Keynotes" system layer, one is added to the global layers
            // under the "System Layers" system layer, then looked up in this drawing by its global
            // ID.
            if (keynotePen == null)
            {
                //didn't exist so make it
                Layer systemLayers = IXRARIX.Project.Project.Instance.GlobalLayers.GetAllTopLayers().FirstOrDefault(x => x.IsSystemLayer == true && x.Name == "System Layers");
                keynotePen = IXRARIX.Project.Project.Instance.GlobalLayers.AddLayer("Keynotes", System.Drawing.Color.Black, IXRARIX.BaseDesigner.Drawing.Layer.ColorModes.ByEntity, IXRARIX.BaseDesigner.Drawing.Layer.Modes.Editable, systemLayers, true, -1, -1);
                keynotePen = entMgr.Layers.FindLayerFromGlobal(keynotePen.ID);
            }
            if (note != null)
            {
                // Scale stays 1 unless the drawing has a SensorPatternMgr, whose BaseBlkDefScale
                // is used.
                double malletScale = 1;
                if (entMgr.SensorPatternMgr != null)
                {
                    malletScale = entMgr.SensorPatternMgr.BaseBlkDefScale;
                }

                ComboLeader newLeader = entMgr.CreateComboLeader(location.NoteID, location.ArrowCoordinates == null ? null : location.ArrowCoordinates.ToArray(), this.ShowMarker ? note.Label : note.Content, location.Basepoint, malletScale, this.ShowMarker);

                // The leader keeps its default layer when no "Keynotes" layer was found for the
                // drawing.
                if (keynotePen != null)
                {
                    newLeader.Layer = keynotePen.ID;
                }

                return newLeader;
            }

            return null;
        }

        //order the notes by existing alpha labels, then reset and re-assign the labels based on that order
        public void RelabelNotes()
        {
            // sorted holds the same note objects as the library, so clearing and reassigning here
            // edits the stored notes, keeping their previous label order.
            var sorted = this._library.OrderBy(x => x.Label, new ExcelColumnStyleCompare()).ToList();

            foreach (var note in sorted)
            {
                note.Label = null;
            }

            //now reassign based on the order
            foreach (var note in sorted.Where(x => x.Visible == true))
            {
                note.Label = NextDefaultNoteLabel(!note.ProjectWide, sorted);
            }
            foreach (var note in sorted.Where(x => x.Visible == false))
            {
                note.Label = NextDefaultNoteLabel(!note.ProjectWide, sorted);
            }
        }

        //export all key notes to csv
        public bool ExportKeynotes(string filePath)
        {
            try
            {
                //create columns
                System.Data.DataTable table = new System.Data.DataTable();
                table.Columns.Add("Label");
                table.Columns.Add("Category");
                table.Columns.Add("Content");
                table.Columns.Add("Visible");
                table.Columns.Add("ProjectWide");
                // The output always gets a .csv extension in the same folder, e.g. a path ending
                // in notes.txt writes notes.csv beside it.
                string filename = Path.GetFileNameWithoutExtension(filePath) + ".csv";
                filePath = Path.Combine(Path.GetDirectoryName(filePath), filename);

                foreach (KeyNote note in _library)
                {
                    table.Rows.Add(note.Label, note.Category, note.Content, note.Visible, note.ProjectWide);
                }
                // Any failure, including writing the file, returns false rather than throwing.
                CSVHelper.DataTableToCSV(table, filePath);
                return true;
            }
            catch { return false; }
        }

        //import key notes from csv
        public bool ImportKeynotes(string filePath)
        {
            try
            {
                var table = CSVHelper.CSVToDataTable(filePath);
                // All five columns must be present; otherwise the thrown exception is caught below
                // and the method returns false.
                if (table.Columns.Contains("Label") == true && table.Columns.Contains("Category") && table.Columns.Contains("Content") 
                    && table.Columns.Contains("Visible") && table.Columns.Contains("ProjectWide"))
                {
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        // Rows with empty Content, or a ProjectWide or Visible cell that
                        // bool.TryParse rejects, are skipped; a cell that is not a string makes a
                        // cast throw, returning false while notes from earlier rows stay added.
                        if (string.IsNullOrEmpty((string)row["Content"]))
                            continue;
                        if (bool.TryParse((string)row["ProjectWide"], out bool projectWide) == false)
                            continue;
                        if (bool.TryParse((string)row["Visible"], out bool visible) == false)
                            continue;

                        // AddNote assigns a new ID and default label and category, then the file's
                        // label and category overwrite them unchecked, so imported labels can
                        // repeat existing ones.
                        KeyNote newNote = this.AddNote((string)row["Content"], projectWide);
                        newNote.Label = (string)row["Label"];
                        newNote.Category = (string)row["Category"];
                        newNote.Visible = visible;
                    }
                    // Returns true even when every row was skipped.
                    return true;
                }
                else
                {
                    throw new Exception("Unsupported csv file format");
                }
            }
            catch { return false; }
        }

        //this needs to be called when deserializing
        protected void OnDeserialized()
        {
            // Runs as protobuf-net's after-deserialize callback registered in MetaInfoVersion1;
            // the library is created here when the stream held no notes.
            this._IDManager = new IDManager(GetHighestID());
            
            if (this._library == null)
            {
                this._library = new List<KeyNote>();
            }
        }
        protected int GetHighestID()
        {
            int highestID = 0;
            if (this._library != null && this._library.Count > 0)
            {
                highestID = (from x in this._library select x.ID).Max();
            }
            // Highest note ID, never below 1; e.g. IDs 3 and 7 give 7, and an empty library gives
            // 1.
            return highestID < 1 ? 1 : highestID;
        }
        public static RuntimeTypeModel DefineMetaInfo(RuntimeTypeModel model, int version)
        {
            //if the model was null, then use the default to continue
            if (model == null)
                model = RuntimeTypeModel.Default;

            model = KeyNoteManager.MetaInfoVersion1(model);

            return model;
        }
        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // The IsDefined guards let this run repeatedly on the shared default model without
            // adding a type twice.
            if (model.IsDefined(typeof(KeyNoteManager)) == false)
            {
                MetaType keymetaType = model.Add(typeof(KeyNoteManager), false);
                // These numbers are the protobuf field tags in saved data; changing or reusing one
                // stops older data from loading into the right member.
                keymetaType.Add(1, "_library");
                keymetaType.Add(3, "ShowMarker");
                keymetaType.SetCallbacks(null, null, null, "OnDeserialized");
            }

            if (model.IsDefined(typeof(KeyNote)) == false)
            {
                MetaType notetype = model.Add(typeof(KeyNote), false);
                notetype.Add(1, "ID");
                notetype.Add(2, "Label");
                notetype.Add(3, "Category");
                notetype.Add(4, "Content");
                notetype.Add(5, "ProjectWide");
                notetype.Add(6, "Visible");
            }
            
            return model;
        }
        public byte[] ToByteArray()
        {
            RuntimeTypeModel model = DefineMetaInfo(null, CurrentVersion);

            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    // If Serialize throws, the exception is swallowed and the bytes written so
                    // far, possibly none, are returned.
                    model.Serialize(ms, this);
                }
                catch (Exception)
                {
                }

                //converts our memory stream into a byte[]
                return ms.ToArray();
            }
        }
        public void SerializeToFile(string path)
        {
            // Overwrites any existing file at path.
            File.WriteAllBytes(path, this.ToByteArray());
        }
        public static KeyNoteManager byteToObject(byte[] arr, int version, RuntimeTypeModel existing = null)
        {
            RuntimeTypeModel model = DefineMetaInfo(existing, version);

            using (MemoryStream ms = new MemoryStream(arr))
            {
                try
                {
                    // Deserializes into a fresh manager and returns null on any failure; an
                    // existing model lets the caller reuse its registered types.
                    var test = ((KeyNoteManager)model.Deserialize(ms, new KeyNoteManager(), typeof(KeyNoteManager)));
                    return test;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
