/*
 * Static rules shared by the fieldbus validators, reading device and adapter properties from
 * APEnvironment.DiaDeviceRepo and fieldbus membership from APEnvironment.DeviceMgr. The methods
 * fall into three groups. Some classify devices and nodes; some decide whether a connection may be
 * moved onto another fieldbus; the Validate methods write localized errors into an
 * IValidationResult and return false at the first failure. Missing repository data mostly counts
 * as a pass. The protected constructor allows subclassing but stops outside code from creating
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal class ValidationHelper
    {
        /// <summary>
        /// Suffix used only for module identifications; ModuleId 5 formats as ", ModuleId=5", and
        /// other ids get an empty string.
        /// </summary>
        private static readonly string MODULE_ID_FORMAT = ", ModuleId={0}";

        protected ValidationHelper()
        {
        }

        /// <summary>
        /// True only when id is non-null and its repository property has category Controller; a
        /// failed lookup gives false.
        /// </summary>
        public static bool IsController(IDeviceIdentification id, IDiaDeviceManager deviceMgr)
        {
            if (id == null)
            {
                return false;
            }
            IDiaDeviceProperty property;
            if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(id, out property)
                && property.Id.DeviceCategory == DeviceCategory.Controller)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Whether the master fieldbus doesn't have its adapter.
        /// Such as simulation PLC.
        /// </summary>
        public static bool IsMasterWithoutAdapter(IDevice device, FBusType fieldbusType)
        {
            if (!Core.Utilities.Utility.IsController(device))
            {
                return false;
            }
            IDiaFieldbusAdapterProperty property;
            // The Slave lookup is made first, so a controller with a Slave-role property for
            // fieldbusType gives false even if a Master one also exists; true needs Master without
            // Slave.
            if (APEnvironment.DiaDeviceRepo.GetControllerAdapterProperty(device.Id, fieldbusType, FieldbusNodeRole.Slave, false, out property))
            {
                return false;
            }
            if (APEnvironment.DiaDeviceRepo.GetControllerAdapterProperty(device.Id, fieldbusType, FieldbusNodeRole.Master, false, out property))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether connection may be attached to the fieldbus named targetFieldbusName. The
        /// source fieldbus must let all its slaves reconnect, and a name that matches no fieldbus
        /// passes. Otherwise the target's slaves must be reconnectable too. On a type without
        /// multi-master support, a target that already has a master refuses a connection marked
        /// master, or one from a master-only controller.
        /// </summary>
        public static bool CanConnect(IDevice device, IConnection connection, string targetFieldbusName)
        {
            if (!ValidationHelper.SlavesCanReConnect(connection.FieldbusUniqueName))
            {
                return false;
            }

            IFieldbus targetFieldbus = APEnvironment.DeviceMgr.FindFieldbus(targetFieldbusName);
            if (targetFieldbus == null)
            {
                return true;
            }
            if (!ValidationHelper.SlavesCanReConnect(targetFieldbusName))
            {
                return false;
            }

            if (!APEnvironment.FieldbusHelper.SupportMultiMasters(connection.FieldbusType))
            {
                IList<IDevice> masters = APEnvironment.DeviceMgr.GetFieldbusMasterDevices(targetFieldbus.InstanceId);
                if (masters.Count > 0)
                {
                    if (connection.MarkAsMaster || IsMasterWithoutAdapter(device, connection.FieldbusType))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Passes for an unknown fieldbus or one with no slaves; otherwise a single slave that
        /// cannot reconnect blocks the whole fieldbus.
        /// </summary>
        public static bool SlavesCanReConnect(string fieldbusName)
        {
            IFieldbus fieldbus = APEnvironment.DeviceMgr.FindFieldbus(fieldbusName);
            if (fieldbus == null)
            {
                return true;
            }
            IList<IDevice> slaves = APEnvironment.DeviceMgr.GetFieldbusSlaveDevices(fieldbus.InstanceId);
            if (!slaves.Any())
            {
                return true;
            }
            return slaves.All(d => CanReConnect(d));
        }

        /// <summary>
        /// Devices with no repository property count as reconnectable; otherwise the
        /// NodeInfo.CanReConnect flag decides.
        /// </summary>
        public static bool CanReConnect(IDevice device)
        {
            IDiaDeviceProperty dp;
            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(device.Id, out dp))
            {
                return true;
            }
            return dp.NodeInfo.CanReConnect;
        }

        /// <summary>
        /// Resolves the node's device id and checks that its adapter property has NodeRole Adapter;
        /// no property gives false.
        /// </summary>
        public static bool IsAdapterNode(IPSNode node)
        {
            IDiaFieldbusAdapterProperty dp;
            if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(Core.Utilities.DeviceObjectHelper.Instance.GetDeviceId(node), false, out dp)
                && dp.NodeRole == FieldbusNodeRole.Adapter)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// A null device object, or a device with no adapter property, passes. The
        /// controller-specific lookup is made with its final flag true as the real test. When it
        /// fails, a second call with the flag false only picks the message. If that second call
        /// succeeds, the error is a version mismatch giving the device's type, id and version,
        /// ModuleId for modules, and the compatible version. Otherwise the controller does not
        /// support the device type at all.
        /// </summary>
        public static bool ValidateIsSupportedFieldbusType(IDevice controller, IPSNode currentNode, IDeviceObject5 deviceObject, IValidationResult result)
        {
            if (deviceObject == null)
            {
                return true;
            }

            IDeviceIdentification deviceId = deviceObject.DeviceIdentificationNoSimulation;
            IDiaFieldbusAdapterProperty fieldbusProperty;
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(deviceId, false, out fieldbusProperty))
            {
                return true;
            }

            // not supported fieldbus type
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(controller.Id, deviceId, false, true, out fieldbusProperty))
            {
                string name = deviceObject.DeviceInfo.Name;
                string msg = string.Empty;
                if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(controller.Id, deviceId, false, false, out fieldbusProperty))
                {
                    if (deviceId is IModuleIdentification)
                    {
                        msg = string.Format(Resource.INCOMPATIBLEMODULEVERSION, name, deviceId.Type.ToString(), deviceId.Id,
                                                  ((IModuleIdentification)deviceId).ModuleId, deviceId.Version, fieldbusProperty.CompatibleVersion);
                    }
                    else
                    {
                        msg = string.Format(Resource.INCOMPATIBLEDEVICEVERSION, name, deviceId.Type.ToString(), deviceId.Id,
                                                  deviceId.Version, fieldbusProperty.CompatibleVersion);
                    }
                }
                else
                {
                    string controllerName = Core.Utilities.Utility.GetDeviceName(controller);
                    msg = string.Format(Resource.UNSUPPORTEDDEVICETYPE, controllerName, name);
                }
                // A null currentNode attaches the error to Guid.Empty instead of a node.
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg, (currentNode != null) ? currentNode.ObjectGuid : Guid.Empty);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies two limits. Types ordered before LocalBus need an unused controller port. Then,
        /// if ports of this type are in use, the in-use count plus the new node must not exceed
        /// GetMaxNumFieldbus. A negative maximum turns the second limit off. With no ports in use,
        /// the maximum is not read. Example: 2 in use and maximum 2 gives 3 &gt; 2, an error;
        /// maximum 3 passes.
        /// </summary>
        public static bool ValidateMaxFieldbusNumber(IDeviceObject5 deviceObj, IDevice controller, IValidationResult result)
        {
            IDiaFieldbusAdapterProperty adapterProperty;
            APEnvironment.DiaDeviceRepo.GetAdapterProperty(deviceObj.DeviceIdentificationNoSimulation, false, out adapterProperty);

            if (adapterProperty.FieldbusType < FBusType.LocalBus)
            {
                if (controller.GetUnusedPort(adapterProperty.FieldbusType) == null)
                {
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, PelreLin.FenlaRex.Core.Resources.Resource.CANNOTADDSINCEREACHEDMAXNUMBER);
                    return false;
                }
            }

            List<IPort> inUsePorts = controller.GetInUsePorts(adapterProperty.FieldbusType);
            if (inUsePorts.Any())
            {
                // check max fieldbus pairs
                int maxNode = Core.Utilities.Utility.GetMaxNumFieldbus(APEnvironment.DeviceObjectHelper.GetDeviceObject(controller.InstanceId), adapterProperty.FieldbusType);
                if (maxNode >= 0)
                {
                    if (inUsePorts.Count + 1 > maxNode)
                    {
                        APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, PelreLin.FenlaRex.Core.Resources.Resource.CANNOTADDSINCEREACHEDMAXNUMBER);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fills UPDATEMESSAGE_INCOMPATIBLEDEVICETYPE with six arguments in this order, using the
        /// invariant culture: new type, new id, new module suffix, old type, old id, old module
        /// suffix.
        /// </summary>
        private static string BuildIncompatibleDeviceTypeMessage(IDeviceIdentification oldId, IDeviceIdentification newId)
        {
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            var message = Resource.UPDATEMESSAGE_INCOMPATIBLEDEVICETYPE;
            var paramStrs = new object[]
                {
                    newId.Type,
                    newId.Id,
                    newId is IModuleIdentification ? string.Format(culture, MODULE_ID_FORMAT,
                            ((IModuleIdentification)newId).ModuleId)
                            : string.Empty,
                    oldId.Type,
                    oldId.Id,
                    oldId is IModuleIdentification ? string.Format(culture,
                            MODULE_ID_FORMAT, ((IModuleIdentification)oldId).ModuleId)
                            : string.Empty
                };
            return String.Format(culture, message, paramStrs);
        }

        /// <summary>
        /// Any null argument passes. The replacement must be the same device as the id currently on
        /// the node, and the controller must then accept newId in the lookup with the final flag
        /// true. Both failures add an error with no node guid attached.
        /// </summary>
        public static bool ValidateIsCompatibleDevice(IDevice controller, IPSNode currentNode, IDeviceIdentification newId, IValidationResult result)
        {
            if (controller == null || currentNode == null || newId == null)
                return true;

            string msg = string.Empty;
            IDeviceIdentification oldId = Core.Utilities.DeviceObjectHelper.Instance.GetDeviceId(currentNode);

            // 先判斷是否為同一個Device
            if (!Core.Utilities.DeviceTypeHelper.Instance.IsSameDevice(oldId, newId))
            {
                msg = BuildIncompatibleDeviceTypeMessage(oldId, newId);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg);
                return false;
            }
            
            IDiaFieldbusAdapterProperty adapterProperty;
            // 再判斷是否支援此版號
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(controller.Id, newId, false, true, out adapterProperty))
            {
                // 不支援的話，原本的版號與要更新的版號是否還有相容性
                if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(controller.Id, newId, false, false, out adapterProperty))
                {
                    // The message gives newId's version next to the version the repository reports
                    // as compatible.
                    msg = string.Format(Resource.UPDATEMESSAGE_INCOMPATIBLEDEVICEVERSION, newId.Version,
                                                                                        adapterProperty.CompatibleVersion);
                }
                else
                {
                    // When even the second lookup fails, the type-mismatch text is reused, because
                    // the controller does not accept newId at all.
                    msg = BuildIncompatibleDeviceTypeMessage(oldId, newId);
                }
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg);
                return false;
            }
            return true;
        }

    }
}
