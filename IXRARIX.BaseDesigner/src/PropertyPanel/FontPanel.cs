/*
 * Edits a font through a family list, a size box and bold and italic toggles, and reports each
 * result as a new Font through FontPanelChanged. With the settings constructor, each of the four
 * controls leads to UpdateFont. UpdateFont reads all four controls every time, so a change in one
 * carries the current values of the others. SetFontToPanel loads the controls from an existing
 * Font, and UpdateButtons sets only the toggles.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DevComponents.DotNetBar;
using IXRARIX.Common;
using Newtonsoft.Json;
using static IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader;
using System.Drawing.Text;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
	public partial class FontPanel : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Created only by the settings constructor, so it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        protected TextHelper textHelper1;
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cmbFamily;
        private DevComponents.DotNetBar.ButtonX btnBold;
        private DevComponents.DotNetBar.ButtonX btnItalic;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSize;
        public delegate void FontChangedHandler(System.Drawing.Font fnt);
        public event FontChangedHandler FontPanelChanged;
        /// <summary>
        /// Builds only the designer layout. There is no family list and no size limit, and family
        /// and size edits are never wired to UpdateFont, so only the two buttons report changes.
        /// </summary>
        public FontPanel()
		{
			InitializeComponent();

		}

        /// <summary>
        /// Builds the family list from installed fonts, and limits the typed size to 0.001–100
        /// through TextHelper.
        /// </summary>
        public FontPanel(IXRARIX.Project.ApplicationSettings settings)
        {
            InitializeComponent();

           
           textHelper1 = new TextHelper(txtSize, true);
           textHelper1.MinValue = 0.001f;
           textHelper1.MaxValue = 100;

           // Each installed family name is added once, and the combo holds names only, not
           // FontFamily objects.
           foreach (FontFamily font in FontFamily.Families)
               cmbFamily.Items.Add(font.Name);
         
            txtSize.BorderStyle = BorderStyle.FixedSingle;
            settings.ThemeAllControls(this);

            // Family changes apply at once. The size applies only when its box loses focus.
            cmbFamily.SelectedIndexChanged += CmbFamily_SelectedIndexChanged;

            txtSize.LostFocus += TxtSize_LostFocus;
        }

        private void TxtSize_LostFocus(object sender, System.EventArgs e)
        {
            UpdateFont();
        }

        private void CmbFamily_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateFont();
        }

        /// <summary>
        /// Sets the toggle states only. No new font is built here.
        /// </summary>
        public void UpdateButtons(bool Bold, bool Italic)
        {
            btnBold.Checked = Bold;
            btnItalic.Checked = Italic;
        }

        /// <summary>
        /// Builds a new Font from the current controls and passes it to FontPanelChanged
        /// subscribers. Each call creates a fresh Font.
        /// </summary>
        private void UpdateFont()
        {
            //Set the style
            FontStyle fs = FontStyle.Regular;
            //Bold and or Italic
            if (btnBold.Checked == true)
            {
                // Style flags combine. With both buttons checked, fs is Bold | Italic; with
                // neither, it stays Regular.
                fs = FontStyle.Bold;

                //Also checked italic and add it in
                if (btnItalic.Checked == true)
                {
                    fs = fs | FontStyle.Italic;
                }
            }
            //No Bold. Is Italic checked?
            else if (btnItalic.Checked == true)
            {
                fs = FontStyle.Italic;
            }

            // TryParse uses the current culture, as does font.Size.ToString() in SetFontToPanel,
            // so under a comma culture 10.5 shows as "10,5" and parses back to 10.5.
            float nFontSize = 1;
            // A blank or non-numeric size, such as "abc", returns here, so no event is raised.
            if (!float.TryParse(txtSize.Text, out nFontSize))
                return;
            // The family comes from cmbFamily.Text rather than the selected item, so a typed
            // family name is passed straight to the Font constructor.
            System.Drawing.Font newFont = new System.Drawing.Font(cmbFamily.Text, nFontSize, fs);
            // With no subscribers, the new Font is built and then dropped.
            if (FontPanelChanged != null)
                FontPanelChanged(newFont);
        }

        public void SetFontToPanel(System.Drawing.Font font)
        {
            txtSize.Text = font.Size.ToString();
            cmbFamily.Text = font.FontFamily.Name;
            btnBold.Checked = font.Bold;
            btnItalic.Checked = font.Italic;
        }

        /// <summary>
        /// Reloads both toggle icons at 16 px.
        /// </summary>
        public void ThemeButtons(bool isDarkMode)
        {
            // Replaces the images loaded from resources in InitializeComponent.
            if (btnBold != null)
                btnBold.Image = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Bold", 16);
            if (btnItalic != null)
                btnItalic.Image = IXRARIX.BaseDesigner.DesignerClasses.RibbonXMLReader.IconHelper("Italic", 16);
        }

        private void cmbSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateFont();
        }
		private void btnBold_Click(object sender, EventArgs e)
		{
            UpdateFont();
        }

        /// <summary>
        /// This is the Click handler of btnItalic. Like btnBold_Click, it rebuilds the font from
        /// the Checked states of both buttons, which AutoCheckOnClick toggles.
        /// </summary>
        private void buttonX1_Click(object sender, EventArgs e)
        {
            UpdateFont();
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
        /// The family list, size box, bold button and italic button sit in one row at y 9, left to
        /// right at x 6, 153, 222 and 266.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontPanel));
            this.cmbFamily = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.btnBold = new DevComponents.DotNetBar.ButtonX();
            this.btnItalic = new DevComponents.DotNetBar.ButtonX();
            this.txtSize = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // cmbFamily
            // 
            this.cmbFamily.DisplayMember = "Text";
            this.cmbFamily.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbFamily.FormattingEnabled = true;
            this.cmbFamily.ItemHeight = 18;
            this.cmbFamily.Location = new System.Drawing.Point(6, 9);
            this.cmbFamily.Name = "cmbFamily";
            this.cmbFamily.Size = new System.Drawing.Size(141, 24);
            this.cmbFamily.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cmbFamily.TabIndex = 2;
            // 
            // btnBold
            // 
            this.btnBold.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBold.AutoCheckOnClick = true;
            this.btnBold.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBold.Image = ((System.Drawing.Image)(resources.GetObject("btnBold.Image")));
            this.btnBold.Location = new System.Drawing.Point(222, 9);
            this.btnBold.Name = "btnBold";
            this.btnBold.Size = new System.Drawing.Size(38, 23);
            this.btnBold.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnBold.TabIndex = 6;
            this.btnBold.Click += new System.EventHandler(this.btnBold_Click);
            // 
            // btnItalic
            // 
            this.btnItalic.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnItalic.AutoCheckOnClick = true;
            this.btnItalic.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnItalic.Image = ((System.Drawing.Image)(resources.GetObject("btnItalic.Image")));
            this.btnItalic.Location = new System.Drawing.Point(266, 9);
            this.btnItalic.Name = "btnItalic";
            this.btnItalic.Size = new System.Drawing.Size(38, 23);
            this.btnItalic.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnItalic.TabIndex = 7;
            this.btnItalic.Click += new System.EventHandler(this.buttonX1_Click);
            // 
            // txtSize
            // 
            this.txtSize.BackColor = System.Drawing.Color.White;
            this.txtSize.Border.Class = "TextBoxBorder";
            this.txtSize.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSize.DisabledBackColor = System.Drawing.Color.White;
            this.txtSize.ForeColor = System.Drawing.Color.Black;
            this.txtSize.Location = new System.Drawing.Point(153, 9);
            this.txtSize.Name = "txtSize";
            this.txtSize.PreventEnterBeep = true;
            this.txtSize.Size = new System.Drawing.Size(63, 23);
            this.txtSize.TabIndex = 8;
            // 
            // FontPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.Controls.Add(this.txtSize);
            this.Controls.Add(this.btnItalic);
            this.Controls.Add(this.btnBold);
            this.Controls.Add(this.cmbFamily);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FontPanel";
            this.Size = new System.Drawing.Size(313, 41);
            this.ResumeLayout(false);
        }
    }
}
