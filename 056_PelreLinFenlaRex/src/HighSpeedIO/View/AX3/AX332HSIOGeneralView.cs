/*
 * Code-behind for a high-speed I/O settings view that uses the config as its data context and
 * handles PO axis pin editing itself. GetIndexOfPoListItems turns a clicked element into an axis
 * number by finding its data context in the PO list. ShowPinSelectionDialog then opens a modal pin
 * dialog for that axis. A confirmed edit from the image broadcasts change and reload events and
 * refreshes the view. A checkbox is ticked only after the pin check and the dialog both pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using PelreLin.FenlaRex.HighSpeedIO;
using Color = System.Windows.Media.Color;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Interaction logic for AX332HSIOGeneralView.xaml
    /// </summary>
    public partial class Ax332HsioGeneralView : UserControl, IDiaView
    {
        internal IHighSpeedIOConfig _highSpeedIoObject;

        private bool _disposed = false;

        public Ax332HsioGeneralView(IHighSpeedIOConfig highSpeedIOConfig, IConnectorContext connectorContext,
            IEventMessenger eventMessenger)
        {
            InitializeComponent();
            _highSpeedIoObject = highSpeedIOConfig;
            ViewModel = new Ax332HsioGeneralVM(highSpeedIOConfig, connectorContext, eventMessenger);
            DataContext = ViewModel;
            InitValue();
        }

        /// <summary>
        /// Set in the constructor and set back to null by Dispose, which is why Dispose checks it
        /// for null.
        /// </summary>
        internal Ax332HsioGeneralVM ViewModel { get; private set; }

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
                if (ViewModel != null)
                {
                    ViewModel.Dispose();
                    ViewModel = null;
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

            if (ShowPinSelectionDialog(image))
            {
                var vm = image.DataContext as ILogicalFunctionVM;
                if (vm == null)
                    return;

                // update project model to mark out the device has been changed
                var eventMessenger = _highSpeedIoObject.EventMessenger;
                eventMessenger.Send(new FunctionEnabledEventArgs(vm.Model, vm.Enabled),
                    eventMessenger.LogicalFunctionEnabledChanged);

                // reload to update each LED on the view, including the statuses of PO_En and the one of Image
                eventMessenger.Send(new ReloadEventArgs(_highSpeedIoObject), eventMessenger.ReloadEventToken);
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

            // A ticked box is unticked here without any pin check or dialog.
            if (checkBox.IsChecked.Value)
            {
                checkBox.IsChecked = false;
                e.Handled = true;
                return;
            }

            var axisId = GetIndexOfPoListItems(checkBox);
            if (axisId < 0)
                return;

            // Pins for this axis that hold a negative value are left out, so only values of zero
            // and above are matched against channels.
            var pins =
                (from i in config.PoAxisPinSettings
                    where i.AxisId == axisId && i.Value >= 0
                    select i.Value).ToList();

            // The dialog opens only if at least one occupied input channel in group 1 uses one of
            // those pins. Otherwise the click returns and the box stays unticked.
            if (!config.PhysicalChannels.
                Any(i => i.ChannelType == IOType.Input && i.IsOccupied && i.GroupId == 1 && pins.Contains(i.ChannelId)))
            {
                return;
            }

            if (!ShowPinSelectionDialog(sender as FrameworkElement))
                return;

            checkBox.IsChecked = !checkBox.IsChecked.Value;
        }

        private bool ShowPinSelectionDialog(FrameworkElement origin)
        {
            var axisId = GetIndexOfPoListItems(origin);
            // If the element's row cannot be found, this returns true, and callers treat that as a
            // confirmed selection.
            if (axisId < 0)
                return true;

            var poVm = PoAxisSelectionVmCreator.Create(_highSpeedIoObject as IHighSpeedIOConfig2, axisId);
            var poDialog = new PoAxisPinSelectionDialog
            {
                DataContext = poVm
            };
            // Setting the owner to the frame window's handle lets the WPF dialog be owned by a
            // window that is not WPF.
            new WindowInteropHelper(poDialog) { Owner = SystemInstances.FrameForm.Handle };
            var confirm = poDialog.ShowDialog();
            // ShowDialog gives a nullable bool, and a null result counts as cancelled.
            return confirm != null && confirm.Value;
        }

        private int GetIndexOfPoListItems(FrameworkElement origin)
        {
            if (origin == null)
                return -1;

            var dataContext = origin.DataContext;
            var index = -1;
            // Rows are matched by reference to the element's DataContext. For a match on the third
            // row, index goes from -1 to 0, then 1, and ++index returns 2.
            foreach (var item in this.ListItemsPoFun.ItemsSource)
            {
                if (item == dataContext)
                    return ++index;

                index++;
            }

            // Returned when there is no match, and also for a null origin, so -1 always means no
            // axis.
            return -1;
        }

    }
}
