/*
 * Caches one TextBounds per font name and style in a ConcurrentDictionary, creating it on first
 * use, and hands text measuring, line splitting, truncation and character widths to it. The
 * constructor warms the cache with the default text font and a Tahoma font. Font size is not part
 * of the key, so fonts differing only in size share one TextBounds.
 */
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;


namespace IXRARIX.BaseDesigner.Project
{
    public class TextBoundsLookup
    {
        ConcurrentDictionary<string,TextBounds> lookup = new ConcurrentDictionary<string, TextBounds>();
        public TextBoundsLookup()
        {
            // Measures two throwaway texts so the first real measurement of these fonts finds
            // their TextBounds already made.
            var x = new Drawing.Text(-1, "intialize");
            GetTextBounds(x);
            var y = new Drawing.Text(-1, "submittal");
            y.Font = new System.Drawing.Font("Tahoma", 1f);
            GetTextBounds(y);
        }

        public Drawing.Rectangle GetTextBounds(Drawing.Text txt)
        {
            // Only this method fills in the default font; the others pass the font as it is, and a
            // null font maps to the shared "nullFontCatchAll" entry.
            if (txt.Font == null) txt.Font = Drawing.Text.DefaultFont;
            if (!lookup.ContainsKey(GetFontHash(txt.Font)))
                lookup.TryAdd(GetFontHash(txt.Font), new TextBounds());
            return lookup[GetFontHash(txt.Font)].GetTextBounds(txt);
        }

        public string GetTextLines(Drawing.Text txt)
        {
            if (!lookup.ContainsKey(GetFontHash(txt.Font)))
                lookup.TryAdd(GetFontHash(txt.Font), new TextBounds());
            var lines= lookup[GetFontHash(txt.Font)].GetTextLines(txt);

            string txtLines = "";
            for (int i = 0; i < lines.Count; i++)
            {
                // Joins lines with "\n" and no trailing newline, e.g. ["a", "b"] gives "a\nb"; no
                // lines give an empty string.
                txtLines += i == 0 ? lines[0] : "\n"+ lines[i];
            }
            return txtLines;
        }

        public void TruncateTextToWidth(Drawing.Text txt)
        {
            if (!lookup.ContainsKey(GetFontHash(txt.Font)))
                lookup.TryAdd(GetFontHash(txt.Font), new TextBounds());

            lookup[GetFontHash(txt.Font)].TruncateTextToWidth(txt);
        }
        public double GetCharWidth(System.Drawing.Font fnt, char C)
        {
            if (!lookup.ContainsKey(GetFontHash(fnt)))
                lookup.TryAdd(GetFontHash(fnt), new TextBounds());
            return lookup[GetFontHash(fnt)].GetCharWidth(C, fnt);
        }

        /// <summary>
        /// E.g. a bold Tahoma font maps to "TahomaBold" whether it is 1 pt or 12 pt.
        /// </summary>
        string GetFontHash(System.Drawing.Font fnt)
        {
            if(fnt != null && fnt.Name != null)
                return fnt.Name + fnt.Style.ToString();
            return "nullFontCatchAll";
        }
    }
}
