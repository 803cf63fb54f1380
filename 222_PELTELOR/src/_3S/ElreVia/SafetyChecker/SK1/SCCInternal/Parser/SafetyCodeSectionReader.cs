using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// CRC checked wrapper for object sections of generic type. 
    /// uses common format validation, forwards type-specific 
    /// section format validation to the descendant implementations
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
	abstract internal class AbstractSafetyCodeSectionReader
	{
		/// <summary>
		/// Section length includes this 8-byte header, so the content size is length minus 8.
		/// </summary>
		private const int SECT_HEADER_SIZE = 2 * 4; //sectag + seclen

		ObjectStreamReader _scr;

		int _actualTag;
		long _lPosStartOfSection;
		int _nExpectedSectLength;

		protected AbstractSafetyCodeSectionReader(ObjectStreamReader scr)
		{
			_scr = scr;
		}

		//format-based low level operations incl. CRCHandling
		protected int ReadInt32()
		{
			int nRESULT = _scr.ReadInt32();
			return nRESULT;
		}
		protected uint ReadUInt32()
		{
			uint nRESULT = _scr.ReadUInt32();
			return nRESULT;
		}
		protected byte[] Read(int nLen)
		{
			byte[] aRESULT = _scr.Read(nLen);
			return aRESULT;
		}
		protected void CheckUnknownCode(CodesClass cc, object enumval)
		{
			if(FormatRules.GenericIsKnownCode(enumval))
				return;
			//no else - is unknown
			_scr.FormatChecker.ReportUnknownCodeInSection(_actualTag, cc);
		}
		protected void ReportUnknownCode(CodesClass cc)
		{
			_scr.FormatChecker.ReportUnknownCodeInSection(_actualTag, cc);
		}

		protected void CheckExtendedCheckerParams(CheckerParams chkparms)
		{
			_scr.FormatChecker.CheckExtendedCheckerParams(_actualTag, chkparms);
		}

		protected void ReportSpecificMalformatAndContinue(Encode enc, string stInfo)
		{
			_scr.FormatChecker.ReportMalformatAndContinue(enc, stInfo);
		}

		/// <summary>
		/// Returns false without reading when no tag is left or the next known tag is not the
		/// expected one, leaving it for a later reader; commented-out, unknown and incompatible
		/// sections are skipped and the search goes on.
		/// </summary>
		protected bool ReadOptionalSectionHead(CodeSectionTags expectedTag, out int nContentSizeRESULT)
		{
			#region format checks incl CRC on stream
			if(!_scr.CheckAvailableInObject(4, false)) //at least tag must exist
			{
				nContentSizeRESULT = 0; //inactive parsing
				return false;
			}
			
			_lPosStartOfSection = _scr.Position;
			_actualTag = _scr.PeekInt32();
			// Only the top byte identifies the section; the lower bytes carry format-version
			// information used by VersionHandling.
			uint uTagCode = (uint)(_actualTag & 0xff000000);
			#endregion //format checks

			if(ObjectStreamReader.CheckForOutCommentedFlag(_actualTag)) 
			{
				MyReadPeekedSectionHead();

				MySkipToEndOfSection();
				// Each skip consumes at least the 8-byte header, so the recursion always moves
				// forward and ends.
				return ReadOptionalSectionHead(expectedTag, out nContentSizeRESULT); //recursive to Optional
			}

			#region optionalcheck
			// With expectedTag MASK no real tag matches, so ReadExcessSections skips every unknown
			// section and stops at the first known one.
			if((long)(uint)expectedTag != ((long)_actualTag & 0xff000000L))
			{
				if(!FormatRules.GenericIsKnownCode((CodeSectionTags)uTagCode))
				{
					_scr.FormatChecker.ReportUnknownCodeInSection(_actualTag, CodesClass.SectionTags);
					//excess section, skip and search next again
					MyReadPeekedSectionHead();

					MySkipToEndOfSection();
					return ReadOptionalSectionHead(expectedTag, out nContentSizeRESULT); //recursive to Optional
				}
				else
				{
					//not our business yet - no more readonly checking - next one will query again			
					nContentSizeRESULT = 0;
					return false;
				}
			}
			else
			{
				MyReadPeekedSectionHead();
			#endregion //optionalcheck

			#region alternative section variant handling
				if(_scr.FormatChecker.CheckAlternativeSectionVariant(_actualTag))
				{
					//unknown section variant
					MySkipToEndOfSection();
					return ReadOptionalSectionHead(expectedTag, out nContentSizeRESULT); //recursive to Optional
				}
				else
				{
					//section validated
					nContentSizeRESULT = _nExpectedSectLength - SECT_HEADER_SIZE;
					return true;
				}
			#endregion //alternative section variant handling
			}
		}

		protected bool ReadMandatorySectionHead(CodeSectionTags expectedTag, out int nContentSizeRESULT)
		{
			if(!ReadOptionalSectionHead(expectedTag, out nContentSizeRESULT))
			{
				_scr.FormatChecker.ReportMalformatAndContinue(Encode.ParseMissesSection, expectedTag.ToString());
				return false;
			}
			else
			{
				return true;
			}
		}

		void MyReadPeekedSectionHead()
		{
			_scr.ReadPeeked(_actualTag);
			_nExpectedSectLength = _scr.ReadInt32();
			if(_nExpectedSectLength % 4 != 0)
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 8);
			}
			if(_nExpectedSectLength < SECT_HEADER_SIZE)
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 8);
			}

			// Fails early if the declared length runs past the object or stream, before any
			// content is parsed.
			_scr.CheckAvailableInObject(_nExpectedSectLength - (2 * 4), true); //as the currently known code cannot reliably parse codecount, checking should not be mixed into it
		}

		protected bool CloseSection()
		{
			// Measured from the tag, so it is compared with the full section length including the
			// header.
			long lRelativePosition = _scr.Position - _lPosStartOfSection;
			if(_scr.FormatChecker.CheckSectionExcess(_actualTag, lRelativePosition, _nExpectedSectLength))
			{
				MySkipToEndOfSection();
				return false; //skipped some
			}
			return true;
		}

		void MySkipToEndOfSection()
		{
			// Reads through the CRC so skipped bytes are still covered by the object CRC.
			while(_scr.Position - _lPosStartOfSection < _nExpectedSectLength)
			{
				_scr.ReadInt32();
			}
		}

		/// <summary>
		/// handles all remaining sections 
		/// </summary>
		/// <param name="bKnownObjectType">only known types begin at vers_...  the 1st search for object identification accepts a garbled section trailer</param>
		internal void ReadExcessSections(bool bKnownObjectType)
		{
			if(bKnownObjectType)
			{
				int nDummy;
				ReadOptionalSectionHead(CodeSectionTags.MASK, out nDummy);
				if(!_scr.CheckAvailableInObject(1, false)) //all sections read
					return;
				int nSomeTag = _scr.PeekInt32();
				_scr.FormatChecker.ReportMalformatAndContinue(Encode.ParseSectionUnexpected, nSomeTag.ToString());
				while(_scr.CheckAvailableInObject(4, false))
				{
					_scr.ReadInt32();
				}
			}
			else
			{
				while(_scr.CheckAvailableInObject(4, false))
				{
					_scr.ReadInt32();
				}
			}
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyExcessSectionsReader : AbstractSafetyCodeSectionReader
	{
		internal SafetyExcessSectionsReader(ObjectStreamReader scr) : base(scr)
		{
		}
	}

	/// <summary>
	/// provides a high level reader to convert a code object section into a list of instructions
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyCodeSectionReader : AbstractSafetyCodeSectionReader
	{
		#region construction
		internal SafetyCodeSectionReader(ObjectStreamReader scr) : base(scr)
		{
		}
		#endregion //construction

		#region instruction special operations
		internal List<Instruction> ReadSection(CodeSectionTags codetag)
		{
			int nSectionContentSize;
			if(!ReadMandatorySectionHead(codetag, out nSectionContentSize)) //is mandatory; fatal error otherwise
			{
				return null;
			}

			List<Instruction> codes = new List<Instruction>();
			// Every instruction is one 32-bit word, so the content size divided by 4 gives the
			// count.
			long lCodes = nSectionContentSize / 4;
			for(int nOuter = 0; nOuter < lCodes; ++nOuter)
			{
				codes.Add(MyReadCodeLine());
			}
			CloseSection();
			return codes;
		}

		private Instruction MyReadCodeLine()
		{
			uint uCompleteInstruction = ReadUInt32();

			// Top byte opcode, next byte position, low 16 bits operand; e.g. 0x05030010 gives
			// opcode 0x05000000, position 0x00030000, operand 16.
			uint uOpCode = (uCompleteInstruction & 0xff000000);
			uint uPos = (uCompleteInstruction & 0x00ff0000);
			uint uOperand = (uCompleteInstruction & 0x0000ffff);

			Instruction codeline = new Instruction((SafetyOpCodes)uOpCode, (uint)uPos, (int)uOperand);
			if(!codeline.OutCommented)
			{
				if(FormatRules.IsKnownOpCode(codeline.Opcode))
				{
				}
				else
				{
					ReportUnknownCode(CodesClass.Opcodes);
				}
			}
			else
			{
				//don't check what is voluntarily commented out
			}
			return codeline;
		}
		#endregion //instruction special operations
	}

	/// <summary>
	/// provides a high level reader to convert an object header code section into an (object type information) object
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyMetaInfoReader : AbstractSafetyCodeSectionReader
	{
		ObjectMetaInfo _objMetaInfo;
		int _nStringIdName = -1; //object name, other meta never settable via sel'dyn
		int _nStringIdVersion = -1;
		int _nStringIdComment = -1;
		int _nStringIdCreator = -1;

		#region construction
		internal SafetyMetaInfoReader(ObjectStreamReader scr) : base(scr)
		{
		}
		#endregion //construction


		#region instruction special operations
		/// <summary>
		/// Reads fixed fields in order: size, name id, properties, a skipped word, version, comment
		/// and creator ids; the string ids are resolved later.
		/// </summary>
		internal int ReadSection() //only called when all IDs are collected to retrieve the string values
		{
			int nSectionContentSize;
			if(!ReadMandatorySectionHead(CodeSectionTags.ObjectHeader, out nSectionContentSize)) 
			{
				// The object header is required, so its absence ends the check instead of
				// continuing.
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 1, 16777216);
			}
			_objMetaInfo = new ObjectMetaInfo();
			
			int nMetaInfoSizeOnChecker = ReadInt32(); //sizeobjhead is relevant in the run parser, not in checker

			_nStringIdName = ReadInt32();

			_objMetaInfo.SetObjectProperties(ReadInt32());
			// Still read so the word enters the CRC and the field order stays aligned.
			ReadUInt32(); //iliteralhash obsolete
			_nStringIdVersion = ReadInt32();
			_nStringIdComment = ReadInt32();
			_nStringIdCreator = ReadInt32();

			CheckUnknownCode(CodesClass.ObjectTypes, _objMetaInfo.Type);
			CheckUnknownCode(CodesClass.ObjectProperties, _objMetaInfo.Useage);
			CheckUnknownCode(CodesClass.ObjectProperties, _objMetaInfo.Level);
			CloseSection();
			return nMetaInfoSizeOnChecker;
		}

		/// <summary>
		/// ReadSection must have run first; otherwise _objMetaInfo is null.
		/// </summary>
		internal ObjectMetaInfo GetMetaInfoObject(SafetyStringTableReader sstr) //only called when meta info string table has been read
		{
			_objMetaInfo.ObjectName = sstr.GetString(_nStringIdName);
			_objMetaInfo.ObjectVersionString = sstr.GetString(_nStringIdVersion);
			_objMetaInfo.ObjectComment = sstr.GetString(_nStringIdComment);
			_objMetaInfo.CreatorDisplay = sstr.GetString(_nStringIdCreator);
			ObjectMetaInfo ret = _objMetaInfo;
			return ret;
		}
		#endregion //instruction special operations

	}
}
