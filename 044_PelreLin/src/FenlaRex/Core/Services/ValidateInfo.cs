/*
 * Holds validation counts and limits, such as I/O numbers and special-device settings. Clone
 * returns a shallow copy that is fully independent, because every property is a value type.
 */
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class ValidateInfo : IDiaValidateInfo
    {
        public bool IsSpecialDevice
        {
            get; set;
        }

        public int IoNum
        {
            get; set;
        }

        public bool CheckSpecialDevice
        {
            get; set;
        }

        public int MaxIoNum
        {
            get; set;
        }

        public int MaxSpecialDeviceNum
        {
            get; set;
        }

        public IDiaValidateInfo Clone()
        {
            return MemberwiseClone() as IDiaValidateInfo;
        }
    }
}
