/*
 * The base shape of a device to process: a fixed instance ID, a selection flag, and a settable
 * path and address.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;

  internal interface ITargetDevice
  {
    Guid InstanceId { get; }

    bool IsChecked { get; set; }

    string Path { get; set; }

    string Address { get; set; }

  }
}
