// Messages of the safety code checker's network variable checks (part 222): the classes were not shipped; written for
// this build with what GreenChecks hands them.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SafetyChecker.MessageOutput
{
    /// <summary>A message of the network variable checks that points at a place of an object.</summary>
    internal class GreenMessage : IMessage3
    {
        public GreenMessage(Severity severity, int nProjectHandle, Guid objectGuid, long lPosition, string stText, uint uErrorCode)
        {
            Severity = severity;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = lPosition;
            Text = stText;
            ErrorCode = uErrorCode;
        }

        /// <summary>The number of the check that reported (100 to 107 for senders, ...).</summary>
        public uint ErrorCode { get; }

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

        public Color FontColor
        {
            get { return Color.Black; }
        }

        public MessageDetailsHandler DetailsHandler
        {
            get { return null; }
        }

        public object DetailsHandlerData
        {
            get { return null; }
        }
    }

    /// <summary>A line that links the message before it to a related object (plain text, never counted).</summary>
    internal class AdditionalGreenMessage : IMessage
    {
        public AdditionalGreenMessage(int nProjectHandle, Guid objectGuid, long lPosition, string stText)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Position = lPosition;
            Text = stText;
        }

        public string Text { get; }

        public Severity Severity
        {
            get { return Severity.Text; }
        }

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
