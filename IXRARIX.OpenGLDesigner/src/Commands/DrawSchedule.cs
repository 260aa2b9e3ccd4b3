/*
 * Builds a product schedule as drawing entities. After the user clicks one placement point, the
 * command collects the project's design quantities and lays out each product as a row of four
 * cells: quantity text, the product's 2D model entities, label text and catalog text. Start begins
 * the single basepoint step, StepCompleted calls Execute once that point is set, and Execute wraps
 * CreateSchedule in undo/redo recording before adding the result to the scene. CreateSchedule
 * first has CreateProductRow build every cell at the placement point, then shifts each cell by
 * running totals of the fixed column widths and the per-row heights.
 */
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Information;
using System.Linq;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Registered as command id 4 with shortcut "sl". Its Browsable properties expose line and text
    /// settings for editing.
    /// </summary>
    [DisplayName("Draw Schedule")]
    public class DrawSchedule : baseOpenGLCommand
    {
        /// <summary>
        /// The only step of the command. Its Location is where every cell is created before the row
        /// and column offsets are applied.
        /// </summary>
        protected BasepointStep basepoint;
        /// <summary>
        /// Replaced on every CreateSchedule call. Its count sets how many rows SetRowHeight
        /// creates.
        /// </summary>
        protected List<ProductCount> Products;
        /// <summary>
        /// Keyed by row index starting at 0 and rebuilt by SetRowHeight.
        /// </summary>
        private Dictionary<int, double> rowHeights;
        /// <summary>
        /// Keyed by column index 0 to 3, one entry for each cell slot that CreateProductRow fills.
        /// </summary>
        private Dictionary<int, double> colWidths;
        private Color lineColor;
        private LineStyle lineStyle;
        /// <summary>
        /// Only the font's Name reaches the schedule text; the size comes from textHeight.
        /// </summary>
        private Font font;
        private float textHeight;

        public DrawSchedule(OpenGLDesigner designer) : base(designer)
        {
            _id = 4;
            _name = "DrawSchedule";
            _shortcutKey = "sl";

            StatusBarName = "DRAW SCHEDULE";

            DefineSteps();
            Products = new List<ProductCount>();
            rowHeights = new Dictionary<int, double>();
            colWidths = new Dictionary<int, double>();
            LineColor = Color.Black;
            LineStyle = new LineStyle();
            font = new Font("Arial", 3);
            textHeight = 3;
        }

        [Browsable(true), DisplayName("Color"), Description("Color of line")]
        public Color LineColor
        {
            get
            {
                return lineColor;
            }
            set
            {
                if (lineColor != value)
                {
                    lineColor = value;
                }
            }
        }

        [Browsable(true), DisplayName("Style"), Description("Thickness and pattern")]
        public LineStyle LineStyle
        {
            get
            {
                return lineStyle;
            }
            set
            {
                if (lineStyle.Style != value.Style || lineStyle.Thickness != value.Thickness)
                {
                    lineStyle = value;
                }
            }
        }

        [Browsable(true), DisplayName("Font")]
        public Font Font
        {
            get
            {
                return font;
            }
            set
            {
                // A font with size zero or less is ignored and the previous font is kept.
                if (value.Size > 0)
                {
                    font = value;
                }
            }
        }

        [Browsable(true), DisplayName("Height")]
        public float TextHeight
        {
            get
            {
                return textHeight;
            }
            set
            {
                // Non-positive heights are ignored, so CreateText always gets a positive size.
                if (value > 0)
                {
                    textHeight = value;
                }
            }
        }

        private void DefineSteps()
        {
            basepoint = new BasepointStep(this, StatusTypes.Prompt, string.Format("{0} - Left-click to place", StatusBarName), "GetBasepoint");
            steps = new List<OperationStep>() { basepoint };
        }

        /// <summary>
        /// Runs Execute as soon as the placement point is set, so the command needs no further
        /// input.
        /// </summary>
        protected override void StepCompleted()
        {
            if (basepoint.Complete)
            {
                Execute();
            }
        }

        public override bool HandleMouseUp(MouseEventArgs e)
        {
            return base.HandleMouseUp(e);
        }

        public override bool HandleKeyDown(KeyEventArgs e)
        {
            return base.HandleKeyDown(e);
        }

        /// <summary>
        /// Example with three products: columns start at offsets 0, 6, 10 and 22, and rows start at
        /// 0, 4 and 10, because row 1 is 6 tall and the other rows are 4.
        /// </summary>
        private Entity[] CreateSchedule()
        {
            // Fetches the current quantities sorted by product. One schedule row is produced for
            // each returned entry.
            Products = Project.Project.Instance.ProductSchedule.GetDesignQuantities(null, ProductManager.SortingType.ByProduct, true, true, true, true, false, false, true);


            List<Entity> final = new List<Entity>();


            List<Entity[][]> productList = new List<Entity[][]>();

            foreach (ProductCount prod in Products)
            {
                productList.Add(CreateProductRow(prod));

            }

            // Must run after Products is refreshed, because the row count is taken from it.
            SetColumnWidth();
            SetRowHeight();

            double rowOffset = 0;

            // The row count comes from rowHeights and the column count from colWidths. These match
            // productList's length and the four cells in each row.
            for (int row = 0; row < rowHeights.Keys.Count(); row++)
            {
                double colOffset = 0;
                for (int col = 0; col < colWidths.Keys.Count(); col++)
                {
                    foreach (Entity ent in productList[row][col])
                    {
                        // Cells were built at the placement point, so this shift puts each one at
                        // its column and row position relative to that point.
                        ent.Move(new Vector3(colOffset, rowOffset));
                        final.Add(ent);
                    }
                    colOffset += colWidths[col];
                }
                rowOffset += rowHeights[row];
            }
            return final.ToArray();
        }

        private Entity[][] CreateProductRow(ProductCount prod)
        {
            // Cell order matches the column indices in SetColumnWidth: quantity, 2D model, label,
            // catalog.
            Entity[][] entList = new Entity[4][];
            entList[0] = new Entity[] { CreateText(basepoint.Location, prod.Quantity.ToString()) };

            // The entities returned for the product's 2D model are moved to the placement point,
            // so they start where the text cells do.
            Entity[] temp = OGdesigner.EntManager.CopyEntsForModel(prod.Model2D);
            foreach (Entity ent in temp)
            {
                ent.Move(basepoint.Location);
            }
            entList[1] = temp;

            entList[2] = new Entity[] { CreateText(basepoint.Location, prod.Label) };
            entList[3] = new Entity[] { CreateText(basepoint.Location, prod.Catalog) };

            return entList;
        }

        private Entity CreateText(Vector3 location, String msg)
        {
            // Text is centred both ways on the location and is not screen-locked. The font keeps
            // its name but takes textHeight as its size.
            Text newTxt = OGdesigner.EntManager.CreateText(location, msg);
            newTxt.Font = new Font(font.Name, textHeight);
            newTxt.IsScreenLocked = false;
            newTxt.HorizontalAlignment = Text.HAlign.Center;
            newTxt.VerticalAlignment = Text.VAlign.Center;

            return newTxt;
        }

        private void SetColumnWidth()
        {
            // Widths of 6, 4, 12 and 8 give a total row width of 30.
            colWidths = new Dictionary<int, double>() { { 0, 6 }, { 1, 4 }, { 2, 12 }, { 3, 8 } };
        }

        private void SetRowHeight()
        {
            rowHeights = new Dictionary<int, double>();
            for (int i = 0; i < Products.Count(); i++)
            {
                rowHeights[i] = 4;
            }

            // Row 1 becomes 6 tall only when there are at least two products; every other row
            // stays 4.
            if (rowHeights.ContainsKey(1))
                rowHeights[1] = 6;
        }

        public override void Start()
        {

            RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", StatusBarName));

            // Begins the step at the current stepID, which here is the basepoint step built by
            // DefineSteps.
            currentStep = steps[stepID];
            currentStep.Begin();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            // Undo state is captured before any entities are added. The redo record uses the same
            // array that goes into the scene.
            undoRedo.CreateUndo();

            // Ends any preview before the real entities are added.
            OGdesigner.PreviewEnd();

            Entity[] final = CreateSchedule();

            OGdesigner.SceneAdd(final, true);
            selectedEntities.Clear();

            undoRedo.CreateRedo(final);
            CreateUndoItem();
            OGdesigner.Draw();

            RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Schedule Created", StatusBarName));
            return true;
        }

    }
}
