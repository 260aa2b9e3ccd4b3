/*
 * Provides property-grid wrappers for drawing objects, plus one settings type that is saved with
 * protobuf-net. RelayZoneInfo holds relay-zone settings and restricts Dimming to a fixed list and
 * Poles to 1..3. It registers its private backing fields with a RuntimeTypeModel and repairs their
 * values after loading. The instance-info classes wrap one entity each and forward property edits
 * to it, to block attributes, to a jump node, to a keynote, or to a product group.
 * ProdGroupInstanceInfo also copies color, fill and line style onto the group's product symbol.
 * Several accessors go through the shared IXRARIX.Project.Project.Instance, so they read and
 * change project-wide state.
 */
using System;
using System.Drawing;
using System.Linq;

using IXRARIX.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.KeyNoteManager;
using static IXRARIX.BaseDesigner.Project.ProductGroupManager;

using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;
using ProtoBuf.Meta;



namespace IXRARIX.BaseDesigner.Information
{
    /// <summary>
    /// Value type for one relay zone's electrical settings; the Browsable and DisplayName
    /// attributes control how a PropertyGrid lists these properties.
    /// </summary>
    public class RelayZoneInfo
    {
        /// <summary>
        /// Allowed Dimming values, matched by exact case-sensitive string equality in both the
        /// Dimming setter and OnDeserialized; index 0 is the fallback whenever a value is missing
        /// or not in the list.
        /// </summary>
        static public string[] DimmingTypes = new string[] { "Non-Dimming", "Plug Load", "0-10V", "ELV", "MLV", "2-Wire", "3-Wire", "Incandescent", "DALI" };

        static public int CurrentMetaVersion = 1;
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Line")]
        public string Line { get; set; } = "";

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Feed")]
        public string Feed { get; set; } = "";

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Type")]
        public string Dimming
        {
            get { return _Dimming; }
            set
            {
                if ((DimmingTypes != null) && (value != null))
                {
                    if (DimmingTypes.Contains(value))
                    {
                        _Dimming = value;
                    }
                }
            }
        }

        /// <summary>
        /// Serialized directly as protobuf field 3, so loaded data skips the setter check and is
        /// normalized later in OnDeserialized.
        /// </summary>
        private string _Dimming = "Non-Dimming";

        public bool Emergency { get; set; }

        /// <summary>
        /// Accepts only 1, 2 or 3; setting 0 or 4 is ignored and the current pole count stays.
        /// </summary>
        public int Poles
        {
            get { return _Poles; }
            set
            {
                if (value > 0 && value <= 3)
                {
                    _Poles = value;
                }
            }
        }

        /// <summary>
        /// Serialized directly as protobuf field 5; OnDeserialized clamps it back into 1..3 after
        /// loading.
        /// </summary>
        private int _Poles = 1;

        /// <summary>
        /// Copies the backing fields rather than going through the setters, so the copy keeps
        /// exactly the current values. All members are strings, bools or ints, so changing the copy
        /// never affects the source.
        /// </summary>
        public RelayZoneInfo DeepCopy()
        {
            RelayZoneInfo info = new RelayZoneInfo();
            info.Line = Line;
            info.Feed = Feed;
            info._Dimming = _Dimming;
            info.Emergency = Emergency;
            info._Poles = _Poles;
            return info;
        }

        /// <summary>
        /// Null-safe comparison of every setting. Two nulls match, a single null never matches, and
        /// strings are compared ordinally with ==.
        /// </summary>
        static public bool Matches(RelayZoneInfo a, RelayZoneInfo b)
        {
            if ((a == null) && (b == null)) return true;
            return ((a != null) &&
                    (b != null) &&
                    (a.Line == b.Line) &&
                    (a.Feed == b.Feed) &&
                    (a.Dimming == b.Dimming) &&
                    (a.Emergency == b.Emergency) &&
                    (a.Poles == b.Poles));
        }

        /// <summary>
        /// Human-readable dump of all five settings, used for display or logging.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Line: {0}, Feed: {1}, Dimming: {2}, Emergency: {3}, Poles: {4}",
                new object[] { Line, Feed, Dimming, Emergency, Poles });
        }

        //Protobuf information
        static public RuntimeTypeModel DefineMetaInfo(RuntimeTypeModel model, int ScheduleVersion)
        {
            // A null model falls back to RuntimeTypeModel.Default, and the version 1 layout is
            // then registered on it and returned so that calls can be chained.
            if (model == null) model = RuntimeTypeModel.Default;

            model = MetaInfoVersion1(model);
            return model;
        }

        static public RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // The IsDefined check makes repeated registration a no-op, so the type is added to a
            // given model only once.
            if (!model.IsDefined(typeof(RelayZoneInfo)))
            {
                // Passing false turns off the default member inference, so only the members added
                // below are written to and read from the stream.
                MetaType mt1 = model.Add(typeof(RelayZoneInfo), false);
                // The fourth callback slot is the after-deserialize hook, which names the private
                // OnDeserialized method so that loaded values get normalized.
                mt1.SetCallbacks(null, null, null, "OnDeserialized");
                // These numbers are the wire tags of the stored data; renumbering or reusing them
                // would change how already saved data is read.
                mt1.Add(1, "Line");
                mt1.Add(2, "Feed");
                mt1.Add(3, "_Dimming");
                mt1.Add(4, "Emergency");
                mt1.Add(5, "_Poles");
            }
            return model;
        }

        /// <summary>
        /// Runs after protobuf loading to bring the stored values back within the setter rules. For
        /// example, "Dali" becomes "DALI", an unknown "0-10v" becomes "Non-Dimming", a null value
        /// becomes "Non-Dimming", a Poles value of 0 becomes 1, and 7 becomes 3.
        /// </summary>
        void OnDeserialized()
        {
            if (Dimming == null) { _Dimming = DimmingTypes[0]; }
            else if (Dimming == "Dali") { _Dimming = "DALI"; }//Fix issue with incorrect spelling
            else if (!DimmingTypes.Contains(Dimming)) { _Dimming = DimmingTypes[0]; }

            if (_Poles < 1) _Poles = 1;
            if (_Poles > 3) _Poles = 3;
        }
    }

    /// <summary>
    /// Instance info for a DC hub symbol. Its three circuit and voltage values live as named
    /// attributes on the insert entity, so they are saved with the drawing rather than in this
    /// object.
    /// </summary>
    public class DCHUBInstanceInfo : SymbolGroupInstanceInfo
    {
        public DCHUBInstanceInfo(int drawingID, ProductInsert ent, int uid, SymbolGroup grp) :
            base(drawingID, ent, uid, grp)
        {
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Normal Supply Circuit")]
        [System.ComponentModel.Category("DCHUB")]
        public string NormalSupplyCircuit
        {
            get
            {
                // A missing attribute reads as an empty string, so an insert that has never been
                // set shows blank fields.
                if (Ent.Attributes.ContainsKey("NormalSupplyCircuit"))
                    return Ent.Attributes["NormalSupplyCircuit"].Value;
                else
                    return "";
            }
            set
            {
                // The first write creates the attribute; later writes only change its value, so
                // each key exists at most once on the insert.
                if (Ent.Attributes.ContainsKey("NormalSupplyCircuit"))
                    Ent.Attributes["NormalSupplyCircuit"].Value = value;
                else
                {
                    // New attributes get height 1 at the origin and are hidden, so they store data
                    // without drawing text on the symbol.
                    BlockAttribute battr = new BlockAttribute("NormalSupplyCircuit", value,
                                                              1f, new Vector3(0, 0, 0));
                    battr.Visible = false;
                    Ent.Attributes.Add("NormalSupplyCircuit", battr);
                }
            }
        }

        /// <summary>
        /// Same pattern as NormalSupplyCircuit: stored as a hidden attribute on the insert and
        /// created on first write.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("EM Supply Circuit")]
        [System.ComponentModel.Category("DCHUB")]
        public string EMSupplyCircuit
        {
            get
            {
                if (Ent.Attributes.ContainsKey("EMSupplyCircuit"))
                    return Ent.Attributes["EMSupplyCircuit"].Value;
                else
                    return "";
            }
            set
            {
                if (Ent.Attributes.ContainsKey("EMSupplyCircuit"))
                    Ent.Attributes["EMSupplyCircuit"].Value = value;
                else
                {
                    BlockAttribute battr = new BlockAttribute("EMSupplyCircuit", value,
                                                              1f, new Vector3(0, 0, 0));
                    battr.Visible = false;
                    Ent.Attributes.Add("EMSupplyCircuit", battr);
                }
            }
        }

        /// <summary>
        /// Same pattern again, using the "OutputVoltage" attribute key; reads return an empty
        /// string until the first write.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Output Voltage")]
        [System.ComponentModel.Category("DCHUB")]
        public string OutputVoltage
        {
            get
            {
                if (Ent.Attributes.ContainsKey("OutputVoltage"))
                    return Ent.Attributes["OutputVoltage"].Value;
                else
                    return "";
            }
            set
            {
                if (Ent.Attributes.ContainsKey("OutputVoltage"))
                    Ent.Attributes["OutputVoltage"].Value = value;
                else
                {
                    BlockAttribute battr = new BlockAttribute("OutputVoltage", value,
                                                              1f, new Vector3(0, 0, 0));
                    battr.Visible = false;
                    Ent.Attributes.Add("OutputVoltage", battr);
                }
            }
        }

        /// <summary>
        /// A read-only navigation link that builds a new DrawingEntity from designerID and the
        /// insert each time it is read.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("DCHUB")]
        [System.ComponentModel.DisplayName("Hub Schedule")]
        [System.ComponentModel.ReadOnly(true)]
        public DrawingEntity HubSchedule => new DrawingEntity(designerID, Ent);
    }

    /// <summary>
    /// Instance info for an insert that belongs to a symbol group; it keeps the group together with
    /// the group's draw data for this particular insert.
    /// </summary>
    public class SymbolGroupInstanceInfo : InstanceInfo
    {
        public SymbolGroupInstanceInfo(int drawingID, ProductInsert ent, int uid, SymbolGroup grp)
            : base(drawingID, ent, uid)
        {
            Group = grp;
            // grp is dereferenced here, so a group must always be supplied. The draw data is
            // looked up by this drawing's ID and the insert's entity ID.
            GroupInstance = grp.GetDrawDataForInsert(drawingID, ent.ID);
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product")]
        [System.ComponentModel.DisplayName("Symbol Group")]
        public SymbolGroup Group { get; set; }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product")]
        [System.ComponentModel.DisplayName("Group Instance")]
        public BaseDesignerData GroupInstance { get; set; }
    }

    /// <summary>
    /// Property-grid wrapper for one of the two text labels of a jump connection. isStart chooses
    /// the start or the end label, and most properties simply forward to that Text.
    /// </summary>
    public class JumpConnectTextInstanceInfo : BaseInstanceInfo
    {
        internal Text aText;
        internal bool isStart;
        internal ConnectionNodeJump jump;

        public JumpConnectTextInstanceInfo(ConnectionNodeJump jumpNode, Text txt, bool start)
            : base(txt)
        {
            aText = txt;
            jump = jumpNode;
            isStart = start;

        }

        /// <summary>
        /// These texts carry no product: GetProduct reports -1 and SetProduct echoes the id without
        /// storing it, while ProductID, which uses both, is hidden from the grid.
        /// </summary>
        public override int GetProduct()
        {
            return -1;
        }

        public override int SetProduct(int id)
        {
            return id;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Room")]
        [System.ComponentModel.DisplayName("Product")]
        [System.ComponentModel.Editor("combo", "products")]
        public override int ProductID
        {
            get { return GetProduct(); }
            set { SetProduct(value); }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Text")]
        [System.ComponentModel.ReadOnly(false)]
        [System.ComponentModel.DisplayName("Override")]
        public string Override
        {
            get
            {
                // Reads the user-entered text for whichever end this label belongs to.
                if (isStart)
                {
                    return jump.UserStartContent;
                }
                else
                {
                    return jump.UserEndContent;
                }
            }

            set
            {
                if (isStart)
                {
                    // The chained assignment stores the same value on the jump node and on the
                    // displayed text, keeping the two in step.
                    aText.Content = jump.UserStartContent = value;
                }
                else
                {
                    aText.Content = jump.UserEndContent = value;
                }

                // Clearing the override calls SyncBridgeTags for the jump's drawing, which gives
                // that drawing's jump text its content again.
                if (string.IsNullOrEmpty(aText.Content))
                {
                    //Update text
                    IXRARIX.Project.Project.Instance.Connections.SyncBridgeTags(jump.DrawingID);
                }
            }
        }

        /// <summary>
        /// Shown read-only in the grid. Its setter writes only to the Text and leaves the jump's
        /// user override unchanged.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Text")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DisplayName("Text")]
        public string Content
        {
            get { return aText.Content; }
            set { aText.Content = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Text")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DisplayName("Font")]
        public Font Font
        {
            get { return aText.Font; }
            set { aText.Font = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Text")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DisplayName("Width")]
        public double Width
        {
            get { return aText.Width; }
            set { aText.Width = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Text")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DisplayName("Horizontal Align")]
        public Text.HAlign HorizontalAlignment
        {
            get { return aText.HorizontalAlignment; }
            set { aText.HorizontalAlignment = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Text")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DisplayName("Vertical Align")]
        public Text.VAlign VerticalAlignment
        {
            get { return aText.VerticalAlignment; }
            set { aText.VerticalAlignment = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public Text.TextRotation Rotation
        {
            get { return aText.Rotation; }
            set { aText.Rotation = value; }
        }


        [System.ComponentModel.Browsable(false)]
        public LineStyle Style
        {
            get { return aText.Style; }
            set { aText.Style = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public double Length
        {
            get { return aText.Length; }
            set { aText.Length = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public FillStyle Fill
        {
            get { return aText.Fill; }
            set { aText.Fill = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Screen Locked")]
        public bool IsScreenLocked
        {
            get { return aText.IsScreenLocked; }
            set { aText.IsScreenLocked = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Wipeout")]
        [System.ComponentModel.Category("Text")]
        public bool HasWipeout
        {
            get { return aText.HasWipeout; }
            set { aText.HasWipeout = value; }
        }



        /// <summary>
        /// Raw connection id shown under the DEBUG category; PortNumber uses it to find the
        /// connection node.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Category("DEBUG")]
        public int ConnectionID
        {
            get { return aText.ConnectionID; }
            set { aText.ConnectionID = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Connection")]
        [System.ComponentModel.DisplayName("Port Number")]
        [System.ComponentModel.Description("Sepecify the port number for this connection")]
        public int PortNumber
        {
            get
            {
                // A negative ConnectionID or an id with no matching node reads as -1.
                if (ConnectionID >= 0)
                {
                    ConnectionNode node = IXRARIX.Project.Project.Instance.Connections.FindNode(ConnectionID);
                    if (node != null)
                    {
                        return node.ChildNumber;
                    }
                }

                return -1;
            }
            set
            {
                // Only positive port numbers are applied, and only when the node is found; 0 or
                // negative values are ignored.
                if (value > 0 && ConnectionID >= 0)
                {
                    ConnectionNode node = IXRARIX.Project.Project.Instance.Connections.FindNode(ConnectionID);
                    if (node != null)
                    {
                        node.ChildNumber = value;
                    }
                }

            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Position")]
        public double Orientation
        {
            get { return aText.Orientation; }
            set { aText.Orientation = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Position")]
        [System.ComponentModel.DisplayName("Location")]
        [System.ComponentModel.Editor("2d", "")]
        public Vector3 Basepoint
        {
            get { return aText.Basepoint; }
            set { aText.Basepoint = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.DisplayName("Color")]
        public Color Color
        {
            get { return aText.Color; }
            set { aText.Color = value; }
        }
        /// <summary>
        /// Points at the label on the opposite end: a start label links to the jump's end text, and
        /// an end label links to its start text.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Navigation")]
        [System.ComponentModel.DisplayName("Connection")]
        [System.ComponentModel.Description("Navigate to the device at the other end of this connection")]
        [System.ComponentModel.ReadOnly(true)]
        public DrawingEntity CrossConnection
        {
            get
            {
                if (isStart)
                {
                    return jump.EndTextID;
                }
                else
                {
                    return jump.StartTextID;
                }
            }
        }

    }

    /// <summary>
    /// Property-grid wrapper for a keynote leader. It shows the linked keynote's text fields and
    /// lets the user edit the leader's text height and color.
    /// </summary>
    public class KeynoteInfo : BaseInstanceInfo
    {
        private ComboLeader leader;
        private KeyNote aNote;

        public KeynoteInfo(Entity ent) : base(ent)
        {

            ComboLeader cl = ent as ComboLeader;

            // Only a ComboLeader gets a leader and a note; for any other entity both stay null,
            // and the keynote fields then read as empty strings.
            if (cl != null)
            {
                leader = cl;
                // The note is fetched once here. Later edits in the KeyNoteManager show up only if
                // GetNote returns a shared instance and not a copy.
                aNote = IXRARIX.Project.Project.Instance.KeyNoteManager.GetNote(leader.NoteID);
            }
        }

        /// <summary>
        /// Keynotes carry no product: GetProduct reports -1 and SetProduct echoes the id, and
        /// ProductID is hidden from the grid.
        /// </summary>
        public override int GetProduct()
        {
            return -1;
        }

        public override int SetProduct(int id)
        {
            return id;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Product")]
        [System.ComponentModel.Editor("combo", "products")]
        public override int ProductID
        {
            get { return GetProduct(); }
            set { SetProduct(value); }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Keynote")]
        [System.ComponentModel.DisplayName("Label")]
        public string Label
        {
            get
            {
                // Label, Category and Content read as an empty string when no note was found for
                // the leader's NoteID.
                if (aNote != null)
                {
                    return aNote.Label;
                }
                else
                {
                    return "";
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Keynote")]
        [System.ComponentModel.DisplayName("Category")]
        public string Category
        {
            get
            {
                if (aNote != null)
                {
                    return aNote.Category;
                }
                else
                {
                    return "";
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Keynote")]
        [System.ComponentModel.DisplayName("Content")]
        public string Content
        {
            get
            {
                if (aNote != null)
                {
                    return aNote.Content;
                }
                else
                {
                    return "";
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.DisplayName("Text Height")]
        public double TextHeight
        {
            // Reads leader directly, so this property needs the wrapped entity to be a
            // ComboLeader.
            get
            {
                return leader.TextHeight;
            }

            set
            {
                // Only heights strictly between 0.000001 and 100000 are applied; zero, negative or
                // very large values are ignored.
                if (value > 0.000001 && value < 100000.0)
                {
                    leader.TextHeight = value;
                }
            }

        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.DisplayName("Color")]
        public Color OutlineColor
        {
            get
            {
                // Color is read from and written to the wrapped entity itself, not to the keynote
                // record.
                return Ent.Color;
            }
            set
            {
                Ent.Color = value;
            }
        }
    }

    /// <summary>
    /// Property-grid wrapper for a product group boundary and its label text. Catalog and override
    /// edits go through the project's ProdGroupManager, and style edits are copied onto the group
    /// product's 2D symbol.
    /// </summary>
    public class ProdGroupInstanceInfo : BaseInstanceInfo
    {
        /// <summary>
        /// The drawing id passed to the constructor; the public fields hold the boundary record and
        /// the label text that is kept in sync with it.
        /// </summary>
        public int designerID;
        public GroupBoundary aBound;
        public Text aTxt;
        public ProdGroupInstanceInfo(int drawingID, GroupBoundary Bound, Entity BoundEnt, Text txt) : base(BoundEnt)
        {
            this.designerID = drawingID;
            this.aBound=Bound;
            this.aTxt=txt;
        }

        /// <summary>
        /// Group boundaries carry no product: GetProduct reports -1 and SetProduct echoes the id,
        /// and ProductID is hidden from the grid.
        /// </summary>
        public override int GetProduct()
        {
            return -1;
        }

        public override int SetProduct(int id)
        {
            return id;
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Catalog Group")]
        [System.ComponentModel.DisplayName("Product")]
        [System.ComponentModel.Editor("combo", "products")]
        public override int ProductID
        {
            get { return GetProduct(); }
            set { SetProduct(value); }
        }

        [System.ComponentModel.Category("Catalog Group")]
        [System.ComponentModel.DisplayName("Catalog")]
        public string Catalog
        {
            get
            {
                // Reads as an empty string when no boundary record is attached.
                if (aBound != null)
                {
                    return aBound.Catalog;
                }

                return "";
            }

            set
            {
                // Blank or whitespace input is ignored. Otherwise the manager is told about the
                // new catalog and its lookups are marked stale for the style setters, and then the
                // boundary record is updated. Setting a catalog requires aBound and aTxt to be
                // non-null.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    IXRARIX.Project.Project.Instance.ProdGroupManager.UpdatedCatalog(aBound.GroupID, value);
                    IXRARIX.Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
                    aBound.Catalog = value;

                    var update = IXRARIX.Project.Project.Instance.ProdGroupManager.GetGroup(aBound.GroupID);
                    // The label shows the catalog only when the group has no override text. For
                    // example, with override "LTG-A" the label stays "LTG-A" after the catalog
                    // changes.
                    if (update == null || string.IsNullOrWhiteSpace(update.OverrideText))
                    {
                        aTxt.Content = value;
                    }
                }
            }
        }

        [System.ComponentModel.Category("Catalog Group")]
        [System.ComponentModel.DisplayName("Override Text")]
        public string OverrideText
        {
            get
            {
                // Reads as an empty string when there is no boundary, no group, or a null
                // override.
                if (aBound != null)
                {
                    ProductGroup group = IXRARIX.Project.Project.Instance.ProdGroupManager.GetGroup(aBound.GroupID);
                    if (group != null)
                    {
                        return group.OverrideText ?? "";
                    }
                }

                return "";
            }

            set
            {
                // Blank input is ignored, so this property can change the override but cannot
                // clear it. The lookups are refreshed every time before the group is fetched, and
                // both the group and the label text receive the new value.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    IXRARIX.Project.Project.Instance.ProdGroupManager.RefreshLookups();
                    ProductGroup update = IXRARIX.Project.Project.Instance.ProdGroupManager.GetGroup(aBound.GroupID);

                    if (update != null)
                    {
                        update.OverrideText = value;
                        aTxt.Content = value;
                    }

                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.Editor("combo", "layers")]
        public int Layer
        {
            // The boundary and the label share one layer; with no boundary entity the getter
            // reports layer 0.
            get { return (Ent == null ? 0 : Ent.Layer); }
            set {
                if(Ent != null)
                {
                    Ent.Layer = value;
                }
                if (aTxt != null)
                {
                    aTxt.Layer = value;
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.DisplayName("Color")]
        public Color OutlineColor
        {
            get
            {
                // Magenta is reported only when there is no boundary entity.
                return (Ent == null ? System.Drawing.Color.Magenta : Ent.Color);
            }         

            set
            {
                if(Ent != null)
                {
                    Ent.Color = value;
                }

                if (aTxt != null)
                {
                    aTxt.Color = value;
                }

                // Copies the color onto every entity of the group product's 2D symbol, so inserts
                // of that product match the boundary.
                if (aBound != null)
                {
                    //Update symbol color to match
                    if (IXRARIX.Project.Project.Instance.ProdGroupManager != null &&
                        IXRARIX.Project.Project.Instance.ProductSchedule != null)
                    {
                        // Lookups are rebuilt only when flagged, for example after the Catalog
                        // setter marked them stale, so GetGroup sees the current catalog mapping.
                        if (IXRARIX.Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh)
                        {
                            IXRARIX.Project.Project.Instance.ProdGroupManager.RefreshLookups();
                        }

                        ProductGroup group = IXRARIX.Project.Project.Instance.ProdGroupManager.GetGroup(aBound.GroupID);
                        if (group != null)
                        {
                            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(group.GroupProdID);
                            if (product != null && product.Model2D != null && product.Model2D.Symbol != null)
                            {
                                foreach (Entity ent in product.Model2D.Symbol)
                                {
                                    ent.Color = value;
                                }

                                // Clearing the thumbnail and raising ForceSymbolUpdate make the
                                // changed symbol redraw instead of reusing the cached image.
                                IXRARIX.Project.Project.Instance.ProductSchedule.ClearThumbnail(product.ID);
                                IXRARIX.Project.Project.Instance.ProductSchedule.ForceSymbolUpdate = true;
                            }
                        }
                    }
                }
            }
        }

        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.DisplayName("Fill Style")]
        public FillStyle Fill
        {
            // Only Polyline and Rectangle boundaries have a fill; any other entity reads as a new
            // FillStyle(false).
            get
            {
                Polyline pline = Ent as Polyline;
                if(pline != null)
                {
                    return pline.Fill;
                }

                Rectangle rect = Ent as Rectangle;
                if(rect != null)
                {
                    return rect.Fill;
                }

                return new FillStyle(false);
            }

            // The boundary is updated only if it is a Polyline or a Rectangle, but the fill is
            // still copied onto the product symbol in any case.
            set
            {
                Polyline pline = Ent as Polyline;
                if (pline != null)
                {
                    pline.Fill = value;
                }
                else
                {
                    Rectangle rect = Ent as Rectangle;
                    if (rect != null)
                    {
                        rect.Fill = value;
                    }
                }

                if (aBound != null)
                {
                    //Update symbol fill to match
                    if (IXRARIX.Project.Project.Instance.ProdGroupManager != null &&
                        IXRARIX.Project.Project.Instance.ProductSchedule != null)
                    {
                        if (IXRARIX.Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh)
                        {
                            IXRARIX.Project.Project.Instance.ProdGroupManager.RefreshLookups();
                        }

                        ProductGroup group = IXRARIX.Project.Project.Instance.ProdGroupManager.GetGroup(aBound.GroupID);
                        if (group != null)
                        {
                            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(group.GroupProdID);
                            if (product != null && product.Model2D != null && product.Model2D.Symbol != null)
                            {
                                // Symbol entities that are neither a Polyline nor a Rectangle are
                                // skipped, so text and other entities in the symbol keep their own
                                // fill.
                                foreach (Entity ent in product.Model2D.Symbol)
                                {
                                    Polyline polyline = ent as Polyline;
                                    if (polyline != null)
                                    {
                                        polyline.Fill = value;
                                    }
                                    else
                                    {
                                        Rectangle rect = ent as Rectangle;
                                        if (rect != null)
                                        {
                                            rect.Fill = value;
                                        }
                                    }
                                }

                                // Drops the cached thumbnail and forces a symbol redraw, the same
                                // as after a color change.
                                IXRARIX.Project.Project.Instance.ProductSchedule.ClearThumbnail(product.ID);
                                IXRARIX.Project.Project.Instance.ProductSchedule.ForceSymbolUpdate = true;
                            }
                        }
                    }
                }
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Display")]
        [System.ComponentModel.DisplayName("Line Style")]
        public LineStyle LineStyle
        {
            // Mirrors Fill: the style of a Polyline or Rectangle boundary, otherwise a new dashed
            // LineStyle(2, DASHED).
            get
            {
                Polyline pline = Ent as Polyline;
                if(pline != null)
                {
                    return pline.Style;
                }

                Rectangle rect = Ent as Rectangle;
                if(rect != null)
                {
                    return rect.Style;
                }

                return new LineStyle(2, LineStyle.openGLStyles.DASHED);
            }

            // Applies the style to the boundary if it is a Polyline or a Rectangle, then copies it
            // to the matching entities of the product symbol.
            set
            {
                Polyline pline = Ent as Polyline;
                if(pline != null)
                {
                    pline.Style = value;
                }
                else
                {
                    Rectangle rect = Ent as Rectangle;
                    if(rect != null)
                    {
                        rect.Style = value;
                    }
                }

                if (aBound != null)
                {
                    //Update symbol line style to match
                    if (IXRARIX.Project.Project.Instance.ProdGroupManager != null &&
                        IXRARIX.Project.Project.Instance.ProductSchedule != null)
                    {
                        // Lookups are rebuilt only when flagged stale, so the group found below
                        // matches the current catalog.
                        if (IXRARIX.Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh)
                        {
                            IXRARIX.Project.Project.Instance.ProdGroupManager.RefreshLookups();
                        }

                        ProductGroup group = IXRARIX.Project.Project.Instance.ProdGroupManager.GetGroup(aBound.GroupID);
                        if (group != null)
                        {
                            Product product = IXRARIX.Project.Project.Instance.ProductSchedule.GetProduct(group.GroupProdID);
                            if (product != null && product.Model2D != null && product.Model2D.Symbol != null)
                            {
                                // Only Polyline and Rectangle entities in the symbol take the new
                                // line style; all other entities are left unchanged.
                                foreach (Entity ent in product.Model2D.Symbol)
                                {
                                    Polyline polyline = ent as Polyline;
                                    if (polyline != null)
                                    {
                                        polyline.Style = value;
                                    }
                                    else
                                    {
                                        Rectangle rect = ent as Rectangle;
                                        if (rect != null)
                                        {
                                            rect.Style = value;
                                        }
                                    }
                                }

                                // Invalidates the product's thumbnail and forces a symbol update
                                // so the new line style shows up in previews.
                                IXRARIX.Project.Project.Instance.ProductSchedule.ClearThumbnail(product.ID);
                                IXRARIX.Project.Project.Instance.ProductSchedule.ForceSymbolUpdate = true;
                            }
                        }
                    }
                }
            }
        }
    }
}
