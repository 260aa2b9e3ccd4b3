/*
 * Edits a MaterialThickness value, a material ID plus a thickness, using a material combo filled
 * from the project's RF properties and a text box for the thickness. RenderPropertyValue refills
 * the combo and reads the baseline from MyProperty.Value. It then compares each selected object's
 * stored value and shows "[...]" where they differ. Edits set ValueChanged; HasPropertyChanges
 * then calls the overridden SaveToSelectedObjects. That method writes a per-object copy, changing
 * only the fields the controls supply, between undo and redo snapshots. initialMaterialID and
 * initialThickness hold the last rendered or saved values.
 */
namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using DevComponents.DotNetBar.Controls;
    using IXRARIX.Common.WindowsControls;
    using IXRARIX.Project;
    using IXRARIX.BaseDesigner.RadioFrequency;
    using System.Linq;

    public class MaterialThicknessProperty : BaseProperty
    {
        /// <summary>
        /// Rounding used when thickness is displayed and compared; unless a caller sets it, it is 0
        /// and thicknesses are rounded to whole numbers.
        /// </summary>
        public int DecimalPlaces { get; set; }
        private IContainer components;
        protected double initialThickness;
        protected int initialMaterialID;
        protected IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness material;
        protected bool entered;
        private System.Windows.Forms.ToolTip toolTip1;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX1;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboBoxEx1;
        private System.Windows.Forms.Panel panelEx1;


        public MaterialThicknessProperty()
        {

            this.InitializeComponent();
        }

        public MaterialThicknessProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
        {
            this.InitializeComponent();

            Project.Project.Instance.settings.ThemeControl(comboBoxEx1);
            this.ApplyLabel(this.MyProperty.Name);

            // The tooltip's unit follows the project's imperial or metric setting.
            if (Project.Project.Instance.Units.IsImperial)
            {
                this.toolTip1.SetToolTip(this.textBoxX1, "Wall thickness in inches");
            }
            else
            {
                this.toolTip1.SetToolTip(this.textBoxX1, "Wall thickness in cm");
            }

            this.comboBoxEx1.Enabled = !this.MyProperty.ReadOnly;
            this.material = obj as IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness;

            this.comboBoxEx1.SelectedIndexChanged += ComboBoxEx1_SelectedIndexChanged;
            // Every key press on the combo is swallowed, so the material can only be changed
            // through the drop-down list.
            this.comboBoxEx1.KeyDown += ComboBoxEx1_KeyDown;

            this.textBoxX1.LostFocus += txtValue_LostFocus;
            // Text changes only mark the value as changed; the save happens when the text box
            // loses focus.
            this.textBoxX1.TextChanged += TxtValue_TextChanged;
        }

        private void ComboBoxEx1_KeyDown(object sender, KeyEventArgs e)
        {
         
            e.SuppressKeyPress = true;
            e.Handled = true;
        }

        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);

            this.isUpdating = true;

            // The combo is rebuilt on every render, which also clears its selection.
            SetDataSource();

            // use MyProperty.Value instead of value for property grid controls as hand controlled expanded
            // properties do not get the correct value passed in
            var thick = this.MyProperty.Value as IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness;
            // If MyProperty.Value is not a MaterialThickness, the previous baseline values stay in
            // place.
            if (thick != null)
            {
                if (thick is IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness)
                {
                    var minthick = thick as IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness;

                    this.initialMaterialID = minthick.MaterialID;
                    this.initialThickness = Math.Round(minthick.Thickness, DecimalPlaces); 
                }
            }

            // Each object's value is compared with the one before it, starting from the baseline;
            // thicknesses 3, 3, 5 clear thickAllTheSame at the third object.
            int current1 = this.initialMaterialID;
            double current2 = this.initialThickness;

            bool materialAllTheSame = true;
            bool thickAllTheSame = true;


            foreach (var propertyObject in this.MyProperty.PropertyObjects)
            {

                // Each defaultValue must hold a MaterialThickness; any other value makes this cast
                // throw.
                var materialThickness = (IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness)propertyObject.defaultValue;
                
                    var r = materialThickness.MaterialID;
                    var t = Math.Round(materialThickness.Thickness, DecimalPlaces);

                    if (r != current1) materialAllTheSame = false;

                if(t != current2) thickAllTheSame = false;
                    current1 = r;
                current2 = t;

                
                
            }
            if(materialAllTheSame)
            {
                // Selects the item whose ID string equals the baseline ID; if none matches, the
                // combo stays unselected. isUpdating keeps the selection handler from saving.
                comboBoxEx1.DropDownStyle = ComboBoxStyle.DropDownList;

                int index = 0;
                foreach (var item in comboBoxEx1.Items)
                {
                    if (((ComboboxItem)item).Value.ToString() == this.initialMaterialID.ToString())
                    {
                        comboBoxEx1.SelectedIndex = index;
                        break;
                    }

                    index++;
                }
            }
            else
            {
                // DropDown style is needed so the combo can display "[...]", which is not one of
                // its items.
                comboBoxEx1.DropDownStyle = ComboBoxStyle.DropDown;
                comboBoxEx1.Update();
                comboBoxEx1.Text = "[...]";
            }

            if (thickAllTheSame)
            {
                textBoxX1.Text = initialThickness.ToString();
            }
            else
            {
                textBoxX1.Text = "[...]";
            }
            
            this.ValueChanged = false;
            this.isUpdating = false;
        }

        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);

            this.panelEx1.Location = new System.Drawing.Point(lblWidth, this.panelEx1.Location.Y);
            this.panelEx1.Width = this.Width - lblWidth - rightPadding;

        }

        /// <summary>
        /// Items show the material name and carry the ID as a string; the list stays empty when
        /// RFProperties or its materials are null.
        /// </summary>
        private void SetDataSource()
        {
            comboBoxEx1.Items.Clear();
            if(Project.Project.Instance.RFProperties!=null)
            {

                var materials = Project.Project.Instance.RFProperties.GetAllMaterials();
                if(materials != null)
                {
                    foreach (var mat in materials.OrderBy(x => x.Name))
                    {
                        comboBoxEx1.Items.Add(new ComboboxItem(mat.Name, mat.ID.ToString()));
                    }
                }
               
            }
        }
        private void ComboBoxEx1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.isUpdating) return;
            this.ValueChanged = true;
            this.HasPropertyChanges();
        }

        public override bool HasPropertyChanges()
        {
            // Only acts once a handler has set ValueChanged.
            if(this.ValueChanged)
            {
                ComboboxItem selectedMaterial = (ComboboxItem)this.comboBoxEx1.SelectedItem;
                var thickness = this.initialThickness;
                int materialID = initialMaterialID;
                if(selectedMaterial!=null)
                {
                    // A failed parse leaves materialID at 0.
                    int.TryParse(selectedMaterial.Value.ToString(), out materialID);


                }

                // Text such as "[...]" does not parse. If the material is also unchanged nothing
                // is saved; otherwise the save goes on, and SaveToSelectedObjects, which reparses
                // the text itself, keeps each object's own thickness.
                if (!double.TryParse(this.textBoxX1.Text, out thickness))
                {
                    if (materialID == initialMaterialID)
                    {
                        return false;
                    }
                }

                // A negative thickness is rejected: the baseline is restored, both in the value
                // and in the text box.
                if (thickness < 0)
                {
                    thickness = this.initialThickness;
                    this.textBoxX1.Text = thickness.ToString();
                }

                
                // newValue is only passed on to FirePropertyChanged; each object's stored value is
                // built in SaveToSelectedObjects.
                var newValue = new IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness(materialID, thickness);

                this.SaveToSelectedObjects(newValue);
                 
                this.initialMaterialID = materialID;
                this.initialThickness = thickness;
                this.ValueChanged = false;

                return true;
            }
            return false;
        }

        protected override bool SaveToSelectedObjects(object value)
        {
            // Snapshots the selected entities before and after the edit so undo and redo can
            // restore either state.
            UndoRedoHelper.CreateUndo(PullEntsFromInstanceInfo(this.designer.PropertyPanel.SelectedEntities));

            foreach (var propertyObject in this.MyProperty.PropertyObjects)
            {
                var oldMaterialThickness = (IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness)propertyObject.defaultValue;

                // Works on a copy of each object's value, so fields the controls leave alone keep
                // their per-object values; with "[...]" shown and no item selected, every object
                // keeps its own material.
                var materialThickness = new IXRARIX.BaseDesigner.RadioFrequency.MaterialThickness(oldMaterialThickness.MaterialID, oldMaterialThickness.Thickness);



                ComboboxItem selectedMaterial = (ComboboxItem)this.comboBoxEx1.SelectedItem;

                int id;
                if (selectedMaterial != null)
                {
                    
                    if (int.TryParse(selectedMaterial.Value.ToString(), out id))
                        materialThickness.MaterialID = id;
                }

                double dist;
                // Thickness applies only if the text parses and differs from the baseline; the
                // baseline is updated only after this save returns.
                if (double.TryParse(this.textBoxX1.Text, out dist) && dist != this.initialThickness)
                {
                    materialThickness.Thickness = dist;
                }

                propertyObject.defaultValue = materialThickness;
                // The new value is stored both as the object's cached defaultValue and through the
                // property descriptor on its parent.
                propertyObject.propDesc.SetValue(propertyObject.ParentClass, materialThickness);
            }
            FirePropertyChanged(value);

            UndoRedoHelper.CreateRedo(PullEntsFromInstanceInfo(this.designer.PropertyPanel.SelectedEntities));

            this.CreateUndoItem(null);
            return true;
        }

        private void txtValue_LostFocus(object sender, EventArgs e)
        {
            this.HasPropertyChanges();
            this.entered = false;
        }



        private void TxtValue_TextChanged(object sender, EventArgs e)
        {
            if (isUpdating)
            {
                return;
            }

            // Partial entries such as empty text, "-" or "." count as valid but do not mark a
            // change.
            if (String.IsNullOrEmpty(textBoxX1.Text) || textBoxX1.Text == "-" || textBoxX1.Text == ".")
            {
                this.IsValid = true;
                return;
            }

            double value = 0;
            if (double.TryParse(this.textBoxX1.Text, out value))
            {
                // A value equal to the baseline leaves ValueChanged as it was; text that does not
                // parse marks the control invalid.
                if (value != this.initialThickness)
                {
                    this.ValueChanged = true;
                    this.IsValid = true;
                }
            }
            else
            {
                this.IsValid = false;
            }
        }

        private void PanelEx1_Resize(object sender, EventArgs e)
        {
            int inset = 4;
            // The combo takes two thirds of the panel and the text box one third. For example, a
            // 239-pixel panel gives 79, so the combo is 158 pixels and the text box starts at 162.
            int componentWidth = (panelEx1.Width / 3) - 2;

            comboBoxEx1.Width = componentWidth * 2;
            textBoxX1.Width = componentWidth;
            comboBoxEx1.Left = 0;
            textBoxX1.Left = comboBoxEx1.Width + inset;
        }

        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

      
        private void InitializeComponent()
        {
            this.textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.comboBoxEx1 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.toolTip1 = new System.Windows.Forms.ToolTip();
            this.panelEx1 = new System.Windows.Forms.Panel();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // textBoxX1
            this.textBoxX1.Border.Class = "TextBoxBorder";
            this.textBoxX1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textBoxX1.Location = new System.Drawing.Point(169, 0);
            this.textBoxX1.Name = "textBoxX1";
            this.textBoxX1.PreventEnterBeep = true;
            this.textBoxX1.Size = new System.Drawing.Size(67, 23);
            this.textBoxX1.TabIndex = 8;
            // comboBoxEx1
            this.comboBoxEx1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxEx1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEx1.ForeColor = System.Drawing.Color.Black;
            this.comboBoxEx1.FormattingEnabled = true;
            this.comboBoxEx1.ItemHeight = 18;
            this.comboBoxEx1.Location = new System.Drawing.Point(3, 0);
            this.comboBoxEx1.Name = "comboBoxEx1";
            this.comboBoxEx1.Size = new System.Drawing.Size(160, 24);
            this.comboBoxEx1.Style = DevComponents.DotNetBar.eDotNetBarStyle.VS2010;
            this.comboBoxEx1.TabIndex = 7;
            // panelEx1
            this.panelEx1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelEx1.BackColor = System.Drawing.Color.Transparent;
            this.panelEx1.Controls.Add(this.comboBoxEx1);
            this.panelEx1.Controls.Add(this.textBoxX1);
            this.panelEx1.Location = new System.Drawing.Point(124, 3);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(239, 26);
            this.panelEx1.TabIndex = 9;
            this.panelEx1.Resize += new System.EventHandler(this.PanelEx1_Resize);
            // MaterialThicknessProperty
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.Controls.Add(this.panelEx1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "MaterialThicknessProperty";
            this.Size = new System.Drawing.Size(366, 32);
            this.Controls.SetChildIndex(this.panelEx1, 0);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
