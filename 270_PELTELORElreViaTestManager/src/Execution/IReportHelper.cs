/*
 * Lets a running step add content to the test report: result text at a chosen scope, files copied
 * in or created as streams, and lists of messages or device log messages, placed either inline or
 * as a separate file. The methods with an out parameter return the name the report uses internally
 * for the added file.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface IReportHelper
    {
        ITesteeVersionInformations2 TesteeVersions { get; }

        /// <summary>
        /// The scope defaults to Execution, which has the same value as TestAction in the Scope
        /// enum.
        /// </summary>
        bool AddResultInformation(string stInformation, Scope scope = Scope.Execution);

        void AddFile(string stFilePath, out string stInternalName);

        Stream CreateFile(string stBaseName, out string stInternalName);
    }

    [ReleasedInterface]
    public interface IReportHelper2 : IReportHelper
    {
        void AddMessages(Guid categoryGuid, Severity[] severityFilter, string stTitle, int nCount, Scope reportScope);

        // 256 gives no scope: the scope of the running step.
        void AddMessages(string stTitle, IMessageWithCategory[] messages, Scope reportScope = Scope.Execution);

        void AddMessagesAsFile(string stTitle, IMessageWithCategory[] messages, out string stInternalName);

        void AddMessages(string stTitle, IMessageWithCategory[] messages, int nCount, Scope reportScope = Scope.Execution);

        void AddDeviceMessages(string stTitle, ILoggerMessage[] messages, Scope reportScope);

        void AddDeviceMessagesAsFile(string stTitle, ILoggerMessage[] messages, out string stInternalName);

        void AddDeviceMessages(string stTitle, ILoggerMessage[] messages, int nCount, Scope reportScope = Scope.Execution);
    }
}
