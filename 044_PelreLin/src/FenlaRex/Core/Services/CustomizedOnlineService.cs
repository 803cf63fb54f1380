/*
 * Lets the user pick an online controller through a device-selection dialog. Each pick is stored
 * as an OnlineDeviceInfo keyed by its Uid, so it can be fetched again later. Callers set the
 * source flag, the owner window and an optional fallback device object before calling
 * BrowseOnlineDevice. With the flag set, the dialog is filtered to the controller's identification
 * and gateway, and the user may be asked to choose a gateway first. Without it, the unfiltered
 * dialog is shown. The last pick also becomes the default device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface.CustomizedOnlineService;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using System.Windows.Interop;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Utilities;

namespace PelreLin.FenlaRex.Core.Services
{
    [SystemInterface("PelreLin.FenlaRex.Core.Services.CustomizedOnlineService")]
    [TypeGuid("{5AD07DD3-23E0-49E3-B0B4-78078A7D2357}")]
    public class CustomizedOnlineService : ICustomizedOnlineService, ISetControllerObjToOnlineService
    {
        /// <summary>
        /// Chooses between the filtered and unfiltered browse, and also gates the lookup of the
        /// controller from the project tree.
        /// </summary>
        bool _sourceFromProject = false;
        /// <summary>
        /// Parents both the gateway-selection window and the NativeWindow handed to the
        /// select-device service.
        /// </summary>
        IntPtr _ownerHandle = IntPtr.Zero;
        /// <summary>
        /// Fallback used only when no controller can be resolved from the selected project node.
        /// </summary>
        IDeviceObject5 _deviceObject;

        /// <summary>
        /// These four values are used only when no gateway exists at all: a gateway named Gateway-1
        /// on localhost port 1217, using the driver whose name matches "TCP/IP".
        /// </summary>
        const string DefaultGatewayName = "Gateway-1";
        const string DefaultGatewayIP = "localhost";
        const ushort DefaultGatewayPort = 1217;
        const string DefaultGatewayType = "TCP/IP";

        /// <summary>
        /// Keyed by OnlineDeviceInfo.Uid and filled only by BrowseOnlineDevice, so only devices
        /// picked through this instance can be found.
        /// </summary>
        private readonly IDictionary<string, IOnlineDevicePath> _onlineDevices = new Dictionary<string, IOnlineDevicePath>();
        private IOnlineDevicePath _lastPickedDevice; // written for this build: the default device of GetDefaultOnlineDevice

        public CustomizedOnlineService()
        {
        }

        public void SetIsFromProject(bool sourceFromProject)
        {
            _sourceFromProject = sourceFromProject;
        }

        public void SetOwnerWindow(IntPtr ownerHandle)
        {
            _ownerHandle = ownerHandle;
        }

        public void SetDeviceObject(object deviceObject)
        {
            // The cast uses as, so an object that is not an IDeviceObject5 clears the fallback to
            // null.
            _deviceObject = deviceObject as IDeviceObject5;
        }

        public IOnlineDevicePath BrowseOnlineDevice()
        {
            string gateway, name, address, identity, type, version;
            ITargetDescription2 targetDesc;
            IDeviceIdentification deviceId;

            if (_sourceFromProject)
            {
                if (!BrowseOnlineDeviceWithFilter(out gateway, 
                    out targetDesc, out deviceId))
                    return null;
            }
            else
            {
                if (!BrowseOnlineDeviceWithoutFilter(out gateway, 
                    out targetDesc, out deviceId))
                    return null;
            }

            // The dialog call can report success yet leave its outputs empty. If any part is
            // missing, nothing is stored and null is returned.
            if (string.IsNullOrEmpty(gateway) || targetDesc == null || deviceId == null)
                return null;

            name = targetDesc.Name;
            address = targetDesc.Address.ToString();
            identity = deviceId.Id;
            type = deviceId.Type.ToString();
            version = deviceId.Version;
            OnlineDeviceInfo device = new OnlineDeviceInfo(name, gateway, address, identity, type, version);
            // Assigning through the indexer replaces an entry when the same Uid is picked again,
            // where Add would throw.
            _onlineDevices[device.Uid] = device;
            _lastPickedDevice = device;

            return device;
        }

        private bool CreateDefaultGateway()
        {
            bool driverFound = false;
            // Only the first driver whose name equals DefaultGatewayType ignoring case is used.
            // Its parameters 0 and 1 take the IP and the port. The method returns false when no
            // such driver exists or AddGateway returns null.
            foreach (IGatewayDriver gatewayDriver in APEnvironment.OnlineMgr.GetGatewayDrivers())
            {
                if (string.Compare(gatewayDriver.Name, DefaultGatewayType, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    IGatewayParams gatewayParams = gatewayDriver.CreateParams();
                    gatewayParams[0L] = DefaultGatewayIP;
                    gatewayParams[1L] = DefaultGatewayPort;
                    driverFound = APEnvironment.OnlineMgr.AddGateway(DefaultGatewayName, gatewayDriver.DriverGuid, gatewayParams) != null;
                    break;
                }
            }
            return driverFound;
        }

        private bool BrowseOnlineDeviceWithFilter(out string gateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceId)
        {
            gateway = string.Empty;
            targetDesc = null;
            deviceId = null;

            // The controller found from the project selection takes priority over the object
            // passed to SetDeviceObject.
            IDeviceObject5 deviceObject = GetControllerDeviceObject() ?? _deviceObject;
            if(deviceObject == null)
                return false;

            // The device's configured gateway is tried first. Only when it is unknown is the user
            // asked to choose one.
            IGateway gw = APEnvironment.OnlineMgr.GetGateway(deviceObject.CommunicationSettings.Gateway);

            if (gw == null)
            {
                IGateway[] gateways = APEnvironment.OnlineMgr.GetGateways();
                // With no gateways at all, a default one is created and the list is read again, so
                // the dialog has at least one entry.
                if (!gateways.Any())
                {
                    if (!CreateDefaultGateway())
                        return false;
                    gateways = APEnvironment.OnlineMgr.GetGateways();
                }

                var gatewayItems = new List<GateWayItem>();
                foreach (var item in gateways)
                    gatewayItems.Add(new GateWayItem(item.Name, item.GatewayGuid));
                var gatewaysDlg = new SelectGateWayWindow();
                var gateWayDlgVM = new SelectGateWayViewModel(gatewayItems);
                gatewaysDlg.DataContext = gateWayDlgVM;
                var owner = new WindowInteropHelper(gatewaysDlg);
                owner.Owner = _ownerHandle;
                // Only an explicit OK continues. A false or null result from ShowDialog aborts the
                // browse.
                bool? dialogResult = gatewaysDlg.ShowDialog();
                if (dialogResult != true)
                    return false;
                if (gateWayDlgVM.SelectedGateWay == null)
                    return false;
                gw = gateways.FirstOrDefault(item => item.GatewayGuid == gateWayDlgVM.SelectedGateWay.GateWayGuid);
            }

            ISelectDeviceService3 service = GetCustomSelectDeviceProvider();
            if (service == null)
                return false;

            // Wraps the owner handle so the select-device service can parent its dialog to the
            // caller's window.
            NativeWindow wnd = new NativeWindow();
            wnd.AssignHandle(_ownerHandle);

            // The dialog is filtered to the device identification without simulation, on the
            // resolved gateway. The method returns true whatever the user picked, and
            // BrowseOnlineDevice then checks the outputs.
            service.InvokeWithFilter(wnd, out gateway, out targetDesc, out deviceId,
                deviceObject.DeviceIdentificationNoSimulation, gw, true, true);
            
            return true;
        }
        private static ISelectDeviceService3 GetCustomSelectDeviceProvider()
        {
            // A custom provider takes precedence. If its service is not an ISelectDeviceService3,
            // null is returned and the browse aborts, with no fall back to the default service.
            ICustomSelectDeviceServiceProvider provider = APEnvironment.TryCreateFirstCustomSelectDeviceServiceProvider();
            if (provider!=null)
            {
                return provider.GetCustomSelectDeviceService() as ISelectDeviceService3;
            }
            return APEnvironment.SelectDeviceService;
        }

        private bool BrowseOnlineDeviceWithoutFilter(out string gateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceId)
        {
            gateway = string.Empty;
            targetDesc = null;
            deviceId = null;

            // Exceptions from the unfiltered dialog are logged and reported as no selection.
            try
            {
                ISelectDeviceService3 service = GetCustomSelectDeviceProvider();
                if(service == null)
                    return false;

                NativeWindow wnd = new NativeWindow();
                wnd.AssignHandle(_ownerHandle);

                service.Invoke(wnd, out gateway, out targetDesc, out deviceId);

                return true;
            }
            catch (Exception ex)
            {
                LogWrapper.Error(this.ToTypeFullName(), ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Walks from the selected node to its project node, then to its controller node, then to
        /// that controller's device object. A null at any step yields null. Outside project mode it
        /// returns null at once.
        /// </summary>
        private IDeviceObject5 GetControllerDeviceObject()
        {
            if (!_sourceFromProject)
                return null;

            ISVNode selectedNode = APEnvironment.PSHelper.GetSelectedNode();
            if (selectedNode == null)
                return null;
            IPSNode node = APEnvironment.PSHelper.FindNode(selectedNode.ObjectGuid, selectedNode.ProjectHandle);
            if (node == null)
                return null;

            IPSNode controllerNode = APEnvironment.PSHelper.GetControllerNode(node);
            if (controllerNode == null)
                return null;

            return APEnvironment.DeviceObjectHelper.GetDeviceObject(controllerNode.ObjectGuid) as IDeviceObject5;
        }
        /// <summary>
        /// Returns null for any uid not recorded by BrowseOnlineDevice on this instance.
        /// </summary>
        public IOnlineDevicePath GetOnlineDevice(string uid)
        {
            if (_onlineDevices.ContainsKey(uid))
                return _onlineDevices[uid];
            return null;
        }

        /// <summary>Written for this build (the interface of 042 asks for it): the device picked last, null before any pick.</summary>
        public IOnlineDevicePath GetDefaultOnlineDevice()
        {
            return _lastPickedDevice;
        }

        public ILogWrapper LogWrapper => APEnvironment.LogWrapper;
    }
}
