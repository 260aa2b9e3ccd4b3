/*
 * Wraps an existing PDF file as a submittal section. Filepath is resolved against the common
 * submittal folder when StandardPDF is true, or against the project submittal folder otherwise;
 * GetPDF, GetFullPath and FileExists each repeat that resolution. GetPDF sets _pdfFilePath to the
 * one resolved path, or to null when the file is missing, and GetPreview calls it before building
 * preview images. SetFile imports a chosen PDF into the project folder and switches the section to
 * project-relative storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Project;
using PdfSharpCore;
using System.IO;
using PdfSharpCore.Pdf.IO;
using IXRARIX.Common;

namespace IXRARIX.SubmittalGenerator
{
	public class PDFDoc : BaseSubmittalSection
	{
		public bool AllowDelete { get; set; } = true;
		public PDFDoc(string name, bool included, string filepath, bool standard = true) : base(name, included)
		{
			this.Filepath = filepath;
			this.StandardPDF = standard;
		}

		public PDFDoc(string name, bool included, string filepath, bool standard, bool allowDelete) : base(name, included)
		{
			this.Filepath = filepath;
			this.StandardPDF = standard;
			// AllowDelete takes the value of the allowDelete argument.
			this.AllowDelete = allowDelete;
		}

		private PDFDoc() { }

		public string Filepath { get; set; }
		public bool StandardPDF { get; set; }
		public override void GetPDF()
		{
			if (FileExists())
			{
				_pdfFilePath = new List<string>();
				_pdfFilePath.Add(Path.Combine(StandardPDF ? Project.Project.Instance.Properties.CommonSubmittalPath : Project.Project.Instance.Properties.ProjectSubmittalPath, Filepath));
			}
			else
			{
				_pdfFilePath = null;
			}
		}
		public override int PageCount()
		{
			string filepath = GetFullPath;
			// A missing or unreadable file yields -1, which is clamped here to 0. A blank Filepath
			// makes GetFullPath return null, and File.Exists(null) is false, so the result is also
			// 0.
			return Math.Max(0, PDFDoc.NumberOfPagesInPDF(filepath));
		}
		public static int NumberOfPagesInPDF(string filepath)
		{
            int PDFPageCount;

			if (File.Exists(filepath))
			{
				try
				{
					// InformationOnly mode reads the document's structure for the page count
					// without opening it for import or editing.
					PDFPageCount = PdfReader.Open(filepath, PdfDocumentOpenMode.InformationOnly).PageCount;
				}
				catch
				{
					PDFPageCount = -1;
				}
			}
			else return -1;

			return PDFPageCount;
		}

		public override bool isComplete()
		{
			return FileExists();
		}

		private string GetFullPath
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(Filepath))
				{
					if (StandardPDF)
						return Path.Combine(Project.Project.Instance.Properties.CommonSubmittalPath, Filepath);
					else
						return Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, Filepath);
				}
				else return null;
			}
		}

		public bool FileExists()
		{
			if (!string.IsNullOrWhiteSpace(Filepath))
			{
				if (StandardPDF && File.Exists(Path.Combine(Project.Project.Instance.Properties.CommonSubmittalPath, Filepath)))
					return true;
				else
				{
					if (!StandardPDF && File.Exists(Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, Filepath)))
						return true;
				}
			}
			return false;
		}

		public bool SetFile(string file)
		{
			if (File.Exists(file) && !string.IsNullOrWhiteSpace(Project.Project.Instance.Properties.ProjectSubmittalPath))
			{
				try
				{
					FileInfo fi = new FileInfo(file);

					// Polls up to 100 times, every 100 ms (about 10 seconds), while the file is
					// locked. After that the code proceeds anyway; if opening then throws, the
					// catch below returns false.
					for (int i = 0; FileIO.IsFileLocked(fi) && i < 100; i++)
					{
						System.Threading.Thread.Sleep(100);
					}

					PdfSharpCore.Pdf.PdfDocument sourcePDF = PdfReader.Open(file, PdfDocumentOpenMode.Import);
					PdfSharpCore.Pdf.PdfDocument dupePDF = new PdfSharpCore.Pdf.PdfDocument();

					//We don't need to investigate where specific pages begin and end, since we just copy the whole content of the pdf
					int sourceCount = sourcePDF.PageCount;
					int originalPageCount = 0;
					// Each source page is imported twice into a scratch document. If the page
					// count did not grow by exactly 2, the import is rejected before any copy is
					// made.
					for (int idx = 0; idx < sourceCount; idx++)
					{
						originalPageCount = dupePDF.PageCount;
						dupePDF.AddPage(sourcePDF.Pages[idx]);
						dupePDF.AddPage(sourcePDF.Pages[idx]);

						if (dupePDF.PageCount < originalPageCount + 2)
						{
							return false;
						}
					}

					// The file is copied into the project submittal folder under its own name.
					// Filepath then keeps only that name, which resolves correctly because
					// StandardPDF becomes false.
					FileIO.CopyFile(file, Path.Combine(Project.Project.Instance.Properties.ProjectSubmittalPath, fi.Name));
					this.Filepath = fi.Name;
					this.StandardPDF = false;
					return true;
				}
				catch
				{
					
				}
			}
			return false;
		}

		public override System.Drawing.Image[] GetPreview(int width)
		{
			GetPDF();

			return GetPreviewImages(width);
		}
	}
}
