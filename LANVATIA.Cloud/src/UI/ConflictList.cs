/*
 * Lets the user settle, one property at a time or all at once, the merge conflicts between a
 * project file and its cloud copy, then reports which merge records were settled. FillTree groups
 * the conflicting BaseMergeResult records by the runtime type of their Result and lists each
 * unresolved conflict path as a leaf. Selecting a leaf drives FillOptions, which puts the
 * file-side preview in the left panel and the cloud-side preview in the right, as property lists
 * and, where it can, rendered drawing images. Keep File or Keep Cloud resolves the shown conflict,
 * records its path in the resolved map and rebuilds the tree. The dialog closes with OK once no
 * record reports a conflict, or after a confirmed keep-all.
 */
using DevComponents.AdvTree;
using DevComponents.DotNetBar.Metro;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.BaseDesigner.Cloud.Merge;
using IXRARIX.BaseDesigner.Project;
using Newtonsoft.Json.Linq;
using LANVATIA.Cloud.CloudJson;
using LANVATIA.Cloud.CloudJson.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BaseDesigner = IXRARIX.BaseDesigner;
using Project = IXRARIX.Project;
using LANVATIA.Projects;

namespace LANVATIA.Cloud.UI
{
    public partial class ConflictList : MetroForm
    {
        // Constants for highlight box rendering
        private const double HighlightBoxScale = 1.25;  // Make it slightly larger than the product
        /// <summary>
        /// FromArgb takes this as the alpha channel of the highlight fill, so the drawing under the
        /// box stays visible.
        /// </summary>
        private const int HighlightBoxOpacity = 12;     // ~5% opacity (255 * 0.05)
        private const float HighlightBoxMargin = 6f;    // Extra pixels to ensure visibility at high zoom

        // Constants for conflict panel image sizing
        private const int ConflictPanelScale = 64;

        /// <summary>
        /// The caller's own list of merge results; resolving mutates its entries in place, and
        /// GetResolved filters this same list.
        /// </summary>
        private List<BaseMergeResult> records;
        /// <summary>
        /// Set only by the selection handler when a conflict leaf under a merge-record node is
        /// picked. Together with currentConflict it names the target of ResolveConflict.
        /// </summary>
        private BaseMergeResult currentRecord;
        /// <summary>
        /// Set on every FillOptions call, and null when nothing is selected, so the Keep buttons
        /// act only on the conflict now on screen.
        /// </summary>
        private Conflict currentConflict;
        /// <summary>
        /// The local project, used to turn entity ids into readable names for tree labels and
        /// property headers.
        /// </summary>
        private ProjectInfo file;
        /// <summary>
        /// Update metadata keyed by merge-record Id. AddMetaData reads it only for the cloud panel.
        /// </summary>
        private Dictionary<Guid, MetaData> metadata;
        private CommentList commentList;
        /// <summary>
        /// Cloud versions of design backgrounds. FillOptions looks one up by Id to draw the cloud
        /// side of a background conflict.
        /// </summary>
        private IEnumerable<DesignDrawingInfo> cloudImages;
        /// <summary>
        /// One zoom control per side, reused on every selection and re-added to its panel after
        /// FillOptions clears the panel's controls.
        /// </summary>
        private IXRARIX.Common.WindowsControls.ZoomPanImage fileZoom;
        private IXRARIX.Common.WindowsControls.ZoomPanImage cloudZoom;
        /// <summary>
        /// Merge-record Id to the conflict paths already resolved in this dialog. FillTree hides
        /// those paths. ResolveAll stores an empty list, which still counts for GetResolved because
        /// only the key is checked.
        /// </summary>
        private Dictionary<Guid, List<string>> resolved = new Dictionary<Guid, List<string>>();
        public ConflictList(List<BaseMergeResult> records, ProjectInfo file, IEnumerable<DesignDrawingInfo> cloudImages, Dictionary<Guid, MetaData> metadata, LanvatiaApiWrapper wrapper, Guid siteID, IXRARIX.Project.ApplicationSettings settings)
        {
            // Runs first because the steps below add to tableLayoutPanel1 and change its column
            // styles, and that control is created here.
            InitializeComponent();
            this.records = records;
            this.file = file;
            this.metadata = metadata;
            this.cloudImages = cloudImages;


            // The comments column is filled only when the wrapper reports comments; otherwise
            // column 3 is shrunk to zero width and commentList stays null, which FillOptions
            // checks for.
            if (wrapper.HasComments())
            {
                this.commentList = new CommentList(wrapper, file.Properties.Id, siteID, settings);
                // Toolbars are hidden because the list here only shows the comments of the
                // selected record.
                this.commentList.ShowToolBars(false);
                this.commentList.Dock = DockStyle.Fill;
                // Column 3, row 1 is the right-hand cell beside the cloud panel, under the
                // Comments label.
                this.tableLayoutPanel1.Controls.Add(this.commentList, 3, 1);
                ShowComments(true);
            }
            else
            {
                ShowComments(false);
            }

            // Created before FillTree because FillTree may set SelectedNode. If that raises
            // SelectionChanged, FillOptions calls ClearImage on both controls.
            this.cloudZoom = new IXRARIX.Common.WindowsControls.ZoomPanImage();
            this.fileZoom = new IXRARIX.Common.WindowsControls.ZoomPanImage();

            // May call AllDone at once when no record reports a conflict.
            FillTree();
        }

        /// <summary>
        /// Reacts to tree selection. A conflict leaf whose parent is a merge-record node fills both
        /// panels. Any other node clears the panels, and a group or record node then moves the
        /// selection down to its first conflict leaf.
        /// </summary>
        private void advTree1_SelectionChanged(object sender, EventArgs e)
        {
            var selected = advTree1.SelectedNode;
            if (selected != null)
            {
                // Only leaves carry a Conflict in Tag; record nodes carry a BaseMergeResult and
                // group nodes carry no Tag.
                var record = selected.Tag as Conflict;
                if (record != null)
                {
                    var mergeRecord = selected.Parent.Tag as BaseMergeResult;
                    if (mergeRecord != null)
                    {
                        currentRecord = mergeRecord;
                        FillOptions(record, mergeRecord);
                    }
                    // Returns even when the parent is not a merge record, so the panels keep
                    // whatever they showed before.
                    return;
                }
            }

            FillOptions(null, null);
            if (selected != null)
            {
                // Clicking a group or record header jumps to the first conflict beneath it.
                FindMergeRecord(selected);
            }
        }

        /// <summary>
        /// Walks the chain of first children until it reaches a node tagged with a Conflict, then
        /// expands and selects it. If it reaches a node with no children first, nothing is
        /// selected.
        /// </summary>
        private void FindMergeRecord(Node node)
        {
            if (node != null && node.Tag is Conflict)
            {
                node.Expand();
                this.advTree1.SelectedNode = node;
            }
            else
            {
                if(node.HasChildNodes)
                {
                    this.FindMergeRecord(node.Nodes[0]);
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from records after each resolution, so no node from an earlier
        /// build may be held across this call.
        /// </summary>
        private void FillTree()
        {
            advTree1.ClearAndDisposeAllNodes();

            // Grouping uses the runtime type of Result, so cloud DTO types and local info types
            // that display the same label still form separate groups.
            var groups = records.Where(x => x.HasConflict()).GroupBy(x => x.Result.GetType());

            foreach (var group in groups)
            {
                var groupNode = new Node(GetDisplayGroupName(group.Key));
                foreach (var item in group)
                {
                    var parent = new Node(this.GetDisplayName(item.Result));
                    // Shows only the first 8 characters of the record Id, which for the default
                    // Guid format is the first block of hex digits.
                    parent.Tooltip = item.Id.ToString().Substring(0, 8);
                    parent.Tag = item;
                    foreach (var conflict in item.Conflicts)
                    {
                        // Hides conflicts whose path was already resolved for this record in this
                        // dialog.
                        if (!resolved.ContainsKey(item.Id) || !resolved[item.Id].Contains(conflict.Path))
                        {
                            var label = new Node(PrettyNameForProperty(CleanPath(conflict.Path)));
                            label.Tag = conflict;
                            parent.Nodes.Add(label);
                        }
                    }
                    // A record node is added even when all its leaves were filtered out, so the
                    // dialog only closes when no record reports HasConflict().
                    groupNode.Nodes.Add(parent);
                }

                if (groupNode.HasChildNodes)
                {
                    advTree1.Nodes.Add(groupNode);
                }
            }

            // An empty tree means no record reports a conflict, so the dialog closes with OK.
            if (advTree1.Nodes.Count == 0)
            {
                AllDone();
            }
            else
            {
                // Opens the first group and selects the first conflict of its first record, if
                // that record still has an unresolved leaf, so the panels are filled without a
                // click.
                advTree1.Nodes[0].Expand();
                if (advTree1.Nodes[0].HasChildNodes)
                {
                    if (advTree1.Nodes[0].Nodes[0].HasChildNodes)
                    {
                        advTree1.SelectedNode = advTree1.Nodes[0].Nodes[0].Nodes[0];
                    }
                }
            }
        }

        /// <summary>
        /// Maps a few property names to user-facing labels, ignoring case. For example
        /// "StartSpline" and "jumpto" both give "Wire". Any other name is returned unchanged.
        /// </summary>
        private static string PrettyNameForProperty(string lanvatiaPropertyName)
        {
            switch(lanvatiaPropertyName.ToUpper())
            {
                case "SINGLEORJUMPFROM":
                case "JUMPTO":
                case "STARTSPLINE":
                case "ENDSPLINE":
                    return "Wire";

                case "STARTCAPTEXT":
                case "ENDCAPTEXT":
                    return "Wire text";

                case "PRODUCTTYPE":
                    return "Product Info";

                case "TEMPLATE":
                    return "Symbol";

                default:
                    return lanvatiaPropertyName;
            }
        }

        /// <summary>
        /// Shows or hides the comments column by its width alone: 200 pixels when shown, 0 when
        /// hidden. The column stays absolute-sized either way.
        /// </summary>
        void ShowComments(bool visible)
        {
            if(visible)
            {
                this.tableLayoutPanel1.ColumnStyles[3].SizeType = SizeType.Absolute;
                this.tableLayoutPanel1.ColumnStyles[3].Width = 200;
    
            }
            else
            {
                this.tableLayoutPanel1.ColumnStyles[3].SizeType = SizeType.Absolute;
                this.tableLayoutPanel1.ColumnStyles[3].Width = 0;
            }
        }

        /// <summary>
        /// Closes with OK, which also happens after a keep-all, so the caller reads the outcome
        /// through GetResolved.
        /// </summary>
        void AllDone()
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Keeps the last dotted segment of a conflict path and capitalises its first letter. For
        /// example "Definition.symbol" gives "Symbol". A path with no dot, or one whose only dot is
        /// at index 0, comes back unchanged, and so does one whose last segment is a single
        /// character, such as "A.b".
        /// </summary>
        private string CleanPath(string path)
        {
            int indexOf = path.LastIndexOf('.');
            if (indexOf > 0)
            {
                string str = path.Substring(indexOf + 1, path.Length - indexOf - 1);
                if (str.Length > 1)
                    return str[0].ToString().ToUpper() + str.Substring(1);
            }
            return path;
        }

        /// <summary>
        /// Gives the tree group label for a Result type. Each cloud DTO type and its local
        /// counterpart map to the same label. Unknown types fall back to the full type name.
        /// </summary>
        private string GetDisplayGroupName(Type type)
        {
            if (type == typeof(ManyProductDefinitionsCreationDto))
                return "Products";

            if (type == typeof(ManyProductLocationsCreationDto))
                return "Product Locations";

            if (type == typeof(ManyDesignsCreationDto))
                return "Designs";

            if (type == typeof(ManyRoomsCreationDto))
                return "Rooms";

            if (type == typeof(ManyConnectionsCreationDto))
                return "Wires";

            if (type == typeof(DesignBackgroundCreationDTO))
                return "Design Backgrounds";

            if (type == typeof(LANVATIA.Projects.ProjectCreationDto))
                return "Project";

            //local 
            if (type == typeof(ProductDefinitionInfo))
                return "Products";

            if (type == typeof(ProductLocationInfo))
                return "Product Locations";

            if (type == typeof(DesignInfo))
                return "Designs";

            if (type == typeof(RoomInfo))
                return "Rooms";

            if (type == typeof(ToConnectionInfo))
                return "Wires";

            if (type == typeof(DesignDrawingInfo))
                return "Design Backgrounds";

            if (type == typeof(ProjectPropertyInfo))
                return "Project";

            // The fallback is the namespace-qualified type name.
            return type.ToString();
        }

        /// <summary>
        /// Builds a record node's label from the merged object, looking related entities up in the
        /// local file. Each branch that cannot resolve its references falls through to the next
        /// type test, ending at "entity".
        /// </summary>
        private string GetDisplayName(object obj)
        {
            if (obj != null)
            {
                var pd = obj as ProductDefinitionInfo;
                if (pd != null)
                {
                    return pd.Catalog;
                }

                //Product
                var pl = obj as ProductLocationInfo;
                // A product location is shown by its definition's Catalog, or Label when Catalog
                // is empty, plus " -" and its tag. For example catalog "AB1" with tag "K2" gives
                // "AB1 -K2".
                if (pl != null)
                {
                    var def = file.GetEntityById(pl.Definition);
                    if (def != null)
                    {
                        var pdd = def as ProductDefinitionInfo;
                        if (pdd != null)
                        {
                            var name = string.IsNullOrEmpty(pdd.Catalog) ? pdd.Label : pdd.Catalog;
                            if (!string.IsNullOrEmpty(pl.Tag))
                            {
                                return name + " -" + pl.Tag;
                            }
                            return name;
                        }
                    }
                }

                //Design
                var design = obj as DesignInfo;
                if (design != null)
                {
                    return design.Name;
                }

                //Node
                var node = obj as ToConnectionInfo;
                // A wire is named from the From location's name, "+", and the To location's name.
                // If either location cannot be named, the wire falls through to "entity".
                if (node != null)
                {
                    var to = GetProductLocationName(node.FromProductLocationId);
                    var from = GetProductLocationName(node.ToProductLocationId);
                    if (to != null && from != null)
                    {
                        return to + "+" + from;
                    }
                }

                // A room is shown as "room-design" when its design is found, otherwise by its name
                // alone.
                var room = obj as RoomInfo;
                if (room != null)
                {
                    var design2 = file.GetEntityById(room.DesignId);
                    if (design2 != null)
                    {
                        var design3 = design2 as DesignInfo;
                        if (design3 != null)
                        {
                            return room.Name + "-" + design3.Name;
                        }
                    }
                    return room.Name;
                }

                // A background is shown by its design's name, or "Image" when the design is
                // missing.
                var image = obj as DesignDrawingInfo;
                if (image != null)
                {
                    var design2 = file.GetEntityById(image.DesignId);
                    if (design2 != null)
                    {
                        var design3 = design2 as DesignInfo;
                        if (design3 != null)
                        {
                            return design3.Name;
                        }
                    }

                    return "Image";
                }

                if (obj is ProjectPropertyInfo)
                {
                    return "Project Info";
                }
            }
            return "entity";
        }

        /// <summary>
        /// Names a product location by its definition's Catalog, plus " -" and its tag when it has
        /// one. Unlike the product-location branch of GetDisplayName, it does not fall back to
        /// Label. Returns null when the id is not a product location or its definition is not a
        /// ProductDefinitionInfo.
        /// </summary>
        private string GetProductLocationName(Guid id)
        {
            var pl2 = file.GetEntityById(id);
            if (pl2 != null)
            {
                var pl3 = pl2 as ProductLocationInfo;
                if (pl3 != null)
                {
                    var def = file.GetEntityById(pl3.Definition);
                    if (def != null)
                    {
                        var pdd = def as ProductDefinitionInfo;
                        if (pdd != null)
                        {
                            if (!string.IsNullOrEmpty(pl3.Tag))
                            {
                                return pdd.Catalog + " -" + pl3.Tag;
                            }
                            return pdd.Catalog;
                        }
                    }
                }
            }
            return null;
        }




        /*Right Panel of Conflict Viewer*/
        private void FillOptions(Conflict conflict, BaseMergeResult result)
        {
            // Every call starts from empty panels and blank zoom images, so leftovers from the
            // previous selection never mix with the new one.
            this.pnlFile.Controls.Clear();
            this.pnlCloud.Controls.Clear();
            this.fileZoom.ClearImage();
            this.cloudZoom.ClearImage();

            // Panels take the form's themed colour, which can differ from the designer colour.
            pnlCloud.BackColor = pnlFile.BackColor = this.BackColor;

            this.currentConflict = conflict;

            if (conflict != null)
            {
                // The preview built with true goes to the file panel and the one built with false
                // to the cloud panel. That matches btnKeepFile passing true and btnKeepCloud
                // passing false to ResolveConflict.
                var cloud = result.PreviewMerge(conflict, true);
                var file = result.PreviewMerge(conflict, false);

                if(this.commentList != null)
                {
                    // Comments are reloaded for the selected record only. The column is then
                    // resized by whether the list actually shows any.
                    this.commentList.FillCommentsUI(new[] { result.Id }, null, false);
                    this.ShowComments(this.commentList.DisplayingComments);
                }

                // Symbol and template conflicts are compared as pictures. The early return skips
                // the property lists only when both images exist; otherwise the property lists are
                // added below the image that was drawn.
                if (this.ShowImage(conflict.Path))
                {
                    //Show Image
                    var fileImg = GetImageOfObject(cloud);
                    var cloudImg = GetImageOfObject(file);
                    if (fileImg != null)
                    {
                        AddImage(true, fileImg);
                    }
                    if (cloudImg != null)
                    {
                        AddImage(false, cloudImg);
                    }
                    if (cloudImg != null && fileImg != null)
                    {
                        this.btnKeepCloud.Enabled = this.btnKeepFile.Enabled = true;
                        return;
                    }
                }
                else if(cloud is ProductLocationInfo pl)
                {
                    //Preview Product Location
                    var drawingData = Project.Project.Instance.GetDrawingData(pl.DesignId);
                    // Visible entities of the location's design act as backdrop. The location's
                    // own entity is removed by Guid, so the merged version drawn by
                    // GetProductLocationPreviewImage replaces it.
                    var allEntities = drawingData.EntMgr.GetAllVisibileEnts(null, false, false, true);
                    var currentEntity = allEntities.Where(x => x.Guid == pl.Id).FirstOrDefault();

                    var other = allEntities.ToList().Except(new[] { currentEntity }).ToList();
                    GetProductLocationPreviewImage(pl, true, drawingData.EntMgr, other);
                    GetProductLocationPreviewImage(file as ProductLocationInfo, false, drawingData.EntMgr, other);
                }
                else if (cloud is RoomInfo r && conflict.Path != "Name")
                {
                    //Preview Room
                    var drawingData = Project.Project.Instance.GetDrawingData(r.DesignId);
                    if (drawingData != null)
                    {
                        // Room name labels are turned off and re-synced before gathering entities,
                        // so the backdrop has no name labels, and then restored and re-synced.
                        // GetRoomPreviewImage draws its own name text on each preview.
                        var change = drawingData.EntMgr.RoomLabels.ShowRoomNames;
                        drawingData.EntMgr.RoomLabels.ShowRoomNames = false;
                        drawingData.EntMgr.RoomLabels.SyncLabels(null);
                        var allEntities = drawingData.EntMgr.GetAllVisibileEnts(null, false, false, true);
                        drawingData.EntMgr.RoomLabels.ShowRoomNames = change;
                        drawingData.EntMgr.RoomLabels.SyncLabels(null);
                        var rooms = drawingData.EntMgr.GetRooms();
                        // The drawn room is matched to the merged room by a case-insensitive
                        // compare of label and name, then dropped from the backdrop.
                        var currentRoom = rooms.Where(x => x.Label.ToUpper() == r.Name.ToUpper()).FirstOrDefault();
                        var other = allEntities.ToList();
                        if (currentRoom != null)
                        {
                            other.RemoveAll(x => x.ID == currentRoom.ID);
                        }

                        GetRoomPreviewImage(r, true, drawingData.EntMgr, other);
                        var file2 = file as RoomInfo;
                        if (file2 != null)
                        {
                            GetRoomPreviewImage(file2, false, drawingData.EntMgr, other);
                        }
                    }
                }
                else if (cloud is ToConnectionInfo node)
                {
                    //Get Node
                    var curNode = Project.Project.Instance.Connections.FindConnectionByID(node.Id);
                    var startPl = Project.Project.Instance.GetEntity(node.FromProductLocationId);
                    var endPl = Project.Project.Instance.GetEntity(node.ToProductLocationId);

                    // The preview is drawn on the drawing that holds the changed part of the wire.
                    // A start-side path on a wire with an end spline uses the start location's
                    // drawing, and if that drawing differs from the connection's, the parent
                    // connection is used. An end-side path uses the end location's drawing.
                    var nodeDrawID = curNode.DrawingID;
                    if (conflict.Path.ToLower().Contains("start") && node.EndSpline != null)
                    {
                        nodeDrawID = startPl.DrawingID;
                        if (nodeDrawID != curNode.DrawingID)
                        {
                            curNode = curNode.Parent;
                        }
                    }
                    else
                    {
                        if (conflict.Path.ToLower().Contains("end"))
                        {
                            nodeDrawID = endPl.DrawingID;
                        }
                    }

                    var drawingData = Project.Project.Instance.GetDrawingData(nodeDrawID);
                    var allEntities = drawingData.EntMgr.GetAllVisibileEnts(null, false, false, true);
                    var currentVisual = drawingData.EntMgr.GetEntitiesByConnectionID(curNode.ID);
                    var other = allEntities.ToList();

                    // All visual entities of the connection are removed from the backdrop, so only
                    // the merged splines and texts from GetPreviewEntity show the wire.
                    var currentIds = currentVisual.Select(x => x.ID);
                    other.RemoveAll(x => currentIds.Contains(x.ID));

                    // View and highlight bounds are taken once, from the file-side preview, and
                    // passed to both sides. Both images then share one zoom and one box even when
                    // the two wires differ in shape.
                    var fullPreview = this.GetPreviewEntity(node, drawingData.EntMgr);
                    var sharedViewBounds = ComputeSharedViewBounds(fullPreview, drawingData.EntMgr, 2.0);
                    var highlightBounds = ComputeHighlightBounds(fullPreview);
                    GetNodePreviewImage(node, true, drawingData.EntMgr, other, sharedViewBounds, highlightBounds);
                    GetNodePreviewImage(file as ToConnectionInfo, false, drawingData.EntMgr, other, sharedViewBounds, highlightBounds);
                }
                else if(cloud is DesignDrawingInfo backgroundImage)
                {
                    var drawingData = Project.Project.Instance.GetDrawingData(backgroundImage.DesignId);
                    var allEntities = drawingData.EntMgr.GetAllVisibileEnts(null, false, false, true);
                    var other = allEntities.ToList();
                    other.RemoveAll(x => x.Guid == backgroundImage.Id);
                    // The cloud-side background comes from cloudImages, not from the merge
                    // preview.
                    var fromFile = this.cloudImages.Where(x => x.Id == backgroundImage.Id).FirstOrDefault();
                    if(fromFile.Filename == null)
                    {
                        // The cloud image is a path reference only, so no calculated local filename is needed
                        fromFile.Filename = backgroundImage.Filename;
                    }
                    GetBackgroundPreviewImage(backgroundImage, true, drawingData.EntMgr, other);
                    GetBackgroundPreviewImage(fromFile, false, drawingData.EntMgr, other);
                }



                //Properties
                var discs = GetDifferenceProperties(conflict.OldToFile, conflict.OldToCloud) ?? new List<string>();
                discs.AddRange(GetDifferenceProperties(conflict.OldToCloud, conflict.OldToFile) ?? new List<string>());

                // Dictionary results list each entry as its own group and accent by the conflict
                // path instead of by discs.
                if (cloud != null && cloud is IDictionary)
                {
                    AddProperties(pnlFile, cloud as IDictionary, conflict.Path);
                }
                else
                {
                    AddProperties(pnlFile, cloud, conflict.Path, discs);
                }

                if (file != null && file is IDictionary)
                {
                    AddProperties(pnlCloud, file as IDictionary, conflict.Path);
                }
                else
                {
                    // Only the cloud panel gets result.Id, so update metadata appears only on the
                    // cloud side.
                    AddProperties(pnlCloud, file, conflict.Path, discs, result.Id);
                }
                this.btnKeepCloud.Enabled = this.btnKeepFile.Enabled = true;
            }
            else
            {
                // With no conflict selected, both Keep buttons are disabled so ResolveConflict
                // cannot run against a stale record.
                this.btnKeepCloud.Enabled = this.btnKeepFile.Enabled = false;
                AddText(pnlFile, "Select a property");
                AddText(pnlCloud, "Select a property");
            }
        }

        /// <summary>
        /// Returns the Guid after the last '.' of a path, or the whole string when there is no dot.
        /// Null, or text that does not parse, gives Guid.Empty.
        /// </summary>
        private static Guid ParseGuidFromPath(string path)
        {
            if (path == null) { return Guid.Empty; }
            var GuidIndexOF = path.LastIndexOf('.');
            var GuidString = path.Substring(GuidIndexOF + 1);
            var test = Guid.Empty;
            Guid.TryParse(GuidString, out test);
            return test;
        }

        /// <summary>
        /// Computes the union bounding box of all preview entities for conflict highlighting.
        /// </summary>
        private BaseDesigner.Drawing.Rectangle ComputeHighlightBounds(BaseDesigner.Drawing.Entity[] previewEntities)
        {
            if (previewEntities == null || previewEntities.Length == 0)
                return null;

            // A throwaway BlockDefinition with id -1 is used only to get the union bounds of the
            // entities.
            var ibd = new IXRARIX.BaseDesigner.Drawing.BlockDefinition(-1, previewEntities);
            return ibd.GetBounds(false);
        }

        /// <summary>
        /// Computes a shared view bounding rectangle that ensures consistent zoom between file and cloud side panels.
        /// </summary>
        private BaseDesigner.Drawing.Rectangle ComputeSharedViewBounds(
            BaseDesigner.Drawing.Entity[] previewEntities,
            IXRARIX.BaseDesigner.EntityManager.EntityManager entManager,
            double scaleFactor = 2.0)
        {
            if (previewEntities == null || previewEntities.Length == 0)
                return null;

            // Enlarges the entities' union bounds by scaleFactor around Basepoint, then raises
            // width and length to at least BaseBlkDefScale times ConflictPanelScale. For example,
            // with scale 0.5 a 10 by 4 wire box becomes 20 by 8 at factor 2, then 32 by 32.
            var ibd = new IXRARIX.BaseDesigner.Drawing.BlockDefinition(-1, previewEntities);
            var bounds = ibd.GetBounds(false);
            // AddRoomImage treats Basepoint as the centre of the view, so scaling about it grows
            // the box evenly on all sides.
            bounds.Scale(bounds.Basepoint, scaleFactor, scaleFactor);

            double BaseBlkDef = entManager.SensorPatternMgr.BaseBlkDefScale * ConflictPanelScale;
            if (bounds.Width < BaseBlkDef) { bounds.Width = BaseBlkDef; }
            if (bounds.Length < BaseBlkDef) { bounds.Length = BaseBlkDef; }

            return bounds;
        }
        /*END Right Panel im Conflict Viewer*/

        /*Add Image to Conflict Panels*/
        private void GetProductLocationPreviewImage(ProductLocationInfo productLocation, bool file, BaseDesigner.EntityManager.EntityManager entManager, IEnumerable<BaseDesigner.Drawing.Entity> exceptCurrent) 
        {
            // Renders the merged product over the design's other entities. The view is the
            // product's own bounds enlarged 8 times, so surrounding items give context.
            var pie = this.GetPreviewEntity(productLocation, entManager);
            int multiplier = 8;
            if (pie != null)
            {
                var product = pie[0] as BaseDesigner.Drawing.ProductInsert;
                if (product != null)
                {
                    var all = new List<BaseDesigner.Drawing.Entity>() { product };
                    all.AddRange(exceptCurrent);

                    var bounds = product.GetBounds(false);
                    bounds.Scale(bounds.Basepoint, multiplier, multiplier);

                    // The file panel's size is used for both sides so the two images match in
                    // pixels.
                    var image = AddRoomImage(entManager.ParentDesignerID, bounds, all.ToArray(), this.pnlFile.Size);

                    if (image != null)
                    {
                        AddImage(file, image);
                    }
                }
            }
        }

        /// <summary>
        /// Renders the merged room outline over the backdrop with 10% margin. Its name is drawn as
        /// centred text with a wipeout at the bounds' Basepoint, since the backdrop was gathered
        /// without room labels.
        /// </summary>
        private void GetRoomPreviewImage(RoomInfo room, bool file, BaseDesigner.EntityManager.EntityManager entManager, IEnumerable<BaseDesigner.Drawing.Entity> exceptCurrent)
        {
            var pie = this.GetPreviewEntity(room, entManager);
            if (pie != null)
            {
                var product = pie[0] as BaseDesigner.Drawing.Room;
                if (product != null)
                {
                    var all = new List<BaseDesigner.Drawing.Entity>() { product };
                    all.AddRange(exceptCurrent);

                    var bounds = product.GetBounds();
                    bounds.Scale(bounds.Basepoint, 1.1, 1.1);

                    BaseDesigner.Drawing.Text text = new BaseDesigner.Drawing.Text(-1, room.Name)
                    {
                        Basepoint = bounds.Basepoint,
                        HasWipeout = true,
                        HorizontalAlignment = BaseDesigner.Drawing.Text.HAlign.Center,
                        VerticalAlignment = BaseDesigner.Drawing.Text.VAlign.Center,
                    };
                    all.Add(text);

                    var image = AddRoomImage(entManager.ParentDesignerID, bounds, all.ToArray(), this.pnlFile.Size);

                    if (image != null)
                    {
                        AddImage(file, image);
                    }
                }
            }
        }

        /// <summary>
        /// Renders the merged wire parts over the backdrop. Shared bounds from FillOptions keep
        /// both sides aligned; without them each side uses its own bounds.
        /// </summary>
        private void GetNodePreviewImage(ToConnectionInfo node, bool file, BaseDesigner.EntityManager.EntityManager entManager, IEnumerable<BaseDesigner.Drawing.Entity> exceptCurrent, BaseDesigner.Drawing.Rectangle sharedViewBounds = null, BaseDesigner.Drawing.Rectangle sharedConflictBounds = null)
        {
            var pie = this.GetPreviewEntity(node, entManager);
            if (pie != null && pie.Length > 0)
            {
                var all = new List<BaseDesigner.Drawing.Entity>();
                all.AddRange(pie);
                all.AddRange(exceptCurrent);

                // Use shared bounds (from both results) for highlight, and pre-computed view bounds for consistent zoom
                var highlightBounds = sharedConflictBounds ?? ComputeHighlightBounds(pie);
                var bounds = sharedViewBounds ?? ComputeSharedViewBounds(pie, entManager, 2.0);
                var image = AddRoomImage(entManager.ParentDesignerID, bounds, all.ToArray(), this.pnlFile.Size, highlightBounds);

                if (image != null)
                {
                    AddImage(file, image);
                }
            }
        }

        /// <summary>
        /// Renders a background image frame over the rest of the design with 5% margin. Nothing is
        /// drawn unless GetPreviewEntity returns an ImageFrame first.
        /// </summary>
        private void GetBackgroundPreviewImage(DesignDrawingInfo node, bool file, BaseDesigner.EntityManager.EntityManager entManager, IEnumerable<BaseDesigner.Drawing.Entity> exceptCurrent)
        {
            var pie = this.GetPreviewEntity(node, entManager);
            if (pie != null && pie.Length > 0)
            {
                var multiply = 1.05;
                var image = pie[0] as BaseDesigner.Drawing.ImageFrame;
                if (image != null)
                {
                    var all = new List<BaseDesigner.Drawing.Entity>();
                    all.AddRange(pie);
                    all.AddRange(exceptCurrent);

                    var bounds = image.GetBounds();
                    bounds.Scale(bounds.Basepoint, multiply, multiply);
                    var cost = AddRoomImage(entManager.ParentDesignerID, bounds, all.ToArray(), this.pnlFile.Size);

                    if (cost != null)
                    {
                        AddImage(file, cost);
                    }
                }
            }
        }

        /// <summary>
        /// A path ending in "SYMBOL" or "TEMPLATE", in any case, is shown as an image instead of a
        /// drawing preview.
        /// </summary>
        private bool ShowImage(string path)
        {
            if (path.ToUpper().EndsWith("SYMBOL"))
            {
                return true;
            }

            if (path.ToUpper().EndsWith("TEMPLATE"))
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Puts the side's single zoom control into its panel and sets the image. The control is
        /// re-added each time because FillOptions cleared the panel.
        /// </summary>
        void AddImage(bool file, Image image)
        {
            IXRARIX.Common.WindowsControls.ZoomPanImage zoom = null;
            if (file)
            {
                zoom = this.fileZoom;
                this.pnlFile.Controls.Add(zoom);

            }
            else
            {
                zoom = this.cloudZoom;
                this.pnlCloud.Controls.Add(zoom);
            }
            zoom.Dock = DockStyle.Fill;
            zoom.SetImage(image);
        }

        private void AddText(Panel pnl, string content)
        {
            var label = new DevComponents.DotNetBar.LabelX();
            label.Text = content;
            label.Dock = System.Windows.Forms.DockStyle.Fill;
            label.TextAlignment = System.Drawing.StringAlignment.Center;
            pnl.Controls.Add(label);
        }

        /// <summary>
        /// Lists each dictionary entry under a "Design" header. The header shows the design's name
        /// when the key parses as the Id of a DesignInfo in the local file, otherwise the key text.
        /// </summary>
        private void AddProperties(Panel pnl, IDictionary dictionary, string path, Guid? id = null)
        {
            var buttonPanel = new DevComponents.DotNetBar.ItemPanel();
            buttonPanel.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            buttonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            buttonPanel.FitButtonsToContainerWidth = true;
            buttonPanel.AutoScroll = true;
            pnl.Controls.Add(buttonPanel);

            foreach (var key in dictionary.Keys)
            {
                var text = key.ToString();
                Guid keyid = Guid.Empty;
                // A key that does not parse leaves Guid.Empty, and the lookup then decides whether
                // a design name is used.
                Guid.TryParse(key.ToString(), out keyid);

                var val = file.GetEntityById(keyid);
                if (val != null)
                {
                    var des = val as BaseDesigner.Cloud.DesignInfo;
                    if (des != null)
                    {
                        text = des.Name;
                    }
                }

                buttonPanel.Items.Add(this.BuildButtonItem("Design", text));

                var properties = new List<PropertyDescriptor>();
                foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(dictionary[key]))
                {
                    if (descriptor.IsBrowsable)
                    {
                        properties.Add(descriptor);
                    }
                }

                // Rows are sorted by display name. A row is accented when the conflict path
                // contains its display name, or contains the entry's key, which accents every row
                // of that entry; both checks ignore case.
                foreach (PropertyDescriptor descriptor in properties.OrderBy(x => x.DisplayName))
                {
                    bool accent = path.ToUpper().Contains(descriptor.DisplayName.ToUpper());
                    if (path.ToUpper().Contains(key.ToString().ToUpper()))
                    {
                        accent = true;
                    }

                    var item = this.BuildButtonItem(
                        descriptor.DisplayName,
                        descriptor.GetValue(dictionary[key]) == null ? string.Empty : descriptor.GetValue(dictionary[key]).ToString(), accent);

                    buttonPanel.Items.Add(item);
                }
            }

            AddMetaData(buttonPanel, id);
        }

        /// <summary>
        /// Lists an object's browsable properties sorted by display name. A row is accented only
        /// when its uppercased DisplayName equals one of the uppercased JSON names in
        /// conflictPropeties, so a display name that differs from the JSON name is never accented.
        /// </summary>
        private void AddProperties(Panel pnl, object thing, string path, IEnumerable<string> conflictPropeties, Guid? id = null)
        {
            var buttonPanel = new DevComponents.DotNetBar.ItemPanel();
            buttonPanel.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            buttonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            buttonPanel.FitButtonsToContainerWidth = true;
            buttonPanel.AutoScroll = true;
            pnl.Controls.Add(buttonPanel);

            var properties = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(thing))
            {
                if (descriptor.IsBrowsable)
                {
                    properties.Add(descriptor);
                }
            }

            foreach (PropertyDescriptor descriptor in properties.OrderBy(x => x.DisplayName))
            {
                var item = this.BuildButtonItem(descriptor.DisplayName, descriptor.GetValue(thing) == null ? string.Empty : descriptor.GetValue(thing).ToString(), conflictPropeties.Contains(descriptor.DisplayName.ToUpper()));
                {
                    buttonPanel.Items.Add(item);
                }
            }

            AddMetaData(buttonPanel, id);
        }

        /// <summary>
        /// Adds who last updated the record and when, only when an id is given and metadata holds a
        /// non-null entry for it. It also sets the Keep Cloud tooltip, which then keeps its text
        /// until another record with metadata is shown.
        /// </summary>
        private void AddMetaData(DevComponents.DotNetBar.ItemPanel pnl, Guid? id)
        {
            if (id == null) { return; }
            if (!this.metadata.ContainsKey(id.Value)) { return; }
            var md = metadata[id.Value];
            if (md == null) { return; }
            else
            {
                pnl.Items.Add(this.BuildButtonItem("Updated By", md.LastUpdatedBy));

                // The stored ticks are read as UTC and shown in local time with the short "g" date
                // and time pattern.
                var x = new DateTime(md.LastUpdate.Ticks, DateTimeKind.Utc);
                var local = x.ToLocalTime().ToString("g");

                pnl.Items.Add(this.BuildButtonItem("Updated", local));
                this.btnKeepCloud.Tooltip = "Updated: " + local + " by " + md.LastUpdatedBy;
            }
        }

        /// <summary>
        /// Builds a row from DotNetBar text markup: a bold label, then the value. Newlines become
        /// &lt;br/&gt; so multi-line values stay in the row. Accented values are drawn one size
        /// larger in red. A null value leaves only the label.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem BuildButtonItem(string label, string value, bool accent = false)
        {
            var item = new DevComponents.DotNetBar.ButtonItem();
            item.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            item.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Glow;
            item.ForeColor = this.labelX1.ForeColor;

            if (value == null)
            {
                item.Text = "<b>" + label + "</b>: ";
            }
            else
            {
                value = value.Replace(System.Environment.NewLine, "<br/>");

                if (accent)
                {
                    item.Text = "<b>" + label + "</b>: " + "<font size=\"+1\" color=\"" + HexConverter(System.Drawing.Color.Red) + "\">" + value + "</font>";
                }
                else
                {
                    item.Text = "<b>" + label + "</b>: " + value;
                }
            }

            return item;
        }

        /// <summary>
        /// Formats a colour as an HTML hex string for the markup. For example Color.Red gives
        /// "#FF0000".
        /// </summary>
        private static String HexConverter(System.Drawing.Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        /// <summary>
        /// Draws a 200 by 200 thumbnail: a product definition's symbol, or a room's outline as a
        /// polyline of its vertices. Any other type gives null, and FillOptions then draws nothing
        /// for that side.
        /// </summary>
        private Bitmap GetImageOfObject(object obj)
        {
            var product = obj as ProductDefinitionInfo;
            if (product != null)
            {
                return BaseDesigner.Drawing.ToGDIimageHelper.CreateEntityImage(product.Symbol, 200, 200);
            }

            var room = obj as RoomInfo;
            if (room != null)
            {
                var r = new BaseDesigner.Drawing.Polyline(-1, room.Vertices);
                return BaseDesigner.Drawing.ToGDIimageHelper.CreateEntityImage(new BaseDesigner.Drawing.Entity[] { r }, 200, 200);
            }

            return null;
        }
        /*END Add Image to Conflict Panels*/

        private void ResolveConflict(bool useFile)
        {
            // The conflict is applied to the record, and its path is added to resolved so FillTree
            // drops the leaf. Without a current pair nothing changes, but the tree is still
            // rebuilt.
            if (this.currentRecord != null && this.currentConflict != null)
            {
                this.currentRecord.ResolveConflict(this.currentConflict, useFile);
                if (!this.resolved.ContainsKey(currentRecord.Id))
                {
                    this.resolved[currentRecord.Id] = new List<string>();
                }

                this.resolved[currentRecord.Id].Add(this.currentConflict.Path);
            }
            this.FillTree();
        }

        private void btnKeepFile_Click(object sender, EventArgs e)
        {
            this.ResolveConflict(true);
        }

        private void btnKeepCloud_Click(object sender, EventArgs e)
        {
            this.ResolveConflict(false);
        }

        /// <summary>
        /// Returns the records with any entry in resolved, including those resolved through
        /// keep-all with an empty path list.
        /// </summary>
        public List<BaseMergeResult> GetResolved()
        {
            return this.records.Where(x => this.resolved.Keys.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Colours are copied after the form is shown, when BackColor reflects the applied theme.
        /// </summary>
        private void ConflictList_Shown(object sender, EventArgs e)
        {
            panel1.Style.BackColor1.Color = tableLayoutPanel1.BackColor = this.BackColor;
        }

        private void btnTakeAllFile_Click(object sender, EventArgs e)
        {
            this.WarnTakeAll(true);
        }

        private void btnTakeAllCloud_Click(object sender, EventArgs e)
        {
            this.WarnTakeAll(false);
        }

        /// <summary>
        /// Asks for confirmation. On Yes, every conflicting record is resolved to one side and the
        /// dialog closes at once, without rebuilding the tree.
        /// </summary>
        private void WarnTakeAll(bool keepFile)
        {
            var place = keepFile ? "File" : "Cloud";
            if (DevComponents.DotNetBar.MessageBoxEx.Show(this, "Are you sure you want to keep all " + place + " changes?", "Keep All " + place, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                this.ResolveAll(this.records, keepFile);
                this.AllDone();
            }
        }

        /// <summary>
        /// Records with no conflicts are left untouched and out of resolved, so GetResolved does
        /// not return them.
        /// </summary>
        private void ResolveAll(List<BaseMergeResult> results, bool keepFile)
        {
            foreach (var item in results)
            {
                if (item.Conflicts != null && item.Conflicts.Count > 0)
                {
                    item.ResolveAllConflicts(keepFile);
                    // The empty list is a marker: GetResolved only needs the key.
                    this.resolved[item.Id] = new List<string>();
                }
            }
        }

        private Bitmap AddRoomImage(int drawingID, BaseDesigner.Drawing.Rectangle bounds, BaseDesigner.Drawing.Entity[] ents, System.Drawing.Size imgSize, BaseDesigner.Drawing.Rectangle highlightBounds = null)
        {
            // The bitmap is three times the panel size so zooming in stays sharp. For example a
            // 277 by 493 panel gives an 831 by 1479 image.
            var image = new Bitmap(imgSize.Width * 3, imgSize.Height * 3);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.Clear(System.Drawing.Color.White);
                // A temporary print page whose single room layout item spans the whole bitmap is
                // used to render any entity list into a Graphics.
                IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData printDesignerData = new IXRARIX.PrintPageDesigner.DesignerClasses.PrintDesignerData(-1, Guid.NewGuid(), "test", true);
                printDesignerData.PageItems.ItemList.Clear();
                IXRARIX.PrintPageDesigner.PageItems.RoomLayoutItem item = new IXRARIX.PrintPageDesigner.PageItems.RoomLayoutItem(printDesignerData.PageItems);
                printDesignerData.PrintController.Settings.PageWidth = image.Width;
                printDesignerData.PrintController.Settings.PageHeight = image.Height;
                printDesignerData.PrintController.Settings.LandScape = false;
                item.DrawingID = drawingID;
                item.RoomID = -1;
                item.BoundsPt1 = new BaseDesigner.Drawing.Vector3(0, 0);
                // Page bounds are the pixel size divided by 100 with integer division, so 831 by
                // 1479 gives 8 by 14.
                item.BoundsPt2 = new BaseDesigner.Drawing.Vector3(image.Width / 100, image.Height / 100);
                item.Basepoint = BaseDesigner.Drawing.VisualMath.MidPointOfLine(item.BoundsPt1, item.BoundsPt2);

                printDesignerData.PageItems.AddPageItemToController(item);

                // The entities are drawn in the view given by bounds. That same rectangle drives
                // the pixel mapping of the highlight box below.
                item.EntityPreview(bounds, ents);
                IXRARIX.SubmittalGenerator.DrawPDF dpdf = new IXRARIX.SubmittalGenerator.DrawPDF();
                dpdf.DrawOnImage(graphics, new System.Drawing.Size(image.Width, image.Height), printDesignerData, true);

                // Draw highlight box around the conflicting entities
                if (highlightBounds != null)
                {
                    // Scale is determined by the smaller dimension to ensure box fits
                    double scale = Math.Min(image.Width / bounds.Width, image.Height / bounds.Length);

                    // Compute product center in image pixel coordinates
                    float centerX = (float)(image.Width / 2.0 + scale * (highlightBounds.Basepoint.X - bounds.Basepoint.X));
                    // Image Y grows downward and drawing Y grows upward, hence the minus. For
                    // example, with scale 2 a highlight centre 10 units above the view centre
                    // lands 20 pixels above the image middle.
                    float centerY = (float)(image.Height / 2.0 - scale * (highlightBounds.Basepoint.Y - bounds.Basepoint.Y));

                    // Compute box dimensions with margin for visibility at high zoom
                    float boxWidth = (float)(scale * highlightBounds.Width * HighlightBoxScale) + HighlightBoxMargin * 2;
                    // For example, at scale 2 a 40-unit-wide highlight gives 2×40×1.25 + 12 = 112
                    // pixels.
                    float boxLength = (float)(scale * highlightBounds.Length * HighlightBoxScale) + HighlightBoxMargin * 2;

                    // Compute top-left corner
                    float rectX = centerX - boxWidth / 2;
                    float rectY = centerY - boxLength / 2;

                    // Draw subtle highlight box (mostly transparent fill + thin border)
                    using (var fillBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(HighlightBoxOpacity, System.Drawing.Color.Magenta)))
                    {
                        graphics.FillRectangle(fillBrush, rectX, rectY, boxWidth, boxLength);
                    }
                    using (var borderPen = new System.Drawing.Pen(System.Drawing.Color.Magenta, 1.0f))
                    {
                        graphics.DrawRectangle(borderPen, rectX, rectY, boxWidth, boxLength);
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// Turns a merged record into temporary drawing entities with id -1 for preview only.
        /// Returns null for record types it does not handle.
        /// </summary>
        private BaseDesigner.Drawing.Entity[] GetPreviewEntity(object obj, BaseDesigner.EntityManager.EntityManager entMgr)
        {
            //Product
            var productLocation = obj as ProductLocationInfo;
            if (productLocation != null)
            {
                // The product is looked up by the location's definition id in the open project's
                // product schedule, and its block comes from this entity manager.
                var product = Project.Project.Instance.ProductSchedule.GetProduct(productLocation.Definition);
                BaseDesigner.Drawing.ProductInsert p = new BaseDesigner.Drawing.ProductInsert(-1, product.ID, productLocation.Position, entMgr.GetProductBlock(product.ID));
                p.SetOrientationByQuaterion(productLocation.Orientation);

                if (product.Label != null)
                {
                    // The label attribute follows the manager's ShowProductLabels setting, while
                    // switch zone and tag are always shown.
                    entMgr.AddAttribue(ref p, "Label", product.Label, entMgr.ShowProductLabels);
                }
                if (productLocation.SwitchZone != null)
                {
                    entMgr.AddAttribue(ref p, "SwitchZone", productLocation.SwitchZone, true);
                }
                if (productLocation.Tag != null)
                {
                    entMgr.AddAttribue(ref p, "Tag", productLocation.Tag, true);
                }
                if (p.Attributes.ContainsKey("PID"))
                {
                    // Only a block that already defines a PID attribute gets the "#" plus
                    // VCUniqueID value.
                    p.Attributes["PID"].Value = "#" + productLocation.VCUniqueID.ToString();
                }

                return new BaseDesigner.Drawing.Entity[] { p };
            }

            //Node
            var node = obj as ToConnectionInfo;
            if (node != null)
            {
                var list = new List<BaseDesigner.Drawing.Entity>();
                var startpl = entMgr.GetEntity(node.FromProductLocationId);
                var endPl = entMgr.GetEntity(node.ToProductLocationId);
                // End-side parts are drawn only when the end location exists in this drawing. If
                // none were added and the start location is absent here, the start-side parts are
                // drawn instead so the preview is not empty.
                if (endPl != null)
                {
                    bool added = false;
                    if (node.EndSpline != null)
                    {
                        list.Add(this.PreviewSpline(node.EndSpline));
                        added = true;
                    }
                    if (node.EndCapText != null)
                    {
                        list.Add(this.PreviewText(node.EndCapText));
                        added = true;
                    }

                    if (startpl == null && !added)
                    {
                        if (node.StartSpline != null)
                        {
                            list.Add(this.PreviewSpline(node.StartSpline));
                        }
                        if (node.StartCapText != null)
                        {
                            list.Add(this.PreviewText(node.StartCapText));
                        }
                    }
                }

                // The start location being present in this drawing adds start-side parts, whatever
                // the end side added.
                if (startpl != null)
                {
                    if (node.StartSpline != null)
                    {
                        list.Add(this.PreviewSpline(node.StartSpline));
                    }
                    if (node.StartCapText != null)
                    {
                        list.Add(this.PreviewText(node.StartCapText));
                    }
                }

                return list.ToArray();
            }

            //Room 
            var room = obj as RoomInfo;
            if (room != null)
            {
                // Rooms are drawn as closed red outlines so the merged shape stands out from the
                // backdrop.
                var image = new BaseDesigner.Drawing.Room(-1, room.Name, room.Vertices);
                image.Closed = true;
                image.Color = System.Drawing.Color.Red;
                return new BaseDesigner.Drawing.Entity[] { image };
            }

            var backgroundImage = obj as DesignDrawingInfo;
            if (backgroundImage != null)
            {
                var image = new BaseDesigner.Drawing.ImageFrame(-1)
                {
                    Basepoint = backgroundImage.Position,
                    Width = backgroundImage.Size.X,
                    Length = backgroundImage.Size.Y,
                };
                // A file path is used only when the file exists locally.
                if(System.IO.File.Exists(backgroundImage.Filename))
                {
                    image.Filename = backgroundImage.Filename;
                }
                // An in-memory image takes precedence: it is saved under a random name in the
                // project temp path, and that file replaces any path set above.
                if (backgroundImage.Image != null)
                {
                    // The image came from memory in a DTO, so save it directly to the project's temp path.
                    var temp = System.IO.Path.Combine(Project.Project.Instance.Properties.ProjectTempPath, System.IO.Path.GetRandomFileName());
                    backgroundImage.Image.Save(temp);
                    image.Filename = temp;
                }

                return new BaseDesigner.Drawing.Entity[] { image };
            }

            return null;
        }

        /// <summary>
        /// Copies the stored spline geometry and style into a preview entity with id -1.
        /// </summary>
        private BaseDesigner.Drawing.Spline PreviewSpline(SplineInfo splineInfo)
        {
            var image = new BaseDesigner.Drawing.Spline(-1)
            {
                Knots = splineInfo.Knots,
                CombinedKnotsCps = splineInfo.CombinedKnotsCps,
                ControlPoints = splineInfo.ControlPoints,
                Style = splineInfo.Style,
                Color = splineInfo.Color,
            };
            return image;
        }

        /// <summary>
        /// Copies the stored cap text content, layout and look into a preview entity with id -1.
        /// </summary>
        private BaseDesigner.Drawing.Text PreviewText(TextInfo splineInfo)
        {
            var image = new BaseDesigner.Drawing.Text(-1)
            {
                Content = splineInfo.Content,
                HorizontalAlignment = splineInfo.HorizontalAlignment,
                VerticalAlignment = splineInfo.VerticalAlignment,
                Font = splineInfo.Font,
                Color = splineInfo.Color,
                Fill = splineInfo.Fill,
                Basepoint = splineInfo.Basepoint,
            };
            return image;
        }

        /// <summary>
        /// Lists uppercased names of the properties whose JSON value on left differs from right,
        /// recursing into nested objects. For example {Name:"A", Pos:{X:1,Y:2}} against {Name:"B",
        /// Pos:{X:1,Y:3}} gives NAME and Y; nested names are reported without their parent path.
        /// Returns null when either side is null.
        /// </summary>
        public static List<string> GetDifferenceProperties(object left, object right)
        {
            if (left == null || right == null) { return null; }

            var disc = new List<string>();

            JObject leftO = JObject.FromObject(left);
            JObject rightO = JObject.FromObject(right);

            foreach (var x in leftO.Properties())
            {
                var newValue = rightO.SelectToken(x.Name);
                // Compares the property's value against the token found by name on the right. A
                // property missing on the right (null token) therefore always counts as different.
                if (!JToken.DeepEquals(x.Value, newValue))
                {
                    // Only leaf values and arrays are reported, so a changed nested object
                    // contributes through the recursion below instead of its own name.
                    if (!x.Value.HasValues || x.Value.Type == JTokenType.Array)
                    {
                        disc.Add(x.Name.ToUpper());
                    }
                }

                //Get the other key value
                if (x.Value.HasValues)
                {
                    // Arrays were already reported as a whole and are not walked element by
                    // element.
                    if (x.Value.Type == JTokenType.Array)
                        continue;

                    // When the right side lacks this property, newValue is null and the recursion
                    // returns null, which adds nothing.
                    var wa = GetDifferenceProperties(x.Value, newValue);
                    if (wa != null)
                    {
                        disc.AddRange(wa);
                    }
                }
            }
            // Duplicates come from nested objects that share property names, and are removed here.
            return disc.Distinct().ToList();
        }
    }
}
