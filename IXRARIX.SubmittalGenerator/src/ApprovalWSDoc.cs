/*
 * Builds a one-page, letter-size approval worksheet as a MigraDoc document. DefineStyles registers
 * a base style keyed by styleID and named paragraph styles that inherit from it. CreatePage adds a
 * single section that refers to those styles by name, so the two methods must agree on every style
 * name. The page holds an optional logo header, a title, a date, the project's job name and
 * location, a red instruction note, three bracketed checkbox lines, an asterisked disclaimer and
 * four signature lines.
 */
using IXRARIX.Project;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using System.IO;

namespace IXRARIX.SubmittalGenerator
{
	public class ApprovalWSDoc : BaseRenderedPDF
	{
		public ApprovalWSDoc( string name, bool included) : base(name, included)
		{
		}

		private ApprovalWSDoc() { }

		internal override void DefineStyles(Document document)
		{
            // The base style inherits from "Normal" and sets the font. Every style below is
            // derived from styleID, so the font carries through to all of them unless a style
            // overrides it.
            document.Styles.AddStyle(styleID, "Normal").Font.Name = FontName;

			// These style names have no styleID suffix, so CreatePage can use the literal strings
			// "Title", "Date", "Heading2", "CheckBox", "RedNote" and "Signature".
			Style titleStyle = document.Styles.AddStyle("Title", styleID);
			titleStyle.Font.Size = 24;
			titleStyle.Font.Bold = true;
			titleStyle.Font.Color = Colors.Black;
			titleStyle.ParagraphFormat.SpaceAfter = Unit.FromInch(0.5);
			titleStyle.ParagraphFormat.SpaceBefore = Unit.FromInch(0.5);
			titleStyle.ParagraphFormat.Alignment = ParagraphAlignment.Center;

			Style heading1Style = document.Styles.AddStyle("Heading1", styleID);
			heading1Style.Font.Size = 22;
			heading1Style.Font.Bold = true;
			heading1Style.Font.Color = Colors.Black;
			heading1Style.ParagraphFormat.SpaceAfter = Unit.FromInch(0.75);
			heading1Style.ParagraphFormat.Alignment = ParagraphAlignment.Center;

			Style dateStyle = document.Styles.AddStyle("Date", styleID);
			dateStyle.Font.Size = 8;
			dateStyle.Font.Color = Colors.Black;
			dateStyle.ParagraphFormat.SpaceBefore = 4;
			dateStyle.ParagraphFormat.SpaceAfter = 4;
			dateStyle.ParagraphFormat.Alignment = ParagraphAlignment.Right;

			Style heading2Style = document.Styles.AddStyle("Heading2", styleID);
			heading2Style.Font.Size = 14;
			heading2Style.Font.Bold = true;
			heading2Style.Font.Color = Colors.Black;
			heading2Style.ParagraphFormat.PageBreakBefore = false;
			heading2Style.ParagraphFormat.SpaceBefore = 8;
			heading2Style.ParagraphFormat.SpaceAfter = 8;
			heading2Style.ParagraphFormat.Alignment = ParagraphAlignment.Left;

			Style checkBoxStyle = document.Styles.AddStyle("CheckBox", styleID);
			checkBoxStyle.Font.Size = 14;
			checkBoxStyle.Font.Bold = true;
			checkBoxStyle.Font.Color = Colors.Black;
			checkBoxStyle.ParagraphFormat.PageBreakBefore = false;
			checkBoxStyle.ParagraphFormat.SpaceBefore = 18;
			checkBoxStyle.ParagraphFormat.SpaceAfter = 18;
			checkBoxStyle.ParagraphFormat.Alignment = ParagraphAlignment.Left;
			// Sets a right-aligned tab stop 1 inch from the left indent, with a blank leader.
			checkBoxStyle.ParagraphFormat.AddTabStop(Unit.FromInch(1), TabAlignment.Right, TabLeader.Spaces);

			Style noteStyle = document.Styles.AddStyle("RedNote", styleID);
			noteStyle.Font.Size = 9;
			noteStyle.Font.Bold = true;
			noteStyle.Font.Color = Colors.Red;
			noteStyle.ParagraphFormat.PageBreakBefore = false;
			noteStyle.ParagraphFormat.SpaceBefore = Unit.FromInch(0.5);
			noteStyle.ParagraphFormat.SpaceAfter = Unit.FromInch(0.5);
			noteStyle.ParagraphFormat.Alignment = ParagraphAlignment.Justify;

			Style signatureStyle = document.Styles.AddStyle("Signature", styleID);
			signatureStyle.Font.Size = 12;
			signatureStyle.Font.Bold = true;
			signatureStyle.Font.Color = Colors.Black;
			signatureStyle.ParagraphFormat.PageBreakBefore = false;
			signatureStyle.ParagraphFormat.SpaceBefore = 12;
			signatureStyle.ParagraphFormat.SpaceAfter = 24;
			signatureStyle.ParagraphFormat.Alignment = ParagraphAlignment.Left;
			// Each signature label ends in "\t", so this tab draws a heavy rule from the label to
			// a right stop at 6 inches. That stop fits inside the 7.5-inch text width (8.5 inches
			// minus two 0.5-inch margins).
			signatureStyle.ParagraphFormat.AddTabStop(Unit.FromInch(6), TabAlignment.Right, TabLeader.Heavy);
		}
		internal override void CreatePage(Document document)
		{
			Section section = document.AddSection();
			// The default page setup is cloned before it is changed, so the margins set below
			// apply only to this section and not to document.DefaultPageSetup.
			section.PageSetup = document.DefaultPageSetup.Clone();

			section.PageSetup.Orientation = Orientation.Portrait;
			section.PageSetup.TopMargin = Unit.FromInch(0.5);
			section.PageSetup.BottomMargin = Unit.FromInch(0.5);
			section.PageSetup.LeftMargin = Unit.FromInch(0.5);
			section.PageSetup.RightMargin = Unit.FromInch(0.5);
			// An 8.5 x 11 inch page with 0.5-inch margins on all sides leaves a 7.5 x 10 inch
			// body.
			section.PageSetup.PageWidth = Unit.FromInch(8.5);
			section.PageSetup.PageHeight = Unit.FromInch(11.0);

			//Make certain the logo file still exists before adding it to the header
			if (File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
			{
				// The logo is placed in the primary header at 0.33 inch tall. The aspect ratio is
				// locked, so the width follows from the image's proportions. TopBottom wrap stops
				// body text from flowing beside the logo.
				Image image = section.Headers.Primary.AddImage(Project.Project.Instance.Properties.ProjectLogoPath);
				image.Height = Unit.FromInch(0.33);
				image.LockAspectRatio = true;
				image.RelativeVertical = RelativeVertical.Line;
				image.RelativeHorizontal = RelativeHorizontal.Margin;
				image.Top = ShapePosition.Top;
				image.Left = ShapePosition.Left;
				image.WrapFormat.Style = WrapStyle.TopBottom;
			}

			Paragraph paragraph = section.AddParagraph();
			paragraph.Style = "Title";
			paragraph.AddText("Approval Worksheet");

            paragraph = section.AddParagraph();
            paragraph.Style = "Date";

            // The date of the project's current revision is preferred. When the history has no
            // current revision, the date falls back to the inherited Date property.
            RevisionHistory.RevisionItem revisionItem = Project.Project.Instance.History.GetCurrentRevisionItem();
            if (revisionItem != null)
            {
                paragraph.AddText(revisionItem.Date.ToShortDateString());
            }   
            else
            {
                paragraph.AddText(Date.ToShortDateString());
            }

			paragraph = section.AddParagraph();
			paragraph.Style = "Heading2";
			paragraph.AddText("Job Name: " + Project.Project.Instance.Properties.Title);

			paragraph = section.AddParagraph();
			paragraph.Style = "Heading2";
			paragraph.AddText("Location: " + Project.Project.Instance.Properties.FullAddress);

			paragraph = section.AddParagraph();
			paragraph.Style = "RedNote";
			// The instruction note states the default outcome when no box is ticked.
			paragraph.AddText("Please check the appropriate box below. If no selection is made, submittal is accepted \"Approved as Submitted\".");

			paragraph = section.AddParagraph();
			paragraph.Style = "CheckBox";
			// Each checkbox is drawn as literal bracket text, not as a form field. The trailing
			// asterisk points to the disclaimer note that follows the three options.
			paragraph.AddFormattedText("[  ]     Waiver of Submittal*");

			paragraph = section.AddParagraph();
			paragraph.Style = "CheckBox";
			paragraph.AddFormattedText("[  ]     Approved with Corrections Noted*");

			paragraph = section.AddParagraph();
			paragraph.Style = "CheckBox";
			paragraph.AddFormattedText("[  ]     Approved as Submitted*");

			paragraph = section.AddParagraph();
			paragraph.Style = "RedNote";
			paragraph.AddText("*Northgate Lighting will manufacture the lighting control system to the specifications detailed in the attached sheets.  Northgate Lighting is not responsible for any changes, errors or omissions of any kind that occur after submittal design, unless noted by correction to the data attached, signed and dated. Northgate Lighting is not responsible for the Contractor's compliance with the Contract Documents.  Any material, parts, labor, software, training or any other requirements not detailed in this approved submittal shall be the sole responsibility of the contractor.");

			// There are four signature lines, each using the "Signature" style's tab so the rule
			// is drawn after the label.
			paragraph = section.AddParagraph();
			paragraph.Style = "Signature";
			paragraph.AddText("Signature:\t");

			paragraph = section.AddParagraph();
			paragraph.Style = "Signature";
			paragraph.AddText("Date:\t");

			paragraph = section.AddParagraph();
			paragraph.Style = "Signature";
			paragraph.AddText("Printed Name:\t");

			paragraph = section.AddParagraph();
			paragraph.Style = "Signature";
			paragraph.AddText("Company:\t");
		}
    }
}
