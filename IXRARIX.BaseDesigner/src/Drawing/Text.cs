/*
 * Draws a text label as a rectangle shape carrying content, font, alignment and rotation. Scaling
 * resizes the font by the vertical factor, and mirroring moves only the base point. GetBounds
 * measures the text through the project's helper and rotates the result by the orientation.
 * Similar compares only layer, colour and content.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Drawing
{
    using Project = IXRARIX.Project;
	public class Text : Rectangle, IConnectable
	{
		#region FIELDS
		[Browsable(true), DisplayName("Text"), Category("Text")]
		public String Content { get; set; }
		[Browsable(true), DisplayName("Font"), Category("Text")]
		public Font Font { get; set; }

		public enum TextRotation { None, Vertical90, Vertical270 };

		/// <summary>
		/// Re-exposes the base Width under the Text category; reads and writes go straight to
		/// base.Width.
		/// </summary>
		[Browsable(true), DisplayName("Width"), Category("Text")]
		public new Double Width {
			get { return base.Width; }
			set { base.Width = value; }
		}

		[Browsable(true), DisplayName("Horizontal Align"), Category("Text")]
		public HAlign HorizontalAlignment { get; set; }

		[Browsable(true), DisplayName("Vertical Align"), Category("Text")]
		public VAlign VerticalAlignment { get; set; }

		[Browsable(false)]
		public TextRotation Rotation { get; set; }
		[Browsable(false)]
		public LineStyle Style { get; set; }
		[Browsable(false)]
		public Double Length { get; set; }
		[Browsable(false)]
		public FillStyle Fill { get; set; }
		[Browsable(false), DisplayName("Screen Locked")]
		public Boolean IsScreenLocked { get; set; }

		[Browsable(true), DisplayName("Wipeout"), Category("Text")]
		public Boolean HasWipeout { get; set; }

		[Browsable(true), ReadOnly(true), Category("DEBUG")]
		public Int32 ConnectionID { get; set; }
		#endregion

		/// <summary>
		/// The public constructors start from the shared Arial size-1 font and black; the private
		/// one leaves both unset.
		/// </summary>
		public Text(Int32 id) : base(id)
		{
			Font = DefaultFont;
            Color = Color.Black;
		}
		public Text(Int32 id, String content) : base(id)
		{
			Font = DefaultFont;
            Color = Color.Black;
            Content = content;
		}

		private Text() { }

        #region PROPERTIES
        private const String DefaultFamilyName = "Arial";
		private const Single DefaultFontSize = 1f;
		private static Font defaultFont = new Font(DefaultFamilyName, DefaultFontSize);
		public static Font DefaultFont { get { return defaultFont; } }

		[Browsable(false), DisplayName("Area"), Category("Rectangle")]
		public override double Area { get { return 0; } }

		#endregion

		public enum HAlign { Left, Center, Right }
		public enum VAlign { Top, Center, Bottom }

		#region METHODS

		/// <summary>
		/// Only yScale changes the font: size 1 with yScale 2.5 becomes 2.5, whatever xScale is.
		/// </summary>
		public override void Scale(Vector3 basepoint, Double xScale, double yScale)
		{
			base.Scale(basepoint, xScale, yScale);
			if(Font != null)
				Font = new Font(Font.FontFamily, Font.Size * (Single)yScale, Font.Style);
		}
		/// <summary>
		/// Orientation and alignment are unchanged, so the text is not flipped.
		/// </summary>
		public override void Mirror(Vector3 mirrorStart, Vector3 mirrorEnd)
		{
			this.Basepoint = MirrorPoint(mirrorStart, mirrorEnd, this.Basepoint);
		}

		/// <summary>
		/// Stores the helper's unrotated bounds in bounds. When requested and Orientation is
		/// non-zero, the corners are rotated about Basepoint and replaced by the bounds of the
		/// rotated outline.
		/// </summary>
		public Rectangle GetBounds(Boolean accountForOrientation = true)
		{
			bounds = Project.Project.Instance.TextBoundsHelper.GetTextBounds(this);
			if (accountForOrientation && Orientation != 0)
			{
				Vector3[] verts = this.bounds.GetVertices();
				Polyline p = new Polyline(-1, verts);
				p.Rotate(this.Basepoint, this.Orientation);
				this.bounds = p.GetBounds();
			}
			return this.Bounds;
		}
		
		/// <summary>
		/// Position, font and size are ignored. An entity that is not a Text never matches.
		/// </summary>
		public override Boolean Similar(Entity compare)
		{
			if (compare.Layer == Layer && compare.Color == Color)
			{
				Text p = (compare as Text);
				if (p != null)
				{
					if (Content == p.Content)
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion
	}
}
