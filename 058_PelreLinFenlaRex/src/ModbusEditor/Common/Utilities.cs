/*
 * Provides one shared Utilities instance with three kinds of helper: parsing integer text,
 * matching device identifications or device objects against Modbus adapter entries in
 * EditorConfigData, and checking whether an editor's root controller is connected. The parse
 * helpers accept a lowercase 0x hex prefix; other text goes through ConvertFromIECValue and then
 * the standard TryParse. IsOnline reads the current project and online state through APEnvironment
 * and SystemInstances.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    public class Utilities : IUtilities
    {
        private static Utilities _utilities;

        /// <summary>
        /// The instance is created lazily on first access and reused afterwards. No constructor is
        /// declared, so the implicit public one still lets other code create separate instances
        /// with new.
        /// </summary>
        public static Utilities Instance
        {
            get
            {
                if (_utilities == null)
                {
                    _utilities = new Utilities();
                }

                return _utilities;
            }
        }

        /// <summary>
        /// Try to parse uint.
        /// </summary>
        public bool TryParseUint(string value, out uint ret)
        {
            // ret is zeroed first, so every false result leaves it at 0. The prefix check is
            // case-sensitive, so "0X1F" goes down the decimal path.
            ret = 0;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            if (value.StartsWith("0x"))
            {
                // For example, "0x1F" leaves "1F", which converts to 31. Any exception from the
                // conversion, such as for "0x" alone, invalid digits or a value wider than 32
                // bits, is caught and reported as false.
                var hex = value.Substring(2);
                try
                {
                    ret = Convert.ToUInt32(hex, 16);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                // Text without the hex prefix passes through ConvertFromIECValue before parsing,
                // so the accepted decimal forms depend on that conversion.
                if (uint.TryParse(value.ConvertFromIECValue(), out ret))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool TryParseInt(string value, out int ret)
        {
            ret = 0;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            if (value.StartsWith("0x"))
            {
                var hex = value.Substring(2);
                try
                {
                    // The hex digits are read as a 32-bit two's complement pattern, so
                    // "0xFFFFFFFF" gives -1 rather than failing.
                    ret = Convert.ToInt32(hex, 16);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                if (int.TryParse(value.ConvertFromIECValue(), out ret))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// To check whether the device identification is COM adapter.
        /// </summary>
        public bool IsComAdapter(IDeviceIdentification id)
        {
            // This check matches on the device identification through CanMatchDevice, whereas the
            // object-based checks below use IsMatchedDevice.
            return EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_COM_ADAPTER);
        }

        public bool IsComAdapterV2(IDeviceIdentification id)
        {
            return EditorConfigData.Instance.CanMatchDevice(id, CommonConstants.MODBUS_COM_ADAPTER_V2);
        }

        public bool IsComAdapterExceptAX332(IDeviceObject devObject)
        {
            // Returns true when the object matches MODBUS_COM_ADAPTER or, failing that,
            // MODBUS_COM_ADAPTER_V2 through IsComAdapterV2ExceptAX332.
            return EditorConfigData.Instance.IsMatchedDevice(devObject, CommonConstants.MODBUS_COM_ADAPTER) 
                || IsComAdapterV2ExceptAX332(devObject);
        }

        public bool IsComAdapterV2ExceptAX332(IDeviceObject devObject)
        {
            return EditorConfigData.Instance.IsMatchedDevice(devObject, CommonConstants.MODBUS_COM_ADAPTER_V2);
        }

        public bool IsComAdatperUnderAX332(IDeviceObject devObject)
        {
            return EditorConfigData.Instance.IsMatchedDevice(devObject, CommonConstants.MODBUS_COM_ADAPTER_AX332);
        }

        public bool IsComAdapterUnderAX8Basic(IDeviceObject devObject)
        {
            return EditorConfigData.Instance.IsMatchedDevice(devObject, CommonConstants.MODBUS_COM_ADAPTER_AX8_Basic);
        }

        public bool IsComAdatperUnderAX2(IDeviceObject devObject)
        {
            return EditorConfigData.Instance.IsMatchedDevice(devObject, CommonConstants.MODBUS_COM_ADAPTER_AXC);
        }

        /// <summary>
        /// whether the root controller of the device in the connector editor frame is connected...
        /// only checked when the editor belongs to the currently open project...
        /// </summary>
        public bool IsOnline(IConnectorEditorFrame connectorEditorFrame)
        {
            if (null == connectorEditorFrame)
            {
                return false;
            }

            // The project comparison runs before the node lookup, so editors from any other
            // project never reach FindNode.
            int projectHandle = connectorEditorFrame.Editor.ProjectHandle;
            if (APEnvironment.PSHelper.GetCurrentProjectHandle() != projectHandle)
            {
                //not the current project...
                return false;
            }

            IPSNode node = APEnvironment.PSHelper.FindNode(connectorEditorFrame.Editor.ObjectGuid, projectHandle);
            Guid rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(node.ObjectGuid, projectHandle);
            // An empty root controller GUID short-circuits to false before OnlineMgr is asked for
            // a device.
            return rootControllerGuid != Guid.Empty && SystemInstances.OnlineMgr.GetOnlineDevice(rootControllerGuid).IsConnected;
        }
    }
}
