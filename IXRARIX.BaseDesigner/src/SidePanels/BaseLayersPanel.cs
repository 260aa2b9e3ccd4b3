/*
 * A Windows Forms user control whose virtual methods for layers, views, settings, selection, layer
 * state, toolbar and refresh all do nothing here, so a derived panel overrides only those it
 * needs. The designer passed to the second constructor is kept in a private field.
 */
using System.ComponentModel;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.SidePanels
{
	public class BaseLayersPanel : System.Windows.Forms.UserControl
	{
        private BaseDesigner designer = null;

		private System.ComponentModel.IContainer components = null;

		public BaseLayersPanel()
		{
			this.InitializeComponent();
		}

		public BaseLayersPanel(BaseDesigner myDesigner)
		{
			this.InitializeComponent();
            designer = myDesigner;
		}

		public virtual void UpdateLayers(LayerManager layerMgr)
		{
		}

		public virtual void UpdateViews(ViewManager views)
		{
		}

		public virtual void ApplyUserSettings(ApplicationSettings settings)
		{
		}

		public virtual void SelectLayer(int layerID)
		{
		}

		public virtual void ChangeLayerState(int layerID, Layer.Modes state)
		{
		}

        public virtual void HideToolbar(bool visible)
        { }

        public virtual void UpdatePanel()
        { }

		/// <summary>
		/// Releases the components container only on explicit disposal, then lets the base control
		/// release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(BaseLayersPanel));
			this.SuspendLayout();
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "BaseLayersPanel";
			this.ResumeLayout(false);
		}
    }
}
