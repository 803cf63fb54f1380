// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 091's parameter-list editor: the default message of the message handler.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace ALDARIO.Combivis.Utilities
{
    public static class MessageHandlerExtensions
    {
        /// <summary>Stores the message for the object (its position id as the message's position), as LogMessage does.</summary>
        public static void DefaultMessage(this IKEBMessageHandler handler, string text, Severity severity, int projectHandle, Guid objectGuid, long positionId = 0)
        {
            handler.LogMessage(text, severity, projectHandle, objectGuid, positionId);
        }
    }
}
