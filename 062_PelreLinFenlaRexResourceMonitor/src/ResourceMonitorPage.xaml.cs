/*
 * Code-behind for a resource monitor page that forwards disposal to the ResourceMonitorViewModel
 * in its DataContext and handles small view events: it unchecks a header checkbox, passes a
 * double-clicked register row to the selected device, and moves focus left when Enter is pressed.
 */
using PelreLin.FenlaRex.ControlLib;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// ResourceMonitorPage.xaml 的交互逻辑
    /// </summary>
    public partial class ResourceMonitorPage : UserControl, IDisposable
    {
        private bool _disposed;
        public ResourceMonitorPage()
        {
            InitializeComponent();
            // Sets up the MvvmLight dispatcher helper each time a page is constructed.
            DispatcherHelper.Initialize();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing, and the view model is disposed only
        /// when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                (this.DataContext as ResourceMonitorViewModel)?.Dispose();
            }
            _disposed = true;
        }
        /// <summary>
        /// 寄存器列表列表头点击反选
        /// </summary>
        private void CheckBox_UnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is CheckBox cb)
            {
                // Forces the sender back to unchecked whenever this handler runs.
                cb.IsChecked = false;
            }
        }
        /// <summary>
        /// 双击寄存器列表触发
        /// </summary>
        private void MouseDoubleClickItem(object sender, MouseButtonEventArgs e)
        {
            // Only rows bound to a VariableItem are passed on, and nothing is called while no
            // device is selected.
            if (sender is DataGridRow row && row.DataContext is VariableItem model)
            {
                (this.DataContext as ResourceMonitorViewModel).SelectedDevice?.OnDoubleClickVariable(model);
            }
        }

        /// <summary>
        /// 回车之后焦点挪到左侧的输入框
        /// </summary>
        private void NumericTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && sender is TextBox txt)
            {
                // Pressing Return moves focus to the nearest element on the left.
                txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Left));
            }
        }
    }
}
