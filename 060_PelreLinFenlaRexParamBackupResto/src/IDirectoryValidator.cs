/*
 * Validates a directory string and returns messages tagged with the given instance ID and device.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;
  using System.Collections.Generic;

  internal interface IDirectoryValidator : IValidator
  {
    IList<IMessage> Validate(string Directory, Guid instanceId, string device);
  }
}
