/*
 * Dialog that edits one grid column's settings: name, input type, min/max range, default value,
 * width mode, alignments and a sub-pole flag. The constructor fills the public fields either from
 * a given ColInfo or from static Previous values, normalises them, then copies them into the
 * controls while no handlers are attached. Handlers are attached only through EnableEvents once
 * the form is shown; they reparse the text boxes through SaveValues and re-check the default
 * through ValidateDefault. SaveValues writes both the public fields, readable after the dialog
 * closes, and the static Previous copies that seed the next dialog opened without a column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Metro;
using IXRARIX.BaseDesigner.Grid;
using IXRARIX.Common;
using IXRARIX.Project;
using DevComponents.DotNetBar.Controls;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    public partial class frmEditPanelColumn : MetroForm
    {
        /// <summary>
        /// Drag state shared by the three Form1_Mouse handlers: set on press and cleared on
        /// release; lastLocation is the press point in the client coordinates of the control that
        /// was pressed.
        /// </summary>
        private bool mouseDown;
        private Point lastLocation;
        public string ColName = "";                                   //Name of the column
        public string ColType = "Text";                             //indicates one of the various combinations of input options supported
        public double Min = 0;                                                  //optional min value to use for validation
        public double Max = 1000;                                              //optional maximum value to use for validation
        public string Default = "";                                 //the default value text (not optional)
        /// <summary>
        /// Width mode and pixel width; the width box is only enabled while the Fixed radio is
        /// checked, but SaveValues stores FixedWidth for every mode, clamped to at least 1.
        /// </summary>
        public EGrid.sizeModes PanelWidth = EGrid.sizeModes.SizeModeFixed;
        public int FixedWidth = 64;
        public EGrid.HorizontalAlignments HAlign = EGrid.HorizontalAlignments.Left;
        public EGrid.VerticalAlignments VAlign = EGrid.VerticalAlignments.Center;
        /// <summary>
        /// Mirrors chkSubPole; the constructor does not read it from a ColInfo, so when editing an
        /// existing column it keeps its false initial value.
        /// </summary>
        public bool SubPoleDepends = false;
        /// <summary>
        /// Backing flag for EnableEvents; it stays false until the Shown handler turns the handlers
        /// on.
        /// </summary>
        private bool _EnableEvents = false;

        /// <summary>
        /// Static values shared by every instance of this dialog, so a dialog built without a
        /// ColInfo starts from whatever the last SaveValues call or constructed column left here.
        /// </summary>
        public static string PreviousType = "Text";                               //indicates one of the various combinations of input options supported
        public static double PreviousMin = 0;                                                  //optional min value to use for validation
        public static double PreviousMax = 1000;                                              //optional maximum value to use for validation
        public static string PreviousDefault = "";                                 //the default value text (not optional)
        public static EGrid.sizeModes PreviousWidth = EGrid.sizeModes.SizeModeFixed;
        public static int PreviousFixedWidth = 64;
        public static EGrid.HorizontalAlignments PreviousHAlign = EGrid.HorizontalAlignments.Left;
        public static EGrid.VerticalAlignments PreviousVAlign = EGrid.VerticalAlignments.Center;
        public static bool PreviousSubPoleDepends = false;

        /// <summary>
        /// Builds the dialog from col when one is given, otherwise from the Previous statics; the
        /// Shown handler attached at the end is what turns events on, so nothing set in here fires
        /// a handler.
        /// </summary>
        public frmEditPanelColumn(ColInfo col = null)
        {
            this.InitializeComponent();

            // The combo must be filled before the Items.Contains check further down, which falls
            // back to its first entry.
            this.SetupTypeCombo();
            // Hooks every label and panel so the form can be dragged by pressing on any of them.
            this.AddFormDragEventsWalk(this);

            if(col != null)
            {
                this.ColName = col.headerText ?? "";

                // Editing an existing column also overwrites several Previous statics, so the next
                // new column starts from this column's default, width and alignments.
                this.Default = PreviousDefault = col.defaultValue.ToString(); 
                this.PanelWidth = PreviousWidth = col.sizeMode;
                this.FixedWidth = PreviousFixedWidth = col.manualWidth;
                this.HAlign = PreviousHAlign = (EGrid.HorizontalAlignments)col.defaultHAlign;
                this.VAlign = PreviousVAlign = (EGrid.VerticalAlignments)col.defaultVAlign;

                // ColInfo subclasses are tested before dataType, so a PolesColInfo or ComboColInfo
                // is classified by its class whatever its dataType is.
                if (col is PolesColInfo)
                {
                    this.ColType = PreviousType = "Poles";
                    this.Min = 1;
                    this.Max = 3;
                }
                else if (col is ComboColInfo)
                {
                    this.ColType = PreviousType = "Numbers, Min/Max Combo";
                    //search the combo options for the min and max
                    bool setValues = true;
                    this.Min = 0;
                    this.Max = 0;
                    // Min and Max become the smallest and largest option keys; a key that does not
                    // parse counts as 0 because TryParse writes 0 on failure. For keys "5", "2",
                    // "9": the first sets both to 5, then Min becomes 2, then Max becomes 9. With
                    // no options both stay 0.
                    foreach(var item in ((ComboColInfo)col).comboValues)
                    {
                        int IVal = 0;
                        int.TryParse(item.Item1, out IVal);

                        if (setValues)
                        {
                            this.Min = IVal;
                            this.Max = IVal;
                            setValues = false;
                        }
                        else if(IVal < this.Min)
                        {
                            this.Min = IVal;
                        }
                        else if (IVal > this.Max)
                        {
                            this.Max = IVal;
                        }
                    }
                }
                else if(col.dataType == typeof(bool))
                {
                    this.ColType = PreviousType = "Checkbox";
                    this.Min = 0;
                    this.Max = 1000;
                }
                else if (col.dataType == typeof(UInt32) || col.dataType == typeof(Byte) || col.dataType == typeof(UInt16) || col.dataType == typeof(UInt64))
                {
                    // Unsigned types map to the Min/Max Integers entry whether or not the column
                    // carries limits; PreviousMin and PreviousMax get 0 and Int32.MaxValue here,
                    // while this dialog's own Min and Max come from the column or are 0..1000.
                    this.ColType = PreviousType = "Numbers, Min/Max Integers";
                    this.Min = PreviousMin = 0;
                    this.Max = PreviousMax = Int32.MaxValue;
                    if (col is MinMaxColInfo)
                    {
                        // A failed parse sets the field to 0, because an out argument is always
                        // written.
                        double.TryParse(((MinMaxColInfo)col).min.ToString(), out this.Min);
                        double.TryParse(((MinMaxColInfo)col).max.ToString(), out this.Max);
                    }
                    else
                    {
                        this.Min = 0;
                        this.Max = 1000;
                    }
                }
                else if (col.dataType == typeof(Int32) || col.dataType == typeof(Int16) || col.dataType == typeof(Int64))
                {
                    // Signed integer types without limits become plain Integers with a 0..1000
                    // range, and the range area is disabled for that entry.
                    if (col is MinMaxColInfo)
                    {
                        this.ColType = PreviousType = "Numbers, Min/Max Integers";
                        double.TryParse(((MinMaxColInfo)col).min.ToString(), out this.Min);
                        double.TryParse(((MinMaxColInfo)col).max.ToString(), out this.Max);
                    }
                    else
                    {
                        this.ColType = PreviousType = "Numbers, Integers";
                        this.Min = 0;
                        this.Max = 1000;
                    }
                }
                else if (col.dataType == typeof(Double) || col.dataType == typeof(Single) || col.dataType == typeof(decimal))
                {
                    if (col is MinMaxColInfo)
                    {
                        this.ColType = PreviousType = "Numbers, Min/Max Decimals";
                        double.TryParse(((MinMaxColInfo)col).min.ToString(), out this.Min);
                        double.TryParse(((MinMaxColInfo)col).max.ToString(), out this.Max);
                    }
                    else
                    {
                        this.ColType = PreviousType = "Numbers, Decimals";
                        this.Min = 0;
                        this.Max = 1000;
                    }
                }
                else
                {
                    this.ColType = PreviousType = "Text";
                    this.Min = 0;
                    this.Max = 1000;
                }
            }
            else
            {
                // No column was given: the name starts blank and everything else comes from the
                // last saved values.
                this.ColName = "";
                this.ColType = PreviousType;
                this.Min = PreviousMin;
                this.Max = PreviousMax;
                this.Default = PreviousDefault;
                this.PanelWidth = PreviousWidth;
                this.FixedWidth = PreviousFixedWidth;
                this.HAlign = PreviousHAlign;
                this.VAlign = PreviousVAlign;
                this.SubPoleDepends = PreviousSubPoleDepends;
            }

            //If Type is not in the pull down, use the first as a default
            if(this.cmboType.Items.Contains(this.ColType) == false)
            {
                this.ColType = this.cmboType.Items[0] as string;
            }

            // Pole types are forced to the 1..3 range; every non-decimal type has its limits
            // rounded with Math.Round, which rounds halves to even, so 2.5 becomes 2 and 3.5
            // becomes 4.
            if(this.ColType.Contains("Pole"))
            {
                this.Min = 1;
                this.Max = 3;
            }
            else if(this.ColType.Contains("Decimal") == false)
            {
                this.Min = Math.Round(this.Min);
                this.Max = Math.Round(this.Max);
            }

            // Keeps Max at or above Min; with Min 10 and Max 4 both end up 10.
            if(this.Max < this.Min)
            {
                this.Max = this.Min;
            }

            // Runs after the range is settled, because a ranged numeric default outside Min..Max
            // is replaced by Min.
            this.ValidateDefault();

            //set control values
            this.txtName.Text = this.ColName;
            // IndexOf finds the entry settled above, and a -1 result falls back to the first
            // entry; setting SelectedIndex here runs no handler because events are not attached
            // yet.
            int idx = this.cmboType.Items.IndexOf(ColType);
            if(idx < 0)
            {
                idx = 0;
            }
            this.cmboType.SelectedIndex = idx;
            this.txtMin.Text = this.Min.ToString();
            this.txtMax.Text = this.Max.ToString();
            this.txtDefault.Text = this.Default;
            // Any width mode other than Fixed or Fill checks the Auto radio.
            if(this.PanelWidth == EGrid.sizeModes.SizeModeFixed)
            {
                this.rdFixedWidth.Checked = true;
            }
            else if(this.PanelWidth == EGrid.sizeModes.SizeModeFill)
            {
                this.rdFillWidth.Checked = true;
            }
            else
            {
                this.rdAutoWidth.Checked = true;
            }
            this.txtFixedWidth.Text = this.FixedWidth.ToString();
            // Left and Center are matched; any other horizontal value checks Right.
            if(this.HAlign == EGrid.HorizontalAlignments.Left)
            {
                this.rdLeftHAlign.Checked = true;
            }
            else if (this.HAlign == EGrid.HorizontalAlignments.Center)
            {
                this.rdCenterHAlign.Checked = true;
            }
            else
            {
                this.rdRightHAlign.Checked = true;
            }
            // Checked in the order Bottom, Center, then Top for any other vertical value.
            if (this.VAlign == EGrid.VerticalAlignments.Bottom)
            {
                this.rdBottomVAlign.Checked = true;
            }
            else if (this.VAlign == EGrid.VerticalAlignments.Center)
            {
                this.rdCenterVAlign.Checked = true;
            }
            else
            {
                this.rdTopVAlign.Checked = true;
            }

            this.chkSubPole.Checked = this.SubPoleDepends;

            (this as Form).Shown += new EventHandler(frmEditPanelColumn_Shown);
        }

        /// <summary>
        /// Attaches or detaches every input handler as one group; the guards make repeated sets
        /// harmless, so no handler is ever attached twice. Handlers wrap their programmatic writes
        /// in a false then true pair, which leaves events on afterwards even if they were off
        /// before; ValidateDefault restores the previous state instead.
        /// </summary>
        public bool EnableEvents
        {
            get
            {
                return this._EnableEvents;
            }
            set
            {
                // Only the off-to-on transition adds handlers.
                if (value && this._EnableEvents != true)
                {
                    this._EnableEvents = true;
                    this.btnOK.Click += new EventHandler(this.btnOK_Click);
                    this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
                    this.cmboType.SelectedIndexChanged += new EventHandler(this.cmboType_SelectedIndexChanged);
                    rdFixedWidth.CheckedChanged += new EventHandler(this.rdFixedWidth_CheckedChanged);
                    this.txtMin.KeyPress += new KeyPressEventHandler(this.txtMinMax_KeyPress);
                    this.txtMax.KeyPress += new KeyPressEventHandler(this.txtMinMax_KeyPress);
                    this.txtMin.LostFocus += new EventHandler(this.txtMin_LostFocus);
                    this.txtMax.LostFocus += new EventHandler(this.txtMax_LostFocus);
                    this.txtDefault.LostFocus += new EventHandler(this.txtDefault_LostFocus);
                    this.txtDefault.KeyPress += new KeyPressEventHandler(this.txtDefault_KeyPress);
                    this.txtFixedWidth.KeyPress += new KeyPressEventHandler(this.txtFixedWidth_KeyPress);
                    this.txtFixedWidth.LostFocus += new EventHandler(this.txtFixedWidth_LostFocus);

                }
                else if (!value && this._EnableEvents != false)
                {
                    // Removal builds new delegates, which still match the attached ones because
                    // delegate equality compares target and method.
                    this._EnableEvents = false;
                    this.btnOK.Click -= new EventHandler(this.btnOK_Click);
                    this.btnCancel.Click -= new EventHandler(this.btnCancel_Click);
                    this.cmboType.SelectedIndexChanged -= new EventHandler(this.cmboType_SelectedIndexChanged);
                    rdFixedWidth.CheckedChanged -= new EventHandler(this.rdFixedWidth_CheckedChanged);
                    this.txtMin.KeyPress -= new KeyPressEventHandler(this.txtMinMax_KeyPress);
                    this.txtMax.KeyPress -= new KeyPressEventHandler(this.txtMinMax_KeyPress);
                    this.txtMin.LostFocus -= new EventHandler(this.txtMin_LostFocus);
                    this.txtMax.LostFocus -= new EventHandler(this.txtMax_LostFocus);
                    this.txtDefault.LostFocus -= new EventHandler(this.txtDefault_LostFocus);
                    this.txtDefault.KeyPress -= new KeyPressEventHandler(this.txtDefault_KeyPress);
                    this.txtFixedWidth.KeyPress -= new KeyPressEventHandler(this.txtFixedWidth_KeyPress);
                    this.txtFixedWidth.LostFocus -= new EventHandler(this.txtFixedWidth_LostFocus);
                }
            }
        }

        /// <summary>
        /// Only negative widths are reset, to "1"; text that does not parse yields 0 and is left as
        /// typed, and SaveValues later stores anything below 1 as 1.
        /// </summary>
        private void txtFixedWidth_LostFocus(object sender, EventArgs e)
        {
            int IVal = 0;
            int.TryParse(this.txtFixedWidth.Text, out IVal);
            if(IVal < 0)
            {
                this.EnableEvents = false;
                this.txtFixedWidth.Text = "1";
                this.EnableEvents = true;
            }
        }

        /// <summary>
        /// Filters keys for the default box by the type text currently shown in the combo, not by
        /// the ColType field.
        /// </summary>
        private void txtDefault_KeyPress(object sender, KeyPressEventArgs e)
        {
            if(this.cmboType.Text.Contains("Number"))
            {
                TextBoxX txtBox = sender as TextBoxX;
                if (txtBox != null)
                {
                    // Only the first character of the project's culture decimal separator and
                    // negative sign strings is passed to the helper.
                    char decSep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
                    char negSign = Project.Project.Instance.CultureNegativeSign[0];

                    bool allowDecimal = this.cmboType.Text.Contains("Decimal");
                    // A minus sign is allowed unless this is a Min/Max type whose Min text parses
                    // to 0 or more; with Min "-5" a minus is accepted, with Min "0" it is not.
                    bool allowNegative = true;
                    double val = 0;
                    if (this.cmboType.Text.Contains("Min/Max") && double.TryParse(this.txtMin.Text, out val))
                    {
                        allowNegative = (val < 0);
                    }


                    // A true result from the helper means the key is rejected, so setting Handled
                    // swallows it.
                    if (StringHelper.SuppressTextboxKeyPressCheck(txtBox.Text ?? "", e.KeyChar, txtBox.SelectionStart, txtBox.SelectionLength, decSep, negSign, allowNegative, allowDecimal))
                    {
                        e.Handled = true;
                    }
                }
            }
            else if(this.cmboType.Text.Contains("Checkbox"))
            {
                // For Checkbox every key is swallowed; t or f in either case replaces the text
                // with True or False, and other keys change nothing. Text and Poles types reach
                // neither branch, so their keys pass through unfiltered.
                e.Handled = true;
                //toggle the current value
                if (e.KeyChar == 't' || e.KeyChar == 'T')
                {
                    this.EnableEvents = false;
                    this.txtDefault.Text = "True";
                    this.EnableEvents = true;
                }
                else if (e.KeyChar == 'f' || e.KeyChar == 'F')
                {
                    this.EnableEvents = false;
                    this.txtDefault.Text = "False";
                    this.EnableEvents = true;
                }
            }
        }

        /// <summary>
        /// The width box accepts neither a minus sign nor a decimal separator.
        /// </summary>
        private void txtFixedWidth_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBoxX txtBox = sender as TextBoxX;
            if (txtBox != null)
            {
                char decSep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
                char negSign = Project.Project.Instance.CultureNegativeSign[0];

                if (StringHelper.SuppressTextboxKeyPressCheck(txtBox.Text ?? "", e.KeyChar, txtBox.SelectionStart, txtBox.SelectionLength, decSep, negSign, false, false))
                {
                    e.Handled = true;
                }
            }
        }
        
        /// <summary>
        /// SaveValues runs first, so ValidateDefault checks the typed text against the current type
        /// and range.
        /// </summary>
        private void txtDefault_LostFocus(object sender, EventArgs e)
        {
            this.SaveValues();
            this.ValidateDefault();
        }

        #region min max logic

        /// <summary>
        /// When focus leaves Max, a Min that does not parse is reset to 0 in its box, while a Max
        /// that does not parse is treated as 1000 only for the comparison. If Min exceeds Max, the
        /// Max box takes the Min text, so Min 50 and Max 20 become 50 and 50. The default is then
        /// revalidated against the new range.
        /// </summary>
        private void txtMax_LostFocus(object sender, EventArgs e)
        {
            double min = 0;
            if(double.TryParse(this.txtMin.Text, out min) == false)
            {
                min = 0;
                this.txtMin.Text = "0";
            }
            double max = 1000;
            if (double.TryParse(this.txtMax.Text, out max) == false)
            {
                max = 1000;
            }
            if (min > max)
            {
                this.EnableEvents = false;
                this.txtMax.Text = this.txtMin.Text;
                this.EnableEvents = true;
            }
            this.SaveValues();
            this.ValidateDefault();
        }

        /// <summary>
        /// Mirror of txtMax_LostFocus: here an unparseable Max is reset to "1000" in its box, and a
        /// Min above Max is pulled down to the Max text.
        /// </summary>
        private void txtMin_LostFocus(object sender, EventArgs e)
        {
            double min = 0;
            if (double.TryParse(this.txtMin.Text, out min) == false)
            {
                min = 0;
            }
            double max = 1000;
            if (double.TryParse(this.txtMax.Text, out max) == false)
            {
                max = 1000;
                this.txtMax.Text = "1000";
            }
            if (min > max)
            {
                this.EnableEvents = false;
                this.txtMin.Text = this.txtMax.Text;
                this.EnableEvents = true;
            }
            this.SaveValues();
            this.ValidateDefault();
        }

        /// <summary>
        /// The Min and Max boxes always accept a minus sign, and accept the decimal separator only
        /// when the combo text contains Decimal.
        /// </summary>
        private void txtMinMax_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBoxX txtBox = sender as TextBoxX;
            if (txtBox != null)
            {
                char decSep = Project.Project.Instance.CultureNumberDecimalSeprator[0];
                char negSign = Project.Project.Instance.CultureNegativeSign[0];


                if (StringHelper.SuppressTextboxKeyPressCheck(txtBox.Text ?? "", e.KeyChar, txtBox.SelectionStart, txtBox.SelectionLength, decSep, negSign, true, this.cmboType.Text.Contains("Decimal")))
                {
                    e.Handled = true;
                }
            }
        }
        
        #endregion

        #region event handlers

        /// <summary>
        /// Only the Fixed radio is wired, but it raises CheckedChanged when it is unchecked too,
        /// and checking Fill or Auto in the same panel unchecks it, so the width box follows every
        /// width choice.
        /// </summary>
        private void rdFixedWidth_CheckedChanged(object sender, EventArgs e)
        {
            this.txtFixedWidth.Enabled = this.rdFixedWidth.Checked;
        }
        
        /// <summary>
        /// Applies a newly chosen type. Poles forces the range to 1..3 and the default to 1 and
        /// locks the default; Text clears the default; numeric and Checkbox types save the form,
        /// round Min and Max (Decimal types included) and revalidate the default. The range area
        /// ends up enabled only for entries containing Min/Max.
        /// </summary>
        private void cmboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-enabled first because only the Poles branch disables it.
            this.pnlDefault.Enabled = true;
            if (this.cmboType.Text.Contains("Pole"))
            {
                this.EnableEvents = false;

                this.pnlMinMax.Enabled = true;
                this.txtMin.Text = "1";
                this.txtMax.Text = (3).ToString();
                this.Default = "1";
                this.txtDefault.Text = "1";

                this.pnlDefault.Enabled = false;
                // "Poles" has no Min/Max text, so this disables the range area after its limits
                // were written.
                this.pnlMinMax.Enabled = this.cmboType.Text.Contains("Min/Max");

                this.EnableEvents = true;
            }
            else if (this.cmboType.Text.Contains("Text"))
            {
                this.EnableEvents = false;
                this.txtDefault.Text = "";
                this.Default = "";
                this.pnlMinMax.Enabled = this.cmboType.Text.Contains("Min/Max");
                this.EnableEvents = true;
            }
            else
            {
                //Numbers, Checkbox 

                this.EnableEvents = false;
                // SaveValues takes ColType from the new combo text, and ValidateDefault below
                // relies on that field.
                this.SaveValues();
                this.pnlMinMax.Enabled = true;
                this.Min = Math.Round(this.Min);
                this.txtMin.Text = this.Min.ToString();
                this.Max = Math.Round(this.Max);
                this.txtMax.Text = this.Max.ToString();
                this.ValidateDefault();
                this.pnlMinMax.Enabled = this.cmboType.Text.Contains("Min/Max");
                this.EnableEvents = true;
            }
        }

        /// <summary>
        /// Runs once the form is visible: apply the theme, focus and select the name, and only then
        /// attach the handlers, so the control changes made before this point fire none of them.
        /// </summary>
        private void frmEditPanelColumn_Shown(object sender, EventArgs e)
        {
            this.ApplyDesignerSettings(Project.Project.Instance.settings);
            this.txtName.Focus();
            this.txtName.SelectAll();
            this.EnableEvents = true;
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
                // Moves the form by the pointer's offset from the press point: pressed at (10,5)
                // and now at (14,8), the form moves 4 right and 3 down. The pressed control keeps
                // receiving move events while the button is held, so both points share its
                // coordinates.
                this.Location = new Point((this.Location.X - lastLocation.X) + e.X, (this.Location.Y - lastLocation.Y) + e.Y);
                this.Update();
            }
        }
        
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The result is set before Close so that ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;
            this.SaveValues();
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // SaveValues also runs on Cancel, so the public fields and Previous statics hold the
            // edited values even then.
            this.DialogResult = DialogResult.Cancel;
            this.SaveValues();
            this.Close();
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        #endregion
        
        /// <summary>
        /// Reads every control back into the public fields and the matching Previous statics.
        /// </summary>
        private void SaveValues()
        {
            this.ColName = this.txtName.Text;//Name of the column
            this.ColType = PreviousType = this.cmboType.Text;
            double min = 0;
            double.TryParse(this.txtMin.Text, out min);
            this.Min = PreviousMin = min;   //optional min value to use for validation
            // TryParse writes 0 on failure, so the 1000 initial value is never kept; an empty Max
            // with Min 5 parses to 0 and is raised to 5.
            double max = 1000;
            double.TryParse(this.txtMax.Text, out max);
            if(max < min)
            {
                max = min;
            }
            this.Max = PreviousMax = max;  //optional maximum value to use for validation
            this.Default = PreviousDefault = this.txtDefault.Text;//the default value text (not optional)
            // Width mode falls back to AutoSize when neither Fixed nor Fill is checked; the
            // alignments below likewise fall back to Right and Bottom.
            if (this.rdFixedWidth.Checked)
            {
                PanelWidth = PreviousWidth = EGrid.sizeModes.SizeModeFixed;
            }
            else if (this.rdFillWidth.Checked)
            {
                PanelWidth = PreviousWidth = EGrid.sizeModes.SizeModeFill;
            }
            else
            {
                PanelWidth = PreviousWidth = EGrid.sizeModes.SizeModeAutoSize;
            }

            // A blank or non-numeric width parses to 0 and, like any value below 1, is stored as
            // 1.
            int intVal = 64;
            int.TryParse(this.txtFixedWidth.Text, out intVal);
            if(intVal < 1)
            {
                intVal = 1;
            }
            FixedWidth = PreviousFixedWidth = intVal;
            if (this.rdLeftHAlign.Checked)
            {
                this.HAlign = PreviousHAlign = EGrid.HorizontalAlignments.Left;
            }
            else if (this.rdCenterHAlign.Checked)
            {
                this.HAlign = PreviousHAlign = EGrid.HorizontalAlignments.Center;
            }
            else
            {
                this.HAlign = PreviousHAlign = EGrid.HorizontalAlignments.Right;
            }
            if (this.rdTopVAlign.Checked)
            {
                this.VAlign = PreviousVAlign = EGrid.VerticalAlignments.Top;
            }
            else if (this.rdCenterVAlign.Checked)
            {
                this.VAlign = PreviousVAlign = EGrid.VerticalAlignments.Center;
            }
            else
            {
                this.VAlign = PreviousVAlign = EGrid.VerticalAlignments.Bottom;
            }

            this.SubPoleDepends = PreviousSubPoleDepends = this.chkSubPole.Checked;
        }

        #region support methods

        /// <summary>
        /// Themes the form, then gives the text boxes the combo background colour and makes the
        /// panels transparent. The three toggled areas are enabled while theming runs and get their
        /// real state at the end: the default area is off for Poles, the range area is on only for
        /// Min/Max types, and the width box is on only when Fixed is checked.
        /// </summary>
        public void ApplyDesignerSettings(ApplicationSettings settings)
        {
            this.pnlMinMax.Enabled = true;
            this.txtFixedWidth.Enabled = true;
            this.pnlDefault.Enabled = true;

            settings.ThemeAllControls(this);

            this.txtDefault.BackColor = settings.ComboNormalBackColor;
            this.txtFixedWidth.BackColor = settings.ComboNormalBackColor;
            this.txtMax.BackColor = settings.ComboNormalBackColor;
            this.txtMin.BackColor = settings.ComboNormalBackColor;
            this.txtName.BackColor = settings.ComboNormalBackColor;

            this.flowMain.BackColor = Color.Transparent;
            this.pnlDefault.BackColor = Color.Transparent;
            this.pnlHAlign.BackColor = Color.Transparent;
            this.pnlMinMax.BackColor = Color.Transparent;
            this.pnlName.BackColor = Color.Transparent;
            this.pnlSubPole.BackColor = Color.Transparent;
            this.pnlType.BackColor = Color.Transparent;
            this.pnlVAlign.BackColor = Color.Transparent;
            this.pnlWidth.BackColor = Color.Transparent;

            this.pnlDefault.Enabled = !this.cmboType.Text.Contains("Pole");
            this.pnlMinMax.Enabled = this.cmboType.Text.Contains("Min/Max");
            this.txtFixedWidth.Enabled = this.rdFixedWidth.Checked;
        }

        /// <summary>
        /// Recursively hooks the drag handlers onto the form, labels and panel types, leaving text
        /// boxes, combos, radios, check boxes and buttons to handle their own clicks.
        /// </summary>
        private void AddFormDragEventsWalk(Control ctrl)
        {
            if (ctrl == null)
            {
                return;
            }
            if ((ctrl as Form) != null || (ctrl as MetroForm) != null || (ctrl as DevComponents.DotNetBar.LabelX) != null || (ctrl as System.Windows.Forms.Label) != null || (ctrl as DevComponents.DotNetBar.PanelEx) != null || (ctrl as System.Windows.Forms.Panel) != null || (ctrl as System.Windows.Forms.TableLayoutPanel) != null || (ctrl as System.Windows.Forms.FlowLayoutPanel) != null)
            {

                ctrl.MouseDown += new MouseEventHandler(this.Form1_MouseDown);
                ctrl.MouseUp += new MouseEventHandler(this.Form1_MouseUp);
                ctrl.MouseMove += new MouseEventHandler(this.Form1_MouseMove);
            }
            // Children are walked whether or not the parent was hooked, so labels nested inside
            // panels are reached.
            if (ctrl.Controls != null)
            {
                foreach (Control child in ctrl.Controls)
                {
                    AddFormDragEventsWalk(child);
                }
            }
        }

        /// <summary>
        /// Entry order matters because index 0 is the fallback type. The rest of the form picks its
        /// behaviour by substrings of these texts (Pole, Number, Min/Max, Decimal, Checkbox, Text),
        /// so renaming an entry changes that behaviour.
        /// </summary>
        private void SetupTypeCombo()
        {
            this.cmboType.Items.AddRange(new object[]{
                "Text",
                "Checkbox", 
                "Numbers, Integers", 
                "Numbers, Min/Max Integers",
                "Numbers, Decimals",
                "Numbers, Min/Max Decimals",
                "Numbers, Min/Max Combo",
                "Poles"});

            this.cmboType.SelectedIndex = 0;
        }

        /// <summary>
        /// Coerces Default to fit the ColType field, so SaveValues must have refreshed it after a
        /// combo change, then writes it to the box. Checkbox keeps true or false in any case,
        /// otherwise False. Numeric and Pole defaults that do not parse become Min for ranged types
        /// or "0" otherwise; non-decimal values are rounded, and a ranged value outside Min..Max
        /// becomes Min. Example: Min/Max Integers 1..10 with "12.6" rounds to 13, which is out of
        /// range, so it becomes "1". Text defaults stay as typed.
        /// </summary>
        private void ValidateDefault()
        {
            if(this.Default == null)
            {
                this.Default = "";
            }
            bool isPole = this.ColType.Contains("Pole");

            if(this.ColType.Contains("Checkbox"))
            {
                if(this.Default.ToLowerInvariant() != "false" && this.Default.ToLowerInvariant() != "true")
                {
                    this.Default = "False";
                }
            }
            else if(this.ColType.Contains("Number") || isPole)
            {
                double val = 0;
                if(double.TryParse(this.Default, out val) == false)
                {
                    if(this.ColType.Contains("Min/Max") || isPole)
                    {
                        this.Default = this.Min.ToString();
                    }
                    else
                    {
                        this.Default = "0";
                    }
                }
                else
                {
                    if(this.ColType.Contains("Decimal") == false)
                    {
                        val = Math.Round(val);
                        this.Default = val.ToString();
                    }
                    if(this.ColType.Contains("Min/Max") || isPole)
                    {
                        if(val < this.Min || val > this.Max)
                        {
                            this.Default = this.Min.ToString();
                        }
                    }
                }
            }

            // Restores the caller's event state instead of forcing it on, so a call from the
            // constructor leaves handlers detached.
            bool events = this.EnableEvents;
            this.EnableEvents = false;
            this.txtDefault.Text = this.Default;
            this.EnableEvents = events;
        }

        #endregion
    }
}
