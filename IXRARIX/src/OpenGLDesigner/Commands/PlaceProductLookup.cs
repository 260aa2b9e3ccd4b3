/*
 * Places a product lookup table for a set of drawings on the print page. Start parses drawing ids
 * and a trailing sort name from the optional parameter. It cancels when no positive id is found or
 * when the preview has no draw data. The tinted preview follows the cursor as a block.
 * StepCompleted is empty, so in this file placement runs only when a right-click calls Execute
 * after the basepoint has been taken. Execute then adds the item to the page list and the scene
 * and records undo and redo.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.Project;
using static IXRARIX.Project.ProductManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Place Product Lookup")]
    public class PlaceProductLookup : basePrintCommand
    {
        private Vector3 lastLocation;
        protected BasepointStep pt1;
        /// <summary>
        /// Text height handed to each lookup item. It defaults to 0.125 and accepts only positive
        /// values.
        /// </summary>
        private float textHeight;

        public PlaceProductLookup(PrintPageDesigner.PrintDesigner designer)
            : base(designer)
        {
            _id = 4;
            _name = "PlaceProductLookup";
            _shortcutKey = "pd";
            StatusBarName = "PLACE PRODUCT LOOKUP";

            DefineSteps();

            textHeight = 0.125f;
            
        }

        /// <summary>
        /// Drawing ids collected by Start. Each is positive, and the list is never empty once Start
        /// proceeds past its check.
        /// </summary>
        private List<int> layoutIDs 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Sort order copied into each lookup item. Start sets it from the last parameter part.
        /// </summary>
        public SortingType Sort
        {
            get;
            set;
        }
        /// <summary>
        /// Shown in the property grid. Setting 0 or a negative value is ignored, so the previous
        /// height stays.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Text Height")]
        public float TextHeight { get => textHeight; set { if (value > 0) textHeight = value; } }

        private void DefineSteps()
        {
            pt1 = new BasepointStep(this, StatusTypes.INFO, string.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");
            steps = new List<OperationStep> { pt1 };
        }

        protected override void StepCompleted()
        {
            
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            // A right-click runs Execute. Whether it places or cancels depends on whether pt1 is
            // complete.
            if (e.Button == MouseButtons.Right)
            {
                Execute();
            }

            return base.HandleMouseUp(e);
        }

        public override bool HandleMouseMove(MouseEventArgs e)
        {
            OGdesigner.PreviewStartFrame();

            OpenGLDesigner.PickPointData data = OGdesigner.PickGetPointData(e.X, e.Y);

            base.PickPointDisplay(data);

            // The preview block is built once, from the tinted entities created in Start.
            if (previewEntities != null && baseBlock == null)
            {
                List<Display.Entities.Entity> ents = OpenGLDesigner.EntityConvert.toDispEntity(new BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
                baseBlock = ents.FirstOrDefault() as Display.Entities.Block;
                OGdesigner.PreviewAdd(baseBlock);
            }

            if (baseBlock != null)
            {
                if (blockInstanceId > 0)
                {
                    OGdesigner.PreviewDelete(blockInstanceId);
                }

                blockInstanceId = OGdesigner.PreviewId();
                Display.Entities.BlockInstance b2 = new Display.Entities.BlockInstance(blockInstanceId, new Display.Entities.Data.Plane(data.PointDisp), baseBlock.AppId);
                OGdesigner.PreviewAdd(b2);
            }

            OGdesigner.Draw();
            lastLocation = data.Point;
            base.RaiseCommandStatusChanged(StatusTypes.INFO, string.Format("{1} - Left-click to select location: {0:N2}", data.Point, StatusBarName));
            return true;
        }

        BaseDesigner.Drawing.Entity[] CreateLegendPageItem(bool isPreview)
        {
            // The item takes the current ids, sort, basepoint and text height. In preview mode the
            // basepoint is read from pt1 before a point is picked.
            ProductLookupPageItem product = new ProductLookupPageItem(PrintDesigner.PageItems)
            {
                DrawingIDs = layoutIDs,
                sort = Sort,                
                Basepoint = pt1.Location,
                TextHeight = textHeight
            };
            product.Update();
            if (!isPreview)
            {                
                PrintDesigner.PageItems.ItemList.Add(product);                
            }
            else
            {
                // All() is true for an empty array too, so both empty draw data and all-null draw
                // data return null. Start treats either as nothing to place and cancels.
                if (product.DrawData.All(x => x == null))
                {
                    return null;
                }
                // Preview entities are recolored so the dragged copy stands out from placed items.
                foreach (BaseDesigner.Drawing.Entity d in product.DrawData)
                {
                    d.Color = previewColor;
                }
                // The preview item is not added to the page list. Its draw data is removed from
                // the entity manager so it appears only as the preview block.
                designer.EntManager.RemoveEntities(product.DrawData);
            }

            return product.DrawData;
        }

        public override void Start()
        {
            layoutIDs = new List<int>();
            SortingType sort = SortingType.ByProduct;
            if (!string.IsNullOrEmpty(OptionalParameter))
            {
                int drawingId = -1;
                string[] pts = OptionalParameter.Split(',');
                // Every part except the last is read as a drawing id, and the last part is always
                // read as the sort. For example, "5,7,ByProduct" gives ids 5 and 7. Zero, negative
                // or unparsable ids parse to 0 or below and are skipped. A single part gives no
                // ids, so the command cancels.
                for (int i = 0; i < pts.Length-1; i++)
                {
                    int.TryParse(pts[i], out drawingId);
                    if (drawingId > 0) 
                    {
                        layoutIDs.Add(drawingId);
                    }
                }
                // If the last part does not parse, Enum.TryParse sets sort to the enum's zero
                // value rather than keeping ByProduct. Numeric text is also accepted.
                Enum.TryParse<SortingType>(pts.Last(), out sort);
            }

            if (layoutIDs.Count() == 0 )
            {
                Cancel();
                return;
            }
            Sort = sort;

            base.RaiseCommandStatusChanged(StatusTypes.NORMAL, string.Format("{0} - Command Started", StatusBarName));
            currentStep = steps[stepID];
            // The preview is built before the step begins, because HandleMouseMove needs
            // previewEntities to form its block.
            previewEntities = CreateLegendPageItem(true);
            if (previewEntities == null)
            {
                Cancel();
                return;
            }
            currentStep.Begin();
        }

        public override void Cancel()
        {
            OGdesigner.PreviewEnd();
            // Cancel also removes the preview entities from the entity manager.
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
                // The undo and redo snapshots bracket the page list addition and the scene
                // addition, so one undo covers both.
                undoRedo.CreateUndo(null);

                Entity[] product = CreateLegendPageItem(false);
                OGdesigner.SceneAdd(product);
                selectedEntities.Clear();

                undoRedo.CreateRedo(null);
                CreateUndoItem(null);

                base.RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Command Finished", StatusBarName));
            }
            else
            {
                // With no basepoint picked, nothing is created and only a canceled status is
                // raised.
                base.RaiseCommandStatusChanged(StatusTypes.SUCCESS, string.Format("{0} - Command Canceled", StatusBarName));
            }
            OGdesigner.Draw();
            return true;
        }
    }
}
