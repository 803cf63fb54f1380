/*
 * Code-behind for the AX5 high-speed IO general view: it builds an Ax5HsioGeneralVM from the IO
 * config, connector context and messenger, uses it as DataContext, and reloads it on construction
 * and on Reload. While online, the five function lists are disabled. For PO entries, clicking the
 * pin image or checking a PO check box opens a modal PoAxisPinSelectionDialog for the axis given
 * by the item's position in ListItemsPoFun. A confirmed edit from the image sends a
 * function-enabled message and a reload message through the config's event messenger, then reloads
 * the view. Dispose disposes the view model as well as releasing it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.HighSpeedIO;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel;
using PELTELOR.ElreVia.Core;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using CheckBox = System.Windows.Controls.CheckBox;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Ax5HsioGeneralView.xaml 的交互逻辑
    /// </summary>
    public partial class Ax5HsioGeneralView : UserControl, IDiaView
    {        
        /// <summary>
        /// This is kept next to the view model because the PO handlers read its EventMessenger and
        /// cast it to IHighSpeedIOConfig2.
        /// </summary>
        internal IHighSpeedIOConfig _highSpeedIoObject;

        private bool _disposed;
        private Ax5HsioGeneralVM _viewModel;
        internal Ax5HsioGeneralVM ViewModel => _viewModel;

        public Ax5HsioGeneralView(IHighSpeedIOConfig highSpeedIOConfig, IConnectorContext connectorContext, IEventMessenger eventMessenger)
        {
            InitializeComponent();

            _highSpeedIoObject = highSpeedIOConfig;
            _viewModel = new Ax5HsioGeneralVM(highSpeedIOConfig, connectorContext, eventMessenger);
            DataContext = ViewModel;
            InitValue();
        }

        private void InitValue()
        {
            // Initialization is just the view model's Reload; no controls are handed to it, unlike
            // in the DIO views.
            ViewModel.Reload();
        }
      
        public void Reload()
        {
            InitValue();
        }

        public void SetOnlineStatus(bool online)
        {
            if (online)
            {
                // Disable all function lists inside Ax5HsioGeneral view.
                ListItemsCNTFun.IsEnabled = false;
                ListItemsTMRFun.IsEnabled = false;
                ListItemsPoFun.IsEnabled = false;
                ListItemsCapFun.IsEnabled = false;
                ListItemsCmpFun.IsEnabled = false;
            }
            else
            {
                // Enable all function lists inside Ax5HsioGeneral view.
                ListItemsCNTFun.IsEnabled = true;
                ListItemsTMRFun.IsEnabled = true;
                ListItemsPoFun.IsEnabled = true;
                ListItemsCapFun.IsEnabled = true;
                ListItemsCmpFun.IsEnabled = true;
            }
        }

        protected void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Without SSI encoder support, the IO block is moved to the left edge and the
            // configuration panel's left margin is set to the block's width, which places the
            // panel right after the block.
            if (!_viewModel.SsiEncoderSupported)
            {
                // Adjust the position if needed.
                Canvas.SetLeft(IOBlockCanvas, 0);
                ConfigurationStackPanel.Margin = new Thickness(IOBlockCanvas.Width, 0, 0, 0);
            }
        }

        #region IDisposable Support

        #region Dispose(bool disposing) Method
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_viewModel != null)
                {
                    // The view model is disposed before its reference and DataContext are cleared,
                    // so nothing may use ViewModel after the view is disposed.
                    ViewModel.Dispose();

                    _viewModel = null;
                    DataContext = null;
                }
            }

            _disposed = true;
        }
        #endregion

        #region Dispose() Method
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion

        private void OnEditPoAixPin(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only Image senders are handled; any other sender is ignored.
            if (!(sender is Image picker))
            {
                return;
            }

            // A cancelled dialog aborts the edit. ShowPinSelectionDialog also returns true when
            // the image's item is not found in ListItemsPoFun, so in that case the messages are
            // still sent without a dialog.
            if (!ShowPinSelectionDialog(picker))
            {
                return;
            }

            var logicalFunctionVM = picker.DataContext as ILogicalFunctionVM;

            if (logicalFunctionVM == null)
            {
                return;
            }

            IEventMessenger messenger = _highSpeedIoObject.EventMessenger;
            // The message carries the function model and its current Enabled flag. The order is:
            // notification first, then a reload message for the whole config, then the local
            // Reload.
            FunctionEnabledEventArgs msg = new FunctionEnabledEventArgs(logicalFunctionVM.Model, logicalFunctionVM.Enabled);
            messenger.Send(msg, messenger.LogicalFunctionEnabledChanged);
            messenger.Send(new ReloadEventArgs(_highSpeedIoObject), messenger.ReloadEventToken);

            Reload();
        }

        private void PoCheckBox_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Without the extended config interface there are no pin settings to check, so the
            // click proceeds with default handling.
            var hsio2 = _highSpeedIoObject as IHighSpeedIOConfig2;
            if (hsio2 == null)
            {
                return;
            }

            var c = sender as CheckBox;
            if (c == null)
            {
                return;
            }

            // Unchecking is done here directly: the box is cleared and e.Handled stops the default
            // toggle, so no dialog is shown.
            if (c.IsChecked.Value)
            {
                // Allow to check off a check box if the associated PO function is checked on.
                c.IsChecked = false;
                e.Handled = true;
                return;
            }

            int axisId = GetIndexOfPoListItems(c);
            if (axisId < 0)
            {
                return;
            }

            // Example: for axisId 2, usedPins holds the non-negative Values of settings with
            // AxisId 2. The dialog is needed only if one of them matches the ChannelId of an
            // occupied input channel in group 1; the group is fixed here, whereas
            // PinSelectionHelper looks it up per axis.
            var usedPins = hsio2.PoAxisPinSettings.Where(i => i.AxisId == axisId && i.Value >= 0).Select(i => i.Value).ToList();
            if (!hsio2.PhysicalChannels.Any(i => i.ChannelType == IOType.Input && i.IsOccupied && i.GroupId == 1 && usedPins.Contains(i.ChannelId)))
            {
                return;
            }

            if (!ShowPinSelectionDialog(sender as FrameworkElement))
            {
                return;
            }

            // After a confirmed dialog the box is set to checked here, since it was unchecked on
            // entry.
            c.IsChecked = !c.IsChecked.Value;
        }

        private bool ShowPinSelectionDialog(FrameworkElement origin)
        {
            int axisId = GetIndexOfPoListItems(origin);
            if (axisId < 0)
            {
                return true;
            }

            // The cast yields null when the config does not implement IHighSpeedIOConfig2, and
            // Create receives it as is.
            var vm = PoAxisSelectionVmCreator.Create(_highSpeedIoObject as IHighSpeedIOConfig2, axisId);
            
            var dlg = new PoAxisPinSelectionDialog { DataContext = vm };
            // Setting the Win32 owner to the main frame's handle ties the WPF dialog to that
            // window, so it stays above it while shown.
            new System.Windows.Interop.WindowInteropHelper(dlg).Owner = SystemInstances.FrameForm.Handle;
            var ret = dlg.ShowDialog();
            
            // ShowDialog returns null or false unless the dialog was accepted; only true counts as
            // confirmation.
            return ret.HasValue && ret.Value;
        }

        private int GetIndexOfPoListItems(FrameworkElement origin)
        {
            if (origin == null)
            {
                return -1;
            }

            object ctx = origin.DataContext;

            // Index starts at -1 and is pre-incremented on a match; for example, a match on the
            // third item returns 2. Items are compared by reference with ==.
            int index = -1;
            foreach (var v in ListItemsPoFun.ItemsSource)
            {
                if (v == ctx)
                {
                    return ++index;
                }

                ++index;
            }

            return -1;
        }
    }
}
