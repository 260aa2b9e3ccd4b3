using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    /// <summary>
    /// One item placed on a print sheet. Its position (X, Y, Z) is the basepoint of the block
    /// instance that shows it; DrawData holds the entities it last drew into the sheet's entity
    /// manager (block definition, instance and loose labels), which is how a selected entity is
    /// traced back to its item.
    /// </summary>
    public class BasePageItem
    {
        internal PageItemController controller;

        public BasePageItem()
        {
        }

        public BasePageItem(PageItemController controller)
        {
            this.controller = controller;
            ID = controller.GetNextID();
            Guid = Guid.NewGuid();
        }

        [System.ComponentModel.Browsable(false)]
        public int ID { get; set; }

        [System.ComponentModel.Browsable(false)]
        public Guid Guid { get; set; }

        [System.ComponentModel.Browsable(false)]
        public int LayerID { get; set; }

        [System.ComponentModel.Browsable(false)]
        public double X { get; set; }

        [System.ComponentModel.Browsable(false)]
        public double Y { get; set; }

        [System.ComponentModel.Browsable(false)]
        public double Z { get; set; }

        [System.ComponentModel.Browsable(false)]
        public double Width { get; set; }

        [System.ComponentModel.Browsable(false)]
        public double Height { get; set; }

        [System.ComponentModel.Browsable(false)]
        public Entity[] DrawData { get; set; }

        /// <summary>
        /// The insert that shows the item on the sheet; the entity a user selects.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public BlockInsert BlockInstance { get; set; }

        [System.ComponentModel.Browsable(false)]
        public PageItemController Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public Vector3 Basepoint
        {
            get { return new Vector3(X, Y, Z); }
            set
            {
                X = value.X;
                Y = value.Y;
                Z = value.Z;
            }
        }

        /// <summary>
        /// Redraws the item into the sheet's entity manager.
        /// </summary>
        public virtual void Update()
        {
        }

        /// <summary>
        /// Sets the item's position after its insert was moved on the sheet.
        /// </summary>
        public virtual void Relocate(Vector3 location)
        {
            Basepoint = location;
        }

        /// <summary>
        /// The drawn extent in the block's own coordinates (before the insert's scale and
        /// basepoint); null when the item has no block.
        /// </summary>
        public virtual Rectangle BoundingBox()
        {
            if (BlockInstance == null || BlockInstance.BlockReference == null)
                return null;
            return BlockInstance.BlockReference.GetBounds(false);
        }

        /// <summary>
        /// Height of a (wrapped) text in drawing units.
        /// </summary>
        protected double MeasureTextHeight(Text text)
        {
            Rectangle bounds = text?.GetBounds(false);
            return bounds == null ? 0 : Math.Abs(bounds.Length);
        }

        /// <summary>
        /// Takes this item's entities out of the running command's selection before they are
        /// rebuilt; true when any were selected, so AddToSelectedCommandEnts can put the new
        /// instance back.
        /// </summary>
        protected bool RemoveSelectedCommandEnts()
        {
            BaseDesigner.BaseDesigner designer = ActiveSheetDesigner();
            if (designer == null || DrawData == null)
                return false;
            bool removed = false;
            foreach (Entity ent in DrawData)
            {
                if (ent != null && designer.RemoveSelectedCommandEntity(ent))
                    removed = true;
            }
            return removed;
        }

        protected void AddToSelectedCommandEnts()
        {
            BaseDesigner.BaseDesigner designer = ActiveSheetDesigner();
            if (designer != null && BlockInstance != null)
                designer.AddSelectedCommandEntities(new List<Entity> { BlockInstance });
        }

        /// <summary>
        /// The active designer when it shows this item's sheet.
        /// </summary>
        private BaseDesigner.BaseDesigner ActiveSheetDesigner()
        {
            BaseDesigner.BaseDesigner designer = global::IXRARIX.Project.Project.Instance?.ActiveDesigner;
            if (designer == null || controller?.data == null || designer.DesignerID != controller.data.ID)
                return null;
            return designer;
        }

        /// <summary>
        /// The layout drawings placed on the same sheet.
        /// </summary>
        protected List<LayoutDrawingPageItem> GetPageViewports()
        {
            if (controller?.ItemList == null)
                return new List<LayoutDrawingPageItem>();
            return controller.ItemList.OfType<LayoutDrawingPageItem>().ToList();
        }
    }
}
