/*
 * Checks fieldbus device nodes against the controller they belong to at three points: before a
 * node is added, after compile, and when a device is replaced by a new identification. Each entry
 * point finds the controller with ProjectStructureHelper.GetControllerGuid and
 * DeviceMgr.FindDevice. It passes when no controller, or no repository property for it, is found,
 * so these rules apply only to controllers the repository knows. The rules themselves are static
 * ValidationHelper methods that write errors into the shared IValidationResult; the compile path
 * adds its own port-association check. In this base class removal is not blocked and GetMatch
 * returns Unknown, so LocalBusValidator and MasterValidator decide which devices they claim.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal class FieldbusValidator : IBeforeAddValidator, IValidator, IBeforeRemoveValidator, ICompatibleDeviceValidator, ICompileValidator
    {
        /// <summary>
        /// Reads the manager from APEnvironment on every access instead of keeping a copy in the
        /// instance.
        /// </summary>
        protected IDiaDeviceManager DeviceMgr
        {
            get { return APEnvironment.DeviceMgr; }
        }

        public virtual MatchCode GetMatch(IDeviceIdentification id)
        {
            return MatchCode.Unknown;
        }

        /// <summary>
        /// Runs before deviceObj is placed under parentNode. The supported-type check applies
        /// wherever the node goes under the controller. The port-count check in
        /// ValidateMaxFieldbusNumber runs only when parentNode is the controller itself.
        /// </summary>
        public virtual bool ValidateBeforeAdd(IDeviceObject5 deviceObj, IPSNode parentNode, IValidationResult result)
        {
            Guid controllerNode = ProjectStructureHelper.Instance.GetControllerGuid(parentNode);
            IDevice controller = DeviceMgr.FindDevice(controllerNode);

            IDiaDeviceProperty p;
            if (controller == null || !APEnvironment.DiaDeviceRepo.GetDeviceProperty(controller.Id, out p))
            {
                return true;
            }

            // Passing null for the node makes any error attach to Guid.Empty instead of a tree
            // node.
            if (!ValidationHelper.ValidateIsSupportedFieldbusType(controller, null, deviceObj, result))
            {
                return false;
            }

            if (parentNode.ObjectGuid == controllerNode)
            {
                if (!ValidationHelper.ValidateMaxFieldbusNumber(deviceObj, controller, result))
                {
                    return false;
                }
            }
            return true;
        }

        public virtual bool ValidateBeforeRemove(IPSNode node, IValidationResult result)
        {
            return true;
        }

        /// <summary>
        /// Registered under FIELDBUS_NODE_COMPILE. Finds deviceObj's own tree node by object guid
        /// and project handle, and passes when that node is missing or has no parent. After that,
        /// the first of the two checks that fails stops the rest.
        /// </summary>
        [ValidatorMethod(ValidatorMethodIdentifier.FIELDBUS_NODE_COMPILE)]
        public virtual bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            IPSNode deviceNode = ProjectStructureHelper.Instance.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            if (deviceNode == null || deviceNode.ParentNode == null)
            {
                return true;
            }
            Guid controllerNode = ProjectStructureHelper.Instance.GetControllerGuid(deviceNode);
            IDevice controller = DeviceMgr.FindDevice(controllerNode);

            IDiaDeviceProperty p;
            if (controller == null || !APEnvironment.DiaDeviceRepo.GetDeviceProperty(controller.Id, out p))
            {
                return true;
            }

            // The cast can yield null; ValidateIsSupportedFieldbusType and ValidateFieldbusPorts
            // both return true for a null device object.
            if (!ValidationHelper.ValidateIsSupportedFieldbusType(controller, deviceNode, deviceObj as IDeviceObject5, result))
            {
                return false;
            }

            if (!ValidateFieldbusPorts(controller, deviceNode, deviceObj as IDeviceObject5, result))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires a port-bearing fieldbus node that sits directly under the controller to be
        /// matched by one of the controller's connections. A Master-role node matches when any
        /// MasterAdapter of a connection has the node's guid; any other role matches on the
        /// connection's own AdapterGuid. Nodes with no adapter property, port-less types, or a
        /// parent other than the controller pass.
        /// </summary>
        private bool ValidateFieldbusPorts(IDevice controller, IPSNode currentNode, IDeviceObject5 deviceObj, IValidationResult result)
        {
            if (deviceObj == null)
            {
                return true;
            }

            IDiaFieldbusAdapterProperty fieldbusProperty;
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(deviceObj.DeviceIdentificationNoSimulation, false, out fieldbusProperty))
            {
                return true;
            }
            if (fieldbusProperty.FieldbusType >= FBusType.LocalBus)
            {
                return true; // No port
            }

            // Only direct children of the controller are checked; nodes nested deeper pass here.
            if (currentNode.ParentNode.ObjectGuid != controller.InstanceId)
            {
                return true;
            }

            bool isAssociated = false;
            foreach (IConnection connection in controller.Connections)
            {
                if (fieldbusProperty.NodeRole == FieldbusNodeRole.Master)
                {
                    foreach (IMasterAdapter master in connection.Adapter.MasterAdapters)
                    {
                        if (master.MasterAdapterGuid == currentNode.ObjectGuid)
                        {
                            isAssociated = true;
                            // This break leaves only the inner MasterAdapters loop, so the scan
                            // over the remaining connections goes on; isAssociated never resets
                            // once true.
                            break;
                        }
                    }
                }
                else
                {
                    if (connection.Adapter.AdapterGuid == currentNode.ObjectGuid)
                    {
                        isAssociated = true;
                        break;
                    }
                }
            }

            // The severity depends on whether a free port of this type exists. With none free, an
            // Error NOVALIDPORT names the controller and the device. With one free, a Warning
            // NOTASSOCIATEPORT uses errText, e.g. node "Bus1" with device "X" gives "Bus1 (X)".
            // Both cases return false.
            if (!isAssociated)
            {
                string errText = currentNode.GetName(true) + " (" + ((IDeviceObject)deviceObj).DeviceInfo.Name + ")";
                IPort unusedPort = controller.GetUnusedPort(fieldbusProperty.FieldbusType);
                if (unusedPort == null)
                {
                    string controllerName = Core.Utilities.Utility.GetDeviceName(controller);
                    string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, PelreLin.FenlaRex.Core.Resources.Resource.NOVALIDPORT, controllerName, ((IDeviceObject)deviceObj).DeviceInfo.Name);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg, currentNode.ObjectGuid);
                }
                else
                {
                    string msg = string.Format(System.Globalization.CultureInfo.InvariantCulture, PelreLin.FenlaRex.Core.Resources.Resource.NOTASSOCIATEPORT, errText);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, msg, currentNode.ObjectGuid);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks replacement identification newId for currentNode. It passes when no controller or
        /// controller property is found; otherwise ValidationHelper.ValidateIsCompatibleDevice
        /// reports type or version mismatches.
        /// </summary>
        public virtual bool IsCompatibleDevice(IPSNode currentNode, IDeviceIdentification newId, IValidationResult result)
        {
            Guid controllerNode = ProjectStructureHelper.Instance.GetControllerGuid(currentNode);
            IDevice controller = DeviceMgr.FindDevice(controllerNode);

            IDiaDeviceProperty p;
            if (controller == null || !APEnvironment.DiaDeviceRepo.GetDeviceProperty(controller.Id, out p))
            {
                return true;
            }

            if (!ValidationHelper.ValidateIsCompatibleDevice(controller, currentNode, newId, result))
            {
                return false;
            }

            return true;
        }
    }
}
