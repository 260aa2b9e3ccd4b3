/*
 * Renders the submittal cover page as a MigraDoc document. DefineStyles registers a base style and
 * a set of named styles derived from it, and CreatePage adds one letter-size portrait section
 * whose paragraphs refer to those style names. The page stacks an optional project logo in the
 * header, a fixed two-line title, the current revision if any, then the project title, address,
 * number, optional PO and date. It ends with a QR code image when the project's last sync carries
 * an access token. All project data is read from the shared Project instance when the page is
 * built.
 */
using System;
using System.Drawing;
using System.IO;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Cloud;
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;

namespace IXRARIX.SubmittalGenerator
{
    public class MainCover : BaseRenderedPDF
    {
        public MainCover(string name, bool included) : base(name, included)
        {
        }

        private MainCover()
        {
        }

        /// <summary>
        /// Printed on the cover only when it is not null, empty or whitespace.
        /// </summary>
        public string PO { get; set; }

        internal override void DefineStyles(Document document)
        {
            // The base style styleID derives from Normal and carries FontName; every style added
            // below is based on it, so all of them inherit that font.
            MigraDocCore.DocumentObjectModel.Font font = document.Styles.AddStyle(styleID, "Normal").Font;
            font.Name = FontName;
            Style style1 = document.Styles.AddStyle("Title", styleID);
            style1.Font.Size = 36;
            style1.Font.Bold = true;
            style1.Font.Color = Colors.Black;
            // Title gets 1 in of space above and 0.5 in below.
            style1.ParagraphFormat.SpaceAfter = Unit.FromInch(0.5);
            style1.ParagraphFormat.SpaceBefore = Unit.FromInch(1.0);
            style1.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style style4 = document.Styles.AddStyle("Revision", styleID);
            style4.Font.Size = 24;
            style4.Font.Bold = true;
            style4.Font.Color = Colors.Black;
            style4.ParagraphFormat.SpaceAfter = Unit.FromInch(.5);
            style4.ParagraphFormat.SpaceBefore = Unit.FromInch(0.75);
            style4.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style style2 = document.Styles.AddStyle("Heading1", styleID);
            style2.Font.Size = 22;
            style2.Font.Bold = true;
            style2.Font.Color = Colors.Black;
            style2.ParagraphFormat.SpaceAfter = Unit.FromPoint(8.0);
            style2.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style style3 = document.Styles.AddStyle("Spacer", styleID);
            // Spacer carries no text settings; its 1 in space-after is used as a vertical gap
            // between the title block and project details.
            style3.ParagraphFormat.SpaceAfter = Unit.FromInch(1);

            Style style5 = document.Styles.AddStyle("Heading2", styleID);
            // An integer converts to a MigraDoc Unit in points, so this is 16 pt text with 12 pt
            // spacing.
            style5.Font.Size = (MigraDocCore.DocumentObjectModel.Unit)16;
            style5.Font.Bold = true;
            style5.Font.Color = Colors.Black;
            style5.ParagraphFormat.PageBreakBefore = false;
            style5.ParagraphFormat.SpaceBefore = (MigraDocCore.DocumentObjectModel.Unit)12;
            style5.ParagraphFormat.SpaceAfter = (MigraDocCore.DocumentObjectModel.Unit)12;
            style5.ParagraphFormat.Alignment = ParagraphAlignment.Center;

            Style style6 = document.Styles.AddStyle("Link", styleID);
            style6.Font.Size = (MigraDocCore.DocumentObjectModel.Unit)16;
            style6.Font.Bold = false;
            style6.Font.Color = Colors.Blue;
            style6.Font.Underline = Underline.Single;
            style6.ParagraphFormat.Alignment = ParagraphAlignment.Center;
        }

        internal override void CreatePage(Document document)
        {
            MigraDocCore.DocumentObjectModel.Section section = document.AddSection();
            // A cloned page setup means the margin and size changes below affect only this
            // section, not the document default.
            section.PageSetup = document.DefaultPageSetup.Clone();
            section.PageSetup.Orientation = Orientation.Portrait;
            section.PageSetup.TopMargin = Unit.FromInch(0.5);
            section.PageSetup.BottomMargin = Unit.FromInch(0.5);
            section.PageSetup.LeftMargin = Unit.FromInch(0.5);
            section.PageSetup.RightMargin = Unit.FromInch(0.5);
            section.PageSetup.PageWidth = Unit.FromInch(8.5);
            section.PageSetup.PageHeight = Unit.FromInch(11.0);

            // If the logo file is missing the header is simply left without an image.
            if (File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
            {
                MigraDocCore.DocumentObjectModel.Shapes.Image image = section.Headers.Primary.AddImage(Project.Project.Instance.Properties.ProjectLogoPath);
                image.Height = Unit.FromInch(1);
                image.LockAspectRatio = true;
                // Positioned against the line and margin, centered, with top-bottom wrapping so no
                // text flows beside the logo.
                image.RelativeVertical = RelativeVertical.Line;
                image.RelativeHorizontal = RelativeHorizontal.Margin;
                image.Top = ShapePosition.Top;
                image.Left = ShapePosition.Center;
                image.WrapFormat.Style = WrapStyle.TopBottom;
            }
            MigraDocCore.DocumentObjectModel.Paragraph paragraph1 = section.AddParagraph();
            paragraph1.Style = "Title";
            paragraph1.AddFormattedText("Lumenfield Systems" + Environment.NewLine + "Submittal Package");

            // The revision paragraph is omitted when the history has no current revision item.
            RevisionHistory.RevisionItem rev = Project.Project.Instance.History.GetCurrentRevisionItem();
            if (rev != null)
            {
                var revpara = section.AddParagraph();
                revpara.Style = "Revision";
                revpara.AddText($"Revision {rev.Rev}");
            }

            section.AddParagraph().Style = "Spacer";
            MigraDocCore.DocumentObjectModel.Paragraph paragraph2 = section.AddParagraph();
            paragraph2.Style = "Heading1";
            paragraph2.AddText(Project.Project.Instance.Properties.Title);
            MigraDocCore.DocumentObjectModel.Paragraph paragraph3 = section.AddParagraph();
            paragraph3.Style = "Heading2";
            paragraph3.AddText(Project.Project.Instance.Properties.FullAddress);
            MigraDocCore.DocumentObjectModel.Paragraph paragraph4 = section.AddParagraph();
            paragraph4.Style = "Heading2";
            paragraph4.AddText(string.Format("Project # {0}", (object)Project.Project.Instance.Properties.ProjectNumber));
            // A whitespace-only PO is treated as absent.
            if (!string.IsNullOrWhiteSpace(PO))
            {
                MigraDocCore.DocumentObjectModel.Paragraph purchNum = section.AddParagraph();
                purchNum.Style = "Heading2";
                purchNum.AddText($"PO # {PO}");
            }

            MigraDocCore.DocumentObjectModel.Paragraph paragraph5 = section.AddParagraph();
            paragraph5.Style = "Heading2";
            paragraph5.AddText(DateString);

            // A null LastSync or an empty token skips the whole QR block.
            if (!string.IsNullOrEmpty(Project.Project.Instance.LastSync?.AccessToken))
            {
                // The QR image is written to the project temp folder, and its path is recorded on
                // the project properties.
                string qrFile = SyncInfo.CreateQrCodeImageFile(Project.Project.Instance.Properties.ProjectTempPath, Project.Project.Instance.LastSync?.AccessToken);
                Project.Project.Instance.Properties.LANVATIAAccesQRIconPath = qrFile;
                var img = section.AddImage(qrFile);
                img.Left = ShapePosition.Center;
                // Only the width is set, 2 in, and the image is centered.
                img.Width = Unit.FromInch(2);

                section.AddParagraph().Style = "Link";
            }
        }
    }
}
