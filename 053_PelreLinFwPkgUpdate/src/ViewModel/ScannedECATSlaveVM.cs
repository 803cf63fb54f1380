/*
 * View model for one EtherCAT slave found by an online device scan, shown in the firmware update
 * window. Init marks the model busy and queues work on the UI dispatcher. That work checks that
 * the controller has a gateway, fetches the scanned device for the selected node, compares its
 * identity with the project's device, and fills in the displayed properties and paths. However it
 * ends, it marks the model idle and raises SlaveInfoChanged, warning the user only when
 * identification succeeded but the devices differ.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Services.ElreViaObjects;
using PelreLin.RALLAVIK.CommonUtilities.Constants;
using PelreLin.FwPkg.Update.Properties;
using FenlaRex.APEnvironment;
using GalaSoft.MvvmLight.Threading;
using DeviceScanPatch = PelreLin.DeviceScanExtension.DeviceScanPatch;

namespace PelreLin.FwPkg.Update.ViewModel
{
    partial class ScannedECATSlaveVM : ValidatableViewModelBase
    {
        public ScannedECATSlaveVM(FirmwareUpdateWindow window)
        {
            Window = window;
        }

        #region Properties
        public string ControllerPath
        {
            get;
            private set;
        }

        public string ModulePath
        {
            get;
            private set;
        }

        /// <summary>
        /// Name, Type, Id and Version are read through ScannedDevice and are null until Init has
        /// found a scanned device.
        /// </summary>
        public string Name
        {
            get { return ScannedDevice?.DeviceName; }
        }

        public string Address
        {
            get;
            private set;
        }

        public int? Type
        {
            get { return ScannedDevice?.DeviceType; }
        }

        public string Id
        {
            get { return ScannedDevice?.DeviceID; }
        }

        public string Version
        {
            get { return ScannedDevice?.DevIdentification.Version; }
        }

        /// <summary>
        /// False while Init's queued work runs; each change is followed by a change notification.
        /// </summary>
        public bool IsIdle
        {
            get;
            private set;
        }
        #endregion

        #region Private Properties
        private IScannedDevice ScannedDevice
        {
            get;
            set;
        }

        private IDeviceIdentification SelectedDeviceId
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the result of the last successful comparison; an early return in Init keeps the
        /// previous value.
        /// </summary>
        internal bool DeviceIsEqual
        {
            get;
            private set;
        }

        private FirmwareUpdateWindow Window
        {
            get;
        }
        #endregion

        /// <summary>
        /// Raised at the end of every Init run, successful or not, with the selected node as
        /// sender.
        /// </summary>
        public event EventHandler SlaveInfoChanged;

        internal void Init(IOnlineDevicePath selectedController, ISVNode selectedNode)
        {
            IsIdle = false;
            RaisePropertyChanged(nameof(IsIdle));

            DispatcherHelper.RunAsync(() =>
            {
                // Stays false on the early-return paths, so the finally block shows no mismatch
                // warning for a device that was never identified.
                var isIdentificationCompleted = false;
                try
                {
                    Guid controllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(
                        selectedNode.ObjectGuid, APEnvironment.PSHelper.GetCurrentProjectHandle());
                    if (!CanScan(controllerGuid))
                    {
                        // A return here still runs the finally block, so the model becomes idle
                        // and the event fires.
                        return;
                    }

                    if (!DeviceScanPatch.Instance.DeviceScanner.TryGetOnlnieDevice(selectedNode, out object scannedDevice) ||
                        !(scannedDevice is IScannedDevice))
                    {
                        return;
                    }
                    isIdentificationCompleted = true;
                    
                    // SelectedDeviceId must be set before IsDeviceEqual runs, because the
                    // comparison reads it.
                    SelectedDeviceId = GetDeviceId(selectedNode);
                    DeviceIsEqual = IsDeviceEqual((IScannedDevice) scannedDevice);
                    ScannedDevice = (IScannedDevice) scannedDevice;
                    RaisePropertyChanged(nameof(Name));
                    RaisePropertyChanged(nameof(Type));
                    RaisePropertyChanged(nameof(Id));
                    RaisePropertyChanged(nameof(Version));

                    if (selectedController != null)
                    {
                        // Paths are joined with a slash: the controller as gateway/address, the
                        // module as parent name/node name.
                        ControllerPath = selectedController.Gateway + "/" + selectedController.Address;
                        RaisePropertyChanged(nameof(ControllerPath));
                    }

                    if (selectedNode != null)
                    {
                        ModulePath = selectedNode.Parent.Name + "/" + selectedNode.Name;
                        RaisePropertyChanged(nameof(ModulePath));
                        // Virtual, so that a module subclass can read the address from a different
                        // node.
                        UpdateSlaveAddress(selectedNode);
                    }
                }
                finally
                {

                    if (DeviceIsEqual == false && isIdentificationCompleted)
                    {
                        // The window is the owner of the warning box.
                        MessageBox.Show(Window, Resources.ONLINE_DEVICE_ID_NOT_MATCH, Resources.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }

                    IsIdle = true;
                    RaisePropertyChanged(nameof(IsIdle));
                    SlaveInfoChanged?.Invoke(selectedNode, EventArgs.Empty);
                }
            });
        }

        private IDeviceIdentification GetDeviceId(ISVNode selectedNode)
        {
            var currentDevice = selectedNode.GetObjectToRead().Object as IDeviceObject5;
            return currentDevice.DeviceIdentificationNoSimulation;
        }

        /// <summary>
        /// When true, the scanner's private bDeviceIsEqual field, read by reflection, settles
        /// equality. Otherwise the types must match, both identities must yield a version through
        /// GetCompatibleId, and those versions must match ignoring case. A type mismatch stops the
        /// check before either GetCompatibleId call.
        /// </summary>
        private bool IsDeviceEqual(IScannedDevice scannedDevice)
        {
            if ((bool)Reflection.GetFieldValue(scannedDevice, "bDeviceIsEqual"))
            {
                return true;
            }

            string onlineVersion, offlineVersion;
            
            return 
                scannedDevice.DevIdentification.Type == SelectedDeviceId.Type &&
                Utility.GetCompatibleId(scannedDevice.DevIdentification.Id, scannedDevice.DevIdentification.Version, false, out onlineVersion) &&
                Utility.GetCompatibleId(SelectedDeviceId.Id, SelectedDeviceId.Version, false, out offlineVersion) &&
                offlineVersion.Equals(onlineVersion, StringComparison.InvariantCultureIgnoreCase);
        }

        protected virtual void UpdateSlaveAddress(ISVNode selectedNode)
        {
            var currentDevice = selectedNode.GetObjectToRead().Object as IDeviceObject;
            var devDesc = APEnvironment.ElreViaDeviceRepo.GetDevice(currentDevice.DeviceIdentification);

            // Only a device description with a Child-role connector gets an address; otherwise
            // Address keeps its old value.
            if (APEnvironment.DeviceTypeHelper.GetConnectors(devDesc, ConnectorRole.Child).FirstOrDefault() != null)
            {
                // Get Master connector from slave module object
                var connectorDef = APEnvironment.EtherCATDeviceHelper.GetConnectorMaster(selectedNode.ObjectGuid, APEnvironment.PSHelper.GetCurrentProjectHandle());

                IConnector connector;
                // The master connector tells whether addresses are configured automatically, and
                // that flag is passed on to GetEtherCATSlaveAddress.
                if (connectorDef != null && APEnvironment.DeviceObjectHelper.IsEtherCATAddressAutoConfig(connectorDef.GetDeviceObject(), out connector, out bool isAddressAuto))
                {
                    if(APEnvironment.DeviceObjectHelper.GetEtherCATSlaveAddress(isAddressAuto, connector, currentDevice, out uint address))
                    {
                        // The address is shown as a plain decimal; for example 1001 becomes
                        // "1001".
                        Address = address.ToString(CultureInfo.CurrentCulture);
                        RaisePropertyChanged(nameof(Address));
                    }
                }
            }
        }

        /// <summary>
        /// When the gateway Guid for the controller is empty, an error goes to the message service
        /// and scanning is refused.
        /// </summary>
        private bool CanScan(Guid controllerGuid)
        {
            if (GetGatewayGuid(controllerGuid) == Guid.Empty)
            {
                APEnvironment.Engine.MessageService.Error(Resources.DEVICE_SCANNER_NO_GATEWAY);
                return false;
            }

            return true;
        }
    }
}
