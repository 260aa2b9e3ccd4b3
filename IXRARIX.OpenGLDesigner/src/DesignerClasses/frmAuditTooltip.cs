/*
 * Shows the audit messages for one entity in a borderless popup and lets the user act on them.
 * SetAuditMessages builds the item panel: one checkable button per message, errors first, each
 * followed by its message-only notes and a "Quick Fixes" block whose entries CreateQuickFixItem
 * builds per fix type; ResizeForm then sizes the window and buttons around that content. Every
 * quick fix control carries an AuditQuickFix in its Tag, and any input control a fix needs is
 * stored in the fix's OptionalArgs so the matching Apply method can read it when
 * QuickFixButton_Click fires. A fix that succeeds removes or trims its audit message, refills the
 * audit panel, rebuilds or closes the popup and refreshes the affected entities. The Hide and
 * Disable buttons act on whichever message button is checked.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Audits;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using static IXRARIX.BaseDesigner.Project.AsyncManager;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.BaseDesigner.SidePanels;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.OpenGLDesigner.SidePanels;
using IXRARIX.ProductSelection;
using AuditMetaData = IXRARIX.SharedData.Data.AuditMetaData;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.DesignerClasses
{
    /// <summary>
    /// Popup form for the audits of the entity given by EntityID; the caller builds it, then calls
    /// SetAuditMessages and SetLocation.
    /// </summary>
    public class frmAuditTooltip : Form
    {
        /// <summary>
        /// Hides the checked message only; sized and placed under the item panel by ResizeForm.
        /// </summary>
        private DevComponents.DotNetBar.ButtonX btnHide;
        /// <summary>
        /// 16-pixel icons loaded once by LoadIcons and reused by every message button that
        /// SetAuditMessages creates.
        /// </summary>
        private System.Drawing.Image warningImg;
        private System.Drawing.Image errorImg;
        /// <summary>
        /// Enabled only when the checked message's audit metadata allows it to be ignored; see
        /// SetDisableRuleStatus.
        /// </summary>
        private DevComponents.DotNetBar.ButtonX btnDisableRule;
        /// <summary>
        /// Designer that owns entities, commands, undo and the audit panel; quick fixes run against
        /// it.
        /// </summary>
        private BaseDesigner.BaseDesigner activeDesigner;
        /// <summary>
        /// Viewport used only to highlight the entities of a hovered quick fix and to redraw.
        /// </summary>
        private OpenGLDesigner OGLDesigner;

        /// <summary>
        /// Entities of the quick fix under the mouse, set on MouseEnter.
        /// </summary>
        private List<Entity> affectedEntities;
        /// <summary>
        /// The list passed to SetAuditMessages, kept by reference, so removing a fixed message here
        /// also changes the caller's list.
        /// </summary>
        private List<AuditMessage> auditMessages;
        /// <summary>
        /// Vertical panel that holds every message, note and quick fix item; cleared and refilled
        /// on each SetAuditMessages call.
        /// </summary>
        private DevComponents.DotNetBar.ItemPanel itemPanel1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// InitializeComponent must run first because ApplyUserSettings themes the controls it
        /// creates; the icons must be loaded before SetAuditMessages builds any message button.
        /// </summary>
        public frmAuditTooltip(BaseDesigner.BaseDesigner designer, int entID, OpenGLDesigner openGLDesigner)
        {
            this.InitializeComponent();
            this.ApplyUserSettings(Project.Project.Instance.settings);
            this.LoadIcons();
            this.activeDesigner = designer;
            this.OGLDesigner = openGLDesigner;
            this.EntityID = entID;
        }

        /// <summary>
        /// Entity the popup was opened for; tooltip-entity fixes, material fixes and SOO fixes look
        /// it up in the designer's entity manager.
        /// </summary>
        public int EntityID { get; }

        /// <summary>
        /// True while a button or combo box drop-down in the popup is open; kept current by
        /// Item_ExpandChange.
        /// </summary>
        public bool ItemExpanded { get; internal set; }

        /// <summary>
        /// GDI call that ResizeForm uses to give the borderless form rounded corners.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn
        (
            int nLeftRect, // x-coordinate of upper-left corner
            int nTopRect, // y-coordinate of upper-left corner
            int nRightRect, // x-coordinate of lower-right corner
            int nBottomRect, // y-coordinate of lower-right corner
            int nWidthEllipse, // width of ellipse
            int nHeightEllipse // height of ellipse
        );

        /// <summary>
        /// Applies the shared theme first, then overrides the form and panel colours. The item
        /// spacing of 5 is the same gap ResizeForm adds per item when it sums the heights.
        /// </summary>
        private void ApplyUserSettings(ApplicationSettings settings)
        {
            settings.ThemeAllControls(this);

            this.BackColor = settings.BackGroundColor;
            this.itemPanel1.BackColor = settings.PanelBackground;
            this.ForeColor = settings.FontColor;
            this.itemPanel1.BackgroundStyle.Border = eStyleBorderType.None;
            this.itemPanel1.BackgroundStyle.BorderColor = settings.BackGroundColor;
            this.itemPanel1.ItemSpacing = 5;
        }


        /// <summary>
        /// Sizes the form to its content. The width starts at 300 and the panel at 294; the height
        /// starts at 8 and adds each item's height plus 5. For items of 40 and 23 pixels the panel
        /// is 8+45+28 = 81 high, the buttons sit at y = 92 and are 144 wide (300/2-6), the right
        /// one at x = 151, and the form is 81+37 = 118 high. An item wider than the panel widens
        /// the form to that width plus 6.
        /// </summary>
        private void ResizeForm()
        {
            Width = 300;
            itemPanel1.Width = Width - 6;
            int totalItemHeight = 8;
            // Layout runs before the loop so each item's RecalcSize works on the panel's current
            // arrangement.
            this.itemPanel1.RecalcLayout();
            this.itemPanel1.PerformLayout();
            // Turned off here so wide items keep their own width and can drive the form width
            // below.
            this.itemPanel1.FitButtonsToContainerWidth = false;

            foreach (BaseItem item in this.itemPanel1.Items)
            {
                // StandardButtonItem and StandardLabelItem override RecalcSize, so each is at
                // least 23 pixels high when summed.
                item.RecalcSize();
                totalItemHeight = totalItemHeight + item.Size.Height + 5;

                if (item.Size.Width > itemPanel1.Width)
                {
                    Width = item.Size.Width + 6;
                    // Unlike the initial width, the panel here takes the full form width with no
                    // 6-pixel margin.
                    itemPanel1.Width = Width;
                }
            }

            itemPanel1.Height = totalItemHeight;
            itemPanel1.Location = new Point(3, 4);

            btnDisableRule.Width = Width / 2 - 6;
            btnHide.Width = Width / 2 - 6;
            btnHide.Location = new Point(4, itemPanel1.Height + 11);
            btnDisableRule.Location = new Point(Width / 2 + 1, itemPanel1.Height + 11);

            Height = itemPanel1.Height + 37;
            // A new region is built on every resize, so the rounded outline follows the current
            // Width and Height.
            Region = Region.FromHrgn(CreateRoundRectRgn(0, 0, Width, Height, 10, 10));
        }

        /// <summary>
        /// A point of (0,0) means no position was given, so the form centres on its parent instead
        /// of going to the screen origin.
        /// </summary>
        public void SetLocation(Point point)
        {
            if (point.X == 0 && point.Y == 0)
            {
                this.CenterToParent();
            }
            else
            {
                this.Location = point;
            }
        }

        private void LoadIcons()
        {
            this.warningImg = RibbonXMLReader.IconHelper("AuditWarning", 16);
            this.errorImg = RibbonXMLReader.IconHelper("AuditError", 16);
        }

        /// <summary>
        /// Rebuilds the whole panel from the given messages. Sorting by Type descending puts the
        /// higher MessageType values first. The list must hold at least one message, since the
        /// first panel item is selected afterwards.
        /// </summary>
        public void SetAuditMessages(List<AuditMessage> auditMsgs)
        {
            this.auditMessages = auditMsgs;
            this.itemPanel1.Items.Clear();

            foreach (AuditMessage msg in auditMsgs.OrderByDescending(x => x.Type))
            {
                ButtonItem result = new ButtonItem();

                result.ForeColor = ForeColor;
                result.ButtonStyle = eButtonStyle.ImageAndText;
                result.ImagePosition = eImagePosition.Left;
                // Title and description share one button, split across two lines.
                result.Text = msg.Title + Environment.NewLine + msg.Description;
                // GetSelectedMessage finds the checked message through this Tag.
                result.Tag = msg;
                result.Image = msg.Type == AuditMessage.MessageType.Error ? errorImg : warningImg;
                // All message buttons check on click and share the "audit" option group, so the
                // checked one marks the message Hide and Disable act on.
                result.AutoCheckOnClick = true;
                result.OptionGroup = "audit";
                // Clicking a message only updates the Disable button; it does not rebuild the
                // panel.
                result.Click += auditButton_Click;

                this.itemPanel1.Items.Add(result);
                // Message-only fixes appear as indented text lines; CreateQuickFixItem returns
                // null for them, so they never become buttons.
                foreach (AuditQuickFix fix in msg.AuditQuickFixes.Where(x => x.Type == AuditQuickFix.FixType.MessageOnly))
                {
                    StandardLabelItem messageLabel = new StandardLabelItem()
                    {
                        Text = "    " + fix.Message,
                        TextAlignment = StringAlignment.Near,
                    };
                    this.itemPanel1.Items.Add(messageLabel);
                }
                // The Quick Fixes header and its vertical list appear only when at least one fix
                // does something beyond showing a message.
                if (msg.AuditQuickFixes.Where(x => x.Type != AuditQuickFix.FixType.MessageOnly).Count() > 0)
                {
                    ItemContainer contHeader = CreateItemContainer(eOrientation.Horizontal);
                    ItemContainer contFixes = CreateItemContainer(eOrientation.Vertical);

                    this.itemPanel1.Items.Add(contHeader);
                    StandardLabelItem headerLabel = new StandardLabelItem()
                    {
                        Text = "    Quick Fixes:",
                        TextAlignment = StringAlignment.Near,
                    };
                    contHeader.SubItems.Add(headerLabel);
                    contHeader.SubItems.Add(contFixes);

                    // All fixes are passed in, including message-only ones; those and any builder
                    // that finds nothing to offer return null and are skipped.
                    foreach (AuditQuickFix fix in msg.AuditQuickFixes)
                    {
                        BaseItem item = CreateQuickFixItem(fix);
                        if (item != null)
                        {
                            contFixes.SubItems.Add(item);
                        }
                    }
                }
            }

            // Selecting the first item and reading the checked message keeps the Disable button in
            // step with the rebuilt list; ResizeForm runs last so it measures the final set of
            // items.
            this.itemPanel1.SelectedItem = this.itemPanel1.Items[0];
            this.SetDisableRuleStatus(this.GetSelectedMessage());
            this.ResizeForm();
        }

        /// <summary>
        /// Chooses a builder by fix type. Network, MountingHeight, Materials and SOO get dedicated
        /// controls; every other type, such as Command or ChangeProduct, gets a plain button from
        /// CreateDefaultItem.
        /// </summary>
        private BaseItem CreateQuickFixItem(AuditQuickFix fix)
        {
            switch (fix.Type)
            {
                case AuditQuickFix.FixType.Network:
                    return CreateNetworkItem(fix);
                case AuditQuickFix.FixType.MountingHeight:
                    return this.CreateMountingHeightItem(fix);
                case AuditQuickFix.FixType.Materials:
                    return this.CreateMaterialItem(fix);
                case AuditQuickFix.FixType.MessageOnly:
                    return null;
                case AuditQuickFix.FixType.SOO:
                    return CreateSOOItem(fix);
                default:
                    return CreateDefaultItem(fix);
            }
        }

        /// <summary>
        /// Containers used for rows and columns of fix controls; horizontal ones are kept to a
        /// single line so a row's label, input and Apply button stay side by side.
        /// </summary>
        private ItemContainer CreateItemContainer(eOrientation orientation)
        {
            ItemContainer container = new ItemContainer()
            {
                LayoutOrientation = orientation,
                ItemSpacing = 5,
            };
            if (orientation == eOrientation.Horizontal)
            {
                container.MultiLine = false;
            }
            return container;
        }

        /// <summary>
        /// Every quick fix button comes from here, so each one highlights its fix's entities on
        /// hover, runs QuickFixButton_Click on click and reports drop-down state through
        /// Item_ExpandChange. The Tag must be an AuditQuickFix because the hover handler casts it.
        /// </summary>
        private ButtonItem CreateButtonItem(string text, object tag)
        {
            StandardButtonItem result = new StandardButtonItem();
            result.ForeColor = ForeColor;
            result.ButtonStyle = eButtonStyle.Default;
            result.ImagePaddingHorizontal = 5;
            result.ImagePosition = eImagePosition.Left;

            result.Text = text;
            result.Tag = tag;
            result.AutoCheckOnClick = true;
            result.OptionGroup = "audit";
            result.ColorTable = eButtonColor.Flat;
            result.MouseEnter += QuickFixButton_MouseEnter;
            result.MouseLeave += QuickFixButton_MouseLeave;
            result.Click += QuickFixButton_Click;
            result.ExpandChange += Item_ExpandChange;

            return result;
        }

        /// <summary>
        /// Builds a plain fix button with an optional "Apply to all" drop-down entry.
        /// </summary>
        private BaseItem CreateDefaultItem(AuditQuickFix fix)
        {
            // Tooltip-entity fixes act on the entity the popup was opened for; the drop-down entry
            // covers every entity of the parent message, but only when there is more than one and
            // the fix allows applying to all.
            if (fix.UseTooltipEnt)
            {
                AuditQuickFix newFixSelectedEnt = fix.CopyWithNewEnts(new List<Entity>() { this.activeDesigner.EntManager.GetEntity(this.EntityID) });
                ButtonItem singleApplyItem = CreateButtonItem(newFixSelectedEnt.Message, newFixSelectedEnt);
                if (fix.ParentAuditMsg.Entities.Count > 1 && fix.CanApplyAll)
                {
                    singleApplyItem.SubItems.Add(CreateButtonItem("Apply to all", fix.CopyWithNewEnts(fix.ParentAuditMsg.Entities)));
                }
                return singleApplyItem;
            }
            else
            {
                // Other fixes keep their own entities. For "Apply to all", every audit fix with
                // the same text is gathered and their entities are merged; with three matching
                // fixes found, the entry covers the entities of all three.
                ButtonItem result = CreateButtonItem(fix.Message, fix);

                if (fix.CanApplyAll)
                {
                    List<AuditQuickFix> foundFixes = GetAllSimilarFixes(fix);
                    List<Entity> allAuditEnts = new List<Entity>();
                    foreach (AuditQuickFix altMessage in foundFixes)
                    {
                        allAuditEnts.AddRange(altMessage.Entities);
                    }

                    if (foundFixes.Count() > 1)
                    {
                        AuditQuickFix allApplyFix = fix.CopyWithNewEnts(allAuditEnts);
                        ButtonItem allApplyItem = CreateButtonItem("Apply to all", allApplyFix);
                        // The list of matching fixes rides along in CommandParameter so the click
                        // handler removes each of their parent messages, not only this fix's
                        // message.
                        allApplyItem.CommandParameter = foundFixes;

                        result.SubItems.Add(allApplyItem);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Builds a wall material and free space loss editor, but only when the popup's entity is a
        /// Room; for any other entity no control is shown.
        /// </summary>
        private BaseItem CreateMaterialItem(AuditQuickFix fix)
        {
            if (this.activeDesigner.EntManager.GetEntity(this.EntityID) is Room room)
            {
                ItemContainer container = CreateItemContainer(eOrientation.Vertical);
                // The container is stored on the fix before the Apply copies below are made from
                // it; ApplyMaterialFix later searches this container for its inputs by the item
                // names "Material", "FreeSpaceLoss" and "Thickness".
                fix.OptionalArgs = container;

                ItemContainer roomTypeRow = CreateItemContainer(eOrientation.Horizontal);
                container.SubItems.Add(roomTypeRow);

                ItemContainer freeSpaceLossRow = CreateItemContainer(eOrientation.Horizontal);
                container.SubItems.Add(freeSpaceLossRow);

                StandardLabelItem thicknessLabel = new StandardLabelItem() { Text = "Wall Material", Width = 90 };
                roomTypeRow.SubItems.Add(thicknessLabel);

                // Filled from every material in the project's RF properties; ApplyMaterialFix
                // casts the selection to RFMaterial.
                ComboBoxItem materialBox = new ComboBoxItem() { Name = "Material", ComboWidth = 150 };
                materialBox.Items.AddRange(Project.Project.Instance.RFProperties.GetAllMaterials());
                materialBox.ExpandChange += this.Item_ExpandChange;
                roomTypeRow.SubItems.Add(materialBox);

                // Starts at "0"; TextBox_LostFocus keeps it a non-negative number. The tooltip
                // unit follows the project's imperial setting.
                TextBoxItem thicknessBox = new TextBoxItem() { Text = "0", Name = "Thickness", TextBoxWidth = 55, TextBoxHeight = 23, Tooltip = "Wall Thickness in " + (Project.Project.Instance.Units.IsImperial ? "inches" : "centimeters") };
                thicknessBox.LostFocus += this.TextBox_LostFocus;
                roomTypeRow.SubItems.Add(thicknessBox);

                StandardLabelItem fslLabel = new StandardLabelItem() { Text = "Free Space Loss", Width = 90 };
                freeSpaceLossRow.SubItems.Add(fslLabel);

                // Each entry wraps one named loss factor so the combo shows the name while the
                // number stays available to ApplyMaterialFix.
                ComboBoxItem fslBox = new ComboBoxItem() { Name = "FreeSpaceLoss", ComboWidth = 150, DropDownWidth = 200 };
                foreach (KeyValuePair<string, double> fsl in Project.Project.Instance.RFProperties.GetAllFreeSpaceLossFactors())
                {
                    fslBox.Items.Add(new FreeSpaceLossItem(fsl.Key, fsl.Value));
                }
                fslBox.ExpandChange += this.Item_ExpandChange;
                freeSpaceLossRow.SubItems.Add(fslBox);

                // The Apply button targets only this room; the drop-down entry below targets every
                // room of the parent message when there is more than one.
                ButtonItem applyButton = CreateButtonItem("Apply", fix.CopyWithNewEnts(new List<Entity>() { room }));
                applyButton.FixedSize = new System.Drawing.Size(55, 25);
                freeSpaceLossRow.SubItems.Add(applyButton);
                if (fix.ParentAuditMsg.Entities.Count() > 1)
                {
                    applyButton.SubItems.Add(CreateButtonItem("Apply to all rooms", fix.CopyWithNewEnts(fix.ParentAuditMsg.Entities)));
                }

                return container;
            }
            return null;
        }

        /// <summary>
        /// Builds the mounting height editor for a fix whose first entity is a ProductInsert; any
        /// other first entity yields no control.
        /// </summary>
        private BaseItem CreateMountingHeightItem(AuditQuickFix fix)
        {
            Entity ent = fix.Entities.FirstOrDefault();
            if (ent is ProductInsert insert)
            {
                ItemContainer heightContainer = CreateItemContainer(eOrientation.Vertical);

                // For this fix type OptionalArgs holds the recommended height as a string; it is
                // shown in the label and also stored as the text box Name so
                // ApplyMountingHeightFix can compare the new height with it.
                string product = (string)fix.OptionalArgs;
                StandardLabelItem recLabel = new StandardLabelItem() { Text = string.Format("Recommended height: {0}{1}", product, Project.Project.Instance.Units.UnitSymbol(true)) };
                heightContainer.SubItems.Add(recLabel);

                ItemContainer s = CreateItemContainer(eOrientation.Horizontal);
                StandardLabelItem setHeight = new StandardLabelItem() { Text = "Set Height", Tooltip = string.Format("Height in {0}", Project.Project.Instance.Units.UnitSymbol(true)) };
                s.SubItems.Add(setHeight);

                // The Tag keeps the insert's current Z so HeightBox_LostFocus can restore it when
                // the typed text is not a number.
                TextBoxItem heightBox = new TextBoxItem() { Tag = insert.Basepoint.Z, Text = insert.Basepoint.Z.ToString(), Name = product };
                heightBox.LostFocus += this.HeightBox_LostFocus;
                s.SubItems.Add(heightBox);

                // Two copies of the fix share its entities: the Apply copy carries the text box,
                // the reset copy carries null, and ApplyMountingHeightFix uses that difference to
                // decide between setting a height and resetting to default.
                AuditQuickFix setHeightFix = fix.CopyWithNewEnts(fix.Entities);
                setHeightFix.OptionalArgs = heightBox;
                ButtonItem applyHeight = CreateButtonItem("Apply", setHeightFix);
                s.SubItems.Add(applyHeight);

                AuditQuickFix resedHeightFix = fix.CopyWithNewEnts(fix.Entities);
                resedHeightFix.OptionalArgs = null;
                ButtonItem resetHeightBtn = CreateButtonItem("Reset to default height", resedHeightFix);

                heightContainer.SubItems.Add(resetHeightBtn);
                heightContainer.SubItems.Add(s);

                // Every height audit with the same fix text is gathered, and the ProductInserts of
                // all of them are collected for the bulk actions below.
                List<AuditQuickFix> foundFixes = GetAllSimilarFixes(fix);
                List<ProductInsert> allAuditEnts = new List<ProductInsert>();
                foreach (AuditQuickFix altMessage in foundFixes)
                {
                    allAuditEnts.AddRange(altMessage.Entities.OfType<ProductInsert>());
                }

                List<Entity> allEnts = new List<Entity>();
                allEnts.AddRange(allAuditEnts);

                Product p = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                List<Entity> allAuditEntsMatchingProduct = new List<Entity>();
                // Narrows the bulk set to inserts of the same product as this insert.
                allAuditEntsMatchingProduct.AddRange(allAuditEnts.Where(x => x.ProductID == insert.ProductID));

                List<AuditQuickFix> productSpecificShortcuts = new List<AuditQuickFix>();
                // Keeps the matching fixes that touch at least one insert of this product; their
                // parent messages are the ones the bulk buttons clear.
                foreach (AuditQuickFix tShortcutFix in foundFixes)
                {
                    if (tShortcutFix.Entities.Any(x => allAuditEntsMatchingProduct.Contains(x)))
                    {
                        productSpecificShortcuts.Add(tShortcutFix);
                    }
                }

                // Product-wide Apply and Reset entries appear only when more than one matching fix
                // concerns this product. With five matching fixes of which three concern this
                // product, both product entries appear, and because 5 > 3 a "Reset all devices"
                // entry covering all five is added too.
                if (productSpecificShortcuts.Count() > 1)
                {
                    AuditQuickFix applyAllFix = setHeightFix.CopyWithNewEnts(allAuditEntsMatchingProduct);
                    ButtonItem applyAllButton = CreateButtonItem(string.Format("Apply to all {0}", p.Catalog), applyAllFix);
                    applyAllButton.CommandParameter = productSpecificShortcuts;
                    applyHeight.SubItems.Add(applyAllButton);

                    AuditQuickFix applyAllDefaultFix = resedHeightFix.CopyWithNewEnts(allAuditEntsMatchingProduct);
                    ButtonItem applyAllDefaultButton = CreateButtonItem(string.Format("Reset all {0} default height", p.Catalog), applyAllDefaultFix);
                    applyAllDefaultButton.CommandParameter = productSpecificShortcuts;
                    resetHeightBtn.SubItems.Add(applyAllDefaultButton);
                }
                if (foundFixes.Count() > productSpecificShortcuts.Count())
                {
                    // This entry has no CommandParameter, so on success the click handler removes
                    // only this fix's own parent message.
                    AuditQuickFix applyAllDefaultFix = resedHeightFix.CopyWithNewEnts(allEnts);
                    ButtonItem applyAllDefaultButton = CreateButtonItem(string.Format("Reset all devices default height", p.Catalog), applyAllDefaultFix);
                    resetHeightBtn.SubItems.Add(applyAllDefaultButton);
                }

                return heightContainer;
            }
            return null;
        }

        /// <summary>
        /// Offers the inserts that can take several children, across every layout or symbol group,
        /// as targets for the "ConnectBridge" command.
        /// </summary>
        private BaseItem CreateNetworkItem(AuditQuickFix fix)
        {
            int instanceCount = 0;
            Dictionary<BaseDesignerData, List<ProductInsert>> instances = new Dictionary<BaseDesignerData, List<ProductInsert>>();

            foreach (BaseDesignerData designerData in Project.Project.Instance.GetLayoutOrSymbolGroupInsertDesignerData())
            {
                // Each designer data maps to its own insert list; the total count decides both
                // whether anything is shown and which list style is used.
                instances[designerData] = designerData.EntMgr.GetInsertsThatCanHaveMultipleChildren();
                instanceCount += instances[designerData].Count();
            }

            // With no such inserts anywhere there is nothing to connect to, so no control is
            // shown.
            if (instanceCount == 0)
            {
                return null;
            }

            ButtonItem bridges = new ButtonItem()
            {
                Name = "Network",
                Text = fix.Message,
                AutoExpandOnClick = true,
                SplitButton = false,
                ColorTable = eButtonColor.Flat,
            };
            bridges.ExpandChange += Item_ExpandChange;

            // Uses per-layout submenus when there are more than two layouts, or more than one
            // layout with over ten inserts. Two layouts with 12 inserts give the long form; two
            // layouts with 8 inserts, or any single layout, give the flat short form.
            if (instances.Keys.Count > 2
            || (instances.Keys.Count > 1 && instanceCount > 10))
            {
                this.LongBridgeListDropDown(instances, this.activeDesigner, bridges, fix);
            }
            else
            {
                this.ShortBridgeListDropDown(instances, this.activeDesigner, bridges, fix);
            }

            // The button is offered only if a list builder added at least one target.
            if (bridges.SubItems.Count > 0)
            {
                return bridges;
            }
            return null;
        }

        private BaseItem CreateSOOItem(AuditQuickFix fix)
        {
            if (Project.Project.Instance.SOO2Manager.configurationCount == 0)
            {
                return null;
            }

            if (this.activeDesigner.EntManager.GetEntity(this.EntityID) is Room room)
            {
                ItemContainer container = CreateItemContainer(eOrientation.Horizontal);

                StandardLabelItem soo = new StandardLabelItem() { Text = "SOO", Width = 30 };
                container.SubItems.Add(soo);

                ComboBoxItem sooBox = new ComboBoxItem() { Name = "SOO", ComboWidth = 210, DropDownWidth = 200 };
                sooBox.Items.AddRange(Project.Project.Instance.SOO2Manager.GetAllConfigurations().ToArray());
                sooBox.ExpandChange += this.Item_ExpandChange;

                fix.OptionalArgs = sooBox;

                container.SubItems.Add(sooBox);

                ButtonItem applyButton = CreateButtonItem("Apply", fix.CopyWithNewEnts(new List<Entity>() { room }));
                applyButton.FixedSize = new System.Drawing.Size(55, 25);
                if (fix.ParentAuditMsg.Entities.Count() > 1)
                {
                    ButtonItem applyAllBtn = CreateButtonItem("Apply to all unassigned rooms", fix.CopyWithNewEnts(fix.ParentAuditMsg.Entities));
                    applyButton.SubItems.Add(applyAllBtn);
                }
                container.SubItems.Add(applyButton);
                return container;
            }
            return null;
        }


        /// <summary>
        /// Builds one "On &lt;layout&gt;" submenu per layout, listing inserts in sorted product
        /// order. Free ports are the CAT5 child limit minus the children already on the insert's
        /// connection node, so inserts without a node keep zero free ports and are left out.
        /// </summary>
        private void LongBridgeListDropDown(Dictionary<BaseDesignerData, List<ProductInsert>> instances, BaseDesigner.BaseDesigner designer, ButtonItem bridges, AuditQuickFix fix)
        {

            List<Product> products = Project.Project.Instance.ProductSchedule.GetProductsSupportMultipleChildren();

            if (products != null)
            {
                products.Sort();

                foreach (BaseDesignerData dd in instances.Keys)
                {
                    ButtonItem layoutItem = new ButtonItem();
                    layoutItem.Text = "On " + dd.Name;

                    foreach (Product prod in products)
                    {
                        // Only inserts of the current product are taken, sorted before they are
                        // listed.
                        List<ProductInsert> prodInstances = instances[dd].Where(x => x.ProductID == prod.ID).ToList();
                        if (prodInstances != null)
                        {
                            prodInstances.Sort();
                            foreach (ProductInsert inst in prodInstances)
                            {
                                ConnectivityProperties conn = prod.GetProperty<ConnectivityProperties>();
                                if (conn != null)
                                {
                                    ButtonItem prodItem = new ButtonItem();

                                    ConnectionNode node = Project.Project.Instance.Connections.FindProductConnection(inst.ID, dd.ID);
                                    int freePorts = 0;
                                    if (node != null)
                                    {
                                        freePorts = conn.GetMaxChildrenForWire(WireConnectionRule.ConnectionWire.CAT5) - node.Children.Count;
                                    }

                                    if (freePorts > 0)
                                    {
                                        if (node != null)
                                        {
                                            // Product label or catalog is chosen by the schedule's
                                            // RemoveTextFromSymbols setting, with line breaks
                                            // removed so the entry stays on one line before the
                                            // device count is added.
                                            prodItem.Text = string.Format("{0} {1} - {2} Ports Free", (Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols ? prod.Label : prod.Catalog).RemoveLineBreaks(), inst.Name, freePorts);

                                            // Non-gateway products need one port upstream; the
                                            // tooltip says whether it is already used or only
                                            // reserved.
                                            if (!prod.IsGateway())
                                            {
                                                if (node.Parent != null)
                                                {
                                                    prodItem.Tooltip = string.Format("1 Port used for upstream");
                                                }
                                                else
                                                {
                                                    prodItem.Tooltip = string.Format("1 Port reserved for upstream");
                                                }
                                            }

                                            int deviceCount = Connection.GetGatewayDeviceCount(inst.ID, dd.ID);

                                            prodItem.Text += string.Format("\r\n({0} devices)", deviceCount);
                                        }
                                        else
                                        {
                                            prodItem.Text = string.Format("{0} {1} - {2} Ports Free", prod.Label, inst.Name, conn.GetMaxChildrenForWire(WireConnectionRule.ConnectionWire.CAT5));

                                            if (!prod.IsGateway())
                                            {
                                                prodItem.Tooltip = string.Format("1 Port reserved for upstream");
                                            }
                                        }

                                        prodItem.Tag = fix;
                                        // Packs layout ID, insert ID and product ID into a
                                        // comma-separated string; QuickFixButton_Click passes it
                                        // to the ConnectBridge command as its optional parameter.
                                        prodItem.CommandParameter = string.Format("{0},{1},{2}", dd.ID, inst.ID, inst.ProductID);
                                        prodItem.Image = Project.Project.Instance.ProductSchedule.GetThumbnail(prod.ID);
                                        prodItem.Click += QuickFixButton_Click;

                                        layoutItem.SubItems.Add(prodItem);
                                    }
                                }
                            }
                        }
                    }

                    if (layoutItem.SubItems.Count > 0)
                    {
                        bridges.SubItems.Add(layoutItem);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a flat list of connectable inserts across all layouts, each entry showing its
        /// free port counts and, when it has a connection node, its device count.
        /// </summary>
        private void ShortBridgeListDropDown(Dictionary<BaseDesignerData, List<ProductInsert>> instances, BaseDesigner.BaseDesigner designer, ButtonItem bridges, AuditQuickFix fix)
        {

            List<Product> products = Project.Project.Instance.ProductSchedule.GetProductsSupportMultipleChildren();

            // Walks backwards so RemoveAt does not skip the entry after a removed one; products
            // for which IsNecyAir is true are not offered here.
            for (int i = products.Count - 1; i >= 0; i--)
            {
                if (products[i].Catalog != null)
                {
                    if (products[i].IsNecyAir())
                    {
                        products.RemoveAt(i);
                    }
                }
            }

            if (products != null)
            {
                products.Sort();

                foreach (BaseDesignerData dd in instances.Keys)
                {
                    foreach (Product prod in products)
                    {
                        List<ProductInsert> prodInstances = instances[dd].Where(x => x.ProductID == prod.ID).ToList();
                        if (prodInstances != null)
                        {
                            prodInstances.Sort();
                            foreach (ProductInsert inst in prodInstances)
                            {
                                ConnectivityProperties conn = prod.GetProperty<ConnectivityProperties>();
                                if (conn != null)
                                {
                                    ButtonItem prodItem = new ButtonItem();

                                    // Both counts reserve one port by subtracting 1: with 4 ports
                                    // available on the default wire type, 3 are shown.
                                    int freePorts = Project.Project.Instance.Connections.NumberOfAvailablePorts(inst, dd.ID, Project.Project.Instance.ProductSchedule.GetDefaultWireType().ID) - 1;
                                    int freeEthernetPorts = Project.Project.Instance.Connections.NumberOfAvailablePorts(inst, dd.ID, Project.Project.Instance.ProductSchedule.GetEthernetWireType().ID) - 1;

                                    ConnectionNode node = Project.Project.Instance.Connections.FindProductConnection(inst.ID, dd.ID, Project.Project.Instance.ProductSchedule.GetDefaultWireType().ID);
                                    if (!prod.IsGateway())
                                    {
                                        // A non-gateway insert that already has an upstream parent
                                        // gets the reserved port back, so 4 available ports show
                                        // as 4; without a parent the reservation stays and the
                                        // tooltip says so. Gateways keep the subtraction.
                                        if (node != null && node.Parent != null)
                                        {
                                            prodItem.Tooltip = string.Format("1 Port used for upstream");
                                            freePorts++;
                                        }
                                        else
                                        {
                                            prodItem.Tooltip = string.Format("1 Port reserved for upstream");
                                        }
                                    }

                                    prodItem.Text = string.Format("{0} {1} - ", (Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols ? prod.Label : prod.Catalog).RemoveLineBreaks(), inst.Name);

                                    // When the default wire type is not the Ethernet type both
                                    // kinds are listed, for example "3 nLight Ports Free, 2
                                    // Ethernet Ports Free"; with neither free the text ends in "0
                                    // Ports Free". When the two types are the same only the
                                    // default count is shown.
                                    if (Project.Project.Instance.ProductSchedule.GetDefaultWireType().ID != Project.Project.Instance.ProductSchedule.GetEthernetWireType().ID)
                                    {
                                        if (freePorts > 0)
                                        {
                                            prodItem.Text += string.Format("{0} nLight Ports Free", freePorts);

                                            if (freeEthernetPorts > 0)
                                            {
                                                prodItem.Text += ", ";
                                            }
                                        }
                                        if (freeEthernetPorts > 0)
                                        {
                                            prodItem.Text += string.Format("{0} Ethernet Ports Free", freeEthernetPorts);
                                        }
                                        else if (freePorts <= 0)
                                        {
                                            prodItem.Text += string.Format("0 Ports Free");
                                        }
                                    }
                                    else
                                    {
                                        prodItem.Text += string.Format("{0} Ports Free", freePorts);
                                    }

                                    if (node != null)
                                    {
                                        int deviceCount = Connection.GetGatewayDeviceCount(inst.ID, dd.ID);

                                        prodItem.Text += string.Format("\r\n({0} devices)", deviceCount);
                                    }

                                    // Only inserts with a free port of either kind become
                                    // clickable entries; the text built above is discarded for the
                                    // rest.
                                    if (freePorts > 0 || freeEthernetPorts > 0)
                                    {
                                        prodItem.Tag = fix;
                                        prodItem.CommandParameter = string.Format("{0},{1},{2}", dd.ID, inst.ID, inst.ProductID);
                                        prodItem.Image = Project.Project.Instance.ProductSchedule.GetThumbnail(prod.ID);
                                        prodItem.Click += this.QuickFixButton_Click;

                                        bridges.SubItems.Add(prodItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Normalises the wall thickness box when it loses focus: "3.14159" becomes "3.14", while
        /// negative or non-numeric text becomes "0", so ApplyMaterialFix reads a non-negative
        /// value.
        /// </summary>
        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            TextBoxItem textBox = (TextBoxItem)sender;
            if (double.TryParse(textBox.Text, out double value) && value >= 0.0)
            {
                textBox.Text = Math.Round(value, 2).ToString();
            }
            else
            {
                textBox.Text = "0";
            }
        }

        /// <summary>
        /// Rounds a typed height to two decimals; text that is not a number reverts to the insert's
        /// original Z kept in the Tag. Negative values are accepted.
        /// </summary>
        private void HeightBox_LostFocus(object sender, EventArgs e)
        {
            TextBoxItem textBox = (TextBoxItem)sender;
            if (double.TryParse(textBox.Text, out double value))
            {
                textBox.Text = Math.Round(value, 2).ToString();
            }
            else
            {
                textBox.Text = textBox.Tag.ToString();
            }
        }

        /// <summary>
        /// Mirrors the open or closed state of whichever button or combo box drop-down changed into
        /// ItemExpanded; senders of other types leave it unchanged.
        /// </summary>
        private void Item_ExpandChange(object sender, EventArgs e)
        {
            if (sender is ButtonItem item)
            {
                if (item.Expanded)
                {
                    this.ItemExpanded = true;
                }
                else
                {
                    this.ItemExpanded = false;
                }
            }
            else if (sender is ComboBoxItem boxItem)
            {
                if (boxItem.Expanded)
                {
                    this.ItemExpanded = true;
                }
                else
                {
                    this.ItemExpanded = false;
                }
            }
        }

        /// <summary>
        /// Highlights every entity of the hovered fix and redraws once after all are marked.
        /// </summary>
        private void QuickFixButton_MouseEnter(object sender, EventArgs e)
        {
            if (sender is ButtonItem button)
            {
                this.affectedEntities = ((AuditQuickFix)button.Tag).Entities;
                if (this.affectedEntities != null && this.affectedEntities.Count > 0)
                {
                    foreach (var ent in this.affectedEntities)
                    {
                        this.OGLDesigner.HiLite(ent.ID);
                    }
                    this.OGLDesigner.Draw();
                }
            }
        }

        /// <summary>
        /// Clears all highlights whatever was hovered, then redraws.
        /// </summary>
        private void QuickFixButton_MouseLeave(object sender, EventArgs e)
        {
            this.OGLDesigner.HiLiteClear();
            this.OGLDesigner.Draw();
        }

        /// <summary>
        /// Applies the clicked quick fix. The whole body runs under an AsyncManager token; when no
        /// token is granted the click does nothing, and the finally block releases the token on
        /// every exit, including the early return after success.
        /// </summary>
        private async void QuickFixButton_Click(object sender, EventArgs e)
        {
            AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("QuickFixButton_Click");
            if (token == null)
            {
                return;
            }

            try
            {
                if (sender is ButtonItem button)
                {
                    object item = button.Tag;
                    if (item is AuditQuickFix fix)
                    {
                        bool result = false;

                        switch (fix.Type)
                        {
                            case AuditQuickFix.FixType.Command:
                                // Command fixes may await a product download before the command
                                // starts.
                                result = await this.CommandFix(fix);
                                break;
                            case AuditQuickFix.FixType.Network:
                                // The ConnectBridge command receives the packed
                                // "layout,insert,product" string from the clicked list entry.
                                BaseCommand command = this.activeDesigner.CMDController.GetCMDByName("ConnectBridge");
                                command.OptionalParameter = button.CommandParameter.ToString();
                                this.activeDesigner.StartCommand(command, fix.Entities);
                                result = true;
                                break;
                            case AuditQuickFix.FixType.ChangeProduct:
                                // A bulk entry carries the matching fixes in CommandParameter and
                                // applies each one; a single failure makes the overall result
                                // false, though the others stay applied.
                                if (button.CommandParameter != null && button.CommandParameter is List<AuditQuickFix> fixes)
                                {
                                    result = true;
                                    foreach (AuditQuickFix subFix in fixes)
                                    {
                                        if (!this.ApplyChangeProductFix(subFix))
                                        {
                                            result = false;
                                        }
                                    }
                                }
                                else
                                {
                                    result = this.ApplyChangeProductFix(fix);
                                }
                                break;
                            case AuditQuickFix.FixType.MountingHeight:
                                result = this.ApplyMountingHeightFix(fix);
                                break;
                            case AuditQuickFix.FixType.Materials:
                                result = this.ApplyMaterialFix(fix);
                                break;
                            case AuditQuickFix.FixType.SOO:
                                result = this.ApplySOOFix(fix);
                                break;
                        }

                        //fix has been applied - refresh, correct audits, etc
                        if (result)
                        {
                            // On success, decides which audit state to clear. A bulk entry removes
                            // the parent message of every matching fix; a tooltip-entity fix
                            // covering fewer entities than its message only drops those entities
                            // and leaves the message; anything else removes the whole message.
                            List<Entity> recentlyFixedEnts = new List<Entity>();

                            if (button.CommandParameter != null && button.CommandParameter is List<AuditQuickFix> applyAllFixes)
                            {
                                foreach (AuditQuickFix tempFix in applyAllFixes)
                                {
                                    Project.Project.Instance.AuditManager.RemoveMsg(tempFix.ParentAuditMsg);
                                    recentlyFixedEnts.AddRange(tempFix.ParentAuditMsg.Entities);
                                }
                            }
                            else if (fix.UseTooltipEnt && fix.Entities.Count < fix.ParentAuditMsg.Entities.Count) // quick fix isn't for all entities in the message so remove from list of entities
                            {
                                foreach (Entity ent in fix.Entities)
                                {
                                    fix.ParentAuditMsg.Entities.Remove(ent);
                                    recentlyFixedEnts.Add(ent);
                                }
                            }
                            else
                            {
                                Project.Project.Instance.AuditManager.RemoveMsg(fix.ParentAuditMsg);
                                recentlyFixedEnts = fix.ParentAuditMsg.Entities;
                            }

                            ((AuditCorrectPanel)this.activeDesigner.AuditCorrectPanel).FillAuditTree();
                            // With other messages left, the fixed one is removed from the shared
                            // list and the popup rebuilds itself; otherwise the popup closes.
                            if (this.auditMessages.Count() > 1)
                            {
                                this.auditMessages.Remove(fix.ParentAuditMsg);
                                this.SetAuditMessages(this.auditMessages);
                            }
                            else
                            {
                                this.Close();
                            }

                            // If the fix has run a command and that command was to erase entities
                            if (fix.Type == AuditQuickFix.FixType.Command && fix.CommandName == "Erase")
                            {
                                // remove the erased entities from the list of entities
                                foreach (Entity ent in fix.Entities)
                                {
                                    // Erased entities are also taken off the parent message so it
                                    // no longer lists them.
                                    fix.ParentAuditMsg.Entities.Remove(ent);
                                }
                            }

                            // Only entities that still exist in the designer are refreshed; with
                            // an erase fix, the erased ones drop out of this intersection.
                            Entity[] fixedEnts = this.activeDesigner.EntManager.GetAllEntities().Intersect(recentlyFixedEnts).ToArray();
                            activeDesigner.RefreshDesigner(null, fixedEnts, null);

                            return;
                        }
                        else
                        {
                            // A fix that failed, or a type this switch does not handle, leaves
                            // result false and unchecks the button.
                            button.Checked = false;
                        }
                    }
                }
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// Re-evaluates the Disable button for the message that is now checked.
        /// </summary>
        private void auditButton_Click(object sender, EventArgs e)
        {
            this.SetDisableRuleStatus(this.GetSelectedMessage());
        }


        /// <summary>
        /// Hides only the checked message instance, refreshes the audit panel and that message's
        /// entities, and closes the popup even when no message was checked.
        /// </summary>
        private void btnHide_Click(object sender, EventArgs e)
        {
            AuditMessage auditMsg = this.GetSelectedMessage();
            if (auditMsg != null)
            {
                Project.Project.Instance.AuditManager.HideAuditInstance(auditMsg);
                activeDesigner.AuditCorrectPanel.RefreshAudit();
                this.activeDesigner.RefreshDesigner(null, auditMsg.Entities.ToArray(), null);
            }
            this.Close();
        }

        /// <summary>
        /// Disables the checked message's audit rule globally, for rules whose metadata allows
        /// ignoring; the popup closes before the confirmation prompt, so answering No leaves it
        /// closed.
        /// </summary>
        private void btnDisableRule_Click(object sender, EventArgs e)
        {
            AuditMessage auditMsg = this.GetSelectedMessage();
            if (auditMsg != null)
            {
                AuditMetaData meta = Project.Project.Instance.AuditManager.GetAuditMetaData(auditMsg.AuditName);
                if (meta != null)
                {
                    if (meta.CanIgnore)
                    {
                        this.Close();
                        // prompt if this rule is to be ignored
                        if (activeDesigner.UI.ShowMessageBox("Ignore Audit", "Ignoring this audit will prevent it from being performed in all projects unless you re-enable it in settings.\r\nAre you certain you would you like to ignore this audit?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                            return;

                        // add to list of rules to be skipped in settings
                        if (Project.Project.Instance.settings.User.DisabledAudits == null)
                        {
                            // The disabled list may not exist yet in the user settings, and the
                            // name is added only once.
                            Project.Project.Instance.settings.User.DisabledAudits = new List<string>();
                        }
                        if (!Project.Project.Instance.settings.User.DisabledAudits.Contains(meta.Name))
                        {
                            Project.Project.Instance.settings.User.DisabledAudits.Add(meta.Name);
                        }

                        // force updating lookups
                        Project.Project.Instance.Connections.RefreshProductLookup();

                        // collect the entities of the same audit and refresh designer
                        List<AuditMessage> sameAudits = Project.Project.Instance.AuditManager.Messages.Where(x => x.AuditName == meta.Name).ToList();
                        // Entities of every message from the same audit are gathered so all of
                        // them are redrawn, not only those of the checked message.
                        List<Entity> ents = new List<Entity>();
                        foreach (AuditMessage msg in sameAudits)
                        {
                            ents.AddRange(msg.Entities);
                        }
                        activeDesigner.AuditCorrectPanel.RefreshAudit();
                        activeDesigner.RefreshDesigner(null, ents.ToArray(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a catalog number to a Product and stores it in fix.OptionalArgs, returning true
        /// when one is set. A catalog already in the schedule is used directly; otherwise a new
        /// custom control entry is created with that catalog and refreshed from PDM while the
        /// designer shows a busy state.
        /// </summary>
        private async Task<bool> LoadNewProduct(AuditQuickFix fix, string catalog)
        {
            AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("LoadNewProduct");
            if (token == null)
            {
                return false;
            }

            try
            {
                Product powerPack = Project.Project.Instance.ProductSchedule.GetProductByCatalog(catalog, false);
                if (powerPack == null)
                {
                    powerPack = Project.Project.Instance.ProductSchedule.AddNewCustomControl(null, false);
                    powerPack.Catalog = catalog;
                    Task<bool> loadPP = this.RefreshProduct(powerPack);
                    if (loadPP != null)
                    {
                        this.activeDesigner.UI.ShowNotificationBar("Loading Products...", BaseDesigner.AppUIController.NotificationType.Message, 0, false);
                        this.activeDesigner.UI.ShowUIBusy(true, true);
                        this.activeDesigner.UseWaitCursor = true;
                        await loadPP;
                        this.activeDesigner.UI.CancelNotifications();
                        this.activeDesigner.UI.ShowUIBusy(false);
                        this.activeDesigner.UseWaitCursor = false;
                        // A failed download returns false and leaves OptionalArgs holding the
                        // catalog string; the new entry stays in the schedule.
                        if (loadPP.Result)
                        {
                            // The label is derived from manufacturer and catalog against the whole
                            // schedule before the product is handed to the fix.
                            powerPack.Label = ProductManager.ControlLabelFromCatalog(powerPack.Manufacturer, powerPack.Catalog, Project.Project.Instance.ProductSchedule.Items.ToList());
                            fix.OptionalArgs = powerPack;
                            if (this.activeDesigner.ToolBoxPanel != null)
                            {
                                activeDesigner.UI.RaiseDesignerPropsChanged(activeDesigner);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                if (powerPack != null)
                {
                    fix.OptionalArgs = powerPack;
                    return true;
                }
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
            return false;
        }

        /// <summary>
        /// Downloads product data from PDM and then runs two continuations in order: applying PDM
        /// attributes, then regenerating symbols. Bus power rules are initialised and a PDF refresh
        /// is started afterwards. A null product or a refused token returns false before any work.
        /// </summary>
        private async Task<bool> RefreshProduct(Product product)
        {
            if (product == null)
            {
                return false;
            }

            AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("RefreshProducts");
            if (token == null)
            {
                return false;
            }

            try
            {
                Progress<ProductProgress> aProgress = new Progress<ProductProgress>();
                aProgress.ProgressChanged += this.AProgress_ProgressChanged;
                SelectionController sc = new SelectionController();

                Task<bool> load = sc.RefreshProductsFromPDMAsync(product, aProgress, true, true, false, true);
                // GetResult rethrows if the load faulted, leaving this task Faulted; the next
                // ContinueWith has no condition, so symbols are still regenerated, and the status
                // check below then short-circuits before load.Result is read.
                Task task = load.ContinueWith(x => { x.GetAwaiter().GetResult(); Project.Project.Instance.ProductSchedule.PdmAttributes?.SetProductAttributes(product); });
                await task.ContinueWith(t => { this.RegenerateProductSymbols(Project.Project.Instance.ProductSchedule, product); });
                ConnectivityProperties conn = product.GetProperty<ConnectivityProperties>();
                if (conn != null)
                {
                    conn.InitializeBusPowerRules(product);
                }
                sc.RefreshPDFsTask(new List<Product>() { product });
                // The load reports a catalog it could not fetch as false rather than as a fault.
                return task.Status == TaskStatus.RanToCompletion && load.Result;
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
        }

        /// <summary>
        /// Progress&lt;T&gt; raises this on the context it was created on, so status text reaches
        /// the designer UI from the download.
        /// </summary>
        private void AProgress_ProgressChanged(object sender, ProductProgress e)
        {
            if (this.activeDesigner != null && activeDesigner.UI != null)
            {
                activeDesigner.UI.RaiseUpdateUIStatus1(e.Status);
            }
        }

        /// <summary>
        /// Resets the product's device properties before the schedule regenerates its symbols.
        /// </summary>
        private void RegenerateProductSymbols(ProductManager aSchedule, Product product)
        {
            this.activeDesigner.UI.RaiseUpdateUIStatus1(string.Format("{0} - Generating synchronous symbols...", "Quick Place"));
            product.ResetDeviceProperties();
            aSchedule.RegenerateSymbols(product);
        }

        /// <summary>
        /// Runs the command named by the fix. The return value tells QuickFixButton_Click whether
        /// to treat the audit as fixed now.
        /// </summary>
        private async Task<bool> CommandFix(AuditQuickFix fix)
        {
            AsyncTaskToken token = Project.Project.Instance.AsyncManager.RegisterTask("CommandFix");
            if (token == null)
            {
                return false;
            }

            try
            {
                BaseCommand command = activeDesigner.CMDController.GetCMDByName(fix.CommandName);
                // For a placement command a catalog string in OptionalArgs is first turned into a
                // Product unless offline mode is on, then handed to the command. It returns false,
                // so the audit message stays and the button is unchecked while the user places the
                // product.
                if (command is PlaceOrientProduct placeCommand)
                {
                    string catalog = fix.OptionalArgs as string;
                    if (catalog != null && !Project.Project.Instance.settings.OfflineMode)
                    {
                        await this.LoadNewProduct(fix, catalog);
                    }
                    Product product = fix.OptionalArgs as Product;
                    if (product != null)
                    {
                        placeCommand.product = product;
                    }

                    this.activeDesigner.StartCommand(command, fix.Entities);
                    return false;
                }
                else if (command is RFConnections rfCommand)
                {
                    // For this command type OptionalArgs must be a string; it becomes the
                    // command's optional parameter.
                    rfCommand.OptionalParameter = (string)fix.OptionalArgs;
                }
                else if (command is Erase)
                {
                    // An Erase fix carrying an int search distance erases directly and succeeds
                    // without starting the command; with any other argument it falls through and
                    // starts Erase like other commands.
                    switch (fix.OptionalArgs)
                    {
                        case int searchDist:
                            Erase.QuickEraseOtherDesign(fix.Entities, searchDist);
                            return true;
                    }
                }

                this.activeDesigner.StartCommand(command, fix.Entities);
            }
            finally
            {
                Project.Project.Instance.AsyncManager.TaskComplete(token);
            }
            return true;
        }

        /// <summary>
        /// Expects a node and product pair in OptionalArgs: the product's ID is written to the
        /// node's WireTypeID, and the fix's entities are appended to its parent message's entity
        /// list. Any other argument fails the fix.
        /// </summary>
        private bool ApplyChangeProductFix(AuditQuickFix fix)
        {
            if (fix.OptionalArgs is Tuple<ConnectionNode, Product> tuple)
            {
                ConnectionNode node = tuple.Item1;
                Product newProd = tuple.Item2;

                node.WireTypeID = newProd.ID;
                fix.ParentAuditMsg.Entities.AddRange(fix.Entities);
                return true;
            }
            return false;
        }

        /// <summary>
        /// With a text box in OptionalArgs, sets every ProductInsert's Z to the typed height under
        /// one undo point; with anything else, clears each insert's user height flag and recomputes
        /// its default height.
        /// </summary>
        private bool ApplyMountingHeightFix(AuditQuickFix fix)
        {

            if (fix.OptionalArgs is TextBoxItem textBox)
            {
                if (double.TryParse(textBox.Text, out double newHeight))
                {
                    UndoRedo undoRedo = new UndoRedo(this.activeDesigner);

                    undoRedo.CreateUndo(fix.Entities);
                    foreach (ProductInsert insert in fix.Entities.OfType<ProductInsert>())
                    {
                        insert.Basepoint = new Vector3(insert.Basepoint.X, insert.Basepoint.Y, newHeight);
                    }
                    undoRedo.CreateRedo(fix.Entities);

                    this.CreateUndo(undoRedo, "Set Height");

                    double assignedHeight = 0.0;
                    // The text box Name holds the recommended height. The audit counts as fixed
                    // only when the new height is between about 0.01 above and 1.01 below it:
                    // recommended 10 and new 9.5 gives 0.5, true; new 12 gives -2, false, so the
                    // height changes and undo is recorded but the message stays.
                    double.TryParse(textBox.Name, out assignedHeight);
                    if (assignedHeight - newHeight > -0.01 && assignedHeight - newHeight < 1.01)
                    {
                        return true;
                    }
                }
            }
            else
            {
                UndoRedo undoRedo = new UndoRedo(this.activeDesigner);

                undoRedo.CreateUndo(fix.Entities);
                foreach (ProductInsert insert in fix.Entities.OfType<ProductInsert>())
                {
                    insert.UserChangedHeight = false;
                    insert.UpdateHeight(null);
                }
                undoRedo.CreateRedo(fix.Entities);

                this.CreateUndo(undoRedo, "Set Height");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the editor built by CreateMaterialItem: the container holds rows, each row holds
        /// controls, and each control is recognised by its Name.
        /// </summary>
        private bool ApplyMaterialFix(AuditQuickFix fix)
        {
            ItemContainer container = (ItemContainer)fix.OptionalArgs;
            RFMaterial roomType = null;
            double thickness = 0;
            double fslValue = 0;
            foreach (BaseItem subSubItem in container.SubItems)
            {
                foreach (BaseItem subItem in ((ItemContainer)subSubItem).SubItems)
                {
                    if (subItem is ComboBoxItem box)
                    {
                        if (subItem.Name == "Material")
                        {
                            // A material must be chosen; without one the fix fails and nothing
                            // changes.
                            roomType = (RFMaterial)box.SelectedItem;
                        }
                        else if (subItem.Name == "FreeSpaceLoss" && box.SelectedItem != null)
                        {
                            // An unselected free space loss leaves 0.
                            fslValue = ((FreeSpaceLossItem)box.SelectedItem).Value;
                        }
                    }
                    if (subItem is TextBoxItem txtBox)
                    {
                        if (subItem.Name == "Thickness")
                        {
                            // Unparsable thickness leaves 0.
                            double.TryParse(txtBox.Text, out thickness);
                        }
                    }
                }
            }

            if (roomType != null)
            {
                UndoRedo undoRedo = new UndoRedo(this.activeDesigner);

                // Snapshots are taken with null entities around the room assignments, and the undo
                // point is labelled "Set Material".
                undoRedo.CreateUndo(null);
                foreach (Room room in fix.Entities.OfType<Room>())
                {
                    // Every Room of the fix gets the same material, thickness and loss value in
                    // this designer.
                    MaterialThickness thicknessProps = new MaterialThickness(roomType.ID, thickness);
                    Project.Project.Instance.RFProperties.AssignRoomProperties(this.activeDesigner.DesignerID, room, thicknessProps, fslValue);
                }
                undoRedo.CreateRedo(null);

                this.CreateUndo(undoRedo, "Set Material");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Assigns every Room of the fix to the configuration chosen in the combo stored in
        /// OptionalArgs by CreateSOOItem; with no selection the fix fails.
        /// </summary>
        private bool ApplySOOFix(AuditQuickFix fix)
        {
            SOO2Configuration soo2 = null;

            if (fix.OptionalArgs is ComboBoxItem item2 && item2.SelectedItem != null)
            {
                soo2 = (SOO2Configuration)item2.SelectedItem;
            }

            if (soo2 != null)
            {
                UndoRedo undoRedo = new UndoRedo(this.activeDesigner);
                undoRedo.CreateUndo(null);
                foreach (Room room in fix.Entities.OfType<Room>())
                {
                    Project.Project.Instance.SOO2Manager.AssignRoomToConfiguration(soo2, room, this.activeDesigner.DesignerID);
                }
                undoRedo.CreateRedo(null);
                this.CreateUndo(undoRedo, "SOO Assignment");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Commits the undo point only when both the before and after snapshots were taken and the
        /// designer has an undo stack; an empty label falls back to "Quick Fix".
        /// </summary>
        private void CreateUndo(UndoRedo undoRedo, string undoMessageOverride = null)
        {
            if (undoRedo.BeforeSet && undoRedo.AfterSet)
            {
                if (this.activeDesigner != null && this.activeDesigner.UndoRedo != null)
                {
                    this.activeDesigner.UndoRedo.CommitUndoPoint(string.IsNullOrEmpty(undoMessageOverride) ? "Quick Fix" : undoMessageOverride, undoRedo);
                }
            }
        }

        private void SetDisableRuleStatus(AuditMessage selectedMsg)
        {
            // Starts disabled so a missing message, audit name or metadata leaves the button off.
            this.btnDisableRule.Enabled = false;

            if (selectedMsg != null && selectedMsg.AuditName != null)
            {
                AuditMetaData meta = Project.Project.Instance.AuditManager.GetAuditMetaData(selectedMsg.AuditName);
                if (meta != null)
                {
                    this.btnDisableRule.Enabled = meta.CanIgnore;
                }
            }
        }

        /// <summary>
        /// Returns the first checked top-level message button's AuditMessage, or null when none is
        /// checked; quick fix buttons nested in containers are not visited.
        /// </summary>
        private AuditMessage GetSelectedMessage()
        {
            foreach (BaseItem item in this.itemPanel1.Items)
            {
                ButtonItem bItem = item as ButtonItem;
                if (bItem != null && bItem.Checked)
                {
                    AuditMessage result = bItem.Tag as AuditMessage;
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects fixes whose Message text equals the given fix's text: height audits across the
        /// whole designer for mounting height fixes, otherwise drawing audits in the same group as
        /// the fix's parent message. Matching is by text alone.
        /// </summary>
        private List<AuditQuickFix> GetAllSimilarFixes(AuditQuickFix quickFix)
        {
            List<AuditQuickFix> similarFixes = new List<AuditQuickFix>();

            List<AuditMessage> auditMessages;
            if (quickFix.Type == AuditQuickFix.FixType.MountingHeight)
            {
                auditMessages = Project.Project.Instance.AuditManager.GetAllHeightAudits(this.activeDesigner.DesignerID);
            }
            else
            {
                auditMessages = Project.Project.Instance.AuditManager.GetAllDrawingAuditsInSameGroup(this.activeDesigner.DesignerID, quickFix.ParentAuditMsg);
            }

            foreach (AuditMessage msg in auditMessages)
            {
                foreach (AuditQuickFix fix in msg.AuditQuickFixes)
                {
                    if (fix.Message == quickFix.Message)
                    {
                        similarFixes.Add(fix);
                    }
                }
            }
            return similarFixes;
        }

        /// <summary>
        /// Disposes the designer component container, if any, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions and sizes set here are placeholders; ResizeForm sets the real ones once
        /// messages are loaded. The form has no border or control box, and its start position is
        /// manual so SetLocation decides where it appears.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnHide = new DevComponents.DotNetBar.ButtonX();
            this.btnDisableRule = new DevComponents.DotNetBar.ButtonX();
            this.itemPanel1 = new DevComponents.DotNetBar.ItemPanel();
            this.SuspendLayout();
            // 
            // btnHide
            // 
            this.btnHide.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnHide.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnHide.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnHide.Location = new System.Drawing.Point(0, 0);
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new System.Drawing.Size(200, 20);
            this.btnHide.TabIndex = 1;
            this.btnHide.TabStop = false;
            this.btnHide.Text = "Hide warning";
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // btnDisableRule
            // 
            this.btnDisableRule.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDisableRule.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnDisableRule.Location = new System.Drawing.Point(0, 0);
            this.btnDisableRule.Name = "btnDisableRule";
            this.btnDisableRule.Size = new System.Drawing.Size(200, 20);
            this.btnDisableRule.TabIndex = 0;
            this.btnDisableRule.TabStop = false;
            this.btnDisableRule.Text = "Disable rule";
            this.btnDisableRule.Click += new System.EventHandler(this.btnDisableRule_Click);
            // 
            // itemPanel1
            // 
            this.itemPanel1.BackgroundStyle.Class = "ItemPanel";
            this.itemPanel1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemPanel1.ContainerControlProcessDialogKey = true;
            this.itemPanel1.DragDropSupport = true;
            this.itemPanel1.FitButtonsToContainerWidth = true;
            this.itemPanel1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemPanel1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.itemPanel1.Location = new System.Drawing.Point(0, 0);
            this.itemPanel1.Name = "itemPanel1";
            this.itemPanel1.ReserveLeftSpace = false;
            this.itemPanel1.Size = new System.Drawing.Size(132, 68);
            this.itemPanel1.TabIndex = 2;
            this.itemPanel1.Text = "itemPanel1";
            // 
            // frmAuditTooltip
            // 
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(220, 50);
            this.ControlBox = false;
            this.Controls.Add(this.itemPanel1);
            this.Controls.Add(this.btnHide);
            this.Controls.Add(this.btnDisableRule);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAuditTooltip";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Audit";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Combo entry for a named free space loss factor; ToString returns the name so the combo
        /// shows it, while ApplyMaterialFix reads Value.
        /// </summary>
        internal class FreeSpaceLossItem
        {
            public FreeSpaceLossItem(string name, double value)
            {
                this.Name = name;
                this.Value = value;
            }

            public string Name { get; set; }

            public double Value { get; set; }

            public override string ToString()
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Button whose size never shrinks across recalculations and is at least 23 pixels high. A
        /// base size of 80 by 18 becomes 80 by 23; a later 60 by 18 stays 80 by 23 because the
        /// stored Width and Height keep the largest values seen.
        /// </summary>
        internal class StandardButtonItem : ButtonItem
        {
            public override void RecalcSize()
            {
                base.RecalcSize();
                this.Width = Math.Max(this.Size.Width, this.Width);
                this.Height = Math.Max(this.Size.Height, this.Height);
                this.Height = Math.Max(this.Height, 23);
                this.Size = new Size(this.Width, this.Height);
            }

            /// <summary>
            /// Stored sizes that RecalcSize compares against and keeps as maxima.
            /// </summary>
            public int Width { get; set; }
            public int Height { get; set; }
        }

        /// <summary>
        /// Label with the same grow-only sizing and 23-pixel minimum height, so labels line up with
        /// buttons in a row; a preset Width, such as 90, acts as the minimum width.
        /// </summary>
        internal class StandardLabelItem : LabelItem
        {
            public override void RecalcSize()
            {
                base.RecalcSize();
                this.Width = Math.Max(this.Size.Width, this.Width);
                this.Height = Math.Max(this.Size.Height, this.Height);
                this.Height = Math.Max(this.Height, 23);
                this.Size = new Size(this.Width, this.Height);
            }
        }
    }
}
