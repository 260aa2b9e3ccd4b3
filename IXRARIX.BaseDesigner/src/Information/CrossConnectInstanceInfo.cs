/*
 * Exposes a cross-connection wire's properties for display, grouped by category attributes.
 * Distance, length override and port number all read and write the inherited Node. When Node is
 * null, each getter returns -1 and each setter does nothing. The product type comes from the
 * inherited GetProduct and is shown read-only, and the navigation target is a plain stored entity.
 */
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System;
using System.ComponentModel;
using IXRARIX.BaseDesigner.Drawing;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Riser;

namespace IXRARIX.BaseDesigner.Information
{
   public class CrossConnectInstanceInfo : WireInstanceInfo
   {
      /// <summary>
      /// Backing field for CrossConnection; nothing in this class assigns it, so it stays null
      /// until a caller sets the property.
      /// </summary>
      DrawingEntity _CrossConnection;
      public CrossConnectInstanceInfo(Entity ent) : base(ent)
      {
      }

      [Browsable(true)]
      [DisplayName("Type")]
      [Editor("combo", "products")]
      [ReadOnly(true)]
      [Category("Connection")]
      public override int ProductID
      {
         // Only a getter is overridden, so the shown type always comes from GetProduct and cannot
         // be changed through this property.
         get { return GetProduct(); }
      }


      [Browsable(true)]
      [DisplayName("Distance")]
      [ReadOnly(true)]
      [Category("Connection")]
      public double StrightLineDistance
      {
         get
         {
            if (Node != null)
            {
               return Node.LinearDistance;
            }
            // -1 signals that no connection node is attached.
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
            if (Node != null)
            {
               return Node.UserDistanceToParent;
            }
            return -1;
         }
         set
         {
            // Negative values are ignored, so 0 is the smallest override accepted; setting -5
            // leaves the stored distance unchanged.
            if (Node != null && value >= 0)
            {
               Node.UserDistanceToParent = value;
            }
         }
      }


      /// <summary>
      /// Hidden from display by Browsable(false); no member of this class assigns it.
      /// </summary>
      [Browsable(false)]
      [DisplayName("As Drawn")]
      [ReadOnly(true)]
      [Category("Distance")]
      public double SplineLength { get; set; }

      [Browsable(true)]
      [ReadOnly(true)]
      [DisplayName("Connection")]
      [Category("Navigation")]
      [Description("Navigate to the device at the other end of this connection")]
      public DrawingEntity CrossConnection
      {
         get {
            return _CrossConnection; }
         set => _CrossConnection = value;
      }

      [Browsable(true)]
      [DisplayName("Port Number")]
      [Category("Connection")]
      [Description("Sepecify the port number for this connection")]
      public int PortNumber
      {
         get
         {
            if (Node != null)
            {
               return Node.ChildNumber;
            }
            return -1;

         }
         set
         {
            // Port numbers start at 1: 0 and negatives are dropped silently, unlike UserDistance,
            // which accepts 0.
            if (Node != null && value > 0)
            {
               Node.ChildNumber = value;
            }
         }
      }
   }
}
