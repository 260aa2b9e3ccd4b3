using System;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.SidePanels
{
    public partial class ComboProducts : IXRARIX.BaseDesigner.SidePanels.BaseFavoritesPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevComponents.DotNetBar.ControlContainerItem controlContainerItem2;
        public ComboProducts()
        {
            InitializeComponent();
        }
        public ComboProducts(IXRARIX.BaseDesigner.LayoutDesigner designer): base(designer)
        {
            InitializeComponent();
            CreateControls(designer);
        }
        public ProductsToolBoxPanel prodPnl;
        public FavoriteProducts favPnl;
        public void CreateControls(IXRARIX.BaseDesigner.LayoutDesigner designer)
        {
            prodPnl = new ProductsToolBoxPanel();

            prodPnl.Dock = DockStyle.Fill;
            prodPnl.LoadToolbox();
            prodPnl.SetToolboxDesigner(designer);
            prodPnl.EnableTools(true);

            Controls.Add(prodPnl);
        }

        private void ProdPnl_SizeChanged(object sender, EventArgs e)
        {
            prodPnl.ParentSizeReferenceControl = this;
            prodPnl.ResetHeightOfSearchResultsPnl();
        }

        public override void RefreshFavorites()
        {
            prodPnl.SizeChanged -= ProdPnl_SizeChanged;

            prodPnl.EnableTools(true);
            prodPnl.UpdateTools();
            prodPnl.ApplyUserSettings(Project.Project.Instance.settings);

            ProdPnl_SizeChanged(null, null);

            prodPnl.SizeChanged += ProdPnl_SizeChanged;
        }

        public override void UpdateTools()
        {
            prodPnl.UpdateTools();
        }

        public override void RemoveToolByLabel(string lbl)
        {
            prodPnl.RemoveByLabel(lbl);
        }

        private void ComboProducts_Resize(object sender, EventArgs e)
        {
            if (prodPnl != null)
            {
                prodPnl.ParentSizeReferenceControl = this;
                prodPnl.ResetHeightOfSearchResultsPnl();
            }
        }

        public void ChangedToOfflineMode()
        {
            if (prodPnl != null && prodPnl.SearchResultsShown)
            {
                String temp = prodPnl.txtSearch.Text;
                prodPnl.HidePnlSearchResults();
                prodPnl.txtSearch.Text = temp;
                prodPnl.ShowPnlSearchResults(true);
            }
        }

        public void ChangedToOnlineMode()
        {
            if (prodPnl != null && prodPnl.SearchResultsShown)
            {
                String temp = prodPnl.txtSearch.Text;
                prodPnl.HidePnlSearchResults();
                prodPnl.txtSearch.Text = temp;
                prodPnl.ShowPnlSearchResults(true);
            }
        }

        private void ComboProducts_SizeChanged(object sender, EventArgs e)
        {
            if (prodPnl != null)
                ProdPnl_SizeChanged(null, null);
        }

        private void panelEx1_ScrollBarValueChanged(object sender, DevComponents.DotNetBar.Controls.ScrollValueChangedEventArgs e)
        {
            
        }
        
        private void panelEx1_Scroll(object sender, ScrollEventArgs e)
        {
         
        }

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
            this.controlContainerItem2 = new DevComponents.DotNetBar.ControlContainerItem();

            this.SuspendLayout();
            // 
            // controlContainerItem2
            // 
            this.controlContainerItem2.AllowItemResize = false;
            this.controlContainerItem2.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.controlContainerItem2.Name = "controlContainerItem2";
            // 
            // ComboProducts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "ComboProducts";
            this.Size = new System.Drawing.Size(219, 395);

            this.SizeChanged += ComboProducts_SizeChanged;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
