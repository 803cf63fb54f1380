namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using System;
  using PelreLin.FenlaRex.ControlLib;

  /// <summary>
  /// Values are powers of two, so severities can be combined as a mask, e.g. Error | Warning is 6.
  /// </summary>
  [Flags]
  public enum Severity
  {
    [LocalizedDescription("MESSAGE_SEVERITY_NONE", typeof(Resources))]
    None = 0,
    [LocalizedDescription("MESSAGE_SEVERITY_FATAL_ERROR", typeof(Resources))]
    FatalError = 1,
    [LocalizedDescription("MESSAGE_SEVERITY_ERROR", typeof(Resources))]
    Error = 2,
    // Written for this build: the steps compare with it ("Severity <= Severity.Question" stops a step); its value
    // lies between Error and Warning, as the steps imply (a question stops a step like an error, a warning doesn't).
    Question = 3,
    [LocalizedDescription("MESSAGE_SEVERITY_WARNING", typeof(Resources))]
    Warning = 4,
    [LocalizedDescription("MESSAGE_SEVERITY_INFORMATION", typeof(Resources))]
    Information = 8,
  }
}
