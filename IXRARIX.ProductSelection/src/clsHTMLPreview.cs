/*
 * Builds HTML fragments for a product preview pane from web-service data. Each public Write method
 * starts from the shared inline style block and appends table rows, encoding values taken straight
 * from data. Exceptions become a red error block instead of being thrown. WritePhotomPreview
 * parses a photometric file with PhotomCtl, lists its keywords, and renders two plots to PNG files
 * in the scratch folder, referencing them by path from img tags.
 */
using IXRARIX.ProductSelection.PPServicePre;
using PhotomControl1;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace IXRARIX.ProductSelection
{
    public class clsHTMLPreview
    {
        public clsHTMLPreview(string scratchDir)
        {
            // scratchDir should end with a path separator, because plot file names are appended to
            // it directly.
            tempDir = scratchDir;
        }

        private string tempDir = "";

        /// <summary>
        /// Opens html, body and a style block. Callers append content after it, and the two preview
        /// methods close the body and html tags themselves.
        /// </summary>
        private string WriteInlineStyles()
        {
            var sb = new StringBuilder();
            sb.AppendLine("<html><body>");
            sb.AppendLine("<style>");
            sb.AppendLine("body");
            sb.AppendLine("{margin: 1px; background-color: White;FONT-SIZE: 0.7em;  ");
            sb.AppendLine("font-family: Segoe UI;}");
            sb.AppendLine("td");
            sb.AppendLine("{margin: 0; background-color: White;FONT-SIZE: 11px;");
            sb.AppendLine("font-family: Segoe UI;}");
            sb.AppendLine(".image {	BORDER: none;}");
            sb.AppendLine(".bName {color: #425D8C; vertical-align:text-top; text-transform: uppercase;}");
            sb.AppendLine(".bValue {color: black; text-transform: uppercase;}");
            sb.AppendLine("</style>");

            return sb.ToString();
        }

        /// <summary>
        /// title and msg are inserted without encoding; the callers here encode exception messages
        /// before passing them in.
        /// </summary>
        public string WriteHTMLError(string title, string msg)
        {
            return "<font color=darkred><b>" + title + "</b></font><br><br><font color=darkred>" + msg + "</font>";
        }

        /// <summary>
        /// Turns newlines and the "~13;~10;" token into &lt;br&gt; and replaces two other tilde
        /// tokens with literal characters. In WritePhotomPreview it runs after HtmlEncode. That
        /// works because the tokens contain no characters that encoding changes, and the &lt;br&gt;
        /// it adds is not re-encoded.
        /// </summary>
        private string ToMultiLine(string text)
        {
            string newText = text.Replace(Environment.NewLine, "<br>");
            try
            {
                newText = newText.Replace("~13;~10;", "<br>");
                newText = newText.Replace("~174;", "®");
                newText = newText.Replace("~8220;", "\"");
            }
            catch(Exception ex)
            {
                // We really don't need this error
            }
            return newText;
        }

        /// <summary>
        /// Gives the plots a white background with grey gridlines; Color_Border is assigned twice
        /// and the later White value is the one that stays.
        /// </summary>
        public void SetImageStyles(PhotomControl1.PhotomCtl PhotomCTL)
        {
            // Get the default colors
            PhotomCTL.SessionSettings.Color_Border = Color.LightGray;
            PhotomCTL.SessionSettings.Color_BottomGradient = Color.White;
            PhotomCTL.SessionSettings.Color_TopGradient = Color.White;
            PhotomCTL.SessionSettings.Color_TextData = Color.Black;
            PhotomCTL.SessionSettings.Color_TextTitle = Color.Black;
            PhotomCTL.SessionSettings.Color_TextLegend = Color.DarkBlue;
            PhotomCTL.SessionSettings.Color_BottomGradientGrid = Color.White;
            PhotomCTL.SessionSettings.Color_TopGradientGrid = Color.White;
            PhotomCTL.SessionSettings.Color_Gridline = Color.LightGray;
            PhotomCTL.SessionSettings.Color_Border = Color.White;
        }

        /// <summary>
        /// Builds the family page: a bold "brand / NAME" header, an optional product-page link,
        /// then the description and up to three labelled sections.
        /// </summary>
        public string WriteFamilyContent(seriesDetails dets, string brandName)
        {
            var sb = new StringBuilder();
            sb.AppendLine(WriteInlineStyles());

            try
            {
                // Write out the news...
                sb.AppendLine("<table border=0 width=100%><tr><td valing='top' align='left'>");

                // Both names are HTML-encoded; the product name is upper-cased only in this
                // header.
                sb.AppendLine("<b>" + WebUtility.HtmlEncode(brandName) + " / " + WebUtility.HtmlEncode(dets.Name.ToUpper()) + "</b><br><br>");
                if (!string.IsNullOrEmpty(dets.Website))
                    sb.AppendLine("For more information please visit the <a target=_blank href='" + WebUtility.HtmlEncode(dets.Website) + "'>" + WebUtility.HtmlEncode(dets.Name) + " product page</a><br><br>");

                // FamilyDescription and the three sections go through ToMultiLine only, not
                // HtmlEncode, so any markup they hold reaches the page as markup.
                string newsBody = dets.FamilyDescription;
                if (!string.IsNullOrEmpty(newsBody))
                {
                    sb.AppendLine(ToMultiLine(newsBody));
                }

                newsBody = dets.Features;
                // A section is left out when empty or when it contains "<img" in any letter case.
                if (!string.IsNullOrEmpty(newsBody) && !newsBody.ToLower().Contains("<img"))
                {
                    sb.AppendLine("<div class=bName2><u>Features:</u></div>");
                    sb.AppendLine("<div class=bValue>" + ToMultiLine(newsBody) + "</div>");
                }

                newsBody = dets.IntendedUse;
                if (!string.IsNullOrEmpty(newsBody) && !newsBody.ToLower().Contains("<img"))
                {
                    sb.AppendLine("<br><div class=bName2><u>Intended Use:</u></div>");
                    sb.AppendLine("<div class=bValue>" + ToMultiLine(newsBody) + "</div>");
                }

                newsBody = dets.Listings;
                if (!string.IsNullOrEmpty(newsBody) && !newsBody.ToLower().Contains("<img"))
                {
                    sb.AppendLine("<br><div class=bName2><u>Listings:</u></div>");
                    sb.AppendLine("<div class=bValue>" + ToMultiLine(newsBody) + "</div>");
                }

                sb.AppendLine("</td></tr>");
                sb.AppendLine("</table>");
            }
            catch (Exception e)
            {
                // On an exception the rows written so far are kept and the error block follows
                // them.
                sb.AppendLine(WriteHTMLError("Error", "Preview Error: " + WebUtility.HtmlEncode(e.Message)));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lists brand, catalog and description of a control item. A directory failure adds an
        /// error block, but the table is still written.
        /// </summary>
        public string WriteControlPreview(controlItem ctl, string brand)
        {
            var sb = new StringBuilder();
            sb.AppendLine(WriteInlineStyles());

            try
            {
                if (!Directory.Exists(this.tempDir))
                    Directory.CreateDirectory(this.tempDir);
            }
            catch (Exception e)
            {
                sb.AppendLine(WriteHTMLError("Cannot access directory to write temp files." + Environment.NewLine + this.tempDir, e.Message));
            }

            try
            {
                sb.AppendLine("<table border='0' width='100%' cellpadding='0'><tr><td valign='top'>");
                sb.AppendLine("<table border='0'><tr><td valign='top'>");

                sb.AppendLine("<tr><td class='bName'>Manufacturer: </td><td class='bValue'><b>" + WebUtility.HtmlEncode(ctl.Brand) + "</b></td></tr>");

                sb.AppendLine("<tr><td class='bName'>Catalog: </td><td class='bValue'>" + WebUtility.HtmlEncode(ctl.Catalog) + "</td></tr>");
                // Description is shown only when non-empty and not equal to Catalog ignoring case,
                // so "LED-100" beside catalog "led-100" is hidden.
                if (!string.IsNullOrEmpty(ctl.Description) && ctl.Description.ToUpper() != ctl.Catalog.ToUpper())
                    sb.AppendLine("<tr><td class='bName'>Description: </td><td class='bValue'>" + WebUtility.HtmlEncode(ctl.Description) + "</td></tr>");
                sb.AppendLine("</td></tr></table></td></tr></table>");

                sb.AppendLine("</body></html>");
            }
            catch (Exception e)
            {
                sb.AppendLine(WriteHTMLError("Error", "Preview Error: " + WebUtility.HtmlEncode(e.Message)));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Three stages run in order: decode the blob, parse it, then write the table and plots. A
        /// failure in either of the first two returns only an error block without the style header.
        /// Later failures are appended to what was already built.
        /// </summary>
        public string WritePhotomPreview(photometryFile photom)
        {
            // complete preview
            var sb = new StringBuilder();
            PhotomControl1.PhotomCtl PhotomCTL = new PhotomControl1.PhotomCtl();

            sb.AppendLine(WriteInlineStyles());

            // Do the easy work first
            string fileContent = null;
            try
            {
                // A null FileBlob throws here and is reported as empty content.
                fileContent = new ASCIIEncoding().GetString(photom.FileBlob);
            }
            catch (Exception e)
            {                
                return WriteHTMLError("Cannot load database file.", "File content for '" + WebUtility.HtmlEncode(photom.Catalog) + "' is empty.");
            }

            // Parse the photometric file
            try
            {
                // The licence is validated before the control is styled and the file parsed.
                PhotomCTL.ValidateLicenseGUID("<PHOTOM_LICENSE_GUID>");

                this.SetImageStyles(PhotomCTL);
                PhotomCTL.ParseFileFromString(fileContent, true, true);
            }
            catch (Exception e)
            {
                return WriteHTMLError("Cannot parse database file.", "File content for '" + WebUtility.HtmlEncode(photom.Catalog) + "' is empty.");
            }

            // Try to make the folder to save the images
            try
            {
                if (!Directory.Exists(this.tempDir))
                    Directory.CreateDirectory(this.tempDir);
            }
            catch (Exception e)
            {
                sb.AppendLine(WriteHTMLError("Cannot access directory to write temp files." + Environment.NewLine + this.tempDir, e.Message));
            }

            try
            {
                sb.AppendLine("<table border='0' width='100%' cellpadding='0'><tr><td valign='top'>");
                sb.AppendLine("<table border='0' width='100%'><tr><td valign='top'>");

                sb.AppendLine("<tr><td class='bName'>Manufacturer: </td><td class='bValue'><b>" + WebUtility.HtmlEncode(PhotomCTL.DataClass.KeyWords.MANUFAC) + "</b></td></tr>");
                sb.AppendLine("<tr><td class='bName'>Catalog: </td><td class='bValue'>" + WebUtility.HtmlEncode(PhotomCTL.DataClass.KeyWords.LUMCAT) + "</td></tr>");
                sb.AppendLine("<tr><td class='bName'>Description: </td><td class='bValue'>" + ToMultiLine(WebUtility.HtmlEncode(PhotomCTL.DataClass.KeyWords.LUMINAIRE)) + "</td></tr>");
                // Optional keywords are skipped when they equal the empty string.
                if (PhotomCTL.DataClass.KeyWords.LAMPCAT != "")
                    sb.AppendLine("<tr><td class='bName'>Lamp Cat: </td><td class='bValue'>" + ToMultiLine(WebUtility.HtmlEncode(PhotomCTL.DataClass.KeyWords.LAMPCAT)) + "</td></tr>");
                if (PhotomCTL.DataClass.KeyWords.LAMP != "")
                    sb.AppendLine("<tr><td class='bName'>Lamp: </td><td class='bValue'>" + ToMultiLine(WebUtility.HtmlEncode(PhotomCTL.DataClass.KeyWords.LAMP)) + "</td></tr>");
                sb.AppendLine("<tr><td class='bName'>Lamp Output: </td><td class='bValue'>" + WebUtility.HtmlEncode(PhotomCTL.DataClass.LampOutputString) + "</td></tr>");
                if (PhotomCTL.DataClass.KeyWords.BALLAST != "")
                    sb.AppendLine("<tr><td class='bName'>Ballast: </td><td class='bValue'>" + WebUtility.HtmlEncode(PhotomCTL.DataClass.KeyWords.BALLAST) + "</td></tr>");
                sb.AppendLine("<tr><td class='bName' NOWRAP>Input Wattage: </td><td class='bValue'>" + PhotomCTL.DataClass.InputWattage.ToString() + "</td></tr>");
                // Efficiency is shown only for relative photometry. Convert.ToInt32 rounds halves
                // to even, so 72.5 becomes 72 and 73.5 becomes 74.
                if (!PhotomCTL.DataClass.IsAbsolutePhotometry)
                    sb.AppendLine("<tr><td class='bName'>Efficiency: </td><td class='bValue'>" + Convert.ToInt32(PhotomCTL.DataClass.EfficiencyFromOriginal).ToString() + "%</td></tr>");
                if (PhotomCTL.DataClass.KeyWords.DISTRIBUTION != "")
                    sb.AppendLine("<tr><td class='bName'>Distribution: </td><td class='bValue'>" + WebUtility.HtmlEncode(PhotomCTL.DataClass.KeyWords.DISTRIBUTION) + "</td></tr>");

                sb.AppendLine("</tr></table>");

                // Write the images
                string itemIndex = photom.PhotometryID.ToString();
                // Plot files are named from the PhotometryID, e.g. ID 17 gives "17_img1.png" and
                // "17_img2.png" in the scratch folder. A later preview of the same ID overwrites
                // them.
                string imagePath = "";

                sb.AppendLine("</td><td valign='top' align='right'>");
                sb.AppendLine("<table border='0'>");
                sb.AppendLine("<tr>");

                // Each plot has its own try block, so a failure in one still lets the other be
                // written.
                try
                {
                    // Image 1
                    imagePath = this.tempDir + itemIndex + "_img1.png";
                    System.Drawing.Image img = null;

                    img = PhotomCTL.MakeSimplePolarPlotToImage(PhotomControl1.Enums.LegendStyle.Slim, Color.White, true, true, true, 145, true, true, 290, true);
                    if(img != null)
                    {
                        PhotomCTL.ImageToFile(img, imagePath);
                        // The img tag points at the local file path, HTML-encoded for the
                        // attribute.
                        sb.AppendLine("<td><img src='" + WebUtility.HtmlEncode(imagePath) + "'></td>"); 
                    }
                }
                catch (Exception e)
                {
                    sb.AppendLine(WriteHTMLError("Cannot create plot 1.", WebUtility.HtmlEncode(e.Message)));
                }

                try
                {
                    // Image 2
                    imagePath = this.tempDir + itemIndex + "_img2.png";
                    System.Drawing.Image img = PhotomCTL.MakeSimpleLCSGraphToImage("", true, false, 150, true);
                    
                    // A null image skips its cell without an error message.
                    if(img != null)
                    {
                        PhotomCTL.ImageToFile(img, imagePath);
                        sb.AppendLine("<td><img src='" + WebUtility.HtmlEncode(imagePath) + "'></td>");
                    }
                }
                catch (Exception e)
                {
                    sb.AppendLine(WriteHTMLError("Cannot create plot 2.", WebUtility.HtmlEncode(e.Message)));
                }

                sb.AppendLine("</tr></table></td></tr></table>");
                sb.AppendLine("</body></html>");
            }
            catch (Exception e)
            {
                sb.AppendLine(WriteHTMLError("Error", "Preview Error: " + WebUtility.HtmlEncode(e.Message)));
            }

            return sb.ToString();
        }
    }
}
