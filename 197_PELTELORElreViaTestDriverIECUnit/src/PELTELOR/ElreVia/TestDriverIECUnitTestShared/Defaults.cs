/*
 * Holds the default timeout value, 15000, shared by the test driver.
 */
namespace PELTELOR.ElreVia.TestDriverIECUnitTestShared
{
   internal static class Defaults
   {
      public static readonly int DefaultTimeout = 15000;
   }
}
