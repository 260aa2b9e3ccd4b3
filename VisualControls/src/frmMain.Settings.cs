/*
 * Builds and opens the settings backstage of the main form. FillProperties reads the public
 * properties of settings.User by reflection and takes the browsable, category, description,
 * display-name and type-converter values from their attributes. It groups the browsable properties
 * by category and builds one bordered panel per category, holding a label and a type-specific
 * editor for each property. Every label and editor carries its PropInfo in Tag, for the event
 * handlers that are attached to them. SettingsOpened runs on each opening: it records the pre-edit
 * values, loads icons and logs the event, builds the property panels and grids only on the first
 * opening, and refills the audit grid every time.
 */
namespace VisualControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using System.Reflection;
    using DevComponents.DotNetBar;
    using System.Collections.Generic;
    using System.Linq;
    using IXRARIX.Common;
    using IXRARIX.BaseDesigner.DesignerClasses;
    using DevComponents.DotNetBar.Controls;
    using DevComponents.DotNetBar.SuperGrid;
    using static IXRARIX.Project.ApplicationSettings.UserSettingsSection;
    using IXRARIX.Common.WindowsControls;

    public partial class frmMain : RibbonForm
    {
        void FillProperties()
        {
            // The flag's current value is saved and restored, not forced to true, because
            // SettingsOpened turns it on only after the first FillProperties call has finished.
            bool temp = EnableSettingBackstageEvents;
            EnableSettingBackstageEvents = false;

            // This call is paired with ControlHelper.EndUpdates at the end of the method, and both
            // take the same panel. Any early exit added between them would skip the EndUpdates
            // call.
            ControlHelper.BegingUpdates(flowSettingsApplication);
            // The highlight fields can point at labels that are about to be disposed, so they are
            // reset and the description area is cleared before the old controls go.
            ClearSelectedProperty();
            foreach (object o in flowSettingsApplication.Controls.Cast<Control>().ToList())
            {
                Control c = o as Control;
                if (c != null)
                {
                    // Disposing a control removes it from its parent's collection, so this
                    // enumeration walks a copy taken beforehand. The Clear below empties the
                    // panel of any child that remains.
                    c.Dispose();
                }
            }
            flowSettingsApplication.Controls.Clear();

            // When settings or settings.User is null, the panel is left empty. The label cleanup,
            // EndUpdates and the flag restore still run.
            if(settings != null)
            {
                if (settings.User != null)
                {
                    // Type.GetProperties() with no arguments returns the public properties, both
                    // instance and static, of the runtime type of settings.User.
                    PropertyInfo[] pis = settings.User.GetType().GetProperties();
                    // The outer key is the category name. The inner key is the text shown for the
                    // property: its display name, or the property name when no display name is
                    // set.
                    Dictionary<string, Dictionary<string, PropInfo>> propInfos = new Dictionary<string, Dictionary<string, PropInfo>>();
                    foreach (PropertyInfo pi in pis)
                    {
                        if (pi.CustomAttributes != null)
                        {
                            // These are the defaults for a property with none of the attributes
                            // below: it is shown, it has no category, description or converter,
                            // and it uses its own name as the label.
                            bool browsable = true;
                            string cat = null;
                            string displayName = null;
                            string description = null;
                            Type converter = null;
                            foreach (CustomAttributeData cad in pi.CustomAttributes)
                            {
                                // Attributes are matched by simple type name only, and each value
                                // comes from the first constructor argument. An attribute with any
                                // other number of arguments, or with an argument of the wrong
                                // type, is skipped and leaves the default in place.
                                switch (cad.AttributeType.Name)
                                {
                                    // Only an explicit BrowsableAttribute(false) hides a property.
                                    // Without the attribute the property stays visible.
                                    case "BrowsableAttribute":
                                        if (cad.ConstructorArguments.Count != 1)
                                            break;
                                        object ovBrowsable = cad.ConstructorArguments[0].Value;
                                        if(!(ovBrowsable is bool))
                                            break;
                                        bool bBrowsable = (bool)ovBrowsable;
                                        browsable = bBrowsable;
                                        break;
                                    case "CategoryAttribute":
                                        if (cad.ConstructorArguments.Count != 1)
                                            break;
                                        string sCat = cad.ConstructorArguments[0].Value as string;
                                        if (sCat == null)
                                            break;
                                        cat = sCat;
                                        break;
                                    case "DescriptionAttribute":
                                        if (cad.ConstructorArguments.Count != 1)
                                            break;
                                        string sDescription = cad.ConstructorArguments[0].Value as string;
                                        if (sDescription == null)
                                            break;
                                        description = sDescription;
                                        break;
                                    case "DisplayNameAttribute":
                                        if (cad.ConstructorArguments.Count != 1)
                                            break;
                                        string sDispName = cad.ConstructorArguments[0].Value as string;
                                        if (sDispName == null)
                                            break;
                                        displayName = sDispName;
                                        break;
                                    // Only the constructor that takes a Type is used. With
                                    // TypeConverterAttribute("Some.Type"), the argument value is a
                                    // string, so the as-cast gives null and the converter stays
                                    // null.
                                    case "TypeConverterAttribute":
                                        if (cad.ConstructorArguments.Count != 1)
                                            break;
                                        Type typConv = cad.ConstructorArguments[0].Value as Type;
                                        if (typConv == null)
                                            break;
                                        converter = typConv;
                                        break;
                                    default:
                                        break;
                                }
                            }

                            // Hidden properties are dropped here, so they get neither a label nor
                            // an editor.
                            if (browsable)
                            {
                                if (!propInfos.ContainsKey(cat))
                                {
                                    propInfos.Add(cat, new Dictionary<string, PropInfo>());
                                }
                                // pi.GetValue reads the property's value once, at fill time. The
                                // editor built below starts from that value, even if settings.User
                                // changes later.
                                propInfos[cat].Add((displayName != null) ? displayName : pi.Name, new PropInfo(pi, (displayName != null) ? displayName : pi.Name, cat, description, pi.GetValue(settings.User),pi.PropertyType, converter));
                            }
                        }
                    }

                    // Categories are laid out in the order given by CompoundStringCompare. Their
                    // panels are appended to flowSettingsApplication in that order.
                    foreach (String cat in propInfos.Keys.OrderBy(x=>x, new CompoundStringCompare()).ToList())
                    {
                        // Each category uses two panels. The outer panel holds the bold header at
                        // (0,0). The bordered inner panel holds the rows and sits 30 pixels lower,
                        // at (0,30).
                        PanelEx categoryPnl = new PanelEx();
                        categoryPnl.Tag = cat;
                        categoryPnl.Style.Border = eBorderType.None;
                        flowSettingsApplication.Controls.Add(categoryPnl);
                        LabelX categoryLbl = new LabelX();
                        categoryLbl.Text = cat;
                        categoryLbl.UseMnemonic = false;
                        categoryLbl.TextAlignment = StringAlignment.Near;
                        categoryLbl.FontBold = true;
                        categoryLbl.Font = new Font("Segoe UI", 11);
                        categoryLbl.Location = new Point(0, 0);
                        categoryLbl.AutoSize = true;
                        categoryPnl.Controls.Add(categoryLbl);
                        PanelEx pnl = new PanelEx();
                        pnl.Tag = cat;
                        // The inner panel sizes itself to its rows. The outer panel gets AutoSize
                        // only after all rows are added.
                        pnl.AutoSize = true;
                        pnl.Location = new Point(0, 30);
                        pnl.CanvasColor = System.Drawing.SystemColors.Control;
                        pnl.ColorSchemeStyle = eDotNetBarStyle.Metro;
                        pnl.DisabledBackColor = System.Drawing.Color.Empty;
                        pnl.Style.BackColor1.Color = System.Drawing.Color.Transparent;
                        pnl.Style.Border = eBorderType.Single;
                        pnl.Style.BorderSide = ((eBorderSide)((((eBorderSide.Left | eBorderSide.Right) | eBorderSide.Top) | eBorderSide.Bottom)));
                        pnl.Style.BorderColor.Color = settings.SOO2GridAlternateRowColor;
                        pnl.Style.BorderWidth = 1;
                        pnl.Style.GradientAngle = 90;
                        pnl.Padding = new Padding(5);
                        categoryPnl.Controls.Add(pnl);

                        // t is the y position of the current row inside the inner panel. It starts
                        // at 5 and grows by 24 per row, so rows sit at 5, 29, 53 and so on, with a
                        // 4-pixel gap under each 20-pixel-high control.
                        int t = 5;
                        // Inside a category, rows are sorted by their label text with the same
                        // comparer used for the categories.
                        foreach (string settingName in propInfos[cat].Keys.OrderBy(x => x, new CompoundStringCompare()).ToList())
                        {
                            PropInfo pi = propInfos[cat][settingName];

                            // The name label is 200 wide at x=5. Its mouse handlers are attached
                            // here, and ClearSelectedProperty resets the hovered and selected
                            // label fields and the description text they work with.
                            LabelX lbl = new LabelX();
                            lbl.Tag = pi;
                            lbl.Text = settingName + ":";
                            lbl.UseMnemonic = false;
                            lbl.TextAlignment = StringAlignment.Near;
                            lbl.Location = new Point(5, t);
                            lbl.Font = new Font("Segoe UI", 8);
                            lbl.Size = new System.Drawing.Size(200, 20);
                            pnl.Controls.Add(lbl);

                            lbl.MouseEnter += propLbl_MouseEnter;
                            lbl.MouseLeave += propLbl_MouseLeave;
                            lbl.MouseDown += propLbl_MouseDown;
                            lbl.MouseUp += propLbl_MouseUp;

                            // The editor is chosen by the first matching type test, in this order:
                            // enum, bool, int, double, float, Color, string. A property of any
                            // other type gets only its name label. Every editor starts at x = 200
                            // + 5 + 8 = 213, which is 8 pixels right of where the label ends at
                            // 205.
                            if (pi.propType.IsEnum)
                            {
                                ComboBoxEx cbo = new ComboBoxEx();
                                cbo.Tag = pi;
                                cbo.DisplayMember = "Text";
                                cbo.DrawMode = DrawMode.OwnerDrawFixed;
                                cbo.FlatStyle = FlatStyle.Flat;
                                cbo.BackColor = settings.PanelBackground;
                                cbo.DropDownStyle = ComboBoxStyle.DropDownList;
                                cbo.FormattingEnabled = true;
                                cbo.ItemHeight = 15;
                                cbo.Location = new Point(lbl.Width + 5 + 8, t);
                                cbo.Size = new System.Drawing.Size(150, 20);
                                cbo.Style = eDotNetBarStyle.Metro;
                                pnl.Controls.Add(cbo);

                                // The combo items are the enum names in the order that GetValues
                                // returns them. The selected index is the position of the matching
                                // value in that same array, so it points at the item just added.
                                // Both casts to int need the enum's underlying type to be int and
                                // a non-null current value.
                                Array a = Enum.GetValues(pi.propType);
                                foreach(var g in a)
                                {
                                    cbo.Items.Add(g.ToString());
                                    if ((int)g == (int)pi.value)
                                    {
                                        cbo.SelectedIndex = Array.IndexOf(a, g);
                                    }

                                }

                                // The handler is attached after the initial selection is set, so
                                // setting the starting index does not reach
                                // eCombo_SelectedIndexChanged.
                                cbo.SelectedIndexChanged += eCombo_SelectedIndexChanged;
                            }
                            else if (pi.propType == typeof(bool))
                            {
                                LabelX bCbo = new LabelX();
                                bCbo.Tag = pi;
                                bCbo.Text = "";
                                // A boolean is shown as a textless label whose image is the on or
                                // off toggle, and a mouse-down handler is attached to it.
                                // ToggleOnImg and ToggleOffImg are loaded in SettingsOpened before
                                // it calls FillProperties.
                                bCbo.Image = (bool)pi.value ? ToggleOnImg : ToggleOffImg;
                                bCbo.UseMnemonic = false;
                                bCbo.TextAlignment = StringAlignment.Center;
                                bCbo.Location = new Point(lbl.Width + 5 + 8, t);
                                bCbo.Font = new Font("Segoe UI", 8);
                                bCbo.Size = new System.Drawing.Size(40, 20);
                                pnl.Controls.Add(bCbo);

                                bCbo.MouseDown += boolLbl_MouseDown;

                            }
                            else if (pi.propType == typeof(int))
                            {
                                // Concatenating with "" turns the value into text through its
                                // ToString, and a null value becomes an empty box. Input is capped
                                // at 15 characters. KeyPress and LostFocus handlers are attached
                                // to the box.
                                TextBoxX intTxt = new TextBoxX();
                                intTxt.Tag = pi;
                                intTxt.Text = "" + pi.value;
                                intTxt.WordWrap = false;
                                intTxt.Multiline = false;
                                intTxt.Location = new Point(lbl.Width + 5 + 8, t);
                                intTxt.Font = new Font("Segoe UI", 8);
                                intTxt.Size = new System.Drawing.Size(150, 20);
                                intTxt.Border.Class = "TextBoxBorder";
                                intTxt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                                intTxt.Border.Border = DevComponents.DotNetBar.eStyleBorderType.Solid;
                                intTxt.Border.BorderWidth = 1;
                                intTxt.Border.BorderColor = settings.SOO2GridAlternateRowColor;
                                intTxt.Border.CornerType = eCornerType.Square;
                                intTxt.DisabledBackColor = System.Drawing.Color.Gray;
                                intTxt.PreventEnterBeep = true;
                                intTxt.MaxLength = 15;
                                intTxt.BackColor = settings.PanelBackground;
                                pnl.Controls.Add(intTxt);
                                intTxt.KeyPress += intTxt_KeyPress;
                                intTxt.LostFocus += intTxt_LostFocus;
                            }
                            else if (pi.propType == typeof(double))
                            {
                                // Built the same way as the int box, with its own KeyPress and
                                // LostFocus handlers. The starting text follows the current
                                // culture's number format, because ToString is called without a
                                // format provider.
                                TextBoxX dblTxt = new TextBoxX();
                                dblTxt.Tag = pi;
                                dblTxt.Text = "" + pi.value;
                                dblTxt.WordWrap = false;
                                dblTxt.Multiline = false;
                                dblTxt.Location = new Point(lbl.Width + 5 + 8, t);
                                dblTxt.Font = new Font("Segoe UI", 8);
                                dblTxt.Size = new System.Drawing.Size(150, 20);
                                dblTxt.Border.Class = "TextBoxBorder";
                                dblTxt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                                dblTxt.Border.Border = DevComponents.DotNetBar.eStyleBorderType.Solid;
                                dblTxt.Border.BorderWidth = 1;
                                dblTxt.Border.BorderColor = settings.SOO2GridAlternateRowColor;
                                dblTxt.Border.CornerType = eCornerType.Square;
                                dblTxt.DisabledBackColor = System.Drawing.Color.Gray;
                                dblTxt.BackColor = settings.PanelBackground;
                                dblTxt.PreventEnterBeep = true;
                                dblTxt.MaxLength = 15;
                                pnl.Controls.Add(dblTxt);
                                dblTxt.KeyPress += dblTxt_KeyPress;
                                dblTxt.LostFocus += dblTxt_LostFocus;
                            }
                            else if (pi.propType == typeof(float))
                            {
                                // Built the same way as the int and double boxes, with handlers
                                // for the float type.
                                TextBoxX fltTxt = new TextBoxX();
                                fltTxt.Tag = pi;
                                fltTxt.Text = "" + pi.value;
                                fltTxt.WordWrap = false;
                                fltTxt.Multiline = false;
                                fltTxt.Location = new Point(lbl.Width + 5 + 8, t);
                                fltTxt.Font = new Font("Segoe UI", 8);
                                fltTxt.Size = new System.Drawing.Size(150, 20);
                                fltTxt.Border.Class = "TextBoxBorder";
                                fltTxt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                                fltTxt.Border.Border = DevComponents.DotNetBar.eStyleBorderType.Solid;
                                fltTxt.Border.BorderWidth = 1;
                                fltTxt.Border.BorderColor = settings.SOO2GridAlternateRowColor;
                                fltTxt.Border.CornerType = eCornerType.Square;
                                fltTxt.DisabledBackColor = System.Drawing.Color.Gray;
                                fltTxt.PreventEnterBeep = true;
                                fltTxt.MaxLength = 15;
                                fltTxt.BackColor = settings.PanelBackground;
                                pnl.Controls.Add(fltTxt);
                                fltTxt.KeyPress += fltTxt_KeyPress;
                                fltTxt.LostFocus += fltTxt_LostFocus;
                            }
                            else if (pi.propType == typeof(Color))
                            {
                                // A Color property gets a color picker that opens on click. It is
                                // set to the current color, and its text is a name taken from
                                // ColorHelper.
                                ColorPickerButton cPicker = new ColorPickerButton();
                                cPicker.Tag = pi;
                                cPicker.AccessibleRole = AccessibleRole.PushButton;
                                cPicker.AutoExpandOnClick = true;
                                cPicker.ColorTable = eButtonColor.BlueOrb;
                                cPicker.BackColor = settings.PanelBackground;
                                cPicker.Font = new Font("Segoe UI", 8);
                                cPicker.Location = new Point(lbl.Width + 5 + 8, t);
                                cPicker.Margin = new Padding(4);
                                cPicker.SelectedColorImageRectangle = new Rectangle(1, 1, 14, 14);
                                cPicker.Size = new System.Drawing.Size(150, 20);
                                cPicker.Style = eDotNetBarStyle.Metro;
                                cPicker.ImageFixedSize = new Size(16, 16);
                                object oColor = pi.value;
                                // The image, the selected color and the text are set only when the
                                // stored value really is a Color. If it is not, the picker keeps
                                // its defaults.
                                if (oColor is Color)
                                {
                                    Color c = (Color)oColor;
                                    // The image is a 16x16 bitmap filled with black, which matches
                                    // ImageFixedSize. SelectedColorImageRectangle marks a 14x14
                                    // area inset by one pixel inside it.
                                    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(16, 16);
                                    using (var gB = Graphics.FromImage(bmp))
                                    { gB.Clear(Color.Black); }
                                    cPicker.Image = bmp;
                                    cPicker.SelectedColor = (Color)c;
                                    cPicker.Text = ColorHelper.GetColorName(cPicker.SelectedColor);
                                }
                                cPicker.TextAlignment = eButtonTextAlignment.Left;
                                pnl.Controls.Add(cPicker);

                                // The recent-color list is filled before SelectedColorChanged is
                                // attached, so filling it cannot reach
                                // clrBtn_SelectedColorChanged.
                                ColorHelper.SetRecentColors(cPicker);
                                cPicker.SelectedColorChanged += clrBtn_SelectedColorChanged;
                            }
                            else if (pi.propType == typeof(string))
                            {
                                // A string property with any converter attribute becomes a
                                // drop-down list. Its choices always come from
                                // CultureNameConverter, whatever converter type the attribute
                                // named.
                                if (pi.typeConverter != null)
                                {
                                    ComboBoxEx tCbo = new ComboBoxEx();
                                    tCbo.Tag = pi;
                                    tCbo.DisplayMember = "Text";
                                    tCbo.DrawMode = DrawMode.OwnerDrawFixed;
                                    tCbo.DropDownStyle = ComboBoxStyle.DropDownList;
                                    tCbo.FlatStyle = FlatStyle.Flat;
                                    tCbo.FormattingEnabled = true;
                                    tCbo.ItemHeight = 15;
                                    tCbo.Location = new Point(lbl.Width + 5 + 8, t);
                                    tCbo.Size = new System.Drawing.Size(150, 20);
                                    tCbo.Style = eDotNetBarStyle.Metro;
                                    pnl.Controls.Add(tCbo);
                                    tCbo.BackColor = settings.PanelBackground;

                                    IXRARIX.Project.ApplicationSettings.CultureNameConverter cult = new IXRARIX.Project.ApplicationSettings.CultureNameConverter();
                                    // GetStandardValues can return null, and in that case the list
                                    // stays empty. Otherwise each value is turned into a string
                                    // and the list is sorted with CompoundStringCompare.
                                    var values = cult.GetStandardValues();
                                    if (values != null)
                                    {
                                        List<string> tempValues = new List<string>();
                                        foreach (var v in values)
                                        {
                                            tempValues.Add(v.ToString());
                                        }
                                        List<string> sorted = tempValues.OrderBy(x => x, new CompoundStringCompare()).ToList();

                                        // The selection is the position of the exact,
                                        // case-sensitive match with the stored string. If nothing
                                        // matches, no item is selected.
                                        for (int i = 0; i < sorted.Count; i++)
                                        {
                                            tCbo.Items.Add(sorted[i]);
                                            if (sorted[i] == (string)pi.value)
                                            {
                                                tCbo.SelectedIndex = i;
                                            }
                                        }
                                    }

                                    tCbo.SelectedIndexChanged += tCombo_SelectedIndexChanged;

                                }
                                else if (pi.property.Name == "detailsPageSize" || pi.property.Name == "risersPageSize")
                                {
                                    ComboBoxEx sCbo = new ComboBoxEx();
                                    sCbo.Tag = pi;
                                    sCbo.DisplayMember = "Text";
                                    sCbo.DrawMode = DrawMode.OwnerDrawFixed;
                                    sCbo.DropDownStyle = ComboBoxStyle.DropDownList;
                                    sCbo.FlatStyle = FlatStyle.Flat;
                                    sCbo.FormattingEnabled = true;
                                    sCbo.ItemHeight = 15;
                                    sCbo.Location = new Point(lbl.Width + 5 + 8, t);
                                    sCbo.Size = new System.Drawing.Size(150, 20);
                                    sCbo.Style = eDotNetBarStyle.Metro;
                                    pnl.Controls.Add(sCbo);
                                    sCbo.BackColor = settings.PanelBackground;

                                    List<string> sorted = IXRARIX.Project.ApplicationSettings.ImperialSizes.Keys.OrderBy(x => x, new CompoundStringCompare()).ToList();

                                    for (int i = 0; i < sorted.Count; i++)
                                    {
                                        sCbo.Items.Add(sorted[i]);
                                        if (sorted[i] == (string)pi.value)
                                        {
                                            sCbo.SelectedIndex = i;
                                        }
                                    }

                                    sCbo.SelectedIndexChanged += tCombo_SelectedIndexChanged;
                                }
                                else
                                {
                                    // Any other string property gets a plain text box. Unlike the
                                    // numeric boxes, it has no length cap and no KeyPress handler,
                                    // only LostFocus.
                                    TextBoxX strTxt = new TextBoxX();
                                    strTxt.Tag = pi;
                                    strTxt.Text = (string)pi.value;
                                    strTxt.WordWrap = false;
                                    strTxt.Multiline = false;
                                    strTxt.Location = new Point(lbl.Width + 5 + 8, t);
                                    strTxt.Font = new Font("Segoe UI", 8);
                                    strTxt.Size = new System.Drawing.Size(150, 20);
                                    strTxt.Border.Class = "TextBoxBorder";
                                    strTxt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                                    strTxt.Border.Border = DevComponents.DotNetBar.eStyleBorderType.Solid;
                                    strTxt.Border.BorderWidth = 1;
                                    strTxt.Border.BorderColor = settings.SOO2GridAlternateRowColor;
                                    strTxt.Border.CornerType = eCornerType.Square;
                                    strTxt.DisabledBackColor = System.Drawing.Color.Gray;
                                    strTxt.PreventEnterBeep = true;
                                    strTxt.BackColor = settings.PanelBackground;

                                    
                                    pnl.Controls.Add(strTxt);
                                    strTxt.LostFocus += strTxt_LostFocus;
                                }
                            }

                            // Each row takes 24 pixels, whether it has an editor or only a name
                            // label.
                            t += 24;
                        }

                        categoryPnl.AutoSize = true;
                    }

                }
            }
            // This walks the whole control tree under pnlApplication and makes every LabelX
            // transparent, including the labels just created.
            ClearLabelBackgrounds(pnlApplication);

            ControlHelper.EndUpdates(flowSettingsApplication);
            // Handlers that check EnableSettingBackstageEvents see it off for the whole rebuild
            // and back at its earlier value afterwards.
            EnableSettingBackstageEvents = temp;
        }

        /// <summary>
        /// Works depth-first through the tree. A null or a non-Control argument does nothing, so
        /// any object from a Controls collection can be passed in.
        /// </summary>
        private void ClearLabelBackgrounds(object obj)
        {
            Control ctl = obj as Control;
            if(ctl != null)
            {
                LabelX lbl = ctl as LabelX;
                if(lbl != null)
                {
                    lbl.BackColor = Color.Transparent;
                }
                foreach(object zed in ctl.Controls)
                {
                    ClearLabelBackgrounds(zed);
                }
            }
        }

        /// <summary>
        /// Both highlight labels are set back to a transparent background before their references
        /// are dropped. The description area returns to its placeholder texts.
        /// </summary>
        private void ClearSelectedProperty()
        {
            if (settingsSelectedPropLbl != null)
            {
                settingsSelectedPropLbl.BackColor = Color.Transparent;
            }
            if (settingsMousedOverPropLbl != null)
            {
                settingsMousedOverPropLbl.BackColor = Color.Transparent;
            }
            settingsMousedOverPropLbl = null;
            settingsSelectedPropLbl = null;
            lblSelectedSettingTitle.Text = "Nothing Selected";
            lblSelectedSettingDesc.Text = "Click on a setting to view its description.";
        }

        /// <summary>
        /// Called on each opening of the settings backstage. Work that must happen only once is
        /// guarded by initializedSettings.
        /// </summary>
        void SettingsOpened()
        {
            // While a close is still running, an open request is only recorded in
            // settingsOpenAfterClose. None of the setup below runs.
            if (settingsClosing)
            {
                settingsOpenAfterClose = true;
                return;
            }

            // These values are recorded on every opening, before any editing, so they hold the
            // settings as they were when the backstage was shown.
            beforeTheme = settings.User.Theme;
            beforeBlockStyle = settings.User.UseCADStyleBlocks;
            beforeAntiAlias = settings.User.AntiAlias;

            // A new list is made and the entries are copied into it, so later additions to or
            // removals from settings.User.DisabledAudits do not change the snapshot. A null list
            // gives an empty snapshot.
            beforeIgnoredAudits = new List<string>();
            if(settings.User.DisabledAudits != null)
                beforeIgnoredAudits.AddRange(settings.User.DisabledAudits);


            // The toggle images must exist before FillProperties runs, because the bool rows take
            // them as their image.
            ToggleOnImg = RibbonXMLReader.IconHelper("ToggleOn Textless", 32);
            ToggleOffImg = RibbonXMLReader.IconHelper("ToggleOff Textless", 32);

            // The good-catalog font color follows the current font color setting. The bad-catalog
            // color is fixed to red.
            SmartConnectGoodCatalogFontColor = settings.FontColor;
            SmartConnectBadCatalogFontColor = Color.Red;

            btnSRImport.Image = RibbonXMLReader.IconHelper("Import", 16);
            btnSRExport.Image = RibbonXMLReader.IconHelper("Export", 16);
            btnSRClear.Image  = RibbonXMLReader.IconHelper("DeleteProduct", 16);

            btnSCImport.Image = RibbonXMLReader.IconHelper("Import", 16);
            btnSCExport.Image = RibbonXMLReader.IconHelper("Export", 16);
            btnSCClear.Image  = RibbonXMLReader.IconHelper("DeleteProduct", 16);

            // When no project file is open, the project's product schedule is given its default
            // wire types, if the schedule exists.
            if (!OpenSave.hasOpenFile && IXRARIX.Project.Project.Instance.ProductSchedule != null)
            {
                IXRARIX.Project.Project.Instance.ProductSchedule.CreateDefaultWireTypes();
            }

            UI.AddLogEntry("", "OpenSettings", "");
            UI.AppCenterAddLogEntry("Open Settings", "User Settings");

            // The panels and grids are built only on the first opening, and later openings reuse
            // them. For each grid, columns, rows and the context menu are set up first, and only
            // then is its event flag turned on, so the initial fill runs with that grid's events
            // flag off.
            if (!initializedSettings)
            {
                initializedSettings = true;

                FillProperties();
                LoadShortCuts();

                // Turned on only after FillProperties has restored the flag to the value it had
                // before the call.
                EnableSettingBackstageEvents = true;

                InitializeSmartConnectColumns();
                FillSmartConnectGrid(true);
                SetupSmartConnectCellContextMenu();
                EnableSmartConnectEvents = true;

                InitializeSmartRoomColumns();
                FillSmarRoomGrid(true);
                SetupSmartRoomCellContextMenu();
                EnableSmartRoomEvents = true;

                InitializeAuditColumns();

                // The wire-type list is made of the non-blank catalog names, upper-cased and then
                // sorted with the default string comparison.
                IXRARIX.Project.ProductManager pm = new IXRARIX.Project.ProductManager();
                pm.CreateDefaultWireTypes();
                HashSet<IXRARIX.BaseDesigner.Information.Product> wires = pm.GetAllWireTypes();
                SCWireTypes = new List<string>();
                foreach (var w in wires)
                {
                    if(!String.IsNullOrWhiteSpace(w.Catalog))
                        SCWireTypes.Add(w.Catalog.ToUpper());
                }
                SCWireTypes.Sort();
            }

            // The audit grid is refilled on every opening, after InitializeAuditColumns has run
            // once on the first opening. Its event flag is turned on after the fill.
            FillAuditGrid();
            EnableAuditEvents = true;
        }


    }
}
