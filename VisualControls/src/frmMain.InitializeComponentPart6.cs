namespace VisualControls
{
   partial class frmMain
   {
        private void InitializeComponentPart6()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.buttonItem73.CommandParameter = "http://www.devcomponents.com/kb/";
            this.buttonItem73.ForeColor = System.Drawing.Color.Black;
            this.buttonItem73.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("buttonItem73.Image")));
            this.buttonItem73.Name = "buttonItem73";
            this.buttonItem73.Text = "DotNetBar Knowledge Base<br/>\r\n<font color=\"Gray\">Browse our online Knowledge Bas" +
    "e.</font>";
            this.buttonItem77.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem77.CommandParameter = "http://www.devcomponents.com/kb/questions.php?questionid=127";
            this.buttonItem77.ForeColor = System.Drawing.Color.Black;
            this.buttonItem77.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("buttonItem77.Image")));
            this.buttonItem77.Name = "buttonItem77";
            this.buttonItem77.Text = "Backstage<br/>\r\n<font color=\"Gray\">How to build Office 2010 style Backstage with" +
    " DotNetBar</font>";
            this.buttonItem8.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem8.CommandParameter = "http://www.devcomponents.com/kb/questions.php?questionid=127";
            this.buttonItem8.ForeColor = System.Drawing.Color.Black;
            this.buttonItem8.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("buttonItem8.Image")));
            this.buttonItem8.Name = "buttonItem8";
            this.buttonItem8.Text = "Backstage<br/>\r\n<font color=\"Gray\">How to build Office 2010 style Backstage with" +
    " DotNetBar</font>";
            this.buttonItem9.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem9.CommandParameter = "http://www.devcomponents.com/support.aspx";
            this.buttonItem9.ForeColor = System.Drawing.Color.Black;
            this.buttonItem9.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("buttonItem9.Image")));
            this.buttonItem9.Name = "buttonItem9";
            this.buttonItem9.Text = "Contact Us<br/>\r\n<font color=\"Gray\">Let us know if you need help or how we can ma" +
    "ke DotNetBar even better.</font>";
            this.buttonItem10.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem10.CommandParameter = "http://www.devcomponents.com/dotnetbar/movies.aspx";
            this.buttonItem10.ForeColor = System.Drawing.Color.Black;
            this.buttonItem10.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("buttonItem10.Image")));
            this.buttonItem10.Name = "buttonItem10";
            this.buttonItem10.Text = "Movie Tutorials<br/>\r\n<font color=\"Gray\">Watch getting started online movie tut" +
    "orials</font>";
            this.buttonItem11.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem11.CommandParameter = "http://www.devcomponents.com/kb/";
            this.buttonItem11.ForeColor = System.Drawing.Color.Black;
            this.buttonItem11.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("buttonItem11.Image")));
            this.buttonItem11.Name = "buttonItem11";
            this.buttonItem11.Text = "DotNetBar Knowledge Base<br/>\r\n<font color=\"Gray\">Browse our online Knowledge Bas" +
    "e.</font>";
            this.buttonItem12.BeginGroup = true;
            this.buttonItem12.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem12.CommandParameter = "http://www.devcomponents.com/dotnetbar/applicationgallery/";
            this.buttonItem12.ForeColor = System.Drawing.Color.Black;
            this.buttonItem12.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("buttonItem12.Image")));
            this.buttonItem12.Name = "buttonItem12";
            this.buttonItem12.Text = "Application Gallery<br/>\r\n<font color=\"Gray\">See how other developers are using" +
    " DotNetBar in our application gallery</font>";
            this.dockContainerItem4.Image = ((System.Drawing.Image)(componentResourceManager.GetObject("dockContainerItem4.Image")));
            this.dockContainerItem4.Name = "dockContainerItem4";
            this.dockContainerItem4.Text = "Toolbox";
            // 
            // ImperialTemplateToggle
            // 
            this.ImperialTemplateToggle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ImperialTemplateToggle.Location = new System.Drawing.Point(250, 14);
            this.ImperialTemplateToggle.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.ImperialTemplateToggle.Name = "ImperialTemplateToggle";
            this.ImperialTemplateToggle.OffImage = null;
            this.ImperialTemplateToggle.OffLabel = "Metric";
            this.ImperialTemplateToggle.On = true;
            this.ImperialTemplateToggle.OnImage = null;
            this.ImperialTemplateToggle.OnLabel = "Imperial";
            this.ImperialTemplateToggle.Size = new System.Drawing.Size(246, 34);
            this.ImperialTemplateToggle.TabIndex = 3;
            // 
            // cloudSync1
            // 
            this.cloudSync1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
            this.cloudSync1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cloudSync1.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cloudSync1.Location = new System.Drawing.Point(0, 0);
            this.cloudSync1.Margin = new System.Windows.Forms.Padding(6);
            this.cloudSync1.Name = "cloudSync1";
            this.cloudSync1.Size = new System.Drawing.Size(1416, 706);
            this.cloudSync1.TabIndex = 212;
            // 
            // pnlPreviewContainer
            // 
            this.pnlPreviewContainer.BackColor = System.Drawing.Color.Silver;
            this.pnlPreviewContainer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlPreviewContainer.Controls.Add(this.ProgressBarX1);
            this.pnlPreviewContainer.Controls.Add(this.lblPrintProgress);
            this.pnlPreviewContainer.Location = new System.Drawing.Point(454, 42);
            this.pnlPreviewContainer.Margin = new System.Windows.Forms.Padding(4);
            this.pnlPreviewContainer.Name = "pnlPreviewContainer";
            this.pnlPreviewContainer.Size = new System.Drawing.Size(1244, 530);
            this.pnlPreviewContainer.TabIndex = 213;
            // 
            // ProgressBarX1
            // 
            this.ProgressBarX1.BackColor = System.Drawing.Color.Silver;
            this.ProgressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.ProgressBarX1.Location = new System.Drawing.Point(34, 100);
            this.ProgressBarX1.Margin = new System.Windows.Forms.Padding(4);
            this.ProgressBarX1.Name = "ProgressBarX1";
            this.ProgressBarX1.Size = new System.Drawing.Size(266, 44);
            this.ProgressBarX1.TabIndex = 119;
            this.ProgressBarX1.Text = "123";
            this.ProgressBarX1.Visible = false;
            // 
            // lblPrintProgress
            // 
            this.lblPrintProgress.AutoSize = true;
            this.lblPrintProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblPrintProgress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.lblPrintProgress.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrintProgress.Location = new System.Drawing.Point(34, 30);
            this.lblPrintProgress.Margin = new System.Windows.Forms.Padding(4);
            this.lblPrintProgress.Name = "lblPrintProgress";
            this.lblPrintProgress.Size = new System.Drawing.Size(87, 37);
            this.lblPrintProgress.TabIndex = 0;
            this.lblPrintProgress.Text = "labelX5";
            // 
            // fileCompareDashboard1
            // 
            this.fileCompareDashboard1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileCompareDashboard1.EnableEvents = true;
            this.fileCompareDashboard1.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.fileCompareDashboard1.Location = new System.Drawing.Point(22, 116);
            this.fileCompareDashboard1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.fileCompareDashboard1.Name = "fileCompareDashboard1";
            this.fileCompareDashboard1.Size = new System.Drawing.Size(1551, 864);
            this.fileCompareDashboard1.TabIndex = 1;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(1574, 845);
            this.Controls.Add(this.SubmittalTab);
            this.Controls.Add(this.contextMenuTabs);
            this.Controls.Add(this.commandBox);
            this.Controls.Add(this.commandsItemPanel);
            this.Controls.Add(this.bar2);
            this.Controls.Add(this.tabStrip1);
            this.Controls.Add(this.contextMenuBar1);
            this.Controls.Add(this.dockSite2);
            this.Controls.Add(this.dockSite1);
            this.Controls.Add(this.Ribbonbar);
            this.Controls.Add(this.dockSite3);
            this.Controls.Add(this.dockSite4);
            this.Controls.Add(this.dockSite5);
            this.Controls.Add(this.dockSite6);
            this.Controls.Add(this.dockSite7);
            this.Controls.Add(this.dockSite8);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.Icon = ((System.Drawing.Icon)(componentResourceManager.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(1180, 845);
            this.Name = "frmMain";
            this.Text = "Visual Controls";
            this.Ribbonbar.ResumeLayout(false);
            this.Ribbonbar.PerformLayout();
            this.ribbonPanel2.ResumeLayout(false);
            this.ribbonPanel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SubmittalTab)).EndInit();
            this.SubmittalTab.ResumeLayout(false);
            this.SubmittalTab.PerformLayout();
            this.tabPnlSaveAs.ResumeLayout(false);
            this.tabPnlSaveAs.PerformLayout();
            this.tabPnlStart.ResumeLayout(false);
            this.tabPnlStart.PerformLayout();
            this.tblLayoutStart.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar2)).EndInit();
            this.tabPnlSync.ResumeLayout(false);
            this.tabPnlSync.PerformLayout();
            this.panelEx5.ResumeLayout(false);
            this.tabPnlOpen.ResumeLayout(false);
            this.tabPnlOpen.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tabPnlSettings.ResumeLayout(false);
            this.tabPnlSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabCtrlSettings)).EndInit();
            this.tabCtrlSettings.ResumeLayout(false);
            this.tabPnlSettingsApplication.ResumeLayout(false);
            this.pnlApplication.ResumeLayout(false);
            this.tabSmartConnectPnl.ResumeLayout(false);
            this.tabSmartConnectPnl.PerformLayout();
            this.pnlSmartConnect.ResumeLayout(false);
            this.superTabControlPanel2.ResumeLayout(false);
            this.superTabControlPanel2.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.tabSmartRoomPnl.ResumeLayout(false);
            this.tabSmartRoomPnl.PerformLayout();
            this.pnlSmartRooms.ResumeLayout(false);
            this.tabHotKeyPnl.ResumeLayout(false);
            this.tabHotKeyPnl.PerformLayout();
            this.pnlKeyboard.ResumeLayout(false);
            this.pnlKeyboard.PerformLayout();
            this.tabPnlHelp.ResumeLayout(false);
            this.tabPnlHelp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tabPnlSubmittal.ResumeLayout(false);
            this.tabPnlSubmittal.PerformLayout();
            this.tabPnlPrint.ResumeLayout(false);
            this.tabPnlPrint.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPrintCopies)).EndInit();
            this.tabPnlCompare.ResumeLayout(false);
            this.tabPnlCompare.PerformLayout();
            this.tabPnlExport.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            this.panelEx1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeExport)).EndInit();
            this.tabPnlImport.ResumeLayout(false);
            this.panelEx4.ResumeLayout(false);
            this.panelEx4.PerformLayout();
            this.tabPnlProject.ResumeLayout(false);
            this.tabPnlProject.PerformLayout();
            this.tabPnlPurge.ResumeLayout(false);
            this.tabPnlPurge.PerformLayout();
            this.dockSite1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.leftSideBar)).EndInit();
            this.leftSideBar.ResumeLayout(false);
            this.dockSite2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rightSideBar)).EndInit();
            this.rightSideBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bar2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuTabs)).EndInit();
            this.pnlPreviewContainer.ResumeLayout(false);
            this.pnlPreviewContainer.PerformLayout();
            this.ResumeLayout(false);

        }
   }
}
