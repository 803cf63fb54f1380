/*
 * Holds the LibDataTypes namespace name and two type names used with it.
 */
namespace CodeBase.Helper
{
	public static class LibDataType
	{
		public const string Namespace = "LibDataTypes";

		public const string Quality = "QUALITY";

		public const string Dbp = "DBP";
	}
}
