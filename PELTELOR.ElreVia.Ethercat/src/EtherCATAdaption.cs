// Written for this build: the EtherCAT plug-in's adaptions of its pages by the product (OEM customization): which settings
// of a slave its page shows. The values are read from the OEM customization (section "EtherCAT"); shown unless it says
// otherwise.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Ethercat
{
    internal static class EtherCATAdaption
    {
        const string SECTION = "EtherCAT";

        public static bool SlaveOptionalVisible
        {
            get { return GetSwitch("SlaveOptionalVisible"); }
        }

        public static bool SlaveStartupCheckingVisible
        {
            get { return GetSwitch("SlaveStartupCheckingVisible"); }
        }

        public static bool SlaveDCCyclicControlVisible
        {
            get { return GetSwitch("SlaveDCCyclicControlVisible"); }
        }

        static bool GetSwitch(string stKey)
        {
            IOEMCustomization customization = (APEnvironment.Engine as IEngine3)?.OEMCustomization;
            if (customization != null && customization.HasValue(SECTION, stKey))
                return customization.GetBoolValue(SECTION, stKey);
            return true;
        }
    }
}
