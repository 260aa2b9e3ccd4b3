using static IXRARIX.BaseDesigner.AppUIController;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Step used by SmartConnect to pick the devices to wire. A left click on a device either
    /// connects it at once or sends the user to pick a wire or a symbol group subinsert. A right
    /// click finishes the command.
    /// </summary>
    public class SmartPickStep : baseOpenGLOperationStep
    {
        SmartConnect SmartConnectCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartPickStep"/> class.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="status">The status.</param>
        /// <param name="hint">The hint.</param>
        /// <param name="name">The name.</param>
        /// <exception cref="Exception">Cannot use smart pick step with a command that is not SmartConnect.</exception>
        public SmartPickStep(baseOpenGLCommand command, BaseCommand.StatusTypes status, string hint = "Left-click point", string name = "GetBasepoint")
            : base(name, hint, command)
        {
            // Only SmartConnect is accepted, because every branch below reads or sets fields on
            // it. Any other command makes this constructor throw.
            SmartConnectCommand = command as SmartConnect;
            if (SmartConnectCommand == null)
            {
                throw new Exception("Cannot use smart pick step with a command that is not SmartConnect.");
            }
            this.status = status;
            UseSnap = true;
            Locations = new List<Vector3>();
            CursorIcon = Cursors.Arrow;
            // This is set after CursorIcon, so the cursor file gets the last word over the arrow
            // whenever SetCursorFromFile succeeds.
            SetCursorFromFile("gray.cur");
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use snap].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use snap]; otherwise, <c>false</c>.
        /// </value>
        public bool UseSnap { get; set; }

        /// <summary>
        /// Gets or sets the locations.
        /// </summary>
        /// <value>
        /// The locations.
        /// </value>
        public List<Vector3> Locations { get; set; }

        /// <summary>
        /// Handles the mouse up.
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        /// <returns>bool.</returns>
        public override bool HandleMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Despite the name, this is true only when Control is held by itself, so Shift
                // plays no part. Control+Shift also yields false, because ModifierKeys is compared
                // for equality.
                bool shiftHeld = Control.ModifierKeys == Keys.Control;
                Entity nextInsert = null;

                // After the designer comes back from a subinsert pick, no new entity is
                // hit-tested, so the click goes straight to the connection logic.
                if (!SmartConnectCommand.returningFromSelectingNextSubInsert)
                {
                    var selection = OGcommand.OGdesigner.PickGetEntityIds(e.X, e.Y);

                    foreach (var item in selection)
                    {
                        // Only the first picked id that passes the Device filter is kept. Any hits
                        // after it are ignored.
                        var entity = OGcommand.OGdesigner.EntManager.FilterEntSelection((int)item, new BaseDesigner.EntityManager.EntityManager.SelectionFilter[1]
                        {
                            BaseDesigner.EntityManager.EntityManager.SelectionFilter.Device
                        }, true);

                        if (entity != null)
                        {
                            nextInsert = entity;
                            break;
                        }
                    }
                }

                if (nextInsert != null || SmartConnectCommand.returningFromSelectingNextSubInsert)
                {
                    // With no current insert yet, this click chooses the first device.
                    if (SmartConnectCommand.currentInsert == null)
                    {
                        //they can select a symbolgroup, but we need a device
                        ProductInsert picked = nextInsert as ProductInsert;
                        if (picked != null)
                        {
                            BaseDesigner.Project.SymbolGroup group = Project.Project.Instance.SymGroupManager.GetGroup(picked.ProductID);
                            if (group != null)
                            {
                                bool selectedSubInsert = false;

                                //we can't automatically connect the devices if control is held, as they are wanting to go through the normal wiring process
                                if (!shiftHeld)
                                {
                                    // GetPossibleWireTypes reads nextInsert, so the picked insert
                                    // is swapped in briefly to ask which wires would fit. The old
                                    // value must be restored before going on, or the first pick
                                    // would also count as the second.
                                    var cachedNextInsert = SmartConnectCommand.nextInsert;
                                    SmartConnectCommand.nextInsert = picked;

                                    var possibleTypes = SmartConnectCommand.GetPossibleWireTypes(true);

                                    SmartConnectCommand.nextInsert = cachedNextInsert;

                                    var subInsert = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(SmartConnectCommand.drawData.ID,
                                        picked, possibleTypes);
                                    // A subinsert is auto-chosen only when a matching one exists
                                    // and PickFirstDeviceForSymbolGroup accepts it. Otherwise this
                                    // falls through to the manual subinsert selection below.
                                    if (subInsert.HasValue && SmartConnectCommand.PickFirstDeviceForSymbolGroup(picked, subInsert.Value))
                                    {
                                        command.NextOperationStep();
                                        selectedSubInsert = true;
                                    }
                                }

                                if (!selectedSubInsert)
                                {
                                    //a symbolgroup has just been selected
                                    //update Designer and tell it there is now a new symbolgroup subinsert to select
                                    SmartConnectCommand.selectedSymbolGroupInsert = picked;
                                    SmartConnectCommand.savedLastMouseX = e.X;
                                    // This saves the Y coordinate alongside the X value from the
                                    // line above.
                                    SmartConnectCommand.savedLastMouseY = e.Y;
                                    // The designer ends this command and later calls back with
                                    // returningFromSelectingNextSubInsert set.
                                    Project.Project.Instance.UI.RaiseActivateDesignerFromData(group.GetDrawDataForInsert(SmartConnectCommand.drawData.ID, picked.ID)); //causes Designer to finish command and call SelectNextSubInsert
                                }
                            }
                            else if (SmartConnectCommand.PickFirstDevice(picked))
                            {
                                command.NextOperationStep();
                            }
                        }
                    }
                    else if(SmartConnectCommand.nextInsert != null)
                    {
                        // When returning from a subinsert pick, the symbol group check is skipped
                        // because the subinsert is already known.
                        if (!SmartConnectCommand.returningFromSelectingNextSubInsert)
                        {
                            var product = Project.Project.Instance.ProductSchedule.GetProduct(SmartConnectCommand.nextInsert.ProductID);
                            if (product != null && product.IsSymbolGroup)
                            {
                                //if its a symbolgroup, select the internal subinsert
                                BaseDesigner.Project.SymbolGroup group = Project.Project.Instance.SymGroupManager.GetGroup(SmartConnectCommand.nextInsert.ProductID);
                                if (group != null)
                                {
                                    bool selectedSubInsert = false;
                                    //we can't automatically connect the devices if control is held, as they are wanting to go through the normal wiring process
                                    if (!shiftHeld)
                                    {
                                        var possibleTypes = SmartConnectCommand.GetPossibleWireTypes(true);

                                        var subInsert = SmartConnect.AutoFindSymbolGroupSubInsertToConnect(SmartConnectCommand.drawData.ID,
                                            SmartConnectCommand.nextInsert, possibleTypes);
                                        if (subInsert.HasValue)
                                        {
                                            selectedSubInsert = true;
                                            SmartConnectCommand.nextSymbolGroupSubInsert = subInsert.Value;
                                        }
                                    }
                                    
                                    
                                    if (!selectedSubInsert)
                                    {
                                        //a symbolgroup has just been selected
                                        //update Designer and tell it there is now a new symbolgroup subinsert to select
                                        SmartConnectCommand.selectedSymbolGroupInsert = SmartConnectCommand.nextInsert;
                                        SmartConnectCommand.savedLastMouseX = e.X;
                                        // This also saves the Y coordinate.
                                        SmartConnectCommand.savedLastMouseY = e.Y;
                                        Project.Project.Instance.UI.RaiseActivateDesignerFromData(group.GetDrawDataForInsert(SmartConnectCommand.drawData.ID, SmartConnectCommand.nextInsert.ID)); //causes Designer to finish command and call SelectNextSubInsert
                                        // This returns early, so no wire types are checked until
                                        // the designer calls back after the subinsert pick.
                                        return true;
                                    }
                                }
                            }
                        }

                        //if we're not holding control, there needs to be one and only one wiretype that is available to use
                        var types = SmartConnectCommand.GetPossibleWireTypes(!shiftHeld);
                        // An empty list only shows a notice. Execution goes on, and the Control
                        // path can still open an empty dialog.
                        if (types.Count == 0)
                            command.designer.UI.ShowNotificationBar("Not enough ports are available to connect the devices.", NotificationType.Error, ShortNotificationTime);

                        if (shiftHeld)
                        {
                            //because more than one type of wire is selectable and the user is holding control, show a dialog
                            if (!PickWireDialog.Instance.EnableEvents)
                            {
                                PickWireDialog.Instance.ApplyDesignerSettings(Project.Project.Instance.settings);
                                PickWireDialog.Instance.UpdateDialog(types);
                                PickWireDialog.Instance.Deactivate += PickWireDialog_Deactivated;
                                System.Drawing.Point p = command.designer.PointToScreen(new System.Drawing.Point(e.X, e.Y));
                                int x = p.X;
                                int y = p.Y + 20;
                                //  make it always draw from the bottom up, and account for multi screens
                                System.Drawing.Rectangle screenBounds = Screen.FromControl(command.designer).Bounds;
                               
                                //  coming mouse up, so offset slightly
                                if (x + PickWireDialog.Instance.Width + 50 > screenBounds.Width)
                                {
                                    //  don't have space to right of mouse, so offset to the left
                                    x -= PickWireDialog.Instance.Width;
                                }
                                if ((y + PickWireDialog.Instance.Height) > screenBounds.Height)
                                {
                                    //  don't have space above mouse so offset above
                                    y -= PickWireDialog.Instance.Height;
                                }
                                
                                // An example: a click at screen (1800, 1000) with a 300x200 dialog
                                // on a 1920x1080 screen. The right test gives 1800+300+50 > 1920,
                                // so x becomes 1500. y starts at 1020, and 1020+200 > 1080, so y
                                // becomes 820.
                                PickWireDialog.Instance.Location = new System.Drawing.Point(x, y);
                                PickWireDialog.Instance.EnableEvents = true;
                                PickWireDialog.Instance.ResetCheckbox();
                                PickWireDialog.Instance.Show();
                            }
                        }
                        else
                        {
                            bool success = false;
                            // With exactly one usable wire, it is applied without asking.
                            if (types.Count == 1)
                            {
                                //since there is only one possible wire type, assume they want to use it

                                bool finished = false;
                                string error = "";
                                success = SmartConnectCommand.AttemptToConnect(types[0], ref finished, ref error);
                                if (!success)
                                {
                                    command.designer.UI.ShowNotificationBar("Failed to connect the devices: " + error, NotificationType.Error, ShortNotificationTime);
                                }
                                else
                                {
                                    Locations.Clear();

                                    // A connection that is not finished still needs more input, so
                                    // the later NextOperationStep moves on.
                                    if (finished)
                                    {
                                        //connection can be made and no further input is needed, so finish the command
                                        command.Execute();
                                        return true;
                                    }
                                }
                            }
                            else if (types.Count > 1)
                            {
                                //because more than one type of wire is selectable and the user isn't holding control, check if the default wire is valid within types selectable

                                var defaultWire = SmartConnectCommand.GetDefaultWireForInserts();
                                if (defaultWire != null)
                                {
                                    //if valid, autoconnect instead of going into one at a time mode
                                    foreach (var type in types)
                                    {
                                        // Catalog names are matched without regard to case.
                                        if (type.Catalog.ToLower() == defaultWire.ToLower())
                                        {
                                            bool finished = false;
                                            string error = "";
                                            success = SmartConnectCommand.AttemptToConnect(type, ref finished, ref error);
                                            // A failed default wire breaks out of the loop and
                                            // falls through to the dialog, so the user can still
                                            // choose a wire.
                                            if (!success)
                                                break;
                                            Locations.Clear();


                                            if (finished)
                                                //connection can be made and no further input is needed, so finish the command
                                                command.Execute();
                                            // This returns even when the connection is not
                                            // finished. Unlike the single-type path, it does not
                                            // advance the step.
                                            return true;

                                        }
                                    }
                                }
                                
                                
                                if (!PickWireDialog.Instance.EnableEvents)
                                {
                                    PickWireDialog.Instance.ApplyDesignerSettings(Project.Project.Instance.settings);
                                    PickWireDialog.Instance.UpdateDialog(types);
                                    PickWireDialog.Instance.Deactivate += PickWireDialog_Deactivated;
                                    
                                    System.Drawing.Point p = command.designer.PointToScreen(new System.Drawing.Point(e.X, e.Y));
                                    int x = p.X;
                                    int y = p.Y + 20;
                                    //  make it always draw from the bottom up, and account for multi screens
                                    System.Drawing.Rectangle screenBounds = Screen.FromControl(command.designer).Bounds;
                               
                                    //  coming mouse up, so offset slightly
                                    if (x + PickWireDialog.Instance.Width + 50 > screenBounds.Width)
                                    {
                                        //  don't have space to right of mouse, so offset to the left
                                        x -= PickWireDialog.Instance.Width;
                                    }
                                    if ((y + PickWireDialog.Instance.Height) > screenBounds.Height)
                                    {
                                        //  don't have space above mouse so offset above
                                        y -= PickWireDialog.Instance.Height;
                                    }
                                
                                    PickWireDialog.Instance.Location = new System.Drawing.Point(x, y);
                                    PickWireDialog.Instance.EnableEvents = true;
                                    PickWireDialog.Instance.ResetCheckbox();
                                    PickWireDialog.Instance.Show();
                                }
                                // This returns whether or not the dialog was newly shown, so the
                                // success handling below runs only for the single-type case.
                                return true;
                            }




                            // When types.Count is 0, success stays false, so the step does not
                            // advance.
                            if (success)
                            {
                                //no connection, maybe enter location then go?
                                Locations.Clear();
                                command.NextOperationStep();
                            }
                        }
                    }
                }
                else
                {
                    //a subinsert in the symbolgroup was selected, so we need to update SmartConnect with the new info
                    if (UseSnap)
                    {
                        // Snapped picks use the designer's pick data. Unsnapped picks project onto
                        // the preview plane.
                        Vector3 validPoint = OGcommand.OGdesigner.PickGetPointData(e.X, e.Y).Point;
                        Locations.Add(validPoint);
                    }
                    else
                    {
                        //draws to nearest preview plane, not ideal when picking locations for instances, but useful for vertexes
                        Vector3 vec = OGcommand.OGdesigner.ConvertPixelLocTo3D(e.X, e.Y);
                        Locations.Add(vec);
                    }


                    command.NextOperationStep();
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click ends the command with whatever has been connected so far.
                return command.Execute();
            }
            return true;
        }

        /// <summary>
        /// The dialog's choice is applied when the dialog loses focus. The handler unsubscribes
        /// first, so each Show triggers it only once.
        /// </summary>
        private void PickWireDialog_Deactivated(object sender, EventArgs e)
        {
            PickWireDialog.Instance.Deactivate -= PickWireDialog_Deactivated;
            if (PickWireDialog.Instance.SelectedProduct != null)
            {
                // RememberChoice stores the product as a rule, so later picks of the same pair may
                // connect without the dialog.
                if (PickWireDialog.Instance.RememberChoice)
                    SmartConnectCommand.MakeUserRule(PickWireDialog.Instance.SelectedProduct);

                bool finished = false;
                string error = "";
                if (SmartConnectCommand.AttemptToConnect(PickWireDialog.Instance.SelectedProduct, ref finished, ref error))
                {
                    Locations.Clear();

                    if (finished)
                    {
                        //connection can be made and no further input is needed, so finish the command
                        PickWireDialog.Instance.EnableEvents = false;
                        PickWireDialog.Instance.ForceClose();
                        command.Execute();
                        return;
                    }
                    else
                    {
                        command.NextOperationStep();
                    }

                }
                else
                {
                    command.designer.UI.ShowNotificationBar("Failed to connect the devices: " + error, NotificationType.Error, StandardNotificationTime);
                }
            }
            // This runs when there is no selection, on failure, or when the connection is not
            // finished, so the dialog is always closed and reset.
            PickWireDialog.Instance.EnableEvents = false;
            PickWireDialog.Instance.ForceClose();
        }
    }
}
