/*
 * Lists the converter's error codes as unsigned 32-bit values.
 */
namespace PELTELOR.ElreVia
{
  namespace Safety
  {
    namespace GSDConverter
    {
      [ConditionalActivateMessages("AP.Safety")]
      public enum ErrorID : uint
      {
        /// <summary>
        /// Each value is a group times 0x10000 plus a code. The group is zero in every entry, so
        /// each value equals its code; for example, XMLError is 0x000D, which is 13.
        /// </summary>
        Undefined = (0x00000 * 0x10000) + 0x00000,

        InvalidParameter = (0x00000 * 0x10000) + 0x00001,

        FileCreateError = (0x00000 * 0x10000) + 0x000B,
        FileDeleteError = (0x00000 * 0x10000) + 0x000C,
        XMLError = (0x00000 * 0x10000) + 0x000D,

        FParameterDescCRCError = (0x00000 * 0x10000) + 0x0015,
        FIOStructureDescCRCError = (0x00000 * 0x10000) + 0x0016,
        FIOStructureDescVersionError = (0x00000 * 0x10000) + 0x0017,

        GSDDataInvalidError = (0x00000 * 0x10000) + 0x0018,
        GSDDataVersionInvalidChannelError = (0x00000 * 0x10000) + 0x001A
      }
    }
  }
}
