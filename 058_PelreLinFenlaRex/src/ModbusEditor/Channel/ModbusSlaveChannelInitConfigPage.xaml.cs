/*
 * Hosts the list of initialisation channels for a connector and passes user actions to a
 * ModbusChannelInitConfigVM. It follows the same order as the regular channel page, but uses the
 * parameter service's InitChannelService. Initialize builds the view model and binds it, Reload
 * refreshes it in place, clicks and online changes recompute button states from the current
 * selection, and Dispose releases the view model. Unlike the regular page, Dispose also calls
 * GC.SuppressFinalize.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// Interaction logic for ModbusSlaveChannelInitConfigPage.xaml
    /// </summary>
    public partial class ModbusSlaveChannelInitConfigPage : UserControl, IConfigPage, IDisposable
    {
        /// <summary>
        /// Kept so Reload can fetch InitChannelService and the connector details again at reload
        /// time.
        /// </summary>
        private MasterSlaveParameterService _ddfParamService = null;
        private IInitChannelService _channelService;
        private ModbusChannelInitConfigVM _channelInitConfigVM;
        private bool _disposed = false;    // to detect redundant calls
        public ModbusChannelInitConfigVM ViewModel => _channelInitConfigVM;

        public ModbusSlaveChannelInitConfigPage()
        {
            InitializeComponent();
        }

        public void Initialize(MasterSlaveParameterService ddfParamService)
        {
            _ddfParamService = ddfParamService;
            _channelService = _ddfParamService.InitChannelService;
            _channelInitConfigVM = new ModbusChannelInitConfigVM(_channelService, _ddfParamService.ConnectorEditorFrame, _ddfParamService.ConnectorId, _ddfParamService.GetDeviceType());
            this.DataContext = _channelInitConfigVM;
        }

        /// <summary>
        /// Does nothing before Initialize or after Dispose, because the view model field is null
        /// then.
        /// </summary>
        public void Reload()
        {
            if (_channelInitConfigVM != null)
            {
                _channelInitConfigVM.Reload(_ddfParamService.InitChannelService,
                                             _ddfParamService.ConnectorEditorFrame, _ddfParamService.ConnectorId, _ddfParamService.GetDeviceType());
            }
        }

        private void InitChannelListView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            HitTestResult r = VisualTreeHelper.HitTest(this, e.GetPosition(this));

            if (r == null)
            {
                return;
            }

            // A hit that does not resolve to a ListViewItem counts as a click on empty space and
            // clears the selection.
            Control c = r.VisualHit.GetParentOfType<Control>();

            if (c.GetType() != typeof(ListViewItem))
            {
                ModbusChannelInitListView.UnselectAll();
            }
            // Always passes false for the online state, so a click recomputes button states as if
            // offline.
            _channelInitConfigVM.SetButtonStatus(false, ModbusChannelInitListView.SelectedItems);
        }

        /// <summary>
        /// Needs Initialize to have run, because the view model is used without a null check.
        /// </summary>
        public void SetOnlineStatus(bool isOnline)
        {
            _channelInitConfigVM.SetButtonStatus(isOnline, ModbusChannelInitListView.SelectedItems);

        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_channelInitConfigVM != null)
                    {
                        // The view model is disposed before the field and DataContext are cleared,
                        // so bindings stop pointing at it.
                        this.ViewModel.Dispose();
                        _channelInitConfigVM = null;
                        this.DataContext = null;
                    }
                }
                // Marks the page disposed even on the non-disposing path, so repeated calls do
                // nothing.
                _disposed = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
