/*
 * Connects this form to the shared project model's UI controller, so that the model's
 * notifications reach methods on this form. Those notifications cover designer activation, status
 * bar text, ribbon and side panel changes, errors and logging, dirty flags, and print page and
 * riser work. WireProjectEvents attaches one handler per controller event, and DeWireProjectEvents
 * detaches the same set, so the two are called as a pair against the same Project.Instance. The
 * two handlers at the end take notifications that may arrive on another thread. They route the
 * explorer work onto the thread that owns projectExplorer1 before touching it. This code keeps no
 * state of its own beyond the controller's subscription lists.
 */
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Management;
using System.Net.Http;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xml.Serialization;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.ControlsDesigner;
using IXRARIX.ProductSelection;
using IXRARIX.Project;
using IXRARIX.SharedData;
using Newtonsoft.Json;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using IXRARIX.PrintPageDesigner;
using DevComponents.DotNetBar.SuperGrid;
using System.Windows.Forms;
using IXRARIX;
namespace VisualControls
{
    /// <summary>
    /// the IXRARIX visual user interface (dotnetbar) version of the interface
    /// </summary>
    public partial class frmMain : DevComponents.DotNetBar.RibbonForm
    {
        #region Project EVENT Wire Up

        /// <summary>
        /// puts us in sync with the model
        /// </summary>
        public void WireProjectEvents()
        {
            // Subscribes this form to every notification the shared project model raises through
            // its UI controller. Project.Instance outlives the form, so every handler added here
            // must be removed in DeWireProjectEvents. Otherwise the model keeps the form reachable
            // and keeps calling handlers on controls that may already be disposed. Each call adds
            // one more subscription, so calling this twice without a DeWire in between makes every
            // handler run twice per notification.
            IXRARIX.Project.Project.Instance.UI.UIActivateDesigner += new IXRARIX.BaseDesigner.AppUIController.ActivateDesignerHandler(UI_ActivateDesigner);
            // UIHandleActiveDesignerClose is paired with a delegate type whose words run in a
            // different order, UICloseActiveDesignerHandler. The type in each new expression must
            // be the event's own declared delegate type, because C# does not convert one delegate
            // type to another, so copy type names from the controller rather than building them
            // from the event name.
            IXRARIX.Project.Project.Instance.UI.UIHandleActiveDesignerClose += new IXRARIX.BaseDesigner.AppUIController.UICloseActiveDesignerHandler(UI_UIHandleActiveDesignerClose);
            // UICondenseDesigner and the neighbouring activation events are separate
            // subscriptions. Removing or renaming one handler leaves the others attached, so each
            // event needs its own line in both lists.
            IXRARIX.Project.Project.Instance.UI.UICondenseDesigner += new IXRARIX.BaseDesigner.AppUIController.CondenseDesignerHandler(UI_UICondenseDesigner);
            // The handler's parameter list must be compatible with
            // ActivateDesignerFromDataHandler. If the controller changes that delegate's
            // signature, this line and its removal in DeWireProjectEvents both stop compiling,
            // which keeps the pair consistent.
            IXRARIX.Project.Project.Instance.UI.UIActivateDesignerFromData += new IXRARIX.BaseDesigner.AppUIController.ActivateDesignerFromDataHandler(UI_ActivateDesignerFromData);
            // Handler prefixes vary across this list: UI_, Project_, or none at all, as with
            // Project_OnDesignerPropsChanged here. When checking that a subscription has its
            // removal, match on the event name rather than the handler name.
            IXRARIX.Project.Project.Instance.UI.DesignerPropsChanged += new IXRARIX.BaseDesigner.AppUIController.DesignerPropsChangedHandler(Project_OnDesignerPropsChanged);
            IXRARIX.Project.Project.Instance.UI.UIActivateSwitchDesigner += new IXRARIX.BaseDesigner.AppUIController.ActivateSwitchDesignerHandler(UI_ActivateSwitchDesigner);
            // Panel, switch and project note designers each arrive through their own activation
            // event. A new designer kind raised by the controller reaches this form only once a
            // line for its event is added here and in DeWireProjectEvents.
            IXRARIX.Project.Project.Instance.UI.UIActivatePanelDesigner += new IXRARIX.BaseDesigner.AppUIController.ActivatePanelDesignerHandler(UI_UIActivatePanelDesigner);
            IXRARIX.Project.Project.Instance.UI.UIActivateProjectNoteDesigner += new IXRARIX.BaseDesigner.AppUIController.ActivateProjectNoteDesignerHandler(UI_ActivateProjectNoteDesigner);
            // The three status bar events use three distinct delegate types, so UpdateStatus1,
            // UpdateStatus2 and UpdateStatus3 cannot be swapped between lines. Each handler must
            // match the type named on its own line.
            IXRARIX.Project.Project.Instance.UI.UIUpdateStatus1 += new IXRARIX.BaseDesigner.AppUIController.UIStatusBar1UpdateHandler(UpdateStatus1);
            IXRARIX.Project.Project.Instance.UI.UIUpdateStatus2 += new IXRARIX.BaseDesigner.AppUIController.UIStatusBar2UpdateHandler(UpdateStatus2);
            IXRARIX.Project.Project.Instance.UI.UIUpdateStatus3 += new IXRARIX.BaseDesigner.AppUIController.UIStatusBar3UpdateHandler(UpdateStatus3);
            // UIStatusBar1Priority is a separate event from UIUpdateStatus1, with its own handler.
            // Text updates and priority changes for the first bar therefore arrive as independent
            // calls, in whatever order the controller raises them.
            IXRARIX.Project.Project.Instance.UI.UIStatusBar1Priority += new IXRARIX.BaseDesigner.AppUIController.UIStatusBar1PriorityHandler(UI_UIStatusBar1Priority);
            // The handler name Project_UISetSidePanelVisibile is used as it stands, and its
            // removal in DeWireProjectEvents names the same method. A rename must change both
            // places. Otherwise the removal builds a delegate for a different method and the old
            // subscription stays attached.
            IXRARIX.Project.Project.Instance.UI.UISetSidePanelVisibility += new IXRARIX.BaseDesigner.AppUIController.UISetSidePanelVisibilityHandler(Project_UISetSidePanelVisibile);
            IXRARIX.Project.Project.Instance.UI.UISelectSidePanel += new IXRARIX.BaseDesigner.AppUIController.UISelectSidePanelHandler(Project_UISelectSidePanel);
            // Saving and loading the selected side panel arrive as two separate events, each bound
            // to its own handler. This method only attaches them and keeps no selection state
            // itself.
            IXRARIX.Project.Project.Instance.UI.UISaveSidePanelSelected += new IXRARIX.BaseDesigner.AppUIController.UISaveSidePanelSelectedHandler(Project_UISaveSidePanelSelected);
            IXRARIX.Project.Project.Instance.UI.UILoadSidePanelSelected += new IXRARIX.BaseDesigner.AppUIController.UILoadSidePanelSelectedHandler(Project_UILoadSidePanelSelected);
            // Ribbon visibility, recalculation, tab selection and tab update each have their own
            // event. This method only attaches the handlers; it does not decide when the
            // controller raises them.
            IXRARIX.Project.Project.Instance.UI.UISetRibbonTabVisible += new IXRARIX.BaseDesigner.AppUIController.UISetRibbonTabVisibleHandler(UI_UISetRibbonTabVisible);
            IXRARIX.Project.Project.Instance.UI.UIShowBackStagePanel += new IXRARIX.BaseDesigner.AppUIController.UIShowBackStagePanelHandler(UI_UIShowBackStagePanel);
            IXRARIX.Project.Project.Instance.UI.UIRecalcRibbon += new IXRARIX.BaseDesigner.AppUIController.UIRecalcRibbonHandler(UI_ReCalcRibbon);
            IXRARIX.Project.Project.Instance.UI.UISelectRibbonTab += new IXRARIX.BaseDesigner.AppUIController.UISelectRibbonTabHandler(Project_UISelectRibbonTab);
            IXRARIX.Project.Project.Instance.UI.UIUpdateRibbonTab += new IXRARIX.BaseDesigner.AppUIController.UIUpdateRibbonTabHandler(UI_UIUpdateRibbonTab);
            // UIHandleError and UIHandleSilentError use different delegate types (UIErrorHandler
            // and UISilentErrorLogHandler) and different handlers. Through this wiring, a report
            // raised on one event never reaches the other event's handler.
            IXRARIX.Project.Project.Instance.UI.UIHandleError += new IXRARIX.BaseDesigner.AppUIController.UIErrorHandler(UI_HandleError);
            IXRARIX.Project.Project.Instance.UI.UIHandleSilentError += new IXRARIX.BaseDesigner.AppUIController.UISilentErrorLogHandler(UI_HandleSilentErrorLog);
            // Two logging events feed two handlers, UI_AddLogEntry and UI_AddAppCenterLogEntry.
            // Each is attached once per WireProjectEvents call, so a doubled wire-up would write
            // every entry twice.
            IXRARIX.Project.Project.Instance.UI.UIAddLogEntry += new IXRARIX.BaseDesigner.AppUIController.UIAddLogEntryHandler(UI_AddLogEntry);
            IXRARIX.Project.Project.Instance.UI.UIAppCenterAddLogEntry += new IXRARIX.BaseDesigner.AppUIController.UIAppCenterAddLogEntryHandler(UI_AddAppCenterLogEntry);
            IXRARIX.Project.Project.Instance.UI.UIShowToastNote += new IXRARIX.BaseDesigner.AppUIController.UIShowToastNoteHandler(UI_UIShowToastNote);
            // ShowUIBusy and UI_UIShowUIProgressBar are attached independently, so busy state and
            // progress bar updates reach the form as separate calls.
            IXRARIX.Project.Project.Instance.UI.UIShowUIBusy += new IXRARIX.BaseDesigner.AppUIController.UIShowUIBusyHandler(ShowUIBusy);
            IXRARIX.Project.Project.Instance.UI.UIShowUIProgressBar += new IXRARIX.BaseDesigner.AppUIController.UIShowUIProgressBarHandler(UI_UIShowUIProgressBar);
            IXRARIX.Project.Project.Instance.UI.UISetCopyPaste += new IXRARIX.BaseDesigner.AppUIController.UISetCopyPasteHandler(UI_UISetCopyPaste);
            IXRARIX.Project.Project.Instance.UI.UISetUndo += new IXRARIX.BaseDesigner.AppUIController.UISetUndoHandler(UI_UISetUndo);
            // Two events change the dirty state. UISetIsDirty goes to UI_SetDirtyFlag, and
            // UIMarkAsIsDirty goes to UI_SetDirtyFlagTrue, so both subscriptions must be in place
            // for either route to reach the form.
            IXRARIX.Project.Project.Instance.UI.UISetIsDirty += new IXRARIX.BaseDesigner.AppUIController.UISetIsDirtyHandler(UI_SetDirtyFlag);
            IXRARIX.Project.Project.Instance.UI.UIMarkAsIsDirty += new IXRARIX.BaseDesigner.AppUIController.UIMarkAsIsDirtyHandler(UI_SetDirtyFlagTrue);
            // RefreshProjectExplorer and CreateLinkedPrintPages go to the two handlers defined at
            // the end of this file. Those handlers check InvokeRequired and move the explorer work
            // onto the thread that owns projectExplorer1.
            IXRARIX.Project.Project.Instance.UI.RefreshProjectExplorer += new IXRARIX.BaseDesigner.AppUIController.RefreshProjectExplorerHandler(UI_RefreshProjectExplorer);
            IXRARIX.Project.Project.Instance.UI.CreateLinkedPrintPages += new IXRARIX.BaseDesigner.AppUIController.CreateLinkedPrintPagesHandler(UI_CreateLinkedPrintPages);
            IXRARIX.Project.Project.Instance.UI.RenameDesignerData += new IXRARIX.BaseDesigner.AppUIController.RenameDesignerDataHandler(UI_RenameDesignerData);
            IXRARIX.Project.Project.Instance.UI.UIHandleKeyDownEvent += new IXRARIX.BaseDesigner.AppUIController.UIHandleKeyDownEventHandler(UI_UIHandleKeyDownEvent);
            IXRARIX.Project.Project.Instance.UI.UIUpdateProjectProperties += new IXRARIX.BaseDesigner.AppUIController.UIUpdateProjectPropertiesHandler(UI_UpdateProjectProperties);
            // Room label, NPS and room fill visibility updates are three events with three
            // handlers, each attached once.
            IXRARIX.Project.Project.Instance.UI.UIUpdateRoomLabelsVisibility += new IXRARIX.BaseDesigner.AppUIController.UIUpdateRoomLabelsVisibilityHandler(UI_UpdateRoomLabelsVisibility);
            IXRARIX.Project.Project.Instance.UI.UIUpdateNPSVisibility += new IXRARIX.BaseDesigner.AppUIController.UIUpdateNPSVisibilityHandler(UI_UpdateNPSVisibility);
            IXRARIX.Project.Project.Instance.UI.UIUpdateRoomFillByAssignment += new IXRARIX.BaseDesigner.AppUIController.UIUpdateRoomFillByAssignmentHandler(UI_UpdateRoomFillsByAssignment);
            IXRARIX.Project.Project.Instance.UI.UIUpdateViewManagerPanel += new IXRARIX.BaseDesigner.AppUIController.UIUpdateViewManagerPanelHandler(UI_UpdateViewManagerPanel);
            IXRARIX.Project.Project.Instance.UI.UISaveSettings += new IXRARIX.BaseDesigner.AppUIController.UISaveSettingsHandler(UI_UISaveSettings);
            // Several events here are named as lookups, such as UIFindPageItemBlockInstance,
            // UIFindRiserIDForEnt and UIFindRiserPageItem. When a value-returning delegate has
            // several handlers, invoking it returns only the last handler's result. A doubled
            // subscription from this form would therefore run the lookup twice but hand back only
            // one answer.
            IXRARIX.Project.Project.Instance.UI.UIFindPageItemBlockInstance += new IXRARIX.BaseDesigner.AppUIController.UIFindPageItemBlockInstanceHandler(UI_FindPageItemBlockInstance);
            IXRARIX.Project.Project.Instance.UI.UISaveBlank += new IXRARIX.BaseDesigner.AppUIController.UISaveBlankHandler(UI_SaveBlank);
            IXRARIX.Project.Project.Instance.UI.UIClearAllLayoutUndoHistory += new IXRARIX.BaseDesigner.AppUIController.UIClearAllLayoutUndoHistoryHandler(UI_ClearAllLayoutUndoHistory);
            IXRARIX.Project.Project.Instance.UI.UIDeleteConnections += new IXRARIX.BaseDesigner.AppUIController.UIDeleteConnectionsHandler(UI_DeleteConnections);
            IXRARIX.Project.Project.Instance.UI.RemoveSelectedPageItems += new IXRARIX.BaseDesigner.AppUIController.RemoveSelectedPageItemsHandler(UI_RemoveSelectedPageItems);
            IXRARIX.Project.Project.Instance.UI.AfterRisersRegenerated += new IXRARIX.BaseDesigner.AppUIController.AfterRisersRegeneratedHandler(UI_AfterRisersRegenerated);
            IXRARIX.Project.Project.Instance.UI.UIFindRiserIDForEnt += new IXRARIX.BaseDesigner.AppUIController.UIFindRiserIDForEntHandler(UI_FindRiserIDForEnt);
            IXRARIX.Project.Project.Instance.UI.CopyPasteFromOtherProject += new IXRARIX.BaseDesigner.AppUIController.CopyPasteFromOtherProjectHandler(UI_CopyPasteFromOtherProject);
            IXRARIX.Project.Project.Instance.UI.SavePrintPageCopyPasteData += new IXRARIX.BaseDesigner.AppUIController.SavePrintPageCopyPasteDataHandler(UI_SavePrintPageCopyPasteData);
            IXRARIX.Project.Project.Instance.UI.UIUpdateRisersForRoomRenamed += new IXRARIX.BaseDesigner.AppUIController.UIUpdateRisersForRoomRenamedHandler(UI_UpdateRisersForRoomRenamed);
            IXRARIX.Project.Project.Instance.UI.UIFindRiserPageItem += new IXRARIX.BaseDesigner.AppUIController.UIFindRiserPageItemHandler(UI_FindRiserPageItem);
            // UIFindAndSelect uses the delegate type UIFindAndSelectEntity, which lacks the
            // Handler suffix the other types carry, and it is handled by UI_ZoomToEntity. Its
            // removal sits at a different place in the DeWireProjectEvents list, so pair entries
            // by event name.
            IXRARIX.Project.Project.Instance.UI.UIFindAndSelect += new IXRARIX.BaseDesigner.AppUIController.UIFindAndSelectEntity(UI_ZoomToEntity);
            IXRARIX.Project.Project.Instance.UI.UIDebugPrintSmartRoomData += new IXRARIX.BaseDesigner.AppUIController.UIDebugPrintSmartRoomDataHandler(UI_DebugPrintSmartRoomData);
            IXRARIX.Project.Project.Instance.UI.UISavePrompt += new IXRARIX.BaseDesigner.AppUIController.UISavePromptHandler(UI_SavePrompt);
            IXRARIX.Project.Project.Instance.UI.UIShowRiserSettingsDialog += new IXRARIX.BaseDesigner.AppUIController.UIShowRiserSettingsDialogHandler(UI_ShowRiserSettingsDialog);
            // The two add events each have their own delegate type and handler. Removal goes
            // through UIRemoveResultsTab, whose differently named type is UIResultsTabHandler, so
            // the three are separate subscriptions.
            IXRARIX.Project.Project.Instance.UI.UIAddProductSwapResultsTab += new IXRARIX.BaseDesigner.AppUIController.UIAddProductSwapResultsTabHandler(AddProductSwapResultsTab);
            IXRARIX.Project.Project.Instance.UI.UIAddPanelGenResultsTab += new IXRARIX.BaseDesigner.AppUIController.UIAddPanelGenResultsTabHandler(AddPanelGenResultsTab);
            IXRARIX.Project.Project.Instance.UI.UIRemoveResultsTab += new IXRARIX.BaseDesigner.AppUIController.UIResultsTabHandler(RemoveResultsTab);
            IXRARIX.Project.Project.Instance.UI.UIResyncSymbolGroupInstance += new IXRARIX.BaseDesigner.AppUIController.UIResyncSymbolGroupInstanceHandler(ResyncSymbolGroupInstance);
            IXRARIX.Project.Project.Instance.UI.UIReloadLayoutRibbonbar += new IXRARIX.BaseDesigner.AppUIController.UIReloadLayoutRibbonbarHandler(ReloadLayoutRibbonbar);
            IXRARIX.Project.Project.Instance.UI.UIGetLinkedPrintPage += new IXRARIX.BaseDesigner.AppUIController.GetLinkedPrintPageHandler(GetLinkedPrintPage);
            IXRARIX.Project.Project.Instance.UI.UIDeleteLinkedPrintPages += new IXRARIX.BaseDesigner.AppUIController.DeleteLinkedPrintPagesHandler(DeleteLinkedPrintPages);
            IXRARIX.Project.Project.Instance.UI.UIGetMainLayoutDesigner += new IXRARIX.BaseDesigner.AppUIController.GetMainLayoutDesignerHandler(GetMainLayoutDesigner);
            IXRARIX.Project.Project.Instance.UI.UICheckSubmittalCreateButtonEnabled += new IXRARIX.BaseDesigner.AppUIController.UICheckSubmittalCreateButtonEnabledHandler(CheckSubmittalCreateButtonEnabled);
            // Viewport background layer sync and the forced viewport layer sync are two separate
            // events. SyncViewportBackgroundLayers is attached here and UIForceViewportLayersSync
            // further down, each with its own handler.
            IXRARIX.Project.Project.Instance.UI.UISyncViewportBackgroundLayers += new IXRARIX.BaseDesigner.AppUIController.UISyncViewportBackgroundLayersHandler(SyncViewportBackgroundLayers);
            IXRARIX.Project.Project.Instance.UI.UIUpdateRevisionLayers += new IXRARIX.BaseDesigner.AppUIController.UIUpdateRevisionLayersHandler(UI_UpdateRevisionLayers);
            // Tabs for deleted entities and for a deleted product come through two events with two
            // handlers. Each case reaches the form only while its own subscription is in place.
            IXRARIX.Project.Project.Instance.UI.UIRemoveTabsForDeletedEntities += new IXRARIX.BaseDesigner.AppUIController.UIRemoveTabsForDeletedEntitiesHandler(RemoveTabsForDeletedEntities);
            IXRARIX.Project.Project.Instance.UI.UIRemoveTabsForDeletedProduct += new IXRARIX.BaseDesigner.AppUIController.UIRemoveTabsForDeletedProductHandler(RemoveTabsForDeletedProduct);
            // The handler has the same name as the event. Inside frmMain, the bare name in the
            // constructor call resolves to this form's own method, while the name after
            // Instance.UI is the controller's event, so this line does not subscribe the event to
            // itself.
            IXRARIX.Project.Project.Instance.UI.UIForceViewportLayersSync += new IXRARIX.BaseDesigner.AppUIController.UIForceViewportLayersSyncHandler(UIForceViewportLayersSync);

            // Subscriptions added after the main block still need a matching removal in
            // DeWireProjectEvents.
            IXRARIX.Project.Project.Instance.UI.UIFindDCHUBSchedule += new IXRARIX.BaseDesigner.AppUIController.UIFindDCHUBScheduleHandler(UIFindDCHUBSchedule);

            // The delegate binds GetInstallStatus to this form instance. A second frmMain that
            // also calls WireProjectEvents adds its own handler alongside this one rather than
            // replacing it.
            IXRARIX.Project.Project.Instance.UI.UIGetInstallStatus += new IXRARIX.BaseDesigner.AppUIController.UIGetInstallStatusHandler(GetInstallStatus);

            // GetHiddenLayersPerDrawingForCloud is attached once, and its removal is among the
            // separately added entries at the end of DeWireProjectEvents.
            IXRARIX.Project.Project.Instance.UI.UIGetHiddenLayersPerDrawingForCloud += new IXRARIX.BaseDesigner.AppUIController.UIGetHiddenLayersPerDrawingForCloudHandler(GetHiddenLayersPerDrawingForCloud);

            // The wiring itself does no thread marshalling, so RefreshLayoutDesigner runs on
            // whichever thread raises UIRefreshLayoutDesigner. The two handlers at the end of this
            // file check InvokeRequired themselves.
            IXRARIX.Project.Project.Instance.UI.UIRefreshLayoutDesigner += new IXRARIX.BaseDesigner.AppUIController.UIRefreshLayoutDesignerHandler(RefreshLayoutDesigner);
        }

        /// <summary>
        /// release observer
        /// </summary>
        public void DeWireProjectEvents()
        {
            // Mirrors WireProjectEvents one for one. Removing with a newly created delegate works
            // because delegates compare equal when they share the same target instance and method.
            // A list entry that is added there but missing here is never released. Each -= removes
            // one matching subscription, and an event with no matching handler is left unchanged.
            // The order of removal does not matter, so this list need not follow the order of the
            // wire-up list.
            IXRARIX.Project.Project.Instance.UI.UIActivateDesigner -= new IXRARIX.BaseDesigner.AppUIController.ActivateDesignerHandler(UI_ActivateDesigner);
            // Every statement reads Project.Instance.UI afresh. These removals therefore reach the
            // subscriptions only if that is still the controller object WireProjectEvents attached
            // to. If Instance now returns a different project, the earlier controller keeps this
            // form's handlers.
            IXRARIX.Project.Project.Instance.UI.UIHandleActiveDesignerClose -= new IXRARIX.BaseDesigner.AppUIController.UICloseActiveDesignerHandler(UI_UIHandleActiveDesignerClose);
            // Subscriptions are counted per call. For example, after WireProjectEvents has run
            // twice, one call here leaves one UI_UICondenseDesigner subscription (2 minus 1), so a
            // second DeWireProjectEvents call is needed to clear it.
            IXRARIX.Project.Project.Instance.UI.UICondenseDesigner -= new IXRARIX.BaseDesigner.AppUIController.CondenseDesignerHandler(UI_UICondenseDesigner);
            IXRARIX.Project.Project.Instance.UI.UIActivateDesignerFromData -= new IXRARIX.BaseDesigner.AppUIController.ActivateDesignerFromDataHandler(UI_ActivateDesignerFromData);
            // The delegate must be built from the same method named at wire-up. A delegate for a
            // differently named method compares unequal and removes nothing.
            IXRARIX.Project.Project.Instance.UI.DesignerPropsChanged -= new IXRARIX.BaseDesigner.AppUIController.DesignerPropsChangedHandler(Project_OnDesignerPropsChanged);
            IXRARIX.Project.Project.Instance.UI.UIActivateSwitchDesigner -= new IXRARIX.BaseDesigner.AppUIController.ActivateSwitchDesignerHandler(UI_ActivateSwitchDesigner);
            IXRARIX.Project.Project.Instance.UI.UIActivatePanelDesigner -= new IXRARIX.BaseDesigner.AppUIController.ActivatePanelDesignerHandler(UI_UIActivatePanelDesigner);
            IXRARIX.Project.Project.Instance.UI.UIActivateProjectNoteDesigner -= new IXRARIX.BaseDesigner.AppUIController.ActivateProjectNoteDesignerHandler(UI_ActivateProjectNoteDesigner);
            // Each status bar handler is removed using the same delegate type that added it. The
            // three types differ, so these lines are not interchangeable.
            IXRARIX.Project.Project.Instance.UI.UIUpdateStatus1 -= new IXRARIX.BaseDesigner.AppUIController.UIStatusBar1UpdateHandler(UpdateStatus1);
            IXRARIX.Project.Project.Instance.UI.UIUpdateStatus2 -= new IXRARIX.BaseDesigner.AppUIController.UIStatusBar2UpdateHandler(UpdateStatus2);
            IXRARIX.Project.Project.Instance.UI.UIUpdateStatus3 -= new IXRARIX.BaseDesigner.AppUIController.UIStatusBar3UpdateHandler(UpdateStatus3);
            IXRARIX.Project.Project.Instance.UI.UIStatusBar1Priority -= new IXRARIX.BaseDesigner.AppUIController.UIStatusBar1PriorityHandler(UI_UIStatusBar1Priority);
            // This uses the same spelling, Project_UISetSidePanelVisibile, as at wire-up, and both
            // places have to change together.
            IXRARIX.Project.Project.Instance.UI.UISetSidePanelVisibility -= new IXRARIX.BaseDesigner.AppUIController.UISetSidePanelVisibilityHandler(Project_UISetSidePanelVisibile);
            IXRARIX.Project.Project.Instance.UI.UISelectSidePanel -= new IXRARIX.BaseDesigner.AppUIController.UISelectSidePanelHandler(Project_UISelectSidePanel);
            IXRARIX.Project.Project.Instance.UI.UISaveSidePanelSelected -= new IXRARIX.BaseDesigner.AppUIController.UISaveSidePanelSelectedHandler(Project_UISaveSidePanelSelected);
            IXRARIX.Project.Project.Instance.UI.UILoadSidePanelSelected -= new IXRARIX.BaseDesigner.AppUIController.UILoadSidePanelSelectedHandler(Project_UILoadSidePanelSelected);
            IXRARIX.Project.Project.Instance.UI.UISetRibbonTabVisible -= new IXRARIX.BaseDesigner.AppUIController.UISetRibbonTabVisibleHandler(UI_UISetRibbonTabVisible);
            IXRARIX.Project.Project.Instance.UI.UIShowBackStagePanel -= new IXRARIX.BaseDesigner.AppUIController.UIShowBackStagePanelHandler(UI_UIShowBackStagePanel);
            IXRARIX.Project.Project.Instance.UI.UIRecalcRibbon -= new IXRARIX.BaseDesigner.AppUIController.UIRecalcRibbonHandler(UI_ReCalcRibbon);
            IXRARIX.Project.Project.Instance.UI.UISelectRibbonTab -= new IXRARIX.BaseDesigner.AppUIController.UISelectRibbonTabHandler(Project_UISelectRibbonTab);
            IXRARIX.Project.Project.Instance.UI.UIUpdateRibbonTab -= new IXRARIX.BaseDesigner.AppUIController.UIUpdateRibbonTabHandler(UI_UIUpdateRibbonTab);
            // Once these two lines run, errors the model reports no longer reach this form through
            // UI_HandleError or UI_HandleSilentErrorLog.
            IXRARIX.Project.Project.Instance.UI.UIHandleError -= new IXRARIX.BaseDesigner.AppUIController.UIErrorHandler(UI_HandleError);
            IXRARIX.Project.Project.Instance.UI.UIHandleSilentError -= new IXRARIX.BaseDesigner.AppUIController.UISilentErrorLogHandler(UI_HandleSilentErrorLog);
            IXRARIX.Project.Project.Instance.UI.UIAddLogEntry -= new IXRARIX.BaseDesigner.AppUIController.UIAddLogEntryHandler(UI_AddLogEntry);
            IXRARIX.Project.Project.Instance.UI.UIAppCenterAddLogEntry -= new IXRARIX.BaseDesigner.AppUIController.UIAppCenterAddLogEntryHandler(UI_AddAppCenterLogEntry);
            IXRARIX.Project.Project.Instance.UI.UIShowToastNote -= new IXRARIX.BaseDesigner.AppUIController.UIShowToastNoteHandler(UI_UIShowToastNote);
            IXRARIX.Project.Project.Instance.UI.UIShowUIBusy -= new IXRARIX.BaseDesigner.AppUIController.UIShowUIBusyHandler(ShowUIBusy);
            IXRARIX.Project.Project.Instance.UI.UIShowUIProgressBar -= new IXRARIX.BaseDesigner.AppUIController.UIShowUIProgressBarHandler(UI_UIShowUIProgressBar);
            IXRARIX.Project.Project.Instance.UI.UISetCopyPaste -= new IXRARIX.BaseDesigner.AppUIController.UISetCopyPasteHandler(UI_UISetCopyPaste); ;
            IXRARIX.Project.Project.Instance.UI.UISetUndo -= new IXRARIX.BaseDesigner.AppUIController.UISetUndoHandler(UI_UISetUndo);
            // Both dirty flag routes are released here, matching the two handlers attached in
            // WireProjectEvents.
            IXRARIX.Project.Project.Instance.UI.UISetIsDirty -= new IXRARIX.BaseDesigner.AppUIController.UISetIsDirtyHandler(UI_SetDirtyFlag);
            IXRARIX.Project.Project.Instance.UI.UIMarkAsIsDirty -= new IXRARIX.BaseDesigner.AppUIController.UIMarkAsIsDirtyHandler(UI_SetDirtyFlagTrue);
            // After this removal and the next one, the controller no longer calls the two explorer
            // handlers at the end of this file. Their Invoke calls on projectExplorer1 are then no
            // longer reached through these events.
            IXRARIX.Project.Project.Instance.UI.RefreshProjectExplorer -= new IXRARIX.BaseDesigner.AppUIController.RefreshProjectExplorerHandler(UI_RefreshProjectExplorer);
            IXRARIX.Project.Project.Instance.UI.CreateLinkedPrintPages -= new IXRARIX.BaseDesigner.AppUIController.CreateLinkedPrintPagesHandler(UI_CreateLinkedPrintPages);
            IXRARIX.Project.Project.Instance.UI.RenameDesignerData -= new IXRARIX.BaseDesigner.AppUIController.RenameDesignerDataHandler(UI_RenameDesignerData);
            IXRARIX.Project.Project.Instance.UI.UIHandleKeyDownEvent -= new IXRARIX.BaseDesigner.AppUIController.UIHandleKeyDownEventHandler(UI_UIHandleKeyDownEvent);
            IXRARIX.Project.Project.Instance.UI.UIUpdateProjectProperties -= new IXRARIX.BaseDesigner.AppUIController.UIUpdateProjectPropertiesHandler(UI_UpdateProjectProperties); ;
            IXRARIX.Project.Project.Instance.UI.UIUpdateRoomLabelsVisibility -= new IXRARIX.BaseDesigner.AppUIController.UIUpdateRoomLabelsVisibilityHandler(UI_UpdateRoomLabelsVisibility);
            IXRARIX.Project.Project.Instance.UI.UIUpdateNPSVisibility -= new IXRARIX.BaseDesigner.AppUIController.UIUpdateNPSVisibilityHandler(UI_UpdateNPSVisibility);
            IXRARIX.Project.Project.Instance.UI.UIUpdateRoomFillByAssignment -= new IXRARIX.BaseDesigner.AppUIController.UIUpdateRoomFillByAssignmentHandler(UI_UpdateRoomFillsByAssignment);
            IXRARIX.Project.Project.Instance.UI.UIUpdateViewManagerPanel -= new IXRARIX.BaseDesigner.AppUIController.UIUpdateViewManagerPanelHandler(UI_UpdateViewManagerPanel);
            IXRARIX.Project.Project.Instance.UI.UISaveSettings -= new IXRARIX.BaseDesigner.AppUIController.UISaveSettingsHandler(UI_UISaveSettings);
            IXRARIX.Project.Project.Instance.UI.UIFindPageItemBlockInstance -= new IXRARIX.BaseDesigner.AppUIController.UIFindPageItemBlockInstanceHandler(UI_FindPageItemBlockInstance);
            IXRARIX.Project.Project.Instance.UI.UISaveBlank -= new IXRARIX.BaseDesigner.AppUIController.UISaveBlankHandler(UI_SaveBlank);
            IXRARIX.Project.Project.Instance.UI.UIClearAllLayoutUndoHistory -= new IXRARIX.BaseDesigner.AppUIController.UIClearAllLayoutUndoHistoryHandler(UI_ClearAllLayoutUndoHistory);
            IXRARIX.Project.Project.Instance.UI.UIDeleteConnections -= new IXRARIX.BaseDesigner.AppUIController.UIDeleteConnectionsHandler(UI_DeleteConnections);
            IXRARIX.Project.Project.Instance.UI.RemoveSelectedPageItems -= new IXRARIX.BaseDesigner.AppUIController.RemoveSelectedPageItemsHandler(UI_RemoveSelectedPageItems);
            IXRARIX.Project.Project.Instance.UI.AfterRisersRegenerated -= new IXRARIX.BaseDesigner.AppUIController.AfterRisersRegeneratedHandler(UI_AfterRisersRegenerated);
            IXRARIX.Project.Project.Instance.UI.UIFindRiserIDForEnt -= new IXRARIX.BaseDesigner.AppUIController.UIFindRiserIDForEntHandler(UI_FindRiserIDForEnt);
            // This removal comes before CopyPasteFromOtherProject here, while its addition follows
            // UIFindRiserPageItem in WireProjectEvents. Both lists hold the same entries, so check
            // them by event name rather than by position.
            IXRARIX.Project.Project.Instance.UI.UIFindAndSelect -= new IXRARIX.BaseDesigner.AppUIController.UIFindAndSelectEntity(UI_ZoomToEntity);
            IXRARIX.Project.Project.Instance.UI.CopyPasteFromOtherProject -= new IXRARIX.BaseDesigner.AppUIController.CopyPasteFromOtherProjectHandler(UI_CopyPasteFromOtherProject);
            IXRARIX.Project.Project.Instance.UI.SavePrintPageCopyPasteData -= new IXRARIX.BaseDesigner.AppUIController.SavePrintPageCopyPasteDataHandler(UI_SavePrintPageCopyPasteData);
            IXRARIX.Project.Project.Instance.UI.UIUpdateRisersForRoomRenamed -= new IXRARIX.BaseDesigner.AppUIController.UIUpdateRisersForRoomRenamedHandler(UI_UpdateRisersForRoomRenamed);
            IXRARIX.Project.Project.Instance.UI.UIFindRiserPageItem -= new IXRARIX.BaseDesigner.AppUIController.UIFindRiserPageItemHandler(UI_FindRiserPageItem);
            IXRARIX.Project.Project.Instance.UI.UIDebugPrintSmartRoomData -= new IXRARIX.BaseDesigner.AppUIController.UIDebugPrintSmartRoomDataHandler(UI_DebugPrintSmartRoomData);
            IXRARIX.Project.Project.Instance.UI.UISavePrompt -= new IXRARIX.BaseDesigner.AppUIController.UISavePromptHandler(UI_SavePrompt);
            IXRARIX.Project.Project.Instance.UI.UIShowRiserSettingsDialog -= new IXRARIX.BaseDesigner.AppUIController.UIShowRiserSettingsDialogHandler(UI_ShowRiserSettingsDialog);
            // The two add-tab events and the shared UIRemoveResultsTab event are each released on
            // their own line. They use the same three delegate types as in WireProjectEvents.
            IXRARIX.Project.Project.Instance.UI.UIAddProductSwapResultsTab -= new IXRARIX.BaseDesigner.AppUIController.UIAddProductSwapResultsTabHandler(AddProductSwapResultsTab);
            IXRARIX.Project.Project.Instance.UI.UIAddPanelGenResultsTab -= new IXRARIX.BaseDesigner.AppUIController.UIAddPanelGenResultsTabHandler(AddPanelGenResultsTab);
            IXRARIX.Project.Project.Instance.UI.UIRemoveResultsTab -= new IXRARIX.BaseDesigner.AppUIController.UIResultsTabHandler(RemoveResultsTab); ;
            IXRARIX.Project.Project.Instance.UI.UIResyncSymbolGroupInstance -= new IXRARIX.BaseDesigner.AppUIController.UIResyncSymbolGroupInstanceHandler(ResyncSymbolGroupInstance);
            IXRARIX.Project.Project.Instance.UI.UIReloadLayoutRibbonbar -= new IXRARIX.BaseDesigner.AppUIController.UIReloadLayoutRibbonbarHandler(ReloadLayoutRibbonbar);
            IXRARIX.Project.Project.Instance.UI.UIGetLinkedPrintPage -= new IXRARIX.BaseDesigner.AppUIController.GetLinkedPrintPageHandler(GetLinkedPrintPage);
            IXRARIX.Project.Project.Instance.UI.UIDeleteLinkedPrintPages -= new IXRARIX.BaseDesigner.AppUIController.DeleteLinkedPrintPagesHandler(DeleteLinkedPrintPages);
            IXRARIX.Project.Project.Instance.UI.UIGetMainLayoutDesigner -= new IXRARIX.BaseDesigner.AppUIController.GetMainLayoutDesignerHandler(GetMainLayoutDesigner);
            IXRARIX.Project.Project.Instance.UI.UICheckSubmittalCreateButtonEnabled -= new IXRARIX.BaseDesigner.AppUIController.UICheckSubmittalCreateButtonEnabledHandler(CheckSubmittalCreateButtonEnabled);
            IXRARIX.Project.Project.Instance.UI.UISyncViewportBackgroundLayers -= new IXRARIX.BaseDesigner.AppUIController.UISyncViewportBackgroundLayersHandler(SyncViewportBackgroundLayers);
            IXRARIX.Project.Project.Instance.UI.UIUpdateRevisionLayers -= new IXRARIX.BaseDesigner.AppUIController.UIUpdateRevisionLayersHandler(UI_UpdateRevisionLayers);
            IXRARIX.Project.Project.Instance.UI.UIRemoveTabsForDeletedEntities -= new IXRARIX.BaseDesigner.AppUIController.UIRemoveTabsForDeletedEntitiesHandler(RemoveTabsForDeletedEntities);
            IXRARIX.Project.Project.Instance.UI.UIRemoveTabsForDeletedProduct -= new IXRARIX.BaseDesigner.AppUIController.UIRemoveTabsForDeletedProductHandler(RemoveTabsForDeletedProduct);
            // As at wire-up, the bare name UIForceViewportLayersSync inside the constructor call
            // is the form's method. This line removes that method from the controller's event of
            // the same name.
            IXRARIX.Project.Project.Instance.UI.UIForceViewportLayersSync -= new IXRARIX.BaseDesigner.AppUIController.UIForceViewportLayersSyncHandler(UIForceViewportLayersSync);

            // Matches the separately added subscriptions at the end of WireProjectEvents; keep the
            // two lists in step when adding more.
            IXRARIX.Project.Project.Instance.UI.UIFindDCHUBSchedule -= new IXRARIX.BaseDesigner.AppUIController.UIFindDCHUBScheduleHandler(UIFindDCHUBSchedule);

            // The delegate's target is this form, so only this instance's GetInstallStatus
            // subscription is removed. A handler attached by another frmMain instance has a
            // different target and stays in place.
            IXRARIX.Project.Project.Instance.UI.UIGetInstallStatus -= new IXRARIX.BaseDesigner.AppUIController.UIGetInstallStatusHandler(GetInstallStatus);

            IXRARIX.Project.Project.Instance.UI.UIGetHiddenLayersPerDrawingForCloud -= new IXRARIX.BaseDesigner.AppUIController.UIGetHiddenLayersPerDrawingForCloudHandler(GetHiddenLayersPerDrawingForCloud);

            // RefreshLayoutDesigner is the final removal and matches the final addition in
            // WireProjectEvents.
            IXRARIX.Project.Project.Instance.UI.UIRefreshLayoutDesigner -= new IXRARIX.BaseDesigner.AppUIController.UIRefreshLayoutDesignerHandler(RefreshLayoutDesigner);
        }
        #region Project Wire Up Methods

        /// <summary>
        /// Rebuilds the project explorer tree when the model reports a change. The model may raise
        /// this from a worker thread, so the call is routed to the thread that owns the explorer
        /// control.
        /// </summary>
        private void UI_RefreshProjectExplorer()
        {
            // InvokeRequired is true only when the caller is on a different thread from the one
            // that created the control. Touching the control directly from another thread is not
            // supported by Windows Forms.
            if (projectExplorer1.InvokeRequired)
            {
                // Invoke is synchronous, so the worker waits until the UI thread has run
                // RefreshNodes. If the UI thread is itself blocked waiting on that worker, both
                // threads stop.
                projectExplorer1.Invoke(new MethodInvoker(() => {
                    // If RefreshNodes throws, Control.Invoke rethrows the exception on the calling
                    // thread. The failure then surfaces to whoever raised RefreshProjectExplorer,
                    // and the return below is not reached.
                    projectExplorer1.RefreshNodes();
                }));

                // On this path the method returns straight after the marshalled refresh.
                // OrganizeTabs is reached only when the method was entered on the UI thread.
                return;
            }
            // InvokeRequired also reports false when neither projectExplorer1 nor any parent has a
            // window handle yet. Before the handle exists, this direct path is taken even when the
            // call comes from another thread.
            projectExplorer1.RefreshNodes();

            // Tab organisation runs after the nodes are rebuilt, so it sees the updated tree. The
            // false argument is passed as it stands.
            OrganizeTabs(false);
        }

        /// <summary>
        /// Generates linked print pages through the project explorer, on the explorer's own thread.
        /// After that it updates the tab captions, which can depend on the pages just produced.
        /// </summary>
        private void UI_CreateLinkedPrintPages()
        {
            // Same thread check as in UI_RefreshProjectExplorer: generation touches explorer
            // controls, so it must run on the thread that created them.
            if (projectExplorer1.InvokeRequired)
            {
                // Because Invoke blocks until the delegate finishes, generation is complete on
                // both paths before execution reaches RefreshTabsText. The same deadlock risk
                // applies if the UI thread is waiting on this caller.
                projectExplorer1.Invoke(new MethodInvoker(() =>
                {
                    // The argument is null on both paths, so both give the same result whichever
                    // thread raised the notification.
                    projectExplorer1.GenerateLinkedPrintPages(null);
                }));
            }
            else
            {
                // If generation throws on this path, the exception leaves the method before
                // RefreshTabsText runs. On the marshalled path, Invoke rethrows it on the caller
                // with the same effect.
                projectExplorer1.GenerateLinkedPrintPages(null);
            }

            // Unlike UI_RefreshProjectExplorer, there is no early return here, so this line runs
            // after both the marshalled and the direct path. It runs on the thread that called the
            // method.
            RefreshTabsText();
        }
        #endregion

        #endregion
    }
}
