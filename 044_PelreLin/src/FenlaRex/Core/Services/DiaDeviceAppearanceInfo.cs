/*
 * Holds a device's appearance values as plain strings, such as module width and current
 * consumption or output figures. Clone returns a MemberwiseClone copy, and since every property is
 * an immutable string, the copy shares nothing that can change.
 */
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class DiaDeviceAppearanceInfo : IDiaDeviceAppearanceInfo
    {
        public string ModuleWidth
        {
            get; set;
        }

        //支持【极简预算】
        public string CurrentConsumption
        {
            get; set;
        }

        //支持【极简预算】
        public string ExtCurrentConsumption
        {
            get; set;
        }

        //支持【极简预算】
        public string CurrentOutput
        {
            get; set;
        }

        public IDiaDeviceAppearanceInfo Clone()
        {
            return MemberwiseClone() as IDiaDeviceAppearanceInfo;
        }
    }
}
