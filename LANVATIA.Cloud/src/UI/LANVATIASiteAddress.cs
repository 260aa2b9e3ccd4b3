/*
 * Shows a dialog for editing a site's name and postal address, checks each field on every change
 * and enables the Continue button only when all checks pass. The constructor loads the state and
 * country lookups from CSV files, fills the controls from the given DTO and then hooks the text
 * events. Reading SiteInfo builds a fresh DTO from the controls, which Valid uses to mark failing
 * labels with a red asterisk. Choosing a country rebuilds the state list from the lookup, so
 * states must be loaded before countries. ValidSiteAddress applies the same rules to a DTO without
 * any form.
 */
using IXRARIX.Common;
using IXRARIX.Project;
using LANVATIA.Org;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LANVATIA.Cloud.UI
{
    public partial class LANVATIASiteAddress : DevComponents.DotNetBar.Metro.MetroForm
    {
        public LANVATIASiteAddress(SiteCreateOrPatchDto site)
        {
            InitializeComponent();

            // States load first because LoadCountries calls the country handler, which filters
            // stateLookup; in the other order the state list would be cleared instead of filled.
            LoadStates();
            LoadCountries();

            // The setter copies the DTO into the controls; the DTO object itself is not kept, and
            // a null site would fail inside FillInFields.
            this.SiteInfo = site;
            // Events are hooked only after the fields are filled, so the fill does not re-run
            // validation once per text box; SetOkBtn then runs once for the final state.
            SetEvents();
            SetOkBtn();
        }

        /// <summary>
        /// Stays null when the state CSV is missing or has no rows, which the country handler
        /// treats as having no known states.
        /// </summary>
        List<CountryState> stateLookup = null;
        /// <summary>
        /// One row of the state CSV: the country name, the full state name and an abbreviation.
        /// </summary>
        public class CountryState
        {
            public string country {get;set;}
            public string state { get; set; }
            public string abbr { get; set; }
        }

        #region properties
        public SiteCreateOrPatchDto SiteInfo
        {
            get
            {
                // Every read builds a new DTO from the current control values, so changes to the
                // returned object do not reach the form.
                return ReadFields();
            }
            set
            {
                FillInFields(value);
            }
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Only direct children of the form that are TextBoxX are hooked, plus the state combo, so
        /// a text edit, a state change, a country change or Shown re-runs validation.
        /// </summary>
        void SetEvents()
        {
            foreach(var c in this.Controls)
            {
                var txt = c as DevComponents.DotNetBar.Controls.TextBoxX;

                if (txt != null)
                {
                    txt.TextChanged += Txt_TextChanged;
                }
            }
            drpState.TextChanged += Txt_TextChanged;
        }

        void LoadCountries()
        {
            // Only the first column of each row is used as the country name; nothing changes if
            // the file is absent or empty.
            var countryLookupFilename = Path.Combine(Project.Instance.Properties.CommonApplicationPath, "countries.csv");
            if (File.Exists(countryLookupFilename))
            {
                var countryTable = CSVHelper.CSVToDataTable(countryLookupFilename);
                List<string> countryList = new List<string>();
                for (int i = 0; i < countryTable.Rows.Count; i++)
                {
                    countryList.Add(countryTable.Rows[i][0].ToString());
                }

                if (countryList.Count > 0)
                {
                    drpCountry.DataSource = countryList;
                    // DropDownList limits the country to entries from the file, which keeps the
                    // exact-text match in the country handler reliable.
                    drpCountry.DropDownStyle = ComboBoxStyle.DropDownList;
                    // Called directly with null arguments to fill the state list for whichever
                    // country is first selected.
                    drpCountry_SelectedIndexChanged(null, null);
                }
            }

        }

        void LoadStates()
        {
            // Columns are read by position as country, state, abbreviation, so every row needs at
            // least three columns.
            var stateLookupFilename = Path.Combine(Project.Instance.Properties.CommonApplicationPath, "country state.csv");
            if (File.Exists(stateLookupFilename))
            {
                var stateTable = CSVHelper.CSVToDataTable(stateLookupFilename);
                List<CountryState> stateList = new List<CountryState>();
                for (int i = 0; i < stateTable.Rows.Count; i++)
                {
                    stateList.Add(new CountryState() { 
                        country = stateTable.Rows[i][0].ToString(),
                        state = stateTable.Rows[i][1].ToString(),
                        abbr = stateTable.Rows[i][2]?.ToString()
                    });
                }

                if (stateList.Count > 0)
                {
                    this.stateLookup = stateList;
                }
            }
        }

        private void Txt_TextChanged(object sender, EventArgs e)
        {
            // Any edit re-runs the full validation, which also updates every label's marker.
            SetOkBtn();
        }

        private void SetOkBtn()
        {
            btnSelectSite.Enabled = this.Valid();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The country is set and the state list rebuilt before the state text is assigned, so the
        /// state can match an item in the new list.
        /// </summary>
        void FillInFields(SiteCreateOrPatchDto site)
        {
            txtAddress.Text = site.AddressLine1;
            txtAddress2.Text = site.AddressLine2;
            txtCity.Text = site.City;

            if (!string.IsNullOrEmpty(site.Country))
            {
                drpCountry.Text = site.Country;
                drpCountry_SelectedIndexChanged(null, null);
            }

            drpState.Text = site.StateProvince;

            if(this.stateLookup != null)
            {
                // A full state name is tried first, then the abbreviation. For example, "tx" would
                // match a row whose abbr is "TX" and show that row's full name. With no match,
                // drpState keeps the site's own state text. The country is taken from site first.
                var itemBySateProvince = this.stateLookup.FirstOrDefault(x => string.Equals(x.state, site.StateProvince, StringComparison.OrdinalIgnoreCase));
                if(itemBySateProvince != null)
                {
                    drpState.Text = itemBySateProvince.state;
                }
                else
                {
                    itemBySateProvince = this.stateLookup.FirstOrDefault(x => string.Equals(x.abbr, site.StateProvince, StringComparison.OrdinalIgnoreCase));
                    if(itemBySateProvince != null)
                    {
                        drpState.Text = itemBySateProvince.state;
                    }
                }
            }
            

            txtZip.Text = site.Zip;

            txtName.Text = site.Name;
        }

        SiteCreateOrPatchDto ReadFields()
        {
            // Contact fields are filled with fixed values; only the name and address come from the
            // controls.
            return new SiteCreateOrPatchDto
            {
                Contact2Company = String.Empty,
                Contact2Email = String.Empty,
                Contact2FirstName = String.Empty,
                Contact2JobTitle = String.Empty,
                Contact2LastName = String.Empty,
                Contact2Phone = String.Empty,
                Contact3Company = String.Empty,
                Contact3Email = String.Empty,
                Contact3FirstName = String.Empty,
                Contact3JobTitle = String.Empty,
                Contact3LastName = String.Empty,
                Contact3Phone = String.Empty,
                AddressLine1 = PlaceholderText(txtAddress.Text),
                AddressLine2 = PlaceholderText(txtAddress2.Text),
                City = PlaceholderText(txtCity.Text),
                StateProvince = drpState.Text,
                Country = drpCountry.Text,
                Zip = PlaceholderText(txtZip.Text),
                Name = txtName.Text,
                ContactCompany = "company",
                ContactFirstName = "firstName",
                ContactLastName = "lastName",
                ContactJobTitle = "jobTitle",
                ContactPhone = "000-000-0000",
                ContactEmail = "contact@website.com",
                ServiceEmail = "service@website.com",
                TimeZone = "UTC"
            };
        }

        /// <summary>
        /// With useFillerText false, which is the only value set here, this returns text unchanged,
        /// including null or empty.
        /// </summary>
        static string PlaceholderText(string text, string filler = "test")
        {
            if (String.IsNullOrEmpty(text) && useFillerText)
            {
                return filler;
            }
            else
            {
                return text;
            }
        }


        static bool useFillerText = false;

        #region required entities
        /// <summary>
        /// Each pair bounds the trimmed length of one field, shared by the form check and
        /// ValidSiteAddress.
        /// </summary>
        public const int minName = 3;
        public const int maxName = 100;

        public const int minAddressLine1 = 2;
        public const int maxAddressLine1 = 50;

        public const int minCity = 2;
        public const int maxCity = 50;

        public const int minStateProvince = 2;
        public const int maxStateProvince = 50;

        public const int minCountry = 2;
        public const int maxCountry = 50;

        public const int minZip = 2;
        public const int maxZip = 50;

        #endregion

        bool Valid()
        {
            // SiteInfo is read once, so all checks see the same snapshot of the controls.
            var theSite = this.SiteInfo;

            // Every label is updated first, with no short-circuit, so all failing fields are
            // marked at once, not only the first.
            ShowValid(lblName, Valid(theSite.Name, minName, maxName));
            ShowValid(lblStreet1, Valid(theSite.AddressLine1, minAddressLine1, maxAddressLine1));
            ShowValid(lblCity, Valid(theSite.City, minCity, maxCity));
            ShowValid(lblState, Valid(theSite.StateProvince, minStateProvince, maxStateProvince));
            ShowValid(lblCountry, Valid(theSite.Country, minCountry, maxCountry));
            ShowValid(lblZip, ValidZip(theSite.Country, theSite.Zip));

            return Valid(theSite.Name, minName, maxName) &&
                Valid(theSite.AddressLine1, minAddressLine1, maxAddressLine1) &&
                Valid(theSite.City, minCity, maxCity) &&
                Valid(theSite.StateProvince, minStateProvince, maxStateProvince) &&
                Valid(theSite.Country, minCountry, maxCountry) &&
                ValidZip(theSite.Country, theSite.Zip);
        }

        /// <summary>
        /// Applies the same rules as Valid without touching any label, so a DTO can be checked
        /// without showing the form.
        /// </summary>
        public static bool ValidSiteAddress(SiteCreateOrPatchDto aSite)
        {
            return Valid(aSite.Name, minName, maxName) &&
               Valid(aSite.AddressLine1, minAddressLine1, maxAddressLine1) &&
               Valid(aSite.City, minCity, maxCity) &&
               Valid(aSite.StateProvince, minStateProvince, maxStateProvince) &&
               Valid(aSite.Country, minCountry, maxCountry) &&
               ValidZip(aSite.Country, aSite.Zip);
        }

        /// <summary>
        /// Null or empty fails outright; otherwise length is measured after trimming, so "   " has
        /// length 0 and fails, while " TX " counts as 2 and passes a minimum of 2.
        /// </summary>
        static bool Valid(string field, int minimumLength, int maximumLength)
        {
            if (String.IsNullOrEmpty(field))
            {
                return false;
            }
            var trimmedField = field.Trim();

            if (trimmedField.Length < minimumLength || trimmedField.Length > maximumLength)
            {
                return false;
            }

            return true;
        }

        static bool Valid(string field, string pattern, int minimumLength, int maximumLength)
        {
            if (String.IsNullOrEmpty(field))
            {
                return false;
            }
            var trimmedField = field.Trim();

            if (trimmedField.Length < minimumLength || trimmedField.Length > maximumLength)
            {
                return false;
            }

            // The pattern is matched against the trimmed text, so surrounding spaces do not cause
            // a mismatch.
            return System.Text.RegularExpressions.Regex.IsMatch(trimmedField, pattern);

        }

        static bool ValidZip(string country, string zip)
        {
            // Only null falls back to United States; an empty country goes to the default case.
            if (country == null)
            {
                country = "United States";
            }
            // The match is exact and case-sensitive, so "united states" takes the default
            // length-only rule.
            switch (country)
            {
                case "United States":
                    // Five digits with an optional dash or space and four more digits: "12345" and
                    // "12345-6789" pass, "1234" fails.
                    return Valid(zip, "^\\d{5}(?:[-\\s]\\d{4})?$", minZip, maxZip);
                case "Mexico":
                    return Valid(zip, "^\\d{5}(?:[-\\s]\\d{4})?$", minZip, maxZip);
                case "Canada":
                    // Letter, digit, letter, a single space, then digit, letter, digit, all in
                    // upper case: "K1A 0B1" passes, while "k1a 0b1" or "K1A0B1" fail.
                    return Valid(zip, "^[ABCEGHJKLMNPRSTVXY]\\d[A-Z] \\d[A-Z]\\d$", minZip, maxZip);

                default:
                    // Any other country only needs a trimmed length of 2 to 50.
                    return Valid(zip, minZip, maxZip);
            }
        }

        bool ShowValid(DevComponents.DotNetBar.LabelX lbl, bool isValid)
        {
            if (isValid)
            {
                // At most one asterisk is appended on failure, and all are removed on success, so
                // repeated validation does not pile up markers.
                if (lbl.Text.Contains("*"))
                {
                    lbl.Text = lbl.Text.Replace("*", string.Empty);
                }
                // Restores the form's text color rather than a fixed color.
                lbl.ForeColor = this.ForeColor;
            }
            else
            {
                if (!lbl.Text.Contains("*"))
                {
                    lbl.Text = lbl.Text + "*";
                }
                lbl.ForeColor = Color.Red;
            }

            return isValid;
        }

        #endregion

        private void btnSelectSite_Click(object sender, EventArgs e)
        {
            // Setting DialogResult to OK before closing tells a caller that used ShowDialog that
            // the user confirmed.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void drpCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (stateLookup != null)
            {
                // States are picked by exact, case-sensitive comparison with the shown country
                // text.
                var providerList = stateLookup.Where(x => x.country == drpCountry.Text).ToList();
                if(providerList.Count > 0)
                {
                    drpState.DataSource = providerList.Select(x => x.state).ToList();
                    // With a known list, the state must be one of its entries.
                    drpState.DropDownStyle = ComboBoxStyle.DropDownList;
                }
                else
                {
                    // With no states for the country, the box is emptied and left open for free
                    // typing.
                    ClearStateDropDown();
                }
            }
            else
            {
                ClearStateDropDown();
            }

            // Changing the country can change which ZIP rule applies, so validation runs again.
            SetOkBtn();
        }

        void ClearStateDropDown()
        {
            drpState.DataSource = null;
            drpState.Text = String.Empty;
            // DropDown style lets the user type any state, since there is no list to choose from.
            drpState.DropDownStyle = ComboBoxStyle.DropDown;
        }

        private void LANVATIASiteAddress_Shown(object sender, EventArgs e)
        {
            // Validation runs again once the form is visible so the labels and button show the
            // current state.
            SetOkBtn();
        }
    }
}
