/*
 * Provides a property-panel row that edits one property through a drop-down, for enums, product
 * choices, drawing scales, layers, sequence-of-operation configurations, RF tables, views, port
 * numbers, phases and sensor lenses. RenderPropertyValue reads the current value, refills the list
 * through SetDataSource according to DataSource, and selects the matching item. A user selection
 * raises comboBoxEx1_SelectedIndexChanged, which calls HasPropertyChanges at once; that method
 * turns the chosen item into an int, string or double. SaveToSelectedObjects writes the value to
 * every selected object inside undo/redo mementos, and rolls every object back if any setter
 * rejects the value or throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.RadioFrequency;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.Common;
using IXRARIX.Common.Extensions;
using IXRARIX.Common.WindowsControls;
using IXRARIX.Project;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
namespace IXRARIX.BaseDesigner.PropertyPanel
{
    using Project = IXRARIX.Project;
    public class ComboProperty : BaseProperty
    {
        /// <summary>
        /// Each member selects one branch of SetDataSource, and several also steer how
        /// HasPropertyChanges converts the chosen item before saving it.
        /// </summary>
        public enum dataSources
        {
            enumeration,
            products,
            wires,
            scaleto,
            scalefrom,
            layers,
            sooConfigurations,
            rfMaterials,
            rfAreas,
            rfFreeSpaceLoss,
            views,
            portNumber,
            phases,
            lens
        }

        /// <summary>
        /// Text form of the current value, matched against item text or item value when the list is
        /// rendered. It is an empty string when the property value is null.
        /// </summary>
        protected string initialValue;
        /// <summary>
        /// Numeric form of the current value, or -1 when none applies. For product lists
        /// SetDataSource first reads it as a product ID and then overwrites it with the index of
        /// the matching item.
        /// </summary>
        protected int initialValueAsInt;
        /// <summary>
        /// True only when the property holds a string; HasPropertyChanges then saves the item's
        /// display text instead of its parsed value.
        /// </summary>
        private bool isStringValue;
        /// <summary>
        /// Number of CAT5 ports found for the node's parent product, or -1 when it could not be
        /// found. HasPropertyChanges uses it as the upper bound when it clamps a port number.
        /// </summary>
        private int maxPortNumber;
        /// <summary>
        /// Sensor coverage loaded from a user-chosen DWG when "Custom" lens is picked;
        /// SaveToSelectedObjects copies its symbols onto each selected SensorPoint.
        /// </summary>
        private OccupancySensorProperties customCoverage;
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboBoxEx1;

        public dataSources DataSource { get; set; }

        public ComboProperty()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wiring order matters: the handlers are attached last, so the setup steps above cannot
        /// raise SelectedIndexChanged before DataSource is assigned.
        /// </summary>
        public ComboProperty(BaseDesigner designer, System.ComponentModel.PropertyDescriptor propDesc, object obj, dataSources source, bool forceReadOnly)
            : base(designer, propDesc, obj, forceReadOnly)
        {
            InitializeComponent();
            Project.Project.Instance.settings.ThemeControl(this.comboBoxEx1);
            ApplyLabel(MyProperty.Name);

            // A read-only property still shows its value but cannot be opened for a new selection.
            this.comboBoxEx1.Enabled = !MyProperty.ReadOnly;
            DataSource = source;
            this.comboBoxEx1.SelectedIndexChanged += new System.EventHandler(comboBoxEx1_SelectedIndexChanged);
            this.comboBoxEx1.KeyDown += new KeyEventHandler(ComboBoxEx1_KeyDown);
        }

        /// <summary>
        /// Swallows every key press, so a focused combo cannot change its selection or text from
        /// the keyboard; values change only through the mouse.
        /// </summary>
        void ComboBoxEx1_KeyDown(object sender, KeyEventArgs e)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
        }

        /// <summary>
        /// Renders the value which is to be displayed int the Property.
        /// </summary>
        /// <param name="value"></param>
        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value,allSelectionsTheSame);
            // isUpdating makes comboBoxEx1_SelectedIndexChanged ignore the programmatic selection
            // below, so rendering never counts as a user edit.
            isUpdating = true;
            initialValueAsInt = -1;
            isStringValue = false;

            if (MyProperty.Value == null)
            {
                initialValue = "";
            }
            else if (MyProperty.Value is string)
            {
                initialValue = MyProperty.Value.ToString();
                isStringValue = true;
            }
            else if (MyProperty.Value is Enum)
            {
                initialValueAsInt = Convert.ToInt32(MyProperty.Value);
                initialValue = initialValueAsInt.ToString();
            }
            else if (MyProperty.Value is Product)
            {
                Product prd = MyProperty.Value as Product;
                if (prd != null)
                {
                    initialValue = prd.ID.ToString();
                    initialValueAsInt = prd.ID;
                }
            }
            else
            {
                initialValue = MyProperty.Value.ToString();
                int.TryParse(MyProperty.Value.ToString(),out initialValueAsInt);
            }

            // The list is rebuilt on every render, so items always reflect the current project
            // state.
            SetDataSource();
            // With one shared value the combo is a pure list and the matching item is selected; if
            // nothing matches, no item is selected.
            if(allSelectionsTheSame)
            {
                comboBoxEx1.DropDownStyle = ComboBoxStyle.DropDownList;
                int i = 0;
                bool found = false;
                // Items are matched first by display text and then, for non-string values, by
                // their stored Value, so both a name such as a layer name and an ID such as a
                // product ID can hit.
                foreach (ComboboxItem cboItem in comboBoxEx1.Items)
                {
                    if (cboItem.Text.ToString() == initialValue)
                    {
                        comboBoxEx1.SelectedIndex = i;
                        found = true;
                        break;
                    }
                    else if (isStringValue)
                    {
                        if (cboItem.Text.ToString() == initialValue)
                        {
                            comboBoxEx1.SelectedIndex = i;
                            found = true;
                            break;
                        }
                    }
                    else
                    {
                        if (cboItem.Value.ToString() == initialValue)
                        {
                            comboBoxEx1.SelectedIndex = i;
                            found = true;
                            break;
                        }
                    }
                    i++;
                }
                if (!found)
                {
                    i++;
                }
            }
            else
			{
                // Mixed selections show a placeholder. The style switches to DropDown because a
                // DropDownList cannot display text that is not one of its items.
                var valueOfNothing = "[...]";
                comboBoxEx1.DropDownStyle = ComboBoxStyle.DropDown;
                comboBoxEx1.Update();
                comboBoxEx1.Text = valueOfNothing;
            }
            // Clears ValueChanged so a later HasPropertyChanges call does not save the value that
            // was only displayed.
            ValueChanged = false;
            isUpdating = false;
        }

        /// <summary>
        /// Places the combo box after the label and stretches it over the remaining width.
        /// </summary>
        /// <param name="lblWidth">Width of the property's lable</param>
        public override void SetLabelWidth(int lblWidth)
        {
                // rightPadding keeps a gap at the right edge; for example a 549-wide row with a
                // 192 label gives a combo width of 357 minus rightPadding.
                base.SetLabelWidth(lblWidth);
                this.comboBoxEx1.Location = new System.Drawing.Point(lblWidth, this.comboBoxEx1.Location.Y);
                this.comboBoxEx1.Width = this.Width - lblWidth - rightPadding;
        }

        /// <summary>
        /// Based on the value parsed in the constructor of the property, the drop down list will be poulated in the approporiate maner.
        /// </summary>
        private  void SetDataSource()
        {
            // Counts the items added; the product branch uses it as the index of the next item.
            int itemCount = 0;
            comboBoxEx1.Items.Clear();
            if (DataSource == dataSources.enumeration)
            {
                List<Enum> enums = new List<Enum>();
                // Uses the property type of the first property object, so at least one object must
                // be present and all of them are assumed to share that enum type.
                foreach (var v in Enum.GetValues(this.MyProperty.PropertyObjects[0].propDesc.PropertyType))
                {
                    enums.Add((Enum)v);
                }

                // Sorts by description when one exists, otherwise by member name, so the list
                // appears in the order the user reads it.
                foreach (Enum e in enums.OrderBy(x => x.GetDescription() ?? x.ToString()))
                {
                    string desc = e.GetDescription();
                    // The unboxing cast to int only works for enums whose underlying type is int;
                    // any other underlying type throws InvalidCastException here.
                    comboBoxEx1.Items.Add(new ComboboxItem(desc ?? e.ToString(), ((int)(object)e).ToString()));
                    itemCount++;
                }
            }
            else
			{
                if (DataSource == dataSources.products)
                {
                    List<Product> prods = new List<Product>();
                    prods.AddRange(Project.Project.Instance.ProductSchedule.GetSchedule(Product.ObjectType.Control));
                    prods.AddRange(Project.Project.Instance.ProductSchedule.GetSchedule(Product.ObjectType.Luminaire));
                    prods.AddRange(Project.Project.Instance.ProductSchedule.GetSchedule(Product.ObjectType.Wire));

                    //Get source object, used in the error messages.
                    object mySrc = this.MyProperty.PropertyObjects[0].ParentClass;
                    try
                    {
                        Product source = null;

                        foreach (var p in prods)
                        {
                            if (p.ID == this.initialValueAsInt)
                            {
                                source = p;
                                break;
                            }
                        }
                        
                        // With no matching product the error is reported and the list stays empty,
                        // because the items were cleared above.
                        if (source == null)
                        {
                            this.designer.UI.HandleError("Cannot set combo property. Unsupported object type: " + mySrc.GetType().ToString(), new Exception("Product not found"), "SetDataSource");
                            return;
                        }

                        //Reset the initial value, it is set to the index of the matching product below.
                        this.initialValueAsInt = -1;

                        //First order by product label, we want this displayed in the combo this way.
                        prods.Sort(delegate (Product x, Product y) { return String.Compare(x.Label, y.Label); });

                        foreach (var p in prods)
                        {
                            //Only populate with the same product types as the entity. Avoid wires on wire tags, etc...
                            if (p.Type == source.Type)
                            {
                                // Line breaks are removed so that a multi-line label or catalog
                                // fits on one combo row.
                                string display = String.Format("{0} : {1}", p.Label.RemoveLineBreaks(), p.Catalog.RemoveLineBreaks());
                                if (p.Type == Product.ObjectType.Wire)
                                {
                                    display = p.Catalog; //Wires are displayed by catalog only.
                                }

                                // The match needs both ID and label to be equal, so it points at
                                // the entity's own product and not at another product that shares
                                // its ID.
                                if (p.ID == source.ID && p.Label == source.Label)
                                {
                                    this.initialValueAsInt = itemCount;
                                }

                                //Need to filter out duplicates, some databases have multiple items with the same catalog, only display the one catalog once.
                                bool found = false;
                                // Compares each existing item's string form with the new display
                                // text, so a second product with the same label and catalog, or
                                // for wires the same catalog, is skipped.
                                foreach (ComboboxItem cnn in comboBoxEx1.Items)
                                {
                                    if (cnn.ToString() == display)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                
                                // Only new display texts are added and counted. The first product
                                // seen for a display text keeps that text, so its ID is the one
                                // saved.
                                if (!found)
								{
                                    comboBoxEx1.Items.Add(new ComboboxItem(display, p.ID.ToString()));
                                    itemCount++;
                                }
                            }
                        }
                    }
                    catch (Exception t)
                    {
                        this.designer.UI.HandleError("Cannot set combo property for " + mySrc.GetType().ToString(), t, "SetDataSource");
                    }
                }
                else if (DataSource == dataSources.scaleto)
                {
                    // Scale values stay as fraction strings; they cannot be parsed as ints, which
                    // is why HasPropertyChanges lets scaleto through by name.
                    string[] values = new string[] { "1/64", "1/32", "1/16", "3/32", "1/8", "3/16", "1/4", "3/8", "1/2", "3/4", "1" };
                    comboBoxEx1.DropDownStyle = ComboBoxStyle.DropDownList;
                    for (int i = 0; i < values.Length; i++)
                    {
                        // The inch mark is appended only to the display text; the Value keeps the
                        // bare fraction.
                        comboBoxEx1.Items.Add(new ComboboxItem(values[i].ToString() + "\"", values[i]));
                    }
                }
                else if (DataSource == dataSources.scalefrom)
                {
                    int[] values = new int[] { 1, 2, 4, 5, 8, 10, 12, 14, 16, 20, 25, 30, 35, 40, 50, 60, 80, 100, 150, 200, 300, 400, 600, 800, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000, 10000, 15000, 20000, 30000, 50000 };
                    comboBoxEx1.DropDownStyle = ComboBoxStyle.DropDownList;
                    for (int i = 0; i < values.Length; i++)
                    {
                        // The foot mark is appended only to the display text; the Value keeps the
                        // bare number, for example "12'" is stored as "12".
                        comboBoxEx1.Items.Add(new ComboboxItem(values[i].ToString() + "'", values[i].ToString()));
                    }
                }
                else if (DataSource == dataSources.layers)
                {
                    // Layers are added depth first through AddLayerToCombo, so each parent appears
                    // directly before its children.
                    foreach (Layer layer in this.designer.EntManager.Layers.GetLayers)
                    {
                        this.AddLayerToCombo(layer);
                    }
                }
                else if (DataSource == dataSources.sooConfigurations)
                {
                    if (Project.Project.Instance.SOO2Manager != null)
                    {
                        // The blank first item lets the user clear the configuration;
                        // HasPropertyChanges turns it into -1 because its empty Value is not an
                        // int.
                        comboBoxEx1.Items.Add(new ComboboxItem("", ""));

                        foreach (var soo in Project.Project.Instance.SOO2Manager.GetAllConfigurations().OrderBy(x => x.Name))
                        {
                            // The Value holds the configuration's ID, while the current value is
                            // matched by Name just below.
                            comboBoxEx1.Items.Add(new ComboboxItem(soo.displayText, soo.ID)); //Choose the Soo's unique ID, we need to check everything downstream with relationships in mind (not just the display name)
                            if ((MyProperty.Value as string) == soo.Name)
                            {
                                // Setting Text selects the matching item while the list is still
                                // being filled; isUpdating keeps this from being saved.
                                comboBoxEx1.Text = soo.displayText; //set the combobox to load this config
                            }
                        }
                    }
                }
                else if (DataSource == dataSources.rfMaterials)
                {
                    // When no RF properties exist, the list is left empty rather than failing.
                    if (Project.Project.Instance.RFProperties != null)
                    {
                        RFMaterial[] mat = Project.Project.Instance.RFProperties.GetAllMaterials();
                        if (mat != null)
                        {
                            foreach (RFMaterial rf in mat.OrderBy(x => x.Name))
                            {
                                comboBoxEx1.Items.Add(new ComboboxItem(rf.Name, rf.ID.ToString()));
                            }
                        }
                    }
                }
                else if (DataSource == dataSources.rfAreas)
                {
                    if (Project.Project.Instance.RFProperties != null)
                    {
                        ZoneFactor[] zones = Project.Project.Instance.RFProperties.GetAllZoneFactors();
                        if (zones != null)
                        {
                            foreach (ZoneFactor rf in zones.OrderBy(x => x.Name))
                            {
                                comboBoxEx1.Items.Add(new ComboboxItem(rf.Name, rf.ID.ToString()));
                            }
                        }
                    }
                }
                else if (DataSource == dataSources.rfFreeSpaceLoss)
                {
                    if (Project.Project.Instance.RFProperties != null)
                    {
                        // Free-space loss entries keep the dictionary's own order; each Value is
                        // the factor's number as a string, which HasPropertyChanges parses back.
                        comboBoxEx1.DropDownStyle = ComboBoxStyle.DropDownList;
                        Dictionary<string, double> trimTable = Project.Project.Instance.RFProperties.GetAllFreeSpaceLossFactors();
                        if (trimTable != null)
                        {
                            foreach (var rf in trimTable)
                            {
                                comboBoxEx1.Items.Add(new ComboboxItem(rf.Key, (rf.Value.ToString())));
                            }
                        }
                    }
                }
                else if (DataSource == dataSources.views)
                {
                    List<Scenes> Views = new List<Scenes>();

                    // Legend properties get a shorter list that leaves out Default, Rooms and
                    // Plugload.
                    if (MyProperty.Category == "Legend" || MyProperty.Category == "PlaceDrawingLegend")
                    {
                        Views.Add(Scenes.nLightAir);
                        Views.Add(Scenes.Connections);
                        Views.Add(Scenes.DC2DC);
                        Views.Add(Scenes.ProductCategory);
                        Views.Add(Scenes.SOO);
                    }
                    else
					{
                        Views.Add(Scenes.Default);
                        Views.Add(Scenes.nLightAir);
                        Views.Add(Scenes.Connections);
                        Views.Add(Scenes.DC2DC);
                        Views.Add(Scenes.ProductCategory);
                        Views.Add(Scenes.Rooms);
                        Views.Add(Scenes.SOO);
                        Views.Add(Scenes.Plugload);
                    }

                    foreach (Scenes s in Views)
                    {
                        // Each view is stored by its integer value, so HasPropertyChanges saves
                        // the enum value as an int.
                        comboBoxEx1.Items.Add(new ComboboxItem(s.ToName(), ((int)s).ToString()));
                    }
                }
                else if (DataSource == dataSources.portNumber)
                {
                    maxPortNumber = -1;
                    // The port count is only looked up for a single selected object; with several
                    // objects maxPortNumber stays -1 and the combo is disabled below.
                    if (MyProperty.PropertyObjects.Count == 1)
					{
                        ConnectionNode myNode = null;
                        // The node can come from either a cross-connect instance directly or a
                        // cross-connect text that points to one by ConnectionID.
                        CrossConnectInstanceInfo nodeParent = MyProperty.PropertyObjects[0].ParentClass as CrossConnectInstanceInfo;
                        if (nodeParent != null)
                        {
                            myNode = nodeParent.Node;
                        }
                        else
						{
                            CrossConnectTextInstanceInfo parent = MyProperty.PropertyObjects[0].ParentClass as CrossConnectTextInstanceInfo;
                            if(parent != null)
							{
                                myNode = Project.Project.Instance.Connections.FindNode(parent.ConnectionID);
                            }
                        }

                        if (myNode != null && myNode.Parent != null && myNode.Parent.Product != null)
						{
                            //Get product
                            Product p = Project.Project.Instance.ProductSchedule.GetProduct(myNode.Parent.Product.ProductID);
                            if (p != null)
							{
                                //Get connectivity properties.
                                ConnectivityProperties conProps = p.GetProperty<ConnectivityProperties>();
                                if (conProps != null && conProps.WireConnectionRules != null && conProps.WireConnectionRules.ContainsKey(WireConnectionRule.ConnectionWire.CAT5))
								{
                                    // The port count is the number of CAT5 connection rules of the
                                    // parent product; for example 4 rules give items "1" to "4".
                                    maxPortNumber = conProps.WireConnectionRules[WireConnectionRule.ConnectionWire.CAT5].Count;
                                }
                            }
                        }
                    }
                    // With no ports or just one there is no choice to make, so the combo is
                    // disabled and left empty.
                    if (maxPortNumber <= 1)
					{
                        this.comboBoxEx1.Enabled = false;
                    }
                    else
					{
                        for (int i = 1; i <= maxPortNumber; i++)
                        {
                            comboBoxEx1.Items.Add(new ComboboxItem(i.ToString(), i.ToString()));
                        }
                    }
                }
                else if (DataSource == dataSources.phases)
                {
                    List<Phase> phases = Project.Project.Instance.PhaseManager.GetAllPhases();

                    if (phases == null || phases.Count == 0)
                    {
                        this.comboBoxEx1.Enabled = false;
                    }
                    else
                    {
                        // "New Phase" carries -1, which is saved as the int -1.
                        comboBoxEx1.Items.Add(new ComboboxItem("New Phase", "-1"));
                        foreach (Phase v in phases)
                        {
                            comboBoxEx1.Items.Add(new ComboboxItem(v.Name, v.ID.ToString()));
                        }
                    }

                    // "New Phase" is shown as the text even when the combo is disabled for lack of
                    // phases.
                    comboBoxEx1.Text = "New Phase";
                }
                else if (DataSource == dataSources.lens)
                {
                    // Text is set before the items exist so the current lens name is shown even if
                    // it is not in the list.
                    comboBoxEx1.Text = MyProperty.Value as string;

                    //The custom coverage option is only offered for this sensor type.
                    if (MyProperty.PropertyObjects.Any(po => po.ParentClass is ProductInsert pi
                        && Project.Project.Instance.ProductSchedule.GetProduct(pi.ProductID)?.SOOAttributes?.BACnet == true))
                    {
                        // Custom appears first, and only when at least one selected object is a
                        // product insert whose product has BACnet set in its SOO attributes.
                        comboBoxEx1.Items.Add(new ComboboxItem("Custom", "Custom"));
                    }

                    //This is the same for all types.
                    foreach (var type in SensorPoint.lensTypes.Keys)
						comboBoxEx1.Items.Add(new ComboboxItem(type, type));

                }
            }
		}

        /// <summary>
        /// Adds the layer and then, recursively, each child, using the layer's ID as the item
        /// value.
        /// </summary>
        private void AddLayerToCombo(Layer aLayer)
        {
            comboBoxEx1.Items.Add(new ComboboxItem(aLayer.Name, aLayer.ID.ToString()));
            if (aLayer.HasChildren)
            {
                foreach (Layer child in aLayer.GetChildren)
                {
                    this.AddLayerToCombo(child);               
                }
            }
       }

        private void comboBoxEx1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Ignores selections made while the list is being rendered.
            if (isUpdating) return;
            ValueChanged = true;

            //This will force property panel to save changes right away.
            HasPropertyChanges();
        }

        /// <summary>
        /// Saves the selected value in the Property.
        /// </summary>
        /// <returns></returns>
        public override bool HasPropertyChanges()
        {
            // Converts the chosen item in the first branch that applies: integer values, then SOO
            // configurations, free-space loss, and lens. An item that fits none of them saves
            // nothing but still returns true.
            if (ValueChanged)
            {
                ComboboxItem cItem = (ComboboxItem)comboBoxEx1.SelectedItem;

                // A missing item, value or text means nothing can be saved; ValueChanged stays set
                // so a later call can try again.
                if (cItem == null) return false;
                if (cItem.Value == null) return false;
                if (cItem.Text == null) return false;

                int value = 0;
                // Any item whose Value parses as an int takes this path, whatever the DataSource.
                // scaleto fractions such as "1/64" fail to parse, so value stays 0 and they enter
                // only through the DataSource check.
                if (int.TryParse(cItem.Value.ToString(), out value) || DataSource == ComboProperty.dataSources.scaleto)
                {
                    initialValue = cItem.Text;
                    initialValueAsInt = value;
                    if (isStringValue)
                    {
                        // String properties receive the display text, for example a layer name,
                        // and not the parsed ID.
                        SaveToSelectedObjects(cItem.Text);
                    }
                    else
                    {
                        // Clamps the port into 1..maxPortNumber; for example with 4 ports a value
                        // of 6 becomes 4, and a value of 0 becomes 1.
                        if (DataSource == ComboProperty.dataSources.portNumber)
                        {
                            if (value < 1 || maxPortNumber <= 1)
                            {
                                value = 1;
                            }
                            else if (value > maxPortNumber)
                            {
                                value = maxPortNumber;
                            }
                        }

                        SaveToSelectedObjects(value);
                    }
                }
                else if (DataSource == ComboProperty.dataSources.sooConfigurations)
                {

                    // Reached only when the Value did not parse as an int, for example the blank
                    // item whose Value is "", which saves -1.
                    int id;
                    object chosenItemvalue = cItem.Value;
                    if (chosenItemvalue is int)
                    {
                        id = (int)chosenItemvalue;
                        SaveToSelectedObjects(id);
                    }
                    else
                    {
                        SaveToSelectedObjects(-1);
                    }
                }
                else if (DataSource == ComboProperty.dataSources.rfFreeSpaceLoss)
                {
                    // Fractional factors such as "2.5" fail the int parse above and are saved here
                    // as a double; an unparsable value saves 0.
                    double value2 = 0;
                    double.TryParse(cItem.Value.ToString(), out value2);
                    SaveToSelectedObjects(value2);
                }
                else if (this.DataSource == dataSources.lens)
                {
                    if ((cItem.Value as string) == "Custom")
                    {
                        // Clears any earlier pattern so that a cancelled or failed load falls back
                        // to the default lens.
                        customCoverage = null;

                        using (var ofd = new OpenFileDialog())
                        {
                            ofd.Multiselect = false;
                            ofd.Filter = "CAD Files (*.dwg)|*.dwg;";
                            ofd.Title = "Select DWG File...";
                            if (ofd.ShowDialog() == DialogResult.OK)
                            {
                                try
                                {
                                    // The pattern is loaded into a temporary product only to
                                    // obtain its occupancy-sensor properties.
                                    Product lens = new Product();
                                    
                                    if(Project.Project.Instance.ProductSchedule.LoadSensorPatternToProduct(ofd.FileName, lens))
									{
                                        var property = lens.GetProperty<OccupancySensorProperties>();
                                        if(property != null)
                                        {
                                            customCoverage = property;
                                        }
                                    }
                                }
                                catch { }
                            }
                        }

                        if(customCoverage == null)
						{
                            // The handler is detached while the text is reset so the change does
                            // not run HasPropertyChanges again and reopen the dialog.
                            comboBoxEx1.SelectedIndexChanged -= comboBoxEx1_SelectedIndexChanged;
                            comboBoxEx1.Text = "9 Lens";
                            SaveToSelectedObjects("9 Lens");
                            comboBoxEx1.SelectedIndexChanged += comboBoxEx1_SelectedIndexChanged;
                        }
                        else
						{
                            SaveToSelectedObjects("Custom");
                        }
                    }
                    else
					{
                        SaveToSelectedObjects(cItem.Value.ToString());
                    }
                }
                // Cleared after every branch, so one selection is saved only once.
                ValueChanged = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override bool SaveToSelectedObjects(object value)
        {
            // Copies the panel selection into a list because port changes add tag text entities to
            // it for undo and for the change notification.
            List<Entity> ents = this.designer.PropertyPanel.SelectedEntities?.ToList();

            ConnectionNode connection = null;
            ConnectionNode connectonSwap = null;

            // The -1 drawing IDs mark "no tag found"; the tag text is rewritten later only when a
            // real tag replaced one of these.
            DrawingEntity cText = new DrawingEntity(-1, -1);
            DrawingEntity sText = new DrawingEntity(-1, -1);

            List<ConnectionNode> connectionsToSave = null;
            int oldIndex = -1;

            // Port changes swap numbers: the node takes the requested port and the sibling that
            // held that port takes the node's old number.
            if (this.DataSource == dataSources.portNumber)
            {
                if (ents == null) return false;

                //Get the selected node? port numbers can only be changed one at a time.
                if (this.MyProperty.PropertyObjects.Count == 1)
                {
                    if (value is int)
                    {
                        int port = (int)value;
                        CrossConnectInstanceInfo nodeParent = this.MyProperty.PropertyObjects[0].ParentClass as CrossConnectInstanceInfo;
                        if (nodeParent != null)
                        {
                            connection = nodeParent.Node;
                        }
                        else
                        {
                            CrossConnectTextInstanceInfo parent = this.MyProperty.PropertyObjects[0].ParentClass as CrossConnectTextInstanceInfo;
                            if (parent != null)
                            {
                                connection = Project.Project.Instance.Connections.FindNode(parent.ConnectionID);
                            }
                        }

                        if (connection != null)
                        {
                            //When this changes, the tags of both nodes need to be adjusted, so their text entities are added to the entities to save for undo purposes.
                            //Build the list before any property is updated.
                            connectionsToSave = new List<ConnectionNode>();
                            connectionsToSave.Add(connection);

                            // oldIndex is stored before any change; it is the port the swapped
                            // sibling receives later.
                            oldIndex = connection.ChildNumber;

                            //Find the current tag
                            foreach (var e in this.designer.EntManager.GetAllEntities())
                            {
                                if (e is Text && ((Text)e).ConnectionID == connection.ID)
                                {
                                    cText = new DrawingEntity(connection.DrawingID, (Text)e);
                                    ents.Add((Text)e);
                                }
                            }

                            //Find the node that currently holds the requested port, it gets the old port number.
                            if (connection.ChildNumber != port && connection.Parent != null)
                            {
                                foreach (var c in connection.Parent.Children)
                                {
                                    if (c.ChildNumber == port)
                                    {
                                        connectonSwap = c;
                                        connectionsToSave.Add(connectonSwap);

                                        //For things in the same drawing, we can grab the tag from this drawing's entities
                                        if (connectonSwap.DrawingID == this.designer.DesignerID)
                                        {
                                            foreach (var e in this.designer.EntManager.GetAllEntities())
                                            {
                                                if (e is Text && ((Text)e).ConnectionID == connectonSwap.ID)
                                                {
                                                    sText = new DrawingEntity(connectonSwap.DrawingID, (Text)e);
                                                    ents.Add((Text)e);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //The swapped node is in a different drawing, so look up the tag in that drawing's entity manager.
                                            EntityManager.EntityManager m = Project.Project.Instance.GetDrawingEntities(connectonSwap.DrawingID);

                                            if (m == null)
                                            {
                                                // Without that drawing's entity manager the search
                                                // stops; the sibling is still swapped, but its tag
                                                // is not rewritten.
                                                break;
                                            }

                                            foreach (var e in m.GetAllEntities())
                                            {
                                                if (e is Text && ((Text)e).ConnectionID == connectonSwap.ID)
                                                {
                                                    sText = new DrawingEntity(connectonSwap.DrawingID, (Text)e);
                                                }
                                            }
                                        }                                            
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // A port change that could not resolve its node saves nothing and returns false.
                if (connection == null)
                {
                    return false;
                }
            }

            //Done before the value changes
            Memento undo = UndoRedoHelper.CreateUndo(PullEntsFromInstanceInfo(ents));

            if (connectionsToSave != null)
            {
                // The connection nodes are stored in the memento too, so undo restores their port
                // numbers along with the entities.
                undo.AddNodes(connectionsToSave);
            }

            bool wasUndone = false;
            var cachedValues = new Dictionary<PropertyObject, object>();
            try
            {
                // ToArray copies the list, so the loop does not depend on the live collection
                // while setters run.
                foreach (var o in MyProperty.PropertyObjects.ToArray())
                {
                    //Need to see if the underlining property object value is different. if it is, we will allow this updatte
                    cachedValues.Add(o, o.propDesc.GetValue(o.ParentClass));
                    if (!object.Equals(value, o.propDesc.GetValue(o.ParentClass)))
                    {
                        o.defaultValue = value;
                        o.propDesc.SetValue(o.ParentClass, value);

                        // If the getter still returns the old value after SetValue, the setter
                        // rejected it, and all objects are rolled back below.
                        if (object.Equals(cachedValues[o], o.propDesc.GetValue(o.ParentClass)))
						{
                            wasUndone = true;
                        }
                        else
						{
                            //Assign the custom coverage to the sensors when custom is selected.
                            if(this.DataSource == dataSources.lens && (value as string) == "Custom" && ents != null)
							{
                                foreach (var e in ents)
								{
                                    if(e is SensorPoint point)
									{
                                        //Update the lens
                                        var lens = OccupancySensorProperties.Merge(null, customCoverage, null, null, 0, 0);
                                        point.CustomCoverageRing = lens.RingSymbols;
                                        point.CustomCoverageFOV = lens.FieldOfViewSymbols;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception t)
            {
                // An exception also triggers the rollback; only objects already in cachedValues,
                // that is those processed before the failure, are restored.
                this.designer.UI.HandleError("Cannot set property.", t, "SaveToSelectedObjects");
                wasUndone = true;
            }

            if (wasUndone)
            {
                //Set the values back for each object
                foreach (var o in cachedValues.Keys)
                {
                    o.defaultValue = cachedValues[o];
                    o.propDesc.SetValue(o.ParentClass, cachedValues[o]);
                }
            }
            else
            {
                if (this.DataSource == dataSources.portNumber)
                {
                    // A DrawingID above 0 means a real tag was found; its text is rebuilt from the
                    // parent product, the node's product and the wire type.
                    if (cText.DrawingID > 0)
                    {
                        (cText.Ent as Text).Content = Connection.GetConnectionTagText(
                                                                new DrawingEntity(connection.Parent.DrawingID, connection.Parent.Product),
                                                                new DrawingEntity(connection.DrawingID, connection.Product),
                                                                connection.WireTypeID);
                    }

                    if (connectonSwap != null)
                    {
                        // The sibling receives the port number the edited node held before the
                        // change.
                        connectonSwap.ChildNumber = oldIndex;

                        if (sText.DrawingID > 0)
                        {
                            (sText.Ent as Text).Content = Connection.GetConnectionTagText(
                                                                    new DrawingEntity(connectonSwap.Parent.DrawingID, connectonSwap.Parent.Product),
                                                                    new DrawingEntity(connectonSwap.DrawingID, connectonSwap.Product),
                                                                    connectonSwap.WireTypeID);
                        }
                    }
                }

                //Temporarily point the property panel at the affected entities while the change is announced
                Entity[] oldEnts = this.designer.PropertyPanel.SelectedEntities;
                this.designer.PropertyPanel.SelectedEntities = ents?.ToArray();
                FirePropertyChanged(value);
                this.designer.PropertyPanel.SelectedEntities = oldEnts;
            }

            // The redo memento is taken after the change, with the same entities and nodes as the
            // undo memento.
            Memento redo = UndoRedoHelper.CreateRedo(PullEntsFromInstanceInfo(ents));

            if (connectionsToSave != null)
            {
                redo.AddNodes(connectionsToSave);
            }
            CreateUndoItem(null);

            // Returns false when the change was rolled back, whether a setter rejected it or an
            // exception was thrown.
            return !wasUndone;
        }

        private void lblLabel_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disposes the designer components container when it exists, then lets the base class
        /// release its controls.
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
        /// Builds the combo with DPI-based scaling, anchors it to stretch with the row, and moves
        /// the combo and label to the front of the control order.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBoxEx1 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.SuspendLayout();
            // 
            // comboBoxEx1
            // 
            this.comboBoxEx1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxEx1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxEx1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEx1.ForeColor = System.Drawing.Color.Black;
            this.comboBoxEx1.FormattingEnabled = true;
            this.comboBoxEx1.ItemHeight = 26;
            this.comboBoxEx1.Location = new System.Drawing.Point(192, 4);
            this.comboBoxEx1.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxEx1.Name = "comboBoxEx1";
            this.comboBoxEx1.Size = new System.Drawing.Size(350, 32);
            this.comboBoxEx1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.comboBoxEx1.TabIndex = 7;
            // 
            // ComboProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(45)))), ((int)(((byte)(45)))));
            this.Controls.Add(this.comboBoxEx1);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "ComboProperty";
            this.Size = new System.Drawing.Size(549, 48);
            this.Controls.SetChildIndex(this.lblLabel, 0);
            this.Controls.SetChildIndex(this.comboBoxEx1, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
