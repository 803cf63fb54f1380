/*
 * A WPF user control that creates its own PoAxisVM from the supplied config and passes reload and
 * dispose requests on to it. SetOnlineStatus pushes one online flag into the general,
 * transmission-mechanism and homing sub-view-models of each axis item in the tab control. Dispose
 * releases the view model once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>PoAxisView.xaml 的交互逻辑</summary>
    public partial class PoAxisView : UserControl, IDiaView, IDisposable
    {
        private bool _disposed = false;
        public PoAxisView(IHighSpeedIOConfig highSpeedIOConfig)
        {
            InitializeComponent();
            // Reload and Dispose both cast DataContext back to PoAxisVM, so if another object
            // replaces it they do nothing.
            DataContext = new PoAxisVM(highSpeedIOConfig);
        }

        public void Reload()
        {
            (DataContext as PoAxisVM)?.Reload();
        }

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer is enabled whether online is true or false; only the per-item
            // flags follow the argument.
            PoAxisScrollViewer.IsEnabled = true;
            if (PoAxisTab.Items.Count > 0)
            {
                // Every tab item must be a PoAxisParameterVM, otherwise the cast in this loop
                // throws InvalidCastException.
                foreach (PoAxisParameterVM item in PoAxisTab.Items)
                {
                    if (online)
                    {
                        item.GeneralSettingVM.IsOnline = true;
                        item.AxisTransMechVM.IsOnline = true;
                        item.HomingSettingVM.IsOnline = true;
                    }
                    else
                    {
                        item.GeneralSettingVM.IsOnline = false;
                        item.AxisTransMechVM.IsOnline = false;
                        item.HomingSettingVM.IsOnline = false;
                    }
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                (DataContext as PoAxisVM)?.Dispose();
            }
            // Setting this makes any later Dispose call return at once, so the view model is
            // disposed at most once.
            _disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
