/*
 * Holds a logger position as a fixed record: the constructor stores a project handle, object guid,
 * position and length, and the ILoggerPosObject properties return them unchanged, without checking
 * their values.
 */
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator {
	public class LPos : ILoggerPosObject {
		private int m_nProj;
		private Guid m_gdObj;
		private long m_Pos;
		private short m_Len;

		public LPos(int nProj, Guid gdObj, long pos, short len) {
			m_nProj = nProj;
			m_gdObj = gdObj;
			m_Pos = pos;
			m_Len = len;
		}

		#region ILoggerPosObject Members

		public int Project {
			get { return m_nProj; }
		}

		public Guid ObjectGuid {
			get { return m_gdObj; }
		}

		public long Position {
			get { return m_Pos; }
		}

		public short Length {
			get { return m_Len; }
		}

		#endregion
	}
}
