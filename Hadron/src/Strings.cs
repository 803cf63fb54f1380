// The part's own resource class (namespace Hadron), not shipped with 166: written for this build with only the strings
// that its files in the build look up (Strings.resx beside it). Compiled into 166_Hadron.
using System.Globalization;
using System.Resources;

namespace Hadron
{
    internal static class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("Hadron.Strings", typeof(Strings).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string DeviceCategory_Dnp3 => ResourceManager.GetString("DeviceCategory_Dnp3", Culture);

        internal static string DeviceCategory_Dnp3Ethernet => ResourceManager.GetString("DeviceCategory_Dnp3Ethernet", Culture);

        internal static string DeviceCategory_Dnp3EthernetClient => ResourceManager.GetString("DeviceCategory_Dnp3EthernetClient", Culture);

        internal static string DeviceCategory_Dnp3EthernetServer => ResourceManager.GetString("DeviceCategory_Dnp3EthernetServer", Culture);

        internal static string DeviceCategory_Iec61850 => ResourceManager.GetString("DeviceCategory_Iec61850", Culture);

        internal static string Iec61850GenerateCode_CannotRename => ResourceManager.GetString("Iec61850GenerateCode_CannotRename", Culture);

        internal static string MappingsVerifier_NotRepeatIec61850 => ResourceManager.GetString("MappingsVerifier_NotRepeatIec61850", Culture);

        internal static string MappingsVerifier_MustBeIec61850 => ResourceManager.GetString("MappingsVerifier_MustBeIec61850", Culture);

        internal static string RedundantMemoryUtils_MaximumOverhead => ResourceManager.GetString("RedundantMemoryUtils_MaximumOverhead", Culture);

        internal static string RedundantMemoryUtils_MaximumOverheadError => ResourceManager.GetString("RedundantMemoryUtils_MaximumOverheadError", Culture);

        internal static string RedundantMemoryUtils_TotalUsed => ResourceManager.GetString("RedundantMemoryUtils_TotalUsed", Culture);

        internal static string RedundantMemoryUtils_SymbolicVariables => ResourceManager.GetString("RedundantMemoryUtils_SymbolicVariables", Culture);

        internal static string RedundantMemoryUtils_InputOutputVariables => ResourceManager.GetString("RedundantMemoryUtils_InputOutputVariables", Culture);

        internal static string RedundantMemoryUtils_EventsQueue => ResourceManager.GetString("RedundantMemoryUtils_EventsQueue", Culture);

        internal static string RedundantMemoryUtils_ExceededError => ResourceManager.GetString("RedundantMemoryUtils_ExceededError", Culture);

        internal static string ProjectConstraintsVerifier_RedundancyObjectInNonRedundantProject => ResourceManager.GetString("ProjectConstraintsVerifier_RedundancyObjectInNonRedundantProject", Culture);

        internal static string ProjectConstraintsVerifier_RedundancyProjectShouldBeRTUProfile => ResourceManager.GetString("ProjectConstraintsVerifier_RedundancyProjectShouldBeRTUProfile", Culture);

        internal static string ProjectConstraintsVerifier_RedundancyProjectRequiresPowerSupplyRedundancy => ResourceManager.GetString("ProjectConstraintsVerifier_RedundancyProjectRequiresPowerSupplyRedundancy", Culture);

        internal static string ProjectConstraintsVerifier_TaskNotFound => ResourceManager.GetString("ProjectConstraintsVerifier_TaskNotFound", Culture);

        internal static string ProjectConstraintsVerifier_FastGoose => ResourceManager.GetString("ProjectConstraintsVerifier_FastGoose", Culture);

        internal static string ProjectConstraintsVerifier_Dnp3ClientNotAllowed => ResourceManager.GetString("ProjectConstraintsVerifier_Dnp3ClientNotAllowed", Culture);

        internal static string ProjectConstraintsVerifier_Dnp3ServerNotAllowed => ResourceManager.GetString("ProjectConstraintsVerifier_Dnp3ServerNotAllowed", Culture);

        internal static string ProjectConstraintsVerifier_Iec61850ServerNotAllowed => ResourceManager.GetString("ProjectConstraintsVerifier_Iec61850ServerNotAllowed", Culture);

        internal static string ProjectConstraintsVerifier_BusExpensionNotAllowed => ResourceManager.GetString("ProjectConstraintsVerifier_BusExpensionNotAllowed", Culture);

        internal static string ProjectConstraintsVerifier_RedundancyEthernetInterfaceOverLiteVersion => ResourceManager.GetString("ProjectConstraintsVerifier_RedundancyEthernetInterfaceOverLiteVersion", Culture);

        internal static string LimitNextoRack_Message => ResourceManager.GetString("LimitNextoRack_Message", Culture);

        internal static string RedundancyConfiguration_UnregisteredGvl => ResourceManager.GetString("RedundancyConfiguration_UnregisteredGvl", Culture);

        internal static string RedundancyConfiguration_UnregisteredPou => ResourceManager.GetString("RedundancyConfiguration_UnregisteredPou", Culture);

        internal static string EventsRoutingCrossSetting_Crossed => ResourceManager.GetString("EventsRoutingCrossSetting_Crossed", Culture);
    }
}
