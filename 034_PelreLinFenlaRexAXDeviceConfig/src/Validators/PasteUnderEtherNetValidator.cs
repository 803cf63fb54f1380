/*
 * Decides whether an add or paste under an EtherNet/IP adapter node is allowed, based on how many
 * fieldbus masters the controller permits. GetMatch engages the rule only when the selected
 * project-tree node, or its parent, is the adapter and the controller's custom settings declare a
 * PROFINET or ModbusTCP master limit. ValidateBeforeAdd then checks each bus separately. For each
 * bus it confirms that the incoming device is a master of that bus on this controller. CheckNum
 * counts matching children already under the adapter and rejects the add once the limit is
 * reached. Both GetMatch and CheckNum read the current tree selection, so they assume the adapter
 * or one of its children is selected.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Devices.Interface;
using System.Globalization;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    /// <summary>
    /// rule - remove PASTE action when the "EtherNet/ip Adapter" node is selected
    /// </summary>
    [TypeGuid("{BBA8749B-1D1E-4663-8AD1-AB39683A2BEA}")]
    internal class PasteUnderEtherNetValidator : IBeforeAddValidator, IValidator
    {
        /// <summary>
        /// Identity compared in IsModbusTCPMasterUnderAX8Basic to exempt one ModbusTCP master
        /// device from the ModbusTCP limit.
        /// </summary>
        private const string MDBUSTCP_MASTER_ID = "0000 0003";
        private const int DMDBUSTCP_MASTER_TYPE = 0x58;

        public MatchCode GetMatch(IDeviceIdentification id)
        {
            var selectedNode = APEnvironment.PSHelper.GetSelectedNode();
            // With nothing selected there is no adapter context, so the rule does not apply.
            if (selectedNode == null)
            {
                return MatchCode.Unknown;
            }
            var handle = selectedNode.ProjectHandle;
            var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(selectedNode.ObjectGuid, handle);
            // A root node has no parent to inspect, so the rule is skipped before the parent
            // lookup.
            if (selectedNode.Parent == null)
            {
                return MatchCode.Unknown;
            }
            var parentDeviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(selectedNode.Parent.ObjectGuid, handle);

            // Check the selected node or the parent node is whether the EtherNetIp/ Adapter;

            var isDeviceMatch = APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObject, 110,
                                                                            AXDeviceConstants.EIP_ADAPTER_ID);
            var isParentDeviceMatch = APEnvironment.DeviceTypeHelper.IsSameDevice(parentDeviceObject, 110,
                                                                                                    AXDeviceConstants.EIP_ADAPTER_ID);
            // Requiring either node to be the adapter lets the rule engage whether the adapter
            // itself or one of its children is selected.
            if (!isDeviceMatch && !isParentDeviceMatch)
                return MatchCode.Unknown;

            var controllerguid = APEnvironment.PSHelper.GetControllerGuid(APEnvironment.PSHelper.FindNode(selectedNode.ObjectGuid, handle));

            var controllerObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(controllerguid, handle) as IDeviceObject5;

            // The master limits come from the controller's device custom settings, not from the
            // adapter's settings.
            var adapterCustom = new CustomSettings((controllerObj as IDeviceObject).DeviceInfo.Custom);

            string profinetLimitNumberMaster = adapterCustom.GetSettingValue(AXDeviceConstants.PROFINET_MASTER_LIMIT).FirstOrDefault();

            string modbusTCPLimitNumberMaster = adapterCustom.GetSettingValue(AXDeviceConstants.MODBUSTCP_MASTER_LIMIT).FirstOrDefault();

            // Values are not parsed here, so a non-numeric limit still matches. ValidateBeforeAdd
            // then skips that bus because int.TryParse fails.
            if (!string.IsNullOrEmpty(profinetLimitNumberMaster) || !string.IsNullOrEmpty(modbusTCPLimitNumberMaster))
                return MatchCode.Common;
            else
                return MatchCode.Unknown;
        }

        /// <summary>
        /// The PROFINET and ModbusTCP checks run independently, so one call can add both errors. It
        /// returns false if either check fails.
        /// </summary>
        public bool ValidateBeforeAdd(IDeviceObject5 deviceObj, IPSNode parentNode, IValidationResult result)
        {
            bool validatePass = true;
            // The handle comes from the primary project, while CheckNum uses the selected node's
            // handle.
            var handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var controllerguid = APEnvironment.PSHelper.GetControllerGuid(APEnvironment.PSHelper.FindNode(parentNode.ObjectGuid, handle));
            
            var controllerObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(controllerguid, handle) as IDeviceObject5;
            
            var adapterCustom = new CustomSettings((controllerObj as IDeviceObject).DeviceInfo.Custom);

            string profinetLimitNumberMaster = adapterCustom.GetSettingValue(AXDeviceConstants.PROFINET_MASTER_LIMIT).FirstOrDefault();

            string modbusTCPLimitNumberMaster = adapterCustom.GetSettingValue(AXDeviceConstants.MODBUSTCP_MASTER_LIMIT).FirstOrDefault();

            int limit;
            // The count is enforced only when the limit parses and the device being added is a
            // PROFINET master on this controller.
            if (CheckMasterBeforeAdd(profinetLimitNumberMaster, out limit, controllerObj, deviceObj, FBusType.Profinet))
            {
                if (!CheckNum((controllerObj as IDeviceObject).DeviceIdentification, deviceObj.DeviceIdentification, limit))
                {
                    result.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error,
                                                                      string.Format(CultureInfo.CurrentCulture,
                                                                                Resource.VALIDATOR_ERROR_PROFINET_MASTER_EXCEED,
                                                                                limit), parentNode.ObjectGuid));
                    validatePass = false;
                }
            }

            int modbustcplimit;

            if (CheckMasterBeforeAdd(modbusTCPLimitNumberMaster, out modbustcplimit, controllerObj, deviceObj, FBusType.ModbusTcp))
            {
                // An AX8Basic controller paired with the exempted ModbusTCP master identity is not
                // reported even when the count exceeds the limit.
                if (!CheckNum((controllerObj as IDeviceObject).DeviceIdentification, deviceObj.DeviceIdentification, modbustcplimit) && !IsModbusTCPMasterUnderAX8Basic(controllerObj, deviceObj))
                {
                    result.AddMessage(APEnvironment.MessageFactory.Create(Severity.Error,
                                                                      string.Format(CultureInfo.CurrentCulture,
                                                                                 Resource.VALIDATOR_ERROR_DELTA_MODBUSTCP_MASTER_EXCEED,
                                                                                 modbustcplimit), parentNode.ObjectGuid));
                    validatePass = false;
                }
            }

            return validatePass;
        }

        /// <summary>
        /// Short-circuit order matters. The adapter property is looked up only after the limit
        /// parses, and FieldbusType is read only when GetAdapterProperty returned true. max holds
        /// the parsed value, or 0 on a parse failure.
        /// </summary>
        private bool CheckMasterBeforeAdd(string masterLimit, out int max, IDeviceObject controllerdDevObject, IDeviceObject5 deviceObj, FBusType busType)
        {
            IDiaFieldbusAdapterProperty diaFieldbusAdapterProperty = null;
            return int.TryParse(masterLimit, out max) && APEnvironment.DiaDeviceRepo.GetAdapterProperty(controllerdDevObject.DeviceIdentification, deviceObj.DeviceIdentification, true, true, out diaFieldbusAdapterProperty) && diaFieldbusAdapterProperty.FieldbusType == busType && diaFieldbusAdapterProperty.NodeRole == FieldbusNodeRole.Master;
        }

        /// <summary>
        /// The count covers only children with the same type and id as the incoming device. With a
        /// limit of 2 and two matching children, iCount is 2, 2 &gt;= 2 gives false, and the add is
        /// rejected. With one matching child it returns true.
        /// </summary>
        public bool CheckNum(IDeviceIdentification controllerID, IDeviceIdentification deviceID, int limit)
        {
            var parentNode = APEnvironment.PSHelper.GetSelectedNode();
            var handle = parentNode.ProjectHandle;
            var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(parentNode.ObjectGuid, parentNode.ProjectHandle);
            // If the selected node is the adapter, its children are counted. Otherwise the
            // selection is taken to be a child and its parent is used, which mirrors the check in
            // GetMatch.
            var node = APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObject, 110,
                                                                    AXDeviceConstants.EIP_ADAPTER_ID) ?
                                                                    APEnvironment.PSHelper.GetSelectedNode() :
                                                                    APEnvironment.PSHelper.GetSelectedNode().Parent;

            IDiaDeviceProperty controllerDeviceProperty;
            APEnvironment.DiaDeviceRepo.GetDeviceProperty(controllerID, out controllerDeviceProperty);
            uint iCount = 0;
            // Existing child devices under the adapter node
            foreach (var child in APEnvironment.PSHelper.GetChildren(handle, node.ObjectGuid))
            {
                var childDeviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(child);
                if (APEnvironment.DeviceTypeHelper.IsSameDevice(childDeviceObj, deviceID.Type, deviceID.Id))
                    iCount++;
            }
            
            if (iCount >= limit)
                return false;
            else
                return true;
        }

        private bool IsModbusTCPMasterUnderAX8Basic(IDeviceObject controllerdDevObject, IDeviceObject deviceObj)
        {
            // Both the controller series and the exact device id and type must match for the
            // exemption.
            return (APEnvironment.DeviceTypeHelper.IsSameDevice(controllerdDevObject, DeviceTypeConstants.AX8Basic_DEVICE_SERIES) &&
                deviceObj.DeviceIdentification.Id == MDBUSTCP_MASTER_ID && deviceObj.DeviceIdentification.Type == DMDBUSTCP_MASTER_TYPE);
        }
    }
}
