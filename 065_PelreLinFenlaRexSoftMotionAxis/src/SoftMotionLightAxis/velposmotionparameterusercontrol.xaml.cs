/*
 * Code-behind for the motion parameter control, which only loads its XAML-defined content through
 * InitializeComponent.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    
    public partial class VelPosMotionParameterUserControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        public VelPosMotionParameterUserControl()
        {
            this.InitializeComponent();
        }
    }
}
