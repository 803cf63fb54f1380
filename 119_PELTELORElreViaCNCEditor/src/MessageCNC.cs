/*
 * IMessage implementation whose fields are set once in the constructor and only read afterwards.
 * It holds one message's text, object GUID, project handle, position, length and severity, as
 * built by Logging.Write.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	public class MessageCNC : IMessage
	{
		public MessageCNC(string stMsg, Guid objectGuid, int projectHandle, long position, short sLength, Severity severity)
		{
			m_stMsg = stMsg;
			m_objectGuid = objectGuid;
			m_projectHandle = projectHandle;
			m_position = position;
			m_severity = severity;
			m_sLength = sLength;
		}

#region Implementation of IMessage
		public int ProjectHandle { get { return m_projectHandle; } }
		public Guid ObjectGuid { get { return m_objectGuid; } }
		public long Position { get { return m_position; } }
		/// <summary>
		/// SplitPosition divides the stored position into a long part and a short offset. Only the
		/// offset is returned and the long part is dropped, so each read recomputes it.
		/// </summary>
		public short PositionOffset { get { long l; short sOffset; PositionHelper.SplitPosition(Position, out l, out sOffset); return sOffset; } }
		public short Length { get { return m_sLength; } }
		public string Text { get { return m_stMsg; } }
		public Severity Severity { get { return m_severity; } }
#endregion

#region Private part
		private string m_stMsg;
		private Guid m_objectGuid;
		private int m_projectHandle;
		private long m_position;
		private Severity m_severity;
		private short m_sLength;
#endregion
	}
}
