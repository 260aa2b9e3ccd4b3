using System.Collections.Generic;
using System.IO;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace IXRARIX.SubmittalGenerator
{
	/// <summary>
	/// The table of contents: a blank page is kept for it while the package is merged, and once
	/// every section has its start page, CreateTOC writes the section names and page numbers on it.
	/// </summary>
	public class TableOfContentsDoc : BaseSubmittalSection
	{
		public TableOfContentsDoc(string name, bool included) : base(name, included)
		{
		}

		private TableOfContentsDoc() { }

		/// <summary>
		/// Writes the blank page that holds the place of the contents in the merged file.
		/// </summary>
		public override void GetPDF()
		{
			_pdfFilePath = new List<string>();
			string path = Path.Combine(Project.Project.Instance.Properties.ProjectTempPath, Name + Path.GetRandomFileName() + ".pdf");
			using (var doc = new PdfDocument())
			{
				doc.AddPage().Size = PageSize.Letter;
				doc.Save(path);
			}
			_pdfFilePath.Add(path);
		}

		/// <summary>
		/// Lists every included, complete section after the contents page with its start page;
		/// pages inside a package are indented under it.
		/// </summary>
		public static void CreateTOC(PdfDocument output, List<BaseSubmittalSection> sections)
		{
			var entries = new List<KeyValuePair<BaseSubmittalSection, int>>();
			TableOfContentsDoc toc = null;
			Collect(sections, 0, entries, ref toc);
			if (toc == null || toc.StartPageNumber < 1 || toc.StartPageNumber > output.PageCount)
				return;

			PdfPage page = output.Pages[toc.StartPageNumber - 1];
			var titleFont = new XFont("Tahoma", 20, XFontStyle.Bold);
			var font = new XFont("Tahoma", 11);
			double margin = XUnit.FromInch(1);
			double width = page.Width - 2 * margin;
			double y = margin;
			using (XGraphics g = XGraphics.FromPdfPage(page))
			{
				g.DrawString(toc.Name, titleFont, XBrushes.Black, new XRect(margin, y, width, 30), XStringFormats.TopLeft);
				y += 50;
				// Lines shrink when there are more entries than fit at the normal spacing.
				double line = System.Math.Min(18, (page.Height - margin - y) / System.Math.Max(1, entries.Count));
				foreach (var entry in entries)
				{
					double indent = entry.Value * 20;
					var rect = new XRect(margin + indent, y, width - indent, line);
					g.DrawString(entry.Key.Name, font, XBrushes.Black, rect, XStringFormats.CenterLeft);
					g.DrawString(entry.Key.StartPageNumber.ToString(), font, XBrushes.Black, rect, XStringFormats.CenterRight);
					y += line;
				}
			}
		}

		private static void Collect(IList<BaseSubmittalSection> sections, int depth, List<KeyValuePair<BaseSubmittalSection, int>> entries, ref TableOfContentsDoc toc)
		{
			foreach (var section in sections)
			{
				if (!section.Included || !section.isComplete())
					continue;
				if (section is TableOfContentsDoc)
				{
					if (toc == null) toc = (TableOfContentsDoc)section;
					continue;
				}
				entries.Add(new KeyValuePair<BaseSubmittalSection, int>(section, depth));
				if (section.Pages != null)
					Collect(section.Pages, depth + 1, entries, ref toc);
			}
		}
	}
}
