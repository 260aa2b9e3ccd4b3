/*
 * Shows one property row as a single button whose width, caption and click action depend on the
 * DataSource kind given at construction. RenderPropertyValue stores the incoming value in a field
 * that matches its type and turns the button on only for values it recognises. The click handler
 * then reads those stored fields to open the correction side panel, switch to another drawing and
 * start zoom or selection commands there, or edit a panel circuit list in a dialog. An edited
 * circuit list goes back to the selected objects through HasPropertyChanges, which the click
 * handler calls itself. A render must come before a click, because every click branch reads state
 * that only RenderPropertyValue sets.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
  public class ButtonProperty : BaseProperty
  {
    /// <summary>
    /// Builds the control only: DataSource keeps its default of layout and no Click handler is
    /// attached, so the button does nothing.
    /// </summary>
    public ButtonProperty()
    {
      InitializeComponent();
    }
    /// <summary>
    /// MyProperty is read only after the base constructor has run with the property descriptor. The
    /// Click handler is attached once, here.
    /// </summary>
    public ButtonProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, dataSources source, bool forceReadOnly): base(designer, propDesc, obj, forceReadOnly)
    {
      InitializeComponent();
      ApplyLabel(MyProperty.Name);
      buttonX1.Tooltip = MyProperty.ToolTip;
      DataSource = source;
      buttonX1.Click += buttonX1_Click;
    }
    /// <summary>
    /// Read on every render, to choose the caption and width, and on every click, to choose the
    /// action.
    /// </summary>
    public dataSources DataSource { get; set; }
    /// <summary>
    /// The click handler has branches for seven of these kinds; layout, crossConnect and
    /// panelLocation all fall through to its final branch, which reads drawEnt.
    /// </summary>
    public enum dataSources
    {
      layout
    , riser
    , correction
    , crossConnect
    , symbolGroup
    , panelCircuits
    , panelSchedule
    , symbolGroupInstance
    , dchubSchedule
    , panelLocation
  }

  /// <summary>
  /// Each field keeps the last value of its own kind. Rendering overwrites only the field that
  /// matches the new value's type, so the others keep what an earlier render put there. The
  /// circuit list is the exception: each render clears it, as HasPropertyChanges writes it back.
  /// </summary>
  private DrawingEntity drawEnt;
  /// <summary>
  /// Stored for any rendered int, but only the correction click reads it.
  /// </summary>
  private int intVal = 0;
  /// <summary>
  /// Stays null until an R2Identifier is rendered; the riser click checks HasValue before using it.
  /// </summary>
  private IXRARIX.BaseDesigner.Riser.R2Identifier? riserID = null;
  /// <summary>
  /// Read only by the symbolGroup click, through its InternalDrawID.
  /// </summary>
  private IXRARIX.BaseDesigner.Project.SymbolGroup group = null;
  private List<IXRARIX.BaseDesigner.Products.PanelCircuitInfo> circuitInfo = null;
  /// <summary>
  /// Read only by the symbolGroupInstance click, as the drawing to activate.
  /// </summary>
  private BaseDesignerData drawData = null;
  private System.ComponentModel.IContainer components = null;
  private DevComponents.DotNetBar.ButtonX buttonX1;

  /// <summary>
  /// Sets the caption first, then looks at the value. The checks run in a fixed order: circuit
  /// list, DrawingEntity, R2Identifier, int, SymbolGroup and then BaseDesignerData. The first match
  /// wins, and a value of none of these types changes no field. ValueChanged is cleared at the end,
  /// so a render leaves no change pending.
  /// </summary>
  public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
  {
    base.RenderPropertyValue(value, allSelectionsTheSame);
    isUpdating = true;
    // symbolGroup and symbolGroupInstance get a 100-wide button with an edit caption. Every other
    // kind gets a 64-wide "View" button. A DataSource outside the enum keeps the designer
    // settings, with AutoSize on and the text "buttonX1".
    if (DataSource == dataSources.layout)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 64;
      buttonX1.Text = "View";
    }
    else if (DataSource == dataSources.riser)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 64;
      buttonX1.Text = "View";
    }
    else if (DataSource == dataSources.correction)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 64;
      buttonX1.Text = "View";
    }
    else if (DataSource == dataSources.crossConnect)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 64;
      buttonX1.Text = "View";
    }
    else if (DataSource == dataSources.symbolGroup)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 100;
      buttonX1.Text = "Edit Group";
    }
    else if (DataSource == dataSources.symbolGroupInstance)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 100;
      buttonX1.Text = "Edit Instance";
    }
    else if (DataSource == dataSources.panelCircuits)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 64;
      buttonX1.Text = "View";
    }
    else if (DataSource == dataSources.panelSchedule)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 64;
      buttonX1.Text = "View";
    }
    else if (DataSource == dataSources.panelLocation)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 64;
      buttonX1.Text = "View";
    }
    else if (DataSource == dataSources.dchubSchedule)
    {
      buttonX1.AutoSize = false;
      buttonX1.Width = 64;
      buttonX1.Text = "View";
    }
    // Disabled first; only a recognised value type turns it back on. A mixed selection, or a value
    // of no known type, leaves the button disabled and no circuit list stored.
    buttonX1.Enabled = false;
    circuitInfo = null;
    if (allSelectionsTheSame)
    {
      List<IXRARIX.BaseDesigner.Products.PanelCircuitInfo> pcInfo = value as List<IXRARIX.BaseDesigner.Products.PanelCircuitInfo>;
      if (pcInfo != null)
      {
        circuitInfo = pcInfo;
        buttonX1.Enabled = true;
      }
      else if (value is DrawingEntity)
      {
        DrawingEntity tmpEnt = (DrawingEntity)value;
        drawEnt = tmpEnt;
        // drawEnt is replaced even when the button stays off. For example, a DrawingEntity with
        // DrawingID 0 is stored, but the button remains disabled because the ID must be positive
        // and present in the project's DesignerData.
        if (drawEnt.DrawingID > 0 && IXRARIX.Project.Project.Instance.DesignerData.ContainsKey(drawEnt.DrawingID))
        {
          buttonX1.Enabled = true;
        }
      }
      else if (value is IXRARIX.BaseDesigner.Riser.R2Identifier)
      {
        IXRARIX.BaseDesigner.Riser.R2Identifier tmp = (IXRARIX.BaseDesigner.Riser.R2Identifier)value;
        riserID = tmp;
        buttonX1.Enabled = true;
      }
      else if (value is int)
      {
        int val = (int)value;
        intVal = val;
        // An int enables the button only for the correction kind and only when the correction
        // manager knows that number. For any other kind the int is kept but the button stays off.
        if ((DataSource == dataSources.correction) && IXRARIX.Project.Project.Instance.CorrectionManager.HasCorrection(intVal))
        {
          buttonX1.Enabled = true;
        }
      }
      else
      {
        IXRARIX.BaseDesigner.Project.SymbolGroup grp = value as IXRARIX.BaseDesigner.Project.SymbolGroup;
        if (grp != null)
        {
          group = grp;
          buttonX1.Enabled = true;
        }
        else
        {
          BaseDesignerData drawing = value as BaseDesignerData;
          if (drawing != null)
          {
            drawData = drawing;
            buttonX1.Enabled = true;
          }
        }
      }
    }
    ValueChanged = false;
    isUpdating = false;
  }
  /// <summary>
  /// Writes back only for the panelCircuits kind with a stored list: the list is saved to the
  /// selected objects and true is returned. Every other case returns false and saves nothing. The
  /// click handler calls this right after the dialog replaces circuitInfo.
  /// </summary>
  public override bool HasPropertyChanges()
  {
    if ((DataSource == dataSources.panelCircuits) && (circuitInfo != null))
    {
      SaveToSelectedObjects(circuitInfo);
      ValueChanged = false;
      return true;
    }
    else
    {
      return false;
    }
  }
  /// <summary>
  /// Puts the button where the label ends. For example, lblWidth 120 gives Left 120.
  /// </summary>
  public override void SetLabelWidth(int lblWidth)
  {
    base.SetLabelWidth(lblWidth);
    buttonX1.Left = lblWidth;
  }
  /// <summary>
  /// Branches on DataSource alone and uses whichever stored field that kind needs. Most branches
  /// activate a drawing and then take commands from ActiveDesigner, read after that activation.
  /// Each command is given the designer and the status handler, then FocusOpenGLStartCheck runs,
  /// and only then Start.
  /// </summary>
  private void buttonX1_Click(object sender, EventArgs e)
  {
    if (DataSource == dataSources.correction)
    {
      // The side panel is raised before AuditCorrectPanel is read. If the panel is still null
      // afterwards, no correction is selected.
      designer.UI.RaiseUISelectSidePanel(AppUIController.SidePanelTypes.AuditCorrect);
      if (designer.AuditCorrectPanel != null)
      {
        designer.AuditCorrectPanel.SelectCorrection(intVal);
      }
    }
    else if (DataSource == dataSources.symbolGroup)
    {
      // Nothing happens if the group's drawing is not found in the project.
      BaseDesignerData did = IXRARIX.Project.Project.Instance.GetDrawingData(group.InternalDrawID);
      if (did != null)
      {
        IXRARIX.Project.Project.Instance.UI.RaiseActivateDesignerFromData(did);
        IXRARIX.BaseDesigner.Commands.BaseCommand zoomall = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("ZoomAll");
        if (zoomall != null)
        {
          zoomall.designer = IXRARIX.Project.Project.Instance.ActiveDesigner;
          zoomall.OnCommandStatusChanged += new IXRARIX.BaseDesigner.Commands.BaseCommand.CommandStatusChangedHandler(IXRARIX.Project.Project.Instance.ActiveDesigner.CurrentCommand_OnCommandStatusChanged);
          zoomall.FocusOpenGLStartCheck();
          zoomall.Start();
        }
      }
    }
    else if (DataSource == dataSources.symbolGroupInstance)
    {
      IXRARIX.Project.Project.Instance.UI.RaiseActivateDesignerFromData(drawData);
      IXRARIX.BaseDesigner.Commands.BaseCommand zoomall = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("ZoomAll");
      if (zoomall != null)
      {
        zoomall.designer = IXRARIX.Project.Project.Instance.ActiveDesigner;
        zoomall.OnCommandStatusChanged += new IXRARIX.BaseDesigner.Commands.BaseCommand.CommandStatusChangedHandler(IXRARIX.Project.Project.Instance.ActiveDesigner.CurrentCommand_OnCommandStatusChanged);
        zoomall.FocusOpenGLStartCheck();
        zoomall.Start();
      }
    }
    else if (DataSource == dataSources.panelSchedule)
    {
      designer.UI.ActivatePanelDesigner(drawEnt.DrawingID, IXRARIX.Project.Project.Instance.GetProductInsert(drawEnt.DrawingID, drawEnt.EntityID));
    }
    else if (DataSource == dataSources.dchubSchedule)
    {
      // With no schedule placed, a warning is shown and the click ends before any drawing is
      // switched.
      DrawingEntity? dchubSched = IXRARIX.Project.Project.Instance.UI.FindDCHubSchedule(drawEnt.DrawingID, drawEnt.EntityID);
      if (!dchubSched.HasValue)
      {
        designer.UI.ShowNotificationBar("DCHUB does not have a schedule place on a print page", AppUIController.NotificationType.Warning, AppUIController.StandardNotificationTime, true);
        return;
      }
      BaseDesignerData did = IXRARIX.Project.Project.Instance.GetDrawingData(dchubSched.Value.DrawingID);
      if (did != null)
      {
        designer.UI.RaiseActivateDesignerFromData(did);
        IXRARIX.BaseDesigner.Commands.BaseCommand printselect = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("PrintSelect");
        // The schedule is looked up again after activation, and the entity handed to PrintSelect
        // comes from this second lookup.
        dchubSched = IXRARIX.Project.Project.Instance.UI.FindDCHubSchedule(drawEnt.DrawingID, drawEnt.EntityID);
        if (printselect != null)
        {
          printselect.selectedEntities.Add(dchubSched.Value.Ent);
          printselect.designer = IXRARIX.Project.Project.Instance.ActiveDesigner;
          printselect.OnCommandStatusChanged += new IXRARIX.BaseDesigner.Commands.BaseCommand.CommandStatusChangedHandler(IXRARIX.Project.Project.Instance.ActiveDesigner.CurrentCommand_OnCommandStatusChanged);
          printselect.FocusOpenGLStartCheck();
          printselect.Start();
        }
        else
        {
          // If PrintSelect is missing, ZoomAll is started instead, without a selection.
          printselect = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("ZoomAll");
          if (printselect != null)
          {
            printselect.designer = IXRARIX.Project.Project.Instance.ActiveDesigner;
            printselect.OnCommandStatusChanged += new IXRARIX.BaseDesigner.Commands.BaseCommand.CommandStatusChangedHandler(IXRARIX.Project.Project.Instance.ActiveDesigner.CurrentCommand_OnCommandStatusChanged);
            printselect.FocusOpenGLStartCheck();
            printselect.Start();
          }
        }
      }
    }
    else if (DataSource == dataSources.riser)
    {
      // Risers are regenerated before the lookup whenever the manager flags it, so the search runs
      // against the regenerated pages.
      if (IXRARIX.Project.Project.Instance.RiserManager.regenerationRequired)
      {
        IXRARIX.Project.Project.Instance.RiserManager.GenerateAllRisers();
      }
      if (riserID.HasValue && (riserID.HasValue))
      {
        DrawingEntity? find = IXRARIX.Project.Project.Instance.UI.FindRiserPageItem(riserID.Value, 1, true);
        if ((find.HasValue) && (find.HasValue))
        {
          BaseDesignerData did = IXRARIX.Project.Project.Instance.GetDrawingData(find.Value.DrawingID);
          if (did != null)
          {
            designer.UI.RaiseActivateDesignerFromData(did);
            // A second lookup after activation supplies the entity that PrintSelect selects.
            find = IXRARIX.Project.Project.Instance.UI.FindRiserPageItem(riserID.Value, 1, true); ;
            if ((find.HasValue) && (find.HasValue))
            {
              IXRARIX.BaseDesigner.Commands.BaseCommand printselect = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("PrintSelect");
              if (printselect != null)
              {
                printselect.selectedEntities.Add(find.Value.Ent);
                printselect.designer = IXRARIX.Project.Project.Instance.ActiveDesigner;
                printselect.OnCommandStatusChanged += new IXRARIX.BaseDesigner.Commands.BaseCommand.CommandStatusChangedHandler(IXRARIX.Project.Project.Instance.ActiveDesigner.CurrentCommand_OnCommandStatusChanged);
                printselect.FocusOpenGLStartCheck();
                printselect.Start();
                // Returning here means ZoomAll runs only when PrintSelect is not available.
                return;
              }
              printselect = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("ZoomAll");
              if (printselect != null)
              {
                printselect.designer = IXRARIX.Project.Project.Instance.ActiveDesigner;
                printselect.OnCommandStatusChanged += new IXRARIX.BaseDesigner.Commands.BaseCommand.CommandStatusChangedHandler(IXRARIX.Project.Project.Instance.ActiveDesigner.CurrentCommand_OnCommandStatusChanged);
                printselect.FocusOpenGLStartCheck();
                printselect.Start();
              }
            }
          }
        }
      }
    }
    else if (DataSource == dataSources.panelCircuits)
    {
      // The dialog starts from the stored list and is disposed when the block ends. Only OK with a
      // non-null result replaces the list and saves it; cancel leaves everything unchanged.
      using (DesignerClasses.frmPanelCircuits frm = new DesignerClasses.frmPanelCircuits(circuitInfo))
      {
        if (frm.ShowDialog(IXRARIX.Project.Project.Instance.ActiveDesigner) == DialogResult.OK)
        {
          if (frm.CircuitInfo != null)
          {
            circuitInfo = frm.CircuitInfo;
            HasPropertyChanges();
          }
        }
      }
    }
    else
    { //Default would be layout or crossconnect
      // Whether the drawing is a print page is read before activation. That choice decides between
      // selecting a block instance and selecting a drawing entity.
      BaseDesignerData did = IXRARIX.Project.Project.Instance.GetDrawingData(drawEnt.DrawingID);
      if (did != null)
      {
        bool isPrint = did.KindOfDesigner == BaseDesignerData.Kind.Print;
        designer.UI.RaiseActivateDesignerFromData(did);
        IXRARIX.BaseDesigner.Commands.BaseCommand cmd = null;
        // On a print page, ZoomAll starts at once. PrintSelect then receives the block instance
        // and is started by the shared block below. If no instance is found, cmd stays null and
        // nothing starts.
        if (isPrint)
        {
          IXRARIX.BaseDesigner.Drawing.BlockInsert binst = null;
          IXRARIX.Project.Project.Instance.ActiveDesigner.UI.FindPageItemBlockInstnace(drawEnt.DrawingID, drawEnt.EntityID, ref binst);
          if (binst != null)
          {
            cmd = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("ZoomAll");
            if (cmd != null)
            {
              cmd.designer = IXRARIX.Project.Project.Instance.ActiveDesigner;
              cmd.OnCommandStatusChanged += new IXRARIX.BaseDesigner.Commands.BaseCommand.CommandStatusChangedHandler(IXRARIX.Project.Project.Instance.ActiveDesigner.CurrentCommand_OnCommandStatusChanged);
              cmd.FocusOpenGLStartCheck();
              cmd.Start();
            }
            cmd = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("PrintSelect");
            if (cmd != null)
            {
              cmd.selectedEntities.Add(binst);
            }
          }
        }
        else
        {
          IXRARIX.BaseDesigner.Drawing.Entity ent = IXRARIX.Project.Project.Instance.ActiveDesigner.EntManager.GetEntity(drawEnt.EntityID);
          if (ent != null)
          {
            // Polylines skip the zoom. Any other entity is zoomed to a 12 by 12 square around its
            // base point: a base point at (100, 50) gives "94,44,0:106,56,0".
            if (!(ent is IXRARIX.BaseDesigner.Drawing.Polyline))
            {
              cmd = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("ZoomRectangle");
              if (cmd != null)
              {
                IXRARIX.BaseDesigner.Drawing.Vector3 basepnt = ent.GetBasepoint();
                cmd.OptionalParameter = string.Format("{0},{1},{2}:{3},{4},{5}", basepnt.X - 6, basepnt.Y - 6, 0, basepnt.X + 6, basepnt.Y + 6, 0);
                cmd.designer = IXRARIX.Project.Project.Instance.ActiveDesigner;
                cmd.OnCommandStatusChanged += new IXRARIX.BaseDesigner.Commands.BaseCommand.CommandStatusChangedHandler(IXRARIX.Project.Project.Instance.ActiveDesigner.CurrentCommand_OnCommandStatusChanged);
                cmd.FocusOpenGLStartCheck();
                cmd.Start();
              }
            }
            // Select receives the entity ID as its parameter and is started by the shared block
            // below. When the entity is missing, cmd stays null and nothing starts.
            cmd = IXRARIX.Project.Project.Instance.ActiveDesigner.CMDController.GetCMDByName("Select");
            if (cmd != null)
            {
              try
              {
                cmd.OptionalParameter = drawEnt.EntityID.ToString();
              }
              catch { }
            }
          }
        }
        // Starts whichever command the print or non-print path left in cmd: PrintSelect or Select.
        if (cmd != null)
        {
          cmd.designer = IXRARIX.Project.Project.Instance.ActiveDesigner;
          cmd.OnCommandStatusChanged += new IXRARIX.BaseDesigner.Commands.BaseCommand.CommandStatusChangedHandler(IXRARIX.Project.Project.Instance.ActiveDesigner.CurrentCommand_OnCommandStatusChanged);
          cmd.FocusOpenGLStartCheck();
          cmd.Start();
        }
      }
    }
  }

  /// <summary>
  /// The component container is disposed only on an explicit dispose; the base Dispose runs in
  /// every case.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing && (components != null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// The button starts auto-sized at (192, 3). Each render later turns AutoSize off and fixes the
  /// width, and SetLabelWidth moves the button's left edge. The last SetChildIndex call puts the
  /// button in front of the base label.
  /// </summary>
  private void InitializeComponent()
  {
    this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
    this.SuspendLayout();
    this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
    this.buttonX1.AutoSize = true;
    this.buttonX1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
    this.buttonX1.Location = new System.Drawing.Point(192, 3);
    this.buttonX1.Name = "buttonX1";
    this.buttonX1.Padding = new System.Windows.Forms.Padding(0, 3, 3, 0);
    this.buttonX1.Size = new System.Drawing.Size(56, 22);
    this.buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
    this.buttonX1.TabIndex = 7;
    this.buttonX1.Text = "buttonX1";
    this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    this.BackColor = System.Drawing.Color.FromArgb(45, 45, 45);
    this.Controls.Add(this.buttonX1);
    this.Margin = new System.Windows.Forms.Padding(4);
    this.Name = "ButtonProperty";
    this.Size = new System.Drawing.Size(366, 32);
    this.Controls.SetChildIndex(this.lblLabel, 0);
    this.Controls.SetChildIndex(this.buttonX1, 0);
    this.ResumeLayout(false);
    this.PerformLayout();
  }
}
}
