using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    // This class checks the execution version of an application and the compatibility bits in the tag of an appendix section.
    [ConditionalActivateMessagesAttribute("AP.Safety")] // SAFETY CONDITIONAL ACTIVATION
    internal static class VersionHandling
    {
        private const int SH_BY3 = 24;
        private const int SH_BY2 = 16;
        private const int SH_BY1 = 8;
        private const int MASK_BY = 255;

        private const int CHECKER_EXECVER16_CHANGELEVEL_SEMANTICS_OR_FORMAT = 0x01000000;

        private const int CHECKER_EXECVER16_SUPPORTLEVEL_OF_OPTIONAL_FORMAT_ADDITIONS = 0x00000000;

        private const int SHIFTED_CHECKER_SECTFMT8_STRUCT_VER = 0x00000000;
        private const int SHIFTED_CHECKER_SECTFMT8_NEWCODES_VER = 0x00000000;
        private const int SHIFTED_CHECKER_SECTFMT8_APPENDIX_VER = 0x00000000;

        /// <summary>
        /// Only an exact match passes. For example 0x01000000 passes, while 0x01000001 or
        /// 0x02000000 fail, so a change in any byte is rejected.
        /// </summary>
        internal static bool CanCheckAgainst(uint nApplicationExecversion)
        {
            // The application execution version must be exactly the one of this checker.
            bool r = (nApplicationExecversion ==
                (CHECKER_EXECVER16_CHANGELEVEL_SEMANTICS_OR_FORMAT));
            return r;
        }

        // Displays the version as four dot-separated bytes, most significant byte first.
        internal static string DisplayTgtExecVersion(uint v)
        {
            return string.Format("{0}.{1}.{2}.{3}",
                (byte)(v >> SH_BY3),
                (byte)(v >> SH_BY2),
                (byte)(v >>  SH_BY1),
                (byte)(v >>       0));
        }

        // A section tag with any bit set in the third byte denotes a variant this checker does not understand.
        internal static bool SectionIsIncompatibleVariant(int nFullTag)
        {
            // Only bits 16 to 23 count here, so a tag of 0x01000000 is still treated as
            // compatible.
            bool regExt = ((nFullTag & (0x00FF0000)) != 0x00000000);
            return regExt;
        }

        // A compatible section may contain new opcodes if any bit is set in the second byte of its tag.
        internal static bool SectionMayContainNewCodes(int nFullTag)
        {
            bool r;
            // An incompatible variant never reports new codes, even when bits 8 to 15 are set. For
            // example 0x00010100 gives false and 0x00000100 gives true.
            r = (!SectionIsIncompatibleVariant(nFullTag) && (nFullTag & 0xFF00) > 0);
            return r;
        }

        // A compatible section may contain appendix data if any bit is set in the lowest byte of its tag.
        internal static bool SectionMayContainAppendixData(int nFullTag)
        {
            bool r;
            // The mask keeps the value non-negative, so "> 0" means any bit of the lowest byte is
            // set.
            r = (!SectionIsIncompatibleVariant(nFullTag) && (nFullTag & 0xFF) > 0);
            return r;
        }


    } // VersionHandling

} // PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
