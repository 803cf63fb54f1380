/*
 * Hosts the channel list for a connector and passes user actions to a ModbusChannelConfigVM, which
 * holds the channel data. Initialize must run first: it pulls the channel service and connector
 * details from the parameter service, builds the view model and sets it as DataContext. Reload
 * rebuilds the view model's state from the same service. Online status changes and list clicks
 * recompute button states from the current selection. Dispose releases the view model and clears
 * the binding.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// Interaction logic for ModbusChannelConfigPage.xaml
    /// </summary>
    public partial class ModbusChannelConfigPage : UserControl, IDisposable, IConfigPage
    {
        /// <summary>
        /// Kept after Initialize so Reload can fetch the service and connector details again rather
        /// than use values captured earlier.
        /// </summary>
        private MasterSlaveParameterService _ddfParamService = null;
        private IChannelService _channelService;
        private ModbusChannelConfigVM _viewModel;
        private bool _disposed = false;    // to detect redundant calls

        public ModbusChannelConfigVM ViewModel => _viewModel;

        public ModbusChannelConfigPage()
        {
            InitializeComponent();
        }

        public void Initialize(MasterSlaveParameterService ddfParamService)
        {
            _ddfParamService = ddfParamService;
            _channelService = _ddfParamService.ChannelService;
            _viewModel = new ModbusChannelConfigVM(_channelService, _ddfParamService.ConnectorEditorFrame, _ddfParamService.ConnectorId, _ddfParamService.GetDeviceType());
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Does nothing before Initialize or after Dispose, because the view model is null then.
        /// </summary>
        public void Reload()
        {
            if (_viewModel != null)
            {
                _viewModel.Reload(_ddfParamService.ChannelService, 
                                             _ddfParamService.ConnectorEditorFrame, _ddfParamService.ConnectorId, _ddfParamService.GetDeviceType());
            }
        }

        /// <summary>
        /// Dereferences the view model without a check, so Initialize must have run first.
        /// </summary>
        public void SetOnlineStatus(bool isOnline)
        {
            _viewModel.SetButtonStatus(isOnline, ModbusChannels.SelectedItems);
        }

        private void ChannelListView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            HitTestResult r = VisualTreeHelper.HitTest(this, e.GetPosition(this));

            if (r == null)
            {
                return;
            }

            // A click that does not resolve to a ListViewItem, such as one on empty list space,
            // clears the whole selection.
            Control c = r.VisualHit.GetParentOfType<Control>();

            if (c.GetType() != typeof(ListViewItem))
            {
                ModbusChannels.UnselectAll();
            }
            // Button state is recomputed after every click, always with online set to false,
            // whatever status SetOnlineStatus last received.
            _viewModel.SetButtonStatus(false, ModbusChannels.SelectedItems);
            
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_viewModel != null)
                    {
                        // Clearing DataContext after disposing stops bindings from reaching a view
                        // model that is no longer in use.
                        this.ViewModel.Dispose();
                        _viewModel = null;
                        this.DataContext = null;
                    }
                }
                // Set even when disposing is false, so a later call skips the cleanup.
                _disposed = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
    }
}
