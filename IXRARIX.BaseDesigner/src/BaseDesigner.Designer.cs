namespace IXRARIX.BaseDesigner
{
    partial class BaseDesigner
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public DevComponents.DotNetBar.Command designerCommand1;
        public DevComponents.DotNetBar.Command projectCommand1;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.designerCommand1 = new DevComponents.DotNetBar.Command(this.components);
            this.projectCommand1 = new DevComponents.DotNetBar.Command(this.components);
            this.SuspendLayout();
            // 
            // designerCommand1
            // 
            this.designerCommand1.Name = "designerCommand1";
            this.designerCommand1.Executed += new System.EventHandler(this.designerCommand1_Executed);
            // 
            // projectCommand1
            // 
            this.projectCommand1.Name = "projectCommand1";
            this.projectCommand1.Executed += new System.EventHandler(this.projectCommand1_Executed);
            // 
            // BaseDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(463, 380);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BaseDesigner";
            this.Text = "BaseDesigner";
            this.Deactivate += new System.EventHandler(this.BaseDesigner_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BaseDesigner_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
