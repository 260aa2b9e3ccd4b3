/*
 * Rewrites every layout's drawing data into a simpler form after the user answers Yes in a
 * confirmation dialog. Symbol line caps on splines become arrow caps, and splines belonging to
 * jump connections are replaced by a direct wire between the two connected products. Keynote
 * callouts are broken into plain lines and text. The command runs at once from Start with no click
 * steps and resets the status bar when done.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using IXRARIX.BaseDesigner;
using static IXRARIX.BaseDesigner.AppUIController;

using IXRARIX.BaseDesigner.DesignerClasses;

using IXRARIX.BaseDesigner.Information;

using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;

using IXRARIX.OpenGLDesigner.DesignerClasses;

using Display;


using IXRARIX.CADImportExport;

using IXRARIX.ProductSelection;


using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Down Save")]
    public class DebugDownSave : baseOpenGLCommand
    {
        public DebugDownSave(OpenGLDesigner designer) : base(designer)
        {
            _id = 46;
            _name = "DebugDownSave";
            _shortcutKey = "dispVNE";
            _viewOnly = true;
            StatusBarName = "Down Save";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            CleanupV10();
            base.RaiseCommandStatusChanged(StatusTypes.Normal, "");

            return true;
        }

        private void CleanupV10()
        {
            if (designer.UI.ShowMessageBox("Down Save?", "This swaps line caps, explodes keynote callouts, and deletes jump connects. \r\nDo you want to proceed?", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // Each layout designer's data is processed separately, and all entity creation and
                // removal goes through that layout's own entity manager.
                foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutDesignerData())
                {
                    // replace line caps
                    foreach (Spline spline in data.EntMgr.GetAllType<Spline>())
                    {
                        // Start and end caps are checked independently; only SymbolCap is
                        // replaced, and any other cap style stays.
                        if (spline.StartCap.Style == LineCap.CapStyle.SymbolCap)
                            spline.StartCap = new LineCap(LineCap.CapStyle.ArrowCap);

                        if (spline.EndCap.Style == LineCap.CapStyle.SymbolCap)
                            spline.EndCap = new LineCap(LineCap.CapStyle.ArrowCap);

                        // v10: remove all jump wires
                        ConnectionNodeJump jump = Project.Project.Instance.Connections.FindConnectionByID(spline.ConnectionID) as ConnectionNodeJump;
                        // Connection IDs that do not resolve to a jump give null here, and the
                        // spline keeps only its cap changes.
                        if (jump != null)
                        {
                            List<Spline> wires = new List<Spline>();
                            List<Entity> entList = new List<Entity>();
                            List<ProductInsert> productList = new List<ProductInsert>();
                            productList.Add(jump.Product);
                            productList.Add(jump.Parent.Product);
                            // The replacement wire runs straight from the jump parent's product
                            // basepoint to the jump product's basepoint, at the user's default
                            // wire height.
                            wires.Add(data.EntMgr.CreateSplineWire(((Shape)jump.Parent.Product).Basepoint, ((Shape)jump.Product).Basepoint, true, Project.Project.Instance.settings.User.DefaultWireHeight));

                            List<int> wireIDs = new List<int>() { wires[0].ID };

                            // The jump's start text entity is reported as a deleted wire for this
                            // layout before the two products are connected again.
                            Project.Project.Instance.Connections.WireDeleted(new Entity[] { Project.Project.Instance.GetEntity(jump.StartTextID) }, data.ID);

                            try
                            {
                                var entitiesNodes = new List<DrawingEntity>();
                                foreach (ProductInsert product in productList)
                                    entitiesNodes.Add(new DrawingEntity(data.ID, product));
                                // Reconnects both products over the new wire using the jump's wire
                                // type.
                                Project.Project.Instance.Connections.AddConnections2(entitiesNodes.ToArray(), wires, jump.WireTypeID, ref entList);
                            }
                            catch
                            {
                                // On failure, any wire ID recorded before the call that no longer
                                // appears in the wires list is removed from the entity manager.
                                for (int i = 0; i < wireIDs.Count; i++)
                                {
                                    bool found = false;
                                    foreach (Spline spl in wires)
                                    {
                                        if (spl.ID == wireIDs[i])
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                        data.EntMgr.RemoveEntity(wireIDs[i]);
                                }
                            }
                            // Refreshes connection end points for this layout after each jump is
                            // rewired.
                            Project.Project.Instance.Connections.UpdateConnectionEndPoints(data.ID, null);
                        }
                    }

                    // find keynote callouts and explode them
                    foreach (ComboLeader comboLeader in data.EntMgr.GetAllType<ComboLeader>())
                    {
                        // The arrow, extension and marker become three separate lines built from
                        // their vertices. The text is recreated with the same content, color, font
                        // size and alignment, and then the leader itself is removed.
                        data.EntMgr.CreateLine(comboLeader.ArrowEntity.Vertices);
                        data.EntMgr.CreateLine(comboLeader.ExtensionEntity.Vertices);
                        data.EntMgr.CreateLine(comboLeader.MarkerEntity.Vertices);
                        data.EntMgr.CreateText(comboLeader.TextEntity.Basepoint, comboLeader.TextEntity.Content, comboLeader.TextEntity.Color, comboLeader.TextEntity.Font.Size, comboLeader.TextEntity.HorizontalAlignment, comboLeader.TextEntity.VerticalAlignment);

                        data.EntMgr.RemoveEntity(comboLeader);
                    }
                }

                designer.UI.ShowNotificationBar("Check print pages to refresh viewports and and for keynote legends", BaseDesigner.AppUIController.NotificationType.Warning, 0);
            }

        }

        /// <summary>
        /// Colors a text red and detaches it by setting ConnectionID to -1; a null text is ignored.
        /// </summary>
        private void BreakText(Text txt)
        {
            if (txt != null)
            {
                txt.Color = System.Drawing.Color.Red;
                txt.ConnectionID = -1;
            }
        }

    }
}
