/*
 * Reads the mandatory application parameters section into a CheckerParams object, which
 * GetCheckerParams then hands out. ReadAppSection must run first; if the section head is not found
 * it returns at once and GetCheckerParams yields null.
 */
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    /// <summary>
    /// Read the application parameters section of the safety code object,
    /// which holds the parameters used by the checker.
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class SafetyAppParamsReader : AbstractSafetyCodeSectionReader
    {
        private const int LENGTH_OF_PRERELEASE_COMBINED_APP_CHECK_SECTION = 24;  //  legacy

        private CheckerParams _chkparms;


        internal SafetyAppParamsReader(ObjectStreamReader scr)
            : base(scr)
        {
        }


        internal void ReadAppSection(string stObjectCreatorVersion)
        {
            int nContentSize;
            bool bSectionExists = ReadMandatorySectionHead(CodeSectionTags.AppParams, out nContentSize);
            if (!bSectionExists)
            {
                return;
            }

            // Field order in the section is the target version, then the warning flag word, then
            // the four limits in the order of the SetWarningOptions parameters.
            _chkparms = new CheckerParams(stObjectCreatorVersion, ReadUInt32());

            _chkparms.SetWarningOptions(
                ReadUInt32(), 
                ReadInt32(),
                ReadInt32(),
                ReadInt32(),
                ReadInt32());


            CheckExtendedCheckerParams(_chkparms);


            CloseSection();
        }


        internal CheckerParams GetCheckerParams()
        {
            CheckerParams chkparms = _chkparms;
            return chkparms;
        }
    }
}
