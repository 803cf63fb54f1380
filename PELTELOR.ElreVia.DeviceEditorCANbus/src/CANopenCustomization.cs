// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (the OEM customization it reads).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>The OEM customization values of the CANopen devices; false where the product sets none.</summary>
    internal static class CANopenCustomization
    {
        const string CATEGORY = "CANopen";

        /// <summary>Whether a device update keeps the user's configuration without asking.</summary>
        public static bool AutoKeepConfigurationOnUpdate
        {
            get { return GetBool("AutoKeepConfigurationOnUpdate"); }
        }

        /// <summary>Whether a device update asks the user nothing.</summary>
        public static bool SupressMessagesOnUpdate
        {
            get { return GetBool("SupressMessagesOnUpdate"); }
        }

        static bool GetBool(string stKey)
        {
            IOEMCustomization customization = (APEnvironment.Engine as IEngine3)?.OEMCustomization;
            return customization != null && customization.HasValue(CATEGORY, stKey) && customization.GetBoolValue(CATEGORY, stKey);
        }
    }
}
