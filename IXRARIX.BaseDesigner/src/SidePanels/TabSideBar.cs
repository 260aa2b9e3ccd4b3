/*
 * Hosts a row of clickable tab headers (DotNetBar LabelX labels in a flow panel) above a content
 * cell in which the control of the selected tab is shown, one at a time. Tabs are keyed by their
 * lower-cased name in three parallel collections: a set of keys, a key-to-label map and a
 * key-to-control map, while the label's Tag holds the key so mouse events can find their tab.
 * Selection, hover and drag reordering change which label is styled how, and ResizeLabels
 * recomputes widths and redraws the coloured underline bitmaps. Appearance setters feed into
 * UpdateTabLabelFonts and ResizeLabels, both of which do nothing while enableLabelUpdates is
 * false.
 */
namespace IXRARIX.BaseDesigner.SidePanels
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevComponents.DotNetBar;
    using IXRARIX.Project;

    public partial class TabSideBar : UserControl
    {
        /// <summary>
        /// Builds the designer layout, then sizes the header row from the current appearance
        /// values; with the defaults that is 23 + 2 + 2 * 2 = 29 pixels. Hooking Disposed lets the
        /// bar drop its tabs and its own panels when it goes away.
        /// </summary>
        public TabSideBar()
        {
            InitializeComponent();
            // Replaces the designer's fixed 20-pixel header row so the row fits the label height,
            // the underline and the margin on both sides.
            this.mainTable.RowStyles[0] = new RowStyle(SizeType.Absolute, (labelTabHeight + underlineSize + (tabLabelMargin * 2)));
            this.Disposed += this.tabSideBar_Disposed;
        }

        /// <summary>
        /// Gate checked at the top of ResizeLabels, UpdateTabLabelFont and UpdateTabLabelFonts;
        /// while it is false they return at once, so settings can change in bulk without restyling
        /// each time.
        /// </summary>
        public bool enableLabelUpdates { get; set; } = true;

        private bool _allowUserTabReordering = true;
        /// <summary>
        /// When true, AddTab selects the first tab added, and RemoveTab and ChangeTabVisibility
        /// pick another visible tab when the selected one goes away or is hidden.
        /// </summary>
        public bool alwaySelectTab { get; set; } = true;

        /// <summary>
        /// Floor used only when ResizeLabels has to shrink the labels because they overflow the
        /// header row.
        /// </summary>
        private int _minTabLabelWidth = 4;
        /// <summary>
        /// Upper bound on a label's width; AddTab and ResizeLabels apply it only when it is at
        /// least 1.
        /// </summary>
        private int _maxTabLabelWidth = 128;
        /// <summary>
        /// Width that narrower labels are widened to, only while useDesiredTabWidth is on and the
        /// value is at least 1.
        /// </summary>
        private int _desiredTabWidth = 52;
        #region Dynamic Properties

        #region Tab Member Properties

        #endregion

        #region Appearance Properties
        /// <summary>
        /// Appearance comes in four states per label: default, selected, mouse-over, and selected
        /// with mouse-over. UpdateTabLabelFont picks the back colour, font and font colour for the
        /// state, and SetLabelImage picks the underline colour the same way.
        /// </summary>
        private System.Drawing.StringAlignment _tabTextAlignment = System.Drawing.StringAlignment.Center;
        private int _tabLabelMargin = 2; // i.e. border size within sidebar tabFlow
        private int _underlineSize = 2;
        private int _labelTabHeight = 23;
        private Color _tabSelectedUnderlineColor = System.Drawing.Color.FromArgb(0x00, 0x7A, 0xCC); // #007ACC
        private Color _tabDefaultUnderlineColor = Color.Transparent;
        private Color _tabMouseOverUnderlineColor = Color.Transparent;
        private Color _tabSelectedMouseOverUnderlineColor = System.Drawing.Color.FromArgb(0x00, 0x7A, 0xCC); // #007ACC
        private Color _tabDefaultBackColor = Color.Transparent;
        private Color _tabSelectedBackColor = Color.Transparent;
        private Color _tabMouseOverBackColor = System.Drawing.Color.FromArgb(163, 189, 227);
        private Color _tabSelectedMouseOverBackColor = System.Drawing.Color.FromArgb(163, 189, 227); // #A3BDE3
        private Color _tabDefaultFontColor = System.Drawing.Color.Black;
        private Color _tabSelectedFontColor = System.Drawing.Color.FromArgb(0x00, 0x7A, 0xCC); // #007ACC
        private Color _tabMouseOverFontColor = System.Drawing.Color.Black;
        private Color _tabSelectedMouseOverFontColor = System.Drawing.Color.FromArgb(0x00, 0x7A, 0xCC); // #007ACC
        private float _tabDefaultFontSize = 9f;
        private float _tabSelectedFontSize = 9f;
        private float _tabMouseOverFontSize = 9f;
        private float _tabSelectedMouseOverFontSize = 9f;
        private string _tabDefaultFontFamilyName = "Segoe UI";
        private string _tabSelectedFontFamilyName = "Segoe UI";
        private string _tabMouseOverFontFamilyName = "Segoe UI";
        private string _tabSelectedMouseOverFontFamilyName = "Segoe UI";
        private System.Drawing.FontStyle _tabDefaultFontStyle = System.Drawing.FontStyle.Bold;
        private System.Drawing.FontStyle _tabSelectedFontStyle = System.Drawing.FontStyle.Bold;
        private System.Drawing.FontStyle _tabMouseOverFontStyle = System.Drawing.FontStyle.Bold;
        private System.Drawing.FontStyle _tabSelectedMouseOverFontStyle = System.Drawing.FontStyle.Bold;
        #endregion

        #region Properties
        /// <summary>
        /// Counts the key set, which ClearTabs sets to null, so an emptied bar reports zero rather
        /// than failing.
        /// </summary>
        public int tabCount
        {
            get 
            { 
                if (tabs == null) 
                    return 0;
                return tabs.Count; 
            }
        }

        /// <summary>
        /// Starts false, so labels get no mouse handlers and size changes are ignored until a
        /// caller turns this on.
        /// </summary>
        private bool _enableEvents;
        /// <summary>
        /// Attaches or detaches the size handler and the four mouse handlers on every existing
        /// label; the checks against the current value keep a handler from being added twice or
        /// removed when it was never added. AddTab and RemoveTab read this flag to do the same for
        /// one label, so it must not be changed behind their backs.
        /// </summary>
        public bool enableEvents
        {
            get { return _enableEvents; }
            set
            {
                // Enabling: besides attaching handlers, any label still holding mouse capture from
                // a drag is released, and the hovered label is reset to its non-hovered style so
                // the bar starts from a neutral state.
                if (value && !_enableEvents)
                {
                    _enableEvents = true;
                    this.SizeChanged += this.tabSideBar_SizeChanged;
                    lastTabSwapped = null;
                    if (tabLabels != null)
                    {
                        foreach (string tab in tabLabels.Keys)
                        {
                            if (tabLabels[tab] != null)
                            {
                                tabLabels[tab].MouseDown += tab_MouseDown;
                                tabLabels[tab].MouseUp += tab_MouseUp;
                                tabLabels[tab].MouseEnter += tab_MouseEnter;
                                tabLabels[tab].MouseLeave += tab_MouseLeave;
                                // A captured label is mid-drag; dropping capture and the move
                                // handler ends that drag so no reorder happens afterwards.
                                if (tabLabels[tab].Capture)
                                {
                                    tabLabels[tab].Capture = false;
                                    tabLabels[tab].MouseMove -= tab_MouseMoveOnDrag;
                                }
                                // Only the label that was hovered needs restyling; clearing the
                                // hover key first makes UpdateTabLabelFont give it its non-hovered
                                // look and ResizeLabels redraw its underline.
                                if ((tabLabels[tab].Tag as string) == this.mouseOverTab)
                                {
                                    this._mouseOverTab = null;

                                    UpdateTabLabelFont(tabLabels[tab]);
                                    ResizeLabels();
                                }
                            }
                        }
                    }
                }
                else if (!value && _enableEvents)
                {
                    _enableEvents = false;
                    this.SizeChanged -= this.tabSideBar_SizeChanged;
                    lastTabSwapped = null;
                    if (tabLabels != null)
                    {
                        foreach (string tab in tabLabels.Keys)
                        {
                            if (tabLabels[tab] != null)
                            {
                                tabLabels[tab].MouseDown -= tab_MouseDown;
                                tabLabels[tab].MouseUp -= tab_MouseUp;
                                tabLabels[tab].MouseEnter -= tab_MouseEnter;
                                tabLabels[tab].MouseLeave -= tab_MouseLeave;
                                if (tabLabels[tab].Capture)
                                {
                                    tabLabels[tab].Capture = false;
                                    tabLabels[tab].MouseMove -= tab_MouseMoveOnDrag;
                                }
                                if ((tabLabels[tab].Tag as string) == this.mouseOverTab)
                                {
                                    this._mouseOverTab = null;

                                    UpdateTabLabelFont(tabLabels[tab]);
                                    ResizeLabels();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Controls whether MouseDown starts a drag. A change in either direction releases capture
        /// on any label currently being dragged and removes its move handler, so a drag already
        /// underway ends at once; this only matters while enableEvents is on, since otherwise no
        /// drag can have started.
        /// </summary>
        public bool allowUserTabReordering
        {
            get { return _allowUserTabReordering; }
            set
            {
                if (value && !_allowUserTabReordering)
                {
                    _allowUserTabReordering = true;
                    if (enableEvents && (tabLabels != null))
                    {
                        foreach (string tab in tabLabels.Keys)
                        {
                            if (tabLabels[tab] != null && tabLabels[tab].Capture)
                            {
                                tabLabels[tab].Capture = false;
                                tabLabels[tab].MouseMove -= tab_MouseMoveOnDrag;
                            }
                        }
                    }
                }
                else if (!value &&_allowUserTabReordering)
                {
                    _allowUserTabReordering = false;
                    if (enableEvents && (tabLabels != null))
                    {
                        foreach (string tab in tabLabels.Keys)
                        {
                            if (tabLabels[tab] != null && tabLabels[tab].Capture)
                            {
                                tabLabels[tab].Capture = false;
                                tabLabels[tab].MouseMove -= tab_MouseMoveOnDrag;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Lower-cased key of the selected tab, or null when none is selected; it is set only by
        /// SelectTab and cleared by DeselectTab, RemoveTab and ClearTabs.
        /// </summary>
        public string selectedTab
        {
            get { return _selectedTab; }
        }

        /// <summary>
        /// Lower-cased key of the label under the pointer, or null; set by MouseEnter and cleared
        /// by MouseLeave, by a release outside the label and by drag cancellation.
        /// </summary>
        public string mouseOverTab
        {
            get { return _mouseOverTab; }
        }
        /// <summary>
        /// Each width setter here reruns ResizeLabels only on an actual change, so setting the same
        /// value does no layout work.
        /// </summary>
        public int minTabLabelWidth
        {
            get { return _minTabLabelWidth; }
            set
            {
                if (_minTabLabelWidth != value)
                {
                    _minTabLabelWidth = value;
                    ResizeLabels();
                }
            }
        }
        public int maxTabLabelWidth
        {
            get { return _maxTabLabelWidth; }
            set
            {
                if (_maxTabLabelWidth != value)
                {
                    _maxTabLabelWidth = value;
                    ResizeLabels();
                }
            }
        }

        private bool _useDesiredTabWidth;
        /// <summary>
        /// Turns on widening of narrow labels to desiredTabWidth; labels already wider keep their
        /// natural width up to maxTabLabelWidth.
        /// </summary>
        public bool useDesiredTabWidth
        {
            get { return _useDesiredTabWidth; }
            set
            {
                if (value != _useDesiredTabWidth)
                {
                    _useDesiredTabWidth = value;
                    ResizeLabels();
                }
            }
        }
        public int desiredTabWidth
        {
            get { return _desiredTabWidth; }
            set
            {
                if (_desiredTabWidth != value)
                {
                    _desiredTabWidth = value;
                    ResizeLabels();
                }
            }
        }

        private bool _hideTabLabelsWhenOneTab;
        /// <summary>
        /// When on, ResizeLabels collapses the header row to zero height whenever at most one label
        /// is visible, leaving the whole area to the content control.
        /// </summary>
        public bool hideTabLabelsWhenOneTab 
        {
            get { return _hideTabLabelsWhenOneTab; }
            set
            {
                if (_hideTabLabelsWhenOneTab != value)
                {
                    _hideTabLabelsWhenOneTab = value;
                    ResizeLabels();
                }
            }
        }

        #region Appearance Properties
        /// <summary>
        /// Alignment is applied in UpdateTabLabelFont, so only a restyle is needed, not a resize.
        /// </summary>
        public System.Drawing.StringAlignment tabTextAlignment
        {
            get { return _tabTextAlignment; }
            set
            {
                if (_tabTextAlignment != value)
                {
                    _tabTextAlignment = value;
                    UpdateTabLabelFonts();
                }
            }
        }

        /// <summary>
        /// The margin appears twice in the header height and on each label, so the row height and
        /// every label's Margin are refreshed before the resize; with margin 3 and other defaults
        /// the row becomes 23 + 2 + 6 = 31.
        /// </summary>
        public int tabLabelMargin
        {
            get { return _tabLabelMargin; }
            set
            {
                if (_tabLabelMargin != value)
                {
                    _tabLabelMargin = value;
                    if (mainTable != null)
                        mainTable.RowStyles[0] = new RowStyle(SizeType.Absolute, (labelTabHeight + underlineSize + (_tabLabelMargin * 2)));
                    if (tabLabels != null)
                    {
                        foreach (DevComponents.DotNetBar.LabelX lbl in tabLabels.Values)
                        {
                            if (lbl != null)
                                lbl.Margin = new Padding(_tabLabelMargin);
                        }
                    }
                    ResizeLabels();
                }
            }
        }
        /// <summary>
        /// The underline is the bitmap strip under each label, so its thickness feeds the header
        /// row height and ResizeLabels redraws every strip at the new size.
        /// </summary>
        public int underlineSize
        {
            get { return _underlineSize; }
            set
            {
                if (_underlineSize != value)
                {
                    _underlineSize = value;
                    if (mainTable != null)
                        mainTable.RowStyles[0] = new RowStyle(SizeType.Absolute, (labelTabHeight + _underlineSize + (tabLabelMargin * 2)));
                    ResizeLabels();
                }
            }
        }
        /// <summary>
        /// Changes the header row height along with each label's Height, which ResizeLabels sets on
        /// every label.
        /// </summary>
        public int labelTabHeight
        {
            get { return _labelTabHeight; }
            set
            {
                if (_labelTabHeight != value)
                {
                    _labelTabHeight = value;
                    if (mainTable != null)
                        mainTable.RowStyles[0] = new RowStyle(SizeType.Absolute, (_labelTabHeight + underlineSize + (tabLabelMargin * 2)));
                    ResizeLabels();
                }
            }
        }
        /// <summary>
        /// Underline colours are only read by SetLabelImage, which runs from ResizeLabels, so these
        /// setters resize rather than restyle.
        /// </summary>
        public Color tabSelectedUnderlineColor
        {
            get { return _tabSelectedUnderlineColor; }
            set
            {
                if (_tabSelectedUnderlineColor != value)
                {
                    _tabSelectedUnderlineColor = value;
                    ResizeLabels();
                }
            }
        }
        public Color tabDefaultUnderlineColor
        {
            get { return _tabDefaultUnderlineColor; }
            set
            {
                if (_tabDefaultUnderlineColor != value)
                {
                    _tabDefaultUnderlineColor = value;
                    ResizeLabels();
                }
            }
        }
        public Color tabMouseOverUnderlineColor
        {
            get { return _tabMouseOverUnderlineColor; }
            set
            {
                if (_tabMouseOverUnderlineColor != value)
                {
                    _tabMouseOverUnderlineColor = value;
                    ResizeLabels();
                }
            }
        }
        public Color tabSelectedMouseOverUnderlineColor
        {
            get { return _tabSelectedMouseOverUnderlineColor; }
            set
            {
                if (_tabSelectedMouseOverUnderlineColor != value)
                {
                    _tabSelectedMouseOverUnderlineColor = value;
                    ResizeLabels();
                }
            }
        }
        /// <summary>
        /// Back and font colours do not affect text width, so these setters restyle the labels
        /// without a resize.
        /// </summary>
        public Color tabDefaultBackColor
        {
            get { return _tabDefaultBackColor; }
            set
            {
                if (_tabDefaultBackColor != value)
                {
                    _tabDefaultBackColor = value;
                    UpdateTabLabelFonts();
                }
            }
        }
        public Color tabSelectedBackColor
        {
            get { return _tabSelectedBackColor; }
            set
            {
                if (_tabSelectedBackColor != value)
                {
                    _tabSelectedBackColor = value;
                    UpdateTabLabelFonts();
                }
            }
        }
        public Color tabMouseOverBackColor
        {
            get { return _tabMouseOverBackColor; }
            set
            {
                if (_tabMouseOverBackColor != value)
                {
                    _tabMouseOverBackColor = value;
                    UpdateTabLabelFonts();
                }
            }
        }
        public Color tabSelectedMouseOverBackColor
        {
            get { return _tabSelectedMouseOverBackColor; }
            set
            {
                if (_tabSelectedMouseOverBackColor != value)
                {
                    _tabSelectedMouseOverBackColor = value;
                    UpdateTabLabelFonts();
                }
            }
        }
        public Color tabDefaultFontColor
        {
            get { return _tabDefaultFontColor; }
            set
            {
                if (_tabDefaultFontColor != value)
                {
                    _tabDefaultFontColor = value;
                    UpdateTabLabelFonts();
                }
            }
        }
        public Color tabSelectedFontColor
        {
            get { return _tabSelectedFontColor; }
            set
            {
                if (_tabSelectedFontColor != value)
                {
                    _tabSelectedFontColor = value;
                    UpdateTabLabelFonts();
                }
            }
        }
        public Color tabMouseOverFontColor
        {
            get { return _tabMouseOverFontColor; }
            set
            {
                if (_tabMouseOverFontColor != value)
                {
                    _tabMouseOverFontColor = value;
                    UpdateTabLabelFonts();
                }
            }
        }
        public Color tabSelectedMouseOverFontColor
        {
            get { return _tabSelectedMouseOverFontColor; }
            set
            {
                if (_tabSelectedMouseOverFontColor != value)
                {
                    _tabSelectedMouseOverFontColor = value;
                    UpdateTabLabelFonts();
                }
            }
        }
        /// <summary>
        /// Font size, family and style change the width of the text, so these setters restyle the
        /// labels and then resize them to the new natural widths.
        /// </summary>
        public float tabDefaultFontSize
        {
            get { return _tabDefaultFontSize; }
            set
            {
                if (_tabDefaultFontSize != value)
                {
                    _tabDefaultFontSize = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public float tabSelectedFontSize
        {
            get { return _tabSelectedFontSize; }
            set
            {
                if (_tabSelectedFontSize != value)
                {
                    _tabSelectedFontSize = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public float tabMouseOverFontSize
        {
            get { return _tabMouseOverFontSize; }
            set
            {
                if (_tabMouseOverFontSize != value)
                {
                    _tabMouseOverFontSize = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public float tabSelectedMouseOverFontSize
        {
            get { return _tabSelectedMouseOverFontSize; }
            set
            {
                if (_tabSelectedMouseOverFontSize != value)
                {
                    _tabSelectedMouseOverFontSize = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public string tabDefaultFontFamilyName
        {
            get { return _tabDefaultFontFamilyName; }
            set
            {
                if (_tabDefaultFontFamilyName != value)
                {
                    _tabDefaultFontFamilyName = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public string tabSelectedFontFamilyName
        {
            get { return _tabSelectedFontFamilyName; }
            set
            {
                if (_tabSelectedFontFamilyName != value)
                {
                    _tabSelectedFontFamilyName = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public string tabMouseOverFontFamilyName
        {
            get { return _tabMouseOverFontFamilyName; }
            set
            {
                if (_tabMouseOverFontFamilyName != value)
                {
                    _tabMouseOverFontFamilyName = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public string tabSelectedMouseOverFontFamilyName
        {
            get { return _tabSelectedMouseOverFontFamilyName; }
            set
            {
                if (_tabSelectedMouseOverFontFamilyName != value)
                {
                    _tabSelectedMouseOverFontFamilyName = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public System.Drawing.FontStyle tabDefaultFontStyle
        {
            get { return _tabDefaultFontStyle; }
            set
            {
                if (_tabDefaultFontStyle != value)
                {
                    _tabDefaultFontStyle = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public System.Drawing.FontStyle tabSelectedFontStyle
        {
            get { return _tabSelectedFontStyle; }
            set
            {
                if (_tabSelectedFontStyle != value)
                {
                    _tabSelectedFontStyle = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public System.Drawing.FontStyle tabMouseOverFontStyle
        {
            get { return _tabMouseOverFontStyle; }
            set
            {
                if (_tabMouseOverFontStyle != value)
                {
                    _tabMouseOverFontStyle = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        public System.Drawing.FontStyle tabSelectedMouseOverFontStyle
        {
            get { return _tabSelectedMouseOverFontStyle; }
            set
            {
                if (_tabSelectedMouseOverFontStyle != value)
                {
                    _tabSelectedMouseOverFontStyle = value;
                    UpdateTabLabelFonts();
                    ResizeLabels();
                }
            }
        }
        #endregion

        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Themes the whole control tree with label updates suspended, then restores the caller's
        /// flag and reapplies this bar's own tab styles and sizes, so the labels end with the
        /// colours and fonts set on this control. The two panels then take their backgrounds from
        /// the settings. A null settings object leaves everything unchanged.
        /// </summary>
        public void ApplyDesignerSettings(ApplicationSettings settings)
        {
            if (settings != null)
            {
                bool enableLabelUpdatesOrig = this.enableLabelUpdates;
                this.enableLabelUpdates = false;
                settings.ThemeAllControls(this);
                UpdateTabLabelFonts();
                this.enableLabelUpdates = enableLabelUpdatesOrig;
                UpdateTabLabelFonts();
                ResizeLabels();

                this.mainTable.BackColor = settings.PanelBackground;
                this.tabFlow.BackColor = settings.BackGroundColor;
            }
        }

        /// <summary>
        /// Empties the tab collections without disposing the tab controls, so those stay with
        /// whoever supplied them, and then disposes the two layout panels.
        /// </summary>
        void tabSideBar_Disposed(object sender, EventArgs e)
        {
            ClearTabs();
            tabFlow.Dispose();
            mainTable.Dispose();
        }
        /// <summary>
        /// Runs when a registered tab control is disposed elsewhere. The tab itself stays; only its
        /// control entry becomes null, and it is taken out of the content cell if it was the one on
        /// show.
        /// </summary>
        void tabControl_Disposed(object sender, EventArgs e)
        {
            Control ctl = sender as Control;
            if (ctl != null)
            {
                ctl.Disposed -= this.tabControl_Disposed;
                if (tabControls != null)
                {
                    // The method returns right after writing to the dictionary, so enumeration
                    // never resumes over a collection that has just been changed.
                    foreach (string t in tabControls.Keys)
                    {
                        if (tabControls[t] == ctl)
                        {
                            tabControls[t] = null;
                            if (t == this.selectedTab && mainTable != null)
                            {
                                if (mainTable.Controls.Contains(ctl))
                                {
                                    mainTable.Controls.Remove(ctl);
                                }
                            }
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Attached only while enableEvents is on; a new width can make the labels overflow or fit
        /// again.
        /// </summary>
        void tabSideBar_SizeChanged(object sender, EventArgs e)
        {
            ResizeLabels();
        }
        /// <summary>
        /// A left press selects the tab and remembers it for LoadPreviousSelectedTab. With
        /// reordering allowed it captures the mouse so move events keep reaching this label while
        /// the pointer is over other labels, and attaches the drag handler; clearing lastTabSwapped
        /// lets the first move of the new drag swap at once.
        /// </summary>
        void tab_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                LabelX lbl = sender as LabelX;
                if (lbl != null)
                {
                    // when a tab is selected, it is used for moving the tab
                    SelectTab(lbl.Tag as string);
                    // save the current selected tab so if we bring this sidebar 
                    // back up we can select the last selected tab rather than 
                    // the first tab
                    SaveSelectedTab();

                    if (this.allowUserTabReordering)
                    {
                        lbl.Capture = true;
                        lastTabSwapped = null;
                        lbl.MouseMove += tab_MouseMoveOnDrag;
                    }
                }
            }
        }
        /// <summary>
        /// Ends a drag begun in tab_MouseDown. The event coordinates are relative to the label, so
        /// a point outside 0..Width-1 or 0..Height-1 means the pointer was released over something
        /// else, and the hover styling is cleared there.
        /// </summary>
        void tab_MouseUp(object sender, MouseEventArgs e)
        {
            LabelX lbl = sender as LabelX;
            if (lbl != null && lbl.Capture)
            {
                lbl.Capture = false;
                lbl.MouseMove -= tab_MouseMoveOnDrag;
                lastTabSwapped = null;

                if (e.X < 0 || e.X >= lbl.Width || e.Y < 0 || e.Y >= lbl.Height)
                {
                    // the x, y point is not inside the control any more
                    // so the mouse is not over the control any more
                    this._mouseOverTab = null;
                    UpdateTabLabelFont(lbl);
                    ResizeLabels();
                }
            }
        }
        /// <summary>
        /// Moves the dragged label to the position of the label under the pointer. Capture lost, a
        /// hidden label, or a label no longer in the bar all cancel the drag and reset hover
        /// styling instead.
        /// </summary>
        void tab_MouseMoveOnDrag(object sender, MouseEventArgs e)
        {
            LabelX lbl = sender as LabelX;
            if (lbl != null)
            {
                if (!lbl.Capture || tabLabels == null || tabFlow == null || !lbl.Visible)
                {
                    lbl.Capture = false;
                    lbl.MouseMove -= tab_MouseMoveOnDrag;
                    lastTabSwapped = null;

                    this._mouseOverTab = null;
                    UpdateTabLabelFont(lbl);
                    ResizeLabels();
                    return;
                }
                if (!tabFlow.Controls.Contains(lbl) || !tabLabels.Values.Contains(lbl))
                {
                    lbl.Capture = false;
                    lbl.MouseMove -= tab_MouseMoveOnDrag;
                    lastTabSwapped = null;

                    this._mouseOverTab = null;
                    UpdateTabLabelFont(lbl);
                    ResizeLabels();
                    return;
                }
                
                // find the best side bar tab (the closest tab to the left of the cursor)
                int bestSideBarTabX = int.MinValue; // initialize to the leftmost possible end
                int leastSideBarTabX = int.MaxValue; // initialize to the rightmost possible end
                string bestSideBarTab = null;
                string leastSideBarTab = null;
                foreach (string tab in this.tabLabels.Keys)
                {
                    if (this.tabLabels[tab] != null && this.tabFlow.Controls.Contains(this.tabLabels[tab]) && this.tabLabels[tab].Visible)
                    {
                        int xPos = this.tabLabels[tab].Location.X;
                        // closest lowest x distance from the control's mouse pointer x position on e
                        if (xPos <= e.X + lbl.Location.X && bestSideBarTabX <= xPos)
                        {
                            bestSideBarTabX = xPos;
                            bestSideBarTab = tabLabels[tab].Tag as string;
                        }
                        // closest lowest x distance from the control's 0 x position on e
                        if (xPos <= leastSideBarTabX)
                        {
                            leastSideBarTabX = xPos;
                            leastSideBarTab = tabLabels[tab].Tag as string;
                        }
                    }
                }
                // The pointer is left of every label, so the drag goes to the front.
                if (bestSideBarTab == null)
                {
                    bestSideBarTab = leastSideBarTab;
                    lastTabSwapped = null;
                }
                if (bestSideBarTab != null)
                {
                    // Pointer still over the dragged label's own slot: nothing moves, and clearing
                    // lastTabSwapped allows a later swap with the same neighbour.
                    if (this.tabLabels[bestSideBarTab] == lbl)
                    {
                        lastTabSwapped = null;
                        return;
                    }
                    // lastTabSwapped holds the text of the label last swapped with, so the many
                    // move events fired while the pointer stays over one target produce a single
                    // reorder instead of moving the label back and forth.
                    if (lastTabSwapped != this.tabLabels[bestSideBarTab].Text)
                    {
                        lastTabSwapped = this.tabLabels[bestSideBarTab].Text;
                        tabFlow.Controls.SetChildIndex(lbl, tabFlow.Controls.GetChildIndex(this.tabLabels[bestSideBarTab]));
                    }
                }
            }
        }
        /// <summary>
        /// Hover changes only the label's colours and font; its underline keeps its bitmap until
        /// the next ResizeLabels.
        /// </summary>
        private void tab_MouseEnter(object sender, EventArgs e)
        {
            LabelX lbl = sender as LabelX;
            if (lbl != null)
            {
                this._mouseOverTab = lbl.Tag as string;
                UpdateTabLabelFont(lbl);
            }
        }
        private void tab_MouseLeave(object sender, EventArgs e)
        {
            LabelX lbl = sender as LabelX;
            if (lbl != null)
            {
                this._mouseOverTab = null;
                UpdateTabLabelFont(lbl);
            }
        }
        #endregion

        #region Tab Methods

        /// <summary>
        /// Adds a tab to the side bar collection and a corresponding LabelX header to the tab row.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <param name="control">The control which will get swapped in and out for this tab in the display.</param>
        /// <returns>true if the tab was added; otherwise, false.</returns>
        public bool AddTab(string tabName, Control control)
        {            
            // Keys are stored lower-cased, so names that differ only by case count as duplicates
            // and the second one is rejected. A null control is allowed and gives a tab with an
            // empty content cell.
            if (string.IsNullOrEmpty(tabName) || this.tabFlow == null)
                return false;
            string lowerTabName = tabName.ToLower();
            if (tabs == null)
                tabs = new HashSet<string>();
            else if (tabs.Contains(lowerTabName))
                return false;
            tabs.Add(lowerTabName);
            if (tabControls == null)
                tabControls = new Dictionary<string, Control>();
            tabControls.Add(lowerTabName, control);
            if (control != null)
            {
                // Watching Disposed lets tabControl_Disposed null the entry if the control is
                // disposed by someone else.
                control.Disposed += tabControl_Disposed;
                control.Dock = DockStyle.Fill;
                control.Margin = new Padding(0);
            }
            if (tabLabels == null)
                tabLabels = new Dictionary<string, LabelX>();
            // The label keeps the caller's spelling as its text while the Tag and the name carry
            // the lower-cased key used for every lookup.
            LabelX lbl = new LabelX();
            lbl.Name = "lbl_" + lowerTabName;
            lbl.Tag = lowerTabName;
            lbl.Text = tabName;
            lbl.Font = new Font(this.tabDefaultFontFamilyName, this.tabDefaultFontSize, this.tabDefaultFontStyle);
            lbl.ForeColor = this.tabDefaultFontColor;
            // Image at the bottom places the underline strip drawn by SetLabelImage below the
            // text.
            lbl.ImagePosition = DevComponents.DotNetBar.eImagePosition.Bottom;
            lbl.Margin = new Padding(tabLabelMargin);
            lbl.Height = labelTabHeight;
            lbl.BackColor = this.tabDefaultBackColor;
            lbl.TextAlignment = _tabTextAlignment;
            // AutoSize gives the natural text width first. That width is widened to
            // desiredTabWidth if narrower, then capped at maxTabLabelWidth; for example a natural
            // width of 40 becomes 52 with the defaults, and one of 150 becomes 128.
            lbl.AutoSize = true;
            if (useDesiredTabWidth && desiredTabWidth >= 1 && lbl.Width <= desiredTabWidth)
            {
                lbl.AutoSize = false;
                lbl.Width = desiredTabWidth;
            }
            if (lbl.Width > maxTabLabelWidth && maxTabLabelWidth >= 1)
            {
                lbl.AutoSize = false;
                lbl.Width = maxTabLabelWidth;
            }
            tabLabels.Add(lowerTabName, lbl);
            tabFlow.Controls.Add(lbl);
            // Handlers are attached here only when events are on; otherwise enabling events later
            // attaches them to all existing labels.
            if (this.enableEvents)
            {
                lbl.MouseDown += tab_MouseDown;
                lbl.MouseUp += tab_MouseUp;
                lbl.MouseEnter += tab_MouseEnter;
                lbl.MouseLeave += tab_MouseLeave;
            }
            // The visibility check is skipped so the first tab is selected even while the bar
            // itself is not shown. SelectTab resizes the labels, which is why the resize is only
            // needed in the else branch.
            if (this.alwaySelectTab && this.selectedTab == null)
            {
                SelectTab(lowerTabName, false);
            }
            else
            {
                ResizeLabels();
            }
            return true;
        }
        /// <summary>
        /// Removes a tab from the rest of the side bar.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <param name="disposeControl">true if the control associated with this tab is to be disposed to clean up the resource; otherwise, false.</param>
        /// <returns>true if the tab was removed; otherwise, false.</returns>
        public bool RemoveTab(string tabName, bool disposeControl = false)
        {
            // tabName must not be null: it is lower-cased without a check.
            if (tabs == null)
                return false;
            string lowerTabName = tabName.ToLower();
            if (tabs.Contains(lowerTabName))
                tabs.Remove(lowerTabName);
            else
                return false;

            if(tabControls != null && tabControls.Keys.Contains(lowerTabName))
            {
                if(tabControls[lowerTabName] != null)
                {
                    // The control is taken out of the content cell if it is shown, and its
                    // Disposed handler is removed before any disposal so tabControl_Disposed does
                    // not run for a tab that is being removed.
                    if (mainTable != null && mainTable.Controls.Contains(tabControls[lowerTabName]))
                        mainTable.Controls.Remove(tabControls[lowerTabName]);
                    tabControls[lowerTabName].Disposed -= tabControl_Disposed;
                    if ((disposeControl))
                        tabControls[lowerTabName].Dispose();
                }
                tabControls.Remove(lowerTabName);
            }
            if (tabLabels != null && tabLabels.Keys.Contains(lowerTabName))
            {
                if (tabLabels[lowerTabName] != null)
                {
                    if (tabFlow != null && tabFlow.Controls.Contains(tabLabels[lowerTabName]))
                        tabFlow.Controls.Remove(tabLabels[lowerTabName]);
                    if (this.enableEvents)
                    {
                        tabLabels[lowerTabName].MouseDown -= tab_MouseDown;
                        tabLabels[lowerTabName].MouseUp -= tab_MouseUp;
                        tabLabels[lowerTabName].MouseEnter -= tab_MouseEnter;
                        tabLabels[lowerTabName].MouseLeave -= tab_MouseLeave;
                        if (tabLabels[lowerTabName].Capture)
                        {
                            tabLabels[lowerTabName].Capture = false;
                            tabLabels[lowerTabName].MouseMove -= tab_MouseMoveOnDrag;
                        }
                    }
                    // The underline bitmap was created by SetLabelImage for this label, so it is
                    // disposed with the label.
                    if (tabLabels[lowerTabName].Image != null)
                    {
                        tabLabels[lowerTabName].Image.Dispose();
                        tabLabels[lowerTabName].Image = null;
                    }
                    tabLabels[lowerTabName].Dispose();
                }
                tabLabels.Remove(lowerTabName);
            }
            // Selection and hover are cleared after the label is gone; with alwaySelectTab the
            // first remaining visible tab in display order is then selected.
            if (_selectedTab == lowerTabName)
            {
                _selectedTab = null;
                if (this.alwaySelectTab) // always select a tab
                    SelectFirstTab();
            }
            if (_mouseOverTab == lowerTabName)
                _mouseOverTab = null;
            return true;
        }

        /// <summary>
        /// Removes all tabs from the side bar.
        /// </summary>
        /// <param name="disposeControl">true if all controls associated with all tabs are to be disposed to clean up the resources; otherwise, false.</param>
        public void ClearTabs(bool disposeControl = false)
        {
            if (tabs != null)
            {
                // RemoveTab removes from the set being walked, so the loop works on a copy.
                foreach (string tab in tabs.ToList())
                {
                    if (tab != null)
                        RemoveTab(tab, disposeControl);
                }
            }
            _selectedTab = null;
            _mouseOverTab = null;
            // The collections end as null rather than empty; AddTab creates them again on the next
            // add.
            tabs = null;
            tabLabels = null;
            tabControls = null;
        }

        /// <summary>
        /// Resizes the label headers in the tab row to match the settings specified.
        /// </summary>
        public void ResizeLabels()
        {
            // Gives each visible label its natural, widened and capped width, then if their total
            // exceeds the panel, gives every label one equal shrunk width. Heights and underline
            // bitmaps are refreshed on every label, and the header row is shown or collapsed.
            if (!this.enableLabelUpdates)
                return;
            if (tabLabels != null && tabFlow != null && mainTable != null)
            {
                int totalWidth = 0;
                int totalTabs = 0;
                int totalAdjustableTabs = 0;
                foreach (string tabName in tabLabels.Keys)
                {
                    if (tabLabels[tabName] != null && tabLabels[tabName].Visible)
                    {
                        tabLabels[tabName].AutoSize = true;
                        if (useDesiredTabWidth && desiredTabWidth >= 1 && this.tabLabels[tabName].Width <= desiredTabWidth)
                        {
                            tabLabels[tabName].AutoSize = false;
                            tabLabels[tabName].Width = desiredTabWidth;
                        }
                        if (tabLabels[tabName].Width > maxTabLabelWidth && maxTabLabelWidth >= 1)
                        {
                            tabLabels[tabName].AutoSize = false;
                            tabLabels[tabName].Width = maxTabLabelWidth;
                        }
                        // Each visible label contributes its width, the bar's padding on the side
                        // the flow starts from, and its margin on both sides.
                        totalWidth = totalWidth + this.tabLabels[tabName].Size.Width + (this.tabFlow.FlowDirection == FlowDirection.LeftToRight ? this.Padding.Left : this.Padding.Right) + (2 * this.tabLabelMargin);
                        totalTabs++;
                        if (tabLabels[tabName].Visible)
                            totalAdjustableTabs++;
                    }
                }
                int override_width = -1;
                // Example: panel 200 wide with no panel margin or bar padding, margin 2, five
                // labels of 52: the total is 5 * (52 + 4) = 280, which overflows, so borders = 20
                // and each label becomes round((200 - 20) / 5) = 36 wide, raised to
                // minTabLabelWidth if below it.
                if (totalWidth > tabFlow.Width - tabFlow.Margin.Left + tabFlow.Margin.Right)
                {
                    double borders = 2 * tabLabelMargin * totalTabs;
                    double paddings = (this.tabFlow.FlowDirection == FlowDirection.LeftToRight ? this.Padding.Left : this.Padding.Right) * totalTabs;
                    override_width = (int)Math.Round(((double)(tabFlow.Width - borders - paddings)) / totalTabs);
                    if (override_width < minTabLabelWidth)
                        override_width = minTabLabelWidth;
                }
                // The shrunk width is applied to hidden labels as well, although only visible ones
                // were counted.
                foreach (string tabName in tabLabels.Keys)
                {
                    if (tabLabels[tabName] != null)
                    {
                        if (override_width > 0)
                        {
                            tabLabels[tabName].AutoSize = false;
                            tabLabels[tabName].Width = override_width;
                        }
                        tabLabels[tabName].Height = this.labelTabHeight;
                        // Widths may have changed, so each underline is redrawn at the label's new
                        // width and current state colour.
                        SetLabelImage(tabLabels[tabName]);
                    }
                }

                // Only visible labels are counted, so hiding all but one tab also collapses the
                // row when this option is on.
                if (this.hideTabLabelsWhenOneTab && totalAdjustableTabs <= 1)
                {
                    // hide the tabs
                    if (mainTable.RowStyles[0].Height != 0)
                        mainTable.RowStyles[0] = new RowStyle(SizeType.Absolute, 0);
                }
                else
                {
                    // show the tabs
                    if (mainTable.RowStyles[0].Height != labelTabHeight + underlineSize + (tabLabelMargin * 2))
                        mainTable.RowStyles[0] = new RowStyle(SizeType.Absolute, (labelTabHeight + underlineSize + (tabLabelMargin * 2)));
                }
            }
        }

        /// <summary>
        ///  Marks the tab indicated by name (not to be confused with the displayed name in the row) as selected and displays its control, replacing the currently selected tab and its control, if any.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <param name="checkVisibility">true if the tab must be visible to be able to be selected; false to select the tab regardless of its visibility. true by default.</param>
        public bool SelectTab(string tabName, bool checkVisibility = true)
        {
            // Returns false for an unknown key, a label that is not visible when checkVisibility
            // is true, or before any tab exists; returns true at once if the tab is already
            // selected.
            if (string.IsNullOrEmpty(tabName) || tabs == null || tabFlow == null || mainTable == null || tabControls == null || tabLabels == null )
                return false;
            string lowerTabName = tabName.ToLower();

            if (!tabs.Contains(lowerTabName) || !tabControls.Keys.Contains(lowerTabName) || !tabLabels.Keys.Contains(lowerTabName))
                return false;
            if (checkVisibility && !tabLabels[lowerTabName].Visible)
                return false;
            
            if (selectedTab != null)
            {
                if (selectedTab == lowerTabName)
                    return true; // already selected
                // The deselect skips its own resize because one follows at the end of this method.
                DeselectTab(false);  // deselect the current tab
            }
            LabelX lbl = tabLabels[lowerTabName];
            if (lbl == null)
                return false;

            // These styles are set directly, not through UpdateTabLabelFont, so they apply even
            // while enableLabelUpdates is false.
            _selectedTab = lowerTabName;
            if (_mouseOverTab == lbl.Tag as string)
            {
                lbl.ForeColor = this.tabSelectedMouseOverFontColor;
                lbl.BackColor = this.tabSelectedMouseOverBackColor;
                lbl.Font = new Font(this.tabSelectedMouseOverFontFamilyName, this.tabSelectedMouseOverFontSize, this.tabSelectedMouseOverFontStyle);
            }
            else 
            { 
                lbl.ForeColor = this.tabSelectedFontColor;
                lbl.BackColor = this.tabSelectedBackColor;
                lbl.Font = new Font(this.tabSelectedFontFamilyName, this.tabSelectedFontSize, this.tabSelectedFontStyle);
            }
            Control ctrl = tabControls[lowerTabName];
            if (ctrl != null)
            {
                // Row 1, column 0 is the content cell below the header row.
                mainTable.Controls.Add(ctrl, 0, 1);
                ctrl.Dock = System.Windows.Forms.DockStyle.Fill;
                // If the tab's control contains a toolbox panel, its search box is emptied and
                // focused when the tab is shown.
                BaseToolBoxPanel baseToolBoxPanel = this.FindBaseToolBoxPanelInControls(ctrl);
                if(baseToolBoxPanel != null && baseToolBoxPanel.txtSearch != null)
                {
                    baseToolBoxPanel.txtSearch.Text = "";
                    baseToolBoxPanel.txtSearch.Focus();
                }
            }
            // Redraws the underlines so the new tab shows the selected colour and the old one the
            // default colour.
            ResizeLabels();
            return true;
        }
        /// <summary>
        /// Depth-first search of the control tree that returns the control itself when it is a
        /// BaseToolBoxPanel, otherwise the first one found among its descendants, or null.
        /// </summary>
        public BaseToolBoxPanel FindBaseToolBoxPanelInControls(Control ctl)
        {
            if (ctl == null)
                return null;

            if (ctl is BaseToolBoxPanel)
                return ctl as BaseToolBoxPanel;

            foreach (object o in ctl.Controls)
            {
                BaseToolBoxPanel baseToolBoxPanel = this.FindBaseToolBoxPanelInControls(o as Control);
                if (baseToolBoxPanel != null)
                   return baseToolBoxPanel;
            }
            return null;
        }
        /// <summary>
        /// Deselects the tab currently selected, replacing it on the display with an empty control instead.  The header is displayed in its default not-selected styling.
        /// </summary>
        public void DeselectTab(bool resizeAfter = true)
        {
            // With nothing selected there is nothing to restyle; only the optional resize runs.
            if (string.IsNullOrEmpty(selectedTab))
            {
                _selectedTab = null;
                if (resizeAfter)
                    ResizeLabels();
                return;
            }
            string lowerTabName = selectedTab.ToLower();

            // The key is cleared before restyling so that SetLabelImage draws the old label's
            // underline in its non-selected colour.
            _selectedTab = null;

            // The old control leaves the content cell, and a toolbox panel inside it showing
            // search results has them hidden and its search text cleared.
            if (tabControls.Keys.Contains(lowerTabName) && mainTable != null && tabControls[lowerTabName] != null)
            {
                if(mainTable.Controls.Contains(tabControls[lowerTabName]))
                    mainTable.Controls.Remove(tabControls[lowerTabName]);

                BaseToolBoxPanel baseToolBoxPanel = this.FindBaseToolBoxPanelInControls(tabControls[lowerTabName]);
                if (baseToolBoxPanel != null && baseToolBoxPanel.SearchResultsShown)
                {
                    baseToolBoxPanel.HidePnlSearchResults();
                    if (baseToolBoxPanel.txtSearch != null)
                    {
                        baseToolBoxPanel.txtSearch.Text = "";
                        baseToolBoxPanel.txtSearch.Enabled = false;
                        baseToolBoxPanel.txtSearch.Enabled = true;
                    }
                }
            }
            
            if (tabLabels.Keys.Contains(lowerTabName))
            {
                LabelX lbl = tabLabels[lowerTabName];
                if (lbl != null)
                {
                    lbl.ForeColor = this.tabDefaultFontColor;
                    lbl.Font = new Font(this.tabDefaultFontFamilyName, this.tabDefaultFontSize, this.tabDefaultFontStyle);
                    SetLabelImage(lbl);
                }
            }
            // Callers that follow up with a selection pass false to avoid laying the labels out
            // twice.
            if (resizeAfter)
                ResizeLabels();
        }

        /// <summary>
        /// Gets the tab label text displayed on the header for the tab indicated.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <returns>The display text of the header belonging to the tab indicated upon success; otherwise, null.</returns>
        public string GetTabDisplayedText(string tabName)
        {
            // Returns the text as typed in AddTab or ChangeTabDisplayedText, not the lower-cased
            // key; null for an unknown key.
            if (tabLabels == null || tabName == null)
                return null;
            string lowerTabName = tabName.ToLower();
            if (!tabLabels.Keys.Contains(lowerTabName))
                return null;
            if (tabLabels[lowerTabName] == null)
                return null;
            return tabLabels[lowerTabName].Text;
        }
        /// <summary>
        /// Sets the tab label text displayed on the header for the tab indicated.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <param name="newText">The new text to display in the header.</param>
        /// <returns>true if the text was able to be set; otherwise, false.</returns>
        public bool ChangeTabDisplayedText(string tabName, string newText)
        {
            if (tabLabels == null || tabName == null || newText == null)
                return false;
            string lowerTabName = tabName.ToLower();
            if (!tabLabels.Keys.Contains(lowerTabName))
                return false;
            if (tabLabels[lowerTabName] == null)
                return false;
            // The label autosizes to its text, so a new text is followed by a resize; the same
            // text changes nothing.
            if (tabLabels[lowerTabName].Text != newText)
            {
                tabLabels[lowerTabName].Text = newText;
                ResizeLabels();
            }
            return true;
        }
        /// <summary>
        /// Gets the array of tab key names to use to access this side bar.
        /// </summary>
        /// <returns>The array of tab key names.</returns>
        public List<string> GetAllTabNames()
        {
            // Keys come from the hash set, so they are lower-cased and in no display order;
            // GetAllTabNamesOrdered gives the order on screen.
            List<string> tabs = new List<string>();
            if (this.tabs == null)
                return tabs;
            foreach(string t in this.tabs)
            {
                if (!string.IsNullOrEmpty(t))
                    tabs.Add(t);
            }
            return tabs;
        }
        /// <summary>
        /// Gets the array of tab key names in the order they appear in the display of the side bar.
        /// </summary>
        /// <returns>The ordered array of tab key names.</returns>
        public List<string> GetAllTabNamesOrdered()
        {
            List<string> tabs = new List<string>();
            if (this.tabFlow == null || this.tabs == null)
                return tabs;
            if (this.tabFlow.Controls == null)
                return tabs;
            // The flow panel lays out its children in collection order, so walking the collection
            // gives the left-to-right order, hidden labels included.
            foreach (object c in this.tabFlow.Controls)
            {
                LabelX lbl = c as LabelX;
                if (lbl != null)
                {
                    string tabName = lbl.Tag as string;
                    if(tabName != null && this.tabs.Contains(tabName))
                        tabs.Add(tabName);
                }
            }
            return tabs;
        }
        /// <summary>
        /// Indicates whether this side bar has the named tab in it or not.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <returns>true if this side bar has the named tab; otherwise, false.</returns>
        public bool HasTab(string tabName)
        {
            if (tabs == null || tabName == null)
            {
                return false;
            }
            // Comparison is by lower-cased key, matching how AddTab stores names.
            return tabs.Contains(tabName.ToLower());
        }
        /// <summary>
        /// Gets the control associated with the named page.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <returns>The control associated with the named page upon success; otherwise, null.</returns>
        public Control GetTabControl(string tabName)
        {
            // May return null for a tab that exists but has no control, such as after its control
            // was disposed elsewhere.
            if (tabControls == null || tabName == null)
                return null;
            string lowerTabName = tabName.ToLower();
            if (!tabControls.Keys.Contains(lowerTabName))
                return null;
            return tabControls[lowerTabName];
        }
        /// <summary>
        /// Sets the control associated with a named page.  Optionally, disposes of the control currently associated if one already exists.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <param name="newControl">The new control to populate the display for the named page when/if its tab is selected.</param>
        /// <param name="disposeControl">true to dispose of the old control already associated with the named page (if it exists); otherwise, false.</param>
        /// <returns>true on success; otherwise, false.</returns>
        public bool ChangeTabControl(string tabName, Control newControl, bool disposeControl = false)
        {
            if (tabControls == null || tabName == null)
                return false;
            string lowerTabName = tabName.ToLower();
            if (!tabControls.Keys.Contains(lowerTabName))
                return false;
            // The old control is taken out of the content cell if shown, and unhooked before any
            // optional disposal so tabControl_Disposed does not also run for it.
            if (tabControls[lowerTabName] != null)
            {
                if (selectedTab == lowerTabName && this.mainTable != null && mainTable.Controls.Contains(tabControls[lowerTabName]))
                    mainTable.Controls.Remove(tabControls[lowerTabName]);
                tabControls[lowerTabName].Disposed -= tabControl_Disposed;
                if ((disposeControl))
                        tabControls[lowerTabName].Dispose();
            }
            // A new control is shown at once only when this tab is selected; a null, disposed or
            // disposing control is stored as null and the tab shows an empty content cell.
            if (selectedTab == lowerTabName && this.mainTable != null)
            {
                if (newControl != null && !newControl.IsDisposed && !newControl.Disposing)
                {
                    mainTable.Controls.Add(newControl,0,1);
                    newControl.Dock = System.Windows.Forms.DockStyle.Fill;
                    newControl.Margin = new System.Windows.Forms.Padding(0);
                }
            }
            if (newControl != null && !newControl.IsDisposed && !newControl.Disposing)
            {
                tabControls[lowerTabName] = newControl;
                newControl.Disposed += tabControl_Disposed;
            }
            else
                tabControls[lowerTabName] = null;
            return true;
        }
        /// <summary>
        /// Checks if the named tab is visible or not.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <returns>true if the tab is visible; otherwise, false.</returns>
        public bool IsTabVisible(string tabName)
        {
            if (tabLabels == null || tabName == null)
                return false;
            string lowerTabName = tabName.ToLower();
            if (!tabLabels.Keys.Contains(lowerTabName))
                return false;
            // Reports the label's Visible value for the key.
            return tabLabels[lowerTabName].Visible;
        }
        /// <summary>
        /// Changes the visibility state of the named tab.  If the named tab is the selected tab and it is hidden, the next available tab will be selected unless no other tab is available in which case no tab is selected.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <param name="visibility">true to set the tab visible; false to hide it.</param>
        /// <returns>true on success; otherwise, false.</returns>
        public bool ChangeTabVisibility(string tabName, bool visibility)
        {
            if (tabLabels == null || tabName == null)
                return false;
            string lowerTabName = tabName.ToLower();
            if (!tabLabels.Keys.Contains(lowerTabName))
                return false;
            // Setting the same visibility again does nothing. Hiding the selected tab deselects it
            // and, with alwaySelectTab, selects the first visible tab; SelectTab resizes on
            // success, so ResizeLabels is only called here when that attempt finds no tab.
            if (visibility != tabLabels[lowerTabName].Visible)
            {
                tabLabels[lowerTabName].Visible = visibility;
                if (lowerTabName == selectedTab && !visibility)
                {
                    DeselectTab(false);
                    if (this.alwaySelectTab && !SelectFirstTab())
                        ResizeLabels();
                }
                else
                    ResizeLabels();
            }
            return true;
        }
        /// <summary>
        /// Selects the first visible tab.
        /// </summary>
        /// <returns>true if a tab is selected; otherwise, false.</returns>
        public bool SelectFirstTab()
        {
            // Walks labels in display order and returns true on the first visible one that
            // SelectTab accepts; false when none qualifies.
            if (tabFlow != null && tabFlow.Controls.Count >= 1)
            {
                for (int i = 0; i < tabFlow.Controls.Count; i++)
                {
                    LabelX lbl = tabFlow.Controls[i] as LabelX;
                    if(lbl != null && lbl.Visible && SelectTab(lbl.Tag as string))
                            return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the display order from the left of the named tab.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <returns>The zero-based display order (index of the header within the tab row collection, too).</returns>
        public int GetTabDisplayOrder(string tabName)
        {
            // Returns the label's index in the flow panel, counting hidden labels, or -1 when the
            // key is not found.
            if (tabFlow == null || tabName == null)
            {
                return -1;
            }
            string lowerTabName = tabName.ToLower();
            for (int i = 0; i < tabFlow.Controls.Count; i++)
            {
                LabelX lbl = tabFlow.Controls[i] as LabelX;
                if (lbl != null && lbl.Tag as string == lowerTabName)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Changes the order of the named tab's header, putting it in the new 0-based indexed location.
        /// </summary>
        /// <param name="tabName">The key to use to access the control belonging to this tab (may be different than its displayed label) in the display.</param>
        /// <param name="newIndex">The updated zero-based index of the header belonging to the named tab.</param>
        /// <returns></returns>
        public bool ChangeTabDisplayOrder(string tabName, int newIndex)
        {
            if (tabFlow == null || tabName == null)
            {
                return false;
            }
            // With no labels, index 0 for an existing tab counts as already satisfied.
            if (tabFlow.Controls.Count == 0)
            {
                // sets ths index to this new value is an acceptable value to set
                if (newIndex == 0 && HasTab(tabName))
                    return true;
                return false;
            }
            // Indexes past the last label are rejected; SetChildIndex moves the label and shifts
            // the others to make room.
            if (newIndex >= tabFlow.Controls.Count)
            {
                return false;
            }
            string lowerTabName = tabName.ToLower();
            for (int i = 0; i < tabFlow.Controls.Count; i++)
            {
                LabelX lbl = tabFlow.Controls[i] as LabelX;
                if (lbl != null && lbl.Tag as string == lowerTabName)
                {
                    if (i != newIndex)
                        tabFlow.Controls.SetChildIndex(tabFlow.Controls[i], newIndex);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Tab Appearance/Style Methods

        /// <summary>
        /// Updates the tab label's font, formatting, position, size to match the settings specified.
        /// </summary>
        private void UpdateTabLabelFonts()
        {
            // Restyles every label from the current selection and hover state; it does not resize
            // or redraw underlines.
            if (!this.enableLabelUpdates)
                return;
            if (tabLabels != null)
            {
                foreach (string tabName in tabLabels.Keys)
                {
                    UpdateTabLabelFont(tabLabels[tabName]);
                }
            }
        }
        /// <summary>
        /// Updates the given tab label's font, formatting, position, size to match the settings specified.
        /// </summary>
        /// <param name="lbl">The header to update for refresh.</param>
        private void UpdateTabLabelFont(LabelX lbl)
        {
            // Chooses one of the four appearance states from whether this label's key equals the
            // hover key and the selected key, then sets back colour, a new font and font colour
            // for it.
            if (!this.enableLabelUpdates)
                return;
            if (lbl != null)
            {
                lbl.TextAlignment = _tabTextAlignment;
                if (this.mouseOverTab == lbl.Tag as string)
                {
                    if (lbl.Tag as string == selectedTab)
                    {
                        lbl.BackColor = this.tabSelectedMouseOverBackColor;
                        lbl.Font = new System.Drawing.Font(this.tabSelectedMouseOverFontFamilyName, this.tabSelectedMouseOverFontSize, this.tabSelectedMouseOverFontStyle);
                        lbl.ForeColor = this.tabSelectedMouseOverFontColor;
                    }
                    else
                    {
                        lbl.BackColor = this.tabMouseOverBackColor;
                        lbl.Font = new System.Drawing.Font(this.tabMouseOverFontFamilyName, this.tabMouseOverFontSize, this.tabMouseOverFontStyle);
                        lbl.ForeColor = this.tabMouseOverFontColor;
                    }
                }
                else
                {
                    if (lbl.Tag as string == selectedTab)
                    {
                        lbl.BackColor = this.tabSelectedBackColor;
                        lbl.Font = new System.Drawing.Font(this.tabSelectedFontFamilyName, this.tabSelectedFontSize, this.tabSelectedFontStyle);
                        lbl.ForeColor = this.tabSelectedFontColor;
                    }
                    else
                    {
                        lbl.BackColor = this.tabDefaultBackColor;
                        lbl.Font = new System.Drawing.Font(this.tabDefaultFontFamilyName, this.tabDefaultFontSize, this.tabDefaultFontStyle);
                        lbl.ForeColor = this.tabDefaultFontColor;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the underline for the tab header label specified.
        /// </summary>
        /// <param name="lbl">The header label to put the underline image on if appropriate.</param>
        private void SetLabelImage(LabelX lbl)
        {
            // Replaces the label's underline bitmap with a strip as wide as the label and
            // underlineSize tall, filled with the colour for its state; for example a 52-pixel
            // label gets a 52 by 2 strip. The previous bitmap is disposed first, and a zero width
            // or zero underline leaves the label with no image.
            if (lbl == null)
                return;
            if (lbl.Image != null)
            {
                lbl.Image.Dispose();
                lbl.Image = null;
            }
            if (lbl.Width < 1 || underlineSize < 1)
                return;

            Bitmap Bmp = new Bitmap(lbl.Width, underlineSize);
            using (Graphics gfx = Graphics.FromImage(Bmp))
            {
                if (this.mouseOverTab == lbl.Tag as string)
                {
                    if (selectedTab == lbl.Tag as string)
                        gfx.Clear(this.tabSelectedMouseOverUnderlineColor);
                    else
                        gfx.Clear(this.tabMouseOverUnderlineColor);
                }
                else
                {
                    if (selectedTab == lbl.Tag as string)
                        gfx.Clear(this.tabSelectedUnderlineColor);
                    else
                        gfx.Clear(this.tabDefaultUnderlineColor);
                }
            }
            lbl.Image = Bmp;
        }
        #endregion

        #region Tab Save/Load Position Methods

        /// <summary>
        /// Moves the listed keys to positions 0, 1, 2 and so on in list order. Keys with no label
        /// are skipped without using up a position, and tabs not listed end up after the listed
        /// ones; for example ["b", "x", "a"] with tabs a, b, c gives b, a, c. Keys are matched as
        /// given, so they must already be lower-cased, as GetAllTabNamesOrdered returns them.
        /// </summary>
        public void LoadTabPositions(List<string> tabs)
        {
            if (tabFlow != null && tabs != null && tabLabels != null)
            {
                int pos = 0;
                foreach(string tab in tabs)
                {
                    if (tabLabels.ContainsKey(tab))
                    {
                        if(tabFlow.Controls.GetChildIndex(tabLabels[tab]) != pos)
                            tabFlow.Controls.SetChildIndex(tabLabels[tab], pos);
                        pos++;
                    }
                }
            }
        }
        #endregion

        #region Tab Navigation Methods

        /// <summary>
        /// Key of the selected tab; read through selectedTab.
        /// </summary>
        string _selectedTab;
        /// <summary>
        /// Key stored by SaveSelectedTab, which tab_MouseDown calls on every left press.
        /// </summary>
        string savedSelectedTab = null;
        string _mouseOverTab;
        /// <summary>
        /// Text of the label last swapped with during a drag; reset at each drag start and end.
        /// </summary>
        string lastTabSwapped = null;

        /// <summary>
        /// Saves the currently selected tab so that the display is able to reselect that same tab afterwards if appropriate.
        /// </summary>
        public void SaveSelectedTab()
        {
            savedSelectedTab = selectedTab;
        }
        /// <summary>
        /// Loads the previously selected tab (before it was deselected) to display it again.
        /// </summary>
        public void LoadPreviousSelectedTab()
        {
            // SelectTab returns false for a null or removed key, so nothing changes when no saved
            // tab can be selected.
            SelectTab(savedSelectedTab);
        }
        #endregion

        #region Tab Members

        /// <summary>
        /// All three collections use the lower-cased key and are created by AddTab and set to null
        /// by ClearTabs; every member of the key set has an entry in both maps, although either
        /// value can be null.
        /// </summary>
        private HashSet<string> tabs = null;
        private Dictionary<string, LabelX> tabLabels = null;
        private Dictionary<string, Control> tabControls = null;
        #endregion
    }
}
