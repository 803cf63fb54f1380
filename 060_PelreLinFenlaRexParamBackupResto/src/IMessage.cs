/*
 * A read-only message giving severity, text, a suggested solution, and the device and instance it
 * concerns.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;

  internal interface IMessage
  {
    Guid InstanceId { get; }

    Severity Severity { get; }

    string Text { get; }

    string Solution { get; }

    string Device { get; }

  }
}
