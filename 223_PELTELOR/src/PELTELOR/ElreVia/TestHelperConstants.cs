/*
 * Holds a single 64-bit constant, two, for the test helper code.
 */
namespace PELTELOR.ElreVia
{
  namespace Safety
  {
    namespace GSDConverter
    {
      namespace Test
      {
        using System;

        [ConditionalActivateMessages("AP.Safety")]
        internal static class TestHelperConstants
        {
          public const Int64 TWO = 2L;
        }
      }
    }
  }
}
