/*
 * Turns a section into a MigraDoc document through two overridable hooks, DefineStyles then
 * CreatePage, and records any exception from them in Errors instead of throwing. CreatePreviewPDF
 * renders that document to a PDF in the project temp folder, lists the file in the inherited path
 * list and stores the page count that PageCount reports. The GetPreview overloads turn that file
 * into images. GetWrappedText breaks plain text into lines by summing measured character widths
 * against a column width.
 */
using IXRARIX.Common;
using IXRARIX.Project;
using MigraDocCore.Rendering;
using System;
using System.Drawing;
using System.IO;
using System.Linq;

namespace IXRARIX.SubmittalGenerator
{
    public class BaseRenderedPDF : BaseSubmittalSection
    {
        public string FontName { get; private set; } = "Tahoma";

        /// <summary>
        /// True only while CreatePreviewPDF runs CreatePDF, so the hooks can tell a preview build
        /// from a GetPDF build.
        /// </summary>
        internal bool isPreview;

        public BaseRenderedPDF(string name, bool included) : base(name, included)
        {
            styleID = System.Guid.NewGuid().ToString();
        }

        internal BaseRenderedPDF() : base()
        {

        }

        internal string styleID { get; set; }

        /// <summary>
        /// documentPages starts at -1 and only CreatePreviewPDF sets it, so this reports 1 before
        /// any preview and after a preview with no pages.
        /// </summary>
        public override int PageCount()
        {
            if(documentPages > 0)
                return documentPages;

            //  default to 1 if don't know yet
            return 1;
        }


        public override void GetPDF()
        {
            DocToRender = CreatePDF();
        }

        public MigraDocCore.DocumentObjectModel.Document DocToRender { get; set; }

        /// <summary>
        /// Errors is cleared first so it reflects only this build. If a hook throws, the partly
        /// built document is still returned and Errors reads "Unable to generate " + Name + " : " +
        /// the exception message.
        /// </summary>
        internal MigraDocCore.DocumentObjectModel.Document CreatePDF()
        {
            Errors = null;
            // A new list is started, so only files saved after this call are listed for cleanup
            // and previews.
            _pdfFilePath = new System.Collections.Generic.List<string>();

            var document = new MigraDocCore.DocumentObjectModel.Document();

            lock (document)
            {
                try
                {
                    DefineStyles(document);

                    CreatePage(document);
                }
                catch (Exception e)
                {
                    Errors = "Unable to generate " + Name + " : " + e.Message;
                }
            }

            return document;
        }

        internal virtual void DefineStyles(MigraDocCore.DocumentObjectModel.Document document)
        {

        }

        internal virtual void CreatePage(MigraDocCore.DocumentObjectModel.Document document)
        {

        }

        internal int documentPages { get; set; } = -1;

        internal string CreatePreviewPDF()
        {
            var pdfRenderer = new PdfDocumentRenderer();
            isPreview = true;
            pdfRenderer.Document = CreatePDF();
            isPreview = false;

            pdfRenderer.RenderDocument();
            documentPages = pdfRenderer.PdfDocument.PageCount;
            var path = Path.Combine(Project.Project.Instance.Properties.ProjectTempPath, Name + Path.GetRandomFileName() + ".pdf");
            // Only a document with pages is saved and listed; for zero pages the method returns
            // null, though documentPages still records 0.
            if (documentPages > 0)
            {
                _pdfFilePath.Add(path);
                pdfRenderer.PdfDocument.Save(path);
            }
            else
                path = null;

            pdfRenderer.PdfDocument.Close();
            pdfRenderer.PdfDocument.Dispose();

            return path;
        }


        /// <summary>
        /// Renders and saves a new preview file on every call, then converts at most
        /// MaxPreviewPages pages at the given width; returns null when nothing was rendered.
        /// </summary>
        public override Image[] GetPreview(int width)
        {
            var previewPath = CreatePreviewPDF();
            if (previewPath != null)
            {
                var res = new System.Collections.Generic.List<Image>();
                var images = IronPdfHelper.PDFPagesToImages(previewPath, MaxPreviewPages, width);
                if (images != null)
                    res.AddRange(images);

                return res.ToArray();
            }

            return null;
        }
        /// <summary>
        /// Renders only when no file is listed yet, then reads batchSize pages from start out of
        /// the first listed file, so later batches reuse that file.
        /// </summary>
        public Image[] GetPreview(int width, int start, int batchSize)
        {
            if (PDFFilePaths() == null || PDFFilePaths().Count() == 0)
            {
                CreatePreviewPDF();
            }
            if (PDFFilePaths() != null)
            {
                if (PDFFilePaths().Count() >= 1)
                {
                    var images = IronPdfHelper.PDFPagesToImages(PDFFilePaths().First(), start, batchSize, width);
                    return images.ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// Padding is taken off the width, e.g. a 200 column with spaceBefore 10 and spaceAfter 5
        /// wraps at 185.
        /// </summary>
        public string GetWrappedText(string original, double columnWidth, double spaceBefore, double spaceAfter, string fontName, double fontSize, FontStyle fontStyle = FontStyle.Regular, bool trimWhitespace = true, bool avoidWordSplits = true)
        {
            return GetWrappedText(original, columnWidth - spaceBefore - spaceAfter, new Font(fontName, (float)fontSize, fontStyle), trimWhitespace, avoidWordSplits);
        }
        /// <summary>
        /// Breaks are "\r\n" if the input contains any "\r\n", otherwise "\n". Tabs are always
        /// dropped, and blank or whitespace-only input returns an empty string.
        /// </summary>
        public string GetWrappedText(string original, double columnWidth, Font font, bool trimWhitespace = true, bool avoidWordSplits = true)
        {
            if (string.IsNullOrWhiteSpace(original))
                return "";

            string result = "";
            double widthRemaining = columnWidth;

            var isWinNewline = original.Contains("\r\n");
            bool justNewLined = true;
            string textBeforeLastSpace = "";
            int lastSpaceIndex = -1;
            for (int iOriginal = 0; iOriginal < original.Length; iOriginal++)
            {
                var c = original[iOriginal];

                // Returns and newlines are kept only after text on the current line, so blank
                // lines collapse and a line never starts with a break.
                if (c == '\r')
                {
                    if (!justNewLined)
                        result += "\r";
                    continue;
                }

                if (c == '\n')
                {
                    if (!justNewLined)
                    {
                        result += "\n";
                        justNewLined = true;
                        lastSpaceIndex = -1;
                        widthRemaining = columnWidth;
                    }
                    continue;
                }

                if (trimWhitespace && justNewLined && c == ' ')
                    continue;

                if (c == '\t')  // skip tabs
                    continue;

                var charWidth = Project.Project.Instance.TextBoundsHelper.GetCharWidth(font, c);
                widthRemaining -= charWidth;

                if (widthRemaining < 0)
                {
                    // A character that overflows an empty line stays on it, since breaking first
                    // would leave that line empty.
                    if (justNewLined)
                    {
                        result += c.ToString();
                    }
                    else
                    {
                        if ((trimWhitespace && c == ' ') || (c == '\t'))
                        {
                            // don't add the space or tab at the end of the line to the next line.
                            widthRemaining = columnWidth; // next wrapped char
                            result += string.Format("{0}", isWinNewline ? "\r\n" : "\n");
                            justNewLined = true;
                            lastSpaceIndex = -1;
                            continue;
                        }

                        // Rewinds to the start of the last word. With width 1 per character and a
                        // column of 5, for "ab cdef" the space stores "ab" in textBeforeLastSpace
                        // and 'c' sets lastSpaceIndex to 3; 'e' overflows, result becomes "ab\n"
                        // and scanning resumes at 'c', giving "ab\ncdef". Resetting lastSpaceIndex
                        // means a word longer than the line falls through to the plain wrap below
                        // instead of rewinding again.
                        if (avoidWordSplits && lastSpaceIndex >= 0)
                        {
                            // *** backup to last space and insert "\n" or "\r\n" before that space and return this char to processing. 
                            widthRemaining = columnWidth; // next wrapped char
                            result = string.Format("{0}{1}", textBeforeLastSpace, isWinNewline ? "\r\n" : "\n");
                            iOriginal = lastSpaceIndex - 1; // -1 since we must increment at the end of the loop
                            justNewLined = true;
                            lastSpaceIndex = -1;

                            continue;
                        }
                        else
                        {
                            // word wrap only 
                            result += string.Format("{0}{1}", isWinNewline ? "\r\n" : "\n", c);
                        }
                    }
                    widthRemaining = columnWidth - charWidth; // next wrapped char
                }
                else
                {
                    if (avoidWordSplits && result.Length > 0)
                    {
                        // The snapshot excludes this space and is taken only at the first space
                        // after a word.
                        if (c == ' ' || c == '\t')   // when we hit a new space 
                        {
                            if (result[result.Length - 1] != ' ' && (result[result.Length - 1] != '\t'))
                            {
                                lastSpaceIndex = -1;
                                textBeforeLastSpace = result;
                            }
                        }
                        else
                        {
                            // Marks the first character of a word as the rewind point, except at a
                            // line start.
                            if (!justNewLined && (result[result.Length - 1] == ' ' || (result[result.Length - 1] == '\t')))     // if the next is not a space and last result was a space
                                lastSpaceIndex = iOriginal;
                        }
                    }
                    result += c.ToString();
                }
                justNewLined = false;
            }
            return result;
        }
    }
}
