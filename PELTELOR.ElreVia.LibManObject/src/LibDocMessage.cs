// Missing code of part 146 (not shipped): a message of the library documentation creation, written for this build from its callers.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A message about the documentation of a library's object (Guid.Empty: of the library).</summary>
    internal class LibDocMessage : IMessage
    {
        internal LibDocMessage(int nProjectHandle, Guid objectGuid, string stText, Severity severity)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Text = stText ?? string.Empty;
            Severity = severity;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public string Text { get; }

        public Severity Severity { get; }

        public long Position
        {
            get { return 0; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public short Length
        {
            get { return 0; }
        }
    }
}
