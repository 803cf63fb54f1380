using System.IO;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// wrapper for the raw binary object stream with common helpers like IO and CRC
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
	internal class ObjectStreamReader
	{
		const long NO_POS = -1L;

		/// <summary>
		/// Start of the current object's CRC-covered range; after each object CRC it moves to just
		/// behind that CRC.
		/// </summary>
		long _lCurObjectBeginPos = 0L;				//position where the object began, i.e. including begin of header CRC
		
		/// <summary>
		/// NO_POS means no object length is set yet, so only the stream end limits reads.
		/// </summary>
		long _lCurObjectEndPos = NO_POS;			//exclusive; i.e. one byte after end of objectheader section

		ObjectFormatChecker _formatcheck;
		MemoryStream _ms;
		BinaryReader _rd;
		CrcHandling.ObjectCrcHandler _crcHandler;

		#region constructor
		internal ObjectStreamReader(byte[] code, long lObjBegin, CrcHandling crcHandler, Reporter rep, CodeObjectPositions cop)
		{
			_formatcheck = new ObjectFormatChecker(rep, cop);
			_crcHandler = crcHandler.NewObjectCrcHandler();

			// An offset of 0 is allowed, e.g. for checking the CRC of an empty object.
			_lCurObjectBeginPos = lObjBegin; //we might want to start with an offset 0, e.g. when validating 0x01020304 = crc(empty object)
			_ms = new MemoryStream(code);
			_ms.Position = lObjBegin;
			_rd = new BinaryReader(_ms);
		}
		#endregion //constructor

		#region //public methods
		internal ObjectFormatChecker FormatChecker
		{
			get
			{
				ObjectFormatChecker ret = _formatcheck;
				return ret;
			}
		}

		/// <summary>
		/// Must be called exactly at the object end set by SetObjectLength; any other position is a
		/// logic error in the parser, not a format error.
		/// </summary>
		internal void ReadAndCheckObjectCrc()
		{
			if(_ms.Position + 4 > _ms.Length)
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 1);
			}
			if(_ms.Position < _lCurObjectEndPos)
			{
				throw new InternalLogicErrorException();
			}
			if(_ms.Position > _lCurObjectEndPos)
			{
				throw new InternalLogicErrorException();
			}
			int nObjectCrc = _rd.ReadInt32(); //objectcrc is not CRC input itself
			// Clears the end so the next object's length can be set; SetObjectLength throws if
			// this did not happen.
			_lCurObjectEndPos = NO_POS;
			_lCurObjectBeginPos = _ms.Position;

			uint uObjectCrc = (uint)nObjectCrc;

			// The CRC word itself is not added to the running CRC, since it was read with the raw
			// reader.
			if(!_crcHandler.CheckObjectCrc(uObjectCrc))
			{
				throw new ReportAndAbortException("PSERR1_ObjectCorrupted");
			}
		}

		/// <summary>
		/// Length counts from the object begin and must be a multiple of 4, as all reads are in
		/// 4-byte units.
		/// </summary>
		internal void SetObjectLength(int nObjectLength)
		{
			if(_lCurObjectEndPos != NO_POS)
			{
				throw new InternalLogicErrorException();
			}
			if(nObjectLength % 4 != 0)
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 7);
			}
			_lCurObjectEndPos = _lCurObjectBeginPos + nObjectLength;
		}

		internal long Position
		{
			get
			{
				long ret = _ms.Position;
				return ret;
			}
		}

		/// <summary>
		/// also checks usage bounds of object or sections
		/// </summary>
		internal bool CheckAvailableInObject(int nBytes, bool bThrow)
		{
			if(_ms.Position + nBytes > _ms.Length)
			{
				if(bThrow)
				{
					throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 1);
				}
				else
				{
					return false;
				}
			}
			if(_lCurObjectEndPos != NO_POS)
			{
				if(_ms.Position + nBytes > _lCurObjectEndPos)
				{
					if(bThrow)
					{
						throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 2);
					}
					else
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Position is restored and the CRC left untouched, so the word must be read again through
		/// ReadPeeked to enter the CRC.
		/// </summary>
		internal int PeekInt32() //preview only, nothing added to crc
		{
			CheckAvailableInObject(4, true);
			long lBefore = _ms.Position;
			int nRead = _rd.ReadInt32();
			_ms.Position = lBefore;
			int nValProceeded = nRead;
			return nValProceeded;
		}

		/// <summary>
		/// Rereads the peeked word so it enters the CRC; a mismatch means the stream moved in
		/// between.
		/// </summary>
		internal void ReadPeeked(int nPeeked) //read a snipplet after peeking it for dispatch
		{
			int nRead = ReadInt32(); //ok to be added to crc
			if(nRead != nPeeked)
			{
				throw new InternalLogicErrorException();
			}
		}

		//maintains codeCRC, also checks usage bounds of object or sections
		internal int ReadInt32()
		{
			CheckAvailableInObject(4, true);
			int nRead = _rd.ReadInt32();
			_crcHandler.Add(nRead);
			int nRESULT = nRead;
			return nRESULT;
		}

		internal uint ReadUInt32()
		{
			CheckAvailableInObject(4, true);
			uint nRead = _rd.ReadUInt32();
			// The bits go into the CRC unchanged; only the signed view differs.
			int nInCrcTransformation = (int)nRead;
			_crcHandler.Add(nInCrcTransformation);
			uint nRESULT = nRead;
			return nRESULT;
		}

		/// <summary>
		/// Lengths that are not a multiple of 4 abort, keeping the stream aligned to 4-byte words.
		/// </summary>
		internal byte[] Read(int nLen)
		{
			CheckAvailableInObject(nLen, true);
			if(nLen % 4 != 0)
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 9);
			}
			byte[] abRead = new byte[nLen];
			_rd.Read(abRead, 0, nLen);
			_crcHandler.Add(abRead);
			byte[] abRESULT = abRead;
			return abRESULT;
		}
		#endregion //public methods

		#region static public methods
		/// <summary>
		/// Tests bit 31; a negative value has it set.
		/// </summary>
		internal static bool CheckForOutCommentedFlag(int nToCheck)
		{
			bool bIs = ((unchecked((long)0x80000000) & nToCheck) != 0);
			return bIs;
		}
		#endregion //static public methods
	}	
}
