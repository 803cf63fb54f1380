/*
 * Maintains a most-recently-used list of online device paths for a selector. A fixed browse entry
 * sits at index 0, followed by up to ten devices. Choosing index 0 asks the online service to
 * browse for a device; choosing any other index moves that device to the front. Both paths go
 * through AddOnlineDevice, which reorders and trims the list, selects index 1, sets
 * SelectedOnlineDevice and raises OnlineDeviceChanged. The work is queued with
 * DispatcherHelper.RunAsync, so it runs after the index setter has returned.
 */
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PelreLin.FenlaRex.ControlLib
{
    public class OnlineDeviceBrowserVM : ValidatableViewModelBase
    {
        #region Public members

        public ObservableCollection<IOnlineDevicePath> OnlineDevices { get; private set; } = new ObservableCollection<IOnlineDevicePath>();
        /// <summary>
        /// Always the entry at index 0; choosing it starts browsing instead of selecting a device.
        /// </summary>
        public OnlineDeviceInfo BROWSE_ITEM = new OnlineDeviceInfo(Resources.ONLINE_DEVICE_DEFAULT_SELECT_PATH);

        private bool _isOnlineDeviceSelectEnable = true;

        public bool IsOnlineDeviceSelectEnable
        {
            get { return _isOnlineDeviceSelectEnable; }
            set { Set(ref _isOnlineDeviceSelectEnable, value); }
        }

        private Thickness _groupThickness = new Thickness(0);

        public Thickness GroupThickness
        {
            get { return _groupThickness; }
            set { Set(ref _groupThickness, value); }
        }

        /// <summary>
        /// Raised after each add, once SelectedOnlineDevice already holds the new device.
        /// </summary>
        public event OnlineDeviceChangedEventHandler OnlineDeviceChanged;

        private IOnlineDevicePath _selectedOnlineDevice;
        public IOnlineDevicePath SelectedOnlineDevice
        {
            get { return _selectedOnlineDevice; }
            set { Set(ref _selectedOnlineDevice, value); }
        }

        #endregion Public members

        #region Public properties

        /// <summary>
        /// A new index is stored before SelectOnlineDevice runs, so the queued work reads the
        /// updated value.
        /// </summary>
        public int OnlineDevicesIndex
        {
            get { return _onlineDevicesIndex; }
            set
            {
                if (_onlineDevicesIndex == value)
                {
                    return;
                }
                _onlineDevicesIndex = value;
                SelectOnlineDevice();
                RaisePropertyChanged(nameof(OnlineDevicesIndex));
            }
        }

        #endregion Public properties

        #region Private members

        /// <summary>
        /// The browse entry plus ten recent devices.
        /// </summary>
        private const int MAX_COMM_PATHS_COUNT = 11;
        private const int BROWSE_ITEM_INDEX = 0;

        private readonly ICustomizedOnlineService _onlineService;

        /// <summary>
        /// Index the selector settled on last, set to 1 after each add; browsing reverts to it when
        /// no device is returned.
        /// </summary>
        private int _oldOnlineDevicesIndex = -1;
        private int _onlineDevicesIndex = -1;

        #endregion Private members

        #region Public methods

        public OnlineDeviceBrowserVM(ICustomizedOnlineService onlineService)
        {
            _onlineService = onlineService;
            // The browse entry goes in first so that the default device lands at index 1.
            OnlineDevices.Add(BROWSE_ITEM);
            InitializeCommunicationPath();
        }

        private void InitializeCommunicationPath()
        {
            IOnlineDevicePath defaultCommDevice = _onlineService.GetDefaultOnlineDevice();
            if (defaultCommDevice == null)
            {
                return;
            }

            OnlineDeviceInfo targetChannel = new OnlineDeviceInfo(defaultCommDevice);
            AddOnlineDevice(targetChannel);
        }

        /// <summary>
        /// An entry already in the list is removed first, so it appears once, at index 1. For
        /// example, choosing C in [browse, A, B, C] gives [browse, C, A, B]. A twelfth entry drops
        /// the last one.
        /// </summary>
        private void AddOnlineDevice(IOnlineDevicePath onlineDevicePath)
        {
            if (OnlineDevices.Contains(onlineDevicePath))
            {
                OnlineDevices.Remove(onlineDevicePath);
            }

            OnlineDevices.Insert(1, onlineDevicePath);
            if (OnlineDevices.Count > MAX_COMM_PATHS_COUNT)
            {
                OnlineDevices.RemoveAt(OnlineDevices.Count - 1);
            }

            // Setting the old index first makes SelectOnlineDevice return at once when the index
            // becomes 1, so no second add is queued. The explicit notification still reaches the
            // view when the index was already 1.
            _oldOnlineDevicesIndex = 1;
            OnlineDevicesIndex = _oldOnlineDevicesIndex;
            RaisePropertyChanged(nameof(OnlineDevicesIndex));

            // Clearing the property first forces a change notification even when the same device
            // is chosen again.
            SelectedOnlineDevice = null;
            SelectedOnlineDevice = onlineDevicePath;

            OnlineDeviceChanged?.Invoke();
            RaisePropertyChanged(nameof(SelectedOnlineDevice));
        }

        private void SelectOnlineDevice()
        {
            if (OnlineDevicesIndex == _oldOnlineDevicesIndex)
            {
                return;
            }

            if (OnlineDevicesIndex != BROWSE_ITEM_INDEX)
            {
                // The lambda reads OnlineDevicesIndex when it runs, not when it is queued.
                DispatcherHelper.RunAsync(() =>
                {
                    IOnlineDevicePath onlineDevice = OnlineDevices[OnlineDevicesIndex];
                    AddOnlineDevice(onlineDevice);
                });

                return;
            }

            DispatcherHelper.RunAsync(() =>
            {
                // A null result puts the index back; that assignment re-enters SelectOnlineDevice,
                // which returns because both indexes now match.
                IOnlineDevicePath onlineDevicePath = _onlineService.BrowseOnlineDevice();
                if (onlineDevicePath == null)
                {
                    OnlineDevicesIndex = _oldOnlineDevicesIndex;
                    return;
                }

                OnlineDeviceInfo onlineDeviceInfo = new OnlineDeviceInfo(onlineDevicePath);
                AddOnlineDevice(onlineDeviceInfo);
            });
        }
        #endregion Private methods
    }
}
