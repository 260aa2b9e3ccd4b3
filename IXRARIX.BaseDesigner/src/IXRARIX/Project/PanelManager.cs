/*
 * Keeps panel schedules in a nested dictionary keyed first by drawing ID and then by entity ID. It
 * lets callers look schedules up, add or replace them, remove them, copy a drawing's set to
 * another drawing, and prune them against the project's current drawings and product inserts. A
 * second nested map holds legacy PanelScheduleInfo entries, which ConvertOldSchedulesToNew turns
 * into PanelSchedule objects in the main map before emptying it. Whether an entity can carry a
 * schedule is judged from its product definition, reached through Project.Instance. A static
 * helper sets relay group VA limits from catalog strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.Products;
using static IXRARIX.BaseDesigner.Information.PanelScheduleInfo;

namespace IXRARIX.Project
{
    public class PanelManager
    {
        /// <summary>
        /// Legacy schedules by drawing, then by entity; only ConvertOldSchedulesToNew reads this
        /// map, and it empties the map afterwards.
        /// </summary>
        Dictionary<int, Dictionary<int, PanelScheduleInfo>> lookup;

        /// <summary>
        /// Current schedules by drawing, then by entity; RemovePanelSchedule and
        /// RemoveBadPanelSchedules drop a drawing's inner map once it becomes empty.
        /// </summary>
        Dictionary<int, Dictionary<int, PanelSchedule>> lookup2;

        public PanelManager()
        {
            lookup = new Dictionary<int, Dictionary<int, PanelScheduleInfo>>();
            lookup2 = new Dictionary<int, Dictionary<int, PanelSchedule>>();
        }

        public PanelSchedule GetPanelSchedule(int drawing, int entity)
        {


            // A missing drawing key or a missing entity key both give null, so callers must check
            // the result.
            if (lookup2.ContainsKey(drawing) && lookup2[drawing].ContainsKey(entity))
            {
                return lookup2[drawing][entity];
            }
            else
            {
                return null;
            }
        }

        public void DeletedDrawing(int drawing)
        {

            if (lookup2 != null)
            {
                lookup2.Remove(drawing);
            }
        }

        public void RemovePanelSchedule(int drawing, int entity)
        {
            if (lookup2 != null)
            {
                if (lookup2.ContainsKey(drawing))
                {
                    lookup2[drawing].Remove(entity);
                    // Dropping the drawing after its last entity is removed keeps empty inner maps
                    // out of the lookup.
                    if (lookup2[drawing].Count <= 0)
                    {
                        lookup2.Remove(drawing);
                    }
                }
            }
            
        }

        public void CopyDrawingPanels(int sourceDrawingID, int destDrawingID)
        {
            if (lookup2 == null) return;
            if (lookup2.ContainsKey(sourceDrawingID))
            {
                // Add throws if destDrawingID already has schedules, so the destination must not
                // be present yet; each entry goes through DeepCopy rather than reusing the source
                // reference.
                lookup2.Add(destDrawingID, new Dictionary<int, PanelSchedule>());
                foreach (int e in lookup2[sourceDrawingID].Keys)
                {
                    lookup2[destDrawingID].Add(e, lookup2[sourceDrawingID][e].DeepCopy());
                }
            }
            
        }

        public Product GetPanelEntityProductDefinition(int drawing, int entity)
        {
            ProductInsert insert = Project.Instance.GetProductInsert(drawing, entity);
            if (insert != null)
            {
                return Project.Instance.ProductSchedule.GetProduct(insert.ProductID);
            }
            return null;
        }

        public void AddOrSetPanelSchedule(int drawing, int entity, PanelSchedule schedule)
        {
            if (!lookup2.ContainsKey(drawing))
            {
                lookup2.Add(drawing, new Dictionary<int, PanelSchedule>());
            }

            // The indexer replaces an existing schedule for the entity instead of throwing on a
            // duplicate.
            lookup2[drawing][entity] = schedule;

        }

        /// <summary>
        /// Returns true when a schedule already exists for the insert's ID; otherwise returns true
        /// only when the insert's product definition carries PanelProperties. A null insert or an
        /// unresolved product gives false.
        /// </summary>
        public bool HasOrCanHasPanelSchedule(int drawing, ProductInsert insert)
        {
            if (insert == null)
            {
                return false;
            }
            if (lookup2.ContainsKey(drawing) && lookup2[drawing].ContainsKey(insert.ID))
            {
                return true;
            }
            Product panel = GetPanelEntityProductDefinition(drawing, insert.ID);
            if (panel == null) return false;
            PanelProperties pp = panel.GetProperty<PanelProperties>();
            return pp != null;
        }

        public Dictionary<int, PanelSchedule> GetDrawingPanelSchedules(int drawing)
        {
            if (lookup2 == null)
            {
                return new Dictionary<int, PanelSchedule>();
            }
            if (lookup2.ContainsKey(drawing))
            {
                if (lookup2[drawing] == null)
                {
                    return new Dictionary<int, PanelSchedule>();
                }
                // This is the live inner dictionary, so caller edits change the manager's state;
                // the fallback dictionaries are new and detached.
                return lookup2[drawing];
            }
            return new Dictionary<int, PanelSchedule>();
        }

        /// <summary>
        /// Only catalogs starting with "lmp" set limits, and any other catalog leaves both at 0 so
        /// the group is untouched. For example, catalog "LMP-FT" with group catalog "LM4A" sets
        /// every row's VAMax to 960 and the group's MaxVA to 1920. An "ft" catalog with another
        /// group gives 1920 and 7680, and "4ml" or "3ml" catalogs give 960 or 1920 per row with
        /// 1920 overall.
        /// </summary>
        public static void SetMaxVAByCatalog(string catalog, ref RelayGroup group)
        {
            if (!string.IsNullOrEmpty(catalog) && group != null && !string.IsNullOrEmpty(group.Catalog))
            {
                string lcat = catalog.ToLower();
                string gcat = group.Catalog.ToLowerInvariant();
                int max = 0, overallMax = 0;
                if (lcat.StartsWith("lmp"))
                {
                    if (lcat.Contains("ft"))
                    {
                        if(gcat == "lm4a" || gcat == "lm4d")
                        {
                            max = 960;
                            overallMax = 1920;
                        }
                        else
                        {
                            max = 1920;
                            overallMax = 7680;
                        }
                    }
                    else if(lcat.Contains("4ml") || lcat.Contains("3ml"))
                    {
                        if(gcat == "lm4a" || gcat == "lm4d")
                        {
                            max = 960;
                        }
                        else
                        {
                            max = 1920;
                        }
                        overallMax = 1920;
                    }
                }
                if (max > 0)
                {
                    foreach (RelayRow r in group.Rows)
                    {
                        r.VAMax = max;
                    }
                }
                if (overallMax > 0)
                {
                    group.MaxVA = overallMax;
                }
            }
        }

        /// <summary>
        /// Panel schedule info can remain behind for panels that no longer exist,
        /// so such entries are removed here.
        /// </summary>
        public void RemoveBadPanelSchedules()
        {
            if (lookup2 == null)
            {
                lookup2 = new Dictionary<int, Dictionary<int, PanelSchedule>>();
            }

            // The keys are copied to an array so entries can be removed while looping.
            foreach (int did in lookup2.Keys.ToArray())
            {
                BaseDesignerData d = Project.Instance.GetDrawingData(did);
                if (d == null)
                {
                    lookup2.Remove(did);
                }
                else if(d.EntMgr == null || d.KindOfDesigner == BaseDesignerData.Kind.Print)
                {
                    lookup2.Remove(did);
                }
                else if(lookup2[did] == null)
                {
                    lookup2.Remove(did);
                }
                else
                {
                    foreach (int id in lookup2[did].Keys.ToArray())
                    {
                        if(lookup2[did][id] == null)
                        {
                            lookup2[did].Remove(id);
                        }
                        else if((d.EntMgr.GetProductInstance(id) is ProductInsert) == false)
                        {
                            lookup2[did].Remove(id);
                        }
                        else if(lookup2[did][id].LGrid == null)
                        {
                            lookup2[did].Remove(id);
                        }
                    }

                    // A drawing left with no surviving schedules is removed from the lookup
                    // entirely.
                    if(lookup2[did].Count <= 0)
                    {
                        lookup2.Remove(did);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the old panel schedules to the new format with 9 groups of 4 rows.
        /// </summary>
        public void ConvertOldSchedulesToNew()
        {
            // Each legacy entry is rebuilt through ReadOldSchedule and limited to 9 groups of 4
            // rows; null inner maps are skipped. The Add call throws if the main map already holds
            // that entity for the drawing.
            foreach (int it in lookup.Keys)
            {
                if (lookup[it] != null)
                {
                    foreach (int pit in lookup[it].Keys)
                    {
                        PanelSchedule sched = new PanelSchedule();
                        sched.ReadOldSchedule(lookup[it][pit]);
                        if (!lookup2.ContainsKey(it))
                        {
                            lookup2.Add(it, new Dictionary<int, PanelSchedule>());
                        }
                        sched.MaxGroups = 9;
                        sched.MaxRowsPerGroup = 4;
                        lookup2[it].Add(pit, sched);
                    }
                }
            }
            // Clearing afterwards means a second call converts nothing instead of failing on
            // duplicate keys.
            lookup.Clear();
        }
    }
}
