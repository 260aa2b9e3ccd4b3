/*
 * Keeps the table of keyboard shortcuts, starting from a default list built in the constructor.
 * Each entry ties a display name to a command name, a key, a modifier and sometimes an optional
 * parameter. ApplyShorcutKeys copies matching key data onto registered commands, and the
 * GetShortcut overloads find entries by command name, display name, or key and modifier.
 * SetToolTip and GetKeyString render an entry as text, and CheckDuplicateShortcut compares those
 * rendered strings to clear a key that clashes with another command. CheckForObsoleteShortcuts
 * uses it while moving bindings from retired command names onto their replacements, and every
 * method works on the shared Shortcuts list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.BaseDesigner.Commands
{
    public class BaseShortcutController
    {
        /// <summary>
        /// Public and settable, so it may hold a list other than the constructor's defaults; the
        /// lookups and the migration below read or edit this list in place.
        /// </summary>
        public List<Shortcut> Shortcuts { get; set; }
        public BaseShortcutController()
        {
            // Default keys are stored upper-case, such as "O", "F5" or "HOME", which is the form
            // GetShortcut(key, modifier) compares against after upper-casing its input.
            Shortcuts = new List<Shortcut>();
            // The entries from here through Cancel Command all use the command name "none", so a
            // lookup by command name "none" finds only the first of them, Open.
            Shortcuts.Add(new Shortcut("Open", "none", "O", Shortcut.KeyboardModifiers.CTL));
            Shortcuts.Add(new Shortcut("Save", "none", "S", Shortcut.KeyboardModifiers.CTL));
            Shortcuts.Add(new Shortcut("Save As", "none", "S", Shortcut.KeyboardModifiers.CTLShift));
            Shortcuts.Add(new Shortcut("Add Design", "none", "D", Shortcut.KeyboardModifiers.CTLShift));
            Shortcuts.Add(new Shortcut("Add Print Page", "none", "P", Shortcut.KeyboardModifiers.CTLShift));
            Shortcuts.Add(new Shortcut("Print", "none", "P", Shortcut.KeyboardModifiers.CTL));
            Shortcuts.Add(new Shortcut("Quit", "none", "Q", Shortcut.KeyboardModifiers.CTL));
            Shortcuts.Add(new Shortcut("Undo", "none", "Z", Shortcut.KeyboardModifiers.CTL));
            Shortcuts.Add(new Shortcut("Redo", "none", "R", Shortcut.KeyboardModifiers.CTL));
            Shortcuts.Add(new Shortcut("Copy Clipboard", "none", "C", Shortcut.KeyboardModifiers.CTL));
            Shortcuts.Add(new Shortcut("Copy Clipboard Basepoint", "none", "C", Shortcut.KeyboardModifiers.CTLShift));
            Shortcuts.Add(new Shortcut("Paste Clipboard", "none", "V", Shortcut.KeyboardModifiers.CTL));
            // The key name "ESCAPE" matches a press of the Escape key, because GetCMDByShortCut
            // lower-cases the Keys name to "escape" and GetShortcut upper-cases it again.
            Shortcuts.Add(new Shortcut("Cancel Command", "none", "ESCAPE"));

            Shortcuts.Add(new Shortcut("Arc", "Arc", "A", true));
            Shortcuts.Add(new Shortcut("Line", "Line", "L", true));
            Shortcuts.Add(new Shortcut("Leader", "Leader", "L", Shortcut.KeyboardModifiers.SHIFT, true));
            Shortcuts.Add(new Shortcut("Text", "Text", "T", true));
            Shortcuts.Add(new Shortcut("Circle", "Circle", "C", Shortcut.KeyboardModifiers.SHIFT, true));
            Shortcuts.Add(new Shortcut("Polygon", "ClosedPolyline", "P", true));
            // An empty key gives the entry nothing to press, but it still matches by command name
            // in ApplyShorcutKeys and GetShortcut(cmdName).
            Shortcuts.Add(new Shortcut("Rectangle", "Rectangle2pt", "", true));
            Shortcuts.Add(new Shortcut("Rectangle 3-Point", "Rectangle", "", true));
            Shortcuts.Add(new Shortcut("Keynote", "PlaceNoteCallout", "K", Shortcut.KeyboardModifiers.CTL, true));

            // One letter can appear under several modifiers: C is bound with no modifier here,
            // with CTL for Copy Clipboard, with CTLShift for the base-point copy and with SHIFT
            // for Circle. GetShortcut(key, modifier) tells these apart only by the modifier.
            Shortcuts.Add(new Shortcut("Copy", "Copy", "C", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Move", "Move", "M", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Erase", "Erase", "E", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Rotate", "Rotate", "R", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Array By Spacing", "Array", "", true));
            Shortcuts.Add(new Shortcut("Array By Quantity", "ArrayByQuantity", "", true));
            Shortcuts.Add(new Shortcut("Mirror", "Mirror", "", true));
            Shortcuts.Add(new Shortcut("Match", "MatchProperties", "", true));
            Shortcuts.Add(new Shortcut("Scale By Multiply", "Scale", "", true));
            Shortcuts.Add(new Shortcut("Scale By Reference", "ScaleByReference", "", true));

            Shortcuts.Add(new Shortcut("Group", "Group", "G", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Un Group", "Ungroup", "G", Shortcut.KeyboardModifiers.SHIFT, true));
            Shortcuts.Add(new Shortcut("Group Symbol", "SymbolGroup", "", true));
            Shortcuts.Add(new Shortcut("Group Catalog Rectangle", "ProdGroupRectangle", "", true));
            Shortcuts.Add(new Shortcut("Group Catalog Polygon", "ProdGroupPoly", "", true));
            Shortcuts.Add(new Shortcut("Crop Rectangle", "CropImage", "", true));
            Shortcuts.Add(new Shortcut("Crop Polygon", "CropImagePoly", "", true));
            Shortcuts.Add(new Shortcut("Crop Reset", "CropImageReset", "", true));

            Shortcuts.Add(new Shortcut("Connect", "SmartConnect", "X", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Connect Cross Design", "ConnectProductCrossDesigner", "", true));
            Shortcuts.Add(new Shortcut("Connect Jump", "ConnectProductJump", "", true));
            Shortcuts.Add(new Shortcut("Connect Line Break", "SplineBreak", "", true));

            Shortcuts.Add(new Shortcut("Smart Room", "SmartRoom2", "O", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Room Rectangular", "RoomRectangular2pt", "O", Shortcut.KeyboardModifiers.CTLShift, true));
            Shortcuts.Add(new Shortcut("Room Polygon", "RoomPolygonal", "O", Shortcut.KeyboardModifiers.SHIFT, true));
            Shortcuts.Add(new Shortcut("Room Rectangular 3-Point", "RoomRectangular", "", true));

            Shortcuts.Add(new Shortcut("Zone Rectangle", "ZoneRectangle2pt", "Z", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Zone Polygon", "ZonePolyline", "", true));
            Shortcuts.Add(new Shortcut("Zone By Selection", "Zone", "", true));
            Shortcuts.Add(new Shortcut("Dezone", "DeZone", "", true));

            Shortcuts.Add(new Shortcut("Phase Rectangle", "phaserectangle", "", true));
            Shortcuts.Add(new Shortcut("Phase Polygon", "PhasePolyline", "", true));
            Shortcuts.Add(new Shortcut("Out of Scope", "HatchRectangular", "H", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Out of Scope Polygon", "Hatch", "H", Shortcut.KeyboardModifiers.SHIFT, true));
            Shortcuts.Add(new Shortcut("Revision Cloud", "RevCloudRectangular", "U", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Revision Cloud Polygon", "RevCloud", "U", Shortcut.KeyboardModifiers.SHIFT, true));
            Shortcuts.Add(new Shortcut("Add Panel Location", "AddPanelLoc", "", true));
            Shortcuts.Add(new Shortcut("Open Panel Schedule", "OpenPanelSchedule", "", true));
            Shortcuts.Add(new Shortcut("Legend Image", "SelectCustomLegendImage", "", true));
            Shortcuts.Add(new Shortcut("Create Correction", "CreateCorrection", "K", true));
            Shortcuts.Add(new Shortcut("Import", "ComboImport", "I", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Swap To nLight Air", "nWiredToAir", "", true));
            Shortcuts.Add(new Shortcut("Swap To nLight Wired", "nAirToWired", "", true));
            Shortcuts.Add(new Shortcut("Auto Network", "NetworkAll", "", true));
            Shortcuts.Add(new Shortcut("Relabel Network", "RelabelNetworkDevices", "", true));
            Shortcuts.Add(new Shortcut("Auto Gen Rooms", "AutoRoomGenerator", "", true));
            Shortcuts.Add(new Shortcut("Auto Gen Panel Schedules", "AutoGenPanelSchedules", "", true));
            Shortcuts.Add(new Shortcut("SOO Gen By Capability", "GenerateSOOByCapability", "", true));
            Shortcuts.Add(new Shortcut("SOO Gen By Name", "GenerateSOOByName", "", true));
            Shortcuts.Add(new Shortcut("SOO Gen By Room", "GenerateSOOByRoom", "", true));

            Shortcuts.Add(new Shortcut("Measure Distance", "Distance", "D", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Measure Area", "MeasureArea", "", true));
            Shortcuts.Add(new Shortcut("Measure Angle", "Angle", "", true));

            Shortcuts.Add(new Shortcut("Toggle Sensor Paterns", "ToggleSensorPatterns", "F5", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Toggle Snaps", "togglesnaps", "F3", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Toggle Products", "ToggleProduct", "F9", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Cycle Backgrounds", "CycleBackgrounds", "F10", Shortcut.KeyboardModifiers.none, true));
            Shortcuts.Add(new Shortcut("Coverage Radio", "ToggleRadioRange", "", true));
            Shortcuts.Add(new Shortcut("Coverage Toggle Selection", "PatternsToggleSelection", "", true));
            Shortcuts.Add(new Shortcut("Coverage On By Selection", "PatternOnBySelection", "", true));
            Shortcuts.Add(new Shortcut("Coverage Off By Selection", "PatternOffBySelection", "", true));
            Shortcuts.Add(new Shortcut("Clip Coverage", "DrawWall", "", true));
            Shortcuts.Add(new Shortcut("Toggle Coverage Beams", "SensorPatternFOV", "", true));
            Shortcuts.Add(new Shortcut("Toggle Coverage Rings", "SensorPatternRing", "", true));
            Shortcuts.Add(new Shortcut("Toggle Coverage Fill", "SensorPatternRingFill", "", true));
            Shortcuts.Add(new Shortcut("Labels Reset", "ResetLabel", "", true));
            Shortcuts.Add(new Shortcut("Labels Resize", "ChangeLabelSize", "", true));
            Shortcuts.Add(new Shortcut("Product Label Style", "ToggleLabel", "", true));
            Shortcuts.Add(new Shortcut("Product Name Style", "ToggleCadStyle", "", true));
            Shortcuts.Add(new Shortcut("Product Label & Catalog Style", "ToggleCatalogDisplay", "", true));
            Shortcuts.Add(new Shortcut("Toggle Tags", "ToggleTag", "", true));
            Shortcuts.Add(new Shortcut("Toggle Switch Legs", "ToggleSwitchIxnotiaVisibility", "", true));
            Shortcuts.Add(new Shortcut("Toggle NPS", "ToggleNPS", "", true));
            Shortcuts.Add(new Shortcut("Toggle Zone Labels", "ToggleZoneLabel", "", true));
            Shortcuts.Add(new Shortcut("Toggle IDs", "TogglePIDDisplay", "", true));
            Shortcuts.Add(new Shortcut("Toggle Loads", "ToggleLoadIxnotiaVisiblity", "", true));
            Shortcuts.Add(new Shortcut("Toggle Room Labels", "ToggleRoomLabels", "", true));

            Shortcuts.Add(new Shortcut("Zoom All", "ZoomAll", "HOME", true));
            Shortcuts.Add(new Shortcut("Zoom Window", "ZoomWindow", "W", true));
            // "+" and "-" are reached through GetCMDByShortCut, which maps the Oemplus/Add and
            // OemMinus/Subtract key codes to these symbols.
            Shortcuts.Add(new Shortcut("Zoom In", "ZoomIn", "+", true));
            Shortcuts.Add(new Shortcut("Zoom Out", "ZoomOut", "-", true));
            Shortcuts.Add(new Shortcut("Pan", "Pan", "", true));

            // Several entries from here on share one command name and differ only in the optional
            // parameter; for example, LineEdit takes "0", "1" or "2". GetShortcut(cmdName) and
            // ApplyShorcutKeys reach only the first of them (Line Stretch), while
            // CheckDuplicateShortcut treats each name-and-parameter pair as its own command.
            Shortcuts.Add(new Shortcut("Line Stretch", "LineEdit", "", true, "0"));
            Shortcuts.Add(new Shortcut("Line Point Add", "LineEdit", "", true, "1"));
            Shortcuts.Add(new Shortcut("Line Point Remove", "LineEdit", "", true, "2"));
            Shortcuts.Add(new Shortcut("Auto Place Control", "AutoPlace", "", true, "0"));
            Shortcuts.Add(new Shortcut("Auto Place Luminaire", "AutoPlace", "", true, "1"));
            Shortcuts.Add(new Shortcut("Move Attribute Label", "MoveBlockLabel", "", true, "Label"));
            Shortcuts.Add(new Shortcut("Move Attribute Tag", "MoveBlockLabel", "", true, "Tag"));
            Shortcuts.Add(new Shortcut("Move Attribute Catalog", "MoveBlockLabel", "", true, "Catalog"));
            Shortcuts.Add(new Shortcut("Move Attribute Zone", "MoveBlockLabel", "", true, "Zone"));
            Shortcuts.Add(new Shortcut("Move Attribute ID", "MoveBlockLabel", "", true, "PID"));
            Shortcuts.Add(new Shortcut("Move Attribute Switch Leg", "MoveBlockLabel", "", true, "Switch"));
            Shortcuts.Add(new Shortcut("Reset IDs By Connections", "ResetPIDDisplay", "", true, "Topology"));
            Shortcuts.Add(new Shortcut("Reset IDs By Room", "ResetPIDDisplay", "", true, "Room"));
            Shortcuts.Add(new Shortcut("Reset IDs By Coordinates", "ResetPIDDisplay", "", true, "Coordinate"));

        }
        /// <summary>
        /// For each command, takes the first entry whose command name equals the command's name
        /// ignoring case. It copies that entry's key (lower-cased), modifier and FunctionKey onto
        /// the command and stops scanning. Commands with no entry keep their current values.
        /// </summary>
        public void ApplyShorcutKeys(List<BaseCommand> Commands)
        {
            foreach (BaseCommand command in Commands)
            {
                foreach (Shortcut s in this.Shortcuts)
                {
                    if (s.CommandName.ToLower() == command.Name.ToLower())
                    {
                        command.ShortCutKey = s.Key.ToLower();
                        command.ShortCutKeyModifier = s.KeyModifier;
                        command.FunctionKey = s.FunctionKey;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the command name, unlike ApplyShorcutKeys; returns the
        /// first match or null.
        /// </summary>
        public Shortcut GetShortcut(string cmdName)
        {
            return Shortcuts.Where(x => x.CommandName == cmdName).FirstOrDefault();
        }

        public Shortcut GetShortcutByName(string displayName)
        {
            return Shortcuts.Where(x => x.Name == displayName).FirstOrDefault();
        }

        /// <summary>
        /// The key is upper-cased before comparing, so "f5" from a lower-cased Keys name matches
        /// the stored "F5". The modifier must match exactly, and key must not be null.
        /// </summary>
        public Shortcut GetShortcut(string key, Shortcut.KeyboardModifiers modifer)
        {
            key = key.ToUpper();
            return Shortcuts.Where(x => x.Key == key && x.KeyModifier == modifer).FirstOrDefault();
        }

        /// <summary>
        /// Looks the entry up by command name and formats "Name (KEY)" or "Name (MODIFIER+KEY)",
        /// with the modifier's enum name upper-cased. With no entry, the command name itself is
        /// returned. Example: "Ungroup" finds Un Group with G and SHIFT and yields "Un Group
        /// (SHIFT+G)", while "Move" yields "Move (M)".
        /// </summary>
        public string SetToolTip(string cmdName)
        {
            Shortcut s = GetShortcut(cmdName);
            string tmp = cmdName;
            if (s != null)
            {
                if (s.KeyModifier == Shortcut.KeyboardModifiers.none)
                {
                    tmp = string.Format("{0} ({1})", s.Name, s.Key.ToUpper());
                }
                else
                {
                    tmp = string.Format("{0} ({1}+{2})", s.Name, s.KeyModifier.ToString().ToUpper(), s.Key.ToUpper());
                }
            }
            return tmp;
        }

        /// <summary>
        /// With no modifier the result is the key alone; otherwise it is the modifier's enum name,
        /// a plus sign and the key, with CTLShift spelled "CTL+Shift". Example: Save As (S,
        /// CTLShift) gives "CTL+Shift+S". The key is not re-cased, so CheckDuplicateShortcut sees a
        /// clash only when the key strings match exactly.
        /// </summary>
        public static string GetKeyString(Shortcut key)
        {
            string tmp = "";
            if (key.KeyModifier == Shortcut.KeyboardModifiers.none)
            {
                tmp = string.Format("{0}", key.Key);
            }
            else
            {
                string modifer = key.KeyModifier.ToString();
                if (key.KeyModifier == Shortcut.KeyboardModifiers.CTLShift)
                {
                    modifer = "CTL+Shift";
                }
                tmp = string.Format("{0}+{1}", modifer, key.Key);
            }
            return tmp;
        }

        /// <summary>
        /// Clears sc's key and modifier in place when another command already renders to the same
        /// key string; a null sc is ignored.
        /// </summary>
        public static void CheckDuplicateShortcut(Shortcut sc, List<Shortcut> shortcuts, bool checkFlag = false)
        {
            if (sc != null)
            {
                string scString = "";
                // The copy carries sc's name, command, key, modifier and optional parameter, and
                // its rendered string is what each list entry is compared with.
                Shortcut currentShortcut = new Shortcut(sc.Name, sc.CommandName, sc.Key, sc.KeyModifier, true, sc.OptionalParam);
                scString = GetKeyString(currentShortcut);

                foreach (Shortcut s in shortcuts)
                {
                    string dString = GetKeyString(s);

                    // A clash needs a non-empty key string, an equal rendering and a different
                    // command, meaning another command name or another optional parameter; sc's
                    // own entry therefore never counts. The first clash ends the scan. Example: if
                    // Connect is set to plain X while another command holds plain X, both render
                    // "X" and Connect's key becomes empty.
                    if (!string.IsNullOrEmpty(scString) && dString.Equals(scString) && (!s.CommandName.Equals(currentShortcut.CommandName) || s.OptionalParam != currentShortcut.OptionalParam))
                    {
                        sc.Key = "";
                        sc.KeyModifier = Shortcut.KeyboardModifiers.none;
                        return;
                    }
                    else if (s.CommandName.Equals(currentShortcut.CommandName) && s.OptionalParam == currentShortcut.OptionalParam &&checkFlag)
                    {
                        // With checkFlag set, reaching sc's own command (same name and parameter)
                        // stops the scan, so only entries before it are checked. Without the flag,
                        // the whole list is scanned.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Moves a SmartRoom binding onto SmartRoom2 and a wire2 binding onto SmartConnect, using
        /// the existing entry or a newly appended one, and then removes the retired entries. Names
        /// are compared case-sensitively, and when a name occurs more than once, the last index is
        /// the one kept.
        /// </summary>
        public void CheckForObsoleteShortcuts()
        {
            if (Shortcuts != null && Shortcuts.Count > 0)
            {
                int wire2Index = -1;
                int connectIndex = -1;
                int smartRoomIndex = -1;
                int smartRoom2Index = -1;

                for (int i = 0; i < Shortcuts.Count; i++)
                {
                    if (Shortcuts[i].CommandName == "wire2")
                    {
                        wire2Index = i;
                    }
                    else if (Shortcuts[i].CommandName == "SmartConnect")
                    {
                        connectIndex = i;
                    }
                    else if (Shortcuts[i].CommandName == "SmartRoom")
                    {
                        smartRoomIndex = i;
                    }
                    else if (Shortcuts[i].CommandName == "SmartRoom2")
                    {
                        smartRoom2Index = i;
                    }
                }

                if (smartRoomIndex >= 0)
                {
                    if (smartRoom2Index >= 0)
                    {
                        Shortcuts[smartRoom2Index].Key = Shortcuts[smartRoomIndex].Key;
                        Shortcuts[smartRoom2Index].KeyModifier = Shortcuts[smartRoomIndex].KeyModifier;
                    }
                    else
                    {
                        // New entries go at the end, so the indices recorded above still point at
                        // the same entries when they are used for removal below.
                        Shortcuts.Add(new Shortcut("Smart Room", "SmartRoom2", Shortcuts[smartRoomIndex].Key, Shortcuts[smartRoomIndex].KeyModifier, true));
                    }
                }

                if (wire2Index >= 0)
                {
                    if (connectIndex >= 0)
                    {
                        Shortcuts[connectIndex].Name = "Connect";
                        Shortcuts[connectIndex].Key = Shortcuts[wire2Index].Key;
                        Shortcuts[connectIndex].KeyModifier = Shortcuts[wire2Index].KeyModifier;
                    }
                    else
                    {
                        Shortcuts.Add(new Shortcut("Connect", "SmartConnect", Shortcuts[wire2Index].Key, Shortcuts[wire2Index].KeyModifier, true));
                    }
                }
                else
                {
                    if (connectIndex >= 0)
                    {
                        // Remove Connect from X + SHIFT. Can no longer use this shortcut
                        if (Shortcuts[connectIndex].Key == "X" && Shortcuts[connectIndex].KeyModifier == Shortcut.KeyboardModifiers.SHIFT)
                        {
                            // Tries plain X first. CheckDuplicateShortcut empties the key if
                            // another command already renders as "X", and in that case the entry
                            // goes back to X with SHIFT so it keeps a binding.
                            Shortcuts[connectIndex].KeyModifier = Shortcut.KeyboardModifiers.none;
                            CheckDuplicateShortcut(Shortcuts[connectIndex], Shortcuts, false);
                            if (Shortcuts[connectIndex].Key == "")
                            {
                                Shortcuts[connectIndex].Key = "X";
                                Shortcuts[connectIndex].KeyModifier = Shortcut.KeyboardModifiers.SHIFT;
                            }
                        }
                    }
                }

                // Remove Wire2 and SmartRoom shortcuts
                if (wire2Index > 0)
                {
                    // Removing wire2 shifts every later entry down by one, so a SmartRoom index
                    // above it is decremented before that entry is removed in turn.
                    Shortcuts.RemoveAt(wire2Index);
                    if (smartRoomIndex > wire2Index)
                    {
                        smartRoomIndex--;
                    }
                }
                if (smartRoomIndex > 0)
                {
                    Shortcuts.RemoveAt(smartRoomIndex);
                }
            }
        }
    }
}
