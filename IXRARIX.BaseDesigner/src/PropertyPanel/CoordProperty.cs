/*
 * Edits a three-part vector property for one or more selected objects through X and Y fields side
 * by side and a Height field below them for Z, which is hidden in the two-dimensional style.
 * RenderPropertyValue rounds the current value to DecimalPlaces. It then fills each field with the
 * value the selected objects share, or "[...]" when they differ, and stores the shown text in that
 * text box's Tag. When a field loses focus, HasPropertyChanges compares each field's text against
 * its Tag. Any edited field that parses is written into every object by SaveToSelectedObjects,
 * between an undo snapshot and a redo snapshot.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.Common;
using static IXRARIX.BaseDesigner.PropertyPanel.BaseProperty;
using IXRARIX.BaseDesigner.Commands;
using Point = System.Drawing.Point;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    public class CoordProperty : BaseProperty
    {
        /// <summary>
        /// Read by RenderPropertyValue: twoD hides the Z field and shrinks the control to one row,
        /// while threeD (the default) shows it.
        /// </summary>
        public CoordStyles CoordStyle = CoordStyles.threeD;
        public enum CoordStyles { threeD, twoD };

        /// <summary>
        /// The rounded vector last rendered or saved; HasPropertyChanges uses its components for
        /// any field the user did not edit.
        /// </summary>
        private Vector3 initialValue;
        protected TextHelper textHelper1;
        protected TextHelper textHelper2;
        protected TextHelper textHelper3;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblZ;
        private SubValueTextBox txtZ;
        private SubValueTextBox txtY;
        private SubValueTextBox txtX;

        public CoordProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to 0, so values round to whole numbers unless it is set; Math.Round accepts
        /// only 0 to 15 digits here.
        /// </summary>
        public int DecimalPlaces { get; set; }

        public CoordProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();

            //Load Theme
            Project.Project.Instance.settings.ThemeControl(txtX.textBox);
            Project.Project.Instance.settings.ThemeControl(txtY.textBox);
            Project.Project.Instance.settings.ThemeControl(txtZ.textBox);
            txtX.BackColor = Project.Project.Instance.settings.PanelBackground;
            txtY.BackColor = Project.Project.Instance.settings.PanelBackground;
            txtZ.BackColor = Project.Project.Instance.settings.PanelBackground;

            ApplyLabel(MyProperty.Name);


            // Copies the control's Enabled state once, at construction.
            txtX.Enabled = this.Enabled;
            txtY.Enabled = this.Enabled;
            txtZ.Enabled = this.Enabled;

            textHelper1 = new TextHelper(txtX.textBox, true);
            textHelper2 = new TextHelper(txtY.textBox, true);
            textHelper3 = new TextHelper(txtZ.textBox, true);

            // All three fields share one handler, so leaving any field commits the pending edits
            // of all three.
            txtX.textBox.LostFocus += new EventHandler(txtBox_LostFocus);
            txtY.textBox.LostFocus += new EventHandler(txtBox_LostFocus);
            txtZ.textBox.LostFocus += new EventHandler(txtBox_LostFocus);
        }

        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);
            // Rounds with the same DecimalPlaces as SetTextFields, e.g. X of 1.234 with 2 places
            // becomes 1.23.
            initialValue = (Vector3)MyProperty.Value;
            initialValue.X = Math.Round(initialValue.X, DecimalPlaces);
            initialValue.Y = Math.Round(initialValue.Y, DecimalPlaces);
            initialValue.Z = Math.Round(initialValue.Z, DecimalPlaces);
            SetTextFields(txtX.textBox, initialValue.X, 0);
            SetTextFields(txtY.textBox, initialValue.Y, 1);
            SetTextFields(txtZ.textBox, initialValue.Z, 2);
            // Heights scale with dpiScale, e.g. at 1.5 the two-row layout is (int)91.5 = 91 pixels
            // and the single row is 48.
            if (CoordStyle == CoordStyles.twoD)
            {
                
                this.Height = (int)(32 * dpiScale);
                txtZ.Visible = false;
            }
            else
            {
                txtZ.Visible = true;
                txtZ.Left = panel1.Left;
                this.Height = (int)(61*dpiScale);
            }
        }

        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);
            // Panel and Z field both start at the label's right edge, and both fill the width left
            // over after rightPadding.
            panel1.Location = new Point(lblWidth, panel1.Location.Y);
            txtZ.Location = new Point(panel1.Location.X, txtZ.Location.Y);
            panel1.Width = this.Width - lblWidth - rightPadding;
            txtZ.Width = panel1.Width;
        }

        /// <summary>
        /// Detect common value
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="val"></param>
        public void SetTextFields(TextBox ctl, Double val, int position)
        {
            // Walks the selected objects' cached values, taking X, Y or Z by position 0, 1 or 2
            // and rounding each. It stops at the first value that differs. With no objects it
            // shows "0".
            int count = 0;
            double lastVal = 0.0;
            bool sameVal = true;

            foreach (PropertyObject obj in MyProperty.PropertyObjects)
            {
                Vector3 v3 = (Vector3)obj.defaultValue;
                double x =  v3.X;
                if (position == 1)
                    x = v3.Y;
                else if(position == 2)
                    x = v3.Z;
                x = Math.Round(x, DecimalPlaces);
                // The count check skips the first object, because lastVal starts at 0 and is not
                // yet a real value.
                if (x != lastVal && count > 0)
                {
                    sameVal = false;
                    break;
                }
                lastVal = x;
                count += 1;
            }

            // Values 1.004 and 0.996 at 2 places both round to 1, so "1" is shown; double.ToString
            // and double.TryParse both use the current culture, so the text parses back.
            if (sameVal)
                ctl.Text = lastVal.ToString();
            else
                ctl.Text = "[...]";

            // Tag keeps the text as shown, the baseline that HasPropertyChanges and
            // SaveToSelectedObjects compare against to decide whether the user edited a field.
            ctl.Tag = ctl.Text;
        }

        private void txtBox_LostFocus(object sender, EventArgs e)
        {
            HasPropertyChanges(); 
        }

        public override bool HasPropertyChanges()
        {
            // Changes are detected by text, not by number, so typing "1.0" over "1" counts as an
            // edit.
            bool changed = false;
            double userX = initialValue.X;
            double userY = initialValue.Y;
            double userZ = initialValue.Z;

            double atemp = 0;
            if (double.TryParse(txtX.textBox.Text, out atemp))
            {
                if (txtX.textBox.Text != (string)txtX.textBox.Tag)
                {
                    changed = true;
                    userX = atemp;
                }
            }
            else
            {
                //We cant have a blank or non-numeric value for a double
                txtX.textBox.Text = txtX.textBox.Tag.ToString();
            }

            if (double.TryParse(txtY.textBox.Text, out atemp))
            {
                if (txtY.textBox.Text != (string)txtY.textBox.Tag)
                {
                    changed = true;
                    userY = atemp;
                }
            }
            else
            {
                //We cant have a blank or non-numeric value for a double
                txtY.textBox.Text = txtY.textBox.Tag.ToString();
            }

            if (double.TryParse(txtZ.textBox.Text, out atemp))
            {
                if (txtZ.textBox.Text != (string)txtZ.textBox.Tag)
                {
                    changed = true;
                    userZ = atemp;
                }
            }
            else
            {
                //We cant have a blank or non-numeric value for a double
                txtZ.textBox.Text = txtZ.textBox.Tag.ToString();
            }

            // Mixes edited components with initialValue; SaveToSelectedObjects uses it only as the
            // value passed to FirePropertyChanged.
            var users3 = new Vector3(userX, userY, userZ);
            if (changed)
            {
                SaveToSelectedObjects(users3);
                initialValue = users3;
                return true;
            }
            else
                return false;

        }

        protected override bool SaveToSelectedObjects(object value)
        {
            // The undo snapshot must be taken before any object changes, and the redo snapshot
            // after all of them.
            UndoRedoHelper.CreateUndo(PullEntsFromInstanceInfo(designer.PropertyPanel.SelectedEntities));
            foreach (PropertyObject obj in MyProperty.PropertyObjects)
            {
                // Each object starts from its own value, and only fields that parse and were edited overwrite it.
                // A component showing "[...]" therefore keeps a different value on each object.
                Vector3 v3 = (Vector3)obj.defaultValue;
                double val1;
                if (double.TryParse(txtX.textBox.Text, out val1) && txtX.textBox.Text != (string)txtX.textBox.Tag)
                {
                    v3.X = val1;
                }
                double val2;
                if (double.TryParse(txtY.textBox.Text, out val2) && txtY.textBox.Text != (string)txtY.textBox.Tag)
                {
                    v3.Y = val2;
                }
                double val3;
                if (double.TryParse(txtZ.textBox.Text, out val3) && txtZ.textBox.Text != (string)txtZ.textBox.Tag)
                {
                    v3.Z = val3;
                }

                // Updates both the cached defaultValue, which SetTextFields reads, and the real
                // object through its property descriptor.
                obj.defaultValue = v3;
                obj.propDesc.SetValue(obj.ParentClass, v3);
            }

            // Notifies once, after every object has been updated.
            designer.EntManager.RaiseProductsUpdated(designer.PropertyPanel.SelectedObjects);
            FirePropertyChanged(value);
            UndoRedoHelper.CreateRedo(PullEntsFromInstanceInfo(designer.PropertyPanel.SelectedEntities));
            CreateUndoItem(null);

            return true;
        }
        private void panel1_SizeChanged(object sender, EventArgs e)
        {
            //Resize the subtype fields to fill the space
            int margin = 4;
            // Integer division: a 169-pixel panel gives 169 / 2 - 2 = 82, putting X at 0 and Y at
            // 86.
            int colWidth = panel1.Width / 2 - margin / 2;
            txtX.Width = colWidth;
            txtY.Width = colWidth;

            txtX.Left = 0;
            txtY.Left = txtX.Width + margin;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Z and its field sit below panel1 at y 34. lblZ starts hidden. The later SetChildIndex
        /// calls each move a control to the front, so txtZ ends on top.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtY = new SubValueTextBox();
            this.txtX = new SubValueTextBox();
            this.lblZ = new System.Windows.Forms.Label();
            this.txtZ = new SubValueTextBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.txtY);
            this.panel1.Controls.Add(this.txtX);
            this.panel1.Location = new System.Drawing.Point(128, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(169, 33);
            this.panel1.TabIndex = 8;
            this.panel1.SizeChanged += new System.EventHandler(this.panel1_SizeChanged);
            // 
            // txtY
            // 
            this.txtY.BackColor = System.Drawing.Color.White;
            this.txtY.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtY.FieldName = "Y :";
            this.txtY.FieldWidth = 20;
            this.txtY.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtY.Location = new System.Drawing.Point(84, 2);
            this.txtY.Name = "txtY";
            this.txtY.Size = new System.Drawing.Size(74, 23);
            this.txtY.TabIndex = 1;
            // 
            // txtX
            // 
            this.txtX.BackColor = System.Drawing.Color.White;
            this.txtX.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtX.FieldName = "X :";
            this.txtX.FieldWidth = 20;
            this.txtX.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtX.Location = new System.Drawing.Point(4, 2);
            this.txtX.Name = "txtX";
            this.txtX.Size = new System.Drawing.Size(74, 23);
            this.txtX.TabIndex = 0;
            // 
            // lblZ
            // 
            this.lblZ.AutoSize = true;
            this.lblZ.ForeColor = System.Drawing.Color.Gray;
            this.lblZ.Location = new System.Drawing.Point(80, 36);
            this.lblZ.Name = "lblZ";
            this.lblZ.Size = new System.Drawing.Size(46, 15);
            this.lblZ.TabIndex = 12;
            this.lblZ.Text = "Height ";
            this.lblZ.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblZ.Visible = false;
            // 
            // txtZ
            // 
            this.txtZ.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtZ.BackColor = System.Drawing.Color.White;
            this.txtZ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtZ.FieldName = "Height :";
            this.txtZ.FieldWidth = 49;
            this.txtZ.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtZ.Location = new System.Drawing.Point(128, 34);
            this.txtZ.Name = "txtZ";
            this.txtZ.Size = new System.Drawing.Size(170, 23);
            this.txtZ.TabIndex = 13;
            // 
            // CoordProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.txtZ);
            this.Controls.Add(this.lblZ);
            this.Controls.Add(this.panel1);
            this.Name = "CoordProperty";
            this.Size = new System.Drawing.Size(301, 63);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.lblZ, 0);
            this.Controls.SetChildIndex(this.txtZ, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    
    /// <summary>
    /// For the grid to show
    /// </summary>
    class ExampleProperties
    {

        [Browsable(true),
        DisplayName("Image"),
        Category("Title Block"),
        Editor("file", "image")]
        public string ImageFile { get; set; }

        [Browsable(true),
        DisplayName("Title"),
        Category("Title Block")]
        public string title { get; set; }

        /// <summary>
        /// Two properties share the display name "Label Offset" in one category and differ only by
        /// their Editor key.
        /// </summary>
        [Browsable(true),
       DisplayName("Label Offset"),
       Category("Product"),
       Editor("2d", "")]
        public int Product2D { get; set; }

        [Browsable(true),
              DisplayName("Label Offset"),
              Category("Product"),
              Editor("3d", "")]
        public int Product3D { get; set; }

        [Browsable(true),
       DisplayName("Product"),
       Category("Product"),
       Editor("combo", "products")]
        public int ProductID { get; set; }

        [Browsable(true),
       DisplayName("Fade"),
       Editor("numericupdown", "0,95,5")]
        public int FadePercent { get; set; }
    }
}
