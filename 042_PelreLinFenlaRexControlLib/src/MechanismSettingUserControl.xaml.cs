/*
 * Code-behind for a WPF user control; it adds no members beyond a constructor that loads its XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// SMMechanismSettingUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class MechanismSettingUserControl
    {
        public MechanismSettingUserControl()
        {
            InitializeComponent();
        }
    }
}
