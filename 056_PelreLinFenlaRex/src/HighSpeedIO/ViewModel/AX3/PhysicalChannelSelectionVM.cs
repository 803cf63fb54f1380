/*
 * Lists the physical channels a logical function can bind to, pairing each channel view model with
 * its display name, and stores the chosen channel id in an integer configuration item. The
 * constructor subscribes to binding-change messages and then builds the list, so later binding
 * changes made by other logical functions rebuild it and reselect the entry whose id matches the
 * stored value. Choosing an entry shows an error during project comparison; otherwise it writes
 * the id and notifies the model of a binding change. Disposal unsubscribes and disposes the
 * logical function view model and every channel entry.
 */
using PelreLin.FenlaRex.HighSpeedIO;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class PhysicalChannelSelectionVM : ObservableObject, IDisposable
    {
        private ObservableCollection<KeyValuePair<IPhysicalChannelBase, string>> _portSelectionDic = new ObservableCollection<KeyValuePair<IPhysicalChannelBase, string>>();
        private readonly ILogicalFunctionVM _viewModel;
        private KeyValuePair<IPhysicalChannelBase, string> _selectedPort;
        private readonly IConfigurableComponent<int> _configItem;
        private readonly IEventMessenger _eventMessenger;
        public PhysicalChannelSelectionVM(ILogicalFunctionVM logicalFunction, IConfigurableComponent<int> configItem, IEventMessenger eventMessenger)
        {
            _viewModel = logicalFunction;
            _configItem = configItem;
            _eventMessenger = eventMessenger;

            RegisterEvent();
            UpdatePortSelection();
        }

        public ObservableCollection<KeyValuePair<IPhysicalChannelBase, string>> PortSelectionDic => _portSelectionDic;

        public KeyValuePair<IPhysicalChannelBase, string> SelectedPort
        {
            get
            {
                return _selectedPort;
            }
            set
            {
                // Only the key is compared, so an entry with the same channel object but a
                // different display name is ignored.
                if (_selectedPort.Key == value.Key) return;
                Set(ref _selectedPort, value);
                // A null key, or an id equal to the stored value, only updates the property;
                // UpdatePortSelection takes this path when it reselects the stored channel, so
                // rebuilding never writes back to the configuration.
                if (value.Key != null && _configItem.Value != value.Key.ChannelId)
                {
                    try
                    {
                        // In project comparison the method returns before both the write and the
                        // model notification, while the field keeps the entry set above.
                        if (ProjectTreeService.Instance.InProjectCompare())
                        {
                            APEnvironment.Engine.MessageService.Error(Resources.ERROR_MSG_CANNOT_MODIFY_IN_PROJECT_COMPARE);
                            return;
                        }

                        _configItem.SetValue(value.Key.ChannelId);
                    }
                    catch (Core.DiaException.DeviceObjectNotExistException)
                    {
                    }
                    // Reached after a successful write or after a DeviceObjectNotExistException,
                    // which is swallowed, so the model is notified in both cases.
                    _viewModel.Model.NotifyBindingChangeEvent();
                }
            }
        }

        public bool SelectionEnable
        {
            get
            {
                // Evaluated on each read: true only when the logical function is enabled and its
                // model reports at least one valid physical channel.
                return LogicalFunction.Enabled && LogicalFunction.Model.GetValidPhysicalChannels().Count > 0;
            }
        }

        private void RegisterEvent()
        {
            _eventMessenger?.Register<ILogicalFunction>(this, _eventMessenger.LogicalFunctionBindingChanged, OnLogicalFunctionBindingChanged);
        }

        private void UpdatePortSelection()
        {
            InitializePortSelection();
            // If several entries share the stored id the last one is selected; if none match,
            // SelectedPort is left unchanged.
            foreach (var port in _portSelectionDic)
            {
                if (port.Key.ChannelId == _configItem.Value)
                {
                    SelectedPort = port;
                }
            }
        }

        private void InitializePortSelection()
        {
            if (_portSelectionDic != null)
            {
                foreach (var item in _portSelectionDic)
                {
                    (item.Key as IDisposable)?.Dispose();
                }
            }
            // The old instance is replaced rather than cleared, which is why
            // OnLogicalFunctionBindingChanged raises PortSelectionDic afterwards.
            _portSelectionDic = new ObservableCollection<KeyValuePair<IPhysicalChannelBase, string>>();
            foreach (var channel in _viewModel.Model.GetValidPhysicalChannels())
            {
                // Each entry gets its own PhysicalChannelVM, which subscribes to messenger events
                // and is disposed on the next rebuild or in Dispose.
                var phyChannle = new PhysicalChannelVM(channel, _eventMessenger);
                _portSelectionDic.Add(new KeyValuePair<IPhysicalChannelBase, string>(phyChannle, channel.GetDisplayName()));
            }
        }

        private void OnLogicalFunctionBindingChanged(ILogicalFunction obj)
        {
            if (!_viewModel.Model.Enabled) return;
            // Changes published for this selector's own logical function are skipped, as are all
            // changes while its model is disabled.
            if (_viewModel.Model == obj) return;
            UpdatePortSelection();
            RaisePropertyChanged("PortSelectionDic");
            RaisePropertyChanged("SelectedPort");
        }

        public ILogicalFunctionVM LogicalFunction => _viewModel;

        private bool _disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                _eventMessenger.Unregister<ILogicalFunction>(this, _eventMessenger.LogicalFunctionBindingChanged);
                
                // The logical function view model passed to the constructor is disposed here, so
                // this object owns it.
                if (_viewModel != null)
                    (_viewModel as IDisposable).Dispose();
                if (_portSelectionDic != null)
                {
                    foreach (var item in _portSelectionDic)
                    {
                        (item.Key as IDisposable)?.Dispose();
                    }
                }
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
