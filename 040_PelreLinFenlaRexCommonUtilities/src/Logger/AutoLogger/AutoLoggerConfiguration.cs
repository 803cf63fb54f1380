/*
 * Hands out per-method logging settings from a single shared instance. Every method name gets a
 * new FunctionConfiguration with all logging flags on and the logger named "AutoLogger", so the
 * name is only recorded and does not change the result.
 */
namespace PelreLin.FenlaRex.CommonUtilities.Logger.AutoLogger
{
    class AutoLoggerConfiguration
    {
        private static AutoLoggerConfiguration _instance = new AutoLoggerConfiguration();

        internal static AutoLoggerConfiguration GetAutoLoggerConfiguration()
        {

            return _instance;
        }

        internal FunctionConfiguration GetConfigurationByName(string methodName)
        {
            FunctionConfiguration configInfo = new FunctionConfiguration();
            configInfo.Name = methodName;
            configInfo.LogEntry = true;
            configInfo.LogExit = true;
            configInfo.LogParamemters = true;
            configInfo.LogReturnValue = true;
            configInfo.LogOutputValues = true;
            configInfo.LogExceptionInfo = true;
            // The as cast gives null when the returned object is not a log4net ILog.
            configInfo.logger = LogService.GetLogger("AutoLogger") as log4net.ILog;

            return configInfo;
        }
    }
}
