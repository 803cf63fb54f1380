/*
 * Exposes the static LogService through the ILogWrapper interfaces, so callers log through an
 * object rather than the static class. One static instance is created when the type initializes
 * and is returned by Instance. Every method forwards its arguments unchanged to the LogService
 * member of the same name and holds no state. A product version or config path set through any
 * wrapper therefore applies to LogService as a whole. ILogWrapper2 adds wrapping objects for
 * automatic logging.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.Logger;
using PelreLin.FenlaRex.CommonUtilities.Logger.AutoLogger;
using PelreLin.FenlaRex.Core.Interface.Services;
using System;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{DF8D8BF3-2843-45F2-A34A-7A0D353FB140}")]
    internal class LogWrapper : ILogWrapper, ILogWrapper2
    {
        /// <summary>
        /// This instance is created once at type initialization. LogWrapperFactory hands out this
        /// same object, so every wrapper from the factory shares it.
        /// </summary>
        private static readonly LogWrapper instance = new LogWrapper();

        public static ILogWrapper Instance => instance;

        public void SetProductVersion(string productVersion)
        {
            LogService.SetProductVersion(productVersion);
        }

        public void SetConfigFilePath(string commonFolder, string configFileName = null)
        {
            // A null configFileName is passed on as is, and LogService decides how to treat it.
            LogService.SetConfigFilePath(commonFolder, configFileName);
        }

        public object GetLogger(string name)
        {
            // Returns object, the same type as the optional logger parameter the logging methods
            // take.
            return LogService.GetLogger(name);
        }

        #region Debug

        /// <summary>
        /// memberName goes first to LogService; LogManager passes a type name here. A null logger
        /// is forwarded unchanged.
        /// </summary>
        public void Debug(string memberName, object message, object logger = null)
        {
            LogService.Debug(memberName, message, logger);
        }

        public void Debug(string memberName, object message, Exception exception, object logger = null)
        {
            LogService.Debug(memberName, message, exception, logger);
        }

        /// <summary>
        /// The Format overloads take neither a logger nor an exception; args are passed on as one
        /// array.
        /// </summary>
        public void DebugFormat(string memberName, string format, params object[] args)
        {
            LogService.DebugFormat(memberName, format, args);
        }

        #endregion

        #region Info

        public void Info(string memberName, object message, object logger = null)
        {
            LogService.Info(memberName, message, logger);
        }

        public void Info(string memberName, object message, Exception exception, object logger = null)
        {
            LogService.Info(memberName, message, exception, logger);
        }

        public void InfoFormat(string memberName, string format, params object[] args)
        {
            LogService.InfoFormat(memberName, format, args);
        }

        #endregion

        #region Warn

        public void Warn(string memberName, object message, object logger = null)
        {
            LogService.Warn(memberName, message, logger);
        }

        public void Warn(string memberName, object message, Exception exception, object logger = null)
        {
            LogService.Warn(memberName, message, exception, logger);
        }

        public void WarnFormat(string memberName, string format, params object[] args)
        {
            LogService.WarnFormat(memberName, format, args);
        }

        #endregion

        #region Error

        public void Error(string memberName, object message, object logger = null)
        {
            LogService.Error(memberName, message, logger);
        }

        public void Error(string memberName, object message, Exception exception, object logger = null)
        {
            LogService.Error(memberName, message, exception, logger);
        }

        public void ErrorFormat(string memberName, string format, params object[] args)
        {
            LogService.ErrorFormat(memberName, format, args);
        }

        #endregion

        #region Fatal

        public void Fatal(string memberName, object message, object logger = null)
        {
            LogService.Fatal(memberName, message, logger);
        }

        public void Fatal(string memberName, object message, Exception exception, object logger = null)
        {
            LogService.Fatal(memberName, message, exception, logger);
        }

        public void FatalFormat(string memberName, string format, params object[] args)
        {
            LogService.FatalFormat(memberName, format, args);
        }

        #endregion

        #region ILogWrapper2 Members

        public T GetAutoLoggerEnabledObject<T>(T t) where T : class
        {
            // Hands t to AutoLoggerFactory and returns that factory's result typed as T.
            return AutoLoggerFactory.MakeAutoLoggerEnabledInstance(t);
        }

        #endregion
    }
}
