using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.PrintPageDesigner.PageItems;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.PrintPageDesigner.SidePanels
{
    public class PrintPropertiesPanel : BasePropertiesPanel
    {
        private PrintDesigner printDesigner;

        private HashSet<int> lastItems;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PrintPropertiesPanel()
        {
            InitializeComponent();
        }

        public PrintPropertiesPanel(PrintDesigner myDesigner) : base(myDesigner)
        {
            InitializeComponent();
            printDesigner = myDesigner;
            NoPropsText = "Select page items to modify properties";
        }

        #region Public Methods

        /// <summary>
        /// Sets the properties panel to the given page items
        /// </summary>
        /// <param name="selectedPageItems">The selected page items</param>
        public void SetPageItemProperties(BasePageItem[] selectedPageItems)
        {
            isSettingProperties = true;
            bool timerWasEnabled = clearLastSelectedCtrlTimer.Enabled;
            clearLastSelectedCtrlTimer.Enabled = false;
            ReadOnly = printDesigner.Locked;

            if (selectedPageItems == null || selectedPageItems.Length == 0)
            {
                lastItems = null;
                lastEnts = null;
            }

            //sotarting here allows things such as riser connections to remain. 
            //done so rto prevent the full refresh of proppanel when only a connection etc has changed in the propPanel
            if (lastItems != null && selectedPageItems != null)
            {
                if (lastItems.SetEquals(selectedPageItems.Select(x => x.ID)))
                {
                    clearLastSelectedCtrlTimer.Enabled = timerWasEnabled;
                    isSettingProperties = false;
                    return;
                }
            }

            //Set private fields and associated web forms objects
            isUpdating = true;
            HasDefaultProps = false;
            SelectedObjects = selectedPageItems;
            ClearProperties();


            //Add each unique property to the properties panel
            if (selectedPageItems != null)
            {
                lastItems = new HashSet<int>();
                foreach (BasePageItem item in selectedPageItems)
                {
                    if (lastItems == null)
                    {
                        lastItems = new HashSet<int>();
                    }

                    lastItems.Add(item.ID);

                    AddObjectProperties(item);
                    HasDefaultProps = true;
                }
            }
            //group properties and create grouped panels
            RenderGroupPanels();
            bool singleNote = false;

            if (selectedPageItems != null && selectedPageItems.Count() == 1 && selectedPageItems[0] is NotePageItem)
            {
                singleNote = true;
            }

            printDesigner.EnableNoteSaveUI(singleNote);
            //Select the last focused control
            DealWithLastFocusedControl();

            isSettingProperties = false;
        }

        /// <summary>
        /// Sets the properties panel to the given entities
        /// </summary>
        /// <param name="selectedEnts">The entities to set</param>
        public override void SetEntityProperties(Entity[] selectedEnts)
        {
            isSettingProperties = true;
            clearLastSelectedCtrlTimer.Enabled = false;
            ReadOnly = printDesigner.Locked;

            if (selectedEnts == null || selectedEnts.Length == 0)
            {
                lastEnts = null;
            }

            base.SetEntityProperties(selectedEnts);


            MixedEntityTypes = false;
            AllFieldsHaveMultipleValues = false;
            //if the new ents are the same as the last ents, then we are simply adjusting the selection, and do not need to update properties, so just return
            if (lastEnts != null && selectedEnts.Length != 0 && selectedEnts.Length == lastEnts.Length)
            {
                bool allSame = true;
                foreach (Entity ent in selectedEnts)
                {
                    if (lastEnts.Where(x => x.ID == ent.ID).FirstOrDefault() == null)
                    {
                        allSame = false;
                        break;
                    }
                }

                if (allSame)
                {
                    return;
                }
            }
            lastEnts = selectedEnts;

            //Set private fields and associated web forms objects
            isUpdating = true;
            HasDefaultProps = false;
            SelectedEntities = selectedEnts;
            ClearProperties();

            //Add each unique property to the properties panel
            if (SelectedEntities != null && SelectedEntities.Count() > 0)
            {
                foreach (Entity ent in SelectedEntities)
                {
                    AddObjectProperties(ent);

                    //if all field have multiple values then we can stop looking
                    if (AllFieldsHaveMultipleValues)
                    {
                        break;
                    }
                }

                HasDefaultProps = true;
            }

            //group properties and create grouped panels
            RenderGroupPanels();

            //Select the last focused control
            DealWithLastFocusedControl();

            isSettingProperties = false;
        }

        #endregion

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
            this.panelBorder.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblNoProperties
            // 
            this.lblNoProperties.Size = new System.Drawing.Size(237, 107);
            // 
            // propPanel
            // 
            this.propPanel.Location = new System.Drawing.Point(21, 101);
            // 
            // propPanel.Style
            // 
            this.propPanel.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.propPanel.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.Border;
            this.propPanel.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.propPanel.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemSeparator;
            this.propPanel.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.HeaderDesktopDockFloating;
            this.propPanel.Style.GradientAngle = 90;
            // 
            // panelBorder.Style
            // 
            this.panelBorder.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelBorder.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.Border;
            this.panelBorder.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelBorder.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemSeparator;
            this.panelBorder.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.HeaderDesktopDockFloating;
            this.panelBorder.Style.GradientAngle = 90;
            this.panelBorder.Controls.SetChildIndex(this.propPanel, 0);
            // 
            // PrintPropertiesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 23F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PrintPropertiesPanel";
            this.Size = new System.Drawing.Size(237, 536);
            this.Controls.SetChildIndex(this.lblNoProperties, 0);
            this.Controls.SetChildIndex(this.panelBorder, 0);
            this.panelBorder.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
