/*
 * Holds one command run's entity changes plus before and after mementos; Changes starts empty, the
 * mementos null.
 */
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.SharedData;

namespace IXRARIX.BaseDesigner.Commands
{
    public class CommandExecutionInfo
    {
        public EntityChanges Changes;
        public Memento Before;
        public Memento After;

        public CommandExecutionInfo()
        {
            Changes = new EntityChanges();
        }
    }
}
