/*
 * Imports the entities of a DWG or DXF file and places them on the print page as a note. Start
 * picks a file name from the optional parameter, then from the last file that imported well (a
 * static field shared by every instance), then from an open-file dialog, and loads the entities
 * into noteEnts. Mouse moves build a preview block from those entities once and then move a scaled
 * instance of it to the cursor. Execute is called by HandleMouseUp on a right-click. If the
 * basepoint was picked, it builds a DWGNotePageItem inside an undo/redo pair and adds it to the
 * scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Display;
using Display.Entities;
using Display.Entities.Data;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.PrintPageDesigner;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using System.ComponentModel;
using IXRARIX.PrintPageDesigner.PageItems;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Note")]
    public class PlaceDWGNote : basePrintCommand
    {
        /// <summary>
        /// The only step. Its Location becomes the note's basepoint, and its Complete flag decides
        /// whether Execute creates the note or reports a cancel.
        /// </summary>
        protected BasepointStep pt1;

        /// <summary>
        /// Null until Start imports a file. It feeds both the preview block and the page item.
        /// </summary>
        protected Entity[] noteEnts;

        private Vector3 lastLocation;

        /// <summary>
        /// Static, so a later run with no optional parameter reuses this file without showing the
        /// dialog.
        /// </summary>
        private static String lastFilename;

        private double drawingScale;

        [Browsable(true)]
        [DisplayName("Scale Factor")]
        [Description("Scale Drawing to fit on page")]
        public double DrawingScale
        {
            get { return this.drawingScale; }
            set
            {
                // Zero, negative and NaN values fail the check and are ignored, so the scale stays
                // positive.
                if (this.drawingScale != value && value > 0)
                    this.drawingScale = value;
            }

        }

        public PlaceDWGNote(PrintDesigner designer)
            : base(designer)
        {
            this._id = 4;

            this._name = "PlaceDWGNote";
            this._shortcutKey = "pr";
            this.StatusBarName = "PLACE DETAIL";
            this.CanBeRepeatedWithRightClick = true;

            // Start indexes steps[stepID], so the step list must exist before the command starts.
            this.DefineSteps();
            this.drawingScale = 1.0;
        }

        private void DefineSteps()
        {
            // StatusBarName is already set by the constructor, so the prompt includes it.
            this.pt1 = new BasepointStep(this, StatusTypes.Command, String.Format("{0} - Left-click to place", this.StatusBarName), "GetBasepoint");

            this.steps = new List<OperationStep>()
			{
				this.pt1
			};
        }

        /// <summary>
        /// Finishing the basepoint does not commit. Placement is only committed through Execute.
        /// </summary>
        protected override void StepCompleted()
        {
        }

        /// <summary>
        /// A right-click commits first, and the base handler still receives the event afterwards.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // Check for right-click
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
                this.Execute();

            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            this.OGdesigner.PreviewStartFrame();

            // Interpret pick on key
            OpenGLDesigner.PickPointData pickData = this.OGdesigner.PickGetPointData(e.X, e.Y);
            this.PickPointDisplay(pickData);

            // fresh preview instance
            if (this.noteEnts != null && this.baseBlock == null)
            {
                // The block definition is built only while baseBlock is null, so the imported
                // entities are converted once and then reused on every later move.
                var block = new BlockDefinition(this.OGdesigner.PreviewId(), this.noteEnts);
                var converted = OpenGLDesigner.EntityConvert.toDispEntity(block, previewColor, this.OGdesigner.showAttributePoints);
                this.baseBlock = converted.FirstOrDefault() as Block;
                this.OGdesigner.PreviewAdd(this.baseBlock);
            }

            // Process Current Preview
            if (this.baseBlock != null)
            {
                // Update Preview Value
                if (this.blockInstanceId > 0)
                    this.OGdesigner.PreviewDelete(this.blockInstanceId);
                // The previous instance is deleted before a new id is taken, so the preview shows
                // only one copy at a time.
                this.blockInstanceId = this.OGdesigner.PreviewId();
                // The plane sits at the picked point with zero angles and is scaled by
                // DrawingScale, so the preview matches the size the note will have.
                var plane = OpenGLDesigner.EntityConvert.toPlane(pickData.Point, Shape.CreateLCSfromAngles(0,0),
                    this.DrawingScale);
                var instance = new BlockInstance(this.blockInstanceId,plane,
                    this.baseBlock.AppId);
                this.OGdesigner.PreviewAdd(instance);
            }

            // display all entities
            this.OGdesigner.Draw();

            // commit data
            this.lastLocation = pickData.Point;
            // Argument {1} is the command name and {0} is the point, shown with two decimals.
            base.RaiseCommandStatusChanged(StatusTypes.Command,
                string.Format("{1} - Left-click to select location: {0:N2}",
                    pickData.Point, this.StatusBarName));
            return true;
        }

        private Entity[] CreateNoteItem()
        {
            // Update runs after the basepoint, scale and entities are set, and the item is added
            // to the page list before its DrawData is returned to Execute.
            var pageItem = new DWGNotePageItem(this.PrintDesigner.PageItems)
            {
                NoteEnts = noteEnts, 
                Basepoint = this.pt1.Location,
                Scale = DrawingScale
            };

            pageItem.Update();
            this.PrintDesigner.PageItems.ItemList.Add(pageItem);
            return pageItem.DrawData;
        }

        public override void Start()
        {
            // Resolution order. A non-empty parameter wins. If it is empty, the last good file is
            // used, and if there is none, the dialog is shown.
            var CADfilename = this.OptionalParameter;
            if (string.IsNullOrEmpty(this.OptionalParameter))
            {
                if (!string.IsNullOrEmpty(lastFilename))
                {
                    CADfilename = lastFilename;
                }
                else
                {
                    // Prompt user
                    using (var ofd = new OpenFileDialog
                    {
                        Title = "Select CAD File",
                        Multiselect = false,
                        Filter = "DWG/DXF Files (.DWG, .DXF)|*.DWG; *.DXF;"
                    })
                    {
                        // Closing the dialog without OK leaves the name empty, and the else branch
                        // below cancels.
                        if (ofd.ShowDialog() == DialogResult.OK)
                            CADfilename = ofd.FileName;
                    }
                }
            }

            if (!string.IsNullOrEmpty(CADfilename))
            {
                // The busy indicator stays on through the import and is cleared on both the
                // failure path and the success path.
                this.designer.UI.ShowUIBusy(true);
                var ogController = new CADController();
                noteEnts = ogController.ImportCADFile(CADfilename, new EntityManager(), (OpenGLDesigner)this.designer, true).ToArray();
                // An empty import only shows a notification here. The length check below then
                // cancels.
                if (noteEnts.Count() == 0)
                {
                    designer.UI.ShowNotificationBar(
                        string.Format("No entities were imported! Make sure the file isn't open in another program and that it has entities in it. "),
                        BaseDesigner.AppUIController.NotificationType.Error
                    );
                }
            }
            else
            {
                this.Cancel();
                return;
            }

            if (noteEnts != null && noteEnts.Length > 0)
            {
                // The file is remembered only when it yielded entities, so a failed file is asked
                // for again next time.
                lastFilename = CADfilename;
                base.RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", this.StatusBarName));

                this.currentStep = this.steps[this.stepID];
                this.currentStep.Begin();
            }
            else
            {
                this.designer.UI.ShowUIBusy(false);
                this.Cancel();
                return;
            }

            // unlock the ui
            this.designer.UI.ShowUIBusy(false);
        }

        public override void Cancel()
        {
            // The preview entities are removed and the preview is ended before the base cancel
            // runs.
            this.designer.EntManager.RemoveEntities(this.previewEntities);
            this.OGdesigner.PreviewEnd();
            base.Cancel();
        }

        public override bool Execute()
        {
            // The preview and selection are cleared first, so the commit path and the cancel path
            // both leave no preview behind.
            this.designer.EntManager.RemoveEntities(this.previewEntities);
            this.OGdesigner.PreviewEnd();
            this.selectedEntities.Clear();

            if (this.pt1.Complete)
            {
                // Create Undo
                base.undoRedo.CreateUndo();

                // create Entity
                var ents = CreateNoteItem();

                // If the page item produced no draw data, the method reports an error and returns
                // false without redrawing.
                if (ents == null)
                {
                    base.RaiseCommandStatusChanged(StatusTypes.Error, String.Format("{0} - Not enough information to generate note", this.StatusBarName));
                    return false;
                }

                // Add to scene
                this.OGdesigner.SceneAdd(ents, true);

                // Call after the ouput so the Object is initialized before saving it to the Redo
                base.undoRedo.CreateRedo();
                base.CreateUndoItem();

                base.RaiseCommandStatusChanged(StatusTypes.Finish, String.Format("{0} - Command Finished", this.StatusBarName));
            }
            else
            {
                base.RaiseCommandStatusChanged(StatusTypes.Finish, String.Format("{0} - Command Canceled", this.StatusBarName));
            }

            // The view is redrawn on both the commit path and the cancel path.
            this.OGdesigner.Draw();
            return true;
        }
    }
}
