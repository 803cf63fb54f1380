/*
 * Wraps raw reply bytes as an IServiceReader whose only working data path is GetContent, which
 * returns the array given to the constructor. Tag enumeration and the header throw, and the byte
 * order is fixed to Intel. Close and Dispose both drop the array, after which GetContent returns
 * null.
 */
#region Using directives

using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
	/// <summary>
	/// Custom IServiceReader for the TransmitSrv.
	/// </summary>
	/// <remarks>
	/// We don't need most of this classes functions because the reply content is custom.
	/// </remarks>
	class TransmitSrvCustomServiceReader : IServiceReader
	{
		#region Member variables

		byte[] _abyCstReplyData;
		#endregion

		#region Construction / Destruction

		internal TransmitSrvCustomServiceReader(byte[] abyData)
		{
			// Keeps the caller's array reference; later changes to that array are seen through
			// GetContent.
			_abyCstReplyData = abyData;
		}
		#endregion

		#region IServiceReader Members

		public IServiceTagEnumerator GetEnumerator()
		{
            throw new Exception("Safety does not support the standard communication tags.");
		}

		public IServiceHeader Header
		{
            get { throw new Exception("Safety does not support the standard communication header."); }
		}

	    public byte[] GetContent()
		{
			return _abyCstReplyData;
		}

		public TargetByteOrder ByteOrder
		{
            get { return TargetByteOrder.Intel; }
            // Throws on every set, even when Intel is passed.
            set { throw new Exception("Safety only supports TargetByteOrder.Intel."); }
		}
		
	    public void Close()
		{
			// Only releases the data; calling it again, or Dispose afterwards, is harmless.
			_abyCstReplyData = null;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			_abyCstReplyData = null;
		}
		#endregion
	}
}
