/*
 * Code-behind for a user control that edits digital input settings. The constructor builds an
 * Ax5DIOConfigVM from the two config objects and makes it the DataContext. InitValue then resets
 * that view model and binds its interrupt, port, filter, polarity and IN control lists to the
 * named controls. Reload repeats this on the existing view model, SetOnlineStatus locks editing
 * while online, and a button copies one IN filter value to all filter entries.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Interaction logic for Ax5DIOConfigView.xaml
    /// </summary>
    public partial class Ax5DIOConfigView : UserControl, IDiaView, IDisposable
    {
        #region Private

        private bool _disposed = false;
        #endregion
        #region Public

        public Ax5DIOConfigView(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
        {
            InitializeComponent();

            Ax5DIOConfigVM viewModel = new Ax5DIOConfigVM(highSpeedIOConfig, digitalIO);
            DataContext = viewModel;

            InitValue(viewModel);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="viewModel"></param>
        private void InitValue(DIOConfigVM viewModel)
        {
            // Reinitialize runs before the Binding calls, so each list is bound to the freshly
            // reset view model data.
            viewModel.Reinitialize();
            viewModel.BindingInterrupt(ListItemsInterruptFunc);
            viewModel.BindingPort(ListItemsPort);
            viewModel.BindingFilter(ListItemsFilterFunc);
            viewModel.BindingPolarity(ListItemsPolarityFunc);
            viewModel.BindingINControl(INControlList);
            // Selects the first IN entry so the fill button has a current item right after
            // binding.
            INControlList.SelectedIndex = 0;
        }

        /// <summary>
        /// 重新加载
        /// </summary>
        public void Reload()
        {
            // Reuses the view model set in the constructor instead of creating a new one, so
            // Reload only re-runs reset and binding.
            DIOConfigVM viewModel = DataContext as DIOConfigVM;
            InitValue(viewModel);
        }

        /// <summary>
        /// 设置在线或离线状态
        /// </summary>
        /// <param name="online"></param>
        public void SetOnlineStatus(bool online)
        {
            // While online these editors and the fill button are disabled; the port list is not
            // toggled here.
            ListItemsInterruptFunc.IsEnabled = !online;
            ListItemsFilterFunc.IsEnabled = !online;
            ListItemsPolarityFunc.IsEnabled = !online;
            INValueButton.IsEnabled = !online;
            INControlList.IsEnabled = !online;
        }

        /// <summary>
        /// Filter一键填充全部IN控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var currentSelectedIN = INControlList.SelectedItem as FilterModel;
            var models = ListItemsFilterFunc.ItemsSource as ObservableCollection<FilterModel>;
            // Nothing happens unless an IN item is selected and the filter list's ItemsSource is
            // an ObservableCollection<FilterModel>.
            if (currentSelectedIN != null && models != null)
            {
                // Copies the selected Value into every filter model; for example, a selected Value
                // of 5 sets every entry to 5.
                models.ToList().ForEach(f => f.Value = currentSelectedIN.Value);
            }
        }

        #endregion

        #region IDispose
        protected virtual void Dispose(bool disposing)
        {
            // Only records disposal; later calls return at once.
            if (_disposed)
                return;
            _disposed = true;

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
