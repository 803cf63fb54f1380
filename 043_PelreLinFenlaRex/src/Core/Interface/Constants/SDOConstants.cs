/*
 * Names and id values for building SDO entries: the operation name, numeric id bases, and the
 * string keys of an entry's parameters.
 */
namespace PelreLin.FenlaRex.Core.Interface.Constants
{
    public static class SDOConstants
    {
        public const string OPERATION_TYPE = "AddSDO";
        public const long SDO_START_ID = 0x61001000;
        /// <summary>
        /// The extended start lies 0x100000 above SDO_START_ID, since 0x61101000 - 0x61001000 =
        /// 0x100000.
        /// </summary>
        public const long SDO_EXTENDED_START_ID = 0x61101000;
        public const long NUMBER_OF_SDO_ID = 0x61000000;
        /// <summary>
        /// From here on, the constants name the parameter keys of an SDO entry.
        /// </summary>
        public const string PARAM_INDEX = "Index";
        public const string PARAM_SUBINDEX = "Subindex";
        public const string PARAM_Value = "Value";
        public const string PARAM_SIZE = "Size";
        public const string PARAM_ABORT_IF_ERROR = "AbortIfError";
        public const string PARAM_JUMP_TO_LINE = "JumpToLine";
        public const string PARAM_LINE = "Line";
        public const string PARAM_TRANSITION = "Transition";
        public const string PARAM_COMPLETE_ACCESS = "CompleteAccess";
        public const string PARAM_DEPENDON_SLOT = "DependOnSlot";
        public const string PARAM_DEPENDON_SLOT_GROUP = "DependOnSlotGroup";
    }
}
