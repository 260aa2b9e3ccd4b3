using System;
using System.Globalization;
using System.Xml;

namespace IXRARIX.Print
{
    /// <summary>
    /// Page setup for printing: paper name and size (in hundredths of an inch, as the paper lies
    /// when LandScape is false, like System.Drawing.Printing's PaperSize) and margins (same
    /// units). Saved in the settings file as a "printsettings" element.
    /// </summary>
    public class PrintSettings
    {
        public PrintSettings()
        {
            PaperName = "Letter";
            PageWidth = 850;
            PageHeight = 1100;
            LandScape = true;
            MarginTop = MarginBottom = MarginLeft = MarginRight = 50;
            Copies = 1;
        }

        public string PaperName { get; set; }
        public int PageWidth { get; set; }
        public int PageHeight { get; set; }
        public bool LandScape { get; set; }
        public int MarginTop { get; set; }
        public int MarginBottom { get; set; }
        public int MarginLeft { get; set; }
        public int MarginRight { get; set; }
        public int Copies { get; set; }

        public PrintSettings Clone() => (PrintSettings)MemberwiseClone();

        public XmlNode ToXMLNode(XmlDocument doc)
        {
            XmlElement node = doc.CreateElement("printsettings");
            void Add(string name, string value)
            {
                XmlElement child = doc.CreateElement(name);
                child.InnerText = value;
                node.AppendChild(child);
            }
            Add("papername", PaperName ?? "");
            Add("pagewidth", PageWidth.ToString(CultureInfo.InvariantCulture));
            Add("pageheight", PageHeight.ToString(CultureInfo.InvariantCulture));
            Add("landscape", LandScape.ToString());
            Add("margintop", MarginTop.ToString(CultureInfo.InvariantCulture));
            Add("marginbottom", MarginBottom.ToString(CultureInfo.InvariantCulture));
            Add("marginleft", MarginLeft.ToString(CultureInfo.InvariantCulture));
            Add("marginright", MarginRight.ToString(CultureInfo.InvariantCulture));
            Add("copies", Copies.ToString(CultureInfo.InvariantCulture));
            return node;
        }

        /// <summary>
        /// Reads what a "printsettings" element holds; missing or unreadable values keep their
        /// current value. A null node changes nothing.
        /// </summary>
        public void FromXMLNode(XmlNode node)
        {
            if (node == null) return;
            string Get(string name) => node.SelectSingleNode(name)?.InnerText;
            int Num(string name, int current) =>
                double.TryParse(Get(name), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? (int)Math.Round(v) : current;
            PaperName = Get("papername") ?? PaperName;
            PageWidth = Num("pagewidth", PageWidth);
            PageHeight = Num("pageheight", PageHeight);
            if (bool.TryParse(Get("landscape"), out var landscape)) LandScape = landscape;
            MarginTop = Num("margintop", MarginTop);
            MarginBottom = Num("marginbottom", MarginBottom);
            MarginLeft = Num("marginleft", MarginLeft);
            MarginRight = Num("marginright", MarginRight);
            Copies = Num("copies", Copies);
        }
    }
}
