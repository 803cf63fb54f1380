using System;
using System.Linq;

namespace PelreLin.FenlaRex.Core.Interface.Services
{
    // Inside PelreLin.FenlaRex.Core.Interface the name Exception is the part's namespace of that name; the members mean System.Exception.
    using Exception = System.Exception;

    /// <summary>
    /// Interface for logger wrapper
    /// </summary>
    public interface ILogWrapper
    {
        /// <summary>
        /// Set the product version string for configure path
        /// </summary>
        /// <param name="productVersion"> product version string </param>
        void SetProductVersion(string productVersion);

        /// <summary>
        /// Set main logger config file full path
        /// </summary>
        /// <param name="commonFolder">where is folder to save configure file and log file</param>
        /// <param name="configFileName">if null, the default file name is used</param>
        void SetConfigFilePath(string commonFolder, string configFileName = null);

        /// <summary>
        /// Get a logger, if there is no, will new one and return it
        /// </summary>
        /// <param name="name">the logger's key</param>
        /// <returns>return a logger</returns>
        object GetLogger(string name);

        /// <summary>
        /// Debug log output
        /// </summary>
        /// <param name="memberName"> member name is method name</param>
        /// <param name="message">description</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Debug(string memberName, object message, object logger = null);

        /// <summary>
        /// Debug error output
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="message">description</param>
        /// <param name="exception">exception inheritance from system.exception</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Debug(string memberName, object message, Exception exception, object logger = null);

        /// <summary>
        /// Debug formatting format
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="format">format mode</param>
        /// <param name="args"></param>
        void DebugFormat(string memberName, string format, params object[] args);

        /// <summary>
        /// Information log output
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="message"> description</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Info(string memberName, object message, object logger = null);

        /// <summary>
        /// Information log including error output
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="message">description</param>
        /// <param name="exception">exception inheritance from system.exception</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Info(string memberName, object message, Exception exception, object logger = null);

        /// <summary>
        /// Information log formatting format
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="format">format mode</param>
        /// <param name="args"></param>
        void InfoFormat(string memberName, string format, params object[] args);

        /// <summary>
        /// Warning log output
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="message">description</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Warn(string memberName, object message, object logger = null);

        /// <summary>
        /// Warning log including error output
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="message">description</param>
        /// <param name="exception">exception inheritance from system.exception</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Warn(string memberName, object message, Exception exception, object logger = null);

        /// <summary>
        /// Warning log formatting format
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="format">format mode</param>
        /// <param name="args"></param>
        void WarnFormat(string memberName, string format, params object[] args);

        /// <summary>
        /// Error log output
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="message">description</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Error(string memberName, object message, object logger = null);

        /// <summary>
        /// Error log including error output
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="message">description</param>
        /// <param name="exception">exception inheritance from system.exception</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Error(string memberName, object message, Exception exception, object logger = null);

        /// <summary>
        /// Error log formatting format
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="format">format mode</param>
        /// <param name="args"></param>
        void ErrorFormat(string memberName, string format, params object[] args);

        /// <summary>
        /// Fatal log output
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="message">description</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Fatal(string memberName, object message, object logger = null);

        /// <summary>
        /// Fatal log including error output
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="message">description</param>
        /// <param name="exception">exception inheritance from system.exception</param>
        /// <param name="logger">if null, will use auto logger</param>
        void Fatal(string memberName, object message, Exception exception, object logger = null);

        /// <summary>
        /// Generates formatted output of fatal log
        /// </summary>
        /// <param name="memberName">member name is method name</param>
        /// <param name="format">format mode</param>
        /// <param name="args"></param>
        void FatalFormat(string memberName, string format, params object[] args);
    }
}
