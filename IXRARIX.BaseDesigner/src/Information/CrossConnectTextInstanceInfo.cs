/*
 * Wraps a Text entity as the property object for a cross-connection label, forwarding most
 * properties straight to the wrapped text. Browsable shows only the content, connection ID, port
 * number and navigation target. The port number is not kept on the text; each read or write looks
 * up the connection node by the text's ConnectionID in the project-wide connection tree. Product
 * handling is stubbed: GetProduct always reports -1 and SetProduct just returns its argument.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Information
{
   public class CrossConnectTextInstanceInfo : BaseInstanceInfo
   {

      /// <summary>
      /// Drawing ID given at construction; no member of this class reads it.
      /// </summary>
      internal int designerID;

      /// <summary>
      /// Same Text passed to the base constructor, kept typed as Text so the forwarding properties
      /// reach text-specific members; they dereference it without a null check, so a null text
      /// makes them throw.
      /// </summary>
      internal Text aText;
      DrawingEntity _CrossConnection;

      public CrossConnectTextInstanceInfo(int drawingID, Text txt) : base(txt)
      {
         designerID = drawingID;
         aText = txt;
      }
      /// <summary>
      /// -1 means this text carries no product, so ProductID always reads -1.
      /// </summary>
      public override int GetProduct()
      {
         return -1;
      }
      /// <summary>
      /// Returns the id without storing it, so assigning ProductID leaves no lasting change.
      /// </summary>
      public override int SetProduct(int id)
      {
         return id;
      }

      [Browsable(false)]
      [DisplayName("Product")]
      [Editor("combo", "products")]
      [Category("Room")]
      public override int ProductID
      {
         get { return GetProduct(); }
         set { SetProduct(value); }
      }

      /// <summary>
      /// ReadOnly only affects the display; the setter still writes through to the text when called
      /// from code.
      /// </summary>
      [Browsable(true)]
      [DisplayName("Text")]
      [Category("Text")]
      [ReadOnly(true)]
      public string Content
      {
         get { return aText.Content; }
         set { aText.Content = value; }
      }

      [Browsable(false)]
      [DisplayName("Font")]
      [Category("Text")]
      [ReadOnly(true)]
      public System.Drawing.Font Font
      {
         get { return aText.Font; }
         set { aText.Font = value; }
      }

      [Browsable(false)]
      [DisplayName("Width")]
      [Category("Text")]
      [ReadOnly(true)]
      public double Width
      {
         get { return aText.Width; }
         set { aText.Width = value; }
      }

      [Browsable(false)]
      [DisplayName("Horizontal Align")]
      [Category("Text")]
      [ReadOnly(true)]
      public Text.HAlign HorizontalAlignment
      {
         get { return aText.HorizontalAlignment; }
         set { aText.HorizontalAlignment = value; }
      }

      [Browsable(false)]
      [DisplayName("Vertical Align")]
      [Category("Text")]
      [ReadOnly(true)]
      public Text.VAlign VerticalAlignment
      {
         get { return aText.VerticalAlignment; }
         set { aText.VerticalAlignment = value; }
      }

      [Browsable(false)]
      public Text.TextRotation Rotation
      {
         get { return aText.Rotation; }
         set { aText.Rotation = value; }
      }

      [Browsable(false)]
      public LineStyle Style
      {
         get { return aText.Style; }
         set { aText.Style = value; }
      }

      [Browsable(false)]
      public double Length
      {
         get { return aText.Length; }
         set { aText.Length = value; }
      }

      [Browsable(false)]
      public FillStyle Fill
      {
         get { return aText.Fill; }
         set { aText.Fill = value; }
      }

      [Browsable(false)]
      [DisplayName("Screen Locked")]
      public bool IsScreenLocked
      {
         get { return aText.IsScreenLocked;  }
         set { aText.IsScreenLocked = value; }
      }
      [Browsable(false)]
      [DisplayName("Wipeout")]
      [Category("Text")]
      public bool HasWipeout
      {
         get { return aText.HasWipeout; }
         set { aText.HasWipeout = value; }
      }

      /// <summary>
      /// PortNumber treats a negative value here as "no connection" and skips the lookup.
      /// </summary>
      [Browsable(true)]
      [ReadOnly(true)]
      [Category("DEBUG")]
      public int ConnectionID
      {
         get { return aText.ConnectionID; }
         set { aText.ConnectionID = value; }
      }
      [Browsable(true)]
      [DisplayName("Port Number")]
      [Category("Connection")]
      [Description("Sepecify the port number for this connection")]
      public int PortNumber
      {
         get
         {
            // ID 0 is still searched. The node is fetched fresh on each read, so the value follows
            // any change made through the connection tree.
            if (ConnectionID >= 0)
            {
               ConnectionNode cn = IXRARIX.Project.Project.Instance.Connections.FindNode(ConnectionID);
               // When FindNode returns no node for this ID, the getter falls back to -1.
               if (cn != null)
               {
                  return cn.ChildNumber;
               }
            }
            return -1;
         }
         set
         {
            // Port numbers below 1 are ignored, as is any value when ConnectionID is negative or
            // no node is found.
            if (value > 0 && ConnectionID >= 0)
            {
               ConnectionNode cn = IXRARIX.Project.Project.Instance.Connections.FindNode(ConnectionID);
               if (cn != null)
               {
                  cn.ChildNumber = value;
               }
            }
         }
      }

      [Browsable(false)]
      [Category("Position")]
      public double Orientation
      {
         get { return aText.Orientation; }
         set { aText.Orientation = value; }
      }

      [Browsable(false)]
      [DisplayName("Location")]
      [Editor("2d", "")]
      [Category("Position")]
      public Vector3 Basepoint
      {
         get { return aText.Basepoint; }
         set { aText.Basepoint = value; }
      }

      /// <summary>
      /// Held only in this object rather than on the text, so a new info object for the same text
      /// starts with it unset.
      /// </summary>
      [Browsable(true)]
      [ReadOnly(true)]
      [DisplayName("Connection")]
      [Category("Navigation")]
      [Description("Navigate to the device at the other end of this connection")]
      public DrawingEntity CrossConnection
      {
         get => _CrossConnection;
         set => _CrossConnection = value;
      }
      [Browsable(false)]
      [DisplayName("Color")]
      [Category("Display")]
      public System.Drawing.Color Color
      {
         get { return aText.Color; }
         set { aText.Color = value; }
      }
   }
}
