// Written for this build: a message of the text list plug-in (not shipped with 274).
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>A message about a text list (or a line of an import file) of a project.</summary>
    public class TextListMessage : IMessage
    {
        public TextListMessage(string stText, int nProjectHandle, Guid objectGuid, long lPosition, Severity severity)
        {
            Text = stText;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = lPosition;
            Severity = severity;
        }

        public string Text { get; }

        public Severity Severity { get; }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long Position { get; }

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
