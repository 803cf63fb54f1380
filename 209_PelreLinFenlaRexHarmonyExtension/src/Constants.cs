/*
 * Holds the operand texts and replacement values the transpilers compare against, plus the patch
 * id that the patch attributes repeat as literals.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.PDOAutoMappingPatch
{
    internal static class Constants
    {
        public const string DEFAULT_VALUE_PROPERTY = "DefaultValue";

        public const string OPERAND_GET_VALUE = "System.String get_Value()";

        public const string OPERAND_X = "X";

        public const string OPERAND_V_13 = "System.Int32 (13)";

        public const string OPERAND_X_EXPECTED_VALUE = "X2";

        public const string STATIC_SM_EDITOR_PATCH_ID = "{75169E0F-5CC8-4D06-BFED-8193707E931F}";
    }
}
