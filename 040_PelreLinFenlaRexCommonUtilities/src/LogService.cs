/*
 * Wraps log4net behind static methods that prefix each message with a caller-supplied member name.
 * A call is dropped when no logger is available. Callers set the configuration folder with
 * SetConfigFilePath, and optionally the log file name with SetProductVersion, before the first log
 * call. The first GetLogger call then loads that configuration, and later calls reuse it. Every
 * level method resolves its target through one of two private GetLogger overloads, taking either
 * an explicit ILog argument or a cached default logger. If the configuration cannot be loaded,
 * nothing is logged and loading is tried again on the next call.
 */
namespace PelreLin.FenlaRex.CommonUtilities
{
  using log4net;
  using log4net.Config;
  using log4net.Util;
  using System;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Reflection;

  public static class LogService
  {
    #region Fields
    /// <summary>
    /// Configuration file name used when SetConfigFilePath receives no name of its own.
    /// </summary>
    private static readonly string LOG_CONFIG_FILE = "BribeLor-AXLogger.config";

    private const string LOG_FILE_NAME_PARA = "LogFileName";
    /// <summary>
    /// Base log file name; SetProductVersion appends an instance count and the product version to
    /// it.
    /// </summary>
    private const string LOG_FILE_PATH = "Sample Vendor/DranoVel/BribeLor-AX/logs/BribeLor-AX";

    /// <summary>
    /// Set only after LoadConfig succeeds, so a failed load is retried on each call.
    /// </summary>
    private static bool _initialized = false;
    /// <summary>
    /// Cache for the default logger; it stays null while configuration cannot be loaded.
    /// </summary>
    private static ILog _logger = null;
    #endregion Fields

    #region Properties
    private static string ConfigFilePath { get; set; }
    private static string ConfigFileName { get; set; }
    /// <summary>
    /// Fetches the logger through GetLogger with an empty name, which yields the logger named after
    /// this class, and caches it. A null result is not cached, so later calls try again.
    /// </summary>
    private static ILog DefaultLogger
    {
      get
      {
        if (_logger == null)
        {
          var logger = GetLogger(string.Empty);
          if (logger == null)
          {
            return null;
          }

          _logger = logger as ILog;
        }

        return _logger;
      }
    }
    private static string LogFilePath { get; set; }
    #endregion Properties

    #region Methods
    public static void SetProductVersion(string productVersion)
    {
      // Counts running processes whose name equals the entry assembly's file name, this one
      // included, to tell concurrent instances apart.
      int amount = System.Diagnostics.Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count<System.Diagnostics.Process>();

      // Example: with three such processes and version "2.1", the base name gets "3_2.1" appended,
      // while a lone instance gets "_2.1". The value only takes effect if it is set before
      // configuration is loaded.
      if (amount > 1)
      {
        LogFilePath = string.Format("{0}{1}_{2}", LOG_FILE_PATH, amount, productVersion);
      }
      else
      {
        LogFilePath = LOG_FILE_PATH + "_" + productVersion;
      }
    }

    /// <summary>
    /// Must run before the first log call, because LoadConfig returns false while the folder is
    /// empty.
    /// </summary>
    public static void SetConfigFilePath(string commonFolder, string configFileName = null)
    {
      ConfigFilePath = commonFolder;

      if (string.IsNullOrWhiteSpace(configFileName))
      {
        ConfigFileName = LOG_CONFIG_FILE;
      }
      else
      {
        ConfigFileName = configFileName;
      }
    }

    public static object GetLogger(string name) //Equivalent to log4net LogManager.GetLogger , used to get logger
    {
      // Loads configuration when it has not yet succeeded, or when the calling assembly has no
      // loggers yet. On failure it returns null instead of a logger.
      if (LogManager.GetCurrentLoggers(Assembly.GetCallingAssembly()).Length == 0 || !_initialized)
      {
        if (!LoadConfig(ConfigFilePath))
        {
          return null;
        }

        _initialized = true;
      }

      // A null, empty or blank name returns the logger for this class's type.
      return string.IsNullOrWhiteSpace(name) ? LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType) : LogManager.GetLogger(name);
    }

    public static void Debug(string memberName, object message, object logger = null)
    {
      // A null logger argument selects the default logger, and a non-ILog object resolves to null,
      // which drops the message; every level method below resolves its target this way.
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Debug(AppendMemberName(memberName, message));
      }
    }

    public static void Debug(string memberName, object message, Exception exception, object logger = null)
    {
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Debug(AppendMemberName(memberName, message), exception);
      }
    }

    public static void DebugFormat(string memberName, string format, params object[] args)
    {
      object[] parameters;
      // A leading ILog in args becomes the target and is removed, so format indices still start at
      // 0 for the real arguments.
      ILog logObject = GetLogger(args, out parameters);
      if (logObject != null)
      {
        // The member name is prefixed to the format string itself, and the arguments are formatted
        // with the invariant culture.
        logObject.DebugFormat(CultureInfo.InvariantCulture, AppendMemberName(memberName, format), parameters);
      }
    }

    public static void Info(string memberName, object message, object logger = null)
    {
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Info(AppendMemberName(memberName, message));
      }
    }

    public static void Info(string memberName, object message, Exception exception, object logger = null)
    {
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Info(AppendMemberName(memberName, message), exception);
      }
    }

    public static void InfoFormat(string memberName, string format, params object[] args)
    {
      object[] parameters;
      ILog logObject = GetLogger(args, out parameters);
      if (logObject != null)
      {
        logObject.InfoFormat(CultureInfo.InvariantCulture, AppendMemberName(memberName, format), parameters);
      }
    }

    public static void Warn(string memberName, object message, object logger = null)
    {
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Warn(AppendMemberName(memberName, message));
      }
    }

    public static void Warn(string memberName, object message, Exception exception, object logger = null)
    {
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Warn(AppendMemberName(memberName, message), exception);
      }
    }

    public static void WarnFormat(string memberName, string format, params object[] args)
    {
      object[] parameters;
      ILog logObject = GetLogger(args, out parameters);
      if (logObject != null)
      {
        logObject.WarnFormat(CultureInfo.InvariantCulture, AppendMemberName(memberName, format), parameters);
      }
    }

    public static void Error(string memberName, object message, object logger = null)
    {
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Error(AppendMemberName(memberName, message));
      }
    }

    public static void Error(string memberName, object message, Exception exception, object logger = null)
    {
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Error(AppendMemberName(memberName, message), exception);
      }
    }

    public static void ErrorFormat(string memberName, string format, params object[] args)
    {
      object[] parameters;
      ILog logObject = GetLogger(args, out parameters);
      if (logObject != null)
      {
        logObject.ErrorFormat(CultureInfo.InvariantCulture, AppendMemberName(memberName, format), parameters);
      }
    }

    public static void Fatal(string memberName, object message, object logger = null)
    {
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Fatal(AppendMemberName(memberName, message));
      }
    }

    public static void Fatal(string memberName, object message, Exception exception, object logger = null)
    {
      ILog logObject = GetLogger(logger);
      if (logObject != null)
      {
        logObject.Fatal(AppendMemberName(memberName, message), exception);
      }
    }

    public static void FatalFormat(string memberName, string format, params object[] args)
    {
      object[] parameters;
      ILog logObject = GetLogger(args, out parameters);
      if (logObject != null)
      {
        logObject.FatalFormat(CultureInfo.InvariantCulture, AppendMemberName(memberName, format), parameters);
      }
    }

    private static bool LoadConfig(string configFilePath)
    {
      if (string.IsNullOrWhiteSpace(configFilePath))
      {
        return false;
      }

      // The file is looked up in the folder given to SetConfigFilePath, under ConfigFileName.
      string configFileName = Path.Combine(configFilePath, ConfigFileName);
      if (!File.Exists(configFileName))
      {
        return false;
      }
      if (!string.IsNullOrWhiteSpace(LogFilePath))
      {
        // Stored in log4net's global context before the file is read, so the property already
        // exists when the configuration is applied.
        GlobalContext.Properties[LOG_FILE_NAME_PARA] = LogFilePath;
      }

      var repository = LogManager.GetRepository(Assembly.GetCallingAssembly());
      // ConfigureAndWatch also reapplies the configuration whenever the file changes later.
      XmlConfigurator.ConfigureAndWatch(repository, new FileInfo(configFileName));
      return true;
    }

    //if logger not null, it will convert logger to ILog type, else will return default logger
    private static ILog GetLogger(object logger)
    {
      return logger == null ? DefaultLogger : logger as ILog;
    }

    //if args[0] is ILog, remove args[0], and return ILog, else will return default logger
    private static ILog GetLogger(object[] args, out object[] parameters)
    {
      // Example: args {myLog, 5} logs to myLog with parameters {5}, while args {5} keeps every
      // argument and uses the default logger.
      if (args.Length == 0)
      {
        parameters = new object[0];
        return DefaultLogger;
      }
      if (args[0] is ILog)
      {
        parameters = new object[args.Length - 1];
        Array.Copy(args, 1, parameters, 0, parameters.Length);
        return args[0] as ILog;
      }
      else
      {
        parameters = args;
        return DefaultLogger;
      }
    }

    /// <summary>
    /// To add prefix: memberName before message
    /// </summary>
    /// <param name="memberName">memberName like:"TypeFullName.MethodName"</param>
    /// <param name="message">Message content</param>
    /// <returns>Added prefix message</returns>
    private static string AppendMemberName(string memberName, object message)
    {
      // Produces "memberName - message"; a null message leaves nothing after the dash.
      return string.Format("{0} - {1}", memberName, message);
    }
    #endregion Methods
  }
}
