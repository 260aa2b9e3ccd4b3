/*
 * Places a drawing legend page item at one picked point. Start parses comma-separated layout ids,
 * chooses a starting scene with GetFirstScene, and builds a preview copy of the legend.
 * HandleMouseMove shows that copy as one preview block, with a single instance following the
 * cursor. Changing Scene or ProjectWide rebuilds previewEntities. A right-click release runs
 * Execute, which ends the preview. If the point was picked, Execute creates the real legend with a
 * wipeout and adds it to the page list and scene inside an undo/redo pair.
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
    [DisplayName("Place Drawing Legend")]
    public class PlaceDrawingLegend : basePrintCommand
    {
        private Vector3 lastLocation;
        protected BasepointStep pt1;
        private List<int> LayoutIds { get; set; } = new List<int>();

        /// <summary>
        /// Defaults to 0.125. The TextHeight setter ignores values that are zero or negative.
        /// </summary>
        private float textHeight;

        private int selectedScene;

        private bool projectWide;

        public PlaceDrawingLegend(PrintPageDesigner.PrintDesigner designer)
            : base(designer)
        {
            _id = 55;
            _name = "PlaceDrawingLegend";
            _shortcutKey = "pv";

            StatusBarName = "PLACE DRAWING LEGEND";
            
            DefineSteps();

            textHeight = 0.125f;
        }
        [Browsable(true)]
        [DisplayName("Text Height")]
        public float TextHeight { get { return textHeight; } set { if (value > 0) { textHeight = value; } } }

        [Browsable(true)]
        [DisplayName("Display")]
        [Category("Legend")]
        [Editor("views", "combo")]
        public Scenes Scene
        {
            get
            {
                // A stored value that is not a defined member is reset to Default, so the getter
                // only returns defined scenes.
                if (!Enum.IsDefined(typeof(Scenes), selectedScene))
                {
                    selectedScene = (int)Scenes.Default;
                }
                return (Scenes)selectedScene;
            }
            set
            {
               selectedScene = (int)value;
               // CreateLegendPageItem uses pt1.Location, so a preview rebuilt before a pick takes
               // whatever location pt1 holds.
               previewEntities = CreateLegendPageItem(true);
            }
        }

        [Browsable(true)]
        [DisplayName("All Designs")]
        [Description("Include all deigns in legend")]
        [Category("Legend")]
        public bool ProjectWide
        {
            get
            {
                return projectWide;
            }
            set
            {
                projectWide = value;
                previewEntities = CreateLegendPageItem(true);
            }
        }

        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");

            steps = new List<OperationStep>() { pt1 };
        }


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

            if (previewEntities != null && baseBlock == null)
            {
                // The preview block is built once from previewEntities, and later moves reuse it.
                List<Display.Entities.Entity> dispEnts = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = dispEnts.FirstOrDefault() as Block;
                OGdesigner.PreviewAdd(baseBlock);
            }
            if (baseBlock != null)
            {
                // The previous instance is deleted before a new one is added at the cursor. An id
                // of 0 or less means none exists yet.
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
            RaiseCommandStatusChanged(StatusTypes.Prompt, string.Format("{1} - Left-click to select location: {0:N2}", pickData.Point, StatusBarName));

            return true;
        }

        private Entity[] CreateLegendPageItem(bool isPreview)
        {
            // Wipeout is on only for the real legend. The preview is drawn without it.
            LayoutDrawingLegend item = new LayoutDrawingLegend(PrintDesigner.PageItems)
            {
                Basepoint = pt1.Location,
                TextHeight = textHeight,
                Wipeout = !isPreview,
                
            };
            item.Scene = (Scenes)selectedScene;
            item.ProjectWide = ProjectWide;

            item.Update();
            // Null draw data becomes an empty array, so the loop below and SceneAdd never receive
            // null.
            item.DrawData = item.DrawData ?? new Entity[0];
            if (!isPreview)
            {
                PrintDesigner.PageItems.ItemList.Add(item);
            }
            else
            {
                // The preview is taken out of the entity manager and recolored with the preview
                // color.
                designer.EntManager.RemoveEntities(item.DrawData);
                foreach (Entity ent in item.DrawData)
                {
                    ent.Color = previewColor;
                }
            }

            return item.DrawData;
        }

        private Scenes GetFirstScene()
        {
            // The query is deferred, so each Contains call reads the current item list. For
            // example, with layouts in scenes A and B and a legend already for A, B is returned;
            // with none left, Default is returned.
            var existingLegendScenes = PrintDesigner.PageItems.ItemList.OfType<LayoutDrawingLegend>().Select(x => x.Scene);
            foreach (BasePageItem item in PrintDesigner.PageItems.ItemList)
            {
                LayoutDrawingPageItem ly = item as LayoutDrawingPageItem;
                if (ly != null && ly.Scene != Scenes.Default && ly.Scene != Scenes.Default && !existingLegendScenes.Contains(ly.Scene))
                {
                    return ly.Scene;
                }
            }
            return Scenes.Default; //set for default arch
        }

        public override void Start()
        {
            // Each value that parses as an integer is added to LayoutIds; the rest are skipped.
            var args = OptionalParameter.Split(',');
            if (args != null && args.Count() > 0)
            {
                foreach (string val in args)
                {
                    int dataId = 0;
                    if(Int32.TryParse(val, out dataId))
                    {
                        LayoutIds.Add(dataId);
                    }
                }
              
            }
            else
            {
                Cancel();
                return;
            }

            // The scene is chosen before the preview is built, so the preview uses it.
            selectedScene = (int)GetFirstScene();
            
            RaiseCommandStatusChanged(StatusTypes.Started, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];
            previewEntities = CreateLegendPageItem(true);

            currentStep.Begin();
        }

        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            // Preview entities are removed from the entity manager before the base cancel runs.
            OGdesigner.EntManager.RemoveEntities(previewEntities);
            OGdesigner.Draw();
            base.Cancel();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.EntManager.RemoveEntities(previewEntities);
            if (pt1.Complete)
            {

                undoRedo.CreateUndo();
                // CreateLegendPageItem never returns null here, because it substitutes an empty
                // array.
                Entity[] ents = CreateLegendPageItem(false);

                OGdesigner.SceneAdd(ents, true);
                selectedEntities.Clear();
                
                undoRedo.CreateRedo();
                CreateUndoItem();
                RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Command Finished", StatusBarName));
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
