// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (its string resources; the texts are in Strings.resx).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>The plug-in's string resources (PELTELOR.ElreVia.DeviceEditorProfibus.Strings.resources).</summary>
    internal static class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorProfibus.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        static string Get(string stName)
        {
            return ResourceManager.GetString(stName, CultureInfo.CurrentUICulture);
        }

        internal static string BusAddressString_Profibus { get { return Get("BusAddressString_Profibus"); } }

        internal static string Error_AddingDeviceToRepository { get { return Get("Error_AddingDeviceToRepository"); } }

        internal static string Error_MissingGsd { get { return Get("Error_MissingGsd"); } }

        internal static string ImportedFromDTM { get { return Get("ImportedFromDTM"); } }

        internal static string Error_DisconnectRequest { get { return Get("Error_DisconnectRequest"); } }

        internal static string Error_Unkown_service { get { return Get("Error_Unkown_service"); } }

        internal static string Error_NoLicense { get { return Get("Error_NoLicense"); } }
    }
}
