/*
 * Places an air riser page item on the print page at one picked point. Start reads the optional
 * parameter as either rooms or a bridge, then builds a preview copy of the item's draw data.
 * HandleMouseMove wraps that copy in one preview block and, on each move, replaces a single block
 * instance at the cursor. A right-click release runs Execute, which clears the preview. If the
 * point was picked, Execute builds the real item, adds it to the page list and scene inside an
 * undo/redo pair, and refreshes the placed lookup.
 */
using Display.Entities;
using Display.Entities.Data;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Entity = IXRARIX.BaseDesigner.Drawing.Entity;
using BlockInstance = Display.Entities.BlockInstance;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Riser")]
    public class PlaceAirRiser : basePrintCommand
    {
        protected BasepointStep pt1;
        private Vector3 lastLocation;

        /// <summary>
        /// Holds the designer id from the last group that Start parsed.
        /// </summary>
        public int designerID = -1;

        /// <summary>
        /// Used only when Rooms is empty.
        /// </summary>
        public DrawingEntity bridge;

        public List<DrawingEntity> Rooms { get; set; } = new List<DrawingEntity>();

        public PlaceAirRiser(PrintPageDesigner.PrintDesigner designer)
            : base(designer)
        {
            _id = 4;
            _name = "PlaceAirRiser";
            _shortcutKey = "pr";

            StatusBarName = "PLACE AIR RISER";

            DefineSteps();

            drawingScale = 1;

            AutoScale = false;
            // The default wrap is four columns. This value, like DrawingScale, is copied onto the
            // page item.
            Columns = 4;
        }

        public bool AutoScale { get; set; }

        [Browsable(true)]
        [DisplayName("Max Columns")]
        [Description("Columns before row wrap")]
        public int Columns { get; set; }

        /// <summary>
        /// Starts at 1. CreateLayoutPageItem applies it to the item once at creation and again
        /// after the bounds are measured.
        /// </summary>
        private double drawingScale;
        [Browsable(false)]
        [DisplayName("Scale")]
        [Description("Scale Drawing to fit on page")]
        public double DrawingScale
        {
            get { return drawingScale; }
            set
            {
                if (drawingScale != value)
                {
                    drawingScale = value;
                }
            }
        }

        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");

            steps = new List<OperationStep>() { pt1 };
        }


        /// <summary>
        /// There is nothing to do between steps, because the only step is the placement point and
        /// placement happens in Execute.
        /// </summary>
        protected override void StepCompleted()
        {

        }


        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }
            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();

            OpenGLDesigner.PickPointData pickData = OGdesigner.PickGetPointData(e.X, e.Y);
            PickPointDisplay(pickData);

            // The preview block is built once from previewEntities, and later moves reuse it.
            if (previewEntities != null && baseBlock == null)
            {
                List<Display.Entities.Entity> dispEnts = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = dispEnts.FirstOrDefault() as Block;
                OGdesigner.PreviewAdd(baseBlock);
            }
            if (baseBlock != null)
            {
                // Each move deletes the previous instance before adding one at the picked point,
                // so only one instance follows the cursor. An id of 0 or less means none has been
                // added yet.
                if (blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(blockInstanceId);
                }
                blockInstanceId = OGdesigner.PreviewId();
                BlockInstance newBlockInst = new BlockInstance(blockInstanceId, new Plane(pickData.PointDisp), baseBlock.AppId);
                OGdesigner.PreviewAdd(newBlockInst);
            }



            OGdesigner.Draw();
            lastLocation = pickData.Point;
            // {0:N2} formats the picked point and {1} the command name; the argument order is
            // swapped relative to the text.
            RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{1} - Left-click to select location: {0:N2}", pickData.Point, StatusBarName));

            return true;
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            return base.HandleKeyDown(e);
        }

        private Entity[] CreateLayoutPageItem(bool isPreview)
        {
            AirRiserPageItem item;
            // Rooms take priority; the bridge is used only when no room was parsed.
            if (Rooms != null && Rooms.Count > 0)
            {
                item = new AirRiserPageItem(PrintDesigner.PageItems) { Rooms = Rooms, ConvertToBlack = false, Scale = DrawingScale, Columns = Columns };

            }
            else
            {
                item = new AirRiserPageItem(PrintDesigner.PageItems) { AirBridge = bridge, ConvertToBlack = false, Scale = DrawingScale, Columns = Columns };
            }

            item.SetLabel();
            item.Update();


            IXRARIX.BaseDesigner.Drawing.Rectangle bounds = null;
            // Without draw data there is nothing to place. Execute treats this null result as a
            // cancel.
            if (item.DrawData == null)
            {
                return null;
            }
            // If several block definitions are present, the bounds of the last one are used.
            foreach (Entity ent in item.DrawData)
            {
                if (ent is BlockDefinition)
                {
                    BlockDefinition drawing = (BlockDefinition)ent;
                    drawing.GetBounds(false);
                    bounds = drawing.Bounds;
                }
            }

            if (bounds != null)
            {
                // For a bounds basepoint of (2,3), width 4 and length 6, the offset is (0,6). With
                // a pick at (10,10), item.Basepoint becomes (10,4).
                Vector3 offset = new Vector3(bounds.Basepoint.X - bounds.Width / 2, bounds.Basepoint.Y + bounds.Length / 2, 0);

                item.Scale = drawingScale;
                item.Basepoint = pt1.Location + (new Vector3() - offset);


                if (item.BlockInstance != null)
                {
                    // Keeps the block instance at the item's X and Y after the basepoint change.
                    item.BlockInstance.Basepoint = new Vector3(item.X, item.Y, 0);
                }

            }
            // Update runs again so the draw data reflects the new basepoint and scale.
            item.Update();
            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(item);
            }
            else
            {
                // The preview item is not kept in the page list. Its entities are removed from the
                // entity manager, and the array serves only to build the preview block.
                designer.EntManager.RemoveEntities(item.DrawData);
            }

            return item.DrawData;
        }



        public override void Start()
        {
            if (!String.IsNullOrEmpty(OptionalParameter))
            {
                // The value is read in groups of three: designer id, room id, bridge id. For
                // example, "7,12,0,7,0,5" adds room 12 and sets bridge 5, both for drawing 7.
                // Values that fail to parse become 0, and a group whose designer id is not
                // positive is ignored.
                var args = OptionalParameter.Split(',');
                for (int i = 0; i < args.Length; i += 3)
                {
                    int roomId = -1, bridgeId = -1;
                    Int32.TryParse(args[i], out designerID);
                    Int32.TryParse(args[i + 1], out roomId);
                    Int32.TryParse(args[i + 2], out bridgeId);

                    if (designerID > 0 && roomId > 0)
                    {
                        Rooms.Add(new DrawingEntity() { DrawingID = designerID, EntityID = roomId });
                    }
                    else if (designerID > 0 && bridgeId > 0)
                    {
                        bridge = new DrawingEntity() { DrawingID = designerID, EntityID = bridgeId };
                    }
                }
            }
            else
            {
                // An empty or missing parameter stops the command before any preview is built.
                throw new Exception("Invalid layout ID");
            }
            RaiseCommandStatusChanged(StatusTypes.Started, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];
            // The preview is built before the step begins, so the first mouse move can show it.
            previewEntities = CreateLayoutPageItem(true);

            currentStep.Begin();
        }

        public override void Cancel()
        {
            OGdesigner.EntManager.RemoveEntities(previewEntities);
            OGdesigner.PreviewEnd();
            base.Cancel();
        }

        public override bool Execute()
        {
            OGdesigner.EntManager.RemoveEntities(previewEntities);
            OGdesigner.PreviewEnd();

            // Selection is cleared before placing, whether or not a point was picked.
            selectedEntities.Clear();
            if (pt1.Complete)
            {

                undoRedo.CreateUndo();
                Entity[] ents = CreateLayoutPageItem(false);
                if (ents == null)
                {
                    RaiseCommandStatusChanged(StatusTypes.Cancel, string.Format("{0} - Not enough information to generate Riser", StatusBarName));
                    return false;
                }
                OGdesigner.SceneAdd(ents, true);

                undoRedo.CreateRedo();
                CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Riser Added", StatusBarName));
                // Runs only after a successful placement.
                PrintDesigner.UIUpdater.UpdatePlacedLookup();
            }
            else
            {
                RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.Draw();
            return true;
        }
    }
}
