/*
 * Code-behind for a user control that creates an Ax2DIOConfigVM from the high-speed IO and digital
 * IO configs, makes it the DataContext, and then reinitializes it and hands it the filter and
 * polarity list controls. Reload repeats that reinitialize-then-bind sequence, SetOnlineStatus
 * locks the editable function lists while online, and Dispose releases the view model and
 * DataContext once.
 */
using System;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.HighSpeedIO;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Ax2DIOConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class Ax2DIOConfigView : UserControl, IDiaView
    {
        private Ax2DIOConfigVM _viewModel;
        private bool _disposed = false;
        
        public Ax2DIOConfigView(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
        {
            InitializeComponent();
            _viewModel = new Ax2DIOConfigVM(highSpeedIOConfig, digitalIO);
            DataContext = _viewModel;
            // InitValue runs only after DataContext is set, so the view model is already attached
            // to the view when it receives the list controls.
            InitValue(_viewModel); 
        }
        public Ax2DIOConfigVM ViewModel => _viewModel;

        private void InitValue(Ax2DIOConfigVM viewModel)
        { 
            // Reinitialize comes before every Binding call, both from the constructor and from
            // Reload, so the controls are always bound against a freshly reinitialized view model.
            viewModel.Reinitialize();

            viewModel.BindingPort(ListItemsFilterPort);
            viewModel.BindingFilter(ListItemsFilterFunc);
            // The input list is passed first and the general list second; the port call below uses
            // the same argument order.
            viewModel.BindingPolarity(InputListItemsPolarityFunc, ListItemsPolarityFunc);
            viewModel.BindingPolarityPort(InputListItemsPolarityPort, ListItemsPolarityPort);
        }
      
        public void Reload()
        {
            InitValue(ViewModel);
        }

        public void SetOnlineStatus(bool online)
        {
	        // Only the function lists are toggled; the port lists keep their enabled state
	        // whatever the online status.
	        ListItemsFilterFunc.IsEnabled = !online;
	        ListItemsPolarityFunc.IsEnabled = !online;
            InputListItemsPolarityFunc.IsEnabled = !online;
        }        

		protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // The view model is not disposed here; only the references are released.
                if(_viewModel != null)
                {
                    _viewModel = null;
                    DataContext = null;
                }
            }
            // This is set even when disposing is false, so any later call of either overload
            // returns at once.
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
