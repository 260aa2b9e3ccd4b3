/*
 * Builds two DotNetBar ribbon merge containers and sets their layout in the designer method, with
 * no other logic. One container carries the tab text "MODIFY" and merge index 3, and the other
 * carries "INSERT" and merge index 2. Each holds several left-docked ribbon bars of buttons,
 * combos, colour pickers and galleries. Every actionable item is tagged with a CommandParameter
 * string such as "paste", "addrow" or "lineweight", and some also carry a GlobalName. This class
 * attaches no event handlers, so those strings are the only link from an item to an action.
 */
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace IXRARIX.PrintPageDesigner
{
    /// <summary>
    /// The form itself has no role at run time beyond holding the two containers, both of which
    /// start hidden and disabled.
    /// </summary>
    public class ArchivedRibbonBars : System.Windows.Forms.Form
    {
        /// <summary>
        /// Nothing in InitializeComponent assigns this field, which is why Dispose tests it for
        /// null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds seven MODIFY bars with AutoActivateTab false, so merging them does not switch to
        /// their tab.
        /// </summary>
        private DevComponents.DotNetBar.RibbonBarMergeContainer ribbonBarMergeContainer2;
        /// <summary>
        /// Labelled "Drawing", with a minimum width of 315. It holds the view button, a scale row
        /// (checkbox with the view combo as its sub-item, two editable combos and a label), and
        /// eight display toggles.
        /// </summary>
        internal DevComponents.DotNetBar.RibbonBar groupIllustration;
        internal DevComponents.DotNetBar.ButtonItem btnIllustrationViews;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer20;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer21;
        internal DevComponents.DotNetBar.CheckBoxItem chkShowScale;
        internal DevComponents.DotNetBar.ComboBoxItem cmbIllustrationViews;
        internal DevComponents.DotNetBar.ComboBoxItem cmbScaleFrom;
        internal DevComponents.DotNetBar.ComboBoxItem cmbScaleTo;
        internal DevComponents.DotNetBar.LabelItem lblScaleTo;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer7;
        internal DevComponents.DotNetBar.ButtonItem btnShowContours;
        internal DevComponents.DotNetBar.ButtonItem btnShowLumLabels;
        internal DevComponents.DotNetBar.ButtonItem btnShowTemplates;
        internal DevComponents.DotNetBar.ButtonItem btnShowFilledSymbols;
        internal DevComponents.DotNetBar.ButtonItem btnShowPhotomWebs;
        internal DevComponents.DotNetBar.ButtonItem btnIllLayers;
        /// <summary>
        /// The parent button sends "showmasks", the same parameter as its "Display Mask Zone
        /// Outlines" child.
        /// </summary>
        internal DevComponents.DotNetBar.ButtonItem btnOutlines;
        internal DevComponents.DotNetBar.ButtonItem btnShowCalcOutlines;
        internal DevComponents.DotNetBar.ButtonItem btnShowMaskZones;
        internal DevComponents.DotNetBar.ButtonItem btnShowStatOutlines;
        /// <summary>
        /// Shares GlobalName "CropView" with ButtonItem30, but sends "crop2" rather than "crop".
        /// Both set GlobalItem false.
        /// </summary>
        internal DevComponents.DotNetBar.ButtonItem btnViewCrop;
        internal DevComponents.DotNetBar.RibbonBar groupView;
        /// <summary>
        /// A split button whose face and first sub-item ButtonItem45 both send "crop". Its other
        /// sub-item sends "removecrop".
        /// </summary>
        internal DevComponents.DotNetBar.ButtonItem ButtonItem30;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem45;
        internal DevComponents.DotNetBar.ButtonItem btnViewCropRemove;
        /// <summary>
        /// Unlike the other bars, this one turns off auto overflow and item resizing and lays its
        /// items out vertically.
        /// </summary>
        internal DevComponents.DotNetBar.RibbonBar groupTable;
        internal DevComponents.DotNetBar.ItemContainer TableBar;
        /// <summary>
        /// Stays open after a click because AutoCollapseOnClick is false. Its only sub-item still
        /// has the designer text "ButtonItem11".
        /// </summary>
        internal DevComponents.DotNetBar.ButtonItem btnColumns;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem4;
        internal DevComponents.DotNetBar.ButtonItem btnRows;
        internal DevComponents.DotNetBar.ButtonItem btnNewRow;
        internal DevComponents.DotNetBar.ButtonItem btnInsertRow;
        internal DevComponents.DotNetBar.ButtonItem btnRemoveRow;
        internal DevComponents.DotNetBar.ButtonItem btnExpandAllRows;
        internal DevComponents.DotNetBar.ButtonItem btnCollapseAll;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem34;
        internal DevComponents.DotNetBar.RibbonBar groupText;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer23;
        internal DevComponents.DotNetBar.ItemContainer itemContainer3;
        internal DevComponents.DotNetBar.ComboBoxItem comboFont;
        internal DevComponents.DotNetBar.ComboBoxItem comboFontSize;
        internal DevComponents.DotNetBar.ButtonItem btnResetFonts;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer6;
        internal DevComponents.DotNetBar.ButtonItem btnBold;
        internal DevComponents.DotNetBar.ButtonItem btnItalic;
        internal DevComponents.DotNetBar.ButtonItem btnUnderline;
        internal DevComponents.DotNetBar.ButtonItem TextLeft;
        internal DevComponents.DotNetBar.ButtonItem TextCenter;
        internal DevComponents.DotNetBar.ButtonItem TextRight;
        /// <summary>
        /// Its three sub-items share OptionGroup "textvalign", so they behave as one exclusive
        /// choice.
        /// </summary>
        internal DevComponents.DotNetBar.ButtonItem btnTextvAlign;
        internal DevComponents.DotNetBar.ButtonItem btnvAlignT;
        internal DevComponents.DotNetBar.ButtonItem btnvAlignM;
        internal DevComponents.DotNetBar.ButtonItem btnvAlignB;
        /// <summary>
        /// SelectedColorImageRectangle (2,14,16,4) is the strip of the icon repainted with the
        /// chosen colour. Fill colour uses (0,13,18,5).
        /// </summary>
        internal DevComponents.DotNetBar.ColorPickerDropDown bTextColor;
        internal DevComponents.DotNetBar.RibbonBar groupItem;
        internal DevComponents.DotNetBar.ButtonItem bSaveAs;
        internal DevComponents.DotNetBar.ButtonItem btnSaveOBJ2;
        internal DevComponents.DotNetBar.ButtonItem btnSaveOBJ1;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer28;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer29;
        internal DevComponents.DotNetBar.ButtonItem bProperties;
        internal DevComponents.DotNetBar.ButtonItem bSendToFront;
        internal DevComponents.DotNetBar.ButtonItem bSendToBack;
        internal DevComponents.DotNetBar.ButtonItem bLockItem;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer30;
        /// <summary>
        /// All seven weight items send the same "lineweight" parameter and share one OptionGroup.
        /// They differ only by their Tag strings "0" to "6"; for example, "Thick" carries Tag "2".
        /// </summary>
        internal DevComponents.DotNetBar.ButtonItem bLineWeight;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem35;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem38;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem39;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem40;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem41;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem42;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem43;
        internal DevComponents.DotNetBar.ColorPickerDropDown bLineColor;
        internal DevComponents.DotNetBar.ColorPickerDropDown bBackColor;
        internal DevComponents.DotNetBar.ButtonItem btnAddImage;
        internal DevComponents.DotNetBar.ButtonItem btnInsertImage;
        internal DevComponents.DotNetBar.ButtonItem btnModifyImage;
        internal DevComponents.DotNetBar.ButtonItem btnClearImage;
        /// <summary>
        /// Created hidden, with Visible false.
        /// </summary>
        internal DevComponents.DotNetBar.ButtonItem btnProductImages;
        /// <summary>
        /// The visible "Edit" bar, placed at x 0 with width 189. Cut, copy and delete start
        /// disabled.
        /// </summary>
        internal DevComponents.DotNetBar.RibbonBar groupClipBoard2;
        internal DevComponents.DotNetBar.ButtonItem bPaste2;
        internal DevComponents.DotNetBar.ItemContainer ItemContainer19;
        internal DevComponents.DotNetBar.ButtonItem bCut2;
        internal DevComponents.DotNetBar.ButtonItem bCopy2;
        internal DevComponents.DotNetBar.ButtonItem tDelete;
        /// <summary>
        /// Holds four INSERT bars. It is placed at (9,20), above the MODIFY container at (10,138),
        /// and both are 1892 by 111.
        /// </summary>
        private DevComponents.DotNetBar.RibbonBarMergeContainer ribbonBarMergeContainer1;
        internal DevComponents.DotNetBar.RibbonBar groupAddGeneral;
        internal DevComponents.DotNetBar.ButtonItem btnToolsImages;
        internal DevComponents.DotNetBar.ButtonItem btnToolsNotes;
        internal DevComponents.DotNetBar.LabelItem LabelItem12;
        /// <summary>
        /// Created empty with a 200 by 200 minimum. The same is done for the user template and
        /// title-block galleries.
        /// </summary>
        internal DevComponents.DotNetBar.GalleryContainer galUserNotes;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem32;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem15;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem44;
        internal DevComponents.DotNetBar.ButtonItem btnToolsPDF;
        internal DevComponents.DotNetBar.ButtonItem btnToolShapes;
        internal DevComponents.DotNetBar.ButtonItem btnToolsTable;
        /// <summary>
        /// No control is assigned to this container item here. Its parent uses PopupType Container
        /// with a popup width of 250.
        /// </summary>
        internal DevComponents.DotNetBar.ControlContainerItem btnToolTableContainer;
        internal DevComponents.DotNetBar.ButtonItem btnTemplates;
        internal DevComponents.DotNetBar.LabelItem LabelItem11;
        internal DevComponents.DotNetBar.GalleryContainer galUserTemplates;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem10;
        internal DevComponents.DotNetBar.RibbonBar groupViews;
        /// <summary>
        /// Shows ButtonItem16 inline and offers three further buttons only in its popup.
        /// </summary>
        internal DevComponents.DotNetBar.GalleryContainer galViews;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem18;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem19;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem21;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem16;
        internal DevComponents.DotNetBar.RibbonBar groupAddVisual;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem29;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem25;
        internal DevComponents.DotNetBar.ButtonItem btnTitleBlock;
        internal DevComponents.DotNetBar.LabelItem LabelItem14;
        internal DevComponents.DotNetBar.GalleryContainer galUserTitleBlocks1;
        internal DevComponents.DotNetBar.ButtonItem btnSyncTitleBlocks2;
        internal DevComponents.DotNetBar.ButtonItem ButtonItem22;
        internal DevComponents.DotNetBar.ButtonItem btnProducts2;
        internal DevComponents.DotNetBar.ButtonItem btnViews;
        /// <summary>
        /// Given a 500 by 250 minimum and created empty. Its gallery popup is turned off.
        /// </summary>
        internal DevComponents.DotNetBar.GalleryContainer snapshotGallery;
        /// <summary>
        /// Titled "Connection" with the title hidden. Its second and third columns send the same
        /// Text, Rectangle and ClosedPolyline parameters. The fourth column is hidden and holds two
        /// hidden items that both send "402".
        /// </summary>
        private DevComponents.DotNetBar.RibbonBar ribbonBar1;
        private DevComponents.DotNetBar.ItemContainer itemContainer1;
        private DevComponents.DotNetBar.ButtonItem buttonItem58;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem62;
        private DevComponents.DotNetBar.ItemContainer itemContainer8;
        private DevComponents.DotNetBar.ButtonItem buttonItem63;
        private DevComponents.DotNetBar.ButtonItem buttonItem60;
        private DevComponents.DotNetBar.ButtonItem buttonItem61;
        private DevComponents.DotNetBar.ItemContainer itemContainer2;
        private DevComponents.DotNetBar.ButtonItem buttonItem74;
        private DevComponents.DotNetBar.ButtonItem buttonItem75;
        private DevComponents.DotNetBar.ButtonItem buttonItem76;
        private DevComponents.DotNetBar.ItemContainer itemContainer9;
        private DevComponents.DotNetBar.ButtonItem buttonItem59;
        private DevComponents.DotNetBar.ButtonItem buttonItem65;
        private DevComponents.DotNetBar.ButtonItem buttonItem64;
        /// <summary>
        /// A hidden, untitled copy of the paste, cut and copy group without delete. Its paste uses
        /// the same GlobalName and Ctrl+V shortcut as bPaste2.
        /// </summary>
        internal DevComponents.DotNetBar.RibbonBar groupClipBoard3;
        internal DevComponents.DotNetBar.ButtonItem bPaste3;
        internal DevComponents.DotNetBar.ItemContainer itemContainer4;
        internal DevComponents.DotNetBar.ButtonItem bCut3;
        internal DevComponents.DotNetBar.ButtonItem bCopy3;

        public ArchivedRibbonBars()
        {
            // Every field is null until this call builds it.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose call (disposing true) releases managed components; the
            // finalizer path skips them.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base Form also disposes its Controls collection, which includes both merge
            // containers and their bars.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every item first, then suspends layout on both containers and the form before
        /// setting properties. Images load from the form's resources under "name.Image" keys. Bars
        /// dock left at fixed X offsets; for example, groupItem starts at 189 (after Edit's width
        /// of 189) and is 346 wide, so groupText starts at 535. The method ends with
        /// ResumeLayout(false), so no layout pass is forced.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchivedRibbonBars));
            this.ribbonBarMergeContainer2 = new DevComponents.DotNetBar.RibbonBarMergeContainer();
            this.groupClipBoard3 = new DevComponents.DotNetBar.RibbonBar();
            this.bPaste3 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer4 = new DevComponents.DotNetBar.ItemContainer();
            this.bCut3 = new DevComponents.DotNetBar.ButtonItem();
            this.bCopy3 = new DevComponents.DotNetBar.ButtonItem();
            this.groupIllustration = new DevComponents.DotNetBar.RibbonBar();
            this.btnIllustrationViews = new DevComponents.DotNetBar.ButtonItem();
            this.ItemContainer20 = new DevComponents.DotNetBar.ItemContainer();
            this.ItemContainer21 = new DevComponents.DotNetBar.ItemContainer();
            this.chkShowScale = new DevComponents.DotNetBar.CheckBoxItem();
            this.cmbIllustrationViews = new DevComponents.DotNetBar.ComboBoxItem();
            this.cmbScaleFrom = new DevComponents.DotNetBar.ComboBoxItem();
            this.cmbScaleTo = new DevComponents.DotNetBar.ComboBoxItem();
            this.lblScaleTo = new DevComponents.DotNetBar.LabelItem();
            this.ItemContainer7 = new DevComponents.DotNetBar.ItemContainer();
            this.btnShowContours = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowLumLabels = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowTemplates = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowFilledSymbols = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowPhotomWebs = new DevComponents.DotNetBar.ButtonItem();
            this.btnIllLayers = new DevComponents.DotNetBar.ButtonItem();
            this.btnOutlines = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowCalcOutlines = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowMaskZones = new DevComponents.DotNetBar.ButtonItem();
            this.btnShowStatOutlines = new DevComponents.DotNetBar.ButtonItem();
            this.btnViewCrop = new DevComponents.DotNetBar.ButtonItem();
            this.groupView = new DevComponents.DotNetBar.RibbonBar();
            this.ButtonItem30 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem45 = new DevComponents.DotNetBar.ButtonItem();
            this.btnViewCropRemove = new DevComponents.DotNetBar.ButtonItem();
            this.groupTable = new DevComponents.DotNetBar.RibbonBar();
            this.TableBar = new DevComponents.DotNetBar.ItemContainer();
            this.btnColumns = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem4 = new DevComponents.DotNetBar.ButtonItem();
            this.btnRows = new DevComponents.DotNetBar.ButtonItem();
            this.btnNewRow = new DevComponents.DotNetBar.ButtonItem();
            this.btnInsertRow = new DevComponents.DotNetBar.ButtonItem();
            this.btnRemoveRow = new DevComponents.DotNetBar.ButtonItem();
            this.btnExpandAllRows = new DevComponents.DotNetBar.ButtonItem();
            this.btnCollapseAll = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem34 = new DevComponents.DotNetBar.ButtonItem();
            this.groupText = new DevComponents.DotNetBar.RibbonBar();
            this.ItemContainer23 = new DevComponents.DotNetBar.ItemContainer();
            this.itemContainer3 = new DevComponents.DotNetBar.ItemContainer();
            this.comboFont = new DevComponents.DotNetBar.ComboBoxItem();
            this.comboFontSize = new DevComponents.DotNetBar.ComboBoxItem();
            this.btnResetFonts = new DevComponents.DotNetBar.ButtonItem();
            this.ItemContainer6 = new DevComponents.DotNetBar.ItemContainer();
            this.btnBold = new DevComponents.DotNetBar.ButtonItem();
            this.btnItalic = new DevComponents.DotNetBar.ButtonItem();
            this.btnUnderline = new DevComponents.DotNetBar.ButtonItem();
            this.TextLeft = new DevComponents.DotNetBar.ButtonItem();
            this.TextCenter = new DevComponents.DotNetBar.ButtonItem();
            this.TextRight = new DevComponents.DotNetBar.ButtonItem();
            this.btnTextvAlign = new DevComponents.DotNetBar.ButtonItem();
            this.btnvAlignT = new DevComponents.DotNetBar.ButtonItem();
            this.btnvAlignM = new DevComponents.DotNetBar.ButtonItem();
            this.btnvAlignB = new DevComponents.DotNetBar.ButtonItem();
            this.bTextColor = new DevComponents.DotNetBar.ColorPickerDropDown();
            this.groupItem = new DevComponents.DotNetBar.RibbonBar();
            this.bSaveAs = new DevComponents.DotNetBar.ButtonItem();
            this.btnSaveOBJ2 = new DevComponents.DotNetBar.ButtonItem();
            this.btnSaveOBJ1 = new DevComponents.DotNetBar.ButtonItem();
            this.ItemContainer28 = new DevComponents.DotNetBar.ItemContainer();
            this.ItemContainer29 = new DevComponents.DotNetBar.ItemContainer();
            this.bProperties = new DevComponents.DotNetBar.ButtonItem();
            this.bSendToFront = new DevComponents.DotNetBar.ButtonItem();
            this.bSendToBack = new DevComponents.DotNetBar.ButtonItem();
            this.bLockItem = new DevComponents.DotNetBar.ButtonItem();
            this.ItemContainer30 = new DevComponents.DotNetBar.ItemContainer();
            this.bLineWeight = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem35 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem38 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem39 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem40 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem41 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem42 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem43 = new DevComponents.DotNetBar.ButtonItem();
            this.bLineColor = new DevComponents.DotNetBar.ColorPickerDropDown();
            this.bBackColor = new DevComponents.DotNetBar.ColorPickerDropDown();
            this.btnAddImage = new DevComponents.DotNetBar.ButtonItem();
            this.btnInsertImage = new DevComponents.DotNetBar.ButtonItem();
            this.btnModifyImage = new DevComponents.DotNetBar.ButtonItem();
            this.btnClearImage = new DevComponents.DotNetBar.ButtonItem();
            this.btnProductImages = new DevComponents.DotNetBar.ButtonItem();
            this.groupClipBoard2 = new DevComponents.DotNetBar.RibbonBar();
            this.bPaste2 = new DevComponents.DotNetBar.ButtonItem();
            this.ItemContainer19 = new DevComponents.DotNetBar.ItemContainer();
            this.bCut2 = new DevComponents.DotNetBar.ButtonItem();
            this.bCopy2 = new DevComponents.DotNetBar.ButtonItem();
            this.tDelete = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBarMergeContainer1 = new DevComponents.DotNetBar.RibbonBarMergeContainer();
            this.ribbonBar1 = new DevComponents.DotNetBar.RibbonBar();
            this.itemContainer1 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem58 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem62 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer8 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem63 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem60 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem61 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer2 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem74 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem75 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem76 = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer9 = new DevComponents.DotNetBar.ItemContainer();
            this.buttonItem59 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem65 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem64 = new DevComponents.DotNetBar.ButtonItem();
            this.groupAddGeneral = new DevComponents.DotNetBar.RibbonBar();
            this.btnToolsImages = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolsNotes = new DevComponents.DotNetBar.ButtonItem();
            this.LabelItem12 = new DevComponents.DotNetBar.LabelItem();
            this.galUserNotes = new DevComponents.DotNetBar.GalleryContainer();
            this.ButtonItem32 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem15 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem44 = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolsPDF = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolShapes = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolsTable = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolTableContainer = new DevComponents.DotNetBar.ControlContainerItem();
            this.btnTemplates = new DevComponents.DotNetBar.ButtonItem();
            this.LabelItem11 = new DevComponents.DotNetBar.LabelItem();
            this.galUserTemplates = new DevComponents.DotNetBar.GalleryContainer();
            this.ButtonItem10 = new DevComponents.DotNetBar.ButtonItem();
            this.groupViews = new DevComponents.DotNetBar.RibbonBar();
            this.galViews = new DevComponents.DotNetBar.GalleryContainer();
            this.ButtonItem18 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem19 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem21 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem16 = new DevComponents.DotNetBar.ButtonItem();
            this.groupAddVisual = new DevComponents.DotNetBar.RibbonBar();
            this.ButtonItem29 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem25 = new DevComponents.DotNetBar.ButtonItem();
            this.btnTitleBlock = new DevComponents.DotNetBar.ButtonItem();
            this.LabelItem14 = new DevComponents.DotNetBar.LabelItem();
            this.galUserTitleBlocks1 = new DevComponents.DotNetBar.GalleryContainer();
            this.btnSyncTitleBlocks2 = new DevComponents.DotNetBar.ButtonItem();
            this.ButtonItem22 = new DevComponents.DotNetBar.ButtonItem();
            this.btnProducts2 = new DevComponents.DotNetBar.ButtonItem();
            this.btnViews = new DevComponents.DotNetBar.ButtonItem();
            this.snapshotGallery = new DevComponents.DotNetBar.GalleryContainer();
            this.ribbonBarMergeContainer2.SuspendLayout();
            this.ribbonBarMergeContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbonBarMergeContainer2
            // 
            this.ribbonBarMergeContainer2.AutoActivateTab = false;
            this.ribbonBarMergeContainer2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ribbonBarMergeContainer2.Controls.Add(this.groupClipBoard3);
            this.ribbonBarMergeContainer2.Controls.Add(this.groupIllustration);
            this.ribbonBarMergeContainer2.Controls.Add(this.groupView);
            this.ribbonBarMergeContainer2.Controls.Add(this.groupTable);
            this.ribbonBarMergeContainer2.Controls.Add(this.groupText);
            this.ribbonBarMergeContainer2.Controls.Add(this.groupItem);
            this.ribbonBarMergeContainer2.Controls.Add(this.groupClipBoard2);
            this.ribbonBarMergeContainer2.Enabled = false;
            this.ribbonBarMergeContainer2.Location = new System.Drawing.Point(10, 138);
            this.ribbonBarMergeContainer2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ribbonBarMergeContainer2.MergeRibbonTabItemIndex = 3;
            this.ribbonBarMergeContainer2.Name = "ribbonBarMergeContainer2";
            this.ribbonBarMergeContainer2.RibbonTabText = "MODIFY";
            this.ribbonBarMergeContainer2.Size = new System.Drawing.Size(1892, 111);
            this.ribbonBarMergeContainer2.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBarMergeContainer2.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBarMergeContainer2.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBarMergeContainer2.TabIndex = 12;
            this.ribbonBarMergeContainer2.Visible = false;
            // 
            // groupClipBoard3
            // 
            this.groupClipBoard3.AntiAlias = false;
            this.groupClipBoard3.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.groupClipBoard3.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupClipBoard3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupClipBoard3.ContainerControlProcessDialogKey = true;
            this.groupClipBoard3.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupClipBoard3.DragDropSupport = true;
            this.groupClipBoard3.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.bPaste3,
            this.itemContainer4});
            this.groupClipBoard3.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupClipBoard3.Location = new System.Drawing.Point(1558, 0);
            this.groupClipBoard3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupClipBoard3.Name = "groupClipBoard3";
            this.groupClipBoard3.Size = new System.Drawing.Size(116, 111);
            this.groupClipBoard3.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupClipBoard3.TabIndex = 48;
            // 
            // 
            // 
            this.groupClipBoard3.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupClipBoard3.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupClipBoard3.TitleVisible = false;
            this.groupClipBoard3.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            this.groupClipBoard3.Visible = false;
            // 
            // bPaste3
            // 
            this.bPaste3.CommandParameter = "paste";
            this.bPaste3.GlobalName = "paste";
            this.bPaste3.Image = ((System.Drawing.Image)(resources.GetObject("bPaste3.Image")));
            this.bPaste3.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.bPaste3.Name = "bPaste3";
            this.bPaste3.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.bPaste3.Text = "&Paste";
            this.bPaste3.Tooltip = "Paste page item(s)";
            // 
            // itemContainer4
            // 
            // 
            // 
            // 
            this.itemContainer4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer4.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer4.Name = "itemContainer4";
            this.itemContainer4.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.bCut3,
            this.bCopy3});
            // 
            // 
            // 
            this.itemContainer4.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer4.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // bCut3
            // 
            this.bCut3.CommandParameter = "cut";
            this.bCut3.Enabled = false;
            this.bCut3.GlobalName = "cut";
            this.bCut3.Image = ((System.Drawing.Image)(resources.GetObject("bCut3.Image")));
            this.bCut3.Name = "bCut3";
            this.bCut3.Text = "Cut";
            this.bCut3.Tooltip = "Cut page item(s)";
            // 
            // bCopy3
            // 
            this.bCopy3.CommandParameter = "copy";
            this.bCopy3.Enabled = false;
            this.bCopy3.GlobalName = "copy";
            this.bCopy3.Image = ((System.Drawing.Image)(resources.GetObject("bCopy3.Image")));
            this.bCopy3.Name = "bCopy3";
            this.bCopy3.Text = "Copy";
            this.bCopy3.Tooltip = "Copy page item(s)";
            // 
            // groupIllustration
            // 
            this.groupIllustration.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.groupIllustration.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupIllustration.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupIllustration.ContainerControlProcessDialogKey = true;
            this.groupIllustration.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupIllustration.DragDropSupport = true;
            this.groupIllustration.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnIllustrationViews,
            this.ItemContainer20,
            this.ItemContainer7});
            this.groupIllustration.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupIllustration.Location = new System.Drawing.Point(1243, 0);
            this.groupIllustration.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupIllustration.MinimumSize = new System.Drawing.Size(315, 0);
            this.groupIllustration.Name = "groupIllustration";
            this.groupIllustration.Size = new System.Drawing.Size(315, 111);
            this.groupIllustration.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupIllustration.TabIndex = 46;
            this.groupIllustration.Text = "Drawing";
            // 
            // 
            // 
            this.groupIllustration.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupIllustration.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupIllustration.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // btnIllustrationViews
            // 
            this.btnIllustrationViews.AutoExpandOnClick = true;
            this.btnIllustrationViews.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnIllustrationViews.CommandParameter = " ";
            this.btnIllustrationViews.Image = ((System.Drawing.Image)(resources.GetObject("btnIllustrationViews.Image")));
            this.btnIllustrationViews.ImageFixedSize = new System.Drawing.Size(32, 32);
            this.btnIllustrationViews.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnIllustrationViews.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Center;
            this.btnIllustrationViews.Name = "btnIllustrationViews";
            this.btnIllustrationViews.Text = "View";
            this.btnIllustrationViews.Tooltip = "Select view";
            // 
            // ItemContainer20
            // 
            // 
            // 
            // 
            this.ItemContainer20.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer20.ItemSpacing = 6;
            this.ItemContainer20.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.ItemContainer20.MinimumSize = new System.Drawing.Size(180, 0);
            this.ItemContainer20.Name = "ItemContainer20";
            this.ItemContainer20.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ItemContainer21});
            // 
            // 
            // 
            this.ItemContainer20.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer20.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // ItemContainer21
            // 
            // 
            // 
            // 
            this.ItemContainer21.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer21.ItemSpacing = 0;
            this.ItemContainer21.Name = "ItemContainer21";
            this.ItemContainer21.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.chkShowScale,
            this.cmbScaleFrom,
            this.cmbScaleTo,
            this.lblScaleTo});
            // 
            // 
            // 
            this.ItemContainer21.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // chkShowScale
            // 
            this.chkShowScale.Name = "chkShowScale";
            this.chkShowScale.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.cmbIllustrationViews});
            this.chkShowScale.Text = "Scale:";
            this.chkShowScale.Tooltip = "Lock illustration to scale";
            // 
            // cmbIllustrationViews
            // 
            this.cmbIllustrationViews.AlwaysShowCaption = true;
            this.cmbIllustrationViews.Caption = " View:";
            this.cmbIllustrationViews.ComboWidth = 75;
            this.cmbIllustrationViews.DropDownHeight = 160;
            this.cmbIllustrationViews.IsStandalone = true;
            this.cmbIllustrationViews.ItemHeight = 17;
            this.cmbIllustrationViews.Name = "cmbIllustrationViews";
            this.cmbIllustrationViews.Stretch = true;
            // 
            // cmbScaleFrom
            // 
            this.cmbScaleFrom.AlwaysShowCaption = true;
            this.cmbScaleFrom.ComboWidth = 70;
            this.cmbScaleFrom.DropDownHeight = 160;
            this.cmbScaleFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cmbScaleFrom.IsStandalone = true;
            this.cmbScaleFrom.ItemHeight = 17;
            this.cmbScaleFrom.Name = "cmbScaleFrom";
            // 
            // cmbScaleTo
            // 
            this.cmbScaleTo.AlwaysShowCaption = true;
            this.cmbScaleTo.Caption = "\'= ";
            this.cmbScaleTo.ComboWidth = 70;
            this.cmbScaleTo.DropDownHeight = 160;
            this.cmbScaleTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cmbScaleTo.IsStandalone = true;
            this.cmbScaleTo.ItemHeight = 17;
            this.cmbScaleTo.Name = "cmbScaleTo";
            // 
            // lblScaleTo
            // 
            this.lblScaleTo.Name = "lblScaleTo";
            this.lblScaleTo.Text = "\'";
            // 
            // ItemContainer7
            // 
            // 
            // 
            // 
            this.ItemContainer7.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer7.Name = "ItemContainer7";
            this.ItemContainer7.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnShowContours,
            this.btnShowLumLabels,
            this.btnShowTemplates,
            this.btnShowFilledSymbols,
            this.btnShowPhotomWebs,
            this.btnIllLayers,
            this.btnOutlines,
            this.btnViewCrop});
            // 
            // 
            // 
            this.ItemContainer7.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnShowContours
            // 
            this.btnShowContours.BeginGroup = true;
            this.btnShowContours.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowContours.CommandParameter = "showcontours";
            this.btnShowContours.Image = ((System.Drawing.Image)(resources.GetObject("btnShowContours.Image")));
            this.btnShowContours.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowContours.Name = "btnShowContours";
            this.btnShowContours.Text = "Contours";
            // 
            // btnShowLumLabels
            // 
            this.btnShowLumLabels.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowLumLabels.CommandParameter = "showluminairelabels";
            this.btnShowLumLabels.Image = ((System.Drawing.Image)(resources.GetObject("btnShowLumLabels.Image")));
            this.btnShowLumLabels.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowLumLabels.Name = "btnShowLumLabels";
            this.btnShowLumLabels.Text = "Labels";
            // 
            // btnShowTemplates
            // 
            this.btnShowTemplates.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowTemplates.CommandParameter = "showtemplates";
            this.btnShowTemplates.Image = ((System.Drawing.Image)(resources.GetObject("btnShowTemplates.Image")));
            this.btnShowTemplates.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowTemplates.Name = "btnShowTemplates";
            this.btnShowTemplates.Text = "Templates";
            // 
            // btnShowFilledSymbols
            // 
            this.btnShowFilledSymbols.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowFilledSymbols.CommandParameter = "showfillsymbols";
            this.btnShowFilledSymbols.Image = ((System.Drawing.Image)(resources.GetObject("btnShowFilledSymbols.Image")));
            this.btnShowFilledSymbols.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowFilledSymbols.Name = "btnShowFilledSymbols";
            this.btnShowFilledSymbols.Text = "Symbol";
            // 
            // btnShowPhotomWebs
            // 
            this.btnShowPhotomWebs.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnShowPhotomWebs.CommandParameter = "showphotomweb";
            this.btnShowPhotomWebs.Image = ((System.Drawing.Image)(resources.GetObject("btnShowPhotomWebs.Image")));
            this.btnShowPhotomWebs.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnShowPhotomWebs.Name = "btnShowPhotomWebs";
            this.btnShowPhotomWebs.Text = "Web";
            // 
            // btnIllLayers
            // 
            this.btnIllLayers.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnIllLayers.Image = ((System.Drawing.Image)(resources.GetObject("btnIllLayers.Image")));
            this.btnIllLayers.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnIllLayers.Name = "btnIllLayers";
            this.btnIllLayers.Text = "Layers";
            // 
            // btnOutlines
            // 
            this.btnOutlines.AutoExpandOnClick = true;
            this.btnOutlines.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnOutlines.CommandParameter = "showmasks";
            this.btnOutlines.Image = ((System.Drawing.Image)(resources.GetObject("btnOutlines.Image")));
            this.btnOutlines.ImagePaddingHorizontal = 10;
            this.btnOutlines.ImagePaddingVertical = 0;
            this.btnOutlines.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnOutlines.Name = "btnOutlines";
            this.btnOutlines.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnShowCalcOutlines,
            this.btnShowMaskZones,
            this.btnShowStatOutlines});
            this.btnOutlines.Text = "Outlines";
            // 
            // btnShowCalcOutlines
            // 
            this.btnShowCalcOutlines.CommandParameter = "showcalcoutlines";
            this.btnShowCalcOutlines.Name = "btnShowCalcOutlines";
            this.btnShowCalcOutlines.Text = "Display Calc Zone Outlines";
            // 
            // btnShowMaskZones
            // 
            this.btnShowMaskZones.CommandParameter = "showmasks";
            this.btnShowMaskZones.Name = "btnShowMaskZones";
            this.btnShowMaskZones.Text = "Display Mask Zone Outlines";
            // 
            // btnShowStatOutlines
            // 
            this.btnShowStatOutlines.CommandParameter = "showstatoutlines";
            this.btnShowStatOutlines.Name = "btnShowStatOutlines";
            this.btnShowStatOutlines.Text = "Display Statistical Zone Outlines";
            // 
            // btnViewCrop
            // 
            this.btnViewCrop.BeginGroup = true;
            this.btnViewCrop.CommandParameter = "crop2";
            this.btnViewCrop.GlobalItem = false;
            this.btnViewCrop.GlobalName = "CropView";
            this.btnViewCrop.Image = ((System.Drawing.Image)(resources.GetObject("btnViewCrop.Image")));
            this.btnViewCrop.ImagePaddingHorizontal = 12;
            this.btnViewCrop.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnViewCrop.Name = "btnViewCrop";
            this.btnViewCrop.NotificationMarkOffset = new System.Drawing.Point(1, 1);
            this.btnViewCrop.SplitButton = true;
            this.btnViewCrop.Text = "Crop Selection";
            this.btnViewCrop.Tooltip = "Creates a new drawing of just a cropped area";
            // 
            // groupView
            // 
            this.groupView.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.groupView.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupView.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupView.ContainerControlProcessDialogKey = true;
            this.groupView.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupView.DragDropSupport = true;
            this.groupView.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ButtonItem30});
            this.groupView.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupView.Location = new System.Drawing.Point(1177, 0);
            this.groupView.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupView.Name = "groupView";
            this.groupView.Size = new System.Drawing.Size(66, 111);
            this.groupView.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupView.TabIndex = 45;
            this.groupView.Text = "View";
            // 
            // 
            // 
            this.groupView.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupView.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // ButtonItem30
            // 
            this.ButtonItem30.BeginGroup = true;
            this.ButtonItem30.CommandParameter = "crop";
            this.ButtonItem30.GlobalItem = false;
            this.ButtonItem30.GlobalName = "CropView";
            this.ButtonItem30.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem30.Image")));
            this.ButtonItem30.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.ButtonItem30.Name = "ButtonItem30";
            this.ButtonItem30.SplitButton = true;
            this.ButtonItem30.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ButtonItem45,
            this.btnViewCropRemove});
            this.ButtonItem30.Text = "Crop";
            // 
            // ButtonItem45
            // 
            this.ButtonItem45.CommandParameter = "crop";
            this.ButtonItem45.Name = "ButtonItem45";
            this.ButtonItem45.Text = "&Crop View";
            // 
            // btnViewCropRemove
            // 
            this.btnViewCropRemove.CommandParameter = "removecrop";
            this.btnViewCropRemove.Name = "btnViewCropRemove";
            this.btnViewCropRemove.Text = "&Reset View";
            // 
            // groupTable
            // 
            this.groupTable.AntiAlias = false;
            this.groupTable.AutoOverflowEnabled = false;
            // 
            // 
            // 
            this.groupTable.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupTable.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupTable.ContainerControlProcessDialogKey = true;
            this.groupTable.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupTable.DragDropSupport = true;
            this.groupTable.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.TableBar});
            this.groupTable.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.groupTable.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupTable.Location = new System.Drawing.Point(922, 0);
            this.groupTable.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupTable.Name = "groupTable";
            this.groupTable.ResizeItemsToFit = false;
            this.groupTable.Size = new System.Drawing.Size(255, 111);
            this.groupTable.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupTable.TabIndex = 43;
            this.groupTable.Text = "Table";
            // 
            // 
            // 
            this.groupTable.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupTable.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupTable.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // TableBar
            // 
            // 
            // 
            // 
            this.TableBar.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.TableBar.Name = "TableBar";
            this.TableBar.ResizeItemsToFit = false;
            this.TableBar.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnColumns,
            this.btnRows,
            this.ButtonItem34});
            // 
            // 
            // 
            this.TableBar.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnColumns
            // 
            this.btnColumns.AutoCollapseOnClick = false;
            this.btnColumns.AutoExpandOnClick = true;
            this.btnColumns.Image = ((System.Drawing.Image)(resources.GetObject("btnColumns.Image")));
            this.btnColumns.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnColumns.Name = "btnColumns";
            this.btnColumns.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ButtonItem4});
            this.btnColumns.Text = "Columns";
            // 
            // ButtonItem4
            // 
            this.ButtonItem4.Name = "ButtonItem4";
            this.ButtonItem4.Text = "ButtonItem11";
            // 
            // btnRows
            // 
            this.btnRows.AutoExpandOnClick = true;
            this.btnRows.BeginGroup = true;
            this.btnRows.Image = ((System.Drawing.Image)(resources.GetObject("btnRows.Image")));
            this.btnRows.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnRows.Name = "btnRows";
            this.btnRows.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnNewRow,
            this.btnInsertRow,
            this.btnRemoveRow,
            this.btnExpandAllRows,
            this.btnCollapseAll});
            this.btnRows.Text = "Rows";
            // 
            // btnNewRow
            // 
            this.btnNewRow.CommandParameter = "addrow";
            this.btnNewRow.GlobalName = "addrow";
            this.btnNewRow.Name = "btnNewRow";
            this.btnNewRow.Text = "Add Row";
            // 
            // btnInsertRow
            // 
            this.btnInsertRow.CommandParameter = "insertrow";
            this.btnInsertRow.GlobalName = "insertrow";
            this.btnInsertRow.Name = "btnInsertRow";
            this.btnInsertRow.Text = "Insert Row";
            // 
            // btnRemoveRow
            // 
            this.btnRemoveRow.CommandParameter = "removerow";
            this.btnRemoveRow.GlobalName = "removerow";
            this.btnRemoveRow.Name = "btnRemoveRow";
            this.btnRemoveRow.Text = "Remove Row";
            // 
            // btnExpandAllRows
            // 
            this.btnExpandAllRows.BeginGroup = true;
            this.btnExpandAllRows.CommandParameter = "expandall";
            this.btnExpandAllRows.Name = "btnExpandAllRows";
            this.btnExpandAllRows.Text = "&Expand all Rows";
            // 
            // btnCollapseAll
            // 
            this.btnCollapseAll.CommandParameter = "collapseall";
            this.btnCollapseAll.Name = "btnCollapseAll";
            this.btnCollapseAll.Text = "&Collapse all Rows";
            // 
            // ButtonItem34
            // 
            this.ButtonItem34.BeginGroup = true;
            this.ButtonItem34.CommandParameter = "exporttable";
            this.ButtonItem34.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem34.Image")));
            this.ButtonItem34.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.ButtonItem34.Name = "ButtonItem34";
            this.ButtonItem34.Text = "Export";
            // 
            // groupText
            // 
            this.groupText.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.groupText.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupText.ContainerControlProcessDialogKey = true;
            this.groupText.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupText.DragDropSupport = true;
            this.groupText.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ItemContainer23});
            this.groupText.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupText.Location = new System.Drawing.Point(535, 0);
            this.groupText.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupText.Name = "groupText";
            this.groupText.Size = new System.Drawing.Size(387, 111);
            this.groupText.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupText.TabIndex = 42;
            this.groupText.Text = "Text";
            // 
            // 
            // 
            this.groupText.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupText.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupText.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // ItemContainer23
            // 
            // 
            // 
            // 
            this.ItemContainer23.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer23.ItemSpacing = 3;
            this.ItemContainer23.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.ItemContainer23.Name = "ItemContainer23";
            this.ItemContainer23.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer3,
            this.ItemContainer6});
            // 
            // 
            // 
            this.ItemContainer23.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // itemContainer3
            // 
            // 
            // 
            // 
            this.itemContainer3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer3.BeginGroup = true;
            this.itemContainer3.ItemSpacing = 0;
            this.itemContainer3.Name = "itemContainer3";
            this.itemContainer3.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.comboFont,
            this.comboFontSize,
            this.btnResetFonts});
            // 
            // 
            // 
            this.itemContainer3.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // comboFont
            // 
            this.comboFont.ComboWidth = 175;
            this.comboFont.DropDownHeight = 400;
            this.comboFont.DropDownWidth = 242;
            this.comboFont.FontCombo = true;
            this.comboFont.ItemHeight = 14;
            this.comboFont.Name = "comboFont";
            // 
            // comboFontSize
            // 
            this.comboFontSize.ComboWidth = 45;
            this.comboFontSize.DropDownHeight = 160;
            this.comboFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.comboFontSize.ItemHeight = 17;
            this.comboFontSize.Name = "comboFontSize";
            // 
            // btnResetFonts
            // 
            this.btnResetFonts.CommandParameter = "fontreset";
            this.btnResetFonts.Image = ((System.Drawing.Image)(resources.GetObject("btnResetFonts.Image")));
            this.btnResetFonts.Name = "btnResetFonts";
            this.btnResetFonts.Tooltip = "Reset page fonts(PROMPTED)";
            // 
            // ItemContainer6
            // 
            // 
            // 
            // 
            this.ItemContainer6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer6.BeginGroup = true;
            this.ItemContainer6.Name = "ItemContainer6";
            this.ItemContainer6.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnBold,
            this.btnItalic,
            this.btnUnderline,
            this.TextLeft,
            this.TextCenter,
            this.TextRight,
            this.btnTextvAlign,
            this.bTextColor});
            // 
            // 
            // 
            this.ItemContainer6.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnBold
            // 
            this.btnBold.CommandParameter = "setbold";
            this.btnBold.Image = ((System.Drawing.Image)(resources.GetObject("btnBold.Image")));
            this.btnBold.Name = "btnBold";
            this.btnBold.Text = "Bold";
            // 
            // btnItalic
            // 
            this.btnItalic.CommandParameter = "setitalic";
            this.btnItalic.Image = ((System.Drawing.Image)(resources.GetObject("btnItalic.Image")));
            this.btnItalic.Name = "btnItalic";
            this.btnItalic.Text = "Italic";
            // 
            // btnUnderline
            // 
            this.btnUnderline.CommandParameter = "setunderline";
            this.btnUnderline.Image = ((System.Drawing.Image)(resources.GetObject("btnUnderline.Image")));
            this.btnUnderline.Name = "btnUnderline";
            this.btnUnderline.Text = "Underline";
            // 
            // TextLeft
            // 
            this.TextLeft.CommandParameter = "alignleft";
            this.TextLeft.Image = ((System.Drawing.Image)(resources.GetObject("TextLeft.Image")));
            this.TextLeft.Name = "TextLeft";
            this.TextLeft.Text = "Align Left";
            // 
            // TextCenter
            // 
            this.TextCenter.CommandParameter = "aligncenter";
            this.TextCenter.Image = ((System.Drawing.Image)(resources.GetObject("TextCenter.Image")));
            this.TextCenter.Name = "TextCenter";
            this.TextCenter.Text = "Align Center";
            // 
            // TextRight
            // 
            this.TextRight.CommandParameter = "alignright";
            this.TextRight.Image = ((System.Drawing.Image)(resources.GetObject("TextRight.Image")));
            this.TextRight.Name = "TextRight";
            this.TextRight.Text = "Align Right";
            // 
            // btnTextvAlign
            // 
            this.btnTextvAlign.AutoExpandOnClick = true;
            this.btnTextvAlign.Image = ((System.Drawing.Image)(resources.GetObject("btnTextvAlign.Image")));
            this.btnTextvAlign.Name = "btnTextvAlign";
            this.btnTextvAlign.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnvAlignT,
            this.btnvAlignM,
            this.btnvAlignB});
            this.btnTextvAlign.Text = "ButtonItem32";
            // 
            // btnvAlignT
            // 
            this.btnvAlignT.CommandParameter = "valigntop";
            this.btnvAlignT.Image = ((System.Drawing.Image)(resources.GetObject("btnvAlignT.Image")));
            this.btnvAlignT.Name = "btnvAlignT";
            this.btnvAlignT.OptionGroup = "textvalign";
            this.btnvAlignT.Text = "&Top";
            // 
            // btnvAlignM
            // 
            this.btnvAlignM.CommandParameter = "valignmiddle";
            this.btnvAlignM.Image = ((System.Drawing.Image)(resources.GetObject("btnvAlignM.Image")));
            this.btnvAlignM.Name = "btnvAlignM";
            this.btnvAlignM.OptionGroup = "textvalign";
            this.btnvAlignM.Text = "&Middle";
            // 
            // btnvAlignB
            // 
            this.btnvAlignB.CommandParameter = "valignbottom";
            this.btnvAlignB.Image = ((System.Drawing.Image)(resources.GetObject("btnvAlignB.Image")));
            this.btnvAlignB.Name = "btnvAlignB";
            this.btnvAlignB.OptionGroup = "textvalign";
            this.btnvAlignB.Text = "&Bottom";
            // 
            // bTextColor
            // 
            this.bTextColor.AutoExpandOnClick = true;
            this.bTextColor.CommandParameter = "";
            this.bTextColor.Image = ((System.Drawing.Image)(resources.GetObject("bTextColor.Image")));
            this.bTextColor.Name = "bTextColor";
            this.bTextColor.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 14, 16, 4);
            this.bTextColor.Text = "Text Color";
            // 
            // groupItem
            // 
            this.groupItem.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.groupItem.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupItem.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupItem.ContainerControlProcessDialogKey = true;
            this.groupItem.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupItem.DragDropSupport = true;
            this.groupItem.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.bSaveAs,
            this.ItemContainer28,
            this.btnAddImage});
            this.groupItem.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupItem.Location = new System.Drawing.Point(189, 0);
            this.groupItem.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupItem.Name = "groupItem";
            this.groupItem.Padding = new System.Windows.Forms.Padding(0, 25, 0, 0);
            this.groupItem.Size = new System.Drawing.Size(346, 111);
            this.groupItem.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupItem.TabIndex = 41;
            this.groupItem.Text = "Format";
            // 
            // 
            // 
            this.groupItem.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupItem.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupItem.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // bSaveAs
            // 
            this.bSaveAs.AutoExpandOnClick = true;
            this.bSaveAs.CommandParameter = "";
            this.bSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("bSaveAs.Image")));
            this.bSaveAs.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.bSaveAs.Name = "bSaveAs";
            this.bSaveAs.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnSaveOBJ2,
            this.btnSaveOBJ1});
            this.bSaveAs.Text = "Templates";
            this.bSaveAs.Tooltip = "Save page item as...";
            // 
            // btnSaveOBJ2
            // 
            this.btnSaveOBJ2.CommandParameter = "setdefaultobject";
            this.btnSaveOBJ2.GlobalName = "setdefaultobject";
            this.btnSaveOBJ2.Name = "btnSaveOBJ2";
            this.btnSaveOBJ2.Text = "Save as Default";
            this.btnSaveOBJ2.Tooltip = "Save as your default item template";
            // 
            // btnSaveOBJ1
            // 
            this.btnSaveOBJ1.BeginGroup = true;
            this.btnSaveOBJ1.CommandParameter = "saveobject";
            this.btnSaveOBJ1.Name = "btnSaveOBJ1";
            this.btnSaveOBJ1.Text = "Save as User Template...";
            this.btnSaveOBJ1.Tooltip = "Save to user template library";
            // 
            // ItemContainer28
            // 
            // 
            // 
            // 
            this.ItemContainer28.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer28.ItemSpacing = 3;
            this.ItemContainer28.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.ItemContainer28.Name = "ItemContainer28";
            this.ItemContainer28.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ItemContainer29,
            this.ItemContainer30});
            // 
            // 
            // 
            this.ItemContainer28.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer28.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // ItemContainer29
            // 
            // 
            // 
            // 
            this.ItemContainer29.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer29.BeginGroup = true;
            this.ItemContainer29.Name = "ItemContainer29";
            this.ItemContainer29.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.bProperties,
            this.bSendToFront,
            this.bSendToBack,
            this.bLockItem});
            // 
            // 
            // 
            this.ItemContainer29.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // bProperties
            // 
            this.bProperties.CommandParameter = "showprops";
            this.bProperties.Image = ((System.Drawing.Image)(resources.GetObject("bProperties.Image")));
            this.bProperties.Name = "bProperties";
            this.bProperties.Text = "ButtonItem31";
            // 
            // bSendToFront
            // 
            this.bSendToFront.CommandParameter = "sendtofront";
            this.bSendToFront.Image = ((System.Drawing.Image)(resources.GetObject("bSendToFront.Image")));
            this.bSendToFront.Name = "bSendToFront";
            this.bSendToFront.Text = "Bring to front";
            this.bSendToFront.Tooltip = "Bring item to the front";
            // 
            // bSendToBack
            // 
            this.bSendToBack.CommandParameter = "sendtoback";
            this.bSendToBack.Image = ((System.Drawing.Image)(resources.GetObject("bSendToBack.Image")));
            this.bSendToBack.Name = "bSendToBack";
            this.bSendToBack.Text = "Send to back";
            this.bSendToBack.Tooltip = "Send item to the back";
            // 
            // bLockItem
            // 
            this.bLockItem.CommandParameter = "itemlock";
            this.bLockItem.Image = ((System.Drawing.Image)(resources.GetObject("bLockItem.Image")));
            this.bLockItem.Name = "bLockItem";
            this.bLockItem.Text = "Lock";
            this.bLockItem.Tooltip = "Lock page item position";
            // 
            // ItemContainer30
            // 
            // 
            // 
            // 
            this.ItemContainer30.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer30.BeginGroup = true;
            this.ItemContainer30.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.ItemContainer30.Name = "ItemContainer30";
            this.ItemContainer30.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.bLineWeight,
            this.bLineColor,
            this.bBackColor});
            // 
            // 
            // 
            this.ItemContainer30.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // bLineWeight
            // 
            this.bLineWeight.AutoExpandOnClick = true;
            this.bLineWeight.Image = ((System.Drawing.Image)(resources.GetObject("bLineWeight.Image")));
            this.bLineWeight.Name = "bLineWeight";
            this.bLineWeight.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ButtonItem35,
            this.ButtonItem38,
            this.ButtonItem39,
            this.ButtonItem40,
            this.ButtonItem41,
            this.ButtonItem42,
            this.ButtonItem43});
            this.bLineWeight.Text = "ButtonItem34";
            // 
            // ButtonItem35
            // 
            this.ButtonItem35.CommandParameter = "lineweight";
            this.ButtonItem35.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem35.Image")));
            this.ButtonItem35.Name = "ButtonItem35";
            this.ButtonItem35.OptionGroup = "lineweight";
            this.ButtonItem35.Tag = "0";
            this.ButtonItem35.Text = "None";
            // 
            // ButtonItem38
            // 
            this.ButtonItem38.CommandParameter = "lineweight";
            this.ButtonItem38.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem38.Image")));
            this.ButtonItem38.Name = "ButtonItem38";
            this.ButtonItem38.OptionGroup = "lineweight";
            this.ButtonItem38.Tag = "1";
            this.ButtonItem38.Text = "Thin";
            // 
            // ButtonItem39
            // 
            this.ButtonItem39.CommandParameter = "lineweight";
            this.ButtonItem39.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem39.Image")));
            this.ButtonItem39.Name = "ButtonItem39";
            this.ButtonItem39.OptionGroup = "lineweight";
            this.ButtonItem39.Tag = "2";
            this.ButtonItem39.Text = "Thick";
            // 
            // ButtonItem40
            // 
            this.ButtonItem40.CommandParameter = "lineweight";
            this.ButtonItem40.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem40.Image")));
            this.ButtonItem40.Name = "ButtonItem40";
            this.ButtonItem40.OptionGroup = "lineweight";
            this.ButtonItem40.Tag = "3";
            this.ButtonItem40.Text = "Thicker";
            // 
            // ButtonItem41
            // 
            this.ButtonItem41.CommandParameter = "lineweight";
            this.ButtonItem41.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem41.Image")));
            this.ButtonItem41.Name = "ButtonItem41";
            this.ButtonItem41.OptionGroup = "lineweight";
            this.ButtonItem41.Tag = "4";
            this.ButtonItem41.Text = "Thicker 2";
            // 
            // ButtonItem42
            // 
            this.ButtonItem42.CommandParameter = "lineweight";
            this.ButtonItem42.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem42.Image")));
            this.ButtonItem42.Name = "ButtonItem42";
            this.ButtonItem42.OptionGroup = "lineweight";
            this.ButtonItem42.Tag = "5";
            this.ButtonItem42.Text = "Thicker 3";
            // 
            // ButtonItem43
            // 
            this.ButtonItem43.CommandParameter = "lineweight";
            this.ButtonItem43.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem43.Image")));
            this.ButtonItem43.Name = "ButtonItem43";
            this.ButtonItem43.OptionGroup = "lineweight";
            this.ButtonItem43.Tag = "6";
            this.ButtonItem43.Text = "Thickest";
            // 
            // bLineColor
            // 
            this.bLineColor.AutoExpandOnClick = true;
            this.bLineColor.Image = ((System.Drawing.Image)(resources.GetObject("bLineColor.Image")));
            this.bLineColor.Name = "bLineColor";
            this.bLineColor.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 14, 16, 4);
            this.bLineColor.Text = "ColorPickerDropDown1";
            // 
            // bBackColor
            // 
            this.bBackColor.AutoExpandOnClick = true;
            this.bBackColor.Image = ((System.Drawing.Image)(resources.GetObject("bBackColor.Image")));
            this.bBackColor.Name = "bBackColor";
            this.bBackColor.SelectedColorImageRectangle = new System.Drawing.Rectangle(0, 13, 18, 5);
            this.bBackColor.Text = "Fill Color";
            // 
            // btnAddImage
            // 
            this.btnAddImage.CommandParameter = "modifyimage";
            this.btnAddImage.GlobalName = " ";
            this.btnAddImage.Image = ((System.Drawing.Image)(resources.GetObject("btnAddImage.Image")));
            this.btnAddImage.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnAddImage.Name = "btnAddImage";
            this.btnAddImage.SplitButton = true;
            this.btnAddImage.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnInsertImage,
            this.btnModifyImage,
            this.btnClearImage,
            this.btnProductImages});
            this.btnAddImage.Text = "Image";
            // 
            // btnInsertImage
            // 
            this.btnInsertImage.CommandParameter = "insertimage";
            this.btnInsertImage.GlobalName = "insertimage";
            this.btnInsertImage.Name = "btnInsertImage";
            this.btnInsertImage.Text = "&Insert";
            // 
            // btnModifyImage
            // 
            this.btnModifyImage.CommandParameter = "modifyimage";
            this.btnModifyImage.Name = "btnModifyImage";
            this.btnModifyImage.Text = "&Modify";
            // 
            // btnClearImage
            // 
            this.btnClearImage.CommandParameter = "clearimage";
            this.btnClearImage.GlobalName = "clearimage";
            this.btnClearImage.Name = "btnClearImage";
            this.btnClearImage.Text = "&Clear";
            // 
            // btnProductImages
            // 
            this.btnProductImages.BeginGroup = true;
            this.btnProductImages.CommandParameter = "updateproductimages";
            this.btnProductImages.GlobalName = "updateproductimages";
            this.btnProductImages.Name = "btnProductImages";
            this.btnProductImages.Text = "&Product Images...";
            this.btnProductImages.Visible = false;
            // 
            // groupClipBoard2
            // 
            this.groupClipBoard2.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.groupClipBoard2.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupClipBoard2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupClipBoard2.ContainerControlProcessDialogKey = true;
            this.groupClipBoard2.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupClipBoard2.DragDropSupport = true;
            this.groupClipBoard2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.bPaste2,
            this.ItemContainer19,
            this.tDelete});
            this.groupClipBoard2.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupClipBoard2.Location = new System.Drawing.Point(0, 0);
            this.groupClipBoard2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupClipBoard2.Name = "groupClipBoard2";
            this.groupClipBoard2.Size = new System.Drawing.Size(189, 111);
            this.groupClipBoard2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupClipBoard2.TabIndex = 40;
            this.groupClipBoard2.Text = "Edit";
            // 
            // 
            // 
            this.groupClipBoard2.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupClipBoard2.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupClipBoard2.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // bPaste2
            // 
            this.bPaste2.CommandParameter = "paste";
            this.bPaste2.GlobalName = "paste";
            this.bPaste2.Image = ((System.Drawing.Image)(resources.GetObject("bPaste2.Image")));
            this.bPaste2.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.bPaste2.Name = "bPaste2";
            this.bPaste2.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.bPaste2.Text = "&Paste";
            this.bPaste2.Tooltip = "Paste page item(s)";
            // 
            // ItemContainer19
            // 
            // 
            // 
            // 
            this.ItemContainer19.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ItemContainer19.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.ItemContainer19.Name = "ItemContainer19";
            this.ItemContainer19.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.bCut2,
            this.bCopy2});
            // 
            // 
            // 
            this.ItemContainer19.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // bCut2
            // 
            this.bCut2.CommandParameter = "cut";
            this.bCut2.Enabled = false;
            this.bCut2.GlobalName = "cut";
            this.bCut2.Image = ((System.Drawing.Image)(resources.GetObject("bCut2.Image")));
            this.bCut2.Name = "bCut2";
            this.bCut2.Text = "Cut";
            this.bCut2.Tooltip = "Cut page item(s)";
            // 
            // bCopy2
            // 
            this.bCopy2.CommandParameter = "copy";
            this.bCopy2.Enabled = false;
            this.bCopy2.GlobalName = "copy";
            this.bCopy2.Image = ((System.Drawing.Image)(resources.GetObject("bCopy2.Image")));
            this.bCopy2.Name = "bCopy2";
            this.bCopy2.Text = "Copy";
            this.bCopy2.Tooltip = "Copy page item(s)";
            // 
            // tDelete
            // 
            this.tDelete.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.tDelete.CommandParameter = "delete";
            this.tDelete.Enabled = false;
            this.tDelete.GlobalName = "delete";
            this.tDelete.Image = ((System.Drawing.Image)(resources.GetObject("tDelete.Image")));
            this.tDelete.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.tDelete.Name = "tDelete";
            this.tDelete.Text = "&Delete";
            this.tDelete.Tooltip = "Delete selected page item(s)";
            // 
            // ribbonBarMergeContainer1
            // 
            this.ribbonBarMergeContainer1.AutoActivateTab = false;
            this.ribbonBarMergeContainer1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ribbonBarMergeContainer1.Controls.Add(this.ribbonBar1);
            this.ribbonBarMergeContainer1.Controls.Add(this.groupAddGeneral);
            this.ribbonBarMergeContainer1.Controls.Add(this.groupViews);
            this.ribbonBarMergeContainer1.Controls.Add(this.groupAddVisual);
            this.ribbonBarMergeContainer1.Enabled = false;
            this.ribbonBarMergeContainer1.Location = new System.Drawing.Point(9, 20);
            this.ribbonBarMergeContainer1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ribbonBarMergeContainer1.MergeRibbonTabItemIndex = 2;
            this.ribbonBarMergeContainer1.Name = "ribbonBarMergeContainer1";
            this.ribbonBarMergeContainer1.RibbonTabText = "INSERT";
            this.ribbonBarMergeContainer1.Size = new System.Drawing.Size(1892, 111);
            this.ribbonBarMergeContainer1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBarMergeContainer1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBarMergeContainer1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBarMergeContainer1.TabIndex = 11;
            this.ribbonBarMergeContainer1.Visible = false;
            // 
            // ribbonBar1
            // 
            this.ribbonBar1.AutoOverflowEnabled = true;
            this.ribbonBar1.AutoSizeItems = false;
            // 
            // 
            // 
            this.ribbonBar1.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBar1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBar1.ContainerControlProcessDialogKey = true;
            this.ribbonBar1.Dock = System.Windows.Forms.DockStyle.Left;
            this.ribbonBar1.DragDropSupport = true;
            this.ribbonBar1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ribbonBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer1,
            this.itemContainer8,
            this.itemContainer2,
            this.itemContainer9});
            this.ribbonBar1.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.ribbonBar1.Location = new System.Drawing.Point(1382, 0);
            this.ribbonBar1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ribbonBar1.Name = "ribbonBar1";
            this.ribbonBar1.Size = new System.Drawing.Size(546, 111);
            this.ribbonBar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.ribbonBar1.TabIndex = 53;
            this.ribbonBar1.TabStop = false;
            this.ribbonBar1.Text = "Connection";
            // 
            // 
            // 
            this.ribbonBar1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBar1.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ribbonBar1.TitleVisible = false;
            // 
            // itemContainer1
            // 
            // 
            // 
            // 
            this.itemContainer1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer1.BeginGroup = true;
            this.itemContainer1.ItemSpacing = 0;
            this.itemContainer1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer1.Name = "itemContainer1";
            this.itemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem58,
            this.buttonItem1,
            this.buttonItem62});
            // 
            // 
            // 
            this.itemContainer1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // buttonItem58
            // 
            this.buttonItem58.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem58.CommandParameter = "Arc";
            this.buttonItem58.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem58.Image")));
            this.buttonItem58.ImagePaddingHorizontal = 12;
            this.buttonItem58.ImagePaddingVertical = 4;
            this.buttonItem58.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem58.Name = "buttonItem58";
            this.buttonItem58.Text = "Arc";
            // 
            // buttonItem1
            // 
            this.buttonItem1.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem1.CommandParameter = "line";
            this.buttonItem1.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem1.Image")));
            this.buttonItem1.ImagePaddingHorizontal = 12;
            this.buttonItem1.ImagePaddingVertical = 4;
            this.buttonItem1.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "Line";
            // 
            // buttonItem62
            // 
            this.buttonItem62.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem62.CommandParameter = "Circle";
            this.buttonItem62.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem62.Image")));
            this.buttonItem62.ImagePaddingHorizontal = 12;
            this.buttonItem62.ImagePaddingVertical = 4;
            this.buttonItem62.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem62.Name = "buttonItem62";
            this.buttonItem62.Text = "Circle";
            // 
            // itemContainer8
            // 
            // 
            // 
            // 
            this.itemContainer8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer8.BeginGroup = true;
            this.itemContainer8.ItemSpacing = 0;
            this.itemContainer8.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer8.Name = "itemContainer8";
            this.itemContainer8.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem63,
            this.buttonItem60,
            this.buttonItem61});
            // 
            // 
            // 
            this.itemContainer8.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // buttonItem63
            // 
            this.buttonItem63.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem63.CommandParameter = "Text";
            this.buttonItem63.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem63.Image")));
            this.buttonItem63.ImagePaddingHorizontal = 0;
            this.buttonItem63.ImagePaddingVertical = 0;
            this.buttonItem63.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem63.Name = "buttonItem63";
            this.buttonItem63.Text = "Text";
            // 
            // buttonItem60
            // 
            this.buttonItem60.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem60.CommandParameter = "Rectangle";
            this.buttonItem60.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem60.Image")));
            this.buttonItem60.ImagePaddingHorizontal = 0;
            this.buttonItem60.ImagePaddingVertical = 0;
            this.buttonItem60.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem60.Name = "buttonItem60";
            this.buttonItem60.Text = "Rectangle";
            // 
            // buttonItem61
            // 
            this.buttonItem61.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem61.CommandParameter = "ClosedPolyline";
            this.buttonItem61.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem61.Image")));
            this.buttonItem61.ImagePaddingHorizontal = 0;
            this.buttonItem61.ImagePaddingVertical = 0;
            this.buttonItem61.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem61.Name = "buttonItem61";
            this.buttonItem61.Text = "Polygon";
            // 
            // itemContainer2
            // 
            // 
            // 
            // 
            this.itemContainer2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer2.BeginGroup = true;
            this.itemContainer2.ItemSpacing = 0;
            this.itemContainer2.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer2.Name = "itemContainer2";
            this.itemContainer2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem74,
            this.buttonItem75,
            this.buttonItem76});
            // 
            // 
            // 
            this.itemContainer2.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // buttonItem74
            // 
            this.buttonItem74.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem74.CommandParameter = "Text";
            this.buttonItem74.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem74.Image")));
            this.buttonItem74.ImagePaddingHorizontal = 0;
            this.buttonItem74.ImagePaddingVertical = 0;
            this.buttonItem74.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem74.Name = "buttonItem74";
            this.buttonItem74.Text = "Text";
            // 
            // buttonItem75
            // 
            this.buttonItem75.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem75.CommandParameter = "Rectangle";
            this.buttonItem75.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem75.Image")));
            this.buttonItem75.ImagePaddingHorizontal = 0;
            this.buttonItem75.ImagePaddingVertical = 0;
            this.buttonItem75.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem75.Name = "buttonItem75";
            this.buttonItem75.Text = "Rectangle";
            // 
            // buttonItem76
            // 
            this.buttonItem76.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem76.CommandParameter = "ClosedPolyline";
            this.buttonItem76.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem76.Image")));
            this.buttonItem76.ImagePaddingHorizontal = 0;
            this.buttonItem76.ImagePaddingVertical = 0;
            this.buttonItem76.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem76.Name = "buttonItem76";
            this.buttonItem76.Text = "Polygon";
            // 
            // itemContainer9
            // 
            // 
            // 
            // 
            this.itemContainer9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer9.BeginGroup = true;
            this.itemContainer9.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer9.Name = "itemContainer9";
            this.itemContainer9.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem59,
            this.buttonItem65,
            this.buttonItem64});
            // 
            // 
            // 
            this.itemContainer9.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer9.Visible = false;
            // 
            // buttonItem59
            // 
            this.buttonItem59.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem59.CommandParameter = "nGon";
            this.buttonItem59.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem59.Image")));
            this.buttonItem59.ImagePaddingHorizontal = 10;
            this.buttonItem59.ImagePaddingVertical = 4;
            this.buttonItem59.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem59.Name = "buttonItem59";
            this.buttonItem59.Text = "Shape";
            // 
            // buttonItem65
            // 
            this.buttonItem65.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem65.CommandParameter = "402";
            this.buttonItem65.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem65.Image")));
            this.buttonItem65.ImagePaddingHorizontal = 10;
            this.buttonItem65.ImagePaddingVertical = 4;
            this.buttonItem65.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem65.Name = "buttonItem65";
            this.buttonItem65.Text = "Callout";
            this.buttonItem65.Visible = false;
            // 
            // buttonItem64
            // 
            this.buttonItem64.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem64.CommandParameter = "402";
            this.buttonItem64.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem64.Image")));
            this.buttonItem64.ImagePaddingHorizontal = 10;
            this.buttonItem64.ImagePaddingVertical = 4;
            this.buttonItem64.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.buttonItem64.Name = "buttonItem64";
            this.buttonItem64.Text = "Note";
            this.buttonItem64.Visible = false;
            // 
            // groupAddGeneral
            // 
            this.groupAddGeneral.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.groupAddGeneral.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupAddGeneral.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupAddGeneral.ContainerControlProcessDialogKey = true;
            this.groupAddGeneral.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupAddGeneral.DragDropSupport = true;
            this.groupAddGeneral.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnToolsImages,
            this.btnToolsNotes,
            this.ButtonItem44,
            this.btnToolsPDF,
            this.btnToolShapes,
            this.btnToolsTable,
            this.btnTemplates});
            this.groupAddGeneral.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupAddGeneral.Location = new System.Drawing.Point(842, 0);
            this.groupAddGeneral.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupAddGeneral.Name = "groupAddGeneral";
            this.groupAddGeneral.Size = new System.Drawing.Size(540, 111);
            this.groupAddGeneral.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupAddGeneral.TabIndex = 15;
            this.groupAddGeneral.Text = "General";
            // 
            // 
            // 
            this.groupAddGeneral.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupAddGeneral.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnToolsImages
            // 
            this.btnToolsImages.AutoExpandOnClick = true;
            this.btnToolsImages.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnToolsImages.CommandParameter = "newimage";
            this.btnToolsImages.Image = ((System.Drawing.Image)(resources.GetObject("btnToolsImages.Image")));
            this.btnToolsImages.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnToolsImages.Name = "btnToolsImages";
            this.btnToolsImages.Stretch = true;
            this.btnToolsImages.SubItemsExpandWidth = 14;
            this.btnToolsImages.Text = "Image";
            this.btnToolsImages.Tooltip = "Insert image";
            // 
            // btnToolsNotes
            // 
            this.btnToolsNotes.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnToolsNotes.CanCustomize = false;
            this.btnToolsNotes.CommandParameter = "notegraphic";
            this.btnToolsNotes.Image = ((System.Drawing.Image)(resources.GetObject("btnToolsNotes.Image")));
            this.btnToolsNotes.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnToolsNotes.Name = "btnToolsNotes";
            this.btnToolsNotes.SplitButton = true;
            this.btnToolsNotes.Stretch = true;
            this.btnToolsNotes.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.LabelItem12,
            this.galUserNotes,
            this.ButtonItem32,
            this.ButtonItem15});
            this.btnToolsNotes.SubItemsExpandWidth = 14;
            this.btnToolsNotes.Text = "Note";
            this.btnToolsNotes.Tooltip = "Insert note";
            // 
            // LabelItem12
            // 
            this.LabelItem12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.LabelItem12.BeginGroup = true;
            this.LabelItem12.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.LabelItem12.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.LabelItem12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.LabelItem12.Name = "LabelItem12";
            this.LabelItem12.PaddingBottom = 1;
            this.LabelItem12.PaddingLeft = 10;
            this.LabelItem12.PaddingTop = 1;
            this.LabelItem12.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.LabelItem12.Text = "Select Note Template";
            // 
            // galUserNotes
            // 
            // 
            // 
            // 
            this.galUserNotes.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.galUserNotes.BeginGroup = true;
            this.galUserNotes.MinimumSize = new System.Drawing.Size(200, 200);
            this.galUserNotes.Name = "galUserNotes";
            this.galUserNotes.Text = "GalleryContainer1";
            // 
            // 
            // 
            this.galUserNotes.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // ButtonItem32
            // 
            this.ButtonItem32.BeginGroup = true;
            this.ButtonItem32.CommandParameter = "notefromfile";
            this.ButtonItem32.Name = "ButtonItem32";
            this.ButtonItem32.Text = "Insert Note From File";
            // 
            // ButtonItem15
            // 
            this.ButtonItem15.CommandParameter = "tempmannote";
            this.ButtonItem15.Name = "ButtonItem15";
            this.ButtonItem15.Text = "&Manage Note Templates";
            // 
            // ButtonItem44
            // 
            this.ButtonItem44.AutoExpandOnClick = true;
            this.ButtonItem44.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.ButtonItem44.CommandParameter = "labelgraphic";
            this.ButtonItem44.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem44.Image")));
            this.ButtonItem44.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.ButtonItem44.Name = "ButtonItem44";
            this.ButtonItem44.Stretch = true;
            this.ButtonItem44.SubItemsExpandWidth = 14;
            this.ButtonItem44.Text = "Text";
            this.ButtonItem44.Tooltip = "Insert text";
            // 
            // btnToolsPDF
            // 
            this.btnToolsPDF.AutoExpandOnClick = true;
            this.btnToolsPDF.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnToolsPDF.CanCustomize = false;
            this.btnToolsPDF.CommandParameter = "newpdf";
            this.btnToolsPDF.Image = ((System.Drawing.Image)(resources.GetObject("btnToolsPDF.Image")));
            this.btnToolsPDF.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnToolsPDF.Name = "btnToolsPDF";
            this.btnToolsPDF.Stretch = true;
            this.btnToolsPDF.SubItemsExpandWidth = 14;
            this.btnToolsPDF.Text = "PDF";
            this.btnToolsPDF.Tooltip = "Insert PDF file";
            // 
            // btnToolShapes
            // 
            this.btnToolShapes.AutoExpandOnClick = true;
            this.btnToolShapes.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnToolShapes.CanCustomize = false;
            this.btnToolShapes.CommandParameter = "";
            this.btnToolShapes.Image = ((System.Drawing.Image)(resources.GetObject("btnToolShapes.Image")));
            this.btnToolShapes.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnToolShapes.Name = "btnToolShapes";
            this.btnToolShapes.Stretch = true;
            this.btnToolShapes.SubItemsExpandWidth = 14;
            this.btnToolShapes.Text = "Shapes";
            this.btnToolShapes.Tooltip = "Insert shapes";
            // 
            // btnToolsTable
            // 
            this.btnToolsTable.AutoExpandOnClick = true;
            this.btnToolsTable.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnToolsTable.CanCustomize = false;
            this.btnToolsTable.CommandParameter = "";
            this.btnToolsTable.Image = ((System.Drawing.Image)(resources.GetObject("btnToolsTable.Image")));
            this.btnToolsTable.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnToolsTable.Name = "btnToolsTable";
            this.btnToolsTable.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.btnToolsTable.PopupWidth = 250;
            this.btnToolsTable.Stretch = true;
            this.btnToolsTable.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnToolTableContainer});
            this.btnToolsTable.SubItemsExpandWidth = 14;
            this.btnToolsTable.Text = "Table";
            this.btnToolsTable.Tooltip = "Insert empty table";
            // 
            // btnToolTableContainer
            // 
            this.btnToolTableContainer.AllowItemResize = false;
            this.btnToolTableContainer.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.btnToolTableContainer.Name = "btnToolTableContainer";
            this.btnToolTableContainer.Text = "ControlContainerItem1";
            // 
            // btnTemplates
            // 
            this.btnTemplates.AutoExpandOnClick = true;
            this.btnTemplates.BeginGroup = true;
            this.btnTemplates.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnTemplates.Image = ((System.Drawing.Image)(resources.GetObject("btnTemplates.Image")));
            this.btnTemplates.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnTemplates.Name = "btnTemplates";
            this.btnTemplates.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.LabelItem11,
            this.galUserTemplates,
            this.ButtonItem10});
            this.btnTemplates.SubItemsExpandWidth = 14;
            this.btnTemplates.Text = "Templates";
            this.btnTemplates.Tooltip = "Insert user template";
            // 
            // LabelItem11
            // 
            this.LabelItem11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.LabelItem11.BeginGroup = true;
            this.LabelItem11.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.LabelItem11.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.LabelItem11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.LabelItem11.Name = "LabelItem11";
            this.LabelItem11.PaddingBottom = 1;
            this.LabelItem11.PaddingLeft = 10;
            this.LabelItem11.PaddingTop = 1;
            this.LabelItem11.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.LabelItem11.Text = "Select User Template";
            // 
            // galUserTemplates
            // 
            // 
            // 
            // 
            this.galUserTemplates.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.galUserTemplates.BeginGroup = true;
            this.galUserTemplates.MinimumSize = new System.Drawing.Size(200, 200);
            this.galUserTemplates.Name = "galUserTemplates";
            this.galUserTemplates.Text = "GalleryContainer1";
            // 
            // 
            // 
            this.galUserTemplates.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // ButtonItem10
            // 
            this.ButtonItem10.BeginGroup = true;
            this.ButtonItem10.CommandParameter = "tempmanuser";
            this.ButtonItem10.Name = "ButtonItem10";
            this.ButtonItem10.Text = "&Manage User Templates";
            // 
            // groupViews
            // 
            this.groupViews.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.groupViews.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupViews.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupViews.ContainerControlProcessDialogKey = true;
            this.groupViews.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupViews.DragDropSupport = true;
            this.groupViews.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.galViews});
            this.groupViews.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupViews.Location = new System.Drawing.Point(429, 0);
            this.groupViews.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupViews.Name = "groupViews";
            this.groupViews.Size = new System.Drawing.Size(413, 111);
            this.groupViews.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupViews.TabIndex = 14;
            this.groupViews.Text = "Views";
            // 
            // 
            // 
            this.groupViews.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupViews.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // galViews
            // 
            // 
            // 
            // 
            this.galViews.BackgroundStyle.Class = "RibbonGalleryContainer";
            this.galViews.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.galViews.DefaultSize = new System.Drawing.Size(200, 90);
            this.galViews.MinimumSize = new System.Drawing.Size(58, 58);
            this.galViews.Name = "galViews";
            this.galViews.PopupGalleryItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ButtonItem18,
            this.ButtonItem19,
            this.ButtonItem21});
            this.galViews.StretchGallery = true;
            this.galViews.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ButtonItem16});
            // 
            // 
            // 
            this.galViews.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // ButtonItem18
            // 
            this.ButtonItem18.BeginGroup = true;
            this.ButtonItem18.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem18.Image")));
            this.ButtonItem18.Name = "ButtonItem18";
            this.ButtonItem18.Text = "Search for Templates Online...";
            // 
            // ButtonItem19
            // 
            this.ButtonItem19.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem19.Image")));
            this.ButtonItem19.Name = "ButtonItem19";
            this.ButtonItem19.Text = "Browse for Templates...";
            // 
            // ButtonItem21
            // 
            this.ButtonItem21.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem21.Image")));
            this.ButtonItem21.Name = "ButtonItem21";
            this.ButtonItem21.Text = "Save Current Template...";
            // 
            // ButtonItem16
            // 
            this.ButtonItem16.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.ButtonItem16.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem16.Image")));
            this.ButtonItem16.Name = "ButtonItem16";
            this.ButtonItem16.Text = "Apex";
            this.ButtonItem16.Tooltip = "Apex";
            // 
            // groupAddVisual
            // 
            this.groupAddVisual.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.groupAddVisual.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupAddVisual.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupAddVisual.ContainerControlProcessDialogKey = true;
            this.groupAddVisual.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupAddVisual.DragDropSupport = true;
            this.groupAddVisual.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ButtonItem29,
            this.ButtonItem25,
            this.btnTitleBlock,
            this.btnProducts2,
            this.btnViews});
            this.groupAddVisual.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.groupAddVisual.Location = new System.Drawing.Point(0, 0);
            this.groupAddVisual.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupAddVisual.Name = "groupAddVisual";
            this.groupAddVisual.Size = new System.Drawing.Size(429, 111);
            this.groupAddVisual.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.groupAddVisual.TabIndex = 13;
            this.groupAddVisual.Text = "Project Items";
            // 
            // 
            // 
            this.groupAddVisual.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupAddVisual.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // ButtonItem29
            // 
            this.ButtonItem29.AutoExpandOnClick = true;
            this.ButtonItem29.CommandParameter = "LuminaireSchedule";
            this.ButtonItem29.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem29.Image")));
            this.ButtonItem29.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.ButtonItem29.Name = "ButtonItem29";
            this.ButtonItem29.SubItemsExpandWidth = 14;
            this.ButtonItem29.Text = "Schedule";
            this.ButtonItem29.Tooltip = "Insert Schedule";
            // 
            // ButtonItem25
            // 
            this.ButtonItem25.AutoExpandOnClick = true;
            this.ButtonItem25.CommandParameter = "LightLevelStatistics";
            this.ButtonItem25.Image = ((System.Drawing.Image)(resources.GetObject("ButtonItem25.Image")));
            this.ButtonItem25.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.ButtonItem25.Name = "ButtonItem25";
            this.ButtonItem25.SubItemsExpandWidth = 14;
            this.ButtonItem25.Text = "Statistics";
            this.ButtonItem25.Tooltip = "Insert Light Level Statistics";
            // 
            // btnTitleBlock
            // 
            this.btnTitleBlock.CommandParameter = "titleblock";
            this.btnTitleBlock.GlobalName = "titleblock";
            this.btnTitleBlock.Image = ((System.Drawing.Image)(resources.GetObject("btnTitleBlock.Image")));
            this.btnTitleBlock.ImagePaddingVertical = 0;
            this.btnTitleBlock.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnTitleBlock.Name = "btnTitleBlock";
            this.btnTitleBlock.SplitButton = true;
            this.btnTitleBlock.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.LabelItem14,
            this.galUserTitleBlocks1,
            this.btnSyncTitleBlocks2,
            this.ButtonItem22});
            this.btnTitleBlock.SubItemsExpandWidth = 14;
            this.btnTitleBlock.Text = "TitleBlock";
            this.btnTitleBlock.Tooltip = "Insert Title Block";
            // 
            // LabelItem14
            // 
            this.LabelItem14.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.LabelItem14.BeginGroup = true;
            this.LabelItem14.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.LabelItem14.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.LabelItem14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.LabelItem14.Name = "LabelItem14";
            this.LabelItem14.PaddingBottom = 1;
            this.LabelItem14.PaddingLeft = 10;
            this.LabelItem14.PaddingTop = 1;
            this.LabelItem14.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.LabelItem14.Text = "Select User Template";
            // 
            // galUserTitleBlocks1
            // 
            // 
            // 
            // 
            this.galUserTitleBlocks1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.galUserTitleBlocks1.BeginGroup = true;
            this.galUserTitleBlocks1.MinimumSize = new System.Drawing.Size(200, 200);
            this.galUserTitleBlocks1.Name = "galUserTitleBlocks1";
            this.galUserTitleBlocks1.Text = "GalleryContainer1";
            // 
            // 
            // 
            this.galUserTitleBlocks1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // btnSyncTitleBlocks2
            // 
            this.btnSyncTitleBlocks2.BeginGroup = true;
            this.btnSyncTitleBlocks2.CommandParameter = "synctitleblocks";
            this.btnSyncTitleBlocks2.Name = "btnSyncTitleBlocks2";
            this.btnSyncTitleBlocks2.Text = "Keep all Titleblocks Synchronized";
            // 
            // ButtonItem22
            // 
            this.ButtonItem22.CommandParameter = "tempmantb";
            this.ButtonItem22.Name = "ButtonItem22";
            this.ButtonItem22.Text = "&Manage Titleblock Templates";
            // 
            // btnProducts2
            // 
            this.btnProducts2.AutoExpandOnClick = true;
            this.btnProducts2.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnProducts2.CommandParameter = " ";
            this.btnProducts2.Image = ((System.Drawing.Image)(resources.GetObject("btnProducts2.Image")));
            this.btnProducts2.ImagePaddingVertical = 1;
            this.btnProducts2.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnProducts2.Name = "btnProducts2";
            this.btnProducts2.NotificationMarkOffset = new System.Drawing.Point(1, 1);
            this.btnProducts2.SubItemsExpandWidth = 14;
            this.btnProducts2.Text = "Products";
            this.btnProducts2.Tooltip = "Product Images and Specification Sheets";
            // 
            // btnViews
            // 
            this.btnViews.AutoExpandOnClick = true;
            this.btnViews.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.btnViews.Image = ((System.Drawing.Image)(resources.GetObject("btnViews.Image")));
            this.btnViews.ImagePaddingVertical = 0;
            this.btnViews.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnViews.Name = "btnViews";
            this.btnViews.PopupSide = DevComponents.DotNetBar.ePopupSide.Bottom;
            this.btnViews.Stretch = true;
            this.btnViews.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.snapshotGallery});
            this.btnViews.SubItemsExpandWidth = 14;
            this.btnViews.Text = "Drawing";
            this.btnViews.Tooltip = "Insert a drawing view";
            // 
            // snapshotGallery
            // 
            // 
            // 
            // 
            this.snapshotGallery.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.snapshotGallery.EnableGalleryPopup = false;
            this.snapshotGallery.MinimumSize = new System.Drawing.Size(500, 250);
            this.snapshotGallery.Name = "snapshotGallery";
            this.snapshotGallery.Text = "GalleryContainer1";
            // 
            // 
            // 
            this.snapshotGallery.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // ArchivedRibbonBars
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1821, 402);
            this.Controls.Add(this.ribbonBarMergeContainer2);
            this.Controls.Add(this.ribbonBarMergeContainer1);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ArchivedRibbonBars";
            this.Text = "ArchivedRibbonBars";
            this.ribbonBarMergeContainer2.ResumeLayout(false);
            this.ribbonBarMergeContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
