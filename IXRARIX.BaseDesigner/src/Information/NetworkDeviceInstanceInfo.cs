/*
 * Presents a placed network device insert as an editable property set: product type, tag,
 * orientation, location, label wipeout, zones and connection figures. Most properties read and
 * write the inherited Ent. The distance ones go through the inherited Node, with -1 meaning no
 * node. The device count is recomputed on each read from connection data for this entity and
 * drawing, and the riser link is looked up through the project UI on each read.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Riser;
using IXRARIX.Project;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Information
{
    public class NetworkDeviceInstanceInfo : InstanceInfo
   {
      /// <summary>
      /// Copies the insert's product, color and layer into this object, and starts with no
      /// connection and an empty zone list, so Zones reads as an empty string until zones are
      /// added.
      /// </summary>
      public NetworkDeviceInstanceInfo(int drawingID, ProductInsert ent, int uid) : base(drawingID, ent, uid)
      {
         designerID = drawingID;
         base.Ent = ent;
         ProductID = ent.ProductID;
         Color = ent.Color;
         Layer = ent.Layer;
         isConnected = false;
         InZones = new List<Zone>();
      }

      [Browsable(true)]
      [DisplayName("Type")]
      [Category("Product")]
      [Editor("combo", "products")]
      public override int ProductID
      {
         get { return GetProduct(); }
         set { SetProduct(value); }
      }
      [Browsable(true)]
      [DisplayName("Tag")]
      [Category("Product")]
      public string Tag
      {
         get { return Ent.Name; }
         set
         {
            // refreshSymbol is raised on every assignment, even when the new tag equals the old
            // one.
            base.Ent.refreshSymbol = true;
            base.Ent.Name = value;
         }
      }

      [Browsable(false)]
      [DisplayName("Switch Leg")]
      [Category("Product")]
      public string SwitchLeg { get; set; }

      [Browsable(true)]
      [DisplayName("Orientation")]
      [Category("Product")]
      public double SymbolOrientation { get => Ent.Orientation; set => Ent.Orientation = value; }


      [Browsable(true)]
      [DisplayName("Location")]
      [Category("Product")]
      [Editor("3d", "")]
      public Vector3 Basepoint
      {
         get { return Ent.Basepoint; }
         set
         {
            // Only a change in Z marks the height as user-set: (0,0,3) to (5,5,3) leaves the flag
            // as it was, while (0,0,3) to (0,0,4) sets it; this setter never clears it.
            if (Ent != null)
            {
               if (Ent.Basepoint.Z != value.Z)
               {
                  Ent.UserChangedHeight = true;
               }
            }

            Ent.Basepoint = value;
         }
      }

      [Browsable(true)]
      [DisplayName("Label Wipeout")]
      [Category("Product")]
      [Editor("2d", "")]
      public bool LabelWipeout
      {
         get
         {
            // A symbol without a "Label" attribute reports no wipeout, and setting the property on
            // it does nothing.
            return Ent.Attributes.ContainsKey("Label") && Ent.Attributes["Label"].Wipeout;
         }
         set
         {
            if (Ent.Attributes.ContainsKey("Label"))
            {
               Ent.Attributes["Label"].Wipeout = value;
            }
         }
      }

      [Browsable(true)]
      [DisplayName("Connected")]
      [ReadOnly(true)]
      [Category("Connection")]
      public bool isConnected
      {
         get;
         set;
      }

      [Browsable(true)]
      [ReadOnly(true)]
      [DisplayName("Device Count")]
      [Category("Connection")]
      public int DeviceCount
      {
         get {
            // With no entity the count is 0; otherwise it comes from the gateway count for this
            // entity ID in this drawing.
            if(Ent == null)
            {
               return 0;
            }

            return Connection.GetGatewayDeviceCount(Ent.ID, designerID);
         }
      }

      [Browsable(true)]
      [DisplayName("Distance")]
      [ReadOnly(true)]
      [Category("Connection")]
      public double StrightLineDistance
      {
         get {
            if (Node != null)
            {
               return Node.LinearDistance;
            }
            return -1;
         }
      }

      [Browsable(true)]
      [DisplayName("Override")]
      [Category("Connection")]
      [Description("Sepecify a wire length")]
      public double UserDistance
      {
         get
         {
            // Same rules as the wire info: -1 when there is no node, and negative overrides are
            // ignored.
            if (Node != null)
            {
               return Node.UserDistanceToParent;
            }
            return -1;
         }
         set
         {
            if (Node != null && value >= 0)
            {
               Node.UserDistanceToParent = value;
            }
         }
      }

      [Browsable(true)]
      [DisplayName("Zones")]
      [Category("Zones")]
      public List<Zone> InZones { get; set; }

      [Browsable(false)]
      public string Zones
      {
         get
         {
            // Joins zone labels with ", " between them: zones labelled A and B give "A, B", and an
            // empty list gives "". InZones must not be null here.
            var result = "";
            foreach (Zone z in InZones)
            {
               if (result.Length > 0)
               {
                  result += ", ";
               }
               result += z.Label;
            }
            return result;
         }
      }
      [Browsable(true)]
      [DisplayName("Riser")]
      [Category("Navigation")]
      [Description("Navigate to the corresponding riser for this product (if it exists)")]
      public R2Identifier? GoToRiser
      {
         get
         {
            // Has no setter, so the display can only follow the link; it is looked up by drawing
            // ID and entity ID on every read.
            return IXRARIX.Project.Project.Instance.UI.FindRiserIDForEnt(designerID, Ent.ID);
         }
      }
   }
}
