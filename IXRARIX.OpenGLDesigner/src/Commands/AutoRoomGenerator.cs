/*
 * Draws room outlines around wired nLight runs whose products are not yet in any room, after the
 * user confirms. For each layout drawing, CreateRooms collects start nodes on the default wire
 * type. It walks each start node's children in the same drawing to gather one run of products, and
 * skips runs that touch an already-roomed product. It tries four outline builders in a fixed order
 * and keeps the first outline that encloses no product outside the run. The rooms are stored per
 * drawing in created, and Execute then adds only the current designer's rooms to its scene.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    using EntityManager = IXRARIX.BaseDesigner.EntityManager;
    using Information = IXRARIX.BaseDesigner.Information;
    public class AutoRoomGenerator : baseOpenGLCommand
    {
        /// <summary>
        /// Maps a drawing ID to the rooms made for it by the most recent CreateRooms pass; each
        /// pass replaces the list for every drawing it visits.
        /// </summary>
        Dictionary<int, List<Room>> created = new Dictionary<int, List<Room>>();

        public AutoRoomGenerator(OpenGLDesigner designer) : base(designer)
        {
            _id = 33;
            _name = nameof(AutoRoomGenerator);
            _shortcutKey = "tl";
            StatusBarName = "AUTO ROOMS";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            OGdesigner.PreviewEnd();
            // The second button, No, is the default, so pressing Enter at the prompt generates
            // nothing.
            if (designer.UI.ShowMessageBox("Generate Rooms", string.Format("This will draw rooms around wired nLight runs not already in a room in your project. \r\nPro tip: Use SOO Assignment screen to rename the created rooms.\r\n\r\nThis command can not be undone. Do you want to proceed?"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                CreateRooms();
                // Only the rooms of this run are added; answering No adds nothing.
                if (created.ContainsKey(designer.DesignerID))
                {
                    // Rooms built for other layout drawings are stored in created but are not
                    // pushed to this scene.
                    OGdesigner.SceneAdd((ICollection<Entity>)created[designer.DesignerID].ToArray(), true);
                    OGdesigner.Draw();
                }
            }
            designer.UI.RaiseDesignerPropsChanged(designer);
            RaiseCommandStatusChanged(StatusTypes.Completed, string.Format("{0} - Cleared All Ents and Products", StatusBarName));
            return true;
        }

        /// <summary>
        /// A running count of rooms across all drawings decides between the toast and the "no
        /// rooms" notification at the end.
        /// </summary>
        void CreateRooms()
        {
            var iter = 0;
            var creators = new List<IRoomCreator>();
            creators.Add(new BoxRoomCreator());
            creators.Add(new HullRoomCreator());
            creators.Add(new OffsetRoomCreator());
            creators.Add(new SingleProductRoomCreator());

            foreach (var des in Project.Project.Instance.GetLayoutDesignerData())
            {
                des.EntMgr.RefreshProductBlocks();
                // This lookup is read once per drawing, before any rooms are made, so rooms
                // created later in the same loop are not in it.
                var roomedProducts = des.EntMgr.GetProductRoomList();  // Devices in a room will have a productID
                var runs = new List<Room>();
                var startNodes = GetStartNodes(des.ID);
                foreach (var node in startNodes)
                {
                    // Each start node gets a fresh list, so a run holds only the products reached
                    // from that node.
                    var runProducts = RecursiveWorker(node, new List<ProductInsert>());
                    var passed = true; // if a node runProduct is in a room already
                    foreach (var product in runProducts)
                    {
                        if (roomedProducts.ContainsKey(product.ID))
                        {
                            passed = false;
                            break;
                        }
                    }
                    if (passed)
                    {
                        // Creators run from tightest-to-compute to most specific: box, convex
                        // hull, offset path, then a scaled box around the first product. The first
                        // outline that passes TestOutline is used and the rest are skipped.
                        foreach (var creator in creators)
                        {
                            var boundary = creator.CreateBoundary(runProducts);
                            if (TestOutline(des.EntMgr, runProducts, boundary))
                            {
                                var room = des.EntMgr.CreateRoom(boundary, Project.Project.Instance.GetNextDefaultRoomName()); // Add new room with test the incrementer
                                runs.Add(room);
                                iter++;
                                passed = false;
                                break;
                            }
                        }
                    }
                }
                // Set even when runs is empty, so a drawing with no new rooms still gets an entry.
                created[des.ID] = runs;
            }
            if (iter > 0)
            {
                designer.UI.ShowToastNote($"{iter} Rooms Added", false);
                designer.UI.SetIsDirtyTrue();
            }
            else
            {
                designer.UI.ShowNotificationBar("No rooms created! Do you have 'unroomed' wired nLight products?", AppUIController.NotificationType.Message);
            }
        }

        /// <summary>
        /// Accepts an outline only if every product the entity manager finds inside it belongs to
        /// this run; an outline containing no products also passes.
        /// </summary>
        bool TestOutline(EntityManager.EntityManager entMgr, List<ProductInsert> runProducts, Vector3[] boundaryPoints)
        {
            foreach (var checkProduct in entMgr.GetProductsInRegion(boundaryPoints))
            {
                if (!runProducts.Contains(checkProduct))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The HashSet keeps a node found by both searches from appearing twice.
        /// </summary>
        List<Information.ConnectionNode> GetStartNodes(int drawingID)
        {
            var startNodes = new HashSet<Information.ConnectionNode>();
            var wireType = Project.Project.Instance.ProductSchedule.GetDefaultWireType(true);

            var nodes = Project.Project.Instance.Connections.GetConnectionNodesByWireTypeID(drawingID, wireType.ID);
            foreach (var node in nodes)
            {
                if (node.Parent == null)
                {
                    var product = Project.Project.Instance.ProductSchedule.GetProduct(node.Product.ProductID);
                    // Root nodes whose product is missing from the schedule, or is network-level
                    // or a bridge, are not run starts.
                    if (product != null && (!product.IsNetworkLevel() && !product.IsBridge()))
                    {
                        startNodes.Add(node); // use IsBridge, not a controller - unless that control accepts low-volt inputs
                    }
                }
            }

            foreach (var product in Project.Project.Instance.GetDrawingEntities(drawingID).GetAllProducts())
            {
                // This finds bridges which are nLIGHT controlled but do not have incoming nLIGHT connections
                var controlNode = Project.Project.Instance.Connections.FindProductBridgeNode(product.ID, drawingID);
                if (controlNode != null)
                {
                    startNodes.Add(controlNode);
                }
            }
            // Runs with more descendants come first: child counts 2, 8 and 5 give the order 8, 5,
            // 2. Because Reverse follows a stable OrderBy, nodes with equal counts come out in the
            // opposite order to how they were found.
            return startNodes.ToList().OrderBy(x => x.GetAllChildren().Count()).Reverse().ToList();
        }

        /// <summary>
        /// Depth-first and preorder: the node's product is added before its children, so pts
        /// follows the wiring order out from the start node. Children in another drawing end the
        /// walk on that branch. The same list is filled and returned, and it always holds at least
        /// the start node's product.
        /// </summary>
        List<ProductInsert> RecursiveWorker(Information.ConnectionNode node, List<ProductInsert> pts)
        {
            pts.Add(node.Product);
            foreach (var child in node.Children)
            {
                if (child.DrawingID == node.DrawingID)
                {
                    RecursiveWorker(child, pts);
                }
            }
            return pts;
        }

        /// <summary>
        /// Outline is the single axis-aligned rectangle bounding every product's bounds, built by
        /// wrapping the rectangles in a temporary block definition.
        /// </summary>
        private class BoxRoomCreator : IRoomCreator
        {
            public Vector3[] CreateBoundary(List<ProductInsert> products)
            {
                var rects = new List<BaseDesigner.Drawing.Rectangle>();
                foreach (var product in products)
                {
                    rects.Add(product.GetBounds(false));
                }
                var b = new BlockDefinition(-1, rects.ToArray());
                return b.GetBounds(false).GetVertices();

            }
        }

        /// <summary>
        /// Outline is the convex hull of all corner points of the products' bounds.
        /// </summary>
        private class HullRoomCreator : IRoomCreator
        {
            public Vector3[] CreateBoundary(List<ProductInsert> products)
            {
                var rects = new List<BaseDesigner.Drawing.Rectangle>();
                foreach (var product in products)
                {
                    rects.Add(product.GetBounds(false));
                }
                var verts = new List<Vector3>();
                foreach (var rect in rects)
                {
                    verts.AddRange(rect.GetVertices());
                }
                var hull = VisualMath.makeHull(verts);
                // Repeating the first hull point closes the outline.
                hull.Add(hull.First());
                return hull.ToArray();
            }
        }

        /// <summary>
        /// Outline is a band offsetDist wide around the path through the product basepoints, in run
        /// order.
        /// </summary>
        private class OffsetRoomCreator : IRoomCreator
        {
            public Vector3[] CreateBoundary(List<ProductInsert> products)
            {
                // 1.5 feet converted into project drawing units.
                double offsetDist = Project.Project.Instance.Units.ConvertFeetTo(1.5, true);
                var verts = new List<Vector3>();
                foreach (var product in products)
                {
                    verts.Add(product.Basepoint);
                }
                // With three or more points, the path is stretched by offsetDist past each end
                // along its end segments. For example, with basepoints (10,0), (20,0), (30,0) and
                // offsetDist 1.5, points (8.5,0) and (31.5,0) are added, so the band clears the
                // end products.
                if (verts.Count > 2) // create an dummy extra vertex on either end
                {
                    var s = verts[0] - verts[1];
                    s.Normalize();
                    verts.Insert(0, new Vector3(s.X * offsetDist, s.Y * offsetDist, 0) + verts[0]);
                    var e = verts.Last() - verts[verts.Count - 2];
                    e.Normalize();
                    verts.Add(new Vector3(e.X * offsetDist, e.Y * offsetDist, 0) + verts.Last());
                }
                var line = new Polyline(-1, verts.ToArray());
                var pts = Offset.OffsetLine(line, new Vector3(1, 0, 0), offsetDist);
                var newPts = pts.ToList();
                // The offset points are closed by repeating the first one.
                newPts.Add(pts.First());
                return newPts.ToArray();
            }
        }

        /// <summary>
        /// Uses only the first product in the run. The list is never empty, because every run
        /// includes its start node's product.
        /// </summary>
        private class SingleProductRoomCreator : IRoomCreator
        {
            public Vector3[] CreateBoundary(List<ProductInsert> products)
            {
                var rect = products.First().GetBounds(false);
                // Scales the bounds 1.25 in x and y about the rectangle's basepoint, so a 4 by 2
                // box becomes 5 by 2.5.
                rect.Scale(rect.Basepoint, 1.25, 1.25); // scale result of SingleProductRoomCreator by xy value specified
                return rect.GetVertices();
            }
        }

        /// <summary>
        /// Takes a run's products and returns outline vertices, which TestOutline checks before a
        /// room is created from them.
        /// </summary>
        public interface IRoomCreator
        {
            Vector3[] CreateBoundary(List<ProductInsert> products);
        }
    }
}
