/*
 * A handler signature for a toggle item's checked state changing, following the sender/EventArgs
 * pattern.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;

  public delegate void ToggleButtonItemCheckChangedHandler(object sender, EventArgs e);
}
