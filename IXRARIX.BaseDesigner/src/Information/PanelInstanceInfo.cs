/*
 * Property-editor wrapper for a panel product insert that exposes its panel schedule as a
 * read-only drawing entity.
 */
using System.ComponentModel;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.BaseDesigner.Information
{
  public class PanelInstanceInfo : InstanceInfo
  {
    public PanelInstanceInfo(int drawingID,  ProductInsert ent, int uid) : base(drawingID, ent, uid)
    {
    }

    [Browsable(true)]
    [ReadOnly(true)]
    [Category("Panel")]
    [DisplayName("Panel Schedule")]
    public DrawingEntity PanelSchedule
    {
      get
      {
        // A new DrawingEntity is built on each read.
        return new DrawingEntity(designerID, this.Ent);
      }
    }
	
  }
}
