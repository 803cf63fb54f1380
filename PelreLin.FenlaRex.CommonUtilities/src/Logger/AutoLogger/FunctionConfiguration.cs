// Missing vendor code (PelreLin.FenlaRex.CommonUtilities.Logger.AutoLogger), written for part 040: what the auto logger logs for one method.
namespace PelreLin.FenlaRex.CommonUtilities.Logger.AutoLogger
{
  /// <summary>
  /// Logging choices for one method, and the logger they go to.
  /// </summary>
  public class FunctionConfiguration
  {
    public string Name { get; set; }
    public bool LogEntry { get; set; }
    public bool LogExit { get; set; }
    public bool LogParamemters { get; set; }
    public bool LogReturnValue { get; set; }
    public bool LogOutputValues { get; set; }
    public bool LogExceptionInfo { get; set; }
    public log4net.ILog logger;
  }
}
