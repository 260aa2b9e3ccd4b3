namespace IXRARIX.SubmittalGenerator
{
    partial class FileSelector
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.btnSelectFile = new System.Windows.Forms.Button();
            this.txtFilename = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // btnSelectFile
            // 
            this.btnSelectFile.Location = new System.Drawing.Point(6, 10);
            this.btnSelectFile.Margin = new System.Windows.Forms.Padding(2);
            this.btnSelectFile.Name = "btnSelectFile";
            this.btnSelectFile.Size = new System.Drawing.Size(77, 34);
            this.btnSelectFile.TabIndex = 0;
            this.btnSelectFile.Text = "Select";
            this.btnSelectFile.UseVisualStyleBackColor = true;
            this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
            // 
            // txtFilename
            // 
            this.txtFilename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilename.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.txtFilename.Border.Class = "TextBoxBorder";
            this.txtFilename.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtFilename.DisabledBackColor = System.Drawing.Color.White;
            this.txtFilename.ForeColor = System.Drawing.Color.Black;
            this.txtFilename.Location = new System.Drawing.Point(89, 12);
            this.txtFilename.Margin = new System.Windows.Forms.Padding(2);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.PreventEnterBeep = true;
            this.txtFilename.Size = new System.Drawing.Size(328, 26);
            this.txtFilename.TabIndex = 1;
            // 
            // FileSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.btnSelectFile);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "FileSelector";
            this.Size = new System.Drawing.Size(427, 51);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnSelectFile;
        private DevComponents.DotNetBar.Controls.TextBoxX txtFilename;
    }
}
