/*
 * Presents a phase outline (a drawn line plus its label) as editable properties; the Phase object
 * is supplied after construction through SetPhase. Name, Existing and color read and write the
 * phase when one is set, and fall back to defaults otherwise. Color and line style also update the
 * drawn entity. Changing PhaseID moves the outline holding this entity from the old phase to the
 * chosen one, or into a newly created phase when no phase has that ID, then refreshes the property
 * panel.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;

namespace IXRARIX.BaseDesigner.Information
{
    public class PhaseInstanceInfo : BaseInstanceInfo
   {
      /// <summary>
      /// Null until SetPhase is called; every phase property checks for null and falls back to a
      /// default (0, "", false, black).
      /// </summary>
      Phase aPhase;

      public PhaseInstanceInfo(Entity ent) : base(ent)
      {
      }

      /// <summary>
      /// Only replaces the reference; unlike the PhaseID setter, it moves no outline.
      /// </summary>
      public void SetPhase(Phase ph)
      {
         aPhase = ph;
      }
      public override int GetProduct()
      {
         return -1;
      }
      public override int SetProduct(int id)
      {
         return id;
      }

      [Browsable(false)]
      [DisplayName("Product")]
      [Editor("combo", "products")]
      public override int ProductID
      {
         get { return GetProduct(); }
         set { SetProduct(value); }
      }

      [Browsable(true)]
      [DisplayName("Phase")]
      [Category("Phase")]
      public int PhaseID
      {
         get
         {
            if (aPhase != null)
            {
               return aPhase.ID;
            }
            return 0;
         }
         set
         {
            // The old phase is saved first because aPhase is overwritten next, and the move needs
            // to know which phase held the outline.
            var ph = aPhase;
            aPhase = IXRARIX.Project.Project.Instance.PhaseManager.GetPhase(value);
            // The outline is only moved when there was a previous phase and an entity, and the
            // active designer uses the concrete EntityManager; otherwise only the reference
            // changes.
            if (ph != null && Ent != null && IXRARIX.Project.Project.Instance.ActiveDesigner.EntManager is EntityManager.EntityManager currentEntManager)
            {
               // Matches an outline of the old phase on the active drawing whose line or label is
               // this entity, so this works whichever of the two was selected.
               var possibleNewOutline = IXRARIX.Project.Project.Instance.PhaseManager.GetPhaseOutlines(ph)
                 .FirstOrDefault(x => x.Line.DrawingID == IXRARIX.Project.Project.Instance.ActiveDesigner.DesignerID && (x.Line.EntityID == Ent.ID || x.Label.EntityID == Ent.ID));

               // The label must still resolve to a Text and the line to a Polyline; otherwise the
               // outline stays with the old phase even though aPhase already points at the new
               // one.
               if (possibleNewOutline is LabeledLine newOutline && currentEntManager.GetEntity(newOutline.Label.EntityID) is Text label && currentEntManager.GetEntity(newOutline.Line.EntityID) is Polyline polyline)
               {
                  //Remove the current outline
                  IXRARIX.Project.Project.Instance.PhaseManager.RemoveOutline(ph.ID, possibleNewOutline);

                  // GetPhase found no phase for the entered ID, so a new phase with the next
                  // generated name is built from the same label and line.
                  if (aPhase == null)
                  {
                     //Creates a new outline
                     aPhase = IXRARIX.Project.Project.Instance.PhaseManager.AddPhase(IXRARIX.Project.Project.Instance.PhaseManager.NextPhaseName(), newOutline.Line.DrawingID, label, polyline);
                  }
                  else
                  {
                     IXRARIX.Project.Project.Instance.PhaseManager.AddOutline(aPhase.ID, newOutline.Line.DrawingID, label, polyline);
                  }
               }
            }
            // Runs on every change, so the panel shows the new phase's name, color and flags.
            IXRARIX.Project.Project.Instance.ActiveDesigner.PropertyPanel.UpdateProperties(IXRARIX.BaseDesigner.PropertyPanel.BaseProperty.PropertyTypes.Entity);
           
         }
      }

      [Browsable(true)]
      [DisplayName("Name")]
      [Category("Phase")]
      public string Label
      {
         get
         {
            if (aPhase != null)
            {
               return aPhase.Name;
            }
            return "";
         }
         set
         {
            if (aPhase != null)
            {
               aPhase.Name = value;
            }
         }
      }

      [Browsable(true)]
      [DisplayName("Existing")]
      [Category("Phase")]
      public bool Existing
      {
         get
         {
            return aPhase != null && aPhase.Existing;
         }
         set
         {
            if (aPhase != null)
            {
               aPhase.Existing = value;
            }
         }
      }


      [Browsable(true)]
      [DisplayName("Color")]
      [Category("Display")]
      public Color OutlineColor
      {
         get {
            if (aPhase != null)
            {
               return aPhase.Color;
            }
            return Color.Black;
         }
         // The entity and the phase are recolored separately, so with no phase set the line still
         // recolors, while reading then returns black.
         set {
            if (Ent != null)
            {
               Ent.Color = value;
            }
            if (aPhase != null)
            {
               aPhase.Color = value;
            }
         }
      }
      [Browsable(true)]
      [DisplayName("Line Style")]
      [Category("Display")]
      public LineStyle LineStyle
      {
         // Prefers the phase's style, then the polyline's own style, then a fixed dashed default.
         get
         {
            if (aPhase != null)
            {
               return aPhase.Style;
            }
            if (Ent != null && Ent is Polyline pl)
            {
               return pl.Style;
            }
            return new LineStyle(2, Drawing.LineStyle.openGLStyles.DASHED);
         }
         set
         {
            // Only a polyline entity accepts a style; for any other entity the phase style is left
            // unchanged too.
            if (Ent != null && Ent is Polyline pl)
            {
              pl.Style = value;
            if (aPhase != null)
              {
            aPhase.Style = value;
              }
            }
         }
      }
   }
}
