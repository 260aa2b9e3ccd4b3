/*
 * Three nLight AIR audits, each scanning every drawing in the project. The first warns, once per
 * drawing, about AIR-compatible devices other than access points that lie in no room, and offers
 * room-drawing options as fixes. The second reports rooms that lack an RF entry or a default wall
 * material, with a material fix. The height audit first flags AIR devices below the floor or above
 * the project ceiling. Then, unless mountingHeightIgnored is set, it checks user-moved inserts in
 * each room against the ceiling or their product's default mounting height, offering a height fix.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;


namespace IXRARIX.BaseDesigner.Audits
{
    using Project = IXRARIX.Project;
    public class NLightAirDevicesOutsideRoomsAudit : Audit //1.8.0
    {
        public NLightAirDevicesOutsideRoomsAudit()
        {
            DisplayName = "nLight AIR Devices Outside Rooms Audit";
            Description = "Check that all nLight AIR devices are located inside rooms (nLight AIR projects only).";
            canIgnore = false;
            requiresConnections = false;
            requiresNlightAir = true;
            requiresRF = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // Inserts whose product ID is in the compatible list but also in this access point
            // list are skipped below.
            List<Product> apProds = Project.Project.Instance.ProductSchedule.GetNLightAirAccessPoints();
            List<Product> nairProds = Project.Project.Instance.ProductSchedule.GetNLightAirCompatible(true);
            BaseDesignerData[] allDesigns = Project.Project.Instance.DesignerData.Values.ToArray();
            foreach (BaseDesignerData d in allDesigns)
            {
                List<Entity> base_ents = new List<Entity>();
                // ToArray copies the drawing's inserts into a new array before the scan.
                ProductInsert[] allProdInserts = d.EntMgr.Products.ToArray();
                foreach(ProductInsert product in allProdInserts)
                {
                    //determine if product is nLight AIR device and not AP
                    if(nairProds.Any(x => x.ID == product.ProductID) && !apProds.Any(x => x.ID == product.ProductID))
                    {
                        // A device counts as outside only when no room on its drawing contains it;
                        // which room would contain it is irrelevant here.
                        Room parentRoom = d.EntMgr.GetSmallestContainingRoom(product);
                        if (parentRoom == null)
                        {
                            base_ents.Add(product);
                        }
                    }
                }
                if(base_ents.Count > 0)
                {
                    // One warning per drawing lists every uncontained device on it.
                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Not In Room", d.ID, base_ents);
                    msg.Type = AuditMessage.MessageType.Warning;
                    msg.Description = "Devices not in a room cannot be assigned";
                    AddQuickFix(msg);
                    Messages.Add(msg);
                }
            }
        }

        /// <summary>
        /// Each fix is built with a label and a string naming a room-drawing option, and all three
        /// are attached to the same message.
        /// </summary>
        private void AddQuickFix(AuditMessage msg)
        {
            AuditQuickFix fix1 = new AuditQuickFix("Draw rectangular room (2 point)", msg, "RoomRectangular2pt");
            AuditQuickFix fix2 = new AuditQuickFix("Draw rectangular room (3 point)", msg, "RoomRectangular");
            AuditQuickFix fix3 = new AuditQuickFix("Draw polygonal room", msg, "RoomPolygonal");
            msg.AuditQuickFixes.Add(fix1);
            msg.AuditQuickFixes.Add(fix2);            
            msg.AuditQuickFixes.Add(fix3);
        }
    }

    public class AllRoomMaterialsAssignedAudit : Audit //1.8.0
    {
        public AllRoomMaterialsAssignedAudit()
        {
            DisplayName = "All Room Materials Assigned Audit";
            Description = "Check that all rooms in the design have materials assigned (nLight AIR projects only).";
            canIgnore = false;
            requiresConnections = false;
            requiresNlightAir = true;
            requiresRF = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);
            
            foreach(var d in Project.Project.Instance.DesignerData.Values)
            {
                List<Entity> base_ents = new List<Entity>();

                // rmProps holds this drawing's RF room entries keyed by drawing entity, and
                // drawingRooms holds its rooms keyed by room ID; the two are matched through
                // EntityID.
                Dictionary<DrawingEntity, RoomProperties> rmProps = Project.Project.Instance.RFProperties.GetAllDrawingRooms(d.ID);
                Dictionary<int, Room> drawingRooms = d.EntMgr.GetRoomDictionary();

                // If there are more drawing rooms than available walls then some don't exist -> display the missing ones as warning messages
                if (drawingRooms.Count() > rmProps.Count())
                {
                    // The search runs only when rooms outnumber RF entries. Example: 5 rooms and 3
                    // entries lists the rooms whose ID matches no entry's EntityID, while 5 rooms
                    // and 5 entries skips the search entirely.
                    foreach (Room room in drawingRooms.Values)
                    {
                        if (!rmProps.Any(x => x.Key.EntityID == room.ID))
                        {
                            base_ents.Add(room);
                        }
                    }
                }

                // Display any rooms that are missing their default wall materials
                foreach (var roomDef in rmProps.Where(x => x.Value.WallDefault.MaterialID == -1).Select(x => x.Key))
                {
                    // don't display missing rooms 
                    if (drawingRooms.ContainsKey(roomDef.EntityID))
                    {
                        // An RF entry with a -1 wall material whose room ID is not on the drawing
                        // is passed over. A room missing from rmProps cannot also appear here, so
                        // no room is listed twice.
                        base_ents.Add(drawingRooms[roomDef.EntityID]);
                    }
                }

                if (base_ents.Count > 0)
                {
                    // Unlike the outside-rooms warning this is an Error, still one per drawing.
                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "RF Materials", d.ID, base_ents);
                    msg.Type = AuditMessage.MessageType.Error;
                    msg.Description = "Rooms must have materials for signal estimation";
                    AddQuickFix(msg);
                    Messages.Add(msg);
                }
            }
        }

        private void AddQuickFix(AuditMessage msg)
        {
            // Entities is assigned the message's own list, not a copy, so the fix and the message
            // refer to the same rooms.
            AuditQuickFix material = new AuditQuickFix("Change Material", msg, AuditQuickFix.FixType.Materials)
            {
                Entities = msg.Entities,
                CanApplyAll = true,
                UseTooltipEnt = true,
            };
            msg.AuditQuickFixes.Add(material);
        }
    }

    public class NlightAirHeightAudit : Audit //1.8.1
    {
        /// <summary>
        /// When true, PerformAudit stops after the floor and ceiling check and skips the per-room
        /// mounting pass.
        /// </summary>
        public bool mountingHeightIgnored;

        public NlightAirHeightAudit()
        {
            DisplayName = "nLight AIR Device Height Audit";
            Description = "Check that nLight Air devices aren't above the walls  (nLight AIR projects only).";
            canIgnore = false;
            requiresConnections = false;
            requiresNlightAir = true;
            requiresRF = true;
        }

        public override void PerformAudit(AuditManager AuditMgr)
        {
            // Messages are cleared directly rather than through base.PerformAudit; the skip check
            // in the second pass reads Messages, so it must hold only this run's results.
            base.Messages.Clear();

            List<Product> apProds = Project.Project.Instance.ProductSchedule.GetNLightAirAccessPoints();
            List<Product> nairProds = Project.Project.Instance.ProductSchedule.GetNLightAirCompatible(true);

            BaseDesignerData[] allDesigns = Project.Project.Instance.DesignerData.Values.ToArray();
            foreach (BaseDesignerData d in allDesigns) //loop through each sheet
            {
                ProductInsert[] allProdInserts = d.EntMgr.Products;
                for (int i = 0; i < allProdInserts.Length; i++) //check each insert for height against walls
                {
                    ProductInsert insert = allProdInserts[i];
                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);

                    //determine if product is nLight AIR device
                    if(nairProds.Contains(prod))
                    {
                        // Membership is tested with Contains on the looked-up Product rather than
                        // by ID. A 0.001 tolerance keeps inserts lying exactly on the floor or at
                        // the project ceiling unflagged. Example: with a ceiling of 9, Z 9.0005
                        // passes and Z 9.01 is above the ceiling.
                        string belowOrAbove = "";
                        if (insert.Basepoint.Z < -0.001)
                        {
                            belowOrAbove = "below the floor";
                        }
                        else if (insert.Basepoint.Z - Project.Project.Instance.Properties.ProjectCeilingHeight > 0.001)
                        {
                            belowOrAbove = "above the ceiling";
                        }

                        if(!string.IsNullOrEmpty(belowOrAbove))
                        {
                            if (apProds.Any(x => x.ID == insert.ProductID)) //Do AP case
                            {
                                // Every message in this pass holds the insert as its only entity,
                                // which the Entities[0] check in the second pass relies on.
                                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Signal Strength", d.ID, new List<Entity>() { insert });
                                msg.Type = AuditMessage.MessageType.Error;
                                msg.Description = string.Format("{0} {1} will not be calculated", prod.Catalog, belowOrAbove);
                                // The suggested height is the product's default mounting height
                                // when it has one, otherwise the project ceiling height; the same
                                // rule applies to non-access-point devices below.
                                if (prod.HasDefaultMountingHeight())
                                {
                                    AddQuickFix(msg, prod.CalcMountingHeight());
                                }
                                else
                                {
                                    AddQuickFix(msg, Project.Project.Instance.Properties.ProjectCeilingHeight);
                                }
                                
                                Messages.Add(msg);

                            }
                            else //Everything else
                            {
                                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Signal Strength", d.ID, new List<Entity>() { insert });
                                msg.Type = AuditMessage.MessageType.Error;
                                msg.Description = string.Format("{0} {1} will have false signal results", prod.Catalog, belowOrAbove);
                                if (prod.HasDefaultMountingHeight())
                                {
                                    AddQuickFix(msg, prod.CalcMountingHeight());
                                }
                                else
                                {
                                    AddQuickFix(msg, Project.Project.Instance.Properties.ProjectCeilingHeight);
                                }
                                Messages.Add(msg);
                            }
                        }

                        
                    }
                }
            }

            if (!mountingHeightIgnored)
            {
                //Now go through all devices to see how they're mounted.
                foreach (var drawing in AuditMgr.DrawingRoomLookup)
                {
                    // DrawingRoomLookup maps a drawing ID to rooms and each room to its inserts;
                    // here the room's Height serves as the ceiling instead of the project ceiling
                    // height.
                    foreach (var room in drawing.Value)
                    {
                        foreach (var insert in room.Value)
                        {
                            //Device has already been flagged in little audit.
                            if (Messages.Any(x => x.Entities[0] == (Entity)insert))
                            {
                                // Messages added in this pass are searched too, so an insert
                                // listed under more than one room is reported only once.
                                continue;
                            }
                            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                            // Distance below the room's height with Z rounded to two decimals; a
                            // negative value means above it. Example: room 10 and Z 8.5 give 1.5.
                            double insertHeight = room.Key.Height - Math.Round(insert.Basepoint.Z, 2);
                            //Check if mounted correctly
                            if (insert.UserChangedHeight)
                            {
                                // Only inserts whose height the user changed are judged; every
                                // other insert passes whatever its position.
                                if (insertHeight < 0)
                                {
                                    AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Above ceiling", drawing.Key, new List<Entity>() { insert });

                                    string input = prod.Catalog + " is mounted above ceiling";

                                    msg.Description = input;
                                    // The fix falls back to the room's own height when the product
                                    // has no default mounting height.
                                    if (prod.HasDefaultMountingHeight())
                                    {
                                        AddQuickFix(msg, prod.CalcMountingHeight());
                                    }
                                    else
                                    {
                                        AddQuickFix(msg, room.Key.Height);
                                    }
                                    
                                    Messages.Add(msg);
                                }
                                else if (prod.HasDefaultMountingHeight())
                                {
                                    //Unlike others, this audit doesn't just have one height, 1 foot above and 1 foot below default
                                    if (Math.Abs(prod.CalcMountingHeight() - Math.Round(insert.Basepoint.Z, 2)) > Project.Project.Instance.Units.ConvertFeetTo(1, true))
                                    {
                                        // The tolerance is one foot converted to project units.
                                        // Example in feet: default 8 and Z 9.25 differ by 1.25 and
                                        // are flagged, while Z 8.75 differs by 0.25 and passes.
                                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Not mounted at recommended height", drawing.Key, new List<Entity>() { insert });

                                        string input = prod.Catalog + " is typically mounted at " + prod.CalcMountingHeight() + Project.Project.Instance.Units.UnitSymbol(true) + " AFF";

                                        msg.Description = input;
                                        AddQuickFix(msg, prod.CalcMountingHeight());
                                        Messages.Add(msg);
                                    }
                                }
                                else
                                {
                                    // Without a default height the device is expected at the
                                    // ceiling. Example: room 10 and Z 8.5 leave it 1.5 below, more
                                    // than a foot, so it is reported and the fix proposes the room
                                    // height.
                                    if (insertHeight > Project.Project.Instance.Units.ConvertFeetTo(1, true))
                                    {
                                        AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Not mounted to ceiling", drawing.Key, new List<Entity>() { insert });

                                        // The 0.0 format prints the distance with one decimal, so
                                        // 1.5 appears as 1.5 and 2 as 2.0.
                                        string input = prod.Catalog + " mounted " + string.Format("{0:0.0}", insertHeight) + Project.Project.Instance.Units.UnitSymbol(true) + " below ceiling";

                                        msg.Description = input;
                                        AddQuickFix(msg, room.Key.Height);
                                        Messages.Add(msg);
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }


        private void AddQuickFix(AuditMessage msg, double recommendedHeight)
        {
            // The recommended height is passed as text through ToString, so it is formatted with
            // the current culture; Entities is the message's own list, not a copy.
            AuditQuickFix heightFix = new AuditQuickFix("Change Height", msg, AuditQuickFix.FixType.MountingHeight)
            {
                Entities = msg.Entities,
                CanApplyAll = true,
                OptionalArgs = recommendedHeight.ToString()
            };
            msg.AuditQuickFixes.Add(heightFix);
        }
    }
}
