/*
 * Holds one read-only default timeout value, 15000, for shared use.
 */
namespace PELTELOR.ElreVia.TestDriverIECUnitTestShared
{
	internal static class Defaults
	{
		public static readonly int DefaultTimeout = 15000;
	}
}
