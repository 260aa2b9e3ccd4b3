/*
 * Builds a picker for one series. SetSeries fills the header, adds one drop-down per option group
 * and fills the list of controls. ApplyOptions narrows the list through MatchingControls whenever
 * a drop-down changes. The picked control is kept in selected and read through GetSelectedControl.
 * OptionSelected is raised each time it is set, including to null when the options leave zero or
 * several controls. The updating flag lets ApplyOptions refill the list without the list's own
 * selection handler firing partway through.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IXRARIX.ProductSelection.PPServicePre;

namespace IXRARIX.ProductSelection
{
    /// <summary>
    /// The option picker of one series: a drop-down per ordering option narrows the series'
    /// controls to those whose catalog holds every chosen code; the control picked in the list is
    /// the selection.
    /// </summary>
    public class SeriesOptionSelect : UserControl
    {
        public event EventHandler OptionSelected;

        private readonly Label lblSeries = new Label();
        private readonly PictureBox picSeries = new PictureBox();
        private readonly FlowLayoutPanel pnlOptions = new FlowLayoutPanel();
        private readonly ListBox lstControls = new ListBox();
        private controlListItem[] controls = new controlListItem[0];
        private List<OptionGroup> options = new List<OptionGroup>();
        private controlListItem selected;
        /// <summary>
        /// True while ApplyOptions rewrites the list, so clearing and refilling it raises no
        /// selection for a stale or partial list.
        /// </summary>
        private bool updating;

        public SeriesOptionSelect()
        {
            picSeries.Size = new Size(96, 96);
            picSeries.SizeMode = PictureBoxSizeMode.Zoom;
            picSeries.Dock = DockStyle.Left;
            lblSeries.Dock = DockStyle.Fill;
            var header = new Panel() { Dock = DockStyle.Top, Height = 100 };
            header.Controls.Add(lblSeries);
            header.Controls.Add(picSeries);
            pnlOptions.Dock = DockStyle.Top;
            pnlOptions.AutoSize = true;
            lstControls.Dock = DockStyle.Fill;
            lstControls.DisplayMember = "Catalog";
            lstControls.SelectedIndexChanged += (s, e) => { if (!updating) Select(lstControls.SelectedItem as controlListItem); };
            // The Fill control is added first because WinForms docks from the last added control
            // back. The header therefore takes the top, the drop-downs sit under it, and the list
            // fills what is left.
            Controls.Add(lstControls);
            Controls.Add(pnlOptions);
            Controls.Add(header);
        }

        /// <summary>
        /// Drops markup and the service's "~N;" character markers from a series description.
        /// </summary>
        public static string CleanupFamilyDescription(string desc)
        {
            if (string.IsNullOrEmpty(desc))
            {
                return desc;
            }
            // Tags become spaces so the words on either side stay apart. For example,
            // "<b>Wall</b>~174; dimmer" becomes " Wall ® dimmer" and the last pass gives "Wall ®
            // dimmer".
            desc = Regex.Replace(desc, "<[^>]*>", " ");
            desc = desc.Replace("~13;~10;", " ").Replace("~174;", "®").Replace("~8220;", "\"");
            return Regex.Replace(desc, @"\s+", " ").Trim();
        }

        public void Clear()
        {
            controls = new controlListItem[0];
            options = new List<OptionGroup>();
            selected = null;
            lblSeries.Text = "";
            picSeries.Image = null;
            pnlOptions.Controls.Clear();
            lstControls.Items.Clear();
        }

        public void SetSeries(controlListItem[] controls, seriesDetails dets, List<OptionGroup> options, Image image, List<OptionDescription> descriptions)
        {
            Clear();
            // Never left null, so MatchingControls can always enumerate it.
            this.controls = controls ?? new controlListItem[0];
            this.options = options ?? new List<OptionGroup>();
            lblSeries.Text = dets == null ? "" : dets.Name + Environment.NewLine + CleanupFamilyDescription(dets.FamilyDescription);
            picSeries.Image = image;
            foreach (var group in this.options)
            {
                var cmb = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180, Tag = group };
                // Index 0 means no filter, so value i of the group sits at combo index i + 1.
                // MatchingControls relies on this offset.
                cmb.Items.Add("Any " + group.Name);
                foreach (var code in group.Values)
                {
                    // A code without a description, or with no description list at all, is shown
                    // as the bare code. When several entries share a nomenclature, the first one
                    // is used.
                    string text = descriptions?.FirstOrDefault(x => x.Nomenclature == code)?.Description;
                    cmb.Items.Add(string.IsNullOrEmpty(text) ? code : code + " - " + text);
                }
                // Set before the handler is attached, so building the drop-downs does not run
                // ApplyOptions once per group.
                cmb.SelectedIndex = 0;
                cmb.SelectedIndexChanged += (s, e) => ApplyOptions();
                pnlOptions.Controls.Add(cmb);
            }
            ApplyOptions();
        }

        /// <summary>
        /// The controls whose catalog holds each chosen code as one of its parts (split at spaces
        /// and dashes, ignoring case).
        /// </summary>
        public List<controlListItem> MatchingControls()
        {
            var codes = new List<string>();
            foreach (ComboBox cmb in pnlOptions.Controls)
            {
                if (cmb.SelectedIndex > 0)
                {
                    codes.Add(((OptionGroup)cmb.Tag).Values[cmb.SelectedIndex - 1]);
                }
            }
            // With no code chosen, All is true, so every control that has a catalog is kept. For
            // example, catalog "ABC-120 WH" splits into ABC, 120 and WH, so code "wh" matches but
            // "12" does not. A null catalog never matches.
            return controls.Where(c => c.Catalog != null && codes.All(code =>
                c.Catalog.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries).Contains(code, StringComparer.OrdinalIgnoreCase))).ToList();
        }

        private void ApplyOptions()
        {
            var matches = MatchingControls();
            updating = true;
            lstControls.Items.Clear();
            lstControls.Items.AddRange(matches.ToArray());
            // A single remaining control is picked at once.
            if (matches.Count == 1)
            {
                lstControls.SelectedIndex = 0;
            }
            updating = false;
            // Called after updating is cleared, so the selection is set once per refill: the
            // single match, or null for zero or several matches.
            Select(matches.Count == 1 ? matches[0] : null);
        }

        private void Select(controlListItem control)
        {
            selected = control;
            OptionSelected?.Invoke(this, EventArgs.Empty);
        }

        public controlListItem GetSelectedControl()
        {
            return selected;
        }
    }
}
