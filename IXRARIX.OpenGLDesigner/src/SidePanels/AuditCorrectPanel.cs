/*
 * Shows a side-panel tree with a Corrections branch, listing corrections by design with a
 * completion checkbox each and a property grid for the selected one, and an Audits branch, listing
 * audit messages by drawing and group plus a gray branch of hidden ones. The constructor builds
 * the controls and calls FillCorrections; FillAudits runs the audits on a worker task and rebuilds
 * the audit branch. Correction edits are bracketed by undoRedo.CreateUndo and CreateRedo, then
 * registered with CreateUndoItem. Handlers are attached or detached together through hold IDs from
 * DisableEvents, each of which must be passed back to EnableEvents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.Project;
using IXRARIX.Common.WindowsControls;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.SidePanels;
using TextEditor = IXRARIX.BaseDesigner.PropertyPanel.TextEditor;
using ColumnHeader = DevComponents.AdvTree.ColumnHeader;
using Point = System.Drawing.Point;
using Scenes = IXRARIX.BaseDesigner.ViewModifier.Scenes;
using AppUIController = IXRARIX.BaseDesigner.AppUIController;
using System.Diagnostics;
using System.Threading.Tasks;
using System.IO;
using static IXRARIX.BaseDesigner.Project.BaseDesignerData;
using System.Linq;
using IXRARIX.BaseDesigner.Audits;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.Commands;
using AuditMetaData = IXRARIX.SharedData.Data.AuditMetaData;

namespace IXRARIX.OpenGLDesigner.SidePanels
{
    using Project = IXRARIX.Project.Project;

    /// <summary>
    /// Uses members that are not declared here and come from BaseCorrectionsPanel: designer,
    /// undoRedo, settings, TabSideBar, lastSelectedCorrectionID and CreateUndoItem. The public
    /// overrides further down are the operations outside callers use to refresh, select, copy and
    /// look up corrections and audits.
    /// </summary>
    public class AuditCorrectPanel : BaseCorrectionsPanel
    {
        #region Members

        //corrections
        private ButtonItem btnRemoveCorrection;
        /// <summary>
        /// Items of the correction right-click menu. Their MouseUp handlers copy the selected
        /// correction into its own drawing or delete it, and they are wired only through
        /// EnableEventsBool.
        /// </summary>
        private ButtonItem btnCopyCorrection;
        /// <summary>
        /// Items of the audit right-click menu. On each right-click, treeMain_NodeClick decides
        /// which of these four are visible, depending on whether the node is a message, the Hidden
        /// node or a group beneath it.
        /// </summary>
        private ButtonItem btnIgnoreAudit;
        private ButtonItem btnPauseAudit;
        private ButtonItem btnUnPauseAudit;
        private ButtonItem btnUnPauseAll;
        /// <summary>
        /// Popup parents. Each is built in code, hosted on its own ContextMenuBar below, and opened
        /// at the clicked point by treeMain_NodeClick through Popup.
        /// </summary>
        private ButtonItem correctionCell_ContextMenu;
        private ButtonItem auditCell_ContextMenu;
        private ContextMenuBar correctionCell_ContextMenuBar;
        private ContextMenuBar auditCell_ContextMenuBar;
        /// <summary>
        /// Root of the Corrections branch. Its children are design group nodes tagged with an int
        /// drawing ID (-1 for General and deleted designs), and their children are correction nodes
        /// tagged with the Correction. Corrections can also sit directly under it when
        /// CopyCorrectionNodes finds no matching group. Its own cells host the add, remove-all and
        /// export buttons.
        /// </summary>
        private Node correctionNode;
        /// <summary>
        /// Root of the Audits branch, rebuilt wholesale by FillAudits and FillAuditTree; its cells
        /// host the refresh and view-toggle buttons. Beneath it are drawing or Project nodes, then
        /// group nodes, then message nodes tagged with their AuditMessage, plus the Hidden node.
        /// </summary>
        private Node auditNode;
        /// <summary>
        /// Header-cell buttons created in InitializeMainTree. FillCorrections and
        /// DeleteCorrectionNodes enable remove-all and export only while correctionNode has
        /// children.
        /// </summary>
        private ButtonItem btnAddCor;
        private ButtonItem btnRemoveAllCor;
        private ButtonItem btnExportCor;
        /// <summary>
        /// FillAudits rewrites this button's tooltip with the time the last audit pass took.
        /// </summary>
        private ButtonItem btnAuditRefresh;
        /// <summary>
        /// Switches the designer between the Audit scene and priorScene; its image tracks which of
        /// the two is active.
        /// </summary>
        private ButtonItem btnToggleAuditView;

        /// <summary>
        /// Text prefix and Tag value of the Hidden node. treeMain_NodeClick and
        /// BtnUnPauseAll_MouseUp compare against it to recognise that node and its descendants.
        /// </summary>
        private string hiddenName = "Hidden";

        /// <summary>
        /// Message icons that GroupNodes assigns by AuditMessage type. ApplyUserSettings reloads
        /// them, so nodes built afterwards get the new images.
        /// </summary>
        private Image warningImg;
        private Image errorImg;
        private Image checkImg;

        /// <summary>
        /// Cached Project.Instance.AuditManager. It is assigned at the start of each FillAudits or
        /// FillAuditTree run and stays null until one of them has run.
        /// </summary>
        AuditManager auditMgr;

        /// <summary>
        /// Correction node that currently shows the edit icon in its third cell, kept so the leave
        /// handlers can remove the icon again.
        /// </summary>
        private Node mousedOverCorrectionNode;

        /// <summary>
        /// Backing flag for EnableEventsBool. It is true exactly while the handlers listed there
        /// are attached.
        /// </summary>
        bool _EnableEvents;

        /// <summary>
        /// Scene that was active before the panel switched to the Audit scene. The toggle button
        /// restores it, and so does the panel becoming hidden.
        /// </summary>
        Scenes priorScene;

        //designer
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        /// <summary>
        /// Two-column property grid for one correction. Its Tag holds the Correction being shown,
        /// and gridData_CellValueChanged writes edits back into that object.
        /// </summary>
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl gridData;
        /// <summary>
        /// When checked, FillCorrections leaves completed corrections out, and
        /// CorrectionChkBox_CheckedChanged removes a row as soon as it is completed.
        /// </summary>
        private DevComponents.DotNetBar.Controls.CheckBoxX chkHideDone;
        private DevComponents.DotNetBar.LabelX lblSelectedCorrection;
        /// <summary>
        /// Single tree that holds both branches. InitializeComponent sets its PathSeparator to ";",
        /// and the expansion restore in FillAudits splits saved paths on that character.
        /// </summary>
        private DevComponents.AdvTree.AdvTree treeMain;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.AdvTree.ColumnHeader columnHeader1;
        private DevComponents.AdvTree.ColumnHeader columnHeader2;
        private DevComponents.AdvTree.ColumnHeader columnHeader3;
        private DevComponents.AdvTree.ColumnHeader columnHeader4;

        #endregion

        #region Events

        /// <summary>
        /// Outstanding hold IDs. Holds nest: if DisableEvents hands out 1 and then 2,
        /// EnableEvents(2) leaves {1} and the handlers stay off; only EnableEvents(1) empties the
        /// set and reattaches them.
        /// </summary>
        private HashSet<int> EventsOnHoldIDs = new HashSet<int>();

        /// <summary>
        /// Last hold ID issued. It is incremented before use, so the first ID is 1.
        /// </summary>
        int eventHoldID;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Private, so the panel cannot be created from outside without a designer.
        /// </summary>
        private AuditCorrectPanel() { }

        /// <summary>
        /// Order matters here. InitializeComponent creates treeMain, gridData and chkHideDone, and
        /// InitializeMainTree creates the root nodes and header buttons; only after that can
        /// FillCorrections run. The hold taken first lets the final EnableEvents attach every
        /// handler in one pass once all those controls exist.
        /// </summary>
        public AuditCorrectPanel(IXRARIX.BaseDesigner.BaseDesigner designer)
            : base(designer)
        {
            // _EnableEvents starts false, so this only records a hold. The matching EnableEvents
            // below flips it to true and wires each control, which is why that call must come
            // after every control has been created.
            int holdInt = DisableEvents();

            InitializeComponent();

            // Columns come before rows because InitializGridColumns clears the row collection, so
            // rows added earlier would be lost.
            InitializGridColumns();
            InitializeDataGridRows();
            InitializeCorrectionCellContextMenu();
            InitializeAuditCellContextMenu();
            // Creates correctionNode and auditNode, which the next two lines expand, and the
            // header buttons that FillCorrections enables or disables.
            InitializeMainTree();
            auditNode.Expanded = true;
            correctionNode.Expanded = true;

            // Loaded before any audit fill, because GroupNodes reads these images to give message
            // nodes their icons.
            warningImg = RibbonXMLReader.IconHelper("AuditWarning", 16);
            errorImg = RibbonXMLReader.IconHelper("AuditError", 16);
            checkImg = RibbonXMLReader.IconHelper("AuditOK", 16);

            // FillCorrections takes its own nested hold, so none of the tree or checkbox logic
            // runs while the initial rows are built.
            FillCorrections();

            EnableEvents(holdInt);

            // Attached directly instead of through EnableEventsBool, so it stays wired during
            // holds; the handler checks EventsEnabled itself.
            VisibleChanged += AuditCorrectPanel_VisibleChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Interlocked.Increment returns the incremented value, so each call yields a distinct,
        /// increasing ID that keys one hold.
        /// </summary>
        private int GetEventHoldID()
        {
            return System.Threading.Interlocked.Increment(ref eventHoldID);
        }

        /// <summary>
        /// Returns the ID of the new hold. The caller owns it and must pass it to EnableEvents on
        /// every exit path. Setting EnableEventsBool to false detaches the handlers only on the
        /// first outstanding hold, because the setter ignores repeated values.
        /// </summary>
        public int DisableEvents()
        {
            int ret = GetEventHoldID();
            EventsOnHoldIDs.Add(ret);
            EnableEventsBool = false;
            return ret;
        }

        /// <summary>
        /// Releasing an ID that is not held leaves the set unchanged. Handlers come back only when
        /// no other hold remains, so an inner EnableEvents inside an outer hold leaves them
        /// detached.
        /// </summary>
        public void EnableEvents(int holdID)
        {
            EventsOnHoldIDs.Remove(holdID);
            EnableEventsBool = (EventsOnHoldIDs.Count <= 0);
        }

        /// <summary>
        /// Derived from the hold set rather than from _EnableEvents. Handlers that stay attached
        /// regardless of holds (VisibleChanged, the dropdown close, the checkboxes) use it to tell
        /// whether a bulk update is running.
        /// </summary>
        public bool EventsEnabled
        {
            get
            {
                return (EventsOnHoldIDs.Count <= 0);
            }
        }

        /// <summary>
        /// The setter acts only on a change of state, so assigning true or false twice in a row
        /// neither attaches a handler twice nor detaches one that is absent. Each control is
        /// null-checked because the constructor's hold starts before all controls exist. Any
        /// handler added to the attach list must also be added to the detach list, or it keeps
        /// firing during holds.
        /// </summary>
        private bool EnableEventsBool
        {
            get { return _EnableEvents; }
            set
            {
                if (value && !_EnableEvents)
                {
                    _EnableEvents = true;

                    if (treeMain != null)
                    {
                        treeMain.AfterNodeSelect += treeMain_AfterNodeSelect;
                        treeMain.NodeClick += treeMain_NodeClick;
                        treeMain.NodeMouseEnter += treeMain_NodeMouseEnter;
                        treeMain.NodeMouseLeave += treeMain_NodeMouseLeave;
                        treeMain.MouseLeave += treeMain_MouseLeave;
                    }

                    if (gridData != null)
                    {
                        gridData.CellValueChanged += gridData_CellValueChanged;
                        gridData.CellClick += gridData_CellClick;
                    }

                    if (btnAddCor != null)
                    {
                        btnAddCor.MouseUp += BtnAddCor_MouseUp;
                    }
                    if (btnRemoveCorrection != null)
                    {
                        btnRemoveCorrection.MouseUp += btnRemoveCorrection_MouseUp;
                    }
                    if (btnCopyCorrection != null)
                    {
                        btnCopyCorrection.MouseUp += btnCopyCorrection_MouseUp;
                    }

                    if (btnRemoveAllCor != null)
                    {
                        btnRemoveAllCor.MouseUp += btnRemoveAll_MouseUp;
                    }
                    if (chkHideDone != null)
                    {
                        chkHideDone.CheckedChanged += chkHideDone_CheckedChanged;
                    }
                    if (btnExportCor != null)
                    {
                        btnExportCor.MouseDown += btnExportCor_MouseDown;
                    }

                    if (btnAuditRefresh != null)
                    {
                        btnAuditRefresh.MouseUp += btnAuditRefresh_MouseUp;
                    }
                    if (btnIgnoreAudit != null)
                    {
                        btnIgnoreAudit.MouseUp += btnIgnoreAudit_MouseUp;
                    }
                    if (btnPauseAudit != null)
                    {
                        btnPauseAudit.MouseUp += BtnPauseAudit_MouseUp;
                    }
                    if (btnUnPauseAudit != null)
                    {
                        btnUnPauseAudit.MouseUp += BtnUnPauseAudit_MouseUp;
                    }
                    if (btnUnPauseAll != null)
                    {
                        btnUnPauseAll.MouseUp += BtnUnPauseAll_MouseUp;
                    }
                    if (btnToggleAuditView != null)
                    {
                        btnToggleAuditView.MouseUp += BtnToggleAuditView_MouseUp;
                    }
                }
                else if (!value && _EnableEvents)
                {
                    // Detach branch. It mirrors the attach list above, handler for handler.
                    _EnableEvents = false;

                    if (treeMain != null)
                    {
                        treeMain.AfterNodeSelect -= treeMain_AfterNodeSelect;
                        treeMain.NodeClick -= treeMain_NodeClick;
                        treeMain.NodeMouseEnter -= treeMain_NodeMouseEnter;
                        treeMain.NodeMouseLeave -= treeMain_NodeMouseLeave;
                        treeMain.MouseLeave -= treeMain_MouseLeave;
                    }

                    if (gridData != null)
                    {
                        gridData.CellValueChanged -= gridData_CellValueChanged;
                        gridData.CellClick -= gridData_CellClick;
                    }

                    if (btnAddCor != null)
                    {
                        btnAddCor.MouseUp -= BtnAddCor_MouseUp;
                    }
                    if (btnRemoveCorrection != null)
                    {
                        btnRemoveCorrection.MouseUp -= btnRemoveCorrection_MouseUp;
                    }
                    if (btnCopyCorrection != null)
                    {
                        btnCopyCorrection.MouseUp -= btnCopyCorrection_MouseUp;
                    }

                    if (btnRemoveAllCor != null)
                    {
                        btnRemoveAllCor.MouseUp -= btnRemoveAll_MouseUp;
                    }
                    if (chkHideDone != null)
                    {
                        chkHideDone.CheckedChanged -= chkHideDone_CheckedChanged;
                    }
                    if (btnExportCor != null)
                    {
                        btnExportCor.MouseDown -= btnExportCor_MouseDown;
                    }

                    if (btnAuditRefresh != null)
                    {
                        btnAuditRefresh.MouseUp -= btnAuditRefresh_MouseUp;
                    }
                    if (btnIgnoreAudit != null)
                    {
                        btnIgnoreAudit.MouseUp -= btnIgnoreAudit_MouseUp;
                    }
                    if (btnPauseAudit != null)
                    {
                        btnPauseAudit.MouseUp -= BtnPauseAudit_MouseUp;
                    }
                    if (btnUnPauseAudit != null)
                    {
                        btnUnPauseAudit.MouseUp -= BtnUnPauseAudit_MouseUp;
                    }
                    if (btnUnPauseAll != null)
                    {
                        btnUnPauseAll.MouseUp -= BtnUnPauseAll_MouseUp;
                    }
                    if (btnToggleAuditView != null)
                    {
                        btnToggleAuditView.MouseUp -= BtnToggleAuditView_MouseUp;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new bitmap 11 pixels wider than the original, with a small down arrow drawn to
        /// its right in the settings' font color. The original is not disposed, and a null image
        /// gives null. For a 20-pixel icon, yOffset is 9 and the result is 31 by 20. The arrow rows
        /// span x 23–27 at y 9 and x 24–26 at y 10, and a vertical stroke at x 25 runs from y 9 to
        /// 11, forming the point.
        /// </summary>
        private static Image AddDropdownArrowToImage(Image original)
        {
            if (original == null)
            {
                return null;
            }
            int yOffset = original.Height - 11;
            int height = original.Height;
            // For an icon under 16 pixels high, yOffset would fall below 5. The arrow is then
            // pinned at y 5 and the bitmap height is set to 11, enough room for the three arrow
            // rows.
            if (yOffset < 5)
            {
                yOffset = 5;
                height = 11;
            }
            Bitmap result = new Bitmap(original.Width + 11, height);
            using (var g = Graphics.FromImage(result))
            {
                // Cleared to transparent so the added strip beside the icon shows whatever lies
                // behind the button.
                g.Clear(Color.Transparent);
                g.DrawImage(original, new PointF(0, 0));
                Pen p = new Pen(Project.Instance.settings.FontColor);
                g.DrawLine(p, new Point(original.Width + 3, yOffset), new Point((original.Width + 7), yOffset));
                g.DrawLine(p, new Point(original.Width + 4, yOffset + 1), new Point((original.Width + 6), yOffset + 1));
                g.DrawLine(p, new Point(original.Width + 5, yOffset), new Point(original.Width + 5, yOffset + 2));
                p.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Keeps the toggle icon in step with the active scene whenever visibility changes. When
        /// the panel becomes hidden while the Audit scene is active, it switches back to
        /// priorScene. It does nothing while events are held.
        /// </summary>
        private void AuditCorrectPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (EventsEnabled && designer.ViewManager != null)
            {
                if (designer.ViewManager.ActiveView == Scenes.Audit)
                {
                    btnToggleAuditView.Image = RibbonXMLReader.IconHelper("Visible", 20);
                }
                else
                {
                    btnToggleAuditView.Image = RibbonXMLReader.IconHelper("LayerHidden", 20);
                }
                if (!Visible)
                {
                    if (designer.ViewManager.ActiveView == Scenes.Audit)
                    {
                        designer.ChangeScene(priorScene);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the interactive CreateCorrection command. Enabled is checked because
        /// ConfigureForPrintPage disables this button on locked pages.
        /// </summary>
        private void BtnAddCor_MouseUp(object sender, MouseEventArgs e)
        {
            if (btnAddCor.Enabled)
            {
                // The designer is cast through object with as, so a designer that is not an
                // OpenGLDesigner passes null to the command.
                CreateCorrection CreateCorrectionCmd = new CreateCorrection((object)designer as OpenGLDesigner);
                designer.StartCommand(CreateCorrectionCmd);
            }
        }
        /// <summary>
        /// Opens a two-item export list under the button. The list is built only when
        /// Dropdown.RecentlyClosed is false and the button is enabled. The chosen text comes back
        /// through ExportCorDropdown_DropdownClosed.
        /// </summary>
        private void btnExportCor_MouseDown(object sender, MouseEventArgs e)
        {
            if (!Dropdown.RecentlyClosed)
            {
                if (btnExportCor.Enabled)
                {
                    var dropdown = new Dropdown();
                    var ddata = new List<Tuple<string, object, Image>>();
                    // ExportCorDropdown_DropdownClosed compares against these item texts, leading
                    // space included, so they must stay identical in both places.
                    ddata.Add(new Tuple<string, object, Image>(" Export to Excel (.csv)", null, null));
                    ddata.Add(new Tuple<string, object, Image>(" Export to Text (.txt)", null, null));
                    Project.Instance.settings.ThemeAllControls(dropdown);
                    dropdown.DropdownClosed += ExportCorDropdown_DropdownClosed;
                    Point dPoint = btnExportCor.PointToScreen(new Point(0, 0));
                    // The height covers the rows plus the top and bottom border, capped at 500.
                    // For example, two rows at a node height of 20 with a 1-pixel border give
                    // 2*20+2*1 = 42.
                    int dHeight = Math.Min(500, ddata.Count * dropdown.nodeHeight + 2 * dropdown.BorderThickness);
                    // X adds the widths of the first three tree columns, the button width and 5
                    // pixels to the button's screen origin to find a right edge. It then subtracts
                    // the 128-pixel list width so the list ends at that edge. Y places the list 3
                    // pixels below the button.
                    dropdown.ShowDropdown(dPoint.X + treeMain.Columns[0].Bounds.Width + treeMain.Columns[1].Bounds.Width
                        + treeMain.Columns[2].Bounds.Width + btnExportCor.Size.Width + 5 - 128,
                        dPoint.Y + btnExportCor.Size.Height + 3, 128, dHeight, ddata);
                }
            }
        }
        /// <summary>
        /// Handles the chosen export format by matching the item text. Both branches walk the same
        /// structure, group node then correction node. Each takes a hold while building the output
        /// and releases it before writing the log entry.
        /// </summary>
        private void ExportCorDropdown_DropdownClosed(string text, object clickedItemTag)
        {
            // A dropdown that closes during a bulk update is ignored, because this handler is not
            // part of the EnableEventsBool set.
            if (!EventsEnabled)
            {
                return;
            }
            if (text == " Export to Excel (.csv)")
            {
                if (treeMain == null || correctionNode == null)
                {
                    return;
                }
                // Zero children can occur after DeleteCorrectionNodes removes the last group,
                // since it adds no placeholder. After FillCorrections, an empty branch has a
                // placeholder row and the export button is disabled instead.
                if (correctionNode.Nodes.Count <= 0)
                {
                    if (designer.UI != null)
                    {
                        designer.UI.ShowNotificationBar("There are no corrections to export.");
                    }
                    return;
                }
                int holdEvents = DisableEvents();
                // Cells are addressed as column, then row. The header occupies row 0 across
                // columns 0 to 8.
                Dictionary<int, Dictionary<int, string>> cells = new Dictionary<int, Dictionary<int, string>>();
                CSVHelper.AddCell(0, 0, "Correction #:", ref cells);
                CSVHelper.AddCell(1, 0, "Design:", ref cells);
                CSVHelper.AddCell(2, 0, "Description:", ref cells);
                CSVHelper.AddCell(3, 0, "Assigned To:", ref cells);
                CSVHelper.AddCell(4, 0, "Type:", ref cells);
                CSVHelper.AddCell(5, 0, "Created By:", ref cells);
                CSVHelper.AddCell(6, 0, "Created Time:", ref cells);
                CSVHelper.AddCell(7, 0, "Completed By:", ref cells);
                CSVHelper.AddCell(8, 0, "Completed Time:", ref cells);
                // Row numbers start at 1 under the header and continue across design groups. Two
                // corrections in General and three in another design become rows 1 to 5, numbered
                // 1 to 5.
                int curIndex = 1;
                foreach (var checkNode in correctionNode.Nodes)
                {
                    // Nodes without a Correction tag produce no data row.
                    var node = checkNode as Node;
                    if (node != null)
                    {
                        // The design name comes from the group node's text and is sanitized once
                        // for all of that group's corrections.
                        var den = CSVHelper.SanitizeTextForCSVExport(node.Text);
                        foreach (var checkSubnode in node.Nodes)
                        {
                            var subNode = checkSubnode as Node;
                            if (subNode != null)
                            {
                                var corr = subNode.Tag as Correction;
                                if (corr != null)
                                {
                                    CSVHelper.AddCell(0, curIndex, curIndex.ToString(), ref cells);
                                    CSVHelper.AddCell(1, curIndex, den, ref cells);
                                    CSVHelper.AddCell(2, curIndex, CSVHelper.SanitizeTextForCSVExport(StringHelper.RemoveLineBreaks(corr.Description ?? "")), ref cells);
                                    // Empty values are replaced with the same placeholders the
                                    // property grid shows: Unassigned, Incomplete and NA.
                                    CSVHelper.AddCell(3, curIndex, CSVHelper.SanitizeTextForCSVExport(StringHelper.RemoveLineBreaks(string.IsNullOrEmpty(corr.AssignedTo) ? "Unassigned" : corr.AssignedTo)), ref cells);
                                    CSVHelper.AddCell(4, curIndex, CSVHelper.SanitizeTextForCSVExport(StringHelper.RemoveLineBreaks(corr.CorrectionType ?? "")), ref cells);
                                    CSVHelper.AddCell(5, curIndex, CSVHelper.SanitizeTextForCSVExport(StringHelper.RemoveLineBreaks(corr.CreatedBy ?? "")), ref cells);
                                    CSVHelper.AddCell(6, curIndex, CSVHelper.SanitizeTextForCSVExport(StringHelper.RemoveLineBreaks(corr.CreatedTime ?? "")), ref cells);
                                    CSVHelper.AddCell(7, curIndex, CSVHelper.SanitizeTextForCSVExport(StringHelper.RemoveLineBreaks(string.IsNullOrEmpty(corr.CompletedBy) ? "Incomplete" : corr.CompletedBy)), ref cells);
                                    CSVHelper.AddCell(8, curIndex, CSVHelper.SanitizeTextForCSVExport(StringHelper.RemoveLineBreaks(string.IsNullOrEmpty(corr.CompletedTime) ? "NA" : corr.CompletedTime)), ref cells);
                                    curIndex++;
                                }
                            }
                        }
                    }
                }
                string error = null;
                // On failure, an error is reported only when WriteCSVFile supplied text for it. A
                // false result with an empty error shows nothing.
                if (CSVHelper.WriteCSVFile(designer, cells, out error))
                {
                    if (designer.UI != null)
                    {
                        designer.UI.ShowNotificationBar("Corrections successfully exported.", AppUIController.NotificationType.Success);
                    }
                }
                else if (!string.IsNullOrEmpty(error) && designer.UI != null)
                {
                    designer.UI.HandleError("Unable to export corrections to excel file\r\n" + error, null, "ExportCorrections");
                }
                // The hold is released and the log entry written whether or not the write
                // succeeded.
                EnableEvents(holdEvents);
                if (designer.UI != null)
                {
                    designer.UI.AppCenterAddLogEntry("CorrectionsExportedExcel", "Command Finished");
                }
            }
            else if (text == " Export to Text (.txt)")
            {
                if (treeMain == null || correctionNode == null)
                {
                    return;
                }
                if (correctionNode.Nodes.Count <= 0)
                {
                    if (designer.UI != null)
                    {
                        designer.UI.ShowNotificationBar("There are no corrections to export.");
                    }
                    return;
                }
                int holdEvents = DisableEvents();
                // Builds the whole report in memory before asking for a file name.
                string finalStr = "";
                int curIndex = 1;
                foreach (var checkNode in correctionNode.Nodes)
                {
                    var node = checkNode as Node;
                    if (node != null)
                    {
                        // Separates design sections with four line breaks. None are added before
                        // the first section, because finalStr is still empty then.
                        if (!string.IsNullOrWhiteSpace(finalStr))
                        {
                            finalStr += "\r\n\r\n\r\n\r\n";
                        }
                        // Every group node adds its heading. As a result, finalStr is non-empty
                        // whenever any group exists, even one with no correction nodes under it.
                        finalStr += string.Format("{0}:", node.Text ?? "");
                        foreach (var checkSubnode in node.Nodes)
                        {
                            var subNode = checkSubnode as Node;
                            if (subNode != null)
                            {
                                var corr = subNode.Tag as Correction;
                                if (corr != null)
                                {
                                    // Each correction becomes a numbered block two line breaks
                                    // below the previous content, with one tab-indented line per
                                    // field. Line breaks inside values are removed so each field
                                    // stays on its own line.
                                    finalStr += string.Format("\r\n\r\nCorrection {0}:" 
                                        + "\r\n\tDescription: {1}"
                                        + "\r\n\tAssigned To: {2}" 
                                        + "\r\n\tType: {3}" 
                                        + "\r\n\tCreated By: {4}"
                                        + "\r\n\tCreated Time: {5}" 
                                        + "\r\n\tCompleted By: {6}" 
                                        + "\r\n\tCompleted Time: {7}",
                                        curIndex,
                                        StringHelper.RemoveLineBreaks(corr.Description ?? ""),
                                        StringHelper.RemoveLineBreaks(string.IsNullOrEmpty(corr.AssignedTo) ? 
                                        "Unassigned" : corr.AssignedTo),
                                        StringHelper.RemoveLineBreaks(corr.CorrectionType ?? ""),
                                        StringHelper.RemoveLineBreaks(corr.CreatedBy ?? ""),
                                        StringHelper.RemoveLineBreaks(corr.CreatedTime ?? ""),
                                        StringHelper.RemoveLineBreaks(string.IsNullOrEmpty(corr.CompletedBy) ? 
                                        "Incomplete" : corr.CompletedBy),
                                        StringHelper.RemoveLineBreaks(string.IsNullOrEmpty(corr.CompletedTime) ? "NA" : corr.CompletedTime));
                                    curIndex++;
                                }
                            }
                        }
                    }
                }
                // The save dialog appears only when there is text. Cancelling it writes nothing
                // and shows no message.
                if (!string.IsNullOrWhiteSpace(finalStr))
                {
                    using (var saveDialog = new SaveFileDialog())
                    {
                        saveDialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
                        saveDialog.RestoreDirectory = true;
                        saveDialog.Title = "Export Corrections";
                        if (saveDialog.ShowDialog(designer) == DialogResult.OK)
                        {
                            try
                            {
                                // Any failure while writing the file is reported through
                                // HandleError with the exception, and the hold is still released
                                // afterwards.
                                File.WriteAllText(FileIO.ForceExtension(saveDialog.FileName, ".txt"), finalStr);
                                if (designer.UI != null)
                                {
                                    designer.UI.ShowNotificationBar("Corrections successfully exported.", AppUIController.NotificationType.Success);
                                }
                            }
                            catch (Exception ex)
                            {
                                if (designer.UI != null)
                                {
                                    designer.UI.HandleError("Unable to export corrections to text file", ex, "ExportCorrections");
                                }
                            }
                        }
                    }
                }
                EnableEvents(holdEvents);
                if (designer.UI != null)
                {
                    designer.UI.AppCenterAddLogEntry("CorrectionsExportedTxt", "Command Finished");
                }
            }
        }
        /// <summary>
        /// Refreshes the product lookup and reruns all audits. It then either redraws the Audit
        /// scene or, when visible warnings exist, switches to that scene. A null token from
        /// RegisterTask makes the click do nothing. Otherwise the finally block completes the token
        /// even when an exception propagates.
        /// </summary>
        private async void btnAuditRefresh_MouseUp(object sender, MouseEventArgs e)
        {
            var asyncToken = Project.Instance.AsyncManager.RegisterTask("btnAuditRefresh_MouseUp");
            if (asyncToken != null)
            {
                try
                {
                    Project.Instance.Connections.RefreshProductLookup();
                    await FillAudits();


                    // Counts only visible warnings. With 7 messages of which 2 are hidden,
                    // numWarnings is 5; with no manager or message list it stays 0.
                    int numWarnings = 0;

                    if (auditMgr != null && auditMgr.Messages != null)
                    {
                        numWarnings = auditMgr.Messages.Count;
                        if (auditMgr.HiddenMessages != null)
                        {
                            numWarnings -= auditMgr.HiddenMessages.Count;
                        }
                    }

                    // If the Audit scene is already active, the designer is just redrawn.
                    // Otherwise the panel switches to it only when something is visible, saving
                    // the current scene first so the toggle or a hidden panel can restore it.
                    if (designer.ViewManager.ActiveView == Scenes.Audit)
                    {
                        designer.RefreshDesigner();
                    }
                    else
                    {
                        if (numWarnings > 0)
                        {
                            priorScene = designer.ViewManager.ActiveView;
                            designer.ChangeScene(Scenes.Audit);
                            btnToggleAuditView.Image = RibbonXMLReader.IconHelper("Visible", 20);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Project.Instance.AsyncManager.TaskComplete(asyncToken);
                }
            }
        }
        /// <summary>
        /// Performs the same cleanup as treeMain_NodeMouseLeave, for the pointer leaving the whole
        /// tree.
        /// </summary>
        private void treeMain_MouseLeave(object sender, EventArgs e)
        {
            // Correction nodes carry three cells: the node's own, the description and a blank one.
            // Index 2 is therefore the icon cell, and the Count check skips nodes that lack it.
            if (mousedOverCorrectionNode != null && mousedOverCorrectionNode.Cells.Count >= 3)
            {
                mousedOverCorrectionNode.Cells[2].Images.Image = null;
            }
            mousedOverCorrectionNode = null;
        }
        private void treeMain_NodeMouseLeave(object sender, TreeNodeMouseEventArgs e)
        {
            if (mousedOverCorrectionNode != null && mousedOverCorrectionNode.Cells.Count >= 3)
            {
                mousedOverCorrectionNode.Cells[2].Images.Image = null;
            }
            mousedOverCorrectionNode = null;
        }
        /// <summary>
        /// Shows the edit icon only on correction nodes. treeMain_NodeClick treats a left click in
        /// the right-most 24 pixels of such a node as an edit request.
        /// </summary>
        private void treeMain_NodeMouseEnter(object sender, TreeNodeMouseEventArgs e)
        {
            if (e.Node != null && e.Node.Tag is Correction && e.Node.Cells.Count >= 3)
            {
                mousedOverCorrectionNode = e.Node;
                e.Node.Cells[2].Images.Image = RibbonXMLReader.IconHelper("LayerEdit", 16);
            }
        }
        /// <summary>
        /// Rebuilds the list under the new filter. RefreshCorrections passes
        /// lastSelectedCorrectionID, so the selection is restored if that correction is still
        /// listed.
        /// </summary>
        private void chkHideDone_CheckedChanged(object sender, EventArgs e)
        {
            RefreshCorrections();
        }
        /// <summary>
        /// Gathers every correction node, both under design groups and directly under the root,
        /// where CopyCorrectionNodes puts copies that have no matching group. It hands them to
        /// DeleteCorrectionNodes with deletingAll set, so the user is asked to confirm. Direct
        /// children without a Correction tag, such as placeholder rows, are left out.
        /// </summary>
        private void btnRemoveAll_MouseUp(object sender, MouseEventArgs e)
        {
            if (correctionNode != null)
            {
                var corrections = new List<Node>();
                foreach (var node in correctionNode.Nodes)
                {
                    var aNode = node as Node;
                    if (aNode != null)
                    {
                        if (aNode.Nodes.Count > 0)
                        {
                            foreach (var subNode in aNode.Nodes)
                            {
                                var actualSubNode = subNode as Node;
                                if (actualSubNode != null)
                                {
                                    if (actualSubNode.Tag is Correction)
                                    {
                                        corrections.Add(actualSubNode);
                                    }
                                }
                            }
                        }
                        else if (aNode.Tag is Correction)
                        {
                            corrections.Add(aNode);
                        }
                    }
                }
                DeleteCorrectionNodes(corrections, true);
            }
        }
        /// <summary>
        /// Deletes the selected node. DeleteCorrectionNodes ignores nodes not tagged with a
        /// Correction, so selecting a group does nothing.
        /// </summary>
        private void btnRemoveCorrection_MouseUp(object sender, MouseEventArgs e)
        {
            if (correctionNode != null && treeMain != null && Project.Instance.CorrectionManager != null
                && treeMain.SelectedNode != null)
            {
                DeleteCorrectionNodes(new Node[] { treeMain.SelectedNode });
            }
        }
        /// <summary>
        /// Duplicates the selected correction into the same drawing and records an undo item. Group
        /// and placeholder nodes carry no Correction and are ignored.
        /// </summary>
        private void btnCopyCorrection_MouseUp(object sender, MouseEventArgs e)
        {
            if (correctionNode != null && treeMain != null && Project.Instance.CorrectionManager != null
                && treeMain.SelectedNode != null)
            {
                var correction = treeMain.SelectedNode.Tag as Correction;
                if (correction != null)
                {
                    CopyCorrectionNodes(new Correction[] { correction }, correction.DrawingID, true);
                }
            }
        }
        /// <summary>
        /// Disables the selected message's audit for this user. After a Yes answer, the audit name
        /// is added to the user's DisabledAudits list and the audits are rerun. Only audits whose
        /// metadata allows ignoring are affected. The early return on No still passes through
        /// finally, so the token is completed.
        /// </summary>
        private async void btnIgnoreAudit_MouseUp(object sender, MouseEventArgs e)
        {
            var asyncToken = Project.Instance.AsyncManager.RegisterTask("btnIgnoreAudit_MouseUp");
            if (asyncToken != null)
            {
                try
                {
                    if (auditNode != null && treeMain != null && treeMain.SelectedNode != null)
                    {
                        var selectedMsg = treeMain.SelectedNode.Tag as AuditMessage;

                        if (selectedMsg != null)
                        {
                            var auditData = Project.Instance.AuditManager.GetAuditMetaData(selectedMsg.AuditName);
                            if (auditData != null && auditData.CanIgnore)
                            {
                                if (designer.UI.ShowMessageBox("Disable Audit",
                                    "Disabling this audit will prevent it from being performed in all projects unless you re-enable it in settings." +
                                    "\r\nAre you certain you would you like to ignore this audit?",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                                {
                                    return;
                                }
                                // The list may be null for a user with no disabled audits yet. The
                                // Contains check keeps a name from being added twice.
                                if (Project.Instance.settings.User.DisabledAudits == null)
                                {
                                    Project.Instance.settings.User.DisabledAudits = new List<string>();
                                }
                                if (!Project.Instance.settings.User.DisabledAudits.Contains(auditData.Name))
                                {
                                    Project.Instance.settings.User.DisabledAudits.Add(auditData.Name);
                                }
                                Project.Instance.Connections.RefreshProductLookup();
                                await FillAudits();
                                if (designer.ViewManager.ActiveView == Scenes.Audit)
                                {
                                    designer.RefreshDesigner();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Project.Instance.AsyncManager.TaskComplete(asyncToken);
                }
            }
        }
        /// <summary>
        /// Hides just this occurrence of the message through the audit manager and rebuilds the
        /// tree from a fresh audit run. In the Audit scene it redraws only the entities the message
        /// refers to.
        /// </summary>
        private async void BtnPauseAudit_MouseUp(object sender, MouseEventArgs e)
        {
            var asyncToken = Project.Instance.AsyncManager.RegisterTask("BtnPauseAudit_MouseUp");
            if (asyncToken != null)
            {
                try
                {
                    if (auditNode != null && treeMain != null && treeMain.SelectedNode != null)
                    {
                        var selectedMsg = treeMain.SelectedNode.Tag as AuditMessage;

                        if (selectedMsg != null && selectedMsg.AuditName != null)
                        {
                            auditMgr.HideAuditInstance(selectedMsg);
                            await FillAudits();
                            if (designer.ViewManager.ActiveView == Scenes.Audit)
                            {
                                // Passing the message's entities limits the redraw to them instead
                                // of the whole designer.
                                designer.RefreshDesigner(null, selectedMsg.Entities.ToArray(), null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Project.Instance.AsyncManager.TaskComplete(asyncToken);
                }
            }
        }
        /// <summary>
        /// With the Hidden node's text matched, everything is unhidden; for any other selected
        /// node, each message found beneath it is unhidden. The audits are rerun and the tree
        /// rebuilt even when no node is selected.
        /// </summary>
        private async void BtnUnPauseAll_MouseUp(object sender, MouseEventArgs e)
        {
            var asyncToken = Project.Instance.AsyncManager.RegisterTask("BtnUnPauseAll_MouseUp");
            if (asyncToken != null)
            {
                try
                {
                    if (auditNode != null && treeMain != null && treeMain.SelectedNode != null)
                    {
                        if (treeMain.SelectedNode.Text == hiddenName)
                        {
                            auditMgr.UnHideAll();
                        }
                        else
                        {
                            UnHideNodeChildren(treeMain.SelectedNode);
                        }
                    }
                    await FillAudits();
                    if (designer.ViewManager.ActiveView == Scenes.Audit)
                    {
                        designer.RefreshDesigner();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Project.Instance.AsyncManager.TaskComplete(asyncToken);
                }
            }
        }
        /// <summary>
        /// Saves the current scene before entering the Audit scene, so the next toggle can return
        /// to it. Leaving the Audit scene restores priorScene and shows the hidden-layer icon.
        /// </summary>
        private void BtnToggleAuditView_MouseUp(object sender, MouseEventArgs e)
        {
            if (designer.ViewManager.ActiveView == Scenes.Audit)
            {
                designer.ChangeScene(priorScene);
                btnToggleAuditView.Image = RibbonXMLReader.IconHelper("LayerHidden", 20);
            }
            else
            {
                priorScene = designer.ViewManager.ActiveView;
                btnToggleAuditView.Image = RibbonXMLReader.IconHelper("Visible", 20);
                designer.ChangeScene(Scenes.Audit);
            }
        }
        /// <summary>
        /// Depth-first walk that unhides every AuditMessage-tagged node at any depth under parent;
        /// parent itself is not unhidden. The loop variable named auditNode shadows the field of
        /// the same name and refers to the child being visited.
        /// </summary>
        private void UnHideNodeChildren(Node parent)
        {
            if (parent != null && parent.Nodes != null)
            {
                foreach (var node in parent.Nodes)
                {
                    var auditNode = node as Node;
                    if (auditNode != null)
                    {
                        var msg = auditNode.Tag as AuditMessage;
                        if (msg != null && msg.AuditName != null)
                        {
                            auditMgr.UnHideAuditInstance(msg);
                        }
                        UnHideNodeChildren(auditNode);
                    }
                }
            }
        }
        private async void BtnUnPauseAudit_MouseUp(object sender, MouseEventArgs e)
        {
            var asyncToken = Project.Instance.AsyncManager.RegisterTask("BtnUnPauseAudit_MouseUp");
            if (asyncToken != null)
            {
                try
                {
                    if (auditNode != null && treeMain != null && treeMain.SelectedNode != null)
                    {
                        var selectedMsg = treeMain.SelectedNode.Tag as AuditMessage;

                        if (selectedMsg != null && selectedMsg.AuditName != null)
                        {
                            auditMgr.UnHideAuditInstance(selectedMsg);
                            await FillAudits();
                            if (designer.ViewManager.ActiveView == Scenes.Audit)
                            {
                                designer.RefreshDesigner(null, selectedMsg.Entities.ToArray(), null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Project.Instance.AsyncManager.TaskComplete(asyncToken);
                }
            }
        }

        /// <summary>
        /// A right-click opens the menu suited to the node. A left click on a correction either
        /// edits it (when the click lands in the icon strip) or jumps to its cloud. A left click on
        /// an audit message starts the DesignAudit command for it.
        /// </summary>
        private void treeMain_NodeClick(object sender, TreeNodeMouseEventArgs e)
        {
            if (treeMain != null)
            {
                //Treat as a context strip
                if (e.Button == MouseButtons.Right)
                {
                    // Correction nodes get the copy and remove menu; every other node falls
                    // through to the audit menu logic below.
                    if (correctionCell_ContextMenu != null && e.Node.Tag is Correction)
                    {
                        correctionCell_ContextMenu.Popup(treeMain.PointToScreen(new Point(e.X, e.Y)));
                    }
                    else if (auditCell_ContextMenu != null)
                    {
                        var auditPanel = e.Node.Tag as AuditMessage;
                        if (auditPanel != null)
                        {
                            AuditMetaData data = Project.Instance.AuditManager.GetAuditMetaData(auditPanel.AuditName);
                            if (data != null)
                            {
                                // For a single message, Disable Rule shows only if the audit
                                // allows ignoring, and exactly one of Hide and Unhide shows,
                                // depending on whether the message is already in HiddenMessages.
                                // Unhide All is turned off.
                                btnIgnoreAudit.Visible = data.CanIgnore;
                                btnUnPauseAudit.Visible = auditMgr.HiddenMessages.Contains(auditPanel);
                                btnPauseAudit.Visible = !btnUnPauseAudit.Visible;
                                btnUnPauseAll.Visible = false;
                                auditCell_ContextMenu.Popup(treeMain.PointToScreen(new Point(e.X, e.Y)));
                            }
                        }
                        else
                        {
                            // For nodes that are not messages, the Hidden node itself gets Unhide
                            // All. A node without a tag one or two levels below the Hidden node
                            // gets the same item relabelled Unhide Group. Both labels run
                            // BtnUnPauseAll_MouseUp.
                            var groupPanel = e.Node.Tag as string;
                            if (groupPanel != null && groupPanel == hiddenName)
                            {
                                btnUnPauseAll.Text = "Unhide All";
                                btnUnPauseAll.Visible = true;
                                btnPauseAudit.Visible = false;
                                btnIgnoreAudit.Visible = false;
                                btnUnPauseAudit.Visible = false;
                                auditCell_ContextMenu.Popup(treeMain.PointToScreen(new Point(e.X, e.Y)));
                            }
                            else if (e.Node.Tag == null && e.Node.Parent != null && e.Node.Parent.Tag != null 
                                && e.Node.Parent.TagString == hiddenName)
                            {
                                btnUnPauseAll.Text = "Unhide Group";
                                btnUnPauseAll.Visible = true;
                                btnPauseAudit.Visible = false;
                                btnIgnoreAudit.Visible = false;
                                btnUnPauseAudit.Visible = false;
                                auditCell_ContextMenu.Popup(treeMain.PointToScreen(new Point(e.X, e.Y)));
                            }
                            else if (e.Node.Tag == null && e.Node.Parent != null && e.Node.Parent.Parent != null 
                                && e.Node.Parent.Parent.Tag != null && e.Node.Parent.Parent.TagString == hiddenName)
                            {
                                btnUnPauseAll.Text = "Unhide Group";
                                btnUnPauseAll.Visible = true;
                                btnPauseAudit.Visible = false;
                                btnIgnoreAudit.Visible = false;
                                btnUnPauseAudit.Visible = false;
                                auditCell_ContextMenu.Popup(treeMain.PointToScreen(new Point(e.X, e.Y)));
                            }
                        }
                    }
                }
                else
                {
                    // Left click on a correction. The last 24 pixels of the node's width are the
                    // edit-icon strip shown by treeMain_NodeMouseEnter, and a click there edits
                    // instead of navigating.
                    var correctionPanel = e.Node.Tag as Correction;
                    if (correctionPanel != null)
                    {
                        bool manuallyProcessed = false;
                        if (e.X >= e.Node.Bounds.X + e.Node.Bounds.Width - 24)
                        {
                            manuallyProcessed = true;
                            // Only the creator may edit. Others get a warning, and no navigation
                            // happens because manuallyProcessed is already true.
                            if (correctionPanel.CreatedByUser == Project.Instance.Properties.CurrentUser)
                            {
                                using (var txtEditor = new TextEditor())
                                {
                                    txtEditor.Value = correctionPanel.Description;
                                    txtEditor.Text = "Correction:";
                                    txtEditor.IncludeFont = false;
                                    if (txtEditor.ShowDialog(designer) == DialogResult.OK)
                                    {
                                        // Whitespace-only input leaves the description unchanged.
                                        // Otherwise the cell text is updated for display, and only
                                        // the Description assignment sits between CreateUndo and
                                        // CreateRedo, so the undo item covers exactly that change.
                                        if (!string.IsNullOrWhiteSpace(txtEditor.Value))
                                        {
                                            e.Node.Cells[1].Text = txtEditor.Value;
                                            undoRedo.CreateUndo(null);
                                            correctionPanel.Description = txtEditor.Value;
                                            undoRedo.CreateRedo(null);
                                            CreateUndoItem();
                                        }
                                        if (designer.UI != null)
                                        {
                                            designer.UI.AppCenterAddLogEntry("EditCorrection", "Command Finished");
                                        }
                                    }
                                }
                            }
                            else if (designer.UI != null)
                            {
                                designer.UI.ShowNotificationBar("You cannot modify corrections that you did not create.", AppUIController.NotificationType.Warning);
                            }
                        }
                        // Navigation needs both a cloud and a drawing. A value of -1 in either, as
                        // CopyCorrectionNodes gives copies for CloudID, leaves nothing to zoom to.
                        if (!manuallyProcessed && correctionPanel.CloudID >= 0 && correctionPanel.DrawingID >= 0)
                        {
                            // For a correction in another drawing, that drawing is activated
                            // first. The Corrections panel is then reselected and the list
                            // refilled with this correction selected, all under a hold. If the
                            // drawing data is missing, nothing more happens.
                            if (correctionPanel.DrawingID != designer.DesignerID)
                            {
                                var drawData = Project.Instance.GetDrawingData(correctionPanel.DrawingID);
                                if (drawData != null)
                                {
                                    int holdEvents = DisableEvents();
                                    Project.Instance.UI.RaiseActivateDesignerFromData(drawData);
                                    designer.UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.Corrections);
                                    FillCorrections(correctionPanel.ID);
                                    EnableEvents(holdEvents);
                                }
                                else
                                {
                                    return;
                                }
                            }
                            var ent = designer.EntManager.GetEntity(correctionPanel.CloudID) as RevisionCloud;
                            if (ent != null)
                            {
                                var design = designer as OpenGLDesigner;
                                if (design != null)
                                {
                                    // Zooms to the cloud's bounds enlarged by 1.2 about their
                                    // Basepoint. A 100 by 50 box becomes 120 by 60, so the cloud
                                    // is framed with a margin.
                                    var rectZoom = ent.GetBounds();
                                    rectZoom.Scale(rectZoom.Basepoint, 1.2, 1.2);
                                    design.ZoomRectangle(rectZoom);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Audit messages with DrawingID -1 start no command.
                        var auditPanel = e.Node.Tag as AuditMessage;
                        if (auditPanel != null && auditPanel.DrawingID >= 0)
                        {
                            DesignAudit DesignAuditCmd = new DesignAudit((OpenGLDesigner)designer);
                            DesignAuditCmd.Msg = auditPanel;
                            designer.StartCommand(DesignAuditCmd);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Enters edit mode on a single click, with three conditions: the cell must use the text
        /// box editor, the cell must allow editing, and the grid must be editable.
        /// SetDataGridToCorrection makes the grid editable only for the correction's creator.
        /// </summary>
        private void gridData_CellClick(object sender, GridCellClickEventArgs e)
        {
            if (gridData != null && e.GridCell.AllowEdit && e.GridCell.GridColumn != null && e.GridCell.GridColumn.EditorType ==
                typeof(GridTextBoxXEditControl) && gridData.PrimaryGrid.AllowEdit)
            {
                e.GridCell.BeginEdit(true);
            }
        }
        /// <summary>
        /// Tree selection drives the grid: a correction fills it, and anything else hides it.
        /// </summary>
        private void treeMain_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            if (e.Node != null && e.Node.Tag is Correction)
            {
                SetDataGridToCorrection(e.Node);
            }
            else
            {
                HideDataGrid();
            }
        }

        /// <summary>
        /// Attached to each checkbox when its node is built, outside EnableEventsBool, so it checks
        /// EventsEnabled itself. The checkbox Tag points to its node, and the node Tag to the
        /// Correction. Completing a correction stamps who and when, hides the cloud and may drop
        /// the row; uncompleting clears those fields and reshows the cloud.
        /// </summary>
        private void CorrectionChkBox_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            if (EventsEnabled)
            {
                var chkBoxTemp = sender as CheckBoxItem;
                if (chkBoxTemp != null)
                {
                    var node = chkBoxTemp.Tag as Node;
                    if (node != null)
                    {
                        var correction = node.Tag as Correction;
                        if (correction != null)
                        {
                            int holdEvents = DisableEvents();
                            bool rowRemoved = false;
                            // CreateUndo runs before any field of the correction changes, and
                            // CreateRedo follows all of the changes further down.
                            undoRedo.CreateUndo(null);
                            correction.Done = chkBoxTemp.Checked;
                            Entity updatableEnt = null;
                            // The correction may belong to another drawing. Its cloud then lives
                            // in that drawing's entity manager, which is looked up from the
                            // project's drawing data.
                            bool isCurrentDrawing = (correction.DrawingID == designer.DesignerID);
                            EntityManager correctionMgr = null;
                            if (isCurrentDrawing)
                            {
                                correctionMgr = designer.EntManager;
                            }
                            else
                            {
                                var drData = Project.Instance.GetDrawingData(correction.DrawingID);
                                if (drData != null)
                                {
                                    correctionMgr = drData.EntMgr;
                                }
                            }
                            if (chkBoxTemp.Checked)
                            {
                                // The display name falls back to the current user ID and then to
                                // an empty string. The timestamp is month/day/year followed by a
                                // 12-hour time in brackets, the same pattern CopyCorrectionNodes
                                // uses.
                                correction.CompletedBy = Project.Instance.settings.User.UserName ?? Project.Instance.Properties.CurrentUser ?? "";
                                correction.CompletedByUser = Project.Instance.Properties.CurrentUser ?? "";
                                correction.CompletedTime = DateTime.Now.ToString("MM/dd/yyyy [h:mm tt]");
                                if (correction.CloudID >= 0 && correction.DrawingID >= 0 && correctionMgr != null)
                                {
                                    updatableEnt = correctionMgr.GetEntity(correction.CloudID);
                                    // The cloud is changed only when it is actually visible, and a
                                    // deep copy taken before the change becomes the undo snapshot.
                                    // If nothing changes, updatableEnt is reset to null so the
                                    // redo step records no entity.
                                    if (updatableEnt != null && updatableEnt.Visible)
                                    {
                                        undoRedo.GetBefore.Ents = new Entity[] { updatableEnt.DeepCopy() };
                                        updatableEnt.Visible = false;
                                        // Only the active drawing's scene is updated immediately.
                                        // For another drawing, only the entity's Visible flag
                                        // changes.
                                        if (isCurrentDrawing)
                                        {
                                            var design = designer as OpenGLDesigner;
                                            if (design != null)
                                            {
                                                design.SceneRemove(updatableEnt.ID);
                                                design.Draw();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        updatableEnt = null;
                                    }
                                }
                                // With Hide Completed on, the row disappears at once. The
                                // selection is cleared first, then the node is detached from its
                                // group (or from the tree) and disposed.
                                if (chkHideDone.Checked)
                                {
                                    rowRemoved = true;
                                    treeMain.SelectedNode = null;
                                    if (node.Parent != null)
                                    {
                                        node.Parent.Nodes.Remove(node);
                                    }
                                    else
                                    {
                                        treeMain.Nodes.Remove(node);
                                    }
                                    ClearAndDisposeNode(node);
                                }
                                if (designer.UI != null)
                                {
                                    designer.UI.AppCenterAddLogEntry("CompleteCorrection", "Command Finished");
                                }
                            }
                            else
                            {
                                correction.CompletedBy = "";
                                correction.CompletedByUser = "";
                                correction.CompletedTime = "";
                                if (correction.CloudID >= 0 && correction.DrawingID >= 0 && correctionMgr != null)
                                {
                                    updatableEnt = correctionMgr.GetEntity(correction.CloudID);
                                    // Mirrors the completion path: the cloud is reshown only if it
                                    // is currently hidden.
                                    if (updatableEnt != null && !updatableEnt.Visible)
                                    {
                                        undoRedo.GetBefore.Ents = new Entity[] { updatableEnt.DeepCopy() };
                                        updatableEnt.Visible = true;
                                        if (isCurrentDrawing)
                                        {
                                            var design = designer as OpenGLDesigner;
                                            if (design != null)
                                            {
                                                design.SceneAdd(new Entity[] { updatableEnt });
                                                design.Draw();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        updatableEnt = null;
                                    }
                                }
                                if (designer.UI != null)
                                {
                                    designer.UI.AppCenterAddLogEntry("UncompleteCorrection", "Command Finished");
                                }
                            }
                            // A removed row hides the grid. Otherwise the grid is refreshed so the
                            // completion fields show their new values.
                            if (rowRemoved)
                            {
                                HideDataGrid();
                            }
                            else
                            {
                                SetDataGridToCorrection(correction);
                            }
                            UpdateTabText();
                            // For another drawing, both snapshots are moved to that drawing's
                            // entity manager and the undo item is registered under its ID.
                            undoRedo.CreateRedo(updatableEnt != null ? new Entity[] { updatableEnt } : null);
                            if (updatableEnt != null && correction.DrawingID != designer.DesignerID && correctionMgr != null)
                            {
                                undoRedo.GetBefore.ChangeEntManager(correctionMgr);
                                undoRedo.GetAfter.ChangeEntManager(correctionMgr);
                                CreateUndoItem(null, correction.DrawingID);
                            }
                            else
                            {
                                CreateUndoItem();
                            }
                            EnableEvents(holdEvents);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes an edited grid value back to the correction shown in the grid. The row Tag names
        /// a property, and only a public, writable string property is set, inside an undo pair. A
        /// null grid Tag (as BlankDataGrid leaves it) or a non-string value makes it do nothing.
        /// </summary>
        private void gridData_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
        {
            if (gridData != null && e.GridCell.GridRow != null && e.NewValue is string)
            {
                var dataSurced = gridData.Tag as Correction;
                if (dataSurced != null)
                {
                    int holdEvents = DisableEvents();
                    // Looks the property up by exact name among the correction's public
                    // properties. Row Tags come from InitializeDataGridRows, so renaming a
                    // Correction property disconnects that row.
                    var prop = dataSurced.GetType().GetProperties().FirstOrDefault(x => x.Name == e.GridCell.GridRow.Tag as string);
                    if (prop != null)
                    {
                        // GetSetMethod(true) also returns a non-public setter, so IsPublic filters
                        // out properties whose setter is private or internal. CanWrite guarantees
                        // that a setter exists.
                        if (prop.PropertyType == typeof(string) && prop.CanWrite && prop.GetSetMethod(true).IsPublic)
                        {
                            undoRedo.CreateUndo(null);
                            prop.SetValue(dataSurced, e.NewValue as string);
                            undoRedo.CreateRedo(null);
                            CreateUndoItem();
                        }
                    }
                    EnableEvents(holdEvents);
                    if (designer.UI != null)
                    {
                        designer.UI.AppCenterAddLogEntry("EditCorrection", "Command Finished");
                    }
                }
            }
        }

        /// <summary>
        /// Applies the theme. It stores the settings, themes all child controls and the grid,
        /// colors the tree background, connectors and text, and reloads the message and button
        /// icons. The export button image is rebuilt through AddDropdownArrowToImage, so its arrow
        /// uses the current font color.
        /// </summary>
        public override void ApplyUserSettings(ApplicationSettings settings)
        {
            this.settings = settings;
            settings.ThemeAllControls(this);
            settings.ThemeRoomAssignmentSuperGrid(gridData);

            treeMain.BackgroundStyle.BackColor = settings.PanelBackground;
            treeMain.BackgroundStyle.BackColor = settings.PanelBackground;
            treeMain.BackgroundStyle.BackColor2 = settings.PanelBackground;
            treeMain.BackgroundStyle.BorderColor = settings.PanelBackground;
            treeMain.BackgroundStyle.BorderColor2 = settings.PanelBackground;
            treeMain.NodesConnector.LineColor = settings.PanelBackground;
            treeMain.ForeColor = settings.FontColor;
            treeMain.Styles[0].TextColor = settings.FontColor;

            chkHideDone.BackColor = settings.BackGroundColor;
            tblMain.BackColor = settings.BackGroundColor;

            warningImg = RibbonXMLReader.IconHelper("AuditWarning", 16);
            errorImg = RibbonXMLReader.IconHelper("AuditError", 16);
            checkImg = RibbonXMLReader.IconHelper("AuditOK", 16);

            if (btnAddCor != null)
            {
                btnAddCor.Image = RibbonXMLReader.IconHelper("New", 20);
            }
            if (btnRemoveAllCor != null)
            {
                btnRemoveAllCor.Image = RibbonXMLReader.IconHelper("DeleteProduct", 20);
            } 
            if (btnExportCor != null)
            {
                btnExportCor.Image = AddDropdownArrowToImage(RibbonXMLReader.IconHelper("Export", 20));
            }
            if (btnRemoveCorrection != null)
            {
                btnRemoveCorrection.Image = RibbonXMLReader.IconHelper("DeleteProduct", 16);
            }
        }

        
        /// <summary>
        /// Rebuilds the corrections list, reselecting the last correction shown in the grid, then
        /// refreshes the counts.
        /// </summary>
        public override void RefreshCorrections()
        {
            FillCorrections(lastSelectedCorrectionID);
            UpdateTabText();
        }
        /// <summary>
        /// Reruns the audits and rebuilds the audit branch. FillAudits catches its own exceptions,
        /// so TaskComplete is reached after the await.
        /// </summary>
        public override async void RefreshAudit()
        {
            var asyncToken = Project.Instance.AsyncManager.RegisterTask("RefreshAudit");
            if (asyncToken != null)
            {
                await FillAudits();
                Project.Instance.AsyncManager.TaskComplete(asyncToken);
            }
        }
        /// <summary>
        /// Rebuilds the audit branch from the manager's existing results without running the audits
        /// again.
        /// </summary>
        public override async void ShowLastAudit()
        {
            base.ShowLastAudit();
            await FillAudits(false);
        }
        /// <summary>
        /// Selects the correction with the given ID, expanding the root and its group first. Only
        /// corrections one level below a design group are searched, and if none matches, the
        /// selection is cleared.
        /// </summary>
        public override void SelectCorrection(int id)
        {
            if (correctionNode != null && treeMain != null)
            {
                treeMain.Focus();
                foreach (var checkNode in correctionNode.Nodes)
                {
                    var drNode = checkNode as Node;
                    if (drNode != null)
                    {
                        foreach (var checkSubnode in drNode.Nodes)
                        {
                            var subNode = checkSubnode as Node;
                            if (subNode != null)
                            {
                                var correction = subNode.Tag as Correction;
                                if (correction != null && correction.ID == id)
                                {
                                    correctionNode.Expand();
                                    drNode.Expand();
                                    treeMain.SelectedNode = subNode;
                                    return;
                                }
                            }
                        }
                    }
                }
                treeMain.SelectedNode = null;
            }
        }

        /// <summary>
        /// Locking a print page disables adding; a call with false leaves the button as it is.
        /// </summary>
        public override void ConfigureForPrintPage(bool lockedPage)
        {
            if (lockedPage)
            {
                btnAddCor.Enabled = false;
            }
        }

        /// <summary>
        /// Returns the first node in the Corrections branch whose Tag equals the given correction,
        /// or null if there is none.
        /// </summary>
        public override Node GetCorrectionNode(Correction cor)
        {
            if (cor == null)
            {
                return null;
            }
            if (correctionNode != null)
            {
                return FindCorrectionNode(correctionNode, cor);
            }
            return null;
        }

        /// <summary>
        /// Creates fresh corrections from the given ones in drawing copyDrawID. Authorship is reset
        /// to the current user, completion is cleared and CloudID is set to -1, so a copy has no
        /// cloud. Each copy gets a node built like FillCorrections' rows, placed under the group
        /// tagged copyDrawID, or directly under the root if no such group exists. The whole batch
        /// shares one undo pair, and with createUndo false no undo item is registered here. Null or
        /// empty input returns an empty list.
        /// </summary>
        public override List<Correction> CopyCorrectionNodes(IList<Correction> corrections, int copyDrawID, bool createUndo=true)
        {
            var results = new List<Correction>();
            if (corrections != null && corrections.Count > 0)
            {
                int holdEvents = DisableEvents();
                undoRedo.CreateUndo(null);
                // With several copies the grid is hidden, since only a single copy is selected and
                // shown.
                if (corrections.Count != 1)
                {
                    HideDataGrid();
                }
                foreach (var correction in corrections)
                {
                    if (correction != null)
                    {
                        var cor = correction.DeepCopy();
                        cor.CreatedBy = Project.Instance.settings.User.UserName ?? Project.Instance.Properties.CurrentUser ?? "";
                        cor.CreatedByUser = Project.Instance.Properties.CurrentUser;
                        cor.CreatedTime = DateTime.Now.ToString("MM/dd/yyyy [h:mm tt]");
                        cor.Done = false;
                        cor.CompletedBy = "";
                        cor.CompletedByUser = "";
                        cor.CompletedTime = "";
                        cor.AssignToManager(Project.Instance.CorrectionManager);
                        cor.CloudID = -1;
                        cor.DrawingID = copyDrawID;

                        var node = new Node();
                        node.Tag = cor;

                        var checkBox = new CheckBoxItem();
                        checkBox.Checked = cor.Done;
                        checkBox.CheckedChanged += CorrectionChkBox_CheckedChanged;
                        checkBox.Tag = node;
                        node.HostedItem = checkBox;

                        // The cell layout matches FillCorrections: the description in cell 1 and a
                        // blank cell 2 for the edit icon.
                        var cell = new Cell(cor.Description ?? "");
                        node.Cells.Add(cell);
                        node.Cells.Add(new Cell());

                        // Returns the first node tagged with the drawing ID. For -1 that is
                        // General when it exists, because FillCorrections places General first;
                        // otherwise it is the first deleted-design group.
                        var hostControlNode = FindCorrectionDrawingNode(correctionNode, copyDrawID);

                        if (hostControlNode != null)
                        {
                            hostControlNode.Nodes.Add(node);
                            if (corrections.Count == 1)
                            {
                                hostControlNode.Expanded = true;
                            }
                        }
                        else
                        {
                            correctionNode.Nodes.Add(node);
                        }
                        if (corrections.Count == 1)
                        {
                            treeMain.SelectedNode = node;
                            SetDataGridToCorrection(node);
                        }
                        results.Add(cor);
                    }
                }
                // The redo snapshot is taken after every copy has been added. UpdateTabText then
                // raises the incomplete count, since copies start incomplete.
                undoRedo.CreateRedo(null);
                if (createUndo)
                {
                    CreateUndoItem();
                }
                UpdateTabText();
                EnableEvents(holdEvents);
            }
            return results;
        }
        #endregion

        #region Operations
        
        /// <summary>
        /// Rebuilds the audit branch from the manager's current results, like FillAudits with
        /// rerunAudits false, but synchronously and without a hold or task token. Here, drawing
        /// groups with no messages are skipped. Errors are reported through HandleError instead of
        /// being thrown.
        /// </summary>
        public void FillAuditTree()
        {
            try
            {

                // Saves which nodes are expanded, keyed by their path with count suffixes removed
                // and valued by depth. With a designer titled Design A, "Audits (5);Design A
                // (3);Spacing" is stored as "Audits ;Design A ;Spacing". Each of those segments
                // still occurs in a rebuilt path such as "Design A (4)". Only paths containing the
                // designer's title are saved.
                Dictionary<string, int> expandedNodes = new Dictionary<string, int>();

                foreach (Node item in auditNode.Nodes.Find("", true))
                {
                    if (item.FullPath.Contains(designer.Title) && item.Expanded)
                    {
                        expandedNodes[System.Text.RegularExpressions.Regex.Replace(item.FullPath, @"\(\d+\)", "")] = item.Level;
                    }
                }

                auditMgr = Project.Instance.AuditManager;

                bool foundAudits = false;
                auditNode.Nodes.Clear();

                // Messages are keyed by drawing ID and then by group name; key -1 has no drawing
                // data and is shown as Project.
                Dictionary<int, Dictionary<string, AuditGroup>> groups = auditMgr.GetByDrawingGroups();
                bool projectFound = false;
                // Display order is the -1 bucket first, then drawings in the order
                // GetLayoutDesignerData lists them, including only drawings that have groups.
                var orderedProjects = new List<int>();
                if (groups.ContainsKey(-1))
                {
                    orderedProjects.Add(-1);
                }
                var allLayoutData = Project.Instance.GetLayoutDesignerData();
                foreach (var layoutData in allLayoutData)
                {
                    if (groups.ContainsKey(layoutData.ID))
                    {
                        orderedProjects.Add(layoutData.ID);
                    }
                }
                // When GetByDrawingGroups returns no groups at all, the drawings of hidden
                // messages are added so the Hidden branch can still be built for them.
                if (groups.Count == 0)
                {
                    if (auditMgr.HiddenMessages.Count > 0)
                    {
                        foreach (var hiddenMsg in auditMgr.HiddenMessages)
                        {
                            if (!orderedProjects.Contains(hiddenMsg.DrawingID))
                            {
                                orderedProjects.Add(hiddenMsg.DrawingID);
                            }
                        }
                    }
                }
                foreach (int drawingID in orderedProjects)
                {
                    var data = Project.Instance.GetDrawingData(drawingID);
                    if (data != null)
                    {
                        Node drNode = new Node();
                        drNode.Text = data.Name;
                        drNode.DragDropEnabled = false;
                        if (auditMgr != null && groups.ContainsKey(drawingID) && groups[drawingID] != null)
                        {
                            foreach (var group in groups[drawingID].OrderBy(x => x.Key))
                            {
                                if (group.Value.Messages.Count != 0)
                                {
                                    foundAudits = true;
                                    Node groupNode = new Node();
                                    groupNode.Text = group.Key;
                                    groupNode.DragDropEnabled = false;
                                    GroupNodes(groupNode, group.Value.Messages);
                                    drNode.Nodes.Add(groupNode);
                                }
                            }
                        }
                        if (drNode.Nodes.Count > 0)
                        {
                            // The active designer's drawing is inserted at index 1 when a Project
                            // node exists and the branch already has more than one node. Otherwise
                            // it goes to index 0; other drawings are appended.
                            if (data.ID == designer.DesignerID)
                            {
                                if (projectFound && auditNode.Nodes.Count > 1)
                                {
                                    auditNode.Nodes.Insert(1, drNode);
                                }
                                else
                                {
                                    auditNode.Nodes.Insert(0, drNode);
                                }
                            }
                            else
                            {
                                auditNode.Nodes.Add(drNode);
                            }
                        }
                    }
                    else if (drawingID == -1)
                    {
                        // Drawing ID -1 has no drawing data and is shown as Project. Its node is
                        // inserted at the top before its groups are added.
                        projectFound = true;
                        Node drNode = new Node();
                        drNode.Text = "Project";
                        drNode.DragDropEnabled = false;
                        auditNode.Nodes.Insert(0, drNode);
                        if (auditMgr != null && groups.ContainsKey(drawingID))
                        {
                            foreach (var group in groups[drawingID].OrderBy(x => x.Key))
                            {
                                foundAudits = true;
                                Node groupNode = new Node();
                                groupNode.Text = group.Key;
                                groupNode.DragDropEnabled = false;
                                GroupNodes(groupNode, group.Value.Messages);
                                drNode.Nodes.Add(groupNode);
                            }
                        }
                    }
                }
                // Counts are appended before the placeholder and Hidden nodes are added, so
                // ShowChildCount gives those two no count. The first top-level node is then
                // expanded.
                if (auditNode.Nodes.Count > 0)
                {
                    ShowChildCount(auditNode.Nodes);
                    auditNode.Nodes[0].Expand();
                }
                auditNode.Visible = true;
                // foundAudits stays false when no group was created. Either way, auditNode ends up
                // with at least one child, which the expansion restore below reads as Nodes[0].
                if (!foundAudits)
                {
                    Node noAudits = new Node();
                    noAudits.Text = "No Warnings Generated!";
                    noAudits.Tooltip = "We don't check for everything though...";
                    auditNode.Nodes.Add(noAudits);
                }


                // Hidden messages go under one gray node labelled with their total, for example
                // "Hidden (3)", and tagged with hiddenName. They are split by drawing, in the same
                // order and with the same active-drawing placement as above, with messages sitting
                // directly under each drawing node.
                if (auditMgr.HiddenMessages.Count > 0)
                {
                    Node hidden = new Node();
                    hidden.Text = hiddenName + $" ({auditMgr.HiddenMessages.Count})";
                    hidden.Tooltip = "Warnings that have been hidden";
                    hidden.Style = new DevComponents.DotNetBar.ElementStyle();
                    hidden.Style.TextColor = Color.Gray;
                    hidden.Tag = hiddenName;
                    auditNode.Nodes.Add(hidden);

                    foreach (var aDrawing in orderedProjects)
                    {
                        var data = Project.Instance.GetDrawingData(aDrawing);
                        if (data != null)
                        {
                            Node drNode = new Node();
                            drNode.Text = data.Name;
                            drNode.DragDropEnabled = false;
                            drNode.Style = hidden.Style;
                            var msg = auditMgr.HiddenMessages.Where(x => x.DrawingID == aDrawing);
                            if (msg.Count() > 0)
                            {
                                if (data.ID == designer.DesignerID)
                                {
                                    if (projectFound && hidden.Nodes.Count > 1)
                                    {
                                        hidden.Nodes.Insert(1, drNode);
                                    }
                                    else
                                    {
                                        hidden.Nodes.Insert(0, drNode);
                                    }
                                }
                                else
                                {
                                    hidden.Nodes.Add(drNode);
                                }
                                GroupNodes(drNode, msg.ToList(), hidden.Style);
                            }
                        }
                        else if (aDrawing == -1)
                        {
                            projectFound = true;
                            Node drNode = new Node();
                            drNode.Text = "Project";
                            drNode.DragDropEnabled = false;
                            drNode.Style = hidden.Style;
                            var msg = auditMgr.HiddenMessages.Where(x => x.DrawingID == aDrawing);
                            if (msg.Count() > 0)
                            {
                                GroupNodes(drNode, msg.ToList(), hidden.Style);
                                hidden.Nodes.Insert(0, drNode);
                            }
                        }
                    }

                    // Collapsed by default, even though GroupNodes may have expanded drawing nodes
                    // inside it.
                    hidden.Collapse();
                }

                UpdateTabText();

                // Restores the saved expansion. Every node whose path contains all segments of a
                // saved key is considered. Those at the saved depth that lie inside the first
                // top-level node are expanded, and the rest are collapsed.
                var nodeArray = auditNode.Nodes.Find("", true);
                foreach (KeyValuePair<string, int> node in expandedNodes)
                {
                    var cntains = from x in nodeArray where node.Key.Split(';').All(x.FullPath.Contains) select x;
                    if (cntains != null)
                    {
                        foreach (Node acntain in cntains)
                        {
                            if (acntain.Level == node.Value && acntain.FullPath.Contains(auditNode.Nodes[0].FullPath))
                            {
                                acntain.Expand();
                            }
                            else
                            {
                                acntain.Collapse();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (designer != null && designer.UI != null)
                {
                    designer.UI.HandleError("Unable to setup audit panel", ex, "");
                }
            }
        }

        /// <summary>
        /// Takes a hold, registers an async task, optionally reruns every audit on a worker thread,
        /// then rebuilds the audit branch and restores its expansion. The hold comes before the
        /// token so that a null token can release it and return at once. On every later path,
        /// including aborts and errors, the finally block completes the token and releases the
        /// hold.
        /// </summary>
        private async Task FillAudits(bool rerunAudits = true)
        {
            int eventsHoldID = DisableEvents();

            var asyncToken = Project.Instance.AsyncManager.RegisterTask("FillAudits");
            if (asyncToken == null)
            {
                EnableEvents(eventsHoldID);
                return;
            }

            // Stale product-group lookups are refreshed on the calling thread before the audits
            // run.
            if (Project.Instance.ProdGroupManager != null && Project.Instance.ProdGroupManager.lookupNeedsRefresh)
            {
                Project.Instance.ProdGroupManager.RefreshLookups();
            }

            try
            {
                Dictionary<string, int> expandedNodes = new Dictionary<string, int>();

                foreach (Node item in auditNode.Nodes.Find("", true))
                {
                    if (item.FullPath.Contains(designer.Title) && item.Expanded)
                    {
                        expandedNodes[System.Text.RegularExpressions.Regex.Replace(item.FullPath, @"\(\d+\)", "")] = item.Level;
                    }
                }

                auditMgr = Project.Instance.AuditManager;
                // Times the audit run and the tree build together for the refresh tooltip.
                Stopwatch watch = new Stopwatch();
                watch.Start();
                if (rerunAudits)
                {
                    // PerformAudits runs on the thread pool. The await resumes on the captured
                    // synchronization context, which is the UI thread when the call comes from the
                    // panel's handlers, so the tree is rebuilt there.
                    await Task.Run(() => auditMgr.PerformAudits());
                }


                // If tasks were aborted in the meantime, the tree is left untouched; finally still
                // completes the token and releases the hold.
                if (Project.Instance.AsyncManager.abortAllTasks)
                {
                    watch.Stop();
                    return;
                }



                bool foundAudits = false;
                // The branch is cleared only after the audits finish, so the previous results stay
                // visible while they run.
                auditNode.Nodes.Clear();
                // An interrupted audit pass replaces the branch with a single Refresh Required
                // node instead of partial results.
                if (auditMgr.errorDuringPeform)
                {
                    Node refresh = new Node();
                    refresh.Text = "Refresh Required";
                    refresh.Tooltip = "Audits were interrupted and need to be refreshed.";
                    auditNode.Nodes.Add(refresh);
                    UpdateTabText();
                    watch.Stop();
                    auditNode.Expand();
                    return;
                }

                Dictionary<int, Dictionary<string, AuditGroup>> groups = auditMgr.GetByDrawingGroups();
                bool projectFound = false;
                var orderedProjects = new List<int>();
                if (groups.ContainsKey(-1))
                {
                    orderedProjects.Add(-1);
                }
                var allLayoutData = Project.Instance.GetLayoutDesignerData();
                foreach (var layoutData in allLayoutData)
                {
                    if (groups.ContainsKey(layoutData.ID))
                    {
                        orderedProjects.Add(layoutData.ID);
                    }
                }
                if (groups.Count == 0)
                {
                    if (auditMgr.HiddenMessages.Count > 0)
                    {
                        foreach (var hiddenMsg in auditMgr.HiddenMessages)
                        {
                            if (!orderedProjects.Contains(hiddenMsg.DrawingID))
                            {
                                orderedProjects.Add(hiddenMsg.DrawingID);
                            }
                        }
                    }
                }
                foreach (int drawingID in orderedProjects)
                {
                    var data = Project.Instance.GetDrawingData(drawingID);
                    if (data != null)
                    {
                        Node drNode = new Node();
                        drNode.Text = data.Name;
                        drNode.DragDropEnabled = false;
                        if (auditMgr != null && groups.ContainsKey(drawingID) && groups[drawingID] != null)
                        {
                            // Unlike FillAuditTree, each group gets a node here even if its
                            // message list is empty.
                            foreach (var group in groups[drawingID].OrderBy(x => x.Key))
                            {
                                foundAudits = true;
                                Node groupNode = new Node();
                                groupNode.Text = group.Key;
                                groupNode.DragDropEnabled = false;
                                GroupNodes(groupNode, group.Value.Messages);
                                drNode.Nodes.Add(groupNode);
                            }
                        }
                        if (drNode.Nodes.Count > 0)
                        {
                            if (data.ID == designer.DesignerID)
                            {
                                if (projectFound && auditNode.Nodes.Count > 1)
                                {
                                    auditNode.Nodes.Insert(1, drNode);
                                }
                                else
                                {
                                    auditNode.Nodes.Insert(0, drNode);
                                }
                            }
                            else
                            {
                                auditNode.Nodes.Add(drNode);
                            }
                        }
                    }
                    else if (drawingID == -1)
                    {
                        projectFound = true;
                        Node drNode = new Node();
                        drNode.Text = "Project";
                        drNode.DragDropEnabled = false;
                        auditNode.Nodes.Insert(0, drNode);
                        if (auditMgr != null && groups.ContainsKey(drawingID))
                        {
                            foreach (var group in groups[drawingID].OrderBy(x => x.Key))
                            {
                                foundAudits = true;
                                Node groupNode = new Node();
                                groupNode.Text = group.Key;
                                groupNode.DragDropEnabled = false;
                                GroupNodes(groupNode, group.Value.Messages);
                                drNode.Nodes.Add(groupNode);
                            }
                        }
                    }
                }
                if (auditNode.Nodes.Count > 0)
                {
                    ShowChildCount(auditNode.Nodes);
                    auditNode.Nodes[0].Expand();
                }
                auditNode.Visible = true;
                if (!foundAudits)
                {
                    Node noAudits = new Node();
                    noAudits.Text = "No Warnings Generated!";
                    noAudits.Tooltip = "We don't check for everything though...";
                    auditNode.Nodes.Add(noAudits);
                }

                if (auditMgr.HiddenMessages.Count > 0)
                {
                    Node hidden = new Node();
                    hidden.Text = hiddenName + $" ({auditMgr.HiddenMessages.Count})";
                    hidden.Tooltip = "Warnings that have been hidden";
                    hidden.Style = new DevComponents.DotNetBar.ElementStyle();
                    hidden.Style.TextColor = Color.Gray;
                    hidden.Tag = hiddenName;
                    auditNode.Nodes.Add(hidden);
                    foreach (var aDrawing in orderedProjects)
                    {
                        var data = Project.Instance.GetDrawingData(aDrawing);
                        if (data != null)
                        {
                            Node drNode = new Node();
                            drNode.Text = data.Name;
                            drNode.DragDropEnabled = false;
                            drNode.Style = hidden.Style;
                            var msg = auditMgr.HiddenMessages.Where(x => x.DrawingID == aDrawing);
                            if (msg.Count() > 0)
                            {
                                if (data.ID == designer.DesignerID)
                                {
                                    if (projectFound && hidden.Nodes.Count > 1)
                                    {
                                        hidden.Nodes.Insert(1, drNode);
                                    }
                                    else
                                    {
                                        hidden.Nodes.Insert(0, drNode);
                                    }
                                }
                                else
                                {
                                    hidden.Nodes.Add(drNode);
                                }
                                GroupNodes(drNode, msg.ToList(), hidden.Style);
                            }
                        }
                        else if (aDrawing == -1)
                        {
                            projectFound = true;
                            Node drNode = new Node();
                            drNode.Text = "Project";
                            drNode.DragDropEnabled = false;
                            drNode.Style = hidden.Style;
                            var msg = auditMgr.HiddenMessages.Where(x => x.DrawingID == aDrawing);
                            if (msg.Count() > 0)
                            {
                                GroupNodes(drNode, msg.ToList(), hidden.Style);
                                hidden.Nodes.Insert(0, drNode);
                            }
                        }
                    }

                    hidden.Collapse();
                }

                UpdateTabText();
                watch.Stop();
                // The elapsed time covers the audit run and the tree build so far; 850 ms gives
                // "Refresh Audits: Last Audit took: 850ms".
                btnAuditRefresh.Tooltip = "Refresh Audits: Last Audit " + $"took: {watch.ElapsedMilliseconds}ms";

                var nodeArray = auditNode.Nodes.Find("", true);
                foreach (KeyValuePair<string, int> node in expandedNodes)
                {
                    var cntains = from x in nodeArray where node.Key.Split(';').All(x.FullPath.Contains) select x;
                    if (cntains != null)
                    {
                        foreach (Node acntain in cntains)
                        {
                            if (acntain.Level == node.Value && acntain.FullPath.Contains(auditNode.Nodes[0].FullPath))
                            {
                                acntain.Expand();
                            }
                            else
                            {
                                acntain.Collapse();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (designer != null && designer.UI != null)
                {
                    designer.UI.HandleError("Unable to setup audit panel", e, "");
                }
            }
            finally
            {
                Project.Instance.AsyncManager.TaskComplete(asyncToken);
                EnableEvents(eventsHoldID);
            }
        }
        /// <summary>
        /// Appends a leaf count to each top-level node that has children, and through
        /// ShowChildCountWalk to every inner node below it. A drawing with groups of 3 and 2
        /// messages becomes "Design A (5)", with "Spacing (3)" and "Height (2)" beneath it. Counts
        /// use the N0 format, so large numbers get group separators.
        /// </summary>
        private void ShowChildCount(NodeCollection nodes)
        {
            foreach (Node drNode in nodes)
            {
                if (drNode.HasChildNodes)
                {
                    int count = 0;
                    foreach (var checkNode in drNode.Nodes)
                    {
                        var node = checkNode as Node;
                        if (node != null)
                        {
                            count += ShowChildCountWalk(node);
                        }
                    }
                    drNode.Text += string.Format(" ({0:N0})", count);
                }
            }
        }
        /// <summary>
        /// Returns 1 for a leaf and the sum over its children otherwise, appending that sum to the
        /// node's text when updateText is true. A null node counts 0.
        /// </summary>
        private int ShowChildCountWalk(Node node, bool updateText = true)
        {
            if (node == null)
            {
                return 0;
            }
            if (node.HasChildNodes)
            {
                int count = 0;
                foreach (var checkNode in node.Nodes)
                {
                    var childNode = checkNode as Node;
                    if (childNode != null)
                    {
                        count += ShowChildCountWalk(childNode, updateText);
                    }
                }
                if (updateText)
                {
                    node.Text += string.Format(" ({0:N0})", count);
                }
                return count;
            }
            return 1;
        }
        /// <summary>
        /// Adds one node per message directly under root, clustered by Title. GroupBy keeps the
        /// order in which titles first appear, so titles A, B, A yield A, A, B; no title nodes are
        /// created. Root is expanded when any message belongs to the active drawing or has
        /// DrawingID -1. The style is shared by every node, which is how the Hidden branch stays
        /// gray.
        /// </summary>
        private void GroupNodes(Node root, List<AuditMessage> msgs, DevComponents.DotNetBar.ElementStyle style = null)
        {
            if (msgs != null)
            {
                foreach (var item in msgs.GroupBy(x => x.Title))
                {
                    foreach (AuditMessage message in item)
                    {
                        if (message != null)
                        {
                            Node node = new Node();
                            node.Style = style;
                            // Line breaks are removed for the node text, while the tooltip keeps
                            // the full description.
                            node.Text = StringHelper.RemoveLineBreaks(message.Description);
                            node.Tag = message;
                            node.Image = message.Type == AuditMessage.MessageType.Error ? errorImg : warningImg;
                            node.Tooltip = message.Description;
                            if (message.DrawingID == designer.DesignerID || message.DrawingID == -1)
                            {
                                root.Expand();
                            }
                            root.Nodes.Add(node);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the correction nodes the current user created, along with their clouds, drawing
        /// by drawing with one undo item each, then removes correction layers left without
        /// entities. A single row created by someone else triggers a warning and stops; in a batch,
        /// such rows are skipped. deletingAll adds a confirmation whose wording mentions the
        /// skipped rows.
        /// </summary>
        private void DeleteCorrectionNodes(IList<Node> rows, bool deletingAll=false)
        {
            if (treeMain != null && Project.Instance.CorrectionManager != null && rows != null && rows.Count > 0)
            {
                bool foundSomeNotAccessible = false;
                // Rows to delete, grouped by drawing ID. Each entry holds the node, the correction
                // and its cloud entity; the entity is null when the correction has no cloud or the
                // cloud cannot be found.
                var rowsToRemove = new Dictionary<int, List<Tuple<Node, Correction, Entity>>>(rows.Count);
                foreach (var node in rows)
                {
                    if (node != null)
                    {
                        var corr = node.Tag as Correction;
                        if (corr != null)
                        {
                            if (corr.CreatedByUser == Project.Instance.Properties.CurrentUser)
                            {
                                if (!rowsToRemove.ContainsKey(corr.DrawingID))
                                {
                                    rowsToRemove.Add(corr.DrawingID, new List<Tuple<Node, Correction, Entity>>());
                                }
                                Entity intendedEnt = null;
                                EntityManager correctionMgr = null;
                                if (corr.CloudID >= 0 && corr.DrawingID >= 0)
                                {
                                    if (corr.DrawingID == designer.DesignerID)
                                    {
                                        correctionMgr = designer.EntManager;
                                    }
                                    else
                                    {
                                        var drData = Project.Instance.GetDrawingData(corr.DrawingID);
                                        if (drData != null)
                                        {
                                            correctionMgr = drData.EntMgr;
                                        }
                                    }
                                    if (correctionMgr != null)
                                    {
                                        intendedEnt = correctionMgr.GetEntity(corr.CloudID);
                                    }
                                }
                                rowsToRemove[corr.DrawingID].Add(new Tuple<Node, Correction, Entity>(node, corr, intendedEnt));
                            }
                            else
                            {
                                if (rows.Count == 1)
                                {
                                    if (designer.UI != null)
                                    {
                                        designer.UI.ShowNotificationBar("You cannot delete corrections that you did not create.", AppUIController.NotificationType.Warning);
                                    }
                                    return;
                                }
                                foundSomeNotAccessible = true;
                            }
                        }
                    }
                }
                // Delete-all always asks for confirmation first. If every correction belongs to
                // others, it warns instead and stops.
                if (deletingAll)
                {
                    if (foundSomeNotAccessible)
                    {
                        if (rowsToRemove.Count <= 0)
                        {
                            if (designer.UI != null)
                            {
                                designer.UI.ShowNotificationBar("You cannot delete corrections that you did not create.", AppUIController.NotificationType.Warning);
                            }
                            return;
                        }
                        if (designer.UI.ShowMessageBox("Remove Corrections", "Are you certain you want to delete all corrections?"
                            + "\r\nNote: you will only be able to delete corrections that you have created youself.",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                        {
                            return;
                        }
                    }
                    else if (designer.UI.ShowMessageBox("Remove Corrections", "Are you certain you want to delete all corrections?",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }
                }
                int holdEvents = DisableEvents();
                // Removable-layer scan. Each child of the correction group layer with a positive
                // GlobalID is checked in every layout drawing, and it is kept (isGood) as soon as
                // some entity on it survives. An entity survives if its drawing has no deletions
                // or it is not among that drawing's clouds being deleted. Layers with no surviving
                // entity are collected in goodGlobIds for removal.
                var orphanGlobals = designer.EntManager.GetCorrectionGroupLayer(true);
                var allLayoutData = Project.Instance.GetLayoutDesignerData();
                var goodGlobIds = new HashSet<int>();
                if (orphanGlobals != null)
                {
                    foreach (Layer child in orphanGlobals.GetChildren)
                    {
                        if (child.GlobalID > 0)
                        {
                            bool isGood = false;
                            foreach (var acData in allLayoutData)
                            {
                                if (acData.EntMgr != null)
                                {
                                    var actualScenes = acData.EntMgr.GetEntitiesByLayer(child.ID);
                                    if (actualScenes != null)
                                    {
                                        foreach (var anEnt in actualScenes)
                                        {
                                            // A drawing with no deletions keeps every entity on
                                            // the layer alive.
                                            if (!rowsToRemove.ContainsKey(acData.ID))
                                            {
                                                isGood = true;
                                                break;
                                            }
                                            bool foundIt = false;
                                            foreach (var emptyNode in rowsToRemove[acData.ID])
                                            {
                                                if (emptyNode.Item3 != null && emptyNode.Item3.ID == anEnt.ID)
                                                {
                                                    foundIt = true;
                                                    break;
                                                }
                                            }
                                            if (!foundIt)
                                            {
                                                isGood = true;
                                                break;
                                            }
                                        }
                                        if (isGood)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            if (!isGood)
                            {
                                goodGlobIds.Add(child.GlobalID);
                            }
                        }
                    }
                    // When every child layer is removable, the group layer goes too. Suppose the
                    // clouds on L1 are all being deleted and one cloud remains on L2: goodGlobIds
                    // holds L1 only, 1 of 2 children does not match, and the group stays. A group
                    // with no children matches at 0 and is removed.
                    if (goodGlobIds.Count == orphanGlobals.GetChildren.Count)
                    {
                        goodGlobIds.Add(orphanGlobals.GlobalID);
                    }
                }


                // Each drawing is processed separately, so it gets its own undo item against its
                // own entity manager. A negative ID is treated as the active drawing, and a
                // drawing without a manager falls back to the active one.
                foreach (int drawingID in rowsToRemove.Keys)
                {
                    bool isCurrentDrawing = drawingID == designer.DesignerID || drawingID < 0;
                    EntityManager entManager = null;
                    if (isCurrentDrawing)
                    {
                        entManager = designer.EntManager;
                    }
                    else
                    {
                        var updateData = Project.Instance.GetDrawingData(drawingID);
                        if (updateData != null)
                        {
                            entManager = updateData.EntMgr;
                        }
                        if (entManager == null)
                        {
                            entManager = designer.EntManager;
                        }
                    }
                    var updatableEnts = new List<Entity>();
                    foreach (var pair in rowsToRemove[drawingID].Where(x => x.Item3 != null))
                    {
                        updatableEnts.Add(pair.Item3);
                    }
                    // The before snapshot lists every cloud in this drawing's batch. Each
                    // successful removal drops its cloud from updatableEnts, so the list later
                    // passed to CreateRedo holds only clouds whose correction was not removed.
                    undoRedo.CreateUndo(updatableEnts.Count > 0 ? updatableEnts : null);
                    undoRedo.GetBefore.ChangeEntManager(entManager);
                    bool updateGraphics = false;
                    foreach (var toRemove in rowsToRemove[drawingID])
                    {
                        // Node, cloud and scene updates happen only when the correction manager
                        // reports that the removal succeeded.
                        if (Project.Instance.CorrectionManager.RemoveCorrection(toRemove.Item2))
                        {
                            updatableEnts.Remove(toRemove.Item3);
                            var parent = toRemove.Item1.Parent;
                            if (parent != null)
                            {
                                parent.Nodes.Remove(toRemove.Item1);
                                // A group emptied by the removal is also detached from the root
                                // and disposed; the root itself is kept.
                                if (parent.Nodes.Count <= 0 && parent != correctionNode)
                                {
                                    parent.Parent.Nodes.Remove(parent);
                                    ClearAndDisposeNode(parent);
                                }
                            }
                            else if (toRemove.Item1.Parent == null)
                            {
                                treeMain.Nodes.Remove(toRemove.Item1);
                            }
                            if (toRemove.Item3 != null)
                            {
                                entManager.RemoveEntity(toRemove.Item3.ID);
                                // The scene is redrawn once per drawing after the loop, not once
                                // per cloud.
                                if (isCurrentDrawing)
                                {
                                    var design = designer as OpenGLDesigner;
                                    if (design != null)
                                    {
                                        design.SceneRemove(toRemove.Item3.ID);
                                        updateGraphics = true;
                                    }
                                }
                            }
                            ClearAndDisposeNode(toRemove.Item1);
                        }
                    }
                    // Removable layers are dropped from this drawing's layer list.
                    if (entManager != null && entManager.Layers != null)
                    {
                        foreach (var goodGlobalID in goodGlobIds)
                        {
                            var removeLay = entManager.Layers.FindLayerFromGlobal(goodGlobalID);
                            if (removeLay != null)
                            {
                                entManager.Layers.RemoveLayer(removeLay);
                            }
                        }
                    }
                    if (updateGraphics)
                    {
                        var design = designer as OpenGLDesigner;
                        if (design != null)
                        {
                            design.Draw();
                        }
                    }
                    if (entManager != null)
                    {
                        if (isCurrentDrawing)
                        {
                            undoRedo.CreateRedo(updatableEnts);
                            CreateUndoItem();
                        }
                        else
                        {
                            undoRedo.CreateRedo(updatableEnts);
                            undoRedo.GetAfter.ChangeEntManager(entManager);
                            CreateUndoItem(null, drawingID);
                        }
                    }
                }
                // Drawings without deletions are handled here so every drawing's layer list drops
                // the same layers. The layers are also removed from the project's global layers,
                // and the Layers panel is refreshed for the active drawing.
                if (goodGlobIds.Count > 0)
                {
                    foreach (var dockData in allLayoutData)
                    {
                        //We can't have outstanding globals between corrections so make sure
                        //they mirror the design they represent.
                        if (!rowsToRemove.ContainsKey(dockData.ID) && dockData.EntMgr != null
                            && dockData.EntMgr.Layers != null)
                        {
                            foreach (var goodGlobalID in goodGlobIds)
                            {
                                var removeLay = dockData.EntMgr.Layers.FindLayerFromGlobal(goodGlobalID);
                                if (removeLay != null)
                                {
                                    dockData.EntMgr.Layers.RemoveLayer(removeLay);
                                }
                            }
                        }
                    }
                    foreach (var goodGlobalID in goodGlobIds)
                    {
                        var globalLay = Project.Instance.GlobalLayers.FindLayer(goodGlobalID);
                        if (globalLay != null)
                        {
                            Project.Instance.GlobalLayers.RemoveLayer(globalLay);
                        }
                    }
                    if (designer.LayersPanel != null)
                    {
                        designer.LayersPanel.UpdateLayers(designer.EntManager.Layers);
                    }
                }
                // The tree changed under a hold, so the selection and grid are reset directly. The
                // remove-all and export buttons follow whether any group remains, and no
                // placeholder row is added.
                treeMain.SelectedNode = null;
                HideDataGrid();
                UpdateTabText();
                if (correctionNode.Nodes.Count <= 0)
                {
                    btnRemoveAllCor.Enabled = false;
                    btnExportCor.Enabled = false;
                }
                else
                {
                    btnRemoveAllCor.Enabled = true;
                    btnExportCor.Enabled = true;
                }
                EnableEvents(holdEvents);
                if (designer.UI != null)
                {
                    designer.UI.AppCenterAddLogEntry("RemoveCorrection", "Command Finished");
                }
            }
        }

        /// <summary>
        /// Disposes a node's children first, recursively, then the node itself. Callers either
        /// detach the node from its parent beforehand or clear the parent's collection afterwards.
        /// </summary>
        private void ClearAndDisposeNode(Node node)
        {
            if (node != null)
            {
                if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    foreach (var checkSubNode in node.Nodes)
                    {
                        ClearAndDisposeNode(checkSubNode as Node);
                    }
                    node.Nodes.Clear();
                }
                node.Dispose();
            }
        }

        /// <summary>
        /// Builds the grid's two columns: Data holds labels (label editor, fixed width) and Value
        /// holds field values (text box editor, resizable). The second AutoSizeMode assignment in
        /// each block is the one that takes effect: all cells except the header for Data, all cells
        /// for Value. Both columns share one margin object, 2 pixels on the top and sides.
        /// </summary>
        private void InitializGridColumns()
        {
            if (gridData != null)
            {
                var gridPanel = gridData.PrimaryGrid;
                // Updates are batched and the grid is cleared first, which is why the constructor
                // adds rows only after this runs.
                gridData.BegingUpdates();
                gridPanel.Columns.Clear();
                gridPanel.Rows.Clear();

                var colMargin = new DevComponents.DotNetBar.SuperGrid.Style.Padding();
                colMargin.Bottom = 0;
                colMargin.Left = 2;
                colMargin.Right = 2;
                colMargin.Top = 2;

                var colName = new GridColumn("Data");
                colName.Tag = "Data";
                colName.DisplayIndex = 0;
                colName.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
                colName.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.NotSet;
                colName.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.Fixed;
                colName.HeaderStyles.Default.Margin = colMargin;
                colName.CellStyles.Default.Margin = colMargin;
                colName.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                colName.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                colName.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                colName.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCellsExceptHeader;
                colName.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridLabelXEditControl);
                gridPanel.Columns.Add(colName);

                var colValue = new GridColumn("Value");
                colValue.Tag = "Value";
                colValue.DisplayIndex = 1;
                colValue.ColumnSortMode = DevComponents.DotNetBar.SuperGrid.ColumnSortMode.None;
                colValue.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.NotSet;
                colValue.ResizeMode = DevComponents.DotNetBar.SuperGrid.ColumnResizeMode.Auto;
                colValue.HeaderStyles.Default.Margin = colMargin;
                colValue.CellStyles.Default.Margin = colMargin;
                colValue.HeaderStyles.Default.AllowMultiLine = DevComponents.DotNetBar.SuperGrid.Style.Tbool.True;
                colValue.HeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                colValue.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
                colValue.AutoSizeMode = DevComponents.DotNetBar.SuperGrid.ColumnAutoSizeMode.AllCells;
                colValue.EditorType = typeof(DevComponents.DotNetBar.SuperGrid.GridTextBoxXEditControl);
                gridPanel.Columns.Add(colValue);
                gridData.EndUpdates();
            }
        }
        /// <summary>
        /// Adds one row per field. Each row's Tag is the Correction property name that
        /// SetDataGridToCorrection reads and gridData_CellValueChanged writes by reflection. The
        /// Assigned To and Type values are editable and the rest are read-only. The grid itself
        /// stays read-only until SetDataGridToCorrection shows a correction the current user
        /// created.
        /// </summary>
        private void InitializeDataGridRows()
        {
            if (gridData == null)
            {
                return;
            }
            var gridPanel = gridData.PrimaryGrid;

            var room = new GridRow();
            room.Tag = "AssignedTo";
            room.Cells.Add(new GridCell("Assigned To:"));
            room.Cells.Add(new GridCell(""));
            gridPanel.Rows.Add(room);
            room = new GridRow();
            room.Tag = "CorrectionType";
            room.Cells.Add(new GridCell("Type:"));
            room.Cells.Add(new GridCell(""));
            gridPanel.Rows.Add(room);
            room = new GridRow();
            room.Tag = "CreatedBy";
            room.Cells.Add(new GridCell("Created By:"));
            room.Cells.Add(new GridCell("") { AllowEdit = false });
            gridPanel.Rows.Add(room);
            room = new GridRow();
            room.Tag = "CreatedTime";
            room.Cells.Add(new GridCell("Created Time:"));
            room.Cells.Add(new GridCell("") { AllowEdit = false });
            gridPanel.Rows.Add(room);
            room = new GridRow();
            room.Tag = "CompletedBy";
            room.Cells.Add(new GridCell("Completed By:"));
            room.Cells.Add(new GridCell("") { AllowEdit = false });
            gridPanel.Rows.Add(room);
            room = new GridRow();
            room.Tag = "CompletedTime";
            room.Cells.Add(new GridCell("Completed Time:"));
            room.Cells.Add(new GridCell("") { AllowEdit = false });
            gridPanel.Rows.Add(room);
            gridPanel.AllowEdit = false;
        }

        /// <summary>
        /// Builds the correction right-click menu in code: Copy, then Remove, under a popup button
        /// hosted on a ContextMenuBar that is added to the panel's controls.
        /// </summary>
        private void InitializeCorrectionCellContextMenu()
        {
            this.btnRemoveCorrection = new DevComponents.DotNetBar.ButtonItem("btnRemoveCorrection");
            this.btnRemoveCorrection.Size = new System.Drawing.Size(214, 30);
            this.btnRemoveCorrection.Text = "Remove Correction";
            btnRemoveCorrection.Image = RibbonXMLReader.IconHelper("DeleteProduct", 16);

            btnCopyCorrection = new DevComponents.DotNetBar.ButtonItem("btnCopyCorrection");
            this.btnCopyCorrection.Size = new System.Drawing.Size(214, 30);
            this.btnCopyCorrection.Text = "Copy Correction";
            btnCopyCorrection.Image = RibbonXMLReader.IconHelper("Copy", 16);
            // 
            // correctionCell_ContextMenu
            // 
            this.correctionCell_ContextMenu = new ButtonItem("correctionCell_ContextMenu");
            correctionCell_ContextMenu.AutoExpandOnClick = true;
            this.correctionCell_ContextMenu.SubItems.AddRange(new BaseItem[] {
            this.btnCopyCorrection,
            this.btnRemoveCorrection});
            this.correctionCell_ContextMenu.Text = "contextMenu";
            // 
            // correctionCell_ContextMenuBar
            // 
            this.correctionCell_ContextMenuBar = new ContextMenuBar();
            ((System.ComponentModel.ISupportInitialize)(this.correctionCell_ContextMenuBar)).BeginInit();
            this.correctionCell_ContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.correctionCell_ContextMenuBar.IsMaximized = false;
            this.correctionCell_ContextMenuBar.Items.AddRange(new BaseItem[] {
            this.correctionCell_ContextMenu});
            this.correctionCell_ContextMenuBar.Location = new System.Drawing.Point(4, 604);
            this.correctionCell_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4);
            this.correctionCell_ContextMenuBar.Name = "correctionCell_ContextMenuBar";
            this.correctionCell_ContextMenuBar.Size = new System.Drawing.Size(441, 28);
            this.correctionCell_ContextMenuBar.Stretch = true;
            this.correctionCell_ContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.correctionCell_ContextMenuBar.TabStop = false;
            this.Controls.Add(this.correctionCell_ContextMenuBar);
        }
        /// <summary>
        /// Builds the audit right-click menu with four items. Unhide Warning and Unhide All start
        /// hidden, and treeMain_NodeClick sets the visibility of all four before each popup.
        /// </summary>
        private void InitializeAuditCellContextMenu()
        {
            this.btnIgnoreAudit = new DevComponents.DotNetBar.ButtonItem("btnIgnoreAudit");
            this.btnIgnoreAudit.Size = new System.Drawing.Size(214, 30);
            this.btnIgnoreAudit.Text = "Disable Rule";

            this.btnPauseAudit = new DevComponents.DotNetBar.ButtonItem("btnPauseAudit");
            this.btnPauseAudit.Size = new System.Drawing.Size(214, 30);
            this.btnPauseAudit.Text = "Hide Warning";

            this.btnUnPauseAudit = new DevComponents.DotNetBar.ButtonItem("btnUnPauseAudit");
            this.btnUnPauseAudit.Size = new System.Drawing.Size(214, 30);
            this.btnUnPauseAudit.Text = "Unhide Warning";
            this.btnUnPauseAudit.Visible = false;

            this.btnUnPauseAll = new DevComponents.DotNetBar.ButtonItem("btnUnPauseAll");
            this.btnUnPauseAll.Size = new System.Drawing.Size(214, 30);
            this.btnUnPauseAll.Text = "Unhide All";
            this.btnUnPauseAll.Visible = false;

            this.auditCell_ContextMenu = new ButtonItem("auditCell_ContextMenu");
            auditCell_ContextMenu.AutoExpandOnClick = true;
            this.auditCell_ContextMenu.SubItems.AddRange(new BaseItem[] {
            this.btnPauseAudit, this.btnIgnoreAudit, this.btnUnPauseAudit, this.btnUnPauseAll});
            this.auditCell_ContextMenu.Text = "contextMenu";
            // 
            // auditCell_ContextMenuBar
            // 
            this.auditCell_ContextMenuBar = new ContextMenuBar();
            ((System.ComponentModel.ISupportInitialize)(this.auditCell_ContextMenuBar)).BeginInit();
            this.auditCell_ContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.auditCell_ContextMenuBar.IsMaximized = false;
            this.auditCell_ContextMenuBar.Items.AddRange(new BaseItem[] {
            this.auditCell_ContextMenu});
            this.auditCell_ContextMenuBar.Location = new System.Drawing.Point(4, 604);
            this.auditCell_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4);
            this.auditCell_ContextMenuBar.Name = "auditCell_ContextMenuBar";
            this.auditCell_ContextMenuBar.Size = new System.Drawing.Size(441, 28);
            this.auditCell_ContextMenuBar.Stretch = true;
            this.auditCell_ContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.auditCell_ContextMenuBar.TabStop = false;
            this.Controls.Add(this.auditCell_ContextMenuBar);
        }
        /// <summary>
        /// Clears the tree and builds the two root nodes. Each root has one stretching column for
        /// its children and hosts buttons in its own extra cells. Corrections gets add, remove-all
        /// and export in cells 1 to 3. Audits gets an empty cell 1, so refresh and toggle land in
        /// cells 2 and 3, the same columns as remove-all and export.
        /// </summary>
        private void InitializeMainTree()
        {
            treeMain.ClearAndDisposeAllNodes();

            

            correctionNode = new Node("Corrections");
            correctionNode.NodesColumnsHeaderVisible = false;
            correctionNode.NodesColumns.Clear();
            correctionNode.Selectable = false;
            var col1 = new ColumnHeader();
            col1.MinimumWidth = 30;
            col1.Width.Absolute = 30;
            col1.Name = "columnHeader1";
            col1.StretchToFill = true;
            col1.Text = "Column";
            correctionNode.NodesColumns.Add(col1);
            treeMain.Nodes.Add(correctionNode);

            btnAddCor = new ButtonItem();
            btnAddCor.Image = AddDropdownArrowToImage(RibbonXMLReader.IconHelper("New", 20));
            btnAddCor.Tooltip = "Add a new correction";
            var cell1 = new Cell();
            cell1.HostedItem = btnAddCor;
            correctionNode.Cells.Add(cell1);
            
            btnRemoveAllCor = new ButtonItem();
            btnRemoveAllCor.Image = RibbonXMLReader.IconHelper("DeleteProduct", 20);
            btnRemoveAllCor.Tooltip = "Remove all corrections";
            cell1 = new Cell();
            cell1.HostedItem = btnRemoveAllCor;
            correctionNode.Cells.Add(cell1);

            btnExportCor = new ButtonItem();
            btnExportCor.AutoExpandOnClick = true;
            btnExportCor.Image = AddDropdownArrowToImage(RibbonXMLReader.IconHelper("Export", 20));
            btnExportCor.Tooltip = "Export corrections history";
            cell1 = new Cell();
            cell1.HostedItem = btnExportCor;
            correctionNode.Cells.Add(cell1);


            auditNode = new Node("Audits");
            auditNode.NodesColumnsHeaderVisible = false;
            auditNode.NodesColumns.Clear();
            auditNode.Selectable = false;
            col1 = new ColumnHeader();
            col1.MinimumWidth = 30;
            col1.Width.Absolute = 30;
            col1.Name = "columnHeader1";
            col1.StretchToFill = true;
            col1.Text = "Column";
            auditNode.NodesColumns.Add(col1);
            
            treeMain.Nodes.Add(auditNode);
            cell1 = new Cell();
            auditNode.Cells.Add(cell1);
            btnAuditRefresh = new ButtonItem();
            btnAuditRefresh.Image = RibbonXMLReader.IconHelper("Refresh", 20);
            btnAuditRefresh.Tooltip = "Refresh Corrections";
            cell1 = new Cell();
            cell1.HostedItem = btnAuditRefresh;
            auditNode.Cells.Add(cell1);

            btnToggleAuditView = new ButtonItem();
            btnToggleAuditView.Image = RibbonXMLReader.IconHelper("LayerHidden", 20);
            btnToggleAuditView.Tooltip = "Toggle Audit Display View";
            // The toggle button is sized like the refresh button so the two header icons line up.
            btnToggleAuditView.FixedSize = btnAuditRefresh.Size;
            cell1 = new Cell();
            cell1.HostedItem = btnToggleAuditView;
            auditNode.Cells.Add(cell1);
        }

        /// <summary>
        /// Rebuilds the Corrections branch from the correction manager under a hold and a batched
        /// tree update, then selects correctionToSelectID if it is listed. SelectedNode is set
        /// while handlers are detached, so AfterNodeSelect does not run; the grid is therefore
        /// filled or hidden here directly.
        /// </summary>
        private void FillCorrections(int correctionToSelectID = -1)
        {
            if (correctionNode == null)
            {
                return;
            }
            int holdEvents = DisableEvents();
            treeMain.BegingUpdates();
            if (correctionNode.Nodes.Count > 0)
            {
                foreach (var checkNode in correctionNode.Nodes)
                {
                    ClearAndDisposeNode(checkNode as Node);
                }
                correctionNode.Nodes.Clear();
            }
            Node nodeToSelect = null;
            if (Project.Instance.CorrectionManager != null)
            {
                // The flag passed is the inverse of Hide Completed. The result maps drawing ID to
                // its corrections, and key -1 is handled separately below.
                Dictionary<int, List<Correction>> corrections = Project.Instance.CorrectionManager.GetAllCorrectionsByDesign(!chkHideDone.Checked);

                int drawingID;
                if (corrections.Count > 0)
                {
                    var nodes = new Dictionary<string, Node>();
                    // Corrections under key -1 go into a group named after their DeletedDesignName
                    // when it is set, otherwise into General. Only General gets the three-column
                    // layout: a 20-pixel checkbox column, the stretching description and a
                    // 16-pixel icon column.
                    if (corrections.ContainsKey(-1))
                    {
                        foreach (Correction cor in corrections[-1])
                        {
                            Node ctrl = null;
                            if (!string.IsNullOrWhiteSpace(cor.DeletedDesignName))
                            {
                                if (nodes.ContainsKey(cor.DeletedDesignName))
                                {
                                    ctrl = nodes[cor.DeletedDesignName];
                                }
                                else
                                {
                                    ctrl = new Node();
                                    ctrl.Text = cor.DeletedDesignName;
                                    ctrl.Tag = -1;
                                    ctrl.NodesIndent = 2;
                                    nodes.Add(cor.DeletedDesignName, ctrl);
                                }
                            }
                            else if (nodes.ContainsKey("General"))
                            {
                                ctrl = nodes["General"];
                            }
                            else
                            {
                                ctrl = new Node();
                                ctrl.Text = "General";
                                ctrl.Tag = -1;
                                nodes.Add("General", ctrl);
                                ctrl.NodesColumnsHeaderVisible = false;
                                ctrl.NodesColumns.Clear();
                                var col = new ColumnHeader();
                                col.Name = "columnHeader2";
                                col.Text = "Column";
                                col.Width.Absolute = 20;
                                col.StretchToFill = false;
                                ctrl.NodesColumns.Add(col);
                                col = new ColumnHeader();
                                col.MinimumWidth = 30;
                                col.Width.Absolute = 30;
                                col.Name = "columnHeader1";
                                col.StretchToFill = true;
                                col.Text = "Column";
                                col.ImageAlignment = eColumnImageAlignment.Far;
                                ctrl.NodesColumns.Add(col);
                                col = new ColumnHeader();
                                col.Name = "columnHeader3";
                                col.Text = "Column";
                                col.Width.Absolute = 16;
                                col.StretchToFill = false;
                                ctrl.NodesColumns.Add(col);
                            }
                            var currentNode = new Node();
                            currentNode.Tag = cor;
                            var checkBox = new CheckBoxItem();
                            checkBox.Checked = cor.Done;
                            checkBox.CheckedChanged += CorrectionChkBox_CheckedChanged;
                            checkBox.Tag = currentNode;
                            currentNode.HostedItem = checkBox;
                            var cell = new Cell(cor.Description ?? "");
                            currentNode.Cells.Add(cell);
                            currentNode.Cells.Add(new Cell());
                            ctrl.Nodes.Add(currentNode);

                            if (correctionToSelectID == cor.ID)
                            {
                                ctrl.Expanded = true;
                                nodeToSelect = currentNode;
                            }
                        }
                    }
                    // Other drawings are grouped under their drawing name, with " (Print)" added
                    // for print designers. Missing data or a blank name sends them to General;
                    // because it shares the same dictionary, they merge with the key -1 General
                    // group.
                    foreach (int aDrawing in corrections.Keys)
                    {
                        if (aDrawing != -1)
                        {
                            Node drNode = null;
                            var data = Project.Instance.GetDrawingData(aDrawing);
                            string designName = "General";
                            if (data != null && !string.IsNullOrWhiteSpace(data.Name))
                            {
                                switch (data.Name)
                                {
                                    case null:
                                        designName = "General";
                                        break;
                                    default:
                                        if (data.KindOfDesigner == Kind.Print)
                                        {
                                            designName = data.Name + " (Print)";
                                        }
                                        else
                                        {
                                            designName = data.Name;
                                        }
                                        break;
                                }
                            }
                            if (nodes.ContainsKey(designName))
                            {
                                drNode = nodes[designName];
                            }
                            else
                            {
                                drNode = new Node(designName);
                                // New group nodes are tagged with their drawing ID, which
                                // FindCorrectionDrawingNode matches when CopyCorrectionNodes
                                // places copies.
                                drNode.Tag = aDrawing;
                                nodes.Add(designName, drNode);
                                drNode.NodesColumnsHeaderVisible = false;
                                drNode.NodesColumns.Clear();
                                var col = new ColumnHeader();
                                col.Name = "columnHeader2";
                                col.Text = "Column";
                                col.Width.Absolute = 20;
                                col.StretchToFill = false;
                                drNode.NodesColumns.Add(col);
                                col = new ColumnHeader();
                                col.MinimumWidth = 30;
                                col.Width.Absolute = 30;
                                col.Name = "columnHeader1";
                                col.StretchToFill = true;
                                col.Text = "Column";
                                col.ImageAlignment = eColumnImageAlignment.Far;
                                drNode.NodesColumns.Add(col);
                                col = new ColumnHeader();
                                col.Name = "columnHeader3";
                                col.Text = "Column";
                                col.Width.Absolute = 16;
                                col.StretchToFill = false;
                                drNode.NodesColumns.Add(col);
                            }
                            if (drNode != null)
                            {
                                // A group starts expanded when it is the active drawing or
                                // General. It also starts expanded when neither the active drawing
                                // nor key -1 has corrections, in which case every group opens.
                                drNode.Expanded = (aDrawing == designer.DesignerID || designName == "General" || (!corrections.ContainsKey(designer.DesignerID) && !corrections.ContainsKey(-1)));
                                foreach (var kvp in corrections[aDrawing])
                                {
                                    var currentNode = new Node();
                                    currentNode.Tag = kvp;
                                    var checkBox = new CheckBoxItem();
                                    checkBox.Checked = kvp.Done;
                                    checkBox.CheckedChanged += CorrectionChkBox_CheckedChanged;
                                    checkBox.Tag = currentNode;
                                    currentNode.HostedItem = checkBox;
                                    var cell = new Cell(kvp.Description ?? "");
                                    currentNode.Cells.Add(cell);
                                    currentNode.Cells.Add(new Cell());
                                    drNode.Nodes.Add(currentNode);

                                    if (correctionToSelectID == kvp.ID)
                                    {
                                        drNode.Expanded = true;
                                        nodeToSelect = currentNode;
                                    }
                                }
                            }
                        }
                    }

                    // Ordering: names are sorted, General is moved to the front, then
                    // deleted-design groups (tagged -1 but not General) are moved to the end in
                    // sorted order. For General, Alpha, Old Plan (deleted) and Zeta, this yields
                    // General, Alpha, Zeta, Old Plan.
                    var designs = new List<string>(nodes.Keys);
                    designs.Sort();
                    int genIndex = designs.IndexOf("General");
                    //Always have the general first
                    if (genIndex >= 0)
                    {
                        string holdDesign = designs[genIndex];
                        designs.RemoveAt(genIndex);
                        designs.Insert(0, holdDesign);
                    }
                    var holdDrawingNames = new List<string>();
                    // Walks backwards so RemoveAt does not skip the next entry.
                    for (int i=designs.Count-1; i>=0; i--)
                    {
                        var tagHolder = nodes[designs[i]].Tag;
                        if (tagHolder is int)
                        {
                            drawingID = (int)tagHolder;
                            if (designs[i] != "General" && drawingID == -1)
                            {
                                holdDrawingNames.Add(designs[i]);
                                designs.RemoveAt(i);
                            }
                        }
                    }
                    if (holdDrawingNames.Count > 0)
                    {
                        holdDrawingNames.Sort();
                        designs.AddRange(holdDrawingNames);
                    }
                    foreach (string des in designs)
                    {
                        correctionNode.Nodes.Add(nodes[des]);
                    }
                }
            }
            if (nodeToSelect != null)
            {
                treeMain.SelectedNode = nodeToSelect;
                SetDataGridToCorrection(nodeToSelect);
            }
            else
            {
                HideDataGrid();
            }

            // An empty branch gets a placeholder row. If Hide Completed is on and
            // GetAllCorrections(true) returns any corrections, the message says none are
            // incomplete; otherwise it says there are none.
            if (correctionNode.Nodes.Count <= 0)
            {
                btnRemoveAllCor.Enabled = false;
                btnExportCor.Enabled = false;
                if (chkHideDone.Checked && Project.Instance.CorrectionManager.GetAllCorrections(true).Count > 0)
                {
                    Node cleared = new Node("There are no incomplete corrections.");
                    cleared.Tooltip = "All corrections in this project have been completed.";
                    correctionNode.Nodes.Add(cleared);
                }
                else
                {
                    Node cleared = new Node("There are no corrections.");
                    cleared.Tooltip = "This project does not contain any corrections.";
                    correctionNode.Nodes.Add(cleared);
                }
            }
            else
            {
                btnRemoveAllCor.Enabled = true;
                btnExportCor.Enabled = true;
            }
            treeMain.EndUpdates();
            EnableEvents(holdEvents);
        }

        /// <summary>
        /// Hides and disables the grid and its label; the grid's Tag is left unchanged.
        /// </summary>
        private void HideDataGrid()
        {
            gridData.Visible = false;
            gridData.Enabled = false;
            lblSelectedCorrection.Visible = false;
        }
        private void SetDataGridToCorrection(Node row)
        {
            if (row != null)
            {
                SetDataGridToCorrection(row.Tag as Correction);
            }
            else
            {
                HideDataGrid();
            }
        }
        /// <summary>
        /// Shows the correction's fields in the grid under a hold. It ends any active edit, clears
        /// selections, and stores the correction in Tag and its ID in lastSelectedCorrectionID.
        /// Only the creator gets an editable grid, and text colors mark editable value cells in the
        /// font color and read-only ones in light gray. A null correction blanks the grid instead.
        /// </summary>
        private void SetDataGridToCorrection(Correction cor)
        {
            if (cor != null)
            {
                if (gridData != null)
                {
                    int holdEvents = DisableEvents();
                    if (!gridData.Visible)
                    {
                        gridData.Enabled = true;
                        gridData.Visible = true;
                        lblSelectedCorrection.Visible = true;
                    }
                    gridData.BegingUpdates();
                    if (gridData.PrimaryGrid.ActiveCell != null)
                    {
                        gridData.PrimaryGrid.ActiveCell.EndEdit();
                    }
                    gridData.PrimaryGrid.ClearSelectedRows();
                    gridData.PrimaryGrid.ClearSelectedColumns();
                    gridData.PrimaryGrid.ClearSelectedCells();
                    gridData.Tag = cor;
                    lastSelectedCorrectionID = cor.ID;
                    if (cor.CreatedByUser == Project.Instance.Properties.CurrentUser)
                    {
                        gridData.PrimaryGrid.AllowEdit = true;
                        if (Project.Instance.settings != null)
                        {
                            foreach (var element in gridData.PrimaryGrid.Rows)
                            {
                                var row = element as GridRow;
                                if (row != null)
                                {
                                    foreach (var cl in row.Cells)
                                    {
                                        if (cl != null)
                                        {
                                            var colEl = cl;
                                            if (colEl.ColumnIndex == 0 || colEl.AllowEdit)
                                            {
                                                colEl.CellStyles.Default.TextColor = Project.Instance.settings.FontColor;
                                            }
                                            else
                                            {
                                                colEl.CellStyles.Default.TextColor = Color.LightGray;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        gridData.PrimaryGrid.AllowEdit = false;
                        if (Project.Instance.settings != null)
                        {
                            foreach (var element in gridData.PrimaryGrid.Rows)
                            {
                                var row = element as GridRow;
                                if (row != null)
                                {
                                    foreach (var cl in row.Cells)
                                    {
                                        if (cl != null)
                                        {
                                            GridCell colEl = cl;
                                            if (colEl.ColumnIndex == 0)
                                            {
                                                colEl.CellStyles.Default.TextColor = Project.Instance.settings.FontColor;
                                            }
                                            else
                                            {
                                                colEl.CellStyles.Default.TextColor = Color.LightGray;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                    // Each row's value comes from the property named by its Tag, read only when
                    // that property has a public setter. Empty Assigned To, Completed By and
                    // Completed Time show Unassigned, Incomplete and NA; other null values show an
                    // empty string.
                    var properties = cor.GetType().GetProperties();
                    foreach (var element in gridData.PrimaryGrid.Rows)
                    {
                        GridRow row = element as GridRow;
                        if (row != null && row.Cells.Count >= 2)
                        {
                            var propName = row.Tag as string;
                            var prop = properties.FirstOrDefault(x => x.Name == propName);
                            if (prop != null)
                            {
                                if (prop.CanWrite && prop.GetSetMethod(true).IsPublic)
                                {
                                    object valObj = prop.GetValue(cor);

                                    if (prop.Name == "AssignedTo")
                                    {
                                        if (string.IsNullOrEmpty(valObj as string))
                                        {
                                            row.Cells[1].Value = "Unassigned";
                                        }
                                        else
                                        {
                                            row.Cells[1].Value = valObj as string;
                                        }
                                    }
                                    else if (prop.Name == "CompletedBy")
                                    {
                                        if (string.IsNullOrEmpty(valObj as string))
                                        {
                                            row.Cells[1].Value = "Incomplete";
                                        }
                                        else
                                        {
                                            row.Cells[1].Value = valObj as string;
                                        }
                                    }
                                    else if (prop.Name == "CompletedByUser")
                                    {
                                        if (string.IsNullOrEmpty(valObj as string))
                                        {
                                            row.Cells[1].Value = "Incomplete";
                                        }
                                        else
                                        {
                                            row.Cells[1].Value = valObj as string;
                                        }
                                    }
                                    else if (prop.Name == "CompletedTime")
                                    {
                                        if (string.IsNullOrEmpty(valObj as string))
                                        {
                                            row.Cells[1].Value = "NA";
                                        }
                                        else
                                        {
                                            row.Cells[1].Value = valObj as string;
                                        }
                                    }
                                    else
                                    {
                                        row.Cells[1].Value = valObj == null ? "" : valObj.ToString();
                                    }
                                }
                            }
                        }
                    }
                    gridData.EndUpdates();
                    EnableEvents(holdEvents);
                }
            }
            else
            {
                BlankDataGrid();
            }
        }
        /// <summary>
        /// Shows an empty, read-only grid with Tag set to null, so gridData_CellValueChanged has no
        /// correction to write to.
        /// </summary>
        private void BlankDataGrid()
        {
            if (gridData == null)
            {
                return;
            }
            if (!gridData.Visible)
            {
                gridData.Enabled = true;
                gridData.Visible = true;
                lblSelectedCorrection.Visible = true;
            }
            int holdEvents = DisableEvents();
            gridData.BegingUpdates();
            gridData.PrimaryGrid.AllowEdit = false;
            gridData.Tag = null;
            if (gridData.PrimaryGrid.ActiveCell != null)
            {
                gridData.PrimaryGrid.ActiveCell.EndEdit();
            }
            gridData.PrimaryGrid.ClearSelectedRows();
            gridData.PrimaryGrid.ClearSelectedColumns();
            gridData.PrimaryGrid.ClearSelectedCells();
            foreach (var element in gridData.PrimaryGrid.Rows)
            {
                GridRow row = element as GridRow;
                if (row != null && row.Cells.Count >= 2)
                {
                    row.Cells[1].Value = "";
                }
            }
            gridData.EndUpdates();
            EnableEvents(holdEvents);
        }
        
        /// <summary>
        /// Updates three counts: the Corrections root shows incomplete corrections, the Audits root
        /// shows all audit messages, and the side-bar tab shows their sum. For example, 3
        /// incomplete corrections and 4 messages give "Corrections (3)", "Audits (4)" and "Audit
        /// (7)". Without a correction manager or a tab bar, nothing is updated.
        /// </summary>
        public void UpdateTabText()
        {
            if (Project.Instance.CorrectionManager != null && TabSideBar != null)
            {
                int numCor = Project.Instance.CorrectionManager.NumberofIncompleteCorrections();
                correctionNode.Text = numCor > 0 ? string.Format("Corrections ({0})", numCor) : "Corrections";
                
                if (auditMgr != null && auditMgr.Messages != null)
                {
                    int numAudit = 0;
                    if (auditMgr != null && auditMgr.Messages != null)
                    {
                        numAudit = auditMgr.Messages.Count;
                    }
                    numCor += numAudit;
                    auditNode.Text = numAudit > 0 ? string.Format("Audits ({0})", numAudit) : "Audits";
                    if (numAudit <= 0)
                    {
                        auditNode.Text = "Audits";
                    }
                }
                else
                {
                    auditNode.Text = "Audits";
                }
                string newText = numCor > 0 ? string.Format("Audit ({0})", numCor) : "Audit";
                TabSideBar.ChangeTabDisplayedText("AuditCorrect", newText);
            }
        }
        /// <summary>
        /// Depth-first search, starting at node itself, for the node whose Tag equals cor; returns
        /// null if there is none.
        /// </summary>
        private Node FindCorrectionNode(Node node, Correction cor)
        {
            if (node == null)
            {
                return null;
            }
            var cnt = node.Tag as Correction;
            if (cnt != null)
            {
                if (cnt == cor)
                {
                    return node;
                }
            }
            foreach (var checkCol in node.Nodes)
            {
                var col = checkCol as Node;
                if (col != null)
                {
                    Node foundCol = FindCorrectionNode(col, cor);
                    if (foundCol != null)
                    {
                        return foundCol;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Depth-first search, starting at node itself, for the first node whose Tag is an int
        /// equal to drawID. Only design group nodes carry int tags, so correction rows never match.
        /// </summary>
        private Node FindCorrectionDrawingNode(Node node, int drawID)
        {
            if (node == null)
            {
                return null;
            }
            var tag = node.Tag;
            if (tag is int)
            {
                int checkDrawID = (int)tag;
                if (checkDrawID == drawID)
                {
                    return node;
                }
            }
            foreach (var checkCol in node.Nodes)
            {
                var col = checkCol as Node;
                if (col != null)
                {
                    Node foundCol = FindCorrectionDrawingNode(col, drawID);
                    if (foundCol != null)
                    {
                        return foundCol;
                    }
                }
            }
            return null;
        }
        #endregion

        #region Designer

        /// <summary>
        /// Disposes the component container when disposing, then lets the base class dispose the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the static layout: a one-column table with the Hide Completed checkbox in a
        /// 24-pixel row, the tree filling the remaining height, then the label and grid in
        /// auto-sized rows. The grid starts disabled and the label hidden until a correction is
        /// selected. The tree's PathSeparator is ";", which the expansion restore in FillAudits
        /// relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.gridData = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.chkHideDone = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblSelectedCorrection = new DevComponents.DotNetBar.LabelX();
            this.treeMain = new DevComponents.AdvTree.AdvTree();
            this.columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader3 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader4 = new DevComponents.AdvTree.ColumnHeader();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.tblMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeMain)).BeginInit();
            this.SuspendLayout();
            // 
            // tblMain
            // 
            this.tblMain.ColumnCount = 1;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.Controls.Add(this.gridData, 0, 3);
            this.tblMain.Controls.Add(this.chkHideDone, 0, 0);
            this.tblMain.Controls.Add(this.lblSelectedCorrection, 0, 2);
            this.tblMain.Controls.Add(this.treeMain, 0, 1);
            this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblMain.Location = new System.Drawing.Point(0, 0);
            this.tblMain.Margin = new System.Windows.Forms.Padding(0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 4;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblMain.Size = new System.Drawing.Size(399, 506);
            this.tblMain.TabIndex = 0;
            // 
            // gridData
            // 
            this.gridData.BackColor = System.Drawing.Color.White;
            this.gridData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridData.Enabled = false;
            this.gridData.FilterExprColors.SysFunction = System.Drawing.Color.DarkRed;
            this.gridData.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.gridData.ForeColor = System.Drawing.Color.Black;
            this.gridData.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.gridData.Location = new System.Drawing.Point(0, 372);
            this.gridData.Margin = new System.Windows.Forms.Padding(0);
            this.gridData.Name = "gridData";
            this.gridData.PrimaryGrid.ColumnHeader.Visible = false;
            this.gridData.PrimaryGrid.DefaultVisualStyles.ColumnHeaderStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.MiddleLeft;
            this.gridData.PrimaryGrid.GridLines = DevComponents.DotNetBar.SuperGrid.GridLines.None;
            this.gridData.PrimaryGrid.InitialActiveRow = DevComponents.DotNetBar.SuperGrid.RelativeRow.None;
            this.gridData.PrimaryGrid.InitialSelection = DevComponents.DotNetBar.SuperGrid.RelativeSelection.None;
            this.gridData.PrimaryGrid.MultiSelect = false;
            this.gridData.PrimaryGrid.ShowColumnHeader = false;
            this.gridData.PrimaryGrid.ShowGroupUnderline = false;
            this.gridData.PrimaryGrid.ShowRowDirtyMarker = false;
            this.gridData.PrimaryGrid.ShowRowHeaders = false;
            this.gridData.Size = new System.Drawing.Size(399, 134);
            this.gridData.TabIndex = 201;
            this.gridData.Text = "superGridControl1";
            // 
            // chkHideDone
            // 
            this.chkHideDone.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkHideDone.AutoSize = true;
            this.chkHideDone.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.chkHideDone.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkHideDone.Location = new System.Drawing.Point(3, 3);
            this.chkHideDone.Name = "chkHideDone";
            this.chkHideDone.Size = new System.Drawing.Size(173, 18);
            this.chkHideDone.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.chkHideDone.TabIndex = 202;
            this.chkHideDone.Text = "Hide Completed Corrections";
            // 
            // lblSelectedCorrection
            // 
            this.lblSelectedCorrection.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSelectedCorrection.AutoSize = true;
            this.lblSelectedCorrection.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblSelectedCorrection.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblSelectedCorrection.Location = new System.Drawing.Point(3, 351);
            this.lblSelectedCorrection.Name = "lblSelectedCorrection";
            this.lblSelectedCorrection.Size = new System.Drawing.Size(133, 18);
            this.lblSelectedCorrection.TabIndex = 203;
            this.lblSelectedCorrection.Text = "Selected Correction Info:";
            this.lblSelectedCorrection.Visible = false;
            // 
            // treeMain
            // 
            this.treeMain.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.treeMain.AllowDrop = false;
            this.treeMain.AllowExternalDrop = false;
            this.treeMain.AllowUserToResizeColumns = false;
            this.treeMain.BackColor = System.Drawing.SystemColors.Window;
            this.treeMain.BackgroundStyle.Class = "TreeBorderKey";
            this.treeMain.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.treeMain.Columns.Add(this.columnHeader1);
            this.treeMain.Columns.Add(this.columnHeader2);
            this.treeMain.Columns.Add(this.columnHeader3);
            this.treeMain.Columns.Add(this.columnHeader4);
            this.treeMain.ColumnsVisible = false;
            this.treeMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeMain.DoubleClickTogglesNode = false;
            this.treeMain.DragDropEnabled = false;
            this.treeMain.DragDropNodeCopyEnabled = false;
            this.treeMain.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Triangle;
            this.treeMain.ExpandWidth = 16;
            this.treeMain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.treeMain.GridColumnLines = false;
            this.treeMain.HScrollBarVisible = false;
            this.treeMain.Indent = 4;
            this.treeMain.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.treeMain.Location = new System.Drawing.Point(0, 24);
            this.treeMain.Margin = new System.Windows.Forms.Padding(0);
            this.treeMain.Name = "treeMain";
            this.treeMain.NodesConnector = this.nodeConnector1;
            this.treeMain.NodeStyle = this.elementStyle1;
            this.treeMain.PathSeparator = ";";
            this.treeMain.Size = new System.Drawing.Size(399, 324);
            this.treeMain.Styles.Add(this.elementStyle1);
            this.treeMain.TabIndex = 204;
            this.treeMain.Text = "advTree1";
            // 
            // columnHeader1
            // 
            this.columnHeader1.MinimumWidth = 40;
            this.columnHeader1.Name = "columnHeader1";
            this.columnHeader1.StretchToFill = true;
            this.columnHeader1.Text = "Column";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Name = "columnHeader2";
            this.columnHeader2.Text = "Column";
            this.columnHeader2.Width.Absolute = 40;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Name = "columnHeader3";
            this.columnHeader3.Text = "Column";
            this.columnHeader3.Width.Absolute = 28;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Name = "columnHeader4";
            this.columnHeader4.Text = "Column";
            this.columnHeader4.Width.Absolute = 40;
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            this.elementStyle1.WordWrap = true;
            // 
            // AuditCorrectPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tblMain);
            this.Name = "AuditCorrectPanel";
            this.Size = new System.Drawing.Size(399, 506);
            this.tblMain.ResumeLayout(false);
            this.tblMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeMain)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
