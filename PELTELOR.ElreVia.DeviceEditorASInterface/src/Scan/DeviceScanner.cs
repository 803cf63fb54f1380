// Written for this build: the AS-Interface plug-in's own online re-addressing of slaves (not shipped): the master's commands through the controller it is in.
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Scan
{
    internal class DeviceScanner
    {
        IOnlineDevice2 _onlineDevice;
        IConnector5 _master;

        /// <summary>Connects the online device of the master's device (throws the online layer's error when it cannot).</summary>
        public void Connect(IDeviceObject rootDevice)
        {
            _master = null;
            foreach (IConnector connector in rootDevice.Connectors)
                if (connector.ModuleType == ASiModuleType.MASTER)
                    _master = connector as IConnector5;
            _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(rootDevice.MetaObject.ObjectGuid) as IOnlineDevice2;
            if (_master == null || _onlineDevice == null)
                throw new OnlineManagerException(Strings.ErrorConnectTarget);
            _onlineDevice.Connect();
        }

        /// <summary>Sends the master's command that gives the slave at the old address the new one.</summary>
        public bool ChangeAddress(byte byOldAddress, byte byNewAddress)
        {
            if (_onlineDevice == null || !_onlineDevice.IsConnected)
                return false;
            new ASiCommand(_onlineDevice).ChangeSlaveAddress(_master, byOldAddress, byNewAddress);
            return true;
        }

        public void Disconnect()
        {
            if (_onlineDevice != null && _onlineDevice.IsConnected)
                _onlineDevice.Disconnect();
            _onlineDevice = null;
        }
    }
}
