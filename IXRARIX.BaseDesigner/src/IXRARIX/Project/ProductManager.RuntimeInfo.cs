using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Project;
using static IXRARIX.BaseDesigner.Products.WireConnectionRule;

namespace IXRARIX.Project
{
    /// <summary>
    /// Not backed up, this class is only for tracking various run-times information you may query.
    /// This is not an exhaustive list, just things that seemed useful despite not being feasible to otherwise recalculate given recalculating them would require copious amounts of loops and context.
    /// </summary>
    public partial class ProductManager
    {
        public HashSet<int> FindAll4CDC2DCNodeIDs()
        {
            //find the the wire type
            var wire = this.GetWire(WireConnectionRule.ConnectionWire.DC2DC);
            if (wire == null)
            {
                return new HashSet<int>();
            }

            //get all the DC hub NIOs in the design so we can scan the connection tree for nodes that reference them
            var dcNIOIDs = new HashSet<int>(); //nio product ids
            foreach (var i in Items.Where(x => x.IsDCHubNio()))
            {
                dcNIOIDs.Add(i.ID);
            }

            //find all the DCHUB symbol groups that contain one of the nio groups
            var dchub4CDrawIDs = new HashSet<int>();
            foreach (var sg in Project.Instance.SymGroupManager.GetAllGroups())
            {
                if (sg.IsDCHUB == true)
                {
                    //if the sg has at least one nio in it...
                    if (Project.Instance.GetDrawingData(sg.InternalDrawID).EntMgr.Products.FirstOrDefault(x => dcNIOIDs.Contains(x.ProductID)) != null)
                    {
                        dchub4CDrawIDs.Add(sg.InternalDrawID);
                        //add the insert draw IDs
                        foreach (var ins in sg.GetInsertDrawDataIDs())
                        {
                            dchub4CDrawIDs.Add(ins);
                        }
                    }
                }
            }

            //now we have all the draw datas that are DC Hubs and Symbols
            //the only nodes we want to return are ones that are in a common cable run with somewhere with a dchubxxx product in it
            var all4CDCNodes = new HashSet<int>();
            foreach (var root in Project.Instance.Connections.ConnectionTree)
            {
                if (root.WireTypeID == wire.ID)
                {
                    //found a type 4 wire that might be in a cable run with 4 drawings
                    var runNodes = new HashSet<int>();
                    DCHUBCableWalk(root, ref dchub4CDrawIDs, ref runNodes, out var runIs4CDC);
                    if (runIs4CDC == true)
                    {
                        foreach (var n in runNodes)
                        {
                            all4CDCNodes.Add(n);
                        }
                    }
                }
            }

            return all4CDCNodes;
        }
        void DCHUBCableWalk(ConnectionNode node, ref HashSet<int> dchub4CDrawIDs, ref HashSet<int> runNodes, out bool runIs4C)
        {
            if (node == null)
            {
                runIs4C = false;
                return;
            }

            runNodes.Add(node.ID);

            runIs4C = dchub4CDrawIDs.Contains(node.DrawingID);

            foreach (var c in node.Children)
            {
                DCHUBCableWalk(c, ref dchub4CDrawIDs, ref runNodes, out var recursiveRunIs4C);
                if (recursiveRunIs4C == true)
                {
                    runIs4C = true;
                    //dont break, need to search all children
                }
            }
        }

        Dictionary<DrawingEntity, string> GetProductBridgeGroups()
        {
            Dictionary<DrawingEntity, string> results = new Dictionary<DrawingEntity, string>();
            var defWire = GetDefaultWireType(true);
            if (defWire == null)
            {
                return results;
            }
            foreach (ConnectionNode node in Project.Instance.Connections.ConnectionTree)
            {
                if (node.WireTypeID == defWire.ID)
                {
                    GetProductBridgeGroupsWalk(node, ref results);
                }
            }

            return results;
        }

        void GetProductBridgeGroupsWalk(ConnectionNode node, ref Dictionary<DrawingEntity, string> results, string lastNetworkName = "Standalone Devices")
        {
            if (node == null)
            {
                return;
            }
            Product cnode = GetProduct(node.Product.ProductID);
            if (cnode != null)
            {
                if (cnode.IsNetworkLevel())
                {
                    lastNetworkName = "Bridge " + (string.IsNullOrWhiteSpace(node.Product.Name) == true ? "Unnamed Bridge" : node.Product.Name);
                }
                else
                {
                    //got a device that is not a network dev itself
                    results[new DrawingEntity(node.DrawingID, node.Product)] = lastNetworkName;
                }
            }

            foreach (ConnectionNode p in node.Children)
            {
                if (cnode != null && cnode.IsNetworkLevel())
                {
                    lastNetworkName = "Bridge " + (string.IsNullOrWhiteSpace(node.Product.Name) == true ? "Unnamed Bridge" : node.Product.Name) + ", Port " + p.ChildNumber;
                }

                GetProductBridgeGroupsWalk(p, ref results, lastNetworkName);
            }
        }

        /// <summary>
        /// Gets the first Bridge name that does not exist in the project
        /// </summary>
        /// <returns>name</returns>
        public string GetNextBridgeTag()
        {
            List<Product> bridgeProds = new List<Product>();
            List<ProductInsert> bridgeInsts = new List<ProductInsert>();
            List<string> bridgeNames = new List<string>();

            foreach (var sch in this.schedule)
            {
                if (sch.IsNetworkLevel() == true && sch.IsBridge() == true)
                {
                    bridgeProds.Add(sch);
                }
            }

            foreach (var bp in bridgeProds)
            {
                foreach (var bpi in GetAllProductInstances(bp.ID))
                {
                    if (bpi.Ent is ProductInsert && string.IsNullOrWhiteSpace(((ProductInsert)((object)bpi.Ent)).Name) == false)
                    {
                        bridgeInsts.Add(bpi.Ent as ProductInsert);
                        bridgeNames.Add(((ProductInsert)((object)bpi.Ent)).Name);
                    }
                }
            }
            
            int suf = bridgeNames.Count + 1;
            string lbl = $"{Project.Instance.settings.User.BridgeNamingConvention}{suf}";
            while (bridgeNames.Contains(lbl) == true)
            {
                suf++;
                lbl = $"{Project.Instance.settings.User.BridgeNamingConvention}{suf}";
            }
            return lbl;
        }
        /// <summary>
        /// Gets the first gateway name that does not exist in the project
        /// </summary>
        /// <returns>name</returns>
        public string GetNextGatewayTag()
        {
            List<Product> gatewayProds = new List<Product>();
            List<ProductInsert> gatewayInsts = new List<ProductInsert>();
            List<string> gatewayNames = new List<string>();

            foreach (var sch in this.schedule)
            {
                if (sch.IsNetworkLevel() == true && sch.IsGateway() == true)
                {
                    gatewayProds.Add(sch);
                }
            }

            foreach (var gp in gatewayProds)
            {
                foreach (var gpi in GetAllProductInstances(gp.ID))
                {
                    if (gpi.Ent is ProductInsert && string.IsNullOrWhiteSpace(((ProductInsert)((object)gpi.Ent)).Name) == false)
                    {
                        gatewayInsts.Add(gpi.Ent as ProductInsert);
                        gatewayNames.Add(((ProductInsert)((object)gpi.Ent)).Name);
                    }
                }
            }

            int suf = gatewayNames.Count + 1;
            string lbl = $"{Project.Instance.settings.User.NECYNamingConvention}{suf}";
            while (gatewayNames.Contains(lbl) == true)
            {
                suf++;
                lbl = $"{Project.Instance.settings.User.NECYNamingConvention}{suf}";
            }
            return lbl;
        }
        /// <summary>
        /// Gets the first radio name that does not exist in the project
        /// </summary>
        /// <returns>name</returns>
        public string GetNexRadioTag()
        {
            List<Product> radioProds = new List<Product>();
            List<ProductInsert> radioInsts = new List<ProductInsert>();
            List<string> radioNames = new List<string>();

            foreach (var sch in this.schedule)
            {
                if (sch.IsGateway() == false && sch.IsBridge() == false && sch.IsRadio() == true)
                {
                    radioProds.Add(sch);
                }
            }

            foreach (var rp in radioProds)
            {
                foreach (var rpi in GetAllProductInstances(rp.ID))
                {
                    if (rpi.Ent is ProductInsert && string.IsNullOrWhiteSpace(((ProductInsert)((object)rpi.Ent)).Name) == false)
                    {
                        radioInsts.Add(rpi.Ent as ProductInsert);
                        radioNames.Add(((ProductInsert)((object)rpi.Ent)).Name);
                    }
                }
            }

            int suf = radioNames.Count + 1;
            string lbl = $"{Project.Instance.settings.User.RadioNamingConvention}{suf}";
            while (radioNames.Contains(lbl) == true)
            {
                suf++;
                lbl = $"{Project.Instance.settings.User.RadioNamingConvention}{suf}";
            }
            return lbl;
        }

        /// <summary>
        /// Find the first available DCHUB name in sequence for this project.
        /// DCHUB1 -> DCHUB2...each time asking each hub if it has that name already assigned, keep the first unassigned name.
        /// </summary>
        public string GetNextDCHubTag()
        {

            List<Product> hubProds = new List<Product>();
            List<ProductInsert> hubInsts = new List<ProductInsert>();
            List<string> hubNames = new List<string>();

            foreach (var sch in this.schedule)
            {
                if (sch.IsDCHub() == true)
                {
                    hubProds.Add(sch);
                }
            }

            foreach (var hp in hubProds)
            {
                foreach (var hpi in GetAllProductInstances(hp.ID))
                {
                    if (hpi.Ent is ProductInsert && string.IsNullOrWhiteSpace(((ProductInsert)((object)hpi.Ent)).Name) == false)
                    {
                        hubInsts.Add(hpi.Ent as ProductInsert);
                        hubNames.Add(((ProductInsert)((object)hpi.Ent)).Name);
                    }
                }
            }

            int suf = 1;
            string lbl = "";
            do
            {
                lbl = $"{Project.Instance.settings.User.DCHUBNamingConvention}{suf}";
                suf++;
            } while (hubNames.Contains(lbl) == true);
            return lbl;
        }

        public List<DrawingEntity> GetAllProductInstances(int productID)
        {
            List<DrawingEntity> results = new List<DrawingEntity>();
            foreach (var data in Project.Instance.GetLayoutOrSymbolGroupDesignerData())
            {
                var insts = from x in data.EntMgr.Products where x.ProductID == productID select x;
                if (insts != null)
                {
                    foreach (var ins in insts)
                    {
                        results.Add(new DrawingEntity(data.ID, ins));
                    }
                }
            }
            return results;
        }

        public HashSet<Product> GetAllWireTypes()
        {
            HashSet<Product> hs = new HashSet<Product>();
            if (this.schedule == null)
            {
                return hs;
            }
            foreach (Product prod in this.schedule)
            {
                if (prod.Type == Product.ObjectType.Wire)
                {
                    hs.Add(prod);
                }
            }
            return hs;
        }
        public List<Product> GetAllLuminaires()
        {
            return (from x in this.schedule where x.Type == Product.ObjectType.Luminaire select x).ToList<Product>();
        }
        public List<Product> GetAllServiceItems()
        {
            List<Product> list = new List<Product>();
            if (this.Items != null)
            {
                foreach (Product product in this.schedule)
                {
                    if (product.Type == Product.ObjectType.Service)
                    {
                        list.Add(product);
                    }
                }
            }
            return (from x in list orderby x.Label select x).ToList<Product>();
        }
        public Product GetServiceType(string catalog)
        {
            if (this.serviceTypes != null && catalog != null)
            {
                string catalog2 = catalog.ToLower();
                foreach (Product product in this.serviceTypes)
                {
                    if (product.Type == Product.ObjectType.Service && product.Catalog != null && product.Catalog.ToLower() == catalog2)
                    {
                        return product;
                    }
                }
                Product product2 = new Product(-1, Product.ObjectType.Service, "")
                {
                    Catalog = catalog,
                    ShortDescription = "",
                    Category = "Service",
                    Manufacturer = "Jalrotra Brands",
                    SpecSheetFile = "",
                    DataPath = "custom\\" + System.Guid.NewGuid().ToString()
                };
                this.serviceTypes.Add(product2);
                return product2;
            }
            return null;
        }
        public void LoadServiceTypes()
        {
            this.serviceTypes = new List<Product>();
            string path = System.IO.Path.Combine(Project.Instance.Properties.CommonApplicationPath, "Products\\Services\\services.xlsx");
            if (!System.IO.File.Exists(path))
            {
                this.serviceTypes = null;
                return;
            }
            System.Data.DataTable dataTableFromExcel = IXRARIX.Common.ExcelHelper.GetDataTableFromExcel(path, true);
            if (dataTableFromExcel != null && dataTableFromExcel.Columns.Count == 3 && dataTableFromExcel.Rows.Count > 0)
            {
                HashSet<string> hashSet = new HashSet<string>();
                foreach (object row in dataTableFromExcel.Rows)
                {
                    System.Data.DataRow dataRow = row as System.Data.DataRow;
                    if (dataRow != null && !string.IsNullOrWhiteSpace((string)dataRow[0]) && !string.IsNullOrWhiteSpace((string)dataRow[1]) && !string.IsNullOrWhiteSpace((string)dataRow[2]) && !hashSet.Contains((string)dataRow[0]))
                    {
                        hashSet.Add((string)dataRow[0]);
                        this.serviceTypes.Add(new Product(-1, Product.ObjectType.Service, "")
                        {
                            Catalog = (string)dataRow[0],
                            ShortDescription = "",
                            LongDescription = (string)dataRow[1],
                            Category = "Service",
                            Manufacturer = "Jalrotra Brands",
                            SpecSheetFile = "",
                            SpecSheetURL = (string)dataRow[2],
                            ProductPageURL = (string)dataRow[2],
                            DataPath = "custom\\" + System.Guid.NewGuid().ToString()
                        });
                    }
                }
                this.serviceTypes = this.serviceTypes.OrderBy(x => x.Catalog, new IXRARIX.Common.CompoundStringCompare()).ToList<Product>();
                return;
            }
            this.serviceTypes = null;
        }

        public void LoadTimePerCatalog()
        {
            timePerCatalogTable = null;
            var refTimePath = System.IO.Path.Combine(System.IO.Path.Combine(Project.Instance.Properties.CommonApplicationPath, "Products\\Services\\"), "timePerCatalog.xlsx");
            if (System.IO.File.Exists(refTimePath) == false)
            {
                return;
            }
            var refTimeTable = IXRARIX.Common.ExcelHelper.GetDataTableFromExcel(refTimePath, true);
            if (refTimeTable != null && refTimeTable.Columns.Count == 2 && refTimeTable.Rows.Count > 0)
            {
                timePerCatalogTable = refTimeTable;
            }
        }

        /// <summary>
        /// recalc the running time variable to the xpoint fixture rates
        /// </summary>
        public void RecalcNumXpointFixtures()
        {
            numXpointFixtures = 0;
            var lumins = this.GetSchedule(Product.ObjectType.Luminaire);
            foreach (var prod in lumins)
            {
                //if the product is a xpoint, inc count.
                if (prod.IsXpoint() == true)
                {
                    this.numXpointFixtures++;
                }
            }
        }

        /// <summary>
        /// Counts the placed nLight enabled devices that are connected to a network versus the standalone ones.
        /// </summary>
        /// <param name="includeNLightAir">check the room radio assignment of nLight Air devices that are not in the wired tree</param>
        /// <returns>networked count, standalone count</returns>
        public Tuple<int, int> GetNumberOfDevicesNetworkedVsStandalone(bool includeNLightAir = true)
        {
            int networked = 0;
            int standalone = 0;
            //find the dx0 wire in the wire table to save memory and avoid constant loops comparing ID's to Product Objects
            var type4 = this.GetDefaultWireType(true);   //if neoc*-4 exists, then this will be that, else we try find a neoc*-4 format item and then fallback to something like neoc*, whatever neoc* means
            if (type4 == null)
            {
                //no nlight enabled product please
                return new Tuple<int, int>(0, 0);
            }

            //loop over all the luminaires in the project, we only care about luminaires.
            foreach (var prod in schedule)
            {
                if (prod.Type == Product.ObjectType.Luminaire || prod.Type == Product.ObjectType.Control)
                {
                    if (prod.IsnLightEnabled() == false)
                    {
                        //skip this prod
                        continue;
                    }
                    if (prod.IsNetworkLevel() == true)
                    {
                        //skip the product type, we're only looking for luminaires or control devices.
                        continue;
                    }
                    var insts = GetAllProductInstances(prod.ID);
                    if (insts != null && insts.Count > 0)
                    {
                        foreach (var drawEnt in insts)
                        {
                            var tree = Project.Instance.Connections.FindProductNode(drawEnt.EntityID, drawEnt.DrawingID, type4.ID);
                            if (tree == null)
                            {
                                //if a product is not in the nlight tree at all and is nlight enabled its standalone
                                if (includeNLightAir == true && prod.IsnLightAir() == true)
                                {
                                    //200CSDrawing has no model space, breaks null reference to GetAllProdcutInstances
                                    var drawData = Project.Instance.GetDrawingData(drawEnt.DrawingID);
                                    if (drawData == null || drawData.EntMgr == null)
                                    {
                                        standalone++;
                                        continue;
                                    }
                                    BaseDesigner.Drawing.Room foundRoom = null;
                                    var roomToProds = drawData.EntMgr.GetProductsGroupedByRoom();

                                    foreach (var r in roomToProds.Keys)
                                    {
                                        var foundProd = roomToProds[r].FirstOrDefault(x => x.ID == drawEnt.EntityID);
                                        if (foundProd != null)
                                        {
                                            foundRoom = r;
                                            break;
                                        }
                                    }
                                    if (foundRoom != null)
                                    {
                                        //get if the room is assigned radio, if it is, then it is networked - dont stop loop search, this is searching for multiple copies of a product
                                        var groupedAssignment = Project.Instance.Connections.AirConnectionTree.GetRoomRadio(foundRoom.ID, drawEnt.DrawingID );
                                        if (groupedAssignment.HasValue == true)
                                        {
                                            networked++;
                                            continue;
                                        }
                                        else
                                        {
                                            standalone++;
                                        }
                                    }
                                    else
                                    {
                                        standalone++;
                                    }
                                }
                                else
                                {
                                    standalone++;
                                }
                                continue;
                            }
                            //if not null, there will will parent eventually, else this logic is wrong
                            var res = tree;
                            while (res.Parent != null)
                            {
                                res = res.Parent;
                            }
                            var net = GetProduct(res.Product.ProductID);
                            if (net != null && net.IsNetworkLevel() == true)
                            {
                                networked++;
                            }
                            else
                            {
                                standalone++;
                            }
                        }

                    }
                    //else not inserted into model space, skip
                }
            }
            return new Tuple<int, int>(networked, standalone);
        }
        /// <summary>
        /// Return the time it will take per catalog number in minutes
        /// -1 means n/a
        /// </summary>
        public double GetTimePerProduct(Product prod)
        {
            if (prod == null)
            {
                return -1;
            }

            if (prod.Type == Product.ObjectType.Luminaire)
            {
                IXRARIX.BaseDesigner.Products.ConnectivityProperties prop = prod.GetProperty<IXRARIX.BaseDesigner.Products.ConnectivityProperties>();

                //for now to make the 90500 happy, just return 2.4 ms per nlight device.
                double networkSize = 1;
                if (prop != null)
                {
                    networkSize = prop.NetworkSize;
                    if (networkSize < 1)
                    {
                        networkSize = 1;
                    }
                }
                if (prod.IsnLightAir() == true)
                {
                    //Air fixtures have 2.6 minutes each if in a sensor, network size means every 6 luminaires there is a sensor
                    return 2.6 * networkSize;
                }
                if (prod.IsnLightEnabled() == true)
                {
                    //2.4 minutes per device for luminaires //non air non xpoint
                    return 2.4 * networkSize;
                }
                if (prod.IsXpoint() == true)
                {
                    //xpoint non air
                    return 2.4;
                }
                if (prop != null)
                {
                    if (prop.WireConnectionRules != null)
                    {
                        if (prop.WireConnectionRules.ContainsKey(ConnectionWire.DALI))
                        {
                            //4m for direct to luminaire and scenes
                            return 4.8;
                        }
                    }
                }
                return 0;
            }

            if (prod.Type == Product.ObjectType.Control)
            {
                //90500 data set says
                //--------------------
                //Device Programming - 2.4min per device
                //Adding RTU/Radio/NECY/nIOR/BACNET/Modbus - 10min per gateway
                //Adding Sensor/Dimming/Switch/Keypad - 2.8min per device 
                //Adding NIO - 10min per device
                //end to end dc powerer - 10min per dc hub
                //est. programming time for xpoints - 2.4min per device
                //est. programming time for other dc hub luminaires - 4.8min per device
                //other programming time for bacnet bridges and dc hubs is unknown
                var cat = prod.Catalog;
                if (string.IsNullOrWhiteSpace(cat))
                {
                    //empty catalog means we have no clue what it might be match in the regex.
                    return -1;
                }
                if (timePerCatalogTable == null)
                {
                    this.LoadTimePerCatalog();
                    if (timePerCatalogTable == null)
                    {
                        //no file
                        return -1;
                    }
                }
                //special hard coded case of nECY gateways
                var gatewayRegex = new System.Text.RegularExpressions.Regex("^nECY.*SVEA.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (gatewayRegex.IsMatch(cat) == true)
                {
                    var pt = GetNumberOfDevicesNetworkedVsStandalone();
                    var n = (double)pt.Item1;
                    var s = (double)pt.Item2;
                    if (n > 0 || s > 0)
                    {
                        var per = n / (n + s);
                                               //165 - 225 minutes based on %.
                        var gatewayMinutes = 165 + (per * (60));
                        return gatewayMinutes;
                    }
                    //no nlight enabled devices counted, no estimate
                    return -1;
                }
                var minDCProgramming = new System.Text.RegularExpressions.Regex("^XPA CM.*B.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                //xpoint DC Hubs have 4.8 minutes for the first 200 devices regardless of count for dc commissioning
                //     have 2.4 minutes for however many devices above the first 200.
                //per the 90500 service order system README.MD
                var regex2 = new System.Text.RegularExpressions.Regex("^XPA SBO.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                var regex3 = new System.Text.RegularExpressions.Regex("^XPA SIAC.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                var regex4 = new System.Text.RegularExpressions.Regex("^XPA DS ES7.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                var regex5 = new System.Text.RegularExpressions.Regex("^XPA DS SBG.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                var regex6 = new System.Text.RegularExpressions.Regex("^XPA RL.*DSI.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                var regex7 = new System.Text.RegularExpressions.Regex("^XPA RP20.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                //fault this product into the service order
                if (minDCProgramming.IsMatch(cat) == true || regex2.IsMatch(cat) == true || regex3.IsMatch(cat) == true
                    || regex4.IsMatch(cat) == true || regex5.IsMatch(cat) == true || regex6.IsMatch(cat) == true || regex7.IsMatch(cat) == true
                    )
                {
                    if (this.numXpointFixtures >= 200)
                    {
                        return 2.4;
                    }
                    else
                    {
                        return 4.8;
                    }
                }

                //general lookup table implementation, the table has catalog patterns and the minutes for each

                double totalTimePerCategory = 0;
                bool foundRgx = false;
                foreach (System.Data.DataRow dRow in timePerCatalogTable.Rows)
                {
                    if (dRow == null)
                    {
                        continue;
                    }
                    //column 0 is the regex
                    var column = dRow[0] as string;
                    if (string.IsNullOrWhiteSpace(column) == true)
                    {
                        //dont search empty columns
                        continue;
                    }
                    var prodRgx = new System.Text.RegularExpressions.Regex(ProductManager.WildcardToRegex(column), System.Text.RegularExpressions.RegexOptions.IgnoreCase); //asterisk operator means 0 or more alphanumeric
                    if (prodRgx.IsMatch(cat) == false)
                    {
                        continue;
                    }
                    foundRgx = true;
                    double timePerCat = 0;
                    column = dRow[1] as string;
                    if (column != null)
                    {
                        double.TryParse(column, out timePerCat);
                        if (timePerCat > 0)
                        {
                            totalTimePerCategory += timePerCat;
                        }
                    }
                }
                if (totalTimePerCategory < 0 || (totalTimePerCategory == 0 && foundRgx == false))
                {
                    //no valid match
                    return -1;
                }
                return totalTimePerCategory;
            }
            return 0;
        }

        public static string WildcardToRegex(string pattern)
        {
            return "^" + System.Text.RegularExpressions.Regex.Escape(pattern)
                                        .Replace("\\*", ".*")   // Convert * to .*
                                        .Replace("\\?", ".") + ".*"; //asterisk operator means 0 or more alphanumeric
        }
        public void AddServiceSpecSheet(Product serv)
        {
            if (string.IsNullOrEmpty(serv.SpecSheetURL) == false)
            {
                SetLinkedSpecSheet(serv, new ProductWebDocument() { Filename = serv.Catalog + ".pdf", ID = 1, URL = serv.SpecSheetURL });
            }
        }

        /// <summary>
        /// For the product types only, 
        /// check the datapath on each product, overwrite the project copy of any file whose size differs from the common copy
        /// </summary>
        public void SyncProductFilesToProject(string fileTypes = "*.*")
        {
            if (Project.Instance != null)
            {
                var schedule = this.schedule;
                foreach (var prod in schedule)
                {
                    if (string.IsNullOrEmpty(prod.DataPath) == false)
                    {
                        var spath = Project.Instance.Properties.CommonProductsPath + prod.DataPath;
                        var dpath = Project.Instance.Properties.ProjectProductsPath + prod.DataPath;
                        if (System.IO.Directory.Exists(dpath) && System.IO.Directory.Exists(spath))
                        {
                            var sInfo = new System.IO.DirectoryInfo(spath);
                            var dInfo = new System.IO.DirectoryInfo(dpath);

                            var sFiles = sInfo.GetFiles(fileTypes, System.IO.SearchOption.AllDirectories);
                            var dFiles = dInfo.GetFiles(fileTypes, System.IO.SearchOption.AllDirectories);

                            foreach (var s in sFiles)
                            {
                                foreach (var d in dFiles)
                                {
                                    if (d.Name == s.Name && d.Length != s.Length)
                                    {
                                        //names match, sizes of the files dont match...overwrite
                                        IXRARIX.Common.FileIO.CopyFile(s.FullName, d.FullName);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void SaveSparesToOld()
        {
            var schedule = GetDesignQuantitiesGrouped(null, ProductManager.SortingType.ByProduct, true, true, false, false, true, false, true, true, false, true, false, true, false, false, false, false);
            foreach (var k in schedule.Keys)
            {
                foreach (var p in schedule[k])
                {
                    p.product.Spares = p.product.GetSpares(p.Quantity);
                }
            }
        }
    }
}
