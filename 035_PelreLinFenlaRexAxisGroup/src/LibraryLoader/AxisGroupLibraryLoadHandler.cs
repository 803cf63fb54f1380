namespace PelreLin.FenlaRex.AxisGroup.LibraryLoader
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Models;

    [TypeGuid("{A908E4B4-AE13-4A9B-A6A0-24980BFCC884}")]
    internal class AxisGroupLibraryLoadHandler : IDeviceConfigHandler
    {
        /// <summary>
        /// Gets the operation type on device config.
        /// </summary>
        public string OperationType => nameof(AxisGroupLibraryLoadHandler);

        /// <summary>
        /// Process group and axis libraries load.
        /// </summary>
        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            // Only devices with no parent object are handled. Nested devices return without
            // loading any library.
            if (deviceObject.MetaObject.ParentObjectGuid != Guid.Empty)
            {
                return;
            }

            // Nothing is loaded unless Utility.ContainsDeltaAxisGroup reports a group under this
            // device. The guid it reports is what the loader receives.
            if (!Utility.ContainsDeltaAxisGroup(projectHandle, deviceObject.MetaObject.ObjectGuid, out Guid axisGroupGuid))
            {
                return;
            }

            var axisGroupLibraryLoader = new AxisGroupLibraryLoader();
            axisGroupLibraryLoader.LoadLibrary(projectHandle, axisGroupGuid);
        }

        /// <summary>
        /// Validates the device config.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="op">The device config.</param>
        /// <param name="result">The validation result.</param>
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
        }
    }
}
