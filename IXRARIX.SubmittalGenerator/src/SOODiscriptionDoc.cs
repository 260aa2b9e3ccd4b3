/*
 * Renders the project's sequence-of-operations configuration notes as a MigraDoc page and can save
 * that page as a PDF in the project submittal folder. isComplete is true only when the project's
 * SOO manager returns a non-empty configuration array. DefineStyles registers styles suffixed with
 * styleID, plus an unsuffixed "Date" style. CreatePage uses them for a logo header, a title, a
 * date, project details and a two-column table of configuration names and notes. CreatePDFDoc
 * builds the document through the inherited CreatePDF, saves it under an unused filename and
 * returns a PDFDoc pointing at the file.
 */
using System.IO;
using IXRARIX.Project;
using IXRARIX.BaseDesigner;

using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.Rendering;
using MigraDocCore.DocumentObjectModel.IO;

namespace IXRARIX.SubmittalGenerator
{
	public class SOODiscriptionDoc : BaseRenderedPDF
	{
		public SOODiscriptionDoc(string name, bool include) : base(name, include)
		{
			
		}

		private SOODiscriptionDoc() { }

		/// <summary>
		/// Yields null when there is no current project instance, so isComplete returns false
		/// instead of throwing.
		/// </summary>
		SOODataManager sooMgr { get { return Project.Project.Instance != null ? Project.Project.Instance.SOOManager : null; } }

		public override bool isComplete()
		{
			// Returns true only for a non-null array with at least one configuration; null and
			// empty both count as incomplete.
			if (sooMgr != null && sooMgr.GetConfigurationWithDescriptions() != null && sooMgr.GetConfigurationWithDescriptions().Length > 0)
				return true;
			else return false;
		}
		internal override void DefineStyles(Document document)
		{
			//Style
			document.Styles.AddStyle(styleID, "Normal").Font.Name = FontName;

			// Names get styleID appended, so CreatePage must build each name with the same suffix.
			// "Date" is the one style registered without it.
			Style tableStyle = document.Styles.AddStyle("Table" + styleID, styleID);
			tableStyle.Font.Name = FontName;
			tableStyle.Font.Size = 12;
			tableStyle.ParagraphFormat.SpaceBefore = Unit.FromInch(0.1);
			tableStyle.ParagraphFormat.SpaceAfter = Unit.FromInch(0.1);

			Style referenceStyle = document.Styles.AddStyle("Reference" + styleID, styleID);
			referenceStyle.ParagraphFormat.SpaceBefore = Unit.FromInch(0.2);
			referenceStyle.ParagraphFormat.SpaceAfter = Unit.FromInch(0.2);
			// Adds a right-aligned tab stop at 16 cm to the reference style.
			referenceStyle.ParagraphFormat.TabStops.AddTabStop("16cm", TabAlignment.Right);

			Style heading1Style = document.Styles.AddStyle("Heading1" + styleID, styleID);
			heading1Style.Font.Name = FontName;
			heading1Style.Font.Size = 16;
			heading1Style.Font.Bold = true;
			heading1Style.Font.Color = Colors.Black;
			heading1Style.ParagraphFormat.SpaceAfter = 6;
			heading1Style.ParagraphFormat.Alignment = ParagraphAlignment.Center;

			Style heading1RedStyle = document.Styles.AddStyle("HeadingRed" + styleID, styleID);
			heading1RedStyle.Font.Name = FontName;
			heading1RedStyle.Font.Size = 14;
			heading1RedStyle.Font.Bold = true;
			heading1RedStyle.Font.Color = Colors.Red;
			heading1RedStyle.ParagraphFormat.SpaceAfter = 6;
			heading1RedStyle.ParagraphFormat.Alignment = ParagraphAlignment.Center;

			Style heading2Style = document.Styles.AddStyle("Heading2" + styleID, styleID);
			heading2Style.Font.Size = 12;
			heading2Style.Font.Bold = true;
			heading2Style.ParagraphFormat.PageBreakBefore = false;
			heading2Style.ParagraphFormat.SpaceBefore = 6;
			heading2Style.ParagraphFormat.SpaceAfter = 6;

			Style dateStyle = document.Styles.AddStyle("Date", styleID);
			dateStyle.Font.Size = 8;
			dateStyle.Font.Color = Colors.Black;
			dateStyle.ParagraphFormat.SpaceBefore = 4;
			dateStyle.ParagraphFormat.SpaceAfter = 4;
			dateStyle.ParagraphFormat.Alignment = ParagraphAlignment.Right;
		}
		internal override void CreatePage(Document document)
		{
            Section pdfPage = document.AddSection();
			pdfPage.PageSetup = document.DefaultPageSetup.Clone();

			pdfPage.PageSetup.Orientation = Orientation.Portrait;
			pdfPage.PageSetup.PageWidth = Unit.FromInch(8.5);
			pdfPage.PageSetup.PageHeight = Unit.FromInch(11.0);
			pdfPage.PageSetup.BottomMargin = Unit.FromInch(0.5);
			pdfPage.PageSetup.LeftMargin = Unit.FromInch(0.5);
			pdfPage.PageSetup.RightMargin = Unit.FromInch(0.5);
			// The top margin is 1 inch, while the bottom, left and right margins are 0.5 inch on
			// the 8.5 x 11 inch page.
			pdfPage.PageSetup.TopMargin = Unit.FromInch(1.0);

			//Make certain the logo file still exists before adding it to the header
			if (File.Exists(Project.Project.Instance.Properties.ProjectLogoPath))
			{
				Image image = pdfPage.Headers.Primary.AddImage(Project.Project.Instance.Properties.ProjectLogoPath);
				image.Height = Unit.FromInch(0.33);
				image.LockAspectRatio = true;
				image.RelativeVertical = RelativeVertical.Line;
				image.RelativeHorizontal = RelativeHorizontal.Margin;
				image.Top = ShapePosition.Top;
				image.Left = ShapePosition.Left;
				image.WrapFormat.Style = WrapStyle.TopBottom;
			}

			Paragraph paragraph = pdfPage.AddParagraph();
			paragraph.Style = "Heading1" + styleID;
			paragraph.AddText(Name);

			paragraph = pdfPage.AddParagraph();
			paragraph.Style = "Date";
			paragraph.AddText(DateString);

			paragraph = pdfPage.AddParagraph();
			paragraph.Style = "Heading2" + styleID;
			paragraph.AddText(string.Format("Project Name: {0}", Project.Project.Instance.Properties.Title));

			paragraph = pdfPage.AddParagraph();
			paragraph.Style = "Heading2" + styleID;
			paragraph.AddText(string.Format("Location: {0}", Project.Project.Instance.Properties.FullAddress));

			Table table = pdfPage.AddTable();
			table.Style = "Table" + styleID;
			table.Borders.Visible = false;

			// The columns total 6.5 inches (1 + 5.5), which fits inside the 7.5-inch text width.
			// Borders are hidden, so only the text is shown.
			table.AddColumn(Unit.FromInch(1)).Format.Alignment = ParagraphAlignment.Left;
			table.AddColumn(Unit.FromInch(5.5)).Format.Alignment = ParagraphAlignment.Left;

			// Adds one row per configuration, with the name in the left cell and its notes in the
			// right. A null array leaves a table with columns but no rows.
			SOOSpaceConfiguration[] configs = Project.Project.Instance.SOOManager.GetConfigurationWithDescriptions();
			if (configs != null)
			{
				foreach (SOOSpaceConfiguration config in configs)
				{
					Row row = table.AddRow();
					row.Cells[0].AddParagraph(config.Name);
					row.Cells[0].Format.Alignment = ParagraphAlignment.Left;
					row.Cells[1].AddParagraph(config.Notes);
					row.Cells[1].Format.Alignment = ParagraphAlignment.Left;
				}
			}
		}

		public PDFDoc CreatePDFDoc()
		{
			Document doc = CreatePDF();
			if (doc == null) return null;

			// Searches for a free name: first "Old SOO Descriptions Doc.pdf", then "...Doc1.pdf",
			// "...Doc2.pdf" and so on. For example, if the base name and 1 already exist, 2 is
			// used.
			string filename = "Old SOO Descriptions Doc.pdf";

			int i = 1;
			while (File.Exists(Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, filename)))
			{
                filename = "Old SOO Descriptions Doc" + i.ToString() + ".pdf";
				i++;
			}

			// A missing submittal folder is created; if creation fails, no file is written and
			// null is returned.
			if (!Directory.Exists(Project.Project.Instance.Properties.ProjectSubmittalPath))
			{
				try
				{
					Directory.CreateDirectory(Project.Project.Instance.Properties.ProjectSubmittalPath);
				}
				catch
				{
					return null;
				}
			}

			try
			{
				// Renders the MigraDoc document to a PdfSharp document, saves it, then closes and
				// disposes it. Any exception in these steps returns null.
				PdfDocumentRenderer renderer = new PdfDocumentRenderer() { Document = doc };
				renderer.RenderDocument();
				renderer.PdfDocument.Save(Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, filename));
				renderer.PdfDocument.Close();
				renderer.PdfDocument.Dispose();
			}
			catch
			{
				return null;
			}
			
			// The full path is stored as Filepath with StandardPDF false. Path.Combine returns its
			// second argument unchanged when that argument is absolute, so resolving against
			// ProjectSubmittalPath gives back the same path.
			return new PDFDoc("Old Sequence of Operations Notes", true, Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, filename), false);
		}
	}
}
