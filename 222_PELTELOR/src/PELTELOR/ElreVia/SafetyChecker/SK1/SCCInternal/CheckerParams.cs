/*
 * Holds the limits and warning switches that govern the check of one safety code object. A reader
 * creates it with the creator version and target version, then calls SetWarningOptions to
 * overwrite all four limits and the warning word; until that call the DEFAULT_ constants apply.
 * Callers read the limits back as plain values and each warning as one bit of a single flag word.
 * Bits outside the four known warnings and bit 31 count as unknown: HasUnknownWarningFlags detects
 * them and ResetUnknownWarningFlags clears them.
 */
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    /// <summary>
    /// Controls settings used in check of a safety code object
    /// </summary>
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class CheckerParams
    {
        //  VALUE RESTRICTIONS

        private const int DEFAULT_SIGNIFICANT = 20;
        private const int DEFAULT_MAXUSERDECL = 50;
        private const int DEFAULT_MAXNETWORKS = 50;
        private const int DEFAULT_MAXCALLS = 20;

        /// <summary>
        /// Bits 0 to 3 are set, so all four warnings are on by default, and bit 31 is clear, so
        /// warnings are not promoted to errors.
        /// </summary>
        private const uint DEFAULT_WARN = ((uint)1 << 0) | ((uint)1 << 1) | ((uint)1 << 2) | ((uint)1 << 3);


        //  warning bit flags as given in exchange format
        //
        private const uint WARN_OBJ_COMMENT = ((uint)1 << 0);
        private const uint WARN_OBJ_USEAGE = ((uint)1 << 1);
        private const uint WARN_VAR_USEAGE = ((uint)1 << 2);
        private const uint WARN_OUTCOMMENTED = ((uint)1 << 3);

        /// <summary>
        /// Bit 31 is not a warning of its own; it turns warnings into errors and is left out of
        /// UNKNOWN_FLAGS_MASK.
        /// </summary>
        private const uint WARN_AS_ERRORS = ((uint)1 << 31);

        /// <summary>
        /// Covers bits 4 to 30, which is every bit except the four warning bits and bit 31.
        /// Example: the flag word 0x80000013 has bit 4 set, so it counts as carrying unknown flags.
        /// </summary>
        private const uint UNKNOWN_FLAGS_MASK = 0x7FFFFFF0;



        //  FIELDS: 

        //  properties of the object's creator
        private string _stObjectCreatorVersion = "(checker default)";
        /// <summary>
        /// The only constructor assigns both creator fields, so these initial values are replaced
        /// before any getter can read them.
        /// </summary>
        private uint _nTgtExecVersion = 0;


        //  SCC app params section content:
        private int _nMaxNumSignificantCharacters = DEFAULT_SIGNIFICANT;
        private int _nMaxNumUserDeclarations = DEFAULT_MAXUSERDECL;
        private int _nMaxNumNetworks = DEFAULT_MAXNETWORKS;
        private int _nMaxNumCalls = DEFAULT_MAXCALLS;

        /// <summary>
        /// Starts as DEFAULT_WARN and is replaced as a whole by SetWarningOptions, unknown bits
        /// included.
        /// </summary>
        private uint _nWarningFlags = DEFAULT_WARN;


        /// <summary>
        /// Sets only the creator properties; limits and warning flags keep their defaults until
        /// SetWarningOptions runs.
        /// </summary>
        internal CheckerParams(string stObjectCreatorVersion, uint nTgtExecVersion)
        {
            _stObjectCreatorVersion = stObjectCreatorVersion;
            _nTgtExecVersion = nTgtExecVersion;
        }


        internal string ObjectCreatorVersion
        {
            get
            {
                string stVersion = _stObjectCreatorVersion;
                return stVersion;
            }
        }


        internal uint TgtExecVersion
        {
            get
            {
                uint nVersion = _nTgtExecVersion;
                return nVersion;
            }
        }


        //  properties of the object's restrictions in terms of allowed or significant characters

        internal int MaxNumSignificantCharacters
        {
            get
            {
                int nMaxNumSignific = _nMaxNumSignificantCharacters;
                return nMaxNumSignific;
            }
        }


        internal int MaxNumUserDeclarations
        {
            get
            {
                int nMax = _nMaxNumUserDeclarations;
                return nMax;
            }
        }


        internal int MaxNumNetworks
        {
            get
            {
                int nMax = _nMaxNumNetworks;
                return nMax;
            }
        }


        internal int MaxNumCalls
        {
            get
            {
                int nMax = _nMaxNumCalls;
                return nMax;
            }
        }


        //

        internal void SetWarningOptions(uint nWarningFlags, int nMaxSign, int nMaxDecl, int nMaxNetworks, int nMaxCalls)
        {
            // Values are stored as given with no range check, so zero or negative limits pass
            // straight through to the property readers.
            _nWarningFlags = nWarningFlags;
            _nMaxNumSignificantCharacters = nMaxSign;
            _nMaxNumUserDeclarations = nMaxDecl;
            _nMaxNumNetworks = nMaxNetworks;
            _nMaxNumCalls = nMaxCalls;
        }


        //  properties of the object's warning flags:

        internal bool WarnMissingObjectComments
        {
            get
            {
                // Each warning property tests its own bit of the same flag word, so they are
                // independent; for example, 0x5 enables object comments and variable usage only.
                bool bOption = (0 != (_nWarningFlags & WARN_OBJ_COMMENT));
                return bOption;
            }
        }


        internal bool WarnObjectUseage
        {
            get
            {
                bool bOption = (0 != (_nWarningFlags & WARN_OBJ_USEAGE));
                return bOption;
            }
        }


        internal bool WarnVarOrLabelUseage
        {
            get
            {
                bool bOption = (0 != (_nWarningFlags & WARN_VAR_USEAGE));
                return bOption;
            }
        }


        internal bool WarnOutcommented
        {
            get
            {
                bool bOption = (0 != (_nWarningFlags & WARN_OUTCOMMENTED));
                return bOption;
            }
        }


        internal bool WarningsAsErrors
        {
            get
            {
                bool bOption = (0 != (_nWarningFlags & WARN_AS_ERRORS));
                return bOption;
            }
        }


        internal bool HasUnknownWarningFlags
        {
            get
            {
                bool bUnknown = (0 != (_nWarningFlags & UNKNOWN_FLAGS_MASK));
                return bUnknown;
            }
        }


        internal void ResetUnknownWarningFlags()
        {
            // Clears bits 4 to 30 and keeps the four warning bits and bit 31; for example,
            // 0x80000013 becomes 0x80000003.
            _nWarningFlags = _nWarningFlags & ~UNKNOWN_FLAGS_MASK;
        }
    }
}
