// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the message handler of the ALDARIO plug-ins.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Shows messages in a dialog or writes them to the message store (part 086, ALDARIOMessageHandler).</summary>
    public interface IKEBMessageHandler
    {
        /// <summary>Shows the text in a dialog without an image.</summary>
        void MessageBox(string text);

        /// <summary>Shows the text in a dialog with the image of the severity.</summary>
        void MessageBox(string text, Severity severity);

        /// <summary>Writes the text to the ALDARIO category of the message store.</summary>
        void LogMessage(string text, Severity severity);

        /// <summary>Writes the text to the ALDARIO category of the message store, for the object of the project.</summary>
        void LogMessage(string text, Severity severity, int projectHandle, Guid objectGuid);

        /// <summary>A message at a position (e.g. a list entry) of the object (written for part 091; part 086 implements it).</summary>
        void LogMessage(string text, Severity severity, int projectHandle, Guid objectGuid, long positionId);
    }
}
