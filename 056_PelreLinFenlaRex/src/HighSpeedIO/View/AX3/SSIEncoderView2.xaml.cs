/*
 * Code-behind for a user control showing SSI encoder settings. The constructor only stores the
 * config. OnLoaded, also called by Reload, builds an AX3SsiEncoderVM from it, reloads it and makes
 * it the DataContext. SetOnlineStatus locks the general and axis panels while online. Dispose
 * disposes the view model held in DataContext and clears it.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using System;
using System.Windows;
using System.Windows.Controls;
namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// SSIEncoderView2.xaml 的交互逻辑
    /// </summary>
    public partial class SSIEncoderView2 : UserControl, IDiaView, IDisposable
    {
        #region Private

        private IHighSpeedIOConfig _highSpeedIOConfig;
        private bool _disposed = false;
        #endregion
        #region Public

        public SSIEncoderView2(IHighSpeedIOConfig highSpeedIOConfig)
        {
            InitializeComponent();
            _highSpeedIOConfig = highSpeedIOConfig;

        }

        /// <summary>
        /// 重新加载
        /// </summary>
        public void Reload()
        {
            // Null sender and args are fine because OnLoaded does not read them; if the control is
            // not loaded yet, nothing happens.
            OnLoaded(null, null);
        }

        /// <summary>
        /// 设置在线/离线
        /// </summary>
        /// <param name="online"></param>
        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer stays enabled in both states; only the two config panels follow
            // the online flag.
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

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (IsLoaded)
            {
                // Each call builds a new view model and reloads it before assigning it, so
                // bindings see loaded values.
                AX3SsiEncoderVM viewModel = new AX3SsiEncoderVM(_highSpeedIOConfig);
                viewModel.Reload();
                DataContext = viewModel;
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            // The view model is disposed and DataContext cleared only on an explicit Dispose call;
            // the flag makes repeats no-ops.
            if (disposing)
            {
                (this.DataContext as SSIEncoderVM)?.Dispose();
                this.DataContext = null;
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
