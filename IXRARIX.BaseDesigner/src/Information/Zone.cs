/*
 * Represents a named zone on one drawing. A zone is made of product inserts added explicitly and
 * of outline entities whose enclosed inserts also count toward it. Inserts are held by ID, and
 * RemoveZombies prunes those missing from a given insert list. The label is tied to a drawing
 * Text: SyncLabelAttributes records the text plus a deep-copied snapshot of it, and
 * UpdateLabelAttributes writes that snapshot back. TotalWattage reads the global project to price
 * luminaires, expands symbol groups, and sums the wattage of the zone's inserts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using Newtonsoft.Json;
using IXRARIX.Common;
using IXRARIX.BaseDesigner.Project;

namespace IXRARIX.BaseDesigner.Information
{
    public class Zone : IComparable<Zone>
    {
        public Zone(int id, int drawingID)
        {
            ID = id;
            // Each constructed zone gets a fresh Guid, while the ID comes from the caller; GroupID
            // starts at -1.
            Guid = System.Guid.NewGuid();
            Label = "Name";
            DrawingID = drawingID;
            ContainedProducts = new Dictionary<int, ProductInsert>();
            OutlineIDs = new List<int>();
            GroupID = -1;
        }

        /// <summary>
        /// Leaves ID, Guid, Label, DrawingID and GroupID at their defaults (GroupID is 0 here, not
        /// -1). It still creates both collections so that later adds do not meet null.
        /// </summary>
        private Zone()
        {
            OutlineIDs = new List<int>();
            ContainedProducts = new Dictionary<int, ProductInsert>();
        }


        public int ID { get; private set; }
        public System.Guid Guid { get; internal set; }

        public string Label
        {
            get;
            set;
        }
        public Text LabelText
        {
            get;
            set;
        }

        public Text LabelProperties
        {
            get;
            set;
        }

        public int GroupID
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }


        public Dictionary<int, ProductInsert> ContainedProducts { get; set; }
        public List<int> OutlineIDs { get; set; }

        public int DrawingID { get; set; }

        public System.Drawing.Color HightlightColor { get; set; }
        public LineStyle LineStyle { get; set; }

        public string UserLoadDescription
        {
            get;
            set;
        }

        public double UserLoadOverride
        {
            get;
            set;
        }

        public RelayZoneInfo RelayInfo { get; set; }

        public ProductInsert[] ProductsInZone
        {
            get { return this.ContainedProducts.Values.ToArray(); }
        }


        public void AddToZone(ProductInsert node)
        {
            // Keyed by insert ID, so adding the same insert again replaces the existing entry.
            ContainedProducts[node.ID] = node;
        }

        public void AddToZone(IList<ProductInsert> nodes)
        {
            if (nodes != null)
            {
                foreach (ProductInsert n in nodes)
                {
                    AddToZone(n);
                }
            }
        }

        public void RemoveFromZone(int id)
        {
            if (ContainedProducts.ContainsKey(id))
            {
                ContainedProducts.Remove(id);
            }
        }

        public void RemoveZombies(ProductInsert[] allInserts)
        {
            // Every contained ID absent from allInserts is removed. Keys are collected first
            // because removing entries while enumerating the dictionary's keys would throw.
            List<int> ValidProductIDs = allInserts.Select(x => x.ID).ToList();
            List<int> ToRemove = new List<int>();
            foreach (int kv in ContainedProducts.Keys)
            {
                if (!ValidProductIDs.Contains(kv))
                {
                    ToRemove.Add(kv);
                }
            }

            foreach (int key in ToRemove)
            {
                this.RemoveFromZone(key);
            }
        }


        public void SyncLabelAttributes(Text lbl)
        {
            // Stores the live text, its Content as the label, and the DeepCopy result cast to
            // Text. UpdateLabelAttributes later copies from that snapshot back onto the live text.
            this.LabelText = lbl;
            this.Label = lbl.Content;
            this.LabelProperties = (Text)lbl.DeepCopy();
        }

        public void UpdateLabelAttributes()
        {
            if (this.LabelText != null && this.LabelProperties != null)
            {
                // Copies every writable public property of the snapshot's runtime type onto the
                // live text by reflection. Nothing happens until both texts have been set.
                System.Reflection.PropertyInfo[] infos = this.LabelProperties.GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo prop in infos)
                {
                    if (prop.CanWrite)
                    {
                        prop.SetValue(this.LabelText, prop.GetValue(this.LabelProperties, null), null);
                    }
                }
            }
        }

        public void ClearLabelAttributes()
        {
            // With the snapshot cleared, UpdateLabelAttributes does nothing until
            // SyncLabelAttributes runs again.
            this.LabelProperties = null;
        }

        public int CompareTo(Zone other)
        {
            // Returning 1 sorts a null zone before this one.
            if (other == null)
                return 1;
            if (other != null)
            {
                Zone r = (Zone)other;
                if (StringHelper.LettersFromDirtyString(this.Label) == StringHelper.LettersFromDirtyString(r.Label))
                {
                    return StringHelper.IntFromDirtyString(this.Label).CompareTo(StringHelper.IntFromDirtyString(r.Label));
                }
                else
                {
                    return StringHelper.LettersFromDirtyString(this.Label).CompareTo(StringHelper.LettersFromDirtyString(r.Label));
                }
            }
            return 0;
        }

        public double TotalWattage
        {
            get
            {
                // Each early 0 covers a missing schedule, missing drawing data, or a missing
                // entity manager.
                if (IXRARIX.Project.Project.Instance.ProductSchedule == null)
                {
                    return 0;
                }
                else
                {
                    BaseDesignerData bddata = IXRARIX.Project.Project.Instance.GetDrawingData(this.DrawingID);
                    if(bddata == null)
                    {
                        return 0;
                    }
                    if(bddata.EntMgr==null)
                    {
                        return 0;
                    }
                    Dictionary<int, double> lums = new Dictionary<int, double>();
                    HashSet<Product> symgroups = new HashSet<Product>();


                    
                    foreach(Product p in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
                    {
                        // Only luminaires for which IsnLightEnabled and IsnLightAir are both false
                        // contribute their wattage. Symbol-group products are collected for
                        // resolution below.
                        if(p.Type == Product.ObjectType.Luminaire && !p.IsnLightEnabled() && !p.IsnLightAir())
                        {
                            lums.Add(p.ID, p.Wattage);
                        }
                        else if(p.IsSymbolGroup)
                        {
                            symgroups.Add(p);
                        }
                    }

                    // Symbol groups draw their wattage only from entries in lums, so when lums is
                    // empty the total is 0 before any group is resolved.
                    if(lums.Count <= 0)
                    {
                        return 0;
                    }


                    // Resolve symbol groups
                    if (IXRARIX.Project.Project.Instance.SymGroupManager != null)
                    {
                        // A symbol group's wattage is the sum over the inserts in its internal
                        // drawing. E.g. a group drawing with two 40 W luminaires and one other
                        // insert gets 80. A group that sums to 0 is left out of lums.
                        foreach (Product sg in symgroups)
                        {
                            double wattage = 0;
                            SymbolGroup group = IXRARIX.Project.Project.Instance.SymGroupManager.GetGroup(sg.ID);
                            if (group != null)
                            {
                                BaseDesignerData bdsg = IXRARIX.Project.Project.Instance.GetDrawingData(group.InternalDrawID);
                                if (bdsg != null)
                                {
                                    if (bdsg.EntMgr != null)
                                    {
                                        foreach (IXRARIX.BaseDesigner.Drawing.ProductInsert insert in bdsg.EntMgr.Products)
                                        {
                                            if (lums.ContainsKey(insert.ProductID))
                                            {
                                                wattage += lums[insert.ProductID];
                                            }
                                        }
                                        if (wattage > 0)
                                        {
                                            lums[sg.ID] = wattage;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The set adds each insert once, as judged by its equality, so an insert
                    // reached both explicitly and through an outline, or through two outlines, is
                    // counted once.
                    HashSet<ProductInsert> allIns = new HashSet<ProductInsert>();

                    if (ContainedProducts != null)
                    {
                        foreach (ProductInsert ins in this.ProductsInZone)
                        {
                            allIns.Add(ins);
                        }
                    }

                    if (OutlineIDs != null)
                    {
                        foreach (int oid in OutlineIDs)
                        {
                            Entity outline = bddata.EntMgr.GetEntity(oid);
                            // Only polyline and rectangle outlines select inserts; any other
                            // entity type, or a null lookup, adds nothing.
                            if (outline is Polyline pl)
                            {
                                foreach (ProductInsert ins in bddata.EntMgr.GetProductsInRegion(pl.Vertices))
                                {
                                    allIns.Add(ins);
                                }
                            }
                            else if (outline is IXRARIX.BaseDesigner.Drawing.Rectangle rec)
                            {
                                foreach (ProductInsert ins in bddata.EntMgr.GetProductsInRegion(rec.GetVertices()))
                                {
                                    allIns.Add(ins);
                                }
                            }
                        }
                    }



                    // do the wattage

                    double wat = 0;
                    // Inserts whose product has no entry in lums add nothing to the total.
                    foreach(ProductInsert ins in allIns)
                    {
                        if(lums.ContainsKey(ins.ProductID))
                        {
                            wat += lums[ins.ProductID];
                        }
                    }

                    return wat;
                }
            }
        }


    }
}
