// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.Xml
{
    /// <summary>A function element of an FDT 1.2 function list: the application ids it may carry.</summary>
    public class DTMFunctionBaseElement
    {
        /// <summary>The application ids of FDT 1.2 functions (the standard applications and the frame's own).</summary>
        public enum ApplicationIDEnum
        {
            NotSet,
            AdjustSetValue,
            AssetManagement,
            AuditTrail,
            Calibration,
            Configuration,
            Diagnosis,
            Force,
            Identify,
            MainOperation,
            NetworkManagement,
            Observe,
            OfflineCompare,
            OfflineParameterize,
            OnlineCompare,
            OnlineParameterize,
            DeviceIdentification,
            RemoveInstance,
            ScanNetwork,
            Topologyscan
        }

        /// <summary>The application id of its FDT XML spelling ("fdtConfiguration", "fdtObserve", ...; also without the prefix, any case); NotSet for none.</summary>
        public static ApplicationIDEnum StringToApplicationID(string stApplicationId)
        {
            if (string.IsNullOrEmpty(stApplicationId))
                return ApplicationIDEnum.NotSet;
            string stName = stApplicationId.Trim();
            if (stName.StartsWith("fdt", StringComparison.OrdinalIgnoreCase))
                stName = stName.Substring(3);
            ApplicationIDEnum id;
            if (Enum.TryParse(stName, true, out id))
                return id;
            return ApplicationIDEnum.NotSet;
        }
    }
}
