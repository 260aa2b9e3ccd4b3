/*
 * Builds the project explorer's context menu and toolbar state from the selected tree node. It
 * also carries out the explorer's project commands: closing all windows, adding designs, layouts,
 * print packets and print pages, copying a designer, following the active tab in the tree, and
 * confirming deletions. UpdateToolBarUI leaves the selected design in mNewPrint.Tag, which the
 * parameterless AddPrintPage reads and then clears. Menu and toolbar items reach
 * projectCommand_Executed, which turns the item's string parameter into a command ID for
 * ExecuteCommand's switch. New names come from counting loops that pick the first free number.
 * Most add and copy entry points end by refreshing the explorer and design manager and opening the
 * new designer.
 */
using System;
using System.Linq;
using VisualControls;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner;

using IOPath = System.IO.Path;

namespace VisualControls.SidePanels
{
    public partial class ProjectExplorer : UserControl
    {
        /// <summary>
        /// Rebuilds the visibility and enabled state of the context menu items from the type of the
        /// node's Tag. Unless onlyContextMenu is set, it also updates the toolbar's copy, delete
        /// and rename buttons. The node is kept in currentNode. A null node leaves every item in
        /// the reset state set up below.
        /// </summary>
        private void UpdateToolBarUI(DevComponents.AdvTree.Node node, bool onlyContextMenu)
        {
            currentNode = node;
            try
            {
                // Everything is hidden and disabled first, so each branch below only switches on
                // what its node type allows and nothing carries over from the previous selection.
                // mNewPrint.Tag is cleared for the same reason, so AddPrintPage falls back to the
                // first print packet unless a branch sets it again.
                mSaveAsTemplate.Visible = false;
                mNewDesign.Enabled = false;
                mNewDesign.Visible = false;
                mNewPrint.Enabled = false;
                mNewPrint.Visible = false;
                mNewPrint.Tag = null;
                mDelete.Visible = false;
                mRemoveAll.Visible = false;
                mRename.Visible = false;
                mCopy.Visible = false;
                btnUseAtTemplateForDwgPages.Visible = false;
                mImportPages.Visible = false;
                
                btnUnlockRisers.Visible = false;

                // These flags gather the per-type permissions; they are applied to the menu and
                // toolbar together after the type checks.
                bool enableCopy = false;
                bool enableDelete = false;
                bool isTemplate = false;
                bool enableRename = false;

                if (node != null)
                {
                    // The project root node is tagged with the plain string "project" rather than
                    // with an object.
                    if (node.Tag is string && node.Tag.ToString() == "project")
                    {
                        mNewDesign.Enabled = true;
                        mNewPrint.Enabled = true;

                        mNewDesign.Visible = true;
                        mNewPrint.Visible = true;
                    }
                    else if (node.Tag is IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData)
                    {
                        // This print page branch must stay ahead of the BaseDesignerData branch:
                        // PrintDesignerData derives from BaseDesignerData, so a page would
                        // otherwise be handled as ordinary designer data.
                        IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData printerData = (IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData)node.Tag;

                        // Only an unlocked page can be renamed, deleted, copied or used to add a
                        // new print page; a locked page offers nothing but the unlock command.
                        if (printerData.UnlockedPage)
                        {
                            enableRename = true;
                            enableDelete = true;
                            enableCopy = true;

                            mNewPrint.Enabled = true;
                            mNewPrint.Visible = true;

                            // The template-for-drawing-pages button appears only if the page holds
                            // at least one layout drawing item, and it carries the page data in
                            // its Tag.
                            bool showDWGButton = false;
                            foreach (var i in printerData.PageItems.ItemList)
                            {
                                if (i is IXRARIX.PrintPageDesigner.PageItems.LayoutDrawingPageItem)
                                {
                                    showDWGButton = true;
                                    break;
                                }
                            }

                            if (showDWGButton)
                            {
                                btnUseAtTemplateForDwgPages.Visible = true;
                                btnUseAtTemplateForDwgPages.Tag = node.Tag;
                            }

                            // The page's owning design goes into mNewPrint.Tag; the parameterless
                            // AddPrintPage uses it only if that design is a print packet.
                            IXRARIX.Project.Design design = IXRARIX.Project.Project.Instance.GetSpaceFromDesignerID(printerData.ID);
                            mNewPrint.Tag = design; 
                            mSaveAsTemplate.Visible = false;
                        }
                        else
                        {
                            btnUnlockRisers.Visible = true;
                        }
                        
                    }
                    else if (node.Tag is IXRARIX.BaseDesigner.Project.BaseDesignerData)
                    {
                        enableRename = true;
                        enableDelete = true;
                        enableCopy = true;
                        isTemplate = false;

                        mNewDesign.Enabled = true;
                        mNewDesign.Visible = true;
                    }
                    else if (node.Tag is IXRARIX.Project.Design)
                    {
                        // Any design allows a new print page, but only a print packet also offers
                        // importing pages and passes itself to AddPrintPage through the Tag.
                        mNewPrint.Enabled = true;
                        mNewPrint.Visible = true;

                        IXRARIX.Project.Design design = node.Tag as IXRARIX.Project.Design;
                        if (design.isPrintPacket)
                        {
                            mImportPages.Visible = true;
                            mNewPrint.Tag = node.Tag;

                            if (node.HasChildNodes)
                            {
                                // Remove-all is shown when at least one child could be removed: an
                                // unlocked page, or a child whose tag is not page data. For
                                // example, a packet holding two locked pages keeps it hidden,
                                // while adding one unlocked page shows it. A packet with no
                                // children leaves it hidden from the reset.
                                bool enableRemoveAll = false;
                                foreach (var n in node.Nodes)
                                {
                                    if (n is DevComponents.AdvTree.Node)
                                    {
                                        DevComponents.AdvTree.Node thisNode = n as DevComponents.AdvTree.Node;
                                        if (thisNode.Tag is IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData)
                                        {
                                            IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData printpageData = thisNode.Tag as IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData;
                                            if (printpageData.UnlockedPage)
                                            {
                                                enableRemoveAll = true;
                                                break;
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            enableRemoveAll = true;
                                            break;
                                        }
                                        
                                    }
                                }

                                mRemoveAll.Visible = enableRemoveAll;
                            }

                            
                        }
                        
                    }
                    else if (node.Tag is IXRARIX.BaseDesigner.Information.Zone)
                    {
                        // Zones can be renamed and deleted, rooms can only be renamed, and labeled
                        // lines can only be deleted; none of them can be copied.
                        enableRename = true;
                        enableDelete = true;
                        enableCopy = false;
                        isTemplate = false;
                    }
                    else if (node.Tag is IXRARIX.BaseDesigner.Drawing.Room)
                    {
                        enableRename = true;
                        enableDelete = false;
                        enableCopy = false;
                        isTemplate = false;
                    }
                    else if (node.Tag is IXRARIX.BaseDesigner.Drawing.LabeledLine)
                    {
                        enableRename = false;
                        enableDelete = true;
                        enableCopy = false;
                        isTemplate = false;
                    }
                }

                // With onlyContextMenu set, the toolbar buttons keep their previous state, so only
                // the popup menu reflects this node.
                if (!onlyContextMenu)
                {
                    this.btnCopy.Enabled = enableCopy;
                    this.btnDelete.Enabled = enableDelete;
                    this.btnRename.Enabled = enableRename;
                }

                this.mDelete.Enabled = this.mDelete.Visible = enableDelete;
                this.mRename.Enabled = this.mRename.Visible = enableRename;
                // Copy in the menu also needs tglFeatureCopy, but that flag does not affect the
                // toolbar copy button above.
                this.mCopy.Enabled = this.mCopy.Visible = enableCopy && tglFeatureCopy;


                // Items whose CommandParameter is "template" follow isTemplate; other items are
                // left as they were set above.
                foreach (DevComponents.DotNetBar.ButtonItem item in this.contextMenu1.SubItems)
                {
                    if (item.CommandParameter != null && item.CommandParameter.ToString() == "template")
                    {
                        item.Visible = isTemplate;
                        continue;
                    }
                }
                btnManageTemplates.Visible = (isTemplate);

                if (mSaveAsTemplate.Visible)
                {
                    btnManageTemplates.Visible = true;
                }

                if (mSaveAsTemplate.Visible)
                {
                    mSaveAsTemplate.Text = string.Format("Save {0} as a print template", node.Text);
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void ClearSelections()
        {
            advTree1.SelectedNode = null;
        }


        /// <summary>
        /// Handles clicks from menu and toolbar items. The item's CommandParameter holds the
        /// command ID as a string, and a string Tag on the item is passed along in CommandArgs.
        /// Items without a parameter do nothing.
        /// </summary>
        private void projectCommand_Executed(object sender, EventArgs e)
        {
            DevComponents.DotNetBar.ICommandSource ics = sender as DevComponents.DotNetBar.ICommandSource;

            // Convert the parameter to its known type.
            if (ics.CommandParameter != null)
            {
                int id = -1;
                string tag = "";
                // The cast requires CommandParameter to be a string. If parsing fails, TryParse
                // sets id to 0 and the tag stays empty, but ExecuteCommand is still called with 0,
                // which matches a case only if 0 is one of the ControlID values.
                if (int.TryParse((string)ics.CommandParameter, out id))
                {
                    if (sender is DevComponents.DotNetBar.BaseItem)
                    {
                        DevComponents.DotNetBar.BaseItem item = (DevComponents.DotNetBar.BaseItem)sender;
                        
                        if (item.Tag != null && item.Tag is string)
                        {
                            tag = item.Tag.ToString();
                        }
                    }
                }
                ExecuteCommand(id, new CommandArgs(id, "", tag));
            }
        }

        /// <summary>
        /// Dispatches a command ID to the matching explorer action. Returns true when the ID is one
        /// of the five cases handled here and false for any other ID.
        /// </summary>
        public bool ExecuteCommand(int CommandID, CommandArgs OptionalCommandArgs)
        {
            int k;
            bool output = true;
            switch ((Commands.ControlID)CommandID)
            {
                case Commands.ControlID.ID_Project_CloseAll:
                    {
                        // Goes backwards because each Close removes a child from MdiChildren, and
                        // counting down keeps the remaining indices valid.
                        for (k = mainForm.MdiChildren.Length - 1; k >= 0; k += -1)
                        {
                            mainForm.MdiChildren[k].Close();
                        }
                    }
                    break;
                case Commands.ControlID.ID_Project_AddSpace:
                    {
                        // Passing true makes AddSpace refresh the tree and design manager and open
                        // the new layout.
                        AddSpace(true);
                    }
                    break;
                case Commands.ControlID.ID_Project_AddLayout:
                    {
                        // This overload relies on the tree's current selection to choose the
                        // design.
                        AddLayout();
                    }
                    break;
                case Commands.ControlID.ID_Project_AddPaperPacket:
                    {
                        AddPrintPacket();
                    }
                    break;
                case Commands.ControlID.ID_Project_AddPaperPage:
                    {
                        // The page goes into the print packet remembered from the last selection,
                        // or into the first packet if none was remembered.
                        AddPrintPage();
                    }
                    break;

                default:
                    output = false;
                    break;
                    

            }
            return output;
        }

        #region Private Methods

        /// <summary>
        /// Creates a print packet design named Print Pages n, where n is the first number not used
        /// as the name of any print designer data. It adds one page to the packet and opens that
        /// page. For example, with Print Pages 1 and Print Pages 2 taken the loop stops at 3; with
        /// only Print Pages 2 taken it returns Print Pages 1.
        /// </summary>
        public void AddPrintPacket()
        {
            string newTitle;
            int i = 1;
            do
            {
                newTitle = "Print Pages " + i.ToString();
                i++;
            } while (IXRARIX.Project.Project.Instance.GetPrintDesignerData().FirstOrDefault(x => x.Name == newTitle) != null);
            IXRARIX.Project.Design printPacket = IXRARIX.Project.Project.Instance.AddDesign(newTitle);
            printPacket.isPrintPacket = true;
            IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData pd = this.AddPrintPage(printPacket);
            // The refresh runs after the page is registered, so the new packet and its page appear
            // in the tree together.
            UpdateProjectExplorer();
            UpdateDesignManager(0, true);
            ActivateDesignerForData(pd, false);
        }
        /// <summary>
        /// Adds a design with one layout, named Design n, where n is the first number not already
        /// used by layout designer data; for example, Design 1 and Design 3 present gives Design 2.
        /// With updateProjectExplorer false, the tree, design manager and open designers are left
        /// untouched and the caller must refresh them.
        /// </summary>
        public void AddSpace(bool updateProjectExplorer = true)
        {
            string newTitle;
            int i = 1;
            do
            {
                newTitle = "Design " + i.ToString();
                i++;
            } while (IXRARIX.Project.Project.Instance.GetLayoutDesignerData().FirstOrDefault(x => x.Name == newTitle) != null);

            IXRARIX.Project.Design possibleSpace = IXRARIX.Project.Project.Instance.AddDesign(newTitle);
            // AddLayout also sets the design's title to the same name and creates the layout's
            // linked print pages.
            IXRARIX.BaseDesigner.Project.BaseDesignerData dd = this.AddLayout(possibleSpace, newTitle);
            if (updateProjectExplorer)
            {
                UpdateProjectExplorer();
                UpdateDesignManager(0, true);
                ActivateDesignerForData(dd, false);
            }
        }

        /// <summary>
        /// Duplicates a designer under a new unique name and opens the copy. A print page is copied
        /// into its own design as another page. A layout gets a new design of its own, together
        /// with copies of its connections, zones, phases, panel settings and symbol group inserts.
        /// Any exception is rethrown wrapped with the message Unable to copy designer; a null
        /// source does nothing.
        /// </summary>
        public void CopySpace(IXRARIX.BaseDesigner.Project.BaseDesignerData source)
        {
            IXRARIX.BaseDesigner.Project.BaseDesignerData newData = null;
            try
            {
                IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData printSource = source as IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData;
                if (printSource != null)
                {
                    IXRARIX.Project.Design design = IXRARIX.Project.Project.Instance.GetSpaceFromDesignerID(source.ID); 
                    // AddPrintPage creates a Page n page with default items and settings; its
                    // name, entities, page items and print settings are then overwritten from the
                    // source.
                    var newPrintPage = AddPrintPage(design);

                    // Names are built from the text before " copy". For example, Page 1 becomes
                    // Page 1 copy; if that name is taken, copyIndex is set to the name's length
                    // and the result is Page 1 copy (2), then (3) and upward. Copying Page 1 copy
                    // (2) cuts at index 6 and starts from Page 1 copy (2), which is taken, so it
                    // yields Page 1 copy (3). Only print designer names are checked here.
                    int copyIndex = source.Name.IndexOf(" copy");
                    string newDesignTitle = null;
                    if (copyIndex < 0)
                    {
                        newDesignTitle = source.Name + " copy";
                        if (IXRARIX.Project.Project.Instance.ListOfAllDesigners().OfType<IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData>().Any(data => data.Name == newDesignTitle))
                            copyIndex = source.Name.Length;
                    }

                    if (copyIndex >= 0)
                    {
                        var cleanName = source.Name.Substring(0, copyIndex);
                        var copyNum = 2;
                        newDesignTitle = string.Format("{0} copy ({1})", cleanName, copyNum);
                        while (IXRARIX.Project.Project.Instance.ListOfAllDesigners().OfType<IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData>().Any(data => data.Name == newDesignTitle))
                        {
                            copyNum++;
                            newDesignTitle = string.Format("{0} copy ({1})", cleanName, copyNum);
                        }
                    }

                    newPrintPage.Name = newDesignTitle;
                    // The entity manager is rebuilt for the new page rather than shared with the
                    // source.
                    newPrintPage.EntMgr = IXRARIX.BaseDesigner.EntityManager.EntityManager.CopyEntityManager(source.EntMgr, newPrintPage);
                    // ToList gives the copy its own list of linked layout IDs, so later changes to
                    // one page's links do not alter the other page's.
                    if(printSource.LinkedLayoutIDs!=null)
                        newPrintPage.LinkedLayoutIDs = printSource.LinkedLayoutIDs.ToList();

                    newPrintPage.PageItems = printSource.PageItems.DeepCopy();
                    // The print controller mirrors the source's. The copy has none if the source
                    // has none. Otherwise a controller is created if needed, then given a clone of
                    // the source's settings, or null settings if the source's are null.
                    if (printSource.PrintController == null)
                        newPrintPage.PrintController = null;
                    else
                    {
                        if (newPrintPage.PrintController == null)
                            newPrintPage.PrintController = new IXRARIX.BaseDesigner.Print.PrintController(newPrintPage, true);

                        if (printSource.PrintController.Settings == null)
                            newPrintPage.PrintController.Settings = null;
                        else
                            newPrintPage.PrintController.UpdateSettings(printSource.PrintController.Settings.Clone());
                    }
                    // update sheet number based on name of designer
                    foreach (var pi in newPrintPage.PageItems.ItemList)
                    {
                        // Only a title block whose sheet number was exactly the source's name is
                        // renamed; other sheet numbers are kept.
                        if (pi is IXRARIX.PrintPageDesigner.PageItems.TitleBlockPageItem)
                        {
                            var tbpg = pi as IXRARIX.PrintPageDesigner.PageItems.TitleBlockPageItem;
                            if (tbpg.sheetNumber == source.Name)
                                tbpg.sheetNumber = newDesignTitle;
                        }
                    }

                    // tells the riser manager that the source data in the riser manager will not match the 
                    // specified riser room data. It will need to regenerate all of the riser diagram data.
                    if (IXRARIX.Project.Project.Instance.RiserManager != null)
                        IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;

                    // As in the layout branch, product group lookups are marked for refresh after
                    // the copy.
                    IXRARIX.Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
                    newData = newPrintPage;

                    mainForm.UI_AddLogEntry("", "CopyPrintDesigner", "");
                }
                else if (source != null)
                {
                    // This uses the same naming rule as print pages, but uniqueness is checked
                    // against design titles, since each layout copy gets a design of its own.
                    int copyIndex = source.Name.IndexOf(" copy");
                    string newDesignTitle = null;
                    if (copyIndex < 0)
                    {
                        newDesignTitle = source.Name + " copy";
                        if (IXRARIX.Project.Project.Instance.Designs.Any(x => x.Title == newDesignTitle))
                            copyIndex = source.Name.Length;
                    }

                    if (copyIndex >= 0)
                    {
                        var cleanName = source.Name.Substring(0, copyIndex);
                        var copyNum = 2;
                        newDesignTitle = string.Format("{0} copy ({1})", cleanName, copyNum);
                        while (IXRARIX.Project.Project.Instance.Designs.Any(x => x.Title == newDesignTitle))
                        {
                            copyNum++;
                            newDesignTitle = string.Format("{0} copy ({1})", cleanName, copyNum);
                        }
                    }

                    // The new design and layout must exist before the copy steps below, because
                    // connections, panels and symbol groups are copied by the new data's ID.
                    IXRARIX.Project.Design design = IXRARIX.Project.Project.Instance.AddDesign(newDesignTitle);
                    newData = AddLayout(design, newDesignTitle);
                    newData.EntMgr = IXRARIX.BaseDesigner.EntityManager.EntityManager.CopyEntityManager(
                        source.EntMgr, newData);

                    // update connections to the new design
                    IXRARIX.Project.Project.Instance.Connections.CopyDesignConnections(source.ID, newData.ID);

                    // update zone manager to include any new zones from the copied design.
                    IXRARIX.Project.Project.Instance.ZoneManager.CopyZonesToNewDesign(source, newData);
                    
                    // update phase manager to include any new phases from the copied design.
                    IXRARIX.Project.Project.Instance.PhaseManager.CopyToNewDesign(source, newData);
                    // update project schedule data with panel configurations from copied design.
                    if (IXRARIX.Project.Project.Instance.ProductSchedule.PanelMgr != null)
                        IXRARIX.Project.Project.Instance.ProductSchedule.PanelMgr.CopyDrawingPanels(source.ID, newData.ID);

                    // tells the riser manager that the source data in the riser manager will not match the 
                    // specified riser room data. It will need to regenerate all of the riser diagram data.
                    if (IXRARIX.Project.Project.Instance.RiserManager != null)
                        IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired = true;

                    IXRARIX.Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;

            
                    mainForm.UI_AddLogEntry("", "CopyLayoutDesigner", "");

                    // Symbol group inserts are matched to their originals by product ID and
                    // basepoint, so the group manager can link each copied insert to its source
                    // insert. An insert with no original at the same basepoint is skipped.
                    var products = newData.EntMgr.GetAllProducts();
                    foreach (var insert in products)
                    {
                        var product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                        if(product != null && product.IsSymbolGroup && IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(insert.ProductID) != null)
                        {
                            var oldInsert = source.EntMgr.GetProductsByProductID(insert.ProductID).FirstOrDefault(p => p.Basepoint.Equals(insert.Basepoint));
                            if (oldInsert != null)
                                IXRARIX.Project.Project.Instance.SymGroupManager.HandleCopiedSymbolGroupInsert(oldInsert, insert, source.ID, newData.ID);
                        }
                    }

                }
            }
            catch(Exception ex)
            {
                throw new Exception("Unable to copy designer", ex);
            }

            // Refresh, opening and selection run only when a copy was actually made.
            if (newData != null)
            {
                UpdateProjectExplorer();
                ActivateDesignerForData(newData, false);
                UpdateSelections(newData.ID);
                UpdateDesignManager(0, true);
            }

            
        }

        /// <summary>
        /// Adds a page to the print packet design that UpdateToolBarUI left in mNewPrint.Tag. If
        /// that Tag is empty or not a packet, the page goes to the first print packet instead. The
        /// method then refreshes the tree and opens the page. The Tag is cleared afterwards, so the
        /// next call does not reuse an older selection.
        /// </summary>
        public IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData AddPrintPage()
        {
            IXRARIX.Project.Design design = null;
            if (mNewPrint.Tag != null && mNewPrint.Tag is IXRARIX.Project.Design)
            {
                IXRARIX.Project.Design d = mNewPrint.Tag as IXRARIX.Project.Design;
                if (d.isPrintPacket)
                {
                    design = d;
                }
            }

            if (design == null)
            {
                design = IXRARIX.Project.Project.Instance.GetFirstPrintPacket();

            }
            
            var dd = AddPrintPage(design);
            UpdateProjectExplorer();
            UpdateDesignManager(0, true);
            ActivateDesignerForData(dd, false);
            mNewPrint.Tag = null;
            return dd;
        }

        /// <summary>
        /// Creates a page named Page n, using the first free number among print designer data of
        /// this exact type, and registers it under the given design. It then fills in default page
        /// items and, when the page has a print controller, the project's default print settings.
        /// Nothing is refreshed or opened.
        /// </summary>
        public IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData AddPrintPage(IXRARIX.Project.Design design)
        {
            IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData dd = new IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData(-1, Guid.NewGuid(), CreateDesignerName(typeof(IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData), "Page"), true);
            IXRARIX.Project.Project.Instance.RegisterNewDesignerData(design, dd);
            dd.PageItems.CreateDefaultPageItems();
            if(dd.PrintController!=null)
                dd.PrintController.UpdateSettings(IXRARIX.Project.Project.Instance.settings.DefaultPrintSettings);
            return dd;
        }

        /// <summary>
        /// Creates a print page for a layout inside the project's layout print package. The page is
        /// named after the layout and linked to it by ID. Its sheet number is set to that name. As
        /// in the other overload, nothing is refreshed or opened.
        /// </summary>
        public IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData AddPrintPage(IXRARIX.BaseDesigner.Project.BaseDesignerData linkedLayout)
        {
            IXRARIX.Project.Design design = IXRARIX.Project.Project.Instance.GetLayoutPrintPackage();
            var count = design.DesignerDataIDs.Count;
            IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData dd = new IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData(-1, Guid.NewGuid(), linkedLayout.Name, true);
            dd.LinkedLayoutIDs = new List<int>() { linkedLayout.ID };
            IXRARIX.Project.Project.Instance.RegisterNewDesignerData(design, dd);
            dd.PageItems.CreateDefaultPageItems();
            dd.PageItems.UpdateSheetNumber(dd.Name);
            if (dd.PrintController != null)
                dd.PrintController.UpdateSettings(IXRARIX.Project.Project.Instance.settings.DefaultPrintSettings);
            return dd;
        }

        /// <summary>
        /// Creates layout data for the given design, named newName or, when that is null or blank,
        /// Design n from CreateDesignerName. The design's title is overwritten with the same name,
        /// so the design and its layout share one name.
        /// </summary>
        public IXRARIX.BaseDesigner.Project.BaseDesignerData AddLayout(IXRARIX.Project.Design design, string newName = null)
        {
            IXRARIX.BaseDesigner.Project.BaseDesignerData dd = new IXRARIX.BaseDesigner.Project.BaseDesignerData(-1, Guid.NewGuid(), "Design", true, IXRARIX.BaseDesigner.Project.BaseDesignerData.Kind.Drawing);
            if (!string.IsNullOrWhiteSpace(newName))
            {
                dd.Name = newName;
            }
            else
            {
                dd.Name = CreateDesignerName(typeof(IXRARIX.BaseDesigner.Project.BaseDesignerData), "Design");
            }

            // link new layout to design
            design.Title = dd.Name;
            // copy view settings from last viewed designer
            if (mainForm.layoutForm.EntManager != null && mainForm.layoutForm.EntManager.Layers != null )
                dd.EntMgr.SyncViewProperties(mainForm.layoutForm.EntManager);
            // Nothing here refreshes the tree; AddSpace and the parameterless AddLayout do that
            // themselves.
            IXRARIX.Project.Project.Instance.RegisterNewDesignerData(design, dd);
            // create linked print pages
            GenerateLinkedPrintPages(dd);
            return dd;
        }

        /// <summary>
        /// Expects a selected node whose tag is either a design or a designer's data (the tree's
        /// drawing nodes carry the data). Any other tag makes the cast throw. If no design is
        /// found, nothing is added and the selection key stays 0.
        /// </summary>
        public void AddLayout()
        {
            int designerKey = 0;
            IXRARIX.Project.Design design = null;
            if (advTree1.SelectedNode.Tag is IXRARIX.Project.Design)
            {
                design = (IXRARIX.Project.Design)(advTree1.SelectedNode.Tag);
            }
            else 
            {
                var data = (IXRARIX.BaseDesigner.Project.BaseDesignerData)advTree1.SelectedNode.Tag;
                design = IXRARIX.Project.Project.Instance.GetSpaceFromDesignerID(data.ID);
            }

            if (design != null)
            {
                designerKey = AddLayout(design).ID;
            }

            // The tree is refreshed even when nothing was added.
            UpdateProjectExplorer();
            UpdateSelections(designerKey);
        }

        /// <summary>
        /// Returns displayName plus the first number n, starting at 1, for which no designer of
        /// exactly designerType already has that name; designers of any other type, derived ones
        /// included, do not count. For example, Page 1 and Page 2 existing gives Page 3; only Page
        /// 2 existing gives Page 1.
        /// </summary>
        private string CreateDesignerName(Type designerType, string displayName)
        {
            string newName;
            int i = 1;
            do
            {
                newName = displayName + " " + i.ToString();
                i++;
            } while (IXRARIX.Project.Project.Instance.ListOfAllDesigners().FirstOrDefault(x => x.GetType() == designerType && x.Name == newName) != null);
            return newName;
        }

        /// <summary>
        /// Keeps the tree selection in step with the active designer tab. The node is found by
        /// designer ID, or by the tab title when that lookup fails or the ID is negative.
        /// </summary>
        public void SelectedTabChanged(IXRARIX.BaseDesigner.BaseDesigner designer)
        {
            if (designer != null)
            {
                var node = GetNodeByID(designer.DesignerID);
                if(node == null || designer.DesignerID < 0)
                {
                    node = advTree1.FindNodeByText(designer.Title);
                }

               
                bool select = false;
                // Title checks are case-insensitive. The sequence of operations tab maps to the
                // node labeled SOO. That tab, the schedule tab and print designers are selected
                // even when their node has no children; any other node is selected only if it has
                // children.
                if (designer.Title.ToLower() == "sequence of operations")
                {
                    node = advTree1.FindNodeByText("SOO");
                    select = true;
                }

                if(designer.Title.ToLower() == "schedule")
                {
                    select = true;
                }
                if(designer is IXRARIX.PrintPageDesigner.PrintDesigner)
                {
                    select = true;
                }

                // When no node qualifies, the selection is hidden rather than cleared, so the tree
                // shows no highlight while the previous SelectedNode remains set.
                if(node != null && (node.HasChildNodes || select))
                {
                    this.advTree1.HideSelection = false;
                    this.advTree1.SelectedNode = node;
                }
                else
                {
                    this.advTree1.HideSelection = true;
                }
            }
            else
            {
                this.advTree1.HideSelection = true;
            }
        }

        #endregion



        /// <summary>
        /// Returns false if the user declines any deletion warning. A warning is shown only when
        /// the user setting is on and a node's designer data holds products for which
        /// frmDeletionWarningPopup.NeedWarning is true. Each such node gets its own dialog, and any
        /// result other than Yes stops at once. Null nodes, nodes without designer data, or the
        /// setting turned off all give true.
        /// </summary>
        private bool ShouldDelete(IEnumerable<DevComponents.AdvTree.Node> nodes)
        {
            // User Setting to not show
            if (IXRARIX.Project.Project.Instance.settings.User.ShowInstalledDeviceDeletionWarning && nodes != null)
            {
                foreach (var node in nodes)
                {
                    var designerData = node.Tag as IXRARIX.BaseDesigner.Project.BaseDesignerData;
                    if (designerData != null && IXRARIX.OpenGLDesigner.DesignerClasses.frmDeletionWarningPopup.NeedWarning(designerData.EntMgr.Products))
                    {
                        using (var pop = new IXRARIX.OpenGLDesigner.DesignerClasses.frmDeletionWarningPopup())
                        {
                            if (pop.ShowDialog() != DialogResult.Yes) return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
