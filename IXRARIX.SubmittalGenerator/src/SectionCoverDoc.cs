/*
 * Renders a one-page section divider: a letter-size portrait page with an optional project logo in
 * the header and the cover text as a large, bold, centered heading. DefineStyles registers the
 * styles that CreatePage refers to by name, so it must run first on the same Document.
 */
using System;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using MigraDocCore.DocumentObjectModel.Shapes;
using IXRARIX.Project;
using System.IO;

namespace IXRARIX.SubmittalGenerator
{
    public class SectionCoverDoc : BaseRenderedPDF
    {
        public SectionCoverDoc(string label, bool included, string coverText) : base(label,included)
        {
            CoverBody = coverText;
        }

        /// <summary>
        /// This is the only parameterless constructor, for creating an instance without arguments,
        /// such as when it is rebuilt from serialized data.
        /// </summary>
        private SectionCoverDoc() { }

        private string CoverBody { get; set; }

        /// <summary>
        /// Complete only when there is cover text: null or "" returns false.
        /// </summary>
        public override bool isComplete()
        {
            if (!String.IsNullOrEmpty(CoverBody))
                return true;
            return false;
        }
        /// <summary>
        /// Fixed at one, matching the single section that CreatePage adds.
        /// </summary>
        public override int PageCount()
        {
            return 1;
        }

        internal override void DefineStyles(Document document)
        {
            // Style names include styleID so that several rendered documents can share one
            // Document. With styleID "S1", this defines "S1" based on Normal and "Heading1S1"
            // based on "S1".
            document.Styles.AddStyle(styleID, "Normal").Font.Name = FontName;

            Style style = document.Styles.AddStyle("Heading1" + styleID, styleID);
            style.Font.Name = FontName;
            style.Font.Size = 48;
            style.Font.Bold = true;
            style.Font.Color = MigraDocCore.DocumentObjectModel.Colors.Black;
            style.ParagraphFormat.SpaceBefore = "2in";
            style.ParagraphFormat.SpaceAfter = 6;
            style.ParagraphFormat.Alignment = ParagraphAlignment.Center;
        }

        internal override void CreatePage(Document document)
        {
            Section section = document.AddSection();
            // The setup is cloned so the changes below apply to this section only and leave the
            // document's default setup unchanged.
            section.PageSetup = document.DefaultPageSetup.Clone();
            section.PageSetup.Orientation = Orientation.Portrait;
            section.PageSetup.TopMargin = ".5in";
            section.PageSetup.BottomMargin = ".5in";
            section.PageSetup.LeftMargin = ".5in";
            section.PageSetup.RightMargin = ".5in";
            section.PageSetup.PageWidth = "8.5in";
            section.PageSetup.PageHeight = "11in";

            // The logo is optional: if the path points to a missing file, it is skipped and the
            // page shows only the heading.
            if (File.Exists(IXRARIX.Project.Project.Instance.Properties.ProjectLogoPath))
            {
                Image image = section.Headers.Primary.AddImage(IXRARIX.Project.Project.Instance.Properties.ProjectLogoPath);
                image.Height = ".33in";
                // Only the height is set, and locking the aspect ratio lets the width follow the
                // image's proportions.
                image.LockAspectRatio = true;
                image.RelativeVertical = RelativeVertical.Line;
                image.RelativeHorizontal = RelativeHorizontal.Margin;
                image.Top = ShapePosition.Top;
                image.Left = ShapePosition.Left;
                image.WrapFormat.Style = WrapStyle.TopBottom;
            }

            Paragraph paragraph = section.AddParagraph();
            paragraph.Style = "Heading1" + styleID;
            paragraph.AddText(CoverBody);
        }



    }
}
