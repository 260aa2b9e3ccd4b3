// Stand-in for the native renderer's scene file: the stand-in writes what it holds (face
// materials, and each scene entity as model-space outlines) to XML and reads that back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using SelmeVex.AB_Math;
using SelmeVex.Entities;
using SelmeVex.FaceMaterials;
using SelmeVex.RenderService;

namespace SelmeVex
{
    internal static class DisplayXml
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Save(RendererState s, string fileName)
        {
            using (XmlWriter w = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
            {
                w.WriteStartElement("Display");
                w.WriteStartElement("Materials");
                foreach (MaterialData m in s.Materials.Values)
                {
                    w.WriteStartElement("Material");
                    w.WriteAttributeString("AppName", m.AppName);
                    w.WriteAttributeString("Kind", m.Kind);
                    foreach (KeyValuePair<string, object> v in m.Values)
                    {
                        w.WriteStartElement("Value");
                        w.WriteAttributeString("Name", v.Key);
                        w.WriteString(Format(v.Value));
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteStartElement("Scene");
                foreach (EntityData e in s.Scene)
                    foreach (Vector3[] part in e.Parts(s))
                    {
                        w.WriteStartElement("Entity");
                        w.WriteAttributeString("Id", e.AppId.ToString(Inv));
                        w.WriteAttributeString("Area", e.Area ? "1" : "0");
                        w.WriteAttributeString("Color", Format(e.Color));
                        foreach (Vector3 p in part) w.WriteElementString("P", Format(p));
                        w.WriteEndElement();
                    }
                w.WriteEndElement();
                w.WriteEndElement();
            }
        }

        /// <summary>Adds the file's entities to the scene as outlines; its materials are registered.</summary>
        public static void Load(RendererState s, string fileName)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.Load(fileName);
            foreach (MaterialData m in ReadMaterials(doc)) s.Materials[m.AppName] = m;
            foreach (XmlElement x in doc.SelectNodes("/Display/Scene/Entity"))
            {
                double[] c = Numbers(x.GetAttribute("Color"));
                EntityData e = new EntityData
                {
                    Kind = "Outline",
                    AppId = uint.Parse(x.GetAttribute("Id"), Inv),
                    Area = x.GetAttribute("Area") == "1",
                    Color = new AB_Attributes.Color { r = (float)c[0], g = (float)c[1], b = (float)c[2], a = (float)c[3] }
                };
                foreach (XmlNode p in x.SelectNodes("P"))
                {
                    double[] v = Numbers(p.InnerText);
                    e.Points.Add(new Vector3(v[0], v[1], v[2]));
                }
                s.AddToScene(e);
            }
        }

        public static List<MaterialData> ReadMaterials(string fileName)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.Load(fileName);
            return ReadMaterials(doc);
        }

        private static List<MaterialData> ReadMaterials(XmlDocument doc)
        {
            List<MaterialData> list = new List<MaterialData>();
            foreach (XmlElement x in doc.SelectNodes("/Display/Materials/Material"))
            {
                MaterialData m = new MaterialData { AppName = x.GetAttribute("AppName"), Kind = x.GetAttribute("Kind") };
                foreach (XmlElement v in x.SelectNodes("Value")) m.Values[v.GetAttribute("Name")] = Parse(v.InnerText);
                list.Add(m);
            }
            return list;
        }

        private static string Format(object v)
        {
            switch (v)
            {
                case float f: return "f:" + f.ToString("R", Inv);
                case AB_Attributes.Color c: return "c:" + string.Join(" ", new[] { c.r, c.g, c.b, c.a }.Select(x => x.ToString("R", Inv)));
                case Vector3 p: return "v:" + string.Join(" ", new[] { p.x, p.y, p.z }.Select(x => x.ToString("R", Inv)));
                default: return "s:" + v;
            }
        }

        private static object Parse(string text)
        {
            string body = text.Substring(2);
            switch (text.Substring(0, 2))
            {
                case "f:": return float.Parse(body, Inv);
                case "c:": double[] c = Numbers(body); return new AB_Attributes.Color { r = (float)c[0], g = (float)c[1], b = (float)c[2], a = (float)c[3] };
                case "v:": double[] v = Numbers(body); return new Vector3(v[0], v[1], v[2]);
                default: return body;
            }
        }

        private static double[] Numbers(string text)
        {
            if (text.StartsWith("c:") || text.StartsWith("v:")) text = text.Substring(2);
            return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(t => double.Parse(t, Inv)).ToArray();
        }
    }
}
