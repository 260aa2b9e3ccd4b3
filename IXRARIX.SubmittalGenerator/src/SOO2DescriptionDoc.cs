/*
 * Builds a portrait letter-size PDF of the notes held by the current project's SOO2 data manager,
 * with the project logo, title, date, name and address at the top. DefineStyles registers styles
 * whose names end in styleID, and CreatePage refers to them by the same built names, so the styles
 * must be defined before the page is built. Both methods read the shared Project.Project.Instance
 * singleton for the logo path, title, address and notes. Each note becomes one borderless
 * two-column table row, with the key on the left and the note text on the right, each wrapped
 * before it is added.
 */
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using System.Collections.Generic;
using System.Drawing;
using IO = System.IO;

namespace IXRARIX.SubmittalGenerator
{
    public class SOO2DescriptionDoc : BaseRenderedPDF
    {
        public SOO2DescriptionDoc(string name, bool include) : base(name, include) { }
        private SOO2DescriptionDoc()
        {
        }

        /// <summary>
        /// Returns null when no project instance is loaded, so callers can test this property
        /// rather than dereferencing Instance themselves.
        /// </summary>
        private SOO2DataManager sooMgr
        {
            get
            {
                if (Project.Project.Instance != null)
                    return Project.Project.Instance.SOO2Manager;
                return null;
            }
        }

        /// <summary>
        /// Reports readiness only by whether a project and its SOO2 manager are available; it does
        /// not check whether any notes exist.
        /// </summary>
        public override bool isComplete()
        {
            if (sooMgr != null)
                return true;
            return false;
        }

        internal override void DefineStyles(Document document)
        {
            document.Styles.AddStyle(styleID, "Normal").Font.Name = FontName;
            // Each style name is the prefix plus styleID, and CreatePage builds the same strings
            // ("Table" + styleID, "Heading1" + styleID and so on), so a rename here must be
            // matched there.
            Style stylePlist = document.Styles.AddStyle("Table" + styleID, styleID);
            stylePlist.Font.Name = FontName;
            stylePlist.Font.Size = Unit.FromPoint(12);
            stylePlist.ParagraphFormat.SpaceBefore = ".1in";
            stylePlist.ParagraphFormat.SpaceAfter = ".1in";

            Style styleRef = document.Styles.AddStyle("Reference" + styleID, styleID);
            styleRef.ParagraphFormat.SpaceBefore = ".2in";
            styleRef.ParagraphFormat.SpaceAfter = ".2in";
            // A right-aligned tab stop at 16cm lets text after a tab line up against the right
            // side of the page.
            styleRef.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

            Style style1 = document.Styles.AddStyle("Heading1" + styleID, styleID);
            style1.Font.Name = FontName;
            style1.Font.Size = 16;
            style1.Font.Bold = true;
            style1.Font.Color = Colors.Black;
            style1.ParagraphFormat.SpaceAfter = 6;
            style1.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style style1Red = document.Styles.AddStyle("HeadingRed" + styleID, styleID);
            style1Red.Font.Name = FontName;
            style1Red.Font.Size = 14;
            style1Red.Font.Bold = true;
            style1Red.Font.Color = Colors.Red;
            style1Red.ParagraphFormat.SpaceAfter = 6;
            style1Red.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style style2 = document.Styles.AddStyle("Heading2" + styleID, styleID);
            style2.Font.Size = 12;
            style2.Font.Bold = true;
            style2.ParagraphFormat.PageBreakBefore = false;
            style2.ParagraphFormat.SpaceBefore = 6;
            style2.ParagraphFormat.SpaceAfter = 6;

            // "Date" is the only style registered without the styleID suffix, and CreatePage looks
            // it up by that plain name.
            Style styleDate = document.Styles.AddStyle("Date", styleID);
            styleDate.Font.Size = 8;
            styleDate.Font.Color = Colors.Black;
            styleDate.ParagraphFormat.SpaceBefore = 4;
            styleDate.ParagraphFormat.SpaceAfter = 4;
            styleDate.ParagraphFormat.Alignment = ParagraphAlignment.Right;
        }
        internal override void CreatePage(Document document)
        {
            Section section = document.AddSection();
            // The default page setup is cloned so that the size and margin changes below apply to
            // this section only and leave the document default untouched.
            section.PageSetup = document.DefaultPageSetup.Clone();
            section.PageSetup.Orientation = Orientation.Portrait;
            section.PageSetup.PageWidth = Unit.FromInch(8.5);
            section.PageSetup.PageHeight = Unit.FromInch(11);
            section.PageSetup.BottomMargin = Unit.FromInch(.5);
            section.PageSetup.LeftMargin = Unit.FromInch(.5);
            section.PageSetup.RightMargin = Unit.FromInch(.5);
            // With half-inch side margins on an 8.5in page, the content width is 7.5in; the
            // table's 1in and 5.5in columns use 6.5in of it.
            section.PageSetup.TopMargin = Unit.FromInch(1);
            //Add header image

            if (IO.File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
            {
                // Reached only when the logo file exists on disk, so a project without a logo gets
                // an empty header.
                MigraDocCore.DocumentObjectModel.Shapes.Image image = section.Headers.Primary.AddImage(Project.Project.Instance.Properties.ProjectLogoPath);
                image.Height = Unit.FromInch(.33);
                // Only the height is fixed at .33in; locking the aspect ratio makes the width
                // follow the image's own proportions.
                image.LockAspectRatio = true;
                image.RelativeVertical = RelativeVertical.Line;
                image.RelativeHorizontal = RelativeHorizontal.Margin;
                image.Top = ShapePosition.Top;
                image.Left = ShapePosition.Left;
                // TopBottom wrapping keeps header text from flowing beside the logo.
                image.WrapFormat.Style = WrapStyle.TopBottom;
            }

            Paragraph paragraph = section.AddParagraph();
            paragraph.Style = "Heading1" + styleID;
            paragraph.AddText(Name);
            Paragraph paragraph3 = section.AddParagraph();
            paragraph3.Style = "Date";
            paragraph3.AddText(DateString);

            //Add Proj, Loc
            Paragraph paragraph2 = section.AddParagraph();
            paragraph2.Style = "Heading2" + styleID;
            paragraph2.AddText(string.Format("Project Name: {0}", Project.Project.Instance.Properties.Title));
            Paragraph paragraph4 = section.AddParagraph();
            paragraph4.Style = "Heading2" + styleID;
            paragraph4.AddText(string.Format("Location: {0}", Project.Project.Instance.Properties.FullAddress));

            //Add table
            Table table = section.AddTable();
            table.Style = "Table" + styleID;
            table.Borders.Visible = false;
            Column column = table.AddColumn(Unit.FromInch(1));
            column.Format.Alignment = ParagraphAlignment.Left;
            Column column2 = table.AddColumn(Unit.FromInch(5.5));
            column2.Format.Alignment = ParagraphAlignment.Left;
            // Without a manager, the table keeps its two columns but gets no rows.
            if (sooMgr != null)
            {
                int counter = 1;
                // Notes map each key to its text; rows follow the dictionary's enumeration order,
                // and a null result adds no rows.
                Dictionary<string, string> allNotes = Project.Project.Instance.SOO2Manager.GetAllNotes();
                if (allNotes != null)
                {
                    foreach (string key in allNotes.Keys)
                    {
                        Row row = table.AddRow();
                        // The key is wrapped at 100 and the text at 550, the same 100-per-inch
                        // ratio as the 1in and 5.5in column widths.
                        string strippedResult = GetWrappedText(key, 100, 10, 10, FontName, 12d, FontStyle.Regular, true, true);
                        row.Cells[0].AddParagraph(strippedResult);
                        row.Cells[0].Format.Alignment = ParagraphAlignment.Left;
                        strippedResult = GetWrappedText(allNotes[key], 550, 10, 10, FontName, 12d, FontStyle.Regular, true, true);
                        row.Cells[1].AddParagraph(strippedResult);
                        row.Cells[1].Format.Alignment = ParagraphAlignment.Left;

                        counter++;
                    }
                }
            }
        }
    }
}
