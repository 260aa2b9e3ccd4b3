/*
 * Builds the sequence-of-operations summary pages of a generated PDF. There is one portrait letter
 * page for each configuration that has rooms assigned, taken in order of label and then name. Each
 * page has a header table with an optional colour swatch, a title, the narrative, the referenced
 * notes, and a table of assigned rooms grouped by designer. All data is read from the SOO2 manager
 * of the current project instance. isComplete decides whether generation is worthwhile, and the
 * pages use the styles that DefineStyles registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel;
using Document = MigraDocCore.DocumentObjectModel.Document;
using Color = MigraDocCore.DocumentObjectModel.Color;
using MigraDocCore.DocumentObjectModel.Tables;
using System.Drawing;
using System.Drawing.Imaging;
using IXRARIX.Common;

namespace IXRARIX.SubmittalGenerator
{
    public class SOOSummaryDoc: BaseRenderedPDF
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The doc's name.</param>
        /// <param name="include">True if the document is to be included in the generated result.</param>
        public SOOSummaryDoc(string name, bool include) : base(name, include) { }
        #endregion

        /// <summary>
        /// The parameterless constructor is private, so outside code must give a name and an
        /// include flag.
        /// </summary>
        private SOOSummaryDoc() : base() { }

        private SOO2DataManager sooMgr
        {
            // Evaluated again on every access, so it follows whichever project instance is
            // current; it is null when there is no instance.
            get { return Project.Project.Instance == null ? null : Project.Project.Instance.SOO2Manager; }
        }

        /// <summary>
        /// Check if this doc is ready to be generated.
        /// </summary>
        /// <returns>True if this doc is ready to be generated.</returns>
        public override bool isComplete()
        {
            // The conditions short-circuit left to right, so the configuration list is only
            // fetched once the manager is known to be non-null; it is true only with at least one
            // configuration and at least one room assignment.
            if (sooMgr != null && sooMgr.GetAllConfigurations() != null && sooMgr.GetAllConfigurations().Count > 0 && sooMgr.GetAllRoomAssignments().Count>0)
                return true;
            return false;
        }

        /// <summary>
        /// Defines the styles used in this document.
        /// </summary>
        /// <param name="document">The generated MigraDoc document object this is appended to.</param>
        internal override void DefineStyles(Document document)
        {
            // Create a new style called Table based on style Normal
            document.Styles.AddStyle(styleID, "Normal").Font.Name = FontName;
            // Every style name except Date gets the styleID suffix, which keeps it apart from
            // styles registered under another styleID in the same document.
            Style style = document.Styles.AddStyle("Table" + styleID, styleID);
            style.Font.Name = FontName;
            style.Font.Size = 12;

            style.ParagraphFormat.SpaceBefore = ".1in";
            style.ParagraphFormat.SpaceAfter = ".1in";

            // Reference (for notes) based on style Normal
            Style refStyle = document.Styles.AddStyle("Reference" + styleID, styleID);
            refStyle.ParagraphFormat.SpaceBefore = ".2in";
            refStyle.ParagraphFormat.SpaceAfter = ".2in";
            // A right-aligned tab at 16cm lets reference lines push trailing text to the right
            // edge.
            refStyle.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

            // Heading1 based on Normal
            Style heading1 = document.Styles.AddStyle("Heading1"+styleID, styleID);
            heading1.Font.Name = FontName;
            heading1.Font.Size = 16;
            heading1.Font.Bold = true;
            heading1.Font.Color = Colors.Black;
            // Plain numbers convert to MigraDoc units in points, so this gives 8pt before and 6pt
            // after.
            heading1.ParagraphFormat.SpaceBefore = 8;
            heading1.ParagraphFormat.SpaceAfter = 6;
            heading1.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            // HeadingRed based on Normal
            Style heading = document.Styles.AddStyle("HeadingRed" + styleID, styleID);
            heading.Font.Name = FontName;
            heading.Font.Size = 14;
            heading.Font.Bold = true;
            heading.Font.Color = Colors.Red;
            heading.ParagraphFormat.SpaceAfter = 6;
            heading.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            // Heading2 based on Normal
            Style heading2 = document.Styles.AddStyle("Heading2" + styleID, styleID);
            heading2.Font.Size = 12;
            heading2.Font.Bold = true;
            // Page breaks are stated explicitly as off, so section breaks alone control paging.
            heading2.ParagraphFormat.PageBreakBefore = false;
            heading2.ParagraphFormat.SpaceBefore = 8;
            heading2.ParagraphFormat.SpaceAfter = 6;

            // Date based on Normal
            Style date = document.Styles.AddStyle("Date", styleID);
            date.Font.Size = 8;
            date.Font.Color = Colors.Black;
            date.ParagraphFormat.SpaceBefore = 4;
            date.ParagraphFormat.SpaceAfter = 4;
            date.ParagraphFormat.Alignment = ParagraphAlignment.Right;
        }

        /// <summary>
        /// This function creates a specific page in the MigraDoc Document object based on user's choice for sort.
        /// </summary>
        /// <param name="document">The generated MigraDoc document object this is appended to.</param>
        internal override void CreatePage(Document document)
        {
            //Create a page for each configuration
            foreach (SOO2Configuration conf in sooMgr.GetAllConfigurations().OrderBy(x => x.label).ThenBy(x => x.Name))
                CreateSOOPage(document, conf);
        }

        /// <summary>
        /// MigraDoc reads an image source that starts with "base64:" as in-memory image data rather
        /// than a file path.
        /// </summary>
        private static string ImgToBase64(byte[] image)
        {
            return "base64:" + System.Convert.ToBase64String(image);
        }

        /// <summary>
        /// This function creates a page in the MigraDoc Document object.
        /// </summary>
        /// <param name="document">The generated MigraDoc document object this is appended to.</param>
        /// <param name="config">The SOO configuration associated with this section.</param>
        private void CreateSOOPage(Document document, SOO2Configuration config)
        {
            // Configurations that are null or have no assigned rooms are skipped, so no empty page
            // is added for them.
            if (config == null || sooMgr.GetAssignedRooms(config).Count <= 0)
                return;

            //Create each project page
            Section section = document.AddSection();
            // The default page setup is cloned so the letter-size changes below affect only this
            // section and not the document default.
            section.PageSetup = document.DefaultPageSetup.Clone();
            section.PageSetup.Orientation = Orientation.Portrait;
            section.PageSetup.PageWidth = "8.5in";
            section.PageSetup.PageHeight = "11in";
            section.PageSetup.BottomMargin = ".5in";
            section.PageSetup.LeftMargin = ".5in";
            section.PageSetup.RightMargin = ".5in";
            section.PageSetup.TopMargin = ".55in";

            Table configTable = section.AddTable();
            configTable.Style = "Table" + styleID;
            configTable.Borders.Visible = false;
            // The three columns add up to 7.5in, which exactly fills the 8.5in page after two
            // 0.5in side margins.
            configTable.AddColumn("1in").Format.Alignment = ParagraphAlignment.Left;
            configTable.AddColumn("6in").Format.Alignment = ParagraphAlignment.Center;
            configTable.AddColumn(".5in").Format.Alignment = ParagraphAlignment.Right;
            // The header uses a single row: label on the left, caption in the centre and swatch on
            // the right.
            Row r = configTable.AddRow();

            string tag = config.label;
            // With no label, the left cell stays empty and the row layout is unchanged.
            if (!string.IsNullOrEmpty(tag))
                r.Cells[0].AddParagraph(tag).Style = "Heading2" + styleID;

            r.Cells[1].AddParagraph("Sequence of Operations Assignments");

            // The swatch needs both a "color" key in the configuration and a cell value of type
            // SOOColor; otherwise the header has no image and no border.
            if (config.Values.ContainsKey("color"))
            {
                SOO2Column col = Project.Project.Instance.SOO2Manager.GetColumn("color");
                object o = config.GetCellValue(col);
                if (o != null && o is SOO2DataManager.SOOColor)
                {
                    SOO2DataManager.SOOColor ssoColor = (SOO2DataManager.SOOColor)o;
                    Bitmap bit = IXRARIX.Common.ImageHelper.ColorFilledImage(32, ssoColor.Color);
                    var converter = new ImageConverter();
                    // ImageConverter encodes the bitmap into a byte array so it can be embedded
                    // through the base64 source.
                    byte[] buffer = (byte[])converter.ConvertTo(bit, typeof(byte[]));
                    var image = r.Cells[2].AddImage(ImgToBase64(buffer));
                    // Borders.Visible was turned off above, so this coloured bottom rule is the
                    // header's only visible border.
                    configTable.Borders.Bottom.Color = new Color(ssoColor.Color.R, ssoColor.Color.G, ssoColor.Color.B);
                    configTable.Borders.Bottom.Visible = true;
                }
            }

            //Title
            Paragraph par = section.AddParagraph();
            par.Style = "Heading1" + styleID;
            // The page title is the configuration's display text, separate from the label shown in
            // the header.
            par.AddText(config.displayText);

            //Description
            section.AddParagraph("Sequence Of Operations").Style = "Heading2" + styleID;
            section.AddParagraph(Project.Project.Instance.SOO2Manager.GetNarrative(config));

            //Notes
            if (config.GetNoteRefs().Count() > 0)
            {
                // The Notes caption is written whenever references exist, even if every lookup
                // below turns out empty.
                section.AddParagraph("Notes:");
                foreach (String noteLabel in config.GetNoteRefs())
                {
                    String note = Project.Project.Instance.SOO2Manager.GetNote(noteLabel);
                    // Note labels that resolve to null or empty text are skipped silently.
                    if(!string.IsNullOrEmpty(note))
                        section.AddParagraph(note);
                }
            }

            //Rooms
            section.AddParagraph("Assigned Rooms").Style = "Heading2" + styleID;
            // The two columns total 6.5in, narrower than the header's 7.5in.
            Table table = section.AddTable();
            table.Style = "Table" + styleID;
            table.Borders.Visible = false;
            table.AddColumn("1in").Format.Alignment = ParagraphAlignment.Left;
            table.AddColumn("5.5in").Format.Alignment = ParagraphAlignment.Left;

            // Each key/value pair becomes one row: the designer data and the rooms assigned to it.
            foreach (System.Collections.Generic.KeyValuePair<BaseDesigner.Project.BaseDesignerData, List<BaseDesigner.Drawing.Room>> kvp in sooMgr.GetAssignedRoomsAndDesigners(config))
            {
                Row row = table.AddRow();

                StringBuilder roomBuilder = new StringBuilder();
                // Rooms are ordered by label using CompoundStringCompare rather than the default
                // string order.
                foreach (BaseDesigner.Drawing.Room room in kvp.Value.OrderBy(x => x.Label, new CompoundStringCompare()))
                {
                    // A separator is added before every label except the first, so labels A, B and
                    // C give "A, B, C".
                    if (roomBuilder.Length > 0)
                        roomBuilder.Append(", ");
                    roomBuilder.Append(room.Label);
                }

                // The designer's name goes in the left cell and the joined room list in the right.
                row.Cells[0].AddParagraph(kvp.Key.Name);
                row.Cells[1].AddParagraph(roomBuilder.ToString());
            }
        }
    }
}
