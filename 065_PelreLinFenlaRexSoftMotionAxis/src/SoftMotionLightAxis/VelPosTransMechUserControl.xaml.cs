/*
 * Code-behind for a WPF control whose content comes entirely from its XAML; the class only loads
 * that markup.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// VelPosTransMechUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class VelPosTransMechUserControl : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public VelPosTransMechUserControl()
        {
            // Loads the XAML-defined content; any data context is supplied from outside.
            InitializeComponent();
        }
    }
}
