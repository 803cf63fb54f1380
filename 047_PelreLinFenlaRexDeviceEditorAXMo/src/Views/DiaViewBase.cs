namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views
{
    using PELTELOR.ElreVia.Core;
    using PelreLin.FenlaRex.DeviceEditor.AXModules.ViewModel;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using PELTELOR.ElreVia.DeviceEditor;

    /// <summary>
    /// Base for the module editor views. ViewModel stays null until a derived Initialize sets it,
    /// and Reload and the pin-image handlers use it without a null check.
    /// </summary>
    public class DiaViewBase : UserControl , IDiaView, IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// IDiaView implementation - Initialize
        /// </summary>
        /// <param name="loader"></param>
        /// <param name="connectorEditorFrame"></param>
        public virtual void Initialize(IPinDescriptionLoader loader, IConnectorEditorFrame2 connectorEditorFrame)
        {
        }

        protected AbstractIOConfigVM ViewModel { get; set; }

        protected virtual void InitValue()
        {
            this.ViewModel.Reload();
        }

        /// <summary>
        /// View Reload
        /// </summary>
        public void Reload()
        {
            this.InitValue();
        }

        /// <summary>
        /// View SetOnlineStatus
        /// </summary>
        /// <param name="online"></param>
        public virtual void SetOnlineStatus(bool online)
        {
        }

        /// <summary>
        /// Page load events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        #region IDisposable Support
        /// <summary>
        /// Virtual dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless. The view model is disposed at most once.
            if (!this._disposed)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    if (this.ViewModel != null)
                    {
                        // The view model is disposed and cleared before DataContext is reset.
                        // Bindings then stop pointing at a disposed object. If ViewModel is
                        // already null, DataContext is left unchanged.
                        this.ViewModel.Dispose();
                        this.ViewModel = null;
                        this.DataContext = null;
                    }
                }

                this._disposed = true;
            }
        }

        /// <summary>
        /// Public dispose method
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Editing Channel 0 of Analog Input module
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnEditPoAixPin0(object sender, MouseButtonEventArgs e)
        {
            // Index 0 matches the PinSelection0 image that raises this handler in the XAML.
            var channelIndex = 0;
            ShowPinSelectionDialog(sender, channelIndex);
        }

        /// <summary>
        /// Editing Channel 1 of Analog Input module
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnEditPoAixPin1(object sender, MouseButtonEventArgs e)
        {
            var channelIndex = 1;
            ShowPinSelectionDialog(sender, channelIndex);
        }

        /// <summary>
        /// Show pin selection dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="channelIndex"></param>
        private void ShowPinSelectionDialog(object sender, int channelIndex)
        {
            // Only a click on an Image opens the dialog. Any other sender is ignored.
            if(!(sender is Image))
            {
                return;
            }
            // Create dialog and viewmodel
            var pinSelectionVM = new PinSelectionVMBase(this.ViewModel.Model, channelIndex);
            var pinSelectionDialog = new PinSelectionDialog { DataContext = pinSelectionVM };

            // Set dialog owner
            var interopHelper = new WindowInteropHelper(pinSelectionDialog);
            // The WPF dialog has no WPF owner window, so it is parented to the host frame's native
            // handle. This keeps it modal over the main window.
            interopHelper.Owner = SystemInstances.FrameForm.Handle;

            // Blocks until the dialog closes. The result is not read here.
            pinSelectionDialog.ShowDialog();
        }
    }
}
