/*
 * Edits a numeric property in the designer's property panel through a text box and a drop-down
 * button that lists four fixed distance presets. RenderPropertyValue records whether the stored
 * value is a string or an int, rebuilds the drop-down items through SetDataSource, shows the value
 * and checks the matching preset. Picking a preset writes its number into the text box and commits
 * it at once. Typed text marks the control dirty and is committed when the text box loses focus or
 * Return is pressed. HasPropertyChanges clamps the number to 1..1000, saves it in the stored
 * value's form and raises a products-updated notification. EnumExtension separately reads an enum
 * member's Description attribute.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using static IXRARIX.BaseDesigner.PropertyPanel.ComboPropertyAdv;
using static IXRARIX.BaseDesigner.PropertyPanel.LinestyleProperty;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    public class ComboPropertyAdv : BaseProperty
    {
        /// <summary>
        /// Selects which item list SetDataSource builds; RadioRange is the only value, and the
        /// constructor sets it.
        /// </summary>
        public enum dataSources
        {
            RadioRange,
        }
        public dataSources DataSource { get; set; }
        /// <summary>
        /// Text of the property value at the last render or commit; empty when the value is null.
        /// </summary>
        protected string initialValue;
        /// <summary>
        /// Integer form of that value, or -1 when the value is null or a string.
        /// </summary>
        protected int initialValueAsInt;
        /// <summary>
        /// Bounds of the preset matched by the last click or render; -1 until a preset matches.
        /// </summary>
        private int minOverride = -1;
        private int maxOverride = -1;
        /// <summary>
        /// True when the rendered value was a string, so HasPropertyChanges saves text instead of
        /// an int.
        /// </summary>
        private bool isStringValue;
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.ButtonX buttonX1;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX1;
        public ComboPropertyAdv()
            : base()
        {
            InitializeComponent();
        }
        /// <summary>
        /// One drop-down preset. Heading and Detail form the item text, Tag is stored on the item
        /// and matched against the property value, and Min and Max bound the values counted as this
        /// preset.
        /// </summary>
        private class RangeDescription
        {
            public string ShortName;
            public string Heading;
            public string Detail;
            public int Tag;
            public int Min;
            public int Max;
            public RangeDescription(string abrv,string hdr, string body, int tag, int min, int max)
            {
                ShortName = abrv;
                Heading = hdr;
                Detail = body;
                Tag = tag;
                Min = min;
                Max = max;
            }
            /// <summary>
            /// Text put in the text box for this preset; it is Min, so the 150 preset shows "150".
            /// </summary>
            public string RangeText { get { return Min.ToString(); } }
        }

        /// <summary>
        /// Returns a new list on each call. Every preset has Tag, Min and Max equal, so each one
        /// covers exactly one value: 100, 150, 250 or 1000.
        /// </summary>
        private List<RangeDescription> GetComboText()
        {
            return new List<RangeDescription>()
                {
                    new RangeDescription("Municipal",
                        "Municipal Buildings, Schools, Hospitals, Parking Garages (Budgetary Distance: 100’)", 
                        "Best performance typically 400’ without obstructions. Budgetary range accounts for cases such as brick walls, school lockers, and small rooms.",
                       100,100,100),
                                        new RangeDescription("Commercial",
                        "Commercial Office Space (Budgetary Distance: 150’)", 
                        "Best performance typically 400’ in open areas without obstructions. Budgetary range accounts for cases such as multiple walls and varying construction types",
                       150,150,150),
                                        new RangeDescription("Industrial",
                        "Typical Industrial / Warehouse Applications (Budgetary Distance: 250’)", 
                        "Best performance typically 600’ without obstructions.  Budgetary range accounts for cases such as unknown rack height and moving equipment.",
                       250,250,250),
                                        new RangeDescription("Outdoor",
                        "Outdoor (Budgetary Distance: Up to 1000’ Line of Sight)", 
                        "The Adapter is best mounted on a wall or corner of a building. Should not be mounted indoors or on roofs.",
                       1000,1000,1000),
                };
        }
        /// <summary>
        /// Wires the text box events that drive committing, and sets DataSource before any
        /// RenderPropertyValue call builds the drop-down from it.
        /// </summary>
        public ComboPropertyAdv(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly)
            : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();
            Project.Project.Instance.settings.ThemeControl(buttonX1);


            ApplyLabel(MyProperty.Name);
            // Read-only properties disable the preset button.
            buttonX1.Enabled = (!this.MyProperty.ReadOnly);
            textBoxX1.LostFocus += new EventHandler(TxtBox_LostFocus);
            textBoxX1.TextChanged += new EventHandler(TxtBox_TextChanged);
            textBoxX1.KeyDown += new KeyEventHandler(TxtBox_KeyDown);
            DataSource = dataSources.RadioRange;
        }
        /// <summary>
        /// Click handler for every preset item. It clears the check and symbol from all items. For
        /// an item that has a Tag, it copies the tag into the button and the text box, commits it,
        /// and then marks that item as checked.
        /// </summary>
        private void ButtonX1_Click(object sender, EventArgs e)
        {
            foreach (BaseItem item in buttonX1.SubItems)
            {
                ButtonItem bt = item as ButtonItem;
                if (bt == null) continue;
                bt.Checked = false;
                bt.Symbol = null;
            }
            BaseItem itm = sender as BaseItem;
            if (itm != null && itm.Tag != null)
            {
                buttonX1.Tag = itm.Tag.ToString();
                // Set before HasPropertyChanges so the commit below is not skipped as unchanged.
                ValueChanged = true;
                textBoxX1.Text = (itm.Tag).ToString();
                HasPropertyChanges();
                // Tags are compared as strings because the button Tag holds a string and the
                // preset Tags are ints.
                var text = GetComboText().Where(x => x.Tag.ToString() == buttonX1.Tag.ToString()).FirstOrDefault();
                if (text != null)
                {
                    // Replaces the text with the preset's Min after the commit; because Tag equals
                    // Min the text stays the same, e.g. 250 stays "250".
                    textBoxX1.Text = text.RangeText;
                    minOverride = text.Min;
                    maxOverride = text.Max;
                }
                ButtonItem itmB = itm as ButtonItem;
                if (itmB != null)
                {
                    itmB.Checked = true;
                    itmB.Symbol = '\uF00C'.ToString();
                    itmB.SymbolSize = 12;
                }
            }
            // Clears the caption, which holds "[...]" after a mixed-selection render.
            buttonX1.Text = "";
        }
        /// <summary>
        /// Shows the value for the current selection. The stored value's type is read from
        /// MyProperty.Value, not from the value argument. A value that is neither null nor a string
        /// is unboxed as int, so in that case the property must hold an int.
        /// </summary>
        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);
            // Marks the control as updating while values are set programmatically.
            isUpdating = true;
            initialValueAsInt = -1;
            isStringValue = false;
            if (MyProperty.Value == null)
            {
                initialValue = "";
            }
            else if (MyProperty.Value is string)
            {
                initialValue = MyProperty.Value.ToString();
                isStringValue = true;
            }
            else
            {
                initialValue = MyProperty.Value.ToString();
                initialValueAsInt = (int)MyProperty.Value;
            }

            // Rebuilds the drop-down on each render, which discards earlier check marks.
            SetDataSource();

            if (allSelectionsTheSame)
            {
                buttonX1.Text = "";
                // A null value shows as empty text.
                textBoxX1.Text = Convert.ToString(value);
                buttonX1.Tag = value ?? "";
                // double.TryParse overwrites the -1 with 0 on failure, and 0 falls in no preset
                // because every Min is at least 100.
                double currentValue = -1;
                double.TryParse(Convert.ToString(value), out currentValue);
                // The first preset whose Tag text equals the value text wins and replaces the
                // shown text. Otherwise a numeric match inside Min..Max only records the bounds.
                // Example: the value 150 matches the 150 preset by Tag. The string "150.0" misses
                // the Tag test but parses to 150, so it matches by range and "150.0" stays in the
                // text box.
                foreach (RangeDescription range in GetComboText())
                {
                    if (range.Tag.ToString() == Convert.ToString(value))
                    {
                        textBoxX1.Text = range.RangeText;
                        buttonX1.Tag = range.Tag.ToString();
                        minOverride = range.Min;
                        maxOverride = range.Max;
                        break;
                    }
                    else if (currentValue >= range.Min && currentValue <= range.Max)
                    {
                        minOverride = range.Min;
                        maxOverride = range.Max;
                        break;
                    }
                }
                // Checks the item whose Tag text equals the button Tag, so a value with no
                // matching preset leaves every item unchecked.
                foreach (BaseItem item in buttonX1.SubItems)
                {
                    if (item.Tag != null && item.Tag.ToString() == buttonX1.Tag.ToString())
                    {
                        ButtonItem itmB = item as ButtonItem;
                        if (itmB != null)
                        {
                            itmB.Checked = true;
                            itmB.Symbol = '\uF00C'.ToString();
                            itmB.SymbolSize = 12;
                        }
                    }
                }
            }
            else
            {
                // Differing selections show a placeholder on the button; the text box keeps its
                // previous text.
                string mulText = "[...]";
                buttonX1.Update();
                buttonX1.Text = mulText;
            }

            // Setting textBoxX1.Text above fired TxtBox_TextChanged and set ValueChanged. Clearing
            // it here keeps a later focus loss from saving an unchanged value.
            ValueChanged = false;
            isUpdating = false;
        }

        /// <summary>
        /// Places the text box right after the label, at the button's vertical position. It
        /// stretches to the control width less the label width and rightPadding.
        /// </summary>
        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);
            textBoxX1.Location = new Point(lblWidth, buttonX1.Location.Y);
            textBoxX1.Width = this.Width - lblWidth - rightPadding;
        }

        /// <summary>
        /// Builds one fixed-size item per preset when DataSource is RadioRange; any other
        /// DataSource leaves the items untouched.
        /// </summary>
        private void SetDataSource()
        {
            if (DataSource == dataSources.RadioRange)
            {
                buttonX1.SubItems.Clear();
                foreach (RangeDescription text in GetComboText())
                {
                    ButtonItem itemsDd = new ButtonItem();
                    itemsDd.ForeColor = this.ForeColor;
                    itemsDd.ButtonStyle = eButtonStyle.ImageAndText;
                    // Markup text that shows the heading in the control's fore color, with the
                    // detail in gray below it.
                    itemsDd.Text = string.Format("<font color=\"{0}\">{1}</font><br/><font color=\"Gray\">{2}</font>",this.ForeColor.Name,text.Heading,text.Detail);                
                    
                    // This int Tag is what ButtonX1_Click writes into the text box and what
                    // RenderPropertyValue matches against.
                    itemsDd.Tag = text.Tag;
                    itemsDd.Image = Properties.Resources.Empty16;
                    itemsDd.FixedSize = new Size(350, 80);
                    itemsDd.Click += new EventHandler(ButtonX1_Click);
                    this.buttonX1.SubItems.Add(itemsDd);
                }
            }            
        }

        /// <summary>
        /// Also fires when the text is set in code, which is why RenderPropertyValue and
        /// HasPropertyChanges reset ValueChanged afterwards.
        /// </summary>
        private void TxtBox_TextChanged(object sender, EventArgs e)
        {
            ValueChanged = true;
        }

        /// <summary>
        /// Focus loss and Return are the two commit points for typed text.
        /// </summary>
        private void TxtBox_LostFocus(object sender, EventArgs e)
        {
            HasPropertyChanges();
        }

        private void TxtBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
            {
                HasPropertyChanges();
            }
        }
        private void ComboBoxEx1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores index changes raised while values are being rendered.
            if (isUpdating)
            {
                return;
            }

            ValueChanged = true;

            HasPropertyChanges();
        }

        /// <summary>
        /// Commits the text box when it is dirty. Text that is not an int is left as typed and
        /// nothing is saved, yet the flag is cleared and true is returned. A number is clamped to
        /// 1..1000 (0 gives 1, 1500 gives 1000, 250 stays 250) and written back. It is then saved
        /// as a string or an int to match the rendered value, and the entity manager is notified
        /// for the selected objects.
        /// </summary>
        public override bool HasPropertyChanges()
        {
            if (ValueChanged)
            {
                int newValue;
                if (Int32.TryParse(textBoxX1.Text, out newValue))
                {
                    newValue = Math.Max(1, Math.Min(1000, newValue));
                    textBoxX1.Text = newValue.ToString();
                    initialValue = textBoxX1.Text;
                    initialValueAsInt = newValue;
                    if (isStringValue)
                    {
                        SaveToSelectedObjects(textBoxX1.Text);
                    }
                    else
                    {
                        SaveToSelectedObjects(newValue);
                    }

                    designer.EntManager.RaiseProductsUpdated(designer.PropertyPanel.SelectedObjects);
                }
                // This also clears the flag that the clamped write-back above set again through
                // TxtBox_TextChanged.
                ValueChanged = false;
                return true;
            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
            this.textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonX1.AutoExpandOnClick = true;
            this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.buttonX1.Location = new System.Drawing.Point(525, 7);
            this.buttonX1.Margin = new System.Windows.Forms.Padding(1, 4, 4, 4);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Size = new System.Drawing.Size(20, 34);
            this.buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonX1.SymbolSize = 8F;
            this.buttonX1.TabIndex = 10;
            this.buttonX1.Text = "buttonX1";
            this.buttonX1.TextAlignment = DevComponents.DotNetBar.eButtonTextAlignment.Left;
            // 
            // textBoxX1
            // 
            this.textBoxX1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.textBoxX1.Border.Class = "TextBoxBorder";
            this.textBoxX1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.textBoxX1.Location = new System.Drawing.Point(279, 6);
            this.textBoxX1.Name = "textBoxX1";
            this.textBoxX1.PreventEnterBeep = true;
            this.textBoxX1.Size = new System.Drawing.Size(263, 31);
            this.textBoxX1.TabIndex = 11;
            // 
            // ComboPropertyAdv
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.Controls.Add(this.buttonX1);
            this.Controls.Add(this.textBoxX1);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "ComboPropertyAdv";
            this.Size = new System.Drawing.Size(549, 53);
            this.Controls.SetChildIndex(this.textBoxX1, 0);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.buttonX1, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    public static class EnumExtension
    {
        /// <summary>
        /// Returns the text of the first DescriptionAttribute on the enum member named by ToString,
        /// or that name when there is none. A combined flags value such as "A, B" matches no
        /// member, so it comes back as that text.
        /// </summary>
        public static string GetDescription(this Enum GenericEnum)
        {
            Type genericEnumType = GenericEnum.GetType();
            MemberInfo[] memberInfo = genericEnumType.GetMember(GenericEnum.ToString());
            if ((memberInfo != null && memberInfo.Length > 0))
            {
                var _Attribs = memberInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if ((_Attribs != null && _Attribs.Count() > 0))
                {
                    return ((System.ComponentModel.DescriptionAttribute)_Attribs.ElementAt(0)).Description;
                }
            }
            return GenericEnum.ToString();
        }
    }
}
