/*
 * Code-behind for a high-speed I/O settings view that builds its view model from the config,
 * connector context and messenger, and uses it as the data context. Reload re-reads the view
 * model, SetOnlineStatus locks the editing controls, and the PO pin handlers hand pin choice to a
 * PinSelectionHelper. After a confirmed pin edit, it broadcasts change and reload events and then
 * refreshes itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using PelreLin.FenlaRex.HighSpeedIO;
using Color = System.Windows.Media.Color;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Interaction logic for AX2HSIOGeneralView.xaml
    /// </summary>
    public partial class Ax2HsioGeneralView : UserControl, IDiaView
    {
        /// <summary>
        /// Kept so the PO handlers can reach the config's event messenger and try the
        /// IHighSpeedIOConfig2 form the pin helper needs.
        /// </summary>
        internal IHighSpeedIOConfig _highSpeedIoObject;
        private Ax2HsioGeneralVm _viewModel;

        /// <summary>
        /// Makes Dispose idempotent: later calls return at once.
        /// </summary>
        private bool _disposed = false;

        public Ax2HsioGeneralView(IHighSpeedIOConfig highSpeedIOConfig, IConnectorContext connectorContext,
            IEventMessenger eventMessenger)
        {
            InitializeComponent();
            _highSpeedIoObject = highSpeedIOConfig;
            _viewModel = new Ax2HsioGeneralVm(highSpeedIOConfig, connectorContext, eventMessenger);
            DataContext = ViewModel;
            // The view model is reloaded here, so the view shows current values before it is first
            // displayed.
            InitValue(); //init UI value
        }

        internal Ax2HsioGeneralVm ViewModel
        {
            get { return _viewModel; }
        }

        private void InitValue()
        {
            ViewModel.Reload();            
        }

        public void Reload()
        {
            InitValue();
        }

        public void SetOnlineStatus(bool online)
        {                        
            // While online, all six controls are disabled; offline they are enabled again.
            new List<UIElement>
            {
                CounterModeCombo, ListItemsCNTFun, ListItemsPoFun, SSI_Encoder, ListItemsCapFun, ListItemsCmpFun
            }.ForEach(uiElement => { uiElement.IsEnabled = !online; });
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // DataContext is cleared only after the view model is disposed and dropped, so
                // bindings no longer point at a disposed object.
                if (_viewModel != null)
                {
                    ViewModel.Dispose();
                    _viewModel = null;
                    DataContext = null;
                }
            }   
                     
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void OnEditPoAixPin(object sender, MouseButtonEventArgs e)
        {
            var image = sender as Image;
            if (image == null)
                return;

            var selector = new PinSelectionHelper(_highSpeedIoObject as IHighSpeedIOConfig2);
            // The rest only runs when the helper reports a confirmed selection for the clicked
            // row, looked up among the PO list items.
            if (selector.ShowPinSelectionDialog(image.DataContext, ListItemsPoFun.ItemsSource))
            {
                var vm = image.DataContext as ILogicalFunctionVM;
                if (vm == null)
                    return;

                // update project model to mark out the device has been changed
                var eventMessenger = _highSpeedIoObject.EventMessenger;
                // Sending the row's current Enabled state marks the logical function, and so the
                // device, as changed in the project model.
                eventMessenger.Send(new FunctionEnabledEventArgs(vm.Model, vm.Enabled),
                    eventMessenger.LogicalFunctionEnabledChanged);

                // reload to update each LED on the view, including the statuses of PO_En and the one of Image
                eventMessenger.Send(new ReloadEventArgs(_highSpeedIoObject), eventMessenger.ReloadEventToken);
                // The local Reload comes after the broadcast, so this view also refreshes its own
                // view model.
                Reload();
            }
        }

        private void PoCheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var config = _highSpeedIoObject as IHighSpeedIOConfig2;
            if (config == null)
                return;

            var checkBox = sender as CheckBox;
            if (checkBox == null)
                return;

            // A click on a ticked box unticks it directly, and Handled stops any further handling
            // of this mouse-down.
            if (checkBox.IsChecked.Value)
            {
                checkBox.IsChecked = false;
                e.Handled = true;
                return;
            }

            var selector = new PinSelectionHelper(config);
            if (!selector.UpdatePinSelection(checkBox.DataContext, ListItemsPoFun.ItemsSource))
                return;

            // Reached only when the box was unticked and the helper accepted the pin update, so
            // this ticks it.
            checkBox.IsChecked = !checkBox.IsChecked.Value;
        }

    }
}
