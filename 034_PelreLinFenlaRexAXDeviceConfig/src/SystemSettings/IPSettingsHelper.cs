/*
 * Models the per-port IP configuration of a controller device and carries it across device
 * updates. IPSetting caches one port's mode, address, mask, gateway and DNS values; each setter
 * writes through a PLCIPSettingsHelper that a factory resolves for the device object, and it
 * changes the cached field only when that write reports success. IPSettingsBuilder creates one
 * IPSetting per port, numbered from 1, and asks the helper to fill it. After a controller update,
 * PLCIPSettingsUpdater either copies settings port by port from the old controller or copies
 * parameters from matching ethernet adapter child devices, then commits the new device object
 * through the object manager.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Feedback;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.AXDeviceConfig.SystemSettings
{
    /// <summary>
    /// Carries one IPSetting to event handlers; only code in this assembly can create it.
    /// </summary>
    public class IPSettingChangedEventArgs : EventArgs
    {
        internal IPSettingChangedEventArgs(IPSetting ipSetting)
        {
            IPSetting = ipSetting;
        }

        internal IPSetting IPSetting { get; private set; }
    }

    /// <summary>
    /// One port's IP configuration. The value fields are protected internal, so code in this
    /// assembly can assign them directly and bypass the write-through setters, which need a
    /// non-null cached value before they will write anything.
    /// </summary>
    internal class IPSetting
    {
        private readonly IDeviceEditorFrame _deviceEditorFrame;
        protected internal IPSettingMode _mode;
        protected internal byte[] _ipAddress;
        protected internal byte[] _subnetMask;

        protected internal bool _enableGatewayDNS;
        protected internal byte[] _defaultGateway;

        protected internal bool _autoDNS;
        protected internal byte[] _preferredDNS;
        protected internal byte[] _alternateDNS;

        /// <summary>
        /// May be null or stale; the DeviceObject property refetches it on demand.
        /// </summary>
        private IDeviceObject _deviceObject;

        /// <summary>
        /// Resolved lazily by the IPSettingsHelper property and then reused.
        /// </summary>
        private PLCIPSettingsHelper _ipSettingsHelper;

        public IPSetting(IDeviceEditorFrame deviceEditorFrame)
        {
            _deviceEditorFrame = deviceEditorFrame;
        }

        /// <summary>
        /// The given device object is only a starting point: DeviceObject replaces it once its meta
        /// object is no longer open for modification.
        /// </summary>
        public IPSetting(IDeviceEditorFrame deviceEditorFrame, IDeviceObject devObject) : this(deviceEditorFrame)
        {
            _deviceObject = devObject;
        }

        public IDeviceEditorFrame DeviceEditorFrame
        {
            get
            {
                return _deviceEditorFrame;
            }
        }

        /// <summary>
        /// One-based port number, as assigned by IPSettingsBuilder, and passed to every helper
        /// write.
        /// </summary>
        public int PortNumber { get; set; }
        public string InterfaceName { get; set; }

        public IPSettingMode Mode
        {
            get
            {
                return _mode;
            }

            set
            {
                // Skips the helper write when the mode is unchanged.
                if (_mode == value)
                {
                    return;
                }

                // Without a helper the assignment is silently ignored and the mode keeps its old
                // value.
                if (IPSettingsHelper == null)
                {
                    return;
                }

                // The mode is sent as its numeric enum value formatted as a decimal string, and
                // the cached mode changes only if the helper reports success.
                if (IPSettingsHelper.SetIPSettingMode(DeviceObject, _deviceEditorFrame?.Editor, PortNumber, ((int)value).ToString()))
                {
                    _mode = value;
                }
            }
        }

        public byte[] IPAddress
        {
            get
            {
                return _ipAddress;
            }
        }

        /// <summary>
        /// Returns true only when the address differs from the cached one and the helper accepted
        /// it. It returns false while the cached address is null, so a setting that was never
        /// filled cannot be set. A null data argument throws from SequenceEqual when the cache is
        /// non-null. Unlike the Mode setter, it passes a null editor.
        /// </summary>
        public bool SetIPAddress(byte[] data)
        {
            if (IPSettingsHelper == null || _ipAddress == null)
            {
                return false;
            }

            if (_ipAddress.SequenceEqual(data))
            {
                return false;
            }

            if (IPSettingsHelper.SetIPAddress(DeviceObject, null, PortNumber, data))
            {
                // Keeps the caller's array reference, so later changes to that array also change
                // the cached value.
                _ipAddress = data;
                return true;
            }

            return false;
        }

        internal string IPAddressString
        {
            get
            {
                // Formatted by the helper's PackIP from the cached bytes.
                return IPSettingsHelper.PackIP(IPAddress);
            }
        }

        public byte[] SubnetMask
        {
            get
            {
                return _subnetMask;
            }
        }

        /// <summary>
        /// Same rules as SetIPAddress: false for a missing helper, a null cache, an equal value or
        /// a rejected write.
        /// </summary>
        public bool SetSubnetMask(byte[] data)
        {
            if (IPSettingsHelper == null || _subnetMask == null)
            {
                return false;
            }

            if (_subnetMask.SequenceEqual(data))
            {
                return false;
            }

            if (IPSettingsHelper.SetSubnetMask(DeviceObject, null, PortNumber, data))
            {
                _subnetMask = data;
                return true;
            }

            return false;
        }

        internal string SubnetMaskString
        {
            get
            {
                return IPSettingsHelper.PackIP(SubnetMask);
            }
        }

        /// <summary>
        /// Writes through SetEnableGateway using the frame's editor; the cached flag changes only
        /// on success.
        /// </summary>
        public virtual bool EnableGatewayDNS
        {
            get
            {
                return _enableGatewayDNS;
            }

            set
            {
                if (_enableGatewayDNS == value)
                {
                    return;
                }
                
                if (IPSettingsHelper == null)
                {
                    return;
                }

                if (IPSettingsHelper.SetEnableGateway(DeviceObject, _deviceEditorFrame?.Editor, PortNumber, value))
                {
                    _enableGatewayDNS = value;
                }
            }
        }

        public virtual byte[] DefaultGateway
        {
            get
            {
                return _defaultGateway;
            }
        }

        /// <summary>
        /// Same rules as SetIPAddress, applied to the default gateway.
        /// </summary>
        public bool SetDefaultGateway(byte[] data)
        {
            if (IPSettingsHelper == null || _defaultGateway == null)
            {
                return false;
            }

            if (_defaultGateway.SequenceEqual(data))
            {
                return false;
            }

            if (IPSettingsHelper.SetDefaultGateway(DeviceObject, null, PortNumber, data))
            {
                _defaultGateway = data;
                return true;
            }

            return false;
        }

        internal string DefaultGatewayString
        {
            get
            {
                return IPSettingsHelper.PackIP(DefaultGateway);
            }
        }

        /// <summary>
        /// Writes through SetAutoDNS; an equal value or a missing helper leaves the flag untouched.
        /// </summary>
        public virtual bool AutoDNS
        {
            get
            {
                return _autoDNS;
            }

            set
            {
                if (_autoDNS == value)
                {
                    return;
                }
                
                if (IPSettingsHelper == null)
                {
                    return;
                }

                if (IPSettingsHelper.SetAutoDNS(DeviceObject, _deviceEditorFrame?.Editor, PortNumber, value))
                {
                    _autoDNS = value;
                }
            }
        }

        public virtual byte[] PreferredDNS
        {
            get
            {
                return _preferredDNS;
            }
        }

        /// <summary>
        /// Same rules as SetIPAddress, applied to the preferred DNS server.
        /// </summary>
        public bool SetPreferredDNS(byte[] data)
        {
            if (IPSettingsHelper == null || _preferredDNS == null)
            {
                return false;
            }

            if (_preferredDNS.SequenceEqual(data))
            {
                return false;
            }

            if (IPSettingsHelper.SetPreferredDNS(DeviceObject, null, PortNumber, data))
            {
                _preferredDNS = data;
                return true;
            }

            return false;
        }

        public virtual byte[] AlternateDNS
        {
            get
            {
                return _alternateDNS;
            }
        }

        /// <summary>
        /// Same rules as SetIPAddress, applied to the alternate DNS server.
        /// </summary>
        public bool SetAlternateDNS(byte[] data)
        {
            if (IPSettingsHelper == null || _alternateDNS == null)
            {
                return false;
            }

            if (_alternateDNS.SequenceEqual(data))
            {
                return false;
            }

            if (IPSettingsHelper.SetAlternateDNS(DeviceObject, null, PortNumber, data))
            {
                _alternateDNS = data;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fetches the device object for modification on first use. It fetches again whenever the
        /// held object's meta object is no longer open for modification, so helper writes always
        /// target a modifiable object.
        /// </summary>
        protected IDeviceObject DeviceObject
        {
            get
            {
                if (_deviceObject == null)
                {
                    _deviceObject = _deviceEditorFrame.GetDeviceObject(true);
                }
                else
                {
                    if (!_deviceObject.MetaObject.IsToModify)
                    {
                        _deviceObject = _deviceEditorFrame.GetDeviceObject(true);
                    }
                }

                return _deviceObject;
            }
        }

        protected PLCIPSettingsHelper IPSettingsHelper
        {
            get
            {
                // The result is cached only when the factory's result casts to
                // PLCIPSettingsHelper; a null result is looked up again on the next access.
                return _ipSettingsHelper ?? (_ipSettingsHelper = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(DeviceObject) as PLCIPSettingsHelper);
            }
        }
    }

    /// <summary>
    /// Creates the IPSetting list for every port of a controller.
    /// </summary>
    internal class IPSettingsBuilder
    {
        /// <summary>
        /// Returns an empty list if no device object is found or the port count or interface list
        /// cannot be read. It stops at the first port the helper cannot fill and returns what it
        /// has so far: with 3 ports and port 2 failing, only port 1 is returned.
        /// </summary>
        public IList<IPSetting> GetIPSettings(IDeviceEditorFrame deviceEditorFrame, IDeviceObject devObject = null)
        {
            var ipSettings = new List<IPSetting>();

            if (devObject == null)
            {
                // With no explicit object, it falls back to the frame's device object, fetched
                // without modify access.
                devObject = deviceEditorFrame?.GetDeviceObject(false);
            }

            if (devObject == null)
            {
                return ipSettings;
            }

            var plcIpHelper = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(devObject) as PLCIPSettingsHelper;
            int portCount;
            if (!plcIpHelper.TryGetPortCount(out portCount))
            {
                return ipSettings;
            }

            IList<string> interfaces;
            if (!plcIpHelper.TryGetInterfaces(portCount, out interfaces))
            {
                return ipSettings;
            }

            // Ports are numbered from 1, while the interface list is zero-based.
            for (int i = 1; i <= portCount; i++)
            {
                IPSetting ipSetting;
                if (!GetIPSetting(deviceEditorFrame, devObject, plcIpHelper, interfaces, i, out ipSetting))
                {
                    return ipSettings;
                }

                ipSettings.Add(ipSetting);
            }

            return ipSettings;
        }

        /// <summary>
        /// Names the port after interfaces[portIndex - 1]; the helper's result decides whether the
        /// port counts as read.
        /// </summary>
        private bool GetIPSetting(IDeviceEditorFrame deviceEditorFrame, IDeviceObject devObject, PLCIPSettingsHelper ipSettingsHelper, IList<string> interfaces, int portIndex, out IPSetting ipSetting)
        {
            ipSetting = new IPSetting(deviceEditorFrame, devObject)
            {
                PortNumber = portIndex,
                InterfaceName = interfaces[portIndex - 1]
            };

            // Passed by ref, so the helper may replace the instance that is returned.
            return ipSettingsHelper.GetIPSetting(portIndex, ref ipSetting);
        }
    }

    /// <summary>
    /// Device updater for controllers that moves IP settings onto a device after it has been
    /// updated.
    /// </summary>
    [TypeGuid("{90A59688-C61B-483E-9536-01507FE871C5}")]
    internal class PLCIPSettingsUpdater : IDeviceUpdater
    {
        /// <summary>
        /// The upper-case form of false, written to each ethernet adapter's adjust-OS setting.
        /// </summary>
        private static readonly string ADJUST_OS_SETTINGS_FALSE_VALUE = bool.FalseString.ToUpperInvariant();

        public DeviceCategory Category
        {
            get
            {
                return DeviceCategory.Controller;
            }
        }

        #region configuration

        /// <summary>
        /// Copies parameters from ethernet adapter child devices into the controller's port
        /// settings. It returns false only when there is no helper or no interface list; otherwise
        /// it returns true, even when no adapter matches a port. For each matching adapter it sets
        /// adjust-OS to false, closes the adapter's editor views, and maps the adapter's interface
        /// name to a port.
        /// </summary>
        private bool ConvertIPSettings(IPLCIPSettingsConfigData configData, IDeviceObject controllerObject)
        {
            var plcIpHelper = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(controllerObject) as PLCIPSettingsHelper;
            if (plcIpHelper == null)
            {
                return false;
            }

            IList<string> interfaces;
            if (!plcIpHelper.TryGetInterfaces(out interfaces) || !interfaces.Any())
            {
                return false;
            }

            // Only the type and id from the config data identify the adapter; the other
            // identification fields are empty.
            var ethernetAdapterId = DeviceIdFactory.Create(configData.EthernetAdapterInfo.Type, configData.EthernetAdapterInfo.Id, string.Empty, ProductType.Unknown, string.Empty, string.Empty, string.Empty);
            
            var ethernetAdapters = APEnvironment.PSHelper.FindChildren(
                controllerObject.MetaObject.ProjectHandle, controllerObject.MetaObject.ObjectGuid, ethernetAdapterId, false);

            foreach (var ethernetAdapter in ethernetAdapters)
            {
                var deviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(ethernetAdapter);
                var eipHelper = PLCIPSettingsHelperFactory.Instance.GetEIPSettingsHelper(deviceObj);
                eipHelper.SetAdjustOS(ADJUST_OS_SETTINGS_FALSE_VALUE);
                CloseEditor(deviceObj.MetaObject.ObjectGuid);

                string strInterfaceName;
                eipHelper.GetInterfaceName(out strInterfaceName);

                if (!string.IsNullOrEmpty(strInterfaceName))
                {
                    // Strips surrounding single quotes, so 'X1' becomes X1 before the comparison.
                    strInterfaceName = strInterfaceName.TrimStart('\'').TrimEnd('\'');

                    // Stays -1 when no interface name matches, case-insensitively, and then none
                    // of that adapter's parameters are copied.
                    int portIndex = -1;
                    for (int i = 0; i < interfaces.Count; i++)
                    {
                        if (strInterfaceName.Equals(interfaces[i], StringComparison.OrdinalIgnoreCase))
                        {
                            // Converts to a one-based port, so a match at index 0 is port 1.
                            portIndex = i + 1;
                            break;
                        }
                    }

                    if (portIndex != -1)
                    {
                        // Each configured parameter id is read from the adapter and written to the
                        // same id for that controller port, with no editor.
                        foreach (var paramId in configData.TransformItems)
                        {
                            string paramValue;
                            eipHelper.GetParamValue(paramId, out paramValue);
                            plcIpHelper.SetParamValue(controllerObject, null, paramId, portIndex, paramValue);
                        }
                    }
                }
            }

            return true;
        }

        #endregion configuration

        /// <summary>
        /// Runs after a device update. It returns early when the old or new device, the config
        /// data, its adapter info or the new device object is missing. If the helper reports the
        /// old and new devices as convertible, settings are copied port by port; otherwise they are
        /// taken from the ethernet adapters. Once the new device object is fetched, the finally
        /// block always commits it, even after the early returns inside the try, and then with
        /// modified set to false.
        /// </summary>
        public void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
        {
            var oldDevObj = deviceUpdate.OriginalDeviceObject;
            var newDevice = deviceUpdate.Device;
            if (oldDevObj == null || newDevice == null)
            {
                return;
            }

            var configData = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsConfigData();
            if (configData == null || configData.EthernetAdapterInfo == null)
            {
                return;
            }

            var newDevObj = GetDeviceObject(newDevice.InstanceId);
            if (newDevObj == null)
            {
                return;
            }

            var bModified = false;
            try
            {
                var newPlcIpHelper = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(newDevObj) as PLCIPSettingsHelper;
                if (newPlcIpHelper == null)
                {
                    return;
                }

                if (newPlcIpHelper.AreConvertableDevices(oldDevObj.DeviceIdentificationNoSimulation, newDevice.Id))
                {
                    var oldPlcIpHelper = PLCIPSettingsHelperFactory.Instance.GetPLCIPSettingsHelper(oldDevObj) as PLCIPSettingsHelper;
                    if (oldPlcIpHelper == null)
                    {
                        return;
                    }

                    ConvertIPSettings(oldDevObj, oldPlcIpHelper, newDevObj, newPlcIpHelper);
                    bModified = true;
                }
                else
                {
                    bModified = ConvertIPSettings(configData, newDevObj);
                }
            }
            finally
            {
                // Uses the first editor open on the new device's meta object, or null if none is
                // open.
                var editor = APEnvironment.Engine.EditorManager.GetEditors(newDevObj.MetaObject)?.FirstOrDefault();
                ObjectManager.SetObject(newDevObj.MetaObject, bModified, editor);
            }
        }
        
        /// <summary>
        /// Opens the object for modification by default or for reading otherwise. It returns null
        /// on any exception, or when the object is not a device object.
        /// </summary>
        protected IDeviceObject GetDeviceObject(Guid objectGuid, bool bModify = true)
        {
            try
            {
                var projHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();
                IMetaObject meta = null;

                if (bModify)
                {
                    meta = APEnvironment.ObjectMgr.GetObjectToModify(projHandle, objectGuid);
                }
                else
                {
                    meta = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, objectGuid);
                }

                return meta.Object as IDeviceObject;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Closes every editor view open on the given object in the current project.
        /// </summary>
        protected void CloseEditor(Guid objectGuid)
        {
            var projectHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();
            var views = MainFrame.GetEditorViews(projectHandle, objectGuid);

            foreach (var view in views)
            {
                MainFrame.CloseView(view);
            }
        }

        /// <summary>
        /// Builds and post-processes the port settings of both controllers through their helpers.
        /// When the new controller does not share DNS, the old one does, and the port counts
        /// differ, DNS values come from the old cached settings. Example: an old 1-port controller
        /// with shared DNS moved to a 2-port controller without it.
        /// </summary>
        private static void ConvertIPSettings(IDeviceObject5 oldDeviceObj, PLCIPSettingsHelper oldPlcIpHelper, IDeviceObject controllerObject, PLCIPSettingsHelper plcIpHelper)
        {
            var builder = new IPSettingsBuilder();
            IList<IPSetting> oldIpSettings = builder.GetIPSettings(null, oldDeviceObj);
            oldIpSettings = oldPlcIpHelper.GetIPSettings(oldIpSettings);
            IList<IPSetting> ipSettings = builder.GetIPSettings(null, controllerObject);
            ipSettings = plcIpHelper.GetIPSettings(ipSettings);

            if (!plcIpHelper.SharedDNS && oldPlcIpHelper.SharedDNS && ipSettings.Count != oldIpSettings.Count)
            {
                ConvertIPSettingsWithDiffSharedDNS(plcIpHelper, oldIpSettings, ipSettings);
            }
            else
            {
                ConvertIPSettings(oldPlcIpHelper, plcIpHelper, oldIpSettings, ipSettings);
            }
        }

        /// <summary>
        /// Pairs ports by index up to the shorter list, so old 2 ports and new 3 copies ports 1 and
        /// 2 only. A port is skipped when the new helper does not offer the old mode. Addresses are
        /// copied only in static mode, and DNS values are read from the old helper by port number
        /// rather than from the cached settings.
        /// </summary>
        private static void ConvertIPSettings(PLCIPSettingsHelper oldPlcIpHelper, PLCIPSettingsHelper newPlcIpHelper,
                                              IList<IPSetting> oldIpSettings, IList<IPSetting> newIpSettings)
        {
            for (int i = 0; i < newIpSettings.Count && i < oldIpSettings.Count; i++)
            {
                IPSetting ipSetting = newIpSettings[i];
                if (newPlcIpHelper.IPModeItems.Keys.Contains(oldIpSettings[i].Mode))
                {   // eip with ia mode isn't supported
                    ipSetting.Mode = oldIpSettings[i].Mode;
                    if (ipSetting.Mode.Equals(IPSettingMode.STATIC))
                    {
                        ipSetting.SetIPAddress(oldIpSettings[i].IPAddress);
                        ipSetting.SetSubnetMask(oldIpSettings[i].SubnetMask);
                        ipSetting.SetDefaultGateway(oldIpSettings[i].DefaultGateway);
                    }
                    bool enableGateway;
                    if (oldPlcIpHelper.TryGetEnableGateway(oldIpSettings[i].PortNumber, out enableGateway))
                    {
                        ipSetting.EnableGatewayDNS = enableGateway;
                    }
                    bool autoDns;
                    if (oldPlcIpHelper.GetDNSAuto(oldIpSettings[i].PortNumber, out autoDns))
                    {
                        ipSetting.AutoDNS = autoDns;
                    }
                    byte[] preferred;
                    if (oldPlcIpHelper.GetPrefferedDNS(oldIpSettings[i].PortNumber, out preferred))
                    {
                        ipSetting.SetPreferredDNS(preferred);
                    }
                    byte[] alternate;
                    if (oldPlcIpHelper.GetAlternateDNS(oldIpSettings[i].PortNumber, out alternate))
                    {
                        ipSetting.SetAlternateDNS(alternate);
                    }
                }
            }
        }

        /// <summary>
        /// Copies mode and addresses for every supported mode, not only static. A new port left in
        /// static mode gets AutoDNS turned off. The old preferred and alternate DNS are copied when
        /// the old port did not use AutoDNS, and this happens even if the old mode was unsupported.
        /// </summary>
        private static void ConvertIPSettingsWithDiffSharedDNS(PLCIPSettingsHelper newPlcIpHelper,
                                                               IList<IPSetting> oldIpSettings, IList<IPSetting> newIpSettings)
        {
            for (int i = 0; i < newIpSettings.Count && i < oldIpSettings.Count; i++)
            {
                var oldIpSetting = oldIpSettings[i];
                var ipSetting = newIpSettings[i];
                if (newPlcIpHelper.IPModeItems.Keys.Contains(oldIpSetting.Mode))
                {   // eip with ia mode isn't supported
                    ipSetting.Mode = oldIpSetting.Mode;
                    ipSetting.SetIPAddress(oldIpSetting.IPAddress);
                    ipSetting.SetSubnetMask(oldIpSetting.SubnetMask);
                    ipSetting.SetDefaultGateway(oldIpSetting.DefaultGateway);
                }
                if (ipSetting.Mode.Equals(IPSettingMode.STATIC))
                {
                    ipSetting.AutoDNS = false;
                }
                if (!oldIpSetting.AutoDNS)
                {
                    if (oldIpSetting.PreferredDNS != null)
                    {
                        ipSetting.SetPreferredDNS(oldIpSetting.PreferredDNS);
                    }
                    if (oldIpSetting.AlternateDNS != null)
                    {
                        ipSetting.SetAlternateDNS(oldIpSetting.AlternateDNS);
                    }
                }
            }
        }

        /// <summary>
        /// Null if the engine's frame does not implement IFrame17.
        /// </summary>
        private IFrame17 MainFrame
        {
            get
            {
                return APEnvironment.Engine.Frame as IFrame17;
            }
        }

        private IObjectManager20 ObjectManager
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }

        /// <summary>
        /// Creates a new factory instance on every access.
        /// </summary>
        protected IDiaDeviceIdentificationFactory DeviceIdFactory
        {
            get
            {
                return ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(TypeGuidConstants.GUID_DEVICE_ID_FACTORY_TYPEGUID);
            }
        }
    }
}
