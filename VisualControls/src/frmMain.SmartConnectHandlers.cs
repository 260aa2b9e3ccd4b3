/*
 * Handles the Smart Connect tab of the main ribbon form, where each grid row edits one rule
 * pairing two catalog values with a default wire type. A row's Tag holds its SmartConnectRow, and
 * currentSmartConnectRules is the shared list that the edit, delete, import, export and clear
 * handlers keep in step with the grid. An untagged row is the entry row: completing it creates a
 * rule, tags the row and appends a fresh blank row. Import merges rules read from JSON with the
 * existing ones, drops null or duplicate pairs, and refills the grid, while export writes the list
 * back out. A dropdown tree for the wire type column opens on a left click in column 2 and is
 * hidden on scroll, Escape, Enter, mouse up, or when its form deactivates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.DesignerClasses;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using IXRARIX.Common;
using IXRARIX.ControlsDesigner;
using IXRARIX.Project;
using IXRARIX.SharedData;
using IXRARIX.SubmittalGenerator;

namespace VisualControls
{
    public partial class frmMain : RibbonForm
    {
        #region Smart Connect tab Events members

        /// <summary>
        /// Recolours the two catalog cells and, for an untagged row, may create a rule. A row
        /// counts as complete only when columns 0 and 1 hold non-blank strings and column 2 holds a
        /// string, which may be blank. For a tagged row, the catalog cells turn the bad colour
        /// while the row is incomplete or its pair is already taken, and the good colour otherwise;
        /// the rule is updated only when the wire type is also non-blank.
        /// </summary>
        private void gridSmartConnect_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            // The flag is saved and restored at the end instead of being set back to true, so a
            // caller that had already turned it off keeps it off.
            bool enableSmartConnectEvents = EnableSmartConnectEvents;
            EnableSmartConnectEvents = false;
            SmartConnectRow smartConnectRow = e.GridCell.GridRow.Tag as SmartConnectRow;
            if (smartConnectRow != null)
            {
                GridRow gridRow = e.GridCell.GridRow;
                bool incomplete = true;
                // Cells may hold non-string values; the pattern match treats those like empty
                // text, and the row stays incomplete.
                if (gridRow.Cells[0].Value is string catalog1 && !string.IsNullOrWhiteSpace(catalog1))
                {
                    if (gridRow.Cells[1].Value is string catalog2 && !string.IsNullOrWhiteSpace(catalog2))
                    {
                        if (gridRow.Cells[2].Value is string wireType)
                        {
                            // A blank wire type still counts as complete, but it only refreshes
                            // the colours and never writes to the rule.
                            incomplete = false;
                            if (!string.IsNullOrWhiteSpace(wireType))
                            {
                                // When nothing has changed from the stored rule, the row is
                                // coloured good without a duplicate lookup.
                                if (smartConnectRow.P1_CatEquals == catalog1 && smartConnectRow.P2_CatEquals == catalog2 && smartConnectRow.DefaultWireType == wireType)
                                {
                                    gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                                    gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                                }
                                else if (AlreadyHasSmartConnectRule(catalog1, catalog2, smartConnectRow))
                                {
                                    // The lookup is given this row's own rule as its third
                                    // argument; for untagged rows it gets null.
                                    gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                                    gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                                }
                                else
                                {
                                    gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                                    gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                                    // Values here are stored as typed, whereas a new rule created
                                    // from the entry row is stored in lower case.
                                    smartConnectRow.P1_CatEquals = catalog1;
                                    smartConnectRow.P2_CatEquals = catalog2;
                                    smartConnectRow.DefaultWireType = wireType;
                                }
                            }
                            else if (AlreadyHasSmartConnectRule(catalog1, catalog2, null))
                            {
                                gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                                gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                            }
                            else
                            {
                                gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                                gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                            }
                        }
                    }
                }
                // Example: catalog1 "X", catalog2 empty: neither nested branch runs, so both
                // catalog cells turn the bad colour.
                if (incomplete)
                {
                    gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                    gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                }
            }
            else
            {
                // No SmartConnectRow in Tag means this is the entry row, not yet backed by a rule.
                GridRow gridRow = e.GridCell.GridRow;
                bool incomplete = true;
                if (gridRow.Cells[0].Value is string catalog1 && !string.IsNullOrWhiteSpace(catalog1))
                {
                    if (gridRow.Cells[1].Value is string catalog2 && !string.IsNullOrWhiteSpace(catalog2))
                    {
                        if (gridRow.Cells[2].Value is string wireType)
                        {
                            incomplete = false;
                            if (!string.IsNullOrWhiteSpace(wireType))
                            {
                                if (AlreadyHasSmartConnectRule(catalog1, catalog2, null))
                                {
                                    gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                                    gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                                }
                                else
                                {
                                    gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                                    gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                                    // The new rule gets lower-cased values and Priority
                                    // int.MaxValue, and is stored in the row's Tag. Later edits to
                                    // this row then go through the tagged branch, and delete can
                                    // match it in currentSmartConnectRules.
                                    SmartConnectRow newRule = new SmartConnectRow();
                                    newRule.P1_CatEquals = catalog1.ToLower();
                                    newRule.P2_CatEquals = catalog2.ToLower();
                                    newRule.DefaultWireType = wireType.ToLower();
                                    newRule.Priority = int.MaxValue;
                                    gridRow.Tag = newRule;
                                    // The list may not have been created yet, for example before
                                    // any import or fill.
                                    if (currentSmartConnectRules == null)
                                    {
                                        currentSmartConnectRules = new List<SmartConnectRow>();
                                    }
                                    currentSmartConnectRules.Add(newRule);
                                    // A new empty three-cell row is appended so a blank entry row
                                    // remains after the previous one became a rule.
                                    GridRow blankRow = new GridRow();
                                    GridCell gridCell = new GridCell("");
                                    GridCell gridCell2 = new GridCell("");
                                    GridCell gridCell3 = new GridCell("");
                                    blankRow.Cells.AddRange(new GridCell[]
                                    {
                                gridCell,
                                gridCell2,
                                gridCell3
                                    });
                                    e.GridPanel.Rows.Add(blankRow);
                                }
                            }
                            else if (AlreadyHasSmartConnectRule(catalog1, catalog2, null))
                            {
                                gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                                gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectBadCatalogFontColor;
                            }
                            else
                            {
                                gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                                gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                            }
                        }
                    }
                }
                if (incomplete)
                {
                    // An incomplete entry row keeps the good colour, unlike an incomplete tagged
                    // row, which turns bad.
                    gridRow.Cells[0].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                    gridRow.Cells[1].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                }
            }
            // Restores the flag saved at the start.
            EnableSmartConnectEvents = enableSmartConnectEvents;
        }

        /// <summary>
        /// A right click opens the cell context menu at the mouse position in screen coordinates. A
        /// left click opens the wire type dropdown only in column 2, and other buttons or columns
        /// do nothing.
        /// </summary>
        private void gridSmartConnect_CellClick(object sender, GridCellClickEventArgs e)
        {
            if (e.MouseEventArgs.Button == MouseButtons.Right)
            {
                cell_SCContextMenu?.Popup(gridSmartConnect.PointToScreen(e.MouseEventArgs.Location));
            }
            else if (e.MouseEventArgs.Button == MouseButtons.Left && e.GridCell.ColumnIndex == 2)
            {
                SCShowWireTypeDropdown(e.GridCell);
            }
        }

        /// <summary>
        /// Scrolling closes an open dropdown. As with Escape and deactivation, the selected node is
        /// cleared first, while Enter and mouse up hide it with the selection left in place.
        /// </summary>
        private void gridSmartConnect_Scroll(object sender, GridScrollEventArgs e)
        {
            if (SCDropdownTree != null)
            {
                SCDropdownTree.SelectedNode = null;
                SCHideDropdown();
            }
        }

        /// <summary>
        /// Deletes the rows that have selected cells. A tagged row loses both its grid row and its
        /// rule, removed from the list at the first matching entry only. The untagged entry row is
        /// cleared back to empty text and the good colour instead of being removed, so a blank row
        /// stays available.
        /// </summary>
        private void btnSCDeleteRowMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (gridSmartConnect == null)
            {
                return;
            }
            if (gridSmartConnect.PrimaryGrid == null)
            {
                return;
            }
            if (currentSmartConnectRules == null)
            {
                currentSmartConnectRules = new List<SmartConnectRow>();
            }
            bool enableSmartConnectEvents = EnableSmartConnectEvents;
            EnableSmartConnectEvents = false;
            // ToList takes a snapshot of the rows first, so removing grid rows in the loop does
            // not alter the sequence being walked.
            List<GridRow> allRowsWithSelectedCells = GetAllRowsWithSelectedCells(gridSmartConnect).ToList();
            foreach (GridRow item in allRowsWithSelectedCells)
            {
                if (item.Tag is SmartConnectRow value)
                {
                    for (int i = 0; i < currentSmartConnectRules.Count; i++)
                    {
                        if (currentSmartConnectRules[i] == value)
                        {
                            currentSmartConnectRules.RemoveAt(i);
                            break;
                        }
                    }
                    gridSmartConnect.PrimaryGrid.Rows.RemoveAt(item.RowIndex);
                }
                else
                {
                    item.Cells[0].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                    item.Cells[1].CellStyles.Default.TextColor = SmartConnectGoodCatalogFontColor;
                    item.Cells[0].Value = "";
                    item.Cells[1].Value = "";
                    item.Cells[2].Value = "";
                }
            }
            EnableSmartConnectEvents = enableSmartConnectEvents;
        }

        /// <summary>
        /// Imports rules from a JSON file chosen by the user, merges them with the current ones and
        /// refills the grid. Cancelling the dialog, or a file that fails the filter check, leaves
        /// everything unchanged.
        /// </summary>
        private void btnSCImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Title = "Select JSON...";
                openFileDialog.Filter = "JSON files (*.json)|*.json;";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == DialogResult.OK && OpenFileDialogResultVerification.VerifyFileFilter(openFileDialog))
                {
                    bool enableSmartConnectEvents = EnableSmartConnectEvents;
                    EnableSmartConnectEvents = false;
                    // A copy of the current rules is taken before the list is replaced, so an
                    // import that yields no rules can put them back; ?? covers a list that was
                    // never created.
                    List<SmartConnectRow> previousRules = new List<SmartConnectRow>(currentSmartConnectRules ?? new List<SmartConnectRow>());
                    currentSmartConnectRules = Project.Instance.JsonRuleLookup.ReadSmartConnectJSON(openFileDialog.FileName);
                    if (currentSmartConnectRules.Count <= 0)
                    {
                        UI.ShowMessageBox("Import Smart Connect Rules", "Could not import any rules from the selected file.", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        currentSmartConnectRules = previousRules;
                    }
                    else
                    {
                        // The existing rules are added after the imported ones, so the duplicate
                        // pass below checks each existing rule against every imported one.
                        currentSmartConnectRules.AddRange(previousRules);
                        bool remove = false;
                        // Walks from the end so RemoveAt(index) never shifts an index still to be
                        // visited. Index 0 is never checked, so the first rule stays even if it
                        // has a null catalog. Imported rules come first, so an imported pair wins
                        // over an existing one that matches it.
                        for (int index = currentSmartConnectRules.Count - 1; index > 0; index--)
                        {
                            remove = false;
                            // Rules with a null catalog on either side are dropped, apart from
                            // index 0.
                            if (currentSmartConnectRules[index].P1_CatEquals == null || currentSmartConnectRules[index].P2_CatEquals == null)
                            {
                                remove = true;
                            }
                            else
                            {
                                // Upper-casing makes the comparison ignore case, so "abc" and
                                // "ABC" count as the same catalog.
                                string catalog1 = currentSmartConnectRules[index].P1_CatEquals.ToUpper();
                                string catalog2 = currentSmartConnectRules[index].P2_CatEquals.ToUpper();
                                for (int i = 0; i < index; i++)
                                {
                                    if (currentSmartConnectRules[i].P1_CatEquals != null && currentSmartConnectRules[i].P2_CatEquals != null)
                                    {
                                        string otherCatalog1 = currentSmartConnectRules[i].P1_CatEquals.ToUpper();
                                        string otherCatalog2 = currentSmartConnectRules[i].P2_CatEquals.ToUpper();
                                        // Pairs also match when swapped. Example: imported B/A at
                                        // index 0 and existing A/B at index 1. At index 1,
                                        // catalog1 A equals otherCatalog2 A and catalog2 B equals
                                        // otherCatalog1 B, so the existing A/B is removed.
                                        if ((catalog1 == otherCatalog1 && catalog2 == otherCatalog2) || (catalog1 == otherCatalog2 && catalog2 == otherCatalog1))
                                        {
                                            remove = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (remove)
                            {
                                currentSmartConnectRules.RemoveAt(index);
                            }
                        }
                        // After duplicates are removed, the list is sorted by the first catalog
                        // using the default string comparer, then the grid is rebuilt from it.
                        currentSmartConnectRules = currentSmartConnectRules.OrderBy((SmartConnectRow x) => x.P1_CatEquals).ToList();
                        FillSmartConnectGrid(false);
                    }
                    EnableSmartConnectEvents = enableSmartConnectEvents;
                }
            }
        }

        /// <summary>
        /// Writes the current rules to a JSON file. A null list returns silently, while an empty
        /// list shows a notice and returns before any dialog opens.
        /// </summary>
        private void btnSCExport_Click(object sender, EventArgs e)
        {
            if (currentSmartConnectRules == null)
            {
                return;
            }
            if (currentSmartConnectRules.Count <= 0)
            {
                UI.ShowMessageBox("Export Smart Connect Rules", "There are no rules to export.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                return;
            }
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Title = "Select File Name...";
                saveFileDialog.Filter = "JSON files (*.json)|*.json;";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Whatever name the user typed is given the .json extension before saving.
                    saveFileDialog.FileName = FileIO.ForceExtension(saveFileDialog.FileName, ".json");
                    // A confirmation is shown only when the name is non-blank and the save call
                    // returns true; a false result shows no message here.
                    if (!string.IsNullOrWhiteSpace(saveFileDialog.FileName) && Project.Instance.JsonRuleLookup.SaveSmartConnectUserRules(currentSmartConnectRules, saveFileDialog.FileName))
                    {
                        UI.ShowMessageBox("Export Smart Connect Rules", "Smart connect user rules exported successfully.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every rule and leaves the grid with just one blank three-cell entry row. When the
        /// list is null, the method returns without touching the grid.
        /// </summary>
        private void btnSCClear_Click(object sender, EventArgs e)
        {
            if (currentSmartConnectRules == null)
            {
                return;
            }
            // A new empty list replaces the old one rather than clearing it, so a list object held
            // elsewhere keeps its contents.
            currentSmartConnectRules = new List<SmartConnectRow>();
            gridSmartConnect.PrimaryGrid.Rows.Clear();
            GridRow gridRow = new GridRow();
            GridCell gridCell = new GridCell("");
            GridCell gridCell2 = new GridCell("");
            GridCell gridCell3 = new GridCell("");
            gridRow.Cells.AddRange(new GridCell[]
            {
            gridCell,
            gridCell2,
            gridCell3
            });
            gridSmartConnect.PrimaryGrid.Rows.Add(gridRow);
        }

        /// <summary>
        /// Any mouse release in the tree closes the dropdown and leaves the selected node as it is.
        /// </summary>
        private void SCDropdownTree_MouseUp(object sender, MouseEventArgs e)
        {
            SCHideDropdown();
        }

        /// <summary>
        /// Escape clears the selection before hiding, while Enter hides with the current selection
        /// intact.
        /// </summary>
        private void SCDropdownTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                SCDropdownTree.SelectedNode = null;
                SCHideDropdown();
            }
            else if (e.KeyCode == Keys.Return)
            {
                SCHideDropdown();
            }
        }

        /// <summary>
        /// Hovering selects the node under the mouse, so the highlight follows the pointer. The
        /// TreeControl check ignores nodes that belong to another tree.
        /// </summary>
        private void SCDropdownTree_NodeMouseEnter(object sender, TreeNodeMouseEventArgs e)
        {
            if (e.Node != null && e.Node.TreeControl == SCDropdownTree && SCDropdownTree != null)
            {
                SCDropdownTree.SelectedNode = e.Node;
            }
        }

        /// <summary>
        /// Losing focus, for example by clicking outside the dropdown form, closes it with the
        /// selection cleared, the same as Escape.
        /// </summary>
        private void SCDropdownForm_Deactivate(object sender, EventArgs e)
        {
            SCDropdownTree.SelectedNode = null;
            SCHideDropdown();
        }

        #endregion
    }
}
