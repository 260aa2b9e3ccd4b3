/*
 * Builds the room-by-room summary pages of a PDF with MigraDoc. CreatePage first renders a plan
 * image of every room on each layout drawing into a temporary bitmap. It then walks the drawings'
 * rooms and adds a portrait section for each room label that has counted products, holding a
 * header, a title, an optional image, an optional sequence of operations and a product table.
 * Groups whose key matches no room label are then listed together in one further section. For each
 * table, AddProductTable scans the products to decide which optional columns have data and stores
 * that in the local include fields. GetColumns, AddTableHeaderRow and SortInstances read those
 * fields, so they must run after that scan, while GetColumnValue supplies each cell's text, icon
 * data or image path.
 */
using System;
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel.Tables;
using System.Diagnostics;
using MigraDocCore.DocumentObjectModel.Shapes;
using System.IO;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes.Charts;
using System.Data;
using System.Linq;
using System.Diagnostics.Eventing.Reader;
using IXRARIX.BaseDesigner.Properties;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using IXRARIX.PrintPageDesigner.PageItems;
using IXRARIX.PrintPageDesigner.DesignerClasses;
using System.Drawing;

namespace IXRARIX.SubmittalGenerator
{
    public class RoomSummaryDoc : BaseRenderedPDF
    {
        /// <summary>
        /// Describes one product-table column. Name is the header text and also the switch key
        /// GetColumnValue matches on, Width is a MigraDoc length string such as ".75in", and
        /// Included decides whether the column is rendered. Excluded entries still appear in the
        /// arrays, so every loop over them skips entries whose Included is false.
        /// </summary>
        private struct BomCol
        {
            public string Name;
            public string Width;
            public bool Included;
            /// <summary>
            /// This form always marks the column as included. GetColumns builds every entry with
            /// the three-argument form instead.
            /// </summary>
            public BomCol(string name, string width)
            {
                this.Name = name;
                this.Width = width;
                this.Included = true;
            }

            public BomCol(string name, string width, bool include)
            {
                this.Name = name;
                this.Width = width;
                this.Included = include;
            }
        }

        /// <summary>
        /// ShowImage gates both the rendering pass in CreatePage and placing the image on each room
        /// page. ShowSOO gates the sequence-of-operations block, and ShowNotInRoom gates the
        /// section for groups that match no room label.
        /// </summary>
        public bool ShowImage = true;
        public bool ShowSOO = true;
        public bool ShowNotInRoom = true;

        /// <summary>
        /// Per-table working copies of the include flags. AddProductTable resets them from the
        /// public flags and then narrows them to what the current table actually has data for, and
        /// they keep the last table's values between calls.
        /// </summary>
        private bool localincludeTagColumn;
        private bool localincludeSwitchLegColumn;
        private bool localincludeImageColumn;
        private bool localincludeZoneColumn;
        private bool localincludeBarcode;
        private bool localincludeIDColumn;
        /// <summary>
        /// Cache from product ID to the base64 icon string, created on first use by GetIcon and
        /// kept for the life of this object.
        /// </summary>
        private Dictionary<int, string> IconLookup;
        /// <summary>
        /// Public column requests. Icon, Catalog and Label are applied exactly as set, while Image,
        /// ID, Tag, Switch, Zone and Barcode take effect only when AddProductTable also finds
        /// matching data in the table.
        /// </summary>
        public bool includeIconColumn = true;
        public bool includeImageColumn = true;
        public bool includeIDColumn = true;
        public bool includeTagColumn = true;
        public bool includeSwitchLegColumn = true;
        public bool includeCatalogColumn = true;
        public bool includeZoneColumn = true;
        public bool includeBarcode = true;

        /// <summary>
        /// useLandscape only changes the width budget in GetColumns, from 7.5 in to 10 in. Every
        /// section built in this class is set to portrait regardless.
        /// </summary>
        public bool useLandscape = false;
        public bool includeLabelColumn = false;

        /// <summary>
        /// Room labels in the order their pages were added, filled by CreateRoomPage. Nothing in
        /// this class clears the list, so a second CreatePage call on the same object appends to it
        /// again.
        /// </summary>
        public List<string> RoomBookmarkNames { get; } = new List<string>();

        /// <summary>
        /// name and include are passed unchanged to BaseRenderedPDF.
        /// </summary>
        public RoomSummaryDoc(string name, bool include) : base(name, include)
        {
        }

        /// <summary>
        /// Private, so only code inside this class can call it. It relies on the base's
        /// parameterless constructor.
        /// </summary>
        private RoomSummaryDoc() : base()
        { }

        internal override void DefineStyles(Document document)
        {
            // Every style name is suffixed with styleID, so several rendered documents can share
            // one MigraDoc Document without their style names colliding. The lookups elsewhere in
            // this class must use the same suffix.
            var style = document.Styles.AddStyle(this.styleID, "Normal");
            style.Font.Name = this.FontName;

            // The table style is based on the suffixed base style, so it inherits the font and
            // adds a 12 pt size with a small gap before and after each cell paragraph.
            var pStyle = document.Styles.AddStyle("Table" + this.styleID, this.styleID);
            pStyle.Font.Name = this.FontName;
            pStyle.Font.Size = 12;
            pStyle.ParagraphFormat.SpaceBefore = ".05in";
            pStyle.ParagraphFormat.SpaceAfter = ".05in";

            var refStyle = document.Styles.AddStyle("Reference" + this.styleID, this.styleID);
            refStyle.ParagraphFormat.SpaceBefore = ".2in";
            refStyle.ParagraphFormat.SpaceAfter = ".2in";
            // The right-aligned tab stop at 16 cm lets a line in this style push text after a tab
            // flush to the right.
            refStyle.ParagraphFormat.TabStops.AddTabStop("16cm", MigraDocCore.DocumentObjectModel.TabAlignment.Right);

            var h1 = document.Styles.AddStyle("Heading1" + this.styleID, this.styleID);
            h1.Font.Name = this.FontName;
            h1.Font.Size = 16;
            h1.Font.Bold = true;
            h1.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
            h1.ParagraphFormat.SpaceAfter = 6;
            h1.ParagraphFormat.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;

            // A red variant of Heading1, two points smaller, with the same centring and spacing.
            var h1red = document.Styles.AddStyle("HeadingRed" + this.styleID, this.styleID);
            h1red.Font.Name = this.FontName;
            h1red.Font.Size = 14;
            h1red.Font.Bold = true;
            h1red.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Red;
            h1red.ParagraphFormat.SpaceAfter = 6;
            h1red.ParagraphFormat.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Center;

            var h2 = document.Styles.AddStyle("Heading2" + this.styleID, this.styleID);
            h2.Font.Name = this.FontName;
            h2.Font.Size = 12;
            h2.Font.Bold = true;
            h2.ParagraphFormat.PageBreakBefore = false;
            h2.ParagraphFormat.SpaceBefore = 6;
            h2.ParagraphFormat.SpaceAfter = 6;

            // Same as Heading2 except that it leaves half an inch after the paragraph instead of 6
            // pt.
            var h2last = document.Styles.AddStyle("Heading2Last" + this.styleID, this.styleID);
            h2last.Font.Name = this.FontName;
            h2last.Font.Size = 12;
            h2last.Font.Bold = true;
            h2last.ParagraphFormat.PageBreakBefore = false;
            h2last.ParagraphFormat.SpaceBefore = 6;
            h2last.ParagraphFormat.SpaceAfter = ".5in";

            // Although the variable is called footer, this style is the one named Header.
            // CreateRoomPage applies it to the revision or date paragraph in each room section's
            // primary header, right-aligned at 10 pt.
            MigraDocCore.DocumentObjectModel.Style footer = document.Styles.AddStyle("Header" + this.styleID, this.styleID);
            footer.Font.Name = this.FontName;
            footer.Font.Size = 10;
            footer.Font.Bold = false;
            footer.ParagraphFormat.Alignment = MigraDocCore.DocumentObjectModel.ParagraphAlignment.Right;
        }

        internal override void CreatePage(MigraDocCore.DocumentObjectModel.Document document)
        {
            // -1 means no limit. In preview the image pass and the room pass stop once more than
            // 60 rooms have been processed, and the not-in-room section is skipped if that count
            // was exceeded.
            int previewProductInstanceLimit = -1;
            if (isPreview) { previewProductInstanceLimit = 60; }

            // Holds room labels, not room IDs. It drives both the duplicate-label skip in the room
            // loop and the filter that picks out not-in-room groups afterwards.
            HashSet<string> roomsFound = new HashSet<string>();
            // Filled only when ShowImage is true. When it stays empty, every lookup in the room
            // loop misses and no room gets an image.
            ConcurrentDictionary<DrawingEntity, string> roomImages = new ConcurrentDictionary<DrawingEntity, string>();
            if (this.ShowImage)
            {
                // Each layout drawing has its ID labels, room grouping and zones refreshed before
                // any of its rooms is drawn.
                foreach (var design in Project.Project.Instance.GetLayoutDesignerData())
                {
                    // ShowPID is switched to match the ID column while the room images are drawn,
                    // so the plan labels agree with the table. It is restored afterwards and the
                    // labels are rebuilt, leaving the drawing as it was.
                    bool previousShowPID = design.EntMgr.ShowPID;
                    design.EntMgr.ShowPID = includeIDColumn;
                    design.EntMgr.AddPIDLable(design.EntMgr.Products);
                    design.EntMgr.GetProductsGroupedByRoom();
                    Project.Project.Instance.ZoneManager.SyncZonesAndEntities(design.ID);
                    // The drawing data is prepared once per design and shared by all rooms. Only
                    // the per-room rendering runs in parallel, and each room writes its own
                    // temporary bitmap.
                    var layoutControl = new IXRARIX.PrintPageDesigner.PageItems.RoomLayoutItem() { };
                    layoutControl.DrawingID = design.ID;
                    BaseDesigner.Drawing.Entity[] ents = null;
                    // PrepareDwgData fills ents through the ref argument and returns the entity
                    // manager. Both are then handed unchanged to every AddRoomImage call for this
                    // design.
                    BaseDesigner.EntityManager.EntityManager mgr = layoutControl.PrepareDwgData(ref ents);
                    // TryAdd on a ConcurrentDictionary is used because rooms are rendered on
                    // parallel threads. The key pairs the drawing ID with the room ID, so equal
                    // room IDs on different drawings do not collide.
                    Parallel.ForEach(design.EntMgr.GetRooms(), room =>
                    {
                        roomImages.TryAdd(new DrawingEntity(design.ID,room.ID), AddRoomImage(design.ID, room, mgr, ents));
                    });
                    design.EntMgr.ShowPID = previousShowPID;
                    design.EntMgr.AddPIDLable(design.EntMgr.Products);
                    // The count covers images from all drawings processed so far, and it is
                    // checked only after a whole drawing is done, so a preview can render more
                    // than 60 images. For example, with 50 rooms on each of two drawings the first
                    // check sees 50 and continues, and the loop stops after the second drawing
                    // with 100.
                    if (isPreview && roomImages.Keys.Count > previewProductInstanceLimit) { break; }
                }
            }

            // The result is keyed by room label, and products outside any room appear under keys
            // that match no room label. The same argument list is used in TotalPageCount, so the
            // two calls must be changed together.
            var roomProductsCount = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(null, IXRARIX.Project.ProductManager.SortingType.ByRoom, true, true, false,
                                                                                                false, false, false, false, true, false, true, false, true);

            // productsFound counts rooms whose label is a key in the grouping, whether or not
            // CreateRoomPage then adds a page. This count is compared against the preview limit.
            int productsFound = 0;
            foreach(var design in Project.Project.Instance.GetLayoutDesignerData())
            {
                foreach (var aRoom in design.EntMgr.GetRooms())
                {
                    //This document prints - if a room is found on another drawing, it will merge the products onto one page.
                    //Consider this a bug...
                    if (roomsFound.Contains(aRoom.Label)) { continue; }
                    string imgPath = string.Empty;
                    // On a miss TryGetValue sets imgPath to null, overwriting the empty default.
                    // CreateRoomPage treats null and empty alike and adds no image.
                    roomImages.TryGetValue(new DrawingEntity(design.ID,aRoom.ID),out imgPath);
                    // Rooms whose label is not a key in the grouping get no page, but they are
                    // still recorded in roomsFound below.
                    if (roomProductsCount.ContainsKey(aRoom.Label))
                    {
                        CreateRoomPage(document, design, aRoom, imgPath, roomProductsCount[aRoom.Label]);
                        productsFound++;
                    }
                    // The label is recorded even when the room has no products. This keeps empty
                    // room labels out of the not-in-room listing below.
                    roomsFound.Add(aRoom.Label);
                }
                // As in the image pass, this check runs once per drawing, so every room of the
                // drawing that crosses the limit is still added.
                if (isPreview && productsFound > previewProductInstanceLimit) { break; }
            }

            
            if (ShowNotInRoom)
            {
                bool notInRoomHeaderAdded = false;
                // In preview the not-in-room section is omitted once more than 60 rooms were
                // counted. At exactly 60 it is still added, because the test is less than or
                // equal.
                if (!isPreview || productsFound <= previewProductInstanceLimit)
                {
                    foreach (var productDescription in roomProductsCount.Keys)
                    {
                        // Any key that was not seen as a room label on a drawing is treated as a
                        // not-in-room group. All such groups share one portrait section, created
                        // before the first of them is added.
                        if (roomsFound.Contains(productDescription)) { continue; }
                        #region Create WIT Section
                        if (!notInRoomHeaderAdded)
                        {
                            var witSection = document.AddSection();
                            // Clone gives the section its own copy of the default page setup, so
                            // the portrait letter-size overrides below do not change the document
                            // default.
                            witSection.PageSetup = document.DefaultPageSetup.Clone();
                            witSection.PageSetup.Orientation = MigraDocCore.DocumentObjectModel.Orientation.Portrait;
                            witSection.PageSetup.PageWidth = "8.5in";
                            witSection.PageSetup.PageHeight = "11in";
                            witSection.PageSetup.BottomMargin = ".5in";
                            witSection.PageSetup.LeftMargin = ".5in";
                            witSection.PageSetup.RightMargin = ".5in";
                            witSection.PageSetup.TopMargin = ".55in";
                            notInRoomHeaderAdded = true;
                        }

                        // Each group goes into document.LastSection, which is the section created
                        // above because AddProductTable adds no sections. The key comes from
                        // roomProductsCount itself, so the lookup always finds it, and passing
                        // true keeps the network label out of the table title.
                        AddProductTable(document.LastSection,productDescription,roomProductsCount.ContainsKey(productDescription) ?  roomProductsCount[productDescription] : null, true);
                        #endregion
                    }
                }
            }
            
        }

        /// <summary>
        /// Adds one portrait letter-size section for a room. The section holds a header, a title,
        /// an optional plan image and an optional sequence of operations, then the product table.
        /// </summary>
        private void CreateRoomPage(Document document,BaseDesignerData design, Room aRoom, string imgPath, List<ProductCount> roomCounts)
        {
            // Rooms with no counted products get no section and no bookmark name, so
            // RoomBookmarkNames lists only rooms that were actually printed.
            if (roomCounts != null && roomCounts.Count() > 0)
            {
                var roomSection = document.AddSection();
                roomSection.PageSetup = document.DefaultPageSetup.Clone();
                roomSection.PageSetup.Orientation = MigraDocCore.DocumentObjectModel.Orientation.Portrait;
                roomSection.PageSetup.PageWidth = "8.5in";
                roomSection.PageSetup.PageHeight = "11in";
                roomSection.PageSetup.BottomMargin = ".5in";
                roomSection.PageSetup.LeftMargin = ".5in";
                roomSection.PageSetup.RightMargin = ".5in";
                roomSection.PageSetup.TopMargin = ".55in";
                #region Header and Footer
                // The header shows the latest revision when a revision history exists, and
                // otherwise the document date.
                if (IXRARIX.Project.Project.Instance.History != null && IXRARIX.Project.Project.Instance.History.Revisions != null && IXRARIX.Project.Project.Instance.History.Revisions.Count > 0)
                {
                    // The final entry of Revisions is shown as the latest revision.
                    IXRARIX.Project.RevisionHistory.RevisionItem latestRev = IXRARIX.Project.Project.Instance.History.Revisions.Last();
                    roomSection.Headers.Primary.AddParagraph("Rev: " + latestRev.Rev).Style = "Header" + styleID;
                }
                else
                    roomSection.Headers.Primary.AddParagraph(DateString).Style = "Header" + styleID;

                #endregion
                #region Section Title
                var p =roomSection.AddParagraph();
                p.Style = "Heading1" + this.styleID;
                // For drawing "Level 1" and room "Office 101" the title reads "Level 1 - Office
                // 101 Summary".
                p.AddText(design.Name + " - " + aRoom.Label + " Summary");
                // A bookmark name is recorded in page order, one per room page created.
                this.RoomBookmarkNames.Add(aRoom.Label);
                if (!string.IsNullOrEmpty(aRoom.Description))
                {
                    // The description is appended to the same paragraph with no separator, so it
                    // runs on directly after the word Summary.
                    p.AddText(aRoom.Description);
                }
                #endregion
                #region Room Image
                if (this.ShowImage && !string.IsNullOrEmpty(imgPath))
                {
                    var img = roomSection.AddImage(imgPath);
                    // Only the width is set, so the picture keeps the bitmap's 2:1 shape, which
                    // gives about 3.75 in of height at 7.5 in wide.
                    img.Width = "7.5in";
                }
                #endregion
                #region SOO
                if (this.ShowSOO)
                {
                    AddSOO(roomSection, aRoom,design.ID);
                }
                #endregion
                // The product table goes into this room's section after the image and the
                // sequence-of-operations text.
                AddProductTable(roomSection,aRoom.Label, roomCounts);

            }
            
        }


        /// <summary>
        /// Builds one product table in section from the entities in roomCounts. The first pass
        /// flattens every count's entities into theBOM and notes which optional columns have data.
        /// The second pass writes one row per entity in SortInstances order. A null roomCounts
        /// leaves theBOM empty, and if any column is still included the table gets its title and
        /// header rows but no product rows.
        /// </summary>
        private void AddProductTable(Section section, string roomLbl, List<ProductCount> roomCounts, bool notInRoom = false)
        {
            // The public include flags are requests. The local copies are overwritten below with
            // whether any product in this table actually has data for that column. GetColumns and
            // SortInstances read these fields, so they must be set before either is called.
            localincludeTagColumn = includeTagColumn;
            localincludeSwitchLegColumn = includeSwitchLegColumn;
            localincludeZoneColumn = includeZoneColumn;
            localincludeImageColumn = includeImageColumn;
            localincludeIDColumn = includeIDColumn;
            localincludeBarcode = includeBarcode;

            // Each found flag is tested only while its public flag is true, and once set, the
            // check is skipped for the remaining entities.
            bool zoneColumnFound = false;
            bool tagColumnFound = false;
            bool switchColumnFound = false;
            bool imgColumnFound = false;
            // Despite its name this is a flag. It becomes true once any product in the table is
            // nLight-enabled or nLight Air.
            bool nLightIDColumn = false;
            // This holds the first non-empty bridge or radio text found in the room. It is used
            // only in the table title and is not shown for the not-in-room table.
            string productBridgeGroupLackel = string.Empty;
            List<DrawingEntity> theBOM = new List<DrawingEntity>();
            #region Determine Column Widths
            if (roomCounts != null)
            {
                foreach (var pc in roomCounts)
                {
                    foreach (var ent in pc.DrawEnts)
                    {
                        theBOM.Add(ent);
                        #region Determine if additional columns should be added
                        var myProd = ent.Ent as IXRARIX.BaseDesigner.Drawing.ProductInsert;
                        if (myProd != null)
                        {
                            #region Check Tag Column
                            if (includeTagColumn && !tagColumnFound)
                            {
                                // The tag is the block insert's Name, the same value
                                // GetColumnValue returns for the Tag column.
                                if (!string.IsNullOrEmpty(((BlockInsert)myProd).Name))
                                {
                                    tagColumnFound = true;
                                }
                            }
                            #endregion
                            #region Check Switch Leg Column
                            if (includeSwitchLegColumn && !switchColumnFound)
                            {
                                // The attribute must exist and have a non-empty value. A
                                // SwitchZone attribute whose value is empty does not turn the
                                // column on.
                                if (myProd.Attributes.ContainsKey("SwitchZone") && !string.IsNullOrEmpty(myProd.Attributes["SwitchZone"].Value))
                                {
                                    switchColumnFound = true;
                                }
                            }
                            #endregion
                            #region Check Zone Column
                            if (includeZoneColumn && !zoneColumnFound)
                            {
                                // The column appears if the zone manager assigns the product any
                                // zone or the product carries a non-empty Zone attribute. The
                                // cells themselves list only the zone manager's zones.
                                var productZones = Project.Project.Instance.ZoneManager.GetProductZone(myProd, ent.DrawingID);
                                if (productZones.Count > 0 || (myProd.Attributes.ContainsKey("Zone") && !string.IsNullOrEmpty(myProd.Attributes["Zone"].Value)))
                                {
                                    zoneColumnFound = true;
                                }
                            }
                            #endregion
                        }
                        // The cast assumes every entity in the counts is a ProductInsert. If it is
                        // not, the cast yields null and dereferencing it throws.
                        var myProduct = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct((ent.Ent as ProductInsert).ProductID);
                        if (myProduct != null)
                        {
                            #region Check Image Column
                            if (includeImageColumn && !imgColumnFound)
                            {
                                // One product whose image file exists is enough to add the column.
                                // Rows for products without an image then get an empty cell.
                                if (File.Exists(myProduct.ImageFullFilePath))
                                { imgColumnFound = true; }
                            }
                            #endregion
                            #region Check for smart connection info
                            // The first entity, in count order, whose Bridge value is non-empty
                            // sets the title suffix, and later entities are not consulted.
                            if (string.IsNullOrEmpty(productBridgeGroupLackel))
                                productBridgeGroupLackel = GetColumnValue("Bridge", ent, myProduct);
                            #endregion
                            #region Check Barcode Column
                            // The ID and Barcode columns are shown only when the table holds at
                            // least one nLight-enabled or nLight Air product.
                            if (!nLightIDColumn)
                            {
                                if (myProduct.IsnLightEnabled() || myProduct.IsnLightAir())
                                { nLightIDColumn = true; }
                            }
                            #endregion
                        }
                        #endregion
                    }
                }
            }
            // These lines overwrite the copies made at the top. Each found flag can only become
            // true when its public flag is true, so each local flag now means the column was both
            // requested and found.
            this.localincludeTagColumn = tagColumnFound;
            this.localincludeSwitchLegColumn = switchColumnFound;
            this.localincludeZoneColumn = zoneColumnFound;
            this.localincludeImageColumn = imgColumnFound;
            // The single & is a non-short-circuit bool AND. The result equals && here because both
            // operands are plain fields.
            localincludeIDColumn = includeIDColumn & nLightIDColumn;
            localincludeBarcode = includeBarcode & nLightIDColumn;
            // GetColumns reads the local flags just set, so the Catalog width takes account of
            // only the columns this table will show.
            var columns = GetColumns();
            int colCnt = 0;
            // colCnt is zero only when every column is excluded. In that case no table is added to
            // the section at all.
            foreach (var col in columns)
            {
                if (col.Included)
                {
                    colCnt++;
                }
            }
            #endregion
            #region Create Table
            // GetColumns is called again inside AddTableHeaderRow. The column set is the same
            // because the local flags do not change in between.
            if (colCnt > 0)
            {
                var table = section.AddTable();
                table.Style = "Table" + this.styleID;
                table.Borders.Visible = true;
                table.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.LightGray;
                // For a room "Office" whose first bridged product is on port 2 of bridge "B1", the
                // title reads "Office Products - Networked To Bridge B1 PORT 2".
                if (!string.IsNullOrEmpty(productBridgeGroupLackel) && !notInRoom)
                    AddTableHeaderRow(ref table,roomLbl + " Products - Networked To " + productBridgeGroupLackel);
                else
                    AddTableHeaderRow(ref table,roomLbl + " Products");
                #region Add Product Rows
                // SortInstances reads localincludeIDColumn, set above, to choose between
                // display-ID order and catalog grouping.
                foreach (var de in this.SortInstances(theBOM))
                {
                    var currRow = table.AddRow();
                    // An exact row height keeps image rows from collapsing. The height comes from
                    // the tallest wrapped cell. For example, 3 lines give 3 × 0.2025 + 0.1 =
                    // 0.7075 in, while 2 lines give 0.505, which is raised to the 0.625 minimum.
                    currRow.HeightRule = RowHeightRule.Exactly;
                    // currCol advances only over included columns, so it indexes the table's
                    // columns in the same order AddTableHeaderRow added them.
                    int currCol = 0;
                    Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct((de.Ent as ProductInsert).ProductID);
                    // possibleLines starts at 2, so the height is never worked out from fewer than
                    // two text lines before the 0.625 in minimum is applied.
                    double possibleLines = 2;
                    foreach (var col in columns)
                    {
                        if (col.Included)
                        {
                            if (col.Name == "Icon")
                            {
                                // The Icon value is the base64 image string from GetIcon, placed
                                // at half an inch square.
                                var img = currRow.Cells[currCol].AddImage(this.GetColumnValue(col.Name,de,p));
                                img.Width = ".5in";
                                img.Height = ".5in";
                            }
                            else if (col.Name == "Image")
                            {
                                var theImgPath = this.GetColumnValue(col.Name, de, p);
                                // The cell is left empty when the path is blank or the file is
                                // missing. Any exception from AddImage is swallowed, so one
                                // unreadable image does not stop the table.
                                if (!string.IsNullOrWhiteSpace(theImgPath) && File.Exists(theImgPath))
                                {
                                    try
                                    {
                                        var img = currRow.Cells[currCol].AddImage(theImgPath);
                                        img.Width = ".5in";
                                        img.Height = ".5in";
                                    }
                                    catch { }
                                }
                            }
                            else
                            {
                                // The column width is passed in hundredths of an inch, so a 1.5 in
                                // column becomes 150. The newline count of the wrapped text drives
                                // the row height set below.
                                var wrappedText = GetWrappedText(GetColumnValue(col.Name, de, p), table.Columns[currCol].Width.Inch * 100,5,5, this.FontName, 12, System.Drawing.FontStyle.Regular, true, true);
                                currRow.Cells[currCol].AddParagraph(wrappedText);
                                currRow.Cells[currCol].Format.Alignment = ParagraphAlignment.Left;
                                // The line count is the number of newlines plus one, so text
                                // wrapped onto three lines gives 3.
                                double newLineCount = wrappedText.Count(x => x == '\n') + 1;
                                if (newLineCount > possibleLines) { possibleLines = newLineCount; }
                            }
                            currCol++;
                        }
                    }
                    currRow.Height = Unit.FromInch(Math.Max(((possibleLines * 0.2025) + 0.1),0.625));
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Adds the room's sequence of operations when one is assigned for this room on this
        /// layout. It writes a heading, the configuration's display text and its narrative, then
        /// any notes. Nothing is added when the manager, the room or the configuration is null.
        /// </summary>
        private void AddSOO(Section section, Room aRoom, int layoutID)
        {
            if (IXRARIX.Project.Project.Instance.SOO2Manager != null && aRoom != null)
            {
                var sooConfiguration = IXRARIX.Project.Project.Instance.SOO2Manager.GetAssignedConfiguration(aRoom.ID, layoutID);
                if (sooConfiguration != null)
                {
                    section.AddParagraph("Sequence Of Operations").Style = "Heading2" + this.styleID;
                    section.AddParagraph(sooConfiguration.displayText);
                    var narrative = IXRARIX.Project.Project.Instance.SOO2Manager.GetNarrative(sooConfiguration);
                    section.AddParagraph(narrative);
                    #region Notes
                    // GetNoteRefs is read twice, once to count the references and once to walk
                    // them. The Notes heading is added as soon as any reference exists, even if
                    // every note later resolves to empty text and is skipped.
                    if (sooConfiguration.GetNoteRefs().Count() > 0)
                    {
                        section.AddParagraph("Notes:");
                        foreach (var theKey in sooConfiguration.GetNoteRefs())
                        {
                            var note = IXRARIX.Project.Project.Instance.SOO2Manager.GetNote(theKey);
                            if (!string.IsNullOrEmpty(note))
                            {
                                section.AddParagraph(note);
                            }
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Renders one room of a drawing to a 1600 × 800 bitmap through a new print page holding a
        /// single room layout item. It saves the bitmap as a .bmp in the project temp folder and
        /// returns the path. It is called from Parallel.ForEach with the manager and entities
        /// prepared once per design.
        /// </summary>
        private string AddRoomImage(int drawingID, Room aRoom, BaseDesigner.EntityManager.EntityManager mgr, BaseDesigner.Drawing.Entity[] ents)
        {
            using (var bitmap = new System.Drawing.Bitmap(1600, 800))
            {
                BaseDesigner.Drawing.Rectangle bounds = aRoom.GetBounds();
                var areaWidth = bounds.Width;
                // areaWidth and areaScale are computed here, but the rendering below uses only the
                // fixed 16 × 8 page bounds.
                var areaScale = Math.Min((bounds.Width / (double)bitmap.Width), (bounds.Length / (double)bitmap.Height));
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // The background is cleared to white before drawing.
                    g.Clear(System.Drawing.Color.White);
                    // A new print page with ID -1 and a fresh Guid is built on each call. Its item
                    // list is cleared, so the only item on it is the one added below.
                    var dd = new PrintDesignerData(-1, Guid.NewGuid(), "test", true);
                    dd.PageItems.ItemList.Clear();
                    var layoutControl = new IXRARIX.PrintPageDesigner.PageItems.RoomLayoutItem(dd.PageItems);
                    // The page width and height are set to the bitmap's pixel size.
                    dd.PrintController.Settings.PageWidth = bitmap.Width;
                    dd.PrintController.Settings.PageHeight = bitmap.Height;
                    dd.PrintController.Settings.LandScape = false;
                    layoutControl.DrawingID = drawingID;
                    layoutControl.RoomID = aRoom.ID;
                    layoutControl.BoundsPt1 = new BaseDesigner.Drawing.Vector3(0,0,0);
                    // The 16 × 8 bounds match the 2:1 aspect of the 1600 × 800 bitmap, so the room
                    // fills the image without distortion. The image is then placed at 7.5 in wide.
                    layoutControl.BoundsPt2 = new BaseDesigner.Drawing.Vector3(16, 8, 0);
                    layoutControl.Basepoint = VisualMath.MidPointOfLine(layoutControl.BoundsPt1, layoutControl.BoundsPt2);
                    dd.PageItems.AddPageItemToController(layoutControl);
                    // PartialUpdate is given the manager and entities prepared in CreatePage. The
                    // GDI variant below calls Update with no arguments instead.
                    layoutControl.PartialUpdate(mgr,ents);
                    DrawPDF pdf = new DrawPDF();
                    pdf.DrawOnImage(g, new  Size(bitmap.Width,bitmap.Height), dd, false);
                }
                // A random file name is needed because many rooms are written concurrently into
                // the same project temp folder.
                var tmp = Path.GetRandomFileName() + ".bmp";
                string imgPath = Path.Combine(Project.Project.Instance.Properties.ProjectTempPath, tmp);
                // The file is left in the temp folder after saving, and only its path is returned
                // to the caller.
                bitmap.Save(imgPath);
                return imgPath;
            }
        }

        /// <summary>
        /// Renders one room to a 750 × 325 bitmap by drawing the layout item's entities one by one
        /// through ToGDI, with page bounds of 7.5 × 3.2. It rebuilds the layout data itself with
        /// Update instead of taking prepared data, and the bitmap is not cleared before drawing.
        /// </summary>
        private string AddRoomImageGDI(int drawingID,Room aRoom)
        {
            using (var bitmap = new System.Drawing.Bitmap(750, 325))
            {
                BaseDesigner.Drawing.Rectangle bounds = aRoom.GetBounds();
                var areaWidth = bounds.Width;
                var areaScale = Math.Min((bounds.Width / (double)bitmap.Width), (bounds.Length / (double)bitmap.Height));
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    var dd = new PrintDesignerData(-1, Guid.NewGuid(), "test", true);
                    dd.PageItems.ItemList.Clear();
                    var layoutControl = new IXRARIX.PrintPageDesigner.PageItems.RoomLayoutItem(dd.PageItems);
                    dd.PrintController.Settings.PageWidth = bitmap.Width;
                    dd.PrintController.Settings.PageHeight = bitmap.Height;
                    layoutControl.DrawingID = drawingID;
                    layoutControl.RoomID = aRoom.ID;
                    layoutControl.BoundsPt1 = new BaseDesigner.Drawing.Vector3(0, 0, 0);
                    layoutControl.BoundsPt2 = new BaseDesigner.Drawing.Vector3(7.5, 3.2, 0);
                    layoutControl.Basepoint = VisualMath.MidPointOfLine(layoutControl.BoundsPt1, layoutControl.BoundsPt2);
                    dd.PageItems.AddPageItemToController(layoutControl);
                    layoutControl.Update();
                    IXRARIX.BaseDesigner.Drawing.ToGDI gdi = new IXRARIX.BaseDesigner.Drawing.ToGDI();
                    // Only entities marked Visible in the layout item's draw data are painted.
                    foreach (var de in layoutControl.DrawData)
                    {
                        if (de.Visible)
                        {
                            // The last argument is the bitmap height times the vertical DPI,
                            // divided by 100 in integer arithmetic. For 325 px at 96 DPI this is
                            // 325 × 96 = 31200, and 31200 / 100 = 312.
                            gdi.EntityToGraphics(g, de, 100, (bitmap.Height * (int)g.DpiY) / 100);
                        }
                    }
                }
                var tmp = Path.GetRandomFileName() + ".bmp";
                string imgPath = Path.Combine(Project.Project.Instance.Properties.ProjectTempPath, tmp);
                bitmap.Save(imgPath);
                return imgPath;
            }

        }



        /// <summary>
        /// Sets the table style and borders again, matching what AddProductTable already set. It
        /// then adds a column for every included BomCol, an optional title row merged across all
        /// columns, and finally the column-name row.
        /// </summary>
        private void AddTableHeaderRow(ref Table table, string grouppLabel)
        {
            table.Style = "Table" + this.styleID;
            table.Borders.Visible = true;
            table.Borders.Color = MigraDocCore.DocumentObjectModel.Colors.LightGray;
            var columns = GetColumns();
            foreach (var col in columns)
            {
                if (col.Included)
                {
                    // Columns are added in BomCol order, which the row loop in AddProductTable
                    // relies on when it indexes cells by currCol.
                    table.AddColumn(col.Width).Format.Alignment = ParagraphAlignment.Left;
                }
            }

            if (!string.IsNullOrEmpty(grouppLabel))
            {
                var theLabelIdSectionEntry = table.AddRow();
                // HeadingFormat repeats the title and column-name rows at the top of each page
                // when a table spans several pages.
                theLabelIdSectionEntry.HeadingFormat = true;
                theLabelIdSectionEntry.Cells[0].Style = "Heading2" + this.styleID;
                theLabelIdSectionEntry.Cells[0].AddParagraph(grouppLabel);
                // The group label spans every included column, so MergeRight must be the column
                // count minus 1.
                theLabelIdSectionEntry.Cells[0].MergeRight = table.Columns.Count - 1;
                theLabelIdSectionEntry.Cells[0].Borders.Left.Visible = false;
                theLabelIdSectionEntry.Cells[0].Borders.Right.Visible = false;
                theLabelIdSectionEntry.Cells[0].Borders.Top.Visible = false;
                // The row's right border is hidden as well, so the title sits above the grid as a
                // heading rather than inside a boxed cell.
                theLabelIdSectionEntry.Borders.Right.Visible = false;
            }

            var headerRowEntry = table.AddRow();
            headerRowEntry.HeadingFormat = true;
            // The header cells show the BomCol names exactly as spelled in GetColumns, such as
            // Catalog, Tag and Switch.
            headerRowEntry.Style = "Heading2" + this.styleID;
            int currCol = 0;
            foreach (var col in columns)
            {
                if (col.Included)
                {
                    headerRowEntry.Cells[currCol].AddParagraph(col.Name);
                    headerRowEntry.Cells[currCol].Format.Alignment = ParagraphAlignment.Left;
                    currCol++;
                }
            }
        }

        /// <summary>
        /// Returns the cell content for one column of one product insert. For Icon this is a base64
        /// image string, for Image a file path, and for every other column plain text. Callers pass
        /// the insert's product as prod, and the bridge node is looked up on every call whatever
        /// the column.
        /// </summary>
        private string GetColumnValue(string Column, DrawingEntity insert, Product prod)
        {
            ProductInsert proInsert = insert.Ent as ProductInsert;
            ConnectionNode bridgeProductNode = IXRARIX.Project.Project.Instance.Connections.FindProductBridgeNode(proInsert.ID, insert.DrawingID);
            switch (Column)
            {
                case "Design":
                    var designData = IXRARIX.Project.Project.Instance.GetDrawingData(insert.DrawingID);
                    if (designData != null) return designData.Name;
                    else return "";
                case "Tag":
                    // The tag is the insert's block Name, and a null Name gives an empty cell.
                    return ((BlockInsert)proInsert).Name ?? "";

                case "Switch":
                    if (proInsert.Attributes.ContainsKey("SwitchZone")) return proInsert.Attributes["SwitchZone"].Value ?? "";
                    else return "";

                case "Label":
                    // Line breaks are removed from the label before it is returned, so the
                    // wrapping step decides where the cell's lines break.
                    return IXRARIX.Common.StringHelper.RemoveLineBreaks(prod.Label) ?? "";

                case "Category":
                    return prod.Category ?? "";

                case "Catalog":
                    return prod.Catalog ?? "";

                case "ID":
                    // The display ID is an int from the display ID manager, shown in its default
                    // string form.
                    return Project.Project.Instance.DisplayIDManager.GetID(insert.DrawingID, insert.EntityID).ToString();

                case "Icon":
                    return this.GetIcon(prod);
                case "Image":
                    return prod.ImageFullFilePath;

                // The room is found by scanning the drawing's products grouped by room for the
                // insert's entity ID. The first matching room wins, and no match gives an empty
                // string.
                case "Room":
                    var currPagedesign = IXRARIX.Project.Project.Instance.GetDrawingData(insert.DrawingID);
                    if (currPagedesign != null && currPagedesign.EntMgr != null)
                    {
                        var productsbyRoom = currPagedesign.EntMgr.GetProductsGroupedByRoom();
                        if (productsbyRoom != null)
                        {
                            foreach (var room in productsbyRoom.Keys)
                            {
                                foreach (var prodIns in productsbyRoom[room])
                                {
                                    if (prodIns.ID == insert.EntityID)
                                    {
                                        return room.Label;
                                    }
                                }
                            }
                        }
                    }
                    return "";
                case "Zone":
                    // Zone labels are joined with a comma and a space, so zones "A" and "B" give
                    // "A, B", and no zones gives an empty string.
                    string zones = "";
                    var zoneList = Project.Project.Instance.ZoneManager.GetProductZone(proInsert, insert.DrawingID);
                    if (zoneList != null)
                    {
                        foreach (var zone in zoneList)
                        {
                            if (zones.Length > 0)
                                zones += ", ";
                            zones += zone.Label;
                        }
                    }
                    return zones;
                case "Bridge":
                    // A product wired to a bridge shows the bridge's product name and the child
                    // port number, for example "Bridge B1 PORT 3". Otherwise an nLight Air product
                    // shows the radio found for its room, for example "Radio R1".
                    if (bridgeProductNode != null && bridgeProductNode.Parent != null && bridgeProductNode.Parent.Product != null && bridgeProductNode.Parent.Product.Name != null)
                    {
                        return string.Format("Bridge {0} PORT {1}", bridgeProductNode.Parent.Product.Name, bridgeProductNode.ChildNumber.ToString());
                    }
                    else
                    if (prod.IsnLightAir())
                    {
                        var theInsData = IXRARIX.Project.Project.Instance.GetDrawingData(insert.DrawingID);
                        if (theInsData != null && theInsData.EntMgr != null)
                        {
                            Room room = theInsData.EntMgr.GetProductRoom((BaseDesigner.Drawing.ProductInsert)insert.Ent);
                            if (room != null)
                            {
                                var radioDrawingEntity = IXRARIX.Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, insert.DrawingID);
                                if (radioDrawingEntity != null)
                                {
                                    var radioDataEntity = IXRARIX.Project.Project.Instance.GetEntity((DrawingEntity)radioDrawingEntity);
                                    if (radioDataEntity != null)
                                    {
                                        var radioInsData = radioDataEntity as ProductInsert;
                                        if (radioInsData != null)
                                        {
                                            return string.Format("Radio {0}", radioInsData.Name);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Non-networked products that found no bridge get "N.A."; networked products
                    // with no bridge or radio get an empty string, so the gap stays visible as a
                    // blank cell.
                    if (!prod.IsnLightAir() && (!prod.IsnLightEnabled()))
                    {
                        return "N.A.";
                    }
                    else return "";
                case "Barcode":
                    // Inserts that the phase manager marks as existing show "Existing" before any
                    // other check, whatever their product type.
                    if (IXRARIX.Project.Project.Instance.PhaseManager != null && IXRARIX.Project.Project.Instance.PhaseManager.IsInsertExisting(insert.DrawingID, insert.EntityID))
                    {
                        return "Existing";
                    }
                    if (prod.IsnLightAir() || prod.IsnLightEnabled())
                    {
                        // Networked inserts show their address string when they have one and are
                        // otherwise left blank, while all other products show "Not Applicable".
                        if ((proInsert).HasAddress) { return (proInsert).GetAddressDisplayString(true); }
                        return "";
                    }
                    else
                    {
                        return "Not Applicable";
                    }
                // Any column name not handled above gives an empty cell.
                default:
                    return "";
            }
        }


        /// <summary>
        /// Returns the nine columns in display order with their widths, and only Catalog has a
        /// computed width. Label, Icon and Catalog follow the public flags, while the other six
        /// follow the local flags set by AddProductTable.
        /// </summary>
        private BomCol[] GetColumns()
        {
            double pageWidth = useLandscape ? 10 : 7.5;
            int cols = 1;
            // The Catalog column takes the width left over after the fixed-width columns. For
            // example, portrait 7.5 in with Icon, ID, Zone and Barcode gives 7.5 − 0.75 − 0.75 − 1
            // − 1.5 = 3.5 in. The width never goes below 0.7 in, so a landscape or crowded table
            // can grow wider than the page.
            double colWidth = pageWidth
                - (localincludeTagColumn ? 0.75 : 0)
                - (localincludeSwitchLegColumn ? 0.75 : 0)
                - (this.includeLabelColumn ? 1: 0)
                - (includeIconColumn ? 0.75 : 0)
                - (localincludeImageColumn ? 0.75 : 0)
                - (localincludeIDColumn ? 0.75 : 0)
                - (localincludeZoneColumn ? 1 : 0)
                - (localincludeBarcode ? 1.5 : 0);
            // cols is always 1 here, so the division does not change the value.
            if (cols > 0) colWidth = (colWidth / cols);
            // With every optional column on in portrait, 7.5 − 7.25 leaves 0.25 in, which is
            // raised here to 0.7 in.
            if (colWidth < 0.7) colWidth = 0.7;
            // InvariantCulture keeps a dot as the decimal separator, so 3.5 becomes "3.5in" in any
            // locale.
            var colWidthString = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}in", colWidth);
            return new BomCol[]
            {
                new BomCol("Label","1in", includeLabelColumn),
                new BomCol("Icon",".75in", includeIconColumn),
                new BomCol("Image", ".75in", localincludeImageColumn),
                new BomCol("ID", ".75in", localincludeIDColumn),
                new BomCol("Catalog", colWidthString, includeCatalogColumn),
                new BomCol("Tag",".75in", localincludeTagColumn),
                new BomCol("Switch",".75in", localincludeSwitchLegColumn),
                new BomCol("Zone","1in", localincludeZoneColumn),
                new BomCol("Barcode","1.5in", localincludeBarcode),


            };
        }


        /// <summary>
        /// Orders a table's entities with networked products first, arranged by display ID or by
        /// catalog, and all other products after them.
        /// </summary>
        private List<DrawingEntity> SortInstances(List<DrawingEntity> items)
        {
            List<DrawingEntity> returnVal = new List<DrawingEntity>();

            List<DrawingEntity> others = new List<DrawingEntity>();
            // With the ID column shown, networked products are ordered by display ID. Items that
            // share an ID are all kept, in their original order.
            // Without the ID column, networked products are grouped by catalog. In both cases
            // non-networked products follow in their original order.
            bool sortByNLIGHT = this.localincludeIDColumn;
            if (sortByNLIGHT)
            {
                // In this branch, entities whose Ent is not a ProductInsert are added to neither
                // list, so they do not appear in the result.
                var idMap = new Dictionary<int, List<DrawingEntity>>();
                foreach (var item in items)
                {
                    ProductInsert ins = item.Ent as ProductInsert;
                    if (ins != null)
                    {
                        Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(ins.ProductID);
                        // GetProduct is assumed to return non-null here. A missing product would
                        // throw.
                        if (p.IsnLightEnabled() || p.IsnLightAir())
                        {
                            int disp_id = Project.Project.Instance.DisplayIDManager.GetID(item.DrawingID, item.EntityID);
                            if (!idMap.ContainsKey(disp_id)) { idMap[disp_id] = new List<DrawingEntity>(); }
                            idMap[disp_id].Add(item);
                        }
                        else
                        {
                            others.Add(item);
                        }
                    }
                }
                var idList = idMap.Keys.ToList();
                // Sorting the int keys gives ascending display IDs, so keys 12, 3 and 7 come out
                // as 3, 7, 12.
                idList.Sort();
                foreach(var id in idList)
                {
                    returnVal.AddRange(idMap[id]);
                }
                returnVal.AddRange(others);
                return returnVal;
            }
            else
            {
                var catalogMap = new Dictionary<Product, List<DrawingEntity>>();
                // Grouping by ProductID keeps all inserts of one product together, in their input
                // order within the group.
                foreach (IGrouping<int, DrawingEntity> group in items.GroupBy(x => ((ProductInsert)x.Ent).ProductID))
                {
                    Product p = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(group.Key);
                    if (p.IsnLightEnabled() || p.IsnLightAir())
                    {
                        catalogMap[p] = group.ToList();
                    }
                    else
                    {
                        // Non-networked groups are appended in the order their ProductIDs first
                        // appear in items.
                        others.AddRange(group);
                    }
                }

                // Products are ordered by their Catalog string. Because the ordering is stable,
                // products with equal catalogs keep the dictionary's enumeration order.
                var allContent = (from product in catalogMap.Keys orderby product.Catalog select product).ToList(); ;
                foreach (var item in allContent)
                {
                    returnVal.AddRange(catalogMap[item]);
                }

                returnVal.AddRange(others);
                return returnVal;
            }
        }


        /// <summary>
        /// Returns a product's icon as a base64 image string, rendering its 2D symbol at 128 on a
        /// white background the first time it is asked for. A null product or one without a symbol
        /// gives an empty string, and that result is not cached.
        /// </summary>
        private string GetIcon(IXRARIX.BaseDesigner.Information.Product p)
        {
            if (p != null)
            {
                // Icons are cached per product ID for the lifetime of this document object, so
                // each symbol is rendered once.
                if (IconLookup == null) IconLookup = new Dictionary<int, string>();
                if (IconLookup.ContainsKey(p.ID))
                {
                    return IconLookup[p.ID];
                }
                else
                {
                    if (p.Model2D != null && p.Model2D.Symbol != null)
                    {
                        List<IXRARIX.BaseDesigner.Drawing.Entity> drawingEntities = new List<IXRARIX.BaseDesigner.Drawing.Entity>();
                        drawingEntities.AddRange(p.Model2D.Symbol);
                        IXRARIX.BaseDesigner.Drawing.Text defaultText = null;
                        // Only an entity whose exact type is Text counts here, because the
                        // comparison uses GetType rather than a type test.
                        var textEnt = drawingEntities.Where(x => x.GetType() == typeof(IXRARIX.BaseDesigner.Drawing.Text)).FirstOrDefault();
                        // A symbol with no Text entity gets the product label added beneath it, so
                        // the icon is still identifiable.
                        if (textEnt == null)
                        {
                            var bounds = p.Model2D.GetBounds();
                            var textBase = bounds != null ? bounds.Basepoint : new Vector3();
                            // The added label is placed at the symbol bounds' base point with Z
                            // set to 10, centred horizontally and bottom-aligned, in Arial at size
                            // 0.66.
                            defaultText = new IXRARIX.BaseDesigner.Drawing.Text(10000) { Basepoint = new Vector3(textBase.X, textBase.Y, 10), Content = p.Label, HorizontalAlignment = IXRARIX.BaseDesigner.Drawing.Text.HAlign.Center, VerticalAlignment = IXRARIX.BaseDesigner.Drawing.Text.VAlign.Bottom, Font = new System.Drawing.Font("Arial", 0.66f) };
                            drawingEntities.Add(defaultText);
                        }

                        // Wireless arcs are added only while the user setting is on. Because icons
                        // are cached, changing the setting later does not affect icons already
                        // rendered by this object.
                        if (Project.Project.Instance.settings.User.ShowWifiArcs)
                        {
                            var wirelessArcs = IXRARIX.Project.Project.Instance.ProductSchedule.GetWirelessArcs(p.ID, 1, 1);
                            if (wirelessArcs != null) drawingEntities.AddRange(wirelessArcs);
                        }


                        // The "base64:" prefix lets MigraDoc's AddImage take the PNG-style bytes
                        // inline instead of a file path.
                        IconLookup[p.ID] = "base64:" + Convert.ToBase64String(BarcodeDoc.imageToByteArray(ToGDIimageHelper.CreateEntityImage(drawingEntities.ToArray(), 128, System.Drawing.Color.White)));
                        return IconLookup[p.ID];
                    }
                }
            }
            return "";
        }

        public override int TotalPageCount()
        {
            // The page count is the number of grouped entries, which is one per room plus the
            // not-in-room groups. It is not the number of rendered pages.
            var productCounts = Project.Project.Instance.ProductSchedule.GetProjectQuantitiesGrouped(null, IXRARIX.Project.ProductManager.SortingType.ByRoom, true, true, false, false, false, false, false, true, false, true, false, true);
            if (productCounts != null)
            {
                // Count() is the number of key-value pairs in the grouping, so a project with
                // three rooms and one not-in-room group gives 4.
                return productCounts.Count();
            }
            return 0;
        }
    }
}
