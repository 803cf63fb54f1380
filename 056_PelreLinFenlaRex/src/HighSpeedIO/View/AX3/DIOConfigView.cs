/*
 * Hosts the digital IO settings for one high-speed IO configuration as a WPF control, with a
 * DIOConfigVM built from the two config objects as its data context. Once the data context is set,
 * InitValue reinitializes the view model and hands each list control to the matching view-model
 * binding method. Reload repeats that step on the view model already held in DataContext. Editing
 * controls are enabled only while offline. Two handlers push one chosen value onto every row of a
 * list. When the root controller is in the AX8Basic series, the filter/polarity block is collapsed
 * and the DO select and DI function type blocks are shown.
 */
using System;
using System.Windows.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.ControlLib;
using CoreObjects = PELTELOR.ElreVia.Core.Objects;
using CoreDevice = PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// DIOConfigView interaction logic.
    /// </summary>
    public partial class DIOConfigView : UserControl, IDiaView
    {
        /// <summary>
        /// Set by the first Dispose call so that later calls return at once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// DIOConfigView constructor.
        /// </summary>
        /// <param name="highSpeedIOConfig">high speed io config</param>
        /// <param name="digitalIO">Digital io</param>
        public DIOConfigView(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
        {
            InitializeComponent();

            var viewModel = new DIOConfigVM(highSpeedIOConfig, digitalIO);
            // DataContext is assigned before InitValue because Reload later gets the same view
            // model back from DataContext.
            DataContext = viewModel;
            InitValue(viewModel);
            HideFilterPolarityBorder(highSpeedIOConfig);
        }

        /// <summary>
        /// Calls Reinitialize before any binding method, then lets the view model fill each list
        /// control; the constructor and Reload both run this sequence.
        /// </summary>
        private void InitValue(DIOConfigVM ViewModel)
        {
            ViewModel.Reinitialize();
            ViewModel.BindingInterrupt(this.ListItemsInterruptFunc);
            ViewModel.BindingPort(this.ListItemsPort);
            ViewModel.BindingFilter(this.ListItemsFilterFunc);
            ViewModel.BindingPolarity(this.ListItemsPolarityFunc);
            ViewModel.BindingINControl(this.INControlList);
            ViewModel.BindingDOSelect(this.ListItemsDOSelectFunc);
            ViewModel.BindingDIFuncType(this.ListItemsDIFuncType);
            // Preselects the first IN entry, which Button_MouseLeftButtonUp reads as the value to
            // copy.
            INControlList.SelectedIndex = 0; 
        }

        private void HideFilterPolarityBorder(IHighSpeedIOConfig highSpeedIOConfig)
        {
            // A null config gives a null io here, so the XAML visibility defaults stay in place.
            IDeviceObject io = highSpeedIOConfig?.GetDeviceObjectToRead();
            if (io != null)
            {
                // Finds the root controller of the device that owns this IO object, within the
                // config's project.
                IDeviceObject rootController = APEnvironment.PSHelper.GetRootController(io.MetaObject.ObjectGuid, highSpeedIOConfig.ProjectHandle);
                if (APEnvironment.DeviceTypeHelper.IsSameDevice(rootController, DeviceTypeConstants.AX8Basic_DEVICE_SERIES))
                {
                    FilterPolarity.Visibility = System.Windows.Visibility.Collapsed;
                    DOSelect.Visibility = System.Windows.Visibility.Visible;
                    DIFunctionType.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Reload of DIOConfigView
        /// </summary>
        public void Reload()
        {
            var viewModel = this.DataContext as DIOConfigVM;
            this.InitValue(viewModel);
        }

        /// <summary>
        /// Online or Offline to was controlled for this UI.
        /// </summary>
        /// <param name="online"></param>
        public void SetOnlineStatus(bool online)
        {
            // Every listed control gets the inverse of online, so going offline re-enables exactly
            // the set that going online disabled.
            this.ListItemsInterruptFunc.IsEnabled = !online;
            this.ListItemsFilterFunc.IsEnabled = !online;
            this.ListItemsPolarityFunc.IsEnabled = !online;
            this.ListItemsDIFuncType.IsEnabled = !online;
            this.ListItemsDOSelectFunc.IsEnabled = !online;
            this.INValueButton.IsEnabled = !online;
            this.INControlList.IsEnabled = !online;
        }

        private void Button_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Both casts use "as", so having no selected IN entry, or an items source that is not
            // an ObservableCollection<FilterModel>, makes the click do nothing.
            FilterModel currentSelectedIN = this.INControlList.SelectedItem as FilterModel;
            ObservableCollection<FilterModel> ListItemsFilterFun = this.ListItemsFilterFunc.ItemsSource as ObservableCollection<FilterModel>;
            if (currentSelectedIN != null && ListItemsFilterFun != null)
            {
                // Copies the selected IN value onto every filter row; for example, a selected
                // Value of 10 sets each filter entry's Value to 10.
                ListItemsFilterFun.ToList().ForEach(f => f.Value = currentSelectedIN.Value);
            }
        }

        /// <summary>
        /// Release UI object memory.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls stop here once the flag is set.
            if (this._disposed)
            {
                return;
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

        private void DOSelectTypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // Ignores the event when there is no selection, for example while the combo box is
            // being cleared.
            if (comboBox?.SelectedItem != null)
            {
                // The chosen entry's text is written to every row of the DO select list, so one
                // choice sets the type for all rows.
                foreach(var doSelect in ListItemsDOSelectFunc.ItemsSource)
                {
                    (doSelect as DOSelectModel).SelectedDOSelectType = (sender as ComboBox).SelectedItem.ToString();
                }
            }
        }
    }
}
