/*
 * Builds a property grid through reflection: TypeDescriptor lists each object's browsable
 * properties, CreatePropertyRow turns each one into a row control chosen by its Editor attribute
 * or its type, GetGroup files rows by category and group type, and RenderGroupPanels lays them
 * out. Every Set call first empties the panel with ClearProperties, which resets the count of
 * added objects, then adds objects one at a time so each later object can only narrow the set of
 * rows. UpdateProperties refreshes values in place without rebuilding anything. A two-second timer
 * forgets the last focused property after a command rebuild unless the panel still holds focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.PropertyPanel;

namespace IXRARIX.BaseDesigner.SidePanels
{
    /// <summary>
    /// Side panel that shows the browsable properties of the selected entities, of other objects
    /// (page items, schedules) or of the running command, one group panel per category and one
    /// property row per property. With several objects only the properties they share are shown;
    /// a row edits all of them at once.
    /// </summary>
    public class BasePropertiesPanel : UserControl
    {
        /// <summary>
        /// Handed to every row; stays null when the parameterless constructor is used.
        /// </summary>
        protected BaseDesigner designer;

        protected PanelEx panelBorder;
        protected PanelEx propPanel;
        protected Label lblNoProperties;
        protected Timer clearLastSelectedCtrlTimer;

        /// <summary>
        /// Groups in display order; GetGroup appends a new one the first time a category and type
        /// pair is met.
        /// </summary>
        public List<PropertyGroup> PropGroups = new List<PropertyGroup>();

        protected Entity[] lastEnts;
        public Entity[] SelectedEntities { get; set; }
        public object[] SelectedObjects { get; set; }

        /// <summary>
        /// isSettingProperties is true for the length of a Set call; isUpdating is set while
        /// UpdateProperties reads values and cleared again at the end of RenderGroupPanels.
        /// </summary>
        protected bool isSettingProperties;
        protected bool isUpdating;
        /// <summary>
        /// Set once any object has been added; ClearProperties resets it.
        /// </summary>
        protected bool HasDefaultProps;
        protected bool MixedEntityTypes;
        /// <summary>
        /// True only when more than one object has been added and every non-action row holds
        /// differing values.
        /// </summary>
        protected bool AllFieldsHaveMultipleValues;

        /// <summary>Every row is shown read-only while set.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Lets SetCommandProperties skip rebuilding for the same command; both SetEntityProperties
        /// and SetProperties reset it.
        /// </summary>
        private BaseCommand lastCommand;
        /// <summary>
        /// Name of the property whose text was last selected, used to put focus back after a
        /// rebuild.
        /// </summary>
        private string lastFocusedProperty;
        // Objects added since the last ClearProperties, to keep only shared properties.
        private int objectsAdded;

        public string NoPropsText
        {
            get { return lblNoProperties.Text; }
            set { lblNoProperties.Text = value; }
        }

        public BasePropertiesPanel()
        {
            InitializeComponent();
        }

        public BasePropertiesPanel(BaseDesigner myDesigner) : this()
        {
            designer = myDesigner;
        }

        public virtual void ApplyUserSettings(IXRARIX.Project.ApplicationSettings settings)
        {
            if (settings == null) return;
            BackColor = settings.PanelBackground;
            propPanel.BackColor = settings.PanelBackground;
        }

        /// <summary>
        /// Base part of showing entities: the entity rows replace any command rows. Derived
        /// panels fill the groups themselves after calling this.
        /// </summary>
        public virtual void SetEntityProperties(Entity[] selectedEnts)
        {
            // With lastCommand cleared, the next SetCommandProperties call rebuilds even when it
            // is given the same command again.
            lastCommand = null;
        }

        /// <summary>
        /// Shows the command's own buttons and its browsable properties. The same command is not
        /// rebuilt unless forceRefresh is set; null clears the panel.
        /// </summary>
        public virtual void SetCommandProperties(BaseCommand cmd, bool forceRefresh = false)
        {
            // For the same command, only the Command-type rows reread their values, so the
            // existing controls and the caret stay in place.
            if (cmd != null && cmd == lastCommand && !forceRefresh)
            {
                UpdateProperties(BaseProperty.PropertyTypes.Command);
                return;
            }
            isSettingProperties = true;
            lastCommand = cmd;
            lastEnts = null;
            SelectedEntities = null;
            // ClearProperties resets objectsAdded to 0, so the command's properties are all kept
            // rather than being narrowed against earlier objects.
            ClearProperties();
            if (cmd != null)
            {
                // The group is titled with the command's name, and its action row is added first
                // so the command's buttons head the group; Name itself is skipped later because
                // the title already shows it.
                var group = GetGroup(cmd.Name ?? "", PropertyGroup.GroupTypes.Command);
                var action = new ActionProperty(designer, new SelfDescriptor(cmd), cmd, ReadOnly);
                group.PropList.Add(action);
                AddObjectProperties(cmd);
                HasDefaultProps = true;
            }
            RenderGroupPanels();
            // Focus is restored only after rendering, because the text boxes must already be on
            // the panel to take it.
            DealWithLastFocusedControl();
            isSettingProperties = false;
        }

        /// <summary>Shows the properties of one object (schedule, settings ...).</summary>
        public virtual void SetProperties(object objClass)
        {
            SetProperties(objClass == null ? null : new object[] { objClass }, false);
        }

        /// <summary>Shows the shared properties of several objects; null clears the panel.</summary>
        public virtual void SetProperties(object[] objects, bool forceReadOnly)
        {
            isSettingProperties = true;
            lastCommand = null;
            lastEnts = null;
            SelectedEntities = null;
            SelectedObjects = objects;
            // forceReadOnly only lasts for this build: rows read ReadOnly when they are created
            // and rendered, and the old value comes back afterwards. For example, with ReadOnly
            // false and forceReadOnly true, the rows are built disabled and ReadOnly is false
            // again on return.
            bool wasReadOnly = ReadOnly;
            ReadOnly = wasReadOnly || forceReadOnly;
            ClearProperties();
            if (objects != null)
            {
                // Null entries are skipped; after the first object, each further one drops any
                // rows it does not share.
                foreach (object o in objects.Where(o => o != null))
                {
                    AddObjectProperties(o);
                    HasDefaultProps = true;
                }
            }
            RenderGroupPanels();
            ReadOnly = wasReadOnly;
            isSettingProperties = false;
        }

        /// <summary>Reads the values of the rows of one kind again from their objects.</summary>
        public void UpdateProperties(BaseProperty.PropertyTypes type)
        {
            isUpdating = true;
            foreach (var prop in PropGroups.SelectMany(g => g.PropList))
            {
                if (prop.PropertyType != type || prop.MyProperty == null || prop.MyProperty.PropertyObjects.Count == 0)
                    continue;
                foreach (var po in prop.MyProperty.PropertyObjects)
                {
                    // A getter that throws keeps the value read before.
                    try { po.defaultValue = po.propDesc.GetValue(po.ParentClass); } catch (Exception) { }
                }
                // The row shows the first object's value; AllValuesTheSame tells the row whether
                // that value stands for every object (TextProperty shows empty text when it does
                // not).
                prop.MyProperty.Value = prop.MyProperty.PropertyObjects[0].defaultValue;
                prop.RenderPropertyValue(prop.MyProperty.Value, prop.AllValuesTheSame);
            }
            isUpdating = false;
        }

        /// <summary>Puts the caret into the named property's text so the user can type at once.</summary>
        public void SelectPropertyText(string propertyName, string category = null)
        {
            // A group passes when it has the category or holds a row of that name, and the first
            // such row in group order is taken.
            var prop = PropGroups.Where(g => category == null || g.GroupCategory == category || g.PropList.Any(p => p.MyProperty.Name == propertyName))
                .SelectMany(g => g.PropList).FirstOrDefault(p => p.MyProperty != null && p.MyProperty.Name == propertyName);
            // FindTextBox searches depth-first for the first visible text box; rows without one
            // leave focus and lastFocusedProperty unchanged.
            var box = prop == null ? null : FindTextBox(prop);
            if (box != null)
            {
                box.Focus();
                box.SelectAll();
                lastFocusedProperty = propertyName;
            }
        }

        private static TextBoxBase FindTextBox(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is TextBoxBase t && t.Visible) return t;
                var inner = FindTextBox(c);
                if (inner != null) return inner;
            }
            return null;
        }

        /// <summary>Removes every group and row.</summary>
        public void ClearProperties()
        {
            // Layout is suspended so the panel is not laid out again for each disposal.
            propPanel.SuspendLayout();
            foreach (var g in PropGroups)
            {
                foreach (var p in g.PropList) p.Dispose();
                g.grpPanel.Dispose();
            }
            PropGroups.Clear();
            propPanel.Controls.Clear();
            propPanel.ResumeLayout();
            // A count of zero makes the next object's properties all kept, which starts a new
            // shared set.
            objectsAdded = 0;
            HasDefaultProps = false;
            AllFieldsHaveMultipleValues = false;
        }

        private PropertyGroup GetGroup(string category, PropertyGroup.GroupTypes type)
        {
            // Groups are keyed by both category and type, so entity and command properties of one
            // category stay in separate groups.
            var group = PropGroups.FirstOrDefault(g => g.GroupCategory == category && g.GroupType == type);
            if (group == null)
            {
                // An empty category is titled "Misc", and a literal "Misc" category is flagged
                // isMisc as well.
                group = new PropertyGroup(category, string.IsNullOrEmpty(category) ? "Misc" : category, type, this);
                group.isMisc = string.IsNullOrEmpty(category) || category == "Misc";
                PropGroups.Add(group);
            }
            return group;
        }

        /// <summary>
        /// Adds the browsable properties of obj. A property already shown for an earlier object
        /// takes obj into its row; properties the objects don't all have are dropped (unless
        /// ignoreMultiEdit, which keeps every property).
        /// </summary>
        public void AddObjectProperties(object obj, bool ignoreMultiEdit = false)
        {
            if (obj == null) return;
            var type = obj is BaseCommand ? PropertyGroup.GroupTypes.Command : PropertyGroup.GroupTypes.Entity;
            var seen = new HashSet<BaseProperty>();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(obj))
            {
                // && binds tighter than ||, so a property is skipped when it is not browsable, or
                // when it is Name on a command.
                if (!pd.IsBrowsable || pd.Name == "Name" && obj is BaseCommand) continue;
                string category = pd.Category ?? "";
                // A row is matched by display name and by the first object's property type; action
                // rows never match. For example, two entities that both have a double "Width"
                // share one row.
                var existing = PropGroups.Where(g => g.GroupType == type).SelectMany(g => g.PropList)
                    .FirstOrDefault(p => !(p is ActionProperty) && p.MyProperty.Name == pd.DisplayName && p.MyProperty.PropertyObjects[0].propDesc.PropertyType == pd.PropertyType);
                if (existing != null)
                {
                    // When AddEntityToList throws, the object is dropped silently and the row is
                    // not marked seen, so the pruning step below removes it once a second object
                    // is in.
                    try { existing.AddEntityToList(pd, obj); seen.Add(existing); } catch (Exception) { }
                    continue;
                }
                // A property that first appears on a later object is never added.
                if (objectsAdded > 0 && !ignoreMultiEdit) continue;   // only shared properties
                BaseProperty row;
                try { row = CreatePropertyRow(pd, obj); }
                catch (Exception) { continue; }                      // a getter that throws: no row
                if (row == null) continue;
                GetGroup(category, type).PropList.Add(row);
                seen.Add(row);
            }
            // Rows the current object did not match are disposed. Tracing objects A then B: A adds
            // rows X and Y; B has Y and Z, so Z is skipped above and X is pruned here, leaving
            // only Y. Groups left empty, of any type, are then removed.
            if (objectsAdded > 0 && !ignoreMultiEdit)
            {
                foreach (var g in PropGroups.Where(g => g.GroupType == type))
                {
                    foreach (var p in g.PropList.Where(p => !(p is ActionProperty) && !seen.Contains(p)).ToList())
                    {
                        g.PropList.Remove(p);
                        p.Dispose();
                    }
                }
                PropGroups.RemoveAll(g => g.PropList.Count == 0);
            }
            objectsAdded++;
            var rows = PropGroups.SelectMany(g => g.PropList).Where(p => !(p is ActionProperty)).ToList();
            // For example, with two objects and rows Width (10 and 12) and Color (red and red),
            // Color still shares a value, so this stays false.
            AllFieldsHaveMultipleValues = objectsAdded > 1 && rows.Count > 0 && rows.All(p => !p.AllValuesTheSame);
        }

        /// <summary>
        /// The row that edits pd: chosen by its Editor attribute ("combo"/source, "2d", "3d",
        /// "file"/kind, "views", "scaleto", "scalefrom") or else by the property's type.
        /// </summary>
        protected virtual BaseProperty CreatePropertyRow(PropertyDescriptor pd, object obj)
        {
            bool ro = ReadOnly;
            var editor = pd.Attributes.OfType<EditorAttribute>().FirstOrDefault();
            if (editor != null)
            {
                // Only the part before the first comma is read, trimmed, so "combo, X" is read as
                // "combo"; the base type name carries the data source.
                string kind = (editor.EditorTypeName ?? "").Split(',')[0].Trim();
                string source = (editor.EditorBaseTypeName ?? "").Split(',')[0].Trim();
                switch (kind)
                {
                    case "2d":
                    case "3d":
                        if (pd.PropertyType == typeof(Vector3)) return new CoordProperty(designer, pd, obj, ro);
                        break;   // e.g. a bool marked "2d" gets its type's row
                    case "file":
                        // Any source other than "CAD" or "text", including an empty one, gives an
                        // image file row.
                        return new FileProperty(designer, pd, obj, source == "CAD" ? FileProperty.fileTypes.CAD : source == "text" ? FileProperty.fileTypes.text : FileProperty.fileTypes.image, ro);
                    case "views":
                        return new ComboProperty(designer, pd, obj, ComboProperty.dataSources.views, ro);
                    case "scaleto":
                        return new ComboProperty(designer, pd, obj, ComboProperty.dataSources.scaleto, ro);
                    case "scalefrom":
                        return new ComboProperty(designer, pd, obj, ComboProperty.dataSources.scalefrom, ro);
                    case "combo":
                        if (source == "layers")
                            return new ComboPropertyLayer(designer, pd, obj, ComboPropertyLayer.dataSources.layers, ro);
                        if (source == "RadioRange")
                            return new ComboPropertyAdv(designer, pd, obj, ro) { DataSource = ComboPropertyAdv.dataSources.RadioRange };
                        // Product rows need entities and a set SelectedEntities; otherwise the
                        // source is tried as a ComboProperty.dataSources name like any other.
                        if (source == "products" && obj is Entity && SelectedEntities != null)
                            return new ProductProperty(designer, pd, obj, SelectedEntities.ToList(), ro);
                        ComboProperty.dataSources ds;
                        // A source that is not a member name breaks out to the type-based choice
                        // below.
                        if (Enum.TryParse(source, out ds))
                            return new ComboProperty(designer, pd, obj, ds, ro);
                        break;
                }
            }
            Type t = pd.PropertyType;
            // Exact types are tested before IsEnum; a type matching none of these, nullable
            // numbers among them, gives null and the property gets no row.
            if (t == typeof(BaseCommand)) return new ActionProperty(designer, pd, obj, ro);
            if (t == typeof(bool)) return new BoolProperty(designer, pd, obj, ro);
            if (t == typeof(Color)) return new ColorProperty(designer, pd, obj, ro);
            if (t == typeof(Font)) return new FontProperty(designer, pd, obj, ro);
            if (t == typeof(Vector3)) return new CoordProperty(designer, pd, obj, ro);
            if (t == typeof(LineStyle)) return new LinestyleProperty(designer, pd, obj, ro);
            if (t == typeof(FillStyle)) return new FillstyleProperty(designer, pd, obj, ro);
            if (t == typeof(Guid)) return new GuidProperty(designer, pd, obj, ro);
            if (t == typeof(RadioFrequency.MaterialThickness)) return new MaterialThicknessProperty(designer, pd, obj, ro);
            if (t.IsEnum) return new ComboProperty(designer, pd, obj, ComboProperty.dataSources.enumeration, ro);
            if (t == typeof(int) || t == typeof(double) || t == typeof(float) || t == typeof(decimal) || t == typeof(long))
                return new NumericProperty(designer, pd, obj, ro);
            if (t == typeof(string)) return new TextProperty(designer, pd, obj, ro);
            return null;
        }

        /// <summary>Lays the groups out, top to bottom, and shows the no-properties text when empty.</summary>
        public void RenderGroupPanels()
        {
            propPanel.SuspendLayout();
            propPanel.Controls.Clear();
            int labelWidth = 0;
            foreach (var p in PropGroups.SelectMany(g => g.PropList))
            {
                // The label column is the widest name plus 6 px, capped at half the panel width
                // with a floor of 60. For example, on a 200 px panel a 130 px name gives min(130,
                // max(60, 100)) = 100; on an 80 px panel the cap is 60.
                labelWidth = Math.Max(labelWidth, TextRenderer.MeasureText(p.MyProperty.Name ?? "", p.Font).Width + 6);
            }
            labelWidth = Math.Min(labelWidth, Math.Max(60, propPanel.Width / 2));
            // Docked controls stack in reverse order of adding, so the last group is added first.
            for (int gi = PropGroups.Count - 1; gi >= 0; gi--)
            {
                var g = PropGroups[gi];
                var grp = g.grpPanel;
                grp.Controls.Clear();
                grp.Dock = DockStyle.Top;
                int height = grp.TitlePanel.Height;
                // Rows are added in reverse for the same docking reason, so the first row ends up
                // at the top.
                for (int r = g.PropList.Count - 1; r >= 0; r--)
                {
                    var p = g.PropList[r];
                    p.Dock = DockStyle.Top;
                    grp.Controls.Add(p);
                    if (!(p is ActionProperty)) p.SetLabelWidth(labelWidth);
                    p.RenderPropertyValue(p.MyProperty.Value, p.AllValuesTheSame);
                    // Action rows stay enabled even when read-only; any other row is disabled when
                    // the panel or the property is read-only.
                    p.Enabled = !ReadOnly && !p.MyProperty.ReadOnly || p is ActionProperty;
                    height += p.Height;
                }
                // Groups dock to the top without sizing themselves, so the height is set to the
                // title plus the rows.
                grp.Height = height;
                propPanel.Controls.Add(grp);
            }
            lblNoProperties.Visible = PropGroups.Count == 0;
            propPanel.Visible = PropGroups.Count > 0;
            propPanel.ResumeLayout();
            isUpdating = false;
        }

        /// <summary>Gives the focus back to the row the user last typed in, when it is shown again.</summary>
        protected void DealWithLastFocusedControl()
        {
            if (lastFocusedProperty != null)
            {
                SelectPropertyText(lastFocusedProperty);
            }
            // Only this method starts the timer, so the focused name is only cleared after a
            // command rebuild.
            clearLastSelectedCtrlTimer.Enabled = true;
        }

        private void clearLastSelectedCtrlTimer_Tick(object sender, EventArgs e)
        {
            clearLastSelectedCtrlTimer.Enabled = false;
            // While focus is still inside the panel, the name is kept for the next rebuild.
            if (!ContainsFocus) lastFocusedProperty = null;
        }

        /// <summary>
        /// Both panels dock, with the label added last so it claims the top first; propPanel stays
        /// hidden until RenderGroupPanels finds groups, and the timer fires after 2000 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelBorder = new PanelEx();
            this.propPanel = new PanelEx();
            this.lblNoProperties = new Label();
            this.clearLastSelectedCtrlTimer = new Timer();
            this.panelBorder.SuspendLayout();
            this.SuspendLayout();
            this.lblNoProperties.Dock = DockStyle.Top;
            this.lblNoProperties.Text = "Select entities to modify properties";
            this.lblNoProperties.TextAlign = ContentAlignment.MiddleCenter;
            this.lblNoProperties.Size = new Size(237, 107);
            this.propPanel.AutoScroll = true;
            this.propPanel.Dock = DockStyle.Fill;
            this.propPanel.Visible = false;
            this.panelBorder.Controls.Add(this.propPanel);
            this.panelBorder.Dock = DockStyle.Fill;
            this.clearLastSelectedCtrlTimer.Interval = 2000;
            this.clearLastSelectedCtrlTimer.Tick += clearLastSelectedCtrlTimer_Tick;
            this.Controls.Add(this.panelBorder);
            this.Controls.Add(this.lblNoProperties);
            this.Name = "BasePropertiesPanel";
            this.Size = new Size(237, 536);
            this.panelBorder.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>A descriptor whose value is the object itself (the command's button row).</summary>
        private class SelfDescriptor : PropertyDescriptor
        {
            private readonly object self;
            /// <summary>
            /// The descriptor is named "Command" and carries the command's name as its category.
            /// </summary>
            public SelfDescriptor(BaseCommand cmd) : base("Command", new Attribute[] { new CategoryAttribute(cmd.Name) }) { self = cmd; }
            public override Type ComponentType => self.GetType();
            public override bool IsReadOnly => true;
            public override Type PropertyType => typeof(BaseCommand);
            public override bool CanResetValue(object component) => false;
            /// <summary>
            /// It returns the command whatever component is passed, so the action row's value is
            /// the command itself; SetValue ignores writes.
            /// </summary>
            public override object GetValue(object component) => self;
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) => false;
        }
    }

    /// <summary>Property row for text: the typed text is written to the objects on Enter or on leaving the box.</summary>
    public class TextProperty : BaseProperty
    {
        private readonly TextBox txtValue = new TextBox();
        /// <summary>
        /// The text last rendered or saved; comparing with it keeps unchanged text from being
        /// written back.
        /// </summary>
        private string initialValue;

        public TextProperty(BaseDesigner designer, PropertyDescriptor propDesc, object obj, bool forceReadOnly) : base(designer, propDesc, obj, forceReadOnly)
        {
            ApplyLabel(MyProperty.Name);
            txtValue.ReadOnly = MyProperty.ReadOnly;
            txtValue.Top = 1;
            Controls.Add(txtValue);
            // Enter commits the text, and SuppressKeyPress stops the key from reaching the box.
            txtValue.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { HasPropertyChanges(); e.SuppressKeyPress = true; } };
            txtValue.LostFocus += (s, e) => HasPropertyChanges();
        }

        public override void SetLabelWidth(int lblWidth)
        {
            base.SetLabelWidth(lblWidth);
            txtValue.Left = lblWidth;
            // The box fills the space right of the label, never narrower than 20 px.
            txtValue.Width = Math.Max(20, Width - lblWidth - rightPadding);
        }

        public override void RenderPropertyValue(object value, bool allSelectionsTheSame)
        {
            base.RenderPropertyValue(value, allSelectionsTheSame);
            isUpdating = true;
            // When the objects differ, the box is empty and initialValue is empty too, so leaving
            // it untouched writes nothing, while typed text is written to all of them.
            initialValue = allSelectionsTheSame ? value?.ToString() ?? "" : "";
            txtValue.Text = initialValue;
            isUpdating = false;
        }

        public override bool HasPropertyChanges()
        {
            // The isUpdating guard stops text set during rendering from being saved, as LostFocus
            // can fire at any time.
            if (isUpdating || MyProperty.ReadOnly || txtValue.Text == initialValue) return false;
            if (SaveToSelectedObjects(txtValue.Text))
            {
                // The baseline only moves after a successful save, so a failed save is tried again
                // on the next Enter or loss of focus.
                initialValue = txtValue.Text;
                return true;
            }
            return false;
        }
    }
}
