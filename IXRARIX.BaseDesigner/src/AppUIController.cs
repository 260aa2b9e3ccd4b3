/*
 * Relays requests between designer code and whatever code subscribes to this controller's events.
 * One controller is built for a parent designer. Callers use the Raise, Show, Find and Get
 * methods, and most of them forward their arguments unchanged to the attached event handler. When
 * nothing is attached, the void methods do nothing and the value-returning ones hand back a fixed
 * fallback: false, null, Cancel, -1 or an empty dictionary. ShowMessageBox and ShowNotificationBar
 * work without events: the first opens a DotNetBar message box, and the second builds a
 * notification bar inside a designer and keeps it in a field for later messages. The nested enums
 * include alias members that share values with their base members, and the nested delegates fix
 * each event's signature.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Project;
using Point = System.Drawing.Point;

namespace IXRARIX.BaseDesigner
{
    /// <summary>
    /// Apart from the notification bar and the parent designer, all state lives in the subscribers
    /// attached to each instance's events. Two controllers therefore never share handlers or a bar.
    /// </summary>
    public class AppUIController
    {
        #region Constructors
        /// <summary>
        /// parentDesigner may be null. The only readers of the stored designer are
        /// AppCenterAddLogEntry and ShowNotificationBar, and they fall back to an empty name or to
        /// the project's active designer.
        /// </summary>
        public AppUIController(BaseDesigner parentDesigner)
        {
            this.designer = parentDesigner;
        }
        #endregion Constructors

        #region Events
        /// <summary>
        /// Each of these is a field-like event, so subscribers attach with += and several handlers
        /// can be chained on one event. For an event whose delegate returns a value, invoking it
        /// with several handlers attached yields only the last handler's result.
        /// </summary>
        public event AddPrintPageHandler UIAddPrintPage;
        public event ActivateDesignerHandler UIActivateDesigner;
        public event CondenseDesignerHandler UICondenseDesigner;
        public event CloseAndActivateDesignerHandler UICloseAndActivateDesigner;
        public event ActivateDesignerFromDataHandler UIActivateDesignerFromData;
        public event DesignerPropsChangedHandler DesignerPropsChanged;
        public event RefreshProjectExplorerHandler RefreshProjectExplorer;
        public event ImportProjectHandler ImportProject;
        public event CopyPasteFromOtherProjectHandler CopyPasteFromOtherProject;
        public event SavePrintPageCopyPasteDataHandler SavePrintPageCopyPasteData;
        public event CreateLinkedPrintPagesHandler CreateLinkedPrintPages;
        public event RenameDesignerDataHandler RenameDesignerData;
        public event UIStatusBar1UpdateHandler UIUpdateStatus1;
        public event UIStatusBar2UpdateHandler UIUpdateStatus2;
        public event UIStatusBar3UpdateHandler UIUpdateStatus3;
        public event UIStatusBar1PriorityHandler UIStatusBar1Priority;
        public event UISelectSidePanelHandler UISelectSidePanel;
        public event UISetSidePanelVisibilityHandler UISetSidePanelVisibility;
        public event UISaveSidePanelSelectedHandler UISaveSidePanelSelected;
        public event UILoadSidePanelSelectedHandler UILoadSidePanelSelected;
        public event UISetRibbonTabVisibleHandler UISetRibbonTabVisible;
        public event UIShowBackStagePanelHandler UIShowBackStagePanel;
        public event UISelectRibbonTabHandler UISelectRibbonTab;
        public event UIRecalcRibbonHandler UIRecalcRibbon;
        public event UIUpdateRibbonTabHandler UIUpdateRibbonTab;
        public event UIShowUIBusyHandler UIShowUIBusy;
        public event UIShowUIProgressBarHandler UIShowUIProgressBar;
        public event UIErrorHandler UIHandleError;
        public event UISilentErrorLogHandler UIHandleSilentError;
        public event UIAddLogEntryHandler UIAddLogEntry;
        public event UIAppCenterAddLogEntryHandler UIAppCenterAddLogEntry;
        public event UIShowToastNoteHandler UIShowToastNote;
        public event UISetCopyPasteHandler UISetCopyPaste;
        public event UISetUndoHandler UISetUndo;
        public event UISetIsDirtyHandler UISetIsDirty;
        public event UIMarkAsIsDirtyHandler UIMarkAsIsDirty;
        public event UISetPropertiesHandler UISetProperties;
        public event UIHandleKeyDownEventHandler UIHandleKeyDownEvent;
        public event UIHandleKeyPressEventHandler UIHandleKeyPressEvent;
        public event UICloseActiveDesignerHandler UIHandleActiveDesignerClose;
        public event ActivateSwitchDesignerHandler UIActivateSwitchDesigner;
        public event ActivateKeyNoteDesignerHandler UIActivateKeyNoteDesigner;
        public event ActivateProjectNoteDesignerHandler UIActivateProjectNoteDesigner;
        public event ActivatePanelDesignerHandler UIActivatePanelDesigner;
        public event UIUpdateProjectPropertiesHandler UIUpdateProjectProperties;
        public event UIUpdateRoomLabelsVisibilityHandler UIUpdateRoomLabelsVisibility;
        public event UIUpdateNPSVisibilityHandler UIUpdateNPSVisibility;
        public event UIUpdateRoomFillByAssignmentHandler UIUpdateRoomFillByAssignment;
        public event UIUpdateViewManagerPanelHandler UIUpdateViewManagerPanel;
        public event UIFindPageItemBlockInstanceHandler UIFindPageItemBlockInstance;
        public event UISaveBlankHandler UISaveBlank;
        public event UIClearAllLayoutUndoHistoryHandler UIClearAllLayoutUndoHistory;
        public event UIDeleteConnectionsHandler UIDeleteConnections;
        public event RemoveSelectedPageItemsHandler RemoveSelectedPageItems;
        public event ProjectUnitsChangedHandler ProjectUnitsChanged;
        public event AfterRisersRegeneratedHandler AfterRisersRegenerated;
        public event UIFindRiserIDForEntHandler UIFindRiserIDForEnt;
        public event UIFindAndSelectEntity UIFindAndSelect;
        public event ShowCommentHandler ShowComments;
        public event UIFindRiserPageItemHandler UIFindRiserPageItem;
        public event UIFindDCHUBScheduleHandler UIFindDCHUBSchedule;
        public event UIUpdateRisersForRoomRenamedHandler UIUpdateRisersForRoomRenamed;
        public event UISaveSettingsHandler UISaveSettings;
        public event UIDebugPrintSmartRoomDataHandler UIDebugPrintSmartRoomData;
        public event UISavePromptHandler UISavePrompt;
        public event BringToFrontHandler BringToFront;
        public event UIShowRiserSettingsDialogHandler UIShowRiserSettingsDialog;
        public event UIAddProductSwapResultsTabHandler UIAddProductSwapResultsTab;
        public event UIAddPanelGenResultsTabHandler UIAddPanelGenResultsTab;
        public event UIResultsTabHandler UIRemoveResultsTab;
        public event UIResyncSymbolGroupInstanceHandler UIResyncSymbolGroupInstance;
        public event UIReloadLayoutRibbonbarHandler UIReloadLayoutRibbonbar;
        public event UISOADebugHandler UIShowLANVATIADebug;
        public event GetLinkedPrintPageHandler UIGetLinkedPrintPage;
        public event DeleteLinkedPrintPagesHandler UIDeleteLinkedPrintPages;
        public event GetMainLayoutDesignerHandler UIGetMainLayoutDesigner;
        public event UICheckSubmittalCreateButtonEnabledHandler UICheckSubmittalCreateButtonEnabled;
        public event UISyncViewportBackgroundLayersHandler UISyncViewportBackgroundLayers;
        public event UIUpdateRevisionLayersHandler UIUpdateRevisionLayers;
        public event UIRemoveTabsForDeletedEntitiesHandler UIRemoveTabsForDeletedEntities;
        public event UIRemoveTabsForDeletedProductHandler UIRemoveTabsForDeletedProduct;
        public event UIForceViewportLayersSyncHandler UIForceViewportLayersSync;
        public event UIShowSettingsTabHandler UIShowSettingsTab;
        public event UIHideSettingsTabHandler UIHideSettingsTab;
        public event UIAddSettingsTabHandler UIAddSettingsTab;
        public event UIRemoveSettingsTabHandler UIRemoveSettingsTab;
        public event UISelectedEntitiesUpdatedHandler UISelectedEntitiesUpdated;
        public event UIGetCurrentSelectedTabHandler UIGetCurrentSelectedTab;
        public event UIGetInstallStatusHandler UIGetInstallStatus;
        public event UIGetHiddenLayersPerDrawingForCloudHandler UIGetHiddenLayersPerDrawingForCloud;
        public event UIRefreshLayoutDesignerHandler UIRefreshLayoutDesigner;
        #endregion Events
        /// <summary>
        /// Forwards the same KeyEventArgs object rather than a new one. A handler that sets Handled
        /// or SuppressKeyPress changes what the caller sees after this returns.
        /// </summary>
        public void RaiseKeyDownEvent(KeyEventArgs e)
        {
            if (this.UIHandleKeyDownEvent != null)
            {
                this.UIHandleKeyDownEvent(e);
            }
        }

        /// <summary>
        /// The KeyPressEventArgs object is passed through by reference, so a handler setting
        /// Handled or changing KeyChar affects the caller's instance.
        /// </summary>
        public void RaiseKeyPressEvent(KeyPressEventArgs e) 
        {
            if (this.UIHandleKeyPressEvent != null)
            {
                this.UIHandleKeyPressEvent(e);
            }    
        }

        /// <summary>
        /// The default null is passed on as null. Handlers get no designer, not this controller's
        /// own one, when the argument is omitted.
        /// </summary>
        public void RaiseDesignerPropsChanged(BaseDesigner designer = null)
        {
            if (this.DesignerPropsChanged != null)
            {
                this.DesignerPropsChanged(designer);
            }
        }

        public void RaiseAddPrintPage()
        {
            if (this.UIAddPrintPage != null)
            {
                this.UIAddPrintPage();
            }
        }

        /// <summary>
        /// When no handler is attached, the ?. operator skips the call, which gives the same
        /// outcome as the explicit null checks used elsewhere in this class.
        /// </summary>
        public void RaiseBringToFront()
        {
            BringToFront?.Invoke();
        }

        public void RaiseCondenseDesigner(BaseDesigner ToActivate)
        {
            UICondenseDesigner?.Invoke(ToActivate);
        }

        /// <summary>
        /// args defaults to null and travels as an untyped object. Its meaning is agreed only
        /// between the caller and the subscriber.
        /// </summary>
        public void RaiseActivateDesigner(BaseDesigner ToActivate, BaseDesigner ActivatedFrom, object args = null)
        {
            if (this.UIActivateDesigner != null)
            {
                this.UIActivateDesigner(ToActivate, ActivatedFrom, args);
            }
        }


        /// <summary>
        /// Both designers are passed in the order ToActivate then ToClose. The order in which
        /// closing and activation actually happen is up to the subscriber.
        /// </summary>
        public void RaiseCloseAndActivateDesigner(BaseDesigner ToActivate, BaseDesigner ToClose)
        {
            if (this.UICloseAndActivateDesigner != null)
            {
                this.UICloseAndActivateDesigner(ToActivate, ToClose);
            }
        }

        /// <summary>
        /// Takes a plain object rather than a designer, so the subscriber has to recognise the kind
        /// of data it receives before it can open anything.
        /// </summary>
        public void RaiseActivateDesignerFromData(Object ToActivate)
        {
            if (this.UIActivateDesignerFromData != null)
            {
                this.UIActivateDesignerFromData(ToActivate);
            }
        }

        public void RaiseCloseActiveDesigner()
        {
            if (this.UIHandleActiveDesignerClose != null)
            {
                this.UIHandleActiveDesignerClose();
            }
        }

        public void RaiseRefreshProjectExplorer()
        {
            if (this.RefreshProjectExplorer != null)
            {
                this.RefreshProjectExplorer();
            }
        }

        public void RaiseImportProject()
        {
            ImportProject?.Invoke();
        }

        /// <summary>
        /// jsonLocation is forwarded exactly as given; nothing here checks that the location
        /// exists.
        /// </summary>
        public void RaiseCopyPasteFromOtherProject(string jsonLocation)
        {
            if (this.CopyPasteFromOtherProject != null)
            {
                this.CopyPasteFromOtherProject(jsonLocation);
            }
        }

        public void RaiseSavePrintPageCopyPasteData(int designerID)
        {
            if (this.SavePrintPageCopyPasteData != null)
            {
                this.SavePrintPageCopyPasteData(designerID);
            }
        }

        public void RaiseCreateLinkedPrintPages()
        {
            CreateLinkedPrintPages?.Invoke();
        }

        /// <summary>
        /// Returns the subscriber's bool, or false when nothing is attached. A false result can
        /// therefore mean either a rejected rename or no listener at all.
        /// </summary>
        public Boolean RaiseRenameDesignerData(int ID, string newName)
        {
            if (this.RenameDesignerData != null)
            {
                return this.RenameDesignerData(ID, newName);
            }
            return false;
        }

        public void RaiseUpdateUIStatus1(string msg)
        {
            if (this.UIUpdateStatus1 != null)
            {
                this.UIUpdateStatus1(msg);
            }
        }

        /// <summary>
        /// Coordinates and zoom go through as raw doubles; any rounding or unit formatting for the
        /// status bar is left to the subscriber.
        /// </summary>
        public void RaiseUpdateUIStatus2(double x, double y, double zoom)
        {
            if (this.UIUpdateStatus2 != null)
            {
                this.UIUpdateStatus2(x, y, zoom);
            }
        }

        /// <summary>
        /// Forwards msg unchanged to the third status-bar event, UIUpdateStatus3. The shown text is
        /// whatever the caller passes, including an empty string.
        /// </summary>
        public void ClearCoordinateStatus(string msg)
        {
            if (this.UIUpdateStatus3 != null)
            {
                this.UIUpdateStatus3(msg);
            }
        }

        public void RaiseUIStatus1SetPriority(Priority priority)
        {
            if (this.UIStatusBar1Priority != null)
            {
                this.UIStatusBar1Priority(priority);
            }
        }

        /// <summary>
        /// Normal, Active, High and Rejected take 0 to 3, and Default is a second name for 0. So
        /// Priority.Default == Priority.Normal, and a switch cannot list both as case labels.
        /// </summary>
        public enum Priority
        {
            Normal,
            Active,
            High,
            /// <summary>
            /// A new distinct member belongs here, before the alias. One appended after Default =
            /// Normal would take the value 1 and collide with Active.
            /// </summary>
            Rejected,
            // Other names callers use for the members above.
            Default = Normal
        };

        public void RaiseUISelectSidePanel(SidePanelTypes panel)
        {
            if (this.UISelectSidePanel != null)
            {
                this.UISelectSidePanel(panel);
            }
        }

        public void RaiseUISetSidePanelVisibility(SidePanelTypes panel, Boolean visible)
        {
            if (this.UISetSidePanelVisibility != null)
            {
                this.UISetSidePanelVisibility(panel, visible);
            }
        }

        /// <summary>
        /// right picks which side's saved selection is written; the load method below uses the same
        /// flag to read it back.
        /// </summary>
        public void RaiseUISaveSidePanelSelected(Boolean right)
        {
            if (this.UISaveSidePanelSelected != null)
            {
                this.UISaveSidePanelSelected(right);
            }
        }

        public void RaiseUILoadSidePanelSelected(Boolean right)
        {
            if (this.UILoadSidePanelSelected != null)
            {
                this.UILoadSidePanelSelected(right);
            }
        }



        /// <summary>
        /// Addresses a tab by its visible text. RaiseUISelectRibbonTab and UpdateRibbonTab address
        /// tabs by index instead.
        /// </summary>
        public void RaiseRibbonTabVisible(string ribbonText, Boolean visible)
        {
            if (this.UISetRibbonTabVisible != null)
            {
                this.UISetRibbonTabVisible(ribbonText, visible);
            }
        }

        /// <summary>
        /// Info through Save take 0 to 6. printout shares 4 with Print and News shares 1 with New,
        /// so comparisons treat each pair as equal, and ToString on such a value may return either
        /// name.
        /// </summary>
        public enum backStagePanels
        {
            Info,
            New,
            Open,
            SaveAs,
            Print,
            Export,
            /// <summary>
            /// New distinct panels belong here. A member placed after News = New would take 2, the
            /// same value as Open.
            /// </summary>
            Save,
            // Other names callers use for the members above. The news feed is on the Start
            // (New) page; the project (Info) page is disabled while the news is shown.
            printout = Print,
            News = New
        } ;

        public void RaiseUIShowBackStagePanel(backStagePanels panel)
        {
            if (this.UIShowBackStagePanel != null)
            {
                this.UIShowBackStagePanel(panel);
            }
        }

        /// <summary>
        /// index is forwarded without any bounds check against the ribbon's tab count.
        /// </summary>
        public void RaiseUISelectRibbonTab(int index)
        {
            if (this.UISelectRibbonTab != null)
            {
                this.UISelectRibbonTab(index);
            }
        }

        /// <summary>
        /// Identifies the target only by its Guid; finding it and changing the selection are done
        /// by the subscriber.
        /// </summary>
        public void RaiseFindAndSelect(Guid id)
        {
            if (UIFindAndSelect != null)
            {
                UIFindAndSelect(id);
            }
        }

        /// <summary>
        /// forceRefresh is always sent as false from this method. primary defaults to null and is
        /// forwarded unchanged alongside the id collection.
        /// </summary>
        public void RaiseShowComments(IEnumerable<Guid> ids, Guid? primary = null)
        {
            if (ShowComments != null)
            {
                ShowComments(ids, primary, false);
            }
        }

        public void RaiseUIRecalcRibbon()
        {
            if (UIRecalcRibbon != null)
            {
                UIRecalcRibbon();
            }
        }

        public void RaiseShowLANVATIADebug()
        {
            UIShowLANVATIADebug?.Invoke();
        }

        /// <summary>
        /// Sends null for both the source designer and the args, unlike ActivateSwitchDesigner and
        /// ActivateKeyNoteDesigner, which pass the caller's values through.
        /// </summary>
        public void RaiseActivateProjectNotes()
        {
            if (this.UIActivateProjectNoteDesigner != null)
            {
                this.UIActivateProjectNoteDesigner(null,null);
            }
        }
        

        /// <summary>
        /// Can rename, show or hide, and select the tab at index in a single call, with all four
        /// values going to one subscriber.
        /// </summary>
        public void UpdateRibbonTab(int index, string name, Boolean visible, Boolean selected)
        {
            if (this.UIUpdateRibbonTab != null)
            {
                this.UIUpdateRibbonTab(index, name, visible, selected);
            }
        }

        /// <summary>
        /// Both flags have defaults, so ShowUIBusy() requests busy without the circle progress, and
        /// ShowUIBusy(false) requests the busy state to end.
        /// </summary>
        public void ShowUIBusy(Boolean isBusy = true, bool showCircleProgress = false)
        {
            if (this.UIShowUIBusy != null)
            {
                this.UIShowUIBusy(isBusy, showCircleProgress);
            }
        }

        /// <summary>
        /// value and maxValue are not clamped or checked. For example, ShowProgressBar(true, 3, 10)
        /// asks the subscriber for a visible bar at 3 of 10, and a value above maxValue is passed
        /// along the same way.
        /// </summary>
        public void ShowProgressBar(bool isVisible, int value, int maxValue)
        {
            if (this.UIShowUIProgressBar != null)
            {
                this.UIShowUIProgressBar(isVisible, value, maxValue);
            }
        }

        /// <summary>
        /// The three flags are independent, so any combination, such as copy enabled but paste
        /// disabled, reaches the subscriber.
        /// </summary>
        public void SetCopyPasteUI(Boolean enableCut, Boolean enableCopy, Boolean enablePaste)
        {
            if (this.UISetCopyPaste != null)
            {
                this.UISetCopyPaste(enableCut, enableCopy, enablePaste);
            }
        }

        /// <summary>
        /// Called with no arguments, both undo and redo are disabled. The action names are sent as
        /// empty strings, not null. A call with only bool arguments binds to this overload, while a
        /// string as the second argument selects the next one.
        /// </summary>
        public void SetUndoUI(Boolean enableUndo = false, Boolean enableRedo = false)
        {
            if (this.UISetUndo != null)
            {
                this.UISetUndo(enableUndo, "", enableRedo, "");
            }
        }

        /// <summary>
        /// redoActionName defaults to null here, while the overload above sends an empty string.
        /// Subscribers may therefore receive either for a missing redo name.
        /// </summary>
        public void SetUndoUI(Boolean enableUndo, string undoActionName, Boolean enableRedo = false, string redoActionName = null)
        {
            if (this.UISetUndo != null)
            {
                this.UISetUndo(enableUndo, undoActionName, enableRedo, redoActionName);
            }
        }

        /// <summary>
        /// Raises UISetIsDirty. SetIsDirtyTrue below raises the separate UIMarkAsIsDirty event, so
        /// the two reach whatever handlers were attached to each, and neither passes arguments.
        /// </summary>
        public void SetIsDirty()
        {
            if (this.UISetIsDirty != null)
            {
                this.UISetIsDirty();
            }
        }

        public void SetIsDirtyTrue()
        {
            if (this.UIMarkAsIsDirty != null)
            {
                this.UIMarkAsIsDirty();
            }
        }

        public void SetPropertiesUI(Boolean enablePropButton)
        {
            if (this.UISetProperties != null)
            {
                this.UISetProperties(enablePropButton);
            }
        }

        /// <summary>
        /// instance is passed by ref so the subscriber can assign the block insert it finds. With
        /// no subscriber the variable keeps whatever the caller stored in it, so a caller testing
        /// for a match needs to preset it.
        /// </summary>
        public void FindPageItemBlockInstnace(int drawID, int pageItemID, ref BlockInsert instance)
        {
            if (this.UIFindPageItemBlockInstance != null)
            {
                this.UIFindPageItemBlockInstance(drawID, pageItemID, ref instance);
            }
        }

        /// <summary>
        /// Sends an empty otherInfo and handled = true. A call with three strings binds here, and a
        /// call with four binds to the overload below, which lets the caller supply otherInfo.
        /// </summary>
        public void HandleError(string message, Exception ex, string source = "")
        {
            if (this.UIHandleError != null)
            {
                this.UIHandleError(message, ex, source, "", true);
            }
        }

        public void HandleError(string message, Exception ex, string source, string otherInfo)
        {
            if (this.UIHandleError != null)
            {
                this.UIHandleError(message, ex, source, otherInfo, true);
            }
        }

        /// <summary>
        /// features and parameters become empty strings, not null, when omitted.
        /// </summary>
        public void AddLogEntry(string message, string features = "", string parameters = "")
        {
            if (this.UIAddLogEntry != null)
            {
                this.UIAddLogEntry(message, features, parameters);
            }
        }

        public void ActivateSwitchDesigner(BaseDesigner ActivatedFrom, object args)
        {
            UIActivateSwitchDesigner?.Invoke(ActivatedFrom, args);
        }

        public void ActivateKeyNoteDesigner(BaseDesigner ActivatedFrom, object args)
        {
            UIActivateKeyNoteDesigner?.Invoke(ActivatedFrom, args);
        }

        public void ActivatePanelDesigner(int drawID, ProductInsert insert)
        {
            UIActivatePanelDesigner?.Invoke(drawID, insert);
        }

        /// <summary>
        /// Logs to Microsoft App Center.
        /// </summary>
        public void AppCenterAddLogEntry(string eventName, string bucketName)
        {
            // Falls back to an empty name when the controller has no designer or the designer's
            // name is null, so the DesignerName property value is never null.
            string designerName = "";
            if (designer != null && designer.DesignerName != null)
            {
                designerName = designer.DesignerName;
            }

            if (UIAppCenterAddLogEntry != null)
            {
                // The bucket name goes into the handler's eventName slot, and the caller's
                // eventName travels as a property. For example, ("Opened", "Layout") logs event
                // "Layout" with EventName=Opened plus the designer's name.
                UIAppCenterAddLogEntry(bucketName, new Dictionary<string, string> { { "EventName", eventName }, { "DesignerName", designerName } });
            }
        }

        /// <summary>
        /// Logs to Microsoft App Center
        /// </summary>
        public void AppCenterAddLogEntry(string eventName, Dictionary<string, string> eventProperties)
        {
            // Unlike the overload above, this adds no DesignerName property. The caller's
            // eventName and dictionary reach the subscriber as given.
            if (UIAppCenterAddLogEntry != null)
            {
                UIAppCenterAddLogEntry(eventName, eventProperties);
            }
        }

        /// <summary>
        /// Raises UIHandleSilentError rather than UIHandleError. It has no handled flag, and source
        /// and otherInfo default to empty strings.
        /// </summary>
        public void SilentlyLogError(string message, Exception ex, string source = "", string otherInfo = "")
        {
            if (this.UIHandleSilentError != null)
            {
                this.UIHandleSilentError(message, ex, source, otherInfo);
            }
        }

        public void RaiseUpdateProjectProperties()
        {
            UIUpdateProjectProperties?.Invoke();
        }

        public void RaiseUpdateRoomLabelsVisibility()
        {
            UIUpdateRoomLabelsVisibility?.Invoke();
        }

        public void RaiseUpdateNPSVisibility()
        {
            UIUpdateNPSVisibility?.Invoke();
        }

        public void RaiseUpdateRoomFillByAssignment()
        {
            UIUpdateRoomFillByAssignment?.Invoke();
        }

        public void RaiseUpdateViewManagerPanel()
        {
            UIUpdateViewManagerPanel?.Invoke();
        }

        public void RaiseSaveBlank()
        {
            UISaveBlank?.Invoke();
        }

        public void RaiseClearAllLayoutUndoHistory()
        {
            UIClearAllLayoutUndoHistory?.Invoke();
        }

        /// <summary>
        /// The list is forwarded as given; an empty list still raises the event.
        /// </summary>
        public void RaiseDeleteConnections(List<ConnectionNode> nodes)
        {
            if(UIDeleteConnections != null)
            {
                UIDeleteConnections(nodes);
            }
        }

        /// <summary>
        /// Hands the command object to the subscriber; the removal itself is carried out there.
        /// </summary>
        public void RaiseRemoveSelectedPageItems(BaseCommand command)
        {
            if (RemoveSelectedPageItems != null)
            {
                RemoveSelectedPageItems(command);
            }
        }

        public void RaiseProjectUnitsChanged()
        {
            ProjectUnitsChanged?.Invoke();
        }

        public void RaiseAfterRisersRegenerated()
        {
            AfterRisersRegenerated?.Invoke();
        }

        public void RaiseSaveSettings()
        {
            UISaveSettings?.Invoke();
        }

        public void RaiseDebugPrintSmartRoomData()
        {
            UIDebugPrintSmartRoomData?.Invoke();
        }

        /// <summary>
        /// overrideMsg defaults to null and is forwarded unchanged. With no subscriber the result
        /// is Cancel, so a caller that proceeds only on Yes or No stops rather than continuing
        /// without a prompt.
        /// </summary>
        public DialogResult RaiseSaveProjectPrompt(string overrideMsg = null)
        {
            if (UISavePrompt != null)
            {
                return UISavePrompt(overrideMsg);
            }

            return System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Returns null when no subscriber is attached; otherwise it returns the subscriber's
        /// answer, which may itself be null.
        /// </summary>
        public R2Identifier? FindRiserIDForEnt(int drawID, int entID)
        {
            if (UIFindRiserIDForEnt != null)
            {
                return UIFindRiserIDForEnt(drawID, entID);
            }
            return null;
        }

        /// <summary>
        /// Find the PageItem that represents this Riser so that we can update its LinkedPrintPage data
        /// </summary>
        /// <param name="riserID"></param>
        public DrawingEntity? FindRiserPageItem(R2Identifier riserID, int partNum = 1, bool checkForOtherWireTypes = true)
        {
            // partNum defaults to 1 and checkForOtherWireTypes to true, and both are forwarded
            // unchanged. null comes back when nothing is attached.
            if (UIFindRiserPageItem != null)
            {
                return UIFindRiserPageItem(riserID, partNum, checkForOtherWireTypes);
            }
            return null;
        }

        /// <summary>
        /// Same fallback as FindRiserIDForEnt: null when no subscriber is attached, otherwise the
        /// subscriber's result.
        /// </summary>
        public DrawingEntity? FindDCHubSchedule(int drawID, int entID)
        {
            if (UIFindDCHUBSchedule != null)
            {
                return UIFindDCHUBSchedule(drawID, entID);
            }

            return null;
        }

        /// <summary>
        /// Route called when a room is renamed so we can update any related 
        /// risers.  This is needed for Smart Rooms and their riser assignments
        /// Be pass it off to any/all control with the side panel that need
        /// to be aware of the room name change.
        /// </summary>
        public void UpdateRisersForRoomRenamed(string oldName, string newName)
        {
            // Both names go through as plain strings; finding the risers tied to the old name is
            // done by the subscriber.
            if (UIUpdateRisersForRoomRenamed != null)
            {
                UIUpdateRisersForRoomRenamed(oldName, newName);
            }
        }

        public void ShowRiserSettingsDialog()
        {
            UIShowRiserSettingsDialog?.Invoke();
        }

        public DialogResult ShowMessageBox(string title, string message, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultbutton = MessageBoxDefaultButton.Button1)
        {
            // Goes straight to DotNetBar's MessageBoxEx with the project's MDI form as owner,
            // passing message as the text and title as the caption, and returns the button chosen.
            // Project.Instance is read on every call, so the project singleton must exist.
            return MessageBoxEx.Show(IXRARIX.Project.Project.Instance.MDIForm, message, title, buttons, icon, defaultbutton);
        }

        public void ShowToastNote(string message, bool isError = false)
        {
            // isError defaults to false and is forwarded together with the message.
            if (UIShowToastNote != null)
            {
                UIShowToastNote(message, isError);
            }
        }

        #region Product Swap Results
        /// <summary>
        /// Returns whatever object the subscriber creates for the tab, or null with no subscriber.
        /// Callers receive it untyped and must cast it.
        /// </summary>
        public object AddProductSwapResultsTab()
        {
            if (this.UIAddProductSwapResultsTab != null)
            {
                return this.UIAddProductSwapResultsTab();
            }
            return null;
        }
        #endregion Product Swap Results

        #region Symbol Group Results
        /// <summary>
        /// results groups sets of results by result type. The dictionary goes to the subscriber
        /// unchanged, and the created tab object comes back, or null when none is attached.
        /// </summary>
        public object AddPanelGenResultsTab(Dictionary<PanelGenResult.ResultTypes, HashSet<PanelGenResult>> results)
        {
            if (this.UIAddPanelGenResultsTab != null)
            {
                return this.UIAddPanelGenResultsTab(results);
            }
            return null;
        }
        #endregion Symbol Group Results

        #region Log Errors Results
        public void RemoveResultsTab()
        {
            if (this.UIRemoveResultsTab != null)
            {
                this.UIRemoveResultsTab();
            }
        }
        #endregion Log Errors Results

        /// <summary>
        /// Passes the group's drawing ID first and the instance group's drawing ID second; swapping
        /// them would reverse which one is resynced from which.
        /// </summary>
        public void ResyncSymbolGroupInstance(int grpDrawID, int instanceGrpDrawID)
        {
            if (UIResyncSymbolGroupInstance != null)
            {
                UIResyncSymbolGroupInstance(grpDrawID, instanceGrpDrawID);
            }
        }

        public void ReloadLayoutRibbonBar()
        {
            if (this.UIReloadLayoutRibbonbar != null)
            {
                this.UIReloadLayoutRibbonbar();
            }
        }

        /// <summary>
        /// Yields the subscriber's page data for layoutID, or null when none is attached.
        /// </summary>
        public BaseDesignerData GetLinkedPrintPage(int layoutID)
        {
            if (this.UIGetLinkedPrintPage != null)
            {
                return this.UIGetLinkedPrintPage(layoutID);
            }

            return null;
        }

        public void DeleteLinkedPrintPages(int layoutID)
        {
            if (this.UIDeleteLinkedPrintPages != null)
            {
                this.UIDeleteLinkedPrintPages(layoutID);
            }
        }

        /// <summary>
        /// null here means no subscriber is attached, so callers have to handle a missing layout
        /// designer.
        /// </summary>
        public BaseDesigner GetMainLayoutDesigner()
        {
            if (this.UIGetMainLayoutDesigner != null)
            {
                return this.UIGetMainLayoutDesigner();
            }

            return null;
        }
        
        public void CheckSubmittalCreateButtonEnabled()
        {
            if (this.UICheckSubmittalCreateButtonEnabled != null)
            {
                this.UICheckSubmittalCreateButtonEnabled();
            }
        }

        public void SyncViewportBackgroundLayers(int layoutID)
        {
            if (UISyncViewportBackgroundLayers != null)
            {
                UISyncViewportBackgroundLayers(layoutID);
            }
        }

        /// <summary>
        /// The new name and its date arrive as one combined string; splitting it, if needed,
        /// happens in the subscriber.
        /// </summary>
        public void UpdateRevisionLayers(string oldName, string newNameAndDate)
        {
            if (UIUpdateRevisionLayers != null)
            {
               UIUpdateRevisionLayers(oldName, newNameAndDate);
            }
        }

        /// <summary>
        /// drawingID tells the subscriber which drawing the deleted entities came from.
        /// </summary>
        public void RemoveTabsForDeletedEntities(int drawingID, ICollection<Entity> deleted)
        {
            if (UIRemoveTabsForDeletedEntities != null)
            {
                UIRemoveTabsForDeletedEntities(drawingID, deleted);
            }
        }

        public void RemoveTabsForDeletedProduct(Product product)
        {
            if (UIRemoveTabsForDeletedProduct != null)
            {
                UIRemoveTabsForDeletedProduct(product);
            }
        }

        public void ForceViewportLayersSync()
        {
            if (UIForceViewportLayersSync != null)
            {
                UIForceViewportLayersSync();
            }
        }

        /// <summary>
        /// -1 is the fallback when no subscriber is attached; any other value comes from the
        /// subscriber.
        /// </summary>
        public int GetInstallStatus(Guid id)
        {
            if (UIGetInstallStatus != null)
            {
                return UIGetInstallStatus(id);
            }

            return -1;
        }

        public Dictionary<int, HashSet<int>> GetHiddenLayersPerDrawingForCloud()
        {
            if (UIGetHiddenLayersPerDrawingForCloud != null)
            {
                return UIGetHiddenLayersPerDrawingForCloud();
            }

            // Returns a fresh empty dictionary rather than null when nothing is attached, so
            // callers can iterate the result without a null check.
            return new Dictionary<int, HashSet<int>>();
        }

        public void RefreshLayoutDesigner()
        {
            if (this.UIRefreshLayoutDesigner != null)
            {
                this.UIRefreshLayoutDesigner();
            }
        }

        /// <summary>
        /// Set only by the constructor and never reassigned in this class; it may be null.
        /// </summary>
        private BaseDesigner designer;

        public void ShowNotificationBar(string msg, NotificationType type = NotificationType.Information, int timeout = 0, bool showCloseButtons = true)
        {
            // The bar is built on first use, or again after the old one was disposed. Later calls
            // reuse the same bar even if another designer has become active, because the designer
            // is looked up only when a new bar is made.
            if (notificationBar == null || notificationBar.IsDisposed)
            {
                // Prefers the controller's own designer and falls back to the project's active
                // designer. With neither available the message is dropped and no bar is created.
                BaseDesigner currentDesigner = designer ?? IXRARIX.Project.Project.Instance.ActiveDesigner;
                if (currentDesigner == null)
                    return;

                notificationBar = new NotificationBar();
                notificationBar.Location = new Point(0, currentDesigner.NotificationBarHeight);
                // Width is the designer's width minus 16; for example, a 1200-wide designer gets a
                // 1184-wide bar. The top, left and right anchor then stretches it as the designer
                // resizes while keeping the bar's own height.
                notificationBar.Size = new Size(currentDesigner.Size.Width - 16, notificationBar.Size.Height);
                notificationBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                // Adding the bar to the designer's Controls ties it to the designer's lifetime.
                // Disposing the designer disposes the bar, and the IsDisposed check above then
                // leads to a new bar.
                currentDesigner.Controls.Add(notificationBar);
                // Brought to the front so it draws over the designer's other child controls
                // instead of behind them.
                notificationBar.BringToFront();
            }

            // Every alias in NotificationType shares a value with one of these three cases, so
            // every named member shows a message. An out-of-range cast value matches no case,
            // leaving the bar created but without this message.
            switch (type)
            {
                case NotificationType.Information:
                    // timeout and showCloseButtons go straight to the bar. The default timeout is
                    // 0, and the three named time constants below can be passed instead.
                    notificationBar.AddInfoNotification(msg, timeout, showCloseButtons);
                    break;
                case NotificationType.Warning:
                    notificationBar.AddWarningNotification(msg, timeout, showCloseButtons);
                    break;
                case NotificationType.Error:
                    notificationBar.AddErrorNotification(msg, timeout, showCloseButtons);
                    break;
            }
        }

        public void CancelNotifications()
        {
            // Does nothing if no bar has been created yet.
            notificationBar?.ForceHideNotificationBar();
        }

        /// <summary>
        /// These delegate types are nested in the controller, so outside code names them through
        /// AppUIController.
        /// </summary>
        public delegate void AfterRisersRegeneratedHandler();

        public delegate void UIRecalcRibbonHandler();

        public delegate void UIShowUIProgressBarHandler(bool isVisible, int value, int maxValue);

        public delegate void ProjectUnitsChangedHandler();

        /// <summary>
        /// Created by ShowNotificationBar on first use and replaced only after it has been
        /// disposed.
        /// </summary>
        private NotificationBar notificationBar;
        /// <summary>
        /// Three named durations in increasing order: 5000, 7000 and 15000.
        /// </summary>
        public const int ShortNotificationTime = 5000;
        public const int StandardNotificationTime = 7000;
        public const int LongNotificationTime = 15000;

        /// <summary>
        /// Information, Warning and Error take 0, 1 and 2, and every other name is an alias of one
        /// of them. A new distinct kind appended after ERROR = Error would get 3 and be unique, but
        /// ShowNotificationBar's switch would need a case for it before anything showed.
        /// </summary>
        public enum NotificationType
        {
            Information,
            Warning,
            Error,
            // Other names callers use for the members above.
            WARNING = Warning, Warn = Warning, Attention = Warning, Reminder = Warning,
            INFO = Information, INFORMATION = Information, Info = Information, Notification = Information,
            Message = Information, Loading = Information, Success = Information, Status = Information,
            Tip = Information, Default = Information, Help = Information,
            ERROR = Error
        }

        /// <summary>
        /// Properties through AppPanel take 0 to 13, and the names after the comment are aliases.
        /// For example, Whatzit == Properties == 0 and ProdSwapResults == Results == 8.
        /// </summary>
        public enum SidePanelTypes
        {
            Properties,
            Layers,
            Statistics,
            Project,
            Toolbox,
            Favorites,
            AuditCorrect,
            SmartRoom,
            Results,
            SiteComments,
            ProductMining,
            DetailsPanel,
            Spec,
            /// <summary>
            /// New distinct panels belong here, before the aliases. One appended after UserTemplate
            /// = Favorites would take Favorites + 1 = 6, the value of AuditCorrect.
            /// </summary>
            AppPanel,
            // Other names callers use for the members above.
            ProjectExplorer = Project,
            Display = Layers, ViewManager = Layers,
            ProductSelection = Toolbox, CommandControls = Toolbox, Tools = Toolbox,
            AuditAndCorrect = AuditCorrect, CorrectAudit = AuditCorrect, Corrections = AuditCorrect,
            Whatzit = Properties,
            SmartRoom2 = SmartRoom,
            PanelGenResults = Results, ProdSwapResults = Results, ProductSwapResults = Results,
            UserTemplate = Favorites
        }

        /// <summary>
        /// Signatures for the events above. A delegate with a non-void return, such as
        /// RenameDesignerDataHandler, is what lets the matching method hand back the subscriber's
        /// result.
        /// </summary>
        public delegate void AddPrintPageHandler();
        public delegate void ActivateDesignerHandler(BaseDesigner ToActivate, BaseDesigner ActivatedFrom, Object args);
        public delegate void ActivateSwitchDesignerHandler(BaseDesigner ActivatedFrom, Object args);
        public delegate void ActivateDesignerFromDataHandler(Object ToActivate);
        public delegate void ActivateKeyNoteDesignerHandler(BaseDesigner ActivatedFrom, Object args);
        public delegate void ActivatePanelDesignerHandler(int drawID, ProductInsert insert);
        public delegate void ActivateProjectNoteDesignerHandler(BaseDesigner ActivatedFrom, Object args);
        public delegate void CondenseDesignerHandler(BaseDesigner ToActivate);
        /// <summary>
        /// handled is always true when raised from either HandleError overload.
        /// </summary>
        public delegate void UIErrorHandler(String message, Exception ex, String source, String otherInfo, Boolean handled);
        /// <summary>
        /// Same parameters as UIErrorHandler, minus the handled flag.
        /// </summary>
        public delegate void UISilentErrorLogHandler(string message, Exception ex, string source, string otherInfo);
        public delegate void UIAddLogEntryHandler(string message, string features, string parameters);
        public delegate void UIAppCenterAddLogEntryHandler(String eventName, Dictionary<string, string> eventProperties);
        public delegate void UIShowToastNoteHandler(string message, bool isError);
        public delegate void CloseAndActivateDesignerHandler(BaseDesigner ToActivate, BaseDesigner ToClose);
        public delegate void DesignerPropsChangedHandler(BaseDesigner designer);
        public delegate void RefreshProjectExplorerHandler();
        public delegate void ImportProjectHandler();
        public delegate void CopyPasteFromOtherProjectHandler(string jsonLocation);
        public delegate void SavePrintPageCopyPasteDataHandler(int designerID);
        public delegate void CreateLinkedPrintPagesHandler();
        /// <summary>
        /// Its bool result becomes RaiseRenameDesignerData's return value.
        /// </summary>
        public delegate bool RenameDesignerDataHandler(int ID, string newName);
        public delegate void UIStatusBar1UpdateHandler(string msg);
        public delegate void UIStatusBar2UpdateHandler(double x, double y, double zoom);
        public delegate void UIStatusBar3UpdateHandler(string msg);
        public delegate void UIStatusBar1PriorityHandler(AppUIController.Priority priority);
        /// <summary>
        /// Select the side panel that should be active
        /// </summary>
        /// <param name="panel"></param>
        public delegate void UISelectSidePanelHandler(AppUIController.SidePanelTypes panel);
        /// <summary>
        /// Set the visibility of a selected side panel button
        /// </summary>
        /// <param name="panel">side panel</param>
        /// <param name="visible">set it visible or not</param>
        public delegate void UISetSidePanelVisibilityHandler(AppUIController.SidePanelTypes panel, Boolean visible);
        /// <summary>
        /// Save the current selected side panel to the supplied side
        /// </summary>
        /// <param name="right">if True insert into right panel selections otherwise save to the left side</param>
        public delegate void UISaveSidePanelSelectedHandler(Boolean right);
        /// <summary>
        /// Load the side panel selections for the supplied side and switch to the default switch panel
        /// </summary>
        /// <param name="right">If True load from the right panel selected settings otherwise left side selections</param>
        public delegate void UILoadSidePanelSelectedHandler(Boolean right);
        /// <summary>
        /// Make the tab action at the supplied location as visible or not
        /// </summary>
        /// <param name="ribbonText"></param>
        /// <param name="visible"></param>
        public delegate void UISetRibbonTabVisibleHandler(string ribbonText, Boolean visible);
        /// <summary>
        /// Make a backstage panel the default active backstage panel
        /// </summary>
        /// <param name="panel"></param>
        public delegate void UIShowBackStagePanelHandler(AppUIController.backStagePanels panel);
        /// <summary>
        /// Select the ribbon action at the supplied index to open it when the ribbon is not in Backstage mode
        /// </summary>
        /// <param name="index"></param>
        public delegate void UISelectRibbonTabHandler(int index);
        public delegate void UIFindAndSelectEntity(Guid id);
        /// <summary>
        /// The parameter named id carries a collection of ids. RaiseShowComments always sets
        /// forceRefresh to false.
        /// </summary>
        public delegate void ShowCommentHandler(IEnumerable<Guid> id, Guid? primary, bool forceRefresh);
        public delegate void UIUpdateRibbonTabHandler(int index, string name, Boolean visible, Boolean selected);
        public delegate void UIShowUIBusyHandler(Boolean isBuzy, bool showCircleProgress);
        public delegate void UISetCopyPasteHandler(Boolean enableCut, Boolean enableCopy, Boolean enablePaste);
        /// <summary>
        /// The action names may arrive as empty strings or null, depending on which SetUndoUI
        /// overload raised the event.
        /// </summary>
        public delegate void UISetUndoHandler(bool enableUndo, string undoActionName, Boolean enableRedo, string redoActionName);
        public delegate void UISetIsDirtyHandler();
        public delegate void UIMarkAsIsDirtyHandler();
        public delegate void UISetPropertiesHandler(Boolean enablePropButton);
        public delegate void UIHandleKeyDownEventHandler(KeyEventArgs e);
        public delegate void UIHandleKeyPressEventHandler(KeyPressEventArgs e);
        public delegate void UICloseActiveDesignerHandler();
        public delegate void UIUpdateProjectPropertiesHandler();
        public delegate void UIUpdateRoomLabelsVisibilityHandler();
        public delegate void UIUpdateNPSVisibilityHandler();
        public delegate void UIUpdateRoomFillByAssignmentHandler();
        public delegate void UIUpdateViewManagerPanelHandler();
        /// <summary>
        /// ref lets the subscriber hand the found BlockInsert back through the parameter instead of
        /// a return value.
        /// </summary>
        public delegate void UIFindPageItemBlockInstanceHandler(int drawID, int pageItemID, ref BlockInsert instance);
        public delegate void UISaveBlankHandler();
        public delegate void UIClearAllLayoutUndoHistoryHandler();
        public delegate void UIDeleteConnectionsHandler(List<ConnectionNode> nodes);
        public delegate void RemoveSelectedPageItemsHandler(BaseCommand command);
        /// <summary>
        /// A null return lets the subscriber report that no riser matched.
        /// </summary>
        public delegate R2Identifier? UIFindRiserIDForEntHandler(int drawingID, int entID);
        public delegate DrawingEntity? UIFindRiserPageItemHandler(R2Identifier riserID, int partNum, bool checkForOtherWireTypes);
        public delegate DrawingEntity? UIFindDCHUBScheduleHandler(int drawingID, int entityID);
        public delegate void UIUpdateRisersForRoomRenamedHandler(string oldName, string newName);
        public delegate void UISaveSettingsHandler();
        public delegate void UIDebugPrintSmartRoomDataHandler();
        /// <summary>
        /// Its result becomes RaiseSaveProjectPrompt's return value, with Cancel used instead when
        /// nothing subscribes.
        /// </summary>
        public delegate DialogResult UISavePromptHandler(string overrideMsg);
        public delegate void BringToFrontHandler();
        public delegate void UIShowRiserSettingsDialogHandler();
        /// <summary>
        /// Returns the created tab as object, so AddProductSwapResultsTab's caller has to cast it.
        /// </summary>
        public delegate object UIAddProductSwapResultsTabHandler();
        public delegate object UIAddPanelGenResultsTabHandler(Dictionary<PanelGenResult.ResultTypes, HashSet<PanelGenResult>> results);
        public delegate void UIResultsTabHandler();
        public delegate void UIResyncSymbolGroupInstanceHandler(int grpDrawID, int instanceGrpDrawID);
        public delegate void UIReloadLayoutRibbonbarHandler();
        public delegate void UISOADebugHandler();
        /// <summary>
        /// Its result is returned by GetLinkedPrintPage, with null used when nothing subscribes.
        /// </summary>
        public delegate BaseDesignerData GetLinkedPrintPageHandler(int layoutID);
        public delegate void DeleteLinkedPrintPagesHandler(int layoutID);
        public delegate BaseDesigner GetMainLayoutDesignerHandler();
        public delegate void UICheckSubmittalCreateButtonEnabledHandler();
        public delegate void UISyncViewportBackgroundLayersHandler(int layoutID);
        public delegate void UIUpdateRevisionLayersHandler(string oldName, string newNameAndDate);
        public delegate void UIRemoveTabsForDeletedEntitiesHandler(int drawingID, ICollection<Entity> deleted);
        public delegate void UIRemoveTabsForDeletedProductHandler(Product product);
        public delegate void UIForceViewportLayersSyncHandler();
        public delegate void UIShowSettingsTabHandler();
        public delegate void UIHideSettingsTabHandler();
        public delegate void UIAddSettingsTabHandler();
        public delegate void UIRemoveSettingsTabHandler();
        public delegate void UISelectedEntitiesUpdatedHandler(IEnumerable<Entity> selected);
        public delegate string UIGetCurrentSelectedTabHandler(bool rightSidebar);
        /// <summary>
        /// GetInstallStatus returns this int, or -1 when no handler is attached.
        /// </summary>
        public delegate int UIGetInstallStatusHandler(Guid id);
        /// <summary>
        /// GetHiddenLayersPerDrawingForCloud returns this dictionary, or a new empty one when no
        /// handler is attached.
        /// </summary>
        public delegate Dictionary<int, HashSet<int>> UIGetHiddenLayersPerDrawingForCloudHandler();
        public delegate void UIRefreshLayoutDesignerHandler();
    }
}
