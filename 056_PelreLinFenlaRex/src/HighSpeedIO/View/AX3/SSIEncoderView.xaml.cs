/*
 * Hosts an encoder configuration view. The constructor makes an AX3SsiEncoderVM from the supplied
 * config and sets it as DataContext. Reload and Dispose are passed on only when that DataContext
 * is an SSIEncoderVM. SetOnlineStatus locks the general and axis panels while online.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using System;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Interaction logic for SSIEncoderView.xaml
    /// </summary>
    public partial class SSIEncoderView : UserControl, IDiaView, IDisposable
    {
        private bool _disposed;

        public SSIEncoderView(IHighSpeedIOConfig highSpeedIOConfig)
        {
            InitializeComponent();

            DataContext = new AX3SsiEncoderVM(highSpeedIOConfig);
        }

        #region IView
        public void Reload()
        {
            (DataContext as SSIEncoderVM)?.Reload();
        }

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer stays enabled in both states so the content can still scroll. Only
            // the two panels below are locked while online.
            SSIEncoderScrollViewer.IsEnabled = true;
            if (online)
            {
                GeneralConfig.IsEnabled = false;
                AxisConfig.IsEnabled = false;
            }
            else
            {
                GeneralConfig.IsEnabled = true;
                AxisConfig.IsEnabled = true;
            }
        }
        #endregion

        #region IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (_disposed)
                return;

            if (disposing)
            {
                (DataContext as SSIEncoderVM)?.Dispose();
                // Cleared after disposal so the view's bindings no longer point at the disposed
                // view model.
                DataContext = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
