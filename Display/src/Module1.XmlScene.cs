/*
 * Loads a scene description from an XML file into native entity and face-material vectors, and
 * supplies small helpers that read or write one typed child element of an XML node. readXMLFile
 * loads the document, reads an optional Materials section first, then passes either the Scene
 * element or the root to computeElements, which runs each per-kind reader over that node in a
 * fixed order. Native string pointers become managed strings through c_str before any XPath
 * lookup. A bitmap rescaling helper and a bridge that converts native errors for a managed handler
 * sit alongside.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime;
using System.Security.Permissions;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security;
using System.Resources;
using System.Runtime.InteropServices;
using System.Management;

#pragma warning disable 0109


internal unsafe partial class Module1
{
	/// <summary>
	/// Falls back to defaultValue only when the named child is absent; a child whose text is not
	/// "True" or "False" (any case) makes Convert.ToBoolean throw instead.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ReadBoolean(XmlNode xmlNode, std.String* name, [MarshalAs(UnmanagedType.U1)] bool defaultValue)
	{
		bool value;
		XmlNode child;
		string nodeName = new string(Module1.c_str((std.StringVal*)name));
		child = xmlNode.SelectSingleNode(nodeName);
		bool found = child != null;
		if (found)
		{
			value = Convert.ToBoolean(child.InnerText);
		}
		else
		{
			value = defaultValue;
		}
		return value;
	}

	/// <summary>
	/// A missing DepthLevel yields 0, while present but non-numeric text throws.
	/// </summary>
	internal static int ReadDepthLevel(XmlNode xmlNode)
	{
		int result = 0;
		XmlNode child = xmlNode.SelectSingleNode("DepthLevel");
		bool found = child != null;
		if (found)
		{
			result = Convert.ToInt32(child.InnerText);
		}
		return result;
	}

	internal static unsafe SelmeVex.AB_Math.Vector3* ReadDirection(SelmeVex.AB_Math.Vector3* _this, XmlNode xmlNode)
	{
		XmlNode direction = xmlNode.SelectSingleNode("Direction");
		double z;
		double y;
		double x = Convert.ToDouble(direction.SelectSingleNode("X").InnerText);
		y = Convert.ToDouble(direction.SelectSingleNode("Y").InnerText);
		z = Convert.ToDouble(direction.SelectSingleNode("Z").InnerText);
		Module1.Set(_this, x, y, z);
		return _this;
	}

	internal static unsafe double ReadDouble(XmlNode xmlNode, std.String* name, double defaultValue)
	{
		double result;
		XmlNode child;
		string nodeName = new string(Module1.c_str((std.StringVal*)name));
		child = xmlNode.SelectSingleNode(nodeName);
		bool found = child != null;
		if (found)
		{
			result = Convert.ToDouble(child.InnerText);
		}
		else
		{
			result = defaultValue;
		}
		return result;
	}

	/// <summary>
	/// The same holds for Id, Style, Thickness and Scale: the element is required, unlike the
	/// defaulted readers.
	/// </summary>
	internal static int ReadID(XmlNode xmlNode)
	{
		return Convert.ToInt32(xmlNode.SelectSingleNode("Id").InnerText);
	}

	internal static unsafe SelmeVex.AB_Math.Vector3* ReadOrigin(SelmeVex.AB_Math.Vector3* _this, XmlNode xmlNode)
	{
		XmlNode origin = xmlNode.SelectSingleNode("Origin");
		double z;
		double y;
		double x = Convert.ToDouble(origin.SelectSingleNode("X").InnerText);
		y = Convert.ToDouble(origin.SelectSingleNode("Y").InnerText);
		z = Convert.ToDouble(origin.SelectSingleNode("Z").InnerText);
		Module1.Set(_this, x, y, z);
		return _this;
	}

	internal static int ReadStyle(XmlNode xmlNode)
	{
		return Convert.ToInt32(xmlNode.SelectSingleNode("Style").InnerText);
	}

	internal static float ReadThickness(XmlNode xmlNode)
	{
		return Convert.ToSingle(xmlNode.SelectSingleNode("Thickness").InnerText);
	}

	internal static float ReadScaleThickness(XmlNode xmlNode)
	{
		return Convert.ToSingle(xmlNode.SelectSingleNode("Scale").InnerText);
	}

	internal static unsafe string GetManagedString(std.String* s)
	{
		return new string(Module1.c_str((std.StringVal*)s));
	}

	/// <summary>
	/// Scales the whole source onto the whole target. For example, a 400x300 source drawn into a
	/// 200x150 target halves both axes. SourceCopy replaces destination pixels, alpha included,
	/// rather than blending. TileFlipXY mirrors edge pixels for the bicubic filter, so borders are
	/// not blended with pixels outside the image.
	/// </summary>
	internal static void GraphicsHighest(Bitmap originalBitmap, Bitmap newBitmap)
	{
		Graphics graphics = Graphics.FromImage(newBitmap);
		graphics.CompositingMode = CompositingMode.SourceCopy;
		graphics.CompositingQuality = CompositingQuality.HighQuality;
		graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
		graphics.SmoothingMode = SmoothingMode.HighQuality;
		graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
		ImageAttributes imageAttributes = new ImageAttributes();
		try
		{
			imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
			int height = newBitmap.Height;
			int width = newBitmap.Width;
			Rectangle rectangle = new Rectangle(0, 0, width, height);
			int sourceHeight = originalBitmap.Height;
			int sourceWidth = originalBitmap.Width;
			graphics.DrawImage(originalBitmap, rectangle, 0, 0, sourceWidth, sourceHeight, GraphicsUnit.Pixel, imageAttributes);
		}
		finally
		{
			if (imageAttributes != null)
			{
				((IDisposable)imageAttributes).Dispose();
			}
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
	}

	internal static unsafe void readXMLFile(std.String* fileName, std.EntityVector* entities, std.FaceMaterialVector* faceMaterials)
	{
		XmlElement root;
		XmlNode scene;
		XmlNode materials;
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, Load does not fetch external DTDs or entities.
		xmlDocument.XmlResolver = null;
		string path = new string(Module1.c_str((std.StringVal*)fileName));
		xmlDocument.Load(path);
		root = xmlDocument.DocumentElement;
		materials = root.SelectSingleNode("Materials");
		bool hasMaterials = materials != null;
		if (hasMaterials)
		{
			// Materials are read before any scene entity.
			Module1.ReadMaterials(materials, faceMaterials);
		}
		scene = root.SelectSingleNode("Scene");
		bool hasScene = scene != null;
		if (hasScene)
		{
			Module1.computeElements(scene, entities);
		}
		else
		{
			// With no Scene element, the root itself is treated as the container of entities.
			Module1.computeElements(root, entities);
		}
	}

	/// <summary>
	/// Every reader gets the same container node and entity vector, so this call order decides
	/// which entity kind each reader handles before the next.
	/// </summary>
	internal static unsafe void computeElements(XmlNode xmlNode, std.EntityVector* entities)
	{
		Module1.ReadGround(xmlNode, entities);
		Module1.ReadCamera(xmlNode, entities);
		Module1.ReadBox(xmlNode, entities);
		Module1.ReadCylinder(xmlNode, entities);
		Module1.ReadCone(xmlNode, entities);
		Module1.ReadSphere(xmlNode, entities);
		Module1.ReadTorus(xmlNode, entities);
		Module1.ReadPlane(xmlNode, entities);
		Module1.ReadArrow(xmlNode, entities);
		Module1.ReadCircle(xmlNode, entities);
		Module1.ReadSolidPolygon(xmlNode, entities);
		Module1.ReadSolidPolygonWith3Vertexs(xmlNode, entities);
		Module1.ReadPolygon(xmlNode, entities);
		Module1.ReadPolygonWith3Vertexs(xmlNode, entities);
		Module1.ReadTriangle(xmlNode, entities);
		Module1.ReadLine(xmlNode, entities);
		Module1.ReadCoordinateSystem(xmlNode, entities);
	}

	/// <summary>
	/// Values are written with ToString under the current culture, matching the Convert calls in
	/// the readers. A file written under one culture may not parse under another, for example "1,5"
	/// against "1.5".
	/// </summary>
	internal static void ExportDepthLevel(XmlTextWriter writer, int depthLevel)
	{
		string value = depthLevel.ToString();
		writer.WriteElementString("DepthLevel", value);
	}

	internal static void ExportID(XmlTextWriter writer, int id)
	{
		string value = id.ToString();
		writer.WriteElementString("Id", value);
	}

	internal static void ExportStyle(XmlTextWriter writer, int style)
	{
		string value = style.ToString();
		writer.WriteElementString("Style", value);
	}

	internal static void ExportThickness(XmlTextWriter writer, float thickness)
	{
		string value = thickness.ToString();
		writer.WriteElementString("Thickness", value);
	}

	/// <summary>
	/// Written as double text but parsed back by ReadScaleThickness as a float, so the value
	/// returns rounded to single precision.
	/// </summary>
	internal static void ExportScaleThickness(XmlTextWriter writer, double scale)
	{
		string value = scale.ToString();
		writer.WriteElementString("Scale", value);
	}

	/// <summary>
	/// Converts the native error with fromAB_Errors and hands the result to the managed
	/// HandleError.
	/// </summary>
	internal static unsafe void SendErrorToNet(AB_Error.Error* err)
	{
		SelmeVex.EvneZo.SendErrorToNet_Net.HandleError(Module1.fromAB_Errors(err));
	}
}
