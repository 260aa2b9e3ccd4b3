/*
 * Represents a named phase with an ID, a GUID, a line style, a colour and an Existing flag. A new
 * phase gets a fresh GUID, a dashed style of width 2 and the current DefaultColor. The copy
 * constructor keeps the original's GUID and other values under a new ID.
 */
using System;
using System.Drawing;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Products
{
	public class Phase
	{
		private Phase() { }
		public Phase(int id, string name)
		{
			ID = id;
			Guid = Guid.NewGuid();
			Name = name;
			Style = new LineStyle(2, LineStyle.openGLStyles.DASHED);
			Color = DefaultColor;
		}
		public Phase(Phase original, int newID)
		{
			ID = newID;
			Guid = original.Guid;
			Name = original.Name;
			Style = original.Style;
			Color = original.Color;
			Existing = original.Existing;
		}

		public int ID { get; private set; }
		public Guid Guid { get; internal set; }
		public string Name { get; set; }
		public LineStyle Style { get; set; }
		public Color Color { get; set; }
		public bool Existing { get; set; }
		/// <summary>
		/// Changing this static value affects only phases constructed afterwards.
		/// </summary>
		public static Color DefaultColor = Color.Green;
	}
}
