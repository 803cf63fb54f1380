// Written for this build: the other half of 170's CustomizationHelper (whether a vendor customization of the editor
// is loaded, and the customization itself); the part's own half holds the property path helpers.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorIEC61850;

namespace PELTELOR.ElreVia.IEC61850Editor.Customization
{
    internal static partial class CustomizationHelper
    {
        /// <summary>The OEM customization's section and key under which a vendor hands out its customization of the editor.</summary>
        internal const string OEM_SECTION = "IEC61850";
        internal const string OEM_KEY = "Customization";

        /// <summary>True when the program's OEM customization holds a customization of the IEC 61850 editor.</summary>
        internal static bool IsVeltebexCustomizationLoaded()
        {
            return GetCustomizationInstance() != null;
        }

        /// <summary>The vendor's customization of the editor from the program's OEM customization; null without one.</summary>
        internal static IIEC61850Customization GetCustomizationInstance()
        {
            var engine = SystemInstances.Engine as IEngine3;
            IOEMCustomization oem = engine == null ? null : engine.OEMCustomization;
            if (oem == null || !oem.HasValue(OEM_SECTION, OEM_KEY))
                return null;
            return oem.GetValue(OEM_SECTION, OEM_KEY) as IIEC61850Customization;
        }
    }
}
