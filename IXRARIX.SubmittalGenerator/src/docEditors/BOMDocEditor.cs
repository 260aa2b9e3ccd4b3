/*
 * Edits the schedule settings of a BOM submittal section through a grouping dropdown, four
 * category checkboxes and a checkable list of groups. SetDoc hands the section's settings to
 * FillForm, which rebuilds the group list and sets the controls while PauseUpdates blocks
 * feedback. After that, each checkbox toggle or list click goes through ReadForm, which copies the
 * controls back into the settings, stores them on the section and raises OnDocUpdated. A grouping
 * change is debounced by a 300 ms timer whose tick stores the new grouping and rebuilds the list
 * for it. Reading the Settings property also runs ReadForm, so it can raise an update.
 */
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using static IXRARIX.Project.ProductManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.SubmittalGenerator.docEditors
{
    public partial class BOMDocEditor : BaseDocEditor
    {
        /// <summary>
        /// Starts true so ReadForm and the dropdown handler ignore events until FillForm has run
        /// once; FillForm sets it again while it writes to the controls.
        /// </summary>
        private bool PauseUpdates = true;
        List<Design> designs;
        ScheduleSettings scheduleSettings;
        BOMDoc bomDoc;
        /// <summary>
        /// Holds whether the "All" item was checked as of the last rebuild or click, so
        /// ListBoxAdv1_ItemClick can tell which way that item was just toggled.
        /// </summary>
        bool wasAllChkboxChecked;
        /// <summary>
        /// Fires once per debounce: ReadForm stops it, and the tick calls ReadForm.
        /// </summary>
        Timer drpTimer;

        public BOMDocEditor(ApplicationSettings settings, List<Design> designs) : base(settings)
        {
            InitializeComponent();
            settings.ThemeAllControls(this);
            this.designs = designs;

            // All four checkboxes share one handler, since a change to any of them only needs the
            // whole form re-read.
            chkControls.CheckedChanged += ChkControls_CheckedChanged;
            chkLuminaires.CheckedChanged += ChkControls_CheckedChanged;
            chkWires.CheckedChanged += ChkControls_CheckedChanged;
            chkServices.CheckedChanged += ChkControls_CheckedChanged;
            listBoxAdv1.ItemClick += ListBoxAdv1_ItemClick;
            drpGrouping.SelectedValueChanged += drpGrouping_SelectedValueChanged;

            drpTimer = new System.Windows.Forms.Timer();
            drpTimer.Tick += DrpTimer_Tick;
            drpTimer.Interval = 300;
        }

        public BOMDocEditor()
        {
            InitializeComponent();
        }

        public ScheduleSettings Settings
        {
            get
            {
                // Pushes the current control state into the settings first, unless updates are
                // paused, so reading this property can store settings on bomDoc and raise
                // OnDocUpdated.
                ReadForm();
                return scheduleSettings;
            }
            set
            {
                scheduleSettings = value;
                FillForm();
            }
        }

        public override void SetDoc(BaseSubmittalSection doc)
        {
            bomDoc = doc as BOMDoc;
            Settings = bomDoc.Settings;
        }

        private void FillForm()
        {
            // Setting SelectedItem and Checked below fires SelectedValueChanged and
            // CheckedChanged; with the flag on, those handlers return without writing half-filled
            // settings back.
            PauseUpdates = true;

            // Built from the stored Grouping before the dropdown is set, because the paused
            // dropdown handler will not rebuild it.
            SetIncludedGroupsList();

            // Indices follow the designer order of the dropdown: 0 is Product, 1 is Design, 2 is
            // Phase; any other Grouping falls back to Product.
            if (scheduleSettings.Grouping == SortingType.ByDesign)
            {
                drpGrouping.SelectedItem = drpGrouping.Items[1];
            }
            else if (scheduleSettings.Grouping == SortingType.ByPhase)
            {
                drpGrouping.SelectedItem = drpGrouping.Items[2];
            }
            else
            {
                drpGrouping.SelectedItem = drpGrouping.Items[0];
            }
            
            chkControls.Checked = scheduleSettings.IncludeControls;
            chkLuminaires.Checked = scheduleSettings.IncludeLuminaires;
            chkWires.Checked = scheduleSettings.IncludeWires;
            chkServices.Checked = scheduleSettings.IncludeServices;

            PauseUpdates = false;
        }

        private void ReadForm()
        {
            // Stopping first cancels any pending grouping tick, and when called from the tick it
            // keeps the timer from firing again.
            drpTimer.Stop();
            if (PauseUpdates) return;

            if (scheduleSettings == null)
            {
                scheduleSettings = new ScheduleSettings();
            }
            scheduleSettings.IncludeControls = chkControls.Checked;
            scheduleSettings.IncludeLuminaires = chkLuminaires.Checked;
            scheduleSettings.IncludeWires = chkWires.Checked;
            scheduleSettings.IncludeServices = chkServices.Checked;

            // Grouping comes from the shown item's text, not its Value: "Group By Design" contains
            // "design", "Group By Phase" contains "phase", and anything else maps to ByProduct.
            if ((drpGrouping.Text.ToLower()).Contains("design"))
            {
                scheduleSettings.Grouping = SortingType.ByDesign;
            }
            else if (drpGrouping.Text.ToLower().Contains("phase"))
            {
                scheduleSettings.Grouping = SortingType.ByPhase;
            }
            else
            {
                scheduleSettings.Grouping = SortingType.ByProduct;
            }

            // A null result here means no group filter at all.
            scheduleSettings.IncludedGroups = ReadIncludedGroups();
            bomDoc.Settings = scheduleSettings;
            OnDocUpdated(new SectionUpdatedEventArgs(bomDoc));
        }

        private void SetIncludedGroupsList()
        {
            listBoxAdv1.Items.Clear();

            if (scheduleSettings.Grouping == SortingType.ByDesign)
            {
                // A null IncludedGroups means every group, so the "All" item and each entry start
                // checked.
                wasAllChkboxChecked = scheduleSettings.IncludedGroups == null;

                // This item gets no Tag; ReadIncludedGroups and ListBoxAdv1_ItemClick recognize
                // the "All" option by its null Tag.
                DevComponents.DotNetBar.ListBoxItem allDesigns = new ListBoxItem();
                allDesigns.Text = "All Designs";
                allDesigns.TextColor = settings.FontColor;
                if (wasAllChkboxChecked)
                {
                    allDesigns.CheckState = CheckState.Checked;
                }
                listBoxAdv1.Items.Add(allDesigns);

                // Print-packet designs are not offered. The title is both the tag and the stored
                // group name, so matching against IncludedGroups is by exact title.
                foreach (Design design in designs.Where(x => x.isPrintPacket == false))
                {
                    DevComponents.DotNetBar.ListBoxItem item = new ListBoxItem();
                    item.Tag = design.Title;
                    item.Text = design.Title;
                    item.TextColor = settings.FontColor;

                    if (wasAllChkboxChecked || scheduleSettings.IncludedGroups.Contains(design.Title))
                    {
                        item.CheckState = CheckState.Checked;
                    }

                    listBoxAdv1.Items.Add(item);
                }
            }
            else if (scheduleSettings.Grouping == SortingType.ByPhase)
            {
                wasAllChkboxChecked = scheduleSettings.IncludedGroups == null;

                DevComponents.DotNetBar.ListBoxItem allDesigns = new ListBoxItem();
                allDesigns.Text = "All Phases";
                allDesigns.TextColor = settings.FontColor;
                if (wasAllChkboxChecked)
                {
                    allDesigns.CheckState = CheckState.Checked;
                }
                listBoxAdv1.Items.Add(allDesigns);

                foreach (Phase phase in Project.Project.Instance.PhaseManager.GetAllPhases())
                {
                    DevComponents.DotNetBar.ListBoxItem item = new ListBoxItem();
                    item.Tag = phase.Name;
                    item.Text = phase.Name;
                    item.TextColor = settings.FontColor;

                    if (wasAllChkboxChecked || scheduleSettings.IncludedGroups.Contains(phase.Name))
                    {
                        item.CheckState = CheckState.Checked;
                    }

                    listBoxAdv1.Items.Add(item);
                }

                // Added after the phases and given a Tag, so it counts as an ordinary group named
                // "Not Phased" rather than as an "All" option.
                ListBoxItem notPhased = new ListBoxItem();
                notPhased.Text = "Not Phased";
                notPhased.Tag = "Not Phased";
                notPhased.TextColor = settings.FontColor;

                if (wasAllChkboxChecked || scheduleSettings.IncludedGroups.Contains("Not Phased"))
                {
                    notPhased.CheckState = CheckState.Checked;
                }

                listBoxAdv1.Items.Add(notPhased);
            }
        }

        private List<string> ReadIncludedGroups()
        {
            // Product grouping leaves the list empty, so this yields null, the same as no filter.
            if (listBoxAdv1.Items.Count == 0)
            {
                //Nothing was found, user must only save the products
                return null;
            }

            List<string> groupNames = new List<string>();

            foreach (ListBoxItem item in listBoxAdv1.Items)
            {
                // Example: phases A and B plus Not Phased with only A checked gives ["A"]; with
                // nothing checked the result is an empty list, not null.
                if (item.CheckState == CheckState.Checked)
                {
                    // The "All" item is added first, so when it is checked the method returns null
                    // before any name is collected.
                    string groupName = item.Tag as string;
                    if (groupName != null)
                    {
                        groupNames.Add(groupName);
                    }
                    else
                    {
                        //This is the "All" option, so all the groups were checked, which is the same as none checked.
                        return null;
                    }
                }
            }

            return groupNames;
        }

        private void ListBoxAdv1_ItemClick(object sender, EventArgs e)
        {
            ListBoxItem allDesigns = null;
            bool otherItemWasSelected = false;
            bool anItemIsUnchecked = false;

            //Loop through to see if anything was changed
            foreach (ListBoxItem item in listBoxAdv1.Items)
            {
                // A null Tag marks the "All" item; comparing its state with wasAllChkboxChecked
                // shows whether this click toggled it.
                if (item.Tag == null)
                {
                    allDesigns = item;

                    if (wasAllChkboxChecked && item.CheckState != CheckState.Checked)
                    {
                        //User just deselected the "All Designs" option, so everything must be deselected
                        otherItemWasSelected = true;
                        foreach (ListBoxItem eitem in listBoxAdv1.Items)
                        {
                            eitem.CheckState = CheckState.Unchecked;
                            // The "All" item is first in the list, so after the first pass the
                            // flag already matches its new state.
                            wasAllChkboxChecked = item.CheckState == CheckState.Checked;
                        }
                        break;
                    }
                    else if (!wasAllChkboxChecked && item.CheckState == CheckState.Checked)
                    {
                        //The user just selected the "All designs" option. So select everything
                        otherItemWasSelected = true;
                        foreach (ListBoxItem eitem in listBoxAdv1.Items)
                        {
                            eitem.CheckState = CheckState.Checked;
                            wasAllChkboxChecked = item.CheckState == CheckState.Checked;
                        }
                        break;
                    }

                    continue;
                }

                if (item.CheckState != CheckState.Checked)
                {
                    anItemIsUnchecked = true;
                }
            }

            // Reached only when "All" was not toggled: if any ordinary item is unchecked, "All"
            // cannot stay checked.
            if (!otherItemWasSelected && anItemIsUnchecked && allDesigns != null)
            {
                //Not every item is checked, so "All Designs" needs to be unselected
                allDesigns.CheckState = CheckState.Unchecked;
                wasAllChkboxChecked = false;
            }

            // Runs after the check states are settled, so the stored IncludedGroups reflect this
            // click.
            ReadForm();
        }

        private void ChkControls_CheckedChanged(object sender, EventArgs e)
        {
            ReadForm();
        }

        private void drpGrouping_SelectedValueChanged(object sender, EventArgs e)
        {
            // Each new selection restarts the 300 ms wait, so stepping quickly through the
            // dropdown rebuilds the list only once, after it settles.
            drpTimer.Stop();
            if (PauseUpdates) return;
            drpTimer.Start();
        }

        private void DrpTimer_Tick(object sender, EventArgs e)
        {
            // ReadForm must run before the rebuild so that the new Grouping is stored and
            // SetIncludedGroupsList branches on it. The old list is cleared first, so its picks
            // are dropped, the announced filter is null, and every group of the new kind starts checked.
            listBoxAdv1.Items.Clear();
            ReadForm();
            scheduleSettings.IncludedGroups = null;
            SetIncludedGroupsList();
        }
    }
}
