/*
 * Keeps the port IDs of two serial communication adapters under the same parent node apart, and
 * keeps each adapter's ID within the IDs its selected port type supports. Once all system
 * instances are available, it subscribes to the object manager's add and modify events. An added
 * adapter takes the value |sibling ID − 1| from an existing sibling adapter. When an adapter is
 * changed in an editor, a sibling holding the same ID is moved off it. Each write gets a writable
 * copy from GetObjectToModify, adjusts it with UpdatePortId, and saves it with SetObject when the
 * copy is marked for modification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using ModbusUtility = PelreLin.FenlaRex.ModbusEditor.Common.Utility;
using ModbusCommonConstants = PelreLin.FenlaRex.ModbusEditor.Common.CommonConstants;
using ModbusServiceUtilities = PelreLin.FenlaRex.ModbusEditor.Common.Utilities;
using System.Linq;

namespace PelreLin.FenlaRex.ModbusEditor.Com.AX3.Service
{
    [SystemInterface("PelreLin.FenlaRex.ModbusEditor.AX3.SystemEventWatcher")]
    [TypeGuid("{9E33C199-B52B-448F-80E6-76A5C92219A4}")]
    public class SystemEventWatcher : ISystemInstanceRequiresInitialization
    {
        #region ISystemInstanceRequiresInitialization Members

        /// <summary>
        /// Event handlers are attached only here, once all system instances exist. Nothing in this
        /// class detaches them.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            AttachToObjectManager();
        }

        private void AttachToObjectManager()
        {
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
        }

        //Only modify the current device
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IDeviceObject deviceObj = (APEnvironment.DeviceObjectHelper.GetDeviceObject(e.ObjectGuid,
                e.ProjectHandle));
            if (null == deviceObj)
            {
                return;
            }

            // Only devices matching IsComAdapterExceptAX332 or IsComAdapterUnderAX8Basic are
            // handled; other added objects are ignored.
            if (!ModbusServiceUtilities.Instance.IsComAdapterExceptAX332(deviceObj) &&
                !ModbusServiceUtilities.Instance.IsComAdapterUnderAX8Basic(deviceObj))
            {
                return;
            }

            var newNode = APEnvironment.PSHelper.FindNode(e.ObjectGuid, e.ProjectHandle);
            IDeviceObject anotherCom;
            // With a sibling adapter present, the new device itself is rewritten from the
            // sibling's value without comparing first, because isMdify is false. It therefore
            // starts from an ID different from its sibling's.
            if (GetAnotherComAdatper(newNode, out anotherCom))
            {
                UpdatePortInfo(deviceObj, e.ProjectHandle, anotherCom);
                return;
            }
            // Without a sibling, only the supported-ID adjustment in UpdatePortId is applied. It
            // runs on the writable copy, which is saved if it was obtained for modification.
            var metaObject = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, deviceObj.MetaObject.ObjectGuid);
            IDeviceObject devObj = metaObject.Object as IDeviceObject;
            UpdatePortId(devObj);
            if (metaObject.IsToModify)
            {
                APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, true, null);
            }
        }

        //Only modify the other device
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Modifications reported without an editor are ignored.
            if (null == e.Editor)
            {
                return;
            }

            IDeviceObject deviceObj = (APEnvironment.DeviceObjectHelper.GetDeviceObject(e.ObjectGuid,
                e.ProjectHandle));
            if (null == deviceObj)
            {
                return;
            }

            if (!ModbusServiceUtilities.Instance.IsComAdapterExceptAX332(deviceObj) &&
                !ModbusServiceUtilities.Instance.IsComAdapterUnderAX8Basic(deviceObj))
            {
                return;
            }
            var newNode = APEnvironment.PSHelper.FindNode(e.ObjectGuid, e.ProjectHandle);
            // A device with no parent node has no siblings to compare against.
            if (null == newNode.ParentNode)
            {
                return;
            }
            IDeviceObject anotherCom;
            // The roles swap here: the sibling is the device written, with this device as the
            // source. Passing true makes SetNewValue write only when both hold the same ID.
            if (GetAnotherComAdatper(newNode, out anotherCom))
            {
                UpdatePortInfo(anotherCom, e.ProjectHandle, deviceObj, true);
            }
        }

        /// <summary>
        /// Update information of another device
        /// </summary>
        /// <param name="writableDeviceObject">On which device to set</param>
        /// <param name="projectHandle">Project handle</param>
        /// <param name="anotherDeviceObject">Another device</param>
        /// <param name="isMdify">Is modify device</param>
        private void UpdatePortInfo(IDeviceObject writableDeviceObject, int projectHandle,
            IDeviceObject anotherDeviceObject, bool isMdify = false)
        {
            // Com port type
            if (ModbusServiceUtilities.Instance.IsComAdapterUnderAX8Basic(writableDeviceObject))
            {
                SetNewValue(writableDeviceObject, projectHandle, anotherDeviceObject,
                        ModbusCommonConstants.CONNECTOR_PARAM_ID_AX8_COM_ID, isMdify);
                return;
            }

            SetNewValue(writableDeviceObject, projectHandle, anotherDeviceObject,
                ModbusCommonConstants.CONNECTOR_PARAM_ID_COM_PORT_ID, isMdify);
        }

        private void SetNewValue(IDeviceObject writableDeviceObject, int projectHandle, IDeviceObject anotherDeviceObject, long paraId, bool isModify)
        {
            string selectPortId = Common.Utility.GetDeviceParamValue(writableDeviceObject, ModbusCommonConstants.CONNECTOR_ID_MODBUS_COM_PORT, paraId);
            string anotherPortId = ModbusUtility.GetDeviceParamValue(anotherDeviceObject, ModbusCommonConstants.CONNECTOR_ID_MODBUS_COM_PORT, paraId);

            // In modify mode, differing values mean there is no collision, so nothing is written;
            // in add mode the write always happens. The comparison is on the raw strings and
            // ignores case.
            if (!anotherPortId.Equals(selectPortId, StringComparison.InvariantCultureIgnoreCase) && isModify)
            {
                return;
            }

            var metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, writableDeviceObject.MetaObject.ObjectGuid);
            IDeviceObject devObj = metaObject.Object as IDeviceObject;
            // The new ID is the absolute difference from 1. For example, another ID of 0 gives 1,
            // 1 gives 0, and 2 gives 1.
            int val = Math.Abs(int.Parse(anotherPortId, CultureInfo.InvariantCulture) - 1);
            ModbusUtility.SetDeviceParamValue(devObj, ModbusCommonConstants.CONNECTOR_ID_MODBUS_COM_PORT, paraId, val.ToString(CultureInfo.InvariantCulture));

            // The adjustment runs on the same writable copy before it is saved. A derived ID that
            // the port type does not support is replaced within that one save.
            UpdatePortId(devObj);

            if (metaObject.IsToModify)
            {
                APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, true, null);
            }
        }

        /// <summary>
        /// Adjusts the device in memory only; callers save it through SetObject.
        /// </summary>
        private void UpdatePortId(IDeviceObject deviceObj)
        {
            int portId;
            string deviceName;

            if (ModbusServiceUtilities.Instance.IsComAdapterUnderAX8Basic(deviceObj))
            {
                deviceName = ModbusCommonConstants.MODBUS_COM_ADAPTER_AX8_Basic;
            }
            else if (ModbusServiceUtilities.Instance.IsComAdapterExceptAX332(deviceObj))
            {
                deviceName = ModbusCommonConstants.MODBUS_COM_ADAPTER_V2;
            }
            else
            {
                return;
            }

            // Supported types are looked up by adapter kind. If there are none, or none whose Type
            // equals the connector's selected port type name, the value is left as it is.
            List<SupportedType> supportedTypes = EditorConfigData.Instance.GetSupportedTypes(deviceObj, deviceName);
            if (null == supportedTypes || !supportedTypes.Any())
            {
                return;
            }
            string portSelection = string.Empty;
            // Get the port type
            foreach (IConnector connector in deviceObj.Connectors)
            {
                if (connector.ConnectorId.Equals(ModbusCommonConstants.CONNECTOR_ID_MODBUS_COM_PORT))
                {
                    portSelection = ModbusUtility.GetConnectorParamEnumVisName(connector, ModbusCommonConstants.CONNECTOR_PARAM_ID_COM_PORT);
                    break;
                }
            }
            SupportedType selectedSupportedType = supportedTypes.FirstOrDefault(item => (item.Type == portSelection));

            if (null == selectedSupportedType || !selectedSupportedType.SupportedPortIds.Any())
            {
                return;
            }

            // Reads parameter 2L of the com port connector. A value that is not an integer is left
            // unchanged.
            if (!int.TryParse(ModbusUtility.GetDeviceParamValue(deviceObj, ModbusCommonConstants.CONNECTOR_ID_MODBUS_COM_PORT,
                    2L), out portId))
            {
                return;
            }

            // Unsupported values fall back to the first supported ID. For example, supported IDs
            // {1, 2} and a current value of 0 set it to 1.
            if (!selectedSupportedType.SupportedPortIds.Any(item => item == portId))
            {
                ModbusUtility.SetDeviceParamValue(deviceObj, ModbusCommonConstants.CONNECTOR_ID_MODBUS_COM_PORT, 2L, selectedSupportedType.SupportedPortIds.First().ToString());
            }
        }

        /// <summary>
        /// Get another serial communication adapter
        /// </summary>
        /// <param name="node">Node for serching</param>
        /// <returns>Another SCA</returns>
        private bool GetAnotherComAdatper(IPSNode node, out IDeviceObject devObject)
        {
            // Returns the first other child of the parent that is either adapter kind. A null
            // node, or a parent with a single child, gives false and a null device.
            devObject = null;
            if (null == node)
            {
                return false;
            }

            IPSNode parentNode = node.ParentNode;
            IPSNode[] nodes = parentNode.GetNodes();
            if (nodes.Length > 1)
            {
                foreach (IPSNode item in nodes)
                {
                    if (!Equals(item.ObjectGuid, node.ObjectGuid))
                    {
                        IDeviceObject deviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(item.ObjectGuid);
                        if (deviceObj != null)
                        {
                            //AX-3XX can only has one com adapter board
                            if (ModbusServiceUtilities.Instance.IsComAdapterExceptAX332(deviceObj) ||
                                ModbusServiceUtilities.Instance.IsComAdapterUnderAX8Basic(deviceObj))
                            {
                                devObject = deviceObj;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
