/*
 * Collects the string names used for a GOOSE receive entry node and its fields: type, area,
 * offset, size in bits, base type and bit offset. It also holds three constants named as values of
 * the Type field.
 */
namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden
{
    /// <summary>
    /// Formats
    /// </summary>
    public static class CsclConst
    {
        public const string GooRcvEntry_NodeName = "GooseRcvEntry";
        public const string GooRcvEntry_Type = "Type";
        public const string GooRcvEntry_Area = "Area";
        public const string GooRcvEntry_Offset = "Offset";
        public const string GooRcvEntry_SizeInBits = "SizeInBits";
        public const string GooRcvEntry_BaseType = "BaseType";
        public const string GooRcvEntry_BitOffset = "BitOffset";
        /// <summary>
        /// These three are values, not field names, unlike the constants above.
        /// </summary>
        public const string GooRcvEntry_TypeValueDbpos = "Dbpos";
        public const string GooRcvEntry_TypeValueTcmd = "Tcmd";
        public const string GooRcvEntry_TypeValueEnum = "Enum";
    }
}
