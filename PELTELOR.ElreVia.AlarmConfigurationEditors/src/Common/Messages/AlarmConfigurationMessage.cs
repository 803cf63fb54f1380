// Written for this build: part of 116's own code that was not shipped: a message of its editors (about an object, at an editor position).
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Messages
{
    internal class AlarmConfigurationMessage : IMessage
    {
        internal AlarmConfigurationMessage(string stText, Severity severity, int nProjectHandle, Guid objectGuid, long nPosition, short nPositionOffset)
        {
            Text = stText;
            Severity = severity;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = nPosition;
            PositionOffset = nPositionOffset;
        }

        public string Text { get; }

        public Severity Severity { get; }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long Position { get; }

        public short PositionOffset { get; }

        public short Length { get { return 0; } }

        public override string ToString()
        {
            return Text;
        }
    }
}
