using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.SidePanels
{
    /// <summary>
    /// Side panel of the audit tab: knows the tab bar it sits in (to retitle its tab) and the
    /// settings it is themed with. Corrections and site comments build on it.
    /// </summary>
    public class BaseAuditPanel : UserControl
    {
        protected BaseDesigner designer;
        protected ApplicationSettings settings;

        /// <summary>The dock container holding the panel when it is not on a tab bar.</summary>
        public PanelDockContainer PanelContainer { get; set; }

        /// <summary>The side bar whose tab shows this panel.</summary>
        public TabSideBar TabSideBar { get; set; }

        public BaseAuditPanel()
        {
            Name = "BaseAuditPanel";
            Dock = DockStyle.Fill;
        }

        public BaseAuditPanel(BaseDesigner myDesigner) : this()
        {
            designer = myDesigner;
        }

        public virtual void ApplyUserSettings(ApplicationSettings settings)
        {
            this.settings = settings;
            if (settings != null) BackColor = settings.PanelBackground;
        }

        /// <summary>Brings the panel forward on its side bar to show the last audit.</summary>
        public virtual void ShowLastAudit()
        {
            Visible = true;
        }

        /// <summary>A locked print page allows no new entries.</summary>
        public virtual void ConfigureForPrintPage(bool lockedPage)
        {
            Enabled = !lockedPage;
        }

        /// <summary>Copies corrections to another drawing; the base panel holds none.</summary>
        public virtual List<Correction> CopyCorrectionNodes(IList<Correction> corrections, int copyDrawID, bool createUndo = true)
        {
            return new List<Correction>();
        }
    }

    /// <summary>Audit panel that also lists the design's corrections.</summary>
    public class BaseCorrectionsPanel : BaseAuditPanel
    {
        /// <summary>The correction selected last; -1 when none.</summary>
        public int lastSelectedCorrectionID = -1;

        /// <summary>Snapshots around a correction edit; CreateUndoItem files them as one undo step.</summary>
        protected UndoRedo undoRedo;

        public BaseCorrectionsPanel() { }

        public BaseCorrectionsPanel(BaseDesigner myDesigner) : base(myDesigner)
        {
            undoRedo = new UndoRedo(myDesigner);
        }

        /// <summary>Commits the edit between undoRedo's snapshots, on designerID's drawing when given.</summary>
        protected void CreateUndoItem(string message = null, int designerID = -1)
        {
            if (designer?.UndoRedo != null && undoRedo != null)
            {
                designer.UndoRedo.CommitUndoPoint(string.IsNullOrEmpty(message) ? "Correction Changes" : message, undoRedo, designerID);
                undoRedo = new UndoRedo(designer);
            }
        }

        public virtual void RefreshCorrections() { }

        public virtual void RefreshAudit() { }

        public virtual void SelectCorrection(int id)
        {
            lastSelectedCorrectionID = id;
        }

        public virtual Node GetCorrectionNode(Correction cor)
        {
            return null;
        }
    }

    /// <summary>
    /// Side panel of the user's favourite products. Derived panels show the groups of the
    /// favourites manager and place a product when it is picked.
    /// </summary>
    public class BaseFavoritesPanel : UserControl
    {
        protected BaseDesigner designer;
        protected FavoritesManager favManager;

        public BaseFavoritesPanel()
        {
            favManager = IXRARIX.Project.Project.Instance?.FavManager;
        }

        public BaseFavoritesPanel(BaseDesigner myDesigner) : this()
        {
            designer = myDesigner;
        }

        public virtual void ApplyUserSettings(ApplicationSettings settings)
        {
            if (settings != null) BackColor = settings.PanelBackground;
        }

        public virtual void EnableFavorites(bool enabled)
        {
            Enabled = enabled;
        }

        /// <summary>Rebuilds the panel from the favourites manager.</summary>
        public virtual void RefreshFavorites() { }

        public virtual void UpdateTools()
        {
            RefreshFavorites();
        }

        public virtual void RemoveToolByLabel(string lbl) { }

        /// <summary>A number key pressed over the drawing picks the favourite with that hot key.</summary>
        public virtual void HotKeyEntered(int hotkey) { }
    }
}
