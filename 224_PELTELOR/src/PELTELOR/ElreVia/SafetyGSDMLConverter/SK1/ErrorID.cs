/*
 * Holds the error codes and the fixed F-parameter names and type codes used by the safety
 * converter. ErrorID values are grouped with gaps: 0 to 2 for undefined and argument errors, 11 to
 * 13 for file and XML errors, 21 to 27 for CRC, version and range errors, and 255 for internal
 * errors.
 */
namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("WELTEDEX.Safety")]
    public enum ErrorID : uint
    {
        Undefined = 0,
        InvalidParameter = 1,
        InvalidProperty = 2,
        FileCreateError = 11,
        FileDeleteError = 12,
        XMLError = 13,
        FParameterDescCRCError = 21,
        FIOStructureDescCRCError = 22,
        FIOStructureDescVersionError = 23,
        FParameterCRCError = 24,
        FIOStructureDescCRCValueRange = 25,
        GSDDataVersionInvalidChannelError = 26,
        FBlockIdIParCRCError = 27,
        InternalError = 255,
    }  // public enum ErrorID : uint

    [ConditionalActivateMessages("WELTEDEX.Safety")]
    internal static class FParName
    {
        /// <summary>
        /// Each value equals its constant's name, so strings compared with these must match this
        /// spelling and case exactly.
        /// </summary>
        public const string F_Check_iPar = "F_Check_iPar";
        public const string F_SIL = "F_SIL";
        public const string F_CRC_Length = "F_CRC_Length";
        public const string F_Block_ID = "F_Block_ID";
        public const string F_Source_Add = "F_Source_Add";
        public const string F_Dest_Add = "F_Dest_Add";
        public const string F_WD_Time = "F_WD_Time";
        public const string F_Par_CRC = "F_Par_CRC";
        public const string F_Par_Version = "F_Par_Version";
        public const string F_iPar_CRC = "F_iPar_CRC";
    }  // internal static class FParName

    [ConditionalActivateMessages("WELTEDEX.Safety")]
    internal static class FParType
    {
        public const byte Bit = 0;
        public const byte BitArea = 1;
        public const byte Unsigned16 = 2;
        public const byte Unsigned32 = 3;
    }  // internal static class FParType
}  // namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
