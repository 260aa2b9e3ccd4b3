/*
 * Draws a keynote callout using the vertex-picking flow of the Line command, and on completion
 * turns the clicked points into a keynote location in the current designer. Label, Category and
 * Content appear in the property panel. While an existing note is referenced they read and write
 * that note; otherwise they hold the values used to create a new note. Start resolves
 * OptionalParameter to a note ID, and Execute creates the note if none was found, adds the
 * location entity to the scene and records undo and redo around it.
 */
using System;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner;
using System.ComponentModel;
using static IXRARIX.BaseDesigner.Commands.Shortcut;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.KeyNoteManager;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class PlaceKeyNoteCallout : Line
    {        
        /// <summary>
        /// Null means Execute will create a new note from the local fields. After Execute it holds
        /// the note that was used, so later property edits go straight to that note until Start
        /// runs again.
        /// </summary>
        private KeyNote referencedNote;
        

        private string _label;
        [Browsable(true), DisplayName("Label"), Description("Callout Label"), Category("Keynote")]
        public string Label
        {
            get
            {
                if (referencedNote != null)
                {
                    return referencedNote.Label;
                }
                else
                {
                    return _label;
                }
            }
            set
            {
                if (referencedNote != null)
                {
                    // Writing both keeps the local field equal to the note, so the value survives
                    // if Start later clears the reference. Category and Content follow the same
                    // rule.
                    _label = referencedNote.Label = value;
                }
                else
                {
                    _label = value;
                }
            }
        }

        private string _category;
        [Browsable(true), DisplayName("Category"), Description("Used to help organize notes"), Category("Keynote")]
        public string Category
        {
            get
            {
                if (referencedNote != null)
                {
                    return referencedNote.Category;
                }
                else
                {
                    return _category;
                }
            }
            set
            {
                if (referencedNote != null)
                {
                    _category = referencedNote.Category = value;
                }
                else
                {
                    _category = value;
                }
                
            }
        }


        private string _content;
        [Browsable(true), DisplayName("Content"), Description("Text to be displayed in key note legend"), Category("Keynote")]
        public string Content
        {
            get { 
                if (referencedNote != null)
                {
                    return referencedNote.Content;
                }
                else
                {
                    return _content;
                }
            }
            set
            {
                if (referencedNote != null)
                {
                    _content = referencedNote.Content = value;
                }
                else
                {
                    _content = value;
                }

            }
        }

        [Browsable(false), DisplayName("Style"), Description("Thickness and pattern")]
        public LineStyle LineStyle { get; set; }


        public PlaceKeyNoteCallout(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 4;
            _name = "PlaceNoteCallout";
            _shortcutKey = "k";
            _shortCutKeyModifier = KeyboardModifiers.CTL;
            StatusBarName = "PLACE KEYNOTE";
            
            // Category has no default and stays null unless it is set.
            _content = "Content";

            basepoint.hint = string.Format("{0} - Left-click first vertex", StatusBarName);
            repeat.hint = string.Format("{0} - Left-click next vertex or right-click to complete", StatusBarName);
            CanBeRepeatedWithRightClick = false;            
            focusOpenGLStart = false;
        }

        public override void Start()
        {
            int noteID = -1;
            referencedNote = null;
            // An OptionalParameter of "12" looks up note 12; an empty or non-numeric one leaves
            // referencedNote null.
            if(!string.IsNullOrEmpty(OptionalParameter) && int.TryParse(OptionalParameter, out noteID))
            {
                referencedNote = Project.Project.Instance.KeyNoteManager.GetNote(noteID);
            }

            // Also reached when GetNote finds no note for the parsed ID, so a new default label is
            // taken in either case.
            if (referencedNote == null)
            {
                _label = Project.Project.Instance.KeyNoteManager.NextDefaultNoteLabel(true);                
            }

            base.Start();
            designer.PropertyPanel.SelectPropertyText("Content", StatusBarName);
        }

        public override bool Execute()
        {            
            undoRedo.CreateUndo(null);
            OGdesigner.PreviewEnd(); 
            // With no points, no note or location is made and only a cancel status is raised.
            if (Points.Count > 0)
            {
                if (referencedNote == null)
                {
                    referencedNote = Project.Project.Instance.KeyNoteManager.AddNote(_label, _category, _content);
                }

                Entity ent;
                // Two or more points give a multi-vertex location; a single click gives a point
                // location.
                if (Points.Count > 1)
                {
                    ent = Project.Project.Instance.KeyNoteManager.AddNoteLocation(designer.DesignerID, referencedNote.ID, Points.ToArray());
                }
                else
                {
                    ent = Project.Project.Instance.KeyNoteManager.AddNoteLocation(designer.DesignerID, referencedNote.ID, Points[0]);
                }     
                ent.Color = LineColor;
                // A count of one means this is the project's first note location, and only then is
                // the layers panel rebuilt from the entity manager's layers.
                if (Project.Project.Instance.KeyNoteManager.GetNoteLocationCount() == 1)
                {
                    OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                }
                OGdesigner.SceneAdd(new Entity[] { ent }, true);
                // The redo state holds the new location entity, while the undo state above was
                // taken before anything was added.
                undoRedo.CreateRedo(new Entity[] { ent });

                CreateUndoItem(null);


                RaiseCommandStatusChanged(StatusTypes.ClickInput, string.Format("{1} - Line or Polygon Created with {0} vertices", Points.Count(), StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged( StatusTypes.ClickInput, string.Format("{0} - Command Canceled", StatusBarName));
            }
            OGdesigner.Draw();
            return true;//all steps completed
        }
    }
}
