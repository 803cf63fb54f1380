/*
 * Checks a list of EtherCAT target devices and returns the resulting messages.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System.Collections.Generic;

  internal interface IEtherCATDeviceValidator
  {
    IList<IMessage> Validate(IList<IECATTargetDevice> targetDevices);
  }
}
