using DevComponents.DotNetBar.Metro;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using IXRARIX.ProductSelection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.Schedule
{
    public class frmRefreshConflict : MetroForm
    {
        private IContainer components;
        private DevComponents.DotNetBar.ButtonX btnReplace;
        private DevComponents.DotNetBar.LabelX lblResults;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSearch;
        private System.Windows.Forms.ListBox listResults;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.ButtonX btnSkip;
        private DevComponents.DotNetBar.ButtonX btnSkipAll;
        public List<Product> Unmatched { get; set; }
        /// <summary>
        /// Returns items only after an OK result. Each read writes the chosen catalog onto its
        /// product again.
        /// </summary>
        public List<Product> ToRefresh
        {
            get
            {
                List<Product> retVal = new List<Product>();
                if(this.DialogResult==DialogResult.OK)
                {
                    foreach(var key in ToReplace)
                    {
                        key.Key.Catalog = key.Value;
                        retVal.Add(key.Key);
                    }
                }

                return retVal;
            }
        }

        ServiceEndpointController sc = new ServiceEndpointController();
        Dictionary<Product, string> ToReplace = new Dictionary<Product, string>();
        public frmRefreshConflict()
        {
            InitializeComponent();
        }
        public async Task SearchText(string search)
        {
            // Detached so that writing the searched text into the box below does not start a
            // second search through TextChanged; it is reattached once the box holds its final
            // text.
            this.txtSearch.TextChanged -= this.txtSearch_TextChanged;
            var results = await sc.GetCatalogSearchItemsAsync(search, false, true);
            this.txtSearch.Text = search;
            if (results == null || results.Length == 0)
            {
                // If nothing is found, the last space-separated chunk is dropped and the search is
                // retried, at most twice. For example, "AB 12 X" becomes "AB 12" and then "AB".
                // The box then shows the text that was actually searched.
                string alternateSearch = RemoveLastChunk(search);
                if (alternateSearch != search)
                {
                    results = await sc.GetCatalogSearchItemsAsync(alternateSearch, false, true);
                    if (results == null || results.Length == 0)
                    {
                        alternateSearch = RemoveLastChunk(alternateSearch);
                        if (alternateSearch != search)
                        {
                            results = await sc.GetCatalogSearchItemsAsync(alternateSearch, false, true);
                        }
                    }
                    this.txtSearch.Text = alternateSearch;
                }
            }

            this.txtSearch.TextChanged += this.txtSearch_TextChanged;
            if (results != null && results.Length > 0)
            {
                SetupResults(results.Select(x => x.Catalog).ToList());
            }
            else
            {
                NoResults();
            }
        }
        void NoResults()
        {
            this.listResults.DataSource = new List<string>() { "No Search Results!" };
            this.btnReplace.Enabled = false;
        }
        /// <summary>
        /// Returns the text before the last space, trimmed, or the input unchanged when there is no
        /// space after the first character. For example, "ABC 10 R" becomes "ABC 10".
        /// </summary>
        private string RemoveLastChunk(string catalog)
        {
            int lastIndex = catalog.Trim().LastIndexOf(' ');
            if (lastIndex > 0)
            {
                return catalog.Substring(0, lastIndex).Trim();
            }

            return catalog;
        }
        /// <summary>
        /// The product being resolved is always the first entry of Unmatched; Replace and Skip both
        /// remove that entry before calling this again. Once nothing is left, the dialog closes
        /// with OK.
        /// </summary>
        internal async Task SetupUnmatched()
        {
            List<Product> refreshables = new List<Product>();
            refreshables.AddRange(Unmatched.Except(this.ToReplace.Keys));
            this.btnReplace.Enabled = false;
            if (refreshables.Count > 1)
            {
                this.btnSkipAll.Text = $"Skip All ({refreshables.Count})";
            }
            else
            {
                this.btnSkipAll.Visible = false;
                // With one or no product left, Skip All is hidden and Skip takes its place.
                this.btnSkip.Location = this.btnSkipAll.Location;
            }

            if (refreshables.Count == 0)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                await SearchText(refreshables.First().Catalog);
            }
        }
        internal void SetupResults(List<string> results)
        {
            if(results!=null && results.Count>0)
            {
                this.listResults.DataSource = results;
                this.btnReplace.Enabled = true;
            }
            else
            {
                NoResults();
            }
        }

        private async void btnReplace_Click(object sender, EventArgs e)
        {
            string choice = null;
            if(listResults.SelectedItem!=null)
            {
                choice = listResults.SelectedItem.ToString();
            }
            // Without a selected result nothing is removed, so the same product is searched again.
            var toReplace = Unmatched.FirstOrDefault();
            if(toReplace!=null && !string.IsNullOrEmpty(choice))
            {
                ToReplace[toReplace] = choice;
                Unmatched.Remove(toReplace);
            }
            await SetupUnmatched();
        }

        private async void btnSkip_Click(object sender, EventArgs e)
        {
            if(Unmatched.Count>0)
            {
                Unmatched.RemoveAt(0);
            }

            await SetupUnmatched();
        }

        /// <summary>
        /// Sets OK in place of the button's Cancel, so replacements already chosen are still
        /// returned.
        /// </summary>
        private void btnSkipAll_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private async void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // Only text of three or more characters triggers a search.
            if(!string.IsNullOrEmpty(this.txtSearch.Text) && this.txtSearch.Text.Length>2)
            {
                var results = await sc.GetCatalogSearchItemsAsync(this.txtSearch.Text, false, true);
                if (results != null && results.Length > 0)
                {
                    SetupResults(results.Select(x => x.Catalog).ToList());
                }
                else
                {
                    NoResults();
                }
            }
        }

        private async void frmRefreshConflict_Shown(object sender, EventArgs e)
        {
            ApplySettings();
            await SetupUnmatched();
        }
        public void ApplySettings()
        {
            if (Project.Project.Instance?.settings != null)
            {
                this.BackColor = Project.Project.Instance.settings.BackGroundColor;
                this.listResults.ForeColor = Project.Project.Instance.settings.FontColor;
            }
        }
        private void frmRefreshConflict_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter replaces when Replace is enabled and the list has items, otherwise it skips.
            if(e.KeyCode == Keys.Return)
            {
                if(btnReplace.Enabled && listResults.Items?.Count>0)
                {
                    btnReplace_Click(null, null);
                }
                else
                {
                    btnSkip_Click(null, null);
                }
            }
        }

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
            btnReplace = new DevComponents.DotNetBar.ButtonX();
            lblResults = new DevComponents.DotNetBar.LabelX();
            txtSearch = new DevComponents.DotNetBar.Controls.TextBoxX();
            listResults = new System.Windows.Forms.ListBox();
            labelX1 = new DevComponents.DotNetBar.LabelX();
            btnSkip = new DevComponents.DotNetBar.ButtonX();
            btnSkipAll = new DevComponents.DotNetBar.ButtonX();
            SuspendLayout();
            // btnReplace
            this.btnReplace.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnReplace.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnReplace.Enabled = false;
            this.btnReplace.Location = new System.Drawing.Point(2, 295);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(75, 23);
            this.btnReplace.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnReplace.TabIndex = 0;
            this.btnReplace.Text = "Replace";
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // lblResults
            this.lblResults.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblResults.Location = new System.Drawing.Point(2, 54);
            this.lblResults.Name = "lblResults";
            this.lblResults.Size = new System.Drawing.Size(131, 23);
            this.lblResults.TabIndex = 4;
            this.lblResults.Text = "Potential Matches";
            // txtSearch
            this.txtSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSearch.BackColor = System.Drawing.Color.White;
            this.txtSearch.Border.Class = "TextBoxBorder";
            this.txtSearch.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.txtSearch.DisabledBackColor = System.Drawing.Color.White;
            this.txtSearch.ForeColor = System.Drawing.Color.Black;
            this.txtSearch.Location = new System.Drawing.Point(2, 26);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.PreventEnterBeep = true;
            this.txtSearch.Size = new System.Drawing.Size(269, 25);
            this.txtSearch.TabIndex = 8;
            this.txtSearch.TextChanged += this.txtSearch_TextChanged;
            // listResults
            this.listResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.listResults.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listResults.FormattingEnabled = true;
            this.listResults.ItemHeight = 17;
            this.listResults.Location = new System.Drawing.Point(2, 80);
            this.listResults.Name = "listResults";
            this.listResults.Size = new System.Drawing.Size(270, 206);
            this.listResults.TabIndex = 11;
            // labelX1
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(2, 0);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(131, 23);
            this.labelX1.TabIndex = 12;
            this.labelX1.Text = "Unmatched";
            // btnSkip
            this.btnSkip.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSkip.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnSkip.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnSkip.Location = new System.Drawing.Point(115, 295);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(75, 23);
            this.btnSkip.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnSkip.TabIndex = 13;
            this.btnSkip.Text = "Skip";
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // btnSkipAll
            this.btnSkipAll.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSkipAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnSkipAll.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnSkipAll.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnSkipAll.Location = new System.Drawing.Point(196, 295);
            this.btnSkipAll.Name = "btnSkipAll";
            this.btnSkipAll.Size = new System.Drawing.Size(75, 23);
            this.btnSkipAll.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.btnSkipAll.TabIndex = 14;
            this.btnSkipAll.Text = "Skip All";
            this.btnSkipAll.Click += new System.EventHandler(this.btnSkipAll_Click);
            // frmRefreshConflict
            this.AcceptButton = this.btnReplace;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(274, 321);
            this.ControlBox = false;
            this.Controls.Add(this.btnSkipAll);
            this.Controls.Add(this.btnSkip);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.listResults);
            this.Controls.Add(this.btnReplace);
            this.Controls.Add(this.txtSearch);
            this.Controls.Add(this.lblResults);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ForeColor = System.Drawing.Color.Black;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MinimumSize = new System.Drawing.Size(290, 360);
            this.Name = "frmRefreshConflict";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Product Refresh Resolution";
            this.Shown += new System.EventHandler(this.frmRefreshConflict_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmRefreshConflict_KeyDown);
            ResumeLayout(false);
        }
    }
}
