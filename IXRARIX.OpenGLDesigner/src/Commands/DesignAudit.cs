/*
 * Takes the user to the entities named in an audit message. Start switches to the message's
 * drawing when it is not the current designer, and then Execute selects the entities and zooms the
 * view around them. Several entities are framed by the bounds of insert basepoints and room
 * vertices, while a single entity gets a fixed box or its room bounds. The entities are then
 * looked up again by ID and handed to a temporary Select command for a quick selection. Start
 * reads Msg without a null check, so Msg must be set first.
 */
using IXRARIX.BaseDesigner.Audits;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class DesignAudit : baseOpenGLCommand
    {
        public DesignAudit(OpenGLDesigner designer) : base(designer)
        {
            _id = 26;
            _name = "DesignAudit";
            _shortcutKey = "kk";
            StatusBarName = "DESIGN AUDIT";
            CanBeRepeatedWithRightClick = false;
        }

        public AuditMessage Msg { get; set; }

        public override void Start()
        {
            // With a negative DrawingID no switch happens, both checks in Execute fail, and the
            // only effect is that the selection is cleared.
            if (Msg.DrawingID >= 0 && designer.DesignerID != Msg.DrawingID)
            {
                IXRARIX.Project.Project.Instance.UI.RaiseActivateDesignerFromData(IXRARIX.Project.Project.Instance.DesignerData[Msg.DrawingID]);
            }
            Execute();
        }

        public override bool Execute()
        {
            if (Msg != null && Msg.DrawingID >= 0 && Msg.DrawingID == designer.DesignerID && Msg.Entities != null)
            {
                foreach (Entity entity in Msg.Entities)
                {
                    selectedEntities.Add(entity);
                }

                if (Msg.Entities.Count > 1)
                {
                    // Only ProductInsert basepoints and Room vertices contribute here; other
                    // entity types add nothing, so the bounds can rest on fewer points than there
                    // are entities.
                    List<Vector3> points = new List<Vector3>();
                    foreach (Entity e in Msg.Entities)
                    {
                        if (e is ProductInsert)
                        {
                            ProductInsert pi = (ProductInsert)e;
                            points.Add(pi.Basepoint);
                        }
                        else if (e is Room)
                        {
                            Room r = e as Room;
                            foreach (Vector3 v in r.Vertices)
                            {
                                points.Add(v);
                            }
                        }
                    }

                    if (points.Count > 1)
                    {
                        var ret = new Polyline(-1, points.ToArray()).GetBounds();
                        if (ret != null)
                        {
                            // Width and length are raised to at least 20.8 so a tight cluster
                            // still gives a usable view; for example, bounds of 5 by 40 become
                            // 20.8 by 40 before being scaled by 1.2 about the basepoint.
                            ret = new BaseDesigner.Drawing.Rectangle(-1, ret.Basepoint, Math.Max(20.8, ret.Width), Math.Max(20.8, ret.Length));
                            ret.Scale(ret.Basepoint, 1.2, 1.2);
                            OGdesigner.ZoomRectangle(ret);
                        }
                    }
                }
                else if (Msg.Entities.Count == 1)
                {
                    if (Msg.Entities[0] is ProductInsert)
                    {
                        ProductInsert pi = (ProductInsert)Msg.Entities[0];
                        if (pi.BlockReference != null)
                        {
                            // A single insert gets a fixed 25 by 25 box at its basepoint, and only
                            // when it has a block reference.
                            BaseDesigner.Drawing.Rectangle newbounds = new BaseDesigner.Drawing.Rectangle(-1, pi.Basepoint, 25, 25);
                            OGdesigner.ZoomRectangle(newbounds);
                        }
                    }
                    else if (Msg.Entities[0] is Room)
                    {
                        BaseDesigner.Drawing.Rectangle ret = ((Room)Msg.Entities[0]).GetBounds();
                        if (ret != null)
                        {
                            ret.Scale(ret.Basepoint, 1.2, 1.2);
                            OGdesigner.ZoomRectangle(ret);
                        }
                    }
                }
            }
            // When this match holds, the method returns inside the branch, so the final Draw runs
            // only on the clearing path.
            if (Msg.DrawingID >= 0 && Msg.DrawingID == designer.DesignerID && Msg.Entities != null && Msg.Entities.Count > 0)
            {
                List<Entity> spIds = new List<Entity>();
                foreach (Entity e in Msg.Entities)
                {
                    // Entities are fetched again by ID so that Select receives the designer's own
                    // instances; IDs that are not found are dropped.
                    var entityBack = designer.EntManager.GetEntity(e.ID);
                    if (entityBack != null)
                    {
                        spIds.Add(entityBack);
                    }
                }
                var tempCommand = new IXRARIX.OpenGLDesigner.Commands.Select(OGdesigner);
                // Status events from the temporary Select go to the designer's handler, so its
                // outcome is reported like that of any other command.
                tempCommand.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;
                tempCommand.QuickSelect(spIds, false);
                return true;
            }
            else
            {
                OGdesigner.SelectedClear();
                RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - View Audit Warning", StatusBarName));
            }
            OGdesigner.Draw();
            return true;
        }
    }
}
