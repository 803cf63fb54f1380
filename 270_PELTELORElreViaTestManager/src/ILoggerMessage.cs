using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Interface for ILoggerMessages
    /// </summary>
    [ReleasedInterface]
    public interface ILoggerMessage
    {
        /// <summary>
        /// gets the componentId of the message
        /// </summary>
		[ReleasedAPI("2.15.0")]
        uint ComponentID { get; }

        /// <summary>
        /// gets the component name
        /// </summary>
        [ReleasedAPI("5.2.0.0")]
        string ComponentName { get; }

        /// <summary>
        /// gets the info of the message
        /// </summary>
		[ReleasedAPI("2.15.0")]
        string Info { get; }
        
        /// <summary>
        /// gets the info ID
        /// </summary>
        string InfoID { get; }

        /// <summary>
        /// gets the severity
        /// </summary>
        string Severity { get; }

        /// <summary>
        /// gets the localized severity
        /// </summary>
        string LocalizedSeverity { get; }

        /// <summary>
        /// gets the timestamp
        /// </summary>
		[ReleasedAPI("2.15.0")]
        DateTime TimeStamp { get; }
    }

    /// <summary>
    /// Interface for ILoggerMessages
    /// </summary>
    [ReleasedInterface]
    public interface ILoggerMessage2 : ILoggerMessage
    {
        /// <summary>
        /// gets the info of the message
        /// </summary>
        new string Info { get; set; }
    }
}
