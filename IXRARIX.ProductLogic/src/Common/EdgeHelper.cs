/*
 * Picks the edges on one wire type where cable runs begin. These are the top-level edges whose
 * source product has a definition and is not network-level, plus every edge leading from a
 * network-level product to a non-network-level one. The two groups cannot overlap, because they
 * differ in whether the source product is network-level.
 */
using IXRARIX.SharedData.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.ProductLogic.Common
{

    public static class EdgeHelper
    {
        public static Edge[] GetRunStartNodes(IEnumerable<Edge> connections, IEnumerable<ProductInformation> productDefinitions, Guid wireID)
        {
            List<Edge> ret = new List<Edge> ();
            Edge[] firsts = Edge.GetTopLevelNodes(connections, wireID);
            for (int i = 0; i < firsts.Length; i++)
            {
                Edge edge = firsts[i];
                var prod = productDefinitions.Where(x => x.ID == edge.From.ProductID).FirstOrDefault();
                if (prod != null && !prod.IsNetworkLevel())
                    ret.Add(edge);
            }
            IEnumerable<Guid> networkProds = productDefinitions.Where(x => x.IsNetworkLevel()).Select(x => x.ID);
            var others = connections.Where(x => x.WireDefinition == wireID && networkProds.Contains(x.From.ProductID) && !networkProds.Contains(x.To.ProductID)).ToList();
            ret.AddRange(others);

            return ret.ToArray();
        }
    }
}
