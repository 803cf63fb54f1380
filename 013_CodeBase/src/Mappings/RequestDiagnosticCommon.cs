/*
 * Holds the GVL name, model variable name and custom tag type for diagnostic requests.
 */
namespace CodeBase.Mappings
{
	public static class RequestDiagnosticCommon
	{
		public const string GvlName = "ReqDiagnostics";

		public const string ModelVariableName = "REQDG";

		public const string CustomTagVarType = "ReqDiagnosticVarType";
	}
}
