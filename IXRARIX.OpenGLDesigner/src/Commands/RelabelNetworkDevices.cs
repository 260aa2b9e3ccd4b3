/*
 * Renumbers every placed network device in the project, per device type. Execute first collects
 * the product-schedule IDs of bridges, gateways, LAN clouds and radios. It then scans all layout
 * and symbol-group drawing data and files each matching insert into one dictionary per type. Each
 * dictionary is keyed by drawing data and holds a list that AddInsertToDict keeps sorted by
 * basepoint. Finally each list is walked in order: bridges, gateways and radios are named from the
 * user naming convention plus a running number, and LAN clouds are given an empty name. Either
 * early exit still runs the finally block, which refreshes the designer and reports completion.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Project;
using static IXRARIX.BaseDesigner.AppUIController;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class RelabelNetworkDevices : baseOpenGLCommand
    {
        public RelabelNetworkDevices(OpenGLDesigner designer)
            : base(designer)
        {
            _id = 33;
            _name = "RelabelNetworkDevices";
            _shortcutKey = "tl";
            CanBeRepeatedWithRightClick = false;
            StatusBarName = "RELABEL NETWORK DEVICES";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            try
            {
                //start by getting all network devices by type that are in the product schedule
                HashSet<int> bridgeIDs = new HashSet<int>();
                HashSet<int> gatewayIDs = new HashSet<int>();
                HashSet<int> lanCloudIDs = new HashSet<int>();
                HashSet<int> radioIDs = new HashSet<int>();
                // Each schedule product goes into at most one set, tested in bridge, gateway, LAN
                // cloud, radio order, so a product that passes several tests counts only as the
                // first type it matches.
                foreach (IXRARIX.BaseDesigner.Information.Product prod in IXRARIX.Project.Project.Instance.ProductSchedule.Items)
                {
                    if (prod.IsBridge())
                    {
                        bridgeIDs.Add(prod.ID);
                    }
                    else if (prod.IsGateway())
                    {
                        gatewayIDs.Add(prod.ID);
                    }
                    else if (prod.IsLANCloud())
                    {
                        lanCloudIDs.Add(prod.ID);
                    }
                    else if (prod.IsRadio())
                    {
                        radioIDs.Add(prod.ID);
                    }
                }
                // Returning from inside the try still runs the finally block, so the designer is
                // refreshed and CommandComplete is raised even when nothing is relabeled.
                if (bridgeIDs.Count <= 0 && gatewayIDs.Count <= 0 && lanCloudIDs.Count <= 0 && radioIDs.Count <= 0)
                {
                    designer.UI.ShowNotificationBar("There are no network products in this project to relabel", NotificationType.Warning, StandardNotificationTime);
                    return true;//nothing to do
                }
                //next get all the inserts across project that are one of these products
                //inserts need to be put into the corrisponding dictionary sorted by layout datadesigner and from left to right/top to bottom
                Dictionary<BaseDesignerData, List<ProductInsert>> bridges = new Dictionary<BaseDesignerData, List<ProductInsert>>();
                Dictionary<BaseDesignerData, List<ProductInsert>> gateways = new Dictionary<BaseDesignerData, List<ProductInsert>>();
                Dictionary<BaseDesignerData, List<ProductInsert>> lanClouds = new Dictionary<BaseDesignerData, List<ProductInsert>>();
                Dictionary<BaseDesignerData, List<ProductInsert>> radios = new Dictionary<BaseDesignerData, List<ProductInsert>>();
                // Every layout or symbol-group drawing data is scanned, not just the active one,
                // so the numbering below spans the whole project. A drawing data with no matching
                // inserts never gets a dictionary key.
                foreach (BaseDesignerData drawData in IXRARIX.Project.Project.Instance.GetLayoutOrSymbolGroupDesignerData())
                {
                    foreach (ProductInsert prodIns in drawData.EntMgr.GetAllProducts())
                    {
                        if (bridgeIDs.Contains(prodIns.ProductID))
                        {
                            AddInsertToDict(drawData, prodIns, ref bridges);
                        }
                        else if (gatewayIDs.Contains(prodIns.ProductID))
                        {
                            AddInsertToDict(drawData, prodIns, ref gateways);
                        }
                        else if (lanCloudIDs.Contains(prodIns.ProductID))
                        {
                            AddInsertToDict(drawData, prodIns, ref lanClouds);
                        }
                        else if (radioIDs.Contains(prodIns.ProductID))
                        {
                            AddInsertToDict(drawData, prodIns, ref radios);
                        }
                    }
                }
                // A dictionary only gains a key when AddInsertToDict receives an insert, so four
                // empty dictionaries mean none of the scheduled network products is placed
                // anywhere.
                if (bridges.Count <= 0 && gateways.Count <= 0 && lanClouds.Count <= 0 && radios.Count <= 0)
                {
                    designer.UI.ShowNotificationBar("There are no network products placed in this project to relabel", NotificationType.Warning, StandardNotificationTime);
                    return true;//nothing to do
                }
                //now from this data set we can relabel each insert in sequece renaming it to {namingConvention}{number}
                int labled = 0;
                // next is not reset between drawing data, so numbers are unique per type across
                // the project. For example, layouts holding 2 and 3 bridges yield convention1 to
                // convention5, following the dictionary's key order and then each sorted list.
                int next = 1;
                foreach (BaseDesignerData drawData in bridges.Keys)
                {
                    foreach (ProductInsert insert in bridges[drawData])
                    {
                        ((BlockInsert)insert).Name = String.Format("{0}{1}", IXRARIX.Project.Project.Instance.settings.User.BridgeNamingConvention, next);
                        // Flags the insert so its symbol is regenerated with the new name on the
                        // next refresh.
                        insert.refreshSymbol = true;
                        next++;
                        labled++;
                    }
                }
                // Gateways restart at 1, independent of how many bridges were numbered.
                next = 1;
                foreach (BaseDesignerData drawData in gateways.Keys)
                {
                    foreach (ProductInsert insert in gateways[drawData])
                    {
                        ((BlockInsert)insert).Name = String.Format("{0}{1}", IXRARIX.Project.Project.Instance.settings.User.NECYNamingConvention, next);
                        insert.refreshSymbol = true;
                        next++;
                        labled++;
                    }
                }
                // LAN clouds get an empty name and do not use next, but they still count toward
                // the reported total.
                foreach (BaseDesignerData drawData in lanClouds.Keys)
                {
                    foreach (ProductInsert insert in lanClouds[drawData])
                    {
                        ((BlockInsert)insert).Name = "";
                        insert.refreshSymbol = true;
                        labled++;
                    }
                }
                // Radios also restart at 1, since next still holds the gateway count plus one.
                next = 1;
                foreach(BaseDesignerData drawData in radios.Keys)
                {
                    foreach (ProductInsert insert in radios[drawData])
                    {
                        ((BlockInsert)insert).Name = String.Format("{0}{1}", IXRARIX.Project.Project.Instance.settings.User.RadioNamingConvention, next);
                        insert.refreshSymbol = true;
                        next++;
                        labled++;
                    }
                }
                designer.UI.ShowNotificationBar(string.Format("Relabeled {0} devices", labled), NotificationType.Info, StandardNotificationTime);
                // The renames create no undo item, and all existing history is cleared, so nothing
                // before this command can be undone afterwards.
                designer.UndoRedo.ClearAllHistory();
            }
            finally
            {
                // Only the active designer's products are passed to the refresh; inserts in other
                // drawing data keep refreshSymbol set. This runs after success, after an early
                // return, or when an exception is propagating.
                OGdesigner.RefreshDesigner(null, designer.EntManager.GetAllProducts(), null);
                RaiseCommandStatusChanged(StatusTypes.CommandComplete, String.Format("Relabeled network devices"));
            }

            return true;
        }

        /// <summary>
        /// Keeps each drawing data's list ordered by basepoint X ascending, with ties broken by Y
        /// ascending. It does this by inserting the new insert before the first element it sorts
        /// ahead of. Example: for a list with X = 1, 5, an insert at X = 3 is placed at index 1,
        /// giving 1, 3, 5.
        /// </summary>
        public void AddInsertToDict(BaseDesignerData drawData, ProductInsert insert, ref Dictionary<BaseDesignerData, List<ProductInsert>> dict)
        {
            if (!dict.ContainsKey(drawData))
            {
                dict.Add(drawData, new List<ProductInsert>());
            }
            // An empty list takes the new insert directly without entering the comparison loop.
            if (dict[drawData].Count <= 0)
            {
                dict[drawData].Add(insert);
                return;
            }
            bool added = false;
            //we need to sort the inserts such that the most left and top is first in the list
            //so we add in order using the insert basepint as the sort
            for (int i = 0; i < dict[drawData].Count; i++)
            {
                if (((Shape)insert).Basepoint.X < ((Shape)dict[drawData][i]).Basepoint.X)
                {
                    dict[drawData].Insert(i, insert);
                    added = true;
                    break;
                }
                else if (((Shape)insert).Basepoint.X == ((Shape)dict[drawData][i]).Basepoint.X)
                {
                    // On equal X, <= places the new insert before an existing one with the same or
                    // larger Y, so among identical basepoints the most recently added comes first.
                    if (((Shape)insert).Basepoint.Y <= ((Shape)dict[drawData][i]).Basepoint.Y)
                    {
                        dict[drawData].Insert(i, insert);
                        added = true;
                        break;
                    }
                }
            }

            // No earlier slot was found, meaning the insert sorts after every element, so it is
            // appended at the end.
            if (!added)
            {
                dict[drawData].Add(insert);
            }
        }
    }
}
