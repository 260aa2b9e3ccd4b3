/*
 * Collects the inputs for a luminaire run, works out how many head units the run needs, and puts
 * that number in Count and a catalog string in Catalog before closing with OK. Picking a luminaire
 * loads its lumen table from the shared project lookup into the direct and indirect lists. It also
 * reads a per-luminaire spreadsheet whose column headers become the control choices. The place
 * button stays disabled until direct or indirect has both a positive length and a numeric lumen
 * choice. Lengths, zones and sensors are kept in static fields, so the next opening of the wizard
 * starts with them.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.OpenGLDesigner;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.DesignerClasses {
	public partial class ModulusWizard : DevComponents.DotNetBar.Metro.MetroForm {
		baseOpenGLCommand parentCmd;

		/// <summary>
		/// Shared by every instance of the wizard. btnPlace_Click writes them, and FillDropDowns
		/// copies them into the text boxes over the designer defaults.
		/// </summary>
		static int DirectFeet = 0;
		static int IndirectFeet = 0;
		static int ZoneCount = 1;
		static int SensorCount = 0;


		/// <summary>
		/// The lumen table of the current luminaire, which btnPlace_Click searches.
		/// </summary>
		DataTable selected;
		/// <summary>
		/// The head unit sheet, with one column per control choice.
		/// </summary>
		DataTable headUnits;
		public ModulusWizard(baseOpenGLCommand cmd) {
			InitializeComponent();
			FillDropDowns();
			parentCmd = cmd;
            // The handlers are attached after FillDropDowns, so filling the boxes does not run
            // CanPlace; the Shown handler does the first check.
            drpDirect.TextChanged += DrpDirect_TextChanged;
            drpIndirect.TextChanged += DrpDirect_TextChanged;
            txtDirectLenth.TextChanged += TxtDirectLenth_TextChanged;
            txtIndirect.TextChanged += TxtDirectLenth_TextChanged;
        }

        private void TxtDirectLenth_TextChanged(object sender, EventArgs e) {
            CanPlace();
        }

        /// <summary>
        /// A failed parse leaves 0, so non-numeric text counts as empty. For example, a length of
        /// "12" with a direct choice of "400" enables the button even if the indirect length is
        /// blank.
        /// </summary>
        private void CanPlace() {

            int dir;
			int.TryParse(txtDirectLenth.Text, out dir);
			int indir;
			int.TryParse(txtIndirect.Text, out indir);
			int direct;
			int.TryParse(drpDirect.Text, out direct);
			int indirect;
			int.TryParse(drpIndirect.Text, out indirect);
			btnPlace.Enabled = (dir > 0 && direct > 0) || (indir > 0 && indirect > 0);
        }

        private void DrpDirect_TextChanged(object sender, System.EventArgs e) {
            CanPlace();
        }

        /// <summary>
        /// Evaluated on every access, so it sees tables read later; it is null while the project
        /// has no rule lookup.
        /// </summary>
        Dictionary<string, DataTable> lookups => Project.Project.Instance.JsonRuleLookup != null ? Project.Project.Instance.JsonRuleLookup.modulusSeriesTables : null;

		public int Count { get; set; }
		public string Catalog { get; set; }
		/// <summary>
		/// Reads CommonProductsPath/Modulus/Head Units/&lt;luminaire&gt;.xlsx, and each non-empty
		/// column name replaces the designer's fixed control list.
		/// </summary>
		private void SetHeadUnitPath(string luminaire) {
			var headUnitSeriesCatalog = System.IO.Path.Combine(Project.Project.Instance.Properties.CommonProductsPath, "Modulus", "Head Units", luminaire.Trim() +".xlsx");
			headUnits = Common.ExcelHelper.GetDataTableFromExcel(headUnitSeriesCatalog, true);
            var names = new List<string>();
            foreach (DataColumn column in headUnits.Columns) {
                if (!string.IsNullOrEmpty(column.ColumnName)) {
                    names.Add(column.ColumnName);
                }
            }

            SetUpDropBox(drpControl, names);

        }
		/// <summary>
		/// Tables that are not loaded yet are read first, after which lookups returns them.
		/// Selecting the first luminaire raises drpLuminaire_SelectedIndexChanged, which fills the
		/// lumen and control lists.
		/// </summary>
		private void FillDropDowns() {
			if (lookups == null) {
				Project.Project.Instance.JsonRuleLookup.ReadModulusSeriesTables();
			}
			SetUpDropBox(drpLuminaire, lookups.Keys.ToArray());
			if (drpLuminaire.Items.Count > 0) {
				drpLuminaire.SelectedIndex = 0;
			}
			txtDirectLenth.Text = DirectFeet.ToString();
			txtIndirect.Text = IndirectFeet.ToString();
			txtSensors.Text = SensorCount.ToString();
			txtZones.Text = ZoneCount.ToString();
		}
		/// <summary>
		/// Text and Tag both hold the string, and index 0 is then selected, so the list is expected
		/// to have at least one item.
		/// </summary>
		private void SetUpDropBox(ComboBoxEx box, IList<string> items) {
			box.Items.Clear();
			for (int i = 0; i < items.Count; i++) {
				var si = new ButtonItem();
				si.Text = items[i].ToString();
				si.Tag = items[i];
				box.Items.Add(si);
			}
			box.SelectedIndex = 0;
		}

		private void drpLuminaire_SelectedIndexChanged(object sender, EventArgs e) {
			if (lookups.ContainsKey(drpLuminaire.Text)) {
				var table = lookups[drpLuminaire.Text];
				selected = table;
				this.buildLumenCombos(selected);
				SetHeadUnitPath(drpLuminaire.Text);
					
			}
		}
		/// <summary>
		/// The headers after the first column give the indirect choices, and the first cell of each
		/// row gives the direct choices; those cells are cast to string.
		/// </summary>
		private void buildLumenCombos(DataTable tbl) {
			var indirect = new List<string>();
			for (int i = 1; i < tbl.Columns.Count; i++) {
				indirect.Add(tbl.Columns[i].ColumnName);
			}
			SetUpDropBox(this.drpIndirect, indirect);
			var direct = new List<string>(tbl.Rows.Count);
			foreach (DataRow row in tbl.Rows) {
				direct.Add((string)row[0]);
			}
			this.SetUpDropBox(this.drpDirect, direct);
			this.drpDirect.SelectedItem = drpDirect.Items[0];
			this.drpIndirect.SelectedItem = drpIndirect.Items[0];
		}


		private void btnPlace_Click(object sender, EventArgs e) {
			int direct = 0;
			int indirect = 0;
			int sensors = 0;
			int zones = 0;
			int directLumens = 0;
			int indirectLumens = 0;

			int.TryParse(txtDirectLenth.Text, out direct);
			int.TryParse(txtIndirect.Text, out indirect);
			int.TryParse(txtSensors.Text, out sensors);
			int.TryParse(txtZones.Text, out zones);
			int.TryParse(drpDirect.Text, out directLumens);
			int.TryParse(drpIndirect.Text, out indirectLumens);
            // A length with no numeric lumen choice is dropped from the total.
            if (indirectLumens == 0) {
                indirect = 0;
            }
            if (directLumens == 0) {
                direct = 0;
            }
            var lumensPerFoot = 0;
            var zonesInRun = 0;
            var sensorsIntegrated = 0;
			// Takes the cell in the row whose Direct value equals the direct choice and in the
			// column named by the indirect choice.
			if (selected != null && selected.Columns.Contains(indirectLumens.ToString()) && selected.Columns.Contains("Direct")) {
				int.TryParse(selected.AsEnumerable()
					.Where(row => row.Field<string>("Direct").Equals(directLumens.ToString()))
					.Select(x => x.Field<string>(indirectLumens.ToString()))
					.FirstOrDefault(), out lumensPerFoot);
			}
			var colIndex = 0;
			// Rows 0, 1 and 2 of the control's column hold the zones per unit, the integrated
			// sensors per unit and the catalog text.
			if (headUnits != null && headUnits.Columns.Contains(drpControl.Text)) {
				colIndex = headUnits.Columns[drpControl.Text].Ordinal;
		
				int.TryParse((string)headUnits.Rows[0][colIndex], out zonesInRun);
				int.TryParse((string)headUnits.Rows[1][colIndex], out sensorsIntegrated);
			}

			// Count becomes the largest of the footage, zone and sensor needs, and is at least 1.
			// For example, 20 plus 10 feet with a cell of 16 gives ceil(30/16) = 2.
			var numHeadUnits = 1;
			if(lumensPerFoot > 0) { 
				numHeadUnits = (int)Math.Ceiling(((direct + indirect) / (double)lumensPerFoot));
			}
			// For example, 5 zones at 2 per unit need 3 units.
			if (zonesInRun > 0) {
				var units = (int)Math.Ceiling((zones / (double)zonesInRun));
				if (units > numHeadUnits) {
					numHeadUnits = units;
				}
			}
			// When no sensors are integrated, each sensor needs its own unit.
			if (sensorsIntegrated > 0) {
				var units = (int)Math.Ceiling((sensors / (double)sensorsIntegrated));
				if (units > numHeadUnits) {
					numHeadUnits = units;
				}
			}else if (sensors > sensorsIntegrated && sensors > numHeadUnits) {
				numHeadUnits = sensors;
			}
			Count = numHeadUnits;
			// Catalog keeps its previous value when the control column is not found.
			if (headUnits != null && headUnits.Columns.Contains(drpControl.Text)) {
				Catalog = (string)headUnits.Rows[2][colIndex];
			}

			//store values for next run
			DirectFeet = direct;
			IndirectFeet = indirect;
			ZoneCount = zones;
			SensorCount = sensors;
			// Setting DialogResult closes the modal form and returns OK.
			this.DialogResult = DialogResult.OK;
		}

		private void ModulusWizard_Shown(object sender, EventArgs e) {
			Project.Project.Instance.settings.ThemeAllControls(this);
			this.drpLuminaire.Enabled = true;
			// Runs after theming, so the panels take the themed label colour.
			this.panel1.BackColor = this.tableLayoutPanel1.BackColor = this.labelX1.BackColor;
			CanPlace();
		}
    }
}
