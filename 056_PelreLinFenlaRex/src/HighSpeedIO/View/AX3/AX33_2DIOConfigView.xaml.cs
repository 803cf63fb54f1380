/*
 * Code-behind for a user control that creates an Ax332DIOConfigVM from the high-speed IO and
 * digital IO configs, makes it the DataContext, and after reinitializing it hands it the filter,
 * pulse, input data filter, polarity and IN control lists. Reload reruns that sequence, which also
 * resets the IN control selection to the first entry. SetOnlineStatus locks the editable lists and
 * the IN value button while online. A mouse-up on the button passes the selected IN control item
 * and the filter function items to Utilities.SyncINValue, and Dispose releases the view model
 * reference once.
 */
using System;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.HighSpeedIO;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel;
using PELTELOR.ElreVia.Core;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Ax332DIOConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class Ax332DIOConfigView : UserControl, IDiaView
    {        
        private Ax332DIOConfigVM _viewModel;
        private bool _disposed = false;
        
        public Ax332DIOConfigView(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
        {
            InitializeComponent();
            _viewModel = new Ax332DIOConfigVM(highSpeedIOConfig, digitalIO);
            DataContext = _viewModel;
            InitValue(_viewModel);            
        }
        public Ax332DIOConfigVM ViewModel => _viewModel;

        private void InitValue(Ax332DIOConfigVM viewModel)
        {
            viewModel.Reinitialize();

            viewModel.BindingPort(ListItemsFilterPort);
            viewModel.BindingFilter(ListItemsFilterFunc);
            viewModel.BindingPulsePort(ListItemsPulsePort);
            viewModel.BindingInputDataFilter(ListItemsInputDataFilter);
            // Here polarity binding takes a single list each for function and port, not an input
            // list plus a general list.
            viewModel.BindingPolarity(ListItemsPolarityFunc);
            viewModel.BindingPolarityPort(ListItemsPolarityPort);
            
            // This uses the ViewModel property, not the parameter; both refer to _viewModel when
            // called from the constructor or from Reload.
            ViewModel.BindingINControl(INControlList);
            // Index 0 is selected after binding, so the first IN control entry is current after
            // every construction or Reload.
            INControlList.SelectedIndex = 0;
        }
      
        public void Reload()
        {
            InitValue(ViewModel);
        }

        public void SetOnlineStatus(bool online)
        {
	        ListItemsFilterFunc.IsEnabled = !online;
	        ListItemsPolarityFunc.IsEnabled = !online;
            // The IN control list and the IN value button are locked together because the button's
            // handler reads from that list.
            INControlList.IsEnabled = !online;
            INValueButton.IsEnabled = !online;
            ListItemsInputDataFilter.IsEnabled = !online;
        }

        private void Button_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // SelectedItem and ItemsSource are passed exactly as they are; neither is checked for
            // null here.
            Utilities.SyncINValue(INControlList.SelectedItem, ListItemsFilterFunc.ItemsSource);
        }       
        
		protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                if(_viewModel != null)
                {
                    _viewModel = null;
                    DataContext = null;
                }
            }
            // This is set regardless of disposing, so repeated Dispose calls are no-ops.
            _disposed = true;
        }
        
        /// <summary>
        /// 释放非托管资源
        /// </summary>
        /// <seealso cref="PelreLin.FenlaRex.Infra.Interface.AX3.IDiaView" />
        public void Dispose()
        {
			Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
