/*
 * Holds one command object, set at construction and replaceable through its public property.
 */
using IXRARIX.BaseDesigner.Commands;

namespace IXRARIX.BaseDesigner.SidePanels
{
    public class PropStore
    {
        public BaseCommand Command { get; set; }

        public PropStore(BaseCommand cmd)
        {
            Command = cmd;
        }
    }
}
