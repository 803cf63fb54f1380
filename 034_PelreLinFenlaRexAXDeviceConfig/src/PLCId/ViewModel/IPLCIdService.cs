/*
 * Defines the PLC ID operations run against a device: checking support and whether an ID exists,
 * setting or clearing an ID given the current one, recognizing target devices, running a step
 * before application login, and resolving an online device, its identification or its address.
 * Create yields another IPLCIdService.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using System.Security;
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel
{
    public interface IPLCIdService
    {
        IPLCIdService Create();
        bool IsSupported(int type, string id, string version);
        /// <summary>
        /// The existence answer comes back through the out bool; the int is a separate result.
        /// </summary>
        int IsExist(IOnlineDevice onlineDevice, out bool existence);
        int SetPLCId(IOnlineDevice onlineDevice, string plcId, string currentId);
        int ClearPLCId(IOnlineDevice onlineDevice, string currentId);
        bool IsTargetDevice(IDeviceIdentification deviceId);
        void HandleBeforeApplicationLogin(Guid objectGuid);
        IOnlineDevice22 GetOnlineDevice(IOnlineManager14 onlineMgr, string stGateway, IDeviceAddress deviceAddress, IDeviceIdentification deviceIdentification);
        bool TryGetDeviceId(IOnlineDevicePath devicePath, out IDiaDeviceIdentification deviceId);
        bool TryGetDeviceAddress(IOnlineDevicePath devicePath, IOnlineManager14 onlineMgr, out IDeviceAddress address);
        bool CanFindDevice(IDeviceIdentification deviceIdentification); 
    }
}
