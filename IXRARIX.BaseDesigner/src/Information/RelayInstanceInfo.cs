/*
 * Exposes a relay insert's "RelayLoad" and "RelayFixture" block attributes as editable Load and
 * Fixture Type strings in the Relay category. Both properties pass values straight through to the
 * attributes' Value text.
 */
using IXRARIX.BaseDesigner.Drawing;
using System;
using System.ComponentModel;

namespace IXRARIX.BaseDesigner.Information
{
    public class RelayInstanceInfo : InstanceInfo
    {
        private BlockAttribute load;
        private BlockAttribute fixtureType;

        public RelayInstanceInfo(int drawingID, ProductInsert ent, int uid) : base(drawingID, ent, uid)
        {
            // Both attributes are bound once here. The properties then read and write their Value
            // strings directly, with no validation.
            load = AssociateAttributeWithProperty(ent, "RelayLoad");
            fixtureType = AssociateAttributeWithProperty(ent, "RelayFixture");
        }

        [Browsable(true)]
        [DisplayName("Load")]
        [Category("Relay")]
        public string Load
        {
            get { return load.Value; }
            set { load.Value = value; }
        }

        [Browsable(true)]
        [DisplayName("Fixture Type")]
        [Category("Relay")]
        public string FixtureType
        {
            get { return fixtureType.Value; }
            set { fixtureType.Value = value; }
        }
    }
}
