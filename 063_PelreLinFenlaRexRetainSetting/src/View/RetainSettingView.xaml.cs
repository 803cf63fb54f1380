/*
 * WPF view for the retain settings, hosted by RetainSettingsControl, which binds to the view model
 * handed to its constructor.
 */
using System.Windows;
using System.Windows.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.RetainSetting.ViewModel;

using System.Windows.Controls;
using System.Windows;
using PelreLin;

namespace PelreLin.FenlaRex.RetainSetting.View
{
    /// <summary>
    /// Interaction logic for RetainSettingView.xaml
    /// </summary>
    public partial class RetainSettingView : UserControl
    {
        public RetainSettingView(RetainSettingsVM vm)
        {
            InitializeComponent();
            this.RetainSettingsVM = vm;
            // The DataContext is set on Loaded rather than here, so bindings resolve only once the
            // view is loaded; a repeated Loaded just reassigns the same view model.
            this.Loaded += OnLoaded;
        }
        RetainSettingsVM RetainSettingsVM { get; }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = RetainSettingsVM;
        }



    }
}
