/*
 * A borderless dialog edits light-pattern settings (XY step, Z step, Z offset, inner and outer
 * cutoff angles) and pushes them to the active OpenGL designer's lighting. At construction,
 * InitializeInputControls uses reflection to match each input control's Tag to one of the class's
 * static properties, fills the control from it, and attaches key filters or slider handlers.
 * Moving a slider applies both cutoffs at once; the Update button parses the three text boxes and
 * rebuilds the pattern. The values are static, so they outlive the form and seed the next one.
 * EnableEvents guards against re-entry, and dragging the background moves the window.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.Project;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
  public partial class frmPatternLights : DevComponents.DotNetBar.Metro.MetroForm
  {
    #region FIELDS

    /// <summary>
    /// Backs EnableEvents; only the property setter attaches or detaches the button handlers.
    /// </summary>
    public bool _EnableEvents = false;

    /// <summary>
    /// Drag state; lastLocation is in the client coordinates of whichever control received
    /// MouseDown.
    /// </summary>
    private bool mouseDown;
    private Point lastLocation;

    /// <summary>
    /// Each name must equal a control's Tag, because InitializeInputControls finds these by their
    /// auto-property backing field names; renaming one silently breaks that link.
    /// </summary>
    private static double stepXY { get; set; } = 10;
    private static double stepZ { get; set; } = 12.5;
    private static double offsetZ { get; set; } = 16.5;
    private static double cutOffAngle { get; set; } = 20;
    private static double outerCutOffAngle { get; set; } = 75;


    #endregion

    #region PROPERTIES

    public bool EnableEvents
    {
      get { return _EnableEvents; }
      set
      {
        // Acts only on a change of state, so setting true twice never subscribes the handlers
        // twice.
        if (value && !_EnableEvents)
        {
          _EnableEvents = true;
          btnDone.Click += btnDone_Click;
          btnUpdate.Click += btnUpdate_Click;
        }
        else if (!value && _EnableEvents)
        {
          _EnableEvents = false;
          btnDone.Click -= btnDone_Click;
          btnUpdate.Click -= btnUpdate_Click;
        }
      }
    }

    #endregion

    #region CONSTRUCTOR / SHOWFORM

    public frmPatternLights()
    {
      InitializeComponent();

      // Must follow InitializeComponent because it reads pnlMid's controls, and it replaces the
      // designer's default texts and slider values with the static values.
      InitializeInputControls();

      // The form has no control box, so these handlers on the form and its container controls let
      // any background area drag the window.
      MouseDown += Form1_MouseDown;
      MouseMove += Form1_MouseMove;
      MouseUp += Form1_MouseUp;
      tblMain.MouseDown += Form1_MouseDown;
      tblMain.MouseMove += Form1_MouseMove;
      tblMain.MouseUp += Form1_MouseUp;
      lblTitle.MouseDown += Form1_MouseDown;
      lblTitle.MouseMove += Form1_MouseMove;
      lblTitle.MouseUp += Form1_MouseUp;
      panelEx1.MouseDown += Form1_MouseDown;
      panelEx1.MouseMove += Form1_MouseMove;
      panelEx1.MouseUp += Form1_MouseUp;
      pnlMid.MouseDown += Form1_MouseDown;
      pnlMid.MouseMove += Form1_MouseMove;
      pnlMid.MouseUp += Form1_MouseUp;
      FormClosing += frmLightSettings_FormClosing;
      Shown += frmPatternLights_Shown;

      EnableEvents = true;
    }

    #endregion

    #region INITIALIZATION

    private void InitializeInputControls()
    {
      // Cached in a static; Sldr_ValueChanged does nothing while this is still null.
      fields = GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Static);

      foreach (var child in pnlMid.Controls)
      {
        if ((child as System.Windows.Forms.Control) is System.Windows.Forms.Control control)
        {
          if (control.Tag != null)
          {
            string fieldName = null;

            if ((control.Tag as string) is string fieldName1)
            {
              fieldName = fieldName1;
            }

            if (fieldName != null)
            {
              // For Tag "stepXY" this looks for a field named "<stepXY>k__BackingField".
              var field = fields.FirstOrDefault(x => x.Name == string.Format("<{0}>k__BackingField", fieldName));

              if (field != null)
              {
                if ((control as DevComponents.DotNetBar.Controls.TextBoxX) is DevComponents.DotNetBar.Controls.TextBoxX textBox)
                {
                  // Passing null works because the fields are static.
                  var fieldValue = field.GetValue(null);

                  textBox.Text = fieldValue.ToString();

                  // Every property declared here is a double, so currently only the decimal key
                  // filter is ever attached.
                  if (field.FieldType == typeof(int))
                  {
                    if (fieldValue is int fieldValueInt)
                    {
                      textBox.KeyPress += txtInput_Int_KeyPress;
                    }
                  }
                  else if (field.FieldType == typeof(double))
                  {
                    if (fieldValue is double fieldValueDouble)
                    {
                      textBox.KeyPress += txtInput_Double_KeyPress;
                    }
                  }
                }
                else if ((control as DevComponents.DotNetBar.Controls.Slider) is DevComponents.DotNetBar.Controls.Slider sldr)
                {
                  // The cast requires a double field, and rounding is to even: 20 and 75 pass
                  // through unchanged, but 16.5 would become 16.
                  var fieldValueInt = Convert.ToInt32(Math.Round((double)field.GetValue(null)));

                  sldr.Value = fieldValueInt;

                  // Subscribed after Value is set, so the initial assignment does not trigger the
                  // handler.
                  sldr.ValueChanged += Sldr_ValueChanged;
                }
              }
            }
          }
        }
      }
    }

    #endregion

    #region FUNCTIONALITY, SHOWFORM HELPERS

    private void ApplyTheme()
    {
      // Theme is applied first, and the explicit background colors below override it.
      Project.Project.Instance.settings.ThemeAllControls(this); // Do this first so proper coloring gets rendered.

      BackColor = Project.Project.Instance.settings.BackGroundColor;
      tblMain.BackColor = Project.Project.Instance.settings.BackGroundColor;
      pnlMid.BackColor = Project.Project.Instance.settings.BackGroundColor;

      // Only UserControl children, and TableLayoutPanels directly inside them, get the background
      // color here.
      foreach (var child in pnlMid.Controls)
      {
        if ((child as System.Windows.Forms.UserControl) is System.Windows.Forms.UserControl uControl)
        {
          uControl.BackColor = Project.Project.Instance.settings.BackGroundColor;

          foreach (var child2 in uControl.Controls)
          {
            if ((child2 as System.Windows.Forms.TableLayoutPanel) is System.Windows.Forms.TableLayoutPanel tblPnl)
            {
              tblPnl.BackColor = Project.Project.Instance.settings.BackGroundColor;
            }
          }
        }

      }
    }

    #endregion

    #region UPDATE / UPDATE FROM MODEL

    /// <summary>
    /// Sends just the named cutoff angle to the lighting; any other name only redraws. Does nothing
    /// unless the active designer is an OpenGLDesigner.
    /// </summary>
    public void UpdateOpenGL(string fieldUpdated)
    {
      if (!((Project.Project.Instance.ActiveDesigner as OpenGLDesigner) is OpenGLDesigner openGLDesigner))
        return;

      switch (fieldUpdated)
      {
        case "cutOffAngle": openGLDesigner.RenderWindow.Lighting.LightPattern_CutOff(cutOffAngle); break;
        case "outerCutOffAngle": openGLDesigner.RenderWindow.Lighting.LightPattern_OuterCutOff(outerCutOffAngle); break;
      }

      openGLDesigner.Draw();
    }

    #endregion

    #region EVENTS

    private void frmPatternLights_Shown(object sender, EventArgs e)
    {
      ApplyTheme();
    }

    private void btnDone_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void frmLightSettings_FormClosing(object sender, FormClosingEventArgs e)
    {
      EnableEvents = false;

      this.SuspendLayout();

      // Clears the reference DebugPatternLights keeps to the open form.
      DebugPatternLights.activeFrm = null;
    }

    private static FieldInfo[] fields = null;

    void txtInput_Int_KeyPress(object sender, KeyPressEventArgs e)
    {
      var textBox = sender as DevComponents.DotNetBar.Controls.TextBoxX;

      // Uses the first character of the project's culture decimal separator and negative sign
      // strings.
      var currentDecimalSeparator = Project.Project.Instance.CultureNumberDecimalSeprator[0];
      var currentNagtiveSeparator = Project.Project.Instance.CultureNegativeSign[0];

      // Differs from the decimal filter only in the two trailing flags (false, false here; true,
      // true there).
      var suppress = StringHelper.SuppressTextboxKeyPressCheck(
          textBox.Text ?? "", e.KeyChar, textBox.SelectionStart, textBox.SelectionLength,
          currentDecimalSeparator, currentNagtiveSeparator,
          false, false);

      if (suppress)
      {
        e.Handled = true;
      }
    }

    void txtInput_Double_KeyPress(object sender, KeyPressEventArgs e)
    {
      var textBox = sender as DevComponents.DotNetBar.Controls.TextBoxX;

      var currentDecimalSeparator = Project.Project.Instance.CultureNumberDecimalSeprator[0];
      var currentNagtiveSeparator = Project.Project.Instance.CultureNegativeSign[0];

      var suppress = StringHelper.SuppressTextboxKeyPressCheck(
          textBox.Text ?? "", e.KeyChar, textBox.SelectionStart, textBox.SelectionLength,
          currentDecimalSeparator, currentNagtiveSeparator,
          true, true);

      if (suppress)
      {
        e.Handled = true;
      }
    }

    private void Sldr_ValueChanged(object sender, EventArgs e)
    {
      if (!EnableEvents)
        return;

      if (fields == null)
        return;

      // Writing the other slider's Value below raises ValueChanged again, and that nested call
      // returns at once. This also detaches the button handlers until the end.
      EnableEvents = false;

      if (sender == sldrCutoffAngle)
      {
        cutOffAngle = sldrCutoffAngle.Value;

        // Keeps inner cutoff no greater than outer: moving inner to 80 while outer is 75 raises
        // outer to 80 as well.
        if (sldrCutoffAngle.Value > sldrOuterCutoffAngle.Value)
        {
          sldrOuterCutoffAngle.Value = sldrCutoffAngle.Value;

          outerCutOffAngle = sldrCutoffAngle.Value;
        }
      }
      else if (sender == sldrOuterCutoffAngle)
      {
        outerCutOffAngle = sldrOuterCutoffAngle.Value;

        if (sldrOuterCutoffAngle.Value < sldrCutoffAngle.Value)
        {
          sldrCutoffAngle.Value = sldrOuterCutoffAngle.Value;

          cutOffAngle = sldrOuterCutoffAngle.Value;
        }
      }

      // Both cutoffs are sent every time because either one may have changed above.
      if ((Project.Project.Instance.ActiveDesigner as OpenGLDesigner) is OpenGLDesigner openGLDesigner)
      {
        openGLDesigner.RenderWindow.Lighting.LightPattern_CutOff(cutOffAngle);
        openGLDesigner.RenderWindow.Lighting.LightPattern_OuterCutOff(outerCutOffAngle);

        openGLDesigner.Draw();
      }

      EnableEvents = true;
    }

    private void btnUpdate_Click(object sender, EventArgs e)
    {
      if (!((Project.Project.Instance.ActiveDesigner as OpenGLDesigner) is OpenGLDesigner openGLDesigner))
        return;

      // Double.TryParse uses the current culture and yields 0 on failure, so a blank or invalid
      // box sets that value to 0 rather than keeping the previous one.
      var tmpDoubValue = 0.0;

      Double.TryParse(txtStepXY.Text, out tmpDoubValue);
      stepXY = tmpDoubValue;

      tmpDoubValue = 0.0;
      Double.TryParse(txtStepZ.Text, out tmpDoubValue);
      stepZ = tmpDoubValue;

      tmpDoubValue = 0.0;
      Double.TryParse(txtOffsetZ.Text, out tmpDoubValue);
      offsetZ = tmpDoubValue;

      // The parsed values stay in the static properties, so reopening the form shows them.
      openGLDesigner.RenderWindow.Lighting.LightPattern(stepXY, stepZ, offsetZ);

      openGLDesigner.Draw();
    }

    private void Form1_MouseDown(object sender, MouseEventArgs e)
    {
      mouseDown = true;
      lastLocation = e.Location;
    }

    private void Form1_MouseMove(object sender, MouseEventArgs e)
    {
      if (mouseDown)
      {
        // Shifts the form by the cursor's movement since the press: pressed at (10,5), now at
        // (14,8), the form moves by (4,3).
        Location = new Point(
            (Location.X - lastLocation.X) + e.X, (Location.Y - lastLocation.Y) + e.Y);

        Update();
      }
    }

    private void Form1_MouseUp(object sender, MouseEventArgs e)
    {
      mouseDown = false;
    }
    #endregion
  }
}
