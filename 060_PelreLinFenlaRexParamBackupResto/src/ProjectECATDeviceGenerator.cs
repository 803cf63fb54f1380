/*
 * Builds target devices from the EtherCAT slaves configured under a master node in the project.
 * Generation proceeds only when the master uses automatic EtherCAT address configuration. Each
 * child that is an EtherCAT slave device has its vendor id and product code read from its device
 * description XML, is filtered by the caller's callback, and is added with its configured slave
 * address. Slaves rejected by the filter raise an informational message only when they have a
 * nonzero EtherCAT slave address.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    [TypeGuid("{7FAF22B5-B080-4755-8747-B27F5A5BF6DF}")]
    class ProjectECATDeviceGenerator : ITargetDeviceGenerator
    {
        /// <summary>
        /// These XPaths are relative to the document node, so they match only description files
        /// whose root element is EtherCATInfo.
        /// </summary>
        public const string VENDOR_ID_XPATH = "EtherCATInfo/Vendor/Id";
        public const string TYPE_XPATH = "EtherCATInfo/Descriptions/Devices/Device/Type";
        public const string PRODUCT_CODE_ATTRIBUTE = "ProductCode";

        public IEnumerable<ITargetDevice> Generate(ISVNode masterNode, Func<String, String, Boolean> IsValidSlaveDevice, IParamMessageService messageService)
        {
            var targetDevices = new List<ITargetDevice>();
            if (masterNode == null)
            {
                return targetDevices;
            }
            PELTELOR.ElreVia.DeviceObject.IConnector connector;
            var enableMasterForcing = false;
            // Besides gating generation, this call supplies the connector and the master-forcing
            // flag that both address lookups below depend on.
            if (!APEnvironment.DeviceObjectHelper.IsEtherCATAddressAutoConfig(APEnvironment.DeviceObjectHelper.GetDeviceObject(masterNode.ObjectGuid),
                out connector, out enableMasterForcing))
            {
                return targetDevices;
            }

            foreach (var childNode in APEnvironment.PSHelper.GetChildren(masterNode.ProjectHandle, masterNode.ObjectGuid))
            {
                var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(childNode.ObjectGuid) as PELTELOR.ElreVia.DeviceObject.IDeviceObject5;
                if (deviceObject == null)
                {
                    continue;
                }
                // DeviceIdentificationNoSimulation supplies both this type check and the device id
                // used for the multi-device product code match.
                if (deviceObject.DeviceIdentificationNoSimulation.Type != DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE)
                {
                    continue;
                }

                String vendorId;
                String productCode;
                if (!GetVendorIdandProductCode(deviceObject, out vendorId, out productCode))
                {
                    continue;
                }

                var address = 0U;
                // A device rejected by the filter is never added. It is reported only when the
                // fieldbus helper classifies it as an EtherCAT slave with a readable, nonzero
                // address; otherwise it is skipped silently.
                if (!IsValidSlaveDevice(vendorId, productCode))
                {
                    FBusType fbusType;
                    FieldbusNodeRole role;
                    FieldbusHelper.GetFieldbusInfo(deviceObject.DeviceIdentificationNoSimulation.Type, out fbusType, out role);
                    if (fbusType != FBusType.EtherCAT || role != FieldbusNodeRole.Slave ||
                        !APEnvironment.DeviceObjectHelper.GetEtherCATSlaveAddress(enableMasterForcing, connector, deviceObject, out address) ||
                        address == 0)
                    {
                        continue;
                    }

                    var msg = string.Format(Resources.NOT_SUPPORT_DEVICE, address);
                    if (messageService != null)
                    {
                        // The message carries Guid.Empty because it belongs to no target device
                        // instance; without a message service the rejection stays silent.
                        messageService.AddMessage(new Message(Guid.Empty, Severity.Information, msg));
                    }
                    continue;
                }

                // Address 0 is treated as unassigned and skipped. Other addresses are stored as
                // decimal text, so 1001 becomes "1001".
                if (APEnvironment.DeviceObjectHelper.GetEtherCATSlaveAddress(enableMasterForcing, connector, deviceObject, out address))
                {
                    if (address == 0)
                    {
                        continue;
                    }
                    var targetDevice = new ECATTargetDevice(vendorId, productCode, address.ToString());
                    targetDevices.Add(targetDevice);
                }
            }
            return targetDevices;
        }

        /// <summary>
        /// Loads each additional file of the device as XML and stops at the first one that contains
        /// a vendor id node.
        /// </summary>
        private bool GetVendorIdandProductCode(PELTELOR.ElreVia.DeviceObject.IDeviceObject5 deviceObject, out String vendorId, out String productCode)
        {
            vendorId = String.Empty;
            productCode = String.Empty;
            try
            {
                foreach (var key in deviceObject.DeviceInfo.AdditionalFiles.FileRefKeys)
                {
                    var xml = new XmlDocument();
                    xml.Load(((PELTELOR.ElreVia.DeviceObject.IRepositoryFileReference2)deviceObject.DeviceInfo.AdditionalFiles[key]).GetFilePath);
                    var node = xml.SelectSingleNode(VENDOR_ID_XPATH);
                    if (node != null)
                    {
                        // Strips leading '#', 'x' and zero characters and upper-cases the result,
                        // so "#x0000009A" becomes "9A".
                        vendorId = node.InnerXml.TrimStart('#').TrimStart('x').TrimStart('0').ToUpper();

                        var nodeList = xml.SelectNodes(TYPE_XPATH);
                        if (nodeList != null && nodeList.Count > 0)
                        {
                            //in normal condition, only one node in this list
                            if (nodeList.Count == 1)
                            {
                                // Product codes keep their leading zeros; for example,
                                // "#x00001A2B" becomes "00001A2B".
                                productCode = nodeList[0].Attributes[PRODUCT_CODE_ATTRIBUTE].Value.TrimStart('#').TrimStart('x').ToUpper();
                                return true;
                            }

                            //special condition, 2 or more nodes in this list.
                            for (int i = 0; i < nodeList.Count; i++)
                            {
                                productCode = nodeList[i].Attributes[PRODUCT_CODE_ATTRIBUTE].Value.TrimStart('#').TrimStart('x').ToUpper();
                                if (deviceObject.DeviceIdentificationNoSimulation.Id.ToUpper().Contains(productCode))
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                // Any load or lookup error ends here and the device is skipped, including a Type
                // node that lacks the ProductCode attribute.
                Trace.WriteLine(e.Message);
                return false;
            }
        }

        protected IFieldbusHelper FieldbusHelper
        {
            get { return APEnvironment.FieldbusHelper; }
        }
    }
}
