/*
 * Validates a file name and returns messages tagged with the given instance ID and device.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;
  using System.Collections.Generic;

  internal interface IFileNameValidator : IValidator
  {
    IList<IMessage> Validate(string fileName, Guid instanceId, string device);
  }
}
