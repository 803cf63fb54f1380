// Written for this build: the EtherCAT plug-in's string resources (the texts are in Strings.resx; this build's own wording)
// and its logo (a blank placeholder picture, Resources/logo.png).
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>The plug-in's string resources (PELTELOR.ElreVia.Ethercat.Strings.resources).</summary>
    internal static class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.Ethercat.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        static string Get(string stName)
        {
            return ResourceManager.GetString(stName, CultureInfo.CurrentUICulture);
        }

        internal static Image logo
        {
            get
            {
                using (Stream stream = typeof(Strings).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.Ethercat.Resources.logo.png"))
                    return stream == null ? null : new Bitmap(Image.FromStream(stream));
            }
        }

        internal static string EtherCATSlavePageName { get { return Get("EtherCATSlavePageName"); } }
        internal static string EtherCATOverviewPageName { get { return Get("EtherCATOverviewPageName"); } }
        internal static string EtherCATCoEOnlinePageName { get { return Get("EtherCATCoEOnlinePageName"); } }
        internal static string EtherCATProcessDataPageName { get { return Get("EtherCATProcessDataPageName"); } }
        internal static string OperationMode_Init { get { return Get("OperationMode_Init"); } }
        internal static string OperationMode_Preoperational { get { return Get("OperationMode_Preoperational"); } }
        internal static string OperationMode_BootStrap { get { return Get("OperationMode_BootStrap"); } }
        internal static string OperationMode_SafeOperational { get { return Get("OperationMode_SafeOperational"); } }
        internal static string OperationMode_Operational { get { return Get("OperationMode_Operational"); } }
        internal static string Error_Value_not_allowed { get { return Get("Error_Value_not_allowed"); } }
        internal static string UserDefinedDCSettings { get { return Get("UserDefinedDCSettings"); } }
        internal static string ReadDictionary { get { return Get("ReadDictionary"); } }
        internal static string UnsupportedDatatype { get { return Get("UnsupportedDatatype"); } }
        internal static string MessageWriteEEprom { get { return Get("MessageWriteEEprom"); } }
        internal static string MessageWriteEEpromWatchdogExpired { get { return Get("MessageWriteEEpromWatchdogExpired"); } }
        internal static string ErrorUnknownTextID { get { return Get("ErrorUnknownTextID"); } }
        internal static string ErrorSdoService { get { return Get("ErrorSdoService"); } }
        internal static string ErrorParsingMessage { get { return Get("ErrorParsingMessage"); } }
        internal static string ErrorECATFoE_201 { get { return Get("ErrorECATFoE_201"); } }
        internal static string MetricsDescriptionEtherCAT { get { return Get("MetricsDescriptionEtherCAT"); } }
        internal static string MetricsDescriptionsFieldbus { get { return Get("MetricsDescriptionsFieldbus"); } }
        internal static string MetricsUnit { get { return Get("MetricsUnit"); } }
        internal static string ConverterName { get { return Get("ConverterName"); } }
        internal static string ConverterFileFilter { get { return Get("ConverterFileFilter"); } }
        internal static string ErrorNoDeviceInFile { get { return Get("ErrorNoDeviceInFile"); } }
        internal static string ErrorReadingFile { get { return Get("ErrorReadingFile"); } }
    }
}
