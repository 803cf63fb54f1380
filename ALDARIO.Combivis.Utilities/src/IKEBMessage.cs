// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: a message of the ALDARIO plug-ins.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>A message of the ALDARIO plug-ins for the host's message store (part 086, ALDARIOMessage).</summary>
    public interface IKEBMessage : IMessage
    {
        /// <summary>Sets the message; the text gets the current time in front.</summary>
        void Init(int projectHandle, Guid objectGuid, long positionId, Severity severity, string text);
    }
}
