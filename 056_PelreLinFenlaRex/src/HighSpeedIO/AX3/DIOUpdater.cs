/*
 * After an AX firmware update, copies the bus cycle task setting and variable options of a digital
 * IO module from its object before the update onto its object after it. HandleAfterUpdate returns
 * early unless four things hold: the old device id is digital IO, it is a module identification,
 * the update has a node, and both the original and the node's current object are IDeviceObject5.
 * It then chains the device converter's two parameter conversions and hands the current object
 * back to the object manager.
 */
using System;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;


namespace PelreLin.FenlaRex.HighSpeedIO.AX3
{
    /// <summary>
    ///  Contains operations to handle DIO after AX firmware update
    /// </summary>
    [TypeGuid("{3A24DA9A-B8A1-4463-9A79-6B396F9C25E3}")]
    public class DIOUpdater : IDeviceUpdater
    {
        public DeviceCategory Category
        {
            get
            {
                return DeviceCategory.IODevice;
            }
            
        }
        /// <summary>
        /// Resolved from the component manager on every access, not cached.
        /// </summary>
        private IDeviceConverter DeviceConverter
        {
            get
            {
                return ComponentManager.Singleton.GetSystemInstance<IDeviceConverter>();
            }
        }

        public void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
        {
            if (!Utilities.IsDigitalIo(deviceUpdate.OldDeviceId)) { return; }
            IDeviceObject5 originalDeviceObject = deviceUpdate.OriginalDeviceObject as IDeviceObject5;
            if (originalDeviceObject == null) { return; }

            if (deviceUpdate.Node == null || !(deviceUpdate.OldDeviceId is IModuleIdentification)) { return; }

            IDeviceObject5 deviceObject = deviceUpdate.Node.GetObject(true) as IDeviceObject5;
            if (deviceObject == null) { return; }

            bool setObjectReturnValue = false;

            try
            {
                DeviceConverter.ParamConverter
                    .UpdateBusCycleTaskSetting(originalDeviceObject, deviceObject)
                    .UpdateVarOption(deviceUpdate.ParentDeviceUpdate.OriginalDeviceObject, originalDeviceObject, deviceObject);

                setObjectReturnValue = true;
            }
            catch(Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
            }
            finally
            {
                // Runs even after an exception, so the object fetched above is always handed back;
                // the flag passed is true only when both conversions completed.
                SystemInstances.ObjectMgr.SetObject(deviceObject.MetaObject, setObjectReturnValue, null);
            }
        }
    }
}
