/*
 * Builds a project bill of quantities as a map from section header to rows of ProductCount,
 * drawing on the layout drawings, the shared Project.Instance managers and this manager's schedule
 * and items. It first adds service rows. It then walks every product insert on each layout drawing
 * and picks a header from the sort mode. Each insert is counted, with symbol groups expanded into
 * their members, and the insert's wire connections are traced into cable counts by run length or
 * by summed length. After the walk it adds product-group rows, rounds footage up, turns long
 * default-wire runs into spool details, and adds zero-quantity and spare rows from the schedule.
 * Several running collections (used product IDs, long-run lengths, rows holding footage) link the
 * walk to these later passes, so the passes must run after it.
 */
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using DevComponents.DotNetBar.SuperGrid;
using IXRARIX.BaseDesigner.Drawing;
using System.Xml.Serialization;
using IXRARIX.BaseDesigner.Products;
using Newtonsoft.Json;


namespace IXRARIX.Project
{
    public partial class ProductManager
    {

        /// <summary>
        /// Returns header → rows, where each row holds a quantity, optional spares, optional
        /// per-length details, and the drawing entities, designs, rooms and phases it came from.
        /// The Include* flags filter by product type, and SortType picks the header scheme.
        /// IncludeExisting, ZeroQuantExisting and IncludeHiddenProducts decide whether existing or
        /// hidden items count. The symbol-group flags set how grouped inserts are expanded. Null
        /// entries are removed from the passed DrawDatas list. The connection minimum-length
        /// settings on Project.Instance are overwritten from user settings as a side effect.
        /// </summary>
        public Dictionary<string, List<ProductCount>> GetProjectQuantitiesGrouped(IList<BaseDesignerData> DrawDatas, SortingType SortType, bool IncludeControls, bool IncludeLuminaires, bool IncludeWires, bool IncludeServices, bool IncludeZeros, bool Cat5Only, bool IncludeSpares, bool IncludeNonPretermCAT5 = true, bool groupSparesSep = false, bool IncludeExisting = false, bool ZeroQuantExisting = false,
           bool IgnoreProductGroups = true, bool DontLookInsideSymbolGroups = false, bool AddGroupForSymbolGroups = false, bool IncludeHiddenProducts = false, bool SeperateDc2DcCables = false)
        {
            // A null list means every layout drawing in the project. The list obtained here is
            // then pruned of nulls like a caller's list.
            if (DrawDatas == null)
                DrawDatas = Project.Instance.GetLayoutDesignerData();

            // Product-group lookups are only needed when groups are honoured, because
            // IsProductInsertInGroup below reads them. Stale lookups are rebuilt before any insert
            // is tested.
            if (!IgnoreProductGroups && Project.Instance.ProdGroupManager.lookupNeedsRefresh)
                Project.Instance.ProdGroupManager.RefreshLookups();

            // Headers are created on demand as the first row for them appears. Each header's list
            // holds at most one plain row per product ID, because every add first searches the
            // list by ProductID.
            Dictionary<string, List<ProductCount>> retItems = new Dictionary<string, List<ProductCount>>();
            // The default wire product. Runs of this wire are counted per run and bucketed by
            // length, while all other wire types are summed as total length. It also owns the
            // spool row added after the walk.
            Product wireType = GetDefaultWireType(true);
            // Lengths of default-wire runs longer than minWireLen, collected only in ByDesign
            // mode. They are handed to ConvertSpoolLengths after the walk to produce spool
            // details.
            List<double> itemQuantities = new List<double>();
            // IDs of products that received a count row during the walk. The zero and spare passes
            // skip these so a product does not get a second row.
            HashSet<int> usedProds = new HashSet<int>();
            // Rows that gained a -1 (non pre terminated footage) detail. Their accumulated footage
            // is rounded up once all runs have been added.
            HashSet<ProductCount> existProdCounts = new HashSet<ProductCount>();
            // Runs at or below this length are counted per exact length, and longer runs go to
            // footage or spools. With no preferred lengths it stays 0, so every positive run
            // counts as long.
            double minWireLen = 0;
            // Stays -1 unless DC2DC cables are split. Because of that default, the wireProd.ID ==
            // dc2dcID test below can only match when a DC2DC wire exists.
            int dc2dcID = -1;
            Product dc2dc2cProduct = null;
            Product dc2dc4cProduct = null;
            // Two derived products are built from the DC2DC wire when splitting is requested. They
            // differ only in label, catalog, description and, for the 4C one, line style. Each
            // DC2DC run is later credited to one of them as a sub-row of the DC2DC row.
            Product dc2dcProd = GetWire(WireConnectionRule.ConnectionWire.DC2DC);
            if (dc2dcProd != null & SeperateDc2DcCables)
            {
                dc2dcID = dc2dcProd.ID;
                dc2dc2cProduct = Product.CopyProduct(dc2dcProd.ID, dc2dcProd);
                dc2dc2cProduct.Label = dc2dcProd.Label + " 2C"; ;
                dc2dc2cProduct.Catalog = "DC2DC 2-Conductor Cable";
                dc2dc2cProduct.ShortDescription = "2-conductor 16 AWG cable";
                dc2dc4cProduct = Product.CopyProduct(dc2dcProd.ID, dc2dcProd);
                dc2dc4cProduct.Label = dc2dcProd.Label + " 4C";
                dc2dc4cProduct.Catalog = "DC2DC 4-Conductor Cable";
                dc2dc4cProduct.ShortDescription = "4-conductor 16 AWG cable";
                // The first Polyline of the 4C symbol has its style toggled: solid becomes dotted,
                // any other style becomes solid. Thickness is kept, so the 4C variant draws
                // differently from the 2C one. First throws if the symbol has no Polyline.
                Polyline line4c = (Polyline)dc2dc4cProduct.Model2D.Symbol.First(x => x is Polyline);
                (line4c as Polyline).Style = new LineStyle(line4c.Style.Thickness, line4c.Style.Style == LineStyle.openGLStyles.SOLID ? LineStyle.openGLStyles.DOT : LineStyle.openGLStyles.SOLID);
            }

            // Node IDs of DC2DC runs classed as 4-conductor. Any other DC2DC node is credited to
            // the 2C product.
            HashSet<int> dc2dc4cIds = FindAll4CDC2DCNodeIDs();
            // Every link in the settings chain is checked so that missing settings leave the
            // defaults in place. The maximum preferred length becomes the cut-off: for example,
            // preferred lengths {25, 50, 100} give minWireLen = 100, so a 120 run is treated as
            // long.
            if(Project.Instance.settings!=null && Project.Instance.settings.User!=null && Project.Instance.settings.User.PreferredCAT5Lengths!=null && Project.Instance.settings.User.PreferredCAT5Lengths.Length > 0)
            {
                minWireLen = Project.Instance.settings.User.PreferredCAT5Lengths.Max();
                // These minimum-length settings are copied into the shared connection manager
                // before any run is measured below. This holds for every later reader of
                // Project.Instance.Connections, not just this method.
                Project.Instance.Connections.ApplyMinimumLengths = Project.Instance.settings.User.UseMinimumLengths;
                Project.Instance.Connections.MinimumBridgeToBridgeLength = Project.Instance.settings.User.MinimumBetweenBridges;
                Project.Instance.Connections.MinimumBridgeToRunLength = Project.Instance.settings.User.MinimumBridgeToRun;
                Project.Instance.Connections.MinimumCrossDesignLength = Project.Instance.settings.User.MinimumCrossDesign;

            }

            // Service rows come first, with the quantity stored in each service's
            // ServiceProperties. The "Services" header is created as soon as any visible service
            // exists, even if none of them carries properties, in which case it stays empty.
            if (IncludeServices)
            {
                // Hidden services are dropped unless hidden products are requested. The
                // non-short-circuit | evaluates both sides, which has no effect here.
                IEnumerable<Product> services = GetAllServiceItems().Where(x => !x.Hidden | IncludeHiddenProducts);
                if (services.Any())
                {
                    retItems.Add("Services", new List<ProductCount>());
                    foreach (Product p in services)
                    {
                        ServiceProperties pros = p.GetProperty<ServiceProperties>();
                        if (pros!=null)
                        {
                            ProductCount pc = new ProductCount(p, pros.Quantity);
                            retItems["Services"].Add(pc);
                        }
                    }
                }
            }
            // The insert-to-bridge map is only built for ByBridge, and it is only read in that
            // branch. In every other mode it stays null.
            Dictionary<DrawingEntity, string> pbLookup = null;
            if(SortType == SortingType.ByBridge)
            {
                pbLookup = GetProductBridgeGroups();
            }
            // Iterates a snapshot because null entries are removed from the live list inside the
            // loop, which would break enumeration of the list itself. Each null met in the
            // snapshot removes one null, so all nulls end up removed.
            foreach (BaseDesignerData dd in DrawDatas.ToArray())
            {
                string header = null;
                if (dd == null)
                {
                    DrawDatas.Remove(null);
                    continue;
                }

                // Only layout drawings contribute. Other kinds are skipped but still count toward
                // the emptiness check after the loop.
                if (dd.KindOfDesigner == BaseDesignerData.Kind.Layout)
                {
                    // The room grouping serves three uses: ByRoom headers, ByBridge radio pairing,
                    // and tagging each row with the room of its insert.
                    var productsByRoom = dd.EntMgr.GetProductsGroupedByRoom();
                    // Only phases that hold at least one product on this drawing are kept. Phase
                    // lookups for an insert therefore fail quickly when the drawing has no phased
                    // products.
                    Dictionary<Phase, List<ProductInsert>> phasedProducts = new Dictionary<Phase, List<ProductInsert>>();
                    foreach (var ph in Project.Instance.PhaseManager.GetPhasesByDrawing(dd.ID))
                    {
                        var products = Project.Instance.PhaseManager.GetPhaseProducts(ph.ID, dd.ID);
                        if (products != null && products.Count > 0)
                        {
                            phasedProducts.Add(ph, products);
                        }
                    }

                    foreach (ProductInsert insert in dd.EntMgr.Products)
                    {
                        // Reset per insert because the wire section below may overwrite header
                        // with "Wires". Without the reset, a later insert could inherit the
                        // previous one's header when no case sets it.
                        header = null;
                        // An insert whose product ID is unknown is skipped entirely, including its
                        // wires.
                        Product p = GetProduct(insert.ProductID);
                        if (p != null )
                        {
                            if (p.Hidden && !IncludeHiddenProducts) continue;
                            bool prodInsertExist = false;
                            // Marked existing only when existing items are excluded. With
                            // IncludeExisting set this stays false for every insert, so existing
                            // inserts count normally.
                            if (!IncludeExisting && Project.Instance.PhaseManager.IsInsertExisting(dd.ID, insert.ID))
                            {
                                prodInsertExist = true;
                            }
                            switch (SortType)
                            {
                                case SortingType.ByDesign:
                                    // Drawing name, or an empty header when the drawing has no
                                    // name.
                                    header = dd.Name??"";
                                    break;
                                // The header is the first room whose product list contains this
                                // insert. An insert found in no room goes under "Not In Room", and
                                // an unnamed room gives an empty header.
                                case SortingType.ByRoom:
                                    header = "Not In Room";
                                    foreach (var Key in productsByRoom.Keys)
                                    {
                                        if (productsByRoom[Key].FirstOrDefault(x => x.ID == insert.ID) != null)
                                        {
                                            header = Key.Label??"";
                                            break;
                                        }
                                    }
                                    break;
                                // The header is the first phase on this drawing that lists the
                                // insert, else "Not Phased". Rows in this mode are not tagged with
                                // phases later, since the header already is the phase.
                                case SortingType.ByPhase:
                                    header = "Not Phased";
                                    foreach (Phase ph in phasedProducts.Keys)
                                    {
                                        if (phasedProducts[ph].FirstOrDefault(x => x.ID == insert.ID) != null)
                                        {
                                            header = ph.Name??"";
                                            break;
                                        }
                                    }
                                    break;
                                // There are three tiers. Network-level products share one section.
                                // Products for which IsnLightAir returns true are grouped under
                                // the radio paired with their room. Everything else is grouped by
                                // its bridge from pbLookup, and products with no bridge or radio
                                // go under "Standalone Devices".
                                case SortingType.ByBridge:
                                    if (p.IsNetworkLevel())
                                    {
                                        header = "Network Devices";
                                    }
                                    else if (p.IsnLightAir())
                                    {
                                        // The scan does not stop at the first matching room, so if
                                        // the insert appears in several rooms with radios, the
                                        // last one wins. An unnamed radio insert gives "Unnamed
                                        // Radio".
                                        bool foundPairedRadio = false;
                                        foreach (var room in productsByRoom.Keys)
                                        {
                                            if (productsByRoom[room].FirstOrDefault(x => x.ID == insert.ID) != null)
                                            {
                                                var radioEnt = Project.Instance.Connections.AirConnectionTree.GetRoomRadio(room.ID, dd.ID);
                                                if (radioEnt != null && radioEnt.HasValue)
                                                {
                                                    var tdd = Project.Instance.GetDrawingData(radioEnt.Value.DrawingID);
                                                    if (tdd != null && tdd.EntMgr != null)
                                                    {
                                                        var tp = tdd.EntMgr.GetEntity(radioEnt.Value.EntityID) as ProductInsert;
                                                        if (tp != null)
                                                        {
                                                            header = string.IsNullOrWhiteSpace(tp.Name) ? "Unnamed Radio" : tp.Name;
                                                            foundPairedRadio = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (!foundPairedRadio)
                                        {
                                            header = "Standalone Devices";
                                        }
                                    }
                                    else
                                    {
                                        // The lookup key is rebuilt from the drawing ID and
                                        // insert, so the match depends on DrawingEntity equality
                                        // rather than on object identity.
                                        DrawingEntity de = new DrawingEntity(dd.ID, insert);
                                        if (pbLookup.ContainsKey(de))
                                        {
                                            header = pbLookup[de];
                                        }
                                        else
                                        {
                                            header = "Standalone Devices";
                                        }
                                    }
                                    break;
                                // For any other sort type only controls and luminaires get a
                                // header. Every other product keeps a null header and is skipped,
                                // wires included, because the wire tracing below is also inside
                                // the header check.
                                default:
                                    //add to controls and luminaire
                                    if (p.Type == Product.ObjectType.Control || p.Type == Product.ObjectType.Luminaire)
                                        header = "Controls";
                                    break;

                            }

                            if (header != null)
                            {
                                // Inserts that belong to a product group are not counted on their
                                // own in ByDesign mode. The group's own product is added as a
                                // single row after the walk.
                                bool inPG = false;
                                if (!IgnoreProductGroups && SortType == SortingType.ByDesign)
                                {
                                    inPG = Project.Instance.ProdGroupManager.IsProductInsertInGroup(dd.ID, insert.ID);
                                }

                                // Type filters. Wire-type products placed as inserts count only
                                // when wires are included, and services placed as inserts only
                                // when services are.
                                if (!inPG && (IncludeControls && p.Type == Product.ObjectType.Control
                                    || IncludeLuminaires && p.Type == Product.ObjectType.Luminaire
                                    || IncludeWires && p.Type == Product.ObjectType.Wire
                                    || IncludeServices && p.Type == Product.ObjectType.Service))
                                {
                                    // prodInsertExist is only true when IncludeExisting is false,
                                    // so this passes for non-existing inserts and for existing
                                    // ones when ZeroQuantExisting asks for zero-quantity rows.
                                    if (!prodInsertExist || IncludeExisting || (prodInsertExist && ZeroQuantExisting))
                                    {
                                        if (!retItems.ContainsKey(header))
                                        {
                                            retItems.Add(header, new List<ProductCount>());
                                        }
                                        // Each tuple is (product to count, insert that carries it,
                                        // drawing ID of that insert). The drawing ID can differ
                                        // from dd.ID when members of a symbol group are expanded.
                                        HashSet<(Product, ProductInsert, int)> itemAndQuantToRetItem;
                                        // Symbol groups are expanded into their member inserts
                                        // unless told not to. A group missing from the manager
                                        // contributes nothing. A DCHUB group is counted as one
                                        // unit of its own product, like a plain insert.
                                        if (p.IsSymbolGroup && !DontLookInsideSymbolGroups)
                                        {
                                            var group = Project.Instance.SymGroupManager.GetGroup(p.ID);
                                            if(group == null)
                                            {
                                                itemAndQuantToRetItem = new HashSet<(Product, ProductInsert, int)>();
                                            }
                                            else if (group.IsDCHUB)
                                            {
                                                itemAndQuantToRetItem = new HashSet<(Product, ProductInsert, int)>() { (p, insert, dd.ID) };
                                            }
                                            else
                                            {
                                                itemAndQuantToRetItem = group.GetInsertProductPairsForGroupInsert(dd.ID, insert.ID);
                                            }
                                        }
                                        else
                                        {
                                            itemAndQuantToRetItem = new HashSet<(Product, ProductInsert, int)>() { (p, insert, dd.ID) };
                                        }
                                        foreach (var pair in itemAndQuantToRetItem)
                                        {
                                            // Rows are matched by the product ID of the member
                                            // insert, so repeated inserts of one product on any
                                            // drawing fold into one row per header.
                                            ProductCount pc = retItems[header].FirstOrDefault(x => x.ProductID == pair.Item2.ProductID);
                                            if (pc == null)
                                            {
                                                // The first sighting gives quantity 1, or 0 for an
                                                // excluded existing insert. Spares follow the
                                                // quantity inline unless spares are grouped
                                                // separately, and the product is recorded as used
                                                // either way.
                                                pc = new ProductCount(pair.Item1, prodInsertExist && !IncludeExisting ? 0 : 1);
                                                if (!groupSparesSep && IncludeSpares)
                                                {
                                                    pc.Spares = pair.Item1.GetSpares(pc.Quantity);
                                                }

                                                retItems[header].Add(pc);
                                                usedProds.Add(pair.Item1.ID);
                                            }
                                            else if (IncludeExisting || !prodInsertExist)
                                            {
                                                pc.Quantity++;
                                                if (!groupSparesSep && IncludeSpares)
                                                {
                                                    pc.Spares = pair.Item1.GetSpares(pc.Quantity);
                                                }
                                            }
                                            // Every contributing insert is recorded, including
                                            // zero-quantity existing ones, so the row can point
                                            // back to all its placements.
                                            pc.DrawEnts.Add(new DrawingEntity(pair.Item3, pair.Item2));
                                            pc.AddDesign(dd);
                                            // Tags the row with the first room containing this
                                            // member insert. The keys are copied to an array
                                            // before the loop.
                                            foreach (Room room in productsByRoom.Keys.ToArray())
                                            {
                                                if (productsByRoom[room].FirstOrDefault(x => x.ID == pair.Item2.ID) != null)
                                                {
                                                    pc.AddRoom(room);
                                                    break;
                                                }
                                            }
                                            if (SortType != SortingType.ByPhase)
                                            {
                                                foreach (Phase ph in phasedProducts.Keys)
                                                {
                                                    if (phasedProducts[ph].FirstOrDefault(x => x.ID == pair.Item2.ID) != null)
                                                    {
                                                        pc.AddPhase(ph);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        
                                    }
                                }
                                // Wires are traced for every insert that has a header, whatever
                                // its type filter, group membership or existing state. In ByDesign
                                // mode all cable goes under "Wires", and otherwise it joins the
                                // insert's own section.
                                if (IncludeWires)
                                {
                                    if (SortType == SortingType.ByDesign)
                                    {
                                        header = "Wires";
                                    }

                                    //trace connections on this design
                                    List<ConnectionNode> trayNodes = Project.Instance.Connections.FindNodeAllWires(insert.ID, dd.ID);
                                    // For an expanded symbol group, every connection node on the
                                    // group's inner drawing is added to the insert's own wires.
                                    if (p.IsSymbolGroup && !DontLookInsideSymbolGroups)
                                    {
                                        var group = Project.Instance.SymGroupManager.GetGroup(p.ID);
                                        if(group != null)
                                        {
                                            var dwg = group.GetDrawDataForInsert(dd.ID, insert.ID);
                                            if(dwg!=null)
                                            {
                                                trayNodes.AddRange(Project.Instance.Connections.FindAllNodesOnDrawing(dwg.ID));
                                            }
                                        }
                                    }
                                    if (trayNodes != null)
                                    {

                                        


                                        foreach (ConnectionNode node in trayNodes)
                                        {
                                            // Existing wires are skipped unless existing items are
                                            // included or there is no phase manager to ask.
                                            if (IncludeExisting || Project.Instance.PhaseManager == null || !Project.Instance.PhaseManager.IsWireExisting(node))
                                            {
                                                Product wireProd = GetProduct(node.WireTypeID);
                                                if (wireProd != null)
                                                {

                                                    // Default-wire runs: Quantity counts runs, and the
                                                    // length details split them into per-length pieces
                                                    // or long-run footage. A non-positive length adds
                                                    // nothing.
                                                    if (wireProd.ID == wireType.ID)
                                                    {
                                                        double nodeLength = Project.Instance.Connections.GetWireLength(node, true, true);
                                                        if (nodeLength > 0)
                                                        {
                                                            //add it
                                                            if (!retItems.ContainsKey(header))
                                                            {
                                                                retItems.Add(header, new List<ProductCount>());
                                                            }

                                                            //See if we have the product
                                                            ProductCount pc = retItems[header].FirstOrDefault(x => x.ProductID == wireProd.ID);
                                                            if (pc == null)
                                                            {
                                                                pc = new ProductCount(wireProd, 0);
                                                                retItems[header].Add(pc);
                                                            }
                                                            // One run is counted here whichever length branch
                                                            // follows, so Quantity is the number of default-wire
                                                            // runs.
                                                            pc.Quantity++;
                                                            if (nodeLength > minWireLen)
                                                            {
                                                                // In ByDesign mode long runs are only collected and
                                                                // become spool details after the walk. In the other
                                                                // modes their length is summed as feet under the -1
                                                                // key.
                                                                if (IncludeNonPretermCAT5)
                                                                {
                                                                    if (SortType == SortingType.ByDesign)
                                                                    {
                                                                        itemQuantities.Add(nodeLength); //Needed to calculate the spools into and non pre terminated
                                                                    }
                                                                    else
                                                                    {
                                                                        if (pc.QuantityDetail == null)
                                                                        {
                                                                            pc.QuantityDetail = new Dictionary<double, LengthDetail>();
                                                                        }

                                                                        if (!pc.QuantityDetail.ContainsKey(-1))
                                                                        {
                                                                            // The -1 key holds the non pre terminated footage,
                                                                            // labelled with the row's catalog. The row is
                                                                            // remembered so its total can be rounded up at the
                                                                            // end.
                                                                            pc.QuantityDetail.Add(-1, new LengthDetail(pc.Catalog + " Non Pre Terminated", 0, "Non pre terminated cable in FT"));
                                                                            if (IncludeSpares && SortType == SortingType.ByDesign && wireProd.SparesByLength != null && wireProd.SparesByLength.ContainsKey(-1))
                                                                            {
                                                                                pc.QuantityDetail[-1].Spares = wireProd.SparesByLength[-1];
                                                                            }
                                                                            existProdCounts.Add(pc);
                                                                        }
                                                                        // Fractional feet accumulate here: for example, runs
                                                                        // of 120.4 and 130.3 give 250.7, which the final
                                                                        // pass rounds up to 251.
                                                                        pc.QuantityDetail[-1].Quantity += nodeLength;
                                                                    }
                                                                }
                                                                else if (retItems[header].Count == 1 && pc.Quantity == 1)
                                                                {
                                                                    retItems.Remove(header);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Short runs are bucketed by their exact measured
                                                                // length, so two 25 runs give detail[25].Quantity =
                                                                // 2, while 25.0 and 25.4 become separate details.
                                                                if (pc.QuantityDetail == null)
                                                                {
                                                                    pc.QuantityDetail = new Dictionary<double, LengthDetail>();
                                                                }

                                                                if (!pc.QuantityDetail.ContainsKey(nodeLength))
                                                                {
                                                                    pc.QuantityDetail.Add(nodeLength, new LengthDetail(nodeLength, 0, pc.Catalog));
                                                                    // Per-length spares come from the wire's
                                                                    // SparesByLength and are applied only in ByDesign
                                                                    // mode, when the bucket is first created.
                                                                    if (IncludeSpares && SortType == SortingType.ByDesign && (wireProd.SparesByLength != null && wireProd.SparesByLength.ContainsKey(nodeLength)))
                                                                    {
                                                                        pc.QuantityDetail[nodeLength].Spares = wireProd.SparesByLength[nodeLength];
                                                                    }
                                                                }
                                                                pc.QuantityDetail[nodeLength].Quantity++;
                                                            }
                                                        }
                                                    }
                                                    //For no indistinguishable wire types, Except Cat5
                                                    else if (!Cat5Only)
                                                    {
                                                        int lengthOverride = (int)Math.Round(Project.Instance.Connections.GetWireLength(node));
                                                        if (lengthOverride > 0)
                                                        {
                                                            //add it
                                                            if (!retItems.ContainsKey(header))
                                                            {
                                                                retItems.Add(header, new List<ProductCount>());
                                                            }

                                                            //See if we have the product
                                                            ProductCount pc = retItems[header].FirstOrDefault(x => x.ProductID == wireProd.ID);
                                                            if (pc == null)
                                                            {
                                                                pc = new ProductCount(wireProd, 0);
                                                                retItems[header].Add(pc);
                                                            }
                                                            pc.Quantity += lengthOverride;
                                                            // Spares are recomputed from the running total on
                                                            // each run, so the value left is for the final
                                                            // total.
                                                            if (IncludeSpares)
                                                            {
                                                                pc.Spares = wireProd.GetSpares(pc.Quantity);
                                                            }
                                                            // Each DC2DC run's rounded length is also credited
                                                            // to the 2C or 4C sub-row, chosen by whether its
                                                            // node ID is in the 4-conductor set. The sub-rows
                                                            // are matched by product reference, so there are at
                                                            // most two of them.
                                                            if(SeperateDc2DcCables)
                                                            {
                                                                if(wireProd.ID == dc2dcID)
                                                                {
                                                                    if(pc.subProducts == null)
                                                                    {
                                                                        pc.subProducts = new List<ProductCount>();
                                                                    }
                                                                    Product subProd = dc2dc4cIds.Contains(node.ID)? dc2dc4cProduct : dc2dc2cProduct;
                                                                    ProductCount subPc = pc.subProducts.FirstOrDefault(x => x.product == subProd);
                                                                    if (subPc == null)
                                                                    {
                                                                        subPc = new ProductCount(subProd, lengthOverride);
                                                                        pc.subProducts.Add(subPc);
                                                                    }
                                                                    else
                                                                    {
                                                                        subPc.Quantity += lengthOverride;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Products passing IsNECYDEXT150, either the insert itself or
                                    // members of a non-DCHUB symbol group, each add 150 to the
                                    // CAT6 row. For example, a group holding two of them adds 300.
                                    // Existing status is not consulted here.
                                    int nyd150Count = 0;


                                    if (p.IsNECYDEXT150())
                                    {
                                        nyd150Count++;
                                    }
                                    else if (p.IsSymbolGroup && !DontLookInsideSymbolGroups)
                                    {
                                        var group = Project.Instance.SymGroupManager.GetGroup(p.ID);

                                        if (group != null && !group.IsDCHUB)
                                        {
                                            foreach(var pair in group.GetInsertProductPairsForGroupInsert(dd.ID, insert.ID))
                                            {
                                                if (pair.Item1.IsNECYDEXT150())
                                                {
                                                    nyd150Count++;
                                                }
                                            }
                                        }
                                    }
                                    

                                    if (nyd150Count > 0)
                                    {
                                        // The CAT6 wire product is fetched, or created when the
                                        // catalog lacks one, and then counted under the current
                                        // header like any other wire.
                                        Product cat6 = GetOrCreateCAT6WireType();
                                        if (!retItems.ContainsKey(header))
                                        {
                                            retItems.Add(header, new List<ProductCount>());
                                        }

                                        //See if we have the product
                                        ProductCount pc = retItems[header].FirstOrDefault(x => x.ProductID == cat6.ID);
                                        if (pc == null)
                                        {
                                            pc = new ProductCount(cat6, 0);
                                            retItems[header].Add(pc);
                                        }
                                        pc.Quantity += 150 * nyd150Count;
                                    }
                                    
                                }
                            }
                        }
                    }
                }
            }

            // Reached with an empty list only when no drawings were supplied or every entry was
            // null. In that case a fresh empty map is returned and any service rows built above
            // are not.
            if (DrawDatas.Count <= 0)
            {
                return new Dictionary<string, List<ProductCount>>();
            }
            //Add product groups
            if (!IgnoreProductGroups && SortType == SortingType.ByDesign)
            {
                foreach (var pg in Project.Instance.ProdGroupManager.ProductGroups.Values)
                {
                    //add product groups
                    Product groupProd = GetProduct(pg.GroupProdID);
                    if (groupProd != null)
                    {
                        if (groupProd.Hidden && !IncludeHiddenProducts) continue;
                        ProductCount pc = new ProductCount(groupProd, Project.Instance.ProdGroupManager.GetGroupQuantity(pg.ID));
                        if (!retItems.ContainsKey("Controls"))
                        {
                            retItems.Add("Controls", new List<ProductCount>());
                        }
                        retItems["Controls"].Add(pc);
                    }
                }
            }

            //fix the spare calcs, Round up
            if (IncludeWires && existProdCounts.Count > 0)
            {
                foreach (var pc in existProdCounts)
                {
                    if (pc.QuantityDetail != null && pc.QuantityDetail.ContainsKey(-1))
                    {
                        pc.QuantityDetail[-1].Quantity = Math.Ceiling(pc.QuantityDetail[-1].Quantity);
                    }
                }
            }


            // The spool pass runs when long runs were collected, or when spool spares are
            // configured under key 1000. It finds or creates the default-wire row under "Wires".
            if (IncludeWires)
            {
                if (itemQuantities.Count > 0 || (wireType.SparesByLength != null && wireType.SparesByLength.ContainsKey(1000)))
                {
                    if (!retItems.ContainsKey("Wires"))
                    {
                        retItems.Add("Wires", new List<ProductCount>());
                    }

                    //See if we already added a default wireType (CAT5)
                    ProductCount pc = retItems["Wires"].FirstOrDefault(x => x.ProductID == wireType.ID);
                    // If the default cable row is not found in "Wires", a new row is created and
                    // added to the result.
                    if (pc == null)
                    {
                        pc = new ProductCount(wireType, 0);
                        retItems["Wires"].Add(pc);
                    }
                    if (pc.QuantityDetail == null)
                    {
                        pc.QuantityDetail = new Dictionary<double, LengthDetail>();
                    }

                    // Long-run lengths are converted into detail entries by spool length. The
                    // results overwrite any existing detail with the same key.
                    Dictionary<double, LengthDetail> newQtys = Project.Instance.Connections.ConvertSpoolLengths(1000, itemQuantities, wireType.Catalog);
                    if (newQtys != null)
                    {
                        foreach (double d in newQtys.Keys)
                        {
                            pc.QuantityDetail[d] = newQtys[d];
                        }
                    }
                    // In ByDesign mode the spool detail at key 1000 carries the configured spare
                    // spools, and is created when it is missing. Its note reads, for a cut-off of
                    // 100, "{catalog} Spool used for runs over 100'."
                    if (IncludeSpares && SortType == SortingType.ByDesign && (wireType.SparesByLength != null && wireType.SparesByLength.ContainsKey(1000)))
                    {
                        if (!pc.QuantityDetail.ContainsKey(1000))
                        {
                            pc.QuantityDetail.Add(1000, new LengthDetail(1000, 0, string.Format("{1} Spool used for runs over {0}'.", minWireLen, wireType.Catalog)));
                        }
                        pc.QuantityDetail[1000].Spares = wireType.SparesByLength[1000];
                    }
                }
            }

                // Sums quantities per product across all headers for controls and luminaires. For
                // example, a control with 3 under one room and 2 under another totals 5. Only the
                // separate spares section reads this.
                Dictionary<int, int> proCount = new Dictionary<int, int>();
            //get the non-zero counts, so that zero products don't get spares calcs
            foreach (string header in retItems.Keys)
            {
                foreach (ProductCount pc in retItems[header])
                {
                    if (proCount.ContainsKey(pc.product.ID))
                    {
                        proCount[pc.product.ID] += pc.Quantity;
                    }
                    else if (pc.product.Type == Product.ObjectType.Control || pc.product.Type == Product.ObjectType.Luminaire)
                    {
                        proCount.Add(pc.product.ID, pc.Quantity);
                    }
                }
            }

            //Add all products from the schedule for zeros, and empty Location grouping
            if (SortType == SortingType.ByDesign && (IncludeControls | IncludeLuminaires))
            {
                // Each symbol group item gets a row whose quantity is the number of its group
                // inserts. Missing and DCHUB groups are skipped, and zero-quantity rows appear
                // only with IncludeZeros.
                if (AddGroupForSymbolGroups)
                {
                    foreach (var item in Items.Where(x => x.IsSymbolGroup))
                    {
                        if (item.Hidden && !IncludeHiddenProducts) continue;
                        var group = Project.Instance.SymGroupManager.GetGroup(item.ID);
                        if (group == null || group.IsDCHUB)
                            continue;
                        ProductCount pc = new ProductCount(item, group.GetGroupInserts().Length);
                        if (pc.Quantity > 0 || IncludeZeros)
                        {
                            if (!retItems.ContainsKey("Symbol Groups"))
                            {
                                retItems.Add("Symbol Groups", new List<ProductCount>());
                            }

                            retItems["Symbol Groups"].Add(pc);
                        }
                    }
                }

                if (IncludeZeros)
                {
                    // & binds tighter than ||, so this selects controls when controls are
                    // requested or luminaires when luminaires are requested. Products already
                    // counted and product-group products are skipped.
                    foreach (Product p in schedule.Where(x => x.Type == Product.ObjectType.Control & IncludeControls || x.Type == Product.ObjectType.Luminaire & IncludeLuminaires))
                    {
                        //add products not in the used list
                        if (!usedProds.Contains(p.ID) && !p.IsProductGroup)
                        {
                            if (p.Hidden && !IncludeHiddenProducts) continue;
                            // A symbol group product is kept only when its group exists and is
                            // either a DCHUB or is not looked into. Otherwise its members were
                            // counted in its place.
                            if (p.IsSymbolGroup)
                            {
                                var group = Project.Instance.SymGroupManager.GetGroup(p.ID);
                                if (group == null || (!DontLookInsideSymbolGroups && !group.IsDCHUB))
                                {
                                    continue;
                                }
                            }
                            ProductCount pc = new ProductCount(p, 0);

                            if (IncludeSpares && !groupSparesSep)
                            {
                                pc.Spares = p.GetSpares(0);
                            }
                            if (!retItems.ContainsKey("Controls"))
                            {
                                retItems.Add("Controls", new List<ProductCount>());
                            }

                            retItems["Controls"].Add(pc);
                        }
                    }
                }
                //just add item with spares not in the usedlist
                else if (IncludeSpares && !groupSparesSep)
                {
                    foreach (Product p in schedule.Where(x => x.GetSpares(0) > 0 && (x.Type == Product.ObjectType.Control & IncludeControls || x.Type == Product.ObjectType.Luminaire & IncludeLuminaires)))
                    {
                        if (!usedProds.Contains(p.ID))
                        {
                            if (p.Hidden && !IncludeHiddenProducts) continue;
                            ProductCount pc = new ProductCount(p, 0);
                            pc.Spares = p.GetSpares(0);
                            if (!retItems.ContainsKey("Controls"))
                            {
                                retItems.Add("Controls", new List<ProductCount>());
                            }
                            retItems["Controls"].Add(pc);
                        }
                    }
                }
            }

            //make separate sparesSection
            if (IncludeSpares & groupSparesSep)
            {
                foreach (Product p in schedule.Where(x => x.Type == Product.ObjectType.Control || x.Type == Product.ObjectType.Luminaire))
                {
                    if (p.Hidden && !IncludeHiddenProducts) continue;
                    int amtToAdd = 0;
                    if (proCount.ContainsKey(p.ID))
                    {
                        amtToAdd = p.GetSpares(proCount[p.ID]);
                    }
                    else
                    {
                        amtToAdd = p.GetSpares(0);
                    }
                    if (amtToAdd > 0)
                    {
                        if (!retItems.ContainsKey("Spares"))
                        {
                            retItems.Add("Spares", new List<ProductCount>());
                        }

                        ProductCount pc = new ProductCount(p, 0);
                        pc.Spares = amtToAdd;
                        retItems["Spares"].Add(pc);
                    }
                }
            }


            // In ByDesign mode, wire products not counted during the walk may still need rows for
            // their configured spares.
            if (IncludeWires && SortType == SortingType.ByDesign)
            {
                // Collects every wire product that already has a row in any section, so the
                // schedule pass below adds nothing for them.
                HashSet<int> usedWiresIds = new HashSet<int>();
                foreach(var pcList in retItems.Values)
                {
                    foreach(var pc in pcList)
                    {
                        if(pc.product.Type == Product.ObjectType.Wire)
                        {
                            usedWiresIds.Add(pc.ProductID);
                        }
                    }
                }
                //For all other products, get products with a spares number, and not a custom length
                foreach (Product p in GetSchedule(Product.ObjectType.Wire))
                {
                    if (!usedWiresIds.Contains(p.ID))
                    {
                        if (!Cat5Only || p.ID == wireType.ID)
                        {
                            // A row is built with one detail per length that has positive spares.
                            // Footage (-1) gets the non pre terminated label and the spool key
                            // 1000 is left out. If the spool key is the only positive one, the row
                            // is still added with no details.
                            if (p.SparesByLength != null)
                            {
                                if (p.SparesByLength.Values.Any(x => x > 0))
                                {
                                    ProductCount pc = new ProductCount(p, 0);
                                    foreach (var lenPair in p.SparesByLength)
                                    {
                                        if (lenPair.Value > 0)
                                        {
                                            LengthDetail ld;
                                            if (lenPair.Key == -1)
                                            {
                                                ld = new LengthDetail(pc.Catalog + " Non Pre Terminated", 0, "Non pre terminated cable in FT");
                                            }
                                            else if (lenPair.Key == 1000) //Skip the spool as not used
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                ld = new LengthDetail(lenPair.Key, 0, pc.Catalog);
                                            }
                                            if (IncludeSpares)
                                            {
                                                ld.Spares = lenPair.Value;
                                            }
                                            if (pc.QuantityDetail == null)
                                            {
                                                pc.QuantityDetail = new Dictionary<double, LengthDetail>();
                                            }
                                            pc.QuantityDetail.Add(lenPair.Key, ld);
                                        }
                                    }
                                    if (!retItems.ContainsKey("Wires"))
                                    {
                                        retItems.Add("Wires", new List<ProductCount>());
                                    }
                                    retItems["Wires"].Add(pc);
                                }
                            }

                            // Spares at quantity zero add another, separate row, or a plain zero
                            // row when IncludeZeros is set. A wire can therefore end up with both
                            // a per-length row and this row.
                            if (p.GetSpares(0) > 0)
                            {
                                if (!retItems.ContainsKey("Wires"))
                                {
                                    retItems.Add("Wires", new List<ProductCount>());
                                }

                                ProductCount pc = new ProductCount(p, 0);
                                if (IncludeSpares)
                                {
                                    pc.Spares = p.GetSpares(0);
                                }
                                retItems["Wires"].Add(pc);
                            }
                            else if (IncludeZeros)
                            {
                                if (!retItems.ContainsKey("Wires"))
                                {
                                    retItems.Add("Wires", new List<ProductCount>());
                                }
                                ProductCount pc = new ProductCount(p, 0);
                                retItems["Wires"].Add(pc);
                            }
                        }
                    }
                }

                //Check to see if we have any spools, and update the spare count
                if (retItems.ContainsKey("Wires") && retItems["Wires"].Count > 0)
                {
                    ProductCount SpoolProd = retItems["Wires"].FirstOrDefault(x => x.ProductID == wireType.ID);
                    if(SpoolProd != null && wireType.SparesByLength != null)
                    {
                        foreach(var kvp in wireType.SparesByLength)
                        {
                            if (SpoolProd.QuantityDetail == null || ( !SpoolProd.QuantityDetail.ContainsKey(kvp.Key) && kvp.Value > 0))
                            {
                                //Add a LenthdDetail for the product, and add the sparecount 
                                LengthDetail ld;
                                if (kvp.Key == -1)
                                {
                                    ld = new LengthDetail(SpoolProd.Catalog + " Non Pre Terminated", 0, "Non pre terminated cable in FT");
                                }
                                else if (kvp.Key == 1000) //Skip the spool as not used
                                {
                                    continue;
                                }
                                else
                                {
                                    // Detail entries added here carry the fixed "CAT5" label
                                    // rather than the wire's catalog.
                                    ld = new LengthDetail(kvp.Key, 0, "CAT5");
                                }
                                if (IncludeSpares)
                                {
                                    ld.Spares = kvp.Value;
                                }
                                if (SpoolProd.QuantityDetail == null)
                                {
                                    SpoolProd.QuantityDetail = new Dictionary<double, LengthDetail>();
                                }
                                SpoolProd.QuantityDetail.Add(kvp.Key, ld);

                            }
                        }
                    }
                    
                }
            }

            // The map holds every section created above. Headers whose lists ended up empty, such
            // as an empty Services section, are returned as they are.
            return retItems;
        }
    }


}
