using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Helper class for Logger things like getting logger names, ...
    /// </summary>
    [ReleasedInterface()]
    public interface ILoggerHelper
    {
        /// <summary>
        /// gets the log configuration and returns the log entries of a device
        /// <param name="logger">Logger service</param>
        /// <param name="strName">Name of the configuration</param>
        /// </summary>
        [ReleasedAPI("2.3.0.0")]
        ILoggerMessage[] GetLoggerEntries(ILoggerServiceHandler logger, string strName); 

        /// <summary>
        /// gets the names of the configurations
        /// </summary>
        /// <param name="logger">Logger service</param>
        [ReleasedAPI("5.1.0.0")]
        string[] GetLoggerNames(ILoggerServiceHandler logger);

        /// <summary>
        /// Resolves all component ids to its component names in a logger list
        /// </summary>
        /// <param name="logger">logger service</param>
        /// <param name="listEntries">the entries that shall be resolved</param>
        [ReleasedAPI("5.2.0.0")]
        void ResolveComponentIDs(ILoggerServiceHandler logger, ICollection<ILoggerMessage> listEntries);

    }
}
