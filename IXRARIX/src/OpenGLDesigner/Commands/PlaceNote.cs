/*
 * Runs an interactive print-page command that places a note, read from a file, at a clicked point.
 * Start loads the note from the file named by OptionalParameter. If no name is given, it uses the
 * last file loaded by any PlaceNote command, and it cancels when neither yields a note. On the
 * first mouse move, HandleMouseMove builds the preview block from the note's title, body and text
 * height; on every move it replaces a single block instance at the cursor. Changing TextHeight
 * drops that block, so the next move rebuilds it at the new height. A right mouse-up runs Execute,
 * which clears the preview and, if the basepoint was picked, adds the real note to the page and
 * the scene between undo and redo snapshots.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.PrintPageDesigner;
using IXRARIX.OpenGLDesigner;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Note")]
    public class PlaceNote : basePrintCommand
    {
        /// <summary>
        /// This is the only step; its Location is the note basepoint, and its Complete flag decides
        /// whether Execute places anything.
        /// </summary>
        protected BasepointStep pt1;
        private float textHeight;
        /// <summary>
        /// Static, so a file loaded in one run is reused by later PlaceNote commands started
        /// without a parameter.
        /// </summary>
        private static string lastFilename;
        public PlaceNote(IXRARIX.PrintPageDesigner.PrintDesigner designer) : base(designer)
        {
            _id = 38;
            _name = "PlaceNote";
            _shortcutKey = "pd";
            StatusBarName = "PLACE NOTE";
            CanBeRepeatedWithRightClick = true;
            DefineSteps();
        }

        [Browsable(true), DisplayName("Text Height")]
        public float TextHeight
        {
            get { return textHeight; }
            set
            {
                // Non-positive values are ignored. A valid change discards the preview block and
                // its entities so that HandleMouseMove rebuilds them at the new height.
                if (value > 0)
                {
                    this.textHeight = (float)value;
                    if (this.baseBlock != null)
                    {
                        OGdesigner.PreviewDelete(this.baseBlock.AppId);
                        this.baseBlock = null;
                        OGdesigner.EntManager.RemoveEntities(this.previewEntities);
                    }
                }
            }
        }
        /// <summary>
        /// Title is filled from the loaded note in Start and copied onto the note item; it is
        /// hidden from the property grid.
        /// </summary>
        [Browsable(false), DisplayName("Text Height")]
        public string Title { get; set; }
        [Browsable(false), DisplayName("Text Height")]
        public string Body { get; set; }
        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, BaseCommand.StatusTypes.Prompt, string.Format("{0} - Left-click to place", this.StatusBarName), "GetBasepoint");
            steps = new List<OperationStep>
            {
                pt1
            };
        }
        /// <summary>
        /// A right click finishes placement, and the event still reaches the base handler
        /// afterwards.
        /// </summary>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.Execute();
            }
            return base.HandleMouseUp(e);
        }
        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();
            OpenGLDesigner.PickPointData pickPointData = OGdesigner.PickGetPointData(e.X, e.Y);
            PickPointDisplay(pickPointData);

            // The preview entities are created here on demand, so a null block, on the first move
            // or after a TextHeight change, rebuilds them from the current Title, Body and height.
            if (this.baseBlock == null)
            {
                this.previewEntities = CreateNotePageItem(true);

                this.baseBlock = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(),
                this.previewEntities), previewColor, OGdesigner.showAttributePoints).FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }
            if (this.baseBlock != null)
            {
                // Removes the previous instance so only one note outline follows the cursor.
                if (this.blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(this.blockInstanceId);
                }

                this.blockInstanceId = OGdesigner.PreviewId();
                // The instance plane comes from the model pick point, built with angles 0, 0 and a
                // factor of 1.
                Display.Entities.BlockInstance baseInstance = new Display.Entities.BlockInstance(this.blockInstanceId, OpenGLDesigner.EntityConvert.toPlane(pickPointData.Point, Shape.CreateLCSfromAngles(0, 0), 1d), this.baseBlock.AppId);
                OGdesigner.PreviewAdd(baseInstance);
            }

            OGdesigner.Draw();
            return true;
        }

        private IXRARIX.BaseDesigner.Drawing.Entity[] CreateNotePageItem(bool isPreview)
        {
            var item = new IXRARIX.PrintPageDesigner.PageItems.NotePageItem(this.PrintDesigner.PageItems)
            {
                Basepoint = pt1.Location,
                TextHeight = textHeight,
                Title = Title,
                Body = Body
            };
            item.Update();

            // Only the final item joins the page list.
            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(item);
            }
            else
            {
                // Preview entities are kept out of the entity manager and drawn in previewColor.
                designer.EntManager.RemoveEntities(item.DrawData);
                foreach (var ent in item.DrawData)
                {
                    ent.Color = previewColor;
                }
            }
            return item.DrawData;
        }

        public override void Start()
        {
            // Precedence: an explicit parameter is used first, then the remembered lastFilename;
            // if neither exists, the command cancels.
            string fileName = OptionalParameter;
            if (string.IsNullOrEmpty(OptionalParameter))
            {
                if (string.IsNullOrEmpty(lastFilename))
                {
                    Cancel();
                    return;
                }
                fileName = lastFilename;
            }
            // A null result from the note controller cancels the command before any step begins.
            var note = this.PrintDesigner.noteController.OpenFromFile(fileName);
            if (note != null)
            {
                // Each start resets the text height to 0.125 before copying the note's title and
                // body.
                this.textHeight = 0.125f;
                this.Title = note.Title;
                this.Body = note.Body;
            }
            else
            {
                Cancel();
                return;
            }

            // The file name is remembered only after a successful load, so a file that fails never
            // replaces the last good one.
            lastFilename = fileName;

            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Info, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];
            currentStep.Begin();
            // Preview mode starts after the step begins; the preview itself is built lazily on the
            // first mouse move.
            OGdesigner.PreviewStart();
        }
        public override void Cancel()
        {
            this.OGdesigner.PreviewEnd();
            base.Cancel();
        }
        public override bool Execute()
        {
            // The cursor instance, the preview entities in the scene and preview mode are all torn
            // down before the outcome is decided, so both branches leave no preview behind.
            if (blockInstanceId > 0)
            {
                OGdesigner.PreviewDelete(this.blockInstanceId);
            }

            this.OGdesigner.SceneRemove(this.previewEntities);
            this.OGdesigner.PreviewEnd();

            OGdesigner.EntManager.RemoveEntities(this.previewEntities);
            if (pt1.Complete)
            {
                // The undo snapshot is taken before the item is added and the redo snapshot after,
                // so together they bracket the placement.
                base.undoRedo.CreateUndo(null);
                var newEnt = CreateNotePageItem(false);
                OGdesigner.SceneAdd(newEnt, true);
                base.selectedEntities.Clear();

                base.undoRedo.CreateRedo(null);
                CreateUndoItem();
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Action, string.Format("{0} - Command Finished", StatusBarName));
            }
            else
            {
                RaiseCommandStatusChanged(BaseCommand.StatusTypes.Action, string.Format("{0} - Command Canceled", StatusBarName));
            }
            this.OGdesigner.Draw();
            return true;
        }


    }
}
