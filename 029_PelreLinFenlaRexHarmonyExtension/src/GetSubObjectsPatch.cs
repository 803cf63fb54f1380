/*
 * Replaces ScanControl.GetSubObjects for instances that pass the enhanced-scan check, building the
 * tree of configured devices. It walks a meta object's sub-object GUIDs recursively. Explicit
 * connectors become junction entries, and their children inherit that connector's id and index.
 * EtherCAT slave, module or empty-slot device objects become ScannedDeviceEx entries filled with
 * type, name, index, connector id, description, alias parameters and disabled state. Each child
 * list is then sorted with ScanComparer, unless the scan control's factory is bus-position
 * independent.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// Class defines the patch information
    /// </summary>
    [DiaAutoHarmonyPatch(Constants.DEVICE_SCAN_PATCH_ID, //Project Guid
            "PELTELOR.ElreVia.DeviceScan.ScanControl",//Class
            "GetSubObjects")] //Method to be patched
    public static class GetSubObjectsPatch
    {
        /// <summary>
        /// Harmony prefix. Returning true runs the original for non-target instances. Returning
        /// false skips it after subList has been filled here.
        /// </summary>
        public static bool Prefix(object __instance, IMetaObject metaobject, LList<ScannedDevice> subList, bool bEmptySlots, int iExplicitConnectorId, int iExplicitIndex)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out ScanControlEx scanControlEx))
                return true;

            GetSubObjects(scanControlEx, metaobject, subList, bEmptySlots, iExplicitConnectorId, iExplicitIndex);
            return false;
        }

        /// <summary>
        /// parentScannedDevice is null at the top level. Each recursive call passes the entry just
        /// built, which its children store as ParentScannedDevice.
        /// </summary>
        internal static void GetSubObjects(ScanControlEx scanControl, IMetaObject parentMetaObject, IList<ScannedDevice> subList, bool bEmptySlots, int iExplicitConnectorId, int iExplicitIndex, ScannedDeviceEx parentScannedDevice = null)
        {
            // These hold the connector's index and id after a connector is met, and are reset to
            // -1 after a device is met. They are then handed to the recursion for that object's
            // children.
            var explicitIndex = -1;
            var explicitConnectorCId = -1;
            foreach (Guid subObject in parentMetaObject.SubObjectGuids)
            {
                IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(parentMetaObject.ProjectHandle, subObject);
                if (objectToRead != null)
                {
                    LList<ScannedDevice> llistScannedDevice = null;
                    ScannedDeviceEx scannedDevice = null;
                    // In the case of explicit connectors, generate a new Stacion with SubDevices list
                    if (objectToRead.Object is IExplicitConnector explicitConnector)
                    {
                        // Junction entries carry no device type, and use the connector id for both
                        // ConnectorID and iExplicitConnectorID.
                        scannedDevice = GenerateJunctionConnector(objectToRead, explicitConnector);
                        explicitIndex = objectToRead.Index;
                        subList.Add(scannedDevice);
                        llistScannedDevice = scannedDevice.subDevices;
                        explicitConnectorCId = explicitConnector.ConnectorId;
                        scannedDevice.ParentScannedDevice = parentScannedDevice;
                        scannedDevice.guidConfig = subObject;
                    }
                    // Otherwise, if object is IDeviceObject, generate a new Station without subDevices
                    else if (objectToRead.Object is IDeviceObject13 deviceObject)
                    {
                        explicitIndex = explicitConnectorCId = -1;
                        // The target filter reads DeviceIdentificationNoSimulation, while the type
                        // stored below comes from DeviceIdentification.
                        if (!IsTarget(deviceObject.DeviceIdentificationNoSimulation))
                        {
                            continue;
                        }
                        scannedDevice = new ScannedDeviceEx();

                        // A hidden object is skipped entirely, so none of its sub-objects are
                        // visited either.
                        if (objectToRead.Object is IHiddenObject)
                        {
                            continue;
                        }

                        int type = deviceObject.DeviceIdentification.Type;
                        scannedDevice.iDeviceType = type;
                        scannedDevice.DeviceType = deviceObject.DeviceInfo.Name;
                        scannedDevice.DeviceName = objectToRead.Name;
                        scannedDevice.iIndex = objectToRead.Index;                  
                        scannedDevice.iExplicitConnectorID = iExplicitConnectorId;
                        // A connector id passed down from an explicit connector takes precedence.
                        // Otherwise the id is matched from the parent's connectors, and the entry
                        // gets -1 when no match exists.
                        if (iExplicitConnectorId > 0)
                        {
                            scannedDevice.ConnectorID = iExplicitConnectorId;
                        }
                        else
                        {
                            if (TryGetConnectorId(parentMetaObject, deviceObject, out var conId))
                                scannedDevice.ConnectorID = conId;
                            else
                                scannedDevice.ConnectorID = -1;
                        }
                        // Example: a device under a connector at index 3 gets iExplicitIndex 3. A
                        // device reached with iExplicitIndex -1 uses its own index.
                        scannedDevice.iExplicitIndex = iExplicitIndex >= 0 ? iExplicitIndex : scannedDevice.iIndex;
                        scannedDevice.SetDevsdesc(APEnvironment.DeviceRepository.GetDevice(deviceObject.DeviceIdentification));
                        scannedDevice.DeviceID = deviceObject.DeviceIdentification.Id;
                        scannedDevice.guidConfig = subObject;
                        scannedDevice.bShowDifferencesActive = true;

                        IDeviceIdentification deviceIdentification = scannedDevice.GetDeviceId();
                        // Empty-slot entries (type 0) are flagged as equal as soon as they are
                        // built.
                        if (deviceIdentification != null && deviceIdentification.Type == Constants.ETHERCAT_EMPTY_SLOT_TYPE)
                        {
                            scannedDevice.bDeviceIsEqual = true;
                        }

                        scannedDevice.ParentScannedDevice = parentScannedDevice;

                        GenerateAliasParameter(scannedDevice, deviceObject, subObject);
                        // A disabled device keeps its entry in the list but is marked Disabled.
                        // Column editing for that entry is turned off only when a scan control
                        // exists.
                        if (ShouldDisable(parentMetaObject, deviceObject))
                        {
                            scannedDevice.UpdateResult(Result.Disabled);
                            scanControl?.DisableColumnEdit(scannedDevice);
                        }
                        
                        subList.Add(scannedDevice);
                        llistScannedDevice = scannedDevice.subDevices;
                        scannedDevice.ParentScannedDevice = parentScannedDevice;
                    }

                    if (llistScannedDevice != null && objectToRead.SubObjectGuids != null && objectToRead.SubObjectGuids.Length > 0)
                    {
                        // For a device, both explicit values are -1 here. Its children therefore
                        // look up their own connector id and use their own index as
                        // iExplicitIndex.
                        GetSubObjects(scanControl, objectToRead, llistScannedDevice, bEmptySlots, explicitConnectorCId, explicitIndex, scannedDevice);
                        // The private _factory field is read by reflection. A null scanControl
                        // always leads to sorting.
                        if (scanControl == null || Reflection.GetPrivateProperty(scanControl, "_factory") is not IScannerBusPositionIndependent)
                        {
                            scannedDevice.subDevices.Sort(new ScanComparer());
                        }
                    }

                }
            }
        }

        /// <summary>
        /// A null identification is rejected. Otherwise the type must be one of the slave, module
        /// or empty-slot types.
        /// </summary>
        private static bool IsTarget(IDeviceIdentification id) => id != null && Constants.CompareDevTypes.Contains(id.Type);

        private static ScannedJunctionEx GenerateJunctionConnector(IMetaObject objectToRead, IExplicitConnector explicitConnector)
        {
            return new ScannedJunctionEx
            {
                DeviceName = explicitConnector.VisibleInterfaceName,
                DeviceType = string.Empty,
                iIndex = objectToRead.Index,
                iExplicitConnectorID = explicitConnector.ConnectorId,
                ConnectorID = explicitConnector.ConnectorId
            };
        }

        /// <summary>
        /// Takes the interface name of the device's first connector whose role is not Parent. It
        /// then returns the id of the first Parent-role connector on the parent device whose
        /// interface matches, ignoring case. It returns false when the device has no such
        /// connector, the interface is blank, the parent is not a device, or nothing matches.
        /// </summary>
        private static bool TryGetConnectorId(IMetaObject parentMetaObject, IDeviceObject13 deviceObject, out int connectorId)
        {
            connectorId = -1;
            var connType = string.Empty;
            foreach (IConnector conn in deviceObject.Connectors)
            {
                var connectorRole = conn.ConnectorRole;
                if (connectorRole.Equals(ConnectorRole.Parent)) continue;

                // Only find the first Connector as deviceObject connector
                connType = conn.Interface;
                break;
            }
            if (string.IsNullOrWhiteSpace(connType)) return false;

            if (parentMetaObject.Object is IDeviceObject deviceObj)
            {
                foreach (IConnector conn in deviceObj.Connectors)
                {
                    var connectorRole = conn.ConnectorRole;
                    if (connectorRole.Equals(ConnectorRole.Parent) 
                        && conn.Interface.Equals(connType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        connectorId = conn.ConnectorId;
                        return true;
                    }
                }
            }
            return false;
        }

        private static void GenerateAliasParameter(ScannedDeviceEx scannedDevice, IDeviceObject13 deviceObject, Guid guid)
        {
            // Fixed devices get no alias parameters.
            if (scannedDevice.FixedDevice) return;

            foreach (IConnector conn in deviceObject.Connectors)
            {
                // Only the first connector with the slave module type is handled, because the loop
                // breaks after it.
                if (conn.ModuleType == DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE)
                {
                    //The Identity Parameter
                    DeviceScanAdditionalParametersEx identityPara;
                    // The identity entry is enabled only when the mode parameter exists and is not
                    // "0". A missing parameter counts as disabled.
                    if (ECATParameterHelper.GetHostParameterSetValue(conn, Constants.ETC_DEVICE_IDENTIFICATION_MODE, out var modeValue)
                        && !string.Equals(modeValue, Constants.DEFAULT_IDENTIFICATION_SETTING.ToString(), StringComparison.Ordinal))
                    {
                        identityPara = DeviceScanAdditionalParametersHelper.CreateEnableAliasAddress(true);
                    }
                    else
                    {
                        identityPara = DeviceScanAdditionalParametersHelper.CreateEnableAliasAddress(false);
                    }
                    ScannedDeviceHelper.UpdateAdditionalParameters(scannedDevice, identityPara);

                    // The alias address
                    ECATParameterHelper.GetHostParameterSetValue(conn, Constants.ETC_STATION_ALIAS, out var alias);
                    // The alias falls back in order: the configured station alias, then the slave
                    // address read by GUID, then 127.
                    if (string.IsNullOrEmpty(alias))
                    {
                        // If not exist default station alias, get from slave identity for devices
                        alias = ECATParameterHelper.GetEtherCATSlaveAddress(guid, out var value) ? value.ToString() : Constants.DEFAULT_ALIAS_FROM_HARDWARE.ToString();
                    }

                    // stValue is parsed back to a bool, so the alias entry gets the same enabled
                    // flag as the identity entry.
                    DeviceScanAdditionalParametersEx aliasAddress = DeviceScanAdditionalParametersHelper.CreateAliasAddress(alias, bool.Parse(identityPara.stValue));
                    ScannedDeviceHelper.UpdateAdditionalParameters(scannedDevice, aliasAddress);
                    break;
                }
            }
        }

        private static bool ShouldDisable(IMetaObject parentMetaObject, IDeviceObject13 deviceObject)
        {
            // Not Disabled condition:
            // 1. Self Disable property and Inherited Disable property are false !parentDisable && !selfDisable

            if (parentMetaObject.Object is IDeviceObject13 parentObj && (parentObj.Disable || parentObj.InheritedDisable))
                return true;

            // Disabled condition:
            // 1. Self Disable property is true.
            // 2. Parent Disable property is true.
            // 3. Inherited Disable property is true
            return deviceObject.Disable || deviceObject.InheritedDisable;
        }
    }
}
