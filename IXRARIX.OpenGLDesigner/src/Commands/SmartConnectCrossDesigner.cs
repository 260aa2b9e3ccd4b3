/*
 * Connects a product insert picked in another drawing to a product insert in the drawing now
 * shown, and marks the link at each end with a short stub wire and a text tag. Start resolves the
 * source insert from currentDrawEnt, which the caller sets before starting the command. Mouse
 * moves then preview a stub and labels on the hovered insert, which becomes nextInsert.
 * AttemptToConnect builds the bridge connection, retrying with the ends reversed if the first
 * attempt throws, and CreateTags adds the tags, stubs and one undo point per drawing. Execute
 * hands off to a plain SmartConnect, DesignerDataChanged restarts or redirects the command when
 * the shown drawing changes, and two static flags that Space cycles set the tag corner for every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using System.ComponentModel;



namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Smart Connect Cross Designs")]
    public class SmartConnectCrossDesigner : SmartConnect
    {

        /// <summary>
        /// Whether the tag and stub go above (true) or below (false) the connection point; it is
        /// static, so the choice carries over to every later instance, including those
        /// DesignerDataChanged creates.
        /// </summary>
        public static bool BridgeTagUp = true;
        /// <summary>
        /// Written by DetermineWireLayer with whether the layer lookup added a new layer;
        /// CreateTags reads it to decide whether to refresh the layers panel.
        /// </summary>
        public bool LayerAdded;
        /// <summary>
        /// Whether the tag sits left (true) or right (false) of the connection point; it is static
        /// like BridgeTagUp and cycled together with it by Space.
        /// </summary>
        public static bool BridgeTagLeft = true;
        /// <summary>
        /// Becomes true only after AttemptToConnect builds a connection; while it is false, Execute
        /// cancels instead of finishing.
        /// </summary>
        private bool connectionMade = false;
        /// <summary>
        /// The source insert in the other drawing, with (-1, -1) meaning none; callers set it
        /// before the command starts because Start reads it, and both Cancel and Execute reset it.
        /// </summary>
        public DrawingEntity currentDrawEnt = new DrawingEntity(-1, -1);
        /// <summary>
        /// Preview id of the bridge tag text drawn at the stub end; it is -1 when none is shown,
        /// and only ids above zero are deleted.
        /// </summary>
        private int PreviewBridgeTextID = -1;

        public SmartConnectCrossDesigner(OpenGLDesigner designer) : base(designer)
        {

            _id = 1;
            _name = "SmartConnectCrossDesigner";
            _shortcutKey = "scc";
            StatusBarName = "SMART CROSS CONNECT";
            // DefineSteps formats StatusBarName into the pick prompt, so it must run after
            // StatusBarName is assigned.
            DefineSteps();
        }

        /// <summary>
        /// Space moves the tag corner through four positions in turn; the key is still passed to
        /// the base handler afterwards.
        /// </summary>
        public override bool HandleKeyDown(KeyEventArgs e)
        {

            if (e.KeyCode == Keys.Space)
            {

                // Starting from up-left (both flags true), presses give up-right, down-right,
                // down-left and then up-left again; each press changes exactly one flag.
                if (BridgeTagUp)
                {

                    if (BridgeTagLeft) { BridgeTagLeft = false; }
                    else { BridgeTagUp = false; }

                }
                else
                {

                    if (BridgeTagLeft) { BridgeTagUp = true; }
                    else { BridgeTagLeft = true; }

                }

            }

            return base.HandleKeyDown(e);

        }

        /// <summary>
        /// Both handlers only clear the step flags, so no single step of this command is undone or
        /// redone; the finished connection is undone through the undo points CreateTags commits.
        /// </summary>
        public override void UndoStep()
        {
            HasUndoableSteps = false;
            HasRedoableSteps = false;
        }

        public override void RedoStep()
        {
            HasUndoableSteps = false;
            HasRedoableSteps = false;
        }


        /// <summary>
        /// Redraws the preview for the insert under the cursor: a stub wire, a bridge tag naming
        /// the source insert and its drawing, and a label for the wire type that would be used.
        /// </summary>
        public override bool HandleMouseMove(MouseEventArgs e)
        {

            // Until Start has resolved a source insert there is nothing to connect from, so the
            // move is consumed without drawing.
            if (currentInsert == null)
                return true;
            // Update the mouse move args
            lastMouseMoveArgs = e;

            // Every move deletes the previous preview entities first, so the preview vanishes when
            // the cursor leaves an insert and is rebuilt while it stays over one.
            OGdesigner.PreviewStartFrame();
            if (PreviewSplineID > 0)
            {
                OGdesigner.PreviewDelete(PreviewSplineID);
                PreviewSplineID = -1;
            }
            if (PreviewTextID > 0)
            {
                OGdesigner.PreviewDelete(PreviewTextID);
                PreviewTextID = -1;
            }

            if (PreviewBridgeTextID > 0)
            {
                OGdesigner.PreviewDelete(PreviewBridgeTextID);
                PreviewBridgeTextID = -1;
            }

            // Only the first picked id is used; an empty pick leaves entID at 0 and goes straight
            // to the redraw.
            OGdesigner.PickGetPointData(e.X, e.Y, new IXRARIX.BaseDesigner.EntityManager.EntityManager.SelectionFilter[1], null);
            List<uint> selectedEntities = OGdesigner.PickGetEntityIds(e.X, e.Y);
            int entID = 0;
            if (selectedEntities.Count > 0)
                entID = (int)selectedEntities[0];
            if (entID > 0)
            {
                // Clears the old highlight once the cursor reaches a different entity.
                if (entID != lastHiLiteID && lastHiLiteID > 0)
                {
                    OGdesigner.HiLiteClear();
                    lastHiLiteID = -1;
                }
                // Picked entities that are not product inserts get no preview.
                ProductInsert insert = designer.EntManager.GetProductInstance(entID) as ProductInsert;
                if (insert != null)
                {
                    // The source insert itself gets no preview. nextInsert is recorded here, so
                    // the insert last hovered is the one AttemptToConnect connects to.
                    if (insert != currentInsert)
                    {
                        string labelToUse = "";
                        Color color = Color.Black;
                        // Default color and style, kept when no usable wire style is found.
                        LineStyle style = new LineStyle((int)LineStyle.openGLStyles.DASHED, LineStyle.openGLStyles.SOLID);
                        Product wireProd = null;
                        nextInsert = insert;
                        lastHiLiteID = insert.ID;
                        OGdesigner.HiLite(insert.ID);

                        // The preview look follows the candidate wire types. None gives a red "X".
                        // One gives that wire's color, style and catalog name. With several, the
                        // default wire is used when its catalog name matches a candidate, ignoring
                        // case; otherwise the result is a dark gray "*".
                        List<Product> possibleWires = GetPossibleWireTypes(true);

                        if (possibleWires.Count <= 0)
                        {
                            color = Color.Red;
                            labelToUse = "X";
                        }
                        else if (possibleWires.Count == 1)
                        {
                            wireProd = possibleWires[0];

                            if (possibleWires[0] != null)
                            {
                                Polyline PLstyle = possibleWires[0].GetWireLineStyle();
                                if (PLstyle != null)
                                {
                                    Layer wLayer = FindWireLayerForPreview(possibleWires[0]);

                                    if (wLayer != null)
                                    {
                                        // The layer's color is used only when the layer colors by
                                        // layer; otherwise, or when no layer is found, the
                                        // polyline's own color is used.
                                        if (wLayer.ColorMode == Layer.ColorModes.ByLayer)
                                            color = wLayer.Color;
                                        else
                                            color = PLstyle.Color;
                                    }
                                    else
                                        color = PLstyle.Color;
                                    style = PLstyle.Style;
                                    labelToUse = possibleWires[0].Catalog;
                                }
                            }
                        }
                        else
                        {
                            bool found = false;
                            string defaultWireName = GetDefaultWireForInserts();

                            if (defaultWireName != null)
                            {
                                foreach (var wireProduct in possibleWires)
                                {
                                    // A matching candidate whose style is null is passed over and
                                    // the search goes on.
                                    if (wireProduct.Catalog.ToLower() == defaultWireName.ToLower())
                                    {
                                        Polyline PLstyle = wireProduct.GetWireLineStyle();
                                        if (PLstyle != null)
                                        {
                                            Layer wLayer = FindWireLayerForPreview(wireProduct);

                                            if (wLayer != null)
                                            {
                                                if (wLayer.ColorMode == Layer.ColorModes.ByLayer)
                                                    color = wLayer.Color;
                                                else
                                                    color = PLstyle.Color;
                                            }
                                            else
                                                color = PLstyle.Color;
                                            style = PLstyle.Style;
                                            labelToUse = wireProduct.Catalog;
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!found)
                            {
                                color = Color.DarkGray;
                                labelToUse = "*";
                            }
                        }
                        // The tag shows the product label, or the catalog name when the user
                        // setting for CAD style blocks is on.
                        bool useLabels = true;
                        if (Project.Project.Instance != null && Project.Project.Instance.settings != null)
                        {
                            if (Project.Project.Instance.settings.User.UseCADStyleBlocks)
                                useLabels = false;
                        }
                        Product prod = Project.Project.Instance.ProductSchedule.GetProduct(currentInsert.ProductID);
                        // The tag names the source product and the drawing it lives in, both found
                        // through currentInsert and currentDrawEnt.
                        BaseDesignerData baseData = Project.Project.Instance.GetDrawingData(currentDrawEnt.DrawingID);
                        // For a source product labelled "P1" on a drawing named "Level 2", with
                        // display ids off, the text is "To P1 on Level 2"; with them on, the
                        // display id follows the label in brackets.
                        string text = String.Format("To {0}{2} on {1}", (useLabels ? prod.Label : prod.Catalog), baseData.Name,
                            (designer.EntManager.ShowPID ? String.Format(" ({0})", Project.Project.Instance.DisplayIDManager.GetIDString(baseData.ID, currentInsert.ID)) : ""));


                        // The stub runs from the tag corner to the connection point; with both
                        // flags true and the point at (10, 10), it starts at (7, 13).
                        CustomSpline spline = new CustomSpline(nextInsert.GetConnectionLoc() + new Vector3(BridgeTagLeft ? -3 : 3, BridgeTagUp ? 3 : -3), nextInsert.GetConnectionLoc(), new List<Vector3>());

                        // wireDirection is true for the up-right and down-left corners, where the
                        // flags differ, matching the rule CreateTags uses for the end in the open
                        // drawing.
                        wireDirection = BridgeTagLeft == BridgeTagUp ? false : true;

                        Spline PVspline = CreateWire(spline, wireProd, color, style, true);
                        
                        // The tag and label are added only when the stub wire was created.
                        if (PVspline != null)
                        {
                            PVspline.StartCap = new LineCap(LineCap.CapStyle.SquareCap);
                            PreviewSplineID = PVspline.ID;
                            OGdesigner.PreviewAdd(PVspline);

                            Entity PVtext = CreatePreviewText(text,
                                color,
                                nextInsert.GetConnectionLoc() + new Vector3((BridgeTagLeft ? -3 : 3), (BridgeTagUp ? 3 : -3)));

                            IXRARIX.BaseDesigner.Drawing.Text PVTextA = PVtext as IXRARIX.BaseDesigner.Drawing.Text;
                            if (PVTextA != null)
                            {
                                // The text aligns away from the stub: a tag to the left is
                                // right-aligned so it ends at the stub's start, and a tag above is
                                // bottom-aligned so it sits over that point.
                                PVTextA.HorizontalAlignment = BridgeTagLeft ? Text.HAlign.Right : Text.HAlign.Left;
                                PVTextA.VerticalAlignment = BridgeTagUp ? Text.VAlign.Bottom : Text.VAlign.Top;
                                PVTextA.HasWipeout = true;
                                // Font size comes from the drawing's product label height, the
                                // same height CreateTags gives the real tags.
                                PVTextA.Font = new System.Drawing.Font("Arial", Project.Project.Instance.GetDrawingEntities(designer.DesignerID).ProductLabelHeight);

                                PreviewBridgeTextID = PVtext.ID;
                                OGdesigner.PreviewAdd(PVtext);
                            }

                            // The wire type label sits at the stub's midpoint shifted by this
                            // offset and is aligned opposite to the bridge tag horizontally.
                            Vector3 offset = new Vector3(0, 0.5, 3.0);

                            Entity PVtext2 = CreatePreviewText(labelToUse,
                                color,
                                PVspline.SplineLineAtTime(.5) + offset);

                            IXRARIX.BaseDesigner.Drawing.Text PVText2 = PVtext2 as IXRARIX.BaseDesigner.Drawing.Text;

                            if (PVText2 != null)
                            {
                                PVText2.HorizontalAlignment = BridgeTagLeft ? Text.HAlign.Left : Text.HAlign.Right;
                                PVText2.VerticalAlignment = BridgeTagUp ? Text.VAlign.Bottom : Text.VAlign.Top;
                                PVText2.Font = new System.Drawing.Font("Arial", Project.Project.Instance.GetDrawingEntities(designer.DesignerID).ProductLabelHeight);

                                PreviewTextID = PVtext2.ID;
                                OGdesigner.PreviewAdd(PVtext2);
                            }

                        }
                    }
                }
            }
            // Redraws on every move, including when nothing was picked, so deleted previews
            // disappear.
            OGdesigner.Draw();
            return true;
        }


        /// <summary>
        /// Resolves the source insert from currentDrawEnt and cancels when its drawing data, that
        /// data's entity manager or the insert cannot be found; otherwise it begins the single pick
        /// step.
        /// </summary>
        public override void Start()
        {
            // Raise the status changed event
            RaiseCommandStatusChanged(StatusTypes.StatusMessage, String.Format("{0} - Command Started", StatusBarName));

            currentInsert = null;

            // Go get the designer data for our drawing entity
            BaseDesignerData data = Project.Project.Instance.GetDrawingData(currentDrawEnt.DrawingID);
            if (data == null)
            {
                Cancel();
                return;
            }
            if (data.EntMgr == null)
            {
                Cancel();
                return;
            }
            currentInsert = data.EntMgr.GetProductInstance(currentDrawEnt.EntityID) as ProductInsert;

            if (currentInsert == null)
            {
                Cancel();
                return;
            }

            currentStep = pick;
            currentStep.Begin();
        }

        /// <summary>
        /// Does nothing while noExecuteOnCancel is set, so DesignerDataChanged can start a
        /// sub-insert step without wiping this command's state; otherwise it ends the preview and
        /// resets every picked insert and currentDrawEnt.
        /// </summary>
        public override void Cancel()
        {

            if (!noExecuteOnCancel)
            {
                OGdesigner.PreviewEnd();
                OGdesigner.SelectedClear();

                PreviewSplineID = -1;
                PreviewTextID = -1;
                PreviewBridgeTextID = -1;
                PreviewNumberIDs = null;
                currentInsert = null;
                nextInsert = null;
                currentSymbolGroupSubInsert = null;
                nextSymbolGroupSubInsert = null;
                currentDrawEnt = new DrawingEntity(-1, -1);

                // Raise our command completed event
                RaiseCommandStatusChanged(StatusTypes.CommandCanceled, String.Format("{0} - Command Canceled", StatusBarName));

                selectedEntities.Clear();
                OGdesigner.Draw();
            }

        }

        /// <summary>
        /// Finishes only after a successful AttemptToConnect; otherwise it cancels and reports
        /// failure.
        /// </summary>
        public override bool Execute()
        {
            // Don't connect anything if the connection wasn't made
            if (!connectionMade)
            {
                Cancel();
                return false;
            }

            // Previews are removed and their ids reset before the follow-on command starts, so
            // none remain in this designer.
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            PreviewSplineID = -1;
            PreviewTextID = -1;
            PreviewBridgeTextID = -1;
            PreviewNumberIDs = null;

            // Raise our command completed event
            RaiseCommandStatusChanged(StatusTypes.CommandSuccess, String.Format("{0} - Cross connection made", StatusBarName));

            selectedEntities.Clear();
            OGdesigner.Draw();

            // currentInsert now holds the insert picked in this drawing, because AttemptToConnect
            // moved nextInsert into it. If that insert still has free ports in drawData, a plain
            // SmartConnect continues from it with the same DynamicHeight and CurveHeight.
            if (currentInsert != null)
            {
                if (SmartConnect.HasAvailablePorts(currentInsert, drawData.ID))
                {
                    SmartConnect newConnect = new SmartConnect(designer as OpenGLDesigner);
                    designer.StartCommand(newConnect, new List<Entity>() { currentInsert });
                    newConnect.DynamicHeight = DynamicHeight;
                    newConnect.CurveHeight = CurveHeight;
                }
            }

            // These are reset only after the follow-on command has been given currentInsert.
            currentInsert = null;
            nextInsert = null;
            currentSymbolGroupSubInsert = null;
            nextSymbolGroupSubInsert = null;
            currentDrawEnt = new DrawingEntity(-1, -1);

            return true;
        }

        /// <summary>
        /// Decides what happens to the command when the shown drawing changes. Only the matching
        /// symbol group branch keeps this command alive. Every other path ends in Cancel, including
        /// the Normal branches after they start their replacement command.
        /// </summary>
        public override void DesignerDataChanged(BaseDesignerData currentData, BaseDesigner.BaseDesigner currentDesigner)
        {
            bool Designerswitched = true;
            if (currentDesigner != null && Project.Project.Instance.PreviousDesignerData != null)
            {
                // When the new drawing is the one behind the selected symbol group insert, a
                // PickSymbolGroupSubInsert step is started that refers back to this command and to
                // the previous drawing data.
                if (currentData.KindOfDesigner == (BaseDesignerData.Kind.SymbolGroup) && selectedSymbolGroupInsert != null)
                {
                    BaseDesigner.Project.SymbolGroup connectionsSymGroup = Project.Project.Instance.SymGroupManager.GetGroup(selectedSymbolGroupInsert.ProductID);
                    if (connectionsSymGroup != null)
                    {
                        var selectedDrawingData = connectionsSymGroup.GetDrawDataForInsert(Project.Project.Instance.PreviousDesignerData.ID, selectedSymbolGroupInsert.ID);
                        if (selectedDrawingData != null && selectedDrawingData.ID == currentData.ID)
                        {
                            Designerswitched = false;
                            OpenGLDesigner glDesigner = (OpenGLDesigner)currentDesigner;
                            PickSymbolGroupSubInsert newStep = new PickSymbolGroupSubInsert(glDesigner);
                            newStep.connectCommand = this;
                            newStep.previousDrawData = drawData;
                            // This stays true only while the step starts, so a Cancel reached
                            // during StartCommand leaves this command's state in place.
                            noExecuteOnCancel = true;
                            currentDesigner.StartCommand(newStep, new List<Entity>());
                            designer.PropertyPanel.SetCommandProperties(newStep);
                            glDesigner.FocusGLControl();
                            noExecuteOnCancel = false;
                        }
                    }
                }
                else if (currentData.KindOfDesigner == (BaseDesignerData.Kind.Normal))
                {

                    // Back in the source drawing, a plain SmartConnect continues from the source
                    // insert.
                    if (currentDrawEnt.DrawingID == currentDesigner.DesignerID)
                    {
                        if (currentInsert != null)
                        {
                            // Copied first because CancelCurrentCommand may reach this command's
                            // Cancel, which sets currentInsert to null.
                            ProductInsert tempInsert = currentInsert;
                            OpenGLDesigner glDesigner = (OpenGLDesigner)currentDesigner;
                            SmartConnect newStep = new SmartConnect(glDesigner);
                            currentDesigner.CancelCurrentCommand();
                            currentDesigner.StartCommand(newStep, new List<Entity>() { tempInsert });
                            newStep.DynamicHeight = DynamicHeight;
                            newStep.CurveHeight = CurveHeight;
                            designer.PropertyPanel.SetCommandProperties(newStep);
                            glDesigner.FocusGLControl();
                        }

                    }
                    else
                    {

                        // In any other drawing, a fresh cross-designer command takes over.
                        OpenGLDesigner glDesigner = (OpenGLDesigner)currentDesigner;
                        SmartConnectCrossDesigner newStep = new SmartConnectCrossDesigner(glDesigner);
                        // Set before StartCommand because the new command's Start reads it.
                        // DrawingEntity is a value type, since it is also used as a nullable, so
                        // the later Cancel reset does not change this copy.
                        newStep.currentDrawEnt = currentDrawEnt;
                        currentDesigner.CancelCurrentCommand();
                        currentDesigner.StartCommand(newStep, new List<Entity>());
                        newStep.DynamicHeight = DynamicHeight;
                        newStep.CurveHeight = CurveHeight;
                        designer.PropertyPanel.SetCommandProperties(newStep);
                        glDesigner.FocusGLControl();
                    }
                }
            }
            if (Designerswitched)
                Cancel();
        }

        /// <summary>
        /// Connects the source insert, or its symbol group sub-insert, with the hovered insert in
        /// this drawing using the given wire type. It returns false without changes when an insert,
        /// the wire type or its line style is null, or when either drawing's data or entity manager
        /// is not found. It also returns false when both connection attempts throw.
        /// </summary>
        public override bool AttemptToConnect(Product wireType, ref bool ExecuteCommand, ref string ExceptionMessage, bool collectUndoInfo = true, bool drawOpenGL = true)
        {

            if (currentInsert == null || nextInsert == null || wireType == null)
                return false;
            Polyline wireLineStyle = wireType.GetWireLineStyle();
            if (wireLineStyle == null)
                return false;

            // A sub-insert picked inside a symbol group replaces the plain insert at that end.
            DrawingEntity drawingEnt1 = currentSymbolGroupSubInsert == null ? currentDrawEnt : currentSymbolGroupSubInsert.Value;
            DrawingEntity drawingEnt2 = nextSymbolGroupSubInsert == null ? new DrawingEntity(designer.DesignerID, nextInsert) : nextSymbolGroupSubInsert.Value;
            BaseDesignerData baseData1 = Project.Project.Instance.GetDrawingData(drawingEnt1.DrawingID);
            BaseDesignerData baseData2 = Project.Project.Instance.GetDrawingData(drawingEnt2.DrawingID);
            if (baseData1 == null || baseData2 == null)
                return false;
            if (baseData1.EntMgr == null || baseData2.EntMgr == null)
                return false;
            int prodID1 = Project.Project.Instance.GetProductInsert(drawingEnt1.DrawingID, drawingEnt1.EntityID).ProductID;
            int prodID2 = Project.Project.Instance.GetProductInsert(drawingEnt2.DrawingID, drawingEnt2.EntityID).ProductID;

            // Find or create wireLayer to draw wire and tags on
            DetermineWireLayer(baseData1.EntMgr, wireType, prodID1, prodID2);
            // Each call overwrites wireLayer and LayerAdded, so CreateTags sees LayerAdded from
            // this second call and finds each drawing's layer again for its own tag.
            DetermineWireLayer(baseData2.EntMgr, wireType, prodID2, prodID1);
         
            // Undo state is captured for each drawing before the connection changes anything, from
            // the run entities and connection nodes for this wire type.
            var connecteddrawingentlist = new List<DrawingEntity>() { drawingEnt1, drawingEnt2 };
            List<ConnectionNode> result = null;
            UndoRedo undo = new UndoRedo(designer);
            UndoRedo undo2 = new UndoRedo(designer);
            (List<ConnectionNode> interrelateds, List<Entity> los) undosetuplist = Project.Project.Instance.Connections.GetRunInformation(connecteddrawingentlist, wireType.ID, drawingEnt1.DrawingID);
            (List<ConnectionNode> interrelateds, List<Entity> los) undosetuplist2 = Project.Project.Instance.Connections.GetRunInformation(connecteddrawingentlist, wireType.ID, drawingEnt2.DrawingID);
            undo.CreateUndo(designer, undosetuplist.los.ToArray());
            undo2.CreateUndo(designer, undosetuplist2.los.ToArray());
            undo.GetBefore.AddNodes(undosetuplist.interrelateds);
            undo2.GetBefore.AddNodes(undosetuplist2.interrelateds);

            List<Entity> LayersToUpdate = new List<Entity>();
            bool SwitchEnds = false;
            try
            {
                // The first attempt connects from the source end to the insert in this drawing.
                result = Project.Project.Instance.Connections.AddBridgeConnections2(drawingEnt1.DrawingID, drawingEnt1.EntityID, drawingEnt2.Ent as ProductInsert, drawingEnt2.DrawingID, wireType.ID, ref LayersToUpdate);
            }
            catch (Exception e)
            {
                // When the first attempt throws, the before-state is discarded and captured again
                // with every wire of each drawing. The connection is then retried from the insert
                // in this drawing back to the source end.
                result = null;

                SwitchEnds = true;
                undo.ForgetBefore();
                undo2.ForgetBefore();

                undosetuplist = Project.Project.Instance.Connections.GetRunInformation(connecteddrawingentlist, wireType.ID, drawingEnt1.DrawingID);
                undosetuplist2 = Project.Project.Instance.Connections.GetRunInformation(connecteddrawingentlist, wireType.ID, drawingEnt2.DrawingID);
                undo.CreateUndo(designer, baseData1.EntMgr.GetAllWires());
                undo2.CreateUndo(designer, baseData2.EntMgr.GetAllWires());
                undo.GetBefore.AddNodes(undosetuplist.interrelateds);
                undo2.GetBefore.AddNodes(undosetuplist2.interrelateds);
                LayersToUpdate = new List<Entity>();

                try
                {
                    result = Project.Project.Instance.Connections.AddBridgeConnections2(designer.DesignerID, nextInsert.ID, drawingEnt1.Ent as ProductInsert, drawingEnt1.DrawingID, wireType.ID, ref LayersToUpdate);
                }
                catch
                {
                    // Reports the first attempt's message rather than the retry's.
                    ExceptionMessage = e.Message;
                    undo.ForgetBefore();
                    undo2.ForgetBefore();
                    result = null;
                }
            }

            if (result == null)
                return false;

            // SwitchEnds swaps the inserts, drawing ids and sub-inserts passed to CreateTags so
            // its first end is the start of the attempt that succeeded; undo and undo2 are passed
            // in the same order either way.
            CreateTags(result.FirstOrDefault(), SwitchEnds ? nextInsert : currentInsert, SwitchEnds ? currentInsert : nextInsert, SwitchEnds ? designer.DesignerID : currentDrawEnt.DrawingID, SwitchEnds ? currentDrawEnt.DrawingID : designer.DesignerID, undo, undo2,
                wireType, wireLineStyle.Color, wireLineStyle.Style, SwitchEnds ? nextSymbolGroupSubInsert : currentSymbolGroupSubInsert, SwitchEnds ? currentSymbolGroupSubInsert : nextSymbolGroupSubInsert);


            ExecuteCommand = true;
            // The insert in this drawing becomes currentInsert, which Execute uses to start the
            // follow-on SmartConnect.
            currentInsert = nextInsert;
            connectionMade = true;

            return true;
        }



        /// <summary>
        /// A single pick step; Start makes it the current step.
        /// </summary>
        protected override void DefineSteps()
        {
            pick = new SmartPickStep(this, BaseCommand.StatusTypes.StatusRequestData, String.Format("{0} - Select a product in this Design", StatusBarName), "GetBasepoint");
            steps = new List<OperationStep>() { pick };
        }

        /// <summary>
        /// In each of the two drawings, adds a tag naming the other end and a stub wire from the
        /// tag to the insert's connection point, and links both to the connection node. It shows
        /// the ones that belong to the open drawing and commits an undo point per drawing. Nothing
        /// is created unless both products and both drawings are found. Entities are grouped with
        /// Dictionary.Add per drawing id, so DesignerA, DesignerB and any sub-insert drawings are
        /// expected to differ.
        /// </summary>
        private void CreateTags(ConnectionNode result, ProductInsert a, ProductInsert b, int DesignerA, int DesignerB, UndoRedo AUndoRedo, UndoRedo BUndoRedo,
    Product wireType, Color wireColor, LineStyle wireStyle, DrawingEntity? SubInsertA = null, DrawingEntity? SubInsertB = null)
        {
            Product bUnit = Project.Project.Instance.ProductSchedule.GetProduct(b.ProductID);
            Product aUnit = Project.Project.Instance.ProductSchedule.GetProduct(a.ProductID);

            BaseDesignerData eDesign = Project.Project.Instance.GetDrawingData(DesignerA);
            BaseDesignerData sDesign = Project.Project.Instance.GetDrawingData(DesignerB);

            Dictionary<int, HashSet<Entity>> entsToMemento = new Dictionary<int, HashSet<Entity>>();
            bool left = true;
            bool up = true;
            bool layerAdded = false;
            // left, up and layerAdded take the static tag flags and the LayerAdded value left by
            // the last DetermineWireLayer call.
            SmartConnectCrossDesigner scdc = this as SmartConnectCrossDesigner;
            if (scdc != null)
            {
                left = BridgeTagLeft;
                up = BridgeTagUp;
                layerAdded = scdc.LayerAdded;
            }

            if (aUnit != null && bUnit != null && eDesign != null && sDesign != null)
            {
                // The default corner is up-left with right and bottom alignment; only the end in
                // the open drawing uses the corner chosen with Space.
                double sx = -3;
                double sy = 3;
                Text.HAlign horizontal = Text.HAlign.Right;
                Text.VAlign vertical = Text.VAlign.Bottom;
                // With DesignerA open and both flags false, the tag goes at (+3, -3) from the
                // connection point, aligned left and top.
                if (DesignerA == designer.DesignerID)
                {

                    if (!left)
                    {
                        sx = 3;
                        horizontal = Text.HAlign.Left;
                    }

                    if (!up)
                    {
                        sy = -3;
                        vertical = Text.VAlign.Top;
                    }
                }

                // Sets wireLayer for drawing A before its tag and stub are created on it;
                // layerAdded collects any layer added by this and the later call for B.
                DetermineWireLayer(eDesign.EntMgr, wireType, a.ProductID, b.ProductID);
                layerAdded |= LayerAdded;
                // Tag text for end A names end B, using the sub-inserts where they are given.
                string tagA = Connection.GetConnectionTagText
                    (SubInsertA == null ?
                    new DrawingEntity(DesignerA, a) :
                    SubInsertA.Value, SubInsertB == null ?
                    new DrawingEntity(DesignerB, b) :
                    SubInsertB.Value, wireType.ID);
                Text PVsTagA = Project.Project.Instance.GetDrawingEntities(DesignerA).CreateText(new Vector3(a.GetConnectionLoc().X, a.GetConnectionLoc().Y) + new Vector3(sx, sy), tagA, wireColor, Project.Project.Instance.GetDrawingEntities(DesignerA).ProductLabelHeight, horizontal, vertical, wireLayer, IXRARIX.BaseDesigner.EntityManager.EntityManager.Bucket.Tag);
                PVsTagA.HasWipeout = true;
                CustomSpline sSpline = new CustomSpline(new Vector3(a.GetConnectionLoc().X, a.GetConnectionLoc().Y) + new Vector3(sx, sy), new Vector3(a.GetConnectionLoc().X, a.GetConnectionLoc().Y), new List<Vector3>());

                // Only the end in the open drawing can get a true wireDirection, and only for the
                // up-right and down-left corners.
                wireDirection = (left != up && DesignerA == designer.DesignerID) ? true : false;

                Spline PVsA = CreateWire(sSpline, wireType, wireColor, wireStyle, false, Project.Project.Instance.GetDrawingEntities(DesignerA));
                PVsA.StartCap = new LineCap(LineCap.CapStyle.SquareCap);

                // The stub and the tag both carry the connection node id; the wire type is set on
                // the node's parent here and on the node itself for end B.
                PVsA.ConnectionID = result.ID;
                PVsTagA.ConnectionID = result.ID;

                result.Parent.WireTypeID = wireType.ID;

                // Created entities are grouped by drawing id for the undo mementos below.
                entsToMemento.Add(DesignerA, new HashSet<Entity>());
                entsToMemento[DesignerA].Add(PVsTagA); entsToMemento[DesignerA].Add(PVsA);

                // Offsets and alignment are reset so end B starts again from the default corner.
                sx = -3;
                sy = 3;
                horizontal = Text.HAlign.Right;
                vertical = Text.VAlign.Bottom;
                if (DesignerB == designer.DesignerID)
                {

                    if (!left)
                    {
                        sx = 3;
                        horizontal = Text.HAlign.Left;
                    }

                    if (!up)
                    {
                        sy = -3;
                        vertical = Text.VAlign.Top;
                    }
                }

                DetermineWireLayer(sDesign.EntMgr, wireType, b.ProductID, a.ProductID);
                layerAdded |= LayerAdded;
                // Tag text for end B names end A.
                string tagB = Connection.GetConnectionTagText(new DrawingEntity(DesignerB, b), new DrawingEntity(DesignerA, a), wireType.ID);
                Text PVTagB = Project.Project.Instance.GetDrawingEntities(DesignerB).CreateText(new Vector3(b.GetConnectionLoc().X, b.GetConnectionLoc().Y) + new Vector3(sx, sy), tagB, wireColor, Project.Project.Instance.GetDrawingEntities(DesignerB).ProductLabelHeight, horizontal, vertical, wireLayer, IXRARIX.BaseDesigner.EntityManager.EntityManager.Bucket.Tag);
                PVTagB.HasWipeout = true;

                sSpline = new CustomSpline(new Vector3(b.GetConnectionLoc().X, b.GetConnectionLoc().Y) + new Vector3(sx, sy), new Vector3(b.GetConnectionLoc().X, b.GetConnectionLoc().Y), new List<Vector3>());

                wireDirection = (left != up && DesignerB == designer.DesignerID) ? true : false;
                Spline PVsB = CreateWire(sSpline, wireType, wireColor, wireStyle, false, Project.Project.Instance.GetDrawingEntities(DesignerB));
                PVsB.StartCap = new LineCap(LineCap.CapStyle.SquareCap);

                PVsB.ConnectionID = result.ID;
                PVTagB.ConnectionID = result.ID;

                result.WireTypeID = wireType.ID;

                entsToMemento.Add(DesignerB, new HashSet<Entity>());
                entsToMemento[DesignerB].Add(PVTagB); entsToMemento[DesignerB].Add(PVsB);

                // The layers panel is refreshed from the open drawing's layers only when a layer
                // was added.
                if (layerAdded)
                    OGdesigner.LayersPanel.UpdateLayers(Project.Project.Instance.GetDrawingEntities(designer.DesignerID).Layers);

                // Only entities in the open drawing are added to its scene.
                if (designer.DesignerID == DesignerB)
                    OGdesigner.SceneAdd(new Entity[2] { PVTagB, PVsB }, true);

                if (designer.DesignerID == DesignerA)
                    OGdesigner.SceneAdd(new Entity[2] { PVsTagA, PVsA }, true);

                selectedEntities.Clear();


                // A symbol group sub-insert at either end gets its own tag in the sub-insert's
                // drawing, pointing at the other end's sub-insert or plain insert; those entities
                // join the memento grouping.
                if (SubInsertA != null)
                {
                    var DataB = SubInsertB == null ? new DrawingEntity(DesignerB, b) : SubInsertB.Value;
                    var itemsfor = CreateSubInsertTag(result, SubInsertA.Value.DrawingID, SubInsertA.Value.Ent as ProductInsert, DataB.DrawingID, DataB.Ent as ProductInsert, wireType, wireColor, wireStyle);
                    entsToMemento.Add(SubInsertA.Value.DrawingID, new HashSet<Entity>());
                    foreach (var i in itemsfor)
                        entsToMemento[SubInsertA.Value.DrawingID].Add(i);
                }

                if (SubInsertB != null)
                {
                    var DataA = SubInsertA == null ? new DrawingEntity(DesignerA, a) : SubInsertA.Value;
                    var itemsfor = CreateSubInsertTag(result, SubInsertB.Value.DrawingID, SubInsertB.Value.Ent as ProductInsert, DataA.DrawingID, DataA.Ent as ProductInsert, wireType, wireColor, wireStyle);
                    entsToMemento.Add(SubInsertB.Value.DrawingID, new HashSet<Entity>());
                    foreach (var i in itemsfor)
                        entsToMemento[SubInsertB.Value.DrawingID].Add(i);
                }

                // Each drawing's redo memento records all of its wires and is given the new
                // entities of every other drawing through AdditionalDesignUndo.
                var sData = Project.Project.Instance.GetDrawingEntities(DesignerB);
                Memento sMemento = BUndoRedo.CreateRedo(designer, sData.GetAllWires());

                // Add in our connection objects into the memento before executing the operation to add undo entities and ConnectionsRunsTable
                foreach (var DID in entsToMemento.Keys)
                {
                    if (DID != DesignerB)
                        sMemento.AdditionalDesignUndo(DID, entsToMemento[DID]);
                }
                var eData = Project.Project.Instance.GetDrawingEntities(DesignerA);
                Memento eMemento = AUndoRedo.CreateRedo(designer, eData.GetAllWires());

                // Add in our connection objects into the memento before executing the operation to add undo entities and ConnectionsRunsTable
                foreach (var DID in entsToMemento.Keys)
                {
                    if (DID != DesignerA)
                        eMemento.AdditionalDesignUndo(DID, entsToMemento[DID]);
                }

                var drawingEnta = SubInsertA == null ? new DrawingEntity(DesignerA, a) : SubInsertA.Value;
                var drawingEntb = SubInsertB == null ? new DrawingEntity(DesignerB, b) : SubInsertB.Value;

                (List<ConnectionNode> interrelateds, List<Entity> los) undosetuplist = Project.Project.Instance.Connections.GetRunInformation(new List<DrawingEntity>() { drawingEnta }, wireType.ID, drawingEnta.DrawingID);
                (List<ConnectionNode> interrelateds, List<Entity> los) undosetuplist2 = Project.Project.Instance.Connections.GetRunInformation(new List<DrawingEntity>() { drawingEntb }, wireType.ID, drawingEntb.DrawingID);

                // We only want nodes which are directly related to these to ends to have their additional information stored.  This will be a smaller set of nodes as the tree expands.
                // The issue is if a connection is made, the addition undo information collected will be assigned to Nodes from the seperate trees and not guarenteed that trees will merge
                // in the correct order.  Nodes after a store additional data prior to a redo will see their additional data cleared.  AddNode then stores the undo information created from sMemento
                // to the nodes through the BeginOperation and EndOperation within view designer.
                sMemento.AddNodes(undosetuplist2.interrelateds);
                eMemento.AddNodes(undosetuplist.interrelateds);

                // One undo point is committed per drawing under the same name, A first and then B.
                designer.UndoRedo.CommitUndoPoint("Cross Designer Connect", AUndoRedo, DesignerA);
                designer.UndoRedo.CommitUndoPoint("Cross Designer Connect", BUndoRedo, DesignerB);


            }
        }

        /// <summary>
        /// Looks up the connection layer for the wire type and product pair in the given entity
        /// manager, storing its id in wireLayer and whether it was newly added in LayerAdded; every
        /// call overwrites both.
        /// </summary>
        private void DetermineWireLayer(IXRARIX.BaseDesigner.EntityManager.EntityManager ents, Product wireType, int prodAID, int prodBID)
        {
            wireLayer = ents.Layers.DetermineConnectionLayer(wireType.ID, true, out LayerAdded, prodAID, prodBID).ID;
        }
    }
}
