/*
 * Shows the general high-speed IO settings (counter, timer, pulse output, capture, compare and SSI
 * encoder lists) as a WPF control backed by an AX3HsioGeneralVM. The constructor stores the config
 * and gets the view model through CreateViewModel, which calls the virtual CreateSpecifiedVM. It
 * then sets the view model as the data context and calls its Reload. Pulse-output rows open a pin
 * selection dialog for the axis at that row's position in ListItemsPoFun. A confirmed pin edit is
 * announced through the config's EventMessenger and followed by a local reload. Dispose releases
 * the view model and clears the data context, so the control should not be reloaded afterwards.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// HsioGeneralView initlal.
    /// </summary>
    public partial class HsioGeneralView : UserControl, IDiaView
    {
        /// <summary>
        /// High Speed Io Config object.
        /// </summary>
        internal IHighSpeedIOConfig _highSpeedIoObject;

        /// <summary>
        /// ViewModel object
        /// </summary>
        protected AX3HsioGeneralVM _viewModel;

        /// <summary>
        /// Set once Dispose has run; later calls return at the guard.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// HsioGeneralView constructor.
        /// </summary>
        /// <param name="highSpeedIOConfig"></param>
        /// <param name="connectorContext"></param>
        /// <param name="eventMessenger"></param>
        public HsioGeneralView(IHighSpeedIOConfig highSpeedIOConfig, IConnectorContext connectorContext, IEventMessenger eventMessenger)
        {
            InitializeComponent();
            this._highSpeedIoObject = highSpeedIOConfig;
            // Creation goes through the virtual CreateSpecifiedVM, so a derived view can supply
            // its own view model while this constructor stays the same.
            this._viewModel = CreateViewModel(highSpeedIOConfig, connectorContext, eventMessenger);
            DataContext = this.ViewModel;
            InitValue();
        }

        /// <summary>
        /// Create viewModel
        /// </summary>
        /// <param name="highSpeedIOConfig"></param>
        /// <param name="connectorContext"></param>
        /// <param name="eventMessenger"></param>
        /// <returns></returns>
        public AX3HsioGeneralVM CreateViewModel(IHighSpeedIOConfig highSpeedIOConfig, IConnectorContext connectorContext, IEventMessenger eventMessenger)
        {
            return this.CreateSpecifiedVM(highSpeedIOConfig, connectorContext, eventMessenger);
        }

        /// <summary>
        /// InitValue of HsioGeneralView.
        /// </summary>
        protected void InitValue()
        {
            // Delegates entirely to the view model's Reload; the constructor and the public Reload
            // both use it.
            ViewModel.Reload();
        }

        /// <summary>
        /// Create viewModel for HsioGeneralView.
        /// </summary>
        /// <param name="highSpeedIOConfig"></param>
        /// <param name="connectorContext"></param>
        /// <param name="eventMessenger"></param>
        /// <returns></returns>
        public virtual AX3HsioGeneralVM CreateSpecifiedVM(IHighSpeedIOConfig highSpeedIOConfig, IConnectorContext connectorContext, IEventMessenger eventMessenger)
        {
            return new AX3HsioGeneralVM(highSpeedIOConfig, connectorContext, eventMessenger);
        }

        /// <summary>
        /// Read-only access to the view model; it returns null after Dispose.
        /// </summary>
        internal AX3HsioGeneralVM ViewModel
        {
            get
            {
                return this._viewModel;
            }
        }

        /// <summary>
        /// Reload of HsioGeneralView.g
        /// </summary>
        public void Reload()
        {
            InitValue();
        }

        protected void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Without SSI encoder support, the IO block canvas moves to the left edge and the
            // settings panel's left margin equals the canvas width. For example, a canvas Width of
            // 200 gives a left margin of 200, so the panel starts right beside the canvas.
            if (!_viewModel.SsiEncoderSupported)
            {
                Canvas.SetLeft(IOBlockCanvas, 0);
                ConfigurationStackPanel.Margin = new Thickness(IOBlockCanvas.Width, 0, 0, 0);
            }
        }

        /// <summary>
        /// Online or Offline to was controlled for this UI.
        /// </summary>
        /// <param name="online"></param>
        public void SetOnlineStatus(bool online)
        {
            // Both branches switch the same six controls, so editing is possible only while
            // offline.
            if (online)
            {
                this.ListItemsCNTFun.IsEnabled = false;
                this.ListItemsTMRFun.IsEnabled = false;
                this.ListItemsPoFun.IsEnabled = false;
                this.SSI_Encoder.IsEnabled = false;
                this.ListItemsCapFun.IsEnabled = false;
                this.ListItemsCmpFun.IsEnabled = false;
            }
            else
            {
                this.ListItemsCNTFun.IsEnabled = true;
                this.ListItemsTMRFun.IsEnabled = true;
                this.ListItemsPoFun.IsEnabled = true;
                this.SSI_Encoder.IsEnabled = true;
                this.ListItemsCapFun.IsEnabled = true;
                this.ListItemsCmpFun.IsEnabled = true;
            }
        }

        /// <summary>
        /// Release UI object memory.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            // The view model is disposed only on an explicit Dispose. Nulling the field and
            // DataContext drops the bindings' reference to it.
            if (disposing && this._viewModel != null)
            {
                this.ViewModel.Dispose();
                this._viewModel = null;
                DataContext = null;
            }

            this._disposed = true;
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Event Handler

        /// <summary>
        /// Handles a click on a pulse-output pin image. It opens the pin dialog and, once the
        /// dialog is confirmed, re-announces the row's enabled state, requests a reload of this
        /// config and reloads this view.
        /// </summary>
        private void OnEditPoAixPin(object sender, MouseButtonEventArgs e)
        {
            var image = sender as Image;
            if (image == null)
            {
                return;
            }

            // A cancelled dialog stops here and nothing is sent. Rows not found in the PO list
            // skip the dialog, because it returns true for them.
            if (!ShowPinSelectionDialog(image))
            {
                return;
            }

            var viewModel = image.DataContext as ILogicalFunctionVM;
            if (viewModel == null)
            {
                return;
            }

            var messenger = _highSpeedIoObject.EventMessenger;
            // The enabled-changed message is sent before the reload message, and the local Reload
            // runs last.
            var enableEventArgs = new FunctionEnabledEventArgs(viewModel.Model, viewModel.Enabled);
            messenger.Send(enableEventArgs, messenger.LogicalFunctionEnabledChanged);
            messenger.Send(new ReloadEventArgs(_highSpeedIoObject), messenger.ReloadEventToken);
            Reload();
        }

        /// <summary>
        /// PreviewMouseDown runs before the checkbox toggles itself, so setting Handled here blocks
        /// the default toggle.
        /// </summary>
        private void PoCheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var config = _highSpeedIoObject as IHighSpeedIOConfig2;
            if (config == null)
            {
                return;
            }

            var checkbox = sender as CheckBox;
            if (checkbox == null)
            {
                return;
            }

            // Unchecking is done directly with no dialog, and the default toggle is suppressed so
            // the box is not flipped back.
            if (checkbox.IsChecked.Value)
            {
                checkbox.IsChecked = false;
                e.Handled = true;
                return;
            }

            var axisId = GetIndexOfPoListItems(checkbox);
            if (axisId < 0)
            {
                return;
            }

            // Gathers the pin values assigned to this axis, leaving out values below zero.
            var pinIds = config.PoAxisPinSettings.Where(i => i.AxisId == axisId && i.Value >= 0).Select(i => i.Value).ToList();
            // Checks for a conflict: an occupied output channel in group 1 whose channel id is one
            // of those pins. For example, axis 0 with pins [3, 4] and occupied output channel 4 in
            // group 1 counts as occupied.
            var occupied = config.PhysicalChannels.Any(i => i.ChannelType == IOType.Output && i.IsOccupied && i.GroupId == 1 && pinIds.Contains(i.ChannelId));
            // With no conflict, Handled stays false and the checkbox toggles normally.
            if (!occupied)
            {
                return;
            }

            // On a conflict, the default toggle is suppressed and the box is checked only if the
            // user confirms the pin dialog.
            e.Handled = true;
            if (!ShowPinSelectionDialog(sender as FrameworkElement))
            {
                return;
            }

            checkbox.IsChecked = !checkbox.IsChecked;
        }

        private bool ShowPinSelectionDialog(FrameworkElement origin)
        {
            // An origin whose DataContext is not in the PO list yields true without showing any
            // dialog, so callers go on as if it were confirmed.
            var axisIndex = this.GetIndexOfPoListItems(origin);
            if (axisIndex < 0)
            {
                return true;
            }

            var viewModel = PoAxisSelectionVmCreator.Create(this._highSpeedIoObject as IHighSpeedIOConfig2, axisIndex);
            var win = new PoAxisPinSelectionDialog
            {
                DataContext = viewModel
            };

            // Owning the dialog by the ELREVIA main frame keeps it modal over the main window.
            new WindowInteropHelper(win).Owner = PELTELOR.ElreVia.Core.SystemInstances.FrameForm.Handle;
            var dialogResult = win.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true counts as confirmation,
            // and both false and null give false.
            return dialogResult.HasValue && dialogResult.Value;
        }

        /// <summary>
        /// Finds the row's position by comparing the element's DataContext with each item of
        /// ListItemsPoFun.ItemsSource using reference equality. It returns -1 for a null origin or
        /// when no item matches.
        /// </summary>
        private int GetIndexOfPoListItems(FrameworkElement origin)
        {
            if (origin == null)
            {
                return -1;
            }

            var context = origin.DataContext;

            var index = -1;
            foreach (var item in this.ListItemsPoFun.ItemsSource)
            {
                if (item == context)
                {
                    // The pre-increment turns the count of items already passed into a zero-based
                    // position. For example, a match on the third item takes index from -1 to 1
                    // over the two misses, then returns 2.
                    return ++index;
                }

                index++;
            }

            return -1;
        }
        #endregion
    }
}
