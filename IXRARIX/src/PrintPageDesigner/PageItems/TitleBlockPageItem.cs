/*
 * Builds a printable title block for a page: it sizes itself from the print settings, copies text
 * fields from the project, and draws a border, a gutter strip, title text, attribute, revision and
 * detail tables, an optional logo and an optional QR image as entities. Update is the entry point:
 * it removes the previous drawing, refreshes data through UpdateBlockDataFromProject (which ends
 * in UpdateBlockData), calls DrawTitleBlock, and wraps the result in a block placed by one insert.
 * Layout branches on Horizontal, which mirrors landscape orientation. The section positions build
 * on each other (details, then revisions, then attributes), so changing one section's row count
 * moves every section above it.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner;
using IXRARIX.Project;
using static IXRARIX.Project.RevisionHistory;
using IXRARIX.Print;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.PrintPageDesigner.PageItems
{
    /// <summary>
    /// Coordinates grow upward here: Basepoint is used as the top-left corner, so the bottom edge
    /// is Basepoint.Y - Height and each section is placed by subtracting from Basepoint.Y.
    /// </summary>
    public class TitleBlockPageItem : BasePageItem
    {
        /// <summary>
        /// The hidden fields title, preparedFor, location, projectNumber and createdBy are
        /// overwritten from the project properties on each Update, so values assigned to them
        /// directly do not survive a redraw.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Title")]
        [Category("Title Block")]
        public string title { get; set; }
        [Browsable(false)]
        [DisplayName("Customer")]
        [Category("Title Block")]
        public string preparedFor { get; set; }
        [Browsable(false)]
        [DisplayName("Location")]
        [Category("Title Block")]
        public string location { get; set; }
        [Browsable(false)]
        [DisplayName("Project #")]
        [Category("Title Block")]
        public string projectNumber { get; set; }
        [Browsable(false)]
        [DisplayName("Image")]
        [Category("Title Block")]
        [Editor("file", "image")]
        public string ImageFile { get; set; }
        [Browsable(false)]
        [DisplayName("Drawn By")]
        [Category("Title Block")]
        public string createdBy { get; set; }
        /// <summary>
        /// The visible fields are not touched by the UpdateBlockDataFromProject(false, false) call
        /// in Update, so edits made to them persist across redraws; date and sheetNumber are
        /// replaced only when the matching override flag is passed.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Drawing Type")]
        [Category("Title Block")]
        public string drawingType { get; set; }
        [Browsable(true)]
        [DisplayName("Sheet")]
        [Category("Title Block")]
        public string sheetNumber { get; set; }
        [Browsable(true)]
        [DisplayName("DWG Ref")]
        [Category("Title Block")]
        public string referencedDWG { get; set; }
        /// <summary>
        /// When left empty, DetailAttributes shows the controller's page scale in its place.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Scale")]
        [Category("Title Block")]
        public string scale { get; set; }
        [Browsable(true)]
        [DisplayName("Date")]
        [Category("Title Block")]
        public string date { get; set; }
        /// <summary>
        /// Block built from the project's title block symbol; it is cleared when UserLogoFile
        /// changes and rebuilt inside DrawTitleBlock whenever the symbol has data.
        /// </summary>
        [Browsable(false)]
        private BlockDefinition UserLogo { get; set; }
        [Browsable(false)]
        [DisplayName("Logo Dwg")]
        [Category("Title Block")]
        public string UserLogoFile
        {
            get
            {
                return _userLogoFile;
            }
            set
            {
                // Comparing first keeps the cached logo when the same path is assigned again,
                // which UpdateBlockData and UpdateBlockDataFromProject both do on each call.
                if (value != _userLogoFile)
                {
                    this.UserLogo = null;
                    this._userLogoFile = value;
                }
            }
        }
        /// <summary>
        /// Set from settings.LandScape by the latest UpdateBlockData; most geometry properties
        /// below branch on it.
        /// </summary>
        public bool Horizontal;
        private string _userLogoFile;


        /// <summary>
        /// Row heights are twice these font heights, so the default detail height of 0.125 gives
        /// 0.25-unit rows.
        /// </summary>
        [Browsable(false)]
        public float titleFontHeight { get; set; }
        [Browsable(false)]
        public float detailFontHeight { get; set; }
        /// <summary>
        /// In landscape this is the width of the strip along the right edge (2); in portrait it is
        /// the height of the strip along the bottom (Height / 8). It also serves as the width of
        /// the detail, revision and attribute columns.
        /// </summary>
        public double gutterSize;
        public int defaultLineWeight;
        [Browsable(false)]
        public Font font { get; set; }
        public LineStyle.openGLStyles borderStyle;
        /// <summary>
        /// Number of revision rows laid out; when it is above zero one extra header row is added in
        /// both revisionSectionTopLeft and DrawTitleBlockRevisions.
        /// </summary>
        public int revisionCount;

        /// <summary>
        /// UpdateBlockData runs first, so the assignments after it (for example revisionCount = 4)
        /// replace what it computed until the next UpdateBlockData call. The "LC1" sheet value is
        /// replaced at once by the controller's data name, which is null if either is missing; date
        /// is filled only while still empty.
        /// </summary>
        public TitleBlockPageItem(PageItemController controller) : base(controller)
        {
            this.UpdateBlockData();

            var projProps = Project.Project.Instance.Properties;
            scale = "";
            title = projProps.Title;
            createdBy = projProps.CreatedBy.Abbreviate();
            drawingType = "Control Layout";
            preparedFor = "Agent";
            referencedDWG = "unknown";
            sheetNumber = "LC1";
            sheetNumber = controller?.data?.Name;
            location = "project location";
            projectNumber = "123456";
            revisionCount = 4;
            if (String.IsNullOrEmpty(date) && projProps != null) date = projProps.Created.ToShortDateString();
        }

        /// <summary>
        /// Leaves every field at its default and skips UpdateBlockData, so size, gutter and fonts
        /// stay zero or null until something sets them.
        /// </summary>
        private TitleBlockPageItem() { }

        /// <summary>
        /// Copies project-level text into the block and then recomputes geometry; overrideExisting
        /// replaces the date with the project's creation date, and overrideSheetName lets a single
        /// linked layout supply the sheet name.
        /// </summary>
        public void UpdateBlockDataFromProject(bool overrideExisting, bool overrideSheetName)
        {
            var projProps = Project.Project.Instance.Properties;
            title = projProps.Title;
            createdBy = projProps.CreatedBy.Abbreviate();
            preparedFor = projProps.PreparedFor;
            location = projProps.FullAddress;
            projectNumber = projProps.ProjectNumber;
            if (overrideExisting) date = projProps.Created.ToShortDateString();


            // The sheet name is taken only when exactly one layout is linked; with none or
            // several, sheetNumber keeps its current value.
            if (overrideSheetName && controller.data.LinkedLayoutIDs != null && controller.data.LinkedLayoutIDs.Count == 1)
            {
                var ldat = IXRARIX.Project.Project.Instance.GetDrawingData(controller.data.LinkedLayoutIDs[0]);
                if (ldat != null) sheetNumber = ldat.Name;
            }

            this.UserLogoFile = Project.Project.Instance.Properties.TitleBlockPath;

            UpdateBlockData();
        }

        /// <summary>
        /// Derives size and position from the print settings, which are divided by 100, so they are
        /// read as hundredths of an inch. Example in portrait with PageWidth 850, PageHeight 1100
        /// and margins of 25: Width = 846/100 - 0.25 - 0.25 = 7.96 and Height = 1096/100 - 0.5 =
        /// 10.46. Landscape swaps which page dimension feeds Width and Height while keeping the
        /// same margin pairs.
        /// </summary>
        public void UpdateBlockData()
        {
            var settings = controller.data.PrintController.Settings;
            double gutter = 2;
            double inchConverter = 100;

            if (!settings.LandScape)
            {
                Width = ((settings.PageWidth - 2 * gutter) / inchConverter) - (settings.MarginLeft / inchConverter) - (settings.MarginRight / inchConverter);
                Height = ((settings.PageHeight - 2 * gutter) / inchConverter) - (settings.MarginTop / inchConverter) - ((settings.MarginBottom) / inchConverter);
            }
            else
            {
                Height = ((settings.PageWidth - 2 * gutter) / inchConverter) - (settings.MarginTop / inchConverter) - (settings.MarginBottom / inchConverter);
                Width = ((settings.PageHeight - 2 * gutter) / inchConverter) - (settings.MarginLeft / inchConverter) - (settings.MarginRight / inchConverter);
            }
            // X is the left margin plus gutter (0.27 in the example); Y is the top edge, Height
            // plus bottom margin and gutter, giving 10.46 + 0.27 = 10.73.
            X = ((settings.MarginLeft + gutter) / inchConverter);
            Y = Height + ((settings.MarginBottom + gutter) / inchConverter);

            // The gutter size follows the page's current orientation, as Horizontal does below.
            if (settings.LandScape)
                gutterSize = 2;
            else
                gutterSize = Height / 8;
            Horizontal = settings.LandScape;
            // These fixed values overwrite any font height, line weight or border style set
            // earlier, on each call.
            titleFontHeight = 0.25f;
            detailFontHeight = 0.125f;
            defaultLineWeight = 1;
            borderStyle = LineStyle.openGLStyles.SOLID;

            // Only the family name of this font is used later; DrawTitleBlock builds the title
            // font with titleFontHeight.
            font = new Font("Arial", 2, System.Drawing.FontStyle.Regular);

            // The logo path and revision count are refreshed only when project settings exist;
            // otherwise revisionCount keeps its previous value, such as the 4 set in the
            // constructor.
            if (Project.Project.Instance.settings != null)
            {
                this.UserLogoFile = Project.Project.Instance.Properties.TitleBlockPath;
                if (Project.Project.Instance.History != null && Project.Project.Instance.History.Revisions != null)
                    revisionCount = Project.Project.Instance.History.Revisions.Count;
                else revisionCount = 0;
            }
        }

        /// <summary>
        /// Order matters: selection is released and old entities are removed before redrawing, the
        /// fresh entities are packed into a block, and only the block and its insert are kept in
        /// DrawData so the next Update can remove exactly those.
        /// </summary>
        public override void Update()
        {
            base.Update();

            // The entities are drawn around Basepoint; the insert shifts them vertically by the
            // gap between Basepoint.Y and Y, keeping the current Z.
            Vector3 offset = new Vector3(0, Basepoint.Y - Y, Z);

            // Selection is restored afterwards only if the item was selected before, so the new
            // insert takes the old entities' place in the selection.
            bool restoreSelections = this.RemoveSelectedCommandEnts();

            if (this.DrawData != null) controller.data.EntMgr.RemoveEntities(this.DrawData);

            UpdateBlockDataFromProject(false, false);

            DrawData = DrawTitleBlock(this, controller.data.EntMgr);

            var blk = controller.data.EntMgr.CreateBlock(DrawData, true);


            // DrawData is replaced below by just the block definition and this insert, discarding
            // the individual entities that DrawTitleBlock returned.
            var inst = controller.data.EntMgr.AddBlockLocation(offset, blk);

            DrawData = new Entity[] { blk, inst };
            BlockInstance = inst;
            if (restoreSelections)
                AddToSelectedCommandEnts();
        }

        /// <summary>
        /// In landscape the title is centered in the right strip horizontally, and vertically
        /// halfway between the attribute section's top and the bottom of the icon area; in portrait
        /// it sits at the middle of the bottom strip.
        /// </summary>
        public Vector3 GetTitleCenterLocation()
        {
            if (Horizontal)
            {
                Vector3 tl = DrawingAttributeTopLeft;
                Vector3 br = Basepoint;
                br.Y -= this.iconHeight;
                return new Vector3(Basepoint.X + Width - gutterSize / 2, tl.Y + (br.Y - tl.Y) / 2, 0);
            }
            else
                return new Vector3(Basepoint.X + Width / 2, Basepoint.Y - Height + gutterSize / 2, 0);
        }
        /// <summary>
        /// In landscape the icon center is in the right strip's top area, nudged left by 2.5% of
        /// iconWidth and down by 2% of iconHeight; in portrait it is at the left end of the bottom
        /// strip. Z is 1 in both cases.
        /// </summary>
        public Vector3 GetIconCenterLocation()
        {
            if (Horizontal)
                return new Vector3(Basepoint.X + Width - gutterSize / 2 - .025 * iconWidth, Basepoint.Y - iconHeight / 2 - iconHeight * .02, 1);
            else
                return new Vector3(Basepoint.X + iconWidth / 2, Basepoint.Y - Height + gutterSize / 2, 1);
        }

        /// <summary>
        /// Landscape placement subtracts the scaled bounds basepoint so the logo's own offset from
        /// its origin is cancelled, then puts its center half a scaled height below the top edge,
        /// horizontally at the strip center. Portrait ignores bounds and scale and returns the same
        /// point as GetIconCenterLocation.
        /// </summary>
        public Vector3 GetVectorCenterLocation(Rectangle bounds, double scale)
        {
            if (Horizontal)
                return new Vector3(Basepoint.X + Width - gutterSize / 2 - bounds.Basepoint.X * scale, Basepoint.Y - bounds.Length / 2 * scale - bounds.Basepoint.Y * scale, 1);
            else
                return new Vector3(Basepoint.X + iconWidth / 2, Basepoint.Y - Height + gutterSize / 2, 1);
        }

        /// <summary>
        /// Two endpoints of the line that separates the gutter from the rest of the page: a
        /// vertical line gutterSize in from the right edge in landscape, or a horizontal line
        /// gutterSize above the bottom in portrait.
        /// </summary>
        public Vector3[] GutterEdgeStartStop
        {
            get
            {
                if (Horizontal)
                    return new Vector3[] { new Vector3(Basepoint.X + Width - gutterSize, Basepoint.Y, 0), new Vector3(Basepoint.X + Width - gutterSize, Basepoint.Y - Height, 0) };
                else
                    return new Vector3[] { new Vector3(Basepoint.X, Basepoint.Y - Height + gutterSize, 0), new Vector3(Basepoint.X + Width, Basepoint.Y - Height + gutterSize, 0) };
            }
        }

        /// <summary>
        /// Width 4 * gutterSize in landscape (8 with the default gutter of 2), else gutterSize; the
        /// logo fit in DrawTitleBlock uses gutterSize for width instead.
        /// </summary>
        [Browsable(false)]
        public double iconWidth
        {
            get
            {
                if (Horizontal)
                    return gutterSize * 4;
                else
                    return gutterSize;
            }
        }
        /// <summary>
        /// In landscape the icon area is the top quarter of the block's height; in portrait it is a
        /// gutterSize square.
        /// </summary>
        [Browsable(false)]
        public double iconHeight
        {
            get
            {
                if (Horizontal)
                    return Height / 4;
                else
                    return gutterSize;
            }
        }
        [Browsable(false)]
        public double detailLineHeight
        {
            get
            {
                return 2 * detailFontHeight;
            }
        }

        [Browsable(false)]
        public double titleLineHeight
        {
            get { return 2 * titleFontHeight; }
        }

        /// <summary>
        /// Built fresh on each read; DrawTitleBlockDetails handles entries by position, so index 4
        /// (DWG Ref) and index 5 (Sheet) get two rows each and index 5 gets the enlarged font.
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, string> DetailAttributes
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Date:", date},
                      { "Scale:", String.IsNullOrEmpty(scale)?controller.GetPageScale():scale},
                    {"Drawn By:", createdBy},
                    {"Project #:", projectNumber},
                    {"DWG Ref:", referencedDWG},
                    {"Sheet:", sheetNumber}
                };
            }
        }

        /// <summary>
        /// Detail, revision and attribute columns are all as wide as the gutter.
        /// </summary>
        [Browsable(false)]
        public double detailWidth
        {
            get
            {
                return gutterSize;
            }
        }
        /// <summary>
        /// The detail table takes exactly 8 rows above the bottom edge: four entries on one row
        /// each plus two entries on two rows each, matching the loop in DrawTitleBlockDetails.
        /// </summary>
        [Browsable(false)]
        public Vector3 detailSectionTopLeft
        {
            get
            {
                    return new Vector3(Basepoint.X + Width - gutterSize, (Basepoint.Y - Height) + (8) * detailLineHeight, 0);
            }
        }

        /// <summary>
        /// In landscape the revision table sits directly on the detail table and is revisionCount +
        /// 1 rows tall (header included) or zero rows when there are no revisions; with 3 revisions
        /// it starts 4 × 0.25 = 1.0 above the details. Portrait uses a fixed height of 10 rows
        /// above the bottom.
        /// </summary>
        [Browsable(false)]
        public Vector3 revisionSectionTopLeft
        {
            get
            {
                if (Horizontal)
                {
                    Vector3 ret = detailSectionTopLeft;
                    int lc = revisionCount;
                    if (revisionCount > 0) lc++;
                    ret.Y += (lc) * detailLineHeight;
                    return ret;
                }
                else
                    return new Vector3(Basepoint.X + Width - gutterSize, (Basepoint.Y - Height) + (10) * detailLineHeight, 0);
            }
        }

        [Browsable(false)]
        public Dictionary<string, string> DrawingAttributes
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Drawing Type:", drawingType },
                    {"Prepared For:",  preparedFor}
                };
            }
        }
        /// <summary>
        /// The attribute box is a gutterSize square above the revisions in landscape; in portrait
        /// height and width are 0 and the top-left is the origin.
        /// </summary>
        [Browsable(false)]
        public double DrawingAttributeHeight
        {
            get
            {
                if (Horizontal)
                    return gutterSize;
                else
                    return 0;
            }
        }
        [Browsable(false)]
        public double DrawingAttributeWidth
        {
            get
            {
                if (Horizontal)
                    return gutterSize;
                else
                    return 0;
            }
        }
        [Browsable(false)]
        public Vector3 DrawingAttributeTopLeft
        {
            get
            {
                if (Horizontal)
                {
                    var ret = revisionSectionTopLeft;
                    ret.Y += DrawingAttributeHeight;
                    return ret;
                }
                return new Vector3();
            }
        }

        /// <summary>
        /// Draws into a list in back-to-front order: background rectangle, gutter line, title and
        /// location text, the three tables, the logo and the QR image. Most placement comes from
        /// the settings argument, while the logo fit reads iconHeight and gutterSize from this
        /// instance; Update passes the same object for both.
        /// </summary>
        public Entity[] DrawTitleBlock(TitleBlockPageItem settings, BaseDesigner.EntityManager.EntityManager EntMgr)
        {
            var entities = new List<Entity>();
            try
            {
                Rectangle titleBackground = EntMgr.CreateRectangle(new Vector3(settings.Basepoint.X + settings.Width / 2, settings.Basepoint.Y - settings.Height / 2, 0), settings.Width, settings.Height);
                titleBackground.Style = new LineStyle(settings.defaultLineWeight,
                                                                    settings.borderStyle);
                entities.Add(titleBackground);
                entities.Add(EntMgr.CreateLine(settings.GutterEdgeStartStop, Color.Black, new LineStyle(settings.defaultLineWeight, settings.borderStyle)));

                Text titleText = EntMgr.CreateText(settings.GetTitleCenterLocation(), settings.title, null, null);
                titleText.VerticalAlignment = Text.VAlign.Center;
                titleText.HorizontalAlignment = Text.HAlign.Center;
                // The title font takes only the family name from settings.font and its size from
                // titleFontHeight.
                titleText.Font = new Font(settings.font.Name,settings.titleFontHeight);
                // The location text starts one detail font height to the right of the title
                // center; landscape shifts it another row height before both texts are turned 90
                // degrees to run along the strip.
                Text cust = EntMgr.CreateText(settings.GetTitleCenterLocation() + new Vector3(settings.detailFontHeight, 0, 0), settings.location, Color.Black, settings.detailFontHeight, Text.HAlign.Center, Text.VAlign.Center);

                if (settings.Horizontal)
                {

                    cust.Move(new Vector3(settings.detailLineHeight, 0, 0));
                    cust.Rotate(cust.Basepoint, 90.0);
                    titleText.Rotate(titleText.Basepoint, 90.0);
                }
                entities.Add(cust);
                entities.Add(titleText);

                entities.AddRange(DrawTitleBlockAttributes(settings, settings.DrawingAttributeTopLeft, EntMgr));
                entities.AddRange(DrawTitleBlockRevisions(settings, settings.revisionSectionTopLeft, EntMgr));
                entities.AddRange(DrawTitleBlockDetails(settings, settings.detailSectionTopLeft, EntMgr));
                
                // The project symbol is imported once when missing, and a new logo block is
                // created from it on each draw when it has any data.
                if (Project.Project.Instance.Properties.TitleblockSymbol == null)
                    CADController.ImportProjectTitleBlockSymbol();

                if (Project.Project.Instance.Properties.TitleblockSymbol!=null && 
                    Project.Project.Instance.Properties.TitleblockSymbol.Length > 0)
                {
                    UserLogo = EntMgr.CreateBlock(Project.Project.Instance.Properties
                        .TitleblockSymbol, true);
                }

                if (UserLogo != null)
                {
                    Rectangle logoBounds = UserLogo.GetBounds();

                    BlockInsert inst = EntMgr.AddBlockLocation(new Vector3(), UserLogo);

                    inst.ShapeScale = 1.0;
                    inst.Color = Color.FromArgb(0,0,0,0);
                    // Scales the logo to fit inside iconHeight by gutterSize while keeping its
                    // proportions; a 4 × 1 logo with both limits at 2 gives min(2, 0.5) = 0.5.
                    double scaleH = iconHeight / logoBounds.Length;
                    double scaleW = gutterSize / logoBounds.Width;
                    inst.ShapeScale = Math.Min(scaleH, scaleW);

                    inst.Basepoint = settings.GetVectorCenterLocation(logoBounds, inst.ShapeScale);
                    entities.Add(UserLogo);
                    entities.Add(inst);
                }

                // A QR image is added only when the last sync carries an access token; its file is
                // generated into the project temp path when missing and the path is stored so
                // later draws reuse it.
                if (!String.IsNullOrEmpty(Project.Project.Instance.LastSync?.AccessToken))
                {
                    string qrFile = Project.Project.Instance.Properties.LANVATIAAccesQRIconPath;
                    if (!System.IO.File.Exists(qrFile))
                    {
                        qrFile = BaseDesigner.Cloud.SyncInfo.CreateQrCodeImageFile(
                            Project.Project.Instance.Properties.ProjectTempPath,
                            Project.Project.Instance.LastSync.AccessToken);
                        Project.Project.Instance.Properties.LANVATIAAccesQRIconPath = qrFile;
                    }
                    if (System.IO.File.Exists(qrFile))
                    {
                        // The image is a gutterSize square offset by half a gutter in X and Y from
                        // the attribute section's top-left.
                        var img = EntMgr.CreateImageFrame(settings.DrawingAttributeTopLeft + new Vector3(settings.gutterSize / 2, settings.gutterSize / 2, 0), settings.gutterSize, settings.gutterSize, qrFile);
                        entities.Add(img);
                    }
                }

                // The entities are detached from the manager before returning so that the caller
                // can own them, as Update does by packing them into a block.
                EntMgr.RemoveEntities(entities);

            }
            catch (Exception e)
            {
                // Any exception during drawing ends here: whatever was built so far is detached
                // and returned, so a failed step leaves a partial title block instead of throwing.
                EntMgr.RemoveEntities(entities);
            }
            return entities.ToArray();
        }

        /// <summary>
        /// Lays out the six detail rows downward from TopLeft: each label is left-aligned and each
        /// value right-aligned at detailWidth, with a rule under each value row. Entries after
        /// index 3 put the value on its own row, so the last rule lands 8 rows below TopLeft, on
        /// the block's bottom edge when TopLeft comes from detailSectionTopLeft.
        /// </summary>
        public static Entity[] DrawTitleBlockDetails(TitleBlockPageItem settings, Vector3 TopLeft, BaseDesigner.EntityManager.EntityManager EntMgr)
        {
            var entities = new List<Entity>();

            Dictionary<string, string> details = settings.DetailAttributes;
            int ctr = 0;
            // TopLeft.Y now marks the bottom of the current row, and text is centered half a row
            // above it.
            TopLeft.Y -= settings.detailLineHeight;
            foreach (KeyValuePair<string, string> p in details)
            {
                entities.Add(EntMgr.CreateText(new Vector3(TopLeft.X, TopLeft.Y + settings.detailLineHeight / 2, 0), p.Key, Color.Black, settings.detailFontHeight, Text.HAlign.Left, Text.VAlign.Center));

                if (ctr > 3)
                    TopLeft.Y -= settings.detailLineHeight;
                Text t = EntMgr.CreateText(new Vector3(TopLeft.X + settings.detailWidth, TopLeft.Y + settings.detailLineHeight / 2, 0), p.Value, Color.Black, settings.detailFontHeight, Text.HAlign.Right, Text.VAlign.Center);
                // The sheet value is drawn at title height and shrunk to fit 2 units wide: the
                // factor is 2 / (width / titleFontHeight), so a 4-unit-wide value at 0.25 becomes
                // 0.125. Below 0.0625 (widths above 8) the font stays at 0.0625 and the text is
                // cut to a width of 2.
                if (ctr == 5)
                {
                    t.Font = new Font(System.Drawing.FontFamily.GenericSansSerif, settings.titleFontHeight);
                    Rectangle tb = Project.Project.Instance.TextBoundsHelper.GetTextBounds(t);

                    if (tb.Width > 2)
                    {
                        float SFStitle = (float)(2 / (tb.Width / settings.titleFontHeight));
                        if (SFStitle < .0625f)
                        {
                            t.Font = new Font(System.Drawing.FontFamily.GenericSansSerif, .0625f);
                            t.Width = 2;
                            Project.Project.Instance.TextBoundsHelper.TruncateTextToWidth(t);
                        }
                        else
                        {
                            t.Font = new Font(System.Drawing.FontFamily.GenericSansSerif, SFStitle);
                        }
                    }
                }
                entities.Add(t);

                entities.Add(EntMgr.CreateLine(new Vector3[] { new Vector3(TopLeft.X, TopLeft.Y, 0), new Vector3(TopLeft.X + settings.detailWidth, TopLeft.Y, 0) }, Color.Black, new LineStyle(settings.defaultLineWeight, settings.borderStyle)));

                TopLeft.Y -= settings.detailLineHeight;

                ctr++;
            }

            return entities.ToArray();
        }

        /// <summary>
        /// Draws the attribute box as two columns: a rule along the top, then each key and value
        /// near the left of its column, and a vertical divider at half the box width. In landscape
        /// both texts are turned 90 degrees; the value is bottom-aligned and limited to the box
        /// height.
        /// </summary>
        public static Entity[] DrawTitleBlockAttributes(TitleBlockPageItem settings, Vector3 TopLeft,BaseDesigner.EntityManager.EntityManager EntMgr)
        {
            var entities = new List<Entity>();

            Dictionary<string, string> attr = settings.DrawingAttributes;

            entities.Add(EntMgr.CreateLine(new Vector3[] { new Vector3(TopLeft.X, TopLeft.Y, 0), new Vector3(TopLeft.X + settings.detailWidth, TopLeft.Y, 0) }, Color.Black, new LineStyle(settings.defaultLineWeight, settings.borderStyle)));

            double x = TopLeft.X;
            foreach (KeyValuePair<string, string> p in attr)
            {
                Text key = EntMgr.CreateText(new Vector3(x + settings.detailLineHeight / 2, TopLeft.Y - settings.DrawingAttributeHeight / 2, 0), p.Key, Color.Black, settings.detailFontHeight, Text.HAlign.Center, Text.VAlign.Center);
                if (settings.Horizontal)
                    key.Rotate(key.Basepoint, 90);

                Text val = EntMgr.CreateText(new Vector3(x + settings.detailLineHeight, TopLeft.Y - settings.DrawingAttributeHeight / 2, 0), p.Value, Color.Black, settings.detailFontHeight, Text.HAlign.Center, Text.VAlign.Bottom);
                if (settings.Horizontal)
                    val.Rotate(val.Basepoint, 90);
                val.Width = settings.DrawingAttributeHeight;
                entities.Add(key);
                entities.Add(val);

                // Each entry advances by half the box width, so the two DrawingAttributes entries
                // start at 0 and at half width; in portrait the width is 0, so both start at the
                // same X.
                x += settings.DrawingAttributeWidth/2;
            }
            entities.Add(EntMgr.CreateLine(new Vector3[] { new Vector3(TopLeft.X + settings.DrawingAttributeWidth / 2, TopLeft.Y, 0), new Vector3(TopLeft.X + settings.DrawingAttributeWidth / 2, TopLeft.Y - settings.DrawingAttributeHeight, 0) }, Color.Black, new LineStyle(settings.defaultLineWeight, settings.borderStyle)));

            return entities.ToArray();
        }

        /// <summary>
        /// Returns the block's rectangle shrunk by inset on every side, after recomputing geometry.
        /// A negative inset counts as 0 and sizes never go below 0; with Width 7.96 and the default
        /// 0.25 the inner width is 7.46. The returned top-left uses Z = 1.
        /// </summary>
        public void GetInnerArea(out Vector3 innerTopLeft, out double innerWidth, out double innerHeight, double inset = 0.25)
        {
            UpdateBlockData(); // ensure current
            double pad = Math.Max(0.0, inset);
            innerWidth  = Math.Max(0.0, Width  - 2 * pad);
            innerHeight = Math.Max(0.0, Height - 2 * pad);
            innerTopLeft = new Vector3(Basepoint.X + pad, Basepoint.Y - pad, 1);
        }

        /// <summary>
        /// Draws a top rule, then, when revisionCount is above zero, a center divider spanning
        /// revisionCount + 1 rows, a "Revision"/"Date" header row, and one row per counted
        /// revision. Rows are filled newest first from the project history; when the history holds
        /// fewer entries than revisionCount, the remaining rows get only their rule. The last rule
        /// lands revisionCount + 1 rows below TopLeft, which is where the landscape detail section
        /// begins.
        /// </summary>
        public static Entity[] DrawTitleBlockRevisions(TitleBlockPageItem settings, Vector3 TopLeft, BaseDesigner.EntityManager.EntityManager EntMgr)
        {
            var entities = new List<Entity>();

            entities.Add(EntMgr.CreateLine(new Vector3[] { new Vector3(TopLeft.X, TopLeft.Y, 0), new Vector3(TopLeft.X + settings.detailWidth, TopLeft.Y, 0) }, Color.Black, new LineStyle(settings.defaultLineWeight, settings.borderStyle)));

            if (settings.revisionCount > 0)
            {
                int rows = settings.revisionCount + 1;
                entities.Add(EntMgr.CreateLine(new Vector3[] { new Vector3(TopLeft.X + settings.detailWidth / 2, TopLeft.Y, 0), new Vector3(TopLeft.X + settings.detailWidth / 2, TopLeft.Y - (rows) * settings.detailLineHeight, 0) }, Color.Black, new LineStyle(settings.defaultLineWeight, settings.borderStyle)));

                TopLeft.Y -= settings.detailLineHeight;
                for (int i = 0; i < rows-1; i++)
                {
                    if (i == 0)
                    {
                        entities.Add(EntMgr.CreateText(new Vector3(TopLeft.X, TopLeft.Y + settings.detailLineHeight / 2, 0), "Revision", Color.Black, settings.detailFontHeight, Text.HAlign.Left, Text.VAlign.Center));

                        entities.Add(EntMgr.CreateText(new Vector3(TopLeft.X + settings.detailWidth, TopLeft.Y + settings.detailLineHeight / 2, 0), "Date", Color.Black, settings.detailFontHeight, Text.HAlign.Right, Text.VAlign.Center));
                        entities.Add(EntMgr.CreateLine(new Vector3[] { new Vector3(TopLeft.X, TopLeft.Y, 0), new Vector3(TopLeft.X + settings.detailWidth, TopLeft.Y, 0) }, Color.Black, new LineStyle(settings.defaultLineWeight, settings.borderStyle)));
                        TopLeft.Y -= settings.detailLineHeight;
                    }

                    int revs = Project.Project.Instance.History.Revisions.Count;
                    if (i < revs)
                    {
                        // Index revs - i - 1 walks the history backwards, so row 0 shows the last
                        // revision in the list.
                        RevisionItem rev = Project.Project.Instance.History.Revisions[revs - i - 1];
                        entities.Add(EntMgr.CreateText(new Vector3(TopLeft.X, TopLeft.Y + settings.detailLineHeight / 2, 0), rev.Rev, Color.Black, settings.detailFontHeight, Text.HAlign.Left, Text.VAlign.Center));
                        entities.Add(EntMgr.CreateText(new Vector3(TopLeft.X + settings.detailWidth, TopLeft.Y + settings.detailLineHeight / 2, 0), rev.Date.ToShortDateString(), Color.Black, settings.detailFontHeight, Text.HAlign.Right, Text.VAlign.Center));
                    }
                    entities.Add(EntMgr.CreateLine(new Vector3[] { new Vector3(TopLeft.X, TopLeft.Y, 0), new Vector3(TopLeft.X + settings.detailWidth, TopLeft.Y, 0) }, Color.Black, new LineStyle(settings.defaultLineWeight, settings.borderStyle)));
                    TopLeft.Y -= settings.detailLineHeight;
                }
            }

            return entities.ToArray();
        }
    }

}
