/*
 * Code-behind for a browser user control that loads its XAML and then applies the DevExpress
 * Office2016White theme to itself.
 */
using DevExpress.Xpf.Core;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.View
{
    /// <summary>
    /// Interaction logic for PLCIdOnlineDeviceBrowserControl.xaml
    /// </summary>
    public partial class PLCIdOnlineDeviceBrowserControl : UserControl
    {
        public PLCIdOnlineDeviceBrowserControl()
        {
            InitializeComponent();
            ThemeManager.SetTheme(this, Theme.Office2016White);
        }
    }
 }
