using System.Drawing;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;

namespace VisualControls.SidePanels
{
    partial class ProjectExplorer
    {
        /// <summary>
        /// Builds the panel: a filter box and a tool bar over the project tree, and the tree's
        /// context menu. New designs and print pages go through projectCommand.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.elementStyle2 = new DevComponents.DotNetBar.ElementStyle();
            this.elementStyle3 = new DevComponents.DotNetBar.ElementStyle();
            this.elementStyle4 = new DevComponents.DotNetBar.ElementStyle();
            this.contextMenuBar1 = new DevComponents.DotNetBar.ContextMenuBar();
            this.projectCommand = new DevComponents.DotNetBar.Command(this.components);
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.sideToolBar = new DevComponents.DotNetBar.Bar();
            this.btnNew = new DevComponents.DotNetBar.ButtonItem();
            this.btnNewMenuDesign = new DevComponents.DotNetBar.ButtonItem();
            this.btnNewMenuPrint = new DevComponents.DotNetBar.ButtonItem();
            this.btnCopy = new DevComponents.DotNetBar.ButtonItem();
            this.btnRename = new DevComponents.DotNetBar.ButtonItem();
            this.btnDelete = new DevComponents.DotNetBar.ButtonItem();
            this.btnNewWindow = new DevComponents.DotNetBar.ButtonItem();
            this.contextMenu1 = new DevComponents.DotNetBar.ButtonItem();
            this.mNewDesign = new DevComponents.DotNetBar.ButtonItem();
            this.mNewPrint = new DevComponents.DotNetBar.ButtonItem();
            this.mRename = new DevComponents.DotNetBar.ButtonItem();
            this.mDelete = new DevComponents.DotNetBar.ButtonItem();
            this.mSaveAsTemplate = new DevComponents.DotNetBar.ButtonItem();
            this.btnManageTemplates = new DevComponents.DotNetBar.ButtonItem();
            this.mCopy = new DevComponents.DotNetBar.ButtonItem();
            this.btnRiserSettings = new DevComponents.DotNetBar.ButtonItem();
            this.btnUseAtTemplateForDwgPages = new DevComponents.DotNetBar.ButtonItem();
            this.btnImportPages = new DevComponents.DotNetBar.ButtonItem();
            this.mImportPages = new DevComponents.DotNetBar.ButtonItem();
            this.columnHeader1 = new DevComponents.AdvTree.ColumnHeader();
            this.columnHeader2 = new DevComponents.AdvTree.ColumnHeader();
            this.mRemoveAll = new DevComponents.DotNetBar.ButtonItem();
            this.btnGenerateSupplemental = new DevComponents.DotNetBar.ButtonItem();
            this.pnlFilter = new DevComponents.DotNetBar.PanelEx();
            this.btnFilter2 = new DevComponents.DotNetBar.ButtonX();
            this.txtFilter2 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnFitlerIcon = new DevComponents.DotNetBar.ButtonX();
            this.mExpandAll = new DevComponents.DotNetBar.ButtonItem();
            this.mCollapseAll = new DevComponents.DotNetBar.ButtonItem();
            this.btnUnlockRisers = new DevComponents.DotNetBar.ButtonItem();
            this.btnGenerateDetails = new DevComponents.DotNetBar.ButtonItem();
            this.btnGenerateCADDetails = new DevComponents.DotNetBar.ButtonItem();
            this.btnGenerateTextDetails = new DevComponents.DotNetBar.ButtonItem();
            this.btnGenerateDCHubSchedules = new DevComponents.DotNetBar.ButtonItem();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // advTree1: the project's designs, drawings and print pages
            // 
            this.advTree1.AllowDrop = true;
            this.advTree1.Columns.Add(this.columnHeader1);
            this.advTree1.Columns.Add(this.columnHeader2);
            this.advTree1.Dock = DockStyle.Fill;
            this.advTree1.Name = "advTree1";
            this.advTree1.NodesConnector = this.nodeConnector1;
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.Styles.Add(this.elementStyle1);
            this.columnHeader1.Name = "columnHeader1";
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width.Relative = 100;
            this.columnHeader2.Name = "columnHeader2";
            this.columnHeader2.Text = "";
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle2.Name = "elementStyle2";
            this.elementStyle3.Name = "elementStyle3";
            this.elementStyle4.Name = "elementStyle4";
            // 
            // tool bar
            // 
            this.btnNew.Name = "btnNew";
            this.btnNew.Text = "New";
            this.btnNew.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] { this.btnNewMenuDesign, this.btnNewMenuPrint });
            this.btnNewMenuDesign.Command = this.projectCommand;
            this.btnNewMenuDesign.CommandParameter = ((int)Commands.ControlID.ID_Project_AddSpace).ToString();
            this.btnNewMenuDesign.Name = "btnNewMenuDesign";
            this.btnNewMenuDesign.Text = "New Design";
            this.btnNewMenuPrint.Command = this.projectCommand;
            this.btnNewMenuPrint.CommandParameter = ((int)Commands.ControlID.ID_Project_AddPaperPage).ToString();
            this.btnNewMenuPrint.Name = "btnNewMenuPrint";
            this.btnNewMenuPrint.Text = "New Print Page";
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Text = "Copy";
            this.btnRename.Name = "btnRename";
            this.btnRename.Text = "Rename";
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Text = "Delete";
            this.btnNewWindow.Name = "btnNewWindow";
            this.btnNewWindow.Text = "New Window";
            this.btnImportPages.Name = "btnImportPages";
            this.btnImportPages.Text = "Import Pages";
            this.btnRiserSettings.Name = "btnRiserSettings";
            this.btnRiserSettings.Text = "Riser Settings";
            this.btnUnlockRisers.Name = "btnUnlockRisers";
            this.btnUnlockRisers.Text = "Unlock Risers";
            this.btnGenerateSupplemental.Name = "btnGenerateSupplemental";
            this.btnGenerateSupplemental.Text = "Generate";
            this.btnGenerateSupplemental.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] { this.btnGenerateDetails, this.btnGenerateDCHubSchedules });
            this.btnGenerateDetails.Name = "btnGenerateDetails";
            this.btnGenerateDetails.Text = "Details";
            this.btnGenerateDetails.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] { this.btnGenerateCADDetails, this.btnGenerateTextDetails });
            this.btnGenerateCADDetails.Name = "btnGenerateCADDetails";
            this.btnGenerateCADDetails.Text = "CAD Details";
            this.btnGenerateTextDetails.Name = "btnGenerateTextDetails";
            this.btnGenerateTextDetails.Text = "Text Details";
            this.btnGenerateDCHubSchedules.Name = "btnGenerateDCHubSchedules";
            this.btnGenerateDCHubSchedules.Text = "DC Hub Schedules";
            this.sideToolBar.Dock = DockStyle.Top;
            this.sideToolBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnNew, this.btnCopy, this.btnRename, this.btnDelete, this.btnNewWindow,
            this.btnImportPages, this.btnRiserSettings, this.btnUnlockRisers, this.btnGenerateSupplemental });
            this.sideToolBar.Name = "sideToolBar";
            // 
            // filter box
            // 
            this.btnFitlerIcon.Dock = DockStyle.Left;
            this.btnFitlerIcon.Name = "btnFitlerIcon";
            this.btnFitlerIcon.Width = 24;
            this.txtFilter2.Dock = DockStyle.Fill;
            this.txtFilter2.Name = "txtFilter2";
            this.txtFilter2.WatermarkText = "Filter";
            this.btnFilter2.Dock = DockStyle.Right;
            this.btnFilter2.Name = "btnFilter2";
            this.btnFilter2.Text = "Filter";
            this.btnFilter2.Width = 48;
            this.pnlFilter.Controls.Add(this.txtFilter2);
            this.pnlFilter.Controls.Add(this.btnFilter2);
            this.pnlFilter.Controls.Add(this.btnFitlerIcon);
            this.pnlFilter.Dock = DockStyle.Top;
            this.pnlFilter.Height = 26;
            this.pnlFilter.Name = "pnlFilter";
            // 
            // context menu of the tree
            // 
            this.contextMenu1.Name = "contextMenu1";
            this.contextMenu1.Text = "contextMenu1";
            this.contextMenu1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.mNewDesign, this.mNewPrint, this.mCopy, this.mRename, this.mDelete, this.mRemoveAll,
            this.mImportPages, this.mSaveAsTemplate, this.btnManageTemplates, this.btnUseAtTemplateForDwgPages,
            this.mExpandAll, this.mCollapseAll });
            this.mNewDesign.Command = this.projectCommand;
            this.mNewDesign.CommandParameter = ((int)Commands.ControlID.ID_Project_AddSpace).ToString();
            this.mNewDesign.Name = "mNewDesign";
            this.mNewDesign.Text = "New Design";
            this.mNewPrint.Command = this.projectCommand;
            this.mNewPrint.CommandParameter = ((int)Commands.ControlID.ID_Project_AddPaperPage).ToString();
            this.mNewPrint.Name = "mNewPrint";
            this.mNewPrint.Text = "New Print Page";
            this.mCopy.Name = "mCopy";
            this.mCopy.Text = "Copy";
            this.mRename.Name = "mRename";
            this.mRename.Text = "Rename";
            this.mDelete.Name = "mDelete";
            this.mDelete.Text = "Delete";
            this.mRemoveAll.Name = "mRemoveAll";
            this.mRemoveAll.Text = "Remove All";
            this.mImportPages.Name = "mImportPages";
            this.mImportPages.Text = "Import Pages";
            this.mSaveAsTemplate.Name = "mSaveAsTemplate";
            this.mSaveAsTemplate.Text = "Save As Template";
            this.btnManageTemplates.Name = "btnManageTemplates";
            this.btnManageTemplates.Text = "Manage Templates";
            this.btnUseAtTemplateForDwgPages.Name = "btnUseAtTemplateForDwgPages";
            this.btnUseAtTemplateForDwgPages.Text = "Use As Template For Drawing Pages";
            this.mExpandAll.Name = "mExpandAll";
            this.mExpandAll.Text = "Expand All";
            this.mCollapseAll.Name = "mCollapseAll";
            this.mCollapseAll.Text = "Collapse All";
            this.contextMenuBar1.Items.Add(this.contextMenu1);
            this.contextMenuBar1.Name = "contextMenuBar1";
            // 
            // panelEx1
            // 
            this.panelEx1.Controls.Add(this.advTree1);
            this.panelEx1.Controls.Add(this.pnlFilter);
            this.panelEx1.Controls.Add(this.sideToolBar);
            this.panelEx1.Name = "panelEx1";
            // 
            // ProjectExplorer
            // 
            this.Controls.Add(this.panelEx1);
            this.Controls.Add(this.contextMenuBar1);
            this.Name = "ProjectExplorer";
            this.Size = new Size(300, 600);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
