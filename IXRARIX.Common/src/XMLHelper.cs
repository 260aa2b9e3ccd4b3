/*
 * Writes values into XmlDocument trees, reads them back, and serializes whole objects with
 * XmlSerializer. Writers append lowercased elements or attributes to a parent, turning booleans
 * into "1" or "0", floating-point numbers into invariant-culture text, colors into "R,G,B", number
 * arrays into comma lists and string arrays into child elements s0, s1 and so on. Readers take the
 * first direct child whose name matches ignoring case and parse its text, falling back to a caller
 * default, zero, white, a new Guid or the current time when the text is missing or does not parse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;


namespace IXRARIX.Common
{
	#region Helper

	public static class XMLHelper
	{
		#region Misc
		/// <summary>
		/// Alpha is dropped; pure red gives "255,0,0", the same form ToNode writes for a Color and
		/// GetColorFromChildNode parses.
		/// </summary>
		public static string ColorToString(Color c)
		{
			return c.R.ToString() + "," + c.G.ToString() + "," + c.B.ToString();
		}
		/// <summary>
		/// Malformed input throws from LoadXml; the writer is flushed before the builder is read so
		/// buffered output is not lost.
		/// </summary>
		public static string StringToValidXML(string unformattedXml)
		{
			XmlDocument xd = new XmlDocument();
			xd.LoadXml(unformattedXml);
			System.Text.StringBuilder formattedXml = new System.Text.StringBuilder();

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			XmlWriter writer = XmlWriter.Create(formattedXml, settings);

			xd.WriteTo(writer);
			writer.Flush();
			return formattedXml.ToString();
		}
		#endregion

		#region XML To String Helpers

		#region Attribute
		public static XmlAttribute ToAttribute(this XmlElement parentNode, string name, string value, XmlDocument doc)
		{
			XmlAttribute a = doc.CreateAttribute(name.ToLower());
			// Null or empty values are stored as an empty attribute rather than left out.
			if (value == null || string.IsNullOrEmpty(value)) a.Value = "";
			else a.Value = value;


			// Appending an attribute whose name already exists replaces the earlier one, so the
			// last write wins.
			parentNode.Attributes.Append(a);
			return a;
		}
		/// <summary>
		/// GetBoolFromAttribute treats only "1" as true, matching this encoding.
		/// </summary>
		public static XmlAttribute ToAttribute(this XmlElement parentNode, string name, bool value, XmlDocument doc)
		{
			string val = (value) ? "1" : "0";
			return ToAttribute(parentNode, name, val, doc);
		}
		#endregion


		#region Node
		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, string value)
		{
			// Names are lowercased and the element goes last among the children; duplicates are
			// not checked, so writing a name twice leaves two elements and readers see the first.
			XmlNode n = doc.CreateElement(name.ToLower());

			// Readers get the same empty string for this as for a missing element.
			if (value == null || string.IsNullOrEmpty(value)) n.InnerText = "";
			else n.InnerText = value;


			parentNode.AppendChild(n);
			return n;
		}

		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, bool value)
		{
			string val = (value) ? "1" : "0";
			return ToNode(parentNode, doc, name, val);
		}

		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, int value)
		{
			return ToNode(parentNode, doc, name, value.ToString());
		}

		/// <summary>
		/// Invariant culture keeps "." as the decimal mark, e.g. 1.5f becomes "1.5" even under a
		/// comma culture, which matters because commas separate array items.
		/// </summary>
		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, float value)
		{
			return ToNode(parentNode, doc, name, value.ToString(CultureInfo.InvariantCulture));
		}

		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, double value)
		{
			return ToNode(parentNode, doc, name, value.ToString(CultureInfo.InvariantCulture));
		}

		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, Color value)
		{
			string sVal = String.Concat(value.R, ",", value.G, ",", value.B);
			return ToNode(parentNode, doc, name, sVal);
		}

		/// <summary>
		/// The "G" pattern under invariant culture keeps whole seconds and no time zone;
		/// GetDateFromChildNode parses it with the same culture.
		/// </summary>
		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, DateTime value)
		{
			return ToNode(parentNode, doc, name, value.ToString("G", CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Null writes an empty element; otherwise values are joined by commas without spaces, e.g.
		/// {1.5, -2} gives "1.5,-2".
		/// </summary>
		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, double[] array)
		{
			if (array != null)
			{
				var sb = new System.Text.StringBuilder();
				foreach (double item in array)
				{
					if (sb.Length > 0) sb.Append(",");
					sb.Append(item.ToString(CultureInfo.InvariantCulture));
				}
				return ToNode(parentNode, doc, name, sb.ToString());
			}
			return ToNode(parentNode, doc, name, "");
		}

		/// <summary>
		/// Same layout as the double overload, e.g. {3, -4} gives "3,-4".
		/// </summary>
		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, int[] array)
		{
			if (array != null)
			{
				var sb = new System.Text.StringBuilder();
				foreach (int item in array)
				{
					if (sb.Length > 0) sb.Append(",");
					sb.Append(item.ToString());
				}
				return ToNode(parentNode, doc, name, sb.ToString());
			}
			return ToNode(parentNode, doc, name, "");
		}

		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, List<string> list)
		{
			// A null list is written as an empty array, giving a container with no s-entries.
			if (list == null) return ToNode(parentNode, doc, name, new string[0]);
			return ToNode(parentNode, doc, name, list.ToArray());
		}

		public static XmlNode ToNode(this XmlElement parentNode, XmlDocument doc, string name, string[] array)
		{
			if (array != null)
			{
				// Each string becomes a child named s0, s1 and so on in array order, e.g.
				// {"a","b"} gives <s0>a</s0><s1>b</s1>.
				XmlNode n = ToNode(parentNode, doc, name, ""); //for array contain
				int i = 0;
				foreach (var s in array)
				{
					ToNode(n as XmlElement, doc, string.Format("s{0}", i), s);
					i++;
				}
				return n;
			}
			return ToNode(parentNode, doc, name, "");
		}


		#endregion
		#endregion

		#region XML From String Helpers
		#region Child Nodes

		/// <summary>
		/// defValue covers both a missing element and empty text.
		/// </summary>
		public static string GetStringFromChildNode(this XmlNode parentNode, string nodeName, string defValue)
		{
			string ret = GetStringFromChildNode(parentNode, nodeName);
			if (string.IsNullOrEmpty(ret)) ret = defValue;
			return ret;
		}

		public static string GetStringFromChildNode(this XmlNode parentNode, string nodeName)
		{
			string returnValue = "";
			nodeName = nodeName.ToLower();
			// Only direct children are searched; InnerText of the match includes text of any
			// nested elements.
			foreach (XmlNode node in parentNode.ChildNodes)
			{
				if (node.Name.ToLower() == nodeName)
				{
					return node.InnerText;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Missing or unparsable text leaves Guid.Empty, which is swapped for a fresh Guid, so
		/// repeated reads of bad data give different values.
		/// </summary>
		public static Guid GetGuidOrNewGuidFromChildNode(this XmlNode parentNode, string nodeName)
		{
			Guid g = Guid.Empty;
			nodeName = nodeName.ToLower();
			foreach (XmlNode node in parentNode.ChildNodes)
			{
				if (node.Name.ToLower() == nodeName)
				{
					Guid.TryParse(node.InnerText, out g);
					break;
				}
			}
			return (g == Guid.Empty) ? Guid.NewGuid() : g;
		}

		/// <summary>
		/// Unlike the method above, Guid.Empty comes back when the element is missing or
		/// unparsable.
		/// </summary>
		public static Guid GetGuidFromChildNode(this XmlNode parentNode, string nodeName)
		{
			Guid g = Guid.Empty;
			nodeName = nodeName.ToLower();
			foreach (XmlNode node in parentNode.ChildNodes)
			{
				if (node.Name.ToLower() == nodeName)
				{
					Guid.TryParse(node.InnerText, out g);
					return g;
				}
			}
			return g;
		}

		/// <summary>
		/// Looks at attributes, not children, and ignores case, unlike GetStringFromAttribute,
		/// which needs the exact name.
		/// </summary>
		public static string GetStringFromNodeAttributes(this XmlNode parentNode, string nodeName)
		{
			string returnValue = "";
			nodeName = nodeName.ToLower();
			foreach (XmlNode node in parentNode.Attributes)
			{
				if (node.Name.ToLower() == nodeName)
				{
					return node.InnerText;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Missing or unparsable text gives DateTime.Now, so the result changes between calls; the
		/// next overload lets the caller pick the fallback.
		/// </summary>
		public static DateTime GetDateFromChildNode(this XmlNode parentNode, string nodeName)
		{
			DateTime dt;
			string s = GetStringFromChildNode(parentNode, nodeName);
			if (!DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
			{
				dt = DateTime.Now;
			}
			return dt;
		}

		public static DateTime GetDateFromChildNode(this XmlNode parentNode, string nodeName, DateTime emptyValue)
		{
			DateTime dt;
			string s = GetStringFromChildNode(parentNode, nodeName);
			if (!DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
			{
				dt = emptyValue;
			}
			return dt;
		}

		/// <summary>
		/// Exactly three comma parts are needed; "10,20" returns white, and "10,20,300" also ends
		/// as white because FromArgb throws for 300 and the catch keeps the default.
		/// </summary>
		public static Color GetColorFromChildNode(this XmlNode parentNode, string nodeName)
		{
			string[] sVal = GetStringFromChildNode(parentNode, nodeName).Split(',');
			Color c = Color.White;
			if (sVal.Length != 3) return c;
			try
			{
				c = Color.FromArgb(int.Parse(sVal[0]), int.Parse(sVal[1]), int.Parse(sVal[2]));
			}
			catch (Exception)
			{
			}

			return c;
		}

		/// <summary>
		/// A wrong part count returns defaultValue, but unparsable or out-of-range parts still give
		/// white.
		/// </summary>
		public static Color GetColorFromChildNode(this XmlNode parentNode, string nodeName, Color defaultValue)
		{
			string[] sVal = GetStringFromChildNode(parentNode, nodeName).Split(',');
			Color c = Color.White;
			if (sVal.Length != 3) return defaultValue;
			try
			{
				c = Color.FromArgb(int.Parse(sVal[0]), int.Parse(sVal[1]), int.Parse(sVal[2]));
			}
			catch (Exception)
			{
			}

			return c;
		}

		public static double[] GetDoubleArrayFromChildNode(this XmlNode parentNode, string nodeName)
		{
			// A missing element yields one empty part that fails to parse, so the result is an
			// empty array; bad parts are skipped, e.g. "1.5,x,NaN,2" gives {1.5, 2}.
			string[] array = GetStringFromChildNode(parentNode, nodeName).Split(',');
			if (array == null || array.Length == 0) return null;
			var ret = new List<double>();
			foreach (string s in array)
			{
				double val = double.NaN;
				if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
					if (!double.IsNaN(val)) ret.Add(val);
			}

			return ret.ToArray();
		}

		public static int[] GetIntArrayFromChildNode(this XmlNode parentNode, string nodeName)
		{
			string[] array = GetStringFromChildNode(parentNode, nodeName).Split(',');
			if (array == null || array.Length == 0) return null;
			var ret = new List<int>();
			foreach (string s in array)
			{
				int val = -1;
				// NumberStyles.Integer rejects a decimal point, so "3,4.5,5" gives {3, 5}.
				if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out val)) ret.Add(val);
			}

			return ret.ToArray();
		}

		public static bool GetBoolFromChildNode(this XmlNode parentNode, string nodeName)
		{
			return GetBoolFromChildNode(parentNode, nodeName, false);
		}

		/// <summary>
		/// Only the exact text "1" is true; "true" gives false, and empty or missing text gives
		/// defValue.
		/// </summary>
		public static bool GetBoolFromChildNode(this XmlNode parentNode, string nodeName, bool defValue)
		{
			string s = GetStringFromChildNode(parentNode, nodeName);
			if (string.IsNullOrEmpty(s)) return defValue;
			return s == "1";
		}

		public static int GetIntFromChildNode(this XmlNode parentNode, string nodeName)
		{
			int ret = 0;
			// TryParse sets ret to 0 on failure, so missing or unparsable text yields 0.
			int.TryParse(GetStringFromChildNode(parentNode, nodeName), NumberStyles.Any, CultureInfo.InvariantCulture, out ret);
			return ret;
		}
		public static float GetFloatFromChildNode(this XmlNode parentNode, string nodeName)
		{
			float ret = 0;
			float.TryParse(GetStringFromChildNode(parentNode, nodeName), NumberStyles.Any, CultureInfo.InvariantCulture, out ret);
			return ret;
		}


		public static int GetIntFromChildNode(this XmlNode parentNode, string nodeName, int defValue)
		{
			int ret = 0;
			// Missing or empty text parses defValue's string, so "" with default 7 gives 7, while
			// "abc" gives 0, not defValue.
			int.TryParse(GetStringFromChildNode(parentNode, nodeName, defValue.ToString()), NumberStyles.Any, CultureInfo.InvariantCulture, out ret);
			return ret;
		}

		public static double GetDoubleFromChildNode(this XmlNode parentNode, string nodeName, double valueIfMissing = 0)
		{
			double ret = valueIfMissing;
			// valueIfMissing covers only missing or empty text; unparsable text gives 0 because
			// TryParse overwrites ret on failure.
			double.TryParse(GetStringFromChildNode(parentNode, nodeName, valueIfMissing.ToString(CultureInfo.InvariantCulture)), NumberStyles.Any, CultureInfo.InvariantCulture, out ret);
			return ret;
		}
		#endregion


		#region Attribute

		public static string GetStringFromAttribute(this XmlNode thisNode, string nodeName)
		{
			// GetNamedItem matches the exact name, so names that ToAttribute lowercased must be
			// looked up in lowercase; a missing attribute gives an empty string.
			XmlNode a = thisNode.Attributes.GetNamedItem(nodeName);
			if (a != null) return a.Value;
			return "";
		}

		public static DateTime GetDateFromAttribute(this XmlNode thisNode, string nodeName)
		{
			DateTime tmpDate;
			try
			{
				// A missing attribute makes GetNamedItem return null and the Value access throw;
				// the catch turns that into DateTime.Now, as for unparsable text.
				if (!DateTime.TryParse(thisNode.Attributes.GetNamedItem(nodeName).Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out tmpDate))
				{
					tmpDate = DateTime.Now;
				}
			}
			catch (Exception)
			{
				tmpDate = DateTime.Now;
			}
			return tmpDate;
		}

		public static bool GetBoolFromAttribute(this XmlNode thisNode, string nodeName)
		{
			bool ret = false;
			// Only "1" is true; a missing attribute reads as "" and gives false.
			if (GetStringFromAttribute(thisNode, nodeName) == "1") ret = true;
			return ret;
		}

		public static int GetIntFromAttribute(this XmlNode thisNode, string nodeName)
		{
			// Missing, empty or unparsable values give 0; NumberStyles.Any accepts a group
			// separator, so "1,000" gives 1000.
			int ret = 0;
			XmlNode a = thisNode.Attributes.GetNamedItem(nodeName);
			if (a != null && !string.IsNullOrEmpty(a.Value))
			{
				int.TryParse(a.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out ret);
				return ret;
			}
			return ret;
		}

		public static float GetFloatFromAttribute(this XmlNode thisNode, string nodeName)
		{
			// Same rules as GetIntFromAttribute, with a decimal point allowed.
			float ret = 0;
			XmlNode a = thisNode.Attributes.GetNamedItem(nodeName);
			if (a != null && !string.IsNullOrEmpty(a.Value))
			{
				float.TryParse(a.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out ret);
				return ret;
			}
			return ret;
		}

		#endregion

		#region Special CHILD Node (String List et al)
		/// <summary>
		/// nodeName is lowercased, so the match ignores case. Every child of each matching element
		/// becomes one entry in document order, whatever its name. Duplicate matching elements are
		/// concatenated.
		/// </summary>
		public static List<string> GetStringListFromChildNode(this XmlNode parentNode, string nodeName)
		{
			var ret = new List<string>();
			nodeName = nodeName.ToLower();
			foreach (XmlNode node in parentNode.ChildNodes)
			{
				if (node.Name.ToLower() == nodeName)
				{
					foreach (object cnr in node.ChildNodes)
					{
						// Any child node, a comment included, adds its InnerText, since nothing
						// filters by node type.
						XmlNode cn = cnr as XmlNode;
						if (cn != null)
						{
							string s = cn.InnerText;
							if (s != null) ret.Add(s);
						}
					}
				}
			}
			return ret;
		}

		public static string[] GetStringArrayFromChildNode(this XmlNode parentNode, string nodeName)
		{
			// Same matching and order as GetStringListFromChildNode, as an array.
			return XMLHelper.GetStringListFromChildNode(parentNode, nodeName).ToArray();
		}
		#endregion

		#region GetChildNode
		public static XmlNode GetChildNode(this XmlNode parentNode, string nodeName)
		{
			// Null is returned when no direct child matches the name, ignoring case.
			XmlNode ret = null;
			nodeName = nodeName.ToLower();
			foreach (XmlNode node in parentNode.ChildNodes)
			{
				if (node.Name.ToLower() == nodeName)
				{
					return node;
				}
			}
			return ret;
		}
		#endregion

		#endregion

		#region Object Serilaization Helpers

		#region Serilaize

		public static XmlElement SerializeToXMLNode(object classOBJ)
		{
			XmlSerializer xms = new XmlSerializer(classOBJ.GetType());
			StringWriter sw = new StringWriter();

			xms.Serialize(sw, classOBJ);
			string t = sw.ToString();
			sw.Close();

			XmlDocument xd = new XmlDocument();
			xd.LoadXml(t);

			return null;
		}

		public static string SerializeToString(object classOBJ)
		{
			// The object's runtime type drives the serializer, so a null argument throws at
			// GetType; StringWriter is UTF-16, so the declaration names utf-16.
			XmlSerializer xms = new XmlSerializer(classOBJ.GetType());
			StringWriter sw = new StringWriter();
			xms.Serialize(sw, classOBJ);
			string t = sw.ToString();
			sw.Close();
			return t;
		}

		public static bool SerializeToXMLFile(object classOBJ, string fileName)
		{
			XmlSerializer xms = new XmlSerializer(classOBJ.GetType());
			// StreamWriter creates or overwrites the file; the method returns true or throws,
			// never false.
			TextWriter tw = new StreamWriter(fileName);
			xms.Serialize(tw, classOBJ);
			tw.Close();
			return true;
		}

		#endregion

		#region Deserialize
		public static object DeSerializeFromXMLFile(object classOBJ, string fileName)
		{
			// A missing file throws from the FileStream constructor without the message prefix
			// added below.
			FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			XmlSerializer xms = new XmlSerializer(classOBJ.GetType());
			// classOBJ only supplies the type; the result is the object Deserialize builds.
			object returnClassOBJ = classOBJ;
			try
			{
				returnClassOBJ = xms.Deserialize(fs);
			}
			catch (Exception e)
			{
				throw new Exception("Cannot Deserialize File. " + e.Message);
			}

			fs.Close();
			return returnClassOBJ;
		}

		#endregion

		#endregion
	}
	#endregion
}
