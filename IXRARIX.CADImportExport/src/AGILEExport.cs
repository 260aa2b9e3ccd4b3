/*
 * Writes the project's product schedule to an XML quote file. Export hands the schedule and the
 * chosen filters to an ExportScheduleGenerator, and every overridden callback on it writes into
 * one shared XmlWriter. InitializeGeneration must run first, because it creates the writer, opens
 * the QUOTE and DATA elements and writes the header. AddGroup, AddRow and the Cat5 row methods
 * then append QUOTELINE elements. FinalizeGeneration writes the trailing notes, closes both open
 * elements and disposes the writer. Service lines can carry prices taken from a price sheet loaded
 * at the start, and the outer object's priceWarning records when a priced service found no usable
 * price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using IXRARIX.BaseDesigner;
using System.IO;
using IXRARIX.BaseDesigner.ScheduleDesigner;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.CADImportExport
{
    /// <summary>
    /// Holds the export options, which the nested generator reads through its owner reference.
    /// </summary>
    public class AGILEExport
    {
        /// <summary>
        /// Group names passed straight through to GenerateSchedule. The shorter constructor leaves
        /// this null.
        /// </summary>
        private List<String> includedGroups;

        private String mFilePath;

        /// <summary>
        /// These four flags choose which product kinds are exported. writeServices also decides
        /// whether the price sheet is loaded at all.
        /// </summary>
        private Boolean writeWires;
        private Boolean writeLuminaires;
        private Boolean writeControls;
        private Boolean writeServices;

        private ProductManager.SortingType grouping;

        /// <summary>
        /// Grid column whose Tag, when it is a string, names the sort key. The shorter constructor
        /// leaves this null, so Export then passes no sort key.
        /// </summary>
        private DevComponents.DotNetBar.SuperGrid.GridColumn sortColumn;

        /// <summary>
        /// Set by AddRow when a service with a day count finds no positive price. This class never
        /// clears it, so once set it stays true for the life of the object.
        /// </summary>
        public Boolean priceWarning = false; /* track whether or not we wrote price information for services */
	
        #region Constructor
        public AGILEExport(String outputFileName, Boolean includeControls, Boolean includeLums, Boolean includeWires, Boolean includeServices, ProductManager.SortingType grouping, List<String> includedGroups, DevComponents.DotNetBar.SuperGrid.GridColumn sortingColumn) {
            mFilePath = outputFileName;

            this.writeControls = includeControls;
            this.writeLuminaires = includeLums;
            this.writeWires = includeWires;
            this.writeServices = includeServices;
            this.grouping = grouping;

            this.includedGroups = includedGroups;

            sortColumn = sortingColumn;
        }

        /// <summary>
        /// Leaves includedGroups and sortColumn null.
        /// </summary>
        public AGILEExport(String outputFileName, Boolean includeControls, Boolean includeLums, Boolean includeWires, Boolean includeServices, ProductManager.SortingType grouping) {
            mFilePath = outputFileName;

            this.writeControls = includeControls;
            this.writeLuminaires = includeLums;
            this.writeWires = includeWires;
            this.writeServices = includeServices;
            this.grouping = grouping;
        }
        #endregion

        /// <summary>
        /// Runs the whole export synchronously through the generator's callbacks. It returns true
        /// once GenerateSchedule returns and never returns false.
        /// </summary>
        public Boolean Export() {
            ExportScheduleGenerator gen = new ExportScheduleGenerator(this);

            String sortByColumn = null;
            Boolean sortDescending = false;
            // The sort direction is only read when the column's Tag is a string key. Otherwise no
            // sort key is passed and the descending flag stays false.
            if(sortColumn != null) {
                sortByColumn = sortColumn.Tag as String;
                if(sortByColumn != null) {
                    sortDescending = sortColumn.SortDirection == DevComponents.DotNetBar.SuperGrid.SortDirection.Descending;
                }
            }
            // Passes the schedule of whatever project is currently loaded as Project.Instance, so
            // that project is the one exported.
            gen.GenerateSchedule(Project.Project.Instance.ProductSchedule, this.includedGroups, this.writeControls, this.writeLuminaires, this.writeWires, this.writeServices, this.grouping, sortByColumn, sortDescending, true, false, true, Project.Project.Instance.settings.User.IncludeNonPretermCAT5InAgile, true, false, false, false, true);

            return true;
        }

        /// <summary>
        /// Caps text at maxCharacters and ends it with an ellipsis, so the result is exactly
        /// maxCharacters long. For example, a 25-character text with a limit of 20 becomes its
        /// first 17 characters plus "...". A null text becomes an empty string.
        /// </summary>
        public String limitString(String text, Int32 maxCharacters) {
            if(text == null) {
                return "";
            }

            if(text.Length > maxCharacters) {
                return text.Substring(0, maxCharacters - 3) + "...";
            } else {
                return text;
            }
        }

        /// <summary>
        /// True when the product carries LuminaireProperties. AddRow relies on this check before it
        /// uses getLuminaireProperties without testing for null.
        /// </summary>
        public Boolean isLuminaire(Product product) {
            if(getLuminaireProperties(product) == null) {
                return false;
            } else {
                return true;
            }
        }

        public LuminaireProperties getLuminaireProperties(Product product) {
            LuminaireProperties lp = product.GetProperty<LuminaireProperties>();

            if(lp != null) {
                return lp;
            } else {
                return null;
            }
        }

        public Boolean isControl(Product product) {
            if(product.Type == Product.ObjectType.Control) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Returns the manufacturer capped at 250 characters, or an empty string when it is null or
        /// empty, so an MFG element is still written.
        /// </summary>
        public String ManufacIsValid(Product product) {
            if(!String.IsNullOrEmpty(product.Manufacturer)) {
                return limitString(product.Manufacturer, 250);
            } else {
                return "";
            }
        }

        /// <summary>
        /// Writes each schedule callback straight into the XML file. The writer exists only between
        /// InitializeGeneration and FinalizeGeneration, so no row method may be called outside that
        /// span.
        /// </summary>
        public class ExportScheduleGenerator : ScheduleGenerator
        {
            public AGILEExport owner;
            public XmlWriter writer;
            /// <summary>
            /// A two-column price sheet of names and values. It is loaded only when services are
            /// included and the sheet file exists. When it is null, GetPrice returns 0 and the
            /// floorplan price falls back to its built-in defaults.
            /// </summary>
            public System.Data.DataTable priceTbl;

            public Boolean firstGroup = true;

            public int lineCount;

            public ExportScheduleGenerator(AGILEExport Owner) {
                owner = Owner;
            }

            override public void InitializeGeneration() {
                XmlWriterSettings settings = new XmlWriterSettings {
                    Indent = true
                };

                // Creates or overwrites the file at the output path. The writer stays open across
                // all later callbacks.
                writer = XmlWriter.Create(owner.mFilePath, settings);

                writer.WriteStartDocument();
                // QUOTE and DATA are left open here. The two WriteEndElement calls in
                // FinalizeGeneration close them.
                writer.WriteStartElement("QUOTE");
                writer.WriteStartElement("DATA");
                writer.WriteStartElement("QUOTEHDR");
                writer.WriteElementString("PROJECTID", Project.Project.Instance.Properties.ProjectNumber);
                writer.WriteElementString("JOBNAME", Project.Project.Instance.Properties.Title);
                writer.WriteElementString("IMPORTSOURCE", "Visual Controls " + String.Format("#{0}", Project.Project.Instance.Properties.CloudID));
                writer.WriteEndElement();

                var priceSchedulePath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, @"Products\Services\pricing.enc");
                if (owner.writeServices && File.Exists(priceSchedulePath)) {
                    priceTbl = Common.ExcelHelper.GetDataTableFromEncryptedExcel(priceSchedulePath, Common.FileObfuscationHelper.pricingKey, true);
                }

                // Project notes and keynotes go at the top only when the user asked for top
                // placement. Otherwise FinalizeGeneration writes them at the end.
                if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.User != null)
                {
                    if (Project.Project.Instance.settings.User.IncludeProjectNotes || Project.Project.Instance.settings.User.IncludeKeyNotes)
                    {
                        if (Project.Project.Instance.settings.User.ProjectKeynotesAtTop)
                        {
                            WriteProjectAndKeyNotes();
                        }
                    }
                }
            }

            override public void FinalizeGeneration() {

                if (Project.Project.Instance.settings != null && Project.Project.Instance.settings.User != null)
                {
                    // This is the opposite of the top-placement check in InitializeGeneration, so
                    // the notes appear only once. WriteProjectAndKeyNotes checks the include flags
                    // itself, so nothing is written when both flags are off.
                    if (!Project.Project.Instance.settings.User.ProjectKeynotesAtTop)
                    {
                        WriteProjectAndKeyNotes();
                    }
                }

                // Schedule notes always come last, after every product line.
                this.WriteScheduleNotes();

                // Closes DATA and then QUOTE. Dispose releases the file, so the writer must not be
                // used after this.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Flush();
                writer.Dispose();
            }

            override public void AddGroup(String GroupName) {
                if (firstGroup) {
                    firstGroup = false;
                }

                // Don't put a Group entry "Controls"
                if (sortType != ProductManager.SortingType.ByProduct || GroupName != "Controls") {
                    // Any other group name, and any name at all when grouping is not by product,
                    // becomes a GRP line. Its description is the raw group name, not shortened.
                    writer.WriteStartElement("QUOTELINE");
                    writer.WriteElementString("LABELTYPE", "GRP");
                    writer.WriteElementString("DESCRIPTION", GroupName);
                    writer.WriteEndElement();
                }
            }

            /// <summary>
            /// Each section writes its GRP header whenever its list is non-empty, even if every
            /// note in it is then filtered out. Project notes must be both Visible and ProjectWide;
            /// keynotes need only Visible.
            /// </summary>
            public void WriteProjectAndKeyNotes()
            {
                // Write project-specific notes first
                if (Project.Project.Instance.settings.User.IncludeProjectNotes)
                {
                    List<BaseDesigner.KeyNoteManager.KeyNote> projectNotes = Project.Project.Instance.KeyNoteManager.GetProjectNotes();

                    if (projectNotes != null && projectNotes.Count > 0)
                    {
                        WriteNote("***PROJECT NOTES***", "GRP");

                        foreach (BaseDesigner.KeyNoteManager.KeyNote n in projectNotes)
                        {
                            if (n.Visible && n.ProjectWide)
                            {
                                WriteNote(n.Content);
                            }
                        }
                    }
                }

                // Then write Keynotes
                if (Project.Project.Instance.settings.User.IncludeKeyNotes)
                {
                    List<BaseDesigner.KeyNoteManager.KeyNote> printableKeyNotes = Project.Project.Instance.KeyNoteManager.GetPrintableKeyNotes();

                    if (printableKeyNotes != null && printableKeyNotes.Count > 0)
                    {
                        WriteNote("***KEYNOTES***", "GRP");

                        foreach (BaseDesigner.KeyNoteManager.KeyNote k in printableKeyNotes)
                        {
                            if (k.Visible)
                            {
                                WriteNote(k.Content);
                            }
                        }
                    }
                }
            }

            public void WriteScheduleNotes()
            {
                BOMNote[] notes = Project.Project.Instance.ProductSchedule.GetPrintableBOMNotes();
                if (notes != null && notes.Any())
                {
                    WriteNote("***SCHEDULE NOTES***", "GRP");

                    foreach (BOMNote note in notes)
                    {
                        WriteNote(note.Text);
                    }
                }
            }

            /// <summary>
            /// Null or empty content writes nothing. Otherwise line breaks are removed and the text
            /// is capped at 240 characters. Body notes use the NOTE label, while section headers
            /// pass GRP.
            /// </summary>
            private void WriteNote(string content, string label = "NOTE")
            {
                if (!string.IsNullOrEmpty(content))
                {
                    writer.WriteStartElement("QUOTELINE");
                    writer.WriteElementString("LABELTYPE", label);
                    writer.WriteElementString("DESCRIPTION", owner.limitString(Common.StringHelper.RemoveLineBreaks(content), 240));
                    writer.WriteEndElement();
                }
            }

            /// <summary>
            /// Writes one QUOTELINE for the product count, or one per sub-product when subProducts
            /// is non-empty. LABELTYPE is SRVC for anything carrying ServiceProperties and REG
            /// otherwise. TYPE, DESCRIPTION and LINECOMMENT hold the label, catalog and
            /// description, capped at 20, 240 and 500 characters.
            /// </summary>
            override public void AddRow(ProductCount pc) {

                // The catalog match ignores case, so "LAN" and "Lan" are skipped too.
                if (pc.Catalog != null && pc.Catalog.ToLower() == "lan") {
                    return; // LANs are not written to this export format
                }

                ServiceProperties sp = pc.product.GetProperty<ServiceProperties>();
                String type = "REG";
                if (sp != null) {
                    type = "SRVC";
                }

                // subproducts is a temporary measure to print lum/enclosure combos
                if (pc.subProducts != null && pc.subProducts.Count > 0) {
                    // Sub-product lines take their label, quantity, catalog and description from
                    // the sub-product. Their division comes from the parent product, and they
                    // carry no MFG or price.
                    for (int i = 0; i < pc.subProducts.Count; i++) {
                        writer.WriteStartElement("QUOTELINE");
                        writer.WriteElementString("LABELTYPE", type);
                        writer.WriteElementString("TYPE", owner.limitString(Common.StringHelper.RemoveLineBreaks(pc.subProducts[i].Label), 20));
                        writer.WriteElementString("QUANTITY", pc.subProducts[i].TotalQuantity.ToString());
                        writer.WriteElementString("DESCRIPTION", owner.limitString(pc.subProducts[i].Catalog, 240));
                        writer.WriteElementString("LINECOMMENT", owner.limitString(pc.subProducts[i].Description, 500));
                        writer.WriteElementString("DIVMFG", GetDivMfgString(pc, "CTRL"));
                        writer.WriteEndElement();
                    }
                }
                else { // normal
                    writer.WriteStartElement("QUOTELINE");
                    writer.WriteElementString("LABELTYPE", type);
                    writer.WriteElementString("TYPE", owner.limitString(Common.StringHelper.RemoveLineBreaks(pc.Label), 20));
                    writer.WriteElementString("QUANTITY", pc.TotalQuantity.ToString());
                    writer.WriteElementString("DESCRIPTION", owner.limitString(pc.Catalog, 240));
                    writer.WriteElementString("LINECOMMENT", owner.limitString(pc.Description, 500));
                    // Services that have ServiceProperties get a DSPEACH price. The floorplan
                    // service uses a device-count formula; other services use the sheet's per-day
                    // price times their day count.
                    if(pc.product.Type == Product.ObjectType.Service) {
                        writer.WriteElementString("DIVMFG", GetDivMfgString(pc, "CTRL"));
                        if (sp != null) {
                            if (!String.IsNullOrWhiteSpace(pc.product.Catalog)) {
                                if (pc.product.Catalog.ToLower() == "nfloorplan service") {
                                    // Defaults, used when no price sheet is loaded.
                                    double floorplanBase = 4.25;
                                    double floorplanMultiplier = 1545d;

                                    // look up the values for these from the price sheet
                                    if (priceTbl != null) {
                                        foreach (System.Data.DataRow dr in priceTbl.Rows) {
                                            if (dr != null && dr[0] as String != null && dr[1] as String != null) {
                                                if ((dr[0] as String).ToLower() == "nfloorplan multiplier") {
                                                    Double.TryParse(dr[1] as String, out floorplanBase);
                                                } else if ((dr[0] as String).ToLower() == "nfloorplan base") {
                                                    Double.TryParse(dr[1] as String, out floorplanMultiplier);
                                                }
                                            }
                                        }
                                    }

                                    // Only the first count of the returned pair is priced.
                                    var groups = Project.Project.Instance.ProductSchedule.GetNumberOfDevicesNetworkedVsStandalone(true);
                                    var devices = groups.Item1;
                                    // The device count is rounded up to the next multiple of 200,
                                    // with a floor of 400. For example, 530 devices gives
                                    // Ceiling(2.65) = 3, so 600; with the defaults that prices at
                                    // 600 × 4.25 + 1545 = 4095. A count of 150 rounds to 200 and
                                    // is then raised to 400.
                                    devices = (Int32)Math.Ceiling(devices / 200.0) * 200;

                                    if (devices < 400) { devices = 400; }

                                    double floorplanTotal = ((double)devices * floorplanBase) + floorplanMultiplier;
                                    writer.WriteElementString("DSPEACH", floorplanTotal.ToString());
                                } else if (sp.Days > 0) {
                                    // A price of 0 from GetPrice, whether missing or zero in the
                                    // sheet, sets priceWarning and writes no DSPEACH. A Days value
                                    // of 0 or less writes neither a price nor a warning.
                                    double total = GetPrice(pc.product.Catalog, sp.Location);
                                    if (total > 0) {
                                        var eachPrice = total * sp.Days;
                                        writer.WriteElementString("DSPEACH", eachPrice.ToString());
                                    } else {
                                        this.owner.priceWarning = true;
                                    }
                                }
                            }
                        }
                    } else if(owner.isLuminaire(pc.product)) {
                        // isLuminaire has already confirmed that the properties exist, so lp is
                        // non-null here.
                        LuminaireProperties lp = owner.getLuminaireProperties(pc.product);
                        // Products with a photometry GUID get the fixed MFG code, the GUID, and
                        // division CTRL for sensors or HITK for the rest. Without a GUID the
                        // product's own manufacturer is written, and only sensors get a division
                        // line.
                        if(lp.VisualProductGUID.Length > 0) {
                            writer.WriteElementString("MFG", "ABL");
                            if (lp.IsVisualSensor) {
                                writer.WriteElementString("DIVMFG", GetDivMfgString(pc, "CTRL"));
                            } else {
                                writer.WriteElementString("DIVMFG", GetDivMfgString(pc, "HITK"));
                            }
                            writer.WriteElementString("PHOTOMETRY_ID", lp.VisualProductGUID);
                        } else {
                            writer.WriteElementString("MFG", owner.ManufacIsValid(pc.product));
                            if (lp.IsVisualSensor) {
                                writer.WriteElementString("DIVMFG", GetDivMfgString(pc, "CTRL"));
                            }
                        }
                    } else if(owner.isControl(pc.product)) {
                        writer.WriteElementString("MFG", owner.ManufacIsValid(pc.product));
                        writer.WriteElementString("DIVMFG", GetDivMfgString(pc, "CTRL"));
                    } else {
                        // Products that are neither service, luminaire nor control still get a
                        // division line, with CTRL as the fallback.
                        writer.WriteElementString("DIVMFG", GetDivMfgString(pc, "CTRL"));
                    }
                    writer.WriteEndElement();
                }
            }

            /// <summary>
            /// Writes one Cat5 line from the QuantityDetail entry for this length, using that
            /// entry's quantity, catalog and description rather than the product's totals. The
            /// division is always the literal CTRL, whatever the product's AgileDivision.
            /// </summary>
            override public void AddCat5FirstRow(ProductCount pc, double length) {
                writer.WriteStartElement("QUOTELINE");
                writer.WriteElementString("LABELTYPE", "REG");
                writer.WriteElementString("TYPE", owner.limitString(Common.StringHelper.RemoveLineBreaks(pc.Label), 20));
                writer.WriteElementString("QUANTITY", pc.QuantityDetail[length].TotalQuantity.ToString());
                writer.WriteElementString("DESCRIPTION", owner.limitString(pc.QuantityDetail[length].Catalog, 240));
                writer.WriteElementString("LINECOMMENT", owner.limitString(pc.QuantityDetail[length].Description, 500));
                writer.WriteElementString("DIVMFG", "CTRL");
                writer.WriteEndElement();
            }

            /// <summary>
            /// A non-empty AgileDivision on the product overrides the fallback code passed by the
            /// caller.
            /// </summary>
            private String GetDivMfgString( ProductCount pc, String code = "CTRL") {
                if ( String.IsNullOrEmpty( pc.product.AgileDivision ) ) {
                    return code;
                } else {
                    return pc.product.AgileDivision;
                }
            }

            /// <summary>
            /// Sub rows are written exactly like first rows, so every length gets a full line.
            /// </summary>
            override public void AddCat5SubRow(ProductCount pc, double length) {
                this.AddCat5FirstRow(pc, length);
            }

            /// <summary>
            /// Looks up a service's per-day price. A non-blank location builds the lower-case key
            /// "catalog (location)", so "Startup" and "Canada" give "startup (canada)"; a blank
            /// location uses the catalog alone. The first row whose name equals that key and whose
            /// value parses is returned at once. Rows named by the bare catalog are kept as a
            /// fallback, and the last such row wins. Returns 0 when nothing matches or no sheet is
            /// loaded.
            /// </summary>
            private double GetPrice(string catalog, string location) {
                String service = "";

                string catalogStr = catalog.ToLowerInvariant();

                if (String.IsNullOrWhiteSpace(location) && location != "United States") {
                    service = catalogStr;
                } else {
                    service = String.Format("{0} ({1})", catalog.ToLowerInvariant(), location.ToLowerInvariant());
                }

                double defaultPrice = 0d;

                // The sheet is searched only when it has exactly two columns: name and value.
                if (priceTbl != null && priceTbl.Columns.Count == 2 && priceTbl.Rows.Count > 0) {
                    foreach (System.Data.DataRow dr in priceTbl.Rows) {
                        if (dr == null) { continue; }

                        var key = dr[0] as String;
                        if (key == null) { continue; }

                        var val = dr[1] as String;
                        if (val == null) { continue; }

                        if (key.ToLowerInvariant() == service) {
                            double price = 0;
                            // Dollar signs are stripped before parsing, so "$450" reads as 450. A
                            // matching row whose value will not parse is skipped, and the search
                            // goes on.
                            if (Double.TryParse(val.Replace("$", ""), out price)) {
                                return price;
                            } else {
                                continue;
                            }
                        }

                        if (key.ToLowerInvariant() == catalogStr) {
                            double tempDefault = 0;
                            Double.TryParse(val.Replace("$", ""), out tempDefault);
                            defaultPrice = tempDefault;
                        }
                    }
                }
                return defaultPrice;
            }
        }
    }
}
