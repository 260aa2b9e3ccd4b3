
/*
 * Keeps the main form subscribed to each request raised by a designer exactly once, and lets it
 * drop those subscriptions again. WireMDIChildEvents first calls DeWireMDIChildEvents on the same
 * designer. It then adds handlers to the designer's own command event and to about eighty events
 * on its UI controller, so requests raised by the designer run methods of this form.
 * DeWireMDIChildEvents removes the same set, one matching removal per subscription. The
 * subscriptions are stored on the designer object, so wiring one designer never unwires another.
 * UI_UIAddPrintPage shows the usual handler shape: it forwards the request to the project
 * explorer.
 */
namespace VisualControls
{
	#region USING DIRECTIVES

	using System.Windows.Forms;
	using System.ServiceModel;

	using DevComponents.DotNetBar;

	using Message = System.Windows.Forms.Message;
	using IXRARIX.BaseDesigner;
	using IXRARIX.Project;
	using IXRARIX.OpenGLDesigner;
	using IXRARIX.ControlsDesigner;
	using Panel = System.Windows.Forms.Panel;
	using System.Reflection.Emit;
	using System.Linq.Expressions;
	using Newtonsoft.Json.Linq;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Serialization;
	using System.Collections.Concurrent;
	using LANVATIA.Cloud;
	#endregion

	public partial class frmMain : RibbonForm
	{

		#region WireMDIChildEvents
		/// <summary>
		/// Subscribes this form to the command event of the active designer and to the UI requests
		/// raised through its UI controller. That covers designer activation, status bar, ribbon,
		/// side panels, logging, print pages, risers, results tabs and layers. Any event added here
		/// needs a matching removal in DeWireMDIChildEvents.
		/// </summary>
		public void WireMDIChildEvents( BaseDesigner ActiveDesigner, bool isFirstFormLoad = false )
		{
			// A null designer has nothing to subscribe to. The designer held in
			// Project.Instance.PreviousDesigner is also skipped here, so its event wiring is left
			// as it is.
			if ( ActiveDesigner == null || ActiveDesigner == Project.Instance.PreviousDesigner )
				return;

			// Removing first keeps each handler subscribed at most once. Without it, wiring the
			// same designer twice would run every handler twice per event, for example adding two
			// print pages for one request. Removing a handler that was never added does nothing,
			// so this is harmless on a designer that has never been wired.
			this.DeWireMDIChildEvents( ActiveDesigner, false );

			// This event is raised by the designer itself, not by its UI controller. It routes
			// project commands into this form's ExecuteCommand.
			ActiveDesigner.ExecuteThisProjectCommand += new BaseDesigner.ExecuteProjectCommandHandler( this.ExecuteCommand );

			// Print page requests end up in the project explorer through UI_UIAddPrintPage.
			ActiveDesigner.UI.UIAddPrintPage += new AppUIController.AddPrintPageHandler( this.UI_UIAddPrintPage );
			// The null check at the top covers only the designer, so ActiveDesigner.UI must be
			// non-null before this block runs. Each explicit delegate constructor must name
			// exactly the delegate type the event declares, or the code does not compile.
			ActiveDesigner.UI.UIActivateDesigner += new AppUIController.ActivateDesignerHandler( this.UI_ActivateDesigner );
			// UIActivateDesignerFromData is a separate event from UIActivateDesigner and has its
			// own handler. A designer may raise either one, so both must stay wired.
			ActiveDesigner.UI.UIActivateDesignerFromData += new AppUIController.ActivateDesignerFromDataHandler( this.UI_ActivateDesignerFromData );
			// This handler uses the Project_ prefix rather than UI_. The prefix differs, but the
			// subscription and its removal follow the same pattern as the rest.
			ActiveDesigner.UI.DesignerPropsChanged += new AppUIController.DesignerPropsChangedHandler( this.Project_OnDesignerPropsChanged );

			// The switch, key note, project note and panel activations each have their own event
			// and handler. Wiring one does not cover the others. If a designer raises one that is
			// not wired, the request reaches no method of this form.
			ActiveDesigner.UI.UIActivateSwitchDesigner += new AppUIController.ActivateSwitchDesignerHandler( this.UI_ActivateSwitchDesigner );

			ActiveDesigner.UI.UIActivateKeyNoteDesigner += new AppUIController.ActivateKeyNoteDesignerHandler( this.UI_ActivateKeyNoteDesigner );
			ActiveDesigner.UI.UIActivateProjectNoteDesigner += new AppUIController.ActivateProjectNoteDesignerHandler( this.UI_ActivateProjectNoteDesigner );
			// The handler name repeats the UI prefix (UI_UIActivatePanelDesigner). The removal
			// must name it exactly the same way to match.
			ActiveDesigner.UI.UIActivatePanelDesigner += new AppUIController.ActivatePanelDesignerHandler( this.UI_UIActivatePanelDesigner );

			ActiveDesigner.UI.UICloseAndActivateDesigner += new AppUIController.CloseAndActivateDesignerHandler( this.UI_UICloseAndActivateDesigner );
			// This BringToFront is an event of the UI controller, not the Control.BringToFront
			// method of this form. Raising it runs UI_BringToFront.
			ActiveDesigner.UI.BringToFront += new AppUIController.BringToFrontHandler( this.UI_BringToFront );
			// The three status bar updates each have their own event, and UIStatusBar1Priority is
			// a separate subscription. Removing one does not affect the others.
			ActiveDesigner.UI.UIUpdateStatus1 += new AppUIController.UIStatusBar1UpdateHandler( this.UpdateStatus1 );
			ActiveDesigner.UI.UIUpdateStatus2 += new AppUIController.UIStatusBar2UpdateHandler( this.UpdateStatus2 );
			ActiveDesigner.UI.UIUpdateStatus3 += new AppUIController.UIStatusBar3UpdateHandler( this.UpdateStatus3 );
			ActiveDesigner.UI.UIStatusBar1Priority += new AppUIController.UIStatusBar1PriorityHandler( this.UI_UIStatusBar1Priority );
			// Side panel visibility, side panel selection, and saving and loading the selected
			// panel are four separate events, all routed to Project_ handlers. Saving and loading
			// are wired as a pair, so one is never subscribed without the other.
			ActiveDesigner.UI.UISetSidePanelVisibility += new AppUIController.UISetSidePanelVisibilityHandler( this.Project_UISetSidePanelVisibile );
			ActiveDesigner.UI.UISelectSidePanel += new AppUIController.UISelectSidePanelHandler( this.Project_UISelectSidePanel );

			ActiveDesigner.UI.UISaveSidePanelSelected += new AppUIController.UISaveSidePanelSelectedHandler( this.Project_UISaveSidePanelSelected );
			ActiveDesigner.UI.UILoadSidePanelSelected += new AppUIController.UILoadSidePanelSelectedHandler( this.Project_UILoadSidePanelSelected );
			// Ribbon tab visibility, backstage panel, tab selection, recalculation and tab update
			// are spread over this block and the next. All five have matching removals.
			ActiveDesigner.UI.UISetRibbonTabVisible += new AppUIController.UISetRibbonTabVisibleHandler( this.UI_UISetRibbonTabVisible );
			ActiveDesigner.UI.UIShowBackStagePanel += new AppUIController.UIShowBackStagePanelHandler( this.UI_UIShowBackStagePanel );
			// Import and the two copy-paste events deal with data from other projects, yet they
			// are still subscribed per designer. They reach this form only while the raising
			// designer is wired.
			ActiveDesigner.UI.ImportProject += new AppUIController.ImportProjectHandler( this.UI_ImportProject );
			ActiveDesigner.UI.CopyPasteFromOtherProject += new AppUIController.CopyPasteFromOtherProjectHandler( this.UI_CopyPasteFromOtherProject );
			ActiveDesigner.UI.SavePrintPageCopyPasteData += new AppUIController.SavePrintPageCopyPasteDataHandler( this.UI_SavePrintPageCopyPasteData );
			ActiveDesigner.UI.UISelectRibbonTab += new AppUIController.UISelectRibbonTabHandler( this.Project_UISelectRibbonTab );
			// This handler and a few others below are named without "this.". They still bind to
			// this form instance, so the removal in DeWireMDIChildEvents matches them.
			ActiveDesigner.UI.UIRecalcRibbon += new AppUIController.UIRecalcRibbonHandler( UI_ReCalcRibbon );
			ActiveDesigner.UI.UIUpdateRibbonTab += new AppUIController.UIUpdateRibbonTabHandler( this.UI_UIUpdateRibbonTab );
			// Errors raised through UIHandleSilentError reach only UI_HandleSilentErrorLog, never
			// UI_HandleError. The two events have separate handlers.
			ActiveDesigner.UI.UIHandleError += new AppUIController.UIErrorHandler( this.UI_HandleError );
			ActiveDesigner.UI.UIAddLogEntry += new AppUIController.UIAddLogEntryHandler( UI_AddLogEntry );
			// The two logging events have separate handlers. An entry raised through one of them
			// is not seen by the other's handler.
			ActiveDesigner.UI.UIAppCenterAddLogEntry += new AppUIController.UIAppCenterAddLogEntryHandler( UI_AddAppCenterLogEntry );

			ActiveDesigner.UI.UIHandleSilentError += new AppUIController.UISilentErrorLogHandler( UI_HandleSilentErrorLog );
			ActiveDesigner.UI.UIShowToastNote += new AppUIController.UIShowToastNoteHandler( this.UI_UIShowToastNote );

			// ShowUIBusy has no UI_ prefix. Like the other handlers it is an instance method of
			// this form, and the removal matches it by name.
			ActiveDesigner.UI.UIShowUIBusy += new AppUIController.UIShowUIBusyHandler( this.ShowUIBusy );
			ActiveDesigner.UI.UIShowUIProgressBar += new AppUIController.UIShowUIProgressBarHandler( this.UI_UIShowUIProgressBar );
			// Copy-paste and undo state reach this form only through these two events. What the
			// form receives therefore comes from whichever designer is currently wired.
			ActiveDesigner.UI.UISetCopyPaste += new AppUIController.UISetCopyPasteHandler( this.UI_UISetCopyPaste );
			ActiveDesigner.UI.UISetUndo += new AppUIController.UISetUndoHandler( this.UI_UISetUndo );
			// UISetIsDirty and UIMarkAsIsDirty go to different handlers, so both must be wired for
			// the dirty flag to follow the designer.
			ActiveDesigner.UI.UISetIsDirty += new AppUIController.UISetIsDirtyHandler( this.UI_SetDirtyFlag );
			ActiveDesigner.UI.UIMarkAsIsDirty += new AppUIController.UIMarkAsIsDirtyHandler( this.UI_SetDirtyFlagTrue );
			ActiveDesigner.UI.UIHandleKeyDownEvent += new AppUIController.UIHandleKeyDownEventHandler( this.UI_UIHandleKeyDownEvent );
			ActiveDesigner.UI.RefreshProjectExplorer += new AppUIController.RefreshProjectExplorerHandler( this.UI_RefreshProjectExplorer );
			// The designer reports its own closing through this event. It fires only while that
			// designer is wired, so unwiring a designer before it closes stops this form from
			// hearing about the close.
			ActiveDesigner.UI.UIHandleActiveDesignerClose += new AppUIController.UICloseActiveDesignerHandler( this.UI_UIHandleActiveDesignerClose );

			// Linked print page creation, lookup and deletion are wired as separate events. Keep
			// them together when adding or removing so that the print page handling stays
			// consistent.
			ActiveDesigner.UI.CreateLinkedPrintPages += new AppUIController.CreateLinkedPrintPagesHandler( this.UI_CreateLinkedPrintPages );
			ActiveDesigner.UI.RenameDesignerData += new AppUIController.RenameDesignerDataHandler( this.UI_RenameDesignerData );
			// Project properties, room label and NPS visibility, room fills and the view manager
			// panel are separate update events with one handler each. A new view setting needs its
			// own event, a subscription here and a removal in DeWireMDIChildEvents.
			ActiveDesigner.UI.UIUpdateProjectProperties += new AppUIController.UIUpdateProjectPropertiesHandler( this.UI_UpdateProjectProperties );
			ActiveDesigner.UI.UIUpdateRoomLabelsVisibility += new AppUIController.UIUpdateRoomLabelsVisibilityHandler( this.UI_UpdateRoomLabelsVisibility );
			ActiveDesigner.UI.UIUpdateNPSVisibility += new AppUIController.UIUpdateNPSVisibilityHandler( this.UI_UpdateNPSVisibility );
			ActiveDesigner.UI.UIUpdateRoomFillByAssignment += new AppUIController.UIUpdateRoomFillByAssignmentHandler( this.UI_UpdateRoomFillsByAssignment );
			ActiveDesigner.UI.UIUpdateViewManagerPanel += new AppUIController.UIUpdateViewManagerPanelHandler( this.UI_UpdateViewManagerPanel );
			// UISaveSettings and UISaveBlank are distinct save events with distinct handlers.
			// Subscribing one does not subscribe the other.
			ActiveDesigner.UI.UISaveSettings += new AppUIController.UISaveSettingsHandler( this.UI_UISaveSettings );
			ActiveDesigner.UI.UIFindPageItemBlockInstance += new AppUIController.UIFindPageItemBlockInstanceHandler( this.UI_FindPageItemBlockInstance );
			ActiveDesigner.UI.UISaveBlank += new AppUIController.UISaveBlankHandler( this.UI_SaveBlank );
			ActiveDesigner.UI.UIClearAllLayoutUndoHistory += new AppUIController.UIClearAllLayoutUndoHistoryHandler( this.UI_ClearAllLayoutUndoHistory );
			// Deleting connections and removing selected page items are wired next to each other.
			// Their removals in DeWireMDIChildEvents sit together as well.
			ActiveDesigner.UI.UIDeleteConnections += new AppUIController.UIDeleteConnectionsHandler( this.UI_DeleteConnections );
			ActiveDesigner.UI.RemoveSelectedPageItems += new AppUIController.RemoveSelectedPageItemsHandler( this.UI_RemoveSelectedPageItems );

			// The riser events are wired as one group and removed as one group in
			// DeWireMDIChildEvents.
			ActiveDesigner.UI.AfterRisersRegenerated += new AppUIController.AfterRisersRegeneratedHandler( this.UI_AfterRisersRegenerated );
			// UIFindRiserIDForEnt and UIFindRiserPageItem are lookups. When an event's delegate
			// type returns a value and the event has several subscribers, invoking it gives back
			// only the last subscriber's result. The removal at the top of this method keeps each
			// of these lookups answered by a single handler.
			ActiveDesigner.UI.UIFindRiserIDForEnt += new AppUIController.UIFindRiserIDForEntHandler( this.UI_FindRiserIDForEnt );
			ActiveDesigner.UI.UIUpdateRisersForRoomRenamed += new AppUIController.UIUpdateRisersForRoomRenamedHandler( this.UI_UpdateRisersForRoomRenamed );
			ActiveDesigner.UI.UIFindRiserPageItem += new AppUIController.UIFindRiserPageItemHandler( this.UI_FindRiserPageItem );

			// This event's delegate type is UIFindAndSelectEntity, without the Handler suffix used
			// elsewhere, and the removal must name that same type. The handler UI_ZoomToEntity is
			// also named differently from the event.
			ActiveDesigner.UI.UIFindAndSelect += new AppUIController.UIFindAndSelectEntity( this.UI_ZoomToEntity );
			ActiveDesigner.UI.UIDebugPrintSmartRoomData += new AppUIController.UIDebugPrintSmartRoomDataHandler( this.UI_DebugPrintSmartRoomData );
			ActiveDesigner.UI.UISavePrompt += new AppUIController.UISavePromptHandler( this.UI_SavePrompt );
			ActiveDesigner.UI.UIShowRiserSettingsDialog += new AppUIController.UIShowRiserSettingsDialogHandler( this.UI_ShowRiserSettingsDialog );

			// Product swap and panel generation results tabs are added through separate events.
			// Both are removed through the one shared UIRemoveResultsTab event, whose delegate
			// type UIResultsTabHandler is not named after the event.
			ActiveDesigner.UI.UIAddProductSwapResultsTab += new AppUIController.UIAddProductSwapResultsTabHandler( this.AddProductSwapResultsTab );
			ActiveDesigner.UI.UIAddPanelGenResultsTab += new AppUIController.UIAddPanelGenResultsTabHandler( this.AddPanelGenResultsTab );
			ActiveDesigner.UI.UIRemoveResultsTab += new AppUIController.UIResultsTabHandler( this.RemoveResultsTab );
			ActiveDesigner.UI.UIResyncSymbolGroupInstance += new AppUIController.UIResyncSymbolGroupInstanceHandler( this.ResyncSymbolGroupInstance );
			ActiveDesigner.UI.UIReloadLayoutRibbonbar += new AppUIController.UIReloadLayoutRibbonbarHandler( this.ReloadLayoutRibbonbar );
			ActiveDesigner.UI.UIGetLinkedPrintPage += new AppUIController.GetLinkedPrintPageHandler( this.GetLinkedPrintPage );
			ActiveDesigner.UI.UIDeleteLinkedPrintPages += new AppUIController.DeleteLinkedPrintPagesHandler( this.DeleteLinkedPrintPages );
			ActiveDesigner.UI.UIGetMainLayoutDesigner += new AppUIController.GetMainLayoutDesignerHandler( this.GetMainLayoutDesigner );
			ActiveDesigner.UI.UICheckSubmittalCreateButtonEnabled += new AppUIController.UICheckSubmittalCreateButtonEnabledHandler( this.CheckSubmittalCreateButtonEnabled );
			
			ActiveDesigner.UI.UISyncViewportBackgroundLayers += new AppUIController.UISyncViewportBackgroundLayersHandler( this.SyncViewportBackgroundLayers );
			ActiveDesigner.UI.UIUpdateRevisionLayers += new AppUIController.UIUpdateRevisionLayersHandler( this.UI_UpdateRevisionLayers );
			// Tab removal for deleted entities and for a deleted product are two events with two
			// handlers. Raising one never runs the other's handler through this wiring.
			ActiveDesigner.UI.UIRemoveTabsForDeletedEntities += new AppUIController.UIRemoveTabsForDeletedEntitiesHandler( this.RemoveTabsForDeletedEntities );
			ActiveDesigner.UI.UIRemoveTabsForDeletedProduct += new AppUIController.UIRemoveTabsForDeletedProductHandler( this.RemoveTabsForDeletedProduct );
			// The handler has exactly the same name as the event, UIForceViewportLayersSync. This
			// compiles because one is an event of the controller and the other a method of this
			// form. UIFindDCHUBSchedule below follows the same pattern.
			ActiveDesigner.UI.UIForceViewportLayersSync += new AppUIController.UIForceViewportLayersSyncHandler( this.UIForceViewportLayersSync );
			ActiveDesigner.UI.UIFindDCHUBSchedule += new AppUIController.UIFindDCHUBScheduleHandler( this.UIFindDCHUBSchedule );

			// New events go at the end of this method, and their removals go at the end of
			// DeWireMDIChildEvents, so the two lists can be checked against each other.
			ActiveDesigner.UI.UIGetInstallStatus += new AppUIController.UIGetInstallStatusHandler( GetInstallStatus );

			ActiveDesigner.UI.UIGetHiddenLayersPerDrawingForCloud += new AppUIController.UIGetHiddenLayersPerDrawingForCloudHandler( GetHiddenLayersPerDrawingForCloud );
			// After this last subscription, the designer's UI controller holds a delegate pointing
			// at this form for every event above. That keeps this form reachable for as long as
			// the designer is, until DeWireMDIChildEvents removes them.
			ActiveDesigner.UI.UIRefreshLayoutDesigner += new AppUIController.UIRefreshLayoutDesignerHandler( this.RefreshLayoutDesigner );
		}
		#endregion

		#region DeWireMDIChildEvents
		/// <summary>
		/// Removes every subscription that WireMDIChildEvents adds. Each -= must match a += there
		/// with the same event, delegate type and handler method. A subscription added on one side
		/// only stays live after switching designers, so the old designer keeps driving this form.
		/// </summary>
		public void DeWireMDIChildEvents(BaseDesigner ActiveDesigner, bool isFirstFormLoad = false)
		{
			// Only a null designer is skipped. Unlike wiring, there is no check against the
			// previous designer, so any designer can be unwired.
			if (ActiveDesigner == null)
				return;

			// A new delegate instance removes the earlier one because delegate equality compares
			// the target object and the method, not the instance. The same holds for every removal
			// below.
			ActiveDesigner.ExecuteThisProjectCommand -= new BaseDesigner.ExecuteProjectCommandHandler(this.ExecuteCommand);


			// Each removal from here on mirrors one subscription in WireMDIChildEvents. If a
			// handler had been added twice, one -= removes only the last added copy and leaves the
			// other running. Calling this method before wiring, as WireMDIChildEvents does, keeps
			// that case from arising.
			ActiveDesigner.UI.UIAddPrintPage -= new AppUIController.AddPrintPageHandler(this.UI_UIAddPrintPage);
			ActiveDesigner.UI.UIActivateDesigner -= new AppUIController.ActivateDesignerHandler(this.UI_ActivateDesigner);
			ActiveDesigner.UI.UIActivateDesignerFromData -= new AppUIController.ActivateDesignerFromDataHandler(this.UI_ActivateDesignerFromData);
			ActiveDesigner.UI.DesignerPropsChanged -= new AppUIController.DesignerPropsChangedHandler(this.Project_OnDesignerPropsChanged);

			// The removal order differs from the wiring order. Order does not matter here, only
			// that every subscription appears on both sides.
			ActiveDesigner.UI.UIActivateSwitchDesigner -= new AppUIController.ActivateSwitchDesignerHandler(this.UI_ActivateSwitchDesigner);
			ActiveDesigner.UI.UIActivatePanelDesigner -= new AppUIController.ActivatePanelDesignerHandler(this.UI_UIActivatePanelDesigner);
			ActiveDesigner.UI.UIActivateKeyNoteDesigner -= new AppUIController.ActivateKeyNoteDesignerHandler(this.UI_ActivateKeyNoteDesigner);
			ActiveDesigner.UI.UIActivateProjectNoteDesigner -= new AppUIController.ActivateProjectNoteDesignerHandler(this.UI_ActivateProjectNoteDesigner);
			ActiveDesigner.UI.UICloseAndActivateDesigner -= new AppUIController.CloseAndActivateDesignerHandler(this.UI_UICloseAndActivateDesigner);
			ActiveDesigner.UI.BringToFront -= new AppUIController.BringToFrontHandler(this.UI_BringToFront);
			ActiveDesigner.UI.UIUpdateStatus1 -= new AppUIController.UIStatusBar1UpdateHandler(this.UpdateStatus1);
			ActiveDesigner.UI.UIUpdateStatus2 -= new AppUIController.UIStatusBar2UpdateHandler(this.UpdateStatus2);
			ActiveDesigner.UI.UIUpdateStatus3 -= new AppUIController.UIStatusBar3UpdateHandler(this.UpdateStatus3);
			ActiveDesigner.UI.UIStatusBar1Priority -= new AppUIController.UIStatusBar1PriorityHandler(this.UI_UIStatusBar1Priority);
			ActiveDesigner.UI.UISetSidePanelVisibility -= new AppUIController.UISetSidePanelVisibilityHandler(this.Project_UISetSidePanelVisibile);
			ActiveDesigner.UI.UISelectSidePanel -= new AppUIController.UISelectSidePanelHandler(this.Project_UISelectSidePanel);
			// Saving and loading the selected side panel are removed as a pair, just as they were
			// wired.
			ActiveDesigner.UI.UISaveSidePanelSelected -= new AppUIController.UISaveSidePanelSelectedHandler(this.Project_UISaveSidePanelSelected);
			ActiveDesigner.UI.UILoadSidePanelSelected -= new AppUIController.UILoadSidePanelSelectedHandler(this.Project_UILoadSidePanelSelected);
			ActiveDesigner.UI.UISetRibbonTabVisible -= new AppUIController.UISetRibbonTabVisibleHandler(this.UI_UISetRibbonTabVisible);
			ActiveDesigner.UI.UIShowBackStagePanel -= new AppUIController.UIShowBackStagePanelHandler(this.UI_UIShowBackStagePanel);
			ActiveDesigner.UI.ImportProject -= new AppUIController.ImportProjectHandler(this.UI_ImportProject);
			ActiveDesigner.UI.CopyPasteFromOtherProject -= new AppUIController.CopyPasteFromOtherProjectHandler(this.UI_CopyPasteFromOtherProject);
			ActiveDesigner.UI.SavePrintPageCopyPasteData -= new AppUIController.SavePrintPageCopyPasteDataHandler(this.UI_SavePrintPageCopyPasteData);
			ActiveDesigner.UI.UISelectRibbonTab -= new AppUIController.UISelectRibbonTabHandler(this.Project_UISelectRibbonTab);

			ActiveDesigner.UI.UIUpdateRibbonTab -= new AppUIController.UIUpdateRibbonTabHandler(this.UI_UIUpdateRibbonTab);
			ActiveDesigner.UI.UIRecalcRibbon -= new AppUIController.UIRecalcRibbonHandler(UI_ReCalcRibbon);
			ActiveDesigner.UI.UIHandleError -= new AppUIController.UIErrorHandler(this.UI_HandleError);
			// Here UI_HandleSilentErrorLog is named with "this.", while the wiring omits it. Both
			// refer to the same instance method, so the removal still matches.
			ActiveDesigner.UI.UIHandleSilentError -= new AppUIController.UISilentErrorLogHandler(this.UI_HandleSilentErrorLog);

			ActiveDesigner.UI.UIAddLogEntry -= new AppUIController.UIAddLogEntryHandler(UI_AddLogEntry);
			ActiveDesigner.UI.UIAppCenterAddLogEntry -= new AppUIController.UIAppCenterAddLogEntryHandler(UI_AddAppCenterLogEntry);

			ActiveDesigner.UI.UIShowToastNote -= new AppUIController.UIShowToastNoteHandler(this.UI_UIShowToastNote);
			ActiveDesigner.UI.UIShowUIBusy -= new AppUIController.UIShowUIBusyHandler(this.ShowUIBusy);
			ActiveDesigner.UI.UIShowUIProgressBar -= new AppUIController.UIShowUIProgressBarHandler(this.UI_UIShowUIProgressBar);
			ActiveDesigner.UI.UISetCopyPaste -= new AppUIController.UISetCopyPasteHandler(this.UI_UISetCopyPaste);
			ActiveDesigner.UI.UISetUndo -= new AppUIController.UISetUndoHandler(this.UI_UISetUndo);
			// Removing both dirty-flag events means an unwired designer can no longer reach
			// UI_SetDirtyFlag or UI_SetDirtyFlagTrue.
			ActiveDesigner.UI.UISetIsDirty -= new AppUIController.UISetIsDirtyHandler(this.UI_SetDirtyFlag);
			ActiveDesigner.UI.UIMarkAsIsDirty -= new AppUIController.UIMarkAsIsDirtyHandler(this.UI_SetDirtyFlagTrue);
			ActiveDesigner.UI.UIHandleKeyDownEvent -= new AppUIController.UIHandleKeyDownEventHandler(this.UI_UIHandleKeyDownEvent);
			ActiveDesigner.UI.RefreshProjectExplorer -= new AppUIController.RefreshProjectExplorerHandler(this.UI_RefreshProjectExplorer);
			ActiveDesigner.UI.UIHandleActiveDesignerClose -= new AppUIController.UICloseActiveDesignerHandler(this.UI_UIHandleActiveDesignerClose);

			// CreateLinkedPrintPages is removed here, some distance from UIGetLinkedPrintPage and
			// UIDeleteLinkedPrintPages further down. All three removals must be present to release
			// the whole linked print page group.
			ActiveDesigner.UI.CreateLinkedPrintPages -= new AppUIController.CreateLinkedPrintPagesHandler(this.UI_CreateLinkedPrintPages);

			ActiveDesigner.UI.RenameDesignerData -= new AppUIController.RenameDesignerDataHandler(this.UI_RenameDesignerData);

			ActiveDesigner.UI.UIUpdateProjectProperties -= new AppUIController.UIUpdateProjectPropertiesHandler(this.UI_UpdateProjectProperties);

			ActiveDesigner.UI.UIUpdateRoomLabelsVisibility -= new AppUIController.UIUpdateRoomLabelsVisibilityHandler(this.UI_UpdateRoomLabelsVisibility);
			ActiveDesigner.UI.UIUpdateNPSVisibility -= new AppUIController.UIUpdateNPSVisibilityHandler(this.UI_UpdateNPSVisibility);
			ActiveDesigner.UI.UIUpdateRoomFillByAssignment -= new AppUIController.UIUpdateRoomFillByAssignmentHandler(this.UI_UpdateRoomFillsByAssignment);
			ActiveDesigner.UI.UIUpdateViewManagerPanel -= new AppUIController.UIUpdateViewManagerPanelHandler(this.UI_UpdateViewManagerPanel);

			ActiveDesigner.UI.UISaveSettings -= new AppUIController.UISaveSettingsHandler(this.UI_UISaveSettings);
			ActiveDesigner.UI.UIFindPageItemBlockInstance -= new AppUIController.UIFindPageItemBlockInstanceHandler(this.UI_FindPageItemBlockInstance);
			ActiveDesigner.UI.UISaveBlank -= new AppUIController.UISaveBlankHandler(this.UI_SaveBlank);
			ActiveDesigner.UI.UIClearAllLayoutUndoHistory -= new AppUIController.UIClearAllLayoutUndoHistoryHandler(this.UI_ClearAllLayoutUndoHistory);

			ActiveDesigner.UI.UIDeleteConnections -= new AppUIController.UIDeleteConnectionsHandler(this.UI_DeleteConnections);
			ActiveDesigner.UI.RemoveSelectedPageItems -= new AppUIController.RemoveSelectedPageItemsHandler(this.UI_RemoveSelectedPageItems);

			ActiveDesigner.UI.AfterRisersRegenerated -= new AppUIController.AfterRisersRegeneratedHandler(this.UI_AfterRisersRegenerated);
			ActiveDesigner.UI.UIFindRiserIDForEnt -= new AppUIController.UIFindRiserIDForEntHandler(this.UI_FindRiserIDForEnt);

			ActiveDesigner.UI.UIUpdateRisersForRoomRenamed -= new AppUIController.UIUpdateRisersForRoomRenamedHandler(this.UI_UpdateRisersForRoomRenamed);
			ActiveDesigner.UI.UIFindRiserPageItem -= new AppUIController.UIFindRiserPageItemHandler(this.UI_FindRiserPageItem);

			ActiveDesigner.UI.UIFindAndSelect -= new AppUIController.UIFindAndSelectEntity(this.UI_ZoomToEntity);
			ActiveDesigner.UI.UIDebugPrintSmartRoomData -= new AppUIController.UIDebugPrintSmartRoomDataHandler(this.UI_DebugPrintSmartRoomData);
			ActiveDesigner.UI.UISavePrompt -= new AppUIController.UISavePromptHandler(this.UI_SavePrompt);
			ActiveDesigner.UI.UIShowRiserSettingsDialog -= new AppUIController.UIShowRiserSettingsDialogHandler(this.UI_ShowRiserSettingsDialog);

			ActiveDesigner.UI.UIAddProductSwapResultsTab -= new AppUIController.UIAddProductSwapResultsTabHandler(this.AddProductSwapResultsTab);
			ActiveDesigner.UI.UIAddPanelGenResultsTab -= new AppUIController.UIAddPanelGenResultsTabHandler(this.AddPanelGenResultsTab);
			ActiveDesigner.UI.UIRemoveResultsTab -= new AppUIController.UIResultsTabHandler(this.RemoveResultsTab);
			ActiveDesigner.UI.UIResyncSymbolGroupInstance -= new AppUIController.UIResyncSymbolGroupInstanceHandler(this.ResyncSymbolGroupInstance);
			ActiveDesigner.UI.UIReloadLayoutRibbonbar -= new AppUIController.UIReloadLayoutRibbonbarHandler(this.ReloadLayoutRibbonbar);
			ActiveDesigner.UI.UIGetLinkedPrintPage -= new AppUIController.GetLinkedPrintPageHandler(this.GetLinkedPrintPage);
			ActiveDesigner.UI.UIDeleteLinkedPrintPages -= new AppUIController.DeleteLinkedPrintPagesHandler(this.DeleteLinkedPrintPages);
			ActiveDesigner.UI.UIGetMainLayoutDesigner -= new AppUIController.GetMainLayoutDesignerHandler(this.GetMainLayoutDesigner);
			ActiveDesigner.UI.UICheckSubmittalCreateButtonEnabled -= new AppUIController.UICheckSubmittalCreateButtonEnabledHandler(this.CheckSubmittalCreateButtonEnabled);

			ActiveDesigner.UI.UISyncViewportBackgroundLayers -= new AppUIController.UISyncViewportBackgroundLayersHandler(this.SyncViewportBackgroundLayers);
			ActiveDesigner.UI.UIUpdateRevisionLayers -= new AppUIController.UIUpdateRevisionLayersHandler(this.UI_UpdateRevisionLayers);
			ActiveDesigner.UI.UIRemoveTabsForDeletedEntities -= new AppUIController.UIRemoveTabsForDeletedEntitiesHandler(this.RemoveTabsForDeletedEntities);
			ActiveDesigner.UI.UIRemoveTabsForDeletedProduct -= new AppUIController.UIRemoveTabsForDeletedProductHandler(this.RemoveTabsForDeletedProduct);
			ActiveDesigner.UI.UIForceViewportLayersSync -= new AppUIController.UIForceViewportLayersSyncHandler(this.UIForceViewportLayersSync);
			ActiveDesigner.UI.UIFindDCHUBSchedule -= new AppUIController.UIFindDCHUBScheduleHandler(this.UIFindDCHUBSchedule);
			ActiveDesigner.UI.UIGetInstallStatus -= new AppUIController.UIGetInstallStatusHandler(GetInstallStatus);

			ActiveDesigner.UI.UIGetHiddenLayersPerDrawingForCloud -= new AppUIController.UIGetHiddenLayersPerDrawingForCloudHandler(GetHiddenLayersPerDrawingForCloud);
			// After this last removal, none of these events holds a delegate pointing at this
			// form. The designer no longer keeps the form reachable through them, and its requests
			// no longer run the form's methods.
			ActiveDesigner.UI.UIRefreshLayoutDesigner -= new AppUIController.UIRefreshLayoutDesignerHandler(this.RefreshLayoutDesigner);
		}
		#endregion

		#region UI_UIAddPrintPage
		/// <summary>
		/// Handles the designer's UIAddPrintPage request by passing it to the project explorer,
		/// which adds the page.
		/// </summary>
		private void UI_UIAddPrintPage()
		{
			// The request carries no arguments, so every detail of the new page is left to
			// projectExplorer1.AddPrintPage. This handler adds no checks or state of its own, and
			// it runs on whichever thread raises the designer's event.
			this.projectExplorer1.AddPrintPage();
		}
		#endregion
	} // END end of class
} // END namespace VisualControls
