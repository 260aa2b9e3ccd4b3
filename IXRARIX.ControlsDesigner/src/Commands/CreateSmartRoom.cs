/*
 * Turns a selected room's control products and their wiring chains into a new smart room template
 * and saves it with the user's smart room types. Start either uses a single preselected Room or
 * begins a Room-only selection step, and StepCompleted checks that pick. Both routes end in
 * ShowSmartRoomDialog. It loads the smart room rules, rejects rooms with no products, with
 * luminaires, or with an over-connected chained insert, and measures each connection chain with
 * ExploreRoomNodeDepths. It then fills the dialog, builds the new SmartRoomData from the answers,
 * and finishes through Execute or Cancel. The roomInserts and unconnectedInserts fields are
 * rebuilt on each dialog run before the chains are explored, because the exploration reads the
 * first and removes entries from the second.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.AccessControl;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using static IXRARIX.BaseDesigner.Information.ReadJsonRules;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;

namespace IXRARIX.ControlsDesigner.Commands
{
    [DisplayName("Create Smart Room")]
    public class CreateSmartRoom : baseOpenGLCommand
    {
        /// <summary>
        /// Room-only selection step that is used when nothing suitable was preselected; repeat
        /// wraps it, and DefineSteps creates both.
        /// </summary>
        private SelectionStep pick;
        private RepeatStep repeat;

        /// <summary>
        /// Set by Start or StepCompleted; ShowSmartRoomDialog cancels the command when this is
        /// null.
        /// </summary>
        private Room selectedRoom;

        /// <summary>
        /// Every product insert in selectedRoom; RoomInsertsHasID matches against it by insert ID
        /// to decide whether a chain node still lies in the room.
        /// </summary>
        private HashSet<ProductInsert> roomInserts;
        /// <summary>
        /// Starts as a copy of roomInserts; ExploreRoomNodeDepths removes every insert it reaches,
        /// so whatever remains is written out as nodes with no wire type.
        /// </summary>
        private HashSet<ProductInsert> unconnectedInserts;

        /// <summary>
        /// The explicit cast to OpenGLDesigner throws if the designer passed in is of another type;
        /// DefineSteps runs here so pick exists before Start uses it.
        /// </summary>
        public CreateSmartRoom(BaseDesigner.LayoutDesigner designer) : base((OpenGLDesigner.OpenGLDesigner)designer)
        {
            _id = 1;
            _name = "CreateSmartRoom";
            _shortcutKey = "";

            StatusBarName = "SMART ROOM";

            showEndButton = true;

            DefineSteps();
        }

        public override void Start()
        {
            // all commands should raise the command status changed event at start, cancel, and execute
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Info, string.Format("{0} - Command started",StatusBarName));

            // Ensures the Count check below and the later Clear calls have a set to work on.
            if (selectedEntities == null)
                selectedEntities = new HashSet<BaseDesigner.Drawing.Entity>();

            // A preselection is used only if it holds exactly one Room; other entity types are
            // ignored. For example, {Room A, wall} yields A, while {Room A, Room B} resets
            // selectedRoom to null and falls through to the pick step.
            if(selectedEntities.Count > 0)
            {
                selectedRoom = null;

                foreach (Entity e in selectedEntities)
                {
                    if (e is Room)
                    {
                        if (selectedRoom != null)
                        {
                            selectedRoom = null;
                            break;
                        }
                        selectedRoom = e as Room;
                    }
                }
                // The selection is cleared whether or not a room was found, so the pick step
                // starts empty.
                selectedEntities.Clear();

                if(selectedRoom != null)
                {
                    // The dialog method ends the command itself through Execute or Cancel, so the
                    // selection step is skipped.
                    ShowSmartRoomDialog();
                    return;
                }
            }
                
            // get things started for new only commands
            currentStep = pick;
            // Without a single usable preselected room, the user must click one.
            currentStep.Begin();
        }

        protected override void StepCompleted()
        {
            if(selectedEntities != null)
            {
                if (selectedEntities.Count == 1)
                {
                    // The as-cast yields null for any non-Room entity, which takes the warning
                    // path below.
                    selectedRoom = selectedEntities.FirstOrDefault() as Room;

                    if(selectedRoom == null)
                    {
                        selectedEntities.Clear();
                        designer.UI.ShowNotificationBar("You must select a Room to use this command. Don't click on anything else.", BaseDesigner.AppUIController.NotificationType.Warn, BaseDesigner.AppUIController.StandardNotificationTime, true);
                        // The command is not canceled here, so the user can pick again.
                        return;
                    }

                    ShowSmartRoomDialog();
                }
                else
                {
                    selectedEntities.Clear();
                    designer.UI.ShowNotificationBar("You must select a Room to use this command. Don't click on anything else.", BaseDesigner.AppUIController.NotificationType.Warn, BaseDesigner.AppUIController.StandardNotificationTime, true);
                }
            }
        }

        public override void Cancel()
        {

            // Cancel is also reached from every failure path in ShowSmartRoomDialog, so it tidies
            // the preview and selection before redrawing.
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            // all commands should raise the command status changed event at start, cancel, and execute
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Error, string.Format("{0} - Command Canceled", StatusBarName));

            selectedEntities.Clear();

            OGdesigner.Draw();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            OGdesigner.SelectedClear();

            // Tells the project UI to refresh its properties after the new smart room data has
            // been saved.
            Project.Project.Instance.UI.RaiseUpdateProjectProperties();

            // all commands should raise the command status changed event at start, cancel, and execute
            RaiseCommandStatusChanged(BaseDesigner.Commands.BaseCommand.StatusTypes.Error, string.Format("{0} - Command Finished", StatusBarName));

            selectedEntities.Clear();

            OGdesigner.Draw();
            return true;
        }

        // This is only needed if the command has operational steps
        protected virtual void DefineSteps()
        {
            pick = new SelectionStep(this, BaseDesigner.Commands.BaseCommand.StatusTypes.Command,
                string.Format("{0} - Left-click to select a Room to base the smart room on", StatusBarName), "Select");

            //filter drawing objects (room)
            pick.allowWindowSelect = false;
            // Global filters are bypassed and only Room entities can be picked; window selection
            // is off, so picking is by single click only.
            pick.UseGlobalFilters = false;
            pick.CmdFilter = new EntityManager.SelectionFilter[] { EntityManager.SelectionFilter.Room };

            repeat = new RepeatStep(pick, this, BaseDesigner.Commands.BaseCommand.StatusTypes.Command,
                "{0} - Left-click to select a Room to base the smart room on", StatusBarName, 1);

            // Steps run in list order: pick first, then repeat.
            steps = new List<OperationStep>() { pick, repeat };
        }


        private void ShowSmartRoomDialog()
        {
            // Guards the case where neither the preselection nor the pick produced a Room.
            if (selectedRoom == null)
            {
                Cancel();
                return;
            }

            // The smart room types are loaded lazily on first use; a list that is still null after
            // the read means the load failed.
            if(Project.Project.Instance.JsonRuleLookup.smartRoomTypes == null)
                Project.Project.Instance.JsonRuleLookup.ReadJsonSmartRooms();

            if (Project.Project.Instance.JsonRuleLookup.smartRoomTypes == null)
            {
                designer.UI.ShowNotificationBar("Could not load information from JSON file.  Command has been canceled.", BaseDesigner.AppUIController.NotificationType.Error, BaseDesigner.AppUIController.StandardNotificationTime, true);
                Cancel();
                return;
            }

            // Each set holds the distinct values across all loaded smart room types, and null
            // entries are skipped; three of these sets fill the dialog's combo boxes.
            HashSet<string> roomTypes = new HashSet<string>();
            HashSet<string> codeTypes = new HashSet<string>();
            HashSet<string> familyTypes = new HashSet<string>();
            HashSet<string> dimmingTypes = new HashSet<string>();

            foreach(SmartRoomData data in Project.Project.Instance.JsonRuleLookup.smartRoomTypes)
            {
                if (data != null)
                {
                    roomTypes.Add(data.RoomType);
                    codeTypes.Add(data.CodeType);
                    familyTypes.Add(data.FamilyType);
                    dimmingTypes.Add(data.DimmingType);
                }
            }

            // This is empty when the loaded list contains no non-null entries.
            if(codeTypes.Count <= 0)
            {
                designer.UI.ShowNotificationBar("No code types could be loaded.  Command has been canceled.", BaseDesigner.AppUIController.NotificationType.Error, BaseDesigner.AppUIController.StandardNotificationTime, true);
                Cancel();
                return;
            }

            roomInserts = new HashSet<ProductInsert>(designer.EntManager.GetRoomProducts(selectedRoom.ID));
            // Copied so the removals made during chain exploration leave roomInserts intact.
            unconnectedInserts = new HashSet<ProductInsert>(roomInserts);

            HashSet<BaseDesigner.Information.Product> uniqueProducts = new HashSet<BaseDesigner.Information.Product>();

            if (roomInserts.Count <= 0)
            {
                designer.UI.ShowNotificationBar("No products found in the room.  Command has been canceled.", BaseDesigner.AppUIController.NotificationType.Error, BaseDesigner.AppUIController.StandardNotificationTime, true);
                Cancel();
                return;
            }

            // Distinct product IDs mean each product is looked up once; for example, five inserts
            // of two products produce two lookups.
            HashSet<int> productIDs = new HashSet<int>();

            foreach (ProductInsert p in roomInserts)
            {
                productIDs.Add(p.ProductID);
            }

            bool foundLum = false;

            // A single luminaire aborts the command. Only Control products go into uniqueProducts,
            // and the catalog lookups below search only that set, so inserts of other types get no
            // catalog.
            foreach(int id in productIDs)
            {
                BaseDesigner.Information.Product product = Project.Project.Instance.ProductSchedule.GetProduct(id);

                if(product.Type == BaseDesigner.Information.Product.ObjectType.Luminaire)
                {
                    foundLum = true;
                    break;
                }
                else if(product.Type == BaseDesigner.Information.Product.ObjectType.Control)
                {
                    uniqueProducts.Add(product);
                }
            }
            if(foundLum)
            {
                designer.UI.ShowNotificationBar("Cannot create a smart room that has Luminaires.  Command has been canceled.", BaseDesigner.AppUIController.NotificationType.Error, BaseDesigner.AppUIController.StandardNotificationTime, true);
                Cancel();
                return;
            }

            // Each node returned here starts a chain that is measured and later written out link
            // by link.
            List<ConnectionNode> roomBaseConnections = Project.Project.Instance.Connections.GetConnectionNodesByRoom(designer.DesignerID, selectedRoom.ID, true, false)
                .ToList();

            Dictionary<ConnectionNode, int> nodeDepths = new Dictionary<ConnectionNode, int>();

            if(roomBaseConnections != null)
            {
                foreach (ConnectionNode node in roomBaseConnections)
                {
                    int depth = 0;
                    bool tooManyConnections = false;

                    // depth comes back as the number of consecutive in-room inserts along the
                    // chain that starts at this node.
                    ExploreRoomNodeDepths(node, ref depth, ref tooManyConnections);

                    if(tooManyConnections)
                    {
                        designer.UI.ShowNotificationBar("Cannot create a smart room that has inserts with more than 2 connections.  Command has been canceled.", BaseDesigner.AppUIController.NotificationType.Error, BaseDesigner.AppUIController.StandardNotificationTime, true);
                        Cancel();
                        return;
                    }

                    // Dictionary.Add throws ArgumentException if the same node appears twice in
                    // the list.
                    nodeDepths.Add(node, depth);
                }
            }

            using (frmCreateSmartRoomDialog diag = new frmCreateSmartRoomDialog(designer))
            {
                // The room label is only the starting value; the name typed in the dialog becomes
                // RoomType below.
                diag.roomName = selectedRoom.Label;
                diag.SetupCodeCombo(codeTypes);
                diag.SetupFamilyCombo(familyTypes);
                diag.SetupDimmingCombo(dimmingTypes);

                diag.EnableEvents = true;

                // Any result other than OK cancels the command, and nothing is saved.
                if (diag.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    Cancel();
                    return;
                }

                //  This is going to be the new room that will be added to the smart rooms data
                SmartRoomData newSmartRoomData = new SmartRoomData();
                newSmartRoomData.Nodes = new List<SmartRoomDataNode>();
                newSmartRoomData.RoomType = diag.roomName;
                newSmartRoomData.CodeType = diag.codeType;
                newSmartRoomData.FamilyType = diag.familyType;
                newSmartRoomData.DimmingType = diag.dimmingType;
                newSmartRoomData.MinRoomSize = diag.minSize;
                newSmartRoomData.MaxRoomSize = diag.maxSize;

                // Unconnected inserts are tallied by catalog; inserts with no matching control
                // product have a null catalog and are skipped.
                Dictionary<string, int> insertCatalogCounts = new Dictionary<string, int>();
                List<string> insertCatalogs = new List<string>();

                // Add in all the unconnected inserts
                foreach(ProductInsert unconnected in unconnectedInserts)
                {
                    // Find the catalog for the unconnected
                    string foundCatalog = null;
                    foreach(BaseDesigner.Information.Product prod in uniqueProducts)
                    {
                        if(prod.ID == unconnected.ProductID)
                        {
                            foundCatalog = prod.Catalog;
                            break;
                        }
                    }

                    if(foundCatalog != null)
                    {
                        if(!insertCatalogs.Contains(foundCatalog))
                        {
                            insertCatalogs.Add(foundCatalog);
                            insertCatalogCounts.Add(foundCatalog, 0);
                        }
                        insertCatalogCounts[foundCatalog]++;
                    }
                }

                // Sorting groups the unconnected nodes alphabetically by catalog, each repeated
                // once per insert. For example, inserts with catalogs B, A, B produce nodes A, B,
                // B, all with a null WireType.
                insertCatalogs.Sort();
                foreach (string catalog in insertCatalogs)
                {
                    for (int i = 0; i < insertCatalogCounts[catalog]; i++)
                    {
                        SmartRoomDataNode newNode = new SmartRoomDataNode();
                        newNode.WireType = null;
                        newNode.Catalog = catalog;

                        newSmartRoomData.Nodes.Add(newNode);
                    }
                }

                // Add in all the connected Inserts
                foreach (ConnectionNode baseConnection in roomBaseConnections)
                {
                    // Each chain is walked again from its base node, once per counted link, so
                    // each recorded node maps to one chained insert.
                    ConnectionNode node = baseConnection;
                    string previousNodeWire = null;

                    for (int i = 0; i < nodeDepths[baseConnection]; i++)
                    {
                        SmartRoomDataNode newNode = new SmartRoomDataNode();

                        foreach (BaseDesigner.Information.Product prod in uniqueProducts)
                        {
                            // If the node's product is not a control product, Catalog stays unset.
                            if (prod.ID == node.Product.ProductID)
                            {
                                newNode.Catalog = prod.Catalog;
                                break;
                            }
                        }

                        // A node's wire type is the wire of the node before it. For a chain of
                        // three, the wires are null, wire(n0), wire(n1).
                        newNode.WireType = previousNodeWire;

                        newSmartRoomData.Nodes.Add(newNode);

                        // The wire catalog comes from the product schedule entry for the node's
                        // WireTypeID.
                        previousNodeWire = Project.Project.Instance.ProductSchedule.GetProduct(node.WireTypeID).Catalog;

                        // The walk stops on the last counted link, so it never moves into a child
                        // that was not counted.
                        if(i < nodeDepths[baseConnection] - 1)
                            node = node.Children[0];
                    }
                }

                // The user list may not exist yet when no user smart rooms have been saved.
                if (Project.Project.Instance.JsonRuleLookup.smartRoomUserTypes == null)
                    Project.Project.Instance.JsonRuleLookup.smartRoomUserTypes = new List<SmartRoomData>();

                // The new entry is added to both the user list, which is the one saved next, and
                // the full list of types used by this command.
                Project.Project.Instance.JsonRuleLookup.smartRoomUserTypes.Add(newSmartRoomData);

                Project.Project.Instance.JsonRuleLookup.smartRoomTypes.Add(newSmartRoomData);

                Project.Project.Instance.JsonRuleLookup.SaveSmartRoomUserTypes();
            }

            // Runs after the dialog is disposed, and only when the new data was saved.
            Execute();
        }

        /// <summary>
        /// Recursively counts inserts along a single-child chain. The walk stops at a null node, a
        /// node from another drawing, or an insert outside roomInserts; it also stops after a node
        /// with zero or several children. For example, A (one child B) → B (child C not in the
        /// room) gives depth 2. The connection check comes first, so an over-connected insert sets
        /// the flag and ends the walk without being counted.
        /// </summary>
        private void ExploreRoomNodeDepths(ConnectionNode node, ref int depth, ref bool tooManyConnections)
        {
            if(node != null)
            {
                // In this case, we don't count the chain if it goes outside the room
                if (node.DrawingID != designer.DesignerID)
                    return;

                if (InsertHasTooManyConnections(node.Product.ID, node.DrawingID))
                {
                    tooManyConnections = true;
                    return;
                }

                if (RoomInsertsHasID(node.Product.ID))
                {
                    depth++;

                    // Removing by the node's Product object alone may leave an entry behind; the
                    // scan below also removes any remaining insert whose ID matches.
                    unconnectedInserts.Remove(node.Product);

                    ProductInsert inToRemove = null;
                    foreach (ProductInsert insert in unconnectedInserts)
                    {
                        if(insert.ID == node.Product.ID)
                        {
                            inToRemove = insert;
                            break;
                        }
                    }
                    if(inToRemove != null)
                        unconnectedInserts.Remove(inToRemove);

                    if (node.Children.Count == 1)
                        ExploreRoomNodeDepths(node.Children[0], ref depth, ref tooManyConnections);
                }
            }
        }

        /// <summary>
        /// Returns false until ShowSmartRoomDialog has built roomInserts; it matches on insert ID,
        /// not object identity.
        /// </summary>
        private bool RoomInsertsHasID(int id)
        {
            if (roomInserts == null)
                return false;

            foreach(ProductInsert insert in roomInserts)
            {
                if(insert.ID == id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Counts one connection for each parent link and one for each child, summed over all of
        /// the insert's connection nodes in the drawing. A middle link with a parent and one child
        /// scores 2 and is allowed; a parent plus two children scores 3 and is rejected.
        /// </summary>
        private bool InsertHasTooManyConnections(int insertID, int drawingID)
        {
            List<ConnectionNode> nodes = Project.Project.Instance.Connections.FindAllProductConnections(insertID, drawingID);

            int connections = 0;
            foreach(ConnectionNode node in nodes)
            {
                if (node.Parent != null)
                    connections++;
                connections += node.Children.Count;
            }

            return connections > 2;
        }
    }
}
