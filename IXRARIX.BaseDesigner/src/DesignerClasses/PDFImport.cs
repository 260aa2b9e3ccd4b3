/*
 * Shows a modal dialog where the user picks a PDF or image file, previews its pages, chooses which
 * pages to import, and sets a drawing scale for all pages or for single pages. Callers first call
 * OpenPDFDialog, which stores the file, folder and search type and builds the scale menus. They
 * then call BeginImport, which either runs a file picker first or loads the given file, then shows
 * the form; the Shown event renders the first preview. PDF pages are rendered to bitmaps on demand
 * and cached by zero-based page index until a new file is picked, a rotation happens or the form
 * closes. After an OK result the caller reads SelectedPages, GetPageScales, GetScaleFactor,
 * Rotation, GetNaming and ImageType.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Metro;
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Drawing;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Threading.Tasks;
using ExDrawing = System.Drawing;
using System.ComponentModel;
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Project;
using Point = System.Drawing.Point;

namespace IXRARIX.BaseDesigner.DesignerClasses
{
    /// <summary>
    /// Page state lives in the tree nodes. A node Tag of "all" marks the Select All row, and an int
    /// Tag holds a zero-based page index. The check, click, scale and status handlers all tell rows
    /// apart by this tagging.
    /// </summary>
    public class PDFImport : MetroForm
    {        
        /// <summary>
        /// Designer passed in at construction. Its size becomes the form size, it owns the file
        /// picker, and its UI is used to log render failures.
        /// </summary>
        private BaseDesigner sourceDesigner;
        public enum SearchType { PDF, Image, All,
            // Other names callers use for the members above.
            PDFOrImageInFolder = All,
            None = PDF};
        /// <summary>
        /// Static, so every instance shares the global scale, and a value chosen in one dialog
        /// carries over to the next one opened. SetupUI keeps it unless it is zero or negative. It
        /// holds the value stored by a scale button or derived from custom text, e.g. 96 for 1/8" =
        /// 1' or 50 for 1:50.
        /// </summary>
        private static double scaleFactor;
        private TextBoxItem customScaleTextBox;
        private ButtonItem btnCustomTxt;
        /// <summary>
        /// Chooses the file filter and title in ShowFileSelect; set by OpenPDFDialog.
        /// </summary>
        private SearchType Search;
        /// <summary>
        /// Rendered previews keyed by zero-based page. Images are disposed when a new file is
        /// picked or the form closes. Entries are dropped on rotate because they were rendered at
        /// the old angle.
        /// </summary>
        private Dictionary<int, Image> scratchImages;
        /// <summary>
        /// Display name per zero-based page: the outline title when the PDF has one for that page,
        /// otherwise "Page N " with a trailing space. Filled only by the multi-page branch of
        /// LoadPages.
        /// </summary>
        Dictionary<int, string> pageNames;
        /// <summary>
        /// Page count of the loaded PDF; LoadPages sets it to 0 for images. UpdateSelectedStatus
        /// treats 1 or less as nothing to choose.
        /// </summary>
        int pageCount;
        private IWin32Window owner;
        /// <summary>
        /// Degrees applied to PDF renders and image previews; the Rotation setter keeps it a
        /// multiple of 90.
        /// </summary>
        private int rotation = 0;
        /// <summary>
        /// Per-page scale overrides keyed by zero-based page. Each holds the label shown after the
        /// page name and the rounded scale value. Created on the first override, so it may be null.
        /// </summary>
        private Dictionary<int, Tuple<string, double>> individialPageScales;
        /// <summary>
        /// Static, and reset from the project units in each constructor. Selects between the
        /// imperial inch-fraction menu and the metric ratio menu, and how GetCustomScale reads
        /// typed text.
        /// </summary>
        private static bool ImperialScale = true;
        /// <summary>
        /// True while the page context menu is open and until the timer ticks after it closes. The
        /// shared scale click and text handlers use it to write per-page overrides for the selected
        /// nodes instead of the global scale.
        /// </summary>
        bool nodeRightClicked = false;
        ContextMenuBar pageNode_ContextMenuBar;
        ButtonItem pageNode_ContextMenu;
        /// <summary>
        /// One-shot timer that clears nodeRightClicked shortly after the context menu closes.
        /// </summary>
        System.Windows.Forms.Timer clearRightClickNodeTimer;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region constructors 
        public PDFImport(BaseDesigner parent)
            : base()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because it fills drpReferenceType, which is created
            // there.
            SetupDropdown();

            sourceDesigner = parent;
            this.Size = parent.Size;
            lblStatus.Text = "";

            // Read before SetupUI builds the scale menus, which branch on this flag.
            ImperialScale = IXRARIX.Project.Project.Instance.Units.IsImperial;

            // A WinForms timer ticks on the UI thread. The flag is therefore cleared on a later
            // message, not inside the close event itself.
            clearRightClickNodeTimer = new System.Windows.Forms.Timer();
            clearRightClickNodeTimer.Interval = 2;
            clearRightClickNodeTimer.Tick += ClearRightClickNodeTimer_Tick; ;
            // Rendering the first page is deferred to Shown, so the form is already on screen
            // while the async render runs.
            this.Shown += PDFImport_Shown;
        }

        #endregion

        #region public fields 
        public string InitialDirectory { get; set; }
        public string SelectedFilename { get; set; }
        public List<int> SelectedPages { get; set; }
        /// <summary>
        /// Set by LoadFile from the file extension only.
        /// </summary>
        private bool isPDF = true;
        /// <summary>
        /// Must be set before OpenPDFDialog runs SetupUI and before pages load. It decides tree
        /// MultiSelect and whether a Select All row is added.
        /// </summary>
        public bool AllowMultiSelect = true;
        public bool FileIsPdf
        {
            get
            {
                return isPDF;
            }
        }
        /// <summary>
        /// Returns the shared global scale as a float; per-page values come from GetPageScales
        /// instead.
        /// </summary>
        public float GetScaleFactor
        {
            get
            {
                return (float)scaleFactor;
            }
        }

        /// <summary>
        /// Prefilled from the user's import convention setting when settings exist. The box is
        /// visible only while two or more pages are checked.
        /// </summary>
        public string GetNaming { get { return txtNaming.Text; } }

        public int Rotation 
        { 
            get 
            {
                return rotation;
            }
            set
            {
                rotation = value;
                // Non-multiples of 90 such as 45 reset to 0. Values above 270 lose 360, so 270 +
                // 90 = 360 becomes 0 and repeated Rotate clicks cycle 0, 90, 180, 270, 0.
                if (rotation%90 != 0)
                {
                    rotation = 0;
                }
                if (rotation > 270)
                {
                    rotation -= 360;
                }
            }
        }
        #endregion
        

        private void SetupDropdown()
        {
            // Lists every ReferenceType value and preselects Lighting. The selection casts the
            // enum value to an item index, which lines up only while the values start at 0 and
            // follow declaration order.
            foreach (ImageFrame.ReferenceType type in Enum.GetValues(typeof(ImageFrame.ReferenceType))) 
            {
                drpReferenceType.Items.Add(type);
                if (type == ImageFrame.ReferenceType.Lighting) 
                {
                    drpReferenceType.SelectedIndex = (int)type;
                }
            }
        }
        /// <summary>
        /// Hides and disables the plan-type choice; ImageType still parses whatever text the combo
        /// holds.
        /// </summary>
        public void HidePlanType() 
        {
            lblPlanType.Visible = false;
            drpReferenceType.Visible = false;
            drpReferenceType.Enabled = false;
        }

        public ImageFrame.ReferenceType ImageType
        {
            get 
            {
                ImageFrame.ReferenceType type = ImageFrame.ReferenceType.Lighting;
                // Reads the choice back by parsing the combo's displayed text as an enum name.
                Enum.TryParse(drpReferenceType.Text, out type);
                return type;
            }
        }
        /// <summary>
        /// Builds the scale each page should import at: the page's override when it has one,
        /// otherwise the global scaleFactor, both rounded to int. Returns an empty map while
        /// pageNames is null, as after loading an image. Example: global 96 and page 2 overridden
        /// to 48 gives 0→96, 1→96, 2→48 and so on.
        /// </summary>
        public Dictionary<int,int> GetPageScales() 
        {
            Dictionary<int,int> scales = new Dictionary<int, int>();
            if (pageNames != null) 
            {
                foreach (int pg in pageNames.Keys) 
                {
                    // The null check comes first because the override map exists only after the
                    // first per-page change.
                    if (individialPageScales == null)
                    {
                        scales.Add(pg, (int)Math.Round(scaleFactor));
                        continue;
                    }
                    if (!individialPageScales.ContainsKey(pg))
                    {
                        scales.Add(pg, (int)Math.Round(scaleFactor));
                        continue;
                    }
                    scales.Add(pg, (int)Math.Round(individialPageScales[pg].Item2));
                }
            }
            return scales;
        }

        private void SetupUI()
        {
            // Import stays disabled until a file loads or pages are checked.
            btnImport.Enabled = false;
            
            // False keeps a global scale left from an earlier dialog instead of resetting it to
            // the unit default.
            SetUpScaleDropdown(false);

            if (IXRARIX.Project.Project.Instance.settings != null) 
            {
                txtNaming.Text = IXRARIX.Project.Project.Instance.settings.User.PacketImportConvention;
            }

            // Starts with the tree hidden and the preview at full width; LoadPages shows the tree
            // again for multi-page PDFs.
            ShowPageList(false);

            this.txtNaming.Visible = lblNaming.Visible = false;

            // The page context menu exists only after this call. Until then NodeClick finds it
            // null and right-clicks do nothing.
            CreatePageNodeContextMenu();

            if (!AllowMultiSelect)
            {
                this.advTree1.MultiSelect = false;
            }
        }

        /// <summary>
        /// Removes the scale button and the right-click page-scale menu. UpdateSelectedStatus then
        /// drops the right-click hint because btnScale is disabled.
        /// </summary>
        public void HideScale()
        {
            this.btnScale.Visible = false;
            this.btnScale.Enabled = false;
            this.advTree1.NodeClick -= advTree1_NodeClick;
        }
        /// <summary>
        /// Keeps the global scale button but detaches the right-click handler, so no per-page
        /// scales can be set.
        /// </summary>
        public void HideIndividualScale()
        {
            this.advTree1.NodeClick -= advTree1_NodeClick;
        }

        /// <summary>
        /// Rebuilds the global dropdown from scratch: unit presets, a separator, a "Custom scale:"
        /// toggle and a fresh text box. The button caption shows the preset equal to scaleFactor,
        /// or the custom text when no preset matches.
        /// </summary>
        private void SetUpScaleDropdown(bool resetScaleFactor=true)
        {
            // Defaults are 96 for imperial, the value of the 1/8" preset, and 100 for metric.
            // Metric has no 100 preset, so it shows as custom "1:100".
            if (resetScaleFactor || scaleFactor <= 0)
            {
                if (ImperialScale)
                {
                    scaleFactor = 96;
                }
                else
                {
                    scaleFactor = 100;
                }
            }

            btnScale.AutoExpandOnClick = true;
            btnScale.SplitButton = false;
            this.btnScale.SubItems.Clear();

            // A new text box on each call; focus handlers are attached only to this instance.
            customScaleTextBox = new TextBoxItem();
            customScaleTextBox.Name = "txtCustomScale";
            customScaleTextBox.LostFocus += CustomScaleTextBox_LostFocus;
            customScaleTextBox.GotFocus += CustomScaleTextBox_GotFocus;

            if (ImperialScale)
            {
                btnScale.Text = "1/8\"";
                // Imperial preset values are 12 divided by the inch fraction: 1/8" gives 12 /
                // 0.125 = 96 and 3/32" gives 12 × 32 / 3 = 128. GetCustomScale derives typed
                // fractions the same way.
                this.btnScale.SubItems.Add(MakeButton("1/128\"", 1536, "1/128\" = 1'"));
                this.btnScale.SubItems.Add(MakeButton("1/64\"", 768, "1/64\" = 1'"));
                this.btnScale.SubItems.Add(MakeButton("1/32\"", 384, "1/32\" = 1'"));
                this.btnScale.SubItems.Add(MakeButton("1/16\"", 192, "1/16\" = 1'"));
                this.btnScale.SubItems.Add(MakeButton("3/32\"", 128, "3/32\" = 1'"));
                this.btnScale.SubItems.Add(MakeButton("1/8\"", 96, "1/8\" = 1'"));
                this.btnScale.SubItems.Add(MakeButton("3/16\"", 64, "3/16\" = 1'"));
                this.btnScale.SubItems.Add(MakeButton("1/4\"", 48, "1/4\" = 1'"));
                this.btnScale.SubItems.Add(MakeButton("3/8\"", 32, "3/8\" = 1'"));
                this.btnScale.SubItems.Add(MakeButton("1/2\"", 24, "1/2\" = 1'"));
                customScaleTextBox.Tooltip = "Enter in format of \"X/X\" or \"X.XX\" where \"X\" represents numbers";

            }
            else
            {
                btnScale.Text = "1:20";
                // Metric preset values equal the ratio's second number, e.g. 1:50 stores 50.
                this.btnScale.SubItems.Add(MakeButton("1:20", 20));
                this.btnScale.SubItems.Add(MakeButton("1:50", 50));
                this.btnScale.SubItems.Add(MakeButton("1:100", 100));
                this.btnScale.SubItems.Add(MakeButton("1:150", 150));
                this.btnScale.SubItems.Add(MakeButton("1:200", 200));
                customScaleTextBox.Tooltip = "Enter in format of \"X:X\" or \"X.XX\" where \"X\" represents numbers";
            }

            bool textFound = false;
            // Checks the first preset whose int CommandParameter equals scaleFactor, and uses its
            // text as the caption.
            foreach (var item in this.btnScale.SubItems)
            {
                if (item is ButtonItem btn)
                {
                    if (btn.CommandParameter is int cParam)
                    {
                        if (scaleFactor == cParam)
                        {
                            this.btnScale.Text = btn.Text;
                            btn.Checked = true;
                            textFound = true;
                            break;
                        }
                    }
                }
            }

            if (textFound)
            {
                this.customScaleTextBox.Text = "";
            }
            else
            {
                if (ImperialScale)
                {
                    // With no matching preset, imperial values divisible by 12 show as a fraction:
                    // 120 becomes 1/10". A value such as 100 stays "100", and metric 75 shows as
                    // "1:75".
                    if (scaleFactor % 12 == 0)
                    {
                        double vert = (double)scaleFactor / 12.0;
                        this.customScaleTextBox.Text = "1/" + vert.ToString() + "\"";
                    }
                    else
                    {
                        this.customScaleTextBox.Text = scaleFactor.ToString();
                    }
                }
                else
                {
                    this.customScaleTextBox.Text = "1:" + scaleFactor.ToString();
                }
                this.btnScale.Text = this.customScaleTextBox.Text;
            }

            var lbl1 = new DevComponents.DotNetBar.Separator();
            lbl1.SeparatorOrientation = DevComponents.DotNetBar.eDesignMarkerOrientation.Vertical;
            this.btnScale.SubItems.Add(lbl1);

            btnCustomTxt = new DevComponents.DotNetBar.ButtonItem();
            btnCustomTxt.Text = "Custom scale:";
            // The custom toggle is checked exactly when no preset matched.
            btnCustomTxt.Checked = !textFound;
            btnCustomTxt.Click += BtnCustomTxt_Click;

            this.btnScale.SubItems.Add(btnCustomTxt);
            

            this.btnScale.SubItems.Add(customScaleTextBox);
        }

        /// <summary>
        /// Switches to custom mode by unchecking every other button. It then seeds the text box
        /// with the current caption for editing.
        /// </summary>
        private void BtnCustomTxt_Click(object sender, EventArgs e)
        {
            foreach (var item in btnScale.SubItems) 
            {
                if (item != btnCustomTxt && item is ButtonItem btn) 
                {
                    btn.Checked = false;
                }
            }

            btnCustomTxt.Checked = true;
            customScaleTextBox.Text = btnScale.Text;
        }

        /// <summary>
        /// Focusing the custom box marks custom mode, the same way as clicking the toggle.
        /// </summary>
        private void CustomScaleTextBox_GotFocus(object sender, EventArgs e)
        {
            foreach (var item in btnScale.SubItems)
            {
                if (item != btnCustomTxt && item is ButtonItem btn)
                {
                    btn.Checked = false;
                }
            }

            btnCustomTxt.Checked = true;
        }

        /// <summary>
        /// Shared by the global custom box and the context menu's box. Which scale it edits depends
        /// on nodeRightClicked, not on sender. Valid text is parsed, rewritten in a standard form
        /// and applied; invalid text is rolled back.
        /// </summary>
        private void CustomScaleTextBox_LostFocus(object sender, EventArgs e)
        {
            if (sender is TextBoxItem txt) 
            {
                bool fract = false;
                bool one_or_greater = false;
                double num = 0;
                double denom = 0;
                // The ref values report whether the input was a fraction and its parsed numbers,
                // which are used to redisplay the value.
                double newScale = GetCustomScale(txt.Text, ref fract, ref one_or_greater, ref num, ref denom);

                if (newScale > 0)
                {
                    txt.Text = "";

                    //set text
                    if (fract)
                    {
                        // Fractions are redisplayed from the parsed numbers: "3/16" becomes 3/16"
                        // in imperial, and "1:50" stays 1:50 in metric.
                        txt.Text = num.ToString() + (ImperialScale ? "/" : ":") + denom.ToString() + (ImperialScale ? "\"" : "");

                    }
                    else
                    {
                        // Plain numbers are reformatted from the scale. Typed "0.125" gives 96,
                        // which is divisible by 12 and shows as 1/8"; typed "100" stays "100".
                        if (ImperialScale)
                        {
                            if (newScale % 12 == 0)
                            {
                                double vert = (double)newScale / 12.0;
                                txt.Text = "1/" + vert.ToString() + "\"";
                            }
                            else
                            {
                                txt.Text = newScale.ToString();
                            }
                        }
                        else
                        {
                            txt.Text = "1:" + newScale.ToString();
                        }
                    }
                    if (!nodeRightClicked)
                    {
                        this.btnScale.Text = txt.Text;
                        // The global scale is rounded to a whole number, so "5/8" (12 × 8 / 5 =
                        // 19.2) is stored as 19.
                        scaleFactor = Math.Round(newScale);
                    }
                    else 
                    {
                        // In right-click mode the override goes to every selected node that holds
                        // a page. The label and rounded scale are stored, and the node is retitled
                        // to show the override.
                        foreach (var node in advTree1.SelectedNodes) 
                        {
                            if (node is Node n)
                            {
                                if (n.Tag is int pageNum)
                                {
                                    if (this.individialPageScales == null)
                                    {
                                        this.individialPageScales = new Dictionary<int, Tuple<string, double>>();
                                    }
                                    this.individialPageScales[pageNum] = new Tuple<string, double>(txt.Text, Math.Round(newScale));
                                    n.Text = GetPageName(pageNum);
                                }
                            }
                        }
                    }

                    // Leaves only the custom toggle checked, since the value came from typed text.
                    foreach (var item in btnScale.SubItems)
                    {
                        if (item != btnCustomTxt && item is ButtonItem btn)
                        {
                            btn.Checked = false;
                        }
                    }

                    btnCustomTxt.Checked = true;
                }
                else
                {
                    // Invalid global input: the box reverts to the button caption, and the preset
                    // matching scaleFactor is checked again when one matches.
                    if (!nodeRightClicked)
                    {
                        txt.Text = this.btnScale.Text;
                        //set checked buttons
                        bool checkedScale = false;
                        foreach (var item in btnScale.SubItems)
                        {
                            if (item is ButtonItem btn)
                            {
                                if (object.Equals(btn.CommandParameter, scaleFactor))
                                {
                                    btn.Checked = true;
                                    txt.Text = "";
                                    this.btnScale.Text = btn.Text;
                                    checkedScale = true;
                                }
                                else if (btn.Text != "Imperial" && btn.Text != "Metric")
                                {
                                    btn.Checked = false;
                                }
                            }
                        }

                        btnCustomTxt.Checked = !checkedScale;
                    }
                    else 
                    {
                        // Invalid text typed in page mode is cleared, and no override changes.
                        txt.Text = "";
                    }
                }
            }
        }
        
        /// <summary>
        /// Turns custom scale text into a positive scale, or -1 for empty text, any '-', a leading
        /// or trailing separator, or numbers that do not parse to a positive value. Imperial text
        /// uses '/' and metric text uses ':'.
        /// </summary>
        private double GetCustomScale(string CustomScale, ref bool fract, ref bool one_or_greater, ref double num, ref double denom)
        {
            //scale:
            //doesn't start/end with ':'
            //contains ':' and length >= 3 (minimum 3)
            //one number only

            //scale:
            //doesn't start/end with '/'
            //contains '/' and length >=3 (minimum 3)
            //one number only
            if (!string.IsNullOrEmpty(CustomScale))
            {

                if (CustomScale.Contains("-"))
                {
                    return -1;
                }

                if (ImperialScale)
                {
                    if (!CustomScale.StartsWith("/") && !CustomScale.EndsWith("/"))
                    {
                        // The fraction form needs the separator and at least three characters,
                        // e.g. "1/8".
                        if (CustomScale.Contains("/") && CustomScale.Length >= 3)
                        {
                            var split = CustomScale.Split('/');
                            // More than one separator, e.g. "1/2/3", splits into three parts and
                            // falls through to -1.
                            if (split.Length == 2)
                            {
                                // fract is set before the numbers are checked, so it can be true
                                // even when -1 is returned.
                                fract = true;
                                double.TryParse(split[0].NumbersOnly(), out num);
                                double.TryParse(split[1].NumbersOnly(), out denom);
                                if (num > 0 && denom > 0)
                                {
                                    // Imperial a/b inches to the foot gives 12 × b / a, so "1/4"
                                    // gives 48 and "3/32" gives 128.
                                    var sf = 12.0 * denom / num;
                                    if (sf > 0)
                                    {
                                        return sf;
                                    }
                                }
                            }
                        }
                        else if (!CustomScale.Contains("/"))
                        {
                            double sfFloat = 0;
                            // Plain numbers go through NumbersOnly before parsing. Values of 1 or
                            // more are taken as the scale itself, e.g. "96".
                            double.TryParse(CustomScale.NumbersOnly(), out sfFloat);
                            if (sfFloat != 0)
                            {
                                if (sfFloat >= 1)
                                {
                                    one_or_greater = true;
                                    return sfFloat;
                                }
                                else
                                {
                                    // Values below 1 are read as inches to the foot: 0.25 gives 12
                                    // / 0.25 = 48.
                                    sfFloat = 12.0 / sfFloat;

                                    if (sfFloat > 0)
                                    {
                                        return sfFloat;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (!CustomScale.StartsWith(":") && !CustomScale.EndsWith(":"))
                    {
                        if (CustomScale.Contains(":") && CustomScale.Length >= 3)
                        {
                            var split = CustomScale.Split(':');
                            if (split.Length == 2)
                            {
                                fract = true;
                                double.TryParse(split[0].NumbersOnly(), out num);
                                double.TryParse(split[1].NumbersOnly(), out denom);
                                if (num > 0 && denom > 0)
                                {
                                    // Metric a:b gives b / a, so "1:50" is 50 and "2:100" is also
                                    // 50.
                                    var sf = denom / num;                                    
                                    if (sf > 0)
                                    {
                                        return sf;
                                    }
                                }
                            }
                        }
                        else if (!CustomScale.Contains(":"))
                        {
                            double sfFloat = 0;
                            double.TryParse(CustomScale.NumbersOnly(), out sfFloat);
                            if (sfFloat > 0)
                            {
                                if (sfFloat >= 1)
                                {
                                    one_or_greater = true;
                                    return sfFloat;
                                }
                                else
                                {
                                    // A metric decimal below 1 is inverted: 0.02 gives 50.
                                    return 1/sfFloat;
                                }
                            }
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Preset button factory. The int scale goes into CommandParameter, which Btn_Click,
        /// SetUpScaleDropdown and SetupContextMenuForNode read back. The tooltip falls back to the
        /// label when none is given.
        /// </summary>
        private ButtonItem MakeButton(string lbl, int scale, string tool_tip = "")
        {
            ButtonItem item = new ButtonItem();
            item.CommandParameter = scale;
            item.Text = lbl;
            item.Click += Btn_Click;
            if (tool_tip != "")
            {
                item.Tooltip = tool_tip;
            }
            else
            {
                item.Tooltip = lbl;
            }

            return item;
        }

        /// <summary>
        /// Click handler shared by presets in the global dropdown and the page menu. Outside
        /// right-click mode, only int parameters act, and they set scaleFactor. In right-click
        /// mode, the "default" string removes each selected page's override and an int sets it.
        /// </summary>
        private void Btn_Click(object sender, EventArgs e)
        {
            if (sender is ButtonItem btn)
            {
                if (btn.CommandParameter != null)
                {
                    if (!this.nodeRightClicked)
                    {
                        if (btn.CommandParameter is int scaleChange)
                        {
                            this.btnScale.Text = btn.Text;
                            scaleFactor = scaleChange;

                            if (this.customScaleTextBox != null)
                            {
                                this.customScaleTextBox.Text = "";
                            }
                            btn.Checked = true;
                            foreach (var item in btnScale.SubItems)
                            {
                                // Buttons captioned "Imperial" or "Metric" are left as they are
                                // when the other presets are unchecked.
                                if (item is ButtonItem otherBtn && otherBtn != btn && otherBtn.Text != "Imperial" && otherBtn.Text != "Metric")
                                {
                                    otherBtn.Checked = false;
                                }
                            }
                        }
                    }
                    else 
                    {
                        // One click applies to every selected node. The Select All row is skipped
                        // because its Tag is a string, not an int.
                        foreach (var node in this.advTree1.SelectedNodes) 
                        {
                            if (node is Node n)
                            {
                                if (n.Tag is int pageNum)
                                {
                                    if (btn.CommandParameter is string s) 
                                    {
                                        if (s == "default") 
                                        {
                                            if (this.individialPageScales != null && this.individialPageScales.ContainsKey(pageNum)) 
                                            {
                                                this.individialPageScales.Remove(pageNum);
                                            }
                                        }
                                    }
                                    else if (btn.CommandParameter is int scale)
                                    {
                                        if (this.individialPageScales == null)
                                        {
                                            this.individialPageScales = new Dictionary<int, Tuple<string, double>>();
                                        }
                                        this.individialPageScales[pageNum] = new Tuple<string, double>(btn.Text, (double)scale);
                                    }
                                    // Retitled in both cases, so a removed override drops its
                                    // suffix from the caption.
                                    n.Text = GetPageName(pageNum);
                                }
                            }
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Checks the extension against the dialog filter, sets isPDF, loads the page list, and can
        /// render page 0 synchronously. BeginImport passes loadPreview false because Shown renders
        /// page 0 asynchronously.
        /// </summary>
        private void LoadFile(string fileFilter = null, bool loadPreview = true)
        {
            string ext = Path.GetExtension(SelectedFilename).ToLower();
            if (!string.IsNullOrEmpty(fileFilter)) 
            {
                // A plain substring test on the lowercased extension: ".png" is found inside the
                // filter's "*.png".
                if (!fileFilter.Contains(ext)) 
                {
                    SetImageText($"{ext} file type not supported. Please pick another file.");
                    return;
                }
            }

            lblStatus.Text = "Loading File...";
            // Decided by the extension alone, not by the file contents.
            isPDF = (ext.Contains("pdf"));
            // LoadPages fails only for PDFs whose page count cannot be read or is zero.
            if (!LoadPages())
            {
                lblStatus.Text = "";
                SetImageText("Could not read file. Contact support if file opens in other viewers.");
                return;
            }

            if (loadPreview)
            {
                this.SetPreview(0);
            }
        }

        /// <summary>
        /// Synchronous preview used by LoadFile. It renders an uncached PDF page on the UI thread,
        /// then refreshes the status line.
        /// </summary>
        private void SetPreview(int pageNumber)
        {
            lblStatus.Text = "Loading Preview...";
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;

          
            if (scratchImages == null)
                scratchImages = new Dictionary<int, System.Drawing.Image>();

            
            if (isPDF)
            {
                if (!scratchImages.ContainsKey(pageNumber))
                {
                    System.Drawing.Image pgImg;
                    try
                    {
                        // Rendered at the current Rotation, so cached images already include it.
                        pgImg = Common.IronPdfHelper.PDFPageToImage(SelectedFilename, pageNumber, 24, Rotation);

                        scratchImages[pageNumber] = pgImg;
                    }
                    catch (Exception ex)
                    {
                        string filename = Path.GetFileName(SelectedFilename);
                        sourceDesigner?.UI?.SilentlyLogError("Unable to load PDF", ex, nameof(LoadPages), filename);
                        lblStatus.Text = "Error Rendering";
                        SetImageText("Could not read file. Contact support if file opens in other viewers.");
                    }
                }
                // If rendering threw, nothing was cached for this page, so the lookup is skipped
                // and the error text stays shown.
                if (scratchImages.ContainsKey(pageNumber))
                    pictureBox1.Image = scratchImages[pageNumber];
            }
            else
            {
                // Image files are loaded from disk on each call; they are not cached here.
                pictureBox1.Image = new System.Drawing.Bitmap(SelectedFilename);
            }

            UpdateSelectedStatus();
         }
        /// <summary>
        /// Page whose preview is wanted, or -1 when Select All or nothing is selected.
        /// SetPreviewAsync checks it after its await, to avoid showing results for pages the user
        /// has left.
        /// </summary>
        int currentPage = -1;
        /// <summary>
        /// Renders an uncached PDF page on a pool thread while a loading message shows, then caches
        /// the result. The result is shown only if that page is still wanted. Image files are
        /// reloaded and rotated on the UI thread.
        /// </summary>
        private async Task SetPreviewAsync(int pageNumber)
        {
            lblStatus.Text = "Loading Preview...";
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;

            if (scratchImages == null)
                scratchImages = new Dictionary<int, System.Drawing.Image>();


            if (isPDF)
            {
                if (!scratchImages.ContainsKey(pageNumber))
                {
                    SetImageText($"Loading Page {(pageNumber+1)}...");
                    // Convert PDF page to image (CPU-intensive work in background thread)
                    System.Drawing.Image pgImg;
                    try
                    {
                        // Only rendering runs on the pool thread. The continuation resumes on the
                        // UI thread, so the cache and controls are updated there.
                        pgImg = await Task.Run(() =>
                            Common.IronPdfHelper.PDFPageToImage(SelectedFilename, pageNumber, 24, Rotation)
                        );

                        scratchImages[pageNumber] = pgImg;

                        string curPage = "";
                        if (advTree1.SelectedNode != null) 
                        {
                            curPage = advTree1.SelectedNode.Text;
                        }

                        // If another page was clicked during the render, the image stays cached
                        // but is not shown, so a slow page cannot replace a newer preview. With
                        // Select All selected, the latest render is shown anyway.
                        if (currentPage == pageNumber || string.Equals(curPage, "Select All", StringComparison.OrdinalIgnoreCase))
                        {
                            pictureBox1.Image = scratchImages[pageNumber];
                        }
                    }
                    catch (Exception ex)
                    {
                        string filename = Path.GetFileName(SelectedFilename);
                        sourceDesigner?.UI?.SilentlyLogError("Unable to load PDF", ex, nameof(LoadPages), filename);
                        lblStatus.Text = "Error Rendering";
                        SetImageText("Could not read file. Contact support if file opens in other viewers.");
                    }
                }
                else
                {
                    pictureBox1.Image = scratchImages[pageNumber];
                }
            }
            else
            {
                pictureBox1.Image = new System.Drawing.Bitmap(SelectedFilename);

                // Image files are rotated after each load by the total Rotation, because nothing
                // caches them.
                if (Rotation != 0)
                {
                    pictureBox1.Image = ImageHelper.RotateImage90Increment(pictureBox1.Image, Rotation);
                }
            }

            UpdateSelectedStatus();
        }

        /// <summary>
        /// Loads the page list when the file is a pdf
        /// </summary>
        /// <returns></returns>
        private bool LoadPages()
        {
            // Images have no pages. A count of 0 and null names make GetPageScales return an empty
            // map and UpdateSelectedStatus clear the status.
            if (!isPDF)
            {
                pageCount = 0;
                pageNames = null;
                this.ShowPageList(false);
            }
            else
            {
                // A missing or unset path skips all loading and still returns true.
                if (!string.IsNullOrEmpty(SelectedFilename))
                {
                    if (File.Exists(SelectedFilename))
                    {

                        try
                        {
                            pageCount = Common.IronPdfHelper.GetPageCount(SelectedFilename);
                            if (pageCount <= 0)
                            {
                                return false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string filename = Path.GetFileName(SelectedFilename);
                            sourceDesigner?.UI?.SilentlyLogError("Unable to load PDF", ex, nameof(LoadPages), filename);
                            return false;
                        }

                        // Single-page PDFs skip the tree and preselect page 0. The import rule
                        // pageCount <= 1 then allows import without checking anything.
                        if (pageCount <= 1)
                        {
                            this.ShowPageList(false);
                            SelectedPages = new List<int>() { 0 };
                        }
                        else
                        {
                            // Showing the tree also disables import until at least one page is
                            // checked.
                            this.ShowPageList(true);

                            //Grab Bookmarks as Page Titles
                            pageNames = this.GetOutline();

                            this.advTree1.Nodes.Clear();

                            // The Select All row comes first with Tag "all"; AfterCheck relies on
                            // that position to stop its scan early.
                            if (AllowMultiSelect)
                            {
                                var node0 = new Node("Select All");
                                node0.Tag = "all";
                                node0.CheckBoxVisible = true;
                                this.advTree1.Nodes.Add(node0);
                            }

                            // Nodes are tagged with zero-based indices while captions count from
                            // 1. Pages without an outline title get "Page N " added to pageNames,
                            // so GetPageName finds every page.
                            for (var ctr = 0; ctr < pageCount; ctr++)
                            {                                
                                Node node1 = new Node(string.Format("Page {0} ", ctr + 1));
                                if (pageNames.ContainsKey(ctr))
                                {
                                    node1.Text = pageNames[ctr];
                                }
                                else
                                {
                                    pageNames.Add(ctr, string.Format("Page {0} ", ctr + 1));
                                }

                                node1.Tag = ctr;
                                node1.CheckBoxVisible = true;

                                this.advTree1.Nodes.Add(node1);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Async counterpart that reads the page count on a pool thread and builds the same tree.
        /// Its non-PDF branch only hides the tree and leaves pageCount and pageNames unchanged.
        /// </summary>
        private async Task<bool> LoadPagesAsync()
        {
            if (!isPDF)
            {
                this.ShowPageList(false);
            }
            else
            {
                if (!string.IsNullOrEmpty(SelectedFilename))
                {
                    if (File.Exists(SelectedFilename))
                    {

                        try
                        {
                            // Get page count on background thread (I/O-bound operation)
                            pageCount = await Task.Run(() =>
                                Common.IronPdfHelper.GetPageCount(SelectedFilename)
                            );

                            if (pageCount <= 0)
                            {
                                return false;
                            }
                        }
                        catch (Exception ex)
                        {
                            string filename = Path.GetFileName(SelectedFilename);
                            sourceDesigner?.UI?.SilentlyLogError("Unable to load PDF", ex, nameof(LoadPages), filename);
                            return false;
                        }

                        if (pageCount <= 1)
                        {
                            this.ShowPageList(false);
                            SelectedPages = new List<int>() { 0 };
                        }
                        else
                        {
                            this.ShowPageList(true);

                            //Grab Bookmarks as Page Titles
                            pageNames = this.GetOutline();

                            this.advTree1.Nodes.Clear();

                            if (AllowMultiSelect)
                            {
                                var node0 = new Node("Select All");
                                node0.Tag = "all";
                                node0.CheckBoxVisible = true;
                                this.advTree1.Nodes.Add(node0);
                            }

                            for (var ctr = 0; ctr < pageCount; ctr++)
                            {
                                Node node1 = new Node(string.Format("Page {0} ", ctr + 1));
                                if (pageNames.ContainsKey(ctr))
                                {
                                    node1.Text = pageNames[ctr];
                                }
                                else
                                {
                                    pageNames.Add(ctr, string.Format("Page {0} ", ctr + 1));
                                }

                                node1.Tag = ctr;
                                node1.CheckBoxVisible = true;

                                this.advTree1.Nodes.Add(node1);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Maps zero-based page index to outline title. It reads the document's Outlines collection
        /// with PdfSharpCore in import mode, then finds each destination page in the page list by
        /// reference. When several entries point at one page, the last one read wins. Any exception
        /// is swallowed and whatever was gathered so far is returned, so a file with unreadable
        /// outlines just gets default page names.
        /// </summary>
        private Dictionary<int, string> GetOutline()
        {
            Dictionary<PdfSharpCore.Pdf.PdfPage, string> dict = new Dictionary<PdfSharpCore.Pdf.PdfPage, string>();
            Dictionary<int, string> returnBookmarks = new Dictionary<int, string>();
            try
            {
                using (PdfSharpCore.Pdf.PdfDocument doc = PdfSharpCore.Pdf.IO.PdfReader.Open(SelectedFilename, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Import))
                {
                    foreach (PdfSharpCore.Pdf.PdfOutline outline in doc.Outlines)
                    {
                        if (outline.DestinationPage != null)
                        {
                            dict[outline.DestinationPage] = outline.Title;
                        }
                    }

                    foreach(var pageSection in dict.Keys)
                    {
                        for (int i = 0; i < doc.Pages.Count; i++)
                        {
                            // Pages are compared by reference against the page objects the
                            // outlines point to, which come from the same opened document.
                            if (doc.Pages[i] == pageSection)
                            {
                                returnBookmarks[i] = dict[pageSection];
                            }
                        }
                    }
                }
            }
            catch { }

            return returnBookmarks;

        }

        /// <summary>
        /// Walks an outline dictionary's /First child, then each /Next sibling, recursing into
        /// every child. Each outline's title is recorded against its destination page in the passed
        /// map. A child is written once here and again as the bookmark of its own call, with the
        /// same key and title.
        /// </summary>
        private void PrintBookmark(PdfSharpCore.Pdf.PdfDictionary bookmark, ref Dictionary<PdfSharpCore.Pdf.PdfPage, string> bookmarks)
        {
            if (bookmark != null)
            {
                string title = bookmark.Elements.GetString("/Title");
                string dest = bookmark.Elements.GetString("/Dest");
                string A = bookmark.Elements.GetString("/A");

                if (bookmark is PdfSharpCore.Pdf.PdfOutline outline)
                {
                    string t = bookmark.Elements.GetString("/Title");
                    bookmarks[outline.DestinationPage] = t;
                    
                }

                var child = bookmark.Elements.GetDictionary("/First");
                while (child != null)
                {
                    
                    if (child is PdfSharpCore.Pdf.PdfOutline childOutline)
                    {
                        string ct = child.Elements.GetString("/Title");
                        bookmarks[childOutline.DestinationPage] = ct;                        
                    }

                    PrintBookmark(child, ref bookmarks);
                    child = child.Elements.GetDictionary("/Next");
                }
            }
        }

        /// <summary>
        /// Shows or hides the page tree. The preview moves beside it at x 238, right of the
        /// 230-wide tree at x 2, or to the left edge, and keeps a 15-pixel right margin. Import is
        /// enabled only while the tree is hidden.
        /// </summary>
        private void ShowPageList(bool show)
        {
            this.btnImport.Enabled = !show;
            this.advTree1.Visible = show;
            if (show)
            {
                pictureBox1.Location = new Point(238, 41);
                pictureBox1.Width = this.Width - pictureBox1.Location.X - 15;
            }
            else
            {
                pictureBox1.Location = new Point(2, 41);
                pictureBox1.Width = this.Width - pictureBox1.Location.X - 15;
            }
        }

        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            this.ShowFileSelect();
        }

        /// <summary>
        /// Runs the file picker with a filter chosen by Search. On OK it disposes every cached
        /// preview, starts a new cache, and loads the file, passing the filter for the extension
        /// check.
        /// </summary>
        private DialogResult ShowFileSelect()
        {
            using (var dialog = new OpenFileDialog())
            {
                // An empty folder falls back to the user's documents folder.
                if (InitialDirectory == "")
                {
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                dialog.Multiselect = false;
                dialog.InitialDirectory = InitialDirectory;
                dialog.AddExtension = true;

                switch (this.Search)
                {
                    // default covers All and its alias PDFOrImageInFolder; None has the same value
                    // as PDF and lands in the PDF case.
                    default:
                        dialog.Filter = "Image Files (*.pdf, *.png, *.gif, *.jpg, *.bmp, *.tiff, *.tif, *.wmf, *.emf)|*.pdf;*.png;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.wmf;*.emf";
                        dialog.Title = "Select Image or PDF File...";
                        break;
                    case SearchType.PDF:
                        dialog.Filter = "Image Files (*.pdf)|*.pdf";
                        dialog.Title = "Select PDF File...";
                        break;
                    case SearchType.Image:
                        dialog.Filter = "Image Files (*.png, *.gif, *.jpg, *.bmp, *.tiff, *.tif, *.wmf, *.emf)|*.png;*.gif;*.jpg;*.bmp;*.tiff;*.tif;*.wmf;*.emf";
                        dialog.Title = "Select Image File...";
                        break;
                }

                DialogResult rslt = dialog.ShowDialog(sourceDesigner);
                if (rslt == DialogResult.OK)
                {
                    this.SelectedFilename = dialog.FileName;
                    // Cleared before the cached images are disposed, so the picture box never
                    // paints a disposed image.
                    this.pictureBox1.Image = null;
                    //clear
                    if (this.scratchImages != null)
                    {
                        foreach (var item in this.scratchImages)
                        {
                            item.Value.Dispose();
                        }
                    }
                    this.scratchImages = new Dictionary<int, System.Drawing.Image>();
                    this.LoadFile(dialog.Filter);
                }
                return rslt;
            }
        }

        /// <summary>
        /// Stores the starting file and folder only if they exist, so a bad path leaves
        /// SelectedFilename unset and BeginImport shows the picker. Must run before BeginImport
        /// because SetupUI builds the scale menus and the page menu.
        /// </summary>
        public void OpenPDFDialog(string StartingFileName, string initialDirectory, SearchType fileType)
        {
            if (File.Exists(StartingFileName))
            {
                this.SelectedFilename = StartingFileName;
            }

            if (Directory.Exists(initialDirectory))
            {
                this.InitialDirectory = initialDirectory;
            }

            this.Search = fileType;
            SetupUI();
        }

        /// <summary>
        /// Records the selected page for SetPreviewAsync. The Select All row's "all" tag fails the
        /// int parse, so currentPage stays -1 and no render is started.
        /// </summary>
        private async void advTree1_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            currentPage = -1;
            if (e.Node != null)
            {
                if (e.Node.Tag != null)
                {
                    int pageNumber = 0;
                    if (int.TryParse(e.Node.Tag.ToString(), out pageNumber))
                    {
                        currentPage = pageNumber;
                        await this.SetPreviewAsync(pageNumber);
                    }
                }
            }
        }

        private void advTree1_AfterCheck(object sender, AdvTreeCellEventArgs e)
        {
            // Detached while Checked is set on other nodes, whose own AfterCheck events would
            // otherwise re-enter this handler; it is reattached at the end.
            advTree1.AfterCheck -= advTree1_AfterCheck;
            if (e.Cell != null)
            {
                if (e.Cell.Parent.Tag != null)
                {
                    if (this.AllowMultiSelect)
                    {
                        //Check/Uncheck Selected Nodes
                        if (this.advTree1.SelectedNodes != null)
                        {
                            // With several nodes selected, checking one sets every selected page
                            // to the same state.
                            foreach (Node n in this.advTree1.SelectedNodes)
                            {
                                if (n.Tag.ToString() != "all")
                                    n.Checked = e.Cell.Parent.Checked;
                            }
                        }

                        //Handle Select All Option
                        if (e.Cell.Parent.Tag.ToString() == "all")
                        {
                            // Checking or unchecking Select All applies to every node, including
                            // itself.
                            foreach (Node n in this.advTree1.Nodes)
                            {
                                n.Checked = e.Cell.Parent.Checked;
                            }
                        }
                        else
                        {
                            // Otherwise Select All is kept in step, checked only when every page
                            // is checked. Select All is the first node, so the scan can stop at
                            // the first unchecked page.
                            Node allNode = null;
                            bool allChecked = true;
                            foreach (Node n in this.advTree1.Nodes)
                            {
                                if (n.Tag.ToString() == "all")
                                {
                                    allNode = n;
                                }
                                else if (!n.Checked)
                                {
                                    allChecked = false;
                                    if (allNode != null)
                                    {
                                        break;
                                    }
                                }
                            }

                            if (allNode != null)
                            {
                                allNode.Checked = allChecked;
                            }
                        }
                    }
                    else
                    {
                        // Single-select mode works like a radio group: checking a node unchecks
                        // every other one.
                        foreach (Node n in this.advTree1.Nodes)
                        {
                            if (n != e.Cell.Parent)
                            {
                                n.Checked = false;
                            }
                        }
                    }
                }
            }

            UpdateSelectedStatus();
            advTree1.AfterCheck += advTree1_AfterCheck;
        }

        /// <summary>
        /// Clears the status for files with at most one page. Otherwise it shows a count or a
        /// prompt, with the right-click hint only while btnScale is enabled. GetSelectedPages also
        /// updates the import button as a side effect.
        /// </summary>
        private void UpdateSelectedStatus()
        {
            if (this.pageCount <= 1)
            {
                this.lblStatus.Text = "";
                return;
            }

            List<int> selectedPages = GetSelectedPages();

            if (btnScale.Enabled)
            {
                if (selectedPages.Count > 0)
                {
                    this.lblStatus.Text = $"Ready to import {selectedPages.Count} pages - Right click pages to set individual page scales";
                }
                else
                {
                    this.lblStatus.Text = $"Select pages to import - Right click pages to set individual page scales";
                }
            }
            else 
            {
                if (selectedPages.Count > 0)
                {
                    this.lblStatus.Text = $"Ready to import {selectedPages.Count} pages";
                }
                else
                {
                    this.lblStatus.Text = $"Select pages to import";
                }

            }
        }

        /// <summary>
        /// Collects zero-based indices of checked nodes with int tags, skipping Select All, and
        /// stores them in SelectedPages. Import is enabled with at least one page or when the file
        /// has at most one page. The naming fields show only for two or more pages.
        /// </summary>
        private List<int> GetSelectedPages()
        {
            List<int> selectedPages = new List<int>();

            foreach (Node n in this.advTree1.Nodes)
            {
                if (n.Checked && n.Tag != null)
                {
                    int pageNumber = 0;
                    if (int.TryParse(n.Tag.ToString(), out pageNumber))
                    {
                        selectedPages.Add(pageNumber);
                    }
                }
            }

            this.SelectedPages = selectedPages;
            this.btnImport.Enabled = (this.pageCount <= 1 || selectedPages.Count > 0);
            this.txtNaming.Visible = lblNaming.Visible = selectedPages.Count > 1;
            return selectedPages;
        }

        /// <summary>
        /// Disposes cached previews before closing; the picture box is cleared first so it does not
        /// paint a disposed image.
        /// </summary>
        private void CleanupAndClose()
        {
            this.pictureBox1.Image = null;
            if (this.scratchImages != null)
            {
                foreach (var item in this.scratchImages)
                {
                    item.Value.Dispose();
                }
            }
            this.Close();
        }

        /// <summary>
        /// OK only when the chosen file still exists on disk; every path closes the form.
        /// </summary>
        private void btnImport_Click(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(SelectedFilename))
            {
                if (File.Exists(this.SelectedFilename))
                {
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
            CleanupAndClose();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            CleanupAndClose();
        }

        private void PDFImport_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// With no file yet, the form stays hidden and the picker runs first. Cancelling returns
        /// the picker's result without showing the form. With a file already set, the page list
        /// loads now and the preview waits for Shown.
        /// </summary>
        public DialogResult BeginImport(IWin32Window owner)
        {
            this.owner = owner;
            DialogResult dResult;
            if (string.IsNullOrEmpty(this.SelectedFilename))
            {
                //show file selection
                this.Visible = false;
                dResult = this.ShowFileSelect();
                if (dResult == DialogResult.OK)
                {
                    // ShowFileSelect has already rendered page 0 synchronously, so the Shown
                    // render of page 0 finds it cached.
                    return this.ShowDialog(owner);
                }
                else 
                {
                    return dResult;
                }
            }
            else
            {
                this.LoadFile(null, false);                
                return this.ShowDialog(owner);
            }
            
            
        }

        private async void PDFImport_Shown(object sender, EventArgs e)
        {
            // Load Preview
            if (!string.IsNullOrEmpty(SelectedFilename))
            {
                // Marked current first, so SetPreviewAsync shows the result when it arrives.
                currentPage = 0;
                await this.SetPreviewAsync(0);
            }
        }

        /// <summary>
        /// Paints a centred message into a bitmap the size of the picture box. A zero-sized box, or
        /// a failure such as missing project settings for the font colour, leaves the picture box
        /// empty instead.
        /// </summary>
        private void SetImageText(string text) 
        {
            try
            {
                Bitmap bmp = new Bitmap(this.pictureBox1.Size.Width, this.pictureBox1.Size.Height);
                using (Graphics gfx = Graphics.FromImage(bmp))
                {
                    gfx.Clear(this.BackColor);
                    using (Font font = new Font("Segoe ui", 12))
                    using (Brush fontB = new SolidBrush(IXRARIX.Project.Project.Instance.settings.FontColor))
                    {
                        StringFormat format = new StringFormat() { Alignment = StringAlignment.Center };
                        // Center alignment at mid-width centres the text across; its top edge sits
                        // at mid-height.
                        gfx.DrawString(text, font, fontB, bmp.Width / 2, bmp.Height / 2, format);
                    }
                }

                this.pictureBox1.Image = bmp;
            }
            catch
            {
                this.pictureBox1.Image = null;
            }
        }

        /// <summary>
        /// Builds the page right-click menu: a "Default Scale" button with string parameter
        /// "default", the same unit presets as the global dropdown, and a custom box that shares
        /// CustomScaleTextBox_LostFocus. The menu is hosted in a ContextMenuBar added to the form,
        /// and its close starts clearing nodeRightClicked.
        /// </summary>
        private void CreatePageNodeContextMenu() 
        {
            pageNode_ContextMenu = new ButtonItem("pageNode_ContextMenu");
            pageNode_ContextMenu.AutoExpandOnClick = true;
            pageNode_ContextMenu.Text = "contextMenu";
            pageNode_ContextMenu.PopupClose += PageNode_ContextMenu_PopupClose;
            TextBoxItem customScale = new TextBoxItem();
            customScale.LostFocus += CustomScaleTextBox_LostFocus;

            var defaultBtn = new ButtonItem();
            // The string parameter lets Btn_Click tell this button from presets, whose parameters
            // are ints.
            defaultBtn.CommandParameter = "default";
            defaultBtn.Text = "Default Scale";
            defaultBtn.Click += Btn_Click;
            this.pageNode_ContextMenu.SubItems.Add(defaultBtn);
            if (ImperialScale)
            {
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1/128\"", 1536, "1/128\" = 1'"));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1/64\"", 768, "1/64\" = 1'"));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1/32\"", 384, "1/32\" = 1'"));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1/16\"", 192, "1/16\" = 1'"));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("3/32\"", 128, "3/32\" = 1'"));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1/8\"", 96, "1/8\" = 1'"));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("3/16\"", 64, "3/16\" = 1'"));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1/4\"", 48, "1/4\" = 1'"));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("3/8\"", 32, "3/8\" = 1'"));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1/2\"", 24, "1/2\" = 1'"));
                customScale.Tooltip = "Enter in format of \"X/X\" or \"X.XX\" where \"X\" represents numbers";

            }
            else
            {
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1:20", 20));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1:50", 50));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1:100", 100));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1:150", 150));
                this.pageNode_ContextMenu.SubItems.Add(MakeButton("1:200", 200));
                customScale.Tooltip = "Enter in format of \"X:X\" or \"X.XX\" where \"X\" represents numbers";
            }
            
            this.pageNode_ContextMenu.SubItems.Add(customScale);

            // Context Menu On Nodes
            this.pageNode_ContextMenuBar = new ContextMenuBar();
            this.pageNode_ContextMenuBar.BeginInit();
            this.pageNode_ContextMenuBar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pageNode_ContextMenuBar.IsMaximized = false;
            this.pageNode_ContextMenuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.pageNode_ContextMenu});
            this.pageNode_ContextMenuBar.Location = new System.Drawing.Point(4, 604);
            this.pageNode_ContextMenuBar.Margin = new System.Windows.Forms.Padding(4);
            this.pageNode_ContextMenuBar.Name = "pageNode_ContextMenuBar";
            this.pageNode_ContextMenuBar.Size = new System.Drawing.Size(441, 28);
            this.pageNode_ContextMenuBar.Stretch = true;
            this.pageNode_ContextMenuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.pageNode_ContextMenuBar.TabStop = false;
            this.Controls.Add(this.pageNode_ContextMenuBar);
        }

        /// <summary>
        /// Runs before the menu opens. It checks the preset equal to the page's override, or
        /// "Default Scale" when there is none. It fills the custom box when the override matches no
        /// preset, formatted as in SetUpScaleDropdown, so 120 shows as 1/10".
        /// </summary>
        private void SetupContextMenuForNode(Node node) 
        {
            if (this.nodeRightClicked) 
            {
                if (node.Tag is int pageNum)
                {
                    var sc = GetPageScale(pageNum);
                    bool scSet = false;
                    TextBoxItem customScale = null;
                    foreach (var item in this.pageNode_ContextMenu.SubItems)
                    {
                        if (item is ButtonItem btn)
                        {
                            if (btn.CommandParameter is int cParam)
                            {
                                if (sc == cParam)
                                {
                                    this.btnScale.Text = btn.Text;
                                    btn.Checked = true;
                                    scSet = true;
                                }
                                else
                                {
                                    btn.Checked = false;
                                }
                            }
                            else 
                            {
                                if (btn.CommandParameter is string s)
                                {
                                    if (s == "default") 
                                    {
                                        btn.Checked = sc <= 0;
                                    }
                                }
                            }
                        }
                        else if (item is TextBoxItem txtItem) 
                        {
                            customScale = txtItem;
                        }
                    }

                    if (customScale != null) 
                    {
                        if (!scSet && sc > 0)
                        {
                            if (ImperialScale)
                            {
                                if (sc % 12 == 0)
                                {
                                    double vert = (double)sc / 12.0;
                                    customScale.Text = "1/" + vert.ToString() + "\"";
                                }
                                else
                                {
                                    customScale.Text = sc.ToString();
                                }
                            }
                            else
                            {
                                customScale.Text = "1:" + sc.ToString();
                            }
                        }
                        else
                        {
                            customScale.Text = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the page's override, or -1, which SetupContextMenuForNode treats as using the
        /// global scale.
        /// </summary>
        private double GetPageScale(int pageNum) 
        {
            if (this.individialPageScales != null) 
            {
                if (this.individialPageScales.ContainsKey(pageNum)) 
                {
                    return this.individialPageScales[pageNum].Item2;
                }
            }

            return -1;
        }

        /// <summary>
        /// A right-click on a page node opens the menu at the cursor; the Select All row is
        /// ignored.
        /// </summary>
        private void advTree1_NodeClick(object sender, TreeNodeMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (this.pageNode_ContextMenu != null)  
                {
                    var tag = e.Node.Tag;
                    if (tag is int) 
                    {
                        int pageNum = (int)tag;
                        // The timer is stopped first, so a tick left from an earlier close cannot
                        // clear the flag while this menu is open.
                        this.clearRightClickNodeTimer.Enabled = false;
                        this.nodeRightClicked = true;
                        SetupContextMenuForNode(e.Node);

                        // The click point is relative to the tree, so it is converted to screen
                        // coordinates for Popup.
                        this.pageNode_ContextMenu.Popup(this.advTree1.PointToScreen(new Point(e.X, e.Y)));
                    }
                }
            }
        }

        /// <summary>
        /// The timer is only started when the flag is set. The flag set by a right-click stays in
        /// place through this close and is cleared by the next tick.
        /// </summary>
        private void PageNode_ContextMenu_PopupClose(object sender, EventArgs e)
        {
            if (this.nodeRightClicked)
            {
                this.clearRightClickNodeTimer.Enabled = true;
            }
        }

        private void ClearRightClickNodeTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops itself after one tick.
            this.nodeRightClicked = false;
            this.clearRightClickNodeTimer.Enabled = false;
        }

        /// <summary>
        /// Caption for a page node: its name, or "???" when unknown, plus "- " and the override
        /// label. "Page 3 " with a 1/4" override gives Page 3 - 1/4", because default names end
        /// with a space.
        /// </summary>
        private string GetPageName(int pgNum) 
        {
            string pgName = "???";
            if (pageNames != null)
            {
                if (pageNames.ContainsKey(pgNum))
                {
                    pgName = pageNames[pgNum];
                }
            }

            if (individialPageScales != null) 
            {
                if (individialPageScales.ContainsKey(pgNum)) 
                {
                    pgName = pgName + "- " + individialPageScales[pgNum].Item1;
                }
            }
            return pgName;
        }

        /// <summary>
        /// Adds 90 degrees and rotates only the current page's cached image. The rest of the cache
        /// is discarded because those pages were rendered at the old angle and will be rendered
        /// again at the new Rotation. SetPreviewAsync then shows the rotated cached image, or for
        /// image files rotates the reloaded file by the full Rotation.
        /// </summary>
        private async void btnRotate_Click(object sender, EventArgs e)
        {
            this.Rotation += 90;
            if (scratchImages.ContainsKey(currentPage))
            {
                var img = scratchImages[currentPage];
                // Rotating the cached bitmap by 90 avoids rendering the current PDF page again.
                img = ImageHelper.RotateImage90Increment(img, 90);
                scratchImages.Clear();
                this.scratchImages[currentPage] = img;
            }
            else
            {
                scratchImages.Clear();
            }

            // The tooltip shows the total angle after the setter's wrap-around.
            btnRotate.Tooltip = $"Current: {Rotation}";

            await this.SetPreviewAsync(currentPage);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.btnOpen = new DevComponents.DotNetBar.ButtonX();
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnImport = new DevComponents.DotNetBar.ButtonX();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblNaming = new DevComponents.DotNetBar.LabelX();
            this.txtNaming = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnScale = new DevComponents.DotNetBar.ButtonX();
            this.lblStatus = new DevComponents.DotNetBar.LabelX();
            this.btnRotate = new DevComponents.DotNetBar.ButtonX();
            this.lblPlanType = new DevComponents.DotNetBar.LabelX();
            this.drpReferenceType = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOpen
            // 
            this.btnOpen.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOpen.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnOpen.Location = new System.Drawing.Point(2, 6);
            this.btnOpen.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(87, 30);
            this.btnOpen.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOpen.TabIndex = 0;
            this.btnOpen.Text = "Open";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // advTree1
            // 
            this.advTree1.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.advTree1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.advTree1.BackColor = System.Drawing.SystemColors.Window;
            // 
            // 
            // 
            this.advTree1.BackgroundStyle.Class = "TreeBorderKey";
            this.advTree1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.advTree1.DragDropEnabled = false;
            this.advTree1.DragDropNodeCopyEnabled = false;
            this.advTree1.DropAsChildOffset = 2;
            this.advTree1.ExpandWidth = 2;
            this.advTree1.Indent = 1;
            this.advTree1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.advTree1.Location = new System.Drawing.Point(2, 41);
            this.advTree1.MultiSelect = true;
            this.advTree1.Name = "advTree1";
            this.advTree1.NodesConnector = this.nodeConnector1;
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.PathSeparator = ";";
            this.advTree1.Size = new System.Drawing.Size(230, 541);
            this.advTree1.Styles.Add(this.elementStyle1);
            this.advTree1.TabIndex = 1;
            this.advTree1.Text = "advTree1";
            this.advTree1.AfterCheck += new DevComponents.AdvTree.AdvTreeCellEventHandler(this.advTree1_AfterCheck);
            this.advTree1.AfterNodeSelect += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.advTree1_AfterNodeSelect);
            this.advTree1.NodeClick += new DevComponents.AdvTree.TreeNodeMouseEventHandler(this.advTree1_NodeClick);
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(862, 555);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnImport
            // 
            this.btnImport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.Location = new System.Drawing.Point(781, 555);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnImport.TabIndex = 3;
            this.btnImport.Text = "Import";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Location = new System.Drawing.Point(238, 41);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(699, 505);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // lblNaming
            // 
            this.lblNaming.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblNaming.Location = new System.Drawing.Point(243, 10);
            this.lblNaming.Name = "lblNaming";
            this.lblNaming.Size = new System.Drawing.Size(50, 23);
            this.lblNaming.TabIndex = 5;
            this.lblNaming.Text = "Naming";
            // 
            // txtNaming
            // 
            this.txtNaming.BackColor = System.Drawing.Color.White;
            this.txtNaming.Border.Class = "TextBoxBorder";
            this.txtNaming.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtNaming.DisabledBackColor = System.Drawing.Color.White;
            this.txtNaming.ForeColor = System.Drawing.Color.Black;
            this.txtNaming.Location = new System.Drawing.Point(299, 9);
            this.txtNaming.Name = "txtNaming";
            this.txtNaming.PreventEnterBeep = true;
            this.txtNaming.Size = new System.Drawing.Size(81, 33);
            this.txtNaming.TabIndex = 6;
            this.txtNaming.Text = "LC1.";
            // 
            // btnScale
            // 
            this.btnScale.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnScale.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnScale.Location = new System.Drawing.Point(95, 6);
            this.btnScale.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnScale.Name = "btnScale";
            this.btnScale.Size = new System.Drawing.Size(137, 30);
            this.btnScale.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnScale.TabIndex = 10;
            this.btnScale.Text = "Scale";
            // 
            // lblStatus
            // 
            this.lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblStatus.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblStatus.Location = new System.Drawing.Point(238, 555);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(296, 23);
            this.lblStatus.TabIndex = 11;
            this.lblStatus.Text = "Status Lbl";
            // 
            // btnRotate
            // 
            this.btnRotate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRotate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRotate.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnRotate.Location = new System.Drawing.Point(850, 6);
            this.btnRotate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRotate.Name = "btnRotate";
            this.btnRotate.Size = new System.Drawing.Size(87, 30);
            this.btnRotate.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRotate.TabIndex = 12;
            this.btnRotate.Text = "Rotate";
            this.btnRotate.Click += new System.EventHandler(this.btnRotate_Click);
            // 
            // lblPlanType
            // 
            this.lblPlanType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPlanType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPlanType.Location = new System.Drawing.Point(540, 555);
            this.lblPlanType.Name = "lblPlanType";
            this.lblPlanType.Size = new System.Drawing.Size(89, 27);
            this.lblPlanType.TabIndex = 18;
            this.lblPlanType.Text = "Plan Type";
            // 
            // drpReferenceType
            // 
            this.drpReferenceType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.drpReferenceType.DisplayMember = "Text";
            this.drpReferenceType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.drpReferenceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpReferenceType.ForeColor = System.Drawing.Color.Black;
            this.drpReferenceType.FormattingEnabled = true;
            this.drpReferenceType.ItemHeight = 28;
            this.drpReferenceType.Location = new System.Drawing.Point(635, 555);
            this.drpReferenceType.Name = "drpReferenceType";
            this.drpReferenceType.Size = new System.Drawing.Size(140, 34);
            this.drpReferenceType.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.drpReferenceType.TabIndex = 17;
            // 
            // PDFImport
            // 
            this.AcceptButton = this.btnImport;
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 28F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(937, 587);
            this.Controls.Add(this.lblPlanType);
            this.Controls.Add(this.drpReferenceType);
            this.Controls.Add(this.btnRotate);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnScale);
            this.Controls.Add(this.txtNaming);
            this.Controls.Add(this.lblNaming);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.advTree1);
            this.Controls.Add(this.btnOpen);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 250);
            this.Name = "PDFImport";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PDF Import";
            this.Load += new System.EventHandler(this.PDFImport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevComponents.DotNetBar.ButtonX btnOpen;
        /// <summary>
        /// Page list; the node tagging described on the class drives selection, checks and
        /// right-click scales.
        /// </summary>
        private DevComponents.AdvTree.AdvTree advTree1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnImport;
        /// <summary>
        /// Preview area; each preview switches its SizeMode to Zoom so whole pages fit.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBox1;
        private DevComponents.DotNetBar.LabelX lblNaming;
        /// <summary>
        /// Name pattern read through GetNaming; shown only for multi-page selections.
        /// </summary>
        private DevComponents.DotNetBar.Controls.TextBoxX txtNaming;
        /// <summary>
        /// Global scale dropdown. Its Enabled state also decides whether the status text mentions
        /// right-click page scales.
        /// </summary>
        private DevComponents.DotNetBar.ButtonX btnScale;
        private DevComponents.DotNetBar.LabelX lblStatus;
        private DevComponents.DotNetBar.ButtonX btnRotate;
        private DevComponents.DotNetBar.LabelX lblPlanType;
        /// <summary>
        /// Plan type list filled by SetupDropdown and read back through ImageType.
        /// </summary>
        private DevComponents.DotNetBar.Controls.ComboBoxEx drpReferenceType;
    }
}
