/*
 * Holds two shared 64-bit integer constants, one and two.
 */
namespace PELTELOR.ElreVia
{
  namespace Safety
  {
    namespace GSDConverter
    {
      using System;

      [ConditionalActivateMessages("AP.Safety")]
      internal static class Constants
      {
        public const Int64 ONE = 1L;
        public const Int64 TWO = 2L;
      }
    }
  }
}
