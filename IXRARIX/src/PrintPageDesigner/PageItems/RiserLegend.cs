/*
 * Builds a riser legend page item, a table of the risers placed on print pages whose product nodes
 * draw on any of the chosen source drawings, showing each riser's name, page and number. Update
 * removes the item's previous entities and calls CreateLegend for fresh text and line entities. It
 * then packs them into a block placed at the stored base point and restores the selection if the
 * item was selected. CreateLegend scans every print designer's page items, sizes each column to
 * its widest padded string, sorts rows by number, and lays the rows out column-major across
 * RisersPerRow side-by-side groups.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.Common;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    public class RiserLegend : BasePageItem
    {
        /// <summary>
        /// Sets the font size of every legend text, and the row pitch is three times this value.
        /// </summary>
        private float textHeight;
        /// <summary>
        /// Number of Name/Page/Number column groups placed side by side.
        /// </summary>
        private int risersPerRow;

        /// <summary>
        /// A riser is listed only if one of its product nodes has a draw entity whose DrawingID is
        /// in this list, so an empty list yields only the title and header.
        /// </summary>
        [Browsable(false), DisplayName("Source Drawings")]
        public List<int> DrawingIDs { get; set; } = new List<int>();

        /// <summary>
        /// Defaults are an eighth-unit text height and a single column group.
        /// </summary>
        public RiserLegend(PageItemController controller)
            : base(controller)
        {
            TextHeight = 0.125f;
            RisersPerRow = 1;
        }

        /// <summary>
        /// Leaves both backing fields at zero until assigned, and CreateLegend returns no entities
        /// while RisersPerRow is zero.
        /// </summary>
        private RiserLegend()
            : base()
        {
        }

        [Browsable(true), DisplayName("Text Size"), Category("Riser Legend")]
        public float TextHeight
        {
            get { return textHeight; }
            // Zero or negative sizes are ignored and the previous value is kept.
            set
            {
                if (value > 0)
                {
                    textHeight = value;
                }
            }
        }

        [Browsable(true), DisplayName("Risers Per Row"), Category("Riser Legend")]
        public int RisersPerRow
        {
            get { return risersPerRow; }
            // Non-positive counts are ignored, which keeps the divisions and loop bounds in
            // CreateLegend valid.
            set
            {
                if (value > 0)
                {
                    risersPerRow = value;
                }
            }
        }

        public override void Update()
        {
            base.Update();
            // The selection state is read before the old entities are removed so it can be
            // restored on the rebuilt block.
            bool wasSelected = RemoveSelectedCommandEnts();

            // Remove previous entities
            if (DrawData != null)
            {
                controller.data.EntMgr.RemoveEntities(DrawData);
                // Takes the current block position so a legend the user moved is rebuilt in place
                // rather than at an older base point.
                if (BlockInstance != null) Basepoint = BlockInstance.Basepoint;
            }

            // Update riser legend
            Entity[] ents = CreateLegend();

            // Rebuild the block
            if (ents != null)
            {
                BlockDefinition blkdef = controller.data.EntMgr.CreateBlock(ents, true);
                BlockInstance = controller.data.EntMgr.AddBlockLocation(Basepoint, blkdef);
                // Keeping both the definition and the instance lets the next Update remove both.
                DrawData = new Entity[] { blkdef, BlockInstance };

                if (wasSelected)
                {
                    AddToSelectedCommandEnts();
                }
            }
        }

        private Entity[] CreateLegend()
        {
            List<Entity> ents = new List<Entity>();

            // Guards the row-count division further down.
            if (RisersPerRow <= 0) return ents.ToArray();

            List<Tuple<string, string, string>> risersInfo = new List<Tuple<string, string, string>>();
            // One reusable measuring text in the legend font, and the padded header labels set the
            // minimum width of each column.
            Text txt = new Text(-1, "  Name  ");
            txt.Font = new Font("Arial", TextHeight);
            double nameWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(txt).Width;
            txt.Content = "  Page  ";
            double pageWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(txt).Width;
            txt.Content = "  Number  ";
            double numberWidth = Project.Project.Instance.TextBoundsHelper.GetTextBounds(txt).Width;

            HashSet<string> fdNumbers = new HashSet<string>();

            // Only print designers carry the page items searched here, and other designer data is
            // skipped.
            foreach (var v in Project.Project.Instance.DesignerData.Values)
            {
                PrintDesignerData pdv = v as PrintDesignerData;
                if (pdv == null) continue;
                if (pdv.PageItems != null && pdv.PageItems.ItemList != null)
                {
                    foreach (var pg in pdv.PageItems.ItemList)
                    {
                        Riser2PageItem r2pg = pg as Riser2PageItem;
                        if (r2pg == null) continue;
                        // Page items whose riser can no longer be found by identity and part
                        // number are skipped.
                        Riser2 riser2 = Project.Project.Instance.RiserManager.GetRiser(r2pg.riserIdentity, r2pg.partNum);
                        if (riser2 == null) continue;
                        List<R2Node> nodes = riser2.allNodes;
                        bool found = false;
                        // Stops at the first product-node draw entity that lies on one of the
                        // source drawings.
                        foreach (R2Node node in nodes)
                        {
                            R2ProductNode rpNode = node as R2ProductNode;
                            if (rpNode != null && rpNode.drawEnts.Count > 0)
                            {
                                foreach (DrawingEntity de in rpNode.drawEnts)
                                {
                                    if (DrawingIDs.Contains(de.DrawingID))
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (found) break;
                            }
                        }
                        if (found == false) continue;
                        string riserName = riser2.title;
                        // A non-blank page item label overrides the riser's own title.
                        if (string.IsNullOrWhiteSpace(r2pg.Label) == false) riserName = r2pg.Label;
                        // Item1 is the name, Item2 the print page name and Item3 the detail
                        // number, with a missing number treated as empty, and line breaks are
                        // stripped so each cell stays on one text line.
                        Tuple<string, string, string> tup
                            = new Tuple<string, string, string>(
                                StringHelper.RemoveLineBreaks(riserName),
                                StringHelper.RemoveLineBreaks(pdv.Name),
                                StringHelper.RemoveLineBreaks(riser2.detailNum ?? ""));
                        risersInfo.Add(tup);
                        // Duplicate numbers collapse here and are only used to order the rows.
                        fdNumbers.Add(tup.Item3);
                        // Each non-empty cell widens its column if its padded text is wider than
                        // the current width.
                        if (tup.Item1.Length > 0)
                        {
                            txt.Content = "  " + tup.Item1 + "  ";
                            double width = Project.Project.Instance.TextBoundsHelper.GetTextBounds(txt).Width;
                            if (width > nameWidth) nameWidth = width;
                        }
                        if (tup.Item2.Length > 0)
                        {
                            txt.Content = "  " + tup.Item2 + "  ";
                            double width = Project.Project.Instance.TextBoundsHelper.GetTextBounds(txt).Width;
                            if (width > pageWidth) pageWidth = width;
                        }
                        if (tup.Item3.Length > 0)
                        {
                            txt.Content = "  " + tup.Item3 + "  ";
                            double width = Project.Project.Instance.TextBoundsHelper.GetTextBounds(txt).Width;
                            if (width > numberWidth) numberWidth = width;
                        }
                    }
                }
            }

            // sort fd numbers list
            var fdNumOrd = fdNumbers.OrderBy((x) => { return x; }, new CompoundStringCompare());

            // sort by fd number in order
            List<Tuple<string, string, string>> sortedInfo = new List<Tuple<string, string, string>>();
            // Appends every riser with each number in CompoundStringCompare order, and risers
            // sharing a number keep their discovery order.
            foreach (var fdNum in fdNumOrd)
            {
                var items = risersInfo.Where((x) => { return x.Item3 == fdNum; });
                if (items != null)
                {
                    sortedInfo.AddRange(items);
                }
            }
            risersInfo = sortedInfo;

            double X, Y;
            X = 0;
            Y = 0;
            // With the default 0.125 text height this gives a 0.375 row pitch.
            double yStep = TextHeight * 3;

            Entity ent;
            // The title is centred over the full table width, (name + page + number widths) ×
            // groups.
            ent = CreateText("RISER LEGEND", ((nameWidth + pageWidth + numberWidth) * risersPerRow) * 0.5, Y, Text.HAlign.Center);
            ents.Add(ent);

            Y -= yStep;
            // Rules sit one text height above the row baseline, so they clear the bottom-aligned
            // text of the row above.
            ent = CreateLine(X, Y + TextHeight, (nameWidth + pageWidth + numberWidth) * risersPerRow, Y + TextHeight);
            ents.Add(ent);

            // Page starts at the page column's left edge, and Number is right-aligned at the
            // group's right edge after X skips both the page and number widths.
            for (int i = 0; i < RisersPerRow; ++i)
            {
                ent = CreateText("  Name  ", X, Y);
                ents.Add(ent);
                X += nameWidth;
                ent = CreateText("  Page  ", X, Y);
                ents.Add(ent);
                X += pageWidth + numberWidth;
                ent = CreateText("  Number  ", X, Y, Text.HAlign.Right);
                ents.Add(ent);
            }

            X = 0;
            Y -= yStep;
            ent = CreateLine(X, Y + TextHeight, (nameWidth + pageWidth + numberWidth) * risersPerRow, Y + TextHeight);
            ents.Add(ent);

            // Ceiling division, so 7 risers in 3 groups gives (7 − 1) / 3 + 1 = 3 rows.
            int maxRowCount = (risersInfo.Count - (risersInfo.Count % RisersPerRow)) / RisersPerRow + ((risersInfo.Count % RisersPerRow != 0) ? 1 : 0);
            int riserInfoIndex = 0;
            double startY = Y;
            double currentX = 0;
            // Groups fill column-major, each taking the next maxRowCount entries, so 7 risers in 3
            // groups split 3, 3, 1.
            for (int j = 0; j < RisersPerRow; ++j)
            {
                // Vertical rules run from the top of the header row down to the rule under the
                // last row, at TextHeight − yStep × (maxRowCount + 2), because data rows begin two
                // pitches below the title.
                currentX = (double)j * (nameWidth + pageWidth + numberWidth);
                Y = startY;
                // Only the first group draws the table's left border, and later groups share the
                // previous group's right edge.
                if (j == 0)
                {
                    // create line at left for risers legend
                    ent = CreateLine(currentX, -yStep + TextHeight, currentX, (TextHeight - yStep * (maxRowCount + 2)));
                    ents.Add(ent);
                }

                // create lines at the right of name, page, number cells
                ent = CreateLine(currentX + nameWidth, -yStep + TextHeight, currentX + nameWidth, (TextHeight - yStep * (maxRowCount + 2)));
                ents.Add(ent);
                ent = CreateLine(currentX + nameWidth + pageWidth, -yStep + TextHeight, currentX + nameWidth + pageWidth, (TextHeight - yStep * (maxRowCount + 2)));
                ents.Add(ent);
                ent = CreateLine(currentX + nameWidth + pageWidth + numberWidth, -yStep + TextHeight, currentX + nameWidth + pageWidth + numberWidth, (TextHeight - yStep * (maxRowCount + 2)));
                ents.Add(ent);

                // Groups left over after all risers are placed still get their vertical rules but
                // no text.
                if (riserInfoIndex < risersInfo.Count)
                {
                    for (int i = 0; i < maxRowCount; ++i)
                    {
                        X = currentX;
                        ent = CreateText("  " + risersInfo[riserInfoIndex].Item1, X, Y);
                        ents.Add(ent);
                        X += nameWidth;
                        ent = CreateText("  " + risersInfo[riserInfoIndex].Item2, X, Y);
                        ents.Add(ent);
                        X += pageWidth + numberWidth;
                        // The number is padded on the right only, because it is right-aligned at
                        // the group's right edge.
                        ent = CreateText(risersInfo[riserInfoIndex].Item3 + "  ", X, Y, Text.HAlign.Right);
                        ents.Add(ent);
                        Y -= yStep;
                        riserInfoIndex++;

                        // Row rules span the whole table and are drawn only while filling the
                        // first group, which always holds the most rows.
                        if (j == 0)
                        {
                            ent = CreateLine(0, Y + TextHeight, (nameWidth + pageWidth + numberWidth) * risersPerRow, Y + TextHeight);
                            ents.Add(ent);
                        }

                        // The last group may be short, so filling stops once every riser has been
                        // placed.
                        if (riserInfoIndex >= risersInfo.Count)
                        {
                            break;
                        }
                    }
                }
            }

            // The entities are taken back out of the entity manager, and Update then puts them
            // into a block.
            controller.data.EntMgr.RemoveEntities(ents.ToArray());
            return ents.ToArray();
        }

        private IXRARIX.BaseDesigner.Drawing.Entity CreateText(string msg, double X, double Y, IXRARIX.BaseDesigner.Drawing.Text.HAlign hAlign = IXRARIX.BaseDesigner.Drawing.Text.HAlign.Left)
        {
            // The text is created at the origin and then moved, and bottom alignment makes Y the
            // bottom of the text.
            Text text = controller.data.EntMgr.CreateText(new Vector3(), msg);
            text.Font = new Font("Arial", TextHeight);
            text.IsScreenLocked = false;
            text.HorizontalAlignment = hAlign;
            text.VerticalAlignment = Text.VAlign.Bottom;
            text.Width = 0;
            text.Move(new Vector3(X, Y, 0));
            return text;
        }

        private IXRARIX.BaseDesigner.Drawing.Entity CreateLine(double X1, double Y1, double X2, double Y2)
        {
            // A two-point polyline serves as a straight rule.
            Polyline ln = controller.data.EntMgr.CreateLine(new Vector3[] { new Vector3(X1, Y1, 0), new Vector3(X2, Y2, 0) });
            return ln;
        }
    }
}
