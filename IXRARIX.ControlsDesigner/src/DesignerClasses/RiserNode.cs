/*
 * Prepares one symbol block for a riser diagram by filling in and placing its text attributes. The
 * constructor does all the work in one pass, and only when the product has a riser model. It
 * builds a product label from zone labels, a device name and a switch zone, and a label from the
 * catalog and label text. It then places both labels against the block's bounds. Next it fills
 * bridge port, panel load or relay load attributes, whichever the block's attribute keys call for,
 * and finally gives every attribute the same alignment. Later calls can append a room name to the
 * label or shorten port labels on the stored Symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXRARIX.BaseDesigner.Drawing;
using static IXRARIX.BaseDesigner.Drawing.Text;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.Common;
using System.Windows.Forms;

namespace IXRARIX.ControlsDesigner.DesignerClasses
{
    /// <summary>
    /// One symbol on a riser diagram, with its grid position, quantity and width in spaces; the
    /// constructor writes the block's attribute values, which later calls may adjust further.
    /// </summary>
    public class RiserNode
    {
        #region constructor
        /// <summary>
        /// Constructor for the riser node class object
        /// </summary>
        /// <param name="blk">The block on the riser</param>
        /// <param name="prod">The product that has been assigned to the block</param>
        public RiserNode(ProductInsert blk, Product prod, double qtyChildren, List<Zone> zone, ConnectionNode node, position labelLocation = position.Bottom, bool hideAllAtts = false)
        {
            // Symbol, Quantity, Width, node and the wire type are set before the try block, so
            // they keep these values even if attribute processing below throws and is caught.
            Symbol = blk;
            Quantity = 1;
            Width = 1;
            this.node = node;
            if (node!=null)
            {
                // With no node, WireTypeID keeps the int default of 0.
                WireTypeID = node.WireTypeID;
            }
            
            LabelLocaiton = labelLocation;

            // Any exception from here on is caught at the end, so the node is still built, with
            // whatever attributes were written before the throw.
            try
            {
                // Nothing beyond the fields above is written for products without a riser model.
                if (prod.RiserModel != null)
                {
                    //If the object has Room Attributes it can be placed on a riser and thus needs
                    //block attributes. We need to work out which ones apply and then if the riser block
                    //has those attributes we fill them in.
                    StringBuilder zoneBld = new StringBuilder();
                    string z = null;
                    // Zone labels are comma-joined and empty labels skipped; for zones "A", "" and
                    // "B" z becomes "A,B", and a null or empty list gives an empty string.
                    if (zone != null)
                    {
                        foreach (Zone zn in zone)
                        {
                            if (!string.IsNullOrEmpty(zn.Label))
                            {
                                if (zoneBld.Length>0)
                                {
                                    zoneBld.Append(",");
                                }
                                zoneBld.Append(zn.Label);
                            }
                        }
                    }
                    z = zoneBld.ToString();

                    //Set the Product Label
                    blk.UpdateAttribute("PRODUCT LABEL", z);
                    string sz = null;
                    // With a node, the name and switch zone come from the node's product; without
                    // one they come from the riser block itself (see the else branch).
                    if (node != null)
                    {
                        if (node.Product.Attributes.ContainsKey("SwitchZone"))
                        {
                            sz = node.Product.Attributes["SwitchZone"].Value;
                        }

                        // The label is z, then a dash when z is non-empty, then the name and
                        // switch zone in parentheses; for z "A,B", name "SW1" and switch zone "2"
                        // this gives "A,B-(SW1, 2)", and with no zones just "(SW1, 2)".
                        if (!string.IsNullOrEmpty(((BlockInsert)node.Product).Name))
                        {
                            if (!string.IsNullOrEmpty(z))
                            {
                                if (!string.IsNullOrEmpty(sz))
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", z + string.Format("-({0}, {1})", ((BlockInsert)node.Product).Name, sz));
                                }
                                else
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", z + string.Format("-({0})", ((BlockInsert)node.Product).Name));
                                }                               
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(sz))
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", string.Format("({0}, {1})", ((BlockInsert)node.Product).Name, sz));
                                }
                                else
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", string.Format("({0})", ((BlockInsert)node.Product).Name));
                                }
                            }
                        }
                        else
                        {
                            // No name: only the switch zone is bracketed, e.g. "A,B-(2)" or "(2)";
                            // with neither name nor switch zone the zone text from above is kept.
                            if (!string.IsNullOrEmpty(sz))
                            {
                                if (!string.IsNullOrEmpty(z))
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", z + string.Format("-({0})", sz));
                                }
                                else
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", string.Format("({0})", sz));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (blk.Attributes.ContainsKey("SwitchZone"))
                        {
                            //if switch zone exists in the riser node, hide the attribute itself
                            sz = blk.Attributes["SwitchZone"].Value;
                            blk.Attributes["SwitchZone"].Visible = false;
                        }

                        // Same label rules as the node branch above, but using the riser block's
                        // own name and its own, now hidden, switch zone value.
                        if (!string.IsNullOrEmpty(((BlockInsert)blk).Name))
                        {
                            if (!string.IsNullOrEmpty(z))
                            {
                                if (!string.IsNullOrEmpty(sz))
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", z + string.Format("-({0}, {1})", ((BlockInsert)blk).Name, sz));
                                }
                                else
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", z + string.Format("-({0})", ((BlockInsert)blk).Name));
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(sz))
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", string.Format("({0}, {1})", ((BlockInsert)blk).Name, sz));
                                }
                                else
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", string.Format("({0})", ((BlockInsert)blk).Name));
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(sz))
                            {
                                if (!string.IsNullOrEmpty(z))
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", z + string.Format("-({0})", sz));
                                }
                                else
                                {
                                    blk.UpdateAttribute("PRODUCT LABEL", string.Format("({0})", sz));
                                }
                            }
                        }
                    }

                    // Centered with a zero width so the text is laid out around its basepoint
                    // rather than inside a fixed box.
                    blk.Attributes["PRODUCT LABEL"].HorizontalAlignment = HAlign.Center;
                    blk.Attributes["PRODUCT LABEL"].Width = 0.0;

                    //Position the Riser Controls Label in the middle over the Symbol
                    //when the symbol has a blue surface box, only that box is used as bounds
                    if (blk.BlockReference != null)
                    {
                        Rectangle r = null;

                        // When the symbol has blue geometry only that geometry's bounds are used,
                        // so any other drawn parts do not shift the label.
                        if (blk.BlockReference.HasColor(System.Drawing.Color.Blue))
                        {
                            r = blk.BlockReference.GetBounds(false, System.Drawing.Color.Blue);
                        }
                        else 
                        {
                            r=blk.BlockReference.GetBounds(false);
                        }

                        // Raises the basepoint by half the bounds length; a bounds basepoint Y of
                        // 10 and length 2 put the label at Y 11.
                        blk.Attributes["PRODUCT LABEL"].Basepoint = new Vector3(r.Basepoint.X, r.Basepoint.Y + r.Length / 2.0, 0.0);
                        blk.Attributes["PRODUCT LABEL"].VerticalAlignment = VAlign.Center;
                    }

                    //Set the label text to show Catalog number and Label.
                    if (prod != null)
                    {
                        // With RemoveTextFromSymbols set, the label is the catalog with the label
                        // text in brackets on a second line, e.g. "C1\r\n[Room Ctrl]"; if one part
                        // is empty only the other is shown, and if both are empty the label is
                        // left as it was.
                        if (Project.Project.Instance.ProductSchedule.RemoveTextFromSymbols)
                        {
                            if(!string.IsNullOrEmpty(prod.Catalog) && !string.IsNullOrEmpty(prod.Label))
                            {
                                blk.UpdateAttribute("Label", string.Format("{0}\r\n[{1}]",prod.Catalog,StringHelper.RemoveLineBreaks(prod.Label)));
                            }
                            else if (!string.IsNullOrEmpty(prod.Catalog))
                            {
                                blk.UpdateAttribute("Label", string.Format("{0}", prod.Catalog));
                            }
                            else if (!string.IsNullOrEmpty(prod.Label))
                            {
                                blk.UpdateAttribute("Label", string.Format("[{0}]", StringHelper.RemoveLineBreaks(prod.Label)));
                            }                              
                        }
                        else
                        {
                            //Remove text, but show model             
                            if (!string.IsNullOrEmpty(prod.Catalog))
                            {
                                blk.UpdateAttribute("Label", string.Format("{0}", prod.Catalog));
                            }
                        }

                        // The width is only set when the block has a Label attribute.
                        if (blk.Attributes.ContainsKey("Label"))
                        {
                            blk.Attributes["Label"].Width = 4.0;
                        }

                        //if product is type bridge we will need to remove line breaks
                        if (prod.IsBridge())
                        {
                            // Runs after the text is built above, so for a bridge the catalog and
                            // bracketed label text are passed through
                            // StringHelper.RemoveLineBreaks together.
                            blk.Attributes["Label"].Value = StringHelper.RemoveLineBreaks(blk.Attributes["Label"].Value);
                        }

                        // Gateways get a device count line taken from the connection data for the
                        // node's product and drawing, e.g. "C1\r\n[5 DEVICES]"; without a node no
                        // count is added.
                        if (prod.IsGateway() && node!=null)
                        {
                            int qty = Connection.GetGatewayDeviceCount(node.Product.ID, node.DrawingID);
                            blk.Attributes["Label"].Value = string.Format("{0}\r\n[{1} DEVICES]", blk.Attributes["Label"].Value,qty);
                        }
                    }

                    // Fixed text height for the product label, applied after its text and position
                    // are set.
                    blk.Attributes["PRODUCT LABEL"].TextHeight = (float)0.125;

                    //Position the Riser Controls Label in the middle over the Symbol
                    if (blk.BlockReference != null)
                    {
                        // This placement uses GetBounds(true), while the product label above used
                        // GetBounds(false).
                        Rectangle r = blk.BlockReference.GetBounds(true);

                        if (LabelLocaiton == position.Bottom)
                        {
                            //_5050-10782 For wall control, gang box is included into (blue) surface box, we need to exclude the blue gang box from box. 
                            Rectangle sr = null;
                            if (!prod.IsBridge() && blk.BlockReference.HasColor(System.Drawing.Color.Blue))
                            {
                                sr = blk.BlockReference.GetBounds(false, System.Drawing.Color.Blue);
                            }

                            if (sr!=null)
                            {
                                // With blue bounds the label takes its X from the blue box and
                                // drops half a text height below the full bounds; otherwise it
                                // drops a full text height. For Y 10, length 2 and height 0.125
                                // the results are 8.9375 and 8.875.
                                blk.Attributes["Label"].Basepoint = new Vector3(sr.Basepoint.X, r.Basepoint.Y - r.Length / 2.0 - blk.Attributes["Label"].TextHeight / 2.0f, 0.0);
                            }
                            else
                            {
                                blk.Attributes["Label"].Basepoint = new Vector3(r.Basepoint.X, r.Basepoint.Y - r.Length / 2.0 - blk.Attributes["Label"].TextHeight, 0.0);
                            }

                            blk.Attributes["Label"].VerticalAlignment = VAlign.Top;
                        }
                        else if (LabelLocaiton == position.Top)
                        {//only for future use
                            // Placed half the bounds length plus 1.5 text heights above the
                            // basepoint.
                            blk.Attributes["Label"].Basepoint = new Vector3(r.Basepoint.X,
                                r.Basepoint.Y + r.Length / 2.0 + (blk.Attributes["Label"].TextHeight * 1.5), 0.0);
                            blk.Attributes["Label"].VerticalAlignment = VAlign.Center;
                        }
                        else if (LabelLocaiton == position.Right)
                        {
                            // Side labels sit half the bounds width to the side, aligned so the
                            // text extends away from the symbol.
                            blk.Attributes["Label"].Basepoint = new Vector3(r.Basepoint.X + r.Width / 2.0, r.Basepoint.Y, 0.0);
                            blk.Attributes["Label"].VerticalAlignment = VAlign.Bottom;
                            blk.Attributes["Label"].HorizontalAlignment = HAlign.Left;
                        }
                        else if (LabelLocaiton == position.Left)
                        {
                            blk.Attributes["Label"].Basepoint = new Vector3(r.Basepoint.X - r.Width / 2.0, r.Basepoint.Y, 0.0);
                            blk.Attributes["Label"].VerticalAlignment = VAlign.Bottom;
                            blk.Attributes["Label"].HorizontalAlignment = HAlign.Right;
                        }
                    }

                    //Bridge Block Attributes
                    if (RiserBlockIsBridge(blk))
                    {
                        // The default instance is replaced straight away by the values
                        // RiserBlockAttributes works out from the block.
                        RiserBlockAttributes.pnBridge pnBrigde = new RiserBlockAttributes.pnBridge();
                        pnBrigde = RiserBlockAttributes.riserSetBridgeAttributes(blk);
                        // Exactly one child, or zero or fewer, gets ports 1 to 7 from the computed
                        // bridge values and port 8 blank.
                        if (qtyChildren == 1)
                        {
                            blk.UpdateAttribute("PORT 1", pnBrigde.Port1);
                            blk.UpdateAttribute("PORT 2", pnBrigde.Port2);
                            blk.UpdateAttribute("PORT 3", pnBrigde.Port3);
                            blk.UpdateAttribute("PORT 4", pnBrigde.Port4);
                            blk.UpdateAttribute("PORT 5", pnBrigde.Port5);
                            blk.UpdateAttribute("PORT 6", pnBrigde.Port6);
                            blk.UpdateAttribute("PORT 7", pnBrigde.Port7);
                            blk.UpdateAttribute("PORT 8", "");
                        }
                        else if (qtyChildren > 0)
                        {
                            // For more than one child, each port from 1 up to the child count is
                            // blanked unless it reads "SPARE"; with 3 children ports 1 to 3 are
                            // checked and higher ports are left as they are.
                            for (int o = 0; o < qtyChildren; o++)
                            {
                                if (blk.Attributes["PORT " + (o + 1).ToString()].Value != "SPARE")
                                {
                                    blk.UpdateAttribute("PORT " + (1 + o).ToString(), "");
                                }
                            }
                        }
                        else
                        {
                            blk.UpdateAttribute("PORT 1", pnBrigde.Port1);
                            blk.UpdateAttribute("PORT 2", pnBrigde.Port2);
                            blk.UpdateAttribute("PORT 3", pnBrigde.Port3);
                            blk.UpdateAttribute("PORT 4", pnBrigde.Port4);
                            blk.UpdateAttribute("PORT 5", pnBrigde.Port5);
                            blk.UpdateAttribute("PORT 6", pnBrigde.Port6);
                            blk.UpdateAttribute("PORT 7", pnBrigde.Port7);
                            blk.UpdateAttribute("PORT 8", "");
                        }
                        //a bridge risernode will NOT have relay or ballast attributes to process...
                    }
                    else if (prod.Type != Product.ObjectType.NPanel)
                    {
                        // A block carrying both LOAD 1 and LOAD 4 is treated as a panel. It first
                        // gets the pnRelay4 defaults, which PanelLoad1–4 from the node's product
                        // then override where set; without a node the defaults stay.
                        if (RiserBlockIsNpanel(blk))
                        {
                            RiserBlockAttributes.pnRelay4 pnPanle = new RiserBlockAttributes.pnRelay4();
                            blk.UpdateAttribute("LOAD 1", pnPanle.Relay1);
                            blk.UpdateAttribute("LOAD 2", pnPanle.Relay2);
                            blk.UpdateAttribute("LOAD 3", pnPanle.Relay3);
                            blk.UpdateAttribute("LOAD 4", pnPanle.Relay4);

                            // The node != null test sits in the loop condition, so without a node
                            // the loop does not run and the defaults written above stay.
                            for (int i = 1; i < 5 && node != null; i++)
                            {
                                this.UpdateAttribute(blk, node.Product, "LOAD " + i.ToString(), "PanelLoad" + i.ToString());
                            }
                        }
                        else if (prod.HasRelayProperty())
                        {
                            //we are OVERLOADING "Relay Load" to mean how many loads (relays) are being terminated 
                            // at the current node (like 1 or 2)
                            string prodLoad = "";
                            string prodFixt = "";
                            // The node's RelayLoad and RelayFixture values are upper-cased; a
                            // missing node or attribute leaves them empty.
                            if (node != null && node.Product.Attributes.ContainsKey("RelayLoad"))
                            {
                                prodLoad = node.Product.Attributes["RelayLoad"].Value.ToUpper();
                            }

                            if (node != null && node.Product.Attributes.ContainsKey("RelayFixture"))
                            {
                                prodFixt = node.Product.Attributes["RelayFixture"].Value.ToUpper();
                            }

                            RiserBlockAttributes.pnLoadFixt pnPanle = new RiserBlockAttributes.pnLoadFixt();
                            //We do need load so that the riser load count correctly reflects the load
                            if (zone != null)
                            {
                                if (prodLoad != "")
                                {
                                    blk.UpdateAttribute("LOAD", prodLoad);
                                }
                                else
                                {
                                    blk.UpdateAttribute("LOAD", pnPanle.Load);
                                }
                            }
                            else
                            {
                                blk.UpdateAttribute("LOAD", pnPanle.Load);
                            }

                            // Luminaire type is blanked when the default type is "FIXT"; otherwise
                            // the node's fixture value is preferred over the default.
                            if (pnPanle.FixtType == "FIXT")
                            {
                                blk.UpdateAttribute("LUMINAIRE TYPE", "");
                            }
                            else if (prodFixt != "")
                            {
                                blk.UpdateAttribute("LUMINAIRE TYPE", prodFixt);
                            }
                            else
                            {
                                blk.UpdateAttribute("LUMINAIRE TYPE", pnPanle.FixtType);
                            }

                            //Load Block Attributes
                            pnPanle = RiserBlockAttributes.riserSetLoadAttributes(blk, prod.RiserModel.Attributes);
                        }
                    }

                    //Make the Attributes equal for all nodes on the riser
                    if (blk.Attributes != null)
                    {
                        // Runs last, so the alignment and the optional hiding apply to every
                        // attribute, including the product label and label set above.
                        foreach (System.Collections.Generic.KeyValuePair<string, BlockAttribute> attributeKvp in blk.Attributes)
                        {
                            attributeKvp.Value.Alignment = BlockAttribute.Position.Bottom;
                            if (hideAllAtts)
                            {
                                attributeKvp.Value.Visible = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
            }
        }
        #endregion
        #region properties
        /// <summary>
        /// Used by AddRoomName.
        /// </summary>
        public Room Room { get; set; }
        /// <summary>
        /// Row and column are not set in this class.
        /// </summary>
        public int Row { get; set; }
        public int Column { get; set; }
        #endregion
        #region public variables
        /// <summary>
        /// Side of the symbol where the constructor places the Label attribute.
        /// </summary>
        public enum position
        {
            Top, Right, Bottom, Left
        }

        /// <summary>
        /// Fixed by the constructor argument, Bottom by default; it is read only during
        /// construction.
        /// </summary>
        public position LabelLocaiton;
        /// <summary>
        /// Set to 1 by the constructor.
        /// </summary>
        public int Quantity;
        /// <summary>
        /// The block whose attributes the constructor fills in; AddRoomName and
        /// LimitBridgePortLabels work on this same block afterwards.
        /// </summary>
        public ProductInsert Symbol;
        public int Width; //width measured in spaces
        /// <summary>
        /// Copied from the connection node, or 0 when there is none.
        /// </summary>
        public int WireTypeID;
        /// <summary>
        /// May be null; the constructor then reads the name and switch zone from the block itself
        /// and skips node-based values such as gateway counts and loads.
        /// </summary>
        public ConnectionNode node;
        #endregion

        #region private methods
        public void riserNodeAttributeUpdate(ProductInsert blk)
        {
        }

        /// <summary>
        /// A block counts as a bridge when it has both a "PORT 1" and a "PORT 8" attribute,
        /// whatever the product type.
        /// </summary>
        private bool RiserBlockIsBridge(ProductInsert blk)
        {
            if (blk.Attributes.ContainsKey("PORT 1") && blk.Attributes.ContainsKey("PORT 8"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Needs a room with a non-empty label and a Label attribute on the Symbol; otherwise
        /// nothing changes.
        /// </summary>
        internal void AddRoomName()
        {
            if ((Room != null) && !string.IsNullOrEmpty(Room.Label))
            {
                if (Symbol.Attributes.ContainsKey("Label"))
                {
                    // A label ending in "]" gets the room inside the brackets: "C1\r\n[Ctrl]" with
                    // room "101" becomes "C1\r\n[Ctrl - 101]"; otherwise "[101]" is added on a new
                    // line. Each call appends again.
                    if (Symbol.Attributes["Label"].Value.EndsWith("]"))
                    {
                        Symbol.Attributes["Label"].Value = Symbol.Attributes["Label"].Value.Substring(0, Symbol.Attributes["Label"].Value.Length-1) + " - " + Room.Label + "]";
                    }
                    else
                    {
                        Symbol.Attributes["Label"].Value += Environment.NewLine + "[" + Room.Label + "]";
                    }
                }
            }           
        }

        /// <summary>
        /// A block counts as a panel when it has both "LOAD 1" and "LOAD 4", whatever the product
        /// type; the constructor uses this to fill loads 1 to 4.
        /// </summary>
        internal bool RiserBlockIsNpanel(ProductInsert blk)
        {
            if (blk.Attributes.ContainsKey("LOAD 1") && blk.Attributes.ContainsKey("LOAD 4"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the layout value to the riser key only when both keys exist and the layout value
        /// is non-empty, so riser values already written stay in place otherwise.
        /// </summary>
        private void UpdateAttribute(ProductInsert riser, ProductInsert layout, string rKey, string lKey)
        {
            if (riser.Attributes.ContainsKey(rKey) && layout.Attributes.ContainsKey(lKey))
            {
                if (!string.IsNullOrEmpty(layout.Attributes[lKey].Value))
                {
                    riser.Attributes[rKey].Value = layout.Attributes[lKey].Value;
                }
            }
        }
        #region public methods
        /// <summary>
        /// Every attribute whose key starts with "port", in any case, is cut to the given length;
        /// null values become empty strings.
        /// </summary>
        public void LimitBridgePortLabels(int MaxPortLabelLength)
        {
            foreach (KeyValuePair<string, BlockAttribute> pair in this.Symbol.Attributes)
            {
                if (pair.Key.ToLower().StartsWith("port"))
                {
                    pair.Value.Value = Limitlength(pair.Value.Value, MaxPortLabelLength);
                }
            }
            return;
        }

        /// <summary>
        /// Values shorter than the limit are returned as they are; anything else is cut and gets
        /// "...". With a limit of 5, "ABCDEFG" becomes "ABCDE..." and a five-character value
        /// becomes its five characters plus "...", since the test is strictly less-than.
        /// </summary>
        private string Limitlength(string source, int MaxPortLabelLength)
        {
            if (source == null)
            {
                return "";
            }
            else
            {
                if (source.Length < MaxPortLabelLength)
                {
                    return source;
                }
                else
                {
                    return source.Substring(0, MaxPortLabelLength) + "...";
                }
            }
        }
        #endregion
    }
}
