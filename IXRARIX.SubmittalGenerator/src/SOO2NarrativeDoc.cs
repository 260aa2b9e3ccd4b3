/*
 * Renders the SOO2 narrative as a PDF: a heading block with the project name and address, followed
 * by a borderless single-column table with one row per configuration from the project's SOO2
 * manager. Each row holds an underlined title paragraph and the narrative text the manager
 * produces for that configuration. The manager's columnLabelVisible flag decides both the sort key
 * and whether titles carry a label prefix.
 */
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace IXRARIX.SubmittalGenerator
{
    public class SOO2NarrativeDoc : BaseRenderedPDF
    {
        public SOO2NarrativeDoc(string name, bool include) : base(name, include)
        {
        }

        private SOO2NarrativeDoc()
        {
        }

        /// <summary>
        /// Returns null when there is no current project, so isComplete and CreatePage can test for
        /// a manager without dereferencing a null instance.
        /// </summary>
        private SOO2DataManager sooMgr
        {
            get
            {
                if (Project.Project.Instance != null)
                {
                    return Project.Project.Instance.SOO2Manager;
                }

                return null;
            }
        }

        /// <summary>
        /// The document counts as complete only when a current project with a non-null SOO2 manager
        /// is available.
        /// </summary>
        public override bool isComplete()
        {
            if (sooMgr != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same style scheme as PortSchedule: a base style named styleID derived from
        /// Normal, variants named with the styleID suffix, and Date without it.
        /// </summary>
        internal override void DefineStyles(Document document)
        {
            // Get the predefined style Normal.
            Style style = document.Styles.AddStyle(styleID, StyleNames.Normal);
            // Because all styles are derived from Normal, the next line changes the 
            // font of the whole document. Or, more exactly, it changes the font of
            // all styles and paragraphs that do not redefine the font.
            style.Font.Name = FontName;

            // The table style is 12 pt with a tenth of an inch above and below each paragraph,
            // which spaces the title and narrative paragraphs inside each row.
            Style style5 = document.Styles.AddStyle("Table" + styleID, styleID);
            style5.Font.Name = FontName;
            style5.Font.Size = 12;
            style5.ParagraphFormat.SpaceBefore = ".1in";
            style5.ParagraphFormat.SpaceAfter = ".1in";

            Style myStyle = document.Styles.AddStyle("Reference" + styleID, styleID);
            myStyle.ParagraphFormat.SpaceBefore = ".2in";
            myStyle.ParagraphFormat.SpaceAfter = ".2in";

            myStyle.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

            // Heading1 to Heading9 are predefined styles with an outline level. An outline level
            // other than OutlineLevel.BodyText automatically creates the outline (or bookmarks) 
            // in PDF.

            Style style2 = document.Styles.AddStyle("Heading1" + styleID, styleID);
            style2.Font.Name = FontName;
            style2.Font.Size = 16;
            style2.Font.Bold = true;
            style2.Font.Color = Colors.Black;
            style2.ParagraphFormat.SpaceAfter = 6;
            style2.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style myStyleRed = document.Styles.AddStyle("HeadingRed" + styleID, styleID);
            myStyleRed.Font.Name = FontName;
            myStyleRed.Font.Size = 14;
            myStyleRed.Font.Bold = true;
            myStyleRed.Font.Color = Colors.Red;
            myStyleRed.ParagraphFormat.SpaceAfter = 6;
            myStyleRed.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style style3 = document.Styles.AddStyle("Heading2" + styleID, styleID);
            style3.Font.Size = 12;
            style3.Font.Bold = true;
            style3.ParagraphFormat.PageBreakBefore = false;
            style3.ParagraphFormat.SpaceBefore = 6;
            style3.ParagraphFormat.SpaceAfter = 6;

            // Date has no styleID suffix and is referenced by that bare name in CreatePage.
            Style style4 = document.Styles.AddStyle("Date", styleID);
            style4.Font.Size = 8;
            style4.Font.Color = Colors.Black;
            style4.ParagraphFormat.SpaceBefore = 4;
            style4.ParagraphFormat.SpaceAfter = 4;
            style4.ParagraphFormat.Alignment = ParagraphAlignment.Right;
        }

        /// <summary>
        /// Builds one section holding the heading block and a single table of narratives. The
        /// header lines read Project.Project.Instance directly, so a current project is required
        /// even though only the table part checks sooMgr.
        /// </summary>
        internal override void CreatePage(Document document)
        {
            Section section = document.AddSection();
            // Cloned so the page changes below apply to this section only and leave the document
            // default unchanged.
            section.PageSetup = document.DefaultPageSetup.Clone();

            section.PageSetup.Orientation = Orientation.Portrait;
            section.PageSetup.PageWidth = "8.5in";
            section.PageSetup.PageHeight = "11in";
            section.PageSetup.BottomMargin = ".5in";
            section.PageSetup.LeftMargin = ".5in";
            section.PageSetup.RightMargin = ".5in";
            section.PageSetup.TopMargin = "1in";

            if (System.IO.File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
            {
                MigraDocCore.DocumentObjectModel.Shapes.Image logo = section.Headers.Primary.AddImage(Project.Project.Instance.Properties.ProjectLogoPath);
                logo.Height = ".33in";
                logo.LockAspectRatio = true;
                logo.RelativeVertical = RelativeVertical.Line;
                logo.RelativeHorizontal = RelativeHorizontal.Margin;
                logo.Top = ShapePosition.Top;
                logo.Left = ShapePosition.Left;
                logo.WrapFormat.Style = WrapStyle.TopBottom;
            }

            Paragraph paragraph = section.AddParagraph();
            paragraph.Style = "Heading1" + styleID;
            paragraph.AddText(Name);

            Paragraph paragraph44 = section.AddParagraph();
            paragraph44.Style = "Date";
            paragraph44.AddText(DateString);

            Paragraph paragraph2 = section.AddParagraph();
            paragraph2.Style = "Heading2" + styleID;
            paragraph2.AddText($"Project Name: {Project.Project.Instance.Properties.Title}");

            Paragraph paragraph3 = section.AddParagraph();
            paragraph3.Style = "Heading2" + styleID;
            paragraph3.AddText(string.Format("Location: {0}", Project.Project.Instance.Properties.FullAddress));


            // One 7.5in column fills the width left between the half-inch side margins of an 8.5in
            // page. Borders are hidden, so the table only lays out the text.
            Table table2 = section.AddTable();
            table2.Style = "Table" + styleID;
            table2.Borders.Visible = false;
            Column column5 = table2.AddColumn("7.5in");
            column5.Format.Alignment = ParagraphAlignment.Left;

            if (sooMgr != null)
            {
                List<SOO2Configuration> configs = null;

                // When labels are shown, configurations are sorted by label, otherwise by display
                // text. The two calls also pass different boolean flags to
                // sortCollectionByProperty.
                if (Project.Project.Instance.SOO2Manager.columnLabelVisible == true)
                {
                    configs = Common.StringHelper.sortCollectionByProperty(
                        Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "label", false, true);
                }
                else
                {
                    configs = Common.StringHelper.sortCollectionByProperty(
                        Project.Project.Instance.SOO2Manager.GetAllConfigurations(), "displayText", false, false);
                }


                foreach (SOO2Configuration config in configs)
                {
                    Row row5 = table2.AddRow();
                    // Title example: label "A" with display text "Startup" gives "A. Startup" when
                    // labels are visible, otherwise just "Startup". The width 750 is the 7.5in
                    // column in hundredths of an inch.
                    string colText = GetWrappedText((Project.Project.Instance.SOO2Manager.columnLabelVisible == true ? config.label + ". " : "") + config.displayText, 750,
                        10, 10, FontName, 12, FontStyle.Regular, true, true);
                    Paragraph para = row5.Cells[0].AddParagraph(colText);
                    row5.Cells[0].Format.Alignment = ParagraphAlignment.Left;
                    // Only the title paragraph is underlined; the narrative below is added as a
                    // second paragraph in the same cell.
                    para.Format.Font.Underline = Underline.Single;

                    colText = GetWrappedText(sooMgr.GetNarrative(config), 750, 10, 10, FontName, 12, FontStyle.Regular, true, true);
                    para = row5.Cells[0].AddParagraph(colText);
                }
            }
        }
    }
}
