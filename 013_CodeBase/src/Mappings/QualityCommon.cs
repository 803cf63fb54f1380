/*
 * Holds quality names; FullPathVariableType joins LibDataType's namespace to the QUALITY type with
 * a dot.
 */
namespace CodeBase.Mappings
{
    public static class QualityCommon
    {
        public const string GvlName = "Qualities";

        public const string ModelVariableName = "QUALITY";

	    public const string VariableType = "QUALITY";

		public const string FullPathVariableType = "LibDataTypes.QUALITY";
    }
}
