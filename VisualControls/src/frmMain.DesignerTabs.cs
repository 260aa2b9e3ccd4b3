/*
 * Manages the main form's strip of open-designer tabs, along with some timer-driven background
 * work. OrganizeTabs sorts the existing tabs into groups by what their Tag or attached control
 * holds, then rebuilds the strip in a fixed group order and restores the selection and scroll
 * position. AddTabForDesigner finds a matching tab for a designer or creates one, selects it, and
 * then calls OrganizeTabs. The shared updatingTabs flag makes the strip's event handlers return
 * early while tabs are being rebuilt, and lastTabActivation lets the close handler ignore closes
 * that arrive within 300 ms of an activation. Timers run a debounced cleanup pass, a
 * once-per-session feedback prompt, and an autosave that backs off while a drawing command is
 * active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Diagnostics;
using System.Web;
using System.IO;
using IXRARIX.Project;
using IXRARIX.Common;
using DateTime = System.DateTime;
using Drawing = System.Drawing;
using Microsoft.VisualBasic;
using System.Drawing;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using IXRARIX.ControlsDesigner.Schedule;
using IXRARIX.ControlsDesigner;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common.WindowsControls;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using IXRARIX.PrintPageDesigner;
using System.Threading;
using System.Windows.Media;
using IXRARIX.BaseDesigner.GridDesigner;
using DevComponents.Editors;
using IXRARIX.BaseDesigner.KeyNoteManager;
using Newtonsoft.Json;

namespace VisualControls
{
    using Project = IXRARIX.Project;
    using Rectangle = System.Drawing.Rectangle;
    public partial class frmMain : RibbonForm
    { 
        /// <summary>
        /// Each tab goes into at most one bucket, and the strip is then cleared and refilled from
        /// the buckets. A tab that matches no bucket therefore does not come back, and neither does
        /// a second tab for a page ID already placed. With removePrint set, pages that are neither
        /// layouts nor riser diagrams are left out, and so are locked print pages that would
        /// otherwise be remapped. Example: tabs [Layout A, Symbol designer, Customize Home] come
        /// back as [Customize Home, Symbol designer, Layout A].
        /// </summary>
        public void OrganizeTabs(bool removePrint = false)
        {
            // The selected tab is read before the strip is cleared so it can be reselected
            // afterwards by matching Text and Tag.
            var activeTab = tabStrip1.SelectedTab;
            // While this flag is set, the TabItemOpen, TabItemClose and SelectedTabChanged
            // handlers return early. Without it, re-adding tabs would re-enter OrganizeTabs or
            // activate designers partway through the rebuild.
            updatingTabs = true;

            List<TabItem> everythingElse = new List<TabItem>();
            List<TabItem> customizeTabs = new List<TabItem>();
            List<TabItem> symbolTabs = new List<TabItem>();
            List<TabItem> SOODataManagerTabs = new List<TabItem>();
            List<TabItem> SOOTabs = new List<TabItem>();
            List<TabItem> postitTabs = new List<TabItem>();
            List<TabItem> panelTabs = new List<TabItem>();
            List<TabItem> switchTabs = new List<TabItem>();
            List<TabItem> keyNoteTabs = new List<TabItem>();
            List<TabItem> layoutTabs = new List<TabItem>();
            List<TabItem> printTabs = new List<TabItem>();
            List<TabItem> riserTabs = new List<TabItem>();
            // Holds the IDs of designer data already placed, so only the first tab for a given
            // page ID is kept.
            HashSet<int> pagesAdded = new HashSet<int>();

            //sort tabs into seperate lists
            foreach (var tab in tabStrip1.Tabs)
            {

                // The branches are tested in order, so a tab whose Tag fits several tests lands
                // only in the first matching bucket.
                if (tab.Tag is CustomizeRibbonDesigner) // Can't exist in more than one place
                {
                    customizeTabs.Add(tab);
                }
                else if (tab.Tag is ProductManager || tab.Tag is SymbolDesigner || tab.Tag is FavoritesEditor) // Can't exist in more than one place
                {
                    symbolTabs.Add(tab);
                }
                else if (tab.AttachedControl is BaseGridDesigner)
                {
                    postitTabs.Add(tab);
                }
                else if (tab.Tag is SOODataManager || tab.Tag is SOO2DataManager)
                {
                    SOODataManagerTabs.Add(tab);
                }
                else if (tab.Tag is string)
                {
                    // A string tag other than the four names below is put in no bucket, so its tab
                    // is not re-added.
                    string tag = (string)tab.Tag;
                    if (tag == "SOO Assignment") // Can't exist in more than one place
                    {
                        SOOTabs.Add(tab);
                    }
                    else if (tag == "Customize Home") // Can't exist in more than one place
                    {
                        customizeTabs.Add(tab);
                    }
                    else if (string.Equals(tag, "keynotes", StringComparison.CurrentCultureIgnoreCase)) // Can't exist in more than one place
                    {
                        customizeTabs.Add(tab);
                    }
                    else if (string.Equals(tag, "projectnotes", StringComparison.CurrentCultureIgnoreCase)) // Can't exist in more than one place
                    {
                        customizeTabs.Add(tab);
                    }
                }
                else if (tab.Tag is IXRARIX.ControlsDesigner.PanelDesigner)
                {
                    panelTabs.Add(tab);
                }
                else if (tab.Tag is SwitchDesigner)
                {
                    switchTabs.Add(tab);
                }
                else if (tab.Tag is IXRARIX.BaseDesigner.KeyNoteManager.KeyNoteManager)
                {
                    keyNoteTabs.Add(tab);
                }
                else
                {
                    // Among the remaining tabs, only designer-data pages can be kept; a Tag of any
                    // other type falls through and its tab is not re-added.
                    var data = tab.Tag as BaseDesignerData;
                    if (data != null && !pagesAdded.Contains(data.ID))
                    {
                        // A page whose ID is in the project's DesignerData map is grouped by its
                        // KindOfDesigner.
                        if (Project.Project.Instance.DesignerData.ContainsKey(data.ID))// Is this page in the layout
                        {
                            if (data.KindOfDesigner == BaseDesignerData.Kind.Layout)
                            {
                                layoutTabs.Add(tab);
                                pagesAdded.Add(data.ID);
                            }
                            else if (data.KindOfDesigner == BaseDesignerData.Kind.RiserDiagram)
                            {
                                riserTabs.Add(tab);
                                pagesAdded.Add(data.ID);
                            }
                            else if(!removePrint)
                            {
                                // this is not either a Layout or Riser page i.e. a Project page
                                printTabs.Add(tab);
                                pagesAdded.Add(data.ID);
                            }
                        }
                        else
                        {
                            // A page whose ID is not in DesignerData is kept only if it is a
                            // locked print page (UnlockedPage false) and removePrint is off. It is
                            // then matched by Name against the project's current print data, and
                            // the tab's Tag is replaced with that object.
                            PrintDesignerData printData = data as PrintDesignerData;
                            if (printData != null && !removePrint && printData.UnlockedPage == false)
                            {
                                //Find the data with the same name
                                foreach (var printPageData in Project.Project.Instance.GetPrintDesignerData())
                                {
                                    // The first Name match wins. If no print data has the same
                                    // Name, the tab is not kept.
                                    if (printPageData is PrintDesignerData && ((PrintDesignerData)printPageData).Name == data.Name)
                                    {
                                        tab.Tag = printPageData;
                                        riserTabs.Add(tab);
                                        pagesAdded.Add(data.ID);
                                        break;
                                    }
                                }
                            }

                        }
                    }

                }
            }

            //add them back in the order we want
            List<TabItem> tabs = new List<TabItem>();
            // The order of these AddRange calls sets the left-to-right order of the groups on the
            // strip.
            tabs.AddRange(customizeTabs);
            tabs.AddRange(symbolTabs);
            tabs.AddRange(postitTabs);
            tabs.AddRange(SOODataManagerTabs);
            tabs.AddRange(SOOTabs);
            tabs.AddRange(everythingElse);
            tabs.AddRange(panelTabs);
            tabs.AddRange(switchTabs);
            tabs.AddRange(keyNoteTabs);
            tabs.AddRange(layoutTabs);
            tabs.AddRange(riserTabs);
            tabs.AddRange(printTabs);

            // Paired with EndUpdates below, so the clear-and-refill happens inside one update
            // block.
            ControlHelper.BegingUpdates(tabStrip1);

            // The scroll offset is saved before the clear and restored after the refill, so the
            // strip keeps its visible position across the rebuild.
            int offset = tabStrip1.ScrollOffset;
            tabStrip1.Tabs.Clear();

            foreach (var tab in tabs)
            {
                // Every close button is hidden here; AddCloseButton then shows one on the selected
                // tab only.
                tab.CloseButtonVisible = false;
                tabStrip1.Tabs.Add(tab);
                // Tag is compared by reference. A tab whose Tag was swapped during sorting will
                // therefore not be reselected by this check.
                if (activeTab.Text == tab.Text && activeTab.Tag == tab.Tag)
                    tabStrip1.SelectedTab = tab;
            }

            
            AddCloseButton();

            tabStrip1.ScrollOffset = offset;

            ControlHelper.EndUpdates(tabStrip1);
            updatingTabs = false;
        }

        /// <summary>
        /// Whether the strip is shown or hidden, it is detached from any MDI form; the argument
        /// only sets visibility.
        /// </summary>
        public void ShowTabWell(bool shown)
        {
            if (shown)
            {
                tabStrip1.MdiForm = null;
            }
            else
            {
                tabStrip1.MdiForm = null;
            }
            tabStrip1.Visible = shown;
        }

        /// <summary>
        /// Reorders the strip when a tab opens, unless a rebuild is already under way.
        /// </summary>
        private void tabStrip1_TabItemOpen(object sender, EventArgs e)
        {
            if (updatingTabs)
                return;
            OrganizeTabs();
        }

        /// <summary>
        /// The event's own tab is not consulted; the active designer is the one closed.
        /// </summary>
        private void tabStrip1_TabItemClose(object sender, TabStripActionEventArgs e)
        {
            if (updatingTabs)
                return;
            // Closes arriving within 300 ms of the last activation are ignored. Example: a tab
            // activated at t=0 and closed at t=120 ms is ignored, while a close at t=450 ms closes
            // the active designer.
            if (((DateTime.Now - lastTabActivation).TotalMilliseconds > 300))
            {
                UI_UIHandleActiveDesignerClose();
            }
        }

        /// <summary>
        /// Sets the text of each tab from its Tag. Designer data uses Name and a BaseDesigner uses
        /// Title. Either is replaced by a product label when the ID is the insert drawing of a
        /// symbol group whose product exists in the schedule.
        /// </summary>
        public void RefreshTabsText()
        {
            foreach (var tab in tabStrip1.Tabs)
            {
                var data = tab.Tag as BaseDesignerData;
                if (data != null)
                {
                    tab.Text = data.Name;

                    // The label override needs both SymGroupManager and ProductSchedule; if either
                    // is null, the plain name stays.
                    if (Project.Project.Instance.SymGroupManager != null && Project.Project.Instance.ProductSchedule != null)
                    {
                        var group = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(data.ID);
                        if (group != null)
                        {
                            IXRARIX.BaseDesigner.Information.Product prod = Project.Project.Instance.ProductSchedule.GetProduct(group.ProductID);
                            if (prod != null)
                            {
                                tab.Text = prod.Label;
                            }
                        }
                    }
                }
                else if (tab.Tag is BaseDesigner)
                {
                    var designer = (BaseDesigner)tab.Tag;
                    tab.Text = designer.Title;

                    if (Project.Project.Instance.SymGroupManager != null && Project.Project.Instance.ProductSchedule != null)
                    {
                        var group = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(designer.DesignerID);
                        if (group != null)
                        {
                            IXRARIX.BaseDesigner.Information.Product prod = Project.Project.Instance.ProductSchedule.GetProduct(group.ProductID);
                            if (prod != null)
                            {
                                tab.Text = prod.Label;
                            }
                        }
                    }
                }
                else if (tab.Tag is string && ((string)tab.Tag).ToLower() == "soo assignment")
                {
                    tab.Text = "SOO Assignment";
                }
            }
        }

        /// <summary>
        /// Uses reference equality on Tag only. Unlike AddTabForDesigner, it never matches by ID or
        /// name.
        /// </summary>
        public bool HasTabForThing(object thing)
        {
            if (thing == null)
                return false;

            foreach (var tab in tabStrip1.Tabs)
            {
                if (tab.Tag == thing)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reuses a tab that already represents thing, or builds a new one from doc's icon and
        /// title, then selects it and reorders the strip. Nothing happens while the strip is hidden
        /// or when doc is popped out into its own window.
        /// </summary>
        public void AddTabForDesigner(object thing, BaseDesigner doc)
        {
            if (tabStrip1.Visible == false)
                return;

            if (doc.isPoppedOut) // the main form should not have tabs for these
                return;

            // Titles are refreshed first, so reused tabs show current names and product labels.
            RefreshTabsText();

            // The previous value is restored at the end rather than cleared. A caller already
            // inside a tab update therefore stays suppressed after this returns.
            bool wasUpdatingTabs = updatingTabs;
            updatingTabs = true;

            TabItem tabItem = null;

            // The first tab meeting any rule wins. The tag-based checks run first, then the checks
            // keyed on the type of thing.
            foreach (var t in tabStrip1.Tabs)
            {
                if (t.Tag != null)
                {
                    if (t.Tag is string)
                    {
                        string tag = (string)t.Tag;
                        // String tags match case-insensitively. Example: a thing of "KeyNotes"
                        // reuses a tab tagged "keynotes".
                        if (thing is string && string.Equals(tag, (string)thing, StringComparison.OrdinalIgnoreCase))
                        {
                                tabItem = t;
                                break;
                        }
                    }
                    else if (t.Tag is PanelDesigner && thing is PanelDesigner)
                    {
                        // In this branch insertReference is checked for null, like the check
                        // further down that compares the same two IDs.
                        if (((PanelDesigner)t.Tag).insertDrawID != ((PanelDesigner)thing).insertDrawID)
                        {
                            // A mismatch on either ID skips the remaining checks for this tab, so
                            // a different panel designer never falls through to the reference test
                            // below.
                            continue;
                        }
                        if (((PanelDesigner)t.Tag).insertReference == null || ((PanelDesigner)thing).insertReference == null ||
                            ((PanelDesigner)t.Tag).insertReference.ID != ((PanelDesigner)thing).insertReference.ID)
                        {
                            continue;
                        }
                        tabItem = t;
                        break;
                    }

                    // Reference equality catches the very same object, whatever its type.
                    if (t.Tag == thing)
                    {
                        tabItem = t;
                        break;
                    }
                }
                // Only one ribbon customization tab is kept: any existing one is reused, even if
                // it holds a different instance. This test runs even when the tab's Tag is null.
                if (thing is CustomizeRibbonDesigner)
                {
                    if (t.Tag is CustomizeRibbonDesigner)
                    {
                        tabItem = t;
                        break;
                    }
                }
                else if (thing is PanelDesigner)
                {
                    var item = t.Tag as PanelDesigner;
                    if (item != null && ((PanelDesigner)thing).insertReference != null && item.insertReference != null &&
                        ((PanelDesigner)thing).insertReference.ID == item.insertReference.ID &&
                        ((PanelDesigner)thing).insertDrawID == item.insertDrawID)
                    {
                        tabItem = t;
                        break;
                    }
                }
                else if (thing is SymbolDesigner)
                {
                    // Two symbol designers match when both have a SourceProduct with the same ID,
                    // so a second designer for one product reuses the tab.
                    var newSymDes = thing as SymbolDesigner;
                    var item = t.Tag as SymbolDesigner;
                    if (item != null &&
                        newSymDes.SourceProduct != null && item.SourceProduct != null &&
                        newSymDes.SourceProduct.ID == item.SourceProduct.ID)
                    {
                        tabItem = t;
                        break;
                    }
                }
                else if (thing is PrintDesignerData)
                {
                    // Locked print pages (UnlockedPage false on both) match by Name. The tab's Tag
                    // is swapped to the new object so later reference lookups find it. Example: a
                    // tab holding older "Sheet 1" data receives the new "Sheet 1" object.
                    var newData = (PrintDesignerData)thing;
                    var item = t.Tag as PrintDesignerData;

                    if (item != null && !newData.UnlockedPage && !item.UnlockedPage && newData.Name == item.Name)
                    {
                        t.Tag = thing;
                        tabItem = t;
                        break;
                    }
                }   
            }

            if (tabItem == null)
            {
                // A new tab's text uses the same product-label override as RefreshTabsText, keyed
                // on doc.DesignerID rather than on thing.
                tabItem = new TabItem();
                tabItem.Tag = thing;
                tabItem.Icon = doc.Icon;
                tabItem.Text = doc.Title;
                tabItem.Visible = true;
                if (Project.Project.Instance.SymGroupManager != null && Project.Project.Instance.ProductSchedule != null)
                {
                    var group = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(doc.DesignerID);
                    if (group != null)
                    {
                        IXRARIX.BaseDesigner.Information.Product prod = Project.Project.Instance.ProductSchedule.GetProduct(group.ProductID);
                        if (prod != null)
                        {
                            tabItem.Text = prod.Label;
                        }
                    }
                }
                tabStrip1.Tabs.Add(tabItem);
            }

            if (tabItem != null)
                tabStrip1.SelectedTab = tabItem;

            // This timestamp is what tabStrip1_TabItemClose compares against to drop closes within
            // 300 ms.
            lastTabActivation = DateTime.Now;
            // OrganizeTabs sets updatingTabs and resets it to false itself, which is why the saved
            // value is written back on the next line.
            OrganizeTabs();

            updatingTabs = wasUpdatingTabs;
        }


        /// <summary>
        /// Hides every close button and zeroes its bounds, then shows the button on the selected
        /// tab only when at least two tabs exist. The last remaining tab has no close button.
        /// </summary>
        private void AddCloseButton()
        {
            foreach (var t in tabStrip1.Tabs)
            {
                t.CloseButtonBounds = new Rectangle(0, 0, 0, 0);
                t.CloseButtonVisible = false;
            }
            if (tabStrip1.SelectedTab != null && tabStrip1.Tabs.Count > 1)
            {
                tabStrip1.SelectedTab.CloseButtonVisible = true;
            }
        }
     

        /// <summary>
        /// Skipped during rebuilds. Otherwise it clears the explorer's isUpdating flag set by
        /// SelectedTabChanging, then activates the designer for the new tab's Tag.
        /// </summary>
        private void tabStrip1_SelectedTabChanged_1(object sender, TabStripTabChangedEventArgs e)
        {
            if (updatingTabs)
                return;

            if (projectExplorer1 != null)
                projectExplorer1.isUpdating = false;

            if( e.NewTab != null)
            {
                if (e.NewTab.Tag != null)
                {
                    projectExplorer1.ActivateDesignerForData(e.NewTab.Tag, false);
                }
            }
        }

        private void tmrActivateDesigner_Tick(object sender, EventArgs e)
        {
            // The tick only stops the timer, so each Start yields a single tick.
            tmrActivateDesigner.Stop();
        }

        /// <summary>
        /// isUpdating is set true while the selection changes; tabStrip1_SelectedTabChanged_1 sets
        /// it back to false when it handles the change.
        /// </summary>
        private void tabStrip1_SelectedTabChanging(object sender, TabStripTabChangingEventArgs e)
        {
            if (projectExplorer1 != null)
                projectExplorer1.isUpdating = true;
        }

        private void tabStrip1_MouseCaptureChanged(object sender, EventArgs e)
        {
            // Drag-and-drop onto the strip is re-enabled whenever its mouse capture changes.
            tabStrip1.AllowDrop = true;
        }

        private void btnClose1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Applies the user settings' colors to the form's own labels, lists, panels and grids. The
        /// explorer, dashboards and sidebars are handed the settings to theme themselves.
        /// </summary>
        private void SetColors()
        {
            numPrintCopies.ForeColor = settings.FontColor;
            numPrintCopies.BackColor = settings.TexboxBackground;

            rightTabSideBar.ApplyDesignerSettings(settings);
            leftTabSideBar.ApplyDesignerSettings(settings);

            settings.ThemeControl(labelX1);
            settings.ThemeControl(labelX2);
            settings.ThemeControl(labelX3);
            settings.ThemeControl(labelX4);
            settings.ThemeControl(lblPrintCopies);
            settings.ThemeControl(labelX6);
            settings.ThemeControl(labelX7);
            settings.ThemeControl(labelX9);

            settings.ThemeControl(treeExport);
            treeExport.NodesConnector.LineColor = settings.PanelBackground;
            settings.ThemeControl(labelX15);

            settings.ThemeControl(listProjTemplates);
            settings.ThemeControl(listOpenRecentPlace);
            settings.ThemeControl(listOpenRecentProject);
            settings.ThemeControl(listSaveAsPlace);
            settings.ThemeControl(listPrintPages);
            settings.ThemeControl(listOpenRecentPlace);
            settings.ThemeControl(listOpenRecentPlace);
            settings.ThemeControl(listOpenRecentPlace);
            settings.ThemeControl(listOpenRecentPlace);

            projectExplorer1.ApplyUserSettings(settings);
            projectDashboard1.ApplyUserSettings(settings);

            settings.ThemeControl(tableLayoutPanel1);

            settings.ThemeControl(lblBackStageImport);
            settings.ThemeControl(lblBackStageExport);
            settings.ThemeControl(lblRssNews);
            settings.ThemeControl(lblStartProductNews);
            settings.ThemeControl(lblStartRecents);
            settings.ThemeControl(tblLayoutStart);
            settings.ThemeControl(lblHelp);

            settings.ThemeControl(lblSaveAs);

            settings.ThemeControl(lblProject);

            settings.ThemeControl(lblStart);

            settings.ThemeAllControls(tabPnlSettings);
            settings.ThemeSettingsTabControl(tabCtrlSettings);

            settings.ThemeAllControls(tabPnlCompare);
            settings.ThemeAllControls(tabPnlSync);

            settings.ThemeAllControls(tabPnlSaveAs);
            fileCompareDashboard1.ApplyUserSettings(settings);

            // The key labels take the keyboard panel's background so they blend into it.
            lblSelectKey.BackColor = lblKey.BackColor = lblModifier.BackColor = pnlKeyboard.BackColor;
            settings.ThemeSuperGrid(gridSmartConnect);
            settings.ThemeSuperGrid(gridSmartRoom);            

            // StageController may be null, in which case no stage theming is done.
            StageController?.SetTheme();

            // The offline-mode controls are restyled only once a project and its properties are
            // loaded.
            if (Project.Project.Instance != null && Project.Project.Instance.Properties != null)
                settings.UpdateOfflineModeControlsAppearances();
        }

        /// <summary>
        /// Debounces cleanup: every call restarts a 2-second timer, so a burst of calls gives one
        /// DoCleanup 2 s after the last call. Example: calls at t=0 and t=1.5 s give a single
        /// cleanup at t=3.5 s. The timer is created on first use.
        /// </summary>
        void RunCleanup()
        {
            if (cleanUpDelay == null)
            {
                cleanUpDelay = new System.Windows.Forms.Timer();
                cleanUpDelay.Interval = 2000;
                cleanUpDelay.Tick += CleanUpDelay_Tick;
            }
            cleanUpDelay.Stop();
            cleanUpDelay.Start();
        }
        
        /// <summary>
        /// Only flags the riser manager for regeneration; nothing is regenerated here.
        /// </summary>
        void ConnectionsUpdated()
        {
            if(Project.Project.Instance.RiserManager != null)
            {
                Project.Project.Instance.RiserManager.regenerationRequired = true;
            }
        }
        private void CleanUpDelay_Tick(object sender, EventArgs e)
        {
            // Stopped so each RunCleanup burst triggers one pass. This pass writes no log file.
            if (cleanUpDelay != null)
                cleanUpDelay.Stop();
            DoCleanup(false);
        }

        /// <summary>
        /// Runs connection cleanup and product-insert cleanup, removes wires whose node is gone,
        /// and aligns room-name visibility across layouts, collecting one line per finding in msg.
        /// A non-empty msg marks the project dirty and is logged silently, shown when showMessage
        /// is true, and written beside the project file when writeLog is true.
        /// </summary>
        private void DoCleanup(bool writeLog, bool showMessage = true)
        {
            string msg = Project.Project.Instance.Connections.Cleanup();
            string tempMessage = ProdInsertCleanup();
            bool projectAltered = false;
            if (!string.IsNullOrEmpty(tempMessage))
            {
                if (string.IsNullOrEmpty(msg))
                    msg = tempMessage;
                else
                    msg = msg + Environment.NewLine + tempMessage;
            }

            foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                if (data.EntMgr != null)
                {
                    int badWires = 0;
                    // The array copy lets RemoveEntity run inside the loop without changing the
                    // collection being enumerated.
                    foreach (var wire in data.EntMgr.GetAllEntities().OfType<IConnectable>().ToArray())
                    {
                        // A ConnectionID of 0 or less counts as unconnected and is left alone.
                        // Example: a wire with ID 42 that has no node in Connections is removed
                        // and counted, giving "Removed 1 wires missing nodes from" that page.
                        if (wire.ConnectionID > 0 && Project.Project.Instance.Connections.FindNode(wire.ConnectionID)== null)
                        {
                            badWires++;
                            data.EntMgr.RemoveEntity(wire as IXRARIX.BaseDesigner.Drawing.Entity, false);
                            projectAltered = true;
                        }
                    }

                    if (badWires > 0)
                    {
                        if (string.IsNullOrEmpty(msg))
                            msg = string.Format("Removed {0} wires missing nodes from {1}", badWires, data.Name);
                        else
                            msg = msg + Environment.NewLine + string.Format("Removed {0} wires missing nodes from {1}", badWires, data.Name);
                    }
                }
            }
          
            // The first layout that has RoomLabels sets the reference value, and each later layout
            // that differs is forced to match it. Example: layouts with true, false, false all end
            // true. The active designer is refreshed only when the changed layout is the active
            // one.
            bool? showRoomLabel = null;
            foreach(BaseDesignerData data in Project.Project.Instance.GetLayoutDesignerData())
            {
                if(data.EntMgr != null && data.EntMgr.RoomLabels != null)
                {
                    if(showRoomLabel.HasValue ==false)
                    {
                        showRoomLabel = data.EntMgr.RoomLabels.ShowRoomNames;
                    }
                    else if(data.EntMgr.RoomLabels.ShowRoomNames != showRoomLabel)
                    {
                        data.EntMgr.RoomLabels.ShowRoomNames = (bool)showRoomLabel;

                        if (Project.Project.Instance.ActiveDesigner != null && data.ID == Project.Project.Instance.ActiveDesigner.DesignerID)
                            projectAltered = true;
                    }
                }
            }

            if (!string.IsNullOrEmpty(msg))
            {
                msg = msg + Environment.NewLine + Environment.NewLine + "This clean up was performed automatically to fix issues" + Environment.NewLine + "that may have been caused by bugs in previous versions." + Environment.NewLine + "If you see this message often contact us.";
                // With showMessage false the user sees nothing, but the entry is still logged and
                // the project is still marked dirty.
                if (showMessage)
                    UI.ShowMessageBox("Automatic Cleanup", msg.TruncateLongString( 500), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                UI_HandleSilentErrorLog("Automatic Cleanup", new Exception("Automatic cleanup performed", new Exception(msg)));
                Project.Project.Instance.IsDirty = true;
                Project.Project.Instance.UI.SetIsDirty();
                projectAltered = true;
                if(writeLog)
                {
                    // Any failure building the path or writing the log is ignored, so cleanup
                    // still completes.
                    try
                    {
                        var projFile = new System.IO.FileInfo(Project.Project.Instance.Properties.FileName);
                        System.IO.File.WriteAllText(System.IO.Path.Combine(projFile.Directory.FullName, System.IO.Path.GetFileNameWithoutExtension(projFile.Name) + "_CleanupLog.txt"), msg);
                    }
                    catch
                    {}
                }
            }

            if(projectAltered)
                ActiveDesigner.RefreshDesigner();
        }
        /// <summary>
        /// Valid IDs are schedule products other than ControlPart and Package. Inserts on layout
        /// and symbol-group pages that point elsewhere are collected in parallel into a concurrent
        /// set, then retargeted to one new custom control labelled "ERROR". Returns a count
        /// message, or null when none were found. Example: three bad inserts give "3 product
        /// inserts had missing or incorrect products."
        /// </summary>
        string ProdInsertCleanup()
        {

            ConcurrentHashSet<int> validProdIDs = new ConcurrentHashSet<int>();
            foreach(var prod in Project.Project.Instance.ProductSchedule.Items)
            {
                // no package inserts or control IDs on inserts
                if (prod.Type != Product.ObjectType.ControlPart && prod.Type != Product.ObjectType.Package)
                {
                    validProdIDs.Add(prod.ID);
                }
            }

            var badInserts = new ConcurrentHashSet<ProductInsert>();

            // Pages are scanned on several threads at once, which is why both sets are concurrent.
            System.Threading.Tasks.Parallel.ForEach(Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData(),
                delegate (BaseDesignerData drawData)
                {
                    if (drawData != null && drawData.EntMgr != null)
                    {
                        foreach (var insert in drawData.EntMgr.Products)
                        {
                            if (!validProdIDs.Contains(insert.ProductID))
                            {
                                badInserts.Add(insert);
                            }
                        }
                    }
                });
           

            if (badInserts.Count > 0)
            {
                // set the bad product inserts to an "unkown product"
                var unknownProduct = Project.Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                unknownProduct.Label = "ERROR";
                unknownProduct.Catalog = "ERROR";
                unknownProduct.Type = Product.ObjectType.Control;
                unknownProduct.ShortDescription = "An error has occured while loading this product.";
                // The placeholder's symbol entities are colored red when it has a 2D symbol, so
                // affected inserts stand out in drawings.
                if(unknownProduct.Model2D != null && unknownProduct.Model2D.Symbol != null)
                {
                    foreach(Entity ent in unknownProduct.Model2D.Symbol)
                    {
                        ent.Color = System.Drawing.Color.Red;
                    }
                }

                foreach (var insert in badInserts)
                {
                    insert.ProductID = unknownProduct.ID;
                }

                // One insert gets the singular wording; larger counts use the formatted plural.
                if (badInserts.Count == 1)
                    return "1 product insert had a missing or incorrect product.";

                return string.Format("{0} product inserts had missing or incorrect products.", badInserts.Count);
            }

            return null;
        }

        /// <summary>
        /// Arms a one-second timer only when none exists yet, feedback is enabled, the last
        /// submission is over 90 days old and the last prompt is over 30 days old. Example:
        /// submitted 100 days ago but prompted 10 days ago means no timer.
        /// </summary>
        void SetupFeedbackTimer()
        {
            if (FeedbackTimer == null && settings.User.AskForFeedback)
            {
                if (settings.User.LastSubmittedFeedback < DateTime.Now.Subtract(new TimeSpan(90, 0, 0, 0)))
                {
                    if (settings.User.LastPromptedFeedback < DateTime.Now.Subtract(new TimeSpan(30, 0, 0, 0)))
                    {
                        FeedbackTimer = new System.Windows.Forms.Timer();
                        FeedbackTimer.Interval = 1000;
                        FeedbackTimer.Tick += FeedbackTimer_Tick;
                        FeedbackTimer.Stop();
                        FeedbackTimer.Start();
                    }
                }
            }
        }

        private void FeedbackTimer_Tick(object sender, EventArgs e)
        {
            // Stopping on the first tick makes the prompt a one-shot.
            FeedbackTimer.Stop(); // only happens once per session

            // Each answer is logged and updates LastPromptedFeedback. Yes also sets
            // LastSubmittedFeedback and opens the survey link. Any other dialog result changes
            // nothing.
            var result = UI.ShowMessageBox("Feedback", "Would you like to take a 1 minute survey about your Visual Controls experience?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                UI.AddLogEntry("", "Feedback", "Yes");

                settings.User.LastPromptedFeedback = settings.User.LastSubmittedFeedback = DateTime.Now;
                IXRARIX.Common.WebConnect.OpenLink("https://www.links.example/Links/LinkRedirect.aspx?LinkID=1044");
            }
            else if (result == DialogResult.No)
            {
                UI.AddLogEntry("", "Feedback", "No");
                settings.User.LastPromptedFeedback = DateTime.Now;
            }
            else if (result == DialogResult.Cancel)
            {
                UI.AddLogEntry("", "Feedback", "Cancel");

                settings.User.LastPromptedFeedback = DateTime.Now;
            }
        }

        /// <summary>
        /// The timer is disabled during the tick so it cannot fire again while the flush is
        /// awaited; finally re-enables it on every path. If a layout or print designer has a
        /// command other than Select or PrintSelect running, the tick retries in 5 s without
        /// saving.
        /// </summary>
        private async void autoSaveTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                autoSaveTimer.Enabled = false;

                if (Project.Project.Instance.ActiveDesigner is LayoutDesigner || Project.Project.Instance.ActiveDesigner is PrintDesigner)
                {
                    if (!string.IsNullOrWhiteSpace(Project.Project.Instance.ActiveDesigner.CurrentCommandName) &&
                        Project.Project.Instance.ActiveDesigner.CurrentCommandName != "Select" &&
                        Project.Project.Instance.ActiveDesigner.CurrentCommandName != "PrintSelect")
                    {
                        //if there is an active command, wait a bit
                        autoSaveTimer.Interval = 5000;
                        return;
                    }
                }

                OpenSave.AutoSaveFile();
                if (settings.OfflineMode == false)
                {
                    // The log flush runs on a worker thread. After the await, execution returns to
                    // the UI thread, where the Interval is set.
                    await Task.Run(() =>
                    {
                        return AppState.FlushLogs(false);
                    });
                }
                // AutosaveInterval is in minutes and converted to milliseconds. Example: 2.5 gives
                // 150000 ms. This also replaces the 5-second retry interval.
                autoSaveTimer.Interval = (int)(settings.User.AutosaveInterval * 60 * 1000);
            }
            finally
            {
                autoSaveTimer.Enabled = true;
            }

        }
    }
}
