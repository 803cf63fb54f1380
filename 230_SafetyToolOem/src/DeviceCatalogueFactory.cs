namespace SafetyToolOem
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Objects;
    using System.Linq;
    using System;

    /// <summary>
    /// The factory to customize standard devices behavior.
    /// </summary>
    [TypeGuid("{08cf2e22-c390-41e9-9410-5f0d9e27d01d}")]
    public class DeviceCatalogueFactory : IDeviceCatalogueFactory
    {
        /// <summary>
        /// Customizes standard devices behavior. The device will be filtered and won't be displayed in the device catalogue.
        /// </summary>
        /// <param name="mos">Meta object to test</param>
        /// <param name="devdesc">Device description of device</param>
        /// <param name="source">Source of device</param>
        /// <param name="bDoNotShowDevice">
        /// OUT: true if the device will be filtered and won't be displayed in the device catalogue.
        /// IN: must be initialized to false.
        /// </param>
        /// <returns> 
        /// true if the device customization of <paramref name="bDoNotShowDevice"/> is processed by the implementation of this interface.
        /// The default implementation will fail and returns false until an error occurs. In the case of an error, this function has to return false too.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.StyleCop.CSharp.NamingRules",
            "SA1305:FieldNamesMustNotUseHungarianNotation", 
            Justification = "Hungarian notation used by interface.")]
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            // The out parameter must be assigned before any return, and false means the device
            // stays visible in the catalogue.
            bDoNotShowDevice = false;
            if (mos == null)
            {
                // Returning true with the flag false marks the call as handled with the device
                // shown, so no further decision is left to other handlers.
                return true;
            }

            // An object with no parent sits at the top of the project tree.
            bool isTopLevel = mos.ParentObjectGuid == Guid.Empty;
            // devdesc is dereferenced without a null check; only top-level devices of type 40064
            // are restricted.
            if (isTopLevel && devdesc.DeviceIdentification.Type == 40064)
            {
                // Only the GUIDs in mos.SubObjectGuids are searched, never the whole project.
                // Any() stops at the first match, so a single existing device of type 40064 is
                // enough to hide another one.
                bool hasOneCAnIn = DeviceHelper.GetDevicesStubs(40064, mos.ProjectHandle, mos.SubObjectGuids).Any();
                if (hasOneCAnIn)
                {
                    bDoNotShowDevice = true;
                    // Returns true so the hidden state counts as a decision made by this factory.
                    return true;
                }
            }

            // False means nothing was decided here, so the flag keeps its default value.
            return false;
        }
    }
}
