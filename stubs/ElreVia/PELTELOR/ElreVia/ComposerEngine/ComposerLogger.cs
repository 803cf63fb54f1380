// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ComposerLogger: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Logs a generation run's messages to the message store (category "Application Composer") and the console.</summary>
    public class ComposerLogger : ILogger
    {
        readonly int _nProjectHandle;

        public ComposerLogger(int nProjectHandle)
        {
            _nProjectHandle = nProjectHandle;
        }

        /// <summary>The messages logged, as "Severity: text".</summary>
        public List<ComposerMessage> Messages { get; } = new List<ComposerMessage>();

        public bool HasErrors { get; private set; }

        public void Log(ELogSeverity severity, ILoggerPos position, string stMessage)
        {
            var posObject = position as ILoggerPosObject;
            var posSubeditor = position as ILoggerPosSubeditor;
            Guid objectGuid = posObject != null ? posObject.ObjectGuid : posSubeditor != null ? posSubeditor.ModuleInstanceGuid : Guid.Empty;
            var message = new ComposerMessage(stMessage, severity == ELogSeverity.Error ? Severity.Error : severity == ELogSeverity.Warning ? Severity.Warning : Severity.Information,
                posObject != null && posObject.Project >= 0 ? posObject.Project : _nProjectHandle, objectGuid, posObject != null ? posObject.Position : -1);
            if (severity == ELogSeverity.Error)
                HasErrors = true;
            Messages.Add(message);
            Console.WriteLine("[Application Composer] " + message);
            IMessageStorage storage = SystemInstances.MessageStorage;
            if (storage != null)
                storage.AddMessage(new ComposerMessageCategory(), message);
        }
    }
}
