/*
 * Validates a path string and returns messages tagged with the given instance ID and device.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;
  using System.Collections.Generic;

  internal interface IPathValidator : IValidator
  {
    IList<IMessage> Validate(string path, Guid instanceId, string device);
  }
}
