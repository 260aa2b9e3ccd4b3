/*
 * Matches the standard EventHandler signature of a sender and EventArgs.
 */
using System;

namespace IXRARIX.BaseDesigner.Project
{
    public delegate void InputRecievedHandler(object sender, EventArgs e);
}
