// Written for this build: sets the active path of the second controller (the redundancy device's communication settings:
// gateway, address, tracking mode, node name), as the communication page's select/scan buttons call it.
using System;
using System.Net;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Redundancy
{
    internal static class SetActivePathPlc2Command
    {
        /// <summary>
        /// Writes gateway and address (the identifier is the address in brackets, e.g. "[0301.1234]") into the device's
        /// communication settings; false with the exception when that fails (the device or the gateway does not exist,
        /// the gateway's driver can't read the address).
        /// </summary>
        internal static bool SetActivePath(RedundancyEditor editor, bool bInteractive, bool bAllowScanInfoUpdate, int nProjectHandle,
            Guid deviceGuid, Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode, string stVolatileNodeName,
            out Exception exception)
        {
            exception = null;
            IMetaObject metaObject = null;
            try
            {
                IGateway gateway = null;
                foreach (IGateway gw in APEnvironment.OnlineMgr.GetGateways())
                {
                    if (gw.GatewayGuid == guidGateway)
                        gateway = gw;
                }
                if (gateway == null)
                    throw new ArgumentException(Properties.Resources.ErrorSetActivePathPlc2Failed, nameof(guidGateway));
                IDeviceAddress address = gateway.Driver.CreateDeviceAddress((stIdentifier ?? string.Empty).Trim('[', ']'));

                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, deviceGuid);
                if (!(metaObject.Object is IDeviceObject device))
                    throw new ArgumentException(Properties.Resources.ErrorGettingDevObj, nameof(deviceGuid));
                device.CommunicationSettings.Gateway = guidGateway;
                device.CommunicationSettings.Address = address;
                if (device.CommunicationSettings is ICommunicationSettings5 tracked)
                    tracked.TrackingMode = trackingMode;
                if (!string.IsNullOrEmpty(stVolatileNodeName) && device.CommunicationSettings is ICommunicationSettings2 named)
                    named.Name = stVolatileNodeName;
                APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                metaObject = null;
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
            finally
            {
                if (metaObject != null)
                    APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
            }
        }

        /// <summary>The first plug-in's own select-device service provider (null: the host's dialog is used).</summary>
        internal static object GetCustomSelectDeviceProvider() => APEnvironment.TryCreateFirstCustomSelectDeviceServiceProvider();

        /// <summary>An identifier that is an IP address (with or without brackets and port) is tracked by IP, any other one is tracked.</summary>
        internal static DeviceTrackingMode DetermineAddDeviceMode(string stIdentifier)
        {
            string stAddress = (stIdentifier ?? string.Empty).Trim('[', ']');
            int nColon = stAddress.LastIndexOf(':');
            if (nColon > 0 && stAddress.IndexOf(':') == nColon)
                stAddress = stAddress.Substring(0, nColon);
            return IPAddress.TryParse(stAddress, out IPAddress ip) && ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
                ? DeviceTrackingMode.IP
                : DeviceTrackingMode.Enabled;
        }
    }
}
