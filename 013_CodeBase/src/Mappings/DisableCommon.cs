/*
 * Holds the GVL name, BOOL data type and model variable name for disables.
 */
namespace CodeBase.Mappings
{
	public static class DisableCommon
	{
		public const string GvlName = "Disables";

		public const string DataType = "BOOL";

		public const string ModelVariableName = "DISABLE";
	}
}
