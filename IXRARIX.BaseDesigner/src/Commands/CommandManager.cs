/*
 * Resolves commands by ID, by name or by key press and returns a fresh instance built by
 * reflection. CommandController keeps registered prototype commands, a parallel list of
 * CommandArgs entries and a map from overridden commands to their replacements. Each lookup finds
 * a prototype and constructs a new object of its type, passing either the designer alone or an
 * empty Entity array plus the designer. Key presses are resolved through the shortcut table in the
 * project settings, and a shortcut no command handles is passed to the designer's ExecuteCommand.
 * CommandButton holds the label or image, tooltip, key, action and command for one button.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.BaseDesigner.Commands
{
    using Project = IXRARIX.Project;
    /// <summary>
    /// The constructors set either the name text or, in the image variant, the image with an empty
    /// name; neither constructor sets both.
    /// </summary>
    public class CommandButton
    {
        public string Name { get; set; }
        public string Tooltip { get; set; }
        public Image Image { get; set; }
        public string Key { get; set; }
        public BaseCommand Command { get; set; }

        public commandButtonActions Action { get; set; }
        /// <summary>
        /// Click and Command share Custom's value, so comparing an Action cannot tell the three
        /// apart.
        /// </summary>
        public enum commandButtonActions
        {
            Apply, Cancel, Custom,
            // Other names callers use for the members above.
            Click = Custom, Command = Custom
        }
        public CommandButton(string nameOrSymbol, string tooltip, string key, commandButtonActions action, BaseCommand cmd)
        {
            this.Name = nameOrSymbol;
            this.Tooltip = tooltip;
            this.Key = key;
            this.Action = action;
            this.Command = cmd;
        }

        public CommandButton(Image Image16, string tooltip, string key, commandButtonActions action, BaseCommand cmd)
        {
            this.Name = "";
            this.Image = Image16;
            this.Tooltip = tooltip;
            this.Key = key;
            this.Action = action;
            this.Command = cmd;
        }
    }

    public class CommandController
    {
        /// <summary>
        /// When false, GetCMDByShortCut ignores every key press and returns null.
        /// </summary>
        public bool HotKeysEnabled { get; set; } = true;
        protected BaseDesigner designer;

        /// <summary>
        /// Prototype instances; the ID, name and key lookups build new objects from their types
        /// instead of handing these out.
        /// </summary>
        private List<BaseCommand> Commands = new List<BaseCommand>();
        /// <summary>
        /// Menu and list entries. This list can hold IDs with no command object, because the
        /// ID-based RegisterCMD overloads add only here.
        /// </summary>
        private List<CommandArgs> CommandDetailsList = new List<CommandArgs>();
        /// <summary>
        /// Keys are prototypes removed by RegisterCmdOverride, and values are the registered
        /// commands that replace them.
        /// </summary>
        private Dictionary<BaseCommand, BaseCommand> CommandOverrides = new Dictionary<BaseCommand, BaseCommand>();

        public CommandController(BaseDesigner thisDesigner)
        {
            designer = thisDesigner;
            RegisterCommonCMDs();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller's changes show up in the
        /// controller.
        /// </summary>
        public List<CommandArgs> ToCommandItemList()
        {
            return CommandDetailsList;
        }

        /// <summary>
        /// A new list holding the same prototype objects; adding or removing items in it leaves the
        /// registry unchanged.
        /// </summary>
        public List<BaseCommand> GetCommands()
        {
            return new List<BaseCommand>(Commands);
        }

        private object[] GetCMDConstructors1()
        {
            return new object[] { designer };
        }


        /// <summary>
        /// Arguments for commands whose constructor takes a selection set: an empty Entity array
        /// followed by the designer.
        /// </summary>
        private object[] GetCMDConstructors2()
        {
            Entity[] entities = new Entity[0];
            return new object[] { entities, designer };
        }

        /// <summary>
        /// Builds a new instance from the first prototype with the ID. It tries the designer-only
        /// arguments first and, on any exception, the empty-selection ones; an exception from that
        /// second attempt reaches the caller. Returns null when no prototype has the ID, including
        /// IDs registered only as details entries.
        /// </summary>
        public BaseCommand GetCMDByID(int id)
        {
            foreach (BaseCommand c in Commands)
            {
                if (c.ID == id)
                {
                    BaseCommand cmd = null;

                    try
                    {
                        cmd = (BaseCommand) Activator.CreateInstance(c.GetType(), GetCMDConstructors1());
                    }
                    catch (Exception)
                    {
                        cmd = (BaseCommand) Activator.CreateInstance(c.GetType(), GetCMDConstructors2());
                    }

                    return cmd;
                }
            }
            return null;
        }

        /// <summary>
        /// The name match ignores case. If the type has a public two-parameter constructor, the
        /// empty-selection arguments are used; otherwise the designer-only ones. Any exception
        /// falls back to the empty-selection arguments, whose own exception is not caught.
        /// </summary>
        public BaseCommand GetCMDByName(string name)
        {
            foreach (BaseCommand c in Commands)
            {
                if (c.Name.ToLower() == name.ToLower())
                {
                    BaseCommand cmd = null;

                    try
                    {
                        Type cmdType = c.GetType();
                        foreach (var constructor in cmdType.GetConstructors())
                        {
                            if (constructor.GetParameters().Length == 2)
                            { // This cmd uses entities for selection sets
                                return (BaseCommand)Activator.CreateInstance(cmdType, GetCMDConstructors2());
                            }
                        }
                        return (BaseCommand)Activator.CreateInstance(c.GetType(), GetCMDConstructors1());
                    }
                    catch (Exception)
                    {
                        cmd = (BaseCommand) Activator.CreateInstance(c.GetType(), GetCMDConstructors2());
                    }

                    return cmd;
                }
            }
            return null;
        }


        /// <summary>
        /// Converts a key press into the table's key text and modifier and looks it up in the
        /// project settings' shortcuts. Example with the default table: Shift+G gives "g" and
        /// SHIFT, which matches Un Group with command name Ungroup. Returns null when hot keys are
        /// off, when no shortcut matches, or after passing the shortcut to the designer.
        /// </summary>
        public BaseCommand GetCMDByShortCut(KeyEventArgs e)
        {
            if (HotKeysEnabled)
            {
                Keys k = e.KeyCode;

                // The Keys name is lower-cased here and upper-cased again by GetShortcut, so names
                // such as F5 or Home reach the stored "F5" or "HOME". The remaps below turn key
                // codes into the symbols the table uses.
                string s = k.ToString().ToLower();

                if (s == "oemplus" || s == "add")
                {
                    s = "+";
                }
                if (s == "oemminus" || s == "subtract")
                {
                    s = "-";
                }
                if (s == "oemperiod")
                {
                    s = ">";
                }
                if (s == "oemcomma")
                {
                    s = "<";
                }
                if (s == "back")
                {
                    s = "backspace";
                }
                if (s == "return")
                {
                    s = "enter";
                }

                Shortcut.KeyboardModifiers modifier = Shortcut.KeyboardModifiers.none;

                // Exactly Ctrl+Shift is required here; with Alt also held, the press falls through
                // to CTL. Only one modifier value is chosen, in the order CTLShift, CTL, SHIFT,
                // ALT.
                if (e.Modifiers == (Keys.Shift | Keys.Control))
                {
                    modifier = Shortcut.KeyboardModifiers.CTLShift;
                }
                else if (e.Control)
                {
                    modifier = Shortcut.KeyboardModifiers.CTL;
                }
                else if (e.Shift)
                {
                    modifier = Shortcut.KeyboardModifiers.SHIFT;
                }
                else if (e.Alt)
                {
                    modifier = Shortcut.KeyboardModifiers.ALT;
                }

                Shortcut sc = Project.Project.Instance.settings.ShortCuts.GetShortcut(s, modifier);
                if (sc != null)
                {
                    // The first registered command whose name matches the shortcut's command name
                    // (ignoring case) and can be constructed is returned; one that fails to
                    // construct is skipped.
                    foreach (BaseCommand cmd in this.Commands)
                    {
                        BaseCommand shortCutCmd = TryToCreateCommand(sc, cmd);
                        if (shortCutCmd != null)
                        {
                            return shortCutCmd;
                        }
                    }
                    // Commands removed by RegisterCmdOverride are no longer in Commands, so
                    // shortcuts bound to their names are caught here and redirected to the
                    // replacement.
                    foreach (var cmdOverride in CommandOverrides)
                    {
                        if (TryToCreateCommand(sc, cmdOverride.Key) != null)
                        {
                            // Returns a new instance of the replacement command from the override map.
                            BaseCommand overrideCmd = GetCMDByName(cmdOverride.Value.Name);
                            if (overrideCmd != null)
                            {
                                overrideCmd.OptionalParameter = sc.OptionalParam;
                            }
                            return overrideCmd;
                        }
                    }
                    // No registered command handles the shortcut, so its command name and optional
                    // parameter go to the designer, and the method returns null.
                    designer.ExecuteCommand(-1, new CommandArgs(0, sc.CommandName, sc.OptionalParam));
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a new instance only when the names match ignoring case, and copies the
        /// shortcut's optional parameter onto it. A name mismatch, or both constructor attempts
        /// failing, yields null.
        /// </summary>
        private BaseCommand TryToCreateCommand(Shortcut shortcut, BaseCommand cmd)
        {
            if (string.Equals(cmd.Name, shortcut.CommandName, StringComparison.InvariantCultureIgnoreCase))
            {
                BaseCommand cmd2 = null;
                try
                {
                    cmd2 = (BaseCommand)Activator.CreateInstance(cmd.GetType(), GetCMDConstructors1());
                }
                catch
                {
                    try
                    {
                        cmd2 = (BaseCommand)Activator.CreateInstance(cmd.GetType(), GetCMDConstructors2());
                    }
                    catch
                    {
                        cmd2 = null;
                    }
                }
                if (cmd2 != null)
                {
                    cmd2.OptionalParameter = shortcut.OptionalParam;
                    return cmd2;
                }
                return cmd2;

            }
            return null;
        }

        private void RegisterCommonCMDs()
        {
        }


        /// <summary>
        /// VerifyCDM throws on a name clash, so registration either adds to both lists or throws.
        /// The details entry uses the command's own Name and captures its ShortCutKey and
        /// ShortCutKeyModifier as they are at this moment.
        /// </summary>
        public void RegisterCMD(BaseCommand cmd, CommandCategory category, string cmdName, Image image = null, bool AddToQuickList = false)
        {
            // verify there is no duplicate name
            if (VerifyCDM(cmd))
            {
                CommandDetailsList.Add(new CommandArgs(cmd.ID, category, cmd.Name, image, cmd.ShortCutKey, cmd.ShortCutKeyModifier));
                Commands.Add(cmd);
            }
        }

        /// <summary>
        /// Adds only a details entry; no command object is registered, so the ID and name lookups
        /// never find it.
        /// </summary>
        public void RegisterCMD(int cmdID, CommandCategory category, string cmdName, Image image)
        {
            CommandDetailsList.Add(new CommandArgs(cmdID, category, cmdName, image));
        }

        public void RegisterCMD(int cmdID, CommandCategory category, string cmdName, Image image, string shortcut, Shortcut.KeyboardModifiers modifier)
        {
            CommandDetailsList.Add(new CommandArgs(cmdID, category, cmdName, image, shortcut, modifier));
        }

        /// <summary>
        /// Both names must already be registered, compared case-sensitively, or an exception is
        /// thrown. The base command is then removed from both lists and survives only as a key in
        /// CommandOverrides, where GetCMDByShortCut uses it to redirect its shortcuts.
        /// </summary>
        public void RegisterCmdOverride(string baseCmd, string overrideCmd)
        {
            var cmd = Commands.Where(x => x.Name == baseCmd).FirstOrDefault();
            var replacementCmd = Commands.Where(x=>x.Name == overrideCmd).FirstOrDefault();
            if (cmd != null && replacementCmd != null)
            {
                CommandOverrides[cmd] = replacementCmd;
                RemoveCMD(baseCmd);
            }
            else
            {
                throw new Exception("Command not found, unable to set up override");
            }
        }

        /// <summary>
        /// Removes the first exact-name match from each list independently; a name missing from
        /// either list is skipped there.
        /// </summary>
        public void RemoveCMD(string cmdName)
        {
            var cmd = Commands.Where(x => x.Name == cmdName).FirstOrDefault();
            var cmdArg = CommandDetailsList.Where(x => x.Name == cmdName).FirstOrDefault();
            if (cmd != null)
            {
                Commands.Remove(cmd);
            }
            if (cmdArg != null)
            {
                CommandDetailsList.Remove(cmdArg);
            }
        }

        // verify there is no duplicate name
        protected bool VerifyCDM(BaseCommand cmd)
        {
            {
                // A clash throws instead of returning false, so callers only ever receive true.
                foreach (BaseCommand old in Commands)
                {
                    if (old.Name.ToLower() == cmd.Name)
                    {
                        throw new Exception(string.Format("Command name '{0}' already exists", cmd.Name));
                    }
                }
                return true;
            }
        }

    }
}
