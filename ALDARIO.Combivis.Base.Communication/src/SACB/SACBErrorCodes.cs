// Missing vendor code (ALDARIO.Combivis.Base.Communication.SACB), written for part 086: the acknowledge codes of the SACB channel.
namespace ALDARIO.Combivis.Base.Communication.SACB
{
    /// <summary>The acknowledge codes of the device's SACB channel.</summary>
    public static class SACBErrorCodes
    {
        /// <summary>The acknowledge carries the device's error code of the DIN 66019 II protocol, so it is that code.</summary>
        public static int ConvertToDIN66019IIErrorCode(int sacbErrorCode)
        {
            return sacbErrorCode;
        }
    }
}
