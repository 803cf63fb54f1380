/*
 * Corrects the descriptions chosen for EtherCAT module devices in a scanned device list passed in
 * alongside a scanner factory instance. Prefix loads the factory's EtherCAT slave descriptions
 * through reflection and picks slave devices of type 65 that have module children of type 68. For
 * each child, it first drops candidate descriptions whose connectors do not fit the parent's
 * parent-role connectors. When no candidate survives, it searches the slave descriptions by vendor
 * id, product id and interface fit, then rewrites the child's name, id, type and candidate list.
 * Private members and the factory's CheckMatchInterface are reached through reflection helpers.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatScanFactoryPatch
{
    public static class AddScanDevicePatch
    {
        const int MODULE_TYPE = 1067;
        const int ETHERCAT_MODULE_TYPE = 68;
        const int ETHERCAT_SLAVE_DEVICE_TYPE = 65;
        
        /// <summary>
        /// Any exception thrown in here is caught and discarded, so a failed lookup or a null along
        /// the way only leaves the device list unchanged.
        /// </summary>
        public static void Prefix(object __instance, object parentdevice ,List<ScanDevicesToTreePatch.EthercatDevice> liEtcDevices, IConnector parentCon)
        {
            try
            {


                if (!(__instance is IDeviceScannerFactory scannerFactory))
                    return;
                
                if (!TryGetEcatSlaveDevDesc(__instance, out IList<IDeviceDescription> ethercatSlaves))
                    return;

                // A null list stays null through the null-conditional call, and the method then
                // returns.
                var liWrapperEtcDevices = liEtcDevices?.ConvertAll(d => new EthercatDeviceWrapper(d));

                if (liWrapperEtcDevices == null)
                    return;


                // This is a cheap early exit when the scan holds no module-type device at all.
                var listEtcModule = liWrapperEtcDevices.Exists(e => e.device.DevDesc != null && e.device.DevDesc.DeviceIdentification.Type == ETHERCAT_MODULE_TYPE);
                if (!listEtcModule)
                {
                    
                    return;
                }
                
                var liModule = FindAllParentEtcDevices(liWrapperEtcDevices);
                foreach (var parentDevice in liModule)
                {
                    var liModuleDevice = GetEtcModulesByParentDevice(liWrapperEtcDevices, parentDevice);
                    foreach (var childDevice in liModuleDevice)
                    {
                        CheckSlaveModuleMatchInterface(scannerFactory, ethercatSlaves, parentDevice, childDevice);
                    }
                }
            }
           
            catch (Exception)
            {
            }
        }
        

        /// <summary>
        /// Finds the DevDescFilter type in the assembly that defines the factory and creates it
        /// with no arguments. It then reads the EthercatSlaves property from the public or
        /// non-public members. If the property is absent, the result is null, so Any throws and
        /// Prefix's catch absorbs the exception.
        /// </summary>
        public static bool TryGetEcatSlaveDevDesc(object __instance, out IList<IDeviceDescription> ethercatSlaves )
        {
            var devDescFilter = __instance
                .GetType().Assembly.GetType("PELTELOR.ElreVia.Ethercat.DevDescFilter").CreateInstance(
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new object[0]);
            
            var shapeType = devDescFilter.GetType();
            ethercatSlaves = shapeType.GetProperty("EthercatSlaves",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)?.GetValue(devDescFilter) as IList<IDeviceDescription>;
            return ethercatSlaves.Any();
        }
        /// <summary>
        /// Keeps type-65 devices whose connector flag ends false and that have at least one type-68
        /// sub-device. Every PARENT connector resets the flag, so the last such connector decides.
        /// For example, parent module types 1067 then 500 keep the device, and 500 then 1067
        /// exclude it. A device with no PARENT connector is excluded.
        /// </summary>
        private static List<EthercatDeviceWrapper> FindAllParentEtcDevices(List<EthercatDeviceWrapper> liWrapperEtcDevices)
        {
            return liWrapperEtcDevices.FindAll(e =>
            {
                if ((e.device == null) || ((e.device.DevDesc == null)))
                    return false; ;

                if (e.device.DevDesc.DeviceIdentification.Type != ETHERCAT_SLAVE_DEVICE_TYPE)
                    return false;

                if (e.device.DevDesc.Connectors == null)
                    return false;
                
                var allParentConnectorModuleTypeNotMatched = true;
                foreach (IConnector connector in e.device.DevDesc.Connectors)
                {
                    if (connector.ConnectorRole == ConnectorRole.PARENT)
                    {
                        allParentConnectorModuleTypeNotMatched = false;
                        if (connector.ModuleType == MODULE_TYPE)
                            allParentConnectorModuleTypeNotMatched = true; ;
                    }
                }
                if (allParentConnectorModuleTypeNotMatched)
                    return false;

                return GetSubDevices(e.device).Any(d => d.DevDesc != null && d.DevDesc.DeviceIdentification.Type == ETHERCAT_MODULE_TYPE);
            });
        }
        /// <summary>
        /// Reads the device's private subDevices field and returns a copy of it as a list of the
        /// interface type.
        /// </summary>
        private static IList<IScannedDevice> GetSubDevices(this IScannedDevice scannedDevice)
        {
            return (scannedDevice.GetFieldValue("subDevices") as LList<ScannedDevice>).ToList<IScannedDevice>();
        }

        /// <summary>
        /// Maps each type-68 sub-device back to its wrapper in the scanned list by reference.
        /// Sub-devices that are missing from that list are skipped.
        /// </summary>
        private static List<EthercatDeviceWrapper> GetEtcModulesByParentDevice(List<EthercatDeviceWrapper> liEtcDevices, EthercatDeviceWrapper slavDevice)
        {
            var liSubDevices = new List<EthercatDeviceWrapper>();
            foreach (var device in slavDevice.device.GetSubDevices())
            {
                if (device.DevDesc == null)
                    continue;

                if (device.DevDesc.DeviceIdentification.Type == ETHERCAT_MODULE_TYPE)
                {
                    var temp = liEtcDevices.Find(d => d.device == device);
                    if (temp != null)
                        liSubDevices.Add(temp);
                }
            }

            return liSubDevices;
        }

        private static void CheckSlaveModuleMatchInterface(IDeviceScannerFactory scannerFactory, IList<IDeviceDescription> ethercatSlaveDevDesc, EthercatDeviceWrapper parentDevice, EthercatDeviceWrapper slaveDevice)
        {
            if(parentDevice == null || parentDevice.device == null ||
               slaveDevice == null || (slaveDevice.device == null))
                return;
            
            if (parentDevice.device.DevDesc == null || slaveDevice.device.DevDesc == null)
                return;

            if (slaveDevice.device.DeviceType != ETHERCAT_MODULE_TYPE)
                return;
            
            // The description is updated only when pruning dropped something and a matching
            // candidate still remains. That candidate is the last match in the list's order.
            if (RemoveDeviceDescWithoutSameInterface(scannerFactory, parentDevice, slaveDevice,
                out var deviceDescription))
            {
                if (deviceDescription != null)
                {
                    UpdateDeviceInfo(slaveDevice, deviceDescription, null);
                }
            }

            // Surviving candidates mean the device already has a fitting description, so no search
            // is needed.
            var deviceDescriptionCount = GetMultiDeviceDesc(slaveDevice.device).DeviceDescriptions.Any();
            if (deviceDescriptionCount)
                return;


            TryGetDeviceDescriptions(scannerFactory, ethercatSlaveDevDesc, parentDevice, slaveDevice,
                out IDeviceDescription deviceDescription1, out List<IDeviceDescription> deviceDescriptionList);

            if (deviceDescription1 == null)
                return;

            UpdateDeviceInfo(slaveDevice, deviceDescription1, deviceDescriptionList);
        }

        /// <summary>
        /// The IEC identifier is built from DeviceInfo.Name unless the info supports a non-empty
        /// DefaultInstanceName, which then takes its place.
        /// </summary>
        private static void UpdateDeviceInfo(EthercatDeviceWrapper slaveDevice, IDeviceDescription deviceDescription, List<IDeviceDescription> deviceDescriptionList)
        {
            slaveDevice.device.DeviceTypeName = deviceDescription.DeviceInfo.Name;
            slaveDevice.device.DeviceID = deviceDescription.DeviceIdentification.Id;
            slaveDevice.device.DeviceType = deviceDescription.DeviceIdentification.Type;
            if (deviceDescriptionList != null)
                AddMultiDevDesc(slaveDevice.device, deviceDescriptionList);

            var deviceName = slaveDevice.device.BuildIecIdentifier(deviceDescription.DeviceInfo.Name);
            if (deviceDescription.DeviceInfo is IDeviceInfo2)
            {
                var defaultInstanceName = (deviceDescription.DeviceInfo as IDeviceInfo2).DefaultInstanceName;
                if (!string.IsNullOrEmpty(defaultInstanceName))
                    deviceName = slaveDevice.device.BuildIecIdentifier(defaultInstanceName);
            }

            slaveDevice.device.DeviceName = deviceName;
        }


        /// <summary>
        /// Holds the scan's EthercatDevice object and reads its private device field again on each
        /// access.
        /// </summary>
        internal class EthercatDeviceWrapper
        {
            internal EthercatDeviceWrapper(object @object)
            {
                EthercatDevice = @object;
            }
            internal IScannedDevice device => (IScannedDevice)EthercatDevice.GetFieldValue("device");
            internal object EthercatDevice { get; }
        }

        /// <summary>
        /// Vendor id is written in hex unpadded and product id in hex padded to 8 digits. For
        /// example, vendor 2 and product 6699 give "2_00001A2B", which is matched as a prefix of
        /// the upper-cased description id. The description type must also equal the device type.
        /// Every interface match is collected, and the out description is the last one.
        /// </summary>
        private static bool TryGetDeviceDescriptions(IDeviceScannerFactory scannerFactory,
            IList<IDeviceDescription> ethercatSlaveDevDesc, EthercatDeviceWrapper parentDevice,
            EthercatDeviceWrapper slaveDevice, out IDeviceDescription deviceDescription,
            out List<IDeviceDescription> deviceDescriptionList)
        {
            deviceDescription = null;
            deviceDescriptionList = new List<IDeviceDescription>();

            string searchID = slaveDevice.device.VendorId.ToString("X") + "_" + slaveDevice.device.ProductID.ToString("X").PadLeft(8, '0');
            foreach (IDeviceDescription dev in ethercatSlaveDevDesc)
            {
                if (dev.DeviceIdentification.Id.ToUpperInvariant().StartsWith(searchID) &&
                    dev.DeviceIdentification.Type == slaveDevice.device.DeviceType)
                {
                    if (parentDevice.device.DevDesc.Connectors != null && dev.Connectors != null)
                        if (HasMatchInterface(scannerFactory, parentDevice, dev))
                        {
                            deviceDescription = dev;
                            deviceDescriptionList.Add(dev);
                        }
                }
            }
            
            return deviceDescription != null;
        }

        /// <summary>
        /// Rebuilds the device's candidate list so that it holds only descriptions whose connectors
        /// fit the parent. It returns true when at least one was dropped. If all are dropped, the
        /// list ends empty and the out description is null.
        /// </summary>
        private static bool RemoveDeviceDescWithoutSameInterface(IDeviceScannerFactory scannerFactory, EthercatDeviceWrapper parentDevice, EthercatDeviceWrapper slaveDevice, out IDeviceDescription deviceDescription)
        {
            deviceDescription = null;
            var multipleDevDesc = GetMultiDeviceDesc(slaveDevice.device);
            IList<IDeviceDescription> temp = new List<IDeviceDescription>();
            var hasRemove = false;
            foreach (var deviceDescription4 in multipleDevDesc.DeviceDescriptions)
            {
                if (HasMatchInterface(scannerFactory, parentDevice, deviceDescription4))
                {
                    temp.Add(deviceDescription4);
                    deviceDescription = deviceDescription4;
                }
                else
                {
                    hasRemove = true;
                }
            }

            multipleDevDesc.ClearDevDescs();
            if (temp.Any())
                multipleDevDesc.AddDevdescRange(temp);

            return hasRemove;
        }

        /// <summary>
        /// A description already present under DeviceTypeHelper.IsSameDevice is skipped before the
        /// device's AddMultiDevDesc is called.
        /// </summary>
        private static void AddMultiDevDesc(IScannedDevice device, List<IDeviceDescription> list3)
        {
            var multipleDevDesc = device.GetMultiDeviceDesc();
            // Add Multiple device description
            foreach (var devDesc in list3)
            {
                if (multipleDevDesc.DeviceDescriptions.Any(d => APEnvironment.DeviceTypeHelper.IsSameDevice(d.DeviceIdentification, devDesc.DeviceIdentification)))
                    continue;

                device.AddMultiDevDesc(list3);
            }

        }
        /// <summary>
        /// Returns null both for a null device and when the private MultiDevDesc property does not
        /// hold a MultipleDevDesc.
        /// </summary>
        private static MultipleDevDesc GetMultiDeviceDesc(this IScannedDevice device)
        {
            if (device == null)
                return null;

            if (device.GetPrivateProperty("MultiDevDesc") is MultipleDevDesc multipleDevDesc)
                return multipleDevDesc;

            return null;
        }

        /// <summary>
        /// True as soon as any PARENT connector of the parent's description fits any connector of
        /// the candidate. The candidate's connector is passed as the first argument.
        /// </summary>
        private static bool HasMatchInterface(IDeviceScannerFactory scannerFactory, EthercatDeviceWrapper ethercatDevice, IDeviceDescription deviceDescription4)
        {
            foreach (IConnector ptConnector in ethercatDevice.device.DevDesc.Connectors)
            {
                if (ptConnector.ConnectorRole == ConnectorRole.PARENT)
                {
                    foreach (IConnector connector in deviceDescription4.Connectors)
                    {
                        if (scannerFactory.InvokeCheckMatchInterface(connector as IConnector7, ptConnector as IConnector7))
                            return true;
                    }
                }
            }

            return false;
        }
        private static bool InvokeCheckMatchInterface(this IDeviceScannerFactory scannerFactory, IConnector7 parentConnector, IConnector7 childConnector)
        {
            // Calls the factory type's private static CheckMatchInterface and unboxes its result
            // as bool.
            var bResult = (bool)scannerFactory.InvokePrivateStaticMethod("CheckMatchInterface", parentConnector, childConnector);
            return bResult;
        }
    }
}
