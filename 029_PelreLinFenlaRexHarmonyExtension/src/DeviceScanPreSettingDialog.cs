/*
 * Defines a WPF window whose code-behind does nothing beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// DeviceScanPreSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class DeviceScanPreSettingDialog : Window
    {
        public DeviceScanPreSettingDialog()
        {
            // Must run before any use of named XAML elements, which stay unset until this call.
            InitializeComponent();
        }

    }
}
