/*
 * Delegate signature for a toggle item's check-changed event, taking sender and EventArgs.
 */
using System;

namespace PelreLin.FenlaRex.StartupCommand.ViewModel
{
    public delegate void ToggleButtonItemCheckChangedHandler(object sender, EventArgs e);
}
