// Written for this build: the EtherCAT plug-in's access to the display of online values (the host keeps no display mode
// option, so values are shown as decimal literals, with a radix prefix where one is needed).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
    internal static class GlobalOptionsHelper
    {
        public static IConverterToIEC GetCurrentConverterToIEC()
        {
            return APEnvironment.LanguageModelMgr.GetConverterToIEC(false, true, DisplayMode.Decimal);
        }
    }
}
