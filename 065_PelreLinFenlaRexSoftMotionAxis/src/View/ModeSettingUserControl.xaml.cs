/*
 * Code-behind for a WPF user control that only builds the interface defined in its XAML markup.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ModeSettingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ModeSettingUserControl : UserControl
    {
        public ModeSettingUserControl()
        {
            InitializeComponent();
        }
    }
}
