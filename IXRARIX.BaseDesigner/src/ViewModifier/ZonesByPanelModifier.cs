/*
 * Colors lighting panels and zone outlines by panel. Each insert, on any layout designer, of a
 * product with a panel property gets a color from a ColorManager keyed by drawing ID and insert
 * ID. A zone outline or label takes the color of the first panel whose schedule relays match the
 * zone's relay info. GetColors rebuilds panel names and relay sets and must run before
 * ModifyEntity, which reads relaysPerPanel; InitializeView and GetLegend call it. Key (-1, -1) is
 * reserved in red, when the table is first created, for zones whose relays match no panel.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IXRARIX.BaseDesigner.ViewModifier
{
    using Project = IXRARIX.Project;
    public class ZonesByPanelModifier : BaseViewModifier
    {
        /// <summary>
        /// Relays taken from each panel's schedule; a panel without a schedule maps to an empty set
        /// and can match no zone.
        /// </summary>
        protected Dictionary<DrawingEntity, HashSet<RelayZoneInfo>> relaysPerPanel;
        /// <summary>
        /// Legend label for each panel, unique across the project.
        /// </summary>
        protected Dictionary<DrawingEntity, String> panelNames;
        /// <summary>
        /// Legend label back to panel, rebuilt on each GetLegend call and null until the first
        /// call.
        /// </summary>
        public Dictionary<String, DrawingEntity> panelsByLegendName;
        /// <summary>
        /// Color table used only when the project has no zone manager.
        /// </summary>
        private ColorManager<DrawingEntity> localColors;

        public ZonesByPanelModifier(BaseDesignerData designer) : base(designer)
        {
            this.Active = false;
            this.Name = "Zones By Panel";
            this.view = Scenes.ZonesByPanel;
            WritesUndo = true;
            ShowInUI = true;
        }

        /// <summary>
        /// The colour table lives on the project's zone manager, so it is shared across designers
        /// and survives rebuilding this view; without a zone manager it is kept on this modifier.
        /// </summary>
        protected ColorManager<DrawingEntity> ColorMgr
        {
            get
            {
                if (Project.Project.Instance.ZoneManager != null)
                {
                    return Project.Project.Instance.ZoneManager.ZoneByPanelColors;
                }
                return localColors;
            }
            // The setter writes to the same place the getter reads, so a table created in
            // GetColors is the one returned afterwards.
            set { if (Project.Project.Instance.ZoneManager != null) { Project.Project.Instance.ZoneManager.ZoneByPanelColors = value; } else { localColors = value; } }
        }

        public override void InitializeView()
        {
            base.InitializeView();
            GetColors();
        }

        public void GetColors()
        {
            // Get the products that may have panel assignments
            HashSet<Int32> panelProducts = new HashSet<Int32>();
            // Collects IDs of products with a panel property; inserts of these products are
            // treated as panels.
            foreach (IXRARIX.BaseDesigner.Information.Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                if (prod.HasPanelProperty())
                {
                    panelProducts.Add(prod.ID);
                }
            }

            // Names and relay sets are rebuilt on every call, while the color table persists, so a
            // panel keeps its color across rebuilds.
            relaysPerPanel = new Dictionary<DrawingEntity, HashSet<RelayZoneInfo>>();
            panelNames = new Dictionary<DrawingEntity, string>();
            // On first use the table is created and key (-1, -1) is reserved in red for unmatched
            // zones.
            if (ColorMgr == null)
            {
                ColorMgr = new ColorManager<DrawingEntity>();
                ColorMgr.AddColor(new DrawingEntity(-1, -1), Color.Red);
            }

            // All layout designers are scanned, so the legend lists panels from other drawings
            // too.
            foreach (BaseDesignerData data in Project.Project.Instance.GetLayoutDesignerData())
            {
                foreach (ProductInsert product in data.EntMgr.Products)
                {
                    if(panelProducts.Contains(product.ProductID))
                    {
                        DrawingEntity ent = new DrawingEntity(data.ID, product.ID);
                        // A panel gets a color the first time it is seen; an existing color is
                        // kept.
                        ColorMgr.GetOrAddColor(ent);
                        String name = String.Format("Design: {0}, Panel: {1}", data.Name, (String.IsNullOrWhiteSpace(product.Name))? "Unnamed": product.Name);
                        // A repeated label gets the insert ID appended, e.g. a second unnamed
                        // panel becomes "Design: Level 1, Panel: Unnamed (42)".
                        if (panelNames.ContainsValue(name))
                        {
                            name = String.Format("{0} ({1})", name, product.ID);
                        }
                        panelNames.Add(ent, name);

                        PanelSchedule schedule = Project.Project.Instance.ProductSchedule.PanelMgr.GetPanelSchedule(data.ID, product.ID);
                        if(schedule != null)
                        {
                            relaysPerPanel.Add(ent, schedule.GetRelayInfoFromSchedule());
                        }
                        else
                        {
                            relaysPerPanel.Add(ent, new HashSet<RelayZoneInfo>());
                        }
                    }
                }
            }
            ColorMgr.PopulateColors(this.panelNames.Keys);
        }

        public override void ModifyEntity(ref Entity ent)
        {
            if (ent is ProductInsert)
            {
                // The key uses this designer's ID, so only panels placed on this drawing can
                // match.
                DrawingEntity de = new DrawingEntity(this.designer.ID, ent.ID);
                Color c;
                // A panel with no color falls through to the dimmed color at the end.
                if (ColorMgr.ContainsKey(de) && ColorMgr.TryGet(de, out c))
                {
                    ent.Color = c;
                    return;
                }
            }
            else if (ent is Polyline || ent is Text)
            {
                // Polylines and texts are checked as possible zone outlines or labels on this
                // drawing.
                Zone zone = Project.Project.Instance.ZoneManager.GetZoneFromOutline(ent, this.designer.ID);
                if (zone != null)
                {
                    if (zone.RelayInfo != null)
                    {
                        // When several panels carry a matching relay, the first in dictionary
                        // order supplies the color.
                        foreach (DrawingEntity key in relaysPerPanel.Keys)
                        {
                            foreach (RelayZoneInfo relay in relaysPerPanel[key])
                            {
                                Color c;
                                if (RelayZoneInfo.Matches(relay, zone.RelayInfo) && ColorMgr.TryGet(key, out c))
                                {
                                    ent.Color = c;
                                    return;
                                }
                            }
                        }
                        // A zone with relay info that no panel matches takes the reserved (-1, -1)
                        // color; if that key is absent, it is dimmed.
                        Color nope;
                        if(ColorMgr.TryGet(new DrawingEntity(-1, -1), out nope))
                        {
                            ent.Color = nope;
                            return;
                        }
                    }
                    else
                    {
                        ent.Color = Demphesized;
                    }
                }
            }
            // Reached by every path that did not return a color above.
            ent.Color = Demphesized;
        }

        public override bool Useful()
        {
            bool hasInfo = false;
            // The view needs a product with a panel property and, below, a zone with relay info
            // anywhere in the project.
            foreach(Product prod in Project.Project.Instance.ProductSchedule.Items)
            {
                if(prod.HasPanelProperty())
                {
                    hasInfo = true;
                }
            }
            if(!hasInfo)
            {
                return false;
            }

            foreach (Zone zone in Project.Project.Instance.ZoneManager.Zones.Values)
            {
                if (zone.RelayInfo != null)
                {
                    return true;
                }
            }
            return false;
        }

        public override Dictionary<String, Color> GetLegend()
        {
            GetColors();
            Dictionary<string, Color> dict = new Dictionary<string, Color>();
            panelsByLegendName = new Dictionary<string, DrawingEntity>();

            // The whole color table is listed, which can include keys that GetColors did not find
            // among the current panels.
            foreach (KeyValuePair<DrawingEntity, Color> pair in ColorMgr.GetAllColors())
            {
                if (pair.Key.DrawingID == -1)
                {
                    // The reserved key labels zones whose relays match no panel.
                    dict["No Assigned Panel"] = pair.Value;
                }
                else if (panelNames.ContainsKey(pair.Key))
                {
                    dict[panelNames[pair.Key]] = pair.Value;
                    panelsByLegendName[panelNames[pair.Key]] = pair.Key;
                }
                else
                {
                    // Every key that is neither reserved nor a current panel shares this one
                    // label, so the last such key decides its color.
                    dict["Please Contact Support if You See This Text"] = pair.Value;
                }
            }

            return dict;
        }
    }
}
