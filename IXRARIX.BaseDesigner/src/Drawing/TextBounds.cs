/*
 * Measures text drawn in a GDI+ font so it can be wrapped into lines, bounded or cut to fit a
 * width. The first measuring call for a font builds a table of pixel widths for character codes 1
 * to 255 at a fixed sample size. It also records the height of an "M" at that size. Every width is
 * then the sum of table widths, scaled by the requested text height divided by that "M" height.
 * Wrapping splits on line breaks first, then on spaces. Words wider than the width are split by
 * character.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using IXRARIX.ProductLogicFactory;
using Font = System.Drawing.Font;

namespace IXRARIX.BaseDesigner.Drawing
{
    /// <summary>
    /// Cache pixel, character, and string information for character size.
    /// This allows strings and text to be manipulated to fit length or number of lines to measured width.
    /// </summary>
    public class TextBounds
        {
        /// <summary>
        /// Table entry for one character: X is its start offset in a strip of all measured
        /// characters laid end to end, and Y is its width in pixels.
        /// </summary>
        internal struct Vector2i
        {
            internal int X;
            internal int Y;

            public Vector2i(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        /// <summary>
        /// A line or word paired with its width, computed once so the wrapping code can compare
        /// widths without measuring again.
        /// </summary>
        class TextLineWidth
        {
            string text;
            double width;

            public TextLineWidth(string text, double width)
            {
                this.text = text;
                this.width = width;
            }

            public string Text
            {
                get { return text; }
            }

            public double Width
            {
                get { return width; }
            }

            /// <summary>
            /// Returns 0 for an empty list, so a text with no lines reports zero width.
            /// </summary>
            public static double MaxWidth(List<TextLineWidth> textlines)
            {
                double max = 0;

                for (int i = 0; i < textlines.Count; i++)
                {
                    if (textlines[i].width > max)
                        max = textlines[i].width;
                }

                return max;
            }
        }

        /// <summary>
        /// Sample size used for every table measurement; the results are scaled to the real text
        /// height later.
        /// </summary>
        static int TextFontSize = 48;
        /// <summary>
        /// Points per inch; dividing by it turns the sample point size into pixels at the screen
        /// DPI.
        /// </summary>
        static int TextFontSizeMax = 72;

        /// <summary>
        /// Keyed by character code, plus key -1, which holds the strip's total width and the last
        /// glyph bitmap height. It is rebuilt whenever the font name or style differs from
        /// lastFontName and lastFontStlye.
        /// </summary>
        private ConcurrentDictionary<int, Vector2i> charWidths = new ConcurrentDictionary<int, Vector2i>();
        /// <summary>
        /// Pixel height of an "M" at the sample size; it is the divisor that turns summed table
        /// widths into units of the requested text height.
        /// </summary>
        private double pixelsPerFoot = 10;
        /// <summary>
        /// Ratio of the font's line height to its sample size; it is multiplied by the text height
        /// to give the spacing of each line.
        /// </summary>
        private double lineSpacingScale = 0;
        private FontStyle lastFontStlye;
        private string lastFontName = "";

        /// <summary>
        /// Rebuilds the whole width table for the given font, replacing the previous one and
        /// recording which font and style it belongs to.
        /// </summary>
        private void GetPixels(string fontName, FontStyle fontStyle)
        {
            charWidths = new ConcurrentDictionary<int, Vector2i>();
            lastFontName = fontName;
            lastFontStlye = fontStyle;

            using (Bitmap bitmap = new Bitmap(100, 20))
            {
                Font fnt = new Font(fontName, TextFontSize, fontStyle);
                lineSpacingScale = (double)fnt.Height / TextFontSize;

                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    FontFamily fm = new FontFamily(fontName);
                    GraphicsPath path = new GraphicsPath();

                    System.Drawing.Point ptOrigin = new System.Drawing.Point(0, 0);
                    StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
                    stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;                    
                    // Builds the "M" outline at 48 * DpiY / 72 pixels, which is the sample point
                    // size in pixels. At 96 DPI that is 64.
                    path.AddString("M", fm, (int)fontStyle, g.DpiY * TextFontSize / TextFontSizeMax, ptOrigin, stringFormat);
                    RectangleF boundsM = path.GetBounds();
                    pixelsPerFoot = boundsM.Height;

                    int xPos = 0;
                    int maxHeight = 0;
                    // Codes above 255 are never measured, so StringWidth counts them, and code 0,
                    // as zero width.
                    for (int i = 1; i < 256; i++)
                    {
                        string tempString = Char.ConvertFromUtf32(i);
                        SizeF sizef = g.MeasureString(tempString, fnt, 10, stringFormat);
                        // Each width is the measured width truncated and plus one. For example,
                        // 27.6 becomes 28.
                        int width = 1 + (int)sizef.Width;
                        int length = 1 + (int)sizef.Height;
                        using (Bitmap tempBitmap = new Bitmap(width, length))
                        {
                            using (Graphics tempGraphic = Graphics.FromImage(tempBitmap))
                            {
                                tempGraphic.Clear(Color.White);
                                tempGraphic.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                                using (SolidBrush brush = new SolidBrush(Color.Black))
                                {
                                    RectangleF rectF = new RectangleF(0, 0, width, length);
                                    tempGraphic.DrawString(tempString, fnt, brush, rectF, stringFormat);
                                }
                            }

                            // X is the running total of earlier widths and Y is this character's
                            // own width; only Y is read by the width functions.
                            charWidths.TryAdd(i, new Vector2i(xPos, tempBitmap.Width));
                            xPos += tempBitmap.Width;
                            maxHeight = tempBitmap.Height;
                        }
                    }
                    charWidths.TryAdd(-1, new Vector2i(xPos, maxHeight));
                }
                fnt.Dispose();
            }
        }


        /// <summary>
        /// Wraps the text to its width, then places a rectangle of the wrapped size at the text's
        /// basepoint. Each alignment moves it by half its width or height: Left moves it right,
        /// Right moves it left, Top moves it down, Bottom moves it up.
        /// </summary>
        public IXRARIX.BaseDesigner.Drawing.Rectangle GetTextBounds(Text txt)
        {
            List<string> lines;
            double width;
            double height;

            String2MultiLines(txt.Content, txt.Font.Size, txt.Font, txt.Width, out lines, out width, out height);

            IXRARIX.BaseDesigner.Drawing.Rectangle bounds = new IXRARIX.BaseDesigner.Drawing.Rectangle(-1, txt.Basepoint, width, height);

            if (txt.HorizontalAlignment == Text.HAlign.Left)
            {
                bounds.Move(new Vector3(width / 2, 0, 0));
            }

            if (txt.HorizontalAlignment == Text.HAlign.Right)
            {
                bounds.Move(new Vector3(-width / 2, 0, 0));
            }

            if (txt.VerticalAlignment == Text.VAlign.Top)
            {
                bounds.Move(new Vector3(0, -height / 2, 0));
            }

            if (txt.VerticalAlignment == Text.VAlign.Bottom)
            {
                bounds.Move(new Vector3(0, height / 2, 0));
            }

            return bounds;
        }

        /// <summary>
        /// Same wrapping as GetTextBounds, but only the lines are returned.
        /// </summary>
        public List<string> GetTextLines(Text txt)
        {
            List<string> lines;
            double width;
            double height;

            String2MultiLines(txt.Content, txt.Font.Size, txt.Font, txt.Width, out lines, out width, out height);

            return lines;
        }

        /// <summary>
        /// Useful for truncating data that exceeds text field length.
        /// </summary>
        /// <param name="txt">Text object with text to be truncated</param>
        public void TruncateTextToWidth(Text txt)
        {
            // A width of zero or less leaves the content untouched.
            if (txt.Width <= 0)
                return;

            if (string.IsNullOrEmpty(txt.Content))
            {
                txt.Content = "";
                return;
            }

            if (charWidths == null || txt.Font.Name != lastFontName || txt.Font.Style != lastFontStlye)
            {
                GetPixels(txt.Font.Name, txt.Font.Style);
            }

            // Room is kept for a three-dot ellipsis, measured as three '.' widths.
            double widthOfCharacter = GetCharWidth('.', txt.Font) * 3;
            double maxCharacterWidth = txt.Width - widthOfCharacter;
            if (maxCharacterWidth <= 0)
            {
                txt.Content = "...";
                return;
            }

            // Each line is cut separately, and the lines are joined again with "\r\n" whatever
            // break the input used.
            var newContent = System.Text.RegularExpressions.Regex.Split(txt.Content, @"\r?\n");

            txt.Content = "";

            double charWidthCounter;
            string processedContent;
            foreach (var stringLine in newContent)
            {
                charWidthCounter = 0;
                processedContent = stringLine;
                for (int i = 0; i < stringLine.Length; i++)
                {
                    charWidthCounter += GetCharWidth(stringLine[i], txt.Font);
                    // Cuts at the first character whose running total reaches the limit. That
                    // character and all after it are dropped and replaced by "...". Lines that
                    // never reach the limit stay whole.
                    if (charWidthCounter >= maxCharacterWidth)
                    {
                        processedContent = stringLine.Substring(0, i) + "...";
                        break;
                    }
                }
                
                if (txt.Content.Length > 0)
                    txt.Content += "\r\n";
                txt.Content += processedContent;
            }
        }

        /// <summary>
        /// Fills the table only when it is empty, so unlike the other entry points it keeps a table
        /// built for a different font. The height used is the font's size in points.
        /// </summary>
        public double GetCharWidth(char C, Font fnt)
        {
            if (charWidths == null || charWidths.Count <= 0)
            {
                GetPixels(fnt.Name, fnt.Style);
            }
            return StringWidth(C.ToString(), fnt.SizeInPoints, charWidths, pixelsPerFoot);
        }

        /// <summary>
        /// The text is wrapped only when the requested width is at least one "M" wide; narrower
        /// widths split only at line breaks. The height is lines × textHeight × lineSpacingScale.
        /// For example, 3 lines at height 2 with a scale of 1.15 give 6.9. Null text yields no
        /// lines, zero width and one line height.
        /// </summary>
        private void String2MultiLines(string textString, double textHeight, Font aFont, double requestedWidth, out List<string> lines, out double actualWidth, out double textBoxHeight)
        {
            if (textString == null)
            {
                actualWidth = 0;
                textBoxHeight = textHeight;
                lines = new List<string>();
                return;
            }

            if (charWidths == null || aFont.Name != lastFontName || aFont.Style != lastFontStlye)
            {
                GetPixels(aFont.Name, aFont.Style);
            }

            List<TextLineWidth> textLineWidths;
            double oneLetterWidth = StringWidth("M", textHeight, charWidths, pixelsPerFoot);

            if (requestedWidth< oneLetterWidth)
            {
                textLineWidths = BreakOnNewLine(textString, textHeight, charWidths, pixelsPerFoot);
            }
            else
            {
                textLineWidths = StringToMultiLines(textString, requestedWidth, textHeight, charWidths, pixelsPerFoot);
            }
            

            lines = new List<string>();
            for (int i = 0; i < textLineWidths.Count; i++)
            {
                lines.Add(textLineWidths[i].Text);
            }

            actualWidth = TextLineWidth.MaxWidth(textLineWidths);
            textBoxHeight = textLineWidths.Count * textHeight * lineSpacingScale;
        }

        private List<TextLineWidth> StringToMultiLines(string textString, double textWidth, double textHeight,
            ConcurrentDictionary<int, Vector2i> charWidths, double pixelsPerFoot)

        {
            List<TextLineWidth> wordsToOutput = new List<TextLineWidth>();

            if (textString == null)
                return wordsToOutput;

            // Each explicit line is kept whole if it is narrower than the width, and wrapped
            // otherwise.
            List<TextLineWidth> nextLines = BreakOnNewLine(textString, textHeight, charWidths, pixelsPerFoot);

            for (int i = 0; i < nextLines.Count; i++)
            {
                if (StringWidth(nextLines[i].Text, textHeight, charWidths, pixelsPerFoot) < textWidth)
                {
                    wordsToOutput.Add(nextLines[i]);
                }
                else
                {
                    List<TextLineWidth> tempLinesText = BreakOnWidth(nextLines[i].Text, textWidth, textHeight, charWidths, pixelsPerFoot);
                    wordsToOutput.AddRange(tempLinesText);
                }
            }

            return wordsToOutput;
        }

        private List<TextLineWidth> BreakOnNewLine(string textString, double textHeight, ConcurrentDictionary<int, Vector2i> charWidths, double pixelsPerFoot)
        {
            List<TextLineWidth> linesOfText = new List<TextLineWidth>();

            string[] lines = System.Text.RegularExpressions.Regex.Split(textString, @"\r?\n");
            for (int i = 0; i < lines.Length; i++)
            {
                // Removes the two-character sequence backslash-r, which is literal text and not a
                // carriage return.
                lines[i] = lines[i].Replace("\\r", "");

                double lineWidth = StringWidth(lines[i], textHeight, charWidths, pixelsPerFoot);
                linesOfText.Add(new TextLineWidth(lines[i], lineWidth));
            }
            return linesOfText;
        }

        private List<TextLineWidth> BreakOnWidth(string textString, double textWidth, double textHeight,
            ConcurrentDictionary<int, Vector2i> charWidths, double pixelsPerFoot)
        {

            List<TextLineWidth> linesOfText = new List<TextLineWidth>();
            // Splitting on single spaces yields empty entries for runs of spaces.
            // BuildTextLineWidth drops them, so the spacing collapses to one space when lines are
            // rebuilt.
            string[] words = textString.Split(' ');
            List<TextLineWidth> wordWithWidthIndex = BuildTextLineWidth(words, textHeight, charWidths, pixelsPerFoot);
            // A line made only of spaces becomes one line holding a single space.
            if (wordWithWidthIndex.Count == 0)
            {
                double lineWidth = StringWidth(" ", textHeight, charWidths, pixelsPerFoot);
                linesOfText.Add(new TextLineWidth(" ", lineWidth));
                return linesOfText;
            }

            double spaceLength = StringWidth(" ", textHeight, charWidths, pixelsPerFoot);
            double lineLength = 0;
            // lineLength always holds the width of the line being built, starting with its first
            // word.
            lineLength = wordWithWidthIndex[0].Width;
            int startOfLineIndex = 0;

            // AddNewLine can insert a split remainder into the list, so Count is re-read on each
            // pass and the remainder gets its own pass.
            for (int i = 0; i < wordWithWidthIndex.Count; i++)
            {
                AddNewLine(textWidth, textHeight, spaceLength, charWidths, pixelsPerFoot, ref i, ref wordWithWidthIndex,
                    ref linesOfText, ref lineLength, ref startOfLineIndex);
            }

            return linesOfText;
        }

        /// <summary>
        /// Fills firstWord greedily, character by character, while it fits the width. The first
        /// character is always kept, even if it is wider than the width, so each split shortens the
        /// word and wrapping moves forward. The rest goes to secondWord.
        /// </summary>
        private void BreakWordOnWidth(string text, double width, double textHeight, ConcurrentDictionary<int, Vector2i> charWidths, double pixelsPerFoot,
            out string firstWord, out string secondWord)
        {
            firstWord = "";
            secondWord = "";

            double widthNow = 0;
            for (int i = 0; i < text.Length; i++)
            {
                double charWidth = CharWidth(text[i], textHeight, charWidths, pixelsPerFoot);
                if (widthNow + charWidth <= width || (charWidth >= width && i == 0)) //keep if width can still hold char, or if char is just too big (display it anywway)
                {
                    firstWord += text[i];
                    widthNow += charWidth;
                }
                else
                {
                    for (int j = i; j < text.Length; j++)
                        secondWord += text[j];
                    break;
                }
            }
        }

        /// <summary>
        /// Handles one word per call, in four cases. If it is the last word and the line fits, the
        /// line is emitted. If the line is over width, which happens when its first word alone is
        /// too wide, that word is split. If adding the next word would overflow, the line is
        /// emitted up to this word. Otherwise the next word, and a space if it fits, are added. For
        /// example, with width 10, space 1 and words 4, 4, 4, the lines are words 0–1, then word 2.
        /// </summary>
        private void AddNewLine(double textWidth, double textHeight, double spaceLength, ConcurrentDictionary<int, Vector2i> charWidths, double pixelsPerFoot,
            ref int index, ref List<TextLineWidth> words, ref List<TextLineWidth> lines, ref double lineLength, ref int startOfLineIndex)
        {
            //last word
            if (index == words.Count - 1 && lineLength <= textWidth)
            {
                string text = BuildString(words, startOfLineIndex, index);
                double length = StringWidth(text, textHeight, charWidths, pixelsPerFoot);
                lines.Add(new TextLineWidth(text, length));
                startOfLineIndex = index + 1;
                return;
            }

            if (lineLength > textWidth) //last word is too long!
            {
                string firstWord, secondWord;
                BreakWordOnWidth(words[index].Text, textWidth, textHeight, charWidths, pixelsPerFoot, out firstWord, out secondWord);
                lines.Add(new TextLineWidth(firstWord, StringWidth(firstWord, textHeight, charWidths, pixelsPerFoot)));

                // The word is replaced by its first part and the remainder is inserted after it,
                // so the next pass starts a new line with the remainder.
                words[index] = new TextLineWidth(firstWord, StringWidth(firstWord, textHeight, charWidths, pixelsPerFoot));
                words.Insert(index + 1, new TextLineWidth(secondWord, StringWidth(secondWord, textHeight, charWidths, pixelsPerFoot)));

                startOfLineIndex = index + 1;

                if (index < words.Count)
                    lineLength = words[startOfLineIndex].Width;
                return;
            }

            // Reached only when index is not the last word, because the two earlier cases handle
            // the last word, so index + 1 is in range.
            if (lineLength + words[index + 1].Width > textWidth) //next word is too long
            {
                string text = BuildString(words, startOfLineIndex, index);
                double length = StringWidth(text, textHeight, charWidths, pixelsPerFoot);
                lines.Add(new TextLineWidth(text, length));
                startOfLineIndex = index + 1;
                lineLength = words[startOfLineIndex].Width;
                return;
            }

            //you should have space for the next word            
            lineLength += words[index + 1].Width;
            if (lineLength + spaceLength <= textWidth)
            {
                lineLength += spaceLength;
            }
        }

        private List<TextLineWidth> BuildTextLineWidth(string[] words, double textHeight, ConcurrentDictionary<int, Vector2i> charWidths, double pixelsPerFoot)
        {
            List<TextLineWidth> wordWithWidthIndex = new List<TextLineWidth>();
            for (int i = 0; i < words.Length; i++)
            {
                if (words[i] != "")
                {
                    double length = StringWidth(words[i], textHeight, charWidths, pixelsPerFoot);
                    wordWithWidthIndex.Add(new TextLineWidth(words[i], length));
                }
            }
            return wordWithWidthIndex;
        }

        /// <summary>
        /// Joins the words from start to end with single spaces; end is capped at the last index.
        /// </summary>
        private string BuildString(List<TextLineWidth> words, int start, int end)
        {
            string line = words[start].Text;

            end = Math.Min(end, words.Count - 1);

            for (int i = start + 1; i <= end; i++)
            {
                line += " ";
                line += words[i].Text;
            }
            return line;
        }

        /// <summary>
        /// Sums raw pixel widths and scales them by textHeight / pixelsPerFoot. For example, 40 px
        /// with textHeight 2 and pixelsPerFoot 32 gives 2.5.
        /// </summary>
        private double StringWidth(string textString, double textHeight, ConcurrentDictionary<int, Vector2i> charWidths, double pixelsPerFoot)
        {
            double width = 0;
            for (int i = 0; i < textString.Length; i++)
            {
                width += CharWidth_StandUnits(textString[i], charWidths);
            }
            width *= textHeight / pixelsPerFoot;//need to convert it back to font size.
            return width;
        }

        /// <summary>
        /// One character's width, scaled to the text height in the same way as StringWidth.
        /// </summary>
        private double CharWidth(char textChar, double textHeight, ConcurrentDictionary<int, Vector2i> charWidths, double pixelsPerFoot)
        {
            double width = 0;
            Vector2i val;
            if (charWidths.TryGetValue(textChar, out val))
            {
                width += val.Y;
            }
            width *= textHeight / pixelsPerFoot;//need to convert it back to font size.
            return width;
        }

        /// <summary>
        /// Raw table width in pixels at the sample size, or 0 for a code that is not in the table.
        /// </summary>
        private double CharWidth_StandUnits(char textChar, ConcurrentDictionary<int, Vector2i> charWidths)
        {
            double width = 0;
            Vector2i val;
            if (charWidths.TryGetValue(textChar, out val))
            {
                width += val.Y;
            }
            return width;
        }
    }
}
