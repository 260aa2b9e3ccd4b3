/*
 * Shows nLight Air connectivity. Rooms are filled with the translucent color of the radio they are
 * assigned to in the project's AirConnectionTree, or with translucent FillColor when unassigned.
 * nLight Air products take their radio's color, or AirProducts when none is stored. A symbol-group
 * insert takes the color of its first inner air device that has a radio color, and other entities
 * are dimmed. InitializeView subscribes to AirTreeUpdated, turns on radio range patterns and
 * rebuilds the shared radio color table; Off unsubscribes. GetLegend builds numbered labels and
 * records each label's radio in legendLookup, which GetSelectedRadio reads to map a legend entry
 * back to its radio.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// Class designed to show the user which wireless devices
    /// are connected to which AP. It highlights and labels
    /// AP's with different colors based on what APs the user
    /// has selected.
    /// </summary>
    public class WirelessModifier : BaseViewModifier
    {
        /// <summary>
        /// Used only to redraw the hosting designer after the connection tree changes.
        /// </summary>
        private ViewManager viewManager;
        /// <summary>
        /// The same sensor pattern manager as designer.EntMgr.SensorPatternMgr, held to toggle
        /// radio range visibility.
        /// </summary>
        private SensorPatternManager2 patterns;

        /// <summary>
        /// Color for nLight Air devices that have no entry in the radio color table.
        /// </summary>
        public Color AirProducts { get; set; } = System.Drawing.Color.ForestGreen;
        /// <summary>
        /// GetLegend adds or overwrites entries here and never removes any, so labels from earlier
        /// calls still resolve in GetSelectedRadio.
        /// </summary>
        Dictionary<string, DrawingEntity> legendLookup = new Dictionary<string, DrawingEntity>();

        /// <summary>
        /// Constructs a WirelessModifier
        /// </summary>
        /// <param name="designer"> The designer this filter is being applied to.</param>
        /// <param name="viewMgr"> The responsible view manager.</param>
        public WirelessModifier(BaseDesignerData designer, ViewManager viewMgr) : base(designer)
        {
            this.Active = false;
            patterns = designer.EntMgr.SensorPatternMgr;
            this.Name = "nLight Air Network";
            // Rooms with no valid radio are filled with this color at the fill opacity.
            FillColor = Color.Black;
            view = Scenes.nLightAir;
            viewManager = viewMgr;
        }

        /// <summary>
        /// Fill percentage from 0 to 100; the default 25 gives alpha (int)(0.25 * 255) = 63.
        /// </summary>
        private int fill = 25;
        public override int Fill
        {
            get
            {
                return fill;
            }
            set
            {
                // Values outside 0..100 are ignored and the previous percentage stays.
                if (value < 101 && value > -1)
                {
                    fill = value;
                }
            }
        }

        public Color FillColor { get; set; }

        /// <summary>
        /// Sets up the modifier's variables to use within the DesignerViewOperator.
        /// </summary>
        public override void InitializeView()
        {
            base.InitializeView();
            // Removing the handler before adding it keeps repeated InitializeView calls from
            // attaching it twice; removing a handler that is not attached does nothing.
            Project.Project.Instance.Connections.AirConnectionTree.AirTreeUpdated -= Connections_TreeUpdated;
            Project.Project.Instance.Connections.AirConnectionTree.AirTreeUpdated += Connections_TreeUpdated;
            patterns.RadioRangeVisible = true;
            // Patterns are rebuilt after the range flag is set so the radio ranges appear.
            this.designer.EntMgr.SensorPatternMgr.UpdatePatterns(designer.EntMgr.Products, false);
            // The radio color table is filled before drawing so the TryGet lookups in ModifyEntity
            // can find colors.
            GetColors();
        }

        public override void Off(bool maintainFlags = false)
        {
            Project.Project.Instance.Connections.AirConnectionTree.AirTreeUpdated -= Connections_TreeUpdated;
            // With maintainFlags set, radio ranges stay visible; the base class is always switched
            // off with false.
            if (!maintainFlags)
            {
                patterns.RadioRangeVisible = false;
            }
            base.Off(false);
        }

        /// <summary>
        /// Overriden function that changes the color and range fill of
        /// the inputted drawing entity.
        /// </summary>
        /// <param name="ent"> The entity being modified.</param>
        public override void ModifyEntity(ref Entity ent)
        {
            Room room = ent as Room;
            if (room != null)
            {
                // At fill 0 rooms are left untouched rather than given a fully transparent fill.
                if (fill > 0)
                {
                    // The radio is identified by drawing ID and entity ID and may sit on another
                    // drawing.
                    DrawingEntity? connectedAccessPoint = Project.Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, designer.ID);
                    // A radio reference whose entity no longer resolves in the project is treated
                    // as no radio.
                    if (connectedAccessPoint != null && Project.Project.Instance.GetEntity(connectedAccessPoint.Value) == null)
                    //Check to see if the connectedAccess point is valid first
                    {
                        connectedAccessPoint = null;
                    }
                    if (connectedAccessPoint == null)
                    {
                        room.Color = OpacityColor(FillColor);
                        room.Fill = new FillStyle(true, OpacityColor(FillColor));
                    }
                    else
                    {
                        Color airBaseColor;
                        // A valid radio with no stored color leaves the room unchanged.
                        if (Project.Project.Instance.Connections.AirConnectionTree.RadioColors.TryGet(connectedAccessPoint.Value, out airBaseColor))
                        {
                            room.Color = OpacityColor(airBaseColor);
                            room.Fill = new FillStyle(true, OpacityColor(airBaseColor));
                        }
                    }
                }
            }
            else if (ent is ProductInsert)
            {
                ProductInsert insert = ent as ProductInsert;
                if (insert != null)
                {
                    // Products start dimmed and keep that color unless one of the air cases below
                    // assigns another.
                    ent.Color = Demphesized;
                    Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);

                    if (prod != null)
                    {
                        if (prod.IsSymbolGroup)
                        {
                            bool airDevice = false;
                            SymbolGroup group = Project.Project.Instance.SymGroupManager.GetGroup(prod.ID);

                            if (group != null)
                            {
                                // The symbol group's own drawing data for this insert; its
                                // products are searched for air devices.
                                BaseDesignerData drawData = group.GetDrawDataForInsert(this.designer.ID, ent.ID);

                                if (drawData != null)
                                {
                                    foreach (ProductInsert grouped in drawData.EntMgr.GetAllProducts())
                                    {
                                        Product grprod = Project.Project.Instance.ProductSchedule.GetProduct(grouped.ProductID);
                                        if (grprod != null)
                                        {
                                            ConnectivityProperties cProps = grprod.GetProperty<ConnectivityProperties>();

                                            if (cProps != null && cProps.IsnLightAir)
                                            {
                                                airDevice = true;
                                                Color accessColor;
                                                // Inner devices are keyed by the group's drawing ID
                                                // and the inner insert ID, not by this designer.
                                                if (Project.Project.Instance.Connections.AirConnectionTree.RadioColors.TryGet(new DrawingEntity(drawData.ID, grouped.ID), out accessColor))
                                                {
                                                    ent.Color = accessColor;
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    // The group holds air devices but none has a radio color.
                                    if (airDevice)
                                    {
                                        ent.Color = this.AirProducts;
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            ConnectivityProperties cProps = prod.GetProperty<ConnectivityProperties>();
                            if (cProps != null && cProps.IsnLightAir)
                            {
                                Color accessColor;
                                if (Project.Project.Instance.Connections.AirConnectionTree.RadioColors.TryGet(new DrawingEntity(designer.ID, insert.ID), out accessColor))
                                {
                                    ent.Color = accessColor;
                                    return;
                                }
                                // An air product missing from the color table still stands out in
                                // AirProducts instead of staying dimmed.
                                ent.Color = AirProducts;
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                ent.Color = Demphesized;
            }
        }

        private void Connections_TreeUpdated()
        {
            // When this modifier's designer is not the active one, the handler returns without
            // recoloring or redrawing.
            if (Project.Project.Instance.ActiveDesigner != null && this.designer != null && this.designer.ID != Project.Project.Instance.ActiveDesigner.DesignerID)
            {
                Project.Project.Instance.Connections.TreeUpdated -= Connections_TreeUpdated;
                return;
            }
            this.GetColors();
            // Only products and rooms are redrawn, since they are the entities this view recolors.
            List<Entity> updatedList = new List<Entity>();
            updatedList.AddRange(designer.EntMgr.Products);
            updatedList.AddRange(designer.EntMgr.GetAllRooms());
            // Without a view manager the colors are still rebuilt, but nothing is redrawn.
            if (viewManager != null && viewManager.Designer != null)
            {
                viewManager.Designer.RefreshDesigner(null, updatedList.ToArray(), null);
            }
        }

        private void GetColors()
        {
            // Rebuilds the radio color table on the project-wide AirConnectionTree, which
            // ModifyEntity, GetLegend and Useful all read.
            Project.Project.Instance.Connections.AirConnectionTree.PopulateRadioColors();
        }

        private Color OpacityColor(Color fill)
        {
            // The alpha comes from the fill field, which the parameter of the same name hides;
            // only the RGB of the given color is kept.
            return Color.FromArgb((int)((1.0 * this.fill / 100) * 255), fill.R, fill.G, fill.B);
        }

        public override Dictionary<string, Color> GetLegend()
        {
            this.GetColors();
            Dictionary<string, Color> dict = new Dictionary<string, Color>();
            // i advances for every radio that is a product insert, including radios not shown on
            // this designer, so legend numbers can skip, for example 1 then 3.
            int i = 1;
            foreach (KeyValuePair<DrawingEntity, Color> pair in Project.Project.Instance.Connections.AirConnectionTree.RadioColors.GetAllColors())
            {
                // Radios whose entity cannot be resolved are skipped without using a number.
                Entity ent = Project.Project.Instance.GetEntity(pair.Key);
                if (ent != null)
                {
                    ProductInsert insert = ent as ProductInsert;
                    if (insert != null)
                    {
                        // Example label: "2 [Lobby AP] - Level 1", built from the number, then the
                        // insert name or catalog number, then the drawing name.
                        string key = i.ToString();
                        if (!string.IsNullOrEmpty(insert.Name))
                        {
                            key += " [" + insert.Name + "]";
                        }
                        else
                        {
                            Product prod = Project.Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
                            // With no insert name the catalog number is used, when the
                            // product is in the schedule.
                            if (prod != null)
                            {
                                key += " " + prod.Catalog;
                            }
                        }
                        key += " - " + Project.Project.Instance.DesignerData[pair.Key.DrawingID].Name;
                        {
                            List<DrawingEntity> lists = Project.Project.Instance.Connections.AirConnectionTree.GetRoomsOnAccesPoint(pair.Key.EntityID, pair.Key.DrawingID);
                            // A radio is listed when it serves a room on this designer or is
                            // itself placed on this designer.
                            if ((lists.Count > 0 && lists.Any(x => x.DrawingID == designer.ID)) ||
                            pair.Key.DrawingID == designer.ID)
                            {
                                // legendLookup receives the same key so the legend entry can later
                                // be mapped back to this radio.
                                dict[key] = pair.Value;
                                legendLookup[key] = pair.Key;
                            }
                            else
                            {
                                //If this is a symbol group
                                SymbolGroup group = Project.Project.Instance.SymGroupManager.GetGroupFromInsertDrawingID(pair.Key.DrawingID);
                                // For a radio inside a symbol group's drawing, it is listed only
                                // when the group insert is placed on this designer.
                                if (group != null)
                                {
                                    DrawingEntity? grpInsert = group.GetInsertForDrawingID(pair.Key.DrawingID);
                                    if (grpInsert.HasValue)
                                    {
                                        if (grpInsert.Value.DrawingID == designer.ID)
                                        {
                                            dict[key] = pair.Value;
                                            legendLookup[key] = pair.Key;
                                        }
                                    }
                                }
                            }
                        }
                        i++;
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Returns the radio recorded for a legend label, or (-1, -1) when the label is unknown.
        /// </summary>
        public DrawingEntity GetSelectedRadio(string nodeName)
        {
            if (legendLookup != null && legendLookup.ContainsKey(nodeName))
            {
                return legendLookup[nodeName];
            }
            return new DrawingEntity(-1, -1);
        }

        public override bool Useful()
        {
            this.GetColors();
            // Any radio color anywhere in the project, or any nLight Air access point in the
            // product schedule, makes the view useful even when none is placed on this drawing.
            if(Project.Project.Instance.Connections.AirConnectionTree.RadioColors.GetAllColors().Count > 0)
            {
                return true;
            }
            List<Product> accessPoints = Project.Project.Instance.ProductSchedule.GetNLightAirAccessPoints();
            if (accessPoints != null && accessPoints.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
