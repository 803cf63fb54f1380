/*
 * The event type TransMechBasicVM raises for its servo gear ratio button, with null EventArgs.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
    public delegate void OnButtonHandler(object sender, EventArgs e);
}
