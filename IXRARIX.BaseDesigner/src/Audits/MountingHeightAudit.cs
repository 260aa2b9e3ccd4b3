/*
 * Flags products whose mounting height a user changed and that now sit above the room's ceiling or
 * away from their expected height. It walks the AuditManager's DrawingRoomLookup drawing by
 * drawing and room by room, resolves each insert's product from the project schedule, and compares
 * the insert's Z with the room height. Each finding becomes a message with a Change Height quick
 * fix. The fix targets the product's default mounting height, or the ceiling if the product has
 * none.
 */
using System;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.BaseDesigner.Audits
{
    public class MountingHeightAudit : Audit
    {
        public MountingHeightAudit() : base()
        {
            this.DisplayName = "Mounting Height Audit";
            this.Description = "Check for devices that are located at unusual heights.";
            canIgnore = true;
            requiresConnections = false;
        }

        /// <summary>
        /// The audit is skipped when RF features are enabled and projectHasnLightAirAccessPoint is
        /// set; otherwise the base flag checks decide.
        /// </summary>
        public override bool ShouldPerformAudit(AuditManager AuditMgr)
        {
            //do not report air connected devices as unusual
            if (AuditMgr == null || (IXRARIX.Project.Project.Instance.settings.User.EnableRFFeatures && AuditMgr.projectHasnLightAirAccessPoint))
                return false;

            return base.ShouldPerformAudit(AuditMgr);
        }
        public override void PerformAudit(AuditManager AuditMgr)
        {
            base.PerformAudit(AuditMgr);

            // Keys are copied into arrays and each key is checked again before use, so the loops
            // keep working if entries leave the lookup while they run.
            int[] drawingIDs = AuditMgr.DrawingRoomLookup.Keys.ToArray();
            foreach (int did in drawingIDs)
            {
                if (AuditMgr.DrawingRoomLookup.ContainsKey(did))
                {
                    var roomLookup = AuditMgr.DrawingRoomLookup[did];
                    Room[] rooms = roomLookup.Keys.ToArray();
                    foreach (Room r in rooms)
                    {
                        if (roomLookup.ContainsKey(r))
                        {
                            ProductInsert[] products = roomLookup[r].ToArray(); //cannot iterate and remove from list, so make a copy
                            foreach (ProductInsert insert in products)
                            {
                                Information.Product prod = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                                if (prod != null)
                                {
                                    // This is the distance from the ceiling down to the insert,
                                    // with Z rounded to two decimals. For a ceiling of 10 and a Z
                                    // of 10.5 it is -0.5, which counts as above the ceiling.
                                    double mountHeight = r.Height - Math.Round(insert.Basepoint.Z, 2);
                                    // Inserts whose height the user never changed are not checked
                                    // at all.
                                    if (insert.UserChangedHeight)
                                    {
                                        if (mountHeight < 0)//height is detected above the ceiling
                                        {
                                            AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Above ceiling", did, new System.Collections.Generic.List<Entity>() { insert });
                                            msg.Description = string.Format("{0} is mounted above ceiling", prod.Catalog);
                                            if (prod.HasDefaultMountingHeight())
                                            {
                                                AddQuickFix(msg, prod.CalcMountingHeight());
                                            }
                                            else
                                            {
                                                AddQuickFix(msg, r.Height);
                                            }
                                            Messages.Add(msg);
                                        }
                                        else if (prod.HasDefaultMountingHeight()) //moved under ceiling, has default mounting height
                                        {
                                            // The tolerance is one foot in project units. In feet,
                                            // a default height of 4 and a Z of 5.5 differ by 1.5,
                                            // which exceeds 1, so the product is reported.
                                            if (Math.Abs(prod.CalcMountingHeight() - Math.Round(insert.Basepoint.Z, 2)) > IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1, true))
                                            {
                                                AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Not mounted at recommended height", did, new System.Collections.Generic.List<Entity>() { insert });
                                                msg.Description = string.Format("{0} is typically mounted at {1}{2} AFF", prod.Catalog, prod.CalcMountingHeight(), IXRARIX.Project.Project.Instance.Units.UnitSymbol(true));
                                                AddQuickFix(msg, prod.CalcMountingHeight());

                                                Messages.Add(msg);
                                            }
                                        }
                                        else if (mountHeight > IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1, true))//moved under ceiling without specified mounting height, but should still be flush mounted
                                        {
                                            // This branch is reached only for products without a
                                            // default height. With a ceiling of 10 and a Z of 8,
                                            // mountHeight is 2, more than one foot, so the fix
                                            // proposes the ceiling height.
                                            AuditMessage msg = new AuditMessage(this, AuditMgr.IDs.GetNewID(), "Not mounted to ceiling", did, new System.Collections.Generic.List<Entity>() { insert });
                                            // The argument order differs from the text order: {1}
                                            // is the catalog and {0:0.0} is the gap formatted to
                                            // one decimal.
                                            msg.Description = string.Format("{1} mounted {0:0.0}{2} below ceiling", mountHeight, prod.Catalog, IXRARIX.Project.Project.Instance.Units.UnitSymbol(true));
                                            AddQuickFix(msg, r.Height);

                                            Messages.Add(msg);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The fix targets the message's own entities, carries the recommended height as text in
        /// OptionalArgs via double.ToString, and is marked CanApplyAll.
        /// </summary>
        private void AddQuickFix(AuditMessage msg, double recommendedHeight)
        {
            AuditQuickFix quickFix = new AuditQuickFix("Change Height", msg, AuditQuickFix.FixType.MountingHeight) { Entities = msg.Entities, CanApplyAll = true, OptionalArgs = recommendedHeight.ToString() };
            msg.AuditQuickFixes.Add(quickFix);
        }
    }
}
