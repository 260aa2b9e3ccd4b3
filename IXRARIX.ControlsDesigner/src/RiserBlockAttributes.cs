/*
 * Reads named attribute values from a drawing insert or an attribute dictionary into small holder
 * objects whose properties start with defaults. The bridge reader looks up "PORT 1" to "PORT 8" in
 * the insert's own Attributes. The plug, relay and load readers take their values from the
 * separate dictionary argument. Each call builds a fresh holder, so no state is shared between
 * calls.
 */
using IXRARIX.BaseDesigner.Drawing;
using System.Collections.Generic;

public class RiserBlockAttributes
{
    /// <summary>
    /// Holds one load label that stays "LOAD" when no value is found.
    /// </summary>
    public class pnPlugAttributes
    {
        public string Load { get; set; } = "LOAD";
    }

    public class pnLoadFixt
    {
        public string Load { get; set; } = "LOAD";
        public string FixtType { get; set; } = "";
    }

    /// <summary>
    /// The relay defaults match the dictionary keys that riserSetPanelAttributes looks up.
    /// </summary>
    public class  pnRelay4
    {
        public string Relay1 { get; set; } = "LOAD 1";
        public string Relay2 { get; set; } = "LOAD 2";
        public string Relay3 { get; set; } = "LOAD 3";
        public string Relay4 { get; set; } = "LOAD 4";
    }

    /// <summary>
    /// Each port stays empty unless riserSetBridgeAttributes finds the matching "PORT n" key.
    /// </summary>
    public class pnBridge
    {
        public string Port1 { get; set; } = "";
        public string Port2 { get; set; } = "";
        public string Port3 { get; set; } = "";
        public string Port4 { get; set; } = "";
        public string Port5 { get; set; } = "";
        public string Port6 { get; set; } = "";
        public string Port7 { get; set; } = "";
        public string Port8 { get; set; } = "";
    }

    /// <summary>
    /// Each port key is checked on its own, so an insert with only "PORT 3" yields Port3 set and
    /// the other seven ports empty.
    /// </summary>
    public static pnBridge riserSetBridgeAttributes(ProductInsert block)
    {
        pnBridge bridgeAttr = new pnBridge();
        if (block.Attributes.ContainsKey("PORT 1"))
        {
            bridgeAttr.Port1 = block.Attributes["PORT 1"].Value;
        }
        if (block.Attributes.ContainsKey("PORT 2"))
        {
            bridgeAttr.Port2 = block.Attributes["PORT 2"].Value;
        }
        if (block.Attributes.ContainsKey("PORT 3"))
        {
            bridgeAttr.Port3 = block.Attributes["PORT 3"].Value;
        }
        if (block.Attributes.ContainsKey("PORT 4"))
        {
            bridgeAttr.Port4 = block.Attributes["PORT 4"].Value;
        }
        if (block.Attributes.ContainsKey("PORT 5"))
        {
            bridgeAttr.Port5 = block.Attributes["PORT 5"].Value;
        }
        if (block.Attributes.ContainsKey("PORT 6"))
        {
            bridgeAttr.Port6 = block.Attributes["PORT 6"].Value;
        }
        if (block.Attributes.ContainsKey("PORT 7"))
        {
            bridgeAttr.Port7 = block.Attributes["PORT 7"].Value;
        }
        if (block.Attributes.ContainsKey("PORT 8"))
        {
            bridgeAttr.Port8 = block.Attributes["PORT 8"].Value;
        }

        return bridgeAttr;
    }

    /// <summary>
    /// A null dictionary returns the holder unchanged, with Load still "LOAD".
    /// </summary>
    public static pnPlugAttributes riserSetPlugAttributes(ProductInsert block, Dictionary<string, BlockAttribute> productAttributes)
    {
        pnPlugAttributes plugAttr = new pnPlugAttributes();

        if (productAttributes != null)
        {
            // A non-null dictionary without a "LOAD" key keeps the "LOAD" default.
            if (productAttributes.ContainsKey("LOAD")) { plugAttr.Load = productAttributes["LOAD"].Value; }
        }

        return plugAttr;
    }

    /// <summary>
    /// Maps "LOAD 1" to "LOAD 4" onto Relay1 to Relay4. For example, a dictionary holding only
    /// "LOAD 2" = "X" yields "LOAD 1", "X", "LOAD 3", "LOAD 4". A null dictionary returns all four
    /// defaults.
    /// </summary>
    public static pnRelay4 riserSetPanelAttributes(ProductInsert block, Dictionary<string, BlockAttribute> productAttributes)
    {
        pnRelay4 relayAttr = new pnRelay4();

        if (productAttributes != null)
        {
            // A missing "LOAD n" key keeps that relay's "LOAD n" default.
            if (productAttributes.ContainsKey("LOAD 1")) { relayAttr.Relay1 = productAttributes["LOAD 1"].Value; }
            if (productAttributes.ContainsKey("LOAD 2")) { relayAttr.Relay2 = productAttributes["LOAD 2"].Value; }
            if (productAttributes.ContainsKey("LOAD 3")) { relayAttr.Relay3 = productAttributes["LOAD 3"].Value; }
            if (productAttributes.ContainsKey("LOAD 4")) { relayAttr.Relay4 = productAttributes["LOAD 4"].Value; }
        }

        return relayAttr;
    }

    public static pnLoadFixt riserSetLoadAttributes(ProductInsert block, Dictionary<string, BlockAttribute> productAttributes)
    {
        pnLoadFixt loadFixtAttr = new pnLoadFixt();

        // As in the plug and relay readers, missing keys fall back to the defaults here, but a
        // null dictionary throws because there is no null check.
        if(productAttributes.ContainsKey("LOAD")) { loadFixtAttr.Load = productAttributes["LOAD"].Value; }
        // Without a "LUMINAIRE TYPE" key, FixtType stays an empty string, while a missing "LOAD"
        // key leaves Load as "LOAD".
        if (productAttributes.ContainsKey("LUMINAIRE TYPE")) { loadFixtAttr.FixtType = productAttributes["LUMINAIRE TYPE"].Value; }

        return loadFixtAttr;
    }
}
