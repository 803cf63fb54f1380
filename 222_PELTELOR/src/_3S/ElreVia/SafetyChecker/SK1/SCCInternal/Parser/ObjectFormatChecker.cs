/*
 * Collects format findings for one safety object while it is parsed. Malformations are reported as
 * fatal messages positioned through CodeObjectPositions but do not stop parsing, and a sticky flag
 * records that one occurred. Per CodesClass flags record unknown, forward-new codes.
 * VersionHandling decides per section tag whether appendix data or new codes are tolerated.
 * Callers read the flags through the public properties once parsing is done.
 */
using System;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
	/// <summary>
	/// format checks incl. preflight brute CRC
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal class ObjectFormatChecker : IFormatReport
	{
		Reporter _rep;
		CodeObjectPositions _cop;

		bool _bReportedMalformat = false;

		bool _bAnyIncompatFwdNewCodes = false;
		/// <summary>
		/// Indexed by (int)CodesClass; a class value of 7 or more would throw
		/// IndexOutOfRangeException.
		/// </summary>
		bool[] _abFwdNewCodes = new bool[7];

		#region construction
		internal ObjectFormatChecker(Reporter rep, CodeObjectPositions cop)
		{
			_rep = rep;
			_cop = cop;
		}
		#endregion //construction

		#region malform reporting

		public bool ReportedMalformat
		{
			get
			{
				bool bRESULT = _bReportedMalformat;
				return bRESULT;
			}
		}

		/// <summary>
		/// Sets the flag after reporting, and the flag is never cleared afterwards.
		/// </summary>
		internal void ReportMalformatAndContinue(Encode enc, string stInfo)
		{
			_rep.Fatal(new ObjGenericPosition(_cop), "PSERR2_ObjectEncodingXY", (int)enc, stInfo);
			//PSERR2: Object encoding issue : (%#d) %s
			_bReportedMalformat = true;
		}
		#endregion //malform reporting

		internal bool CheckAlternativeSectionVariant(int nSectionTag)
		{
			if(VersionHandling.SectionIsIncompatibleVariant(nSectionTag))
				return true;
			else
				return false;
		}

		/// <summary>
		/// With a section length of 24 and 16 bytes processed, returns true and CloseSection skips
		/// the remaining 8 bytes. Reading past the section length aborts, and an exact match
		/// returns false.
		/// </summary>
		internal bool CheckSectionExcess(
			int nSectionTag, 
			long lProcessedLength, long lExpectedLength)
		{
			if(lProcessedLength < lExpectedLength)
			{																			
				if(!VersionHandling.SectionMayContainAppendixData(nSectionTag)) 
				{
					ReportMalformatAndContinue(Encode.ParseSectfmtverForbidsAppendix, nSectionTag.ToString());
				}
				else
				{
					//appendix data is tolerated here, just skip as we have supported older versions corrupted like this
				}
				return true;
			}
			else if(lProcessedLength > lExpectedLength)
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 3);
			}
			return false;
		}

		public bool EncounteredIncompatFwdNewCodes
		{
			get
			{
				bool bRESULT = _bAnyIncompatFwdNewCodes;
				return bRESULT;
			}
		}

		public bool EncounteredFwdNew(CodesClass cc)
		{
			bool bRESULT = _abFwdNewCodes[(int)cc];
			return bRESULT;
		}

		/// <summary>
		/// Unlike ReportUnknownCodeInSection, marks only the per-class flag, not the overall one.
		/// Returns true whenever unknown flags exist.
		/// </summary>
		internal bool CheckExtendedCheckerParams(int nSectionTag, CheckerParams chkparms)
		{
			CodesClass cc = CodesClass.WarningFlags;

			if(chkparms.HasUnknownWarningFlags)
			{
				if(VersionHandling.SectionMayContainNewCodes(nSectionTag))
				{
					_abFwdNewCodes[(int)cc] = true;
				}
				else
				{
					ReportMalformatAndContinue(Encode.ParseSectfmtverForbidsNewCode, cc.ToString().ToLower());
					chkparms.ResetUnknownWarningFlags();
				}
				return true; //stop parsing as we can't tell what it is
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Both flags are set even when the section version tolerates new codes; only the malformat
		/// report depends on VersionHandling.
		/// </summary>
		internal void ReportUnknownCodeInSection(int nSectionTag, CodesClass cc)
		{
			_bAnyIncompatFwdNewCodes = true;
			_abFwdNewCodes[(int)cc] = true;
			if (VersionHandling.SectionMayContainNewCodes(nSectionTag))
			{

			}											
			else
			{
				ReportMalformatAndContinue(Encode.ParseSectfmtverForbidsNewCode, cc.ToString().ToLower());
			}
		}

	}
}
