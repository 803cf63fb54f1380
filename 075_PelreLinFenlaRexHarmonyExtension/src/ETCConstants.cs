/*
 * Groups named unsigned 32-bit values on an abstract class. They are static readonly rather than
 * const, so they are read at run time instead of being copied into callers.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.EthercatScanFactoryPatch
{
    public abstract class ETCConstants
    {
        protected ETCConstants() { }
        public static readonly uint ETC_CHECKREVISIONNBR = 0x30000028;
        public static readonly uint ETC_REVNUMBEROFSLAVE = 0x40101803;
        public static readonly uint ETC_STATIONALIAS = 0x40110002;
        public static readonly uint ETC_PORTSTATUS = 0x40110004;
        public static readonly uint ETC_PORTNUMBER = 0x40110010;
    }
}
