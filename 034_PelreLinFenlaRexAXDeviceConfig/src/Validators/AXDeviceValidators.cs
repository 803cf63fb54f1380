/*
 * Runs compile-time checks for AX controller families through a chain of subclasses. Each
 * ValidateAfterCompile override calls its base first and then adds its own checks, so a subclass
 * runs every check of its ancestors plus its own. Each constructor sets only controllerDeviceType.
 * The shared checks in AX3BaseValidator walk the project tree through PSHelper, resolve child
 * device objects, ask DiaDeviceRepo for each child's fieldbus adapter type, and report through the
 * validation helper into the given IValidationResult. AXWithDeviceEthernetLimitValidator reads
 * per-controller limits from the device's custom settings and counts devices under Ethernet
 * adapter nodes against them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Helper;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Interface.Model.Parameter;
using PelreLin.FenlaRex.Core.Models.Parameters;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using IDeviceObjectHelper = PelreLin.FenlaRex.Core.Utilities.IDeviceObjectHelper;
using IObjectHelper = PelreLin.FenlaRex.Core.Utilities.IObjectHelper;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    /// <summary>
    /// Runs the base checks, then checks for unsupported objects, checks IP settings, requires
    /// exactly one built-in IO node and checks subnets across several ports; it does not check
    /// local-bus nodes or duplicate task external events as Ax300Validator does.
    /// </summary>
    [TypeGuid("{DEFCA98D-F7DA-485F-B380-47E9A553B969}")]
    public class AxCxxValidator : AX3BaseValidator
    {
        public AxCxxValidator()
        {
            // Sets the AXC series as this validator's controller device type.
            controllerDeviceType = DeviceTypeConstants.AXC_DEVICE_SERIES;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // The non-short-circuit &= runs every check even after one fails, so all messages for
            // the device reach result, and the method returns true only if each check passed.
            var isValid = base.ValidateAfterCompile(deviceObj, result);
            isValid &= ValidateNotSupportObject(deviceObj, result);
            isValid &= ValidateIPSettings(deviceObj, result);
            isValid &= ValidateBuiltInNodes(deviceObj, result);
            isValid &= ValidateSameSubnet4MultiplePorts(deviceObj, result);
            return isValid;
        }
    }

    /// <summary>
    /// Heads the chain that Ax324, AX304, AX316, AX308, AX364EL and AX332 build on: after the base
    /// checks it adds the local-bus, duplicate task external event, unsupported object and IP
    /// checks.
    /// </summary>
    [TypeGuid("{A85F19F5-49CD-41BA-887C-B1834DB39D98}")]
    public class Ax300Validator : AX3BaseValidator
    {
        public Ax300Validator()
        {
            controllerDeviceType = DeviceTypeConstants.AX300_DEVICE_SERIES;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            var isValid = base.ValidateAfterCompile(deviceObj, result);
            isValid &= ValidateLocalNodes(deviceObj, result);
            isValid &= ValidateDuplicateTaskExternalEvent(deviceObj, result);
            isValid &= ValidateNotSupportObject(deviceObj, result);
            isValid &= ValidateIPSettings(deviceObj, result);
            return isValid;
        }
    }

    /// <summary>
    /// Changes only the device series, so it keeps Ax324Validator's full check list; AX316, AX308
    /// and AX364EL inherit that same list through it.
    /// </summary>
    [TypeGuid("{9A20CE7B-104F-4188-A63B-25AB9F20D7A9}")]
    public class AX304Validator : Ax324Validator
    {
        public AX304Validator()
        {
            controllerDeviceType = DeviceTypeConstants.AX304_DEVICE_SERIES;
        }
    }

    [TypeGuid("{9F909986-C5E7-40CD-95DE-9D24F326C6A5}")]
    class AX316Validator : AX304Validator
    {
        public AX316Validator()
        {
            controllerDeviceType = DeviceTypeConstants.AX316_DEVICE_SERIES;
        }
    }

    [TypeGuid("{F8CAB6F4-E72D-403C-A036-BC6944E2586D}")]
    public class Ax324Validator : Ax300Validator
    {
        public Ax324Validator()
        {
            controllerDeviceType = DeviceTypeConstants.AX324_DEVICE_SERIES;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            var isValid = base.ValidateAfterCompile(deviceObj, result);
            // Adds the built-in IO count to everything Ax300Validator checks, so every subclass
            // also needs exactly one built-in IO node.
            isValid &= ValidateBuiltInNodes(deviceObj, result);
            return isValid;
        }
    }

    /// <summary>
    /// Extends the Ax324 checks with a rule that SSI encoder and Modbus COM adapter nodes may not
    /// both be present, plus the multiple-port subnet check.
    /// </summary>
    [TypeGuid("{C4E394C1-9B38-4625-942C-230AD2B3FC0B}")]
    public class AX332Validator : Ax324Validator
    {
        public AX332Validator()
        {
            controllerDeviceType = DeviceTypeConstants.AX332_DEVICE_SERIES;
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // Base checks run first, so an AX332 device gets every Ax324 message before the
            // Modbus/SSI and subnet messages.
            var isValid = base.ValidateAfterCompile(deviceObj, result);
            isValid &= ValidateModbusCOMAndSSI(deviceObj, result);
            isValid &= ValidateSameSubnet4MultiplePorts(deviceObj, result);
            return isValid;
        }

        /// <summary>
        /// Records whether the controller's descendants include at least one SSI encoder and at
        /// least one Modbus COM adapter, skipping nodes that don't resolve to IDeviceObject5 or are
        /// excluded from build. Having both adds one error and returns false. Any other mix returns
        /// true: for example, two SSI encoders and no Modbus COM adapter pass.
        /// </summary>
        protected bool ValidateModbusCOMAndSSI(IDeviceObject devObject, IValidationResult result)
        {
            if (devObject == null) return true;
            var projHandle = devObject.MetaObject.ProjectHandle;
            var devObject5 = devObject as IDeviceObject5;
            // The controller is looked up as a project-tree node so that all descendants, not only
            // direct children, are visited.
            var controllerNode = PSHelper.FindNode(devObject.MetaObject.ObjectGuid, projHandle);
            var children = PSHelper.GetAllChildren<IDeviceObject>(controllerNode);
            var hasModbusCOM = false;
            var hasSSI = false;
            foreach (var child in children)
            {
                if (!(DeviceObjectHelper.GetDeviceObject(child.ObjectGuid, projHandle) is
                    IDeviceObject5 deviceObject5) 
                    || ObjectHelper.IsExcludedFromBuild(deviceObject5.MetaObject))
                {
                    continue;
                }

                //check if SSI Encoder
                if (IsSSIEncoderNode(deviceObject5))
                {
                    hasSSI = true;
                    // A node already counted as an SSI encoder is not also tested as a Modbus COM
                    // adapter.
                    continue;
                }
                //check if Modbus
                if (IsModbusCOMAdapterNode(deviceObject5))
                {
                    hasModbusCOM = true;
                }
            }

            // Both flags are plain bools, so & gives the same result as && here.
            if (hasSSI & hasModbusCOM)
            {
                // The message is filled with the controller's name, type and id, not those of the
                // offending child.
                string msg = string.Format(Resource.VALIDATOR_ERROR_MSG_AX332_MODBUS_SSI, devObject5.MetaObject.Name,
                    devObject5.DeviceIdentificationNoSimulation.Type, devObject5.DeviceIdentificationNoSimulation.Id);
                ValidationHelper.AddMessage(result, Severity.Error, msg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the device matches the built-in IO type together with the built-in SSI encoder
        /// id.
        /// </summary>
        protected bool IsSSIEncoderNode(IDeviceObject devObject)
        {
            return DeviceTypeHelpter.IsSameDevice(devObject, AXDeviceConstants.BUILT_IN_IO_TYPE,
                AXDeviceConstants.BUILT_IN_SSI_ENCODER);
        }

        /// <summary>
        /// These accessors read from APEnvironment on each access and are virtual, so a subclass
        /// can supply other helpers.
        /// </summary>
        protected virtual IValidationHelper ValidationHelper => APEnvironment.ValidationHelper;
        protected virtual IObjectHelper ObjectHelper => APEnvironment.ObjectHelper;
        protected virtual IDeviceTypeHelper DeviceTypeHelpter => APEnvironment.DeviceTypeHelper;
    }

    [TypeGuid("{B5409D26-9C0A-40C6-AEFF-FBCCBB74CC25}")]
    class AX364ELValdiator : AX304Validator
    {
        public AX364ELValdiator()
        {
            controllerDeviceType = DeviceTypeConstants.AX364_DEVICE_SERIES;
        }
    }

    [TypeGuid("{4E253C40-CEAF-474F-B3A7-AC6F9A4C1046}")]
    class AX308Validator : AX304Validator
    {
        public AX308Validator()
        {
            controllerDeviceType = DeviceTypeConstants.AX308_DEVICE_SERIES;
        }
    }

    /// <summary>
    /// Holds the child-node checks shared by the AX3 validators; the constructor is protected, so
    /// it is only created through a subclass.
    /// </summary>
    public class AX3BaseValidator : AXBaseValidator
    {
        /// <summary>
        /// BUILTIN_IO and LOCAL_BUS are passed only as text into the exceed-maximum message; nodes
        /// themselves are matched by fieldbus type.
        /// </summary>
        const string BUILTIN_IO = "BuiltIn_IO";
        const string LOCAL_BUS = "Delta_LocalBus_Master";
        const string FENLARIA = "AS00FENLARIA_A";

        protected AX3BaseValidator()
        { 
        }

        /// <summary>
        /// Requires exactly one direct child that is built, has a device identification and reports
        /// a LocalBus fieldbus adapter. Zero adds a warning and returns false; more than one adds
        /// an error and returns false. For example, two local-bus children give a count of 2, and
        /// the message states a maximum of 1.
        /// </summary>
        protected virtual bool ValidateLocalNodes(IDeviceObject deviceObj, IValidationResult result)
        {
            var isValid = true;
            if (deviceObj == null)
            {
                return isValid;
            }
            var deviceObj5 = deviceObj as IDeviceObject5;
            var count = 0;
            // Only direct children are counted, so a local-bus adapter nested deeper is not seen.
            foreach (var node in PSHelper.GetChildren(deviceObj.MetaObject.ProjectHandle, deviceObj.MetaObject.ObjectGuid))
            {
                var childDevice = DeviceObjectHelper.GetDeviceObject(node) as IDeviceObject5;
                if (childDevice == null 
                    || APEnvironment.ObjectHelper.IsExcludedFromBuild(childDevice.MetaObject) 
                    || childDevice.DeviceIdentificationNoSimulation == null)
                {
                    continue;
                }
                // The fieldbus types are compared through int casts, so only the numeric value
                // matters; a child with no adapter property is not counted.
                if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(childDevice.DeviceIdentificationNoSimulation, false, 
                    out var fieldbusAdapter) && (int)fieldbusAdapter.FieldbusType == (int)FBusType.LocalBus)
                {
                    count++;
                }
            }

            // A missing local bus is reported only at Warning severity, but the method still
            // returns false, which makes the caller's overall result false.
            if (count.Equals(0))
            {
                isValid = false;
                var msg = string.Format(Resource.VALIDATOR_WARNING_MSG_LOCAL_BUS_MISSING,
                    deviceObj5.MetaObject.Name,
                    deviceObj5.DeviceIdentificationNoSimulation.Type,
                    deviceObj5.DeviceIdentificationNoSimulation.Id
                );
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, msg, deviceObj5.MetaObject.ObjectGuid);
                return isValid;
            }

            if (count > 1)
            {
                isValid = false;
                var msg = string.Format(Resource.VALIDATOR_ERROR_MSG_EXCEED_MAXIMUM,
                    deviceObj5.MetaObject.Name,
                    deviceObj5.DeviceIdentificationNoSimulation.Type,
                    deviceObj5.DeviceIdentificationNoSimulation.Id,
                    1,
                    LOCAL_BUS,
                    LOCAL_BUS);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg, deviceObj5.MetaObject.ObjectGuid);
            }

            return isValid;
        }

        /// <summary>
        /// Uses the same count-and-report logic as ValidateLocalNodes, but for children whose
        /// adapter is BuiltInIO: zero gives a warning, two or more give an error, and either case
        /// returns false.
        /// </summary>
        protected virtual bool ValidateBuiltInNodes(IDeviceObject deviceObj, IValidationResult result)
        {
            var isValid = true;
            if (deviceObj == null)
            {
                return isValid;
            }
            var deviceObj5 = deviceObj as IDeviceObject5;
            var count = 0;
            foreach (var node in PSHelper.GetChildren(deviceObj.MetaObject.ProjectHandle, deviceObj.MetaObject.ObjectGuid))
            {
                var childDevice = DeviceObjectHelper.GetDeviceObject(node) as IDeviceObject5;
                if (childDevice == null
                    || APEnvironment.ObjectHelper.IsExcludedFromBuild(childDevice.MetaObject)
                    || childDevice.DeviceIdentificationNoSimulation == null)
                {
                    continue;
                }
                if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(childDevice.DeviceIdentificationNoSimulation, false,
                    out var fieldbusAdapter) && (int)fieldbusAdapter.FieldbusType == (int)FBusType.BuiltInIO)
                {
                    count++;
                }
            }

            if (count.Equals(0))
            {
                isValid = false;
                var msg = string.Format(Resource.VALIDATOR_WARNING_MSG_BUILT_IN_IO_MISSING,
                    deviceObj5.MetaObject.Name,
                    deviceObj5.DeviceIdentificationNoSimulation.Type,
                    deviceObj5.DeviceIdentificationNoSimulation.Id
                );
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, msg, deviceObj5.MetaObject.ObjectGuid);
                return isValid;
            }

            if (count > 1)
            {
                isValid = false;
                var msg = string.Format(Resource.VALIDATOR_ERROR_MSG_EXCEED_MAXIMUM,
                    deviceObj5.MetaObject.Name,
                    deviceObj5.DeviceIdentificationNoSimulation.Type,
                    deviceObj5.DeviceIdentificationNoSimulation.Id,
                    1,
                    BUILTIN_IO,
                    BUILTIN_IO);
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg, deviceObj5.MetaObject.ObjectGuid);
            }

            return isValid;
        }

        /// <summary>
        /// Looks up a set of dictionaries for the controller's type and id, each mapping an object
        /// type's full name to a message format, and tests each descendant's type against every
        /// dictionary. Each hit adds an error on that descendant and makes the result false, so a
        /// type listed in two dictionaries yields two errors. An empty set returns true without
        /// walking the tree.
        /// </summary>
        protected virtual bool ValidateNotSupportObject(IDeviceObject deviceObj, IValidationResult result)
        {
            var isValid = true;
            if (deviceObj == null)
            {
                return isValid;
            }
            IDeviceObject5 deviceObj5 = deviceObj as IDeviceObject5;
            var notSupportObjects = HideSubCommandHandler.GetNotSupportObjects(deviceObj5.DeviceIdentificationNoSimulation.Type, deviceObj5.DeviceIdentificationNoSimulation.Id);
            if (!notSupportObjects.Any())
            {
                return isValid;
            }

            var childNodes = PSHelper.GetAllChildren<IObject>(deviceObj.MetaObject.ProjectHandle, deviceObj.MetaObject.ObjectGuid);
            foreach (var childNode in childNodes)
            {
                foreach (var objectGuid in notSupportObjects)
                {
                    if (objectGuid.TryGetValue(childNode.ObjectType.FullName, out var message))
                    {
                        isValid = false;
                        // The message format receives the controller name, type, id and the
                        // child's name as arguments 0 to 3.
                        var msg = string.Format(message, deviceObj.MetaObject.Name, deviceObj5.DeviceIdentificationNoSimulation.Type, deviceObj5.DeviceIdentificationNoSimulation.Id, childNode.GetName(false));
                        APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, msg, childNode.ObjectGuid);
                    }
                }
            }
            
            return isValid;
        }

        /// <summary>
        /// Both helpers are resolved from APEnvironment on each access; DeviceObjectHelper is also
        /// used by AX332Validator.
        /// </summary>
        private IHideSubCommandHandler HideSubCommandHandler => APEnvironment.HideSubCommandHandler;
        protected IDeviceObjectHelper DeviceObjectHelper => APEnvironment.DeviceObjectHelper;
    }

    /// <summary>
    /// Checks that each Ethernet adapter node under the root controller holds no more devices
    /// matching the ProfiNet or Modbus TCP master adapter than the controller's custom settings
    /// allow.
    /// </summary>
    public class AXWithDeviceEthernetLimitValidator : AXBaseValidator
    {
        protected virtual bool ValidateDeviceInEthernetNum(IDeviceObject deviceObj, IValidationResult result)
        {
            var isValid = true;
            if (deviceObj is null)
            {
                return isValid;
            }

            // The limits come from the root controller above this node, so a call for any device
            // in the tree uses its controller's settings.
            var node = PSHelper.FindNode(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            var controllerGuid = PSHelper.GetRootControllerGuid(node.ObjectGuid, node.ProjectHandle);
            var controller = APEnvironment.DeviceObjectHelper.GetDeviceObject(controllerGuid, node.ProjectHandle);
            var customs = new CustomSettings(controller.DeviceInfo.Custom);
            // Only the first value of each setting is used; if there is none, FirstOrDefault gives
            // null.
            var profinetMasterLimit = customs.GetSettingValue(AXDeviceConstants.PROFINET_MASTER_LIMIT).FirstOrDefault();
            var modbusTCPMasterLimit = customs.GetSettingValue(AXDeviceConstants.MODBUSTCP_MASTER_LIMIT).FirstOrDefault();

            // If neither limit is set there is nothing to check. If only one is set, the other
            // check is skipped later because its TryParse fails.
            if (string.IsNullOrEmpty(profinetMasterLimit) && string.IsNullOrEmpty(modbusTCPMasterLimit))
            {
                return isValid;
            }

            var children = PSHelper.GetChildren(node.ProjectHandle, controllerGuid);
            if (children is null)
            {
                return isValid;
            }

            foreach (var childNode in children)
            {
                var obj = APEnvironment.DeviceObjectHelper.GetDeviceObject(childNode);
                // Only direct children of the controller that match this type and the EIP adapter
                // id are checked; other children are ignored.
                if (APEnvironment.DeviceTypeHelper.IsSameDevice(obj, 110, AXDeviceConstants.EIP_ADAPTER_ID))
                {
                    CheckDeviceInEthernetNum(childNode, controller.DeviceIdentification, profinetMasterLimit, modbusTCPMasterLimit, result, ref isValid);
                }
            }
            return isValid;
        }

        /// <summary>
        /// Runs the ProfiNet check and then the Modbus TCP check on one Ethernet node. Each check
        /// needs a numeric limit, a controller master adapter property with the matching fieldbus
        /// type and Master role, and a device count above the limit; only then does it add an error
        /// on the node and clear ret. ret is never set back to true, so one failure on any node
        /// keeps the caller's result false. An empty or non-numeric limit skips that check.
        /// </summary>
        private void CheckDeviceInEthernetNum(IPSNode etherNetNode, IDeviceIdentification controllerId, string profinetMasterLimit, string modbusTCPMasterLimit, IValidationResult result, ref bool ret)
        {
            //check limit of profinet master
            if (Int32.TryParse(profinetMasterLimit, out var profinetMasterLimitInt) &&
                       APEnvironment.DiaDeviceRepo.GetControllerAdapterProperty(controllerId, FBusType.Profinet, FieldbusNodeRole.Master, true, out var profinetMaster) &&
                       (int)profinetMaster.FieldbusType == (int)FBusType.Profinet &&
                       profinetMaster.NodeRole == FieldbusNodeRole.Master &&
                       CheckNum(controllerId, etherNetNode, profinetMaster.Id, profinetMasterLimitInt) == false)
            {
                result.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error,
                    string.Format(CultureInfo.CurrentCulture, Resource.VALIDATOR_ERROR_PROFINET_MASTER_EXCEED, profinetMasterLimitInt), etherNetNode.ObjectGuid));
                ret = false;
            }

            //check limit of modbus tcp master
            if (Int32.TryParse(modbusTCPMasterLimit, out var modbusTCPMasterLimitInt) &&
                        APEnvironment.DiaDeviceRepo.GetControllerAdapterProperty(controllerId, FBusType.ModbusTcp, FieldbusNodeRole.Master, true, out var modbusTCPMaster) &&
                        modbusTCPMaster.FieldbusType == FBusType.ModbusTcp &&
                        modbusTCPMaster.NodeRole == FieldbusNodeRole.Master &&
                        CheckNum(controllerId, etherNetNode, modbusTCPMaster.Id, modbusTCPMasterLimitInt) == false)
            {
                result.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error,
                    string.Format(CultureInfo.CurrentCulture, Resource.VALIDATOR_ERROR_DELTA_MODBUSTCP_MASTER_EXCEED, modbusTCPMasterLimitInt), etherNetNode.ObjectGuid));
                ret = false;
            }
        }

        /// <summary>
        /// check the number of devices in the {deviceID} protocol
        /// </summary>
        public static bool CheckNum(IDeviceIdentification controllerID, IPSNode etherNetNode, IDeviceIdentification deviceID, Int32 limit)
        {
            // A missing node or adapter identification counts as within the limit.
            if (etherNetNode == null || deviceID == null)
            {
                return true;
            }

            // Counts every descendant of the Ethernet node whose device matches the master
            // adapter's type and id.
            UInt32 busNum = 0;

            foreach (var childNode in APEnvironment.PSHelper.GetAllChildren<IDeviceObject>(etherNetNode.ProjectHandle, etherNetNode.ObjectGuid))
            {
                var obj = APEnvironment.DeviceObjectHelper.GetDeviceObject(childNode);
                if (APEnvironment.DeviceTypeHelper.IsSameDevice(obj, deviceID.Type, deviceID.Id))
                {
                    busNum++;
                }
            }

            // busNum is uint and limit is int, so both are compared as long. With a limit of 2,
            // three matches give 3 > 2 and return false; a negative limit fails even with zero
            // matches.
            if (busNum > limit)
            {
                return false;
            }
            return true;
        }
    }
}
