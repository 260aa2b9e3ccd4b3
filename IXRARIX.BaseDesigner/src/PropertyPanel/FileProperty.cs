/*
 * Shows a file path property as a short name, with the full path in a tooltip, and lets the user
 * choose a new file through a PDFImport dialog. RenderPropertyValue shows the first object's file
 * when all selections match; otherwise it shows "[...]" and clears fileName. For the image type,
 * the Select button copies the chosen file to a resource path that the designer creates, shows it,
 * and saves it to the selected objects if the file exists. Typing only sets ValueChanged, and
 * HasPropertyChanges reports no changes, so files reach the objects only through the button.
 */
using System;
using System.IO;
using System.Linq;
using IXRARIX.Common;
using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.DesignerClasses;
using static IXRARIX.BaseDesigner.DesignerClasses.PDFImport;

namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    public class FileProperty : BaseProperty
    {
        /// <summary>
        /// Chooses the branch in btnSelect_Click; only image has a case there, so other types make
        /// the button do nothing.
        /// </summary>
        public fileTypes FileType = fileTypes.image;
        public enum fileTypes { image, CAD, text };

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtValue;
        private DevComponents.DotNetBar.ButtonX btnSelect;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Full path of the file shown or imported; empty when the selections differ.
        /// </summary>
        private string fileName = "";
        private string justName = "";


        public FileProperty()
        {
            InitializeComponent();
        }

        public FileProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, fileTypes fileType, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();
            ApplyLabel(MyProperty.Name);
            this.FileType = fileType;
                  
     
            // The box is editable only when the property is not read-only.
            txtValue.Enabled = !MyProperty.ReadOnly;

            txtValue.TextChanged += TxtValue_TextChanged;

         
        }

        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);

            // The first SetFile is replaced by the first object's value when all selections match.
            fileName = (string)MyProperty.Value;
            SetFile(fileName);

            if (allSelectionsTheSame)
            {
                fileName = (string)MyProperty.PropertyObjects[0].defaultValue;
                SetFile(fileName);
            }
            else
            {
                fileName = "";
                txtValue.Text = "[...]";
                toolTip1.SetToolTip(txtValue, "Multiple files selected");
            }
        }

        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);
            txtValue.Location = new System.Drawing.Point(lblWidth, txtValue.Location.Y);
          
        }

        /// <summary>
        /// Show the file name without a trailing placement suffix
        /// </summary>
        /// <param name="f"></param>
        private void SetFile(string f)
        {
            fileName = f;
            // For "logo_place2.png" the name is "logo_place2", the last underscore is at 4, and
            // "_place2" has 7 characters, so "logo" is shown. An underscore at position 0 is
            // ignored.
            justName = Path.GetFileNameWithoutExtension(f);

            var underscorepos = justName.LastIndexOf("_");
            if (underscorepos > 0)
            {
                var extension = justName.Substring(underscorepos, justName.Length - underscorepos);
                if (extension.Length == 6 || extension.Length == 7) // Match _place or _place2 but not images_dr103_top_lt
                {
                    justName = justName.Substring(0, underscorepos);
                }
            }
            
            txtValue.Text = justName;
            toolTip1.SetToolTip(txtValue, f);
        }

        private void TxtValue_TextChanged(object sender, EventArgs e)
        {
            // Also fires when SetFile sets the text, not only on typing.
            ValueChanged = true;
        }
        public override bool HasPropertyChanges()
        {
            return false;
        }

        private bool SaveChangesnoTimerCalls()
        {
            // Saves only a path that exists on disk; on success it clears ValueChanged and pending
            // notifications, otherwise it shows the missing path. Returns whether it saved.
            if (File.Exists(fileName))
            {
                //Sends the String Path to he proper string. 
                this.SaveToSelectedObjects(fileName);

                ValueChanged = false;
                CancelNotifications();
                return true;
            }
            else
            {
                ShowNotification(MyProperty.Name + " not found : " + fileName);
            }

            return false;
        }


        private void btnSelect_Click(object sender, EventArgs e)
        {
            switch (FileType)
            {
                // PDF Select and Load //
                case fileTypes.image:
                    using (IXRARIX.BaseDesigner.DesignerClasses.PDFImport pdf = new PDFImport(designer))
                    {
                        pdf.HideScale();
                        pdf.HidePlanType();
                        pdf.OpenPDFDialog(fileName, Project.Project.Instance.settings.LastFolderBrowsed, SearchType.All);
                        var result = pdf.BeginImport(designer);
                        // Continues only on OK with a non-empty selected file that exists.
                        if (result == DialogResult.OK && !String.IsNullOrEmpty(pdf.SelectedFilename) && File.Exists(pdf.SelectedFilename))
                        {
                            try
                            {
                                Project.Project.Instance.settings.LastFolderBrowsed = Path.GetDirectoryName(pdf.SelectedFilename);
                                //This adds it to the project and gets the proper path
                                var ext = Path.GetExtension(pdf.SelectedFilename).ToLower();
                                // Strips the leading dot, so ".PDF" becomes "pdf". A file with no
                                // extension makes Substring throw, which the catch below reports.
                                ext = ext.Substring(1, ext.Length - 1);

                                // The copy must come before the save, since
                                // SaveChangesnoTimerCalls saves only a path that exists.
                                fileName = designer.CreateResourceFileName(pdf.SelectedFilename, ext);
                                Common.FileIO.CopyFile(pdf.SelectedFilename, fileName);
                                SetFile(fileName);
                                SaveChangesnoTimerCalls();

                            }
                            catch (Exception ex)
                            {
                                designer.UI.HandleError("Cannot import file.", ex);
                            }
                        }
                    }
                    return;
            }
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
        /// components is created here, so Dispose also disposes the tooltip it owns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnSelect = new DevComponents.DotNetBar.ButtonX();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnSelect
            // 
            this.btnSelect.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelect.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSelect.Location = new System.Drawing.Point(273, 3);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(54, 23);
            this.btnSelect.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnSelect.TabIndex = 7;
            this.btnSelect.Text = "Select";
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // txtValue
            // 
            this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtValue.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtValue.Location = new System.Drawing.Point(128, 3);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(144, 23);
            this.txtValue.TabIndex = 5;
            // 
            // FileProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.txtValue);
            this.Name = "FileProperty";
            this.Size = new System.Drawing.Size(329, 32);
            this.Controls.SetChildIndex(this.txtValue, 0);
            this.Controls.SetChildIndex(this.btnSelect, 0);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
